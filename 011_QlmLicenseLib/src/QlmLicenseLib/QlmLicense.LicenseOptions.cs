/*
 * Part of QlmLicense: a static helper that chooses between two version strings from a license
 * model and the first character of an activation key, and an instance check of whether a license
 * type fits a license model. Properties wrap private fields. CommunicationProtocolType also pushes
 * its value to the web service helper when one exists. UniqueSystemIdentifierExceptions has no
 * field of its own and reads and writes through the hardware object.
 */
namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Static and free of instance state. Returns an empty string for a null or empty key.
        /// Otherwise it returns one of two looked-up strings, and returns activationVersion only
        /// when the key's type is the Activation type belonging to the given model. For example,
        /// subscription_cloud with a key whose first value casts to SubscriptionCloudActivation
        /// gives activationVersion, while the same key with model subscription gives
        /// defaultVersion.
        /// </summary>
        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
        {
            string defaultVersion = StringTable.Lookup(435602);
            string activationVersion = StringTable.Lookup(435611);

            if (StringChecks.IsNullOrEmpty(activationKey))
            {
                return string.Empty;
            }

            try
            {
                // The cast is unchecked, so a value outside ELicenseType does not throw here; it
                // just matches no case and gives defaultVersion.
                ELicenseType licenseType = (ELicenseType)Holder456.GetCharAt(activationKey, 0);

                switch (licenseModel)
                {
                    // Permanent and trial return the default string whatever the key holds.
                    case ELicenseModel.permanent:
                        return defaultVersion;
                    case ELicenseModel.trial:
                        return defaultVersion;
                    case ELicenseModel.subscription:
                        return licenseType == ELicenseType.SubscriptionActivation ? activationVersion : defaultVersion;
                    case ELicenseModel.permanent_floating:
                        return licenseType == ELicenseType.PermanentFloatingActivation ? activationVersion : defaultVersion;
                    case ELicenseModel.trial_floating:
                        return licenseType == ELicenseType.TrialFloatingActivation ? activationVersion : defaultVersion;
                    case ELicenseModel.subscription_floating:
                        return licenseType == ELicenseType.SubscriptionFloatingActivation ? activationVersion : defaultVersion;
                    case ELicenseModel.permanent_cloud:
                        return licenseType == ELicenseType.PermanentCloudActivation ? activationVersion : defaultVersion;
                    case ELicenseModel.trial_cloud:
                        return licenseType == ELicenseType.TrialCloudActivation ? activationVersion : defaultVersion;
                    case ELicenseModel.subscription_cloud:
                        return licenseType == ELicenseType.SubscriptionCloudActivation ? activationVersion : defaultVersion;
                }
            }
            catch
            {
            }

            // Reached for models the switch does not list, such as none, and when reading the key
            // throws, because the catch swallows the error.
            return defaultVersion;
        }

        /// <summary>
        /// Each listed model accepts its own Activation and ComputerKey types, and trial also
        /// accepts plain Trial. For example, lt Trial with lm trial_cloud gives false.
        /// </summary>
        public bool LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm)
        {
            switch (lm)
            {
                // A model of none accepts every license type.
                case ELicenseModel.none:
                    return true;
                case ELicenseModel.permanent:
                    return lt == ELicenseType.Activation || lt == ELicenseType.PermanentComputerKey;
                case ELicenseModel.trial:
                    return lt == ELicenseType.TrialActivation || lt == ELicenseType.TrialComputerKey || lt == ELicenseType.Trial;
                case ELicenseModel.subscription:
                    return lt == ELicenseType.SubscriptionActivation || lt == ELicenseType.SubscriptionComputerKey;
                case ELicenseModel.permanent_floating:
                    return lt == ELicenseType.PermanentFloatingActivation || lt == ELicenseType.PermanentFloatingComputerKey;
                case ELicenseModel.trial_floating:
                    return lt == ELicenseType.TrialFloatingActivation || lt == ELicenseType.TrialFloatingComputerKey;
                case ELicenseModel.subscription_floating:
                    return lt == ELicenseType.SubscriptionFloatingActivation || lt == ELicenseType.SubscriptionFloatingComputerKey;
                case ELicenseModel.permanent_cloud:
                    return lt == ELicenseType.PermanentCloudActivation || lt == ELicenseType.PermanentCloudComputerKey;
                case ELicenseModel.trial_cloud:
                    return lt == ELicenseType.TrialCloudActivation || lt == ELicenseType.TrialCloudComputerKey;
                case ELicenseModel.subscription_cloud:
                    return lt == ELicenseType.SubscriptionCloudActivation || lt == ELicenseType.SubscriptionCloudComputerKey;
                // Model values not listed above are not rejected; they accept any type.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Plain field wrapper with no validation, like the other simple properties below.
        /// </summary>
        public bool SimulateNoConnectivity
        {
            get { return this.simulateNoConnectivity; }
            set { this.simulateNoConnectivity = value; }
        }

        public ELicenseBinding LicenseBinding
        {
            get { return this.licenseBinding; }
            set { this.licenseBinding = value; }
        }

        public string StoreKeysCommonDataFolder
        {
            get { return this.storeKeysCommonDataFolder; }
            set { this.storeKeysCommonDataFolder = value; }
        }

        public string StoreKeysCommonDataFilename
        {
            get { return this.storeKeysCommonDataFilename; }
            set { this.storeKeysCommonDataFilename = value; }
        }

        /// <summary>
        /// Internal, so only code in this assembly can read or change it.
        /// </summary>
        internal bool ReadKeysTryDecryptFirst
        {
            get { return this.readKeysTryDecryptFirst; }
            set { this.readKeysTryDecryptFirst = value; }
        }

        public int CommunicationProtocolType
        {
            get { return this.communicationProtocolType; }
            // The field is stored first, so the second helper call, which reads the field, sees
            // the new value. When wsUtils is null only the field changes, and this setter pushes
            // nothing to a wsUtils created later.
            set
            {
                this.communicationProtocolType = value;
                bool hasWebServiceUtils = this.wsUtils != null;
                if (hasWebServiceUtils)
                {
                    ProtocolTypeSetter.SetProtocolType(this.wsUtils, value);
                    ProtocolTypeUpdater.UpdateProtocolType(this.wsUtils, this.communicationProtocolType);
                }
            }
        }

        public string EvaluationLicenseKey
        {
            get { return this.evaluationLicenseKey; }
            set { this.evaluationLicenseKey = value; }
        }

        public string UniqueSystemIdentifierExceptions
        {
            // The getter and setter forward to qlmHardware through helper calls, so the value
            // always reflects that object's current state.
            get { return HardwareExceptionsGetter.GetExceptions(this.qlmHardware); }
            set { HardwareExceptionsSetter.SetExceptions(this.qlmHardware, value); }
        }

        /// <summary>
        /// Stored exactly as given; no path check or normalisation happens here.
        /// </summary>
        public string LicenseFilePath
        {
            get { return this.licenseFilePath; }
            set { this.licenseFilePath = value; }
        }
    }
}
