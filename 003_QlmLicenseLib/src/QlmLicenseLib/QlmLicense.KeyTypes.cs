/*
 * Classifies licence keys and licence types by reading the first character of a key as an
 * ELicenseType value. GetLicenseTypeFromKey is the single decoding step. The key checks call it,
 * then test the decoded type against fixed sets of enum members, and the instance methods forward
 * to their static counterparts. GetEngineVersionFromComputerKey combines the decoded type with an
 * ELicenseModel to choose between two strings from ResourceStringLookup.
 */
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// True only for the six floating types, trial, subscription and permanent alike, in both
        /// activation and computer-key forms. A null or empty key decodes to Undefined and so
        /// returns false.
        /// </summary>
        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            var license = GetLicenseTypeFromKey(licenseKey);

            return license == ELicenseType.TrialFloatingActivation ||
                   license == ELicenseType.SubscriptionFloatingActivation ||
                   license == ELicenseType.PermanentFloatingComputerKey ||
                   license == ELicenseType.SubscriptionFloatingComputerKey ||
                   license == ELicenseType.PermanentFloatingActivation ||
                   license == ELicenseType.TrialFloatingComputerKey;
        }

        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
        {
            return IsLicenseTypePermanentLicense(licenseType);
        }

        /// <summary>
        /// Seven members count as permanent, including plain Activation and PermanentGeneric. Any
        /// other value, Undefined included, yields false.
        /// </summary>
        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
            if (licenseType == ELicenseType.Activation ||
                licenseType == ELicenseType.PermanentCloudActivation ||
                licenseType == ELicenseType.PermanentCloudComputerKey ||
                licenseType == ELicenseType.PermanentComputerKey ||
                licenseType == ELicenseType.PermanentFloatingActivation ||
                licenseType == ELicenseType.PermanentFloatingComputerKey ||
                licenseType == ELicenseType.PermanentGeneric)
                return true;

            return false;
        }

        public bool IsLicenseKeyATrialLicense(string licenseKey)
        {
            return IsLicenseKeyTrialLicense(licenseKey);
        }

        /// <summary>
        /// Trial and subscription membership is decided by IsLicenseTypeTrialLicense and
        /// IsLicenseTypeSubscriptionLicense, so these key checks follow whatever those methods
        /// define.
        /// </summary>
        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            var license = GetLicenseTypeFromKey(licenseKey);

            return IsLicenseTypeTrialLicense(license);
        }

        public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
        {
            return IsLicenseKeySubscriptionLicense(licenseKey);
        }

        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            var license = GetLicenseTypeFromKey(licenseKey);

            return IsLicenseTypeSubscriptionLicense(license);
        }

        /// <summary>
        /// Goes through the instance wrapper, so it gives the same result as the static
        /// IsLicenseKeyPermanentLicense.
        /// </summary>
        public bool IsLicenseKeyAPermanentLicense(string licenseKey)
        {
            var licenseType = GetLicenseTypeFromKey(licenseKey);
            return IsLicenseTypeAPermanentLicense(licenseType);
        }

        public static bool IsLicenseKeyPermanentLicense(string licenseKey)
        {
            var license = GetLicenseTypeFromKey(licenseKey);

            return IsLicenseTypePermanentLicense(license);
        }

        /// <summary>
        /// Linear scan of v6LicenseModels that returns true on the first equal entry, and false
        /// when none matches or the array is empty.
        /// </summary>
        public static bool IsV6LicenseModel(ELicenseModel licenseModel)
        {
            var models = v6LicenseModels;
            for (int i = 0; i < models.Length; i++)
            {
                var model = models[i];
                if (licenseModel == model)
                    return true;
            }

            return false;
        }

        public ELicenseType GetALicenseTypeFromKey(string licenseKey)
        {
            return QlmLicense.GetLicenseTypeFromKey(licenseKey);
        }

        /// <summary>
        /// A null or empty key gives Undefined. Otherwise the first character's code becomes the
        /// enum value, so a key starting with 'A' yields the value 65, which need not be a named
        /// member.
        /// </summary>
        public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
        {
            var licenseType = ELicenseType.Undefined;
            if (!string.IsNullOrEmpty(licenseKey))
            {
                var type = licenseKey[0];
                try
                {
                    licenseType = (ELicenseType)type;
                }
                catch
                {
                }
            }

            return licenseType;
        }

        public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
        {
            // These are the two possible results. klmvx is returned only when the key's type is
            // the computer-key form that matches the model, and klmv5 otherwise.
            var klmv5 = ResourceStringLookup.jkz(74348);
            var klmvx = ResourceStringLookup.jkz(74327);
            // A null or empty key returns an empty string rather than either candidate.
            if (string.IsNullOrEmpty(computerKey))
                return string.Empty;

            var type = computerKey[0];
            try
            {
                var licenseType = (ELicenseType)type;
                switch (licenseModel)
                {
                    // The trial and permanent models return klmv5 whatever the key's type.
                    case ELicenseModel.trial:
                        return klmv5;
                    case ELicenseModel.trial_cloud:
                        return licenseType == ELicenseType.TrialCloudComputerKey ? klmvx : klmv5;
                    case ELicenseModel.trial_floating:
                        return licenseType == ELicenseType.TrialFloatingComputerKey ? klmvx : klmv5;
                    case ELicenseModel.subscription:
                        return licenseType == ELicenseType.SubscriptionComputerKey ? klmvx : klmv5;
                    case ELicenseModel.subscription_cloud:
                        return licenseType == ELicenseType.SubscriptionCloudComputerKey ? klmvx : klmv5;
                    case ELicenseModel.subscription_floating:
                        return licenseType == ELicenseType.SubscriptionFloatingComputerKey ? klmvx : klmv5;
                    case ELicenseModel.permanent:
                        return klmv5;
                    case ELicenseModel.permanent_cloud:
                        return licenseType == ELicenseType.PermanentCloudComputerKey ? klmvx : klmv5;
                    case ELicenseModel.permanent_floating:
                        return licenseType == ELicenseType.PermanentFloatingComputerKey ? klmvx : klmv5;
                }
            }
            catch
            {
            }

            // Reached for any model not listed in the switch, and also returns klmv5.
            return klmv5;
        }
    }
}
