/*
 * Decides whether a licensed application may continue. It passes a stored or supplied key to a
 * QlmLicense, reads back the license's status bit flags, and turns them into a pass or fail result
 * plus evaluation and activation state. ValidateLicenseAtStartup first loads saved keys through
 * the license into the validator's fields, then hands them to ValidateLicense, which does the
 * actual work. ValidateLicense resets the evaluation fields on every call, so IsEvaluation,
 * EvaluationExpired and EvaluationRemainingDays describe only the latest validation. How the
 * version-mismatch flag is treated depends on the VersionHandling mode and on the application
 * major and minor numbers given at construction or through the properties.
 */
using System;
using System.Management;


namespace QlmLicenseLib
{
    public class QlmFloatingLicenseValidator
    {
        /// <summary>
        /// Selects how ValidateLicense treats status bit 32: Standard rejects, AllowAnyVersion
        /// accepts, and AllowOlderVersion accepts only when the license version is not newer than
        /// MajorVersion.MinorVersion.
        /// </summary>
        public enum VersionHandling
        {
            Standard = 0,
            AllowAnyVersion = 1,
            AllowOlderVersion = 2
        }

        /// <summary>
        /// Hold the keys last read by ValidateLicenseAtStartup; ValidateLicense takes its keys as
        /// parameters and never writes these fields.
        /// </summary>
        private string activationKey;
        private string computerKey;
        QlmLicense lx = null;
        bool bEvaluation = false;
        bool bEvaluationExpired = false;
        /// <summary>
        /// Stays -1 unless the latest validation found an unexpired evaluation, in which case it
        /// holds the license's DaysLeft.
        /// </summary>
        int evalRemainingDays = -1;
        VersionHandling versionHandling = VersionHandling.Standard;
        /// <summary>
        /// -1 means no application version was given, and the AllowOlderVersion path then rejects
        /// any mismatch.
        /// </summary>
        int majorVersion = -1;
        int minorVersion = -1;

        public QlmFloatingLicenseValidator(QlmLicense license)
        {
            this.lx = license;
        }

        /// <summary>
        /// true maps to AllowAnyVersion and false to Standard; AllowOlderVersion is reachable only
        /// through the four-argument constructor.
        /// </summary>
        public QlmFloatingLicenseValidator(QlmLicense license, bool allowDifferentVersions)
        {
            this.lx = license;
            this.versionHandling = allowDifferentVersions ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
        }

        public QlmFloatingLicenseValidator(QlmLicense license, VersionHandling versionHandling, int majorVersion, int minorVersion)
        {
            this.lx = license;
            this.versionHandling = versionHandling;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }

