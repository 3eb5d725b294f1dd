using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;

/// <summary>
/// Writes each message through the process-wide Trace listeners and, when an EventLog is set, to
/// the Windows event log. Messages below the level chosen in LogLevel are skipped.
/// </summary>
public class IsEventLog : IDisposable
{
	// Stores the Assembly Name
	string m_LogAssemblyName;
		
	// Stores the Error Message
	string m_strError;

	// Stores whether an error has occurred
	bool m_bError = false;

	// Stores the current log level
	int m_nLogLevel;
	
	// Stores the eventlog name
	string m_strEventLogName;

	// Stores logfile name
	string m_strLogFilename;
	
	// Stores the Windows Eventlog object
	EventLog m_EventLog;
	
	// Clear logfile toggle
	bool m_bClearLogFile = true;
	
	// Maximum size of logfile in KB
	int m_nMaxLogSize = 1;
	
	bool m_bLogToFile = false;

	bool m_bLogToNTEventLog = true;
	
	private const string strDefaultLogName = @"C:\pb2.log";

	// Define the TraceSwitch.
	TraceSwitch m_tsManager;

	// Define the TextWriterTraceListener .
	TextWriterTraceListener m_txtTraceListen;

	string m_strOldLogFilename = String.Empty;

	EventLogTraceListener m_DiagnosticsEventLogWriter;
	
	public string Error {
		get { return m_strError; }
		set { m_strError = value;}
	}
	
	public bool IsError {
		get { return m_bError; }
		set { m_bError = value; }
	}
	
	/// <summary>
	/// Sets the logging level
	/// </summary>
	public int LogLevel {
		get {
			return m_nLogLevel;
		}
		// The checks run from lowest to highest flag, so the highest set flag wins. For example, 3
		// (Error|Warning) gives Warning, 5 gives Verbose and 0 leaves Off. Bits above 4 are
		// ignored.
		set {
			// Store logging API setting
			m_nLogLevel = value;

			// Reset manager
			m_tsManager.Level = TraceLevel.Off;

			if(IsLogLevel(m_nLogLevel, ELogLevel.Error))
				m_tsManager.Level = TraceLevel.Error;

			if(IsLogLevel(m_nLogLevel, ELogLevel.Warning))
				m_tsManager.Level = TraceLevel.Warning;

			if(IsLogLevel(m_nLogLevel, ELogLevel.Information))
				m_tsManager.Level = TraceLevel.Verbose;
		}
	}
	
	private void InitIsEventLog(string eventLogFileName, string eventLogName, int nLogLevel) {
		try	{
			m_strEventLogName = eventLogName;

			m_strLogFilename = eventLogFileName;
			
			// Create new TraceSwitch.
			m_tsManager = new TraceSwitch(eventLogName, eventLogName);

			// This must follow the TraceSwitch creation, because the LogLevel setter writes to
			// m_tsManager.
			LogLevel = nLogLevel;

			// retrieve this component
			Assembly assemCurrent;

			// retrieve the entry assembly
			assemCurrent = Assembly.GetEntryAssembly();

			// GetEntryAssembly can return null when called from unmanaged code, so this falls back
			// to the assembly holding this class.
			if (assemCurrent == null)
				assemCurrent = Assembly.GetExecutingAssembly();

			// The file name without extension is used as the prefix on every message.
			m_LogAssemblyName = Path.GetFileNameWithoutExtension(assemCurrent.Location);
		} 
		catch	{
		}
	}

