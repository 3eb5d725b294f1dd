using System;
using Microsoft.Win32;
using MelleVio;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Validates a license key
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns>A string which is composed of attribute names and values.</returns>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicense(string licenseKey)
        {
            string result;
            // A null or invisible key resets the manager with code 8 and returns a fixed value
            // without any validation.
            if (KeyFormatValidator.IsNullOrInvisible(licenseKey))
            {
                LicenseManagerReset.Apply(netLicenseMgr, 8);
                return InstanceHolder382.GetValue();
            }

            var vl = string.Empty;

            // When integrity checking is off, the platform-hash lookup is skipped and the online
            // path is taken. When the lookup fails, its output in vl is returned in place of the
            // validation result.
            if (validateIntegrity == false || LicenseKeyFetcher.TryToFindPlatformIdentificationHash(this, ref vl))
            {
                // Stays false only when online validation fails, backward compatibility is on, the
                // validation-level check returns false, and the legacy check also returns false.
                // In that case the method falls through and returns an empty string.
                bool MonitorLicenseFailure = false;
                string sRetVal = string.Empty;
                
                if (IntegrityChecker.ShouldEnableOnlineVerification(this))
                {
                    // The && chain short-circuits, so the two compatibility checks run only after
                    // a failed online validation with backwardCompatible set. Any other outcome,
                    // including a successful online validation, goes to the else branch.
                    if (netLicenseMgr.ValidateKeyOnline(licenseKey, ref sRetVal) == false && backwardCompatible == true && BackwardCompatCheck.CheckForInteractionWithKeyBasedOnValidationLevel(this) == false)
                    {
                        MonitorLicenseFailure = LegacyKeyCheck.CheckForNonProductKeyInteraction(this);
                    }
                    else
                    {
                        MonitorLicenseFailure = true;
                    }

                    if (MonitorLicenseFailure == true)
                    {
                        // sRetVal holds whatever ValidateKeyOnline wrote to it, whether the online
                        // validation passed or failed.
                        return sRetVal;
                    }
                }
                // This is also reached when online verification is not enabled, so no online call
                // is made and the result is empty.
                result = string.Empty;
            }
            else
            {
                result = vl;
            }
            return result;
        }

        /// <summary>
        /// Gets the status of the license.
        /// </summary>
        /// <returns>The ELicenseStatus enum state.</returns>
        [System.Security.SecuritySafeCritical]
        public ELicenseStatus GetStatus()
        {
            string sTheLibVal = string.Empty;
            ELicenseStatus nRet;
            // A successful platform-hash lookup takes precedence over the manager's own status and
            // is always reported as EKeyExceededAllowedInstances.
            if (ValueReader.TryToFindPlatformIdentificationHash(this, ref sTheLibVal))
            {
                nRet = ELicenseStatus.EKeyExceededAllowedInstances;
                return nRet;
            }

            // This cast assumes both status enums share the same numeric values.
            nRet = (ELicenseStatus)netLicenseMgr.Status;
            return nRet;
        }

        /// <summary>
        /// Creates a license key based on the input parameters.
        /// </summary>
        /// <param name="expiryDate">Expiry date of the license</param>
        /// <param name="ExpiryDuration">Number of days of the license</param>
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKey(DateTime expiryDate, int ExpiryDuration)
        {
            return netLicenseMgr.CreateLicenseKey(expiryDate, ExpiryDuration);
        }

        /// <summary>
        /// Creates a license key based on the input parameters.
        /// </summary>
        /// <param name="licenseType">Evaluational or full license.</param>
        /// <param name="computerID">Computer ID of the computer for which the license is generated.</param>
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx(ELicenseType licenseType, string computerID)
        {
            // The computer ID is normalised before key creation so that the key binds to the same
            // form of the ID used elsewhere. The same step is repeated in every CreateLicenseKeyEx
            // overload.
            computerID = ProductCodeResolver.ConvertIdToClassicCanonicalForm(this, computerID);
            // This cast between the two ELicenseType enums relies on both having matching numeric
            // values.
            return netLicenseMgr.CreateLicenseKeyEx((MelleVio.ELicenseType)licenseType, computerID);
        }

        /// <summary>
        /// Creates a license key based on the input parameters.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx2(DateTime expiryDate, int expiryDuration, int numberOfLicenses,
            ELicenseType licenseType, string computerID)
        {
            computerID = ProductCodeResolver.ConvertIdToClassicCanonicalForm(this, computerID);
            return netLicenseMgr.CreateLicenseKeyEx(expiryDate, expiryDuration, numberOfLicenses,
                (MelleVio.ELicenseType)licenseType, computerID);
        }

        /// <summary>
        /// Creates a license key based on the input parameters.
        /// </summary>
        /// <param name="features">Bit flag which specifies features for this license</param>
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx3(DateTime expiryDate, int expiryDuration, int numberOfLicenses,
            ELicenseType licenseType, string computerID, int features)
        {
            computerID = ProductCodeResolver.ConvertIdToClassicCanonicalForm(this, computerID);
            return netLicenseMgr.CreateLicenseKeyEx(expiryDate, expiryDuration, numberOfLicenses,
                (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        /// <summary>
        /// Creates a license key based on the input parameters.
        /// </summary>
        /// <param name="features">Features for this license</param>
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx4(DateTime expiryDate, int expiryDuration,  int numberOfLicenses,
            ELicenseType licenseType, string computerID, int[] features)
        {
            computerID = ProductCodeResolver.ConvertIdToClassicCanonicalForm(this, computerID);
            return netLicenseMgr.CreateLicenseKeyEx(expiryDate, expiryDuration, numberOfLicenses,
                (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        /// <summary>
        /// Creates a license key based on the input parameters.
        /// </summary>
        /// <param name="features">Features for this license</param>
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx5(DateTime expiryDate, int expiryDuration, int numberOfLicenses,
            ELicenseType licenseType, string computerID, string features)
        {
            computerID = ProductCodeResolver.ConvertIdToClassicCanonicalForm(this, computerID);
            return netLicenseMgr.CreateLicenseKeyEx(expiryDate, expiryDuration, numberOfLicenses,
                (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        [System.Security.SecuritySafeCritical]
        public bool IsEvaluation()
        { return netLicenseMgr.IsEvaluation(); }

        [System.Security.SecuritySafeCritical]
        public bool IsValid()
        { return netLicenseMgr.IsValid(); }

        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            // Both trailing flags are passed as false, so this overload always runs the full
            // validation path.
            return LicenseValidator.Validate(this, licenseKey, computerID, false, false);
        }

        /// <summary>
        /// Advanced version of the ValidateKey() method. Validates a license key.
        /// </summary>
        /// <param name="licenseKey">The key entered by the user</param>
        /// <param name="licenseBinding">Binding used during validation</param>
        /// <param name="skipWrites"></param>
        /// <param name="skipExpiryValidation"></param>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx3(string licenseKey, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation)
        {
            string stringValue = string.Empty;
            // Cloud validation is never allowed through this entry point, and stringValue always
            // starts out empty.
            return IsolationTecniche.ValidateLicenseEx3BeforeCorrectState(this, licenseKey, stringValue, licenseBinding, skipWrites, skipExpiryValidation, alsoAllowCloud: false);
        }
    }
}
