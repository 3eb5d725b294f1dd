/*
 * Routes log messages through a level filter to the process-wide System.Diagnostics.Trace
 * listeners and, optionally, to a Windows event log. The constructors store the file name, the
 * event log name and a bit-flag level, which LogLevel turns into a TraceSwitch level. The Write*
 * methods check that switch, WriteExceptionEvent formats exceptions, and WriteEventToLogFile emits
 * the text. File output exists only after LogToFile is set true, which attaches a
 * TextWriterTraceListener, and event log output only after LogToNTEventLog is set true or
 * WindowsEventLog is assigned. ClearLog deletes and reopens the file once it reaches MaxLogSize
 * kilobytes, and most failures are caught and reported through IsError and Error.
 */
using System;
using System.Diagnostics;
using System.IO;

/*IsEventLog is used to log events to one or both of the following : 
 * 1.) File system 
 * 2.) NT Event Viewer log 
*/
public class IsEventLog : IDisposable
{
    /// <summary>
    /// Backing text for Error; holds the message of the last caught failure.
    /// </summary>
    private string m_sDirectory;
    private bool m_bErr;
    /// <summary>
    /// Raw level as passed in, an OR of ELogLevel values.
    /// </summary>
    private int m_nLogLevel;
    /// <summary>
    /// Holds the event log name given to the constructor, not a path; it is used as the log name,
    /// the source name and the TraceSwitch name.
    /// </summary>
    private string m_sLogFilePath;
    /// <summary>
    /// File name as given, possibly relative; LogToFile resolves it to a full path.
    /// </summary>
    private string m_sLogFileName;
    /// <summary>
    /// Assembly version added to every trace line and to event log text that carries a module.
    /// </summary>
    private string m_sXmlPackageVersion;
    private System.Diagnostics.EventLog m_wLogEvent;
    private bool m_bUseLogFile;
    /// <summary>
    /// Filter checked by every public level-specific Write overload; it is created in
    /// SetBasicProperties before LogLevel is first assigned.
    /// </summary>
    private TraceSwitch m_Trace;
    /// <summary>
    /// File listener, also registered in the global Trace.Listeners while file logging is on.
    /// </summary>
    private TextWriterTraceListener m_TextTracer;
    private EventLogTraceListener m_IntraTracer;
    private const string csIntraLogFile = @"C:\pb2.log";

    /// <summary>
    /// Not cleared when IsError is reset, so it can hold text from an earlier failure.
    /// </summary>
    public string Error
    {
        get
        {
            return m_sDirectory;
        }
        set
        {
            m_sDirectory = value;
        }
    }

