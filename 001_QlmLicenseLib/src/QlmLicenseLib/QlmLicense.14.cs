using System;
using System.IO;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
#region Deprecated. Done with custom License Model
        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public bool IsLicenseKeyAFloatingLicense(string licenseKey)
        {
            return IsLicenseKeyFloatingLicense(licenseKey);
        }
        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            // Only the first character of the key decides its type. The rest of the key is never
            // read here.
            ELicenseType type = GetLicenseTypeFromKey(licenseKey);
            switch (type)
            {
                // Only these six types count as floating. Cloud and non-floating types of the same
                // family return false.
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.PermanentFloatingComputerKey:
                case ELicenseType.SubscriptionFloatingActivation:
                case ELicenseType.SubscriptionFloatingComputerKey:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.TrialFloatingComputerKey:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
        {
            return IsLicenseTypePermanentLicense(licenseType);
        }

        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
            switch (licenseType)
            {
                // PermanentGeneric and Activation count as permanent alongside the floating and
                // cloud permanent kinds. Every trial, subscription or unmatched type returns
                // false.
                case ELicenseType.PermanentGeneric:
                case ELicenseType.Activation:
                case ELicenseType.PermanentComputerKey:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.PermanentCloudActivation:
                case ELicenseType.PermanentFloatingComputerKey:
                case ELicenseType.PermanentCloudComputerKey:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public bool IsLicenseKeyATrialLicense(string licenseKey)
        {
            return IsLicenseKeyTrialLicense(licenseKey);
        }

        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            // A null or empty key reaches the type check as ELicenseType.Undefined.
            ELicenseType nLicenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            return QlmLicense.IsLicenseTypeTrialLicense(nLicenseType);
        }

        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
        {
            return IsLicenseKeySubscriptionLicense(licenseKey);
        }

        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            ELicenseType nLicenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            return QlmLicense.IsLicenseTypeSubscriptionLicense(nLicenseType);
        }

        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public bool IsLicenseKeyAPermanentLicense(string licenseKey)
        {
            return IsLicenseKeyPermanentLicense(licenseKey);
        }

        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public static bool IsLicenseKeyPermanentLicense(string licenseKey)
        {
            ELicenseType nLicenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            return QlmLicense.IsLicenseTypePermanentLicense(nLicenseType);
        }


        // static members defined here, so there is no runtime overhead 
        // allocating them each time a Qlm instance is created.
        private static ELicenseModel[] v6LicenseModels = {
            ELicenseModel.subscription_floating,
            ELicenseModel.subscription_cloud,
            ELicenseModel.permanent_floating,
            ELicenseModel.permanent_cloud,
            ELicenseModel.trial_floating,
            ELicenseModel.trial_cloud,
        };

        /// <summary>
        /// Indicates if the license model passed in is a V6 license model.
        /// </summary>
        public static bool IsV6LicenseModel(ELicenseModel licenseModel)
        {
            // Linear scan over the six V6 models. The plain trial, subscription and permanent
            // models, and none, are not V6.
            foreach (ELicenseModel lm in v6LicenseModels)
            {
                if (licenseModel == lm)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Obsolete. Do not use. Return the license type associated with the license key.
        /// </summary>
        /// <param name="licenseKey">Obsolete. Do not use.</param>
        public ELicenseType GetALicenseTypeFromKey(string licenseKey)
        {
            return QlmLicense.GetLicenseTypeFromKey(licenseKey);
        }

        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
        {
            // A null or empty key yields Undefined without touching the string.
            ELicenseType retVal = ELicenseType.Undefined;
            if (string.IsNullOrEmpty(licenseKey) == false)
            {
                char ch = licenseKey[0];
                try
                {
                    // Casting to an enum does not check that the value names a defined member. A
                    // first character outside ELicenseType gives an unnamed value rather than
                    // Undefined, and the catch rarely matters.
                    retVal = (ELicenseType)ch;
                }
                catch
                {
                }
            }
            return retVal;
        }

        /// <summary>
        /// Find the engine version that is required for the license model and computer key provided. This is helpful when trying to determine if the engine should handle a computer key.
        /// </summary>
        /// <param name="licenseModel">The license model associated with the computer key.</param>
        /// <param name="computerKey">The computerkey.</param>
        /// <returns>The engine version in string format.</returns>
        public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
        {
            // These locals shadow nothing outside this method. A null or empty key returns ""
            // rather than "5.0.00", so callers can tell "no key" from "old engine".
            const string v_before_6_engine_version = "5.0.00";
            const string QLM_ENGINE_VERSION = "6.0.00";

            if (string.IsNullOrEmpty(computerKey))
                return string.Empty;

            char ch = computerKey[0];
            try
            {
                ELicenseType lt = (ELicenseType)ch;

                // For example, model permanent_floating with a key whose first character is
                // PermanentFloatingComputerKey gives "6.0.00". The same model with any other first
                // character gives "5.0.00".
                switch (licenseModel)
                {
                    case ELicenseModel.trial_cloud:
                        return (lt == ELicenseType.TrialCloudComputerKey) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    case ELicenseModel.trial_floating:
                        return (lt == ELicenseType.TrialFloatingComputerKey) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    // Plain trial and plain permanent are always pre-6 whatever the key holds.
                    // Plain subscription can still be "6.0.00" when the key type matches.
                    case ELicenseModel.trial:
                        return v_before_6_engine_version;

                    case ELicenseModel.subscription_cloud:
                        return (lt == ELicenseType.SubscriptionCloudComputerKey) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    case ELicenseModel.subscription_floating:
                        return (lt == ELicenseType.SubscriptionFloatingComputerKey) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    case ELicenseModel.subscription:
                        return (lt == ELicenseType.SubscriptionComputerKey) ? QLM_ENGINE_VERSION : v_before_6_engine_version;

                    case ELicenseModel.permanent_cloud:
                        return (lt == ELicenseType.PermanentCloudComputerKey) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    case ELicenseModel.permanent_floating:
                        return (lt == ELicenseType.PermanentFloatingComputerKey) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    case ELicenseModel.permanent:
                        return v_before_6_engine_version;
                }
            }
            catch
            {
            }

            // Models with no case here, none included, fall through to "5.0.00".
            return v_before_6_engine_version;
        }

        /// <summary>
        /// Find out if the engine version is 6 or higher.
        /// </summary>
        /// <param name="qlmVersion">An 4 part version string that identifies the engine version. Only the first 3 parts are important.</param>
        /// <returns>True if the engine version is 6 or higher, false otherwise.</returns>
        public static bool IsEngineVersion6OrHigher(string qlmVersion)
        {
            try
            {
                // System.Version compares part by part, so "10.0.1" is higher than "6.0.00" even
                // though it sorts lower as text.
                System.Version qlmV1 = new System.Version(QLM_ENGINE_VERSION);
                // A null, one-part (such as "6") or non-numeric string throws here and the method
                // reports false.
                System.Version qlmV2 = new System.Version(qlmVersion);
                return qlmV2 >= qlmV1;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Find the engine version that is required for the license model and activation key provided. This is helpful when trying to determine if the engine should handle an activation key.
        /// </summary>
        /// <param name="licenseModel">The license model associated with the activation key.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <returns>The engine version in string format.</returns>
        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
        {
            const string v_before_6_engine_version = "5.0.00";
            const string QLM_ENGINE_VERSION = "6.0.00";

            if (string.IsNullOrEmpty(activationKey))
                return string.Empty;

            char ch = activationKey[0];
            try
            {
                // Same first-character rule as the computer-key variant, but matched against
                // activation types.
                ELicenseType lt = (ELicenseType)ch;

                switch (licenseModel)
                {
                    case ELicenseModel.trial_cloud:
                        return (lt == ELicenseType.TrialCloudActivation) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    case ELicenseModel.trial_floating:
                        return (lt == ELicenseType.TrialFloatingActivation) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    // Plain trial and plain permanent never map to "6.0.00" here either.
                    case ELicenseModel.trial:
                        return v_before_6_engine_version;

                    case ELicenseModel.subscription_cloud:
                        return (lt == ELicenseType.SubscriptionCloudActivation) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    case ELicenseModel.subscription_floating:
                        return (lt == ELicenseType.SubscriptionFloatingActivation) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    case ELicenseModel.subscription:
                        return (lt == ELicenseType.SubscriptionActivation) ? QLM_ENGINE_VERSION : v_before_6_engine_version;

                    case ELicenseModel.permanent_cloud:
                        return (lt == ELicenseType.PermanentCloudActivation) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    case ELicenseModel.permanent_floating:
                        return (lt == ELicenseType.PermanentFloatingActivation) ? QLM_ENGINE_VERSION : v_before_6_engine_version;
                    case ELicenseModel.permanent:
                        return v_before_6_engine_version;
                }
            }
            catch
            {
            }

            return v_before_6_engine_version;
        }

        /// <summary>
        /// Compares 2 license types. Find out if they are consistent with the license model.
        /// </summary>
        /// <param name="lt">License Type</param>
        /// <param name="lm">License model</param>
        /// <returns>True if license type is consistent with license model, false otherwise.</returns>
        public bool LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm)
        {
            // Each model accepts only its own activation and computer-key types. Plain trial also
            // accepts Trial, and plain permanent accepts Activation but not PermanentGeneric.
            switch (lm)
            {
                case ELicenseModel.trial_cloud:
                    switch (lt)
                    {
                        case ELicenseType.TrialCloudActivation:
                        case ELicenseType.TrialCloudComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.trial_floating:
                    switch (lt)
                    {
                        case ELicenseType.TrialFloatingActivation:
                        case ELicenseType.TrialFloatingComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.trial:
                    switch (lt)
                    {
                        case ELicenseType.TrialActivation:
                        case ELicenseType.TrialComputerKey:
                        case ELicenseType.Trial:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.subscription_cloud:
                    switch (lt)
                    {
                        case ELicenseType.SubscriptionCloudActivation:
                        case ELicenseType.SubscriptionCloudComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.subscription_floating:
                    switch (lt)
                    {
                        case ELicenseType.SubscriptionFloatingActivation:
                        case ELicenseType.SubscriptionFloatingComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.subscription:
                    switch (lt)
                    {
                        case ELicenseType.SubscriptionActivation:
                        case ELicenseType.SubscriptionComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.permanent_cloud:
                    switch (lt)
                    {
                        case ELicenseType.PermanentCloudActivation:
                        case ELicenseType.PermanentCloudComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.permanent_floating:
                    switch (lt)
                    {
                        case ELicenseType.PermanentFloatingActivation:
                        case ELicenseType.PermanentFloatingComputerKey:
                            return true;
                        default:
                            return false;
                    }
                case ELicenseModel.permanent:
                    switch (lt)
                    {
                        case ELicenseType.Activation:
                        case ELicenseType.PermanentComputerKey:
                            return true;
                        default:
                            return false;
                    }
                // none and any model without a case accept every license type.
                case ELicenseModel.none:
                default:
                    return true;
            }
        }
#endregion // Deprecated. Done with custom License Model.


        /// <summary>
        /// For unit tests - do not use.
        /// </summary>
        public bool SimulateNoConnectivity
        {
            set { simulateNoConnectivity = value; }
            get { return simulateNoConnectivity; }
        }

        /// <summary>
        /// For library integrators or QLM employee usage. It indicates whether voucher codes represent specific
        /// licenses (quantity of 1) or licenses packs with a specific quantity of licenses.
        /// The legacy mode was license packs.
        /// </summary>
        public ELicenseBinding LicenseBinding
        {
            set { licenseBinding = value; }
            get { return licenseBinding; }
        }

        /// <summary>
        /// Indicates the common folder where license key(s) will attempt to be stored when StoreProtectedActivationKey is called.
        /// </summary>
        public string StoreKeysCommonDataFolder
        {
            set { storeKeysCommonDataFolder = value; }
            get { return storeKeysCommonDataFolder; }
        }

        /// <summary>
        /// Indicates the common filename where license key(s) will attempt to be stored when StoreProtectedActivationKey is called.
        /// </summary>
        public string StoreKeysCommonDataFilename
        {
            set { storeKeysCommonDataFilename = value; }
            get { return storeKeysCommonDataFilename; }
        }

        internal bool ReadKeysTryDecryptFirst
        {
            set { readKeysTryDecryptFirst = value; }
            get { return readKeysTryDecryptFirst; }
        }

        public int CommunicationProtocolType
        {
            set
            {
                // The value is always stored. It reaches wsUtils and reconfigures the protocol
                // only when wsUtils already exists.
                communicationProtocolType = value;
                if (wsUtils != null)
                {
                    wsUtils.CommunicationProtocolType = value;
                    wsUtils.ConfigureCommunicationProtocol(communicationProtocolType);
                }
            }
            get { return communicationProtocolType; }
        }

        /// <summary>
        /// Specify an Evaluation License Key. 
        /// When QLM engine is unable to find a license and the environment is not licensed, 
        /// the evaluation license key will be used. On Windows, it is not suggested to use this option because 
        /// it is not tamper proof.
        /// </summary>
        public string? EvaluationLicenseKey
        {
            get { return evaluationLicenseKey; }
            set { evaluationLicenseKey = value; }
        }

        /// <summary>
        /// To disable specific properties used to generate Unique System Identifiers, set this field. The fields 
        /// must be separated by semicolons. Valid options are: UUID, SERIAL, MANUFACTURER, MAC, PROCESSORID, CPU and SERVICETAG. 
        /// For example: to disable the UUID and MAC address, you would set this 
        /// field to "UUID; MAC". Default is "".
        /// </summary>
        public string? UniqueSystemIdentifierExceptions
        {
            get
            {
                // No local copy is kept. Reads and writes go straight to qlmHardware.
                return qlmHardware.UniqueSystemIdentifierExceptions;
            }
            set
            {
                qlmHardware.UniqueSystemIdentifierExceptions = value;
            }
        }


        /// <summary>
        /// Get or Set the file path to the license file (ie. &quot;.lic&quot;). 
        /// This takes precedence over storing / retrieving the license from other locations such as: 
        /// applications directories, user account folder, registry or application data folder.
        /// </summary>
        public string? LicenseFilePath
        {
            set { licenseFilePath = value; }
            get { return licenseFilePath; }
        }

        /// <summary>
        /// Get or Set the file path to the product properties file (ie. &quot;.qlm&quot;). 
        /// This takes precedence over other locations such as: 
        /// applications directories, user account folder, registry or application data folder.
        /// </summary>
        public string? ProductPropertiesFilePath
        {
            set { productPropertiesFilePath = value; }
            get { return productPropertiesFilePath; }
        }

        // Qlm log file support.
        private static string qlmLogFile = string.Empty;

        /// <summary>
        /// Static, so one writer and one file are shared by every instance in the process.
        /// </summary>
        private static StreamWriter? qlmLogWriter = null;
        private static bool inTimerCallback = false;

        public static void LogInfo(int eventID, string module, string message)
        {
            LogEvent(EQlmLogEventLevel.Info, eventID, module, message);
        }

        // Known Bratelor hosted servers.
        private static string[] hostedServers = {
            "hosted-main.example",
            "hosted1.example",
            "hosted2.example",
            "hosted3.example",
            "hosted4.example",
            "hosted5.example",
            "recovery.example",
            "recovery2.example",
            "recovery3.example",
            "recovery4.example",
            "recovery5.example",
            };

        /// <summary>
        /// Returns the same array instance that IsBratelorHostedServer scans, not a copy.
        /// </summary>
        public static string[] HostedServers
        {
            get
            {
                return hostedServers;
            }
        }

        /// <summary>
        /// Tell QLM engine to use a specific license binding, by feature.
        /// Format is: "Feature set:Feature ID:License binding |Feature set:Feature ID:License binding". For example, to tell
        /// QLM engine that Feature ID 2 should be bound to the Computer while it should be bound to Platform (ie. Windows by default) 
        /// for features 5 and 7, set the value of this property to "0:2:Computer|0:5|0:7".
        /// In addition, LicenseBindingIdentifier will be uniquely generated for each license shared through the {X-FloatingLicensing} header.
        /// In the above example, for a 1 user feature, 2 LicenseBindingIdentifiers will be used: one for feature 2 and one for features 5 and 7.
        /// To force the QLM engine to use the license binding from the license key and not from the product settings, 
        /// specify ELicenseBinding.License in the License.LicenseBinding property.
        /// </summary>
        public string LicenseBindingPerFeature
        {
            get { return licenseBindingPerFeature; }
            set { licenseBindingPerFeature = value; }
        }

        /// <summary>
        /// Set to true to indicate that redirect results from license retrieval retrieval and license activation
        /// will be cached for faster future access with the LicenseRetrieval_WithOfflineLicenseServerOption method.
        /// Default value is true.
        /// </summary>
        public bool EnableLicenseServerRedirectCaching
        {
            set
            {
                // There is no backing field. Both accessors need wsUtils to be non-null.
                wsUtils.EnableLicenseServerRedirectCaching = value;
            }
            get
            {
                return wsUtils.EnableLicenseServerRedirectCaching;
            }
        }


        /// <summary>
        /// Indicate the maximum allowed frequency (in days) to carry out the server side validation, 
        /// before the ValidatationError_EventHandler or
        /// ValidatationError_Callback methods are called.
        /// Set to 0 to disable this check, otherwise set to any positive
        /// number to indicate the maximum allowed frequency in days.
        /// </summary>
        public int MaxServerSideValidationFrequency
        {
            set
            {
                // Stored unvalidated. Zero disables the check as documented, and negative values
                // are kept as given.
                maxServerSideValidationFrequency = value;
            }
            get
            {
                return maxServerSideValidationFrequency;
            }
        }

        /// <summary>
        /// Indicate whether the ValidationError_EventHandler or
        /// ValidationError_Callback methods must be called when 
        /// the server side validation frequency is exceeded.
        /// The server side validation frequency must also be enabled 
        /// with MaxServerSideValidationFrequency equal or greater
        /// than zero before this property is utilized.
        /// </summary>
        public bool EnforceServerSideValidationFrequency
        {
            set
            {
                enforceServerSideValidationFrequency = value;
            }
            get
            {
                return enforceServerSideValidationFrequency;
            }
        }

        /// <summary>
        /// Indicates if the license server URL is a bratelor hosted server.
        /// </summary>
        /// <param name="serverUrl">The server URL</param>
        public static bool IsBratelorHostedServer(string serverUrl)
        {
            if (!string.IsNullOrEmpty(serverUrl))
            {
                // Lower-casing plus Contains is a substring test. A URL with "HOSTED1.example"
                // anywhere in it, including the path or a longer host name, is treated as hosted.
                string lcaseServerUrl = serverUrl.ToLower();
                foreach (string str in QlmLicense.HostedServers)
                {
                    if (lcaseServerUrl.Contains(str))
                        return true;
                }
            }
            return false;
        }

        public static bool AreLicenseKeysEqual(string key1, string key2)
        {
            // Two null or empty keys count as equal. Exactly one empty key never equals anything.
            if (string.IsNullOrEmpty(key1) && string.IsNullOrEmpty(key2))
                return true;
            if (string.IsNullOrEmpty(key1))
                return false;
            if (string.IsNullOrEmpty(key2))
                return false;

            // Dashes are removed before trimming and the compare ignores case, so "abcd-efgh"
            // equals " ABCDEFGH". Inner spaces are still significant.
            key1 = key1.Replace("-", "").Trim();
            key2 = key2.Replace("-", "").Trim();
            return (string.Compare(key1, key2, true) == 0);
        }

        private EComputerType GetComputerType()
        {
            // EUnknown marks "not probed yet". Once set to VM or Regular, the hardware probe never
            // runs again for this instance.
            if (myComputerType == EComputerType.EUnknown)
            {
                QlmHardware hardware = new QlmHardware();
                myComputerType = (hardware.RunningOnVM() ? EComputerType.EVirtualMachine : EComputerType.ERegular);
            }
            return myComputerType;
        }

        /// <summary>
        /// This method is called when the maximum offline period is sensed when using 
        /// QLM V6 floating licenses.
        /// sender will always be a QlmLicense component.
        /// </summary>
        public delegate void OfflinePeriodExceeded_EventHandler(object sender,
            OfflinePeriodExceeded_EventArgs e);

        /// <summary>
        /// This method is called when the maximum offline period is sensed when using 
        /// QLM V6 floating licenses. Refer to the sample programs to learn how
        /// to work with the callback functions.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void QlmOfflinePeriodExceededCallback(
            ref IOfflinePeriodExceeded_EventArgs e);

        internal delegate IntPtr NativeHandleProvider();
    }
}
