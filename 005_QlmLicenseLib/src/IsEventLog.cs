/*
 * Sends log messages through a TraceSwitch to the global Trace listeners, to an optional text file
 * listener, and to an optional Windows EventLog source. The constructor stores the file name and
 * source, builds the switch and maps the level flags onto it. LogToFile and LogToNTEventLog must
 * then be set to true before output reaches the file or the event log. Each public Write method
 * checks the switch and passes its text to WriteNTEvent, which traces the line, writes the event
 * entry and reports failures through IsError and Error. ClearLog deletes and restarts the current
 * log file, either on request or once it reaches MaxLogSize kilobytes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Text;

public class IsEventLog : IDisposable
{
    /// <summary>
    /// Holds the message for the most recent failure. It is paired with isError, which WriteNTEvent
    /// resets at the start of every call, so both describe only the last write.
    /// </summary>
    private string error;
    private bool isError;

    public string Error
    {
        get
        {
            return error;
        }
        set
        {
            error = value;
        }
    }

    public bool IsError
    {
        get
        {
            return isError;
        }
        set
        {
            isError = value;
        }
    }

    /// <summary>
    /// Holds a bitwise combination of ELogLevel values. Only its mapping onto traceSwitch affects
    /// filtering.
    /// </summary>
    private int logLevel;

    public int LogLevel
    {
        get
        {
            return logLevel;
        }
        set
        {
            logLevel = value;
            // The switch is reset to Off and then raised by each flag in turn, so the highest flag
            // that is set wins. For example, level 3 (Error|Warning) ends at Warning, any level
            // with bit 4 ends at Verbose, and 0 stays Off. This needs traceSwitch to exist first,
            // which Initialize ensures.
            TraceSwitch tsourceSwitch = traceSwitch;
            tsourceSwitch.Level = System.Diagnostics.TraceLevel.Off;
            if (IsLevelSet(logLevel, ELogLevel.Error))
            {
                traceSwitch.Level = System.Diagnostics.TraceLevel.Error;
            }
            if (IsLevelSet(logLevel, ELogLevel.Warning))
            {
                traceSwitch.Level = System.Diagnostics.TraceLevel.Warning;
            }
            if (IsLevelSet(logLevel, ELogLevel.Information))
            {
                traceSwitch.Level = System.Diagnostics.TraceLevel.Verbose;
            }
        }
    }

    /// <summary>
    /// The values are bit flags meant to be ORed together into the level integer.
    /// </summary>
    public enum ELogLevel
    {
        None = 0,
        /// <summary>
        /// The level for logging error text.
        /// </summary>
        Error = 1,
        /// <summary>
        /// The level for logging warning text.
        /// </summary>
        Warning = 2,
        /// <summary>
        /// The level for logging informational text.
        /// </summary>
        Information = 4
    }

    /// <summary>
    /// Every exception is swallowed, so a failure leaves any field that was not yet assigned at its
    /// default. The switch uses the source name as both its display name and its description.
    /// </summary>
    private void Initialize(string fileName, string source, int level)
    {
        try
        {
            eventSource = source;
            logFile = fileName;
            traceSwitch = new TraceSwitch(source, source);
            // This assignment runs the LogLevel setter, so it must follow the creation of
            // traceSwitch.
            LogLevel = level;
            Assembly i;
            // GetEntryAssembly can return null, for example when called from unmanaged code, so
            // the executing assembly is used instead. Only the file name of its location is kept,
            // and it is added to every traced line.
            i = Assembly.GetEntryAssembly();
            if (i is null)
            {
                i = Assembly.GetExecutingAssembly();
            }
            appName = Path.GetFileName(i.Location);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Enables the size-based rotation in ClearLog. A forced clear ignores it.
    /// </summary>
    private bool clearLogFile = true;

    public bool ClearLogFile
    {
        get
        {
            return clearLogFile;
        }
        set
        {
            clearLogFile = value;
            // Setting this property runs a size check, which may rotate the log file when the
            // value is true.
            ClearLog(false);
        }
    }

    /// <summary>
    /// Measured in kilobytes: ClearLog multiplies it by 1024, so the default of 1 rotates once the
    /// file reaches 1024 bytes.
    /// </summary>
    private int maxLogSize = 1;

    public int MaxLogSize
    {
        get
        {
            return maxLogSize;
        }
        set
        {
            maxLogSize = value;
        }
    }

    /// <summary>
    /// Created in Initialize and never replaced. Every Write method reads its flags to decide
    /// whether to log.
    /// </summary>
    private TraceSwitch traceSwitch;
    private bool logToFile;

    public bool LogToFile
    {
        get
        {
            return logToFile;
        }
        set
        {
            try
            {
                logToFile = value;
                if (value == true)
                {
                    string logFilename;
                    // A relative logFile is resolved against the current working directory at the
                    // moment this setter runs.
                    logFilename = Path.GetFullPath(logFile);
                    if (fileListener is null)
                    {
                        fileListener = new TextWriterTraceListener(logFilename);
                        currentLogFile = logFilename;
                        System.Diagnostics.Trace.Listeners.Add(fileListener);
                    }
                    else
                    {
                        // The listener can already exist but be detached after LogToFile was set
                        // to false, so it is re-added rather than recreated while the resolved
                        // path is unchanged. It is replaced if the resolved path changed, compared
                        // case-insensitively.
                        if (!System.Diagnostics.Trace.Listeners.Contains(fileListener) && string.Compare(logFilename, currentLogFile, true) == 0)
                        {
                            System.Diagnostics.Trace.Listeners.Add(fileListener);
                        }
                        else if (string.Compare(logFilename, currentLogFile, true) != 0)
                        {
                            System.Diagnostics.Trace.Listeners.Remove(fileListener);
                            fileListener.Dispose();
                            fileListener = new TextWriterTraceListener(logFilename);
                            currentLogFile = logFilename;
                            System.Diagnostics.Trace.Listeners.Add(fileListener);
                        }
                    }
                }
                else
                {
                    // Turning file logging off detaches and disposes the listener but keeps the
                    // reference, which the true branch then compares against.
                    if (fileListener is object)
                    {
                        System.Diagnostics.Trace.Listeners.Remove(fileListener);
                        fileListener.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }

    /// <summary>
    /// Starts true, but no EventLog object exists until this property is assigned true. Until then
    /// WriteNTEvent only traces, and GetEventLogEntries hits a null eventLog, whose exception is
    /// caught so it returns an empty string.
    /// </summary>
    private bool logToNTEventLog = true;

    public bool LogToNTEventLog
    {
        get
        {
            return logToNTEventLog;
        }
        set
        {
            logToNTEventLog = value;
            if (value == true)
            {
                // A new EventLog object is created on every true assignment, replacing and
                // disposing any earlier one. A false assignment only clears the flag, so eventLog
                // stays non-null but WriteNTEvent skips it.
                eventLog?.Dispose();
                eventLog = new EventLog(eventSource);
                if (!EventLog.SourceExists(eventSource))
                {
                    try
                    {
                        EventLog.CreateEventSource(eventSource, eventSource);
                        eventLog.Source = eventSource;
                    }
                    catch (ArgumentException)
                    {
                        IsError = true;
                        Error = "LogToNTEventLog - ArgumentException";
                    }
                    catch (Exception)
                    {
                        IsError = true;
                        Error = "LogToNTEventLog - Could not create EventLog Source:" + eventSource;
                    }
                }
                else
                {
                    eventLog.Source = eventSource;
                }
            }
        }
    }

    private EventLog eventLog;
    /// <summary>
    /// Sets or gets the Windows IS EventLog as an EventLog object.
    /// </summary>
    /// <value>The EventLog object.</value>
    public EventLog WindowsEventLog
    {
        get
        {
            return eventLog;
        }
        // Assigning here replaces the reference without disposing the earlier object. The next
        // true assignment to LogToNTEventLog or Dispose will dispose whatever is stored.
        set
        {
            eventLog = value;
        }
    }

    /// <summary>
    /// The configured path. It takes effect only on the next true assignment to LogToFile.
    /// </summary>
    private string logFile;
    /// <summary>
    /// The resolved path of the file the listener actually writes to. ClearLog uses it rather than
    /// logFile.
    /// </summary>
    private string currentLogFile = string.Empty;
    /// <summary>
    /// Sets or gets the Windows IS EventLog Log Filename.
    /// </summary>
    /// <value>The Windows IS EventLog Log Filename</value>
    public string LogFilename
    {
        get
        {
            return logFile;
        }
        // Changing the name does not move an attached listener. LogToFile must be set to true
        // again to switch files.
        set
        {
            logFile = value;
        }
    }

    private string eventSource;
    private string appName;

    public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel)
    {
        Initialize(eventLogFileName, eventLogName, nLogLevel);
    }

    public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel, bool clear) {
        Initialize(eventLogFileName, eventLogName, nLogLevel);
        // ClearIsEventLog only resets IsError, so passing true creates or removes no log.
        if(clear is not false) { ClearIsEventLog(); };
    }

    private TextWriterTraceListener fileListener;

    /// <summary>
    /// References are not cleared, so calling Dispose again disposes the same objects again.
    /// </summary>
    public void Dispose()
    {
        if (fileListener is object)
        {
            Trace.Listeners.Remove(fileListener);
            fileListener.Dispose();
        }
        eventLog?.Dispose();
    }

    private bool WriteNTEvent(string message, EventLogEntryType type)
    {
        return WriteNTEvent(message, type, 0, string.Empty);
    }

    /// <summary>
    /// Returns true on success and false when any exception was caught, with Error describing it.
    /// </summary>
    private bool WriteNTEvent(string message, EventLogEntryType type, int eventID, string module)
    {
        IsError = false;
        try
        {
            string format;
            format = "TYPE: {0} | {1} | {2} | {3} | {4}";
            // Writes to every Trace listener, which includes the file listener while it is
            // attached. Example line: "TYPE: Warning | <local time> | disk low | 7 | app.exe |
            // io".
            Trace.WriteLine(string.Format(format, type, DateTime.Now.ToString(), message, eventID.ToString(), appName + " | " + module));
            if (logToNTEventLog && eventLog is object)
            {
                // The event entry gets the application and module suffix only when a module is
                // given, because the traced line already carries it. The overloads without a
                // module pass an empty string, so their entries contain just the message.
                if (module.Length > 0)
                {
                    message = message + " | " + appName + " | " + module;
                }

                // Category is always 0. Writing needs eventSource to be registered as a source,
                // which the LogToNTEventLog setter arranges.
                eventLog.WriteEntry(message, type, eventID, 0);
            }
        }
        catch (ArgumentException ex)
        {
            IsError = true;
            Error = "WriteNTEvent - ArgumentException : " + ex.Message;
        }
        catch (InvalidOperationException)
        {
            IsError = true;
            Error = "WriteNTEvent - InvalidOperationException";
        }
        catch (Win32Exception ex)
        {
            IsError = true;
            Error = "WriteNTEvent - Win32Exception : " + ex.Message;
        }
        catch (SystemException)
        {
            IsError = true;
            Error = "WriteNTEvent - SystemException";
        }
        catch (Exception)
        {
            IsError = true;
            Error = "WriteNTEvent - Exception";
        }

        if (IsError)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Filtered calls return true, so a false return always means a write failed, not that the
    /// message was suppressed. Information passes only when the switch is Verbose, which means the
    /// Information flag was set.
    /// </summary>
    public bool WriteInformation(string information)
    {
        if (traceSwitch.TraceInfo || traceSwitch.TraceVerbose)
        {
            return WriteNTEvent(information, EventLogEntryType.Information);
        }

        return true;
    }

    public bool WriteInformation(Exception e, string strComment)
    {
        if (traceSwitch.TraceInfo || traceSwitch.TraceVerbose)
        {
            return WriteExceptionEvent(e, strComment, EventLogEntryType.Information);
        }

        return true;
    }

    /// <summary>
    /// TraceWarning is true for the Warning and Verbose switch levels.
    /// </summary>
    public bool WriteWarning(string warning)
    {
        if (traceSwitch.TraceWarning)
        {
            return WriteNTEvent(warning, EventLogEntryType.Warning);
        }

        return true;
    }

    public bool WriteWarning(Exception e, string strComment)
    {
        if (traceSwitch.TraceWarning)
        {
            return WriteExceptionEvent(e, strComment, EventLogEntryType.Warning);
        }

        return true;
    }

    public bool WriteWarning(Exception e)
    {
        if (traceSwitch.TraceWarning)
        {
            return WriteExceptionEvent(e, "", EventLogEntryType.Warning);
        }

        return true;
    }

    /// <summary>
    /// Errors pass when any of the three flags is set, because every non-Off switch level includes
    /// Error.
    /// </summary>
    public bool WriteError(string error)
    {
        if (traceSwitch.TraceError)
        {
            return WriteNTEvent(error, EventLogEntryType.Error);
        }

        return true;
    }

    public bool WriteException(Exception e, string strComment)
    {
        if (traceSwitch.TraceError)
        {
            return WriteExceptionEvent(e, strComment, EventLogEntryType.Error);
        }

        return true;
    }

    public bool WriteException(Exception e)
    {
        if (traceSwitch.TraceError)
        {
            return WriteExceptionEvent(e, "", EventLogEntryType.Error);
        }

        return true;
    }

    /// <summary>
    /// A null exception throws a NullReferenceException here, outside the try block in
    /// WriteNTEvent, so it reaches the caller.
    /// </summary>
    public bool WriteExceptionEvent(Exception e, string strComment, EventLogEntryType eType)
    {
        var sb = new StringBuilder();
        if (!string.IsNullOrEmpty(strComment))
        {
            sb.Append(strComment);
            sb.Append(" | ");
        }

        // Message, source and stack trace are joined with no separator between them. Only the
        // comment gets a " | " delimiter.
        sb.Append(e.Message);
        sb.Append(e.Source);
        sb.Append(e.StackTrace);

        return WriteNTEvent(sb.ToString(), eType);
    }

    public bool WriteInformation(string information, int eventID, string module)
    {
        if (traceSwitch.TraceInfo || traceSwitch.TraceVerbose)
        {
            return WriteNTEvent(information, EventLogEntryType.Information, eventID, module);
        }

        return true;
    }

    public bool WriteInformation(Exception e, string strComment, int eventID, string module)
    {
        if (traceSwitch.TraceInfo || traceSwitch.TraceVerbose)
        {
            return WriteExceptionEvent(e, strComment, EventLogEntryType.Information, eventID, module);
        }

        return true;
    }

    public bool WriteWarning(string warning, int eventID, string module)
    {
        if (traceSwitch.TraceWarning)
        {
            return WriteNTEvent(warning, EventLogEntryType.Warning, eventID, module);
        }

        return true;
    }

    public bool WriteWarning(Exception e, string strComment, int eventID, string module)
    {
        if (traceSwitch.TraceWarning)
        {
            return WriteExceptionEvent(e, strComment, EventLogEntryType.Warning, eventID, module);
        }

        return true;
    }

    public bool WriteWarning(Exception e, int eventID, string module)
    {
        if (traceSwitch.TraceWarning)
        {
            return WriteExceptionEvent(e, "", EventLogEntryType.Warning, eventID, module);
        }

        return true;
    }

    public bool WriteError(string error, int eventID, string module)
    {
        if (traceSwitch.TraceError)
        {
            return WriteNTEvent(error, EventLogEntryType.Error, eventID, module);
        }

        return true;
    }

    public bool WriteException(Exception e, string strComment, int eventID, string module)
    {
        if (traceSwitch.TraceError)
        {
            return WriteExceptionEvent(e, strComment, EventLogEntryType.Error, eventID, module);
        }

        return true;
    }

    public bool WriteException(Exception e, int eventID, string module)
    {
        if (traceSwitch.TraceError)
        {
            return WriteExceptionEvent(e, "", EventLogEntryType.Error, eventID, module);
        }

        return true;
    }

    /// <summary>
    /// Builds the same text as the shorter overload, but forwards the event ID and module so
    /// WriteNTEvent adds the application and module suffix.
    /// </summary>
    public bool WriteExceptionEvent(Exception e, string strComment, EventLogEntryType eType, int eventID, string module)
    {
        var sb = new StringBuilder();
        if (!string.IsNullOrEmpty(strComment))
        {
            sb.Append(strComment);
            sb.Append(" | ");
        }

        sb.Append(e.Message);
        sb.Append(e.Source);
        sb.Append(e.StackTrace);

        return WriteNTEvent(sb.ToString(), eType, eventID, module);
    }

    /// <summary>
    /// Only resets IsError and returns true. No log file or event log is touched.
    /// </summary>
    public bool ClearIsEventLog()
    {
        IsError = false;
        if (IsError)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Like ClearIsEventLog, it only resets IsError and returns true.
    /// </summary>
    public bool DeleteIsEventLog()
    {
        IsError = false;
        if (IsError)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True only when every bit of flag is present in level. With None (0) it is always true.
    /// Example: level 5 and Warning (2) gives 5 &amp; 2 = 0, so false.
    /// </summary>
    private bool IsLevelSet(int level, ELogLevel flag)
    {
        if ((level & (int)flag) == (int)flag)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Passing true deletes and restarts the file whatever its size. Every exception is swallowed,
    /// so the caller gets no failure signal.
    /// </summary>
    public void ClearLog(bool bForce)
    {
        try
        {
            bool bLog;
            bLog = false;
            if (bForce == false)
            {
                // A non-forced call rotates only when rotation is enabled, a file has been opened
                // through LogToFile, that file exists and its size has reached the limit.
                if (clearLogFile && !string.IsNullOrEmpty(currentLogFile))
                {
                    if (File.Exists(currentLogFile))
                    {
                        FileInfo oInfo;
                        oInfo = new FileInfo(currentLogFile);
                        int nMax;

                        // Example: with MaxLogSize 5 the limit is 5120 bytes, so a file of 5120
                        // bytes or more is rotated.
                        nMax = maxLogSize * 1024;
                        if (oInfo.Length >= nMax)
                        {
                            bLog = true;
                        }
                    }
                }
            }
            else
            {
                bLog = true;
            }

            // A rotation removes and disposes the listener first so the file handle is released
            // before File.Delete. A new listener is then created on the same path, which restarts
            // the log as an empty file, and attached only while LogToFile is on.
            if (bLog)
            {
                Trace.Listeners.Remove(fileListener);
                fileListener.Dispose();
                try
                {
                    File.Delete(currentLogFile);
                }
                finally
                {
                    // This runs even if the delete throws, so a listener always exists on the old
                    // path afterwards. The delete's exception then reaches the outer catch.
                    fileListener = new TextWriterTraceListener(currentLogFile);
                    if (logToFile)
                    {
                        Trace.Listeners.Add(fileListener);
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns one line per entry as "type | time | source | instance ID". If reading fails, the
    /// exception is swallowed and any text already built is lost, so the result is empty.
    /// </summary>
    public string GetEventLogEntries(int maxEntries)
    {
        string sReturn = string.Empty;
        try
        {
            if (LogToNTEventLog)
            {
                var sb = new StringBuilder();
                int nCnt = 0;
                // Entries are read from the start of the log, so when there is a limit this
                // returns the first maxEntries entries in the log. A maxEntries of -1 means no
                // limit.
                foreach (EventLogEntry o in eventLog.Entries)
                {
                    // A maxEntries of 0 returns nothing. Any other negative value, for example -5,
                    // also returns nothing, because 0 >= -5 breaks before the first entry.
                    if (maxEntries != -1)
                    {
                        if (nCnt >= maxEntries)
                        {
                            break;
                        }
                    }
                    sb.Append(o.EntryType.ToString() + " | " + o.TimeGenerated.ToString() + " | " + o.Source + " | " + Convert.ToString(o.InstanceId) + Environment.NewLine);
                    nCnt = nCnt + 1;
                }

                sReturn = sb.ToString();
            }
            else
            {
                // When event logging is off, this only resets IsError, and the method returns an
                // empty string.
                DeleteIsEventLog();
            }
        }
        catch
        {
        }

        return sReturn;
    }
}
