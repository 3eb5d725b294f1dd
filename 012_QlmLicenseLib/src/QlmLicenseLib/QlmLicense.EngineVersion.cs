/*
 * Maps an activation key and a license model to an engine version string, checks whether a license
 * type fits a license model, and exposes settings of the partial QlmLicense class. Most of the
 * settings are plain wrappers over private fields. GetEngineVersionFromActivationKey reads the
 * key's first character as a license type. For subscription, floating and cloud models it picks
 * the activation version only when that type is the model's activation variant.
 * CommunicationProtocolType is the one setter with side effects: it pushes its value to the
 * web-service helper when one exists.
 */
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Static, so no instance is needed; the result is one of two strings resolved from message
        /// keys, or the empty string.
        /// </summary>
        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
        {
            string result = string.Empty;
            string standardVersion = MessageKeys.Resolve(188588);
            string activationVersion = MessageKeys.Resolve(188581);
            // A key that KeyFormatValidator treats as numeric returns the empty result at once,
            // before any character is decoded.
            bool isNumberic = KeyFormatValidator.IsNumeric(activationKey);
            if (isNumberic)
            {
                return result;
            }

            // The decoded first character is cast straight to ELicenseType; a value outside the
            // enum stays as it is, fails every comparison below and so yields the standard
            // version.
            ELicenseType licenseType = (ELicenseType)KeyDecoder.GetCharAt(activationKey, 0);
            switch (licenseModel)
            {
                // Permanent, trial and any unlisted model give the standard version whatever type
                // the key carries.
                case ELicenseModel.permanent:
                    result = standardVersion;
                    break;
                case ELicenseModel.trial:
                    result = standardVersion;
                    break;
                case ELicenseModel.subscription:
                    // Example: a subscription model with a key whose first character decodes to
                    // SubscriptionActivation gives the activation version, while
                    // SubscriptionComputerKey or any other type gives the standard one.
                    result = licenseType == ELicenseType.SubscriptionActivation ? activationVersion : standardVersion;
                    break;
                case ELicenseModel.permanent_floating:
                    result = licenseType == ELicenseType.PermanentFloatingActivation ? activationVersion : standardVersion;
                    break;
                case ELicenseModel.trial_floating:
                    result = licenseType == ELicenseType.TrialFloatingActivation ? activationVersion : standardVersion;
                    break;
                case ELicenseModel.subscription_floating:
                    result = licenseType == ELicenseType.SubscriptionFloatingActivation ? activationVersion : standardVersion;
                    break;
                case ELicenseModel.permanent_cloud:
                    result = licenseType == ELicenseType.PermanentCloudActivation ? activationVersion : standardVersion;
                    break;
                case ELicenseModel.trial_cloud:
                    result = licenseType == ELicenseType.TrialCloudActivation ? activationVersion : standardVersion;
                    break;
                case ELicenseModel.subscription_cloud:
                    result = licenseType == ELicenseType.SubscriptionCloudActivation ? activationVersion : standardVersion;
                    break;
                default:
                    result = standardVersion;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Each model accepts exactly its own activation type and its own computer-key type, so a
        /// key issued for one model is rejected under another.
        /// </summary>
        public bool LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm)
        {
            bool f;
            switch (lm)
            {
                // No model, and any value not listed, places no restriction, so every license type
                // matches.
                case ELicenseModel.none:
                    f = true;
                    break;
                case ELicenseModel.permanent:
                    f = lt == ELicenseType.Activation || lt == ELicenseType.PermanentComputerKey;
                    break;
                case ELicenseModel.trial:
                    // Trial is the only model that accepts a third type, the plain Trial type
                    // alongside its activation and computer-key forms.
                    f = lt == ELicenseType.TrialActivation || lt == ELicenseType.TrialComputerKey || lt == ELicenseType.Trial;
                    break;
                case ELicenseModel.subscription:
                    f = lt == ELicenseType.SubscriptionActivation || lt == ELicenseType.SubscriptionComputerKey;
                    break;
                case ELicenseModel.permanent_floating:
                    f = lt == ELicenseType.PermanentFloatingActivation || lt == ELicenseType.PermanentFloatingComputerKey;
                    break;
                case ELicenseModel.trial_floating:
                    f = lt == ELicenseType.TrialFloatingActivation || lt == ELicenseType.TrialFloatingComputerKey;
                    break;
                case ELicenseModel.subscription_floating:
                    f = lt == ELicenseType.SubscriptionFloatingActivation || lt == ELicenseType.SubscriptionFloatingComputerKey;
                    break;
                case ELicenseModel.permanent_cloud:
                    f = lt == ELicenseType.PermanentCloudActivation || lt == ELicenseType.PermanentCloudComputerKey;
                    break;
                case ELicenseModel.trial_cloud:
                    f = lt == ELicenseType.TrialCloudActivation || lt == ELicenseType.TrialCloudComputerKey;
                    break;
                case ELicenseModel.subscription_cloud:
                    f = lt == ELicenseType.SubscriptionCloudActivation || lt == ELicenseType.SubscriptionCloudComputerKey;
                    break;
                default:
                    f = true;
                    break;
            }
            return f;
        }

        public bool SimulateNoConnectivity { get => simulateNoConnectivity; set => simulateNoConnectivity = value; }

        public ELicenseBinding LicenseBinding { get => licenseBinding; set => licenseBinding = value; }

        public string StoreKeysCommonDataFolder { get => storeKeysCommonDataFolder; set => storeKeysCommonDataFolder = value; }

        public string StoreKeysCommonDataFilename { get => storeKeysCommonDataFilename; set => storeKeysCommonDataFilename = value; }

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
                // The field is always updated; the helper is updated and reinitialized only when
                // wsUtils already exists, so setting this earlier changes only the stored value.
                communicationProtocolType = value;
                if (wsUtils != null)
                {
                    wsUtils.CommunicationProtocolType = value;
                    // Initialize runs after the helper's own property has been set, and receives
                    // the same new value.
                    WebServiceProtocolInitializer.Initialize(wsUtils, communicationProtocolType);
                }
            }
        }

        public string EvaluationLicenseKey { get => evaluationLicenseKey; set => evaluationLicenseKey = value; }

        /// <summary>
        /// Keeps no field of its own: both reads and writes go straight to qlmHardware, so that
        /// object must exist before either accessor is used.
        /// </summary>
        public string UniqueSystemIdentifierExceptions
        {
            get
            {
                return qlmHardware.UniqueSystemIdentifierExceptions;
            }
            set
            {
                qlmHardware.UniqueSystemIdentifierExceptions = value;
            }
        }

        public string LicenseFilePath { get => licenseFilePath; set => licenseFilePath = value; }
    }
}
