/*
 * Holds the license object's plain settings (public keys, previous keys, integrity and download
 * flags) and drives its periodic server check. The application version falls back to the entry
 * assembly's version when none is set. Changing the timer frequency or start delay rebuilds a
 * System.Threading.Timer that calls QlmTimerEvent with this instance as state. Both values are in
 * minutes. A separate mapping turns a license model into the activation license type sent for a
 * given engine version.
 */
using Microsoft.Win32;

using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Xml.Serialization;
using System.Linq.Expressions;
using System.Xml.XPath;
using System.Data.OleDb;
using System.Net.Mail;

using System.Xml.Schema;

using QlmLicenseLib.Exceptions;
using System.DirectoryServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Properties

        public bool DownloadProductProperties {
            get { return downloadProductProperties; }
            set { downloadProductProperties = value; }
        }

        public string RsaPublicKey {
            get { return rsaPublicKey; }
            set { rsaPublicKey = value; }
        }

        public string PreviousRsaPublicKeys {
            get { return previousRsaPublicKeys; }
            set { previousRsaPublicKeys = value; }
        }

        public string PreviousPublicKeys {
            get { return previousPublicKeys; }
            set { previousPublicKeys = value; }
        }

        public bool ValidateDllIntegrity {
            get { return validateIntegrity; }
            set { validateIntegrity = value; }
		}

		public string ApplicationVersion {
			get 
			{
				// The assembly version is only computed for the return and never stored in
				// applicationVersion, so each get repeats the lookup until a value is set.
				if (string.IsNullOrWhiteSpace(applicationVersion))
				{
					try
					{
						Assembly appAssembly = Assembly.GetEntryAssembly();
						// GetEntryAssembly can return null, for example when the process was
						// started from unmanaged code, so the version lookup is skipped.
						if ((object)appAssembly != null)
						{
							AssemblyName assemblyName = appAssembly.GetName();
							if (assemblyName != null && assemblyName.Version != null)
							{
								return assemblyName.Version.ToString();
							}
						}
					}
					catch (Exception ex)
					{
						// On failure the error is traced and the getter falls through to return
						// the unset field value.
						QlmTrace.TraceFile(QlmTrace.TraceEventType.Error, 0x280, QlmResManager.value(262552), QlmResManager.value(262518) + ex.ToString());
					}
				}
				return applicationVersion; 
			}
			set { applicationVersion = value; }
		}

        public int QlmTimerFrequency
        {
            get { return qlmTimerFrequency; }
            set
            {
                // Values are minutes. Hosted services are held to minTimerFrequencyHostedServers,
                // and -1 gets no exemption here. Otherwise anything under 60 except -1 is raised
                // to 60 unless ServerIsQlmHosted() is true. For example, 15 on a non-hosted setup
                // becomes 60.
                if (IsHostedService && !ServerIsQlmHosted())
                {
                    // Hosted servers
                    if (value < minTimerFrequencyHostedServers)
                    {
                        value = minTimerFrequencyHostedServers;
                    }
                }
                else
                {
                    // not hosted server
                    if (value < 60 && !ServerIsQlmHosted() && value != -1)
                    {
                        value = 60;
                    }
                }

                // The timer is rebuilt only when the clamped value differs, so setting the same
                // frequency again keeps the current schedule.
                if (value != qlmTimerFrequency)
                {
                    qlmTimerFrequency = value;

                    RestartQlmTimer();
                }
            }
        }

        public int QlmTimerDelayStart
        {
            get { return qlmTimerDelayStart; }
            set
            {
                // Same rule as the frequency setter: only a real change restarts the timer. No
                // clamping is applied to the delay.
                if (value != qlmTimerDelayStart)
                {
                    qlmTimerDelayStart = value;

                    RestartQlmTimer();
                }
            }
        }

        private void RestartQlmTimer()
        {
            // The old timer is always disposed first, and dispose errors are swallowed. If no new
            // timer is created below, qlmTimer still points at the disposed instance and no checks
            // run.
            if (qlmTimer != null)
            {
                try
                {
                    qlmTimer.Dispose();
                }
                catch
                {
                }
            }

            try
            {
                // A frequency of -1 or validateOnServer being false leaves the check disabled.
                if (qlmTimerFrequency != -1 && validateOnServer)
                {
                    // Minutes are converted to milliseconds. For example, a delay of 2 and a
                    // frequency of 60 give dueTime 120000 and period 3600000.
                    int dueTime = qlmTimerDelayStart * 1000 * 60;
                    int period = qlmTimerFrequency * 1000 * 60;

                    this.qlmTimer = new Timer(new System.Threading.TimerCallback(QlmTimerEvent), this, dueTime, period);
                    QlmTrace.TraceFile(QlmTrace.TraceEventType.Verbose, 0x258, QlmResManager.value(262516), string.Format(QlmResManager.value(262556), dueTime, period, qlmTimerFrequency));
                }
            }
            catch(Exception ex)
            {
                // Timer construction rejects negative times other than -1 with
                // ArgumentOutOfRangeException. Such failures are logged with the delay and
                // frequency, not rethrown.
                QlmTrace.TraceFile(QlmTrace.TraceEventType.Error, 0x25D, QlmResManager.value(262516), string.Format(QlmResManager.value(262522), qlmTimerDelayStart, qlmTimerFrequency, ex.ToString()));
            }
      }
        #endregion Properties

        #region Methods



        public ELicenseType GetActivationLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            ELicenseType licenseType;

            // engineVersion must not be null, or Contains throws. When it contains the
            // resource-provided marker, each model keeps its own activation type, including
            // floating and cloud variants.
            if (engineVersion.Contains(QlmResManager.value(262502)))
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        licenseType = ELicenseType.Activation;
                        break;
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.SubscriptionActivation;
                        break;
                    case ELicenseModel.trial:
                        licenseType = ELicenseType.TrialActivation;
                        break;
                    case ELicenseModel.permanent_floating:
                        licenseType = ELicenseType.PermanentFloatingActivation;
                        break;
                    case ELicenseModel.subscription_floating:
                        licenseType = ELicenseType.SubscriptionFloatingActivation;
                        break;
                    case ELicenseModel.trial_floating:
                        licenseType = ELicenseType.TrialFloatingActivation;
                        break;
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.PermanentCloudActivation;
                        break;
                    case ELicenseModel.subscription_cloud:
                        licenseType = ELicenseType.SubscriptionCloudActivation;
                        break;
                    case ELicenseModel.trial_cloud:
                        licenseType = ELicenseType.TrialCloudActivation;
                        break;
                    // Models not listed default to a plain Activation.
                    default:
                        licenseType = ELicenseType.Activation;
                        break;
                }
            }
            else
            {
                // Without the marker, only two types are produced: every permanent variant becomes
                // Activation, and every subscription or trial variant becomes TrialActivation.
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.Activation;
                        break;
                    case ELicenseModel.subscription:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.subscription_cloud:
                    case ELicenseModel.trial:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.trial_cloud:
                        licenseType = ELicenseType.TrialActivation;
                        break;
                    default:
                        licenseType = ELicenseType.Activation;
                        break;
                }
            }

			return licenseType;
        }
        #endregion Methods



    }
}
