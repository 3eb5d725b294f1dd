// Written for the build: the trace helpers that part 015's QlmUIUtils classes (QlmDataConnection,
// BackupJob, BackupJobMgr) call with the application's event log as first argument; none stands in any part. They
// write through the event log's own Write* methods, and do nothing when no event log is set up.
using System;
using System.Diagnostics;

namespace nsIsEvtLog
{
	public static class IsEventLog
	{
		public static bool WriteError(global::IsEventLog log, string error, int eventID, string module)
		{
			return log != null && log.WriteError(error, eventID, module);
		}

		public static bool WriteError(global::IsEventLog log, Exception e, string comment, int eventID, string module)
		{
			return log != null && log.WriteException(e, comment, eventID, module);
		}

		public static bool WriteError(global::IsEventLog log, Exception e, int eventID, string module)
		{
			return log != null && log.WriteException(e, eventID, module);
		}

		public static bool WriteWarning(global::IsEventLog log, string warning, int eventID, string module)
		{
			return log != null && log.WriteWarning(warning, eventID, module);
		}

		public static bool WriteInformation(global::IsEventLog log, string information, int eventID, string module)
		{
			return log != null && log.WriteInformation(information, eventID, module);
		}
	}
}

namespace QlmUIUtils
{
	public static class IsTraceUtils
	{
		// a trace of the given kind from a class (category) of the agent
		public static bool IsTrace(global::IsEventLog log, TraceEventType eventType, string category, int eventID, string message)
		{
			if (log == null)
			{
				return false;
			}
			switch (eventType)
			{
				case TraceEventType.Critical:
				case TraceEventType.Error:
					return log.WriteError(message, eventID, category);
				case TraceEventType.Warning:
					return log.WriteWarning(message, eventID, category);
				case TraceEventType.Information:
					return log.WriteInformation(message, eventID, category);
				default:
					return log.LogVerbose(message, eventID, category);
			}
		}

		// a failure of a method (module), with what was being done
		public static bool IsTrace(global::IsEventLog log, Exception e, string comment, int eventID, string module)
		{
			return log != null && log.WriteException(e, comment, eventID, module);
		}
	}
}
