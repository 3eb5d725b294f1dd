namespace QlmLicenseLib
{
    using System;
using Microsoft.Win32;

    /// <summary>
    /// Used to check license status, reads stored Activation Key / Computer Key if needed
    /// </summary>
    public class QlmFloatingLicenseValidator
    {
        public enum VersionHandling
        {
            Standard = 0, // versions must match
            AllowAnyVersion = 1, // any version is allowed
            AllowOlderVersion = 2, // allow older version of the application (version attribute set by client)
        }

        // license status flags
        private const int StatusRunning = 2;
        private const int StatusEvaluation = 4;
        private const int StatusSignatureMismatch = 8;
        private const int StatusComputerMismatch = 16;
        private const int StatusVersionMismatch = 32;
        private const int StatusEvaluationExpired = 64;
        private const int StatusExpired = 128;
        private const int StatusNoVersionInfo = 256;

        // constructor variables
        private QlmLicense m_License = null;        // needed to check license
        private int m_AppMajorVersion = -1;         // used if checking older version is allowed
        private int m_AppMinorVersion = -1;         // used if checking older version if allowed

        // status variables
        private string m_ActivationKey;
        private string m_ComputerKey;
        private bool m_isEvaluation = false;
        private bool m_isEvaluationExpired = false;
        private int m_cDaysEvaluation = -1;

        // version handling variables
        private VersionHandling m_versionHandling = VersionHandling.Standard;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="license">the license object to validate with</param>
        public QlmFloatingLicenseValidator(QlmLicense license)
        {
            m_License = license;
        }
        public QlmFloatingLicenseValidator(QlmLicense license, bool allowDifferentVersions)
        {
            m_License = license;
            // false maps to Standard, so versions must match exactly.
            m_versionHandling = allowDifferentVersions ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
        }
        public QlmFloatingLicenseValidator(QlmLicense license, VersionHandling versionHandling, int majorVersion, int minorVersion)
        {
            m_License = license;
            m_versionHandling = versionHandling;
            m_AppMajorVersion = majorVersion;
            m_AppMinorVersion = minorVersion;
        }

        /// <summary>
        /// Called at application startup
        /// </summary>
        /// <param name="computerID">the computer ID to validate against</param>
        /// <param name="needsActivation">true if the license is an activation license and activation was not performed</param>
        /// <param name="returnMsg">the status string from the product key</param>
        /// <returns>true if the license is valid in some way, this means the application should not exit</returns>
        public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string returnMsg)
        {
            returnMsg = string.Empty;
            needsActivation = false;
            string lastActivationKey = string.Empty;
            string lastComputerKey = string.Empty;

            // try and read the stored keys
            m_License.ReadKeys(ref lastActivationKey, ref lastComputerKey);
            // Stored values replace the cached keys only when non-empty, so keys from an earlier
            // call are kept if nothing is stored.
            if (!string.IsNullOrEmpty(lastActivationKey)) m_ActivationKey = lastActivationKey;
            if (!string.IsNullOrEmpty(lastComputerKey)) m_ComputerKey = lastComputerKey;

            return ValidateLicense(m_ActivationKey, m_ComputerKey, computerID, ref needsActivation, ref returnMsg);
        }

        /// <summary>
        /// Called to perform license validation
        /// </summary>
        /// <param name="activationKey">activation key to validate</param>
        /// <param name="computerKey">computer key to validate</param>
        /// <param name="computerID">the computer ID to validate against</param>
        /// <param name="needsActivation">true if the license is an activation license and activation was not performed</param>
        /// <param name="returnMsg">the status string from the product key</param>
        /// <returns>true if the license is valid in some way, this means the application should not exit</returns>
        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string returnMsg)
        {
            // Stays false if no status branch matches, which rejects the key.
            bool bStatus = false;
            needsActivation = false;
            // Evaluation state is reset on every call so the properties never report a previous
            // key.
            m_isEvaluation = false;
            m_isEvaluationExpired = false;

            m_cDaysEvaluation = -1;	// default to no evaluation period

            // determine key to use, computerKey is used over activationKey
            string validationKey = computerKey;
            if (string.IsNullOrEmpty(validationKey))
            {
                validationKey = activationKey;
                if (string.IsNullOrEmpty(validationKey))
                {
                    // Without any key the method fails early and leaves returnMsg untouched.
                    return false;
                }
            }

            // check validity
            returnMsg = m_License.ValidateLicenseEx(validationKey, computerID);
            // ValidateLicenseEx must run first, since GetStatus reports on the last validated key.
            int status = (int)m_License.GetStatus();	// get detailed status 
            // Hard failures are checked first, so a signature, computer, missing-version or expiry
            // flag fails the key even when a version mismatch or evaluation flag is also set.
            if (IsStatusSet(status, StatusSignatureMismatch) ||
                IsStatusSet(status, StatusComputerMismatch) ||
                IsStatusSet(status, StatusNoVersionInfo) ||
                IsStatusSet(status, StatusExpired))
            {
                bStatus = false;
            }
            else if (IsStatusSet(status, StatusVersionMismatch))
            {
                // version specifics
                if (m_versionHandling == VersionHandling.AllowAnyVersion)
                {
                    bStatus = true;
                }
                else if (m_versionHandling == VersionHandling.AllowOlderVersion)
                {
                    // -1 is the default from the first two constructors and means no application
                    // version was given; AllowOlderVersion then rejects the key.
                    if (m_AppMajorVersion == -1 || m_AppMinorVersion == -1)
                    {
                        bStatus = false;    // version expected, but no version set
                    }
                    else
                    {
                        // The licence may be for the same or an older version than the
                        // application. With application 2.3, licence 2.1 passes and licence 3.0
                        // fails.
                        System.Version appVersion = new System.Version(m_AppMajorVersion, m_AppMinorVersion);
                        bStatus = (new System.Version(m_License.MajorVersion, m_License.MinorVersion) <= appVersion);
                    }
                }
                else
                {
                    bStatus = false;    // versions differ, but that is not allowed
                }
            }
            else if (IsStatusSet(status, StatusEvaluation))
            {
                m_isEvaluation = true;

                if (!IsStatusSet(status, StatusEvaluationExpired))
                {
                    bStatus = true;	// no problem found with evaluation license
                    // Days left is read only for an unexpired evaluation; in every other case it
                    // stays -1.
                    m_cDaysEvaluation = m_License.DaysLeft;
                }
                else
                {	// evaluation license is expired
                    bStatus = false;
                    m_isEvaluationExpired = true;
                }
            }
            else if (IsStatusSet(status, StatusRunning))
            {
                bStatus = true;
            }

            // if all good we have to gather activation info if an activation license
            if (bStatus && m_License.IsActivationLicense(m_License.LicenseType))
            {
                needsActivation = true;
                bStatus = true;
            }
            return bStatus;
        }

        /// <summary>
        /// Deletes the stored keys
        /// </summary>
        public void DeleteKeys() => m_License.DeleteKeys();

        /* Public Properties */

        public string ActivationKey => m_ActivationKey;

        public string ComputerKey => m_ComputerKey;

        public bool IsEvaluation => m_isEvaluation;

        public bool EvaluationExpired => m_isEvaluationExpired;

        public int EvaluationRemainingDays => m_cDaysEvaluation;

        public QlmLicense QlmLicense
        {
            get => m_License;
            set => m_License = value;
        }

        // convenience version
        public bool AllowDifferentVersions
        {
            get => (m_versionHandling == VersionHandling.AllowAnyVersion);
            // Setting false resets to Standard, which also discards AllowOlderVersion.
            set => m_versionHandling = value ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
        }

        public int MajorVersion
        {
            get => m_AppMajorVersion;
            set => m_AppMajorVersion = value;
        }

        public int MinorVersion
        {
            get => m_AppMinorVersion;
            set => m_AppMinorVersion = value;
        }

        /* Private methods */
        private bool IsStatusSet(int status, int flags)
        {
            // True when status holds every bit of flags, or when status has no bits outside flags.
            // With flags 8: status 10 gives 8 (true), status 2 gives 0 (false), and status 0 gives
            // 0, which equals status and so counts as true for any flag.
            if ((status & flags) == status ||
                (status & flags) == flags)
            {
                return true;
            }
            return false;
        }

    }
}
