using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Microsoft.Win32;

/// <summary>
/// This class is enables Q-Remote to write logging events
/// to the Windows Event Log
/// </summary>
public partial class IsEventLog : IDisposable
{
     /// <summary>
    /// error strings stored here
    /// </summary>
    private string errorString;

    /// <summary>
    /// error flag
    /// </summary>
    private bool bErrorOccured = false;

    /// <summary>
    /// the set log level used
    /// </summary>
    private int iLogLevel;
   
    /// <summary>
    /// the log file name (if logging to file)
    /// </summary>
    private string sLogFilename;

    /// <summary>
    /// whether to log to text ile
    /// </summary>
    private bool bLogToFile = false;

    /// <summary>
    /// the source name for the log event
    /// </summary>
    private string eventSourceName;

    /// <summary>
    /// he actual event log
    /// </summary>
    private EventLog evLog;

    /// <summary>
    /// name used to distinguish events
    /// </summary>
    private string appName;

    /// <summary>
    /// whether it is an NT event log
    /// </summary>
    private bool bLogToEventLog = true;
    
    /// <summary>
    /// trace switch
    /// </summary>
    private System.Diagnostics.TraceSwitch traceSwitch;

    /// <summary>
    /// a filelogtracelistener
    /// </summary>
    System.Diagnostics.TextWriterTraceListener fileListener = null;

    /// <summary>
    /// event trace listener (created internally to record error messages
    /// that prevent the event log from working.)
    /// </summary>
    private System.Diagnostics.EventLogTraceListener IsTrace = null;

    
    private const string LOG_FILE = @"C:\pb2.log";

    /// <summary>
    /// false if we are appending to the logfile
    /// </summary>
    private bool bClearLogFile = true;

    /// <summary>
    /// max size of the logfile in kb
    /// </summary>
    private int maxLogSize = 1;

    /// <summary>
    /// the log file the file listener currently writes to
    /// </summary>
    private string currentLogFile = string.Empty;


    /// <summary>
    /// Stores error and exception messages
    /// </summary>
    public string Error { get { return errorString; } set { errorString = value; } }

    /// <summary>
    /// True if error has occured.
    /// </summary>
    public bool IsError { get { return bErrorOccured; } set {bErrorOccured = value;}}

    /// <summary>
    /// The level for event logging
    /// </summary>
    public int LogLevel
    {
        get
        {
            return this.iLogLevel;
        }

        set
        {
            this.iLogLevel = value;

            // Off is the default, so a level with none of the known bits set (for example 0 or 8)
            // turns all output off.
            this.traceSwitch.Level = TraceLevel.Off;

            // The checks run from lowest to highest and each overwrites the last, so the highest
            // set bit wins. For example 3 (Error|Warning) gives Warning, and 5 (Error|Information)
            // gives Verbose.
            if( IsCheckLogLevelOption( this.iLogLevel , ELogLevel.Error))
            {
                this.traceSwitch.Level = TraceLevel.Error;
            }
            if( IsCheckLogLevelOption( this.iLogLevel , ELogLevel.Warning))
            {
                this.traceSwitch.Level = TraceLevel.Warning;
            }
            // Information maps to Verbose, not Info, so Verbose is the level the WriteInformation
            // overloads see in practice.
            if( IsCheckLogLevelOption( this.iLogLevel , ELogLevel.Information))
            {
                this.traceSwitch.Level = TraceLevel.Verbose;
            }                
        }
    }

