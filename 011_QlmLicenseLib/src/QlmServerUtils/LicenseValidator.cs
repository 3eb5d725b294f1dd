/*
 * Wraps a QlmLicense set up for one product and decides whether a key is usable on a given
 * computer. The constructor must run before any validation. ValidateLicenseAtStartup reads the
 * stored keys and passes them through the short overload to the full one. The full overload
 * activates the key and maps the resulting status flags to a single bool.
 */
using QlmLicenseLib;

namespace QlmServerUtils
{
    public class LicenseValidator
    {
		public QlmLicense license = new QlmLicense();

        public LicenseValidator(QlmProduct product, bool allowGenericKeys)
        {
			this.license = new QlmLicense();

            // DefineProduct and the public key must both be set before activate is called in
            // ValidateLicense.
            this.license.DefineProduct(product.ProductID, product.ProductName, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.PersistenceKey);
            this.license.PublicKey = product.PublicKey;

            this.license.AllowGenericKeys = allowGenericKeys;
        }

        public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string errorMsg)
        {
            errorMsg = string.Empty;

            string activationKey = string.Empty;
            string computerKey = string.Empty;
            needsActivation = false;
            this.license.loadLicenseFromRegistryEx(out activationKey, out computerKey);
            if (!this.ValidateLicense(activationKey, computerKey, computerID, ref needsActivation, ref errorMsg))
            {
                return false;
            }

            return true;
        }

        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string message)
        {
            int nStatus;
            return ValidateLicense(activationKey, computerKey, computerID, false, false, ref needsActivation, ref message, out nStatus);
        }

        public bool ValidateLicense(string activationKey, string computerKey, string computerID, bool ignoreExpiredLicense, bool blockOlderVersion, ref bool needsActivation, ref string message, out int nStatus)
        {
            string keyString;

            bool valid = false;

            needsActivation = false;

            // A stored computer key takes precedence; the activation key is used only when the
            // computer key is null or empty.
            keyString = computerKey;
            if (string.IsNullOrEmpty(keyString))
            {
                keyString = activationKey;
            }

            message = this.license.activate(keyString, computerID, true, true);
            // Status is read after activate because it reflects that call.
            nStatus = (int)this.license.Status;

            if (IsStatusSet(nStatus, 8) ||
                IsStatusSet(nStatus, 16) ||
                IsStatusSet(nStatus, 256) ||
                IsStatusSet(nStatus, 128) ||
                IsStatusSet(nStatus, 32) && blockOlderVersion)
            {
                valid = false;
            }
            else if (IsStatusSet(nStatus, 4))
            {
                if (!ignoreExpiredLicense && IsStatusSet(nStatus, 64))
                {
                    valid = false;
                }
                else
                {
                    valid = true;
                }
            }
            else if (IsStatusSet(nStatus, 2) || IsStatusSet(nStatus, 512))
            {
                valid = true;
            }

            return valid;
        }

        /// <summary>
        /// True when every bit of b is in a, or every bit of a is in b; for example a=6, b=4 gives
        /// 6&amp;4=4, which equals b, so the result is true.
        /// </summary>
        private bool IsStatusSet(int a, int b)
        {
            return (((a & b) == a) || ((a & b) == b));
        }
    }
}
