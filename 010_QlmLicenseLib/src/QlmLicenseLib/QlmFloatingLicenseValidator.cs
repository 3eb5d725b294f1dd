/*
 * Decides whether a floating license is usable by asking the license object to validate a key
 * against a computer ID, then reading its activation-level bit flags. ValidateLicenseAtStartup
 * loads persisted keys into the validator's fields and passes them to ValidateLicense.
 * ValidateLicense resets the evaluation state, interprets the flags together with the configured
 * version handling, and signals when reactivation is needed. The key and evaluation properties
 * only return state written by the most recent load or validation.
 */
using System;
using System.Security.Cryptography;


using System.Management;

using QlmLicenseLib;

using QlmLicenseLib.Licensing;
using QlmLicenseLib.Floating;


namespace QlmLicenseLib
{
    public class QlmFloatingLicenseValidator
    {
        /// <summary>
        /// Under Standard, a license whose flags reach the 32 branch is rejected. AllowOlderVersion
        /// accepts it only when the license's date version is at or below
        /// MajorVersion.MinorVersion.
        /// </summary>
        public enum VersionHandling { Standard, AllowAnyVersion, AllowOlderVersion };

        QlmLicense lic;
        string ActivationKey0;
        string ComputerKey0;
        bool IsEval;
        bool IsEvalExpired;
        /// <summary>
        /// A value of -1 means there is no remaining-day count. Every ValidateLicense call resets
        /// it, and only an unexpired evaluation sets it.
        /// </summary>
        int EvalRemDays = -1;

        VersionHandling VersionHand;
        /// <summary>
        /// A value of -1 marks the version as unset, which makes AllowOlderVersion reject the
        /// license.
        /// </summary>
        int MajorVersion2 = -1;
        int MinorVersion2 = -1;

        public QlmFloatingLicenseValidator(QlmLicense license)
        {
            // VersionHand keeps its default, Standard, and both version numbers stay -1.
            lic = license;
        }

        public QlmFloatingLicenseValidator(QlmLicense license, bool allowDifferentVersions)
        {
            lic = license;
            VersionHand = allowDifferentVersions == true ? VersionHandling.AllowAnyVersion : VersionHandling.Standard;
        }

        public QlmFloatingLicenseValidator(QlmLicense license, VersionHandling versionHandling, int majorVersion, int minorVersion)
        {
            lic = license;
            VersionHand = versionHandling;
            MajorVersion2 = majorVersion;
            MinorVersion2 = minorVersion;
        }


        public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string returnMsg)
        {
            string actKey;
            string compKey;
            returnMsg = string.Empty;
            needsActivation = false;

            QlmKeySecrets.LoadKeys(lic, out actKey, out compKey);

            // An empty loaded key leaves any key already held in the field, so validation can
            // still use a key from an earlier load.
            if (!string.IsNullOrEmpty(actKey))ActivationKey0 = actKey;
            if (!string.IsNullOrEmpty(compKey))ComputerKey0 = compKey;

            return ValidateLicense(ActivationKey0, ComputerKey0, computerID, ref needsActivation, ref returnMsg);
        }

        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string returnMsg)
        {
            string compKey = computerKey;
            int activLevel;
            Version dateVersion;

            bool result = false;

            needsActivation = false;
            EvalRemDays = -1;
            IsEvalExpired = false;
            IsEval = false;


            // The computer key is preferred and the activation key is the fallback. With neither,
            // the method returns false before touching the license, and returnMsg is left as it
            // was passed in.
            if (string.IsNullOrEmpty(compKey) == true)
            {
                compKey = activationKey;
                if (string.IsNullOrEmpty(compKey) == true)
                {
                    return false;
                }
            }

            returnMsg = lic.ValidateFloatingLicense(compKey, computerID);

            activLevel = (int)lic.ActivationLevelFlags;
            // If any of flags 8, 16, 256 or 128 is present, the result stays false. Otherwise flag
            // 32 is checked first, then 4, then 2, and a value matching none of them stays false.
            if ((HasFlag(activLevel, 8) ||
                HasFlag(activLevel, 16) ||
                HasFlag(activLevel, 256) ||
                HasFlag(activLevel, 128)) == false)
            {
                if (HasFlag(activLevel, 32))
                {
                    if (VersionHand == VersionHandling.AllowAnyVersion)
                    {
                        result = true;

                    }
                    else if (VersionHand == VersionHandling.AllowOlderVersion)
                    {
                        if (MajorVersion2 == -1 || MinorVersion2 == -1)
                        {

                            result = false;
                        }
                        else
                        {
                            dateVersion = new Version(MajorVersion2, MinorVersion2);
                            // Example: with MajorVersion 3 and MinorVersion 1, a license date
                            // version of 2.5 passes because 2.5 <= 3.1, while 3.2 fails.
                            if (new Version(lic.DateVersionMajor, lic.DateVersionMinor) <= dateVersion)
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else if (HasFlag(activLevel, 4))
                {
                    IsEval = true;

                    // Flag 64 marks the evaluation as expired, and EvalRemDays then stays -1.
                    if (HasFlag(activLevel, 64))
                    {
                        result = false;
                        IsEvalExpired = true;
                    }
                    else
                    {
                        result = true;
                        EvalRemDays = lic.EvaluationRemainingDays;
                    }

                }
                else if (HasFlag(activLevel, 2))
                {
                    result = true;
                }
            }

            if (result == true)
            {
                // This check runs only for licenses that already passed. A failed good-till check
                // keeps the result true but tells the caller through needsActivation to
                // reactivate.
                if (lic.GoodTillCheckFailed(lic.GoodTillDate) == true)
                {
                    needsActivation = true;
                    result = true;
                }
            }

            return result;
        }

        public void DeleteKeys()
        {
            // This removes only the persisted keys. ActivationKey0 and ComputerKey0 keep their
            // values until a later load replaces them with non-empty keys.
            QlmKeySecrets.DeleteKeys(lic);
        }

        public string ActivationKey
        {
            get { return ActivationKey0; }
        }

        public string ComputerKey 
        {
            get { return ComputerKey0; }
        }

        public bool IsEvaluation 
        {
            get { return IsEval; }
        }

        public bool EvaluationExpired 
        {
            get { return IsEvalExpired; }
        }

        public int EvaluationRemainingDays 
        {
            get { return EvalRemDays; }
        }

        public QlmLicense QlmLicense
        {
            get{return lic;}
            set { lic = value; }
        }

        public bool AllowDifferentVersions
        {
            get { return VersionHand == VersionHandling.AllowAnyVersion; }
            // Setting false chooses Standard, which also discards an AllowOlderVersion setting
            // given to the constructor.
            set { VersionHand = value == true ? VersionHandling.AllowAnyVersion : VersionHandling.Standard; }
        }

        public int MajorVersion
        {
            get { return MajorVersion2; }
            set { MajorVersion2 = value; }
        }

        public int MinorVersion
        {
            get { return MinorVersion2; }
            set { MinorVersion2 = value; }
        }

        private bool HasFlag(int flags, int flag)
        {
            // Returns true when every bit of flag is set in flags, or when flags has no bits
            // outside flag. For example, flags 4 with flag 6 gives 4 & 6 = 4, which equals flags,
            // so it returns true. Flags 0 matches any flag.
            return ((flags & flag) == flags || (flags & flag) == flag);

        }
    }
}
