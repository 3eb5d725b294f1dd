/*
 * Sorts license models and license types into trial, subscription, permanent, cloud and floating
 * families, and maps a license model to a computer-key license type. Each family check comes as a
 * static method holding the switch plus an instance method that only forwards to it, so both forms
 * give identical answers. The model-to-type mapping depends on whether an engine version string
 * equals a value read from the resource table. On a match each model keeps its own computer-key
 * type; otherwise models collapse to either a permanent or a trial computer key. The key-based
 * check first derives a license type from the key string and then tests that type.
 */
using System;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Every branch of both switches assigns a value, defaults included, so the initial
        /// Undefined is never what gets returned.
        /// </summary>
        public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            var licenseType = ELicenseType.Undefined;

            // The comparison uses StringEquality.AreEqual against the resource-table string rather
            // than ==; on a match each model maps one-to-one to its own computer-key type, keeping
            // its cloud or floating variant.
            if (StringEquality.AreEqual(engineVersion, StringTable.GetResourceString(269655)))
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseModel.trial:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.PermanentCloudComputerKey;
                        break;
                    case ELicenseModel.permanent_floating:
                        licenseType = ELicenseType.PermanentFloatingComputerKey;
                        break;
                    case ELicenseModel.trial_cloud:
                        licenseType = ELicenseType.TrialCloudComputerKey;
                        break;
                    case ELicenseModel.subscription_cloud:
                        licenseType = ELicenseType.SubscriptionCloudComputerKey;
                        break;
                    case ELicenseModel.trial_floating:
                        licenseType = ELicenseType.TrialFloatingComputerKey;
                        break;
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.SubscriptionComputerKey;
                        break;
                    case ELicenseModel.subscription_floating:
                        licenseType = ELicenseType.SubscriptionFloatingComputerKey;
                        break;
                    // In this branch any model value outside the nine listed cases falls back to
                    // PermanentComputerKey.
                    default:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                }
            }
            else
            {
                // Without a version match only two results are possible: the three permanent
                // models become PermanentComputerKey and every other model, subscription ones
                // included, becomes TrialComputerKey. For example, subscription_cloud yields
                // SubscriptionCloudComputerKey when the versions match but TrialComputerKey here.
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;

                    case ELicenseModel.subscription:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.subscription_cloud:
                    case ELicenseModel.trial:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.trial_cloud:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;

                    // Unlisted models fall back to TrialComputerKey here, unlike the
                    // PermanentComputerKey fallback of the matching branch.
                    default:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                }
            }

            return licenseType;
        }

        /// <summary>
        /// Instance wrapper; the result comes entirely from the static check below.
        /// </summary>
        public bool IsLicenseModelATrialLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelTrialLicense(licenseModel);
        }

        /// <summary>
        /// True only for the three trial models (plain, floating and cloud); every other value,
        /// including an undefined enum value, falls through to false.
        /// </summary>
        public static bool IsLicenseModelTrialLicense(ELicenseModel licenseModel)
        {
            switch (licenseModel)
            {
                case ELicenseModel.trial:
                case ELicenseModel.trial_floating:
                case ELicenseModel.trial_cloud:
                    return true;
            }
            return false;
        }

        public bool IsLicenseModelASubscriptionLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelSubscriptionLicense(licenseModel);
        }

        /// <summary>
        /// True only for subscription, subscription_floating and subscription_cloud; anything else
        /// returns false.
        /// </summary>
        public static bool IsLicenseModelSubscriptionLicense(ELicenseModel licenseModel)
        {
            switch (licenseModel)
            {
                case ELicenseModel.subscription:
                case ELicenseModel.subscription_floating:
                case ELicenseModel.subscription_cloud:
                    return true;
            }
            return false;
        }

        public bool IsLicenseModelAPermanentLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelPermanentLicense(licenseModel);
        }

        /// <summary>
        /// True only for the three permanent models; trial, subscription and unknown values give
        /// false.
        /// </summary>
        public static bool IsLicenseModelPermanentLicense(ELicenseModel licenseModel)
        {
            switch (licenseModel)
            {
                case ELicenseModel.permanent:
                case ELicenseModel.permanent_floating:
                case ELicenseModel.permanent_cloud:
                    return true;
            }
            return false;
        }

        public bool IsLicenseModelACloudLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelCloudLicense(licenseModel);
        }

        /// <summary>
        /// The cloud family cuts across the trial, subscription and permanent families, so one
        /// model can pass two checks at once, such as trial_cloud passing both this and the trial
        /// check.
        /// </summary>
        public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
        {
            switch (licenseModel)
            {
                case ELicenseModel.permanent_cloud:
                case ELicenseModel.trial_cloud:
                case ELicenseModel.subscription_cloud:
                    return true;
            }
            return false;
        }

        public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelFloatingLicense(licenseModel);
        }

        /// <summary>
        /// True for the floating variant of each of the three families; like the cloud check, it
        /// overlaps the trial, subscription and permanent checks.
        /// </summary>
        public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
        {
            switch (licenseModel)
            {
                case ELicenseModel.permanent_floating:
                case ELicenseModel.trial_floating:
                case ELicenseModel.subscription_floating:
                    return true;
            }
            return false;
        }

        public bool IsLicenseTypeACloudLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeCloudLicense(licenseType);
        }

        /// <summary>
        /// Unlike the model checks, the type checks accept both ComputerKey and Activation forms;
        /// here the six cloud types across permanent, trial and subscription return true.
        /// </summary>
        public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
        {
            switch (licenseType)
            {
                case ELicenseType.PermanentCloudComputerKey:
                case ELicenseType.TrialCloudComputerKey:
                case ELicenseType.SubscriptionCloudComputerKey:
                case ELicenseType.SubscriptionCloudActivation:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.PermanentCloudActivation:
                    return true;
            }
            return false;
        }

        public bool IsLicenseTypeATrialLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeTrialLicense(licenseType);
        }

        /// <summary>
        /// Eight types count as trial, including the plain Trial and TrialComputerName values
        /// alongside the computer-key and activation forms; any other type returns false.
        /// </summary>
        public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
        {
            switch (licenseType)
            {
                case ELicenseType.Trial:
                case ELicenseType.TrialComputerName:
                case ELicenseType.TrialFloatingComputerKey:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.TrialComputerKey:
                case ELicenseType.TrialCloudComputerKey:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.TrialActivation:
                    return true;
            }
            return false;
        }

        public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeSubscriptionLicense(licenseType);
        }

        /// <summary>
        /// Six types count as subscription: activation and computer-key forms in plain, cloud and
        /// floating variants.
        /// </summary>
        public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
        {
            switch (licenseType)
            {
                case ELicenseType.SubscriptionActivation:
                case ELicenseType.SubscriptionCloudComputerKey:
                case ELicenseType.SubscriptionFloatingComputerKey:
                case ELicenseType.SubscriptionCloudActivation:
                case ELicenseType.SubscriptionComputerKey:
                case ELicenseType.SubscriptionFloatingActivation:
                    return true;
            }
            return false;
        }

        public bool IsLicenseKeyACloudLicense(string licenseKey)
        {
            return IsLicenseKeyCloudLicense(licenseKey);
        }

        /// <summary>
        /// The key is first turned into a license type by GetLicenseTypeFromKey, then tested
        /// against the same six cloud types that IsLicenseTypeCloudLicense accepts; any other
        /// derived type returns false.
        /// </summary>
        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            var licenseType = GetLicenseTypeFromKey(licenseKey);
            switch (licenseType)
            {
                case ELicenseType.TrialCloudComputerKey:
                case ELicenseType.PermanentCloudComputerKey:
                case ELicenseType.SubscriptionCloudComputerKey:
                case ELicenseType.SubscriptionCloudActivation:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.PermanentCloudActivation:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Instance wrapper that forwards to the static floating-type check, mirroring the other
        /// instance and static pairs in this class.
        /// </summary>
        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeFloatingLicense(licenseType);
        }
    }
}
