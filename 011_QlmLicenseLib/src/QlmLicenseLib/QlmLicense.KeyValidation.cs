/*
 * Validates license keys, creates new ones and reports license state, mostly by handing each call
 * to the netLicenseMgr object shared across this partial class. ValidateLicense gates the call in
 * order: empty key, optional integrity check, manager readiness, then validation with
 * backward-compatible fallbacks. GetStatus reads the integer status the manager keeps, so an empty
 * key passed to ValidateLicense changes what GetStatus later reports. Each key-creation method
 * first passes the computer ID through CheckComputerIdForBackwardCompatibility.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO.Compression;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region QlmLicense Methods/Functions which are Exposes to the World.

        /// <summary>
        /// Title: Validate License.
        /// Result: Validate a License Key.
        /// Note:
        /// Parameters: string LicenseKey
        /// Retunrn: string, LicenseKeyXML is returned if License is valid, otherwise an error description or an empty string is returned.
        /// Eg:
        /// QLMLicense Lic;
        /// Lic = new QLMLicense
        /// Lic.ValidateLicense(Licensekey);
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicense(string licenseKey)
        {
            // Stays empty when the manager is not ready, or when validation fails,
            // backwardCompatible is set and neither fallback returns true.
            string LicenseKeyXML = string.Empty;
            if (string.IsNullOrEmpty(licenseKey))
            {
                // Stores status code 8 on the manager, so a following GetStatus call returns that
                // value cast to ELicenseStatus unless the instance limit is exceeded.
                netLicenseMgr.LicenseStatus = 8;
                return StaticHolder189.GetMessage();
            }

            string ErrorDesc = string.Empty;
            // The integrity check runs only when validateIntegrity is set; on failure the text
            // filled in by ValidateProtection is returned in place of key XML, so the return type
            // alone does not tell success from error.
            if (validateIntegrity && !ValidateProtection(this, ref ErrorDesc))
            {
                return ErrorDesc;
            }

            string pszBuiltExpiryKey = string.Empty;
            if (!IsLicenseManagerReady())
            {
                return LicenseKeyXML;
            }

            // The manager fills pszBuiltExpiryKey by reference; that value is what is returned
            // whenever the condition below holds.
            bool flag = netLicenseMgr.ValidateLicenseEx(licenseKey, ref pszBuiltExpiryKey);
            // Evaluated left to right with short-circuiting: a failed validation still returns the
            // built key when backwardCompatible is false. Otherwise UseQlmSuperKeys runs, and
            // BackwardCompatibleSystemKeysHandler only if that returns false.
            if (flag || !backwardCompatible || UseQlmSuperKeys() || BackwardCompatibleSystemKeysHandler())
            {
                LicenseKeyXML = pszBuiltExpiryKey;
            }

            return LicenseKeyXML;
        }

        [System.Security.SecuritySafeCritical]
        public ELicenseStatus GetStatus()
        {
            string ErrorDesc = string.Empty;
            // The instance limit is checked first and wins over whatever status the manager holds;
            // the error text it fills is discarded here.
            if (ExceedsAllowedInstances(ref ErrorDesc))
            {
                return ELicenseStatus.EKeyExceededAllowedInstances;
            }

            // Direct cast of the manager's integer, so the enum's numeric values must match the
            // codes the manager sets.
            ELicenseStatus result = (ELicenseStatus)netLicenseMgr.LicenseStatus;
            return result;
        }

        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKey(DateTime expiryDate, int ExpiryDuration)
        {
            string result = netLicenseMgr.CreateLicenseKey(expiryDate, ExpiryDuration);
            return result;
        }

        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx(ELicenseType licenseType, string computerID)
        {
            // The license type is cast to MelleVio.ELicenseType by numeric value, so both enums
            // must keep matching values.
            computerID = CheckComputerIdForBackwardCompatibility(computerID);
            string result = netLicenseMgr.CreateLicenseKeyEx((MelleVio.ELicenseType)licenseType, computerID);
            return result;
        }

        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx2(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID)
        {
            computerID = CheckComputerIdForBackwardCompatibility(computerID);
            string result = netLicenseMgr.CreateLicenseKeyEx2(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID);
            return result;
        }

        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx3(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int features)
        {
            computerID = CheckComputerIdForBackwardCompatibility(computerID);
            // Features are passed as one int here, as an int array in Ex4 and as a string in Ex5;
            // each is forwarded unchanged.
            string result = netLicenseMgr.CreateLicenseKeyEx3(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
            return result;
        }

        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx4(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int[] features)
        {
            computerID = CheckComputerIdForBackwardCompatibility(computerID);
            string result = netLicenseMgr.CreateLicenseKeyEx4(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
            return result;
        }

        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx5(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, string features)
        {
            computerID = CheckComputerIdForBackwardCompatibility(computerID);
            string result = netLicenseMgr.CreateLicenseKeyEx5(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
            return result;
        }

        [System.Security.SecuritySafeCritical]
        public bool IsEvaluation()
        {
            bool result = netLicenseMgr.IsEvaluation();
            return result;
        }

        [System.Security.SecuritySafeCritical]
        public bool IsValid()
        {
            bool result = netLicenseMgr.IsValid();
            return result;
        }

        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            // Both the URL check and the computer check are turned off for this overload.
            return ValidateLicenseEx(licenseKey, computerID, mustCheckUrl: false, mustCheckComputer: false);
        }

        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx3(string licenseKey, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation)
        {
            string s = string.Empty;
            // An empty computer ID is passed and feature checking is not strict; binding,
            // write-skipping and expiry-skipping flags are forwarded as given.
            return ValidateLicenseEx3(licenseKey, s, licenseBinding, skipWrites, skipExpiryValidation, checkFeatureStrictly: false);
        }
        #endregion
    }
}
