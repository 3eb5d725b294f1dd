/*
 * Exposes license checks, status queries and key creation by handing each call to a helper class,
 * mostly with the shared netLicenseMgr field or with this instance. ValidateLicense layers the
 * most logic: an integrity check, then a flag gate, then key validation with backward-compatible
 * fallbacks. Each CreateLicenseKeyEx variant first passes computerID through ComputerIdResolver,
 * then casts the license type into the MelleVio enum.
 */
using System;
using System.Security;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the computer name for an empty key, evalKey when the integrity check fails, the
        /// validator's output when the key is accepted, and an empty string otherwise.
        /// </summary>
        [SecuritySafeCritical]
        public string ValidateLicense(string licenseKey)
        {
            string result;
            // An empty key is never validated; instead the manager's status is set to 8 and the
            // caller gets the machine name back.
            if (StringChecks.IsNullOrEmpty(licenseKey))
            {
                LicenseManagerConfigurator.SetStatus(netLicenseMgr, 8);
                result = ComputerNameProvider.GetName();
            }
            else
            {
                string evalKey = string.Empty;
                // When validateIntegrity is false the check is skipped and integrityOk is true;
                // otherwise IntegrityChecker may fill evalKey, which becomes the result on
                // failure.
                bool integrityOk = !validateIntegrity || IntegrityChecker.Check(this, ref evalKey);
                if (integrityOk)
                {
                    string string_result = string.Empty;
                    // If this flag is false, validation is skipped and the method returns the
                    // empty string set just below.
                    bool canValidate = LicenseFlagReader.Read(this);
                    result = string.Empty;
                    if (canValidate)
                    {
                        bool flag = KeyValidator2.Validate(netLicenseMgr, licenseKey, ref string_result);
                        // Short-circuiting means the fallback checks run only when KeyValidator2
                        // rejects the key and backwardCompatible is set, and
                        // LicenseFallbackChecker runs only if BackwardCompatibilityChecker also
                        // fails. A fallback acceptance still returns whatever string_result holds,
                        // which may be empty.
                        bool accepted = flag
                            || (backwardCompatible
                                && (BackwardCompatibilityChecker.Check(this)
                                    || LicenseFallbackChecker.Check(this)));
                        if (accepted)
                        {
                            result = string_result;
                        }
                    }
                }
                else
                {
                    result = evalKey;
                }
            }
            return result;
        }

        /// <summary>
        /// When the reader reports true, the answer is fixed at EKeyExceededAllowedInstances and
        /// the manager's own status is never queried.
        /// </summary>
        [SecuritySafeCritical]
        public ELicenseStatus GetStatus()
        {
            string evalKey = null;
            ELicenseStatus result;
            if (LicenseStatusReader2.Read(this, ref evalKey))
            {
                result = ELicenseStatus.EKeyExceededAllowedInstances;
            }
            else
            {
                // The integer status is cast directly, so its values must line up with
                // ELicenseStatus members.
                result = (ELicenseStatus)LicenseStatusQuery.GetStatus(netLicenseMgr);
            }
            return result;
        }

        [SecuritySafeCritical]
        public string CreateLicenseKey(DateTime expiryDate, int ExpiryDuration)
        {
            return LicenseKeyGenerator.Create(netLicenseMgr, expiryDate, ExpiryDuration);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx(ELicenseType licenseType, string computerID)
        {
            // Resolving here lets the resolver substitute or adjust the ID before it is embedded
            // in the key.
            computerID = ComputerIdResolver.Resolve(this, computerID);
            // The cast relies on ELicenseType and MelleVio.ELicenseType sharing the same
            // underlying values.
            return ComputerBoundKeyGenerator.Create(netLicenseMgr, (MelleVio.ELicenseType)licenseType, computerID);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx2(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID)
        {
            computerID = ComputerIdResolver.Resolve(this, computerID);
            return MultiLicenseKeyGenerator.Create(netLicenseMgr, expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID);
        }

        /// <summary>
        /// Unlike Ex2, this variant also passes a features value, taken as an int here, an int
        /// array in Ex4 and a string in Ex5.
        /// </summary>
        [SecuritySafeCritical]
        public string CreateLicenseKeyEx3(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int features)
        {
            computerID = ComputerIdResolver.Resolve(this, computerID);
            return FeatureLicenseKeyGenerator.Create(netLicenseMgr, expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx4(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int[] features)
        {
            computerID = ComputerIdResolver.Resolve(this, computerID);
            return FeatureArrayKeyGenerator.Create(netLicenseMgr, expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx5(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, string features)
        {
            computerID = ComputerIdResolver.Resolve(this, computerID);
            return FeatureTextKeyGenerator.Create(netLicenseMgr, expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        [SecuritySafeCritical]
        public bool IsEvaluation()
        {
            bool result = EvaluationChecker.Check(netLicenseMgr);
            return result;
        }

        [SecuritySafeCritical]
        public bool IsValid()
        {
            bool result = ValidityChecker.Check(netLicenseMgr);
            return result;
        }

        [SecuritySafeCritical]
        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            // Both trailing flags are passed as false to the shared validator.
            return ExtendedKeyValidator.Validate(this, licenseKey, computerID, false, false);
        }

        [SecuritySafeCritical]
        public string ValidateLicenseEx3(string licenseKey, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation)
        {
            // No computer ID is supplied, so ELicenseBinding is the only binding information
            // passed; the final argument is always false.
            string computerID = string.Empty;
            return BindingLicenseValidator.Validate(this, licenseKey, computerID, licenseBinding, skipWrites, skipExpiryValidation, false);
        }
    }
}
