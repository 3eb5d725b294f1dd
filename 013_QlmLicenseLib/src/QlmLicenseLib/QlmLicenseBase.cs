/*
 * Sorts licenses into overlapping families (trial, subscription, cloud, floating, permanent)
 * through pairs of methods: an instance method that forwards to a separate checker, and a static
 * method that tests whether an ELicenseType is in a fixed set. Static methods that take a key
 * string first turn it into an ELicenseType with LicenseKeyParser.GetLicenseType and then run the
 * same kind of set test. The families overlap, so one type can pass several checks. For example,
 * SubscriptionFloatingActivation passes both the subscription test and the floating test.
 */
namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Forwards to LicenseTypeChecker.IsTrialLicense and does not call the static list in
        /// IsLicenseTypeTrialLicense.
        /// </summary>
        public bool IsLicenseTypeATrialLicense(ELicenseType licenseType)
        {
            return ((LicenseTypeChecker.IsTrialLicense(licenseType)));
        }
        public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
        {
            // The plain Trial value counts, as do seven Trial-prefixed variants. Any value outside
            // these eight, including every Permanent and Subscription type, returns false.
            return ((licenseType == ELicenseType.Trial
                || licenseType == ELicenseType.TrialActivation
                || licenseType == ELicenseType.TrialCloudActivation
                || licenseType == ELicenseType.TrialCloudComputerKey
                || licenseType == ELicenseType.TrialComputerKey
                || licenseType == ELicenseType.TrialComputerName
                || licenseType == ELicenseType.TrialFloatingActivation
                || licenseType == ELicenseType.TrialFloatingComputerKey));
        }
        public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType)
        {
            return ((SubscriptionTypeChecker.IsSubscriptionLicense(licenseType)));
        }
        public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
        {
            // Six Subscription-prefixed types count. This set has no plain Subscription value,
            // unlike the trial set, which includes plain Trial.
            return ((licenseType == ELicenseType.SubscriptionActivation
                || licenseType == ELicenseType.SubscriptionCloudActivation
                || licenseType == ELicenseType.SubscriptionCloudComputerKey
                || licenseType == ELicenseType.SubscriptionComputerKey
                || licenseType == ELicenseType.SubscriptionFloatingActivation
                || licenseType == ELicenseType.SubscriptionFloatingComputerKey));
        }
        public bool IsLicenseKeyACloudLicense(string licenseKey)
        {
            return ((CloudKeyChecker.IsCloudLicense(licenseKey)));
        }
        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            // Cloud status depends only on the parsed type. For example, a key that parses to
            // TrialCloudComputerKey returns true here, and that type also passes
            // IsLicenseTypeTrialLicense.
            ELicenseType licenseType = LicenseKeyParser.GetLicenseType(licenseKey);
            return ((licenseType == ELicenseType.PermanentCloudActivation
                || licenseType == ELicenseType.PermanentCloudComputerKey
                || licenseType == ELicenseType.SubscriptionCloudActivation
                || licenseType == ELicenseType.SubscriptionCloudComputerKey
                || licenseType == ELicenseType.TrialCloudActivation
                || licenseType == ELicenseType.TrialCloudComputerKey));
        }
        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType)
        {
            return ((FloatingTypeChecker.IsFloatingLicense(licenseType)));
        }
        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
        {
            return ((licenseType == ELicenseType.PermanentFloatingActivation
                || licenseType == ELicenseType.PermanentFloatingComputerKey
                || licenseType == ELicenseType.SubscriptionFloatingActivation
                || licenseType == ELicenseType.SubscriptionFloatingComputerKey
                || licenseType == ELicenseType.TrialFloatingActivation
                || licenseType == ELicenseType.TrialFloatingComputerKey));
        }
        public bool IsLicenseKeyAFloatingLicense(string licenseKey)
        {
            return ((FloatingKeyChecker.IsFloatingLicense(licenseKey)));
        }
        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            // The six types compared below are the same six as in IsLicenseTypeFloatingLicense, so
            // the result equals calling that method on the parsed type.
            ELicenseType licenseType = LicenseKeyParser.GetLicenseType(licenseKey);
            return ((licenseType == ELicenseType.PermanentFloatingActivation
                || licenseType == ELicenseType.PermanentFloatingComputerKey
                || licenseType == ELicenseType.SubscriptionFloatingActivation
                || licenseType == ELicenseType.SubscriptionFloatingComputerKey
                || licenseType == ELicenseType.TrialFloatingActivation
                || licenseType == ELicenseType.TrialFloatingComputerKey));
        }
        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
        {
            return ((PermanentTypeChecker.IsPermanentLicense(licenseType)));
        }
        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
            // Plain Activation and PermanentGeneric count as permanent, along with the five
            // Permanent-prefixed cloud, computer-key and floating types, for seven values in all.
            return ((licenseType == ELicenseType.Activation
                || licenseType == ELicenseType.PermanentCloudActivation
                || licenseType == ELicenseType.PermanentCloudComputerKey
                || licenseType == ELicenseType.PermanentComputerKey
                || licenseType == ELicenseType.PermanentFloatingActivation
                || licenseType == ELicenseType.PermanentFloatingComputerKey
                || licenseType == ELicenseType.PermanentGeneric));
        }
        public bool IsLicenseKeyATrialLicense(string licenseKey)
        {
            // Passes the raw key string to ComputerKeyHasher.IsTrialLicense, without first parsing
            // it through LicenseKeyParser as the static key methods do.
            return ((ComputerKeyHasher.IsTrialLicense(licenseKey)));
        }
    }
}
