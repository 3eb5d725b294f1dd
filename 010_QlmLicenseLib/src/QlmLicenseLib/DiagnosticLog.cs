// Written for the build (no file of the repository declares it): the diagnostic log that LockFileHandle calls,
// written from its calls Write(level, eventID, method, message). Level 1 (failures) goes to the library's event log
// as an error, every other level as information, through IsApp.
using IsUtils;

namespace QlmLicenseLib
{
    internal static class DiagnosticLog
    {
        public static bool Write(int level, int eventID, string module, string message)
        {
            return level == 1 ? IsApp.WriteError(message, eventID, module) : IsApp.WriteInformation(message, eventID, module);
        }
    }
}
