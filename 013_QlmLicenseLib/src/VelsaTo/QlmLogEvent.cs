/*
 * Appends tab-separated event lines to one log file shared by the whole process through static
 * state guarded by a single lock. The first logged event opens the writer, retrying under numbered
 * file names if opening fails, then writes header lines naming the executing and entry assemblies.
 * Set QlmLogFile before logging; Dispose on any instance closes the shared writer, and the next
 * event reopens whatever path s_logFile then holds.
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
        /// Empty means logging is off: LogEvent writes nothing until a path is set.
        /// </summary>
        private static string s_logFile = string.Empty;
        private static StreamWriter s_writer = null;
        private static readonly object s_lock = new object();

        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private const string HeaderColumn = "0";

        /// <summary>
        /// Setting a new path does not close an open writer, so events keep going to the old file
        /// until Dispose runs.
        /// </summary>
        public static string QlmLogFile
        {
            get
            {
                return s_logFile;
            }
            set
            {
                s_logFile = value;
            }
        }

        /// <summary>
        /// Closes the writer shared by all instances, so disposing one instance stops output for
        /// every caller until the next LogEvent reopens it; errors while closing are swallowed.
        /// </summary>
        public virtual void Dispose()
        {
            lock (s_lock)
            {
                if (s_writer != null)
                {
                    try
                    {
                        s_writer.Dispose();
                    }
                    catch
                    {
                    }

                    s_writer = null;
                }
            }
        }

        public static void LogEvent(EventLogEntryType eType, int eventID, string module, string msg)
        {
            lock (s_lock)
            {
                // Any exception while opening or writing is swallowed, so logging never throws
                // into the caller.
                try
                {
                    if (!string.IsNullOrEmpty(s_logFile))
                    {
                        if (s_writer == null)
                        {
                            string folder = Path.GetDirectoryName(s_logFile);
                            string name = Path.GetFileNameWithoutExtension(s_logFile);
                            string extension = Path.GetExtension(s_logFile);

                            // Up to 100 tries. folder, name and extension come from the first
                            // path, so for app.log try 0 opens app.log, try 1 app_0.log, try 2
                            // app_1.log; if all fail, s_writer stays null and this event is
                            // dropped.
                            for (int attempt = 0; attempt < 100; attempt++)
                            {
                                try
                                {
                                    // Append mode keeps earlier content; AutoFlush pushes each
                                    // line out right after WriteLine.
                                    s_writer = new StreamWriter(Environment.ExpandEnvironmentVariables(s_logFile), true);
                                    s_writer.AutoFlush = true;

                                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                                    Assembly entryAssembly = Assembly.GetEntryAssembly();

                                    if (executingAssembly != null)
                                    {
                                        WriteHeader("{0}\t{1}\t{2}\t{3}\t{4} {5} ({6})", module, executingAssembly);
                                    }

                                    // The entry assembly gets its own header only when it differs
                                    // from this library's assembly; GetEntryAssembly can return
                                    // null, for example when called from unmanaged code.
                                    if (entryAssembly != null && entryAssembly != executingAssembly)
                                    {
                                        WriteHeader("{0}\t{1}\t{2}\t{3}\tEntry: {4} {5} ({6})", module, entryAssembly);
                                    }

                                    break;
                                }
                                catch
                                {
                                    s_logFile = string.IsNullOrEmpty(folder)
                                        ? string.Format("{0}_{1}{2}", name, attempt, extension)
                                        : string.Format("{0}/{1}_{2}{3}", folder, name, attempt, extension);
                                }
                            }
                        }

                        // Columns are timestamp, entry type name, event ID, module and message.
                        if (s_writer != null)
                        {
                            string line = string.Format("{0}\t{1}\t{2}\t{3}\t{4}",
                                DateTime.Now.ToString(DateFormat),
                                eType.ToString(),
                                eventID.ToString(),
                                module,
                                msg);
                            s_writer.WriteLine(line);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Header columns match event lines: timestamp, Information, a fixed 0 in the event ID
        /// column, module, then assembly name, version and location; a null version formats as
        /// empty text.
        /// </summary>
        private static void WriteHeader(string format, string module, Assembly assembly)
        {
            AssemblyName assemblyName = assembly.GetName();

            string header = string.Format(format,
                DateTime.Now.ToString(DateFormat),
                EventLogEntryType.Information.ToString(),
                HeaderColumn,
                module,
                assemblyName.Name,
                assemblyName.Version?.ToString(),
                assembly.Location);

            s_writer.WriteLine(header);
        }
    }
}