    private void Init(string eventLogFileName , string eventLogName, int nLogLevel)
    {
        System.Reflection.Assembly curAssm = null;
        
        try
        {
            this.eventSourceName= eventLogName;
            // The switch has to exist before LogLevel is assigned below, because the LogLevel
            // setter writes to traceSwitch.Level.
            this.traceSwitch = new TraceSwitch(this.eventSourceName,this.eventSourceName);

            this.sLogFilename = eventLogFileName;

            // set the log level
            this.LogLevel = nLogLevel; 
            
            // get the app file name
            curAssm = System.Reflection.Assembly.GetCallingAssembly();
            if(curAssm == null)
                curAssm = System.Reflection.Assembly.GetExecutingAssembly();
            this.appName = System.IO.Path.GetFileName(curAssm.Location);
            
        }
        catch { }

    }


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="eventLogFileName"> the name of the log file if logging to text file</param>
    /// <param name="eventLogName"> the name of the log entry - this is useful when logging to the Windows Event Log
    /// since it allows each application to be viewed separated</param>
    /// <param name="nLogLevel"> the level of logging</param>
    public IsEventLog(string eventLogFileName , string eventLogName , int nLogLevel )
    {
        // init the event log
        this.Init( eventLogFileName , eventLogName , nLogLevel);

    }
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="eventLogFileName">the name of the log file if logging to text file</param>
    /// <param name="eventLogName"> the name of the log entry - this is useful when logging to the Windows Event Log
    /// since it allows each application to be viewed separated</param>
    /// <param name="nLogLevel"> the level of logging</param>
    /// <param name="clear">whether to clear the log or not</param>
    public IsEventLog( string eventLogFileName , string eventLogName , int nLogLevel , bool clear)
    {
        // init the event log
        this.Init( eventLogFileName , eventLogName , nLogLevel);

        // ClearIsEventLog only resets the error flag; it does not touch the event log or the file.
        if( clear)
            this.ClearIsEventLog();
    }

    /// <summary>
    /// Dispose of .NET objects when leaving usnig statement
    /// </summary>
    public void Dispose()
    {
        // The file listener and evLog are released here.
        if(this.evLog != null)
            this.evLog.Dispose();
        if(this.fileListener != null)
        {
            // The listener is removed from the global Trace.Listeners before disposal so no later
            // Trace call writes to a closed writer.
            Trace.Listeners.Remove(this.fileListener);
            this.fileListener.Dispose();
        }
    }

    /// <summary>
    /// Log info to NT event log
    /// </summary>
    private bool WriteEventToNTEventLog(string eventMessage , EventLogEntryType eventType)
    {
        return WriteEventToNTEventLog(eventMessage, eventType, 0, string.Empty);
    }

    /// <summary>
    /// Log info to NT event log
    /// </summary>
    private bool WriteEventToNTEventLog(string eventMessage, EventLogEntryType eventType , 
                                        int eventId, string module)
    {
        // The flag is reset on every write, so IsError and Error describe only the most recent
        // call.
        this.bErrorOccured = false;
        try
        {
            // instead of using event_id = error, event_id = information, etc.
            // we could interpret the event type and map to a particulat event id
            // But simpler to just pass in the event_id - must be of type int.
            string sLogMessage = string.Format("{0}, {1}, {2}, {3}, {4}"  , 
                                                eventType , DateTime.UtcNow , 
                                                eventMessage , eventId , 
                                                this.appName + ":" + module);

            // This goes to every Trace listener, including the file listener, before evLog is
            // checked. Trace-file output therefore still happens when no event log is set up.
            System.Diagnostics.Trace.WriteLine(sLogMessage);
            // With no event log this counts as success, because the trace line above is the only
            // output.
            if(evLog == null)
                return true;

            // The module suffix is added only when module is non-empty; the two-argument overload
            // passes string.Empty, so its entries carry no suffix.
            if( module.Length > 0)
            {
                eventMessage = eventMessage + ":" + 
                    this.appName + ":" + module ;
            }

            evLog.WriteEntry(eventMessage,
                                         eventType,
                                         eventId);
        }
        catch(System.ArgumentException e)
        {
            this.bErrorOccured = true;
            this.errorString = "Cannot WriteEventToNTEventLog:\n"  + e.Message;
        }
        catch(System.InvalidOperationException)
        {
            this.bErrorOccured = true;
            this.errorString = "Cannot WriteEventToNTEventLog:\n";

        }
        catch(System.ComponentModel.Win32Exception e)
        {
            this.bErrorOccured = true;
            this.errorString = "Cannot WriteEventToNTEventLog:\n" + e.Message;
        }
        catch(System.SystemException)
        {
            this.bErrorOccured = true;
            this.errorString = "Cannot WriteEventToNTEventLog";
        }
        catch(Exception)
        {
            this.bErrorOccured = true;
            this.errorString = "Unknown exception occurred WriteEventToNTEventLog";
        }
        if(this.bErrorOccured)
        {
            return false;
        }
        return true;
    }

    
    /// <summary>
    /// Standard log information
    /// </summary>
    public bool WriteInformation(string information)
    {
        // Information is written only at Verbose or Info, which the LogLevel setter reaches only
        // when the Information bit is set.
        if(this.traceSwitch.Level == TraceLevel.Verbose || 
            this.traceSwitch.Level == TraceLevel.Info)
            return WriteEventToNTEventLog(information , EventLogEntryType.Information);

        return true;
    }

