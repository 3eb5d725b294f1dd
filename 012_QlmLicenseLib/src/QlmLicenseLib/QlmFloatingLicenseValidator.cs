using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides advanced validation for a license key for floating license
    /// </summary>
    public class QlmFloatingLicenseValidator
    {
        private string administratorKey;
        private string computerKey;
        private QlmLicense license;
        private bool evaluationExpired = false;
        private bool isEvaluation = false;
        /// <summary>
        /// -1 means not an evaluation, or the evaluation has expired.
        /// </summary>
        private int evaluationRemainingDays = -1;        
        private VersionHandling versionHandling = VersionHandling.Standard;
        private int majorVersion = -1;
        private int minorVersion = -1;
        /// <summary>
        /// Supported license key version handling
        /// </summary>
        public enum VersionHandling
        {
            Standard = 0,
            AllowAnyVersion = 1,
            AllowOlderVersion = 2
        };

        /// <summary>
        /// Creates a QlmFloatingLicenseValidator object
        /// </summary>
        /// <param name="license">QlmLicense object used for license management</param>
        public QlmFloatingLicenseValidator(QlmLicense license)
        {
            this.license = license;
        }

        /// <summary>
        /// Creates a QlmFloatingLicenseValidator object
        /// </summary>
        /// <param name="license">QlmLicense object used for license management</param>
        /// <param name="allowDifferentVersions">Whether to accept license keys of different versions. Set this to true if the program is the server that delivers license keys from different License Manager databases.</param>
        public QlmFloatingLicenseValidator(QlmLicense license, bool allowDifferentVersions)
        {
            this.license = license;
            // false maps to Standard, never to AllowOlderVersion.
            this.versionHandling = allowDifferentVersions ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
        }

        /// <summary>
        /// Creates a QlmFloatingLicenseValidator object
        /// </summary>
        /// <param name="license">QlmLicense object used for license management</param>
        /// <param name="versionHandling">How to handle version upgrade scenarios when validating a license</param>
        /// <param name="majorVersion">Major version number used to identify the client version</param>
        /// <param name="minorVersion">Minor version number used to identify the client version</param>
        public QlmFloatingLicenseValidator(QlmLicense license, VersionHandling versionHandling, int majorVersion, int minorVersion)
        {
            this.versionHandling = versionHandling;
            this.majorVersion = majorVersion;
            this.license = license;
            this.minorVersion = minorVersion;
        }

        /// <summary>
        /// Validate the QlmLicense session license keys stored in the local system at startup
        /// </summary>
        /// <param name="computerID">Computer ID required by this license, can be omitted</param>
        /// <param name="needsActivation">Set to true if activation is needed depending on the client settings</param>
        /// <param name="returnMsg">Return message of the license key validation</param>
        /// <returns>True if valid, false if not valid</returns>
        public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string returnMsg)
        {
            string activationKey;
            string computerKey;
            activationKey = string.Empty;
            returnMsg = string.Empty;
            computerKey = string.Empty;
            needsActivation = false;
            license.GetAdministratorKeysAndCheckValidity(ref activationKey, ref computerKey);
            // Stored keys replace the cached ones only when non-empty, so an empty read keeps any
            // keys already held by this instance.
            if (!string.IsNullOrEmpty(activationKey))
                this.administratorKey = activationKey;
            if (!string.IsNullOrEmpty(computerKey))
                this.computerKey = computerKey;
            // The cached fields are passed on, so they may be null if neither this nor an earlier
            // call found keys.
            return ValidateLicense(this.administratorKey, this.computerKey, computerID, ref needsActivation, ref returnMsg);
        }

        /// <summary>
        /// Validate the execution of a license key (pass on startup)
        /// </summary>
        /// <param name="activationKey">Previously generated activation key</param>
        /// <param name="computerKey">Computer key created by calling generate computer key</param>
        /// <param name="computerID">Computer ID required by this license, can be omitted</param>
        /// <param name="needsActivation">Will be set to true if the license has never been activated</param>
        /// <param name="returnMsg">Any message related to the license</param>
        /// <returns>True if successful, false if not</returns>
        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string returnMsg)
        {
            bool ValidateLicense_ = false;
            string blockingComputerKey;
            bool blockingComputerKeyIsEmpty;
            int propertyFlags;
            // Reset per call so the status properties always describe the most recent validation
            // only.
            evaluationExpired = false;
            needsActivation = false;
            blockingComputerKey = computerKey;
            blockingComputerKeyIsEmpty = String.IsNullOrEmpty(blockingComputerKey);
            isEvaluation = false;
            evaluationRemainingDays = -1;
            // The computer key takes priority. The activation key is used only when no computer
            // key is given. If both are empty, the method returns false before returnMsg is
            // assigned, so the caller's value is left as it was.
            if (blockingComputerKeyIsEmpty)
            {
                blockingComputerKey = activationKey;
                if (String.IsNullOrEmpty(blockingComputerKey))
                    return false;
            }

            returnMsg = license.GetLicenseKeyError(blockingComputerKey, computerID);

            // Read after GetLicenseKeyError so the flags come from the key just checked.
            propertyFlags = (int)license.GetLicenseKeyProperty();
            
            // Checks run in order and the first matching branch decides. A match here rejects the
            // key even if later flags are also set.
            if (OrValues(propertyFlags, 8)
                    || OrValues(propertyFlags, 16)
                    || OrValues(propertyFlags, 256)
                    || OrValues(propertyFlags, 128)
                    )
            {
                ValidateLicense_ = false;
            }
            else if (OrValues(propertyFlags, 32))
            {
                if (versionHandling == VersionHandling.AllowAnyVersion)
                {
                    ValidateLicense_ = true;
                }
                else if (versionHandling == VersionHandling.AllowOlderVersion)
                {
                    // -1 is the unset default. It stays -1 unless the four-argument constructor or
                    // the version setters supply a client version, and without one an
                    // older-version comparison is refused.
                    if (majorVersion == -1 || minorVersion == -1)
                    {
                        ValidateLicense_ = false;
                    }
                    else
                    {
                        Version majorminorVer;
                        Version licProdVer;
                        majorminorVer = new System.Version(majorVersion, minorVersion);
                        licProdVer = new System.Version(license.ProductMajorVersion, license.ProductMinorVersion);
                        // Accepts a license whose product version is not newer than the client.
                        // For example, a client at 3.1 accepts a 2.5 license and rejects a 3.2
                        // one.
                        ValidateLicense_ = licProdVer <= majorminorVer;
                    }
                }
                else
                {
                    // Standard handling never accepts keys in this branch.
                    ValidateLicense_ = false;
                }
            }
            else
            {
                if (OrValues(propertyFlags, 4))
                {
                    isEvaluation = true;
                    if (OrValues(propertyFlags, 64))
                    {
                        ValidateLicense_ = false;
                        // The evaluation is reported as expired and EvaluationRemainingDays stays
                        // -1.
                        evaluationExpired = true;
                    }
                    else
                    {
                        ValidateLicense_ = true;
                        evaluationRemainingDays = license.GetRemainingDays();
                    }
                }
                else
                {
                    // If no checked flag matches, the result stays false.
                    if (OrValues(propertyFlags, 2))
                        ValidateLicense_ = true;
                }
            }
            if (ValidateLicense_)
            {
                // Needing activation does not fail validation. The method still returns true, so
                // callers must also check needsActivation.
                if (license.IsActivationRequired(license.GetRecommendedActivationKey()))
                {
                    needsActivation = true;
                    ValidateLicense_ = true;
                }
            }
            return ValidateLicense_;
        }

        /// <summary>
        /// Delete the QlmLicense session license keys stored in the local system at startup
        /// </summary>
        public void DeleteKeys()
        {
            QlmLicense.DeleteKeys(this.license);
        }

        /// <summary>
        /// Returned activation key
        /// </summary>
        public string ActivationKey
        {
            get { return administratorKey; }
        }

        /// <summary>
        /// Returned computer key
        /// </summary>
        public string ComputerKey
        {
            get { return computerKey; }
        }

        /// <summary>
        /// Set to true if the license key is an evaluation license
        /// </summary>
        public bool IsEvaluation
        {
            get { return isEvaluation; }
        }

        /// <summary>
        /// Set to true if the evaluation has expired
        /// </summary>
        public bool EvaluationExpired
        {
            get { return evaluationExpired; }
        }

        /// <summary>
        /// Number of evaluation days remaining
        /// </summary>
        public int EvaluationRemainingDays
        {
            get { return evaluationRemainingDays; }
        }

        /// <summary>
        /// QlmLicense object used for license management
        /// </summary>
        public QlmLicense QlmLicense
        {
            get { return license; }
            // Replacing the license does not clear cached keys or status from earlier validations.
            set { license = value; }
        }

        /// <summary>
        /// Specifies whether to accept license keys of different versions
        /// </summary>
        public bool AllowDifferentVersions
        {
            // Reports false for AllowOlderVersion as well as Standard.
            get { return versionHandling == VersionHandling.AllowAnyVersion; }
            // Assigning false always resets to Standard, which discards any AllowOlderVersion set
            // through the constructor.
            set { this.versionHandling = value ? VersionHandling.AllowAnyVersion : VersionHandling.Standard; }
        }

        /// <summary>
        /// Major version number used to identify the client version
        /// </summary>
        public int MajorVersion
        {
            get { return majorVersion; }
            set { majorVersion = value; }
        }

        /// <summary>
        /// Minor version number used to identify the client version
        /// </summary>
        public int MinorVersion
        {
            get { return minorVersion; }
            set { minorVersion = value; }
        }

        /// <summary>
        /// Compares the bits of a and b, and the result also holds when either value's bits are all
        /// contained in the other.
        /// </summary>
        private bool OrValues(int a, int b)
        {
            bool OrValues_ = false;
            if ((a & b) == a || (a & b) == b)
                OrValues_ = true;
            else
                OrValues_ = false;
            return OrValues_;
        }

    }
}
