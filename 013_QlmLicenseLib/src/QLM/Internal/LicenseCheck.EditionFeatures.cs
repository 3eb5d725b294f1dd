/*
 * Releases a license through a URL, reports the product edition, validates license keys, and reads
 * product feature values from the shared License object. The first ValidateLicense overload picks
 * a key from computerKey, KeyResolver.abef, or activationKey, and stores it in activeKey.
 * ActiveKey exposes that stored key. ReleaseLicense also rewrites LicenseKey after its analytics
 * step. The second ValidateLicense overload reads License's status value and sets needsActivation.
 */
using QlmLicenseLib;
using System;

namespace QLM.Internal
{
    public partial class LicenseCheck
	{
		/// <summary>
		/// Returns true only when ActivationGate.aayp accepts the server response. An exception
		/// thrown after that point still returns true, but errorMsg is replaced by the formatted
		/// exception text.
		/// </summary>
		public bool ReleaseLicense(string url, out string errorMsg)
		{
			bool flag = false;
			errorMsg = string.Empty;
			try
			{
				string response = string.Empty;
				// The return value is ignored. Only what abef writes into errorMsg matters: a
				// non-empty message there suppresses the fallback message set below.
				KeyResolver.abef(this, ref errorMsg);
				bool hasActivationKey = !StringChecks.vho(this.activationKey);
				if (hasActivationKey)
				{
					LicenseInfoRequester.aayn(this.License, url, this.activationKey, LicenseTimestampProvider.aaup(), ref response);
					ILicenseInfo licenseInfo = LicenseInfoFactory.aatp();
					bool released = ActivationGate.aayp(this.License, response, ref licenseInfo, ref errorMsg);
					if (released)
					{
						flag = true;
					}
					string analyticsError = string.Empty;
					QlmAnalytics qlmAnalytics = AnalyticsFactory.aayt(this.License);
					// LicenseKey is overwritten whenever an activation key exists, whether or not
					// the release succeeded.
					this.LicenseKey = LicenseTokenReader.aayv(this, qlmAnalytics, ref analyticsError);
					bool published = AnalyticsPublisher.aayx(qlmAnalytics, this.LicenseKey, ref analyticsError);
					if (!published)
					{
						// The release error, if any, stays ahead of the analytics error in the
						// combined message.
						errorMsg = StringConcatenator.vms(errorMsg, analyticsError);
					}
				}
				else if (StringChecks.vho(errorMsg))
				{
					errorMsg = StringTable.uza(52837);
				}
			}
			catch (Exception ex)
			{
				errorMsg = ExceptionFormatter.viw(ex);
			}
			return flag;
		}

		/// <summary>
		/// The text that EditionProbe.abeh writes into value is discarded. When the probe fails,
		/// the result is false.
		/// </summary>
		public bool IsEnterpriseEdition()
		{
			bool result = false;
			string value = string.Empty;
			bool flag = EditionProbe.abeh(this, ref value);
			if (flag)
			{
				result = EnterpriseProbe.abej(this);
			}
			return result;
		}

		public bool IsDocsEdition()
		{
			bool result = false;
			string value = string.Empty;
			bool flag = EditionProbe.abeh(this, ref value);
			if (flag)
			{
				result = DocsProbe.abel(this);
			}
			return result;
		}

		/// <summary>
		/// Key precedence: computerKey if set, else abef's result, else activationKey, else
		/// computerKey. If all are empty, it logs and returns false.
		/// </summary>
		public bool ValidateLicense(ref string errorMsg)
		{
			string message = string.Empty;
			bool needsActivation = false;
			bool isValid = false;
			if (StringChecks.vho(this.computerKey))
			{
				this.activeKey = KeyResolver.abef(this, ref errorMsg);
				if (StringChecks.vho(this.activeKey))
				{
					this.activeKey = this.activationKey;
					if (StringChecks.vho(this.activeKey))
					{
						this.activeKey = this.computerKey;
					}
					if (StringChecks.vho(this.activeKey))
					{
						Logger3.aatx(1, 55, StringTable.uza(52911), StringTable.uza(52890));
						return false;
					}
				}
			}
			else
			{
				this.activeKey = this.computerKey;
			}
			// A true result from KeyValidator.abdn rejects the chosen key before any activation
			// check runs.
			if (KeyValidator.abdn(this, this.activeKey, string.Empty))
			{
				errorMsg = MessageFormatter2.viu(StringTable.uza(61808), this.activeKey);
				Logger3.aatx(1, 60, StringTable.uza(52911), errorMsg);
				return false;
			}
			message = MessageFormatter2.viu(StringTable.uza(61767), this.activeKey);
			Logger3.aatx(4, 65, StringTable.uza(52911), message);
			// needsActivation is filled here but not returned by this overload.
			isValid = ActivationChecker.aben(this, this.activeKey, ref needsActivation, ref errorMsg);
			if (!isValid)
			{
				Logger3.aatx(1, 70, StringTable.uza(52911), errorMsg);
			}
			else
			{
				message = MessageFormatter2.viu(StringTable.uza(62285), this.activeKey);
				Logger3.aatx(4, 75, StringTable.uza(52911), message);
			}
			return isValid;
		}