    /// <summary>
    /// Write information that has an exception parameter
    /// </summary>
    public bool WriteInformation(Exception e , string strComment)
    {
        if(this.traceSwitch.Level == TraceLevel.Verbose || 
            this.traceSwitch.Level == TraceLevel.Info)
            return WriteExceptionEvent(e , strComment , EventLogEntryType.Information);

        return true;
    }

    /// <summary>
    /// Warning
    /// </summary>
    public bool WriteWarning(string warning)
    {
        // TraceWarning is true at Warning, Info and Verbose, so warnings are written at those
        // levels and skipped at Error and Off.
        if(!this.traceSwitch.TraceWarning)
            return true;

        return WriteEventToNTEventLog(warning , EventLogEntryType.Warning);
    }

    /// <summary>
    /// Write warning that has an exception as a parameter
    /// </summary>
    public bool WriteWarning(Exception e , string strComment)
    {
        if(!this.traceSwitch.TraceWarning)
            return true;

        return WriteExceptionEvent(e , strComment , EventLogEntryType.Warning);
    }

    /// <summary>
    /// Write warning that has an exception as a parameter
    /// </summary>
    public bool WriteWarning(Exception e)
    {
        if(!this.traceSwitch.TraceWarning)
            return true;

        return WriteExceptionEvent(e , "" , EventLogEntryType.Warning);
    }

    /// <summary>
    /// Standard error message
    /// </summary>
    public bool WriteError(string error)
    {
        // Errors are written at every level except Off. A level of 4 (Information only) still maps
        // to Verbose and so still writes errors.
        if(this.traceSwitch.Level == TraceLevel.Off)
            return true;

        return WriteEventToNTEventLog(error , EventLogEntryType.Error);
    }

    /// <summary>
    /// Write error that has an exception as a parameter
    /// </summary>
    public bool WriteException(Exception e , string strComment)
    {
        if(this.traceSwitch.Level == TraceLevel.Off)
            return true;

        return WriteExceptionEvent(e , strComment , EventLogEntryType.Error);
    }

    /// <summary>
    /// Write error that has an exception as a parameter
    /// </summary>
    public bool WriteException(Exception e)
    {
        if(this.traceSwitch.Level == TraceLevel.Off)
            return true;

        return WriteExceptionEvent(e , "" , EventLogEntryType.Error);
    }


    /// <summary>
    /// Informatuion on exceptions
    /// </summary>
    public bool WriteExceptionEvent(Exception e , string strComment , EventLogEntryType eType)
    {
        StringBuilder sb = new StringBuilder();

        // user defined comments
        if(strComment.Length>0)
        {
            sb.Append(strComment);
            sb.Append("\r\n");
        }

        // exception message
        sb.Append(e.Message);

        // exception source
        sb.Append(e.Source);

        // stack trace
        sb.Append(e.StackTrace); 

        return WriteEventToNTEventLog(sb.ToString() , eType);
    }

