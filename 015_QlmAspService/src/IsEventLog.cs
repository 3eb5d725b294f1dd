using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Text;
using Microsoft.Win32;
using System.Security.Principal;
using System.Reflection;

public class IsEventLog: IDisposable {
    // Declare our members
    private string?     _error;   // Our error member

    private bool        _isError;  // If we have an error or not
    private int         _logLevel; // Which level do we want to log at
    private string      _source;   // File name of the running assembly
    private string      _eventLog; // Event log name, also used as the event source
	private string?		_logFileName; // The requested log file name
	private EventLog?	_evtLog;   // Our "windows logger"
	private bool		_doLogToFile; // If we log to a file or not
	
	// Our trace level member
	private TraceSwitch? _ts;

	// Our file logger
	private TextWriterTraceListener? _logFile;

	private bool		_doClearLog = true;
	private int			_maxLogSize = 1;
	private bool		_doLogToWinEvtLog = true;
	private string		_logCurrentFileName = string.Empty;
	
    public string? Error {
        get {
            return _error;
        }
        set {
            _error = value;
        }
    }

    public bool IsError {
        get {
            return _isError;
        }
        set {
            _isError = value;
        }
    }
    
    public int LogLevel {
        get {
            return _logLevel;
        }
        set {
            _logLevel = value;

			// Set the level for our trace
			_ts!.Level = TraceLevel.Off;
			// Later checks overwrite earlier ones, so the most detailed enabled level wins. For
			// example, a level of 3 (Error|Warning) gives Warning, and 5 (Error|Information) gives
			// Verbose.
			if( (LogEvent(_logLevel, ELogLevel.Error)) ) {
				_ts.Level = TraceLevel.Error;
			}
			if( (LogEvent(_logLevel, ELogLevel.Warning)) ) {
				_ts.Level = TraceLevel.Warning;
			}
			if( (LogEvent(_logLevel, ELogLevel.Information)) ) {
				_ts.Level = TraceLevel.Verbose;
			}
        }
    }

	private void Initialize(string eventLogFileName, string eventLogName, int nLogLevel) {
        // Store a reference to the current assembly.
        Assembly? oAssembly = null;
		// Any failure here is swallowed. In that case the fields set after the failing step, such
		// as _source, keep their defaults.
		try {
	        // Record the name of our event log
	        _eventLog		= eventLogName;

	        _logFileName	= eventLogFileName;
	        
	        // Create our trace switch that we will use with our listeners
	        _ts = new TraceSwitch(eventLogName,eventLogName);
	
	        // Set the default log level
	        LogLevel = nLogLevel;

            // Get the currently entry assembly.
            oAssembly = Assembly.GetEntryAssembly();
	
            // If the entry assembly is null, use the executing assembly.
			if(oAssembly == null) 
                oAssembly = Assembly.GetExecutingAssembly();

	        // The file name of the entry assembly, or the executing assembly when there is none,
	        // tags every record.
	        _source		= Path.GetFileName(oAssembly.Location);
        } catch {
        }
    }

