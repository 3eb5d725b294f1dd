/*
 * Checks a license key for one product and reduces the library's status flags to a single accept
 * or reject answer. The constructor sets up the wrapped license object with the product's
 * identity, encryption and public keys and the generic-key rule, so it must run before any
 * validation. ValidateLicenseAtStartup reads the stored keys into the two private fields and
 * passes them down. The shorter ValidateLicense overload calls the full one with both
 * ignoreExpiredLicense and blockOlderVersion set to true. The full overload validates the key and
 * then sorts the resulting status into rejected, active, or permanent and trial.
 */
using QlmLicenseLib;
namespace QlmServerUtils
{
    /// <summary>
    /// Provide LicenseValidator class
    /// </summary>
    public class LicenseValidator
    {
        private string m_sActivationKey;
        private string m_sComputerKey;
        /// <summary>
        /// This field is public and the constructor replaces it, so callers see the configured
        /// instance.
        /// </summary>
        public QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

        /// <summary>
        /// Instantiate License Validator
        /// </summary>
        public LicenseValidator(QlmProduct product, bool allowGenericKeys)
        {
            license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.DefineProduct(product.ProductID, product.ProductName, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.ProductGUID);
            license.PublicKey = product.PublicKey;
            license.QLMValidateGenericKeyUsageControl(allowGenericKeys);
        }

        /// <param name="computerID"></param>
        /// <param name="needsActivation"></param>
        /// <param name="errorMsg"></param>
        public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string errorMsg)
        {
            errorMsg = string.Empty;
            m_sActivationKey = string.Empty;
            m_sComputerKey = string.Empty;
            needsActivation = false;
            // Both fields are cleared first, so when nothing is stored the validation runs on
            // empty keys rather than on keys left over from an earlier call.
            license.ReadKeys(ref m_sActivationKey, ref m_sComputerKey);
            return ValidateLicense(m_sActivationKey, m_sComputerKey, computerID, ref needsActivation, ref errorMsg);
        }

        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="needsActivation"></param>
        /// <param name="message"></param>
        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string message)
        {
            return ValidateLicense(activationKey, computerKey, computerID, true, true, ref needsActivation, ref message, out int nStatus);
        }

        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="ignoreExpiredLicense"></param>
        /// <param name="blockOlderVersion"></param>
        /// <param name="needsActivation"></param>
        /// <param name="message"></param>
        /// <param name="nStatus"></param>
        public bool ValidateLicense(string activationKey, string computerKey, string computerID, bool ignoreExpiredLicense, bool blockOlderVersion, ref bool needsActivation, ref string message, out int nStatus)
        {
            string sKey = string.Empty;
            bool result = false;

            needsActivation = false;

            // A non-empty computer key wins; the activation key is used only when the computer key
            // is null or empty.
            if (!string.IsNullOrEmpty(computerKey))
                sKey = computerKey;
            else
                sKey = activationKey;

            message = license.QLMValidateLicenseExEx(sKey, computerID, true, true);
            nStatus = (int)license.LicenseStatus;

            // Rejecting statuses are tested before Active, so a status carrying both the Revoked
            // and Active flags is refused. A too-old software version counts only when
            // blockOlderVersion is true.
            if (CheckLicenseStatus(nStatus, (int)QlmLicense.ELicenseStatus.License_NextPeriodPending) ||
                CheckLicenseStatus(nStatus, (int)QlmLicense.ELicenseStatus.License_PeriodExpired) ||
                CheckLicenseStatus(nStatus, (int)QlmLicense.ELicenseStatus.License_Revoked) ||
                CheckLicenseStatus(nStatus, (int)QlmLicense.ELicenseStatus.License_ComputerOnBlackList) ||
                (CheckLicenseStatus(nStatus, (int)QlmLicense.ELicenseStatus.License_SoftwareVersionTooOld) & blockOlderVersion)
            )
            {
                result = false;
            }
            else if (CheckLicenseStatus(nStatus, (int)QlmLicense.ELicenseStatus.License_Active))
            {
                // An active license passes unless it also has the Expired flag and
                // ignoreExpiredLicense is false.
                result = ignoreExpiredLicense || !CheckLicenseStatus(nStatus, (int)QlmLicense.ELicenseStatus.License_Expired);
            }
            else if (CheckLicenseStatus(nStatus, (int)QlmLicense.ELicenseStatus.License_Permanent) ||
                CheckLicenseStatus(nStatus, (int)QlmLicense.ELicenseStatus.License_Trial)
            )
            {
                result = true;
            }
            // Any status that matches none of the branches returns false.
            return result;
        }
        
        /// <summary>
        /// Returns true when every set bit of status lies inside mask, or when every bit of mask is
        /// set in status. For status 0 the first test always holds, so a zero status matches each
        /// mask and is rejected by the first branch of ValidateLicense. With mask 2, status 6
        /// matches (6 &amp; 2 = 2) while status 4 does not (4 &amp; 2 = 0).
        /// </summary>
        private bool CheckLicenseStatus(int status, int mask)
        {
            if (((status & mask) == status) || ((status & mask) == mask))
            {
                return true;
            }
            return false;
        }
    }
}
