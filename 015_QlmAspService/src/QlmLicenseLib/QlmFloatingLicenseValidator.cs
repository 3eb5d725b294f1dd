using System;
using System.Windows.Forms;


namespace QlmLicenseLib
{
    /// <summary>
    /// Provides access to QLM floating licenses.
    /// </summary>
    public class QlmFloatingLicenseValidator
    {
        private QlmLicense qlmLicense = null;
        private string activationKey = null;
        private string computerKey = null;
        private bool isEvaluation = false;
        private bool evaluationExpired = false;
        private VersionHandling versionHandling = VersionHandling.Standard;
        private int evaluationRemainingDays = -1;
        private int reqeustedMajorVersion = -1;
        private int requestedMinorVersion = -1;

        /// <summary>
        /// Create a QlmFloatingLicenseValidator with the specified properties.
        /// </summary>
        /// <param name="license">The QlmLicense including all relevent properties.</param>
        public QlmFloatingLicenseValidator(QlmLicense license)
        {
            this.qlmLicense = license;
        }

        public QlmFloatingLicenseValidator(QlmLicense license, Boolean allowDifferentVersions)
        {
            this.qlmLicense = license;
            // Passing false selects Standard, not AllowOlderVersion.
            this.versionHandling = allowDifferentVersions ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;

        }

        /// <summary>
        /// Version numbers are used only with AllowOlderVersion. Pass -1 to leave a part unset,
        /// which makes AllowOlderVersion reject the license.
        /// </summary>
        public QlmFloatingLicenseValidator(QlmLicense license, VersionHandling versionHandling,
          int majorVersion, int minorVersion)
        {
            this.qlmLicense = license;
            this.versionHandling = versionHandling;
            this.reqeustedMajorVersion = majorVersion;
            this.requestedMinorVersion = minorVersion;
        }

        /// <summary>
        /// Loads the stored keys for this license and validates them against computerID.
        /// needsActivation and returnMsg are always reset first.
        /// </summary>
        public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string returnMsg)
        {
            String activationKey, computerKey;

            returnMsg = string.Empty;

            needsActivation = false;

            activationKey = string.Empty;

            computerKey = string.Empty;

            LicenseStateReader.LoadRegistryKeys(this.qlmLicense, ref activationKey, ref computerKey);

            // Empty stored keys do not overwrite keys kept from an earlier call. A stale key can
            // therefore still be validated.
            if (!string.IsNullOrEmpty(activationKey))
            {
                this.activationKey = activationKey;
            }

            if (!string.IsNullOrEmpty(computerKey))
            {
                this.computerKey = computerKey;
            }

            // The validator does the real work.
            return this.ValidateLicense(this.activationKey, this.computerKey, computerID, ref needsActivation, ref returnMsg);
        }

