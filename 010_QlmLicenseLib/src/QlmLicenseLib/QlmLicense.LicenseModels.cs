using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Checks if a license model is a cloud license model.
        /// </summary>
        /// <param name="licenseModel">The license model to check</param>
        /// <returns>true if the license model is a cloud license model</returns>
        public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
        {
            // Only the three *_cloud models match. Plain trial, subscription and permanent are not
            // cloud models.
            if (licenseModel == ELicenseModel.permanent_cloud || licenseModel == ELicenseModel.subscription_cloud || licenseModel == ELicenseModel.trial_cloud)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Checks if a license model is a floating license model.
        /// </summary>
        /// <param name="licenseModel">The license model to check</param>
        /// <returns>true if the license model is a floating license model</returns>
        public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel)
        {
            return (IsLicenseModelFloatingLicense(licenseModel));
        }

        /// <summary>
        /// Checks if a license model is a floating license model.
        /// </summary>
        /// <param name="licenseModel">The license model to check</param>
        /// <returns>true if the license model is a floating license model</returns>
        public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
        {
            // Only the three *_floating models match.
            if (licenseModel == ELicenseModel.permanent_floating || licenseModel == ELicenseModel.subscription_floating || licenseModel == ELicenseModel.trial_floating)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Checks if a license type is a cloud license type.
        /// </summary>
        /// <param name="licenseType">The license type to check</param>
        /// <returns>true if the license type is a cloud license type</returns>
        public bool IsLicenseTypeACloudLicense(ELicenseType licenseType)
        {
            return (IsLicenseTypeCloudLicense(licenseType));
        }

        /// <summary>
        /// Checks if a license type is a cloud license type.
        /// </summary>
        /// <param name="licenseType">The license type to check</param>
        /// <returns>true if the license type is a cloud license type</returns>
        public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
        {
            if (licenseType == ELicenseType.TrialCloudComputerKey || licenseType == ELicenseType.TrialCloudActivation ||
               licenseType == ELicenseType.PermanentCloudComputerKey || licenseType == ELicenseType.PermanentCloudActivation ||
               licenseType == ELicenseType.SubscriptionCloudComputerKey || licenseType == ELicenseType.SubscriptionCloudActivation)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Checks if a license type is a trial license type.
        /// </summary>
        /// <param name="licenseType">The license type to check</param>
        /// <returns>true if the license type is a trial license type</returns>
        public bool IsLicenseTypeATrialLicense(ELicenseType licenseType)
        {
            return (IsLicenseTypeTrialLicense(licenseType));
        }

        /// <summary>
        /// Checks if a license type is a trial license type.
        /// </summary>
        /// <param name="licenseType">The license type to check</param>
        /// <returns>true if the license type is a trial license type</returns>
        public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
        {
            // TrialComputerName and plain Trial are trial types but appear in neither the cloud
            // nor the floating lists.
            if (licenseType == ELicenseType.Trial || licenseType == ELicenseType.TrialActivation || licenseType == ELicenseType.TrialComputerKey ||
                licenseType == ELicenseType.TrialComputerName || licenseType == ELicenseType.TrialCloudComputerKey || licenseType == ELicenseType.TrialCloudActivation ||
                licenseType == ELicenseType.TrialFloatingComputerKey || licenseType == ELicenseType.TrialFloatingActivation)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Checks if a license type is a subscription license type.
        /// </summary>
        /// <param name="licenseType">The license type to check</param>
        /// <returns>true if the license type is a subscription license type</returns>
        public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType)
        {
            return (IsLicenseTypeSubscriptionLicense(licenseType));
        }

        /// <summary>
        /// Checks if a license type is a subscription license type.
        /// </summary>
        /// <param name="licenseType">The license type to check</param>
        /// <returns>true if the license type is a subscription license type</returns>
        public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
        {
            // There is no bare "Subscription" type in this list. Only the computer-key and
            // activation variants qualify.
            if (licenseType == ELicenseType.SubscriptionComputerKey || licenseType == ELicenseType.SubscriptionActivation ||
                licenseType == ELicenseType.SubscriptionCloudComputerKey || licenseType == ELicenseType.SubscriptionCloudActivation ||
                licenseType == ELicenseType.SubscriptionFloatingComputerKey || licenseType == ELicenseType.SubscriptionFloatingActivation)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Returns if a license key is a cloud license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>true if the license key is a cloud license key</returns>
        public bool IsLicenseKeyACloudLicense(string licenseKey)
        {
            return (IsLicenseKeyCloudLicense(licenseKey));
        }

        /// <summary>
        /// Returns if a license key is a cloud license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>true if the license key is a cloud license key</returns>
        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            ELicenseType licenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            // This repeats the list in IsLicenseTypeCloudLicense instead of calling it, so both
            // lists must be edited together.
            if (licenseType == ELicenseType.TrialCloudComputerKey || licenseType == ELicenseType.TrialCloudActivation ||
               licenseType == ELicenseType.PermanentCloudComputerKey || licenseType == ELicenseType.PermanentCloudActivation ||
               licenseType == ELicenseType.SubscriptionCloudComputerKey || licenseType == ELicenseType.SubscriptionCloudActivation)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Checks if a license type is a floating license type.
        /// </summary>
        /// <param name="licenseType">The license type to check</param>
        /// <returns>true if the license type is a floating license type</returns>
        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType)
        {
            return (IsLicenseTypeFloatingLicense(licenseType));
        }

        /// <summary>
        /// Checks if a license type is a floating license type.
        /// </summary>
        /// <param name="licenseType">The license type to check</param>
        /// <returns>true if the license type is a floating license type</returns>
        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
        {
            if (licenseType == ELicenseType.PermanentFloatingComputerKey || licenseType == ELicenseType.PermanentFloatingActivation ||
                licenseType == ELicenseType.SubscriptionFloatingComputerKey || licenseType == ELicenseType.SubscriptionFloatingActivation ||
                licenseType == ELicenseType.TrialFloatingComputerKey || licenseType == ELicenseType.TrialFloatingActivation)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Returns if a license key is a floating license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>true if the license key is a floating license key</returns>
        public bool IsLicenseKeyAFloatingLicense(string licenseKey)
        {
            return (IsLicenseKeyFloatingLicense(licenseKey));
        }

        /// <summary>
        /// Returns if a license key is a floating license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>true if the license key is a floating license key</returns>
        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            ELicenseType licenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            // This repeats the list in IsLicenseTypeFloatingLicense. Keep both in step.
            if (licenseType == ELicenseType.PermanentFloatingComputerKey || licenseType == ELicenseType.PermanentFloatingActivation ||
                licenseType == ELicenseType.SubscriptionFloatingComputerKey || licenseType == ELicenseType.SubscriptionFloatingActivation ||
                licenseType == ELicenseType.TrialFloatingComputerKey || licenseType == ELicenseType.TrialFloatingActivation)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Checks if a license type is a permanent license type.
        /// </summary>
        /// <param name="licenseType">The license type to check</param>
        /// <returns>true if the license type is a permanent license type</returns>
        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
        {
            return (IsLicenseTypePermanentLicense(licenseType));
        }

        /// <summary>
        /// Checks if a license type is a permanent license type.
        /// </summary>
        /// <param name="licenseType">The license type to check</param>
        /// <returns>true if the license type is a permanent license type</returns>
        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
            // Plain Activation counts as permanent, but Trial and TrialActivation do not.
            // PermanentGeneric is permanent even though it is neither cloud nor floating.
            if (licenseType == ELicenseType.Activation || licenseType == ELicenseType.PermanentComputerKey || licenseType == ELicenseType.PermanentCloudActivation ||
                licenseType == ELicenseType.PermanentCloudComputerKey || licenseType == ELicenseType.PermanentFloatingActivation || licenseType == ELicenseType.PermanentFloatingComputerKey ||
                licenseType == ELicenseType.PermanentGeneric)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Returns if a license key is a trial license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>true if the license key is a trial license key</returns>
        public bool IsLicenseKeyATrialLicense(string licenseKey)
        {
            return (IsLicenseKeyTrialLicense(licenseKey));
        }

        /// <summary>
        /// Returns if a license key is a trial license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>true if the license key is a trial license key</returns>
        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            // A null or empty key resolves to Undefined and so returns false.
            return (IsLicenseTypeTrialLicense(QlmLicense.GetLicenseTypeFromKey(licenseKey)));
        }

        /// <summary>
        /// Returns if a license key is a subcription license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>true if the license key is a subscription license key</returns>
        public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
        {
            return (IsLicenseKeySubscriptionLicense(licenseKey));
        }

        /// <summary>
        /// Returns if a license key is a subcription license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>true if the license key is a subscription license key</returns>
        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            return (IsLicenseTypeSubscriptionLicense(QlmLicense.GetLicenseTypeFromKey(licenseKey)));
        }

        /// <summary>
        /// Returns if a license key is a permanent license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>true if the license key is a permanent license key</returns>
        public bool IsLicenseKeyAPermanentLicense(string licenseKey)
        {
            return (IsLicenseKeyPermanentLicense(licenseKey));
        }

        /// <summary>
        /// Returns if a license key is a permanent license.
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>true if the license key is a permanent license key</returns>
        public static bool IsLicenseKeyPermanentLicense(string licenseKey)
        {
            return (IsLicenseTypePermanentLicense(QlmLicense.GetLicenseTypeFromKey(licenseKey)));
        }

        /// <summary>
        /// Returns if a license model is a QLM v6 license
        /// </summary>
        /// <param name="licenseModel">License model</param>
        /// <returns>true if the model is a QLM v6 model</returns>
        public static bool IsV6LicenseModel(ELicenseModel licenseModel)
        {
            // This is a linear scan with no ordering assumed, so duplicates in v6LicenseModels are
            // harmless. An empty array makes every model non-v6.
            for (int index=0;index< v6LicenseModels.Length;index++)
            {
                if(licenseModel == v6LicenseModels[index])
                {
                    return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// Returns the license type of a key
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>The license type</returns>
        public ELicenseType GetALicenseTypeFromKey(string licenseKey)
        {
            return (QlmLicense.GetLicenseTypeFromKey(licenseKey));
        }

        /// <summary>
        /// Returns the license type of a key
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>The license type</returns>
        public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
        {
            // Null or empty keys give Undefined, so every key-based check below answers false for
            // them instead of throwing.
            var licenseType = ELicenseType.Undefined;

            if (string.IsNullOrEmpty(licenseKey) == false)
            {
                // Only the first character of the key decides its type. The rest of the key is
                // never read here.
                var firstCharacter = licenseKey[0];

                try
                {
                    // Casting a char to an enum never throws, so the catch here never fires. A
                    // first character that matches no member still yields that raw value rather
                    // than Undefined, and later comparisons against named members simply fail.
                    licenseType = (ELicenseType)firstCharacter;
                }
                catch
                {

                }
            }

            return (licenseType);
        }

        /// <summary>
        /// Returns the QSE/QlmEngine Version {NN}.00.00.00 for a computer key
        /// </summary>
        /// <param name="licenseModel">The license model being used</param>
        /// <param name="computerKey">The computer key that was passed to the Store API</param>
        /// <returns>The engine Version {NN}.00.00.00</returns>
        public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
        {
            string QSE7_0= "11.00.00.00";
            string QSE7 = "8.00.00.00";

            if (string.IsNullOrEmpty(computerKey))
            {
                // An empty string, not QSE7, signals "no key". Callers that parse the result as a
                // version must handle it, and IsEngineVersion6OrHigher treats it as false.
                return (string.Empty);
            }

            var firstCharacter = computerKey[0];

            try
            {
                // The cast cannot throw. An unknown first character falls through every comparison
                // and ends in the QSE7 branch.
                var licenseType = (ELicenseType)firstCharacter;

                // A model not listed in this switch leaves it without returning and gets QSE7 from
                // the final return. Only a computer key whose type matches the model's own
                // computer-key type gets QSE7_0.
                switch(licenseModel)
                {
                    case ELicenseModel.trial_cloud:
                        if (licenseType == ELicenseType.TrialCloudComputerKey)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.trial_floating:
                        if (licenseType == ELicenseType.TrialFloatingComputerKey)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    // Plain trial always maps to QSE7 whatever the key says, and so does plain
                    // permanent below. Plain subscription, by contrast, can still reach QSE7_0.
                    case ELicenseModel.trial:
                        return (QSE7);
                    case ELicenseModel.subscription_cloud:
                        if (licenseType == ELicenseType.SubscriptionCloudComputerKey)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.subscription_floating:
                        if (licenseType == ELicenseType.SubscriptionFloatingComputerKey)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.subscription:
                        if (licenseType == ELicenseType.SubscriptionComputerKey)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.permanent_cloud:
                        if (licenseType == ELicenseType.PermanentCloudComputerKey)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.permanent_floating:
                        if (licenseType == ELicenseType.PermanentFloatingComputerKey)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.permanent:
                        return (QSE7);
                }
            }
            catch
            {
                
            }

            // This is reached when the model is not covered by the switch.
            return(QSE7);
        }

        /// <summary>
        /// Checks if a specified QlmEngine version is engine 6 or higher.
        /// </summary>
        /// <param name="qlmVersion">The version as a string e.g. {NN}.01.02.00</param>
        /// <returns>true if the Version is engine 6 or higher</returns>
        public static bool IsEngineVersion6OrHigher(string qlmVersion)
        {
            try
            {
                var v6 = System.Version.Parse("10.00.00.00");
                var vQlm = System.Version.Parse(qlmVersion);

                return (vQlm >= v6);
            }
            catch
            {
                
            }

            return (false);
        }

        /// <summary>
        /// Returns the QSE/QlmEngine Version {NN}.00.00.00 for a activation key
        /// </summary>
        /// <param name="licenseModel">The license model being used</param>
        /// <param name="activationKey">The activation key that was passed to the Store API</param>
        /// <returns>The engine Version {NN}.00.00.00</returns>
        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
        {
            string QSE7_0 = "11.00.00.00";
            string QSE7 = "8.00.00.00";

            // Empty or null input returns an empty string rather than a version, the same as the
            // computer-key variant.
            if (string.IsNullOrEmpty(activationKey))
            {
                return (string.Empty);
            }

            var firstCharacter = activationKey[0];

            try
            {
                var licenseType = (ELicenseType)firstCharacter;

                // This mirrors GetEngineVersionFromComputerKey but matches activation-key types,
                // so a computer key passed here yields QSE7. Keep the two switches in step when
                // adding models.
                switch (licenseModel)
                {
                    case ELicenseModel.trial_cloud:
                        if (licenseType == ELicenseType.TrialCloudActivation)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.trial_floating:
                        if (licenseType == ELicenseType.TrialFloatingActivation)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.trial:
                        return (QSE7);
                    case ELicenseModel.subscription_cloud:
                        if (licenseType == ELicenseType.SubscriptionCloudActivation)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.subscription_floating:
                        if (licenseType == ELicenseType.SubscriptionFloatingActivation)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.subscription:
                        if (licenseType == ELicenseType.SubscriptionActivation)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.permanent_cloud:
                        if (licenseType == ELicenseType.PermanentCloudActivation)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.permanent_floating:
                        if (licenseType == ELicenseType.PermanentFloatingActivation)
                        {
                            return (QSE7_0);
                        }
                        else
                        {
                            return (QSE7);
                        }
                    case ELicenseModel.permanent:
                        return (QSE7);
                }
            }
            catch
            {

            }

            // This is reached for models outside the switch.
            return (QSE7);
        }
    }
}
