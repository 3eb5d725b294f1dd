// Written for the build: the writes to a given event log that part 015's BackupJobMgr makes through
// QlmLicenseLib.GlobalEventLog (no part holds the class); without a log nothing is written.
using System;

namespace QlmLicenseLib
{
	public static class GlobalEventLog
	{
		public static bool LogInformation(IsEventLog eventLog, string message, int eventID, string module)
		{
			return eventLog != null && eventLog.WriteInformation(message, eventID, module);
		}

		public static bool LogWarning(IsEventLog eventLog, string message, int eventID, string module)
		{
			return eventLog != null && eventLog.WriteWarning(message, eventID, module);
		}

		public static bool LogException(IsEventLog eventLog, Exception e, string comment, int eventID, string module)
		{
			return eventLog != null && eventLog.WriteException(e, comment, eventID, module);
		}
	}
}
