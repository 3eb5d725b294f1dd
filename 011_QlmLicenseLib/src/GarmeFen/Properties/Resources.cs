// Written for the build: the four texts of the tray program's resources (GarmeFen.Properties.Resources)
// that SysTrayFrm formats and no part holds; the program's other texts are hidden strings (StringTable.Lookup).
namespace GarmeFen.Properties
{
    internal static class Resources
    {
        // {0}: the program's version.
        internal static string TrayIconTextFormat => "Scheduler {0}";

        // {0}: the time, {1}: the error and its stack.
        internal static string SchedulerTaskExecutionFailed => "{0}: the scheduled tasks failed: {1}";

        internal static string BackupTaskExecutionFailed => "{0}: the backup jobs failed: {1}";

        // {0}: the error.
        internal static string DatabaseUpdateFailed => "The database update failed: {0}";
    }
}