    /// <summary>
    /// Standard log information
    /// </summary>
    public bool WriteInformation(string information , int eventID , string module)
    {
        if(this.traceSwitch.Level == TraceLevel.Verbose || 
            this.traceSwitch.Level == TraceLevel.Info)
            return WriteEventToNTEventLog(information , 
                EventLogEntryType.Information , eventID , module);

        return true;
    }

    /// <summary>
    /// Write information that has an exception parameter
    /// </summary>
    public bool WriteInformation(Exception e , string strComment , int eventID , string module)
    {
        if(this.traceSwitch.Level == TraceLevel.Verbose || 
            this.traceSwitch.Level == TraceLevel.Info)
            return WriteExceptionEvent(e , strComment , EventLogEntryType.Information , 
                eventID , module);

        return true;
    }

    /// <summary>
    /// Warning
    /// </summary>
    public bool WriteWarning(string warning , int eventID , string module)
    {
        if(!this.traceSwitch.TraceWarning)
            return true;

        return WriteEventToNTEventLog(warning , 
            EventLogEntryType.Warning , eventID , module);
    }

    /// <summary>
    /// Write warning that has an exception as a parameter
    /// </summary>
    public bool WriteWarning(Exception e , string strComment , 
        int eventID , string module)
    {
        if(!this.traceSwitch.TraceWarning)
            return true;
        return WriteExceptionEvent(e , strComment , EventLogEntryType.Warning , 
            eventID , module);
    }

    /// <summary>
    /// Write warning that has an exception as a parameter
    /// </summary>
    public bool WriteWarning(Exception e , int eventID , string module)
    {
        if(!this.traceSwitch.TraceWarning)
            return true;
        return WriteExceptionEvent(e , "" , EventLogEntryType.Warning , 
            eventID , module);
    }

    /// <summary>
    /// Standard error message
    /// </summary>
    public bool WriteError(string error , int eventID , string module)
    {
        if(this.traceSwitch.Level == TraceLevel.Off)
            return true;

        return WriteEventToNTEventLog(error , EventLogEntryType.Error , eventID , module);
    }

    /// <summary>
    /// Write error that has an exception as a parameter
    /// </summary>
    public bool WriteException(Exception e , string strComment , int eventID , string module)
    {
        if(this.traceSwitch.Level == TraceLevel.Off)
            return true;

        return WriteExceptionEvent(e , strComment , EventLogEntryType.Error, 
            eventID , module);
    }

    /// <summary>
    /// Write error that has an exception as a parameter
    /// </summary>
    public bool WriteException(Exception e , int eventID , string module)
    {
        if(this.traceSwitch.Level == TraceLevel.Off)
            return true;

        return WriteExceptionEvent(e , "" , EventLogEntryType.Error , 
            eventID , module);
    }


    /// <summary>
    /// Informatuion on exceptions
    /// </summary>
    public bool WriteExceptionEvent(Exception e , string strComment , EventLogEntryType eType , 
        int eventID , string module)
    {
        StringBuilder sb = new StringBuilder();

        // user defined comments
        if(strComment.Length>0)
        {
            sb.Append(strComment);
            sb.Append("\r\n");
        }

        // exception message
        sb.Append(e.Message);

        // exception source
        sb.Append(e.Source);

        // stack trace
        sb.Append(e.StackTrace); 

        return WriteEventToNTEventLog(sb.ToString() , eType , eventID , module);
    }

    /// <summary>
    /// Resets the error state
    /// </summary>
    public bool ClearIsEventLog()
    {
        this.bErrorOccured = false;
        
        // IsError reads the flag cleared on the previous line.
        if(this.IsError)
           return false;

        return true;
    }

    /// <summary>
    /// Resets the error state
    /// </summary>
    public bool DeleteIsEventLog()
    {
        this.bErrorOccured = false;
        
        if(this.IsError)
           return false;

        return true;
    }

    /// <summary>
    /// Return true if the log level option is set in logLevel.
    /// </summary>
    /// <param name="logLevel">interger contain log options</param>
    private bool IsCheckLogLevelOption(int logLevel , ELogLevel eCheckLogLevel)
    {
        
        // Every bit of eCheckLogLevel must be present in logLevel. Checking ELogLevel.None (0)
        // would always return true.
        if((logLevel & (int)eCheckLogLevel) == (int)eCheckLogLevel)
            return true;
        return false;       
    }
    
