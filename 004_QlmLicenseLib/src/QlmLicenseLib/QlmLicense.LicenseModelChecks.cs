using System;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class allows you to get license information.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Maps a license model to a computer-key license type for the given engine version. The
        /// result depends on both arguments, so the same model can give different types under
        /// different engine versions.
        /// </summary>
        public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            // Every path through both switches assigns a value, so this initial value is always
            // overwritten before the return.
            ELicenseType licenseType = ELicenseType.Undefined;

            // Only the engine version matching this value gets the full set of computer-key types.
            // Any other string, null included, takes the reduced mapping in the else branch.
            if (engineVersion == ik.a(384411))
            {
                // Each model maps one to one onto the computer-key type of the same kind and
                // delivery. For example, trial_cloud gives TrialCloudComputerKey.
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseModel.subscription_cloud:
                        licenseType = ELicenseType.SubscriptionCloudComputerKey;
                        break;
                    case ELicenseModel.subscription_floating:
                        licenseType = ELicenseType.SubscriptionFloatingComputerKey;
                        break;
                    case ELicenseModel.trial_floating:
                        licenseType = ELicenseType.TrialFloatingComputerKey;
                        break;
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.SubscriptionComputerKey;
                        break;
                    case ELicenseModel.permanent_floating:
                        licenseType = ELicenseType.PermanentFloatingComputerKey;
                        break;
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.PermanentCloudComputerKey;
                        break;
                    case ELicenseModel.trial:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                    case ELicenseModel.trial_cloud:
                        licenseType = ELicenseType.TrialCloudComputerKey;
                        break;
                    // Unlike the else branch, an unlisted model here, Undefined included, yields
                    // PermanentComputerKey rather than a trial type.
                    default:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                }

                if (licenseType == ELicenseType.Undefined)
                {
                    licenseType = ELicenseType.TrialComputerKey;
                }
            }
            else
            {
                // This branch never returns anything but PermanentComputerKey or TrialComputerKey.
                // Permanent models of every kind become PermanentComputerKey, and every other
                // model becomes TrialComputerKey.
                switch (licenseModel)
                {
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                    case ELicenseModel.permanent:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.trial:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                    // Subscription models, plain, cloud or floating, map to TrialComputerKey here.
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.subscription_cloud:
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                    // Undefined and any model not listed also fall to TrialComputerKey in this
                    // branch.
                    default:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                }
            }

            return licenseType;
        }

        /// <summary>
        /// Determines whether a specified license model is a trial license model.
        /// </summary>
        /// <param name="licenseModel">License model to check</param>
        /// <returns>True if licenseModel is a trial license model. False otherwise.</returns>
        public bool IsLicenseModelATrialLicense(ELicenseModel licenseModel)
        {
            // Forwards to the static check so instance and static callers get identical results.
            return IsLicenseModelTrialLicense(licenseModel);
        }

        /// <summary>
        /// Static form, usable without an instance. The instance method above forwards to it. Only
        /// the three trial models return true. Undefined and the others return false.
        /// </summary>
        public static bool IsLicenseModelTrialLicense(ELicenseModel licenseModel)
        {
            if ((licenseModel == ELicenseModel.trial) ||
                (licenseModel == ELicenseModel.trial_cloud) ||
                (licenseModel == ELicenseModel.trial_floating))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether a specified license model is a subscription license model.
        /// </summary>
        /// <param name="licenseModel">License model to check</param>
        /// <returns>True if licenseModel is a subscription license model. False otherwise.</returns>
        public bool IsLicenseModelASubscriptionLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelSubscriptionLicense(licenseModel);
        }


        /// <summary>
        /// Only the three subscription models return true.
        /// </summary>
        public static bool IsLicenseModelSubscriptionLicense(ELicenseModel licenseModel)
        {
            if ((licenseModel == ELicenseModel.subscription) ||
                (licenseModel == ELicenseModel.subscription_cloud) ||
                (licenseModel == ELicenseModel.subscription_floating))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether a specified license model is a permanent license model.
        /// </summary>
        /// <param name="licenseModel">License model to check</param>
        /// <returns>True if licenseModel is a permanent license model. False otherwise.</returns>
        public bool IsLicenseModelAPermanentLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelPermanentLicense(licenseModel);
        }

        /// <summary>
        /// Only the three permanent models return true.
        /// </summary>
        public static bool IsLicenseModelPermanentLicense(ELicenseModel licenseModel)
        {
            if ((licenseModel == ELicenseModel.permanent) ||
                (licenseModel == ELicenseModel.permanent_cloud) ||
                (licenseModel == ELicenseModel.permanent_floating))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether a specified license model is a cloud license model.
        /// </summary>
        /// <param name="licenseModel">License model to check</param>
        /// <returns>True if licenseModel is a cloud license model. False otherwise.</returns>
        public bool IsLicenseModelACloudLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelCloudLicense(licenseModel);
        }

        /// <summary>
        /// Exactly one model per kind is cloud, so a model is never both cloud and floating.
        /// </summary>
        public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
        {
            if ((licenseModel == ELicenseModel.trial_cloud) ||
                (licenseModel == ELicenseModel.subscription_cloud) ||
                (licenseModel == ELicenseModel.permanent_cloud))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether a specified license model is a floating license model.
        /// </summary>
        /// <param name="licenseModel">License model to check</param>
        /// <returns>True if licenseModel is a floating license model. False otherwise.</returns>
        public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelFloatingLicense(licenseModel);
        }

        /// <summary>
        /// Floating models are disjoint from the cloud models checked above.
        /// </summary>
        public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
        {
            if ((licenseModel == ELicenseModel.trial_floating) ||
                (licenseModel == ELicenseModel.subscription_floating) ||
                (licenseModel == ELicenseModel.permanent_floating))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether a specified license type is a cloud license type.
        /// </summary>
        /// <param name="licenseType">License type to check</param>
        /// <returns>True if licenseType is a cloud license type. False otherwise.</returns>
        public bool IsLicenseTypeACloudLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeCloudLicense(licenseType);
        }

        /// <summary>
        /// Covers both the computer-key and activation forms of trial, subscription and permanent
        /// cloud licenses. ComputerName types are not included.
        /// </summary>
        public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
        {
            if ((licenseType == ELicenseType.TrialCloudComputerKey) ||
                (licenseType == ELicenseType.SubscriptionCloudComputerKey) ||
                (licenseType == ELicenseType.PermanentCloudComputerKey) ||
                (licenseType == ELicenseType.TrialCloudActivation) ||
                (licenseType == ELicenseType.SubscriptionCloudActivation) ||
                (licenseType == ELicenseType.PermanentCloudActivation))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether a specified license type is a trial license type.
        /// </summary>
        /// <param name="licenseType">License type to check</param>
        /// <returns>True if licenseType is a trial license type. False otherwise.</returns>
        public bool IsLicenseTypeATrialLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeTrialLicense(licenseType);
        }

        /// <summary>
        /// Unlike the cloud and floating checks, this also accepts the plain Trial, TrialActivation
        /// and TrialComputerName types.
        /// </summary>
        public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
        {
            if ((licenseType == ELicenseType.Trial) ||
                (licenseType == ELicenseType.TrialActivation) ||
                (licenseType == ELicenseType.TrialComputerName) ||
                (licenseType == ELicenseType.TrialComputerKey) ||
                (licenseType == ELicenseType.TrialCloudComputerKey) ||
                (licenseType == ELicenseType.TrialCloudActivation) ||
                (licenseType == ELicenseType.TrialFloatingComputerKey) ||
                (licenseType == ELicenseType.TrialFloatingActivation))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether a specified license type is a subscription license type.
        /// </summary>
        /// <param name="licenseType">License type to check</param>
        /// <returns>True if licenseType is a subscription license type. False otherwise.</returns>
        public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeSubscriptionLicense(licenseType);
        }


        /// <summary>
        /// No plain Subscription or subscription ComputerName type appears here, only activation
        /// and computer-key forms.
        /// </summary>
        public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
        {
            if ((licenseType == ELicenseType.SubscriptionActivation) ||
                (licenseType == ELicenseType.SubscriptionCloudActivation) ||
                (licenseType == ELicenseType.SubscriptionComputerKey) ||
                (licenseType == ELicenseType.SubscriptionCloudComputerKey) ||
                (licenseType == ELicenseType.SubscriptionFloatingComputerKey) ||
                (licenseType == ELicenseType.SubscriptionFloatingActivation))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether a specified license key is a cloud license key.
        /// </summary>
        /// <param name="licenseKey">License key to check</param>
        /// <returns>True if licenseKey is a cloud license key. False otherwise.</returns>
        public bool IsLicenseKeyACloudLicense(string licenseKey)
        {
            return IsLicenseKeyCloudLicense(licenseKey);
        }

        /// <summary>
        /// Uses the same six cloud types as IsLicenseTypeCloudLicense. Any new cloud type must be
        /// added in both places.
        /// </summary>
        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            // The key is reduced to a license type first, so the result is true only when that
            // type is one of the six cloud types below. A key whose type does not parse to one of
            // these gives false.
            ELicenseType licenseType = GetLicenseTypeFromKey(licenseKey);

            if ((licenseType == ELicenseType.TrialCloudComputerKey) ||
                (licenseType == ELicenseType.SubscriptionCloudComputerKey) ||
                (licenseType == ELicenseType.PermanentCloudComputerKey) ||
                (licenseType == ELicenseType.TrialCloudActivation) ||
                (licenseType == ELicenseType.SubscriptionCloudActivation) ||
                (licenseType == ELicenseType.PermanentCloudActivation))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether a specified license type is a floating license type.
        /// </summary>
        /// <param name="licenseType">License type to check</param>
        /// <returns>True if licenseType is a floating license type. False otherwise.</returns>
        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeFloatingLicense(licenseType);
        }

        /// <summary>
        /// Covers both activation and computer-key forms for trial, subscription and permanent
        /// floating licenses.
        /// </summary>
        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
        {
            if ((licenseType == ELicenseType.TrialFloatingActivation) ||
                (licenseType == ELicenseType.TrialFloatingComputerKey) ||
                (licenseType == ELicenseType.SubscriptionFloatingComputerKey) ||
                (licenseType == ELicenseType.SubscriptionFloatingActivation) ||
                (licenseType == ELicenseType.PermanentFloatingComputerKey) ||
                (licenseType == ELicenseType.PermanentFloatingActivation))
                return true;

            return false;
        }
    }
}
