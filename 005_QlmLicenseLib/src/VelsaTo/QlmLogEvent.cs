/*
 * Appends timestamped event lines to one log file shared by all callers through static state, with
 * every access serialized by a lock. LogEvent opens the writer lazily, using the path set through
 * QlmLogFile, and first writes header lines naming the executing and entry assemblies. Dispose
 * closes the writer so that the next LogEvent reopens it. Any error while logging is swallowed.
 */
using System.Diagnostics;
using System.Reflection;

namespace VelsaTo;

public class QlmLogEvent(): IDisposable
{
    // File stream of log file
    private static string? qlmLogFile = string.Empty;
    /// <summary>
    /// Shared writer; null means the file has not been opened yet or was closed by Dispose.
    /// </summary>
    private static StreamWriter? slog = null;
    public static  string? QlmLogFile { get => qlmLogFile; set => qlmLogFile = value; }

    // Lock object guarding the log file
    private static readonly object qlmLogLock = new();

    // Closes the log file
    public virtual void Dispose()
    {
        // Closes the static writer, so disposing any instance stops logging for every caller until
        // the next LogEvent reopens the file.
        lock (qlmLogLock)
        {
            if (slog != null)
            {
                try { slog!.Close(); } catch (Exception e) { }
                slog = null;
            }
        }
    }

    // Logging event
    public static void LogEvent(EventLogEntryType eType, int eventID, string module, string msg)
    {
        lock (qlmLogLock)
        {
            try
            {
                // An empty or null path turns logging off, so nothing is opened or written.
                if (!string.IsNullOrEmpty(qlmLogFile))
                {
                    if (slog is null)
                    {
                        string? folder = Path.GetDirectoryName(qlmLogFile);
                        string fileName = Path.GetFileNameWithoutExtension(qlmLogFile);
                        string extension = Path.GetExtension(qlmLogFile);

                        // Makes up to 100 attempts. After each failure the path becomes name_i.ext
                        // in the same folder: app.log is tried first, then app_0.log, then
                        // app_1.log. Because qlmLogFile itself is changed, the alternate name
                        // stays in use for later calls.
                        for (int i = 0; i < 100; i++)
                        {
                            try
                            {
                                // Opens the file in append mode, expanding environment variables
                                // in the current path on each attempt.
                                slog = new StreamWriter(Environment.ExpandEnvironmentVariables(qlmLogFile!), true);
                                slog.AutoFlush = true;

                                Assembly thisAssem   = Assembly.GetExecutingAssembly();
                                Assembly? entryAssem = Assembly.GetEntryAssembly();

                                if (thisAssem != null)
                                {
                                    AssemblyName thisAssemName = thisAssem.GetName();
                                    slog.WriteLine(string.Format("{0} - {1}: [{2}]: [{3}] Event Log started {4}, version {5}, location {6}",
                                        DateTime.Now.ToString(), EventLogEntryType.Information.ToString(), "0", module,
                                        thisAssemName.Name, thisAssemName.Version?.ToString(), thisAssem.Location));
                                }

                                if (entryAssem != null && entryAssem != thisAssem)
                                {
                                    AssemblyName entryAssemName = entryAssem.GetName();
                                    slog.WriteLine(string.Format("{0} - {1}: [{2}]: [{3}] Entry assembly {4}, version {5}, location {6}",
                                        DateTime.Now.ToString(), EventLogEntryType.Information.ToString(), "0", module,
                                        entryAssemName.Name, entryAssemName.Version?.ToString(), entryAssem.Location));
                                }
                                break;
                            }
                            catch
                            {
                                // The file may be locked; try an alternate file name
                                qlmLogFile = string.IsNullOrEmpty(folder)
                                    ? string.Format("{0}_{1}{2}", fileName, i, extension)
                                    : string.Format("{0}/{1}_{2}{3}", folder, fileName, i, extension);
                            }
                        }
                    }

                    // The writer is still null if all 100 attempts failed, and the message is then
                    // dropped.
                    if (slog is not null)
                    {
                        slog.WriteLine(string.Format("{0} - {1}: [{2}]: [{3}] {4}", DateTime.Now.ToString(), eType.ToString(), eventID.ToString(), module, msg));
                    }
                }
                return;
            }
            catch (Exception)
            {
                return; // Fail silently if there is an error in the logging code.
                        // It should not be crippling to the application.
            }
        }
    }
}
