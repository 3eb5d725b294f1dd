using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Text;


using System.Security.Principal;
using System.Security.AccessControl;
using System.Security.Permissions;

/** 
 * Event logger class for Interface objects
 * Logs events to Windows NT Event Log, or writes them to a file
 **/ 

public partial class IsEventLog : IDisposable 
{
	private string m_strError;
	private bool m_bError;
	private int m_nLogLevel;
	private string m_eventLogName;
	private string m_strLogFileName;
	private string m_strModuleName;
	private System.Diagnostics.EventLog m_Log;
	private bool m_logToFile;
	private System.Diagnostics.TraceSwitch m_traceSwitch;
	private System.Diagnostics.TextWriterTraceListener m_fileLog;
	private System.Diagnostics.EventLogTraceListener m_eventLog;
	/// <summary>
	/// Default log path constant.
	/// </summary>
	const string DEFAULTLOG = "C:\\pb2.log";

	// enumeration of log levels
	public enum ELogLevel
	{
		None = 0,
		Error = 1,
		Warning = 2,
		Information = 4
	}
	///////////////////////////////////////////////////////////////////
	// Get and set methods for properties
	public string Error 
	{
		get {return m_strError;}
		set {m_strError = value;}
	}

	public bool IsError
	{
		get {return m_bError;}
		set {m_bError = value;}
	}

	public int LogLevel
	{
		get 
		{
			return m_nLogLevel;
		}
		set
		{
			m_nLogLevel = value;
			// Checks run from lowest to highest, so the highest level bit present wins. For
			// example, a value of 5 (Error | Information) yields Verbose.
			m_traceSwitch.Level = TraceLevel.Off;
			if ( IsValue(m_nLogLevel, ELogLevel.Error))
				m_traceSwitch.Level = TraceLevel.Error;
			if ( IsValue(m_nLogLevel, ELogLevel.Warning))
				m_traceSwitch.Level = TraceLevel.Warning;
			if ( IsValue(m_nLogLevel, ELogLevel.Information))
				m_traceSwitch.Level = TraceLevel.Verbose;
		}
	}


	/// <summary>
	/// Initialization
	/// </summary>
	/// <param name="eventLogFile">Path to a log file</param>
	/// <param name="eventLogName">Name of the event log</param>
	/// <param name="nLogLevel">Logging level</param>
	private void Init( string eventLogFile, string eventLogName, int nLogLevel )
	{
		try 
		{
			m_eventLogName = eventLogName;
			m_strLogFileName = eventLogFile;

			// The switch uses the event log name both as its display name and as its description.
			m_traceSwitch = new System.Diagnostics.TraceSwitch(eventLogName,eventLogName);
			// Assigning through the property keeps the trace switch in step with the numeric
			// level.
			LogLevel = nLogLevel;
			
			// The entry assembly can be null in some hosts, hence the fallback to the executing
			// assembly.
			Assembly callingAssembly = Assembly.GetEntryAssembly();
			if ( callingAssembly == null) {
				callingAssembly = Assembly.GetExecutingAssembly();
			}
			// Any failure during initialization is swallowed. A thrown exception before this point
			// can leave m_traceSwitch null and make the later Write methods throw.
			m_strModuleName = Path.GetFileName(callingAssembly.Location);
		}
		catch {}
	}

	private bool m_bClearLogFile = true;
	// 1MB
	private int m_nLogFileMaxSize_KB = 1024;

