/*
 * Checks a product license by passing the computer key, or the activation key if there is no
 * computer key, to QlmLicense and turning the returned status bit flags into a yes/no answer. The
 * constructor defines the product and its keys once. ValidateLicenseAtStartup reads the stored
 * keys and then calls the same full ValidateLicense overload that the short overload uses.
 * Rejecting flags are checked first, then expiry, then the valid and trial flags, and anything
 * else yields false.
 */
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;

namespace QlmServerUtils
{
    public class LicenseValidator
    {
        /// <summary>
        /// These are bit flags, and the status from GetStatus can combine several of them, e.g. 2 |
        /// 512 = 514 for a valid trial.
        /// </summary>
        private const int StatusValid = 2;
        private const int StatusExpired = 4;
        private const int StatusKeyEmpty = 8;
        private const int StatusError = 16;
        private const int StatusInvalid = 32;
        private const int StatusMissingActivationKey = 64;
        private const int StatusLicenseDataMismatch = 128;
        private const int StatusRevoked = 256;
        private const int StatusTrialLicense = 512;

        public QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
        string m_storedPListKey;
        string m_storedCListKey;

        public LicenseValidator(QlmProduct product, bool allowGenericKeys)
        {
            license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);	// We dont need the hashcodes
            license.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);
            license.PublicKey = product.PublicKey;
            license.AllowGenericKeys = allowGenericKeys;
        }

		public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string errorMsg)
		{
            errorMsg = string.Empty;
			m_storedPListKey = string.Empty;
			m_storedCListKey = string.Empty;
			needsActivation = false;

			// ReadKeys fills both fields with the stored activation and computer keys, which are
			// then validated against this computerID.
			license.ReadKeys(ref m_storedPListKey, ref m_storedCListKey);
			return ValidateLicense(m_storedPListKey, m_storedCListKey, computerID, ref needsActivation, ref errorMsg);
		}

        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string message)
        {
            int status;
            // This overload does not ignore expired licenses and does not block older versions.
            return ValidateLicense(activationKey, computerKey, computerID, false, false, ref needsActivation, ref message, out status);
        }

        // Validate the license with a valid activation key or an existing computer key
        // Can only be activated if the license is not expired
        public bool ValidateLicense(string activationKey, string computerKey, string computerID, bool ignoreExpiredLicense, bool blockOlderVersion, ref bool needsActivation, ref string message, out int nStatus)
        {
            bool valid = false;
            needsActivation = false;
            nStatus = StatusKeyEmpty;

            string key = computerKey;
            // computerKey must be non-null. An empty one falls back to the activation key, so an
            // existing computer key wins when both are given.
            if (key.Length == 0)
                key = activationKey;

            message = license.ValidateLicenseEx2(key, computerID, true, true);
            nStatus = (int)license.GetStatus();

            // && binds tighter than ||, so StatusInvalid rejects only when blockOlderVersion is
            // true. Otherwise an invalid status falls through and stays false unless it also
            // carries the expired, valid or trial flag.
            if (ValidateStatus(nStatus, StatusKeyEmpty) || ValidateStatus(nStatus, StatusError) || ValidateStatus(nStatus, StatusRevoked) ||
                ValidateStatus(nStatus, StatusLicenseDataMismatch) || ValidateStatus(nStatus, StatusInvalid) && blockOlderVersion == true)
            {
                valid = false;
            }
            else if (ValidateStatus(nStatus, StatusExpired))
            {
                // An expired license is refused only when expiry is not being ignored and the
                // activation key is also reported missing.
                if (ignoreExpiredLicense == false && ValidateStatus(nStatus, StatusMissingActivationKey))
                {
                    valid = false;
                }
                else
                {	// Allow to update the expiration date and generate a missing computer's key
                    valid = true;
                }
            }
            else if (ValidateStatus(nStatus, StatusValid) || ValidateStatus(nStatus, StatusTrialLicense))
            {
                valid = true;
            }

            return valid;
        }

        private bool ValidateStatus(int licenseStatus, int statusEnum)
        {
            // Returns true when the status is a subset of the flag or contains the flag. For
            // example, 514 against 2 gives 2, which matches, while 2 against 16 gives 0, which
            // does not. A status of 0 matches every flag, so it is rejected by the first branch.
            if ((licenseStatus & statusEnum) == licenseStatus || (licenseStatus & statusEnum) == statusEnum)
            {
                return true;
            }

            return false;
        }
    }
}