    /// <summary>
    /// WriteEventToLogFile resets this at its start, so after a write it reflects only that write.
    /// </summary>
    public bool IsError
    {
        get
        {
            return m_bErr;
        }
        set
        {
            m_bErr = value;
        }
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

            // Starts from Off and lets each matching flag raise the level. The checks run in
            // ascending order, so the highest flag set wins: 3 (Error|Warning) ends as Warning, 5
            // (Error|Information) as Verbose, and 0 stays Off.
            m_Trace.Level = TraceLevel.Off;

            if (CheckLoggingLevel(m_nLogLevel, ELogLevel.Error))
                m_Trace.Level = TraceLevel.Error;

            if (CheckLoggingLevel(m_nLogLevel, ELogLevel.Warning))
                m_Trace.Level = TraceLevel.Warning;

            // Information maps to Verbose, so both TraceInfo and TraceVerbose become true and the
            // information overloads pass their check.
            if (CheckLoggingLevel(m_nLogLevel, ELogLevel.Information))
                m_Trace.Level = TraceLevel.Verbose;
        }
    }

    /// <summary>
    /// Single-bit values so they can be OR-ed into the int level.
    /// </summary>
    public enum ELogLevel
    {
        None = 0,
        Error = 1,
        Warning = 2,
        Information = 4
    }

    /// <summary>
    /// Shared constructor setup. The TraceSwitch must exist before LogLevel is assigned, because
    /// the setter writes m_Trace.Level. Any exception here is swallowed, leaving the remaining
    /// fields at their defaults.
    /// </summary>
    private void SetBasicProperties(string infilename, string eventlog, int loglevel)
    {
        System.Reflection.Assembly nA;
        try
        {
            m_sLogFilePath = eventlog;
            m_sLogFileName = infilename;

            m_Trace = new TraceSwitch(eventlog, eventlog);
            LogLevel = loglevel;

            // GetEntryAssembly can return null when the process was not started from a managed
            // entry point, so the executing assembly's version is used instead.
            nA = System.Reflection.Assembly.GetEntryAssembly();
            if (nA == null)
            {
                nA = System.Reflection.Assembly.GetExecutingAssembly();
            }
            m_sXmlPackageVersion = nA.GetName().Version.ToString();
        }
        catch
        {
        }
    }

    private bool m_bClearFile = true;
    /// <summary>
    /// Size limit in kilobytes used by ClearLog; the default 1 means 1024 bytes.
    /// </summary>
    private int m_mLogSize = 1;
    /// <summary>
    /// True by default, yet event log writes also need m_wLogEvent, which stays null until
    /// LogToNTEventLog is set true or WindowsEventLog is assigned.
    /// </summary>
    private bool m_bUseNTEventLog = true;
    /// <summary>
    /// Full path of the file the current TextWriterTraceListener was opened on; ClearLog works on
    /// this name, not on LogFilename.
    /// </summary>
    private string m_sOldLogFileName = string.Empty;

    /// <summary>
    /// Neither constructor turns on file or event log output; callers set LogToFile and
    /// LogToNTEventLog afterwards.
    /// </summary>
    public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel)
    {
        SetBasicProperties(eventLogFileName, eventLogName, nLogLevel);
    }

    public IsEventLog(string eventLogFileName, string eventLogName, int nLogLevel, bool clear)
    {
        SetBasicProperties(eventLogFileName, eventLogName, nLogLevel);
        if (clear)
        {
            // ClearIsEventLog only resets IsError and returns true; it touches no file.
            ClearIsEventLog();
        }
    }

    /// <summary>
    /// Detaches and disposes only the file listener; the EventLog object in WindowsEventLog is left
    /// as it is.
    /// </summary>
    public void Dispose()
    {
        if (m_TextTracer != null)
        {
            System.Diagnostics.Trace.Listeners.Remove(m_TextTracer);
            m_TextTracer.Dispose();
        }
    }

    private bool WriteEventToLogFile(string strEvent, System.Diagnostics.EventLogEntryType eType)
    {
        // Write Message To Log File
        return WriteEventToLogFile(strEvent, eType, 0, string.Empty);
    }

    /// <summary>
    /// Central write path for every public overload. Trace.WriteLine goes to every listener in the
    /// process-wide Trace.Listeners collection, so the line also reaches the default listener and
    /// listeners added by other code, not only this instance's file. Returns false only when an
    /// exception was caught, with details in Error.
    /// </summary>
    private bool WriteEventToLogFile(string strEvent, System.Diagnostics.EventLogEntryType eType, int eventID, string module)
    {
        IsError = false;
        try
        {
            // Log File
            System.Diagnostics.Trace.WriteLine(string.Format("TimeStamp = {0}; Message = {1}; Version = {2}; EventID = {3}; Module = {4}", System.DateTime.Now.ToString(), strEvent, m_sXmlPackageVersion,
                eventID.ToString(), module));

            // Write To Windows Event Log
            if (m_wLogEvent is not null && m_bUseNTEventLog)
            {
                // Version and module are added to the event log text only when a module is given;
                // the overloads without a module pass an empty string.
                if (module.Length > 0)
                {
                    strEvent = strEvent + "  " + m_sXmlPackageVersion + "  " + module;
                }

                WindowsEventLog.WriteEntry(strEvent, eType, eventID);
            }
        }
        catch (ArgumentException a_ex)
        {
            IsError = true;
            Error = "Event Log Exception : " + a_ex.ToString();
        }
        catch (InvalidOperationException)
        {
            IsError = true;
            Error = "Event Log Exception : ";
        }
        catch (System.ComponentModel.Win32Exception w_ex)
        {
            IsError = true;
            Error = "Event Log Exception : " + w_ex.ToString();
        }
        catch (SystemException)
        {
            IsError = true;
            Error = "Event Log Exception : ";
        }
        catch (Exception)
        {
            IsError = true;
            Error = "Event Log Exception : ";
        }

        // Success means no exception was caught, not that any listener or event log received the
        // text.
        if (IsError)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Each level-checked overload returns true when the switch filters the message out, so true
    /// does not mean anything was written.
    /// </summary>
    public bool WriteInformation(string information)
    {
        // TraceInfo is true at Info and Verbose levels; since LogLevel never sets Info, this check
        // passes only when the Information flag is set.
        if (!(m_Trace.TraceInfo || m_Trace.TraceVerbose))
        {
            return true;
        }
        return WriteEventToLogFile(information, System.Diagnostics.EventLogEntryType.Information);
    }

    public bool WriteInformation(System.Exception e, string strComment)
    {
        if (!(m_Trace.TraceInfo || m_Trace.TraceVerbose))
        {
            return true;
        }
        return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Information);
    }

    public bool WriteWarning(string warning)
    {
        if (!m_Trace.TraceWarning)
            return true;

        return WriteEventToLogFile(warning, System.Diagnostics.EventLogEntryType.Warning);
    }

    public bool WriteWarning(System.Exception e, string strComment)
    {
        if (!m_Trace.TraceWarning)
            return true;

        return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Warning);
    }

    public bool WriteWarning(System.Exception e)
    {
        // Write Warning Event To Log
        if (!m_Trace.TraceWarning)
            return true;

        return WriteExceptionEvent(e, string.Empty, System.Diagnostics.EventLogEntryType.Warning);
    }

    public bool WriteError(string error)
    {
        if (!m_Trace.TraceError)
            return true;

        return WriteEventToLogFile(error, System.Diagnostics.EventLogEntryType.Error);
    }

    public bool WriteException(System.Exception e, string strComment)
    {
        if (!m_Trace.TraceError)
            return true;

        return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Error);
    }

    public bool WriteException(System.Exception e)
    {
        // Write Exception Event To Log
        if (!m_Trace.TraceError)
            return true;

        return WriteExceptionEvent(e, string.Empty, System.Diagnostics.EventLogEntryType.Error);
    }

    /// <summary>
    /// Not filtered by the switch, so a direct call writes at any LogLevel. Neither e nor
    /// strComment may be null, since both are dereferenced outside any try.
    /// </summary>
    public bool WriteExceptionEvent(System.Exception e, string strComment, System.Diagnostics.EventLogEntryType eType)
    {
        System.Text.StringBuilder sb;
        // Write An Exception & Comment Info To Log
        sb = new System.Text.StringBuilder();

        // With the comment "load failed", the text begins "load failed " followed by e.ToString(),
        // then StackTrace and Source appended with no separators.
        if (strComment.Length > 0)
        {
            sb.Append(strComment);
            sb.Append(" ");
        }
        sb.Append(e.ToString());

        sb.Append(e.StackTrace);
        sb.Append(e.Source);

        return WriteEventToLogFile(sb.ToString(), eType);
    }

