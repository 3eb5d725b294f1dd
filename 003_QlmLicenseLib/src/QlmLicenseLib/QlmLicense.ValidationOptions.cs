/*
 * Holds the validation and timer options of the license object as properties over its private
 * fields. ValidateOnServer, QlmTimerFrequency and QlmTimerDelayStart call StartQlmTimer whenever
 * their stored value actually changes, so the timer picks up each new setting. ApplicationVersion
 * falls back to the entry assembly's version when none was set, and QlmTimerFrequency clamps low
 * values before storing them.
 */
#define QLMPROFESSIONAL

using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;
using QlmLicenseLib;
using QlmLicenseLib.Util;
using System.ServiceModel.Description;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public bool ValidateOnServer
        {
            get => validateOnServer;
            set
            {
                // Setting the same value again skips StartQlmTimer, so no redundant timer restart
                // happens.
                if (validateOnServer != value)
                {
                    validateOnServer = value;
                    StartQlmTimer();
                }
            }
        }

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
            get => rsaPublicKey;
            set => rsaPublicKey = value;
        }

        public string PreviousRsaPublicKeys
        {
            get => previousRsaPublicKeys;
            set => previousRsaPublicKeys = value;
        }

        public string PreviousPublicKeys
        {
            get => previousPublicKeys;
            set => previousPublicKeys = value;
        }

        public bool ValidateDllIntegrity
        {
            get => validateIntegrity;
            set => validateIntegrity = value;
        }

        public string ApplicationVersion
        {
            get
            {
                // The assembly version is returned but never stored in applicationVersion, so each
                // get repeats this lookup until a non-blank value is set.
                if (string.IsNullOrWhiteSpace(applicationVersion))
                {
                    try
                    {
                        Assembly myAssembly = Assembly.GetEntryAssembly();
                        // GetEntryAssembly can return null when there is no managed entry point;
                        // the getter then falls through and returns the blank stored value.
                        if (myAssembly != null)
                        {
                            AssemblyName name = myAssembly.GetName();
                            if (name != null && name.Version != null)
                            {
                                return name.Version.ToString();
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // A failure is reported rather than thrown, and the getter still returns
                        // the stored, possibly blank, value.
                        ErrorReporter.Report(1, 640, ResourceStringLookup.GetString(75012), "There was a problem getting Application Version: " + ex.Message);
                    }
                }
                return applicationVersion;
            }
            set => applicationVersion = value;
        }

        public int QlmTimerFrequency
        {
            get { return qlmTimerFrequency; }
            set
            {
                // When the default URL is a hosted server and this instance is not HostedByServer,
                // values below minTimerFrequencyHostedServers are raised to it, including -1.
                if (UsesHostedServer(DefaultWebServiceUrl) && !this.HostedByServer())
                {
                    if ((value < minTimerFrequencyHostedServers))
                    {
                        value = minTimerFrequencyHostedServers;
                    }
                }
                else if ((value < 60) && ((!this.HostedByServer()) && (value != -1)))
                {
                    value = 60;
                }
                // Comparing after clamping means a value that clamps to the current frequency does
                // not restart the timer.
                if (qlmTimerFrequency == value) return;
                qlmTimerFrequency = value;

                //now update the frequency
                StartQlmTimer();
            }
        }

        public int QlmTimerDelayStart
        {
            get { return qlmTimerDelayStart; }
            // No clamping applies here; any change, including a negative value, is stored and
            // triggers StartQlmTimer.
            set
            {
                if (qlmTimerDelayStart == value) return;
                qlmTimerDelayStart = value;

                StartQlmTimer();
            }
        }

    }
}
