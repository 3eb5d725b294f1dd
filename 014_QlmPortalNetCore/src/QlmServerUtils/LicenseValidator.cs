/*
 * Wraps a QlmLicense configured for one product and turns its bit-flag status into a validity
 * verdict and a needs-activation flag. The constructor defines the product and key settings.
 * ValidateLicenseAtStartup reads the stored keys and forwards them. The full ValidateLicense
 * overload classifies the status from ValidateLicenseEx2 through IsStatus.
 */
using System;
using System.Security.Cryptography;
using QlmLicenseLib;

namespace QlmServerUtils
{       
    public class LicenseValidator
    {
        public QlmLicense license = new QlmLicense(false, String.Empty, String.Empty, String.Empty, false);
        string m_EEU, m_computerKey;

        public LicenseValidator(QlmProduct product, bool allowGenericKeys)
        {
            // Replaces the instance from the field initializer, so each validator works with a
            // license defined for its own product.
            license = new QlmLicense(false, String.Empty, String.Empty, String.Empty, false);
            license.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);
            license.PublicKey = product.PublicKey;
            license.AllowGenericKeys = allowGenericKeys;
        }
		public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string errorMsg)
		{
			errorMsg = string.Empty;
			needsActivation = false;
			m_EEU = string.Empty;
			m_computerKey = string.Empty;
			license.ReadKeys(ref m_EEU, ref m_computerKey);
			return (ValidateLicense(m_EEU, m_computerKey, computerID, ref needsActivation, ref errorMsg));
		}
        
        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string message)
        {
            return ValidateLicense(activationKey, computerKey, computerID, false, false, ref needsActivation, ref message, out int nStatus);
        }

        public bool ValidateLicense (string activationKey, string computerKey, string computerID,
			bool ignoreExpiredLicense, bool blockOlderVersion,
			ref bool needsActivation, ref string message, out int nStatus)
        {
            bool bIsValid = false;
            needsActivation = false;
            string key;
            // A non-empty activation key takes priority, and the computer key is used only when it
            // is empty. activationKey must not be null, since its Length is read.
            if (activationKey.Length == 0)
                key = computerKey;
            else
                key = activationKey;

            // Validate license
            message = license.ValidateLicenseEx2(key, computerID, /* bCheckMachineCode */ true, /* bShowMessage */ true);
			nStatus = (int)license.GetStatus();

			// Hard errors make the license invalid, and so does an old version when
			// blockOlderVersion is set; needsActivation stays false in this branch.
			if (IsStatus(nStatus, LicenseStatusCodes.LICENSE_NONE)
				|| IsStatus(nStatus, LicenseStatusCodes.LICENSE_MAJOR_ERROR)
				|| IsStatus(nStatus, LicenseStatusCodes.LICENSE_SW_RECORD_ERROR)
				|| IsStatus(nStatus, LicenseStatusCodes.LICENSE_USER_RECORD_ERROR)
				|| (IsStatus(nStatus, LicenseStatusCodes.LICENSE_OLD) && blockOlderVersion)
			)
			{
				bIsValid = false;
			}
            else
            {
                if (IsStatus(nStatus, LicenseStatusCodes.LICENSE_HOSTID_NOT_VALID)
					|| IsStatus(nStatus, LicenseStatusCodes.LICENSE_HOST_SYSTEM_TIME_ALTERED))
                {
					// A host-id or altered-clock status requests reactivation and leaves bIsValid
					// false.
					needsActivation = true;
                }
                else
                {
                    needsActivation = false;

					if (IsStatus(nStatus, LicenseStatusCodes.LICENSE_EXPIRED))
					{
						if (!ignoreExpiredLicense)
						{
							bIsValid = false;
						}
						else
						{
							// Even with ignoreExpiredLicense set, an expired status that also
							// carries the wipeout flag stays invalid.
							if (IsStatus(nStatus, LicenseStatusCodes.LICENSE_WIPEOUT))
								bIsValid = false;
							else
								bIsValid = true;
						}
					}
					else if (IsStatus(nStatus, LicenseStatusCodes.LICENSE_VALID_NOT_ACTIVATED)
						|| IsStatus(nStatus, LicenseStatusCodes.LICENSE_TRIAL_OVER))
					{
						bIsValid = false;
					}
					else
					{
						bIsValid = true;
					}
                }
            }
            return bIsValid;
        }

		/// <summary>
		/// Two values match when either one's bits all lie within the other. Example: status 6
		/// (110) with code 2 (010) gives 6&amp;2=2, which equals the code, so true. Status 2 with
		/// code 6 also gives 2, which equals the status, so it is true as well.
		/// </summary>
		private bool IsStatus(int nVal1, int nVal2)
		{
			if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
				return true;
			else
				return false;
		}

    }
}
