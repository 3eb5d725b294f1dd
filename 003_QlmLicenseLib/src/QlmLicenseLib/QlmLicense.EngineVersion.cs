using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// The main interface used to interact with the License Server.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Determines if the specified QLM version is greater than or equal to 6.0.0.
        /// </summary>
        /// <param name="qlmVersion">Version to evaluate.</param>
        /// <returns><c>true</c> if the version is 6.0.0 or greater; otherwise <c>false</c>.</returns>
        public static bool IsEngineVersion6OrHigher(string qlmVersion)
        {
            // Any string System.Version cannot parse, including null, empty or a single number
            // such as "6", throws and is reported as false rather than propagated.
            try
            {
                var v = new System.Version(qlmVersion);
                var vMinimum = new System.Version("6.0.0");
                // Version comparison is numeric per component, so "10.0.0" counts as higher than
                // "6.0.0" even though it sorts lower as text.
                return v >= vMinimum;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the engine version from activation key.
        /// </summary>
        /// <param name="licenseModel">The license model.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <returns>System.String.</returns>
        public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
        {
            string qlm65 = "6.5.0";
            string qlm60 = "6.0.0";

            // Only 64-bit activation keys carry an engine version here; for any other key the
            // method returns an empty string instead of a version.
            bool b64bit = StringChecks.Is64BitActivationKey(activationKey);

            if (!b64bit)
            {
                return string.Empty;
            }

            // The first character of the key is cast straight to ELicenseType, so the character's
            // code point must equal the enum value.
            char c = KeyCharReader.GetChar(activationKey, 0);
            try
            {
                // A character that matches no defined member still converts without throwing and
                // then equals no member, so it falls through to "6.0.0".
                ELicenseType lt = (ELicenseType)c;

                switch (licenseModel)
                {
                    // Plain trial and plain permanent keys always report "6.0.0", whatever license
                    // type the first character holds.
                    case ELicenseModel.trial:
                        return qlm60;
                    case ELicenseModel.trial_cloud:
                        // For the cloud, floating and subscription models, "6.5.0" is returned
                        // only when the key's type is the activation type of that same model; any
                        // other type gives "6.0.0".
                        return (lt == ELicenseType.TrialCloudActivation) ? qlm65 : qlm60;
                    case ELicenseModel.trial_floating:
                        return (lt == ELicenseType.TrialFloatingActivation) ? qlm65 : qlm60;
                    case ELicenseModel.subscription:
                        return (lt == ELicenseType.SubscriptionActivation) ? qlm65 : qlm60;
                    case ELicenseModel.subscription_cloud:
                        return (lt == ELicenseType.SubscriptionCloudActivation) ? qlm65 : qlm60;
                    case ELicenseModel.subscription_floating:
                        return (lt == ELicenseType.SubscriptionFloatingActivation) ? qlm65 : qlm60;
                    case ELicenseModel.permanent:
                        return qlm60;
                    case ELicenseModel.permanent_cloud:
                        return (lt == ELicenseType.PermanentCloudActivation) ? qlm65 : qlm60;
                    case ELicenseModel.permanent_floating:
                        return (lt == ELicenseType.PermanentFloatingActivation) ? qlm65 : qlm60;
                }
            }
            catch
            {

            }
            // Models not handled by the switch, such as none, and any exception in the block all
            // end here with "6.0.0".
            return qlm60;
        }

        /// <summary>
        /// Determines whether the license type matches the license model.
        /// </summary>
        /// <param name="lt">The license type.</param>
        /// <param name="lm">The license model.</param>
        /// <returns><c>true</c> if [is license type for license model] [the specified lt]; otherwise, <c>false</c>.</returns>
        public bool LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm)
        {
            switch (lm)
            {
                // With no model set, every license type is accepted.
                case ELicenseModel.none:
                    return true;
                case ELicenseModel.trial:
                    // Trial is the only model that accepts three types, including the generic
                    // Trial type next to its activation and computer-key types.
                    return (lt == ELicenseType.TrialActivation || lt == ELicenseType.TrialComputerKey || lt == ELicenseType.Trial);
                case ELicenseModel.trial_cloud:
                    return (lt == ELicenseType.TrialCloudActivation || lt == ELicenseType.TrialCloudComputerKey);
                case ELicenseModel.trial_floating:
                    return (lt == ELicenseType.TrialFloatingActivation || lt == ELicenseType.TrialFloatingComputerKey);
                case ELicenseModel.subscription:
                    return (lt == ELicenseType.SubscriptionActivation || lt == ELicenseType.SubscriptionComputerKey);
                case ELicenseModel.subscription_cloud:
                    return (lt == ELicenseType.SubscriptionCloudActivation || lt == ELicenseType.SubscriptionCloudComputerKey);
                case ELicenseModel.subscription_floating:
                    return (lt == ELicenseType.SubscriptionFloatingActivation || lt == ELicenseType.SubscriptionFloatingComputerKey);
                case ELicenseModel.permanent:
                    // The permanent model accepts the generic Activation type rather than a
                    // dedicated permanent activation type.
                    return (lt == ELicenseType.Activation || lt == ELicenseType.PermanentComputerKey);
                case ELicenseModel.permanent_cloud:
                    return (lt == ELicenseType.PermanentCloudActivation || lt == ELicenseType.PermanentCloudComputerKey);
                case ELicenseModel.permanent_floating:
                    return (lt == ELicenseType.PermanentFloatingActivation || lt == ELicenseType.PermanentFloatingComputerKey);
            }
            // A model value outside the cases above matches any license type, the same as none.
            return true;
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether the network connectivity should be simulated.
        /// This property can only be used for testing purposes.
        /// </summary>
        public bool SimulateNoConnectivity
        {
            get { return this.simulateNoConnectivity; }
            set { this.simulateNoConnectivity = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether license keys are bound to the user name.
        /// </summary>
        public ELicenseBinding LicenseBinding
        {
            get { return this.licenseBinding; }
            set { this.licenseBinding = value; }
        }

        /// <summary>
        /// Gets or sets the Windows ProgramData folder to read-write license keys on Windows devices. When set get the Common Application Data folder.
        /// See https://learn.microsoft.com/en-us/dotnet/api/system.environment.specialfolder 
        /// </summary>
        public string StoreKeysCommonDataFolder
        {
            get { return this.storeKeysCommonDataFolder; }
            set { this.storeKeysCommonDataFolder = value; }
        }

        /// <summary>
        /// Gets or sets the Windows ProgramData filename to read-write license keys. Default is Keys.xml.
        /// </summary>
        public string StoreKeysCommonDataFilename
        {
            get { return this.storeKeysCommonDataFilename; }
            set { this.storeKeysCommonDataFilename = value; }
        }

        /// <summary>
        /// If the license key is corrupted because of the printer, will attempt a decryption first before reading the activation key.
        /// </summary>
        internal bool ReadKeysTryDecryptFirst
        {
            get { return this.readKeysTryDecryptFirst; }
            set { this.readKeysTryDecryptFirst = value; }
        }

        public int CommunicationProtocolType
        {
            get { return this.communicationProtocolType; }
            set
            {
                // The value is stored even when no web service wrapper exists yet, so it can still
                // be read back later.
                this.communicationProtocolType = value;
                if (wsUtils != null)
                {
                    // The protocol is pushed to an existing wrapper at once; the stored field and
                    // the passed value are the same at this point.
                    ServiceConfigurator.SetCommunicationProtocolType(wsUtils, value);
                    ProtocolConfigurator.ApplyCommunicationProtocol(wsUtils, communicationProtocolType);
                }
            }
        }

        public string EvaluationLicenseKey { get => evaluationLicenseKey; set => evaluationLicenseKey = value; }
    }
}
