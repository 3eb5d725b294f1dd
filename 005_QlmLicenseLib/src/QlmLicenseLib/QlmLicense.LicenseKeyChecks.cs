/*
 * Classifies license keys and license types by reading a key's first character as an ELicenseType
 * and testing it against fixed sets of enum values. GetLicenseTypeFromKey is the shared decoder:
 * the floating, trial, subscription and permanent key checks all call it and then compare its
 * result. A null, blank or undecodable key therefore becomes Undefined, and the floating,
 * subscription and permanent tests return false for it. Instance methods named with "A" forward to
 * their static counterparts. GetEngineVersionFromComputerKey chooses between two marker strings,
 * based on the license model and the computer key's first character.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Eventing.Reader;
using System.Management;
using System.Numerics;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// True only for the six floating types, which are the activation and computer-key forms of
        /// permanent, trial and subscription. The type comes from the key's first character, so an
        /// empty key decodes to Undefined and returns false.
        /// </summary>
        public static bool IsLicenseKeyFloatingLicense(string licenseKey)
        {
            ELicenseType licenseType = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            bool flag = (licenseType == ELicenseType.PermanentFloatingActivation ||
                            licenseType == ELicenseType.TrialFloatingActivation ||
                            licenseType == ELicenseType.SubscriptionFloatingActivation ||
                            licenseType == ELicenseType.PermanentFloatingComputerKey ||
                            licenseType == ELicenseType.TrialFloatingComputerKey ||
                            licenseType == ELicenseType.SubscriptionFloatingComputerKey);
            return flag;
        }

        /// <summary>
        /// Instance form of the static check below; it gives the same result for the same type.
        /// </summary>
        public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
        {
            return QlmLicense.IsLicenseTypePermanentLicense(licenseType);
        }

        /// <summary>
        /// Seven types count as permanent, including plain Activation and PermanentGeneric. Trial,
        /// subscription and Undefined values all return false.
        /// </summary>
        public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
        {
            bool flag2;
            bool flag = (licenseType == ELicenseType.Activation) ||
                            (licenseType == ELicenseType.PermanentCloudActivation) ||
                            (licenseType == ELicenseType.PermanentCloudComputerKey) ||
                            (licenseType == ELicenseType.PermanentComputerKey) ||
                            (licenseType == ELicenseType.PermanentFloatingActivation) ||
                            (licenseType == ELicenseType.PermanentFloatingComputerKey) ||
                            (licenseType == ELicenseType.PermanentGeneric);

            if (flag)
            {
                flag2 = true;
            }
            else
            {
                flag2 = false;
            }
            return flag2;
        }

        public bool IsLicenseKeyATrialLicense(string licenseKey)
        {
            return QlmLicense.IsLicenseKeyTrialLicense(licenseKey);
        }

        /// <summary>
        /// Decodes the key's first character and defers to IsLicenseTypeTrialLicense, so the choice
        /// of which types count as trial lives in that one method.
        /// </summary>
        public static bool IsLicenseKeyTrialLicense(string licenseKey)
        {
            ELicenseType licenseTypeFromKey = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            return QlmLicense.IsLicenseTypeTrialLicense(licenseTypeFromKey);
        }

        public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
        {
            return QlmLicense.IsLicenseKeySubscriptionLicense(licenseKey);
        }

        /// <summary>
        /// Only SubscriptionActivation and the two subscription floating types count here.
        /// SubscriptionComputerKey and the subscription cloud types return false from this key
        /// check.
        /// </summary>
        public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
        {
            bool flag2;
            ELicenseType licenseTypeFromKey = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            bool flag = (licenseTypeFromKey == ELicenseType.SubscriptionActivation) ||
                            (licenseTypeFromKey == ELicenseType.SubscriptionFloatingActivation) ||
                            (licenseTypeFromKey == ELicenseType.SubscriptionFloatingComputerKey);

            if (flag)
            {
                flag2 = true;
            }
            else
            {
                flag2 = false;
            }
            return flag2;
        }

        public bool IsLicenseKeyAPermanentLicense(string licenseKey)
        {
            return QlmLicense.IsLicenseKeyPermanentLicense(licenseKey);
        }

        public static bool IsLicenseKeyPermanentLicense(string licenseKey)
        {
            ELicenseType licenseTypeFromKey = QlmLicense.GetLicenseTypeFromKey(licenseKey);
            return QlmLicense.IsLicenseTypePermanentLicense(licenseTypeFromKey);
        }

        /// <summary>
        /// Scans the static v6LicenseModels array in order. It returns true at the first equal
        /// entry and false when none match, which includes an empty array.
        /// </summary>
        public static bool IsV6LicenseModel(ELicenseModel licenseModel)
        {
            ELicenseModel[] v6LicenseModels = QlmLicense.v6LicenseModels;
            for (int i = 0; i < v6LicenseModels.Length; i++)
            {
                ELicenseModel eLicenseModel = v6LicenseModels[i];
                if (licenseModel == eLicenseModel)
                {
                    bool result = true;
                    return result;
                }
            }
            bool result2 = false;
            return result2;
        }

        public ELicenseType GetALicenseTypeFromKey(string licenseKey)
        {
            return QlmLicense.GetLicenseTypeFromKey(licenseKey);
        }

        /// <summary>
        /// Returns Undefined when StringExtension.IsNullOrWhiteSpace rejects the key. Otherwise the
        /// numeric value of the first character is cast straight to ELicenseType.
        /// </summary>
        public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
        {
            ELicenseType result = ELicenseType.Undefined;
            if (!StringExtension.IsNullOrWhiteSpace(licenseKey))
            {
                try
                {
                    // The cast does not check that the value names a defined member. An unexpected
                    // first character yields an unnamed enum value that matches none of the
                    // comparisons in this file. Any exception leaves result at Undefined.
                    result = (ELicenseType)licenseKey[0];
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string for a blank key. Otherwise it returns the second marker string
        /// only when the key's first character decodes to the computer-key type belonging to the
        /// given model, and the first marker string in every other case.
        /// </summary>
        public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
        {
            if (StringExtension.IsNullOrWhiteSpace(computerKey))
            {
                return string.Empty;
            }
            try
            {
                // The key's type is read the same way GetLicenseTypeFromKey reads it, by casting
                // the first character.
                ELicenseType eLicenseType = (ELicenseType)computerKey[0];
                string text = "#101969##";
                string text2 = "#102018##";
                ELicenseModel eLicenseModel = licenseModel;
                ELicenseModel eLicenseModel2 = eLicenseModel;
                switch (eLicenseModel2)
                {
                    // The permanent and trial models never look at the key type and always return
                    // the first marker.
                    case ELicenseModel.permanent:
                        {
                            return text;
                        }
                    case ELicenseModel.trial:
                        {
                            return text;
                        }
                    case ELicenseModel.subscription:
                        {
                            // Example: under the subscription model, a key whose first character
                            // decodes to SubscriptionComputerKey gives the second marker, while a
                            // SubscriptionActivation key gives the first.
                            bool flag0 = eLicenseType == ELicenseType.SubscriptionComputerKey;
                            string result0;
                            if (flag0)
                            {
                                result0 = text2;
                                return result0;
                            }
                            return text;
                        }
                    // Each remaining case follows the same pattern, pairing a model with its own
                    // computer-key type; any other type under that model gives the first marker.
                    case ELicenseModel.permanent_floating:
                        {
                            bool flag = eLicenseType == ELicenseType.PermanentFloatingComputerKey;
                            string result;
                            if (flag)
                            {
                                result = text2;
                                return result;
                            }
                            return text;
                        }
                    case ELicenseModel.trial_floating:
                        {
                            bool flag2 = eLicenseType == ELicenseType.TrialFloatingComputerKey;
                            string result2;
                            if (flag2)
                            {
                                result2 = text2;
                                return result2;
                            }
                            return text;
                        }
                    case ELicenseModel.subscription_floating:
                        {
                            bool flag3 = eLicenseType == ELicenseType.SubscriptionFloatingComputerKey;
                            string result3;
                            if (flag3)
                            {
                                result3 = text2;
                                return result3;
                            }
                            return text;
                        }
                    case ELicenseModel.permanent_cloud:
                        {
                            bool flag4 = eLicenseType == ELicenseType.PermanentCloudComputerKey;
                            string result4;
                            if (flag4)
                            {
                                result4 = text2;
                                return result4;
                            }
                            return text;
                        }
                    case ELicenseModel.trial_cloud:
                        {
                            bool flag5 = eLicenseType == ELicenseType.TrialCloudComputerKey;
                            string result5;
                            if (flag5)
                            {
                                result5 = text2;
                                return result5;
                            }
                            return text;
                        }
                    case ELicenseModel.subscription_cloud:
                        {
                            bool flag6 = eLicenseType == ELicenseType.SubscriptionCloudComputerKey;
                            string result6;
                            if (flag6)
                            {
                                result6 = text2;
                                return result6;
                            }
                            return text;
                        }
                }
                // Models that have no case here fall through to the first marker.
                return text;
            }
            catch
            {
            }
            // Reached only when the try block throws, since every path inside it returns. The
            // literal equals the first marker, so a failure looks the same as the default result.
            return "#101969##";
        }
    }
}
