/*
 * Classifies license keys and types for QlmLicense. A key's type is the ELicenseType value whose
 * code is the key's first character, and the predicates below group those types into floating,
 * permanent, trial and subscription families. The engine version is inferred by checking whether a
 * key's type is the one that the given license model pairs with, which returns QLM_ENGINE_VERSION
 * or "5.0.00". The rest are settings properties that store a backing field or forward to the
 * wsUtils or qlmHardware helpers, plus helpers that compare keys, match hosted server URLs, cache
 * the computer type and declare delegate types for offline-period callbacks.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// These static fields are shared by every QlmLicense instance in the process.
        /// </summary>
        private static string qlmLogFile = string.Empty;
        private static StreamWriter qlmLogWriter = null;
        private static bool inTimerCallback = false;

        /// <summary>
        /// Models that count as version 6 are the floating and cloud variants of subscription,
        /// permanent and trial; the plain models and none are excluded.
        /// </summary>
        private static ELicenseModel[] v6LicenseModels = { ELicenseModel.subscription_floating, ELicenseModel.subscription_cloud,
                                                            ELicenseModel.permanent_floating, ELicenseModel.permanent_cloud,
                                                            ELicenseModel.trial_floating, ELicenseModel.trial_cloud };
        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
        {
			// The six floating types are the activation and computer key types of permanent,
			// subscription and trial. Any other value, including Undefined, gives false.
			switch (licenseType)
			{
				case ELicenseType.PermanentFloatingActivation:
				case ELicenseType.PermanentFloatingComputerKey:
				case ELicenseType.SubscriptionFloatingActivation:
				case ELicenseType.SubscriptionFloatingComputerKey:
				case ELicenseType.TrialFloatingActivation:
				case ELicenseType.TrialFloatingComputerKey:
					return true;
			}
			return false;
        }

        public bool IsLicenseKeyAFloatingLicense(string licenseKey)
        {
            return IsLicenseKeyFloatingLicense(licenseKey);
        }

        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            // Uses the same six floating types as IsLicenseTypeFloatingLicense, applied to the
            // type decoded from the key's first character. A null or empty key decodes to
            // Undefined and gives false.
            ELicenseType licenseType = GetLicenseTypeFromKey(licenseKey);
			switch (licenseType)
			{
				case ELicenseType.PermanentFloatingActivation:
				case ELicenseType.PermanentFloatingComputerKey:
				case ELicenseType.SubscriptionFloatingActivation:
				case ELicenseType.SubscriptionFloatingComputerKey:
				case ELicenseType.TrialFloatingActivation:
				case ELicenseType.TrialFloatingComputerKey:
					return true;
			}
			return false;
        }

        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
        {
            return IsLicenseTypePermanentLicense(licenseType);
        }

        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
			// Besides the permanent floating, cloud and computer key types, the plain Activation
			// type and PermanentGeneric also count as permanent.
			switch (licenseType)
			{
				case ELicenseType.Activation:
				case ELicenseType.PermanentCloudActivation:
				case ELicenseType.PermanentCloudComputerKey:
				case ELicenseType.PermanentComputerKey:
				case ELicenseType.PermanentFloatingActivation:
				case ELicenseType.PermanentFloatingComputerKey:
				case ELicenseType.PermanentGeneric:
					return true;
			}
			return false;
        }

        public bool IsLicenseKeyATrialLicense(string licenseKey)
        {
            return IsLicenseKeyTrialLicense(licenseKey);
        }

        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            // A null or empty key decodes to Undefined before the type check.
            return IsLicenseTypeTrialLicense(GetLicenseTypeFromKey(licenseKey));
        }

        public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
        {
            return IsLicenseKeySubscriptionLicense(licenseKey);
        }

        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            return IsLicenseTypeSubscriptionLicense(GetLicenseTypeFromKey(licenseKey));
        }

        public bool IsLicenseKeyAPermanentLicense(string licenseKey)
        {
            return IsLicenseKeyPermanentLicense(licenseKey);
        }

        public static bool IsLicenseKeyPermanentLicense(String licenseKey)
        {
            return IsLicenseTypePermanentLicense(GetLicenseTypeFromKey(licenseKey));
        }

        public static bool IsV6LicenseModel(ELicenseModel licenseModel)
        {
            // Linear scan of the six entries in v6LicenseModels.
            foreach (ELicenseModel v6Model in v6LicenseModels)
            {
                if (licenseModel == v6Model)
                    return true;
            }
            return false;
        }

        public ELicenseType GetALicenseTypeFromKey(string licenseKey)
        {
            return GetLicenseTypeFromKey(licenseKey);
        }

        public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
        {
            ELicenseType licenseType = ELicenseType.Undefined;
            if (!string.IsNullOrEmpty(licenseKey))
            {
                // Only the first character decides the type: its character code becomes the enum
                // value, so a key that starts with 'A' gives value 65. A code that matches no
                // member yields an unnamed value, and the floating and permanent checks here
                // return false for it.
                char keyAsciiChar = licenseKey[0];
                try
                {
                    licenseType = (ELicenseType)keyAsciiChar;
                }
                catch { }
            }
            return licenseType;
        }

        public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
        {
            const string v5 = "5.0.00";
            const string v6 = QLM_ENGINE_VERSION;

            // A null or empty key gives an empty string, which differs from the "5.0.00" returned
            // for keys that do not match.
            if (string.IsNullOrEmpty(computerKey))
            {
                return string.Empty;
            }

            char keyAsciiChar = computerKey[0];
            try
            {
                ELicenseType computerKeyLicenseType = (ELicenseType)keyAsciiChar;
                // A model that has a computer key type of its own returns QLM_ENGINE_VERSION only
                // when the key's type is exactly that type, for example subscription_cloud with a
                // SubscriptionCloudComputerKey key. Plain trial and plain permanent always give
                // "5.0.00", and models not listed fall through to the final return.
                switch (licenseModel)
                {
                    case ELicenseModel.trial_cloud:
                        if (computerKeyLicenseType == ELicenseType.TrialCloudComputerKey) 
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.trial_floating:
                        if (computerKeyLicenseType == ELicenseType.TrialFloatingComputerKey) 
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.trial:
                        return v5;

                    case ELicenseModel.subscription_cloud:
                        if (computerKeyLicenseType == ELicenseType.SubscriptionCloudComputerKey) 
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.subscription_floating:
                        if (computerKeyLicenseType == ELicenseType.SubscriptionFloatingComputerKey) 
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.subscription:
                        if (computerKeyLicenseType == ELicenseType.SubscriptionComputerKey) 
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.permanent_cloud:
                        if (computerKeyLicenseType == ELicenseType.PermanentCloudComputerKey) 
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.permanent_floating:
                        if (computerKeyLicenseType == ELicenseType.PermanentFloatingComputerKey) 
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.permanent:
                        return v5;
                }
            }
            catch { }

            return v5;
        }

        public static bool IsEngineVersion6OrHigher(string qlmVersion)
        {
            try
            {
                // System.Version compares component by component, so "5.0.00" parses as 5.0.0 and
                // sorts below any version with a higher major part. A null string, a single number
                // such as "6", or text that does not parse throws, is caught, and gives false.
                System.Version v6 = new System.Version(QLM_ENGINE_VERSION);
                System.Version qlmVersionSplit = new System.Version(qlmVersion);
                if (qlmVersionSplit >= v6)
                    return true;
            }
            catch { }
            return false;
        }

        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
        {
            const string v5 = "5.0.00";
            const string v6 = QLM_ENGINE_VERSION;

            // Works like GetEngineVersionFromComputerKey but tests each model's activation type
            // instead of its computer key type; an empty key again gives an empty string.
            if (string.IsNullOrEmpty(activationKey))
            {
                return string.Empty;
            }

            char keyAsciiChar = activationKey[0];
            try
            {
                ELicenseType computerKeyLicenseType = (ELicenseType)keyAsciiChar;
                switch (licenseModel)
                {
                    case ELicenseModel.trial_cloud:
                        if (computerKeyLicenseType == ELicenseType.TrialCloudActivation)
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.trial_floating:
                        if (computerKeyLicenseType == ELicenseType.TrialFloatingActivation)
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.trial:
                        return v5;

                    case ELicenseModel.subscription_cloud:
                        if (computerKeyLicenseType == ELicenseType.SubscriptionCloudActivation)
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.subscription_floating:
                        if (computerKeyLicenseType == ELicenseType.SubscriptionFloatingActivation)
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.subscription:
                        if (computerKeyLicenseType == ELicenseType.SubscriptionActivation)
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.permanent_cloud:
                        if (computerKeyLicenseType == ELicenseType.PermanentCloudActivation)
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.permanent_floating:
                        if (computerKeyLicenseType == ELicenseType.PermanentFloatingActivation)
                            return v6;
                        else
                            return v5;

                    case ELicenseModel.permanent:
                        return v5;
                }
            }
            catch { }

            return v5;
        }

        public bool LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm)
        {
            // Each model accepts its own activation and computer key types. Trial also accepts
            // plain Trial, and permanent accepts Activation and PermanentComputerKey but not
            // PermanentGeneric. The none model, or any model not listed, accepts every type, so
            // (PermanentGeneric, none) is true while (PermanentGeneric, permanent) is false.
            switch (lm)
            {
                case ELicenseModel.trial_cloud:
                    switch (lt)
                    {
                        case ELicenseType.TrialCloudActivation:
                        case ELicenseType.TrialCloudComputerKey:
                            return true;
                    }
                    return false;

                case ELicenseModel.trial_floating:
                    switch (lt)
                    {
                        case ELicenseType.TrialFloatingActivation:
                        case ELicenseType.TrialFloatingComputerKey:
                            return true;
                    }
                    return false;

                case ELicenseModel.trial:
                    switch (lt)
                    {
                        case ELicenseType.TrialActivation:
                        case ELicenseType.TrialComputerKey:
                        case ELicenseType.Trial:
                            return true;
                    }
                    return false;

                case ELicenseModel.subscription_cloud:
                    switch (lt)
                    {
                        case ELicenseType.SubscriptionCloudActivation:
                        case ELicenseType.SubscriptionCloudComputerKey:
                            return true;
                    }
                    return false;

                case ELicenseModel.subscription_floating:
                    switch (lt)
                    {
                        case ELicenseType.SubscriptionFloatingActivation:
                        case ELicenseType.SubscriptionFloatingComputerKey:
                            return true;
                    }
                    return false;

                case ELicenseModel.subscription:
                    switch (lt)
                    {
                        case ELicenseType.SubscriptionActivation:
                        case ELicenseType.SubscriptionComputerKey:
                            return true;
                    }
                    return false;

                case ELicenseModel.permanent_cloud:
                    switch (lt)
                    {
                        case ELicenseType.PermanentCloudActivation:
                        case ELicenseType.PermanentCloudComputerKey:
                            return true;
                    }
                    return false;

                case ELicenseModel.permanent_floating:
                    switch (lt)
                    {
                        case ELicenseType.PermanentFloatingActivation:
                        case ELicenseType.PermanentFloatingComputerKey:
                            return true;
                    }
                    return false;

                case ELicenseModel.permanent:
                    switch (lt)
                    {
                        case ELicenseType.Activation:
                        case ELicenseType.PermanentComputerKey:
                            return true;
                    }
                    return false;

                case ELicenseModel.none:
                default:
                    return true;
            }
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

        public String StoreKeysCommonDataFolder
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
        public String StoreKeysCommonDataFilename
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

        internal bool ReadKeysTryDecryptFirst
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

                // The value is always stored in the field. It is pushed to wsUtils, and the
                // protocol reconfigured, only when wsUtils exists at the time of the set.
                if (wsUtils != null)
                {
                    wsUtils.CommunicationProtocolType = value;
                    wsUtils.ConfigureCommunicationProtocol(communicationProtocolType);
                }
            }
        }

        public String EvaluationLicenseKey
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

        public String UniqueSystemIdentifierExceptions
        {
            get
            {
                // Kept on qlmHardware rather than on this object, so reads return whatever that
                // helper holds.
                return qlmHardware.UniqueSystemIdentifierExceptions;
            }
            set
            {
                qlmHardware.UniqueSystemIdentifierExceptions = value;
            }
        }

        public string LicenseFilePath
        {
            get { return licenseFilePath; }
            set { licenseFilePath = value; }
        }
        
        public string ProductPropertiesFilePath
        {
            get { return productPropertiesFilePath; }
            set { productPropertiesFilePath = value; }
        }

        public static void LogInfo(int eventID, string module, string message)
        {
            // Shorthand for LogEvent with the information event type.
            LogEvent(EVENTLOG_INFORMATION_TYPE, eventID, module, message);
        }

        /// <summary>
        /// Host names are matched as substrings of lower-cased URLs, so an entry only matches if it
        /// is written in lower case.
        /// </summary>
        private static string[] hostedServers = new string[] {
            "hosted-main.example",
            "hosted1.example",
            "hosted2.example",
            "hosted3.example",
            "hosted4.example",
            "hosted5.example",
            "hosted-dr.example",
            "hosted-dr2.example",
            "hosted-dr3.example",
            "hosted-dr4.example",
            "hosted-dr5.example"
        };

        public static string[] HostedServers
        {
            // The live array is returned, so a caller's changes affect IsBratelorHostedServer.
            get { return hostedServers; }
        }

        public string LicenseBindingPerFeature
        {
            get
            {
                return licenseBindingPerFeature;
            }
            set
            {
                licenseBindingPerFeature = value;
            }
        }

        public bool EnableLicenseServerRedirectCaching
        {
            // Read and written directly on wsUtils; this object keeps no copy.
            get { return wsUtils.EnableLicenseServerRedirectCaching; }
            set { wsUtils.EnableLicenseServerRedirectCaching = value; }
        }

        public int MaxServerSideValidationFrequency
        {
            get
            {
                return maxServerSideValidationFrequency;
            }
            set
            {
                maxServerSideValidationFrequency = value;
            }
        }
        public bool EnforceServerSideValidationFrequency
        {
            get
            {
                return enforceServerSideValidationFrequency;
            }
            set
            {
                enforceServerSideValidationFrequency = value;
            }
        }

        public static bool IsBratelorHostedServer(string serverUrl)
        {
            if (!string.IsNullOrEmpty(serverUrl))
            {
                string url = serverUrl.ToLower();

                foreach (string surl in HostedServers)
                {
                    if (url.Contains(surl))
                        return true;
                }
            }
            return false;
        }

        public static bool AreLicenseKeysEqual(string key1, string key2)
        {
            // Two null or empty keys count as equal, and exactly one empty key counts as unequal.
            if (string.IsNullOrEmpty(key1) && string.IsNullOrEmpty(key2))
                return true;
            if (string.IsNullOrEmpty(key1))
                return false;
            if (string.IsNullOrEmpty(key2))
                return false;

            // Hyphens are removed before trimming and the comparison ignores case, so "ab12-cd34"
            // equals "AB12CD34 "; spaces inside a key still count.
            key1 = key1.Replace("-", "").Trim();
            key2 = key2.Replace("-", "").Trim();

            return string.Compare(key1, key2, true) == 0 ? true : false;
        }

        /// <summary>
        /// Return the current computer type running QLM
        /// </summary>
        private EComputerType DetermineComputerType()
        {
            // The hardware probe runs only while the cached value is still the unknown member;
            // once it is set, later calls reuse it.
            if (myComputerType == EComputerType.Unkown)
            {
                QlmHardware _qlmHardware = new QlmHardware();
                myComputerType = (_qlmHardware.RunningOnVM()) ? EComputerType.VirutalMachine : EComputerType.PhysicalComputer;
            }
            return myComputerType;
        }

        public delegate void OfflinePeriodExceeded_EventHandler(object sender, OfflinePeriodExceeded_EventArgs e);

        /// <summary>
        /// StdCall fixes how native code calls a function pointer made from this delegate, and the
        /// event data is passed by reference.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void QlmOfflinePeriodExceededCallback(ref IOfflinePeriodExceeded_EventArgs e);

        /// <summary>
        /// Delegate type for a callback that returns a native handle as an IntPtr.
        /// </summary>
        internal delegate IntPtr NativeHandleGetter();
    }
}
