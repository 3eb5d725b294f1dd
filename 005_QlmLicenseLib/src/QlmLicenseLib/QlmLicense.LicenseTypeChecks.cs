/*
 * Classifies licenses by testing an enum value, or the type parsed from a key string, for
 * membership in fixed sets: floating models, and cloud, trial, subscription and floating license
 * types. Most checks come as an instance and static pair with identical sets, so callers without a
 * QlmLicense can still classify. The sets overlap, so one type can pass several checks. For
 * example, TrialCloudActivation passes both the trial and cloud checks. The key-based checks first
 * reject null or empty strings, then compare the result of GetLicenseTypeFromLicenseKey against
 * the cloud or floating set.
 */
using System;
using System.Security.Cryptography;
using System.Diagnostics.Eventing.Reader;
using Microsoft.Win32;
using System.Web;
using System.Management;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml.Serialization;
using System.Security.Cryptography.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true only for the three floating models (permanent, subscription, trial); every
        /// other ELicenseModel value gives false.
        /// </summary>
        public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel)
        {
            return licenseModel == ELicenseModel.permanent_floating ||
                   licenseModel == ELicenseModel.subscription_floating ||
                   licenseModel == ELicenseModel.trial_floating;
        }

        /// <summary>
        /// Static twin of IsLicenseModelAFloatingLicense with the same three-model set, so a change
        /// to one set must be made in both.
        /// </summary>
        public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
        {
            return licenseModel == ELicenseModel.permanent_floating ||
                   licenseModel == ELicenseModel.subscription_floating ||
                   licenseModel == ELicenseModel.trial_floating;
        }

        /// <summary>
        /// True for the six cloud types, which pair each of trial, subscription and permanent with
        /// activation or computer key; SubscriptionCloudComputerKey gives true,
        /// SubscriptionComputerKey false.
        /// </summary>
        public bool IsLicenseTypeACloudLicense(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.TrialCloudComputerKey ||
                   licenseType == ELicenseType.SubscriptionCloudActivation ||
                   licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                   licenseType == ELicenseType.PermanentCloudComputerKey ||
                   licenseType == ELicenseType.PermanentCloudActivation ||
                   licenseType == ELicenseType.TrialCloudActivation;
        }

        /// <summary>
        /// Static copy of the cloud-type set above; the two lists must stay identical or callers
        /// get different answers depending on which form they use.
        /// </summary>
        public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.TrialCloudComputerKey ||
                   licenseType == ELicenseType.SubscriptionCloudActivation ||
                   licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                   licenseType == ELicenseType.PermanentCloudComputerKey ||
                   licenseType == ELicenseType.PermanentCloudActivation ||
                   licenseType == ELicenseType.TrialCloudActivation;
        }

        /// <summary>
        /// Trial set of eight types, including the floating and cloud trial variants, so
        /// TrialFloatingComputerKey is true here and also in the floating check.
        /// </summary>
        public bool IsLicenseTypeATrialLicense(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.Trial ||
                   licenseType == ELicenseType.TrialComputerKey ||
                   licenseType == ELicenseType.TrialComputerName ||
                   licenseType == ELicenseType.TrialFloatingActivation ||
                   licenseType == ELicenseType.TrialFloatingComputerKey ||
                   licenseType == ELicenseType.TrialActivation ||
                   licenseType == ELicenseType.TrialCloudActivation ||
                   licenseType == ELicenseType.TrialCloudComputerKey;
        }

        /// <summary>
        /// Static counterpart of the trial check, using the same eight-member set.
        /// </summary>
        public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.Trial ||
                   licenseType == ELicenseType.TrialComputerKey ||
                   licenseType == ELicenseType.TrialComputerName ||
                   licenseType == ELicenseType.TrialFloatingActivation ||
                   licenseType == ELicenseType.TrialFloatingComputerKey ||
                   licenseType == ELicenseType.TrialActivation ||
                   licenseType == ELicenseType.TrialCloudActivation ||
                   licenseType == ELicenseType.TrialCloudComputerKey;
        }

        /// <summary>
        /// Subscription set of six types spanning plain, cloud and floating variants;
        /// SubscriptionFloatingActivation is true here and in both floating checks, but false in
        /// the cloud checks.
        /// </summary>
        public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.SubscriptionActivation ||
                  licenseType == ELicenseType.SubscriptionCloudActivation ||
                  licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                  licenseType == ELicenseType.SubscriptionComputerKey ||
                  licenseType == ELicenseType.SubscriptionFloatingActivation ||
                  licenseType == ELicenseType.SubscriptionFloatingComputerKey;
        }

        /// <summary>
        /// Static copy of the subscription set, to be kept in step with the instance method.
        /// </summary>
        public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.SubscriptionActivation ||
                 licenseType == ELicenseType.SubscriptionCloudActivation ||
                 licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                 licenseType == ELicenseType.SubscriptionComputerKey ||
                 licenseType == ELicenseType.SubscriptionFloatingActivation ||
                 licenseType == ELicenseType.SubscriptionFloatingComputerKey;
        }

        /// <summary>
        /// Classifies a key string rather than an enum value, reusing this instance's
        /// GetLicenseTypeFromLicenseKey.
        /// </summary>
        public bool IsLicenseKeyACloudLicense(string licenseKey)
        {
            // Null or empty keys skip parsing and fall through to false.
            if (!string.IsNullOrEmpty(licenseKey))
            {
                // Each comparison parses the key again. Short-circuit evaluation stops at the
                // first match, so a TrialCloudActivation key is parsed six times and a non-cloud
                // key also six times.
                return this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.TrialCloudComputerKey ||
                       this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.SubscriptionCloudActivation ||
                       this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.SubscriptionCloudComputerKey ||
                       this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.PermanentCloudComputerKey ||
                       this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.PermanentCloudActivation ||
                       this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.TrialCloudActivation;
            }
            return false;
        }

        /// <summary>
        /// Static form of the cloud-key check that builds its own QlmLicense to reach the instance
        /// parser.
        /// </summary>
        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            if (!string.IsNullOrEmpty(licenseKey))
            {
                // A fresh default-constructed instance is created per call with a non-empty key,
                // so no caller instance or its settings take part in the parse.
                QlmLicense qlmLicense = new QlmLicense();
                return qlmLicense.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.TrialCloudComputerKey ||
                       qlmLicense.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.SubscriptionCloudActivation ||
                       qlmLicense.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.SubscriptionCloudComputerKey ||
                       qlmLicense.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.PermanentCloudComputerKey ||
                       qlmLicense.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.PermanentCloudActivation ||
                       qlmLicense.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.TrialCloudActivation;
            }
            return false;
        }

        /// <summary>
        /// Floating set of six types, two each for permanent, subscription and trial, with
        /// activation and computer-key forms; unlike the ELicenseModel check, this works on
        /// ELicenseType.
        /// </summary>
        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.PermanentFloatingActivation ||
                   licenseType == ELicenseType.PermanentFloatingComputerKey ||
                   licenseType == ELicenseType.SubscriptionFloatingActivation ||
                   licenseType == ELicenseType.SubscriptionFloatingComputerKey ||
                   licenseType == ELicenseType.TrialFloatingActivation ||
                   licenseType == ELicenseType.TrialFloatingComputerKey;
        }

        /// <summary>
        /// Static twin of the floating-type check with the same six members.
        /// </summary>
        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.PermanentFloatingActivation ||
                   licenseType == ELicenseType.PermanentFloatingComputerKey ||
                   licenseType == ELicenseType.SubscriptionFloatingActivation ||
                   licenseType == ELicenseType.SubscriptionFloatingComputerKey ||
                   licenseType == ELicenseType.TrialFloatingActivation ||
                   licenseType == ELicenseType.TrialFloatingComputerKey;
        }

        /// <summary>
        /// Floating test on a key string, parsing it through this instance; it covers the same six
        /// types as IsLicenseTypeAFloatingLicense.
        /// </summary>
        public bool IsLicenseKeyAFloatingLicense(string licenseKey)
        {
            // An empty or null key returns false before any parse is attempted.
            if (!string.IsNullOrEmpty(licenseKey))
            {
                // The key is parsed anew for each comparison until one matches. For example, a
                // PermanentFloatingActivation key returns true after a single parse.
                return this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.PermanentFloatingActivation ||
                       this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.PermanentFloatingComputerKey ||
                       this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.SubscriptionFloatingActivation ||
                       this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.SubscriptionFloatingComputerKey ||
                       this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.TrialFloatingActivation ||
                       this.GetLicenseTypeFromLicenseKey(licenseKey) == ELicenseType.TrialFloatingComputerKey;
            }
            return false;
        }
    }
}
