/*
 * Part of the QlmLicense class. Static helpers compare engine version strings and infer an
 * activation key's engine generation from its first character and its license model. An instance
 * method checks whether a license type belongs to a license model. The properties read and write
 * configuration fields, and two of them also forward the value to helper objects.
 */
using System;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{


        #region Static Utility functions

        public static bool IsEngineVersion6OrHigher(string qlmVersion)
        {
            try
            {
                Version v6 = new Version("6.0.0.0");
                Version v = new Version(qlmVersion);
                return v >= v6;
            }
            catch
            {
                // A null, empty or malformed string makes the Version constructor throw, and that
                // is reported as false instead of being passed to the caller.
                return false;
            }
        }

        /// <summary>
        /// The result is an empty string for a null or empty key, and otherwise it is "v5" or
        /// "v6+". It is never null.
        /// </summary>
        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey )
        {
            string engineVersion5 = "v5";
            string engineVersion6Plus = "v6+";
            if (string.IsNullOrEmpty(activationKey))
                return string.Empty;

            // The key's leading character is cast to ELicenseType through its character code, so
            // this one character is all that decides whether the key is v6+.
            ELicenseType lt = (ELicenseType) activationKey[0];

            switch (licenseModel)
            {
                // The permanent and trial models give "v5" whatever the key holds.
                case ELicenseModel.permanent:
                    return engineVersion5;
                case ELicenseModel.trial:
                    return engineVersion5;
                case ELicenseModel.subscription:
                    // Each model with its own activation type counts as "v6+" only when the key
                    // starts with that type's character. For example, with the subscription model,
                    // a key starting with the SubscriptionActivation character gives "v6+", and a
                    // key starting with any other character gives "v5".
                    return (lt == ELicenseType.SubscriptionActivation ? engineVersion6Plus : engineVersion5);
                case ELicenseModel.permanent_floating:
                    return (lt == ELicenseType.PermanentFloatingActivation ? engineVersion6Plus : engineVersion5);
                case ELicenseModel.trial_floating:
                    return (lt == ELicenseType.TrialFloatingActivation ? engineVersion6Plus : engineVersion5);
                case ELicenseModel.subscription_floating:
                    return (lt == ELicenseType.SubscriptionFloatingActivation ? engineVersion6Plus : engineVersion5);
                case ELicenseModel.permanent_cloud:
                    return (lt == ELicenseType.PermanentCloudActivation ? engineVersion6Plus : engineVersion5);
                case ELicenseModel.trial_cloud:
                    return (lt == ELicenseType.TrialCloudActivation ? engineVersion6Plus : engineVersion5);
                case ELicenseModel.subscription_cloud:
                    return (lt == ELicenseType.SubscriptionCloudActivation ? engineVersion6Plus : engineVersion5);
                // Models not listed, including none, fall through to "v5".
                default:
                    break;
            }
            return engineVersion5;
        }

        #endregion

        /// <summary>
        /// Each model accepts its own activation type and computer-key type, and trial also accepts
        /// the Trial type. The none model and any unlisted model accept every type, so the method
        /// returns false only for a listed model with a mismatched type.
        /// </summary>
        public bool LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm)
        {
            switch (lm)
            {
                case ELicenseModel.permanent:
                    return ((lt == ELicenseType.Activation) || (lt == ELicenseType.PermanentComputerKey));
                case ELicenseModel.trial:
                    return ((lt == ELicenseType.Trial) || (lt == ELicenseType.TrialActivation) || (lt == ELicenseType.TrialComputerKey));
                case ELicenseModel.subscription:
                    return ((lt == ELicenseType.SubscriptionActivation) || (lt == ELicenseType.SubscriptionComputerKey));
                case ELicenseModel.permanent_floating:
                    return ((lt == ELicenseType.PermanentFloatingActivation) || (lt == ELicenseType.PermanentFloatingComputerKey));
                case ELicenseModel.trial_floating:
                    return ((lt == ELicenseType.TrialFloatingActivation) || (lt == ELicenseType.TrialFloatingComputerKey));
                case ELicenseModel.subscription_floating:
                    return ((lt == ELicenseType.SubscriptionFloatingActivation) || (lt == ELicenseType.SubscriptionFloatingComputerKey));
                case ELicenseModel.permanent_cloud:
                    return ((lt == ELicenseType.PermanentCloudActivation) || (lt == ELicenseType.PermanentCloudComputerKey));
                case ELicenseModel.trial_cloud:
                    return ((lt == ELicenseType.TrialCloudActivation) || (lt == ELicenseType.TrialCloudComputerKey));
                case ELicenseModel.subscription_cloud:
                    return ((lt == ELicenseType.SubscriptionCloudActivation) || (lt == ELicenseType.SubscriptionCloudComputerKey));
                case ELicenseModel.none:
                    return true;
                default:
                    break;
            }
            return true;
        }

        public bool SimulateNoConnectivity
        {
            get { return simulateNoConnectivity; }
            set { simulateNoConnectivity = value; }
        }
        /// <summary>
        /// Defines how the Activation/License Key(s) should be bound to
        /// the System Unique Identifier.
        /// </summary>
        public ELicenseBinding LicenseBinding
        {
            get { return licenseBinding; }
            set { licenseBinding = value; }
        }


        public string StoreKeysCommonDataFolder
        {
            get { return storeKeysCommonDataFolder; }
            set { storeKeysCommonDataFolder = value; }
        }


        public string StoreKeysCommonDataFilename
        {
            get { return storeKeysCommonDataFilename; }
            set { storeKeysCommonDataFilename = value; }
        }

        internal bool ReadKeysTryDecryptFirst
        {
            get { return readKeysTryDecryptFirst; }
            set { readKeysTryDecryptFirst = value; }
        }

		public int CommunicationProtocolType
		{
			get
			{
                return communicationProtocolType;
			}
			set 
			{
                // The value is pushed to wsUtils when that object exists, so it matches the stored
                // field. When wsUtils is null, only the field is set.
                if (wsUtils != null)
                    wsUtils.CommunicationProtocolType = value;
                communicationProtocolType = value;
            }
		}

        public string EvaluationLicenseKey
        {
            get { return evaluationLicenseKey; }
            set { evaluationLicenseKey = value; }
        }

        public string UniqueSystemIdentifierExceptions
        {
            // No separate field backs this property. Both the getter and the setter go straight to
            // qlmHardware.HardwareRequests, so qlmHardware must be non-null or either access
            // throws a NullReferenceException.
            get { return qlmHardware.HardwareRequests; }
            set
            {
                qlmHardware.HardwareRequests = value;
            }
        }

	}
}
