// Written for the build: the QlmLogonResources lookups that the log-on page calls and the designer file does not
// hold: the log source names of the log-on events and a log message by its key, read like GetString (the key
// itself when the resources lack it).
namespace QlmPortalNetCore.Resources
{
    public partial class QlmLogonResources
    {
        public static string GetLogonMsg() => GetString("LogonMsg");
        public static string GetLogonErrorMsg() => GetString("LogonErrorMsg");
        public static string GetLogMsgRes(string key) => GetString(key);
    }
}
