// Written for the build: the error and trace log calls of QlmUtils.OutlookAccountData, which no part
// holds: each writes to the program's event log with its event id and module; GetNSErrorString also gives back the
// text it logged.
using System;

namespace QlmServerUtils
{
	public static class QlmExceptionManager
	{
		public static string GetNSErrorString(string message, int eventId, Exception e, IsEventLog log, string module)
		{
			string text = message + ": " + e.Message;
			log?.WriteException(e, message, eventId, module);
			return text;
		}

		public static void LogApplicationError(string message, int eventId, Exception e, IsEventLog log, string module)
		{
			log?.WriteException(e, message, eventId, module);
		}

		public static void LogApplicationTrace(string message, IsEventLog log, int eventId, string module)
		{
			log?.WriteInformation(message, eventId, module);
		}
	}
}
