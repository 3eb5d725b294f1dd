// Written for the build: the logging calls of part 011's tray program (GarmeFen.SysTrayFrm), a piece of
// IsEventLog: the static Append*/SafelyAppend* helpers that write to a program's default log, HandleException, and
// the settings the tray reads under other names than the built copy gives them (LogFilePath = LogFilename, and a
// path given turns the file log on, each line written as it comes; MaxLogFileSize = MaxLogSize, LogToEventViewer =
// LogToNTEventLog). LogFlags holds the tray's levels (1 information, 2 warnings, 4 errors), filters the Append
// helpers and sets the log's level; EventLogLevel is the level kept for the event viewer.
using System;

public partial class IsEventLog
{
	private int m_nLogFlags = 7;
	private int m_nLogRetentionDays;
	private int m_nEventLogLevel;

	public int LogFlags
	{
		get { return m_nLogFlags; }
		set
		{
			m_nLogFlags = value;
			LogLevel = ((value & 1) != 0 ? (int)ELogLevel.Information : 0) | ((value & 2) != 0 ? (int)ELogLevel.Warning : 0) | ((value & 4) != 0 ? (int)ELogLevel.Error : 0);
		}
	}

	public string LogFilePath
	{
		get { return LogFilename; }
		set
		{
			LogFilename = value;
			System.Diagnostics.Trace.AutoFlush = true;
			LogToFile = !string.IsNullOrEmpty(value);
		}
	}

	public int MaxLogFileSize
	{
		get { return MaxLogSize; }
		set { MaxLogSize = value; }
	}

	public int LogRetentionDays
	{
		get { return m_nLogRetentionDays; }
		set { m_nLogRetentionDays = value; }
	}

	public bool LogToEventViewer
	{
		get { return LogToNTEventLog; }
		set { LogToNTEventLog = value; }
	}

	public int EventLogLevel
	{
		get { return m_nEventLogLevel; }
		set { m_nEventLogLevel = value; }
	}

	public bool HandleException(Exception e)
	{
		return WriteException(e);
	}

	public bool HandleException(Exception e, int eventID, string module)
	{
		return WriteException(e, eventID, module);
	}

	// with a comment (IsUtils.IsDisplay)
	public bool HandleException(Exception e, string comment, int eventID, string module)
	{
		return WriteException(e, comment, eventID, module);
	}

	public static bool AppendToDefaultLogFile(IsEventLog log, string message)
	{
		return (log.LogFlags & 1) == 0 || log.WriteInformation(message);
	}

	public static bool AppendToDefaultLogFile(IsEventLog log, string message, int eventID, string module)
	{
		return (log.LogFlags & 1) == 0 || log.WriteInformation(message, eventID, module);
	}

	public static bool AppendWarningToDefaultLogFile(IsEventLog log, string message, int eventID, string module)
	{
		return (log.LogFlags & 2) == 0 || log.WriteWarning(message, eventID, module);
	}

	public static bool AppendErrorToDefaultLogFile(IsEventLog log, string message, int eventID, string module)
	{
		return (log.LogFlags & 4) == 0 || log.WriteError(message, eventID, module);
	}

	// The Safely* helpers are called from catch blocks: a missing log or a failing write is swallowed.
	public static bool SafelyAppendToDefaultLogFile(IsEventLog log, Exception e, string message, int eventID, string module)
	{
		try
		{
			return log != null && ((log.LogFlags & 4) == 0 || log.WriteException(e, message, eventID, module));
		}
		catch
		{
			return false;
		}
	}

	public static bool SafelyAppendTextToDefaultLogFile(IsEventLog log, string message)
	{
		try
		{
			return log != null && AppendToDefaultLogFile(log, message);
		}
		catch
		{
			return false;
		}
	}
}
