/*
 * Appends timestamped lines to one shared log file through a static StreamWriter that is opened on
 * first use and guarded by a single lock. LogEvent does nothing while QlmLogFile is empty. On
 * first use it opens the file for appending and writes header lines for the executing and entry
 * assemblies before the message. If opening fails, it retries with numbered names beside the
 * original file. Dispose closes the shared writer, so any instance's Dispose affects every caller,
 * and the next LogEvent reopens it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace VelsaTo
{
    public class QlmLogEvent : IDisposable
    {
        /// <summary>
        /// A new path takes effect only when the writer is next opened, for example after Dispose.
        /// </summary>
        public static string QlmLogFile
        {
            get { return qlmLogFile; }
            set { qlmLogFile = value; }
        }

        // Public Functions

        public virtual void Dispose()
        {
            lock(eventLogLock)
            {
                if(eventLogFileHandle != null)
                {
                    try
                    {
                        eventLogFileHandle.Close();
                    }
                    catch
                    {
                    }
                    // Clearing the handle makes the next LogEvent open the file again.
                    eventLogFileHandle = null;
                }
            }
        }

        // Logs a message to the log file
        public static void LogEvent(EventLogEntryType eType, int eventID, string module, string msg)
        {
            // The same lock as Dispose, so a write never overlaps a close.
            lock (eventLogLock)
            {
                // Every failure is swallowed, so logging never throws to the caller.
                try
                {
                    if (!string.IsNullOrEmpty(QlmLogFile))
                    {
                        // Create if it doesn't exist
                        if (eventLogFileHandle == null)
                        {
                            // The parts come from the path before any retry, so retry names keep
                            // the first base name: qlm.log becomes qlm_0.log, then qlm_1.log.
                            string devName = Path.GetDirectoryName(QlmLogFile);
                            string fileName = Path.GetFileNameWithoutExtension(QlmLogFile);
                            int idx = 0;
                            string ext = Path.GetExtension(QlmLogFile);
                            // At most 100 attempts are made: the configured name, then _0 through
                            // _98. If all fail, the handle stays null and this message is dropped.
                            while(idx < 100)
                            {
                                try
                                {
                                    // AutoFlush sends each line to disk at once, without waiting
                                    // for Dispose.
                                    eventLogFileHandle = new StreamWriter(Environment.ExpandEnvironmentVariables(QlmLogFile), true);
                                    eventLogFileHandle.AutoFlush = true;
                                    Assembly ass = Assembly.GetExecutingAssembly();
                                    Assembly appEntryAssembly = Assembly.GetEntryAssembly();
                                    if(ass != null)
                                    {
                                        // Uses the same bracket layout as messages, with event ID
                                        // "0".
                                        string msgToLog = string.Format("[{0}][{1}][{2}][{3}]  Assembly: {4} Version: {5}, Location: {6}",
                                                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), EventLogEntryType.Information.ToString(),
                                                        "0", module,
                                                        ass.GetName().Name,
                                                        ass.GetName().Version.ToString(),
                                                        ass.Location);
                                        eventLogFileHandle.WriteLine(msgToLog);
                                    }

                                    if(appEntryAssembly != null)
                                    {
                                        // The entry assembly's header is skipped when it is the
                                        // same assembly, which avoids a duplicate line.
                                        if(appEntryAssembly != ass)
                                        {
                                            string msgToLog = string.Format("[{0}][{1}][{2}][{3}]  Assembly: {4} Version: {5}, Location: {6}",
                                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), EventLogEntryType.Information.ToString(),
                                                    "0", module,
                                                    appEntryAssembly.GetName().Name,
                                                    appEntryAssembly.GetName().Version.ToString(),
                                                    appEntryAssembly.Location);
                                            eventLogFileHandle.WriteLine(msgToLog);

                                        }
                                    }
                                    break;
                                }
                                catch
                                {
                                    // A writer opened before the failure is closed, so its file
                                    // handle is not left open when the next name is tried.
                                    if (eventLogFileHandle != null)
                                    {
                                        try
                                        {
                                            eventLogFileHandle.Close();
                                        }
                                        catch
                                        {
                                        }
                                        eventLogFileHandle = null;
                                    }
                                    // QlmLogFile itself is changed, so the numbered name stays in
                                    // use for later reopening.
                                    QlmLogFile = Path.Combine(devName, string.Format("{0}_{1}{2}", fileName, idx, ext));
                                }
                                idx++;
                            }
                        }

                        if (eventLogFileHandle != null)
                        {
                            // For example, Warning, 12, "Core" and "x" give
                            // "[timestamp][Warning][12][Core]  x".
                            string msgToLog = string.Format("[{0}][{1}][{2}][{3}]  {4}",
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), eType.ToString(), eventID, module, msg);
                            eventLogFileHandle.WriteLine(msgToLog);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        // Private static variables
        private static string qlmLogFile = string.Empty;
        /// <summary>
        /// Static, so one writer is shared by every instance and every caller.
        /// </summary>
        private static StreamWriter eventLogFileHandle = null;
        private static readonly object eventLogLock = new object();
    }
}
