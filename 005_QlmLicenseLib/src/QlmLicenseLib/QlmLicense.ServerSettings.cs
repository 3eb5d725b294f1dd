using Microsoft.Win32;
using System;
using System.Net.Mail;
using System.Reflection;
using System.Xml.Serialization;
using System.Net.Security;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        /// <summary>
        /// Turning server validation on or off restarts the revalidation timer, but only when the
        /// value actually changes.
        /// </summary>
        public bool ValidateOnServer
        {
            get => validateOnServer;
            set
            {
                if (validateOnServer != value)
                {
                    validateOnServer = value;
                    RestartRevalidationTimer();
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

        /// <summary>
        /// Gets or sets or a value indicating the the license file should be downloaded after a successul activation.
        /// </summary>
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

        /// <summary>
        /// Gets or sets or a value indicating the the product properties should be downloaded after a successul activation.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the RSA public key for license validation
        /// </summary>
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

        /// <summary>
        /// Gets or sets the previous RSA public key for license validation of older licenses signed using a different key.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the previous RSA public key for license validation for older trial licenses
        /// </summary>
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

        /// <summary>
        /// Gets or sets or a value indicating the the dlls should be validated against their known hash
        /// during license validation.
        /// </summary>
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
                // An assigned version takes precedence. When none is set, the entry assembly's
                // version is read on every call and is not stored in the field.
                if (string.IsNullOrEmpty(applicationVersion))
                {
                    try
                    {
                        // The entry assembly can be null when there is no managed entry point, so
                        // each step is null-checked before reading the version.
                        var assembly = Assembly.GetEntryAssembly();
                        if (assembly != null)
                        {
                            var name = assembly.GetName();
                            if (name != null)
                            {
                                if (name.Version != null)
                                    return name.Version.ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure here is logged rather than thrown, and the getter then falls
                        // through to return the unset field.
                        DiagnosticLogger.WriteEntry(1, 640, StringResourceLookup.GetString(125556),
                            MessageFormatter.Format(StringResourceLookup.GetString(125442), ExceptionMessageFormatter.GetMessage(ex)));
                    }
                }
                // This value is null or empty when nothing was assigned and no entry assembly
                // version could be read.
                return applicationVersion;
            }
            set
            {
                applicationVersion = value;
            }
        }


        public int QlmTimerFrequency
        {
            get => qlmTimerFrequency;
            set
            {
                // For hosted server validation on a non-dedicated setup, values below
                // minTimerFrequencyHostedServers are raised to that minimum, and this includes -1.
                if (ValidateOnServerHosted() && !IsDedicated())
                {
                    if (value < minTimerFrequencyHostedServers)
                    {
                        value = minTimerFrequencyHostedServers;
                    }
                }
                else if (value < 60 && !IsDedicated() && value != -1)
                {
                    value = 60;
                }

                // The comparison uses the clamped value. Setting 30 when the frequency is already
                // 60 therefore leaves the timer running undisturbed.
                if (value != qlmTimerFrequency)
                {
                    qlmTimerFrequency = value;
                    RestartRevalidationTimer();
                }
            }
        }

        public int QlmTimerDelayStart
        {
            get => qlmTimerDelayStart;
            set
            {
                // The delay is not clamped. The timer restarts only when the delay changes.
                if (value != qlmTimerDelayStart)
                {
                    qlmTimerDelayStart = value;
                    RestartRevalidationTimer();
                }
            }
        }
    }
}
