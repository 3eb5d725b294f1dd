/*
 * Wraps System.Diagnostics tracing so that callers can write information, warning, error and
 * exception messages through one object with one level filter. The constructors call Setlog, which
 * builds a TraceSwitch named after the event log and sets its level from an integer bit mask. Each
 * Write method checks that switch and passes the text on to ContainsString. Two properties control
 * the outputs: LogToFile adds a text file listener to the shared Trace.Listeners collection, and
 * LogToNTEventLog opens a Windows EventLog whose source has the same name as the log. ClearLog and
 * MaxLogSize trim the trace file by size, and Dispose detaches and closes both outputs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

public partial class IsEventLog : IDisposable
{
    private string m_strLogName = "";
    /// <summary>
    /// Size limit for the trace file in kilobytes; ClearLog multiplies it by 1024, so the default
    /// of 1 allows 1024 bytes.
    /// </summary>
    private int m_nMaxSize = 1;
    private string m_strEventLogFileName = "";
    private EventLog m_WindowsEventLog;
    private bool m_bLogToFile = false;
    private bool m_LogToNTLog = true;
    private TraceSwitch m_LogLevel;
    private TextWriterTraceListener m_fileListener;
    private string m_strCurrentFilename = "";
    private EventLogTraceListener m_EventLogger;
    private string m_strExcludeUser;

	/// <summary>
	/// List of Loggin levels supported.
	/// </summary>
	public enum ELogLevel
	{
		None=0,
		Error=1,
		Warning=2,
		Information=4
	}

    private string m_strError = "";
    public string Error
    {
        get { return m_strError; }
        set { m_strError = value; }
    }

    private bool m_isError = false;
    public bool IsError
    {
        get { return m_isError; }
        set { m_isError = value; }
    }

	public IsEventLog(string eventLogFileName,string eventLogName,int nLogLevel)
	{
		Setlog(eventLogFileName,eventLogName,nLogLevel);
	}


	public IsEventLog(string eventLogFileName,string eventLogName,int nLogLevel,bool clear)
	{
		Setlog(eventLogFileName,eventLogName,nLogLevel);
		// The clear step runs after Setlog, so the level switch already exists when it runs.
		if(clear==true) ClearIsEventLog();
	}

    /// <summary>
    /// The listener is removed from Trace.Listeners before it is closed, because that collection is
    /// shared by the whole process and would otherwise keep writing to a closed writer.
    /// </summary>
    public void Dispose()
    {
        if (m_fileListener != null)
        {
            Trace.Listeners.Remove(m_fileListener);
            m_fileListener.Close();
        }
        if (m_WindowsEventLog != null)
            m_WindowsEventLog.Dispose();
    }

    private int m_nValue= 0;
	public int LogLevel
	{
		get
		{
			return m_nValue;
		}
		set
		{
			m_nValue = value;

            // The checks run from lowest to highest bit, so the highest bit that is set decides
            // the level. For example, 3 (Error|Warning) gives Warning, 5 gives Verbose, and 0
            // leaves the level Off.
            m_LogLevel.Level = TraceLevel.Off;
            if (LogLevelContain(m_nValue, ELogLevel.Error) == true) m_LogLevel.Level = TraceLevel.Error;
            if (LogLevelContain(m_nValue, ELogLevel.Warning) == true) m_LogLevel.Level = TraceLevel.Warning;
            // Information maps to Verbose, which also turns on TraceInfo, TraceWarning and
            // TraceError.
            if (LogLevelContain(m_nValue, ELogLevel.Information) == true) m_LogLevel.Level = TraceLevel.Verbose;						

		}
	}

    private void Setlog(string eventLogFileName, string eventLogName, int nLogLevel)
    {
        Assembly assembly = null;
        try
        {            
            m_strLogName = eventLogName;
            // The switch must be created before LogLevel is assigned below, because the LogLevel
            // setter writes to m_LogLevel.Level.
            m_LogLevel = new TraceSwitch(eventLogName, eventLogName);
            if (assembly == null) assembly = Assembly.GetEntryAssembly();
            m_strEventLogFileName = eventLogFileName;
        
            LogLevel = nLogLevel;           
            // Uses the executing assembly when there is no entry assembly.
            if (assembly == null) assembly = Assembly.GetExecutingAssembly();
            m_strExcludeUser = System.IO.Path.GetFileName(assembly.Location);

            

        }
        catch
        {
        }
    }


	/// <summary>
	/// Sends the text to the four-argument overload with event id 0 and an empty module.
	/// </summary>
	private bool ContainsString(string entry,EventLogEntryType eventType)
	{
		return  ContainsString(entry,eventType,0,"");
	}

    public bool WriteInformation(string information)
    {
        // Each Write method returns true without writing anything when the switch filters its
        // level out.
        if (m_LogLevel.TraceInfo == true || m_LogLevel.TraceVerbose==true )
        {
            return ContainsString(information, EventLogEntryType.Information);
        }
        return true;
    }

    public bool WriteInformation(Exception e, string strComment)
    {
        if (m_LogLevel.TraceInfo == true || m_LogLevel.TraceVerbose == true)
        {
            return WriteExceptionEvent(e, strComment, EventLogEntryType.Information);
        }
        return true;
    }
	public bool WriteWarning(string warning)
	{
		if(m_LogLevel.TraceWarning==true) return ContainsString(warning,EventLogEntryType.Warning);
		return true;
	}

	public bool WriteWarning(Exception e,string strComment)
	{
		if(m_LogLevel.TraceWarning==true)
			return WriteExceptionEvent(e,strComment,EventLogEntryType.Warning);
		return true;
	}

	public bool WriteWarning(Exception e)
	{
		if(m_LogLevel.TraceWarning==true)
			return WriteExceptionEvent(e,"",EventLogEntryType.Warning);
		return true;
	}

	public bool WriteError(string error)
	{
		if(m_LogLevel.TraceError==true) return ContainsString(error,EventLogEntryType.Error);
		return true;
	}

	public bool WriteException(Exception e,string strComment)
	{
		if(m_LogLevel.TraceError==true)
			return WriteExceptionEvent(e,strComment,EventLogEntryType.Error);
		return true;
	}

	public bool WriteException(Exception e)
	{
		if(m_LogLevel.TraceError==true)
			return WriteExceptionEvent(e,"",EventLogEntryType.Error);
		return true;
	}

    /// <summary>
    /// Joins the comment and a space, then Message, Source and StackTrace with no separators
    /// between them. For example, the comment "Save" and the message "Failed" produce "Save Failed"
    /// followed directly by the source. strComment must not be null because its Length is read.
    /// </summary>
    public bool WriteExceptionEvent(Exception e, string strComment,EventLogEntryType eType)
	{
        StringBuilder sb = new StringBuilder();
        if (strComment.Length > 0)
        {
            sb.Append(strComment);
            sb.Append(" ");
        }
        sb.Append(e.Message);
        sb.Append(e.Source);
        sb.Append(e.StackTrace);
        return ContainsString(sb.ToString(), eType);
	}
    public bool WriteInformation(string information, int eventID, string module)
    {
        if (m_LogLevel.TraceInfo == true || m_LogLevel.TraceVerbose == true)
        {
            return ContainsString(information, EventLogEntryType.Information, eventID, module);
        }
        return true;
    }

    public bool WriteInformation(Exception e, string strComment, int eventID, string module)
    {
        if (m_LogLevel.TraceInfo == true || m_LogLevel.TraceVerbose == true)
        {
            return WriteExceptionEvent(e, strComment, EventLogEntryType.Information, eventID, module);
        }
        return true;
    }

    public bool WriteWarning(string warning, int eventID, string module)
    {
        if (m_LogLevel.TraceWarning == true) return ContainsString(warning, EventLogEntryType.Warning, eventID, module);
        return true;
    }

    public bool WriteWarning(Exception e, string strComment, int eventID, string module)
    {
        if (m_LogLevel.TraceWarning == true)
            return WriteExceptionEvent(e, strComment, EventLogEntryType.Warning, eventID, module);
        return true;
    }

    public bool WriteWarning(Exception e, int eventID, string module)
    {
        if (m_LogLevel.TraceWarning == true)
            return WriteExceptionEvent(e, "", EventLogEntryType.Warning, eventID,module);
        return true;
    }

    public bool WriteError(string error, int eventID, string module)
    {
        if (m_LogLevel.TraceError == true) return ContainsString(error, EventLogEntryType.Error, eventID, module);
        return true;
    }

    public bool WriteException(Exception e, string strComment, int eventID, string module)
    {
        if (m_LogLevel.TraceError == true)
            return WriteExceptionEvent(e, strComment, EventLogEntryType.Error,eventID,module);
        return true;
    }

    public bool WriteException(Exception e, int eventID, string module)
    {
        if (m_LogLevel.TraceError == true)
            return WriteExceptionEvent(e, "", EventLogEntryType.Error, eventID, module);
        return true;
    }

    /// <summary>
    /// Builds the same text as the three-argument overload, but passes the event id and module on
    /// to ContainsString.
    /// </summary>
    public bool WriteExceptionEvent(Exception e, string strComment,EventLogEntryType eType, int eventID, string module)
    {
        StringBuilder sb = new StringBuilder();
        if (strComment.Length > 0)
        {
            sb.Append(strComment);
            sb.Append(" ");
        }
        sb.Append(e.Message);
        sb.Append(e.Source);
        sb.Append(e.StackTrace);
        return ContainsString(sb.ToString(), eType, eventID, module);
    }

	public bool ClearIsEventLog()
	{
		// Only resets the error flag; the method returns true.
		IsError = false;
		if(IsError==true) return false;
		return true;
	}

	
	public bool DeleteIsEventLog()
	{
        IsError = false;

        if (IsError== true) return false;  
		return true;
	}

	
	/// <summary>
	/// True only when every bit of a is set in n1. For example, n1=6 contains Warning (6&amp;2=2)
	/// but not Error (6&amp;1=0).
	/// </summary>
	private bool LogLevelContain(int n1,ELogLevel a)
	{
		if ((n1 & (int)a) == (int) a)
			return true;
		return false;
	}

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

				if (value)
				{
					// Environment variables such as %TEMP% in LogFilename are expanded before the
					// name is used or compared.
					string strFileName = Environment.ExpandEnvironmentVariables(LogFilename);
					if (m_fileListener == null)
					{
						m_fileListener = new TextWriterTraceListener(strFileName);
						Trace.Listeners.Add(m_fileListener);
						m_strCurrentFilename = strFileName;
					}
					else
					{
						// When the listener exists but has been removed from Trace.Listeners, it
						// is added back and the method returns without comparing file names.
						if (!Trace.Listeners.Contains(m_fileListener))
						{
							Trace.Listeners.Add(m_fileListener);
							return;
						}
						// The comparison ignores case, so a new name that differs only in case
						// keeps the current listener.
						if (string.Compare(strFileName, m_strCurrentFilename, true) != 0)
						{
							Trace.Listeners.Remove(m_fileListener);
							m_fileListener.Close();
							m_fileListener = new TextWriterTraceListener(strFileName);
							Trace.Listeners.Add(m_fileListener);
							m_strCurrentFilename = strFileName;
							return;
						}						
					}
					return;
				}
				else if (m_fileListener == null)return;
				// Reached only when value is false and a listener exists; the listener is detached
				// and closed, but the field still holds it.
				Trace.Listeners.Remove(m_fileListener);
                m_fileListener.Close();
			}			
			catch(Exception e)
			{
				// Failures in this setter are written to the console rather than thrown.
				System.Console.WriteLine(e.Message);
			}

		}
	}


	public bool LogToNTEventLog
	{
		get
		{
			return m_LogToNTLog;
		}
		set
		{
			m_LogToNTLog = value;
			if (value)
			{
				// The previous EventLog is disposed before it is replaced, so switching this on
				// again does not leave an open handle behind.
				if (m_WindowsEventLog != null) m_WindowsEventLog.Dispose();
				m_WindowsEventLog = new EventLog(m_strLogName);
				// The event source is given the same name as the log. Creating a source usually
				// needs administrative rights, and any failure is reported through IsError and
				// Error instead of an exception.
				if (EventLog.SourceExists(m_strLogName))
					m_WindowsEventLog.Source = m_strLogName;
				else
				{
					try
					{
						EventLog.CreateEventSource(m_strLogName, m_strLogName);
						m_WindowsEventLog.Source = m_strLogName;
					}
					catch (System.ArgumentException)
					{
						IsError = true;
						Error = "Eventlog cannot be created. The source name may already exist or either the event log or source name contain invalid characters or exceed the allowable length";
					}
					catch (Exception)
					{
						IsError = true;
						Error = "Event Log source cannot be created " + m_strLogName;
					}
				}
			}
		}
	}

	
	public string LogFilename
	{
		get
		{
			return m_strEventLogFileName;
		}
		set
		{
			m_strEventLogFileName = value;
		}
	}
	

    private bool m_bClearLog = true;
	public bool ClearLogFile
	{
		get
		{
			return m_bClearLog;
		}
		set
		{
			m_bClearLog = value;
			// The setter runs a size check whatever value is assigned, so setting this property
			// can delete an oversized file right away.
			ClearLog(false);
		}
	}
	
	public int MaxLogSize
	{
		get
		{
			return m_nMaxSize;
		}
		set
		{
			m_nMaxSize = value;
		}
	}

	/// <summary>
	/// Access to the EventLog class.
	/// </summary>
	public EventLog WindowsEventLog
	{
		get
		{
			return m_WindowsEventLog;
		}
		set
		{
			m_WindowsEventLog = value;
		}
	}

	/// <summary>
	/// Clear the file on log.
	/// </summary>
	public void ClearLog(bool bForce)
	{
		try
		{
			bool bDelete = false;
			// With bForce the file is deleted whatever its size. Otherwise it is deleted only when
			// it has reached MaxLogSize kilobytes; for example, with MaxLogSize 5 the limit is
			// 5120 bytes, so a 6000-byte file is deleted.
			if (bForce)
				bDelete = true;
			else
			{
				if(m_strCurrentFilename.Length > 0)
				{
					if(File.Exists(m_strCurrentFilename))
					{
						FileInfo f = new FileInfo(m_strCurrentFilename);
						int nMaxSize = m_nMaxSize * 1024;
						if(f.Length >= nMaxSize)
							bDelete = true;
					}
				}
			}

			if(bDelete)
			{
				// The listener must be detached and closed before File.Delete, because its open
				// writer holds the file.
				Trace.Listeners.Remove(m_fileListener);
				m_fileListener.Close();
				try
				{
					File.Delete(m_strCurrentFilename);
				}
				finally
				{
					// The finally block builds a new listener on the same path even when the
					// delete throws, so trace output goes on after a failed trim. The outer catch
					// swallows any remaining error.
					m_fileListener = new TextWriterTraceListener(m_strCurrentFilename);
					Trace.Listeners.Add(m_fileListener);
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Returns an empty string when Windows event logging is off or reading the entries fails.
	/// </summary>
	public string GetEventLogEntries(int maxEntries)
	{
		string strValue = "";
		try
		{
			if(LogToNTEventLog)
			{
				StringBuilder sb = new StringBuilder();
				int nCount = 0;
				foreach(EventLogEntry entry in m_WindowsEventLog.Entries)
				{
					// A value of -1 means no limit. The check runs before the append, so with 2
					// entries are appended while nCount is 0 and 1.
					if(maxEntries != -1)
					if(nCount >= maxEntries) break;
					// Each entry gives its type, time, message and instance id, and the entries
					// are separated by a carriage return only.
					sb.Append(entry.EntryType.ToString() + " Date:" + entry.TimeGenerated.ToString() + " Message:" + entry.Message + " Instanced:" + entry.InstanceId.ToString() + "\r");
					nCount++;
				}
				strValue = sb.ToString();
			}
		}
		catch
		{
		}
		return strValue;
	}

}
