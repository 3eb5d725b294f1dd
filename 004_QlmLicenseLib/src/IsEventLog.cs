/*
 * Sends diagnostic messages through the process-wide Trace system, optionally to a text file and
 * to the Windows event log, filtered by a bit-flag level. A caller constructs it with a file name,
 * an event log name and a level, then sets LogToFile and/or LogToNTEventLog to attach those
 * outputs. Each Write method checks the shared TraceSwitch, builds the text (exceptions are
 * flattened by WriteExceptionEvent), and passes it to internalWrite, which calls Trace.WriteLine
 * and, when an EventLog object exists, EventLog.WriteEntry. Write failures are recorded in IsError
 * and Error rather than thrown, and filtered-out calls return true. ClearLog replaces the trace
 * file once it reaches MaxLogSize kilobytes.
 */
using System;
using System.Diagnostics;

    public class IsEventLog : IDisposable
    {
        /// <summary>
        /// Bit flags that callers OR together into the int passed as nLogLevel, e.g. Error |
        /// Information = 5.
        /// </summary>
        public enum ELogLevel
        {
            None = 0, 
            Error = 0x01,
            Warning = 0x02,
            Information = 0x04  
        };

        private string m_strError;
        private bool m_bError;
        /// <summary>
        /// Stays null until true is assigned to LogToNTEventLog or an object is assigned to
        /// WindowsEventLog; internalWrite skips the event log while it is null.
        /// </summary>
        private System.Diagnostics.EventLog				m_vEventLog;
        private bool m_bFlagLogFile;
        private string m_strEventLogName;
        private string m_strLogFilename;
        private const string DEF_LOG_FILENAME = "C:\\pb2.log";
        /// <summary>
        /// Gates every public Write method; its Level is derived from m_nLogLevel in the LogLevel
        /// setter.
        /// </summary>
        private System.Diagnostics.TraceSwitch m_vTraceSwitch;
        private System.Diagnostics.TextWriterTraceListener m_vTextWriterTraceListener;
        private System.Diagnostics.EventLogTraceListener m_vEventLogTraceListener;
        private bool m_bClearLogFile = true;
        /// <summary>
        /// Size limit in kilobytes; ClearLog multiplies it by 1024, so the default of 1 means 1024
        /// bytes.
        /// </summary>
        private int sizeLogFile = 1;
        /// <summary>
        /// Reads true from the start, yet no EventLog object exists until true is actually assigned
        /// to LogToNTEventLog.
        /// </summary>
        private bool m_bNTEventLog = true;
        /// <summary>
        /// Expanded path that the current file listener writes to; empty until LogToFile is first
        /// set to true, and compared case-insensitively to decide whether that listener can be
        /// reused.
        /// </summary>
        private string actualTraceFilename = string.Empty;
        private string m_strModuleName;
        /// <summary>
        /// Raw flag value as given, e.g. 7 is returned unchanged by the getter.
        /// </summary>
        private int m_nLogLevel;

        //Accessor methodes
        public string Error 
        {
            get
            {
                return m_strError ;
            }
            set
            {
                m_strError = value;
            }
        }

        public bool IsError
        {
            get
            {
                return this.m_bError;
            }
            set
            {
                this.m_bError = value;
            }
        }
        public int LogLevel
        {
            get
            {
                return this.m_nLogLevel;
            }
            set
            {
                // The checks run from least to most verbose, so the last flag that is set wins: 3
                // (Error|Warning) gives Warning, 5 (Error|Information) gives Verbose, and 0 leaves
                // Off. TraceSwitch levels are cumulative, so Verbose also enables Info, Warning
                // and Error.
                this.m_nLogLevel = value;
                this.m_vTraceSwitch.Level = TraceLevel.Off;
                if (IsBitSet(m_nLogLevel,ELogLevel.Error))
                    this.m_vTraceSwitch.Level = TraceLevel.Error;
                if (IsBitSet(m_nLogLevel, ELogLevel.Warning))
                    this.m_vTraceSwitch.Level = TraceLevel.Warning;
                if (IsBitSet(m_nLogLevel, ELogLevel.Information))
                    this.m_vTraceSwitch.Level = TraceLevel.Verbose;
            }
        }

        //Constructors
        public IsEventLog( string eventLogFileName, string eventLogName, int nLogLevel )
        {
            // Only the switch, level and module name are set up here; no file listener or event
            // log is attached until LogToFile or LogToNTEventLog is assigned.
            SetEventLogCommon(eventLogFileName, eventLogName, nLogLevel);
        }

        public IsEventLog( string eventLogFileName, string eventLogName, int nLogLevel, bool clear )
        {
            SetEventLogCommon(eventLogFileName, eventLogName, nLogLevel);

            // ClearIsEventLog only resets IsError, so this flag touches neither the trace file nor
            // the event log.
            if ( clear )
                this.ClearIsEventLog();
        }

        private void SetEventLogCommon(string eventLogFileName, string eventLogName, int nLogLevel)
        {
            try
            {
                System.Reflection.Assembly asm = null;
                this.m_strEventLogName = eventLogName;
                this.m_strLogFilename = eventLogFileName;
                // The switch must exist before LogLevel is assigned on the next line, because the
                // LogLevel setter writes to its Level.
                this.m_vTraceSwitch = new System.Diagnostics.TraceSwitch(eventLogName, eventLogName);
                this.LogLevel = nLogLevel;
                asm = System.Reflection.Assembly.GetEntryAssembly();
                // GetEntryAssembly returns null when there is no managed entry point, so the
                // executing assembly's file name is used instead.
                if (asm == null)
                    asm = System.Reflection.Assembly.GetExecutingAssembly();
                // Any failure in this setup is swallowed, so construction itself never throws.
                this.m_strModuleName = System.IO.Path.GetFileName(asm.Location);
            }
            catch
            {
            }
        }

        public void Dispose()
        {
            // The file listener is detached and closed, and the event log object is disposed.
            if ( m_vTextWriterTraceListener != null )          
            {
                Trace.Listeners.Remove( m_vTextWriterTraceListener );
                m_vTextWriterTraceListener.Close();
            }
            if ( m_vEventLog != null )
                m_vEventLog.Dispose();
        }

        // Methods
        private bool internalWrite( string entry, System.Diagnostics.EventLogEntryType eventType  )
        {
            // Event ID 0 and an empty module, so nothing is appended to the event log text.
            return internalWrite(entry, eventType, 0, String.Empty);
        }

        private bool internalWrite(string entry, System.Diagnostics.EventLogEntryType eventType, int eventID, string module)
        {
            // IsError is reset on every write, so after a call it reflects only that call.
            this.IsError = false;

            try
            {
                // Produces a line such as "Error <timestamp> disk full == 0 == App.exe::", which
                // goes to every listener in Trace.Listeners, including the file listener when
                // LogToFile is on.
                string strMsg = $"{eventType} <{DateTime.Now.ToString()}> {entry} == {eventID.ToString()} == {m_strModuleName}::{module}";
                Trace.WriteLine(strMsg);

                if (this.m_vEventLog != null)
                {
                    // The module suffix is added only to the event log text; module must be
                    // non-null here, otherwise the resulting exception is caught below as a System
                    // Exception after the trace line has already been written.
                    if (module.Length > 0)
                        entry += $"{Environment.NewLine}{m_strModuleName}::{module}";

                    // Uses the source name set by LogToNTEventLog; if source creation failed
                    // there, the error surfaces here and is caught below.
                    System.Diagnostics.EventLog.WriteEntry(this.m_vEventLog.Source,
                        entry, eventType, eventID);
                }

            }
            catch (ArgumentException ex)
            {
                this.IsError = true;
                this.Error = "Invalid Param Exception - " + ex.Message;
            }
            catch (InvalidOperationException)
            {
                this.IsError = true;
                this.Error = "Invalid Operation Exception";
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                this.IsError = true;
                this.Error = "Win32 Exception - " + ex.Message;
            }
            catch (System.SystemException)
            {
                this.IsError = true;
                this.Error = "System Exception";
            }
            catch (System.Exception)
            {
                this.IsError = true;
                this.Error = "Unknown Exception";
            }

            if (this.IsError)
                return false;

            return true;
        }

        public bool WriteInformation( string information  )
        {
            // With levels set only through LogLevel, this passes only when the Information bit is
            // set, since TraceInfo is true only at Info or Verbose.
            if ( ( !m_vTraceSwitch.TraceInfo ) && ( !m_vTraceSwitch.TraceVerbose ) )
                return true;
            
            return internalWrite( information, 
                System.Diagnostics.EventLogEntryType.Information );
        }

        public bool WriteInformation( Exception e, string strComment )
        {
            if ( ( !m_vTraceSwitch.TraceInfo ) && ( !m_vTraceSwitch.TraceVerbose ) )
                return true;
            
            // Information entries are written only while the Information bit is enabled; otherwise
            // the call returns true without writing.
            return WriteExceptionEvent( e, strComment,
                System.Diagnostics.EventLogEntryType.Information );
        }

        public bool WriteWarning( string warning  )
        {
            // Enabled when LogLevel has the Warning or Information bit set.
            if ( ! m_vTraceSwitch.TraceWarning )
                return true;
            
            return internalWrite( warning, 
                System.Diagnostics.EventLogEntryType.Warning );
        }    

        public bool WriteWarning( Exception e, string strComment  )
        {
            if ( ! m_vTraceSwitch.TraceWarning )
                return true;
            
            return WriteExceptionEvent( e, strComment,
                System.Diagnostics.EventLogEntryType.Warning );
        }    

        public bool WriteWarning( Exception e  )
        {   
            if ( ! m_vTraceSwitch.TraceWarning )
                return true;
            
            return WriteExceptionEvent( e, "",
                System.Diagnostics.EventLogEntryType.Warning );
        }    

        public bool WriteError( string error  )
        {
            // Enabled by any nonzero level flag, because every level from Error upward includes
            // TraceError.
            if ( ! m_vTraceSwitch.TraceError )
                return true;
            
            return internalWrite( error, 
                System.Diagnostics.EventLogEntryType.Error );
        }    

        public bool WriteException( Exception e, string strComment  )
        {
            if ( ! m_vTraceSwitch.TraceError )
                return true;
            
            return WriteExceptionEvent( e, strComment,
                System.Diagnostics.EventLogEntryType.Error );
        }    

        public bool WriteException( Exception e  )
        {
            if ( ! m_vTraceSwitch.TraceError )
                return true;
            
            return WriteExceptionEvent( e, "",
                System.Diagnostics.EventLogEntryType.Error );
        }    
        /// <summary>
        /// Both e and strComment are dereferenced before internalWrite's try block, so a null
        /// argument throws to the caller instead of setting IsError.
        /// </summary>
        public bool WriteExceptionEvent( Exception e, string strComment, 
            System.Diagnostics.EventLogEntryType eType  )
        {
            // Create the new entry
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            
            if ( strComment.Length > 0 )
            {
                text.Append(strComment);
                text.Append( "\n" );
            }

            // Message, Source and StackTrace are appended without separators, so they run together
            // in the output text.
            text.Append(e.Message );
            text.Append( e.Source );
            text.Append( e.StackTrace );

            // Write the error to the event log
            return internalWrite( text.ToString(), eType );
        }

        /// <summary>
        /// Same gating as the two-argument overloads; eventID and module are passed on to the event
        /// log entry.
        /// </summary>
        public bool WriteInformation(string information, int eventID, string module)
        {
            if ((!m_vTraceSwitch.TraceInfo) && (!m_vTraceSwitch.TraceVerbose))
                return true;

            return internalWrite(information,
                System.Diagnostics.EventLogEntryType.Information, eventID, module);
        }

        public bool WriteInformation(Exception e, string strComment, int eventID, string module)
        {
            if ((!m_vTraceSwitch.TraceInfo) && (!m_vTraceSwitch.TraceVerbose))
                return true;

            return WriteExceptionEvent(e, strComment,
                System.Diagnostics.EventLogEntryType.Information, eventID, module);
        }

        public bool WriteWarning(string warning, int eventID, string module)
        {
            if (!m_vTraceSwitch.TraceWarning)
                return true;

            return internalWrite(warning,
                System.Diagnostics.EventLogEntryType.Warning, eventID, module);
        }

        public bool WriteWarning(Exception e, string strComment, int eventID, string module)
        {
            if (!m_vTraceSwitch.TraceWarning)
                return true;

            return WriteExceptionEvent(e, strComment,
                System.Diagnostics.EventLogEntryType.Warning, eventID, module);
        }

        public bool WriteWarning(Exception e, int eventID, string module)
        {
            if (!m_vTraceSwitch.TraceWarning)
                return true;

            return WriteExceptionEvent(e, "",
                System.Diagnostics.EventLogEntryType.Warning, eventID, module);
        }

        public bool WriteError(string error, int eventID, string module)
        {
            if (!m_vTraceSwitch.TraceError)
                return true;

            return internalWrite(error,
                System.Diagnostics.EventLogEntryType.Error, eventID, module);
        }

        public bool WriteException(Exception e, string strComment, int eventID, string module)
        {
            if (!m_vTraceSwitch.TraceError)
                return true;

            return WriteExceptionEvent(e, strComment,
                System.Diagnostics.EventLogEntryType.Error, eventID, module);
        }

        public bool WriteException(Exception e, int eventID, string module)
        {
            if (!m_vTraceSwitch.TraceError)
                return true;

            return WriteExceptionEvent(e, "",
                System.Diagnostics.EventLogEntryType.Error, eventID, module);
        }
        /// <summary>
        /// Same text layout as the three-argument overload; eventID and module are handed to
        /// internalWrite, which adds the module only to the event log text.
        /// </summary>
        public bool WriteExceptionEvent(Exception e, string strComment,
            System.Diagnostics.EventLogEntryType eType, int eventID, string module)
        {
            // Create the new entry
            System.Text.StringBuilder text = new System.Text.StringBuilder();

            if (strComment.Length > 0)
            {
                text.Append(strComment);
                text.Append("\n");
            }

            text.Append(e.Message);
            text.Append(e.Source);
            text.Append(e.StackTrace);

            // Write the error to the event log
            return internalWrite(text.ToString(), eType, eventID, module);
        }

        /// <summary>
        /// Only resets IsError, so it returns true on every call.
        /// </summary>
        public bool ClearIsEventLog( )
        {
            this.IsError = false;

            if (this.IsError)
                return false;

            return true;
        }

        /// <summary>
        /// Like ClearIsEventLog, it resets IsError and returns true, with no effect on any log.
        /// </summary>
        public bool DeleteIsEventLog( )
        {
            this.IsError = false;

            if (this.IsError)
                return false;

            return true;
        }

        //Utillitymethodes
        private bool IsBitSet( int n1, ELogLevel a )			
        {			
            // Requires every bit of a to be set in n1, e.g. 5 & 4 == 4 gives true for Information;
            // for None (0) it would be true for any n1.
            return ((n1 & (int)a) == (int)a );
        }

        private bool EventSourceExists( string source )
        {
            try
            {
                // Querying sources can need rights to read every event log; a SecurityException is
                // reported as "not found", which leads the caller to attempt creation.
                return System.Diagnostics.EventLog.SourceExists(source);
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }
        }

        public bool LogToFile
        {			
            get
            {
                return m_bFlagLogFile;
            }

            set 
            {
                try
                {
                    m_bFlagLogFile = value;
                    if ( value )
                    {
                        // Environment variables are expanded on each assignment, so a changed
                        // LogFilename takes effect only at the next assignment of true.
                        string filename =
                              System.Environment.ExpandEnvironmentVariables(this.m_strLogFilename);
                        // The listener joins the static Trace.Listeners collection, so it receives
                        // all Trace output in the process, not only this object's messages.
                        if ( this.m_vTextWriterTraceListener == null )
                        {
                            this.m_vTextWriterTraceListener = 
                                new System.Diagnostics.TextWriterTraceListener(filename);
                            this.actualTraceFilename = filename;
                            Trace.Listeners.Add( this.m_vTextWriterTraceListener );
                        }
                        else
                        {
                            // A listener that was closed by the false branch is re-added here
                            // without being recreated while the file name is unchanged.
                            if ( ! Trace.Listeners.Contains( this.m_vTextWriterTraceListener ) && String.Compare( filename, this.actualTraceFilename, true ) == 0 )
                                Trace.Listeners.Add( this.m_vTextWriterTraceListener );
                            else if ( String.Compare( filename, this.actualTraceFilename, true ) == 0 )
                                return;
                            else
                            {
                                // The name changed, so the old listener is detached and closed
                                // before a listener for the new path replaces it.
                                Trace.Listeners.Remove( this.m_vTextWriterTraceListener );
                                this.m_vTextWriterTraceListener.Close();
                                this.m_vTextWriterTraceListener =
                                    new System.Diagnostics.TextWriterTraceListener(filename);
                                this.actualTraceFilename = filename;
                                Trace.Listeners.Add( this.m_vTextWriterTraceListener );
                            }
                        }
                        
                    }
                    else
                    {
                        if ( this.m_vTextWriterTraceListener == null )
                            return;

                        Trace.Listeners.Remove( this.m_vTextWriterTraceListener );
                        this.m_vTextWriterTraceListener.Close();
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures here, such as an unwritable path, are printed to the console and
                    // not recorded in IsError.
                    System.Console.WriteLine(ex.Message);
                }
            }
        }

        public bool LogToNTEventLog
        {			
            get
            {
                return m_bNTEventLog;
            }

            set 
            {
                // Setting false clears m_vEventLog, so writes to the event log stop.
                m_bNTEventLog = value;

                if ( value )
                {
                    // A new EventLog object is created every time true is assigned, and the old
                    // one is disposed.
                    if ( this.m_vEventLog != null )
                        this.m_vEventLog.Dispose();
                    // The constructor parameter is the log name, and the same name is used below
                    // as the event source.
                    this.m_vEventLog = new System.Diagnostics.EventLog(this.m_strEventLogName);
                    
                    if ( ! 
                        EventSourceExists(this.m_strEventLogName) )
                    {
                        try
                        {
                            // Creates a source with the same name as the log it belongs to; this
                            // usually needs administrative rights.
                            System.Diagnostics.EventLog.CreateEventSource(this.m_strEventLogName,
                                this.m_strEventLogName );

                            this.m_vEventLog.Source = this.m_strEventLogName;
                        }
                        catch ( System.ArgumentException )
                        {
                            // On either failure Source stays unset while m_vEventLog remains
                            // non-null, so later writes reach the event log path and fail there.
                            this.IsError = true;
                            this.Error = "No Permission to open/create Eventlog";
                        }
                        catch ( System.Exception )
                        {
                            this.IsError = true;
                            this.Error = "Unknown Exception\nCan't create Log " +
                                this.m_strEventLogName;
                        }
                    }
                    else
                        this.m_vEventLog.Source = this.m_strEventLogName;
                }
                else
                    this.m_vEventLog = null;
            }
        }

        public string LogFilename
        {
            get
            {
                return this.m_strLogFilename;
            }

            set 
            {
                this.m_strLogFilename = value;
            }
        }


        /// <summary>
        /// Assigning either value runs a non-forced size check through ClearLog.
        /// </summary>
        public bool ClearLogFile
        {
            get
            {
                return m_bClearLogFile;
            }

            set 
            {
                this.m_bClearLogFile = value;
                ClearLog(false);
            }
        }

        /// <summary>
        /// Kilobytes; the product in ClearLog is an int, so values above 2097151 overflow it.
        /// </summary>
        public int MaxLogSize
        {
            get
            {
                return this.sizeLogFile;
            }

            set 
            {
                this.sizeLogFile = value;
            }
        }

        public System.Diagnostics.EventLog WindowsEventLog
        {
            get
            {
                return this.m_vEventLog;
            }
            // Dispose disposes whatever object is held here, including one assigned through this
            // setter; the previous object is not disposed when replaced.
            set 
            {
                this.m_vEventLog = value;
            }
        }

        public void ClearLog( bool bForce )
        {
            try
            {
                bool bReset = false;
                // A non-forced reset needs a known file path, an existing file and a size at or
                // over the limit; e.g. MaxLogSize 50 resets once the file reaches 51200 bytes.
                if (!bForce)
                {
                    if (this.actualTraceFilename.Length > 0)
                    {
                        if (System.IO.File.Exists(this.actualTraceFilename))
                        {
                            System.IO.FileInfo fi = new System.IO.FileInfo(this.actualTraceFilename);
                            int size = this.sizeLogFile * 1024;
                            if (fi.Length >= size)
                            {
                                bReset = true;
                            }
                        }
                    }
                }
                else
                {
                    bReset = true;
                }
                // With a forced reset but no listener yet, the calls below throw and the outer
                // catch silently abandons the reset.
                if (bReset)
                {
                    Trace.Listeners.Remove(this.m_vTextWriterTraceListener);
                    m_vTextWriterTraceListener.Close();
                    try
                    {
                        // A delete failure is recorded in IsError and Error, but a listener is
                        // still recreated on the same path.
                        System.IO.File.Delete(this.actualTraceFilename);
                    }
                    catch (System.Exception ex)
                    {
                        this.IsError = true;
                        this.Error = ex.Message;
                    }
                    // The new listener reuses the same path, so while file logging is on, trace
                    // output keeps going to a fresh, empty file once the delete succeeds.
                    this.m_vTextWriterTraceListener = new System.Diagnostics.TextWriterTraceListener(this.actualTraceFilename);
                    // The replacement listener is created even while file logging is off, but it
                    // is attached only when LogToFile is true.
                    if (this.m_bFlagLogFile)
                        Trace.Listeners.Add(this.m_vTextWriterTraceListener);
                }
            }
            catch { }
        }

        public string GetEventLogEntries(int maxEntries)
        {
            string strRet = string.Empty;
            try
            {
                // This reads the flag, not the object; if true was never assigned, m_vEventLog is
                // null, the exception is swallowed and an empty string is returned.
                if (this.LogToNTEventLog)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    int nCount = 0;
                    
                    foreach (System.Diagnostics.EventLogEntry eventLogEntry in this.m_vEventLog.Entries)
                    {
                        nCount++;
                        // maxEntries -1 means no limit; with 2 the third entry makes nCount 3 and
                        // stops the loop, and 0 returns nothing.
                        if ((maxEntries != -1) && (nCount > maxEntries))
                            break;
                        // Each entry becomes one line of type, time, message and instance ID,
                        // separated by " - " labels and ended by "\n".
                        sb.Append(eventLogEntry.EntryType.ToString());
                        sb.Append(" -" + " TimeGenerated  : ");
                        sb.Append(eventLogEntry.TimeGenerated.ToString());
                        sb.Append(" -" + " MessageKey  : ");
                        sb.Append(eventLogEntry.Message);
                        sb.Append(" -" + " InstanceId  : ");
                        sb.Append(eventLogEntry.InstanceId.ToString());
                        sb.Append(" -" + "\n");
                    }

                    strRet = sb.ToString();
                }
            }
            catch { }
            return strRet;
        }
    }
