/*
 * Appends timestamped event lines to one log file shared by the whole process through static
 * state. LogEvent does nothing until QlmLogFile is set. The first call after that opens the file
 * in append mode, writes startup lines naming the executing and entry assemblies, and keeps the
 * writer open for later calls. All access to the writer goes through one lock, and Dispose closes
 * it so that the next LogEvent reopens the file. Errors inside logging are swallowed rather than
 * passed to the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace VelsaTo
{
    public class QlmLogEvent : IDisposable
    {
        static string QlmLogFilePath = string.Empty;
        static StreamWriter QlmLogStreamWriter = null;
        static readonly object _syncLogLock = new object();
        public static string QlmLogFile
        {
            get { return QlmLogFilePath; } set { QlmLogFilePath = value; }
        }
        /// <summary>
        /// Although this is an instance method, it closes the writer shared by all callers.
        /// Resetting the writer to null in finally means even a failed Close leads to a fresh open
        /// on the next log call.
        /// </summary>
        public virtual void Dispose()
        {
            lock (_syncLogLock)
            {
                if (QlmLogStreamWriter != null)
                {
                    try
                    {
                        QlmLogStreamWriter.Close();
                    }
                    catch { }
                    finally
                    {
                        QlmLogStreamWriter = null;
                    }
                }
            }
        }
        public static void LogEvent(EventLogEntryType eType, int eventID, string module, string msg)
        {
            try
            {
                if (!string.IsNullOrEmpty(QlmLogFilePath))
                {
                    lock (_syncLogLock)
                    {
                        if (QlmLogStreamWriter == null)
                        {
                            string dir = Path.GetDirectoryName(QlmLogFilePath);
                            string name = Path.GetFileNameWithoutExtension(QlmLogFilePath);
                            string ext = Path.GetExtension(QlmLogFilePath);
                            // Up to 100 attempts are made. When opening fails, the catch switches
                            // the target to name_i plus the extension in the same directory, built
                            // from the path as it was before the loop. A failing logs\qlm.log is
                            // therefore retried as logs\qlm_0.log, then logs\qlm_1.log. If every
                            // attempt fails, the writer stays null, this message is dropped, and
                            // the next call starts again from the last renamed path.
                            for (int i = 0; i < 100; ++i)
                            {
                                try
                                {
                                    string fpath = Path.GetFullPath(QlmLogFilePath);
                                    var asm = System.Reflection.Assembly.GetExecutingAssembly();
                                    var asmEntry = System.Reflection.Assembly.GetEntryAssembly();
                                    QlmLogStreamWriter = File.AppendText(fpath);
                                    // Flushes after every line so entries reach the file without
                                    // waiting for Dispose.
                                    QlmLogStreamWriter.AutoFlush = true;
                                    if (asm != null)
                                    {
                                        string s = string.Format("{0} - {1} - {2} - {3} - {4} [v{5} by {6}]", DateTime.Now.ToString("s"), EventLogEntryType.Information.ToString(), "License Service Starting Running", module, asm.GetName().Name, asm.GetName().Version.ToString(), asm.Location);
                                        QlmLogStreamWriter.WriteLine(s);
                                    }
                                    // The entry assembly gets its own header line only when it
                                    // differs from the executing one, which avoids writing the
                                    // same line twice.
                                    if (((asmEntry != null) && (asmEntry != asm)))
                                    {
                                        if (asmEntry != asm)
                                        {
                                            string sx = string.Format("{0} - {1} - {2} - {3} - {4} [v{5} by {6}]", DateTime.Now.ToString("s"), EventLogEntryType.Information.ToString(), "License Service Starting Running", module, asmEntry.GetName().Name, asmEntry.GetName().Version.ToString(), asmEntry.Location);
                                            QlmLogStreamWriter.WriteLine(sx);
                                        }
                                    }
                                    break;
                                }
                                catch
                                {
                                    QlmLogFile = string.IsNullOrEmpty(dir)
                                        ? string.Format("{0}_{1}{2}", name, i, ext)
                                        : string.Format("{0}\\{1}_{2}{3}", dir, name, i, ext);
                                }
                            }
                        }
                        if (QlmLogStreamWriter != null)
                        {
                            // Each entry uses the form time - type - id - module - message, with
                            // the time in sortable ISO format.
                            string s = string.Format("{0} - {1} - {2} - {3} - {4}", DateTime.Now.ToString("s"), eType.ToString(), eventID, module, msg);
                            QlmLogStreamWriter.WriteLine(s);
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
