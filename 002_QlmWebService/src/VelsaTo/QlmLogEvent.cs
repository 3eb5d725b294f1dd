/*
 * Writes log entries to one process-wide file through a shared writer, with every access
 * serialized on one lock. LogEvent opens the writer on first use, writes header lines naming the
 * executing and entry assemblies, then appends the entry. If opening fails, it retries under
 * numbered alternative names. Dispose closes the shared writer so the next LogEvent reopens it.
 */
namespace VelsaTo;
using System;
using System.Diagnostics;
using System.IO;

public class QlmLogEvent : IDisposable
{
    #region Statics
#nullable enable
    /// <summary>
    /// Starts empty, so nothing is logged until a nonempty path is set.
    /// </summary>
    private static String? iLogFile = String.Empty;
    private static StreamWriter? iLogger;
    /// <summary>
    /// Guards both LogEvent and Dispose, so the writer cannot be disposed while another thread is
    /// writing.
    /// </summary>
    private static readonly object iSync = new object();
#nullable disable 
    #endregion
    #region Globals
#nullable enable
    /// <summary>
    /// Setting this while a writer is open does not redirect output until Dispose clears the
    /// writer.
    /// </summary>
    public static String? QlmLogFile
    {
        get => iLogFile;
        set => iLogFile = value;
    }
#nullable disable
    #endregion
    #region Dispose logs
    /// <summary>
    /// Closes the static writer for the whole process, whichever instance calls it.
    /// </summary>
    public virtual void Dispose()
    {
        lock (iSync)
        {
            if (iLogger != null)
            {
                try
                {
                    iLogger.Dispose();
                }
                catch
                {
                    // Not expecting to get here
                }
                finally
                {
                    // Cleared in finally, so even a failed Dispose lets LogEvent open a fresh
                    // writer.
                    iLogger = null;
                }
            }
        }
    }
    #endregion
    #region Logs
    /// <summary>
    /// Appends a log entry to the log file; any failure while logging is ignored
    /// </summary>
    public static void LogEvent(EventLogEntryType eType, int eventID, String module, 
        String msg)
    {
        lock (iSync)
        {
            try
            {
                if (!String.IsNullOrEmpty(QlmLogFile))
                {
                    if (iLogger == null)
                    {
                        // The parts come from the path before any retry, so logs/qlm.log fails
                        // over to logs/qlm0.log, then logs/qlm1.log.
                        var logFolder = Path.GetDirectoryName(QlmLogFile);
                        var logName = Path.GetFileNameWithoutExtension(QlmLogFile);
                        var counter = 0;
                        var logExtension = Path.GetExtension(QlmLogFile);

                        // After 100 failed attempts the writer stays null, and the entry is
                        // dropped without an error.
                        for (; counter < 100; counter++)
                        {
                            try
                            {
                                iLogger = new StreamWriter(Environment.ExpandEnvironmentVariables(QlmLogFile), true);
                                // Flushes each line immediately, so entries are on disk even if
                                // Dispose never runs.
                                iLogger.AutoFlush = true;

                                var QlmService = System.Reflection.Assembly.GetExecutingAssembly();
                                var Host = System.Reflection.Assembly.GetEntryAssembly();

                                if (QlmService != null)
                                {
                                    var msgpre = $"[{DateTime.Now}] [{EventLogEntryType.Information.ToString()}] [QlmWebService] <{module}>{Environment.NewLine} "
                                        + $"File/version [{QlmService.GetName().Name}:{QlmService.GetName().Version}] {QlmService.Location}";

                                    iLogger.WriteLine(msgpre);
                                }

                                // The host line is written only when the entry assembly differs,
                                // which avoids a duplicate header.
                                if (Host != null && Host != QlmService)
                                {
                                    var hostpre = $"[{DateTime.Now}] [{EventLogEntryType.Information.ToString()}] [QlmWebService] <{module}>{Environment.NewLine} "
                                        + $"Host File/version [{Host.GetName().Name}:{Host.GetName().Version}] {Host.Location}";

                                    iLogger.WriteLine(hostpre);
                                }

                                break;
                            }
                            catch
                            {
                                // Log file name cannot be null inside this catch
                                try
                                {
                                    // Releases a writer that opened but then failed while writing
                                    // the header.
                                    iLogger?.Dispose();
                                }
                                catch
                                {
                                    // Not expecting to get here
                                }
                                iLogger = null;
                                // The new name is stored in QlmLogFile, so later reopenings use it
                                // too.
                                QlmLogFile = string.IsNullOrEmpty(logFolder)
                                    ? $"{logName}{counter}{logExtension}"
                                    : $"{logFolder}{Path.DirectorySeparatorChar}{logName}{counter}{logExtension}";
                            }
                        }
                    }

                    if (iLogger != null)
                    {
                        // Entry format is local time, type, event ID, module, message.
                        var s = $"{DateTime.Now} {eType.ToString()} {eventID} {module} {msg}";
                        iLogger.WriteLine(s);
                    }
                }
            }
            catch
            {
                // Dont risk lives and goods trying to log into a file
            }
        }
    }
    #endregion
}