        public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string returnMsg)
        {
            // Return True if the application can continue.
            returnMsg= String.Empty;
            needsActivation = false;

            string sReadKey = string.Empty;
            string sReadComputerKey = string.Empty;

            // The keys come back through the ref arguments. An empty result leaves the matching
            // field as it was, so a key from an earlier call is reused.
            lx.ReadKeys(ref sReadKey, ref sReadComputerKey);

            bool bValidated = false;

            if (!string.IsNullOrEmpty(sReadKey))
            {
                activationKey = sReadKey;
            }

            if (!string.IsNullOrEmpty(sReadComputerKey))
            {
                computerKey = sReadComputerKey;
            }

            // returnMsg stays empty if both keys end up empty, since ValidateLicense then returns
            // before asking the license.
            bValidated = this.ValidateLicense(activationKey, computerKey, computerID, ref needsActivation, ref returnMsg);

            return bValidated;
        }

        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string returnMsg)
        {
            bool bNormallyValidationValue = false;

            needsActivation = false;
            bEvaluation = false;
            bEvaluationExpired = false;
            evalRemainingDays = -1;

            // The computer key is preferred and the activation key is the fallback; with neither,
            // the call fails without touching returnMsg or the license status.
            string sKeyToValidate = computerKey;
            if ((string.IsNullOrEmpty(sKeyToValidate)))
            {
                sKeyToValidate = activationKey;
                if (string.IsNullOrEmpty(sKeyToValidate))
                {
                    return false;
                }
            }
            returnMsg = lx.ValidateLicenseEx(sKeyToValidate, computerID);
            // Status is read right after ValidateLicenseEx so that it reflects this key. The
            // branches below test it in order, so a critical flag wins over every later flag.
            int lnStatus = (int)lx.GetStatus();

            // Check for critical errors first
            if (checkBit(lnStatus, 8) ||
                checkBit(lnStatus, 16) ||
                checkBit(lnStatus, 256) ||
                checkBit(lnStatus, 128))
            {
                bNormallyValidationValue = false;
            }
            else if (checkBit(lnStatus, 32))
            {
                // Handle version mismatch based on versionHandling setting
                if (versionHandling == VersionHandling.AllowAnyVersion)
                {
                    // Permit any version - ignore mismatch and continue validation
                    bNormallyValidationValue = true;
                }
                else if (versionHandling == VersionHandling.AllowOlderVersion)
                {
                    // Check if the license version is the same or older than the application version
                    if (majorVersion == -1 || minorVersion == -1)
                    {
                        // No version specified for validation, treat as invalid
                        bNormallyValidationValue = false;
                    }
                    else
                    {
                        // Compare versions using System.Version class
                        Version appVersion = new Version(majorVersion, minorVersion);
                        // Example: application 3.2 with license 3.1 gives 3.1 <= 3.2, which is
                        // accepted, while license 4.0 is rejected. Version throws on negative
                        // parts, so the -1 sentinel is screened above.
                        Version licenseVersion = new Version(lx.MajorVersion, lx.MinorVersion);
                        
                        // Allow if license version is less than or equal to application version
                        bNormallyValidationValue = (licenseVersion <= appVersion);
                    }
                }
                else
                {
                    // Standard behavior - version mismatch is critical
                    bNormallyValidationValue = false;
                }
            }
            else if (checkBit(lnStatus, 4))
            {
                // EVALUATION
                bEvaluation = true;

                // EVALUATION EXPIRED
                if (checkBit(lnStatus, 64))
                {
                    bNormallyValidationValue = false;
                    bEvaluationExpired = true;
                }
                // EVALUATION NOT EXPIRED
                else
                {
                    bNormallyValidationValue = true;
                    // Set only here; expired or non-evaluation results leave it at -1.
                    evalRemainingDays= lx.DaysLeft;
                }
            }
            else if (checkBit(lnStatus, 2))
            {
                // A status matching none of the tested flags leaves the result false.
                bNormallyValidationValue = true;
            }

            // ACTIVATION - CHECK
            if (bNormallyValidationValue == true)
            {
                // Activation licenses still pass but set needsActivation so the caller can act on
                // it; a failed validation never sets it.
                if (lx.IsActivationLicense(lx.LicenseType))
                {
                    needsActivation = true;
                    bNormallyValidationValue = true;
                }
            }

            return bNormallyValidationValue;
        }

        // Delete keys from registry
        public void DeleteKeys()
        {
            // Only the license's stored keys are removed; ActivationKey and ComputerKey keep their
            // values in this object.
            lx.DeleteKeys();
        }

        #region *** PROPERTIES ***

        public string ActivationKey
        {
            get { return this.activationKey; }
        }

        public string ComputerKey
        {
            get { return this.computerKey; }
        }

        public bool IsEvaluation
        {
            get { return this.bEvaluation; }
        }

        public bool EvaluationExpired
        {
            get { return this.bEvaluationExpired; }
        }

        public int EvaluationRemainingDays
        {
            get { return this.evalRemainingDays; }
        }

        public QlmLicense QlmLicense
        {
            get {return lx;}
            // Replaces the license that every later call goes through; the evaluation fields keep
            // their values until the next ValidateLicense.
            set{lx= value;}
        }

        /// <summary>
        /// Gets or sets whether to allow different versions (Standard behavior: false)
        /// </summary>
        public bool AllowDifferentVersions
        {
            // Reads false for AllowOlderVersion too, and assigning false drops that mode back to
            // Standard.
            get { return versionHandling == VersionHandling.AllowAnyVersion; }
            set { versionHandling = value ? VersionHandling.AllowAnyVersion : VersionHandling.Standard; }
        }

        /// <summary>
        /// Gets or sets the major version of the application being validated
        /// </summary>
        public int MajorVersion
        {
            get { return majorVersion; }
            // Used only by the AllowOlderVersion comparison; -1 makes that comparison reject.
            set { majorVersion = value; }
        }

        /// <summary>
        /// Gets or sets the minor version of the application being validated
        /// </summary>
        public int MinorVersion
        {
            get { return minorVersion; }
            set { minorVersion = value; }
        }
        #endregion


        #region Auxiliar Functions - Private

        /// <summary>
        /// True when every bit of b is set in a, or when a has no bits outside b. Example: a=6, b=4
        /// gives 4==b, so true; a=2, b=8 gives 0, so false; a=4, b=6 gives 4==a, so true; a=0 gives
        /// true for any b.
        /// </summary>
        private Boolean checkBit(int a,int b)
        {
	        if (((a & b) == a) || ((a & b) == b))
	        {
                return true;
	        }
	        else
	        {
		        return false;
	        }
            
        }

        #endregion

    }

}
