/*
 * Appends timestamped event lines to one log file through static state that every instance and
 * caller share, serialised by a single lock. The writer opens lazily on the first LogEvent after
 * QlmLogFile is set. It stays open with AutoFlush and starts with header lines naming the
 * executing and entry assemblies. Dispose on any instance closes that shared writer, so the next
 * LogEvent reopens the file.
 */
using System;
using System.IO;
using System.Reflection;
using QlmCommon;

namespace VelsaTo
{
    public class QlmLogEvent : IDisposable 
    {
        /// <summary>
        /// An empty path means logging is off, and LogEvent may replace the path with a numbered
        /// variant if the file cannot be opened.
        /// </summary>
        static string sLogFile = string.Empty; // full path of the log file
        static StreamWriter swLog = null;      // log stream writer
        static readonly object _lock = new object();
 
        public static string QlmLogFile
        {
            get { return sLogFile; }
            set { sLogFile = value; }
        }

        public virtual void Dispose()
        {
            lock (_lock)
            {
                if (swLog != null)
                {
                    try
                    {
                        swLog.Dispose();
                    }
                    catch
                    {
                    }

                    swLog = null;
                }
            }
        }

        public static void LogEvent(EventLogEntryType eType, int eventID, string module, string msg)
        {
            lock (_lock)
            {
                try
                {
                    if (String.IsNullOrEmpty(sLogFile) != true)
                    {
                        if (swLog == null)
                        {
                            string folder = Path.GetDirectoryName(sLogFile);
                            string fileName = Path.GetFileNameWithoutExtension(sLogFile);
                            string extension = Path.GetExtension(sLogFile);

                            // This allows up to 100 attempts. Each failure switches sLogFile to a
                            // name built from the original folder, base name, extension and
                            // counter i, so a file that cannot be opened leads to a sibling file,
                            // and a later success keeps that new name.
                            int i = 0;

                            while (i < 100)
                            {
                                try
                                {
                                    // Environment variables in the path are expanded, and the file
                                    // is opened for append, so earlier entries are kept.
                                    swLog = new StreamWriter(Environment.ExpandEnvironmentVariables(sLogFile), true);
                                    swLog.AutoFlush = true;

                                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                                    Assembly entryAssembly = Assembly.GetEntryAssembly();

                                    if (executingAssembly != null)
                                    {
                                        WriteAssemblyInfo(StringTable.Resolve(102544), module, executingAssembly);
                                    }

                                    // The entry assembly is skipped when it is null or the same as
                                    // this one, so a single-assembly host gets one header line.
                                    if (entryAssembly != null && entryAssembly != executingAssembly)
                                    {
                                        WriteAssemblyInfo(StringTable.Resolve(109908), module, entryAssembly);
                                    }

                                    break;
                                }
                                catch
                                {
                                    sLogFile = string.Format(StringTable.Resolve(110065), folder, fileName, i, extension);
                                } 
                                i++;
                            }                 
                        }
                    }

                    if (swLog != null)
                    {
                        swLog.WriteLine(string.Format("{0} {1}, {2}, {3}, {4}", DateTime.Now.ToString(StringTable.Resolve(102615)), eType.ToString(), eventID, module, msg));
                    }
                }
                catch (Exception)
                {
                    // Every failure is swallowed so that logging never throws into the caller, and
                    // the event is then lost.
                    return;
                }
            }
        }

        /// <summary>
        /// This assumes swLog is open and the lock is held, which is true for its only callers
        /// inside LogEvent.
        /// </summary>
        private static void WriteAssemblyInfo(string format, string module, Assembly assembly)
        {
            AssemblyName assemblyName = assembly.GetName();

            swLog.WriteLine(string.Format(format,
                DateTime.Now.ToString(StringTable.Resolve(102615)),
                EventLogEntryType.Information.ToString(),
                StringTable.Resolve(103215),
                module,
                assemblyName.Name,
                assemblyName.Version.ToString(),
                assembly.Location));
        }
    }
}
