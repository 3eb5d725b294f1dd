using System;
using System.ComponentModel;
using System.Configuration;
using System.Threading;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Linq;


namespace QlmLicenseLib
{
    /// This is the Quick License Manager (QLM) client library.
    /// This library entry points to validate and install licenses in 
    /// your application. There are several overloaded public class
    /// properties and functions to learn about license information,
    /// retrieve qlm value-add features (e.g. get timed-trial information), and
    /// login to QLM. The QLM library is available in either .NET or ActiveX versions.
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        private bool IsAvailable
        {
            get
            {
                bool ret = true;
                return ret;
            }
        }
        private bool CanValidateLocally()
        {
            return true;
        }
        private bool CanDownloadLicense()
        {
            return true;
        }
        private bool IsNetLicenseNotBlocked
        {
            get
            {
                // Bit 8 of the net license manager status marks a blocked net license. This
                // returns true only when that bit is clear.
                var ret = HasFlag((int)netLicenseMgr.Status, 8) == true ? false : true;
                return ret;
            }
        }
        #region Public Properties
        public ELicenseEngineLibrary LicenseEngineLibrary
        {
            get
            {
                return licenseEngineLibrary;
            }
            set
            {
                // The assigned value is ignored, so this property always ends up set to DotNet.
                licenseEngineLibrary = ELicenseEngineLibrary.DotNet;
            }
        }
        /// <summary>
        /// Product's name.
        /// </summary>
        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
            }
        }
        /// <summary>
        /// Set the SDK license. For example, to check out a license from a floating license server pass the sdk license key
        ///  using this function before performing the checkout.
        /// </summary>
        public string SdkLicense
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Dashes are removed so keys entered in grouped form and plain form are stored
                    // the same way. A null or empty value is stored unchanged.
                    sdkLicense = value.Replace("-", "");
                }
                else
                    sdkLicense = value;
            }
        }
        public string ComputerIdentifier
        {
            get
            {
                return computerID;
            }
            set
            {
                computerID = value;
            }
        }

        /// <summary>
        /// Maximum number of days the license can be used when a network connection is not available. For example, a user is reliant upon a 5-day check (Qlm.MaxDaysOffline = 5) from your QLM website (Qlm.RegistrationWebService). The user runs the application at the end of the 5th day before his or her required weekly visit to a customer's site to input the month's receipts. The user's system has no internet access but the management at his corporate office reset the period so the user can work off-line for another 5 days after office hours. Qlm.ValidateOnServer
        /// periodically establishes contact but finds no network and finally allows the user to continue using the application to its normal 
        /// license expiration date. The user visits the customer's site, returns to his corporate office to relay data before returning to YOUR office and paying for an
        /// annual license. The license is re-validated and he begins a new 5 day off-line period.
        /// </summary>
        public int MaxDaysOffline
        {
            get
            {
                return maxDaysOffline;
            }
            set
            {
                maxDaysOffline = value;
            }
        }

        /// <summary>
        /// Maximum number of days the license can be used when a network connection is not available on a trial. For example, a user is reliant upon a 1-day check (Qlm.MaxDaysOffline = 1) from your QLM website (Qlm.RegistrationWebService). This is the FIRST time the application runs and the 1 day expires during a weekend. The user
        /// is not near his/her corporate office (no internet) and Qlm.ValidateOnServer
        /// periodically establishes contact but finds no network and finally allows the user to continue using the application to its normal 
        /// trial expiration date or finds a network connection.
        /// </summary>
        public int MaxDaysOfflineDuringTrial
        {
            get
            {
                return maxDaysOfflineDuringTrial;
            }
            set
            {
                maxDaysOfflineDuringTrial = value;
            }
        }

        /// <summary>
        /// Flag to turn timer off when working online while 'OnlineDaysSinceLastContact' is > than maxDaysOffline
        /// </summary>
        public bool MaxDaysOfflineTimerEnabled
        {
            get
            {
                return maxDaysOfflineTimerEnabled;
            }
            set
            {
                maxDaysOfflineTimerEnabled = value;
            }
        }

        /// <summary>
        /// Action to perform when the off-line period is exceeded.
        /// </summary>
        public EOfflinePeriodExceededAction OfflinePeriodExceededAction
        {
            get
            {
                return offlinePeriodExceededAction;
            }
            set
            {
                offlinePeriodExceededAction = value;
            }
        }

        /// The flag to enable periodic check of the license on the license server.
        public bool ValidateOnServer
        {
            get
            {
                return validateOnServer;
            }
            set
            {
                // The timer is rebuilt only on a real change. Setting false disposes any running
                // timer, and setting true starts one if QlmTimerFrequency is not -1.
                if (validateOnServer != value)
                {
                    validateOnServer = value;
                    RestartQlmTimer();
                }
            }
        }

        /// <summary>
        /// QLM engine analytics are published to your QLM account.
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

        /// The flag to store a copy of the license file in windows common data folder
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

        /// <summary>
        /// The RSA public key.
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

        /// <summary>
        /// The flag to check the library DLL integrity.
        /// </summary>
        public bool ValidateDllIntegrity
        {
            get { return validateIntegrity; }
            set { validateIntegrity = value; }
        }

        /// <summary>
        /// The application's version. If empty it will use application version as set in assembly info.
        /// </summary>
        public string ApplicationVersion
        {
            get
            {
                // When no version was set, this falls back to the entry assembly's version without
                // storing it, so the lookup runs again on every read. If there is no entry
                // assembly or it has no version, the stored null or empty value is returned. An
                // exception while reading it is logged and the stored value is returned.
                if (string.IsNullOrEmpty(applicationVersion))
                {
                    try
                    {
                        Assembly assembly = Assembly.GetEntryAssembly();
                        if (assembly != null)
                        {
                            AssemblyName aName = assembly.GetName();
                            if (aName != null && aName.Version != null)
                            {
                                return aName.Version.ToString();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogEvent(1, 640, THIS_MODULE, string.Format("ApplicationVersion - Exception: {0}", e.Message));
                    }
                }
                return applicationVersion;
            }
            set
            {
                applicationVersion = value;
            }
        }

        /// The Qlm timer frequency in minutes:
        /// -1 : no timer;
        /// x: frequency in minutes
        public int QlmTimerFrequency
        {
            get
            {
                return qlmTimerFrequency;
            }
            set
            {
                // Bratelor hosted servers have a limitation every 5 minutes or less for every computer/IP
                if (IsBratelorHostedServer(DefaultWebServiceUrl) == true && SimulateNoConnectivity == false)
                {
                    if (value < minTimerFrequencyHostedServers)
                        value = minTimerFrequencyHostedServers;
                }
                else if ((value < 60) && (SimulateNoConnectivity == false) && (value != -1))
                    value = 60;
                // The timer is rebuilt only when the value after clamping differs. Setting 10
                // twice on a non-hosted server stores 60 once and restarts the timer once.
                if (qlmTimerFrequency != value)
                {
                    qlmTimerFrequency = value;
                    RestartQlmTimer();
                }
            }
        }

        /// The Qlm timer delay start in minutes.
        public int QlmTimerDelayStart
        {
            get
            {
                return qlmTimerDelayStart;
            }
            set
            {
                // Changing the delay rebuilds the timer, so the delay counts again from the moment
                // of this change.
                if (value != qlmTimerDelayStart)
                {
                    qlmTimerDelayStart = value;
                    RestartQlmTimer();
                }
            }
        }
        /// <summary>
        /// Setup QlmTimer to check for license periodically if server validation is enabled.
        /// </summary>
        private void RestartQlmTimer()
        {
            // The previous timer is always disposed first, so at most one periodic check is
            // scheduled at a time. A failure while disposing is ignored so a new timer can still
            // be created.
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
                // A frequency of -1, or ValidateOnServer being false, leaves no timer running. The
                // old timer has already been disposed above, so this turns the periodic check off.
                if ((qlmTimerFrequency != -1) && validateOnServer == true)
                {
                    // Minutes are turned into milliseconds with int arithmetic, so 60 minutes
                    // gives 3,600,000. Values above about 35,791 minutes overflow int. A negative
                    // result other than -1 makes the Timer constructor throw, and the catch below
                    // only logs it.
                    int delayStartMilliseconds = qlmTimerDelayStart * 1000 * 60;
                    int frequenceMilliseconds = qlmTimerFrequency * 1000 * 60;
                    LogEvent(4, 600, THIS_MODULE, string.Format("Setting QlmTimer: Delay Start: {0}, Frequency: {1} ({2})", delayStartMilliseconds, frequenceMilliseconds, qlmTimerFrequency));
                    // This instance is passed as the timer state. The callback runs on a
                    // thread-pool thread, not the caller's thread.
                    qlmTimer = new System.Threading.Timer(QlmTimerEvent, this,
                        delayStartMilliseconds, // The amount of time to delay before starts in milliseconds.
                        frequenceMilliseconds // The time interval between invocations in milliseconds.
                    );
                }
            }
            catch (Exception e)
            {
                LogEvent(1, 605, THIS_MODULE, string.Format("Exception updating QlmTimer: Delay Start: {0}, Frequency: {1}. Error: {2}", qlmTimerDelayStart, qlmTimerFrequency, e.Message));
            }
        }

        /// <summary>
        /// Get an activation license type from license model and engine version.
        /// </summary>
        public ELicenseType GetActivationLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            ELicenseType licenseType = ELicenseType.Undefined;
            if (engineVersion == QLM_ENGINE_VERSION)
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
                    default:
                        licenseType = ELicenseType.Activation;
                        break;
                }
            }
            else
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.Activation;
                        break;
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.subscription_cloud:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.trial:
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.TrialActivation;
                        break;
                    default:
                        licenseType = ELicenseType.Activation;
                        break;
                }
            }
            return licenseType;
        }

        /// <summary>
        /// Get an computer key license type from license model and engine version.
        /// </summary>
        public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            ELicenseType licenseType = ELicenseType.Undefined;
            if (engineVersion == QLM_ENGINE_VERSION)
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.SubscriptionComputerKey;
                        break;
                    case ELicenseModel.trial:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                    case ELicenseModel.permanent_floating:
                        licenseType = ELicenseType.PermanentFloatingComputerKey;
                        break;
                    case ELicenseModel.subscription_floating:
                        licenseType = ELicenseType.SubscriptionFloatingComputerKey;
                        break;
                    case ELicenseModel.trial_floating:
                        licenseType = ELicenseType.TrialFloatingComputerKey;
                        break;
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.PermanentCloudComputerKey;
                        break;
                    case ELicenseModel.subscription_cloud:
                        licenseType = ELicenseType.SubscriptionCloudComputerKey;
                        break;
                    case ELicenseModel.trial_cloud:
                        licenseType = ELicenseType.TrialCloudComputerKey;
                        break;
                    default:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                }
            }
            else
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.subscription_cloud:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.trial:
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                    default:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                }
            }
            return licenseType;
        }

        /// <summary>
        /// Parses the license model to check if it is a trial license.
        /// </summary>
        /// <param name="licenseModel">The QLM license model.</param>
        public bool IsLicenseModelATrialLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelTrialLicense(licenseModel);
        }
        /// <summary>
        /// Parses the license model to check if it is a trial license.
        /// </summary>
        /// <param name="licenseModel">The QLM license model.</param>
        public static bool IsLicenseModelTrialLicense(ELicenseModel licenseModel)
        {
            var ret = (licenseModel == ELicenseModel.trial || licenseModel == ELicenseModel.trial_floating || licenseModel == ELicenseModel.trial_cloud) == true ? true : false;
            return ret;
        }
        /// <summary>
        /// Parses the license model to check if it is a subscription license.
        /// </summary>
        /// <param name="licenseModel">The QLM license model.</param>
        public bool IsLicenseModelASubscriptionLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelSubscriptionLicense(licenseModel);
        }
        /// <summary>
        /// Parses the license model to check if it is a subscription license.
        /// </summary>
        /// <param name="licenseModel">The QLM license model.</param>
        public static bool IsLicenseModelSubscriptionLicense(ELicenseModel licenseModel)
        {
            var ret = (licenseModel == ELicenseModel.subscription || licenseModel == ELicenseModel.subscription_floating || licenseModel == ELicenseModel.subscription_cloud) == true ? true : false;
            return ret;
        }

        /// <summary>
        /// Parses the license model to check if it is a permanent license.
        /// </summary>
        public bool IsLicenseModelAPermanentLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelPermanentLicense(licenseModel);
        }
        /// <summary>
        /// Parses the license model to check if it is a permanent license.
        /// </summary>
        public static bool IsLicenseModelPermanentLicense(ELicenseModel licenseModel)
        {
            var ret = (licenseModel == ELicenseModel.permanent || licenseModel == ELicenseModel.permanent_floating || licenseModel == ELicenseModel.permanent_cloud) == true ? true : false;
            return ret;
        }

        /// <summary>
        /// Parses the license model to check if it is a cloud license.
        /// </summary>
        /// <param name="licenseModel">The QLM license model.</param>
        public bool IsLicenseModelACloudLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelCloudLicense(licenseModel);
        }
        /// <summary>
        /// Parses the license model to check if it is a cloud license.
        /// </summary>
        /// <param name="licenseModel">The QLM license model.</param>
        public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
        {
            var ret = (licenseModel == ELicenseModel.trial_cloud ||
                licenseModel == ELicenseModel.subscription_cloud ||
                licenseModel == ELicenseModel.permanent_cloud) == true ? true : false;
            return ret;
        }

        /// <summary>
        /// Parses the license model to check if it is a floating license.
        /// </summary>
        /// <param name="licenseModel">The QLM license model.</param>
        public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelFloatingLicense(licenseModel);
        }
        /// <summary>
        /// Parses the license model to check if it is a floating license.
        /// </summary>
        /// <param name="licenseModel">The QLM license model.</param>
        public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
        {
            var ret = (licenseModel == ELicenseModel.trial_floating ||
                licenseModel == ELicenseModel.subscription_floating ||
                licenseModel == ELicenseModel.permanent_floating) == true ? true : false;
            return ret;
        }

        /// <summary>
        /// Parses the license type to check if it is a cloud license.
        /// </summary>
        /// <param name="licenseType">The QLM license type.</param>
        public bool IsLicenseTypeACloudLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeCloudLicense(licenseType);
        }
        /// <summary>
        /// Parses the license type to check if it is a cloud license.
        /// </summary>
        /// <param name="licenseType">The QLM license type.</param>
        public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
        {
            var ret = (licenseType == ELicenseType.TrialCloudActivation ||
                    licenseType == ELicenseType.TrialCloudComputerKey ||
                    licenseType == ELicenseType.SubscriptionCloudActivation ||
                    licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                    licenseType == ELicenseType.PermanentCloudActivation ||
                    licenseType == ELicenseType.PermanentCloudComputerKey) == true ? true : false;
            return ret;
        }

        /// <summary>
        /// Parses the license type to check if it is a trial license.
        /// </summary>
        /// <param name="licenseType">The QLM license type.</param>
        public bool IsLicenseTypeATrialLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeTrialLicense(licenseType);
        }
        /// <summary>
        /// Parses the license type to check if it is a trial license.
        /// </summary>
        /// <param name="licenseType">The QLM license type.</param>
        public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
        {
            // Trial types include the generic Trial and TrialComputerName. These have no model
            // counterpart in LicenseTypeMatchesLicenseModel except for Trial under the trial
            // model.
            var ret = (licenseType == ELicenseType.Trial ||
                licenseType == ELicenseType.TrialActivation ||
                licenseType == ELicenseType.TrialCloudActivation ||
                licenseType == ELicenseType.TrialCloudComputerKey ||
                licenseType == ELicenseType.TrialComputerKey ||
                licenseType == ELicenseType.TrialComputerName ||
                licenseType == ELicenseType.TrialFloatingActivation ||
                licenseType == ELicenseType.TrialFloatingComputerKey) == true ? true : false;
            return ret;
        }
        /// <summary>
        /// Parses the license type to check if it is a subscription license.
        /// </summary>
        /// <param name="licenseType">The QLM license type.</param>
        public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeSubscriptionLicense(licenseType);
        }
        /// <summary>
        /// Parses the license type to check if it is a subscription license.
        /// </summary>
        /// <param name="licenseType">The QLM license type.</param>
        public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
        {
            var ret = (licenseType == ELicenseType.SubscriptionActivation ||
                licenseType == ELicenseType.SubscriptionCloudActivation ||
                licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                licenseType == ELicenseType.SubscriptionComputerKey ||
                licenseType == ELicenseType.SubscriptionFloatingActivation ||
                licenseType == ELicenseType.SubscriptionFloatingComputerKey) == true ? true : false;
            return ret;
        }

        /// <summary>
        /// Parses the license key to check if it is a cloud license.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public bool IsLicenseKeyACloudLicense(string licenseKey)
        {
            return IsLicenseKeyCloudLicense(licenseKey);
        }
        /// <summary>
        /// Parses the license key to check if it is a cloud license.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            ELicenseType licenseType = GetLicenseTypeFromKey(licenseKey);
            var ret = (licenseType == ELicenseType.TrialCloudActivation ||
                    licenseType == ELicenseType.TrialCloudComputerKey ||
                    licenseType == ELicenseType.SubscriptionCloudActivation ||
                    licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                    licenseType == ELicenseType.PermanentCloudActivation ||
                    licenseType == ELicenseType.PermanentCloudComputerKey) == true ? true : false;
            return ret;
        }

        /// <summary>
        /// Parses the license type to check if it is a floating license.
        /// </summary>
        /// <param name="licenseType">The QLM license type.</param>
        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeFloatingLicense(licenseType);
        }
        /// <summary>
        /// Parses the license type to check if it is a floating license.
        /// </summary>
        /// <param name="licenseType">The QLM license type.</param>
        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
        {
            var ret = (licenseType == ELicenseType.TrialFloatingActivation ||
                    licenseType == ELicenseType.TrialFloatingComputerKey ||
                    licenseType == ELicenseType.SubscriptionFloatingActivation || 
                    licenseType == ELicenseType.SubscriptionFloatingComputerKey || 
                    licenseType == ELicenseType.PermanentFloatingActivation ||
                    licenseType == ELicenseType.PermanentFloatingComputerKey) == true ? true : false;
            return ret;
        }

        /// <summary>
        /// Parses the license key to check if it is a floating license.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public bool IsLicenseKeyAFloatingLicense(string licenseKey)
        {
            return IsLicenseKeyFloatingLicense(licenseKey);
        }
        /// <summary>
        /// Parses the license key to check if it is a floating license.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            ELicenseType licenseType = GetLicenseTypeFromKey(licenseKey);
            var ret = (licenseType == ELicenseType.TrialFloatingActivation ||
                    licenseType == ELicenseType.TrialFloatingComputerKey ||
                    licenseType == ELicenseType.SubscriptionFloatingActivation ||
                    licenseType == ELicenseType.SubscriptionFloatingComputerKey ||
                    licenseType == ELicenseType.PermanentFloatingActivation ||
                    licenseType == ELicenseType.PermanentFloatingComputerKey) == true ? true : false;
            return ret;
        }

        /// <summary>
        /// Parses the license type to check if it is a permanent license.
        /// </summary>
        /// <param name="licenseType">The QLM license type.</param>
        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
        {
            return IsLicenseTypePermanentLicense(licenseType);
        }
        /// <summary>
        /// Parses the license type to check if it is a permanent license.
        /// </summary>
        /// <param name="licenseType">The QLM license type.</param>
        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
            // Permanent types include PermanentGeneric. No model mapping above produces it, so it
            // is only found in keys.
            var ret = (licenseType == ELicenseType.Activation ||
                licenseType == ELicenseType.PermanentCloudActivation ||
                licenseType == ELicenseType.PermanentCloudComputerKey ||
                licenseType == ELicenseType.PermanentComputerKey ||
                licenseType == ELicenseType.PermanentFloatingActivation ||
                licenseType == ELicenseType.PermanentFloatingComputerKey ||
                licenseType == ELicenseType.PermanentGeneric) == true ? true : false;
            return ret;
        }
        /// <summary>
        /// Parses the license key to check if it is a trial license.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public bool IsLicenseKeyATrialLicense(string licenseKey)
        {
            return IsLicenseKeyTrialLicense(licenseKey);
        }
        /// <summary>
        /// Parses the license key to check if it is a trial license.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            ELicenseType licenseType = GetLicenseTypeFromKey(licenseKey);
            var ret = IsLicenseTypeTrialLicense(licenseType);
            return ret;
        }
        /// <summary>
        /// Parses the license key to check if it is a subscription license.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
        {
            return IsLicenseKeySubscriptionLicense(licenseKey);
        }
        /// <summary>
        /// Parses the license key to check if it is a subscription license.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            ELicenseType licenseType = GetLicenseTypeFromKey(licenseKey);
            var ret = IsLicenseTypeSubscriptionLicense(licenseType);
            return ret;
        }
        /// <summary>
        /// Parses the license key to check if it is a permanent license.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public bool IsLicenseKeyAPermanentLicense(string licenseKey)
        {
            return IsLicenseKeyPermanentLicense(licenseKey);
        }
        /// <summary>
        /// Parses the license key to check if it is a permanent license.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public static bool IsLicenseKeyPermanentLicense(string licenseKey)
        {
            ELicenseType licenseType = GetLicenseTypeFromKey(licenseKey);
            var ret = IsLicenseTypePermanentLicense(licenseType);
            return ret;
        }

        /// <summary>
        /// Checks if the license model is supported in ApI version 6.
        /// </summary>
        /// <param name="licenseModel">The license model.</param>
        public static bool IsV6LicenseModel(ELicenseModel licenseModel)
        {
            foreach (ELicenseModel lmodel in v6LicenseModels)
            {
                if (licenseModel == lmodel)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the license type from a license key.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public ELicenseType GetALicenseTypeFromKey(string licenseKey)
        {
            return GetLicenseTypeFromKey(licenseKey);
        }
        /// <summary>
        /// Gets the license type from a license key.
        /// </summary>
        /// <param name="licenseKey">The QLM license key.</param>
        public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
        {
            ELicenseType licenseType = ELicenseType.Undefined;
            if (!string.IsNullOrEmpty(licenseKey))
            {
                char ch = licenseKey[0];
                try
                {
                    licenseType = (ELicenseType)ch;
                }
                catch
                {
                }
            }
            return licenseType;
        }

        /// <summary>
        /// Gets the engine version from a computer key.
        /// </summary>
        /// <param name="licenseModel">The license model.</param>
        /// <param name="computerKey">The computer key.</param>
        public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
        {
            string qlmVersion5 = "5.0.00";
            string qlmVersion = QLM_ENGINE_VERSION;
            if (String.IsNullOrEmpty(computerKey))
            {
                return String.Empty;
            }
            char ch = computerKey[0];
            try
            {
                ELicenseType licenseType = (ELicenseType)ch;
                switch (licenseModel)
                {
                    case ELicenseModel.trial_cloud:
                        return licenseType == ELicenseType.TrialCloudComputerKey ? qlmVersion : qlmVersion5;
                    case ELicenseModel.trial_floating:
                        return licenseType == ELicenseType.TrialFloatingComputerKey ? qlmVersion : qlmVersion5;
                    case ELicenseModel.trial:
                        return qlmVersion5;
                    case ELicenseModel.subscription_cloud:
                        return licenseType == ELicenseType.SubscriptionCloudComputerKey ? qlmVersion : qlmVersion5;
                    case ELicenseModel.subscription_floating:
                        return licenseType == ELicenseType.SubscriptionFloatingComputerKey ? qlmVersion : qlmVersion5;
                    case ELicenseModel.subscription:
                        return licenseType == ELicenseType.SubscriptionComputerKey ? qlmVersion : qlmVersion5;
                    case ELicenseModel.permanent_cloud:
                        return licenseType == ELicenseType.PermanentCloudComputerKey ? qlmVersion : qlmVersion5;
                    case ELicenseModel.permanent_floating:
                        return licenseType == ELicenseType.PermanentFloatingComputerKey ? qlmVersion : qlmVersion5;
                    case ELicenseModel.permanent:
                        return qlmVersion5;
                }
            }
            catch
            {
            }
            return qlmVersion5;
        }

        /// <summary>
        /// Check if QLM version is version 6 or higher.
        /// </summary>
        /// <param name="qlmVersion">The QLM version.</param>
        public static bool IsEngineVersion6OrHigher(string qlmVersion)
        {
            try
            {
                Version version6 = new Version(QLM_ENGINE_VERSION);
                Version version = new Version(qlmVersion);
                return (version >= version6);
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Gets the engine version from an activation key.
        /// </summary>
        /// <param name="licenseModel">The license model.</param>
        /// <param name="activationKey">The activation key.</param>
        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
        {
            string qlmVersion5 = "5.0.00";
            string qlmVersion = QLM_ENGINE_VERSION;
            if (String.IsNullOrEmpty(activationKey))
            {
                return String.Empty;
            }
            char ch = activationKey[0];
            try
            {
                ELicenseType licenseType = (ELicenseType)ch;
                switch (licenseModel)
                {
                    case ELicenseModel.trial_cloud:
                        return licenseType == ELicenseType.TrialCloudActivation? qlmVersion : qlmVersion5;
                    case ELicenseModel.trial_floating:
                        return licenseType == ELicenseType.TrialFloatingActivation ? qlmVersion : qlmVersion5;
                    case ELicenseModel.trial:
                        return qlmVersion5;
                    case ELicenseModel.subscription_cloud:
                        return licenseType == ELicenseType.SubscriptionCloudActivation ? qlmVersion : qlmVersion5;
                    case ELicenseModel.subscription_floating:
                        return licenseType == ELicenseType.SubscriptionFloatingActivation ? qlmVersion : qlmVersion5;
                    case ELicenseModel.subscription:
                        return licenseType == ELicenseType.SubscriptionActivation ? qlmVersion : qlmVersion5;
                    case ELicenseModel.permanent_cloud:
                        return licenseType == ELicenseType.PermanentCloudActivation ? qlmVersion : qlmVersion5;
                    case ELicenseModel.permanent_floating:
                        return licenseType == ELicenseType.PermanentFloatingActivation ? qlmVersion : qlmVersion5;
                    case ELicenseModel.permanent:
                        return qlmVersion5;
                }
            }
            catch
            {
            }
            return qlmVersion5;
        }

        /// <summary>
        /// To check if the license type does apply to the license model
        /// </summary>
        /// <param name="lt">the license type</param>
        /// <param name="lm">the license model</param>
        public bool LicenseTypeMatchesLicenseModel(
            ELicenseType lt,
            ELicenseModel lm
            )
        {
            switch (lm)
            {
                case ELicenseModel.trial_cloud:
                    return lt == ELicenseType.TrialCloudActivation ||
                        lt == ELicenseType.TrialCloudComputerKey;
                case ELicenseModel.trial_floating:
                    return lt == ELicenseType.TrialFloatingActivation ||
                        lt == ELicenseType.TrialFloatingComputerKey;
                case ELicenseModel.trial:
                    return lt == ELicenseType.TrialActivation
                        || lt == ELicenseType.TrialComputerKey
                        || lt == ELicenseType.Trial;
                case ELicenseModel.subscription_cloud:
                    return lt == ELicenseType.SubscriptionCloudActivation ||
                        lt == ELicenseType.SubscriptionCloudComputerKey;
                case ELicenseModel.subscription_floating:
                    return lt == ELicenseType.SubscriptionFloatingActivation ||
                        lt == ELicenseType.SubscriptionFloatingComputerKey;
                case ELicenseModel.subscription:
                    return lt == ELicenseType.SubscriptionActivation ||
                        lt == ELicenseType.SubscriptionComputerKey;
                case ELicenseModel.permanent_cloud:
                    return lt == ELicenseType.PermanentCloudActivation ||
                        lt == ELicenseType.PermanentCloudComputerKey;
                case ELicenseModel.permanent_floating:
                    return lt == ELicenseType.PermanentFloatingActivation ||
                        lt == ELicenseType.PermanentFloatingComputerKey;
                case ELicenseModel.permanent:
                    return lt == ELicenseType.Activation
                        || lt == ELicenseType.PermanentComputerKey;
            }
            return true;
        }

        public bool SimulateNoConnectivity
        {
            get
            {
                return simulateNoConnectivity;
            }
            set
            {
                simulateNoConnectivity = value;
            }
        }

        /// <summary>
        /// Internal license binding used in computer key string generation.
        /// This is the library binding and NOT the computer binding.
        /// Library binding is defined and fixed at compile time.
        /// It can be either computer name or network card or the value of 2
        /// is the internal library binding property is not needed in library computer identifier
        /// computation, in NetworkCardName binding mode for instance.
        /// </summary>
        public ELicenseBinding LicenseBinding
        {
            get
            {
                return licenseBinding;
            }
            set
            {
                licenseBinding = value;
            }
        }

        /// <summary>
        /// WindowsCommonDataFolder: the folder where license keys read from config files will be stored in CommonApplicationData folder.
        /// If empty, the license keys will stored in application data.
        /// </summary>
        public string StoreKeysCommonDataFolder
        {
            get
            {
                return storeKeysCommonDataFolder;
            }
            set
            {
                storeKeysCommonDataFolder = value;
            }
        }
        /// <summary>
        /// Windows common data file name: the file where activation and license keys are stored.
        /// If empty, default file name will be used.
        /// </summary>
        public string StoreKeysCommonDataFilename
        {
            get
            {
                return storeKeysCommonDataFilename;
            }
            set
            {
                storeKeysCommonDataFilename = value;
            }
        }

        /// <summary>
        /// Flag to set the order of reading the license keys, first from encrypted configuration files if true
        /// and default registy or configuration file. If false default location is read first.
        /// </summary>
        internal bool TryDecryptKeysFirst
        {
            get
            {
                return readKeysTryDecryptFirst;
            }
            set
            {
                readKeysTryDecryptFirst = value;
            }
        }

        public int CommunicationProtocolType
        {
            get
            {
                return communicationProtocolType;
            }
            set
            {
                communicationProtocolType = value;
                if (wsUtils != null)
                {
                    // The new protocol is pushed to an existing web-service helper at once. When
                    // wsUtils is not created yet, only the field is stored.
                    wsUtils.CommunicationProtocolType = value;
                    wsUtils.ConfigureCommunicationProtocol(communicationProtocolType);
                }
            }
        }

        // ----------------- License Operations -------------------
        public string EvaluationLicenseKey
        {
            get
            {
                return evaluationLicenseKey;
            }
            set
            {
                evaluationLicenseKey = value;
            }
        }
        #endregion

    }
}
