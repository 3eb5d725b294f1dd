/*
 * Classifies license keys and license types as permanent, trial or subscription, and derives an
 * engine version string from a computer key. Most key checks come in pairs: an instance method
 * hands the raw key to a key checker, while a static twin first decodes the key to an ELicenseType
 * and tests that type. GetLicenseTypeFromKey and GetEngineVersionFromComputerKey read the type as
 * the key's first character cast to the enum. GetEngineVersionFromComputerKey then compares that
 * type with the model to pick one of two looked-up version strings.
 */
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// True only for the seven listed types, Activation among them; every other value,
        /// Undefined included, gives false.
        /// </summary>
        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.Activation
                || licenseType == ELicenseType.PermanentCloudActivation
                || licenseType == ELicenseType.PermanentCloudComputerKey
                || licenseType == ELicenseType.PermanentComputerKey
                || licenseType == ELicenseType.PermanentFloatingActivation
                || licenseType == ELicenseType.PermanentFloatingComputerKey
                || licenseType == ELicenseType.PermanentGeneric;
        }

        public bool IsLicenseKeyATrialLicense(string licenseKey)
        {
            bool result = TrialKeyChecker.IsTrialKey(licenseKey);
            return result;
        }

        /// <summary>
        /// Unlike IsLicenseKeyATrialLicense, this decodes the key to a type and tests the type, so
        /// it goes through a different helper than the instance method.
        /// </summary>
        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            ELicenseType licenseType = LicenseKeyDecoder.GetLicenseType(licenseKey);
            bool result = TrialLicenseTypeChecker.IsTrialType(licenseType);
            return result;
        }

        public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
        {
            bool result = SubscriptionKeyChecker.IsSubscriptionKey(licenseKey);
            return result;
        }

        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            ELicenseType licenseType = LicenseKeyDecoder.GetLicenseType(licenseKey);
            bool result = ComputerKeyChecker.IsSubscriptionType(licenseType);
            return result;
        }

        public bool IsLicenseKeyAPermanentLicense(string licenseKey)
        {
            bool result = PermanentKeyChecker.IsPermanentKey(licenseKey);
            return result;
        }

        public static bool IsLicenseKeyPermanentLicense(string licenseKey)
        {
            ELicenseType licenseType = LicenseKeyDecoder.GetLicenseType(licenseKey);
            bool result = PermanentComputerKeyChecker.IsPermanentType(licenseType);
            return result;
        }

        /// <summary>
        /// Linear membership test over v6LicenseModels; a model absent from the array, or an empty
        /// array, gives false.
        /// </summary>
        public static bool IsV6LicenseModel(ELicenseModel licenseModel)
        {
            ELicenseModel[] array = v6LicenseModels;
            for (int num = 0; num < array.Length; num++)
            {
                ELicenseModel eLicenseModel = array[num];
                if (licenseModel == eLicenseModel)
                {
                    return true;
                }
            }
            return false;
        }

        public ELicenseType GetALicenseTypeFromKey(string licenseKey)
        {
            ELicenseType licenseType = LicenseKeyDecoder.GetLicenseType(licenseKey);
            return licenseType;
        }

        /// <summary>
        /// A null or empty key yields Undefined without reading any character.
        /// </summary>
        public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
        {
            ELicenseType result = ELicenseType.Undefined;
            bool flag = !StringChecks.IsNullOrEmpty(licenseKey);
            if (flag)
            {
                char c = Holder456.GetChar(licenseKey, 0);
                // The character code becomes the enum value directly, so a first character whose
                // code matches no member still casts to an unnamed ELicenseType value.
                result = (ELicenseType)c;
            }
            return result;
        }

        public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
        {
            // text is the fallback version; text2 is returned only when the key's type matches the
            // computer-key type of the given model.
            string text = StringTable.Lookup(435547);
            string text2 = StringTable.Lookup(435568);
            bool flag = StringChecks.IsNullOrEmpty(computerKey);
            if (flag)
            {
                // There is no key to inspect, so the result is empty rather than either version
                // string.
                return string.Empty;
            }
            char c = Holder456.GetChar(computerKey, 0);
            ELicenseType licenseType = (ELicenseType)c;
            switch (licenseModel)
            {
            // Plain permanent and trial models, and any model not listed, get text whatever the
            // key's type.
            case ELicenseModel.permanent:
                return text;
            case ELicenseModel.trial:
                return text;
            case ELicenseModel.subscription:
                // For example, a subscription model with a key whose first character casts to
                // SubscriptionComputerKey gets text2, while a subscription key of any other type
                // gets text.
                return (licenseType == ELicenseType.SubscriptionComputerKey) ? text2 : text;
            case ELicenseModel.permanent_floating:
                return (licenseType == ELicenseType.PermanentFloatingComputerKey) ? text2 : text;
            case ELicenseModel.trial_floating:
                return (licenseType == ELicenseType.TrialFloatingComputerKey) ? text2 : text;
            case ELicenseModel.subscription_floating:
                return (licenseType == ELicenseType.SubscriptionFloatingComputerKey) ? text2 : text;
            case ELicenseModel.permanent_cloud:
                return (licenseType == ELicenseType.PermanentCloudComputerKey) ? text2 : text;
            case ELicenseModel.trial_cloud:
                return (licenseType == ELicenseType.TrialCloudComputerKey) ? text2 : text;
            case ELicenseModel.subscription_cloud:
                return (licenseType == ELicenseType.SubscriptionCloudComputerKey) ? text2 : text;
            default:
                return text;
            }
        }

        public static bool IsEngineVersion6OrHigher(string qlmVersion)
        {
            // Any exception thrown while building or comparing the versions, such as for an
            // unparsable qlmVersion, is caught and the method returns false.
            try
            {
                System.Version right = Holder272.CreateVersion(StringTable.Lookup(435589));
                System.Version version = Holder272.CreateVersion(qlmVersion);
                bool result = Holder265.IsAtLeast(version, right);
                return result;
            }
            catch
            {
            }
            return false;
        }
    }
}
