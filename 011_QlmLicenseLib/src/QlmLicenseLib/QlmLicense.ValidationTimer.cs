/*
 * Holds the license object's configuration flags and keys as field-backed properties, and drives
 * the periodic license-check timer. The two timer properties adjust and store minute values. When
 * running on the server they push the settings with UploadQlmSettings; otherwise they rebuild the
 * local System.Threading.Timer through RestartQlmTimer. RestartQlmTimer disposes any previous
 * timer. When server validation is on and the frequency is not -1, it schedules QlmTimerEvent with
 * this object as the callback state.
 */
using System;
using System.Reflection;
using System.Threading;
using QlmLicenseLib.Server;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        #region Parameters
        /// <summary>
        /// Whether integrity is validated.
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

        /// <summary>
        /// Whether usage information will be published to the server.
        /// </summary>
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
        /// The RSA public key of the product.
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
        /// Previous RSA public keys.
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
        /// Previous public keys.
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
        /// The product's version. If not specified, the version of the entry assembly is used.
        /// </summary>
        public string ApplicationVersion
        {
            get
            {
                // A stored version always wins. Only a null or empty field falls back to the entry
                // assembly's version.
                if (string.IsNullOrEmpty(applicationVersion))
                {
                    try
                    {
                        // GetEntryAssembly can return null, for example when there is no managed
                        // entry point. In that case the getter falls through and returns the empty
                        // field.
                        Assembly application = Assembly.GetEntryAssembly();
                        if (application != null)
                        {
                            AssemblyName appName = application.GetName();
                            if (appName != null)
                            {
                                if (appName.Version != null)
                                {
                                    // The looked-up version is returned without being saved to the
                                    // field, so the lookup is repeated on every get.
                                    return appName.Version.ToString();
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure is logged as a warning with event 640 and swallowed, so
                        // callers get the stored value instead of an exception.
                        Log.WriteLogMessageWithData(LogLevel.EventWarn, 640, "get_ApplicationVersion", "Attempted to find the application's version. This failed because the product version is not specified and the dll could not find it automatically: " + Helper.ExceptionToDetailedString(e));
                    }
                }
                return applicationVersion;
            }
            set
            {
                applicationVersion = value;
            }
        }

        /// <summary>
        /// Whether the license file is downloaded.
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
        /// Whether the product's properties are downloaded.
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

        #endregion
        #region Timer Service
        /// <summary>
        /// How often a license is checked, in minutes. -1 disables the timer.
        /// </summary>
        public int QlmTimerFrequency
        {
            get { return qlmTimerFrequency; }
            set
            {
                // When hosted servers are configured and this code is not running on the server,
                // anything below minTimerFrequencyHostedServers is raised to that minimum.
                if (Server.LicenseKeyManagementSystemServers.Instance.HasItems() && !IsRunningOnServer)
                {
                    if (value < minTimerFrequencyHostedServers)
                    {
                        value = minTimerFrequencyHostedServers;
                    }
                }
                else
                {
                    // Without hosted servers, a client-side value under 60 minutes is raised to
                    // 60. For example, 15 becomes 60, while -1 is kept so the timer can still be
                    // disabled. On the server, 15 stays 15.
                    bool conditionB = value < 60 && !IsRunningOnServer;
                    if (conditionB == false)
                    {
                    }
                    else
                    {
                        if (value != -1)
                        {
                            value = 60;
                        }
                    }
                }
                // Work happens only on a real change, so setting the same value twice does not
                // restart the timer or re-upload settings.
                if (value != qlmTimerFrequency)
                {
                    qlmTimerFrequency = value;
                    // The server shares settings by uploading them, while a client applies them by
                    // rescheduling its own timer.
                    if (IsRunningOnServer)
                    {
                        UploadQlmSettings();
                    }
                    else
                    {
                        RestartQlmTimer();
                    }
                }
            }
        }

        /// <summary>
        /// How long to wait, in minutes, before the timer fires for the first time.
        /// </summary>
        public int QlmTimerDelayStart
        {
            get { return qlmTimerDelayStart; }
            set
            {
                // Works like the frequency setter: only a changed value is stored and then
                // uploaded or applied to the timer. The delay gets no clamping.
                if (value != qlmTimerDelayStart)
                {
                    qlmTimerDelayStart = value;
                    if (IsRunningOnServer)
                    {
                        UploadQlmSettings();
                    }
                    else
                    {
                        RestartQlmTimer();
                    }
                }
            }
        }


        /// <summary>
        /// Called after either timer property changes. Every failure is swallowed or logged, so
        /// setters that call it never throw.
        /// </summary>
        void RestartQlmTimer()
        {
            // ---------------------------------------------
            // Note: this method must not throw exceptions !
            // ---------------------------------------------

            int dueTime = 0, period = 0;

            // Was there a previous timer?
            if (qlmTimer != null)
            {
                // Disposing stops further callbacks from the old timer before a new one replaces
                // it.
                try
                {
                    // Stop QLM Timer if it's running ...
                    qlmTimer.Dispose();
                }
                catch
                {
                }
            }
            try
            {
                // Both conditions must hold. A frequency of -1 or disabled server validation
                // leaves no new timer running.
                if ((qlmTimerFrequency != -1) &&  this.validateOnServer)
                {
                    // Converts minutes to milliseconds. A delay of 5 gives 300,000 and a frequency
                    // of 60 gives 3,600,000. Minute values above about 35,791 do not fit in an int
                    // after conversion.
                    dueTime = qlmTimerDelayStart * 1000 * 60;
                    period = qlmTimerFrequency * 1000 * 60;

                    Log.WriteLogMessageWithData(LogLevel.EventInfo, 600, "StartQlmTimerService", String.Format("Qlm Timer set to start. DueTime:{0}, Period:{1}, Frequency:{2} ", dueTime, period, qlmTimerFrequency));

                    // The period makes the timer fire repeatedly on thread-pool threads. Passing
                    // this lets QlmTimerEvent reach the license object.
                    qlmTimer = new System.Threading.Timer(
                          new TimerCallback(QlmTimerEvent),
                          this,
                          dueTime,
                          period);
                }

            }
            catch (Exception e)
            {
                // A rejected due time or period from the Timer constructor ends up here. It is
                // logged with event 605 and not rethrown.
                Log.WriteLogMessageWithData(LogLevel.EventWarn, 605, "StartQlmTimerService", String.Format("Qlm Timer could not be started. DelayStart:{0}, Frequency:{1},  Error: {2}", qlmTimerDelayStart, qlmTimerFrequency, Helper.ExceptionToDetailedString(e)));
            }
        }

        #endregion
    }
}
