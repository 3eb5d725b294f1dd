// Members of QlmLicense that the built pieces (006, 004, 001) call and that no copy of the class
// declares. Written from their callers and from the other parts' copies of QlmLicense.
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Releases the timer and the shared log writer once; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (this.qlmTimer != null)
                {
                    this.qlmTimer.Dispose();
                }
                if (qlmLogWriter != null)
                {
                    try
                    {
                        qlmLogWriter.Dispose();
                    }
                    catch
                    {
                    }
                    qlmLogWriter = null;
                }
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Event types callers log with (cast to int); the values of EventLogEntryType.</summary>
        public enum EEventLogEntryType
        {
            ERROR = 1,
            WARNING = 2,
            INFORMATION = 4,
            SUCCESS = 8,
            FAILURE = 16,
        }

        public static void LogEvent(System.Diagnostics.TraceLevel level, int eventID, string module, string msg)
        {
            VelsaTo.EventLogEntryType type = level == System.Diagnostics.TraceLevel.Error ? VelsaTo.EventLogEntryType.Error
                : level == System.Diagnostics.TraceLevel.Warning ? VelsaTo.EventLogEntryType.Warning : VelsaTo.EventLogEntryType.Information;
            LogEvent((int)type, eventID, module, msg);
        }

        public void LogEvent(System.Diagnostics.Tracing.EventLevel level, int eventID, string module, string msg)
        {
            VelsaTo.EventLogEntryType type = level <= System.Diagnostics.Tracing.EventLevel.Error && level != System.Diagnostics.Tracing.EventLevel.LogAlways ? VelsaTo.EventLogEntryType.Error
                : level == System.Diagnostics.Tracing.EventLevel.Warning ? VelsaTo.EventLogEntryType.Warning : VelsaTo.EventLogEntryType.Information;
            LogEvent((int)type, eventID, module, msg);
        }

        public static void LogEvent(System.Diagnostics.EventLogEntryType type, int eventID, string module, string msg)
        {
            LogEvent((int)type, eventID, module, msg);
        }

        // The status bits of the engine (MelleVio.ELicenseStatus values).
        static bool IsStatusReason(int status, int reason)
        {
            return (status & reason) == reason;
        }

        bool UseDotNetLib
        {
            get { return licenseEngineLibrary != ELicenseEngineLibrary.Native; }
        }

        bool UseDotNetLibOnly
        {
            get { return licenseEngineLibrary == ELicenseEngineLibrary.DotNet; }
        }
    }
}