        /// <summary>
        /// Validate an activation key, computer key and computer ID.
        /// </summary>
        /// <param name="activationKey">The string containing the activation key.</param>
        /// <param name="computerKey">The string containing the computer key.</param>
        /// <param name="computerID">The string containing the computer ID.</param>
        /// <param name="needsActivation"></param>
        /// <param name="returnMsg"></param>
        /// <returns>
        /// </returns>
        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string returnMsg)
        {
            string theComputerKey;
            bool computerKeyIsValid = false;

            needsActivation = false;

            // These are reset on every call, so the evaluation properties describe only the most
            // recent validation.
            this.isEvaluation = false;
            this.evaluationExpired = false;
            this.evaluationRemainingDays = -1;

            theComputerKey = computerKey;

            // Without a computer key, the activation key is validated instead.
            if (string.IsNullOrEmpty(theComputerKey))
            {
                theComputerKey = activationKey;

                if (string.IsNullOrEmpty(theComputerKey))
                {
                    // With both keys empty, returnMsg is left as the caller passed it and
                    // needsActivation stays false.
                    return false;
                }
            }

            // returnMsg is set before the type checks, so it is filled in even when validation
            // then fails.
            returnMsg = SingletonHolder2033.VersionCheckMessage(this.qlmLicense, theComputerKey, computerID);

            int licenseType = (int) LicenseStatusReader.LicenseType(this.qlmLicense);

            // Order matters here. A type that carries any of the bits 8, 16, 256 or 128 is
            // rejected before the 32, 4 and 2 checks run, even if it also carries one of those
            // bits. A type of 0 always lands in this branch.
            if (IsTypeMatch(licenseType, 8) || IsTypeMatch(licenseType, 16) || IsTypeMatch(licenseType, 256) || IsTypeMatch(licenseType, 128))
            {
                computerKeyIsValid = false;
            }
            else if (IsTypeMatch(licenseType, 32))
            {
                if (this.versionHandling == VersionHandling.AllowAnyVersion)
                {
                    computerKeyIsValid = true;
                }
                else if (this.versionHandling == VersionHandling.AllowOlderVersion)
                {
                    // -1 marks a version that was never set. AllowOlderVersion needs both parts,
                    // so it rejects the license until both are given.
                    if ((this.reqeustedMajorVersion == -1) || (this.requestedMinorVersion == -1))
                    {
                        computerKeyIsValid = false;
                    }
                    else
                    {
                        Version requestedVersion = new Version(this.reqeustedMajorVersion, this.requestedMinorVersion);
                        Version licenseVersion = new Version(SingletonHolder2533.GetMajorVersion(this.qlmLicense), SingletonHolder2543.GetMinorVersion(this.qlmLicense));

                        computerKeyIsValid = MaxVersionComparer.IsAllowed(licenseVersion, requestedVersion);
                    }
                }
                else
                {
                    // Standard handling never accepts a type-32 license.
                    computerKeyIsValid = false;
                }
            }
            else if (IsTypeMatch(licenseType, 4))
            {
                this.isEvaluation = true;

                // An evaluation license that also carries bit 64 counts as expired. It is
                // rejected, and EvaluationRemainingDays stays at -1.
                if (IsTypeMatch(licenseType, 64))
                {
                    computerKeyIsValid = false;
                    this.evaluationExpired = true;
                }
                else
                {
                    computerKeyIsValid = true;
                    this.evaluationRemainingDays = (int) SingletonHolder2133.evaluationRemainingDays(this.qlmLicense);
                }
            }
            else if (IsTypeMatch(licenseType, 2))
            {
                computerKeyIsValid = true;
            }

            // A type that matches none of the branches leaves computerKeyIsValid false.
            if (computerKeyIsValid == true)
            {
                // needsActivation can only become true for a license that passed the type checks.
                // It does not change the return value.
                if (QlmLicense.IsAlreadyActivated(this.qlmLicense, SingletonHolder357.GetComputerKey(this.qlmLicense)) == true)
                {
                    needsActivation = true;

                    computerKeyIsValid = true;
                }
            }

            return (computerKeyIsValid);
        }


        /// <summary>
        /// Delete the keys.
        /// </summary>
        public void DeleteKeys()
        {
            // The cached ComputerKey and ActivationKey properties are not cleared by this call.
            SingletonHolder1793.DeleteKeys(this.qlmLicense);
        }

        /// <summary>
        /// The Computer Key.
        /// </summary>
        public string ComputerKey
        {
            get
            {
                return (this.computerKey);
            }
        }

        /// <summary>
        /// The Activation Key.
        /// </summary>
        public string ActivationKey
        {
            get
            {
                return (this.activationKey);
            }
        }

        /// <summary>
        /// True if the license is an evaluation.
        /// </summary>
        public bool IsEvaluation
        {
            get
            {
                return (this.isEvaluation);
            }
        }

        /// <summary>
        /// True if an evaluation license has expired.
        /// </summary>
        public bool EvaluationExpired
        {
            get
            {
                return (this.evaluationExpired);
            }
        }

        /// <summary>
        /// The remaining number of days for an evaluation license.
        /// </summary>
        public int EvaluationRemainingDays
        {
            get
            {
                return (this.evaluationRemainingDays);
            }
        }

        /// <summary>
        /// The QlmLicense.
        /// </summary>
        public QlmLicense QlmLicense
        {
            get { return qlmLicense; }
            set { qlmLicense = value; }
        }

        /// <summary>
        /// An enumeration for version handling.
        /// </summary>
        public enum VersionHandling
        {
            /// <summary>
            /// Standard is 0, so it is the default for a validator built without version arguments.
            /// </summary>
            Standard = 0,
            AllowAnyVersion,
            AllowOlderVersion,
        }

        /// <summary>
        /// True to allow versions different than the check out version. Default is False.
        /// </summary>
        public bool AllowDifferentVersions
        {
            get
            {
                return (this.versionHandling == VersionHandling.AllowAnyVersion);
            }
            set
            {
                // Setting false also replaces AllowOlderVersion with Standard. The getter reports
                // true only for AllowAnyVersion.
                this.versionHandling = value ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
            }
        }

        /// <summary>
        /// The required major version for a valid floating license checkout.
        /// </summary>
        public int MajorVersion
        {
            get { return reqeustedMajorVersion; }
            set { reqeustedMajorVersion = value; }
        }

        /// <summary>
        /// The required minor version for a valid floating license checkout.
        /// </summary>
        public int MinorVersion
        {
            get { return requestedMinorVersion; }
            set { requestedMinorVersion = value; }
        }

        /// <summary>
        /// Internal method to determine if the requested type matches.
        /// </summary>
        /// <param name="actual">An int holding the actual license type.</param>
        /// <param name="requested">An int holding the requested license type.</param>
        /// <returns>True if the requested type is an exact match or in the bit flag.</returns>
        private bool IsTypeMatch(int actual, int requested)
        {
            // A zero license type matches every requested flag, because 0 & requested equals 0. A
            // type that is a subset of the requested bits also matches, as does a type that
            // contains them all. For example, type 36 matches 32 and 4, but not 8.
            if (((actual & requested) == actual) || ((actual & requested) == requested))
            {
                return (true);
            }

            return (false);
        }
    }
}
