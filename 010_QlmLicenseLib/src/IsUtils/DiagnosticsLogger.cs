// Written for the build (no file of the repository declares it): the logger that IsService calls, written from its
// calls (message or exception, comment, event id, module); each hands on to the library's event log through IsApp.
using System;

namespace IsUtils
{
    internal static class DiagnosticsLogger
    {
        public static bool LogInformation(string message, int eventID, string module)
        {
            return IsApp.WriteInformation(message, eventID, module);
        }

        public static bool LogWarning(string message, int eventID, string module)
        {
            return IsApp.WriteWarning(message, eventID, module);
        }

        public static bool LogWarning(Exception e, string comment, int eventID, string module)
        {
            return IsApp.WriteWarning(e, comment, eventID, module);
        }

        public static bool LogError(Exception e, string comment, int eventID, string module)
        {
            return IsApp.WriteException(e, comment, eventID, module);
        }
    }
}
