/*
 * Classifies license keys and license types, reading a key's type from its first character only.
 * Static predicates sort that type into cloud, floating, permanent, trial and subscription groups,
 * and the instance methods with "A" or "GetA" in their names forward to them. It also works out
 * whether a computer key or activation key belongs to engine version 5 or 6 under a given license
 * model, and checks whether a type fits a model. The rest is properties over private fields, some
 * forwarding to hardware or web-service helper objects, a hosted-server URL check and a key
 * comparison that ignores hyphens and case.
 */
using System;
using System.Diagnostics;
using System.Security;
using QlmLicenseLib.Vm;
using System.Xml.XPath;

using QlmUtils.Data;
namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region -- Public Static Methods --

        // ReSharper disable once UnusedMethodReturnValue.Global
        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            // The key's type comes only from its first character, so two keys that start with the
            // same character always get the same answer here.
            var lt = GetLicenseTypeFromKey(licenseKey);
            return lt == ELicenseType.TrialCloud || lt == ELicenseType.TrialCloud2 ||
                   lt == ELicenseType.PermanentCloud || lt == ELicenseType.SupportServicesMaintenanceCloud ||
                   lt == ELicenseType.SubscriptionCloud || lt == ELicenseType.SubscriptionCloud2;
        }

        /// <summary>
        /// Instance wrapper over the static check, for callers that hold an IQlmLicense object
        /// rather than the class.
        /// </summary>
        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeFloatingLicense(licenseType);
        }

        // ReSharper disable once UnusedMember.Global
        // ReSharper disable once MemberCanBePrivate.Global
        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
        {
            // True only for the six floating types listed, including both trial generations and
            // both subscription generations; any other value, including Invalid, gives false.
            return licenseType == ELicenseType.TrialFloating || licenseType == ELicenseType.TrialFloating2 ||
                   licenseType == ELicenseType.PermanentFloating || licenseType == ELicenseType.SubscriptionFloating ||
                   licenseType == ELicenseType.SubscriptionFloating2 || 
                   licenseType == ELicenseType.SupportServicesMaintenanceFloating;
        }

        // ReSharper disable once UnusedMethodReturnValue.Global
        public bool IsLicenseKeyAFloatingLicense(string licenseKey)
        {
            return IsLicenseKeyFloatingLicense(licenseKey);
        }

        /// <summary>
        /// A null or empty key becomes Invalid in GetLicenseTypeFromKey and so is reported as not
        /// floating.
        /// </summary>
        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            var lt = GetLicenseTypeFromKey(licenseKey);
            return IsLicenseTypeFloatingLicense(lt);
        }

        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
        {
            return IsLicenseTypePermanentLicense(licenseType);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
            // The permanent group is decided by this explicit list, not by the type's name, so
            // adding a new type needs an edit here for it to count.
            return licenseType == ELicenseType.Trial || licenseType == ELicenseType.PermanentCloud ||
                   licenseType == ELicenseType.PermanentFloating || licenseType == ELicenseType.Permanent ||
                   licenseType == ELicenseType.SupportServicesMaintenance ||
                   licenseType == ELicenseType.SupportServicesMaintenanceCloud ||
                   licenseType == ELicenseType.SupportServicesMaintenanceFloating;
        }

        // ReSharper disable once UnusedMethodReturnValue.Global
        public bool IsLicenseKeyATrialLicense(string licenseKey)
        {
            return IsLicenseKeyTrialLicense(licenseKey);
        }

        // ReSharper disable once UnusedMember.Global
        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            // IsLicenseTypeTrialLicense and IsLicenseTypeSubscriptionLicense are called but not
            // shown here; these key-based checks only add the first-character lookup in front of
            // them.
            var lt = GetLicenseTypeFromKey(licenseKey);
            return IsLicenseTypeTrialLicense(lt);
        }

        public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
        {
            return IsLicenseKeySubscriptionLicense(licenseKey);
        }

        // ReSharper disable once UnusedMethodReturnValue.Global
        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            var lt = GetLicenseTypeFromKey(licenseKey);
            return IsLicenseTypeSubscriptionLicense(lt);
        }

        // ReSharper disable once UnusedMethodReturnValue.Global
        public bool IsLicenseKeyAPermanentLicense(string licenseKey)
        {
            return IsLicenseKeyPermanentLicense(licenseKey);
        }

        // ReSharper disable once UnusedMember.Global
        public static bool IsLicenseKeyPermanentLicense(string licenseKey)
        {
            var lt = GetLicenseTypeFromKey(licenseKey);
            return IsLicenseTypePermanentLicense(lt);
        }

        /// <summary>
        /// Linear scan of the v6LicenseModels collection; any model not in it, including none, is
        /// reported as not v6.
        /// </summary>
        public static bool IsV6LicenseModel(ELicenseModel licenseModel)
        {
            foreach (ELicenseModel v6Model in v6LicenseModels)
            {
                if (licenseModel == v6Model)
                {
                    return true;
                }
            }

            return false;
        }

        public ELicenseType GetALicenseTypeFromKey(string licenseKey)
        {
            return GetLicenseTypeFromKey(licenseKey);
        }

        /// <summary>
        /// Never throws: a null or empty key, or a conversion that throws, leaves the result as
        /// Invalid.
        /// </summary>
        public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
        {
            var lt = ELicenseType.Invalid;

            if (!String.IsNullOrEmpty(licenseKey))
            {
                // Only the first character is read; the rest of the key plays no part in the type.
                char lc = licenseKey[0];
                try
                {
                    // The character's numeric code is converted straight to the enum value with
                    // that number; the cast itself does not check that the value is a defined
                    // member.
                    lt = (ELicenseType) lc;
                }
                catch
                {
                    // ignored 
                }
            }

            return lt;
        }

        // ReSharper disable once UnusedMember.Global
        public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
        {
            // Both helpers return these as strings, so callers compare or parse them (see
            // IsEngineVersion6OrHigher) rather than receiving a Version.
            const string v5EngineVersion = "5.0.0.0";
            const string v6EngineVersion = "6.0.0.0";

            if (String.IsNullOrEmpty(computerKey))
                return String.Empty;

            char lc = computerKey[0];
            try
            {
                var lt = (ELicenseType)lc;

                switch (licenseModel)
                {
                    case ELicenseModel.subscription_cloud:
                        return lt == ELicenseType.SubscriptionCloud2 ? v6EngineVersion : v5EngineVersion;
                    case ELicenseModel.subscription:
                        return lt == ELicenseType.SupportServicesMaintenance ? v6EngineVersion : v5EngineVersion;
                    case ELicenseModel.subscription_floating:
                        return lt == ELicenseType.SubscriptionFloating2 ? v6EngineVersion : v5EngineVersion;
                    case ELicenseModel.permanent_cloud:
                        return lt == ELicenseType.SupportServicesMaintenanceCloud ? v6EngineVersion : v5EngineVersion;
                    case ELicenseModel.permanent:
                        // The permanent and none models always give version 5, whatever the key's
                        // first character.
                        return v5EngineVersion;
                    case ELicenseModel.permanent_floating:
                        return lt == ELicenseType.SupportServicesMaintenanceFloating ? v6EngineVersion : v5EngineVersion;
                    case ELicenseModel.none:
                        return v5EngineVersion;
                    case ELicenseModel.trial_floating:
                        return lt == ELicenseType.TrialFloating2 ? v6EngineVersion : v5EngineVersion;
                    case ELicenseModel.trial_cloud:
                        return lt == ELicenseType.TrialCloud2 ? v6EngineVersion : v5EngineVersion;
                }
            }
            catch
            {
                // ignored 
            }

            // Reached for any model not listed in the switch, and when the conversion throws.
            return v5EngineVersion;
        }

        // ReSharper disable once UnusedMember.Global
        public static bool IsEngineVersion6OrHigher(string qlmVersion)
        {
            // A null or malformed string makes the Version constructor throw; the catch turns that
            // into false.
            try
            {
                var v6 = new Version("6.0.0.0");
                return new Version(qlmVersion) >= v6;
            }
            catch
            {
                // ignored 
            }

            return false;
        }

        // ReSharper disable once UnusedMember.Global
        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
        {
            const string v5EngineVersion = "5.0.0.0";
            const string v6EngineVersion = "6.0.0.0";

            // Same empty-key rule as GetEngineVersionFromComputerKey: String.Empty, not a version.
            if (String.IsNullOrEmpty(activationKey))
                return String.Empty;

            char lc = activationKey[0];
            try
            {
                var lt = (ELicenseType)lc;

                // Unlike the computer-key check, an activation key counts as version 6 when its
                // first character converts to the base type of the model (PermanentCloud,
                // SubscriptionCloud, TrialFloating and so on), not the second-generation or
                // support-services form.
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        return v5EngineVersion;
                    case ELicenseModel.permanent_cloud:
                        return lt == ELicenseType.PermanentCloud
                            ? v6EngineVersion
                            : v5EngineVersion;
                    case ELicenseModel.permanent_floating:
                        return lt == ELicenseType.PermanentFloating
                            ? v6EngineVersion
                            : v5EngineVersion;
                    case ELicenseModel.none:
                        return v5EngineVersion;
                    case ELicenseModel.subscription:
                        return lt == ELicenseType.Subscription
                            ? v6EngineVersion
                            : v5EngineVersion;
                    case ELicenseModel.subscription_cloud:
                        return lt == ELicenseType.SubscriptionCloud
                            ? v6EngineVersion
                            : v5EngineVersion;
                    case ELicenseModel.subscription_floating:
                        return lt == ELicenseType.SubscriptionFloating
                            ? v6EngineVersion
                            : v5EngineVersion;
                    case ELicenseModel.trial_floating:
                        return lt == ELicenseType.TrialFloating
                            ? v6EngineVersion
                            : v5EngineVersion;
                    case ELicenseModel.trial_cloud:
                        return lt == ELicenseType.TrialCloud
                            ? v6EngineVersion
                            : v5EngineVersion;
                }
            }
            catch
            {
                // ignored 
            }

            // Default for unlisted models and for a failed conversion.
            return v5EngineVersion;
        }

        #endregion

        // ReSharper disable once UnusedMember.Global
        public bool LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm)
        {
            // Each model accepts a fixed set of types; for example subscription accepts
            // Subscription or SupportServicesMaintenance, so Permanent under subscription gives
            // false.
            switch (lm)
            {
                case ELicenseModel.trial_cloud:
                    return lt == ELicenseType.TrialCloud || lt == ELicenseType.TrialCloud2;
                case ELicenseModel.trial_floating:
                    return lt == ELicenseType.TrialFloating || lt == ELicenseType.TrialFloating2;
                case ELicenseModel.trial:
                    return lt == ELicenseType.Trial || lt == ELicenseType.PermanentCloud ||
                           lt == ELicenseType.PermanentFloating || lt == ELicenseType.SubscriptionCloud ||
                           lt == ELicenseType.SubscriptionFloating || lt == ELicenseType.SubscriptionCloud2 ||
                           lt == ELicenseType.SubscriptionFloating2;
                case ELicenseModel.subscription_cloud:
                    return lt == ELicenseType.SubscriptionCloud || lt == ELicenseType.SubscriptionCloud2;
                case ELicenseModel.subscription_floating:
                    return lt == ELicenseType.SubscriptionFloating || lt == ELicenseType.SubscriptionFloating2;
                case ELicenseModel.subscription:
                    return lt == ELicenseType.Subscription || lt == ELicenseType.SupportServicesMaintenance;
                case ELicenseModel.permanent_cloud:
                    return lt == ELicenseType.PermanentCloud || lt == ELicenseType.SupportServicesMaintenanceCloud;
                case ELicenseModel.permanent_floating:
                    return lt == ELicenseType.PermanentFloating || lt == ELicenseType.SupportServicesMaintenanceFloating;
                case ELicenseModel.permanent:
                    return lt == ELicenseType.Permanent || lt == ELicenseType.SupportServicesMaintenance;
            }

            // Models with no case here, such as none, accept every type, Invalid included.
            return true;
        }

        // ReSharper disable once UnusedMethodReturnValue.Local
        private EComputerType DetermineComputerType()
        {
            // Lazy cache: the hardware check runs only while the field still holds Invalid; after
            // the first call the stored type is returned without running it again.
            if (myComputerType == EComputerType.Invalid)
            {
                var hw = new QlmHardware();
                // A new QlmHardware object is built for this one check rather than using the
                // qlmHardware field.
                myComputerType = hw.RunningOnVM() ? EComputerType.Laptop : EComputerType.Desktop;
            }

            return myComputerType;
        }

        public bool SimulateNoConnectivity
        {
            get { return simulateNoConnectivity; }
            set { simulateNoConnectivity = value; }
        }

        public ELicenseBinding LicenseBinding
        {
            get { return licenseBinding; }
            set { licenseBinding = value; }
        }

        public string StoreKeysCommonDataFolder
        {
            get { return storeKeysCommonDataFolder; }
            set { storeKeysCommonDataFolder = value; }
        }

        public string StoreKeysCommonDataFilename
        {
            get { return storeKeysCommonDataFilename; }
            set { storeKeysCommonDataFilename = value; }
        }

        // ReSharper disable once InconsistentNaming
        internal bool ReadKeysTryDecryptFirst
        {
            get { return readKeysTryDecryptFirst; }
            set { readKeysTryDecryptFirst = value; }
        }

        /// <summary>
        /// Changing the protocol must also reach the web-service helper, or requests would keep the
        /// previous protocol.
        /// </summary>
        public int CommunicationProtocolType
        {
            get { return communicationProtocolType; }
            set
            {
                // The field is written first so the value is kept even when wsUtils is null; in
                // that case only the field holds it.
                communicationProtocolType = value;
                if (wsUtils != null)
                {
                    wsUtils.CommunicationProtocolType = value;
                    // The helper's property is set before ConfigureCommunicationProtocol is
                    // called, and both receive the same value.
                    wsUtils.ConfigureCommunicationProtocol(communicationProtocolType);
                }
            }
        }

        public string EvaluationLicenseKey
        {
            get { return evaluationLicenseKey; }
            set { evaluationLicenseKey = value; }
        }

        /// <summary>
        /// No field of its own: reads and writes go straight to the qlmHardware object, so that
        /// object must exist before this property is used.
        /// </summary>
        public string UniqueSystemIdentifierExceptions
        {
            get => qlmHardware.UniqueSystemIdentifierExceptions;
            set => qlmHardware.UniqueSystemIdentifierExceptions = value;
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

        // ReSharper disable once InconsistentNaming
        // ReSharper disable once MemberCanBePrivate.Global
        public static void LogInfo(int eventID, string module, string message)
        {
            // Thin wrapper that fixes the entry type to Information; the event ID, module and
            // message pass through to LogEvent unchanged.
            LogEvent(EventLogEntryType.Information, eventID, module, message);
        }

        /// <summary>
        /// Read-only property with no setter; it exposes the static hostedServers array itself,
        /// which IsBratelorHostedServer scans.
        /// </summary>
        public static string[] HostedServers
        {
            get => hostedServers;
        }

        public string LicenseBindingPerFeature
        {
            get => licenseBindingPerFeature;
            set => licenseBindingPerFeature = value;
        }

        // ReSharper disable once InconsistentNaming
        public bool EnableLicenseServerRedirectCaching
        {
            // Stored on wsUtils, not on this object, so the value lives as long as that helper and
            // wsUtils must be set before either accessor is used.
            get => wsUtils.EnableLicenseServerRedirectCaching;
            set => wsUtils.EnableLicenseServerRedirectCaching = value;
        }

        // ReSharper disable once InconsistentNaming
        public int MaxServerSideValidationFrequency
        {
            // Plain backing-field property; nothing in this file reads or checks the value, so its
            // range is not enforced here.
            get => maxServerSideValidationFrequency;
            set => maxServerSideValidationFrequency = value;
        }

        // ReSharper disable once InconsistentNaming
        public bool EnforceServerSideValidationFrequency
        {
            get => enforceServerSideValidationFrequency;
            set => enforceServerSideValidationFrequency = value;
        }

        // ReSharper disable once UnusedMember.Global
        // ReSharper disable once InconsistentNaming
        public static bool IsBratelorHostedServer(string serverUrl)
        {
            // A null or empty URL is never counted as a hosted server.
            if (!string.IsNullOrEmpty(serverUrl))
            {
                // Only the URL is lowercased, so a match needs each hostedServers entry to be
                // stored in lower case already.
                string lowerServerUrl = serverUrl.ToLower();
                string[] hs = HostedServers;
                for (var i = 0; i < hs.Length; i++)
                {
                    string server = hs[i];
                    // Substring match, not equality: for example a URL whose lowercase form
                    // contains an entry anywhere, including in its path or query, counts as
                    // hosted.
                    if (lowerServerUrl.Contains(server))
                        return true;
                }
            }

            return false;
        }

        public static bool AreLicenseKeysEqual(string key1, string key2)
        {
            // Null and empty are treated the same, so null compared with "" is equal, while an
            // empty key against any non-empty key is not.
            if (string.IsNullOrEmpty(key1) && string.IsNullOrEmpty(key2)) return true;

            if (string.IsNullOrEmpty(key1)) return false;

            if (string.IsNullOrEmpty(key2)) return false;

            // Hyphens are removed before trimming, so "ab-cd" and "ABCD " both become comparable
            // as "abcd"/"ABCD" and match below.
            key1 = key1.Replace("-", "").Trim();
            key2 = key2.Replace("-", "").Trim();

            // Case-insensitive comparison under the current culture; spaces inside the key are
            // kept and still take part in the comparison.
            return String.Compare(key1, key2, ignoreCase: true) == 0;
        }
    }
}