    /// <summary>
    /// Enable logging to file
    /// </summary>
    public bool LogToFile			
    { 
        get{ return bLogToFile;}
        set
        {
            try
            {
                this.bLogToFile = value;
                if(value)
                {
            
                    // Environment variables in the file name are expanded, so a name such as
                    // "%TEMP%\x.log" resolves per machine.
                    string f = Environment.ExpandEnvironmentVariables(this.sLogFilename);
                
                    // There are three cases: no listener yet, a listener that exists but is not
                    // registered and keeps its file name, or a listener whose file name has changed.
                    if(this.fileListener == null)
                    {
                        // create a filelogtracelistener
                        this.fileListener = new TextWriterTraceListener(f);

                        this.currentLogFile = f;
                        System.Diagnostics.Trace.Listeners.Add(this.fileListener);
                    }
                    else if(!System.Diagnostics.Trace.Listeners.Contains(this.fileListener) && string.Compare(f, this.currentLogFile, true) == 0)
                    {
                        // add it to the list of listeners
                        System.Diagnostics.Trace.Listeners.Add(this.fileListener);
                    }
                    else if(string.Compare(f, this.currentLogFile, true) != 0)
                    {
                        // in case the log is changed...
                        System.Diagnostics.Trace.Listeners.Remove(this.fileListener);
                        // The old writer is disposed before the new one opens, which releases the
                        // handle on the previous file.
                        this.fileListener.Dispose();

                        this.fileListener = new TextWriterTraceListener(f);
                        this.currentLogFile = f;
                        System.Diagnostics.Trace.Listeners.Add(this.fileListener);
                    }
                }
                else
                {
                    if(this.fileListener != null)
                    {
                        // The field keeps its reference after Dispose; only its registration in
                        // Trace.Listeners is removed.
                        System.Diagnostics.Trace.Listeners.Remove(this.fileListener);
                        this.fileListener.Dispose();
                    }
                }
            }
            catch(Exception e)
            {
                // Failures are reported through Trace itself rather than thrown, so setting this
                // property never throws.
                System.Diagnostics.Trace.TraceError(e.Message); 
            }
        }
   }

    /// <summary>
    /// Enable logging to NT event log
    /// </summary>
    public bool LogToNTEventLog
    { 
        get { return bLogToEventLog; }
        set
        {
            this.bLogToEventLog = value; 
            if(value)
            {

                // A new EventLog object is created every time true is assigned, replacing any
                // earlier one.
                if(this.evLog != null)
                    this.evLog.Dispose();
                this.evLog = new EventLog(this.eventSourceName);
                // Creating a source writes to the registry, which normally needs administrative
                // rights. Source is assigned only after creation succeeds, so on failure evLog has
                // no source.
                bool bSourceExists;
                try
                {
                    bSourceExists = EventLog.SourceExists(this.eventSourceName);
                }
                catch(System.Security.SecurityException)
                {
                    this.bErrorOccured = true;
                    this.errorString = "Cannot log to NT event log --> cannot check the source " +
                        this.eventSourceName;
                    return;
                }
                if(!bSourceExists)
                {
                    // other wise reg settings are not used
                    try
                    {
                        EventLog.CreateEventSource(this.eventSourceName, this.eventSourceName);
                        this.evLog.Source = this.eventSourceName;
                    }
                    catch(ArgumentException)
                    {
                        this.bErrorOccured = true;
                        this.errorString = "Cannot log to NT event log --> cannot create the log required. " +
                            "The username/accoung lacks permissions to write to registry";
                    }
                    catch(Exception)
                    {
                        this.bErrorOccured = true;
                        this.errorString = "Cannot log to NT event log --> The log required " +
                            this.eventSourceName;
                    }
                }
                else
                {
                    this.evLog.Source = this.eventSourceName;
                }
            }
            else
                this.evLog = null;
        }
    }

