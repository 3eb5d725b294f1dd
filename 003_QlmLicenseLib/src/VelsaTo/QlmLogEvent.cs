using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

namespace VelsaTo {

    /// <summary>
    /// Writes timestamped events to one shared log file. All state is static, so every instance and
    /// caller writes to the same writer.
    /// </summary>
    public class QlmLogEvent : IDisposable {

        #region Local Data

        /// <summary>
        /// While this is empty, LogEvent writes nothing and opens no file.
        /// </summary>
        private static string logFile = string.Empty;

        private static StreamWriter logWriter = null;

        /// <summary>
        /// Guards both the lazy open in LogEvent and the close in Dispose, so a write never races a
        /// close.
        /// </summary>
        private static readonly object logLock = new object();

        public static string QlmLogFile {

            get { return logFile; }

            set { logFile = value; }

        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Closes the shared writer for every user of the class, not just this instance. The next
        /// LogEvent call reopens the file by its current name, which may be a fallback name.
        /// </summary>
        public virtual void Dispose() {

            lock (logLock) {

                if (logWriter != null) {

                    try {

                        // Errors from closing are ignored so that the writer reference is still
                        // cleared below.
                        logWriter.Close();

                    }
                    catch { }

                    logWriter = null;

                }

            }
        }
        #endregion

        /// <summary>
        /// Log an event into the Event Log folder.
        /// </summary>
        /// <param name="eType">The event type (information, warning, error, etc).</param>
        /// <param name="eventID">The unique event number/identifier.</param>
        /// <param name="module">The module related to this event.</param>
        /// <param name="msg">The associated message to log.</param>
        public static void LogEvent( EventLogEntryType eType,
                                     int eventID,
                                     string module,
                                     string msg ) {

            // Every exception inside is swallowed, so logging never throws to the caller. A failed
            // write simply leaves no line.
            lock( logLock ) {

                try {

                    if( !String.IsNullOrEmpty( logFile ) ) {

                        //
                        // Attempt to open a log file for writing. If we fail to open the primary
                        // log file, we'll increment a dummy variable by appending "-n" to it where
                        // n is a number starting at 0. So the first failure will have a -0, the
                        // second will have -1, and so on until we have reached n=99.
                        //
                        // We expect that the vast majority of the time we have only a single failed
                        // attempt to open the log file, and we'll use "-0". Only in extreme situations
                        // will we have to fall back to "-99".
                        //
                        if( logWriter == null ) {

                            // These parts are taken once from the original name. Each fallback is
                            // then built from them rather than from the previous fallback, so
                            // suffixes do not pile up.
                            string logDirectory = Path.GetDirectoryName( logFile );

                            string logName = Path.GetFileNameWithoutExtension( logFile );
                            string logExtension = Path.GetExtension( logFile );

                            int attempt = 0;

                            const int maxAttempts = 100;

                            do {

                                try {

                                    // Opens the file in append mode, so a restart adds to an
                                    // existing log instead of replacing it.
                                    logWriter = new StreamWriter( Path.GetFullPath( logFile ), true );

                                    // Each line is flushed as it is written, so the log stays
                                    // complete even if the process ends without Dispose.
                                    logWriter.AutoFlush = true;

                                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                                    Assembly entryAssembly = Assembly.GetEntryAssembly();

                                    // The header lines are written only once, when the writer is
                                    // opened, not on every event.
                                    if( executingAssembly != null ) {

                                        string header = String.Format( StringTable.jkz( 7946 ),
                                           DateTime.Now.ToString( StringTable.jkz( 7372 ) ),
                                           EventLogEntryType.Information.ToString(),
                                           StringTable.jkz( 7384 ),
                                           module,
                                           Path.GetFileNameWithoutExtension( executingAssembly.Location ),
                                           FileVersionInfo.GetVersionInfo( executingAssembly.Location ).FileVersion,
                                           executingAssembly.ImageRuntimeVersion );

                                        logWriter.WriteLine( header );

                                    }

                                    //
                                    // Note that for service assemblies, GetEntryAssembly() may return null. Not sure why,
                                    // but we cannot log the assembly information for the entry assembly if that is the case.
                                    //
                                    if( ( entryAssembly != null ) && ( entryAssembly != executingAssembly ) ) {

                                        string entryHeader = String.Format( StringTable.jkz( 7417 ),
                                           DateTime.Now.ToString( StringTable.jkz( 7372 ) ),
                                           EventLogEntryType.Information.ToString(),
                                           StringTable.jkz( 7384 ),
                                           module,
                                           Path.GetFileNameWithoutExtension( entryAssembly.Location ),
                                           FileVersionInfo.GetVersionInfo( entryAssembly.Location ).FileVersion,
                                           entryAssembly.ImageRuntimeVersion );

                                        logWriter.WriteLine( entryHeader );

                                    }

                                    // Leaves the retry loop as soon as the file opened and the
                                    // headers were written.
                                    break;

                                }
                                catch {

                                    if( logWriter != null ) {

                                        try {

                                            logWriter.Close();

                                        }
                                        catch { }

                                        logWriter = null;

                                    }

                                    // The next attempt uses this derived name. logFile keeps it
                                    // afterwards, so later reopens go straight to the fallback
                                    // file.
                                    logFile = String.Format( StringTable.jkz( 7346 ), logDirectory, logName, attempt, logExtension );

                                }

                                // After 100 failed attempts logWriter stays null, and the event is
                                // dropped. The next call tries again from the last name it used.
                                attempt++;

                            }
                            while( attempt < maxAttempts );

                        }

                        // Still null here when every attempt failed.
                        if( logWriter != null ) {

                            string line = String.Format( StringTable.jkz( 7278 ),
                               DateTime.Now.ToString( StringTable.jkz( 7372 ) ),
                               eType.ToString(),
                               eventID.ToString(),
                               module,
                               msg );

                            logWriter.WriteLine( line );

                        }

                    }

                }
                catch( Exception ) {
                }
            }
        }

    } // QlmLogEvent

}
