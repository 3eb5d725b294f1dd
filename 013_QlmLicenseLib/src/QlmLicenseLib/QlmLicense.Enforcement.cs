/*
 * Gates licensing operations in the QlmLicense partial class. When IsLicenseCheckRequired reports
 * a check is needed, each entry point builds a LicenseCheck from LicenseCheckFactory and validates
 * it before acting. Activation and deactivation then either log and throw or report the failure
 * through HolderNode182, as the caller chooses. When an SDK license string is set, both paths
 * switch to license-file validation. Smaller helpers handle the service URL, assembly file
 * verification, trust-flag comparison, date bounds and feature strings.
 */
using System;
using System.Reflection;
using QLM.Internal;
namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		protected string GetWebServiceUrl(string webServiceUrl)
		{
			// The stored property is the default, and a non-blank argument replaces it.
			string result = qlmWebServiceUrlPublicProperty;

			if (!string.IsNullOrWhiteSpace(webServiceUrl))
			{
				result = webServiceUrl;
			}

			//Debug code for testing QSM when internet is not available:
			if (this.simulateNoConnectivity)
			{
				// This throws even when a usable URL was found, so a simulated outage fails every
				// caller of this method.
				throw new QlmException(StringTable.Get(353215));
			}

			return (result);
		}

		private void EnforceLicense()
		{
			if (IsLicenseCheckRequired())
			{
				string msg = string.Empty;
				LicenseCheck licenseCheck = LicenseCheckFactory.Create();
				// msg is filled by the validator and becomes the exception text when validation
				// fails.
				bool bResult = LicenseCheckValidator.Validate(licenseCheck, ref msg);
				if (!bResult)
					throw new QlmException(msg);
			}
		}

 	internal void Activate(string secureID)
		{
			string msg = string.Empty;
      // The returned flag is dropped because passing true for showEx makes any failure throw
      // instead.
      TryActivate(secureID, true, out msg);
 		}
    
    /// <summary>
    /// Returns false when validation or activation fails and showEx is false. With a non-blank
    /// sdkLicense, the result stays true and only ValidateLicenseFileEx runs, which sets message.
    /// </summary>
    internal bool TryActivate(string secureID, bool showEx, out string message)
		{
			bool result = true;
			message = string.Empty;

			if (IsLicenseCheckRequired())
			{
				LicenseCheck licenseCheck = LicenseCheckFactory.Create();

				if (string.IsNullOrWhiteSpace(this.sdkLicense))
				{
					if (LicenseCheckValidator.Validate(licenseCheck, ref message))
					{
						result = ActivationHelper.Activate(licenseCheck);
						if (!result)
						{
							// The validator's own message is kept as a prefix, and the SecureId
							// and timestamp are appended.
							message = message + string.Format(StringTable.Get(359151), licenseCheck.SecureId, LicenseTimestampProvider.GetTimestamp());
							Logger3.Log(1, 440, StringTable.Get(359779), message);
							if (showEx)
								throw new QlmException(message);
							// Reached only when showEx is false, so a failure is reported rather
							// than thrown.
							HolderNode182.ReportFailure(this, message, null, secureID);
						}
						else
						{
							Logger3.Log(4, 445, StringTable.Get(359779), StringTable.Get(359774));
						}
					}
					else
					{
						// A blank SecureId gets its own message, without the id or the timestamp.
						if (string.IsNullOrWhiteSpace(licenseCheck.SecureId))
						{
							message = string.Format(StringTable.Get(359727));
						}
						else
						{
							message = string.Format(StringTable.Get(359545), licenseCheck.SecureId, LicenseTimestampProvider.GetTimestamp(), message);
						}
						Logger3.Log(1, 450, StringTable.Get(359779), message);
						result = false;
						if (showEx)
							throw new QlmException(message);
						HolderNode182.ReportFailure(this, message, null, secureID);
					}
				}
				else
				{
					ValidateLicenseFileEx(licenseCheck, out message);
				}
			}
			return result;
		}

		private void CheckLicenseResult(LicenseCheck licenseCheck, ref string message)
		{
			bool bValid = false, bFound = false;

			bool bResult = SdkLicenseValidator.Validate(licenseCheck, sdkLicense, ref bFound, ref message);
			// A single pipe evaluates both flags, so the evaluator runs if validation succeeded or
			// a license entry was found.
			if (bResult | bFound)
			{
				bValid = LicenseCheckEvaluator.IsValid(licenseCheck);
			}

			if (!bValid)
			{
				// A non-empty license is replaced by asterisks, so the key text never reaches the
				// log.
				string maskedLicense = string.IsNullOrEmpty(sdkLicense) ? sdkLicense : "****";
				string logMsg = string.Format(StringTable.Get(360442), maskedLicense);
				string errorMsg = string.Format(StringTable.Get(360345));
				if (!string.IsNullOrWhiteSpace(message))
				{
					errorMsg = errorMsg + message;
					logMsg = logMsg + message;
				}
				Logger3.Log(1, 165, StringTable.Get(359995), logMsg);
				throw new QlmException(errorMsg);
			}
		}

		internal void Deactivate(string secureID)
		{
			string msg = string.Empty;
			TryDeactivate(secureID, true, out msg);
		}

		/// <summary>
		/// Mirrors TryActivate step for step, using DeactivationHelper and its own log codes and
		/// messages.
		/// </summary>
		internal bool TryDeactivate(string secureID, bool showEx, out string msg)
		{
			bool result = true;
			msg = string.Empty;

			if (IsLicenseCheckRequired())
			{
    LicenseCheck licenseCheck = LicenseCheckFactory.Create();

				if (string.IsNullOrWhiteSpace(this.sdkLicense))
				{
					if (LicenseCheckValidator.Validate(licenseCheck, ref msg))
					{
						result = DeactivationHelper.Deactivate(licenseCheck);
						if (!result)
						{
							msg = msg + string.Format(StringTable.Get(360160), licenseCheck.SecureId, LicenseTimestampProvider.GetTimestamp());
							Logger3.Log(1, 505, StringTable.Get(360072), msg);
							if (showEx)
								throw new QlmException(msg);
							HolderNode182.ReportFailure(this, msg, null, secureID);
						}
						else
						{
							Logger3.Log(4, 510, StringTable.Get(360072), StringTable.Get(352634));
						}
					}
					else
					{
						if (string.IsNullOrWhiteSpace(licenseCheck.SecureId))
						{
							msg = string.Format(StringTable.Get(352605));
						}
						else
						{
							msg = string.Format(StringTable.Get(352694), licenseCheck.SecureId, LicenseTimestampProvider.GetTimestamp(), msg);
						}
						Logger3.Log(1, 515, StringTable.Get(360072), msg);
						result = false;
						if (showEx)
							throw new QlmException(msg);
						HolderNode182.ReportFailure(this, msg, null, secureID);
					}
				}
				else
				{
					ValidateLicenseFileEx(licenseCheck, out msg);
				}
			}

			return result;
  }

		public bool ValidateIntegrity(ref string errorMsg)
		{
      bool result = QlmLicense.ValidateIntegrity(this, ref errorMsg);

			return (result);
		}

		public bool ValidateFile(ref string errorMsg)
		{
			bool ret = false;

			// The identity check runs even when verifyTrust is false, because it is evaluated
			// before the non-short-circuit test below.
			bool bIdentityChecked = DirectoryChecker2.Check(CurrentIdentity.GetCurrent());

			if (verifyTrust & bIdentityChecked)
			{
				var oAssy = Assembly.GetExecutingAssembly();

				if (oAssy != null && !string.IsNullOrWhiteSpace(oAssy.Location))
				{
					string path = oAssy.Location;
					Logger3.Log(4, 655, StringTable.Get(352494), string.Format(StringTable.Get(352472), path));
					// This is the only path where VerifyFile decides the result; every other path
					// returns true.
					ret = VerifyFile(path, verifyTrust, out errorMsg);
					return (ret);
				}

				Logger3.Log(4, 650, StringTable.Get(352494), string.Format(StringTable.Get(352419)));
			}
			else
			{
				Logger3.Log(4, 645, StringTable.Get(352494), string.Format(StringTable.Get(353118)));
			}

			ret = true;
			return (ret);
		}

		/// <summary>
		/// Validate an unsigned file or folder.
		/// </summary>
		/// <param name="file">The path to the file or folder to be validated.</param>
		public uint ValidateFile(string file, string password)
		{
			System.UInt32 result = 0;

			// The result of the debugger check is not used here, and the method returns 0.
			DebuggerAttachChecker.IsAttached();

			return result;
		}

		internal static bool HasFlags(int origQlmTrustState, int qlmTrustState)
    {
        bool bValid = false;

        // True when one value's bits are a subset of the other's. For example, 5 and 7 give 5 & 7
        // = 5, which equals the first value, so the result is true. With 5 and 3, 5 & 3 = 1
        // matches neither value, so the result is false.
        bool bQlmKnownToBeTrusted = (origQlmTrustState & qlmTrustState) == origQlmTrustState 
            || (origQlmTrustState & qlmTrustState) == qlmTrustState;
        if (bQlmKnownToBeTrusted)
        {
            bValid = true;
        }
        return bValid;
    }

		private bool IsDateOutOfRange(DateTime dt)
		{
			bool bOutOfRange = false;
			// DateTime.MinValue counts as out of range on its own, in addition to any date earlier
			// than dtMin.
			if (dt == DateTime.MinValue || dt < dtMin)
			{
				bOutOfRange = true;
			}
			return (bOutOfRange);
		}

		public static string BuildFeatureString(string featureSet, string featureID)
		{
			// Joins featureSet, a separator from the string table, featureID and a closing string
			// from the table, in that order.
			string result = string.Concat(featureSet, StringTable.Get(352825), featureID, StringTable.Get(352831));
			return result;
		}

 }
}
