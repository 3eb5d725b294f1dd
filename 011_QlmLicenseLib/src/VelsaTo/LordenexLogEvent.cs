/*
 * Appends timestamped, tab-separated event lines to one log file shared by the whole process
 * through static state. The first LogEvent call with a non-empty path opens the file under a lock,
 * writes startup lines naming the executing and entry assemblies, and keeps the writer open. If
 * opening fails, it retries under derived file names. Dispose on any instance closes the shared
 * writer, and the next LogEvent reopens it from the current path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace VelsaTo;

public class LordenexLogEvent : IDisposable
{
    /// <summary>
    /// While this path is empty, LogEvent writes nothing.
    /// </summary>
    static string fLogEvent = String.Empty;
    /// <summary>
    /// Null means the file is not open yet, or Dispose has closed it.
    /// </summary>
    static StreamWriter writer;
    /// <summary>
    /// Guards writer and fLogEvent, so concurrent callers open the file at most once and their
    /// lines do not interleave.
    /// </summary>
    static readonly object thisLock;

    /// <summary>
    /// Setting a new path does not close a writer that is already open, so the new path only takes
    /// effect after Dispose.
    /// </summary>
    public static string LordenexLogFile
    {
        get { return fLogEvent; }
        set { fLogEvent = value; }
    }

    static LordenexLogEvent()
    {
        thisLock = new Object();
    }

    /// <summary>
    /// Although this is an instance method, it closes the static writer for every caller. Close
    /// errors are ignored, and writer is reset to null either way, so logging can reopen the file
    /// later.
    /// </summary>
    public virtual void Dispose()
    {
        lock (thisLock)
        {
            if (writer != null)
            {
                try
                {
                    writer.Close();
                }
                catch
                {
                }
                finally
                {
                    writer = null;
                }
            }
        }
    }

    //gestion de log d'évènements
    public static void LogEvent(EventLogEntryType eType, int eventID,
                                string module, string msg)
    {
        int archive;
        string logFileName, directory, archiveName, archiveExtension;
        string name, dateheure;
        string key, ver, msge, tampon;
        Assembly assembly, entry;

        try
        {
            lock (thisLock)
            {
                if (fLogEvent.Length > 0)
                {
                    if (writer == null)
                    {
                        directory = Path.GetDirectoryName(fLogEvent);
                        archiveName = Path.GetFileNameWithoutExtension(fLogEvent);
                        archiveExtension = Path.GetExtension(fLogEvent);
                        // Up to 100 attempts. directory, archiveName and archiveExtension come
                        // from the path as it was before the first attempt, so each retry name is
                        // built from the same base and not from the previous retry's name.
                        for (archive = 0; archive < 100; archive++)
                        {
                            try
                            {
                                logFileName = Path.GetFullPath(fLogEvent);
                                writer = File.AppendText(logFileName);
                                // Each line reaches the file at once instead of waiting for
                                // Dispose.
                                writer.AutoFlush = true;
                                assembly = System.Reflection.Assembly.GetExecutingAssembly();
                                entry = Assembly.GetEntryAssembly();
                                key = "";
                                if (assembly != null)
                                {
                                    dateheure = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                                    name = assembly.GetName().Name;
                                    ver = assembly.GetName().Version.Major.ToString()
                                          + "." + assembly.GetName().Version.Minor.ToString()
                                          + "." + assembly.GetName().Version.Build.ToString()
                                          + "." + assembly.GetName().Version.Revision.ToString();
                                    // The format uses the name, module and version arguments;
                                    // the other arguments are ignored.
                                    msge = System.String.Format("Démarrage de {4} avec comme paramètre {3} version {5}",
                                        dateheure, EventLogEntryType.Information.ToString(), key, module,
                                        name, ver, AssemblyInfoReader.GetInfo(assembly));
                                    writer.WriteLine(msge);
                                }
                                if (entry != null)
                                {
                                    // The entry assembly gets its own startup line only when it
                                    // differs from the executing one, so a single assembly is not
                                    // announced twice.
                                    if (entry != assembly)
                                    {
                                        dateheure = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                                        name = entry.GetName().Name;
                                        ver = entry.GetName().Version.ToString();
                                        msge = System.String.Format("Démarrage de {4} version {5}",
                                            dateheure, EventLogEntryType.Information.ToString(), key, module,
                                            name, ver, AssemblyInfoReader.GetInfo(entry));
                                        writer.WriteLine(msge);
                                    }
                                }
                                break;
                            }
                            catch
                            {
                                // A failure after the writer opened also lands here; the writer
                                // is closed before the next pass.
                                if (writer != null)
                                {
                                    try { writer.Close(); } catch { }
                                    writer = null;
                                }
                                // The next attempt uses the lookup format filled with directory,
                                // base name, attempt index and extension. The rename stays in
                                // fLogEvent, so later calls and the property see it.
                                fLogEvent = String.Format(StringTable.Lookup(57491),
                                    directory, archiveName, archive, archiveExtension);
                            }
                        }
                    }
                    // Still null after all 100 attempts have failed, in which case this message is
                    // dropped.
                    if (writer != null)
                    {
                        dateheure = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                        // dateheure is already a string, so the G specifier leaves it unchanged. A
                        // line therefore reads as the bracketed timestamp, then the entry type,
                        // event ID, module and message, separated by tabs.
                        tampon = System.String.Format("[{0:G}]\t{1}\t{2}\t{3}\t{4}",
                            dateheure, eType.ToString(), eventID, module, msg);
                        writer.WriteLine(tampon);
                    }
                }
            }
        }
        catch (Exception)
        {
            // Any error while logging is swallowed, so a logging failure never interrupts the
            // caller.
            return;
        }
    }
}
