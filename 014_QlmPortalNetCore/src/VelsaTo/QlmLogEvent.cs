/*
 * Keeps the log path and writer in static fields shared by all instances, so disposing any
 * instance closes the writer for all.
 */
namespace VelsaTo
{
    public class QlmLogEvent : IDisposable
    {
        private static string _qlmLogFile = string.Empty;
        private static StreamWriter _logWriter = null;
        private static readonly object _syncLock = new object();

        /// <summary>
        /// Get / Set qlm log file 
        /// </summary>
        public static string QlmLogFile { get => _qlmLogFile; set => _qlmLogFile = value; }

        /// <summary>
        /// Dispose event to close StreamWriter
        /// </summary>
        public virtual void Dispose()
        {
            lock (_syncLock)
            {
                if (_logWriter != null)
                {
                    // Close errors are swallowed so the reference is still cleared and later
                    // Dispose calls do nothing.
                    try { _logWriter.Close(); }
                    catch { }
                    _logWriter = null;
                }
            }
        }
    }
}
