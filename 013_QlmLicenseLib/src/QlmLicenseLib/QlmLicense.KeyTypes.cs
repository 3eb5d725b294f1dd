/*
 * Classifies license, computer and activation keys by their first character, which is cast to
 * ELicenseType. The static methods do the work, and the instance methods only forward to them.
 * GetLicenseTypeFromKey feeds the trial, subscription and permanent checks. The two
 * GetEngineVersionFrom methods pair that leading type with an ELicenseModel to report engine
 * version "2" or "4". IsV6LicenseModel checks the class's v6LicenseModels array, and
 * IsEngineVersion6OrHigher compares against ResourceData.EngineVersion6; no instance state is read
 * or written here.
 */
using QlmLicenseLib.ComputerKey;
using QlmLicenseLib.Crypto;
using QlmLicenseLib.Helpers;
using QlmLicenseLib.Logging;
using Bratelor.Logging;
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// A null or empty key becomes Undefined in GetLicenseTypeFromKey, so the answer then
        /// depends on how IsLicenseTypeATrialLicense treats Undefined.
        /// </summary>
        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            var licenseType = ELicenseType.Undefined;
            var result = false;

            licenseType = GetLicenseTypeFromKey(licenseKey);
            result = QlmLicense.IsLicenseTypeATrialLicense(licenseType);

            return result;
        }

        /// <summary>
        /// Instance forwarder to the static IsLicenseKeySubscriptionLicense, so both entry points
        /// always agree.
        /// </summary>
        public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
        {
            var result = false;

            result = QlmLicense.IsLicenseKeySubscriptionLicense(licenseKey);

            return result;
        }

        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            var licenseType = ELicenseType.Undefined;
            var result = false;

            licenseType = GetLicenseTypeFromKey(licenseKey);
            result = QlmLicense.IsLicenseTypeASubscriptionLicense(licenseType);

            return result;
        }

        /// <summary>
        /// Instance forwarder to the static IsLicenseKeyPermanentLicense.
        /// </summary>
        public bool IsLicenseKeyAPermanentLicense(string licenseKey)
        {
            var result = false;

            result = QlmLicense.IsLicenseKeyPermanentLicense(licenseKey);

            return result;
        }

        public static bool IsLicenseKeyPermanentLicense(string licenseKey)
        {
            var licenseType = ELicenseType.Undefined;
            var result = false;

            licenseType = GetLicenseTypeFromKey(licenseKey);
            result = QlmLicense.IsLicenseTypeAPermanentLicense(licenseType);

            return result;
        }

        /// <summary>
        /// Linear scan that returns true at the first equal entry; an empty v6LicenseModels array
        /// makes every model return false.
        /// </summary>
        public static bool IsV6LicenseModel(ELicenseModel licenseModel)
        {
            for (var i = 0; i < v6LicenseModels.Length; i++)
            {
                var v6LicenseModel = v6LicenseModels[i];
                if (licenseModel == v6LicenseModel)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Instance forwarder to the static GetLicenseTypeFromKey.
        /// </summary>
        public ELicenseType GetALicenseTypeFromKey(string licenseKey)
        {
            var licenseType = ELicenseType.Undefined;

            licenseType = GetLicenseTypeFromKey(licenseKey);

            return licenseType;
        }

        /// <summary>
        /// Only the first character is read and the rest of the key is ignored. The cast gives the
        /// enum value equal to that character's UTF-16 code, so a key starting with 'A' yields
        /// value 65 whether or not ELicenseType declares a member with that value.
        /// </summary>
        public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
        {
            var licenseType = ELicenseType.Undefined;
            var valid = true;

            if (string.IsNullOrEmpty(licenseKey))
            {
                licenseType = ELicenseType.Undefined;
                valid = false;
            }

            if (valid)
            {
                // The null-forgiving operator relies on the check above: valid is false for null
                // or empty keys, so index 0 exists here.
                char licenseTypeChar = licenseKey![0];

                try
                {
                    licenseType = (ELicenseType)licenseTypeChar;
                }
                catch { /* ignored */ }
            }

            return licenseType;
        }

        /// <summary>
        /// Returns an empty string when there is no computer key; otherwise returns "2" or "4",
        /// depending on whether the key's leading type is the computer-key type for the given
        /// model.
        /// </summary>
        public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
        {
            var version = string.Empty;

            var valid = !string.IsNullOrEmpty(computerKey);

            string qlmVersion2 = "2";
            string qlmVersion4 = "4";

            if (valid)
            {
                // The leading character is cast here, before the try block, just as
                // GetLicenseTypeFromKey does.
                var licenseType = (ELicenseType)((char)computerKey![0]);
                try
                {
                    switch (licenseModel)
                    {
                        // The six cloud and floating models, and subscription, give "4" only when
                        // the key starts with that model's own computer-key type. For example,
                        // subscription_cloud with a key led by the SubscriptionCloudComputerKey
                        // character gives "4", and with any other first character gives "2".
                        case ELicenseModel.trial_cloud:
                            {
                                version = licenseType == ELicenseType.TrialCloudComputerKey ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.subscription_cloud:
                            {
                                version = licenseType == ELicenseType.SubscriptionCloudComputerKey ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.permanent_cloud:
                            {
                                version = licenseType == ELicenseType.PermanentCloudComputerKey ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.trial_floating:
                            {
                                version = licenseType == ELicenseType.TrialFloatingComputerKey ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.subscription_floating:
                            {
                                version = licenseType == ELicenseType.SubscriptionFloatingComputerKey ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.permanent_floating:
                            {
                                version = licenseType == ELicenseType.PermanentFloatingComputerKey ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        // Plain trial and permanent give "2" whatever the key begins with.
                        case ELicenseModel.trial:
                            {
                                version = qlmVersion2;
                            }
                            break;
                        case ELicenseModel.subscription:
                            {
                                version = licenseType == ELicenseType.SubscriptionComputerKey ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.permanent:
                            {
                                version = qlmVersion2;
                            }
                            break;
                    }
                }
                catch { /* ignored */ }

                // A model not handled by the switch leaves version empty, and this fallback then
                // makes it "2". A non-empty key therefore always returns "2" or "4".
                if (string.IsNullOrEmpty(version))
                {
                    version = qlmVersion2;
                }
            }
            else
            {
                // The empty string marks a missing key, so callers can tell it apart from the "2"
                // fallback.
                version = string.Empty;
            }

            return version;
        }

        /// <summary>
        /// Returns false for null or empty input. Any string that System.Version cannot parse also
        /// returns false, because the exception is caught.
        /// </summary>
        public static bool IsEngineVersion6OrHigher(string qlmVersion)
        {
            var valid = false;
            var result = false;
            try
            {
                // The reference version is parsed on every call. If ResourceData.EngineVersion6
                // itself fails to parse, the catch returns false for every input.
                Version engineVersion6 = new(ResourceData.EngineVersion6);
                Version engineVersion = null;

                if (!string.IsNullOrEmpty(qlmVersion))
                {
                    engineVersion = new(qlmVersion);
                    valid = true;
                }

                if (valid)
                {
                    // System.Version compares major, minor, build and revision in order, so a
                    // version equal to the reference also counts as 6 or higher.
                    result = engineVersion6 <= engineVersion;
                }
            }
            catch { /* ignored */ }
            return result;
        }

        /// <summary>
        /// Mirrors GetEngineVersionFromComputerKey, but tests the leading character against the
        /// activation types (for example TrialCloudActivation) instead of the computer-key types.
        /// </summary>
        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
        {
            var version = string.Empty;

            var valid = !string.IsNullOrEmpty(activationKey);

            string qlmVersion2 = "2";
            string qlmVersion4 = "4";

            if (valid)
            {
                // As in the computer-key method, only the first character of the activation key
                // decides the type.
                var licenseType = (ELicenseType)((char)activationKey![0]);
                try
                {
                    switch (licenseModel)
                    {
                        case ELicenseModel.trial_cloud:
                            {
                                version = licenseType == ELicenseType.TrialCloudActivation ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.subscription_cloud:
                            {
                                version = licenseType == ELicenseType.SubscriptionCloudActivation ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.permanent_cloud:
                            {
                                version = licenseType == ELicenseType.PermanentCloudActivation ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.trial_floating:
                            {
                                version = licenseType == ELicenseType.TrialFloatingActivation ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.subscription_floating:
                            {
                                version = licenseType == ELicenseType.SubscriptionFloatingActivation ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.permanent_floating:
                            {
                                version = licenseType == ELicenseType.PermanentFloatingActivation ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.trial:
                            {
                                version = qlmVersion2;
                            }
                            break;
                        case ELicenseModel.subscription:
                            {
                                version = licenseType == ELicenseType.SubscriptionActivation ? qlmVersion4 : qlmVersion2;
                            }
                            break;
                        case ELicenseModel.permanent:
                            {
                                version = qlmVersion2;
                            }
                            break;
                    }
                }
                catch { /* ignored */ }

                // Any model missing from the switch falls back to "2", so a non-empty activation
                // key never yields an empty version.
                if (string.IsNullOrEmpty(version))
                {
                    version = qlmVersion2;
                }
            }
            else
            {
                // No activation key gives an empty string rather than a version number.
                version = string.Empty;
            }

            return version;
        }
    }
}