    /// <summary>
    /// filename for log file
    /// </summary>
    public string LogFilename
    {
        get {return this.sLogFilename;}
        set{ this.sLogFilename = value;}
    }

    /// <summary>
    /// false if we are appending to the logfile
    /// </summary>
    public bool ClearLogFile
    {
        get { return this.bClearLogFile; }
        set 
        { 
            this.bClearLogFile = value;
            // Assigning this property triggers a size-based clear (not forced), whichever value is
            // assigned.
            this.ClearLog(false);
        }
    }
    

    /// <summary>
    /// Max size of the logfile in kb
    /// </summary>
    public int MaxLogSize
    {
        get { return this.maxLogSize; }
        set { this.maxLogSize = value; }
    }
    
    /// <summary>
    /// Returns the windows eventlog if logging to the windows event log
    /// or an empty eventlog - allows the user - and the class - to carry
    /// out the other methods allies to an event log
    /// </summary>
    public EventLog WindowsEventLog
    {
        get { return evLog; }
        set{ evLog = value;}
    }

    /// <summary>
    /// clears the log
    /// </summary>
    public void ClearLog(bool bForce)
    {
        // clear the logfile they want to log to a file
        try
        {
            bool bDelete = false;
            if(bForce) 
                bDelete = true;
            else
            {
                // Without a current file (logging to a file never enabled) nothing is deleted
                // unless bForce is set.
                if(this.currentLogFile.Length>0)
                {
                    if(System.IO.File.Exists(this.currentLogFile))
                    {
                        // check the log size here and then delete
                        System.IO.FileInfo fi = new System.IO.FileInfo(this.currentLogFile);
                        // maxLogSize is in kilobytes. The default of 1 gives 1024 bytes, so a file
                        // of 1024 bytes or more is deleted.
                        int nSize = this.maxLogSize * 1024;
                        if(fi.Length >= nSize)
                        {
                            bDelete = true;
                        }
                    }
                }
            }

            if(bDelete)
            {
                // The listener is detached and disposed before the delete so the file is not held
                // open. A new listener then writes to the same path, registered only while file logging is on.
                System.Diagnostics.Trace.Listeners.Remove(this.fileListener);
                this.fileListener.Dispose();
                try
                {
                    System.IO.File.Delete(this.currentLogFile);
                }
                finally
                {
                    this.fileListener = new TextWriterTraceListener(this.currentLogFile);
                    if(this.bLogToFile)
                        System.Diagnostics.Trace.Listeners.Add(this.fileListener);
                }
            }
        // in case of UnauthorizedAccessException - catch all from any exceptions
        // because cannot delete log file
        }
        catch(Exception)
        {}
    }


    /// <summary>
    /// Get up to maxEntries entries from the event log
    /// </summary>
    public string GetEventLogEntries(int maxEntries)
    {
        EventLogEntry le;
        string las = "";
        try
        {
            // When no event log can be written, default logging is set up instead and an empty
            // string is returned.
            if(HaveWriteEventLog() == false)
            {
                SetUpDefaultLogging();
                return "";
            }
            StringBuilder sb = new StringBuilder();
            int nCount = 0;

            // Entries are read in the order EventLog.Entries gives them, and each one becomes one
            // CRLF-terminated line.
            foreach(EventLogEntry i in this.evLog.Entries)
            {
                // -1 means no limit.
                if(maxEntries != -1 && nCount >= maxEntries)
                    break;
                le = i;
                sb.Append(le.EntryType + ":" + le.TimeGenerated + " " + le.Message + " " + le.InstanceId + "\r\n");

                nCount++;
            }


            las = sb.ToString();
        }
        catch(Exception)
        { }

        return las;
    }

    /// <summary>
    /// the log levels
    /// </summary>
    public enum ELogLevel
    {
        None = 0,
        Error = 0x1,
        Warning = 0x2,
        /// <summary>
        /// log standard information
        /// </summary>
       Information = 0x4
    }
}
