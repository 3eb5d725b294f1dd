// Written for the build: the other forms in which the portal's files call QlmPortal.LogEvent. Some pass the name
// of the method that logs where the event id goes, others only an id and the details; each form hands on to
// LogEvent with event id 0 and the method name in the category, or with an empty category and user.
namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        public static void LogEvent(string source, string method, QlmServerUtils.QlmApp.EventType type, string category, string user, string details)
            => LogEvent(source, 0, type, string.IsNullOrEmpty(category) ? method : category + "." + method, user, details);

        public static void LogEvent(string source, string method, QlmPortalApp.EventType type, string category, string user, string details)
            => LogEvent(source, 0, type, string.IsNullOrEmpty(category) ? method : category + "." + method, user, details);

        public static void LogEvent(string source, int eventID, QlmServerUtils.QlmApp.EventType type, string details)
            => LogEvent(source, eventID, type, string.Empty, string.Empty, details);

        public static void LogEvent(string source, int eventID, QlmPortalApp.EventType type, string details)
            => LogEvent(source, eventID, type, string.Empty, string.Empty, details);
    }
}