	public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel) 
	{
		Init(eventLogFileName,eventLogName, nLogLevel);
	}

	public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel, 
		bool clear ) 
	{
		Init(eventLogFileName,eventLogName, nLogLevel);
		if ( clear )
			ClearIsEventLog();
	}

	public void Dispose()
	{
		// The file listener is detached and the Windows event log object is disposed.
		if (m_fileLog != null)
		{
			System.Diagnostics.Trace.Listeners.Remove(m_fileLog);
			m_fileLog.Close();
			
		}
		if (m_Log != null)
			m_Log.Dispose();
	}

	private string m_strCurrentFile = string.Empty;
	private bool m_LogToEventLog = true;

	/// <summary>
	/// Write an event without specifying an event ID or module
	/// </summary>
	/// <param name="message">The message to write</param>
	/// <param name="entryType">The type of the entry</param>
	private bool WriteEvent(string message, EventLogEntryType entryType)
	{
		return WriteEvent(message,entryType,0,string.Empty);
	}

	/// <summary>
	/// Write an event to the log file, console and/or event log
	/// </summary>
	/// <param name="message">The message to write</param>
	/// <param name="entryType">The type of the entry</param>
	/// <param name="eventId">The event ID</param>
	/// <param name="module">The module name</param>
	/// <returns>True if the event was written without error</returns>
	private bool WriteEvent(string message, EventLogEntryType entryType, int eventId, string module)
	{
		IsError = false;
		try 
		{
			// Every write goes to all registered trace listeners. The file listener is one of them
			// once LogToFile is set.
			Trace.WriteLine(string.Format("[{0}] {1} - {2} - ID: {3} Module: {4}", entryType, DateTime.Now.ToString() , message, eventId.ToString(),
				m_strModuleName + ":" + module));

			// Second check to see if we're using the event log at all
			if (m_Log != null) 
			{
				if (module.Length > 0) 
				{
					message = message + " - Module: " + m_strModuleName + ":" + module;
				}
				// Uses the source set on m_Log. If source creation failed earlier, that source is
				// empty and WriteEntry throws an ArgumentException.
				EventLog.WriteEntry( m_Log.Source , message, entryType, eventId);
			}
		}

		// EventLog.WriteEntry could throw some of these exceptions 
		catch (ArgumentException e) 
		{
			IsError = true;
			Error = "Argument exception is " + e.Message;		
		}
		catch (InvalidOperationException) 
		{
			IsError = true;
			Error = "You do not have write permission for the event log";				
		}
		catch (Win32Exception e) 
		{
			IsError = true;
			Error = "Win32Exception is " + e.Message;				
		}
		catch (SystemException) 
		{
			IsError = true;
			Error = "The event log could not be notified to start receiving events";				
		}
		catch (Exception)
		{
			IsError = true;
			Error = "The registry entry for the log could not be opened on the remote computer";
		}

		// Failures are reported through the return value plus the Error and IsError properties,
		// never by throwing.
		if ( IsError )
			return false;			
		else
			return true;
	}


	/// <summary>
	/// Writes an informational message to the log file, console and/or event log
	/// </summary>
	public bool WriteInformation(string information)
	{
		// Returning true when filtered out means callers cannot tell a skipped message from a
		// written one.
		if ( !m_traceSwitch.TraceInfo && !m_traceSwitch.TraceVerbose) return true;
		return WriteEvent(information, EventLogEntryType.Information);
	}
	public bool WriteInformation(Exception e, string strComment)
	{
		if ( !m_traceSwitch.TraceInfo && !m_traceSwitch.TraceVerbose) return true;
		return WriteExceptionEvent(e, strComment, EventLogEntryType.Information);
	}

	/// <summary>
	/// Write a warning
	/// </summary>
	public bool WriteWarning(string warning)
	{
		if ( !m_traceSwitch.TraceWarning ) return true;
		return WriteEvent(warning, EventLogEntryType.Warning);
	}
	public bool WriteWarning(Exception e, string strComment)
	{
		if ( !m_traceSwitch.TraceWarning )
			return true;
		return WriteExceptionEvent(e, strComment, EventLogEntryType.Warning );
	}
	public bool WriteWarning(Exception e)
	{
		if ( !m_traceSwitch.TraceWarning )
			return true;
		return WriteExceptionEvent(e, "", EventLogEntryType.Warning);
	}

	/// <summary>
	/// Write an error
	/// </summary>
	public bool WriteError(string error)
	{
		if ( !m_traceSwitch.TraceError ) 
			return true;
		return WriteEvent(error, EventLogEntryType.Error);
	}
	public bool WriteException(Exception e, string strComment)
	{
		if ( !m_traceSwitch.TraceError ) 
			return true;
		return WriteExceptionEvent(e, strComment, EventLogEntryType.Error);
	}
	public bool WriteException(Exception e)
	{
		if ( !m_traceSwitch.TraceError ) 
			return true;
		return WriteExceptionEvent(e, "", EventLogEntryType.Error);
	}
	public bool WriteExceptionEvent(Exception e, string strComment, EventLogEntryType eType)
	{
		StringBuilder strBuild = new StringBuilder();
		// A null comment throws here. Callers pass "" when there is no comment.
		if ( strComment.Length > 0 ) 
		{
			strBuild.Append(strComment);
			strBuild.Append(" ");
		}
		// Message, source and stack trace are joined with no separator between them.
		strBuild.Append(e.Message);
		strBuild.Append(e.Source);
		strBuild.Append(e.StackTrace);

		return WriteEvent(strBuild.ToString(), eType);
	}



	/// <summary>
	/// Write an informational message to the log file, console and/or event log
	/// </summary>
	public bool WriteInformation(string information, int eventID, string module)
	{
		if ( !m_traceSwitch.TraceInfo && !m_traceSwitch.TraceVerbose) 
			return true;
		return WriteEvent(information, EventLogEntryType.Information, eventID, module);
	}
	public bool WriteInformation(Exception e, string strComment, int eventID, string module)
	{
		if ( !m_traceSwitch.TraceInfo && !m_traceSwitch.TraceVerbose) 
			return true;
		return WriteExceptionEvent(e, strComment, EventLogEntryType.Information, eventID, module);
	}

	/// <summary>
	/// Write a warning
	/// </summary>
	public bool WriteWarning(string warning, int eventID, string module)
	{
		if ( !m_traceSwitch.TraceWarning )
			return true;
		return WriteEvent(warning, EventLogEntryType.Warning, eventID, module);
	}
	public bool WriteWarning(Exception e, string strComment, int eventID, string module)
	{
		if ( !m_traceSwitch.TraceWarning ) 
			return true;
		return WriteExceptionEvent(e, strComment, EventLogEntryType.Warning, eventID, module);
	}
	public bool WriteWarning(Exception e, int eventID, string module)
	{
		if ( !m_traceSwitch.TraceWarning ) 
			return true;
		return WriteExceptionEvent(e, "", EventLogEntryType.Warning, eventID, module);
	}

	/// <summary>
	/// Write an error
	/// </summary>
	public bool WriteError(string error, int eventID, string module )
	{
		if ( !m_traceSwitch.TraceError ) 
			return true;
		return WriteEvent(error, EventLogEntryType.Error, eventID, module);
	}
	public bool WriteException(Exception e, string strComment, int eventID, string module)
	{
		if ( !m_traceSwitch.TraceError )
			return true;
		return WriteExceptionEvent(e, strComment, EventLogEntryType.Error, eventID, module);
	}
	public bool WriteException(Exception e, int eventID, string module)
	{
		if ( !m_traceSwitch.TraceError ) 
			return true;
		return WriteExceptionEvent(e, "", EventLogEntryType.Error, eventID, module);
	}

	/// <summary>
	/// Same as the overload above, but it also carries an event ID and module through to the log
	/// entry.
	/// </summary>
	public bool WriteExceptionEvent(Exception e, string strComment, EventLogEntryType eType, int eventID, string module )
	{
		StringBuilder strBuild = new StringBuilder();
		if ( strComment.Length > 0 ) 
		{
			strBuild.Append(strComment);
			strBuild.Append(" ");
		}
		strBuild.Append(e.Message);
		strBuild.Append(e.Source);
		strBuild.Append(e.StackTrace);

		return WriteEvent(strBuild.ToString(), eType, eventID, module);
	}

	/// <summary>
	/// Only resets the error state. This never touches the file or the event log, so it always
	/// returns true.
	/// </summary>
	public bool ClearIsEventLog()
	{
		IsError = false;
	
		if ( IsError )
			return false;
		else
			return true;
	}

	public bool DeleteIsEventLog()
	{
		IsError = false;

		if ( IsError )
			return false;
		else
			return true;
	}

	private bool IsValue(int value, ELogLevel level)
	{
		// Every bit of the level must be set in the value. With None (0) this is always true.
		return (((value & ((int)level))) == (int)level) ? true : false;
	}

	// Log to file function
	// To log to file, we add the log file name to our TextWriterTraceListener and add
	// that listener to the Trace.Listeners collection.
	public bool LogToFile
	{
		get {return m_logToFile;}
		set 
		{
			try
			{
				m_logToFile = value;
				if( value )
				{
					// The path is expanded on each enable, so %VAR% entries pick up the current
					// environment.
					string expandedLogFile = Environment.ExpandEnvironmentVariables(m_strLogFileName);

					// If an existing listener doesn't exist, create a new one
					if ( m_fileLog == null )
					{
						m_fileLog = new System.Diagnostics.TextWriterTraceListener(expandedLogFile);
						m_strCurrentFile = expandedLogFile;
						Trace.Listeners.Add(m_fileLog);
					}
					// In case the listener has been removed and the file is the same
					else if (! Trace.Listeners.Contains(m_fileLog) && 0 == string.Compare(expandedLogFile,m_strCurrentFile,true))
					{
						Trace.Listeners.Add(m_fileLog);
					}
					// Check to see if the listener refers to the same file
					// If not, we have to change it
					else if (0 != string.Compare(expandedLogFile,m_strCurrentFile,true))
					{
						Trace.Listeners.Remove(m_fileLog);
						m_fileLog.Close();
						m_fileLog = new System.Diagnostics.TextWriterTraceListener(expandedLogFile);
						m_strCurrentFile = expandedLogFile;
						Trace.Listeners.Add(m_fileLog);
					}
				}
				else if ( m_fileLog != null )
				{
					Trace.Listeners.Remove(m_fileLog);
					// The listener is closed but the reference is kept. Re-enabling with the same
					// file re-adds this closed listener instead of creating a new one.
					m_fileLog.Close();
				}
			} 
			catch ( Exception e)
			{
				Console.WriteLine(e.Message);
				IsError = true;
				Error = e.Message;
				m_logToFile = m_fileLog != null && Trace.Listeners.Contains(m_fileLog);
			}
		}
	}


	// Log to event log
	// To log to an NT Event Log, we create an event log object based on the input
	// strings the user provides
	public bool LogToNTEventLog
	{
		get {return m_LogToEventLog;}
		set 
		{
			m_LogToEventLog = value;
			if ( value )
			{
				if (m_Log != null)
					m_Log.Dispose();
				m_Log = new EventLog(m_eventLogName);
				// Without the rights to search every log, SourceExists throws a SecurityException;
				// the source is then taken as missing and its creation below reports the failure.
				bool sourceExists = false;
				try { sourceExists = EventLog.SourceExists(m_eventLogName); }
				catch (System.Security.SecurityException) { }
				if (!sourceExists) 
				{
					try 
					{
						EventLog.CreateEventSource(m_eventLogName, m_eventLogName);
						m_Log.Source = m_eventLogName;			
					}
					catch (ArgumentException) 
					{
						IsError = true;
						Error = "The string passed to CreateEventSource is null";
					}
					catch (Exception) 
					{
						IsError = true;
						Error = "The system could not open the registry key for " + m_eventLogName;
					}
				} 
				else 
				{
					m_Log.Source = m_eventLogName;
				}
			}
			// Switching off releases the event log, so WriteEvent no longer writes to it.
			else if (m_Log != null)
			{
				m_Log.Dispose();
				m_Log = null;
			}
		}
	}

	// Get and set the log file property
	public string LogFilename
	{
		get {return m_strLogFileName;}
		set {m_strLogFileName = value;}
	}

	public bool ClearLogFile
	{
		get {return m_bClearLogFile;}
		set {
			m_bClearLogFile = value;
			// Setting true runs a size check. It does not force a clear.
			if (value)
				ClearLog(false);
		}
	}

	public int MaxLogSize
	{
		get {return m_nLogFileMaxSize_KB;}
		set {m_nLogFileMaxSize_KB = value;}
	}

	public EventLog WindowsEventLog
	{
		get {return m_Log;}
		set{m_Log = value;}
	}

	public void ClearLog(bool bForce)
	{
		try 
		{
			IsError = false;
			bool bClear = false;
			if ( !bForce )
			{
				if ( m_strCurrentFile.Length > 0 && File.Exists(m_strCurrentFile))
				{
					FileInfo fileInfo = new FileInfo(m_strCurrentFile);

					// See if the size limit was exceeded
					int nMaxKB = m_nLogFileMaxSize_KB * 1024;			
					if ( fileInfo.Length >= nMaxKB )
					{
						bClear = true;
					}
				}
			}
			else
				bClear = true;

			if ( bClear )
			{
				// Requires m_fileLog to be non-null. Otherwise the failure is reported in Error and
				// nothing is cleared.
				Trace.Listeners.Remove(m_fileLog);
				m_fileLog.Close();
				// The old file is deleted and recreated at the same path, so its earlier contents
				// are lost. If the delete fails, the failure is reported and logging goes on to
				// the same file.
				try
				{
					File.Delete(m_strCurrentFile);
				}
				catch (Exception e)
				{
					IsError = true;
					Error = e.Message;
				}
				m_fileLog = new System.Diagnostics.TextWriterTraceListener(m_strCurrentFile);
				// While file logging is off, the new listener is only re-added by LogToFile.
				if (m_logToFile)
					Trace.Listeners.Add(m_fileLog);
			}
		} 
		catch (Exception e)
		{
			IsError = true;
			Error = e.Message;
		}

	}

	public string GetEventLogEntries(int maxEntries)
	{
		string eventLogEntries = string.Empty;
		try 
		{
			if ( LogToNTEventLog )
			{
				StringBuilder entryLogBuild = new StringBuilder();
				EventLogEntryCollection entryCollection = m_Log.Entries;
				int i = 0;
				foreach (EventLogEntry entry in entryCollection)
				{
					// At most maxEntries entries are appended. -1 means no limit.
					if ( maxEntries != -1 && i >= maxEntries )
						break;
					entryLogBuild.Append( entry.EntryType.ToString() + ": " + entry.TimeGenerated + " :" + entry.Message + " - ID: " + entry.InstanceId+"\r\n");
					i++;
				}
				eventLogEntries = entryLogBuild.ToString();
			}
		}
		catch{}

		return eventLogEntries;
	}


}