#region "====== Public functions ======"

    /// <summary>
    /// Same filtering as the shorter overloads, but eventID and module reach the trace line and,
    /// when module is not empty, the event log text.
    /// </summary>
    public bool WriteInformation(string information, int eventID, string module)
    {
        if (!(m_Trace.TraceInfo || m_Trace.TraceVerbose))
        {
            return true;
        }
        return WriteEventToLogFile(information, System.Diagnostics.EventLogEntryType.Information, eventID, module);
    }

    public bool WriteInformation(System.Exception e, string strComment, int eventID, string module)
    {
        if (!(m_Trace.TraceInfo || m_Trace.TraceVerbose))
        {
            return true;
        }
        return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Information, eventID, module);
    }

    public bool WriteWarning(string warning, int eventID, string module)
    {
        if (!m_Trace.TraceWarning)
            return true;

        return WriteEventToLogFile(warning, System.Diagnostics.EventLogEntryType.Warning, eventID, module);
    }

    public bool WriteWarning(System.Exception e, string strComment, int eventID, string module)
    {
        if (!m_Trace.TraceWarning)
            return true;

        return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Warning, eventID, module);
    }

    public bool WriteWarning(System.Exception e, int eventID, string module)
    {
        // Write Warning Event To Log
        if (!m_Trace.TraceWarning)
            return true;

        return WriteExceptionEvent(e, string.Empty, System.Diagnostics.EventLogEntryType.Warning, eventID, module);
    }

    public bool WriteError(string error, int eventID, string module)
    {
        if (!m_Trace.TraceError)
            return true;

        return WriteEventToLogFile(error, System.Diagnostics.EventLogEntryType.Error, eventID, module);
    }

    public bool WriteException(System.Exception e, string strComment, int eventID, string module)
    {
        if (!m_Trace.TraceError)
            return true;

        return WriteExceptionEvent(e, strComment, System.Diagnostics.EventLogEntryType.Error, eventID, module);
    }

    public bool WriteException(System.Exception e, int eventID, string module)
    {
        // Write Exception Event To Log
        if (!m_Trace.TraceError)
            return true;

        return WriteExceptionEvent(e, string.Empty, System.Diagnostics.EventLogEntryType.Error, eventID, module);
    }

    /// <summary>
    /// Same text layout as the three-argument version; module must not be null because
    /// WriteEventToLogFile reads its Length.
    /// </summary>
    public bool WriteExceptionEvent(System.Exception e, string strComment, System.Diagnostics.EventLogEntryType eType, int eventID, string module)
    {
        System.Text.StringBuilder sb;
        // Write An Exception & Comment Info To Log
        sb = new System.Text.StringBuilder();

        if (strComment.Length > 0)
        {
            sb.Append(strComment);
            sb.Append(" ");
        }
        sb.Append(e.ToString());

        sb.Append(e.StackTrace);
        sb.Append(e.Source);

        return WriteEventToLogFile(sb.ToString(), eType, eventID, module);
    }

    /// <summary>
    /// Resets IsError and always returns true; no file or event log is cleared here.
    /// </summary>
    public bool ClearIsEventLog()
    {
        IsError = false;

        if (!IsError)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Like ClearIsEventLog, it resets IsError and always returns true without deleting anything;
    /// GetEventLogEntries calls it when event log use is off.
    /// </summary>
    public bool DeleteIsEventLog()
    {
        IsError = false;

        if (!IsError)
        {
            return true;
        }

        return false;
    }
#endregion

#region "====== Private probably won't change functions ======"

    /// <summary>
    /// True when every bit of enumLogging is set in nFlags. For nFlags 6 and Warning (2), 6 &amp; 2
    /// = 2, so true; for Error (1), 6 &amp; 1 = 0, so false. ELogLevel.None always yields true.
    /// </summary>
    private bool CheckLoggingLevel(int nFlags, ELogLevel enumLogging)
    {
        // Check If The Passed Flags Contain The Passed Logging Level
        if ((nFlags & (int)enumLogging) == (int)enumLogging)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
#endregion

#region "====== properties ======"
    /// <summary>
    /// Exceptions, such as a null LogFilename reaching GetFullPath, are printed to the console
    /// rather than recorded in IsError.
    /// </summary>
    public bool LogToFile
    {
        get
        {
            return m_bUseLogFile;
        }

        set
        {
            try
            {
                m_bUseLogFile = value;

                // If The User Wants To Allow Logging To File
                if (value == true)
                {
                    // Relative names resolve against the current directory at the time of the
                    // call, so the same LogFilename can map to different files.
                    string sFileName = Path.GetFullPath(m_sLogFileName);
                    // Create A New Log File
                    if (m_TextTracer is null)
                    {
                        // Create New tracer
                        m_TextTracer = new TextWriterTraceListener(sFileName);
                        // Remembered so a later change of LogFilename can be detected and so
                        // ClearLog knows which file to check.
                        m_sOldLogFileName = sFileName;
                        System.Diagnostics.Trace.Listeners.Add(m_TextTracer);
                        return;
                    }

                    // Restores log file tracing
                    if (!(System.Diagnostics.Trace.Listeners.Contains(m_TextTracer)) && string.Compare(sFileName, m_sOldLogFileName, true) == 0)
                    {
                        // This re-attaches the existing listener after logging to file was turned
                        // off, while the file name is unchanged.
                        System.Diagnostics.Trace.Listeners.Add(m_TextTracer);
                        return;
                    }
                    // Keeps the current log file when its name did not change
                    if (string.Compare(sFileName, m_sOldLogFileName, true) == 0)
                        return;

                    // Updated Log File tracing
                    System.Diagnostics.Trace.Listeners.Remove(m_TextTracer);
                    // Reached only for a different file name: the old listener is detached and
                    // closed before a new one opens the new file. Names compare
                    // case-insensitively, so a change in letter case alone keeps the old file.
                    m_TextTracer.Dispose();
                    m_TextTracer = new TextWriterTraceListener(sFileName);
                    m_sOldLogFileName = sFileName;
                    System.Diagnostics.Trace.Listeners.Add(m_TextTracer);
                }
                else
                {
                    // Close The Log File
                    if (m_TextTracer is not null)
                    {
                        // Removes Log File tracing
                        System.Diagnostics.Trace.Listeners.Remove(m_TextTracer);
                        // m_TextTracer and m_sOldLogFileName keep their values, so a later true
                        // with the same name takes the re-attach branch above.
                        m_TextTracer.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
    }

    public bool LogToNTEventLog
    {
        get
        {
            return m_bUseNTEventLog;
        }

        // Each true assignment builds a new EventLog for the log named m_sLogFilePath, replacing
        // any instance set through WindowsEventLog.
        set
        {
            // Setting false only records the flag. WindowsEventLog stays assigned, but event log
            // writes stop until the flag is set to true again.
            m_bUseNTEventLog = value;

            // If The User Wants To Use The NT Event Log
            if (value == true)
            {
                // Initialize The Handle To The Event Log
                m_wLogEvent = new System.Diagnostics.EventLog(m_sLogFilePath);

                // If The NT Event Log Source Does Not Exist
                if (System.Diagnostics.EventLog.SourceExists(m_sLogFilePath) == false)
                {
                    // SourceExists is called outside this try, so an exception it raises reaches
                    // the caller of the setter.
                    try
                    {
                        // Registers the source under a log of the same name. Source is set on
                        // m_wLogEvent only when this succeeds; otherwise IsError and Error record
                        // the failure.
                        System.Diagnostics.EventLog.CreateEventSource(m_sLogFilePath, m_sLogFilePath);
                        m_wLogEvent.Source = m_sLogFilePath;
                    }
                    catch (ArgumentException)
                    {
                        // The event source could not be created
                        IsError = true;
                        Error = "17384917 - Could not Create Source for NT Event Log";
                    }
                    catch (Exception)
                    {
                        IsError = true;
                        Error = "17348178 - NT Event Log Exception -  for " + m_sLogFilePath;
                    }
                }
                else
                {
                    m_wLogEvent.Source = m_sLogFilePath;
                }
            }
        }
    }

    public string LogFilename
    {
        get
        {
            return m_sLogFileName;
        }

        set
        {
            m_sLogFileName = value;
        }
    }

    public bool ClearLogFile
    {
        get
        {
            return m_bClearFile;
        }

        set
        {
            // ClearLog does not read the stored flag.
            m_bClearFile = value;
            // Any assignment, true or false, triggers a size check through ClearLog(false).
            ClearLog(false);
        }
    }

    /// <summary>
    /// Kilobytes; ClearLog compares the file length against MaxLogSize * 1024.
    /// </summary>
    public int MaxLogSize
    {
        get
        {
            return m_mLogSize;
        }

        set
        {
            m_mLogSize = value;
        }
    }
    /// <summary>
    /// Assigning here enables event log writes without the LogToNTEventLog setter, as long as
    /// m_bUseNTEventLog is true; setting LogToNTEventLog to true replaces the assigned object.
    /// </summary>
    public System.Diagnostics.EventLog WindowsEventLog
    {
        get
        {
            return m_wLogEvent;
        }

        set
        {
            m_wLogEvent = value;
        }
    }
#endregion

    /// <summary>
    /// Deletes and restarts the file named by m_sOldLogFileName. Without bForce it erases only when
    /// that name is set, the file exists and its length is at least MaxLogSize kilobytes; with
    /// bForce it always tries.
    /// </summary>
    public void ClearLog(bool bForce)
    {
        try
        {
            bool erase = false;

            if (!bForce)
            {
                // If the log file has a name
                if (m_sOldLogFileName.Length > 0)
                {
                    // If the file exists
                    if (File.Exists(m_sOldLogFileName))
                    {
                        FileInfo tfi = new FileInfo(m_sOldLogFileName);
                        // The product is computed as int before widening to long, so it overflows
                        // when MaxLogSize exceeds int.MaxValue / 1024. With the default 1, a file
                        // of 1024 bytes or more is erased.
                        long lByteSize = m_mLogSize * 1024;

                        if (tfi.Length >= lByteSize)
                        {
                             // Clear the log file
                            if (!erase)
                                erase = true;
                        }
                    }
                }
            }
            else
            {
                // The user wants to clear the file no matter what
                erase = true;
            }

            // The listener is removed and disposed first so its file handle is released before
            // File.Delete runs.
            if (erase == true)
            {
                // Close the currently open log file
                System.Diagnostics.Trace.Listeners.Remove(m_TextTracer);
                m_TextTracer.Dispose();

                // Deletes the log file
                File.Delete(m_sOldLogFileName);

                // Starts a new log file
                m_TextTracer = new TextWriterTraceListener(m_sOldLogFileName);
                // The new listener is attached only while file logging is on; otherwise LogToFile
                // re-attaches it later, because the name is unchanged.
                if (m_bUseLogFile)
                    System.Diagnostics.Trace.Listeners.Add(m_TextTracer);
            }
        }
        catch (Exception ex)
        {
            // With bForce and no listener ever created, m_TextTracer is null, so the erase step
            // throws and ends here.
            IsError = true;
            Error = "Log File Exception : " + ex.ToString();

            // Restart file tracing if the listener was already closed
            if (m_TextTracer is not null && !System.Diagnostics.Trace.Listeners.Contains(m_TextTracer))
            {
                // Runs whether or not LogToFile is on, replacing a detached listener with a new
                // one on the same file.
                m_TextTracer = new TextWriterTraceListener(m_sOldLogFileName);
                System.Diagnostics.Trace.Listeners.Add(m_TextTracer);
            }
        }
    }

    /// <summary>
    /// Returns one string of summaries: each entry's type, time written, machine name and
    /// InstanceId, followed by two spaces, without the message text. maxEntries -1 means no limit,
    /// while 0 or any other negative value yields an empty string. Any exception, including a null
    /// m_wLogEvent while LogToNTEventLog is still at its default true, is swallowed and an empty
    /// string returned.
    /// </summary>
    public string GetEventLogEntries(int maxEntries)
    {
        System.Diagnostics.EventLogEntry nEntry =null;
        string strEntries = string.Empty;

        try
        {
            if (LogToNTEventLog)
            {
                int nCount = 0;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();


                // Stops at the first entry past the limit, so for maxEntries 2 the first two
                // entries in Entries order are used.
                foreach (System.Diagnostics.EventLogEntry nEntry_loopVariable in m_wLogEvent.Entries)
                {
                    nEntry = nEntry_loopVariable;
                    nCount += 1;

                    if (nCount <= maxEntries || maxEntries == -1)
                    {
                        sb.Append(nEntry.EntryType.ToString() + "  " + nEntry.TimeWritten.ToString() + "  " + nEntry.MachineName + "  " + nEntry.InstanceId.ToString()
                        + "  ");

                    }
                    else
                    {
                        break;
                    }
                }
                strEntries = sb.ToString();
            }
            else
            {
                // Only resets IsError; the returned string stays empty.
                DeleteIsEventLog();
            }
        }
        catch
        {
        }

        return strEntries;
    }
}
