using System;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    /// <summary>
    /// Represents a license that can hold information gathered from license keys and also methods for generating net requests to download license keys.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        /// <summary>
        /// Returns true of the provided license model is a floating license model type.
        /// </summary>
        /// <param name="licenseModel">License Model.</param>
        /// <returns>True if the license model type is floating (includes trial, subscription and permanent floating license models).</returns>
        public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
        {
            // Only the three floating models count; any other value, including one with no named
            // constant, falls through to false.
            foreach (object o in new object[] { ELicenseModel.trial_floating, ELicenseModel.subscription_floating, ELicenseModel.permanent_floating })
            {
                // Each element is an enum boxed as object, so the cast unboxes it before the
                // comparison.
                if ((ELicenseModel)o != licenseModel)
                    continue;
                return true;
            }
            // Reached when no listed model matched.
            return false;
        }

        /// <summary>
        /// Returns true if the current license type is a cloud license type.
        /// </summary>
        /// <param name="licenseType">License Type para.</param>
        /// <returns>True if the license type is a cloud license type.</returns>
        public bool IsLicenseTypeACloudLicense(ELicenseType licenseType)
        {
            // The instance form delegates to CloudLicenseTypeChecker and does not itself use the
            // static list below, so a change to one set of cloud types must be mirrored in the
            // other to keep both answers equal.
            return CloudLicenseTypeChecker.IsCloudLicense(licenseType);
        }

        /// <summary>
        /// Returns true if the current license type a cloud license type.
        /// </summary>
        /// <param name="licenseType">License Type.</param>
        /// <returns>True if the license type is a cloud license type.</returns>
        public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
        {
            // Cloud types are the trial, subscription and permanent variants, each in a computer
            // key and an activation form, giving six values in all. Floating and non-cloud types
            // return false.
            foreach (object o in new object[] {ELicenseType.TrialCloudComputerKey, ELicenseType.TrialCloudActivation,
                    ELicenseType.SubscriptionCloudComputerKey, ELicenseType.SubscriptionCloudActivation,
                    ELicenseType.PermanentCloudComputerKey, ELicenseType.PermanentCloudActivation }
                )
            {
                if ((ELicenseType)o != licenseType)
                    continue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if the current license type is a trial type.
        /// </summary>
        /// <param name="licenseType">License Type para.</param>
        /// <returns>True if the license type is a trial type.</returns>
        public bool IsLicenseTypeATrialLicense(ELicenseType licenseType)
        {
            // The instance form delegates to LicenseTypeMatcher rather than the static list below,
            // so the two sets of trial types must be kept in step by hand.
            return LicenseTypeMatcher.IsTrialLicense(licenseType);
        }

        /// <summary>
        /// Returns true of the current licensetype is a trial type.
        /// </summary>
        /// <param name="licenseType">License Type.</param>
        /// <returns>True if the license type is types trial type.</returns>
        public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
        {
            // Trial covers every type whose name starts with Trial, including the cloud and
            // floating trials, so a type can be trial, cloud and floating at once.
            foreach (object o in new object[] { ELicenseType.Trial, ELicenseType.TrialActivation,
                          ELicenseType.TrialCloudActivation, ELicenseType.TrialCloudComputerKey,
                          ELicenseType.TrialComputerKey,
                          ELicenseType.TrialComputerName,
                          ELicenseType.TrialFloatingActivation,
                          ELicenseType.TrialFloatingComputerKey
            })
                if ((ELicenseType)o == licenseType) return true;
            // Any type not in the trial list, including every subscription and permanent type,
            // returns false.
            return false;
        }

        /// <summary>
        /// Returns true if the current license type is a subscription type.
        /// </summary>
        /// <param name="licenseType">License Type para.</param>
        /// <returns>True if the license type is a subscripton type.</returns>
        public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType)
        {
            // The instance form delegates to SubscriptionTypeChecker, so its answer only matches
            // the static list below while both hold the same subscription types.
            return SubscriptionTypeChecker.IsSubscriptionLicense(licenseType);
        }

        /// <summary>
        /// Returns true of the current licensetype is a subscription type.
        /// </summary>
        /// <param name="licenseType">License Type.</param>
        /// <returns>True if the license type is types subscription type.</returns>
        public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
        {
            // Six subscription types are listed: the activation and computer key forms, each
            // plain, cloud and floating.
            foreach (object o in new object[] { 
	              ELicenseType.SubscriptionActivation, ELicenseType.SubscriptionCloudActivation, ELicenseType.SubscriptionCloudComputerKey,
	              ELicenseType.SubscriptionComputerKey,ELicenseType.SubscriptionFloatingActivation, ELicenseType.SubscriptionFloatingComputerKey })
                if ((ELicenseType)o == licenseType) return true;
            return false;
        }

        /// <summary>
        /// Returns true of the key provided is a cloud license key type
        /// </summary>
        /// <param name="licenseKey">License key to check</param>
        /// <returns>True if the license key is a cloud license key.</returns>
        public bool IsLicenseKeyACloudLicense(string licenseKey)
        {
            // The instance form delegates to CloudLicenseKeyChecker, and the static form parses
            // the key itself, so the two paths are kept apart.
            return CloudLicenseKeyChecker.IsCloudLicenseKey(licenseKey);
        }

        /// <summary>
        /// Returns true of the key provided is a cloud license key type
        /// </summary>
        /// <param name="licenseKey">License key to check</param>
        /// <returns>True if the license key is a cloud license key.</returns>
        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            // The key is classified only through the type that LicenseKeyParser detects, so any
            // key the parser maps to a non-cloud type returns false.
            var licenseType = LicenseKeyParser.DetectLicenseType(licenseKey);
            // These are the same six cloud types that IsLicenseTypeCloudLicense lists, so both
            // checks must change together.
            return licenseType == ELicenseType.TrialCloudComputerKey || licenseType == ELicenseType.TrialCloudActivation || licenseType == ELicenseType.SubscriptionCloudComputerKey
                   || licenseType == ELicenseType.SubscriptionCloudActivation || licenseType == ELicenseType.PermanentCloudComputerKey
                   || licenseType == ELicenseType.PermanentCloudActivation;
        }

        /// <summary>
        /// Returns true if the current license type is a floating type.
        /// </summary>
        /// <param name="licenseType">License Type para.</param>
        /// <returns>True if the license type is a floating type.</returns>
        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType)
        {
            // The instance form delegates to FloatingLicenseTypeChecker, separately from the
            // static list below.
            return FloatingLicenseTypeChecker.IsFloatingLicense(licenseType);
        }

        /// <summary>
        /// Returns true if the current license type a floating license type.
        /// </summary>
        /// <param name="licenseType">License Type.</param>
        /// <returns>True if the license type is a floating license type.</returns>
        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
        {
            // The six floating types are the computer key and activation forms for trial,
            // subscription and permanent licences.
            foreach (object o in new object[] { ELicenseType.TrialFloatingComputerKey, ELicenseType.TrialFloatingActivation, 
			 ELicenseType.SubscriptionFloatingActivation, ELicenseType.SubscriptionFloatingComputerKey,
                ELicenseType.PermanentFloatingActivation, ELicenseType.PermanentFloatingComputerKey
           })
                if ((ELicenseType)o == licenseType) return true;
            return false;
        }

        /// <summary>
        /// Returns true of the key provided is a floating license key type
        /// </summary>
        /// <param name="licenseKey">License key to check</param>
        /// <returns>True if the license key is a floating license key.</returns>
        public bool IsLicenseKeyAFloatingLicense(string licenseKey)
        {
            return FloatingLicenseKeyChecker.IsFloatingLicenseKey(licenseKey);
        }

        /// <summary>
        /// Returns true of the key provided is a floating license key type
        /// </summary>
        /// <param name="licenseKey">License key to check</param>
        /// <returns>True if the license key is a floating license key.</returns>
        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            // As with the cloud key check, the answer depends on the type the parser detects from
            // the key string.
            var licenseType = LicenseKeyParser.DetectLicenseType(licenseKey);
            // These are the same six floating types listed in IsLicenseTypeFloatingLicense,
            // written in a different order, and the two lists must stay equal.
            return licenseType == ELicenseType.TrialFloatingActivation
                   || licenseType == ELicenseType.SubscriptionFloatingActivation || licenseType == ELicenseType.PermanentFloatingActivation
                   || licenseType == ELicenseType.SubscriptionFloatingComputerKey || licenseType == ELicenseType.TrialFloatingComputerKey
                   || licenseType == ELicenseType.PermanentFloatingComputerKey;
        }
    }
}
