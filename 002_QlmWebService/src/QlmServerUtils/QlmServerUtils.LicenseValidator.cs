/*
 * Wraps a QlmLicense configured from a QlmProduct and turns its status bit flags into a single
 * pass/fail result. ValidateLicenseAtStartup reads the locally stored keys and passes them through
 * the short ValidateLicense overload to the full one. The full overload validates one key against
 * a computer id and then tests the returned status flags in a fixed order.
 */
using QlmLicenseLib;

namespace QlmServerUtils
{
	public class LicenseValidator
	{
		public QlmLicense license = new QlmLicense(false);
		private string activationKey;
		private string computerKey;

		public LicenseValidator(QlmProduct product, bool allowGenericKeys)
		{
			license = new QlmLicense(false);
			license.AllowGenericKeys = allowGenericKeys;
			license.PublicKey = product.PublicKey;
			license.DefineProduct(product.ID, product.Name, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.GUID);
		}

		public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string errorMsg)
		{
			errorMsg = "";
			activationKey = "";
			computerKey  = "";
			license.ReadKeys(ref activationKey, ref computerKey);
			needsActivation = false;
			return ValidateLicense(activationKey, computerKey, computerID, ref needsActivation, ref errorMsg);
		}

		public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string message)
		{
			int nStatus;
			return ValidateLicense(activationKey, computerKey, computerID, false, false, ref needsActivation, ref message, out nStatus);
		}

		public bool ValidateLicense(string activationKey,string computerKey,string computerID, bool ignoreExpiredLicense, bool blockOlderVersion, ref bool needsActivation, ref string message, out int nStatus)
		{
			string key;
			needsActivation = false;
			nStatus = 8;
			// A non-empty computer key takes precedence; the activation key is validated only when
			// the computer key is empty.
			if (computerKey.Length == 0)
				key = activationKey;
			else
				key = computerKey;

			message = license.ValidateLicenseEx2(key, computerID,true,true);
            // Order matters. Flags 8, 16, 256 and 128 reject first, as does 32 when
            // blockOlderVersion is set. Otherwise flag 4 decides alone, passing unless 64 is also
            // set and ignoreExpiredLicense is false. Otherwise flag 2 or 512 must be present.
            // Example: status 6 sets no rejecting bit, has 4 and lacks 64, so the result is true.
            nStatus = (int)license.GetStatus();

			// return false if an error occured
			if (IsStatusFlagSet(nStatus, 8) ||
				IsStatusFlagSet(nStatus, 16) ||
				IsStatusFlagSet(nStatus, 256) ||
				IsStatusFlagSet(nStatus, 128) ||
				(IsStatusFlagSet(nStatus, 32) && blockOlderVersion))
			{
				return false;
			}
			else if (IsStatusFlagSet(nStatus, 4))
			{
				return ignoreExpiredLicense || !IsStatusFlagSet(nStatus, 64);
			}
			else if (!IsStatusFlagSet(nStatus, 2) && !IsStatusFlagSet(nStatus, 512))
			{
				return false;
			}

			return true;			
		}

		/// <summary>
		/// Returns true when nVal1 &amp; nVal2 equals either operand. For a single-bit mask such as
		/// 8, this holds when that bit is set (12 &amp; 8 = 8) and also when nVal1 has no bits
		/// outside the mask.
		/// </summary>
		private bool IsStatusFlagSet(int nVal1, int nVal2)
		{
			if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2))
				return true;

			return false;
		}
	}
}
