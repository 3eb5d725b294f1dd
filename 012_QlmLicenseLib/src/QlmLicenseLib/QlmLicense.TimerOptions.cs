/*
 * Exposes licensing switches and keys as field-backed properties, supplies a default application
 * version, and controls the periodic server-validation timer. Assigning a new value to
 * QlmTimerFrequency or QlmTimerDelayStart calls QlmLicenseManager.StopQlmTimer. ScheduleTimer then
 * builds a fresh System.Threading.Timer from those two minute values. It does so only when server
 * validation is on and the frequency is not -1, and it hands this instance to QlmTimerEvent on
 * each tick.
 */
using System;
using System.Reflection;
using System.Threading;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public bool PublishAnalytics
        {
            get
            {
                return publishAnalytics;
            }
            set
            {
                publishAnalytics = value;
            }
        }

        public bool DownloadLicenseFile
        {
            get
            {
                return downloadLicenseFile;
            }
            set
            {
                downloadLicenseFile = value;
            }
        }

        public bool DownloadProductProperties
        {
            get
            {
                return downloadProductProperties;
            }
            set
            {
                downloadProductProperties = value;
            }
        }

        public string RsaPublicKey
        {
            get
            {
                return rsaPublicKey;
            }
            set
            {
                rsaPublicKey = value;
            }
        }

        public string PreviousRsaPublicKeys
        {
            get
            {
                return previousRsaPublicKeys;
            }
            set
            {
                previousRsaPublicKeys = value;
            }
        }

        public string PreviousPublicKeys
        {
            get
            {
                return previousPublicKeys;
            }
            set
            {
                previousPublicKeys = value;
            }
        }

        public bool ValidateDllIntegrity
        {
            get
            {
                return validateIntegrity;
            }
            set
            {
                validateIntegrity = value;
            }
        }

        public string ApplicationVersion
        {
            get
            {
                // When no version was set, the entry assembly's version is returned instead; it is
                // not written back to the field, so every read repeats the lookup.
                if (string.IsNullOrEmpty(applicationVersion))
                {
                    try
                    {
                        Assembly entryAssembly = Assembly.GetEntryAssembly();
                        // GetEntryAssembly returns null when there is no managed entry point,
                        // hence the check.
                        if (entryAssembly != null)
                        {
                            AssemblyName name = entryAssembly.GetName();
                            if (name != null && name.Version != null)
                            {
                                return name.Version.ToString();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure is only logged; the getter then falls through and returns the
                        // unset field.
                        EventLogger.Log(1, 640, MessageKeys.Resolve(189667), string.Format(CyreRen.Properties.Resources.UknowErrorCallingQlmLogAnalytics, e.ToString()));
                    }
                }
                // Returns the stored value, or null or empty when no entry-assembly version could
                // be read.
                return applicationVersion;
            }
            set
            {
                applicationVersion = value;
            }
        }

        public int QlmTimerFrequency
        {
            get
            {
                return qlmTimerFrequency;
            }
            set
            {
                // Values are minutes, since ScheduleTimer multiplies by 60000. For hosted servers
                // that use no communication server, any value below minTimerFrequencyHostedServers
                // is raised to it, with no exemption for -1.
                if (QlmLicenseManager.IsHostedServer(ProductIdProvider.GetProductId(this)) && !QlmLicenseManager.UsesCommunicationServer(this))
                {
                    if (value < minTimerFrequencyHostedServers)
                    {
                        value = minTimerFrequencyHostedServers;
                    }
                }
                else if (value < 60 && !QlmLicenseManager.UsesCommunicationServer(this) && value != -1)
                {
                    // Otherwise the floor is 60 minutes unless a communication server is used or
                    // the value is -1: for example 30 becomes 60, while 30 with a communication
                    // server stays 30.
                    value = 60;
                }

                // Only a real change stops the timer; assigning the current value leaves a running
                // timer alone.
                if (value != qlmTimerFrequency)
                {
                    qlmTimerFrequency = value;
                    QlmLicenseManager.StopQlmTimer(this);
                }
            }
        }

        public int QlmTimerDelayStart
        {
            get
            {
                return qlmTimerDelayStart;
            }
            set
            {
                if (value != qlmTimerDelayStart)
                {
                    qlmTimerDelayStart = value;
                    QlmLicenseManager.StopQlmTimer(this);
                }
            }
        }

        /// <summary>
        /// Replaces any existing timer with one built from the current delay and frequency;
        /// disposing first keeps two timers from firing side by side.
        /// </summary>
        private void ScheduleTimer()
        {
            if (qlmTimer != null)
            {
                try
                {
                    // Exceptions from Dispose are swallowed so rescheduling still goes ahead.
                    qlmTimer.Dispose();
                }
                catch
                {
                }
            }
            try
            {
                // No timer is created when the frequency is -1 or server validation is off.
                if (qlmTimerFrequency != -1 && validateOnServer)
                {
                    // Minutes to milliseconds: a delay of 5 and a frequency of 60 give 300000 ms
                    // and 3600000 ms. Values above 35791 minutes exceed int range.
                    int delay = qlmTimerDelayStart * 1000 * 60;
                    int period = qlmTimerFrequency * 1000 * 60;
                    EventLogger.Log(4, 600, "NotifyQlmTimerEvent", string.Format(CyreRen.Properties.Resources.NotifyQlmTimerEvent, delay, period, qlmTimerFrequency));
                    // The first tick comes after delay and then every period, each passing this
                    // instance as the callback state.
                    qlmTimer = new Timer(QlmTimerEvent, this, delay, period);
                }
            }
            catch (Exception e)
            {
                // Any failure here, the Timer constructor included, is logged with the minute
                // values rather than rethrown, so callers see no exception.
                EventLogger.Log(1, 605, "NotifyQlmTimerEvent", string.Format(CyreRen.Properties.Resources.NotifyQlmTimerEvent2, qlmTimerDelayStart, qlmTimerFrequency, e));
            }
        }
    }
}
