/*
 * Validates a license for one product set up in the constructor, using either the keys that the
 * license library reads at startup or keys passed in by the caller. Both paths end in the full
 * ValidateLicense, which asks the license object for status flags and tests them in a fixed order
 * to decide the result.
 */
using QlmLicenseLib;

namespace QlmServerUtils
{
    public class LicenseValidator
    {
        public QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

        public LicenseValidator(QlmProduct product, bool allowGenericKeys)
        {
            // Replaces the field's initial instance, so every validator carries its own license
            // object defined for the given product.
            license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

            license.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);
            license.PublicKey = product.PublicKey;
            license.AllowGenericKeys = allowGenericKeys;
        }

        private string m_sActicationKey;
        private string m_sComputerKey;

        public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string errorMsg)
        {
            errorMsg = string.Empty;
            m_sActicationKey = string.Empty;
            m_sComputerKey = string.Empty;
            needsActivation = false;

            license.ReadKeys(ref m_sActicationKey, ref m_sComputerKey);

            return ValidateLicense(m_sActicationKey, m_sComputerKey, computerID, ref needsActivation, ref errorMsg);
        }

        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string message)
        {
            return ValidateLicense(activationKey, computerKey, computerID, false, false, ref needsActivation, ref message, out _);
        }

        public bool ValidateLicense(string activationKey, string computerKey, string computerID, bool ignoreExpiredLicense, bool blockOlderVersion, ref bool needsActivation, ref string message, out int nStatus)
        {
            needsActivation = false;
            nStatus = 8;

            string sComputerKey;

            sComputerKey = computerKey;
            // When computerKey is empty, the activation key is validated instead. A null
            // computerKey throws here.
            if (sComputerKey.Length == 0)
            {
                sComputerKey = activationKey;
            }

            message = license.ValidateLicenseEx2(sComputerKey, computerID, true, true);

            nStatus = (int)license.GetStatus();

            // The rejection flags are tested first, so a status that carries any of them returns
            // false even if an accepting flag is also set. Flag 32 rejects only when
            // blockOlderVersion is true.
            if (IsInBitMask(nStatus, 8) ||
                IsInBitMask(nStatus, 16) ||
                IsInBitMask(nStatus, 256) ||
                IsInBitMask(nStatus, 128) ||
                (IsInBitMask(nStatus, 32) && blockOlderVersion))
            {
                return false;
            }

            else if (IsInBitMask(nStatus, 4))
            {
                // Flag 64 turns an accepted flag-4 status into a rejection unless
                // ignoreExpiredLicense is set.
                if (!ignoreExpiredLicense && IsInBitMask(nStatus, 64))
                {
                    return false;
                }

                return true;
            }

            else if (IsInBitMask(nStatus, 2) || IsInBitMask(nStatus, 512))
            {
                return true;
            }

            return false;
        }

        private bool IsInBitMask(int nVal1, int nVal2)
        {
            // True when the bits of either value are contained in the other. For a single-bit mask
            // this means the bit is set or nVal1 is 0. For example, 6 & 4 = 4 gives true, and a
            // status of 0 matches the first test in ValidateLicense, so that status returns false.
            if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2))
            {
                return true;
            }

            return false;
        }
    }
}
