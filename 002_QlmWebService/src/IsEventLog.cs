/*
 * Logs messages and exceptions through the .NET Trace system, and optionally to a text file and a
 * Windows event log, filtered by a bit-flag level. Every public Write method checks the
 * TraceSwitch built from LogLevel, then passes a string to WriteEntry. WriteEntry sends it to all
 * Trace listeners and, when oLog exists, to the event log. The file listener and the EventLog
 * object are only created when LogToFile and LogToNTEventLog are assigned true. Failures are
 * caught and reported through IsError and Error, which each WriteEntry or ClearLog call resets.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

public class IsEventLog : IDisposable
{

    /// <summary>
    /// Message and flag for the most recent failure, shared by WriteEntry, ClearLog and the
    /// LogToNTEventLog setter.
    /// </summary>
    string strError;
    bool bError;
    int nLogLevel;
    String strLogName;
    String strSourceName;
    EventLog oLog;
    TraceSwitch traceSwitch;
    TextWriterTraceListener strLogFileListener;
    /// <summary>
    /// File the current listener was opened on. It can differ from strLogFileName until LogToFile
    /// is assigned true again, and ClearLog sizes and deletes this file, not LogFilename.
    /// </summary>
    string curLogFileName = string.Empty;

    /// <summary>
    /// Holds the Error from the last method call
    /// </summary>
    public string Error
    {
        get { return strError; }
        set { strError = value; }
    }

    /// <summary>
    /// Return if the last method returned an error
    /// </summary>
    public bool IsError
    {
        get { return bError; }
        set { bError = value; }
    }

    /// <summary>
    /// Specifies which events will actually get written to the logs.
    /// TraceFlag usage...
    /// Error.......1
    /// Warning.....3
    /// Information.07
    /// </summary>
    public int LogLevel
    {
        get { return nLogLevel; }
        set
        {
            // The bit tests run from lowest to highest, so the highest set flag wins. For example,
            // 3 (Error|Warning) ends at Warning, and 5 (Error|Information) ends at Verbose, which
            // also enables error and warning tracing. Zero leaves the switch Off, and the
            // traceSwitch field must exist before this setter runs.
            nLogLevel = value;
            // switch on the required event logging
            traceSwitch.Level = TraceLevel.Off;
            if ((LogLevel & (int)ELogLevel.Error) == (int)ELogLevel.Error)
                traceSwitch.Level = TraceLevel.Error;
            if ((LogLevel & (int)ELogLevel.Warning) == (int)ELogLevel.Warning)
                traceSwitch.Level = TraceLevel.Warning;
            if ((LogLevel & (int)ELogLevel.Information) == (int)ELogLevel.Information)
                traceSwitch.Level = TraceLevel.Verbose;
        }
    }

    /// <summary>
    /// Setup the class to write to the event log
    /// </summary>
    private void Initialize(string eventLogFileName, String eventLogName, int nLogLevel)
    {
        Assembly m;
        try
        {
            strLogName = eventLogName;
            // Stored before LogToFile can be assigned, because that setter reads strLogFileName to
            // open the file listener.
            strLogFileName = eventLogFileName;

            // Created before LogLevel is assigned, because the LogLevel setter writes into
            // traceSwitch.
            traceSwitch = new TraceSwitch(eventLogName, eventLogName);
            this.LogLevel = nLogLevel;

            // get the started executable name which we'll use
            // as our source name when we write to the event log
            m = Assembly.GetEntryAssembly();
            if (m == null)
                m = Assembly.GetExecutingAssembly();
            // The name of the entry assembly, falling back to this assembly, is later added to
            // message text only; the event log Source is set from the log name in LogToNTEventLog.
            // If anything here throws, the empty catch leaves the remaining fields unset.
            strSourceName = Path.GetFileNameWithoutExtension(m.Location);
        }
        catch
        {
        }
    }

    public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel)
    {
        Initialize(eventLogFileName, eventLogName, nLogLevel);
    }

    public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel, bool clear)
    {
        Initialize(eventLogFileName, eventLogName, nLogLevel);
        // ClearIsEventLog only resets IsError, so clear does not touch any log content.
        if (clear)
        {
            ClearIsEventLog();
        }
    }

    public void Dispose()
    {
        // Removing the listener before closing it stops later Trace writes from other code from
        // reaching a closed writer.
        if (strLogFileListener != null)
        {
            Trace.Listeners.Remove(strLogFileListener);
            strLogFileListener.Close();
        }
        if (oLog != null)
            oLog.Dispose();
    }

    private bool WriteEntry(string entry, EventLogEntryType eventType)
    {
        // Event ID 0 and an empty module, so no module suffix is added to the event log text.
        return WriteEntry(entry, eventType, 0, string.Empty);
    }

    private bool WriteEntry(string entry, EventLogEntryType eventType, int eventID, string module)
    {
        IsError = false;
        try
        {
            // Trace.WriteLine reaches every registered Trace listener, including the file listener
            // that LogToFile added. It runs even when oLog is null, so file or trace output
            // happens without an event log.
            Trace.WriteLine(string.Format(StringTable.GetResourceString(41982),
                eventType,
                DateTime.Now.ToString(),
                entry,
                eventID.ToString(),
                strSourceName + StringTable.GetResourceString(42701) + module));

            if (oLog != null)
            {
                // The source name and module are appended only when a module is given. For the
                // trace line above, they are always included.
                if (module.Length > 0)
                {
                    entry = string.Concat(new string[] { entry, StringTable.GetResourceString(42659), strSourceName, StringTable.GetResourceString(42701), module });
                }
                // Uses the static overload with oLog.Source, so the entry goes to whatever log
                // that source is registered to.
                EventLog.WriteEntry(oLog.Source, entry, eventType, eventID);
            }
        }
        catch (ArgumentException ex)
        {
            IsError = true;
            Error = StringTable.GetResourceString(43873) + ExceptionFormatter.GetExceptionText(ex);
        }
        catch (InvalidOperationException)
        {
            IsError = true;
            Error = StringTable.GetResourceString(43850);
        }
        catch (Win32Exception ex)
        {
            IsError = true;
            Error = StringTable.GetResourceString(43799) + ExceptionFormatter.GetExceptionText(ex);
        }
        catch (SystemException)
        {
            IsError = true;
            Error = StringTable.GetResourceString(43778);
        }
        catch (Exception)
        {
            IsError = true;
            Error = StringTable.GetResourceString(43959);
        }

        // The result is the negation of IsError, so true means no exception was caught.
        if (IsError)
        {
            return false;
        }
        return true;
    }

    public bool WriteInformation(string information)
    {
        // A level filtered out by the switch returns true without writing, so true means "not
        // failed" rather than "written". The LogLevel setter never sets TraceLevel.Info, so in
        // practice this passes only at Verbose.
        if (!traceSwitch.TraceInfo && !traceSwitch.TraceVerbose)
            return true;
        return WriteEntry(information, EventLogEntryType.Information);
    }

    public bool WriteInformation(Exception e, string strComment)
    {
        if (!traceSwitch.TraceInfo && !traceSwitch.TraceVerbose)
            return true;
        return WriteExceptionEvent(e, strComment, EventLogEntryType.Information);
    }

    public bool WriteWarning(string warning)
    {
        if (!traceSwitch.TraceWarning)
            return true;
        return WriteEntry(warning, EventLogEntryType.Warning);
    }

    public bool WriteWarning(Exception e, string strComment)
    {
        if (!traceSwitch.TraceWarning)
            return true;
        return WriteExceptionEvent(e, strComment, EventLogEntryType.Warning);
    }

    public bool WriteWarning(Exception e)
    {
        if (!traceSwitch.TraceWarning)
            return true;
        return WriteExceptionEvent(e, "", EventLogEntryType.Warning);
    }

    public bool WriteError(string error)
    {
        if (!traceSwitch.TraceError)
            return true;
        return WriteEntry(error, EventLogEntryType.Error);
    }

    public bool WriteException(Exception e, string strComment)
    {
        if (!traceSwitch.TraceError)
            return true;
        return WriteExceptionEvent(e, strComment, EventLogEntryType.Error);
    }

    public bool WriteException(Exception e)
    {
        if (!traceSwitch.TraceError)
            return true;
        return WriteExceptionEvent(e, "", EventLogEntryType.Error);
    }

    public bool WriteExceptionEvent(Exception e, string strComment, EventLogEntryType eType)
    {
        StringBuilder sb = new StringBuilder();
        // strComment must be non-null, because its Length is read. An empty comment skips the
        // comment and its separator resource.
        if (strComment.Length > 0)
        {
            sb.Append(strComment);
            sb.Append(StringTable.GetResourceString(43764));
        }
        // Appends the formatted exception text, then the stack trace, then the type text, with no
        // separator added between them. e must be non-null.
        sb.Append(ExceptionFormatter.GetExceptionText(e));
        sb.Append(e.StackTrace);
        sb.Append(ExceptionTypeGetter.GetTypeText(e));
        return WriteEntry(sb.ToString(), eType);
    }

    /// <summary>
    /// These overloads carry an event ID and a module name through to WriteEntry. They do the same
    /// level filtering as the shorter overloads above.
    /// </summary>
    public bool WriteInformation(string information, int eventID, string module)
    {
        if (!traceSwitch.TraceInfo && !traceSwitch.TraceVerbose)
            return true;
        return WriteEntry(information, EventLogEntryType.Information, eventID, module);
    }

    public bool WriteInformation(Exception e, string strComment, int eventID, string module)
    {
        if (!traceSwitch.TraceInfo && !traceSwitch.TraceVerbose)
            return true;
        return WriteExceptionEvent(e, strComment, EventLogEntryType.Information, eventID, module);
    }

    public bool WriteWarning(string warning, int eventID, string module)
    {
        if (!traceSwitch.TraceWarning)
            return true;
        return WriteEntry(warning, EventLogEntryType.Warning, eventID, module);
    }

    public bool WriteWarning(Exception e, string strComment, int eventID, string module)
    {
        if (!traceSwitch.TraceWarning)
            return true;
        return WriteExceptionEvent(e, strComment, EventLogEntryType.Warning, eventID, module);
    }

    public bool WriteWarning(Exception e, int eventID, string module)
    {
        if (!traceSwitch.TraceWarning)
            return true;
        return WriteExceptionEvent(e, "", EventLogEntryType.Warning, eventID, module);
    }

    public bool WriteError(string error, int eventID, string module)
    {
        if (!traceSwitch.TraceError)
            return true;
        return WriteEntry(error, EventLogEntryType.Error, eventID, module);
    }

    public bool WriteException(Exception e, string strComment, int eventID, string module)
    {
        if (!traceSwitch.TraceError)
            return true;
        return WriteExceptionEvent(e, strComment, EventLogEntryType.Error, eventID, module);
    }

    public bool WriteException(Exception e, int eventID, string module)
    {
        if (!traceSwitch.TraceError)
            return true;
        return WriteExceptionEvent(e, "", EventLogEntryType.Error, eventID, module);
    }

    /// <summary>
    /// Same layout as the shorter overload, but with a different separator resource after the
    /// comment. It forwards the event ID and module.
    /// </summary>
    public bool WriteExceptionEvent(Exception e, string strComment, EventLogEntryType eType, int eventID, string module)
    {
        StringBuilder sb = new StringBuilder();
        if (strComment.Length > 0)
        {
            sb.Append(strComment);
            sb.Append(StringTable.GetResourceString(43664));
        }
        sb.Append(ExceptionFormatter.GetExceptionText(e));
        sb.Append(e.StackTrace);
        sb.Append(ExceptionTypeGetter.GetTypeText(e));
        return WriteEntry(sb.ToString(), eType, eventID, module);
    }


    /// <summary>
    /// Whether file logging is currently requested. ClearLog reads it to decide whether a recreated
    /// listener is registered.
    /// </summary>
    bool bLogToFile;

    /// <summary>
    /// Specifies whether we write to log file or not.
    /// </summary>
    public bool LogToFile
    {
        get { return bLogToFile; }
        set
        {
            try
            {
                bLogToFile = value;
                if (value == true)
                {
                    // LogFilename only takes effect here, when LogToFile is assigned true, not
                    // when LogFilename itself is set.
                    string strLogFile = strLogFileName;
                    if (strLogFileListener == null)
                    {
                        strLogFileListener = new TextWriterTraceListener(strLogFile);
                        curLogFileName = strLogFile;
                        Trace.Listeners.Add(strLogFileListener);
                    }
                    else
                    {
                        // A listener that ClearLog or Dispose removed is added back here while the
                        // file name is unchanged. If the file name has changed (compared ignoring
                        // case), it is replaced with one on the new file.
                        if (!Trace.Listeners.Contains(strLogFileListener) && string.Compare(strLogFile, curLogFileName, true) == 0)
                        {
                            Trace.Listeners.Add(strLogFileListener);
                        }
                        else if (string.Compare(strLogFile, curLogFileName, true) != 0)
                        {
                            Trace.Listeners.Remove(strLogFileListener);
                            strLogFileListener.Close();
                            strLogFileListener = new TextWriterTraceListener(strLogFile);
                            curLogFileName = strLogFile;
                            Trace.Listeners.Add(strLogFileListener);
                        }
                    }
                }
                else
                {
                    // Turning file logging off when it was never on leaves everything unchanged.
                    if (strLogFileListener == null)
                    {
                        // do nothing
                        return;
                    }
                    // The listener object is kept after closing, so a later true with the same
                    // file name re-adds it instead of creating a new one.
                    Trace.Listeners.Remove(strLogFileListener);
                    strLogFileListener.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Failures here are written to Trace only, without setting IsError or Error.
                Trace.WriteLine(ExceptionFormatter.GetExceptionText(ex));
            }
        }
    }

    /// <summary>
    /// Defaults to true, yet oLog stays null, and WriteEntry skips the event log, until this
    /// property is assigned.
    /// </summary>
    bool bLogToNTEventLog = true;

    /// <summary>
    /// Specifies whether we write to the registered Log or not.
    /// </summary>
    public bool LogToNTEventLog
    {
        get { return bLogToNTEventLog; }
        set
        {
            bLogToNTEventLog = value;
            // Setting this to false releases oLog, so WriteEntry no longer writes to the event
            // log.
            if (value == true)
            {
                // Any earlier EventLog object is disposed before being replaced, so reassigning
                // true does not keep two objects.
                if (oLog != null)
                    oLog.Dispose();
                oLog = new EventLog(strLogName);
                if (EventLog.Exists(strLogName) == false)
                {
                    try
                    {
                        // The source is registered under the same name as the log, so source and
                        // log name are identical.
                        EventLog.CreateEventSource(strLogName, strLogName);
                        // create new one, and register it to our source name
                        oLog.Source = strLogName;
                    }
                    catch (ArgumentException)
                    {
                        // On failure oLog stays assigned but has no Source set, and the failure is
                        // reported only through IsError and Error.
                        this.bError = true;
                        this.strError = "Failed to create the event source" +
                                        "Ensure that this app has permissions to create " +
                                        "and event log";
                    }
                    catch (System.Exception)
                    {
                        this.bError = true;
                        this.strError = "Failed to create the event log: " + strLogName;
                    }

                }
                else
                {
                    oLog.Source = strLogName;
                }
            }
            else if (oLog != null)
            {
                // Setting oLog to null after disposing is what makes WriteEntry skip the event
                // log.
                oLog.Dispose();
                oLog = null;
            }
        }
    }

    private string strLogFileName;

    /// <summary>
    /// Get/Set the name of the file that events are written to
    /// </summary>
    public string LogFilename
    {
        get { return strLogFileName; }
        set { strLogFileName = value; }
    }

    /// <summary>
    /// When this is true by default, ClearLog is still never run until the property is assigned.
    /// Assigning true runs a size check.
    /// </summary>
    bool bClearLogFile = true;

    /// <summary>
    /// Specifies whether the log file should be cleared. Setting it clears the
    /// log file when it exceeds the maximum size.
    /// </summary>
    public bool ClearLogFile
    {
        get { return bClearLogFile; }
        set
        {
            // Assigning true runs ClearLog(false) at once, which deletes the file only if it has
            // reached MaxLogSize. Assigning false clears nothing.
            bClearLogFile = value;
            if (value)
                this.ClearLog(false);
        }
    }

    /// <summary>
    /// Size limit in kilobytes, so the default of 1 means 1024 bytes.
    /// </summary>
    int iMaxLogSize = 1;

    /// <summary>
    /// Specifies the maximum size to allow the log file grow to in Kilobytes.
    /// </summary>
    public int MaxLogSize
    {
        // Read only by ClearLog, which multiplies by 1024 in int arithmetic. For example, 4 gives
        // 4096 bytes, and 0 makes any existing file count as full.
        get { return iMaxLogSize; }
        set { iMaxLogSize = value; }
    }

    /// <summary>
    /// Returns the event log that is used on the server
    /// </summary>
    public EventLog WindowsEventLog
    {
        get { return oLog; }
        // Replaces oLog without disposing the previous object. Dispose and WriteEntry then use
        // whatever object was assigned.
        set { oLog = value; }
    }

    /// <summary>
    /// Clears the log file if forced, or if the log file exceeds
    /// the required size
    /// </summary>
    public void ClearLog(bool bForce)
    {
        try
        {
            IsError = false;
            bool bClear = false;

            if (bForce == true)
                bClear = true;

            if (bClear == false)
            {
                // Without a forced clear, the size check needs a file name that a listener has
                // opened and a file that exists on disk. Otherwise nothing is cleared.
                if (curLogFileName.Length > 0)
                {
                    if (File.Exists(curLogFileName))
                    {
                        FileInfo f = new FileInfo(curLogFileName);
                        int nMaxBytes = iMaxLogSize * 1024; // convert kb to b ('cos file size is in bytes)

                        // Example: with MaxLogSize 1 and a 1500-byte file, 1500 >= 1024, so the
                        // file is cleared.
                        if (f.Length >= nMaxBytes)
                        {
                            bClear = true;
                        }
                    }
                }
            }

            if (bClear == true)
            {
                // The listener is removed and closed before the delete, so its open handle on the
                // file is released first.
                Trace.Listeners.Remove(strLogFileListener);
                strLogFileListener.Close();
                try
                {
                    File.Delete(curLogFileName);
                }
                finally
                {
                    strLogFileListener = new TextWriterTraceListener(curLogFileName);
                    // The new listener is only registered while file logging is on. Otherwise it
                    // waits for LogToFile to add it back.
                    if (bLogToFile)
                        Trace.Listeners.Add(strLogFileListener);
                }
            }
        }
        catch (Exception ex)
        {
            IsError = true;
            Error = ExceptionFormatter.GetExceptionText(ex);
        }

    }

    /// <summary>
    /// Returns the contents of the Log by reading the log entries.
    /// The number of entries is specified
    /// by the param maxEntries, pass -1 to read entire log
    /// </summary>
    public string GetEventLogEntries(int maxEntries)
    {
        string strLogEntries = string.Empty;

        try
        {
            // Checks the flag, not oLog. If oLog has not been created, the read throws, and the
            // empty catch returns an empty string.
            if (LogToNTEventLog)
            {
                StringBuilder sb = new StringBuilder();
                int nEntries = 0;

                foreach (EventLogEntry oEntry in oLog.Entries)
                {
                    // if maxEntries is -1, get ALL entries
                    if (maxEntries != -1 && nEntries >= maxEntries)
                        break;
                    // get the log entries
                    sb.Append(string.Concat(new string[]
                    {
                        oEntry.EntryType.ToString(),
                        StringTable.GetResourceString(51693),
                        oEntry.TimeGenerated.ToString(),
                        StringTable.GetResourceString(62399),
                        oEntry.Message,
                        StringTable.GetResourceString(62506),
                        oEntry.InstanceId.ToString(),
                        StringTable.GetResourceString(62472)
                    }));

                    nEntries++;
                }
                strLogEntries = sb.ToString();
            }
        }
        catch
        {
        }

        return strLogEntries;
    }

    /// <summary>
    /// Only resets IsError, so the check below always sees false and returns true.
    /// </summary>
    public bool ClearIsEventLog()
    {
        this.IsError = false;

        if (IsError)
        {
            return false;
        }
        return true;
    }

    public bool DeleteIsEventLog()
    {
        this.IsError = false;

        if (IsError)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only when every bit of a is set in n1. For example, n1 = 3 with Warning (2) gives true,
    /// n1 = 4 with Warning gives false, and None (0) always gives true.
    /// </summary>
    private bool test_flags(int n1, ELogLevel a)
    {
        if ((n1 & (int)a) == (int)a)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Powers of two so levels can be combined with bitwise OR, as the LogLevel setter and
    /// test_flags expect.
    /// </summary>
    public enum ELogLevel : int
    {
        None = 0,
        Error = 1,
        Warning = 2,
        Information = 4,
    }

}