	// Here we setup the options
	public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel) {
		Initialize(eventLogFileName,eventLogName,nLogLevel);
	}
				        
	// Here we setup the options
	public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel, bool clear) {
		Initialize(eventLogFileName,eventLogName,nLogLevel);
		
	    if(clear) {
	        // A forced clear restarts the current log file whatever its size.
	        ClearLog(true);
	    }
	}

	public void Dispose() {
		if(_logFile != null) {
			// The listener is taken out of the process-wide Trace.Listeners before disposal, so
			// later Trace calls from any code do not reach a disposed writer.
			Trace.Listeners.Remove(_logFile);
			_logFile.Dispose();
		}
		if(_evtLog != null)
			_evtLog.Dispose();
	}

	// First cover our core calls
    private bool WriteExceptionEvent(string error, EventLogEntryType eType) {
        return WriteExceptionEvent( error, eType, 0, "" );
    }
    
    // Now be sure and set our entry type IDs
    private bool WriteExceptionEvent(string error, EventLogEntryType eType, int eventID, string module) {
		// Reset our error status
		IsError = false;
        
        // The trace listeners always get the record first. The Windows event log is written only
        // when _evtLog has been set, through LogToNTEventLog or WindowsEventLog.
        try {
			string s = string.Format("{0} {1} {2} {3} {4}",(eType.ToString()),
						DateTime.Now.ToString(),error,eventID.ToString(),_source + ResourceStrings.GetMessage(23693) + module);

			// Write the record to our trace listeners
			Trace.WriteLine(s);

            // We can only write to the windows event log once it has been set up
            if(_evtLog != null) {
				// Add where the event came from
				if(module.Length > 0)  {
					// The module is appended to the event log text only when one is given. The
					// trace line always carries the source, even when the module is empty.
					error = new StringBuilder(error).Append(ResourceStrings.GetMessage(23695)).Append(_source).Append(ResourceStrings.GetMessage(23693)).Append(module).ToString();
				}

				EventLog.WriteEntry(_evtLog.Source,error,eType,eventID);
			}
                    
        } catch (ArgumentException ae) {
        	// Track that we are in an error state
        	IsError = true;

			Error = new StringBuilder("WriteExceptionEvent call generated an exception: ").Append(ae.ToString()).ToString();
        } catch (InvalidOperationException) {
        	// Track that we are in an error state
        	IsError = true;

			Error = "WriteExceptionEvent Event source for specified event source did not exist.";
        } catch (Win32Exception we) {
        	// Track that we are in an error state
        	IsError = true;
        	
			Error = new StringBuilder("WriteExceptionEvent was unable to open Registry Key or could not open the HKEY_PERFOMANCE_DATA registry entry. Exception = ").Append(we.ToString()).ToString();
        } catch (SystemException) {
        	// Track that we are in an error state
        	IsError = true;
        	
        	Error = "WriteExceptionEvent was unable to write to the system.";
        } catch (Exception) {
        	// Track that we are in an error state
        	IsError = true;
        	
			Error = "WriteExceptionEvent uncaught Exception.";
		}
		
        // IsError is reset at the start of every call, so it and Error describe only the most
        // recent write.
        if(IsError) {
        	return false;
        }
        
		return true;
    }
    
    // Here we write information messages to our log files
    public bool WriteInformation(string information){
		// A message filtered out by the switch still returns true, so false always means a write
		// was attempted and failed.
		if(_ts!.TraceInfo || _ts.TraceVerbose) {
			// Here we want to write to the Application EventLog
			return WriteExceptionEvent(information, EventLogEntryType.Information );
		}
        return true;
    }

    // Write the information with a comment
    public bool WriteInformation(Exception e, string strComment) {
		if(_ts!.TraceInfo || _ts.TraceVerbose) {
			// Here we want to write to the Application EventLog
				return WriteExceptionEvent(e,strComment,EventLogEntryType.Information );
		}
        return true;
    }

    // Here we write warnings to our log files
    public bool WriteWarning(string warning){
        if(_ts!.TraceWarning ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(warning, EventLogEntryType.Warning )) {
				return false;
			}
        }
        return true;
    }


    // Write the warning with a comment
    public bool WriteWarning(Exception e, string strComment){
        if(_ts!.TraceWarning ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(e,strComment,EventLogEntryType.Warning)) {
				return false;
			}
        }
        return true;
    }

    // Here we write exceptions to the event log
    public bool WriteWarning(Exception e){
        if(_ts!.TraceWarning ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(e,"",EventLogEntryType.Warning)) {
				return false;
			}
        }
        return true;
    }

    // Here we write error messages to our log files
    public bool WriteError(string error){
        if(_ts!.TraceError ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(error, EventLogEntryType.Error)) {
				return false;
			}
        }
        return true;
    }

    // Write the error with a comment
    public bool WriteException(Exception e, string strComment){
        if(_ts!.TraceError ) {
			// Here we want to write to the Application EventLog
				if(!WriteExceptionEvent(e,strComment,EventLogEntryType.Error )) {
					return false;
				}
        }

        return true;
    }
    // Here we write exceptions to the event logs
    public bool WriteException(Exception e){
        if(_ts!.TraceError ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(e,"",EventLogEntryType.Error )) {
				return false;
			}
        }
        return true;
    }

    // Master exception logger
    public bool WriteExceptionEvent(Exception e,string strComment, EventLogEntryType eType){
		System.Text.StringBuilder s = new System.Text.StringBuilder();
		// The " / " separator is added only when a comment exists, so an empty comment leaves the
		// exception text unprefixed.
		if(strComment.Length > 0) {
			s.Append(strComment);
			s.Append(" / ");
		}
		s.Append(e.ToString());
		s.Append(e.StackTrace);
		s.Append(e.Message);
		
        return WriteExceptionEvent(s.ToString(), eType);
    }


    // Here we write information messages to our log files
    // @return Result of whether we wrote the event to the log or not
    public bool WriteInformation(string information, int eventID, string module){
		if(_ts!.TraceInfo || _ts.TraceVerbose) {
			// Here we want to write to the Application EventLog
			return WriteExceptionEvent(information, EventLogEntryType.Information, eventID, module);
		}
        return true;
    }

    // Write the information with a comment
    public bool WriteInformation(Exception e, string strComment, int eventID, string module) {
		if(_ts!.TraceInfo || _ts.TraceVerbose) {
			// Here we want to write to the Application EventLog
				return WriteExceptionEvent(e,strComment,EventLogEntryType.Information, eventID, module);
		}
        return true;
    }

    // Here we write warnings to our log files
    public bool WriteWarning(string warning, int eventID, string module){
        if(_ts!.TraceWarning ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(warning, EventLogEntryType.Warning, eventID, module)) {
				return false;
			}
        }
        return true;
    }


    // Write the warning with a comment
    public bool WriteWarning(Exception e, string strComment, int eventID, string module){
        if(_ts!.TraceWarning ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(e,strComment,EventLogEntryType.Warning, eventID, module)) {
				return false;
			}
        }
        return true;
    }

    // Write the warning
    public bool WriteWarning(Exception e, int eventID, string module){
        if(_ts!.TraceWarning ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(e,"",EventLogEntryType.Warning, eventID, module)) {
				return false;
			}
        }
        return true;
    }

    // Here we write error messages to our log files
    public bool WriteError(string error, int eventID, string module){
        if(_ts!.TraceError ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(error, EventLogEntryType.Error, eventID, module)) {
				return false;
			}
        }
        return true;
    }

    // Write the error
    public bool WriteException(Exception e, string strComment, int eventID, string module){
        if(_ts!.TraceError ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(e,strComment,EventLogEntryType.Error, eventID, module)) {
				return false;
			}
        }

        return true;
    }
    
    // Write the exception
    public bool WriteException(Exception e, int eventID, string module){
        if(_ts!.TraceError ) {
			// Here we want to write to the Application EventLog
			if(!WriteExceptionEvent(e,"",EventLogEntryType.Error, eventID, module)) {
				return false;
			}
        }
        return true;
    }
    
    // Master exception logger
    public bool WriteExceptionEvent(Exception e,string strComment, EventLogEntryType eType, int eventID, string module){
		System.Text.StringBuilder s = new System.Text.StringBuilder();
		// This uses the same layout as the overload without IDs: an optional "comment / ", then
		// the exception text, its stack trace and its message.
		if(strComment.Length > 0) {
			s.Append(strComment);
			s.Append(" / ");
		}
		s.Append(e.ToString());
		s.Append(e.StackTrace);
		s.Append(e.Message);
		
        return WriteExceptionEvent(s.ToString(), eType, eventID, module);
    }    


	public bool ClearIsEventLog() {
		IsError = false;
		
        if(IsError) {
	    	return false;
		}
		
		return true;
	}


	public bool DeleteIsEventLog() {
		IsError = false;
		
        if(IsError) {
	    	return false;
		}
		
		return true;
	}    

    public enum ELogLevel {
       None=0,
       Error=1,
       Warning=2,
       Information=4,
    }

	private bool LogEvent(int nLogLevel,ELogLevel eLevel){
		// A level counts as enabled only when all of its bits are set. None (0) would always pass,
		// but the LogLevel setter only tests the non-zero flags.
		if((nLogLevel & (int)eLevel) == (int)eLevel) {
			return true;
		}
		
		return false;
	}

    public bool LogToFile {
        get {
            return _doLogToFile;
        }
        set{
			try {
				_doLogToFile = value;
				if(value) {
					string strFile = Path.GetFullPath(LogFilename);
					// Only if we are told to log
					if(_logFile == null) {
						// The listener is created once, and its full path is recorded so ClearLog
						// can measure, delete and recreate it.
						_logFile = new TextWriterTraceListener(strFile);
						_logCurrentFileName = strFile;
						Trace.Listeners.Add(_logFile);
					}
					else {
						// Re-enabling after a disable re-adds the existing listener while the path
						// is unchanged. A changed path restarts the listener on the new file.
						if( ! (Trace.Listeners.Contains(_logFile) == true) && string.Compare(strFile, _logCurrentFileName, true) == 0) {
							Trace.Listeners.Add(_logFile);
						}
						else {
							// The file name changed, so restart our listener on the new file
							if( string.Compare(strFile, _logCurrentFileName, true) != 0 ) {
								Trace.Listeners.Remove(_logFile);
								_logFile.Dispose();
								_logFile = new TextWriterTraceListener(strFile);
								_logCurrentFileName = strFile;
								Trace.Listeners.Add(_logFile);
							}
						}
					}
				}
				else {
					// Only if we already created it do we want to remove it
					if(_logFile != null) {
						// The listener is disposed but the field still holds it.
						Trace.Listeners.Remove(_logFile);
						_logFile.Dispose();
					}
				}
			}
			catch(Exception e) {
				// Errors are only sent to debug output, so a failed switch to file logging is
				// silent to callers.
				Debug.WriteLine(e.ToString());
			}
        }
    }

    public bool LogToNTEventLog {
        get {
            return _doLogToWinEvtLog;
        }
        set{
            _doLogToWinEvtLog = value;
            if(value) {
    			// A new EventLog object is created each time this is set to true; the previous one is disposed.
    			if(_evtLog != null) _evtLog.Dispose();
    			_evtLog = new EventLog(_eventLog);

				if (!EventLog.SourceExists(_eventLog)) {
					try {
						// A new source for our log, named after the log itself
						EventLog.CreateEventSource(_eventLog,_eventLog);

						_evtLog.Source = _eventLog;
					}
					catch (ArgumentException) {
						// Track that we are in an error state
						IsError = true;
						
						// Record the error
						Error = "Source already exists";
					}
					catch (Exception) {
						// Track that we are in an error state
						IsError = true;
						
						// Record the error
						Error = "Unable to create event source:" + _eventLog;
					}
				} else {
					// The source already existed, so we want to be sure
					// and record whatever they told us to use as the
					// source (i.e. location for logging)
	            	_evtLog.Source	= _eventLog;
				}
            }    
            else {
                if(_evtLog != null) _evtLog.Dispose();
                _evtLog = null;
            }
        }
    }

    public string LogFilename {
        get {
            return _logFileName!;
        }
        set{
        	_logFileName = value;
        }
    }      

    public bool ClearLogFile {
        get {
            return _doClearLog;
        }
        set {
            _doClearLog = value;
            // Setting this property immediately runs an unforced size check on the current file.
            ClearLog(false);
        }
    }
    
    public int MaxLogSize {
        get {
            return _maxLogSize;
        }
        set {
            _maxLogSize = value;
        }
    } 

    public EventLog? WindowsEventLog {
        get {
            return _evtLog;
        }
        set {
            _evtLog = value;
        }
    } 

	// Restart our log file when forced or when it has grown past the maximum size (in KB)
	public void ClearLog(bool bForce) {
		try {
			bool doClear = false;
			if(!bForce) {
				// Without a current file name or an existing file there is nothing to measure, so
				// an unforced call leaves the log alone.
				if(_logCurrentFileName.Length > 0 && File.Exists(_logCurrentFileName)) {
					FileInfo fi = new FileInfo(_logCurrentFileName);
					// MaxLogSize is in kilobytes. The default of 1 restarts the file once it
					// reaches 1024 bytes.
					if(fi.Length >= _maxLogSize * 1024) {
						doClear = true;
					}
				}
			}
			else {
				doClear = true;
			}

			if(doClear) {
				// The listener is removed and disposed before the delete so its handle on the file
				// is released. A fresh listener then recreates the same path.
				Trace.Listeners.Remove(_logFile);
				_logFile!.Dispose();
				try {
					File.Delete(_logCurrentFileName);
				}
				finally {
					_logFile = new TextWriterTraceListener(_logCurrentFileName);
					if(_doLogToFile) {
						Trace.Listeners.Add(_logFile);
					}
				}
			}
		}
		catch(Exception e) {
			IsError = true;
			Error = e.Message;
		}
	}

	// Return the entries of our windows event log as text, -1 for all of them
	public string GetEventLogEntries(int maxEntries) {
		string result = string.Empty;
		try {
			if(_evtLog != null) {
				System.Text.StringBuilder s = new System.Text.StringBuilder();
				int count = 0;
				foreach(EventLogEntry entry in _evtLog.Entries) {
					// -1 lists every entry. Any other value stops the loop once that many entries
					// have been appended, so 0 lists none.
					if(maxEntries != -1 && count >= maxEntries) {
						break;
					}
					s.Append(entry.EntryType.ToString() + ResourceStrings.GetMessage(24227) + entry.TimeGenerated.ToString() + ResourceStrings.GetMessage(24240) + entry.Source + ResourceStrings.GetMessage(23066) + entry.InstanceId.ToString() + ResourceStrings.GetMessage(23062));
					count++;
				}
				result = s.ToString();
			}
			else {
				// Without an event log there is nothing to read. The result is then empty and
				// IsError is set.
				IsError = true;
			}
		}
		catch {
		}
		return result;
	}
}