		/// <summary>
		/// errorMsg is overwritten by ActivationRequester.abcz, not appended to. Precedence: 8, 16,
		/// 32, 256 or 128 give false. Then 4 gives true unless 64 is also reported. Then 512 gives
		/// false with needsActivation set. Then 2 gives true. Otherwise the result is false.
		/// Example: if abdh reports only 4 and 64, the result is false.
		/// </summary>
		public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg)
		{
			bool flag = false;
			needsActivation = false;
			errorMsg = ActivationRequester.abcz(this.License, licenseKey, LicenseTimestampProvider.aaup());
			int bits = (int)LicenseCountReader.aazl(this.License);
			bool condition;
			if (LicenseFlagChecker.abdh(this, bits, 8)
				|| LicenseFlagChecker.abdh(this, bits, 16)
				|| LicenseFlagChecker.abdh(this, bits, 32)
				|| LicenseFlagChecker.abdh(this, bits, 256))
			{
				condition = true;
			}
			else
			{
				condition = LicenseFlagChecker.abdh(this, bits, 128);
			}
			if (condition)
			{
				flag = false;
			}
			else if (LicenseFlagChecker.abdh(this, bits, 4))
			{
				flag = !LicenseFlagChecker.abdh(this, bits, 64);
			}
			else if (LicenseFlagChecker.abdh(this, bits, 512))
			{
				flag = false;
				needsActivation = true;
			}
			else if (LicenseFlagChecker.abdh(this, bits, 2))
			{
				flag = true;
			}
			return flag;
		}

		/// <summary>
		/// The four feature checks query group 0 with values 1, 2, 4 and 8.
		/// </summary>
		internal bool HasPrimaryFeature()
		{
			return ProductFeatureChecker.abep(this.License, 0, 1);
		}

		internal bool HasSecondaryFeature()
		{
			return ProductFeatureChecker.abep(this.License, 0, 2);
		}

		internal bool HasTertiaryFeature()
		{
			return ProductFeatureChecker.abep(this.License, 0, 4);
		}

		internal bool HasExtendedFeature()
		{
			return ProductFeatureChecker.abep(this.License, 0, 8);
		}

		/// <summary>
		/// The first match wins. If abep reports both 2 and 8, the method returns 2. If nothing
		/// matches, it returns -1.
		/// </summary>
		public int GetMaxProducts()
		{
			if (ProductFeatureChecker.abep(this.License, 1, 1))
			{
				return 1;
			}
			if (ProductFeatureChecker.abep(this.License, 1, 2))
			{
				return 2;
			}
			if (ProductFeatureChecker.abep(this.License, 1, 4))
			{
				return 3;
			}
			if (ProductFeatureChecker.abep(this.License, 1, 8))
			{
				return 4;
			}
			if (ProductFeatureChecker.abep(this.License, 1, 16))
			{
				return 5;
			}
			return -1;
		}

		/// <summary>
		/// Reads and writes hasServerError directly.
		/// </summary>
		public bool WrongProductVersion
		{
			get
			{
				return this.hasServerError;
			}
			set
			{
				this.hasServerError = value;
			}
		}

		/// <summary>
		/// Holds whatever the last call to ValidateLicense(ref string) selected.
		/// </summary>
		internal string ActiveKey
		{
			get
			{
				return this.activeKey;
			}
		}
	}
}