	public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel) 
	{
		InitIsEventLog(eventLogFileName, eventLogName, nLogLevel);
	}

	public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel, bool clear) 
	{
		InitIsEventLog(eventLogFileName, eventLogName, nLogLevel);
		
		if (clear == true)
			ClearIsEventLog();
	}
	
	public void Dispose() {
		// The listener is removed from the shared Trace.Listeners so that later Trace writes
		// elsewhere do not reach a closed writer.
		if (m_txtTraceListen != null) {
			// Close the trace listener.
			Trace.Listeners.Remove(m_txtTraceListen);
			m_txtTraceListen.Close();
		}
	}

	/// <summary>
	/// Logs a message to NT Eventlog
	/// </summary>
	private bool LogMessage(string strMessage, System.Diagnostics.EventLogEntryType eType) {
		return LogMessage(strMessage, eType, 0, string.Empty);
	}

	private bool LogMessage(string strMessage, System.Diagnostics.EventLogEntryType eType, int eventID, string module) 
	{
		IsError = false;

		try
		{
			// The placeholders are out of order on purpose: type, time, [event id], assembly and
			// module, then the message. For example: "Warning 01/02/2024 10:00:00 - [7] app mod -
			// text".
			string strLogForm = "{0} {1} - [{3}] {4} - {2}";

			// This goes to every Trace listener, including the file listener when LogToFile is on,
			// whether or not an event log is set.
			Trace.WriteLine(string.Format(strLogForm, eType, DateTime.Now.ToString(), strMessage, eventID.ToString(), m_LogAssemblyName + " " + module));

			if (m_EventLog != null)
			{
				// The assembly and module are appended to the event log text only when a module is
				// given.
				if (module.Length > 0)
					strMessage = strMessage + " " + m_LogAssemblyName + " " + module;
				// The static overload writes under m_EventLog.Source. If the source was never set,
				// the exception is caught below and the method returns false.
				EventLog.WriteEntry(m_EventLog.Source, strMessage, eType, eventID);
			}
		}
		catch(ArgumentException x)
		{
			IsError = true;
			Error = "LogMessage-eventLog" + x.ToString();
		}
		catch(InvalidOperationException)
		{
			IsError = true;
			Error = "LogMessage-eventLog";
		}
		catch(System.ComponentModel.Win32Exception x)
		{
			IsError = true;
			Error = "LogMessage" + x.ToString();
		}
		catch(SystemException)
		{
			IsError = true;
			Error = "Eventlog: SystemException was thrown during writing log";
		}
		catch(Exception)
		{
			IsError = true;
			Error = "LogMessage(catch all)";
		}

		if (IsError == true)
			return false;

		return true;
	}

	/// <summary>
	/// This is true only when every bit of test is set in level.
	/// </summary>
	private bool IsLogLevel(int level, ELogLevel test) {
		if ((level & (int)test) == (int)test)
			return true;

		return false;
	}

	public enum ELogLevel
	{
		// 0
		None = 0,
		// 1
		Error = 1,
		// 2
		Warning = 2,
		// 4
		Information = 4
	}

	/// <summary>
	/// Adds an informational message to the NT Eventlog
	/// </summary>
	public bool WriteInformation(string information)
	{
		// A message filtered out by the level still returns true, so false always means a write
		// failed.
		if (!m_tsManager.TraceInfo && !m_tsManager.TraceVerbose)
			return true;

		return LogMessage(information, System.Diagnostics.EventLogEntryType.Information);
	}

	/// <summary>
	/// Adds an information message to the NT Eventlog with the exception info
	/// </summary>
	public bool WriteInformation(Exception e, string strComment)
	{
		if (!m_tsManager.TraceInfo && !m_tsManager.TraceVerbose)
			return true;

		return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Information);
	}

	/// <summary>
	/// Adds a warning to the eventlog
	/// </summary>
	public bool WriteWarning(string warning)
	{
		if (!m_tsManager.TraceWarning)
			return true;

		return LogMessage(warning, System.Diagnostics.EventLogEntryType.Warning);
	}

	/// <summary>
	/// Adds a warning to the eventlog
	/// </summary>
	public bool WriteWarning(Exception e, string strComment)
	{
		if (!m_tsManager.TraceWarning)
			return true;

		return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Warning);
	}

	public bool WriteWarning(Exception e)
	{
		if (!m_tsManager.TraceWarning)
			return true;

		return WriteExceptionEvent(e, "", System.Diagnostics.EventLogEntryType.Warning);
	}

	public bool WriteError(string error)
	{
		if (!m_tsManager.TraceError)
			return true;
		
		return LogMessage(error, System.Diagnostics.EventLogEntryType.Error);
	}
	
	/// <summary>
	/// Adds a error to the eventlog
	/// </summary>
	public bool WriteException(Exception e, string strComment)
	{
		if (!m_tsManager.TraceError)
			return true;

		return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Error);
	}

	public bool WriteException(Exception e)
	{
		if (!m_tsManager.TraceError)
			return true;
		
		return WriteExceptionEvent(e, "", System.Diagnostics.EventLogEntryType.Error);
	}

	/// <summary>
	/// Writes the specified exception to the Eventlog!
	/// </summary>
	public bool WriteExceptionEvent(Exception e, string strComment, System.Diagnostics.EventLogEntryType eType) 
	{
		// The text is the comment and " : " (only when the comment is non-empty), then
		// e.ToString(), e.Message and e.StackTrace joined with no separator. Neither e nor
		// strComment may be null, because this runs outside any try.
		var strExceptionString = new System.Text.StringBuilder();

		if(strComment.Length > 0)
		{
			strExceptionString.Append(strComment);
			strExceptionString.Append(" : ");
		}
		
		strExceptionString.Append(e.ToString());
		strExceptionString.Append(e.Message);
		strExceptionString.Append(e.StackTrace);

		return LogMessage(strExceptionString.ToString(), eType);
	}

	/// <summary>
	/// Adds an informational message to the NT Eventlog
	/// </summary>
	public bool WriteInformation(string information, int eventID, string module)
	{
		if (!m_tsManager.TraceInfo && !m_tsManager.TraceVerbose)
			return true;
		
		return LogMessage(information, System.Diagnostics.EventLogEntryType.Information, eventID, module);
	}
	
	/// <summary>
	/// Adds an information message to the NT Eventlog with the exception info
	/// </summary>
	public bool WriteInformation(Exception e, string strComment, int eventID, string module)
	{
		if (!m_tsManager.TraceInfo && !m_tsManager.TraceVerbose)
			return true;
		
		return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Information, eventID, module);
	}

	/// <summary>
	/// Adds a warning to the eventlog
	/// </summary>
	public bool WriteWarning(string warning, int eventID, string module)
	{
		if (!m_tsManager.TraceWarning)
			return true;
		
		return LogMessage(warning, System.Diagnostics.EventLogEntryType.Warning, eventID, module);
	}
	
	/// <summary>
	/// Adds a warning to the eventlog
	/// </summary>
	public bool WriteWarning(Exception e, string strComment, int eventID, string module)
	{
		if (!m_tsManager.TraceWarning)
			return true;
		
		return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Warning, eventID, module);
	}
	
	public bool WriteWarning(Exception e, int eventID, string module)
	{
		if (!m_tsManager.TraceWarning)
			return true;
		
		return WriteExceptionEvent(e, "", System.Diagnostics.EventLogEntryType.Warning, eventID, module);
	}
	
	public bool WriteError(string error, int eventID, string module)
	{
		if (!m_tsManager.TraceError)
			return true;
		
		return LogMessage(error, System.Diagnostics.EventLogEntryType.Error, eventID, module);
	}
	
	/// <summary>
	/// Adds a error to the eventlog
	/// </summary>
	public bool WriteException(Exception e, string strComment, int eventID, string module)
	{
		if (!m_tsManager.TraceError)
			return true;
		
		return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Error, eventID, module);
	}
	
	public bool WriteException(Exception e, int eventID, string module)
	{
		if (!m_tsManager.TraceError)
			return true;
		
		return WriteExceptionEvent(e, "", System.Diagnostics.EventLogEntryType.Error, eventID, module);
	}
	
	/// <summary>
	/// Writes the specified exception to the Eventlog!
	/// </summary>
	public bool WriteExceptionEvent(Exception e, string strComment, System.Diagnostics.EventLogEntryType eType, int eventID, string module) 
	{
		// This builds the same text as the overload above, but also passes the event id and
		// module.
		var strExceptionString = new System.Text.StringBuilder();

		if(strComment.Length > 0)
		{
			strExceptionString.Append(strComment);
			strExceptionString.Append(" : ");
		}

		strExceptionString.Append(e.ToString());
		strExceptionString.Append(e.Message);
		strExceptionString.Append(e.StackTrace);
		
		return LogMessage(strExceptionString.ToString(), eType, eventID, module);
	}

	/// <summary>
	/// Resets the error state
	/// </summary>
	public bool ClearIsEventLog()
	{
		// This only resets the error flag, so it always returns true.
		IsError = false;
		
		if (IsError == true)
			return false;
		
		return true;
	}
	
	public bool DeleteIsEventLog()
	{
		IsError = false;
		
		if (IsError == true)
			return false;
				
		return true;
	}

	#region Properties
	
	public bool LogToFile 
	{
		get 
		{
			return m_bLogToFile;
		}
		set 
		{
			try
			{
				m_bLogToFile = value;
				
				if (value == true)
				{
					// Environment variables are expanded, so "%TEMP%\a.log" becomes the real temp
					// path.
					string filePath = Environment.ExpandEnvironmentVariables(m_strLogFilename);
					
					// There are three cases. With no listener yet, one is created. If the listener
					// was removed earlier, a new one is added for the current path. If the expanded path changed
					// (compared without regard to case), the old listener is replaced.
					if (m_txtTraceListen == null)
					{
						m_txtTraceListen = new TextWriterTraceListener(filePath);

						// Update Filename
						m_strOldLogFilename = filePath;

						Trace.Listeners.Add(m_txtTraceListen);
					}
					else if (Trace.Listeners.Contains(m_txtTraceListen) == false)
					{
						m_txtTraceListen = new TextWriterTraceListener(filePath);
						m_strOldLogFilename = filePath;
						Trace.Listeners.Add(m_txtTraceListen);
					}
					else if (string.Compare(filePath, m_strOldLogFilename, true) != 0)
					{
						// Filename changed: replace the Listener
						Trace.Listeners.Remove(m_txtTraceListen);
						m_txtTraceListen.Close();
						m_txtTraceListen = new TextWriterTraceListener(filePath);

						// Update Filename
						m_strOldLogFilename = filePath;

						Trace.Listeners.Add(m_txtTraceListen);
					}
				}
				else
				{
					if(m_txtTraceListen != null)	// not null
					{
						// Turning this off closes the listener but keeps the reference, so a later
						// true takes the re-add branch.
						Trace.Listeners.Remove(m_txtTraceListen);
						m_txtTraceListen.Close();
					}
				}
			}
			catch (Exception e)
			{
				Trace.TraceError(e.ToString());
			}
		}
	}
	
	public bool LogToNTEventLog
	{
		get
		{
			return m_bLogToNTEventLog;
		}
		set 
		{
			m_bLogToNTEventLog = value;
			if(m_bLogToNTEventLog == true)	// write to eventlog
			{
				// The event log source is given the same name as the log.
				m_EventLog = new EventLog(m_strEventLogName);

				// If source creation fails, m_EventLog stays non-null but has no Source, and
				// LogMessage then records an error on each write.
				if (!EventLog.Exists(m_strEventLogName))
				{
					try
					{
						// create it
						EventLog.CreateEventSource(m_strEventLogName, m_strEventLogName);
						m_EventLog.Source = m_strEventLogName;
					}
					catch (ArgumentException)
					{
						IsError = true;
						Error = "Eventlog: Talsania Systems does not have administrative authority to create the proper Eventlog Source. Use the eventLogCreateSource utility";
					}
					catch(Exception)
					{
						IsError = true;
						Error = "Exception caught while creating eventLog Source: " + m_strEventLogName;
					}
				}
				else
					m_EventLog.Source = m_strEventLogName;
			}
			else
				m_EventLog = null;
		}
	}
	
	/// <summary>
	/// LogFilename is the filename of the log file
	/// </summary>
	public string LogFilename {
		get { return m_strLogFilename; }
		set {
			m_strLogFilename = value;
		}
	}
	
	public bool ClearLogFile{
		get {
			return m_bClearLogFile;
		}
		set 
		{
			m_bClearLogFile = value;
			// Any assignment, true or false, also runs a size check and may start a new file.
			ClearLog(false);
		}
	}

	/// <summary>
	/// Stores the maximum size of the logfile in KB
	/// </summary>
	public int MaxLogSize {
		get {
			return m_nMaxLogSize;
		}
		set {
			m_nMaxLogSize = value;
		}
	}

	public System.Diagnostics.EventLog WindowsEventLog {
		get {
			return m_EventLog;
		}
		set {
			m_EventLog = value;
		}
	}
	#endregion
				
	/// <summary>
	/// Starts a new log file when forced or when the log file reaches MaxLogSize
	/// </summary>
	public void ClearLog(bool bForce) 
	{
		try
		{
			bool clearLogfile = false;

			if (bForce == false)
			{
				if ((m_strOldLogFilename.Length > 0) && System.IO.File.Exists(m_strOldLogFilename))
				{
					var logFileInfo = new FileInfo(m_strOldLogFilename);
					// The size is given in KB. For example, the default of 1 gives 1024 bytes, and
					// the file is replaced once it reaches that length.
					int maxSize = m_nMaxLogSize * 1024;

					if (logFileInfo.Length >= maxSize)
						clearLogfile = true;
				}
			}
			else
				clearLogfile = true;

			if (clearLogfile == true)
			{
				// The listener is detached and closed before the delete so that its file handle is
				// released. If no file listener exists, this throws and the exception is
				// swallowed.
				Trace.Listeners.Remove(m_txtTraceListen);
				m_txtTraceListen.Close();
				System.IO.File.Delete(m_strOldLogFilename);
				// The new file is created at the same path, so writing continues in an empty file
				// when LogToFile is on.
				m_txtTraceListen = new TextWriterTraceListener(m_strOldLogFilename);
				if (m_bLogToFile)
					Trace.Listeners.Add(m_txtTraceListen);
			}
		}
		catch	{	// who really cares about an exception here
		}
	}
	
	/// <summary>
	/// Returns events from the Event Log specified in maxEntries
	/// </summary>
	public string GetEventLogEntries(int maxEntries)
	{
		string returnval = String.Empty;

		try
		{
			if(LogToNTEventLog)
			{
				var strLogEntries = new System.Text.StringBuilder();

				int currentEntry = 0;

				// If no event log was ever set, this throws and the method returns an empty
				// string.
				foreach (EventLogEntry entry in m_EventLog.Entries)
				{
					// A value of -1 lists every entry; otherwise at most maxEntries are listed.
					if (maxEntries != -1 && currentEntry >= maxEntries)
						break;

					strLogEntries.Append(entry.EntryType.ToString() + " Date: " + entry.TimeGenerated.ToString() + " Message: " + entry.Message + " EventID: " + entry.InstanceId.ToString() + Environment.NewLine);

					currentEntry++;
				}
				
				returnval = strLogEntries.ToString();
			}
			else
				DeleteIsEventLog();
		}
		catch	{	// who really cares about an exception here
		}
		
		return returnval;
	}
}
