/*
 * Wraps this license class's integrity, trust and license-state checks around helper classes,
 * logging each outcome through EventLogger. ValidateFile checks the trust of the executing
 * assembly only when both the instance flag and the loaded certificate allow it.
 * TryActivateLicense and TryStoreLicense share one flow: when a license check is required, they
 * fetch the binding's LicenseCheck, validate it and then either log, throw or report the failure.
 * When sdkLicense is set, they hand off to LicenseRecovery instead. The remaining members are
 * small helpers for flags, dates, the service URL and feature strings.
 */
using System;
using System.Reflection;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region publ.mth

		/// <summary>
		/// Verifies the integrity of the licensing files.
		/// </summary>
		/// <param name="errorMsg">When validation fails, this is set to the reason.</param>
		/// <returns>True when validation succeeds, false otherwise.</returns>
		public bool ValidateIntegrity(ref string errorMsg)
		{
			// The result and any message come straight from FileIntegrityChecker; this method adds
			// no checks of its own.
			bool res = FileIntegrityChecker.Validate(this, ref errorMsg);
			// Done
			return (res);
		}

		/// <summary>
		/// Verifies the file integrity.
		/// </summary>
		/// <param name="errorMsg">When errors happen, this is set to a human readable string.</param>
		/// <returns>True when all checks succeed, false otherwise. </returns>
		public bool ValidateFile(ref string errorMsg)
		{
			// Assume success
			bool success = true;
			// IsTrusted is evaluated on every call, even when verifyTrust is false, because it
			// runs before the test below.
			bool trustEnabled = RegistryKeyChecker2.IsTrusted(CertificateLoader.Load());
			// Skip signature check if not required
			if ( verifyTrust & trustEnabled )
			{
				// Get reference to executing assembly
				Assembly codeAssembly = Assembly.GetExecutingAssembly();
				// Make sure it is valid
				if ( (null != codeAssembly) && (false == string.IsNullOrEmpty(codeAssembly.Location)) )
				{
					EventLogger.Log(4, 655, MessageKeys.Resolve(191396), string.Format(MessageKeys.Resolve(191363), codeAssembly.Location));
					// This is the only step that can turn success to false; the skipped and
					// no-location paths both return true.
					success = AssemblyTrustChecker.VerifyTrust(codeAssembly.Location, verifyTrust, ref errorMsg);
				}
				else // Code base cannot be determined
				{
					EventLogger.Log(4, 650, MessageKeys.Resolve(191396), string.Format(MessageKeys.Resolve(191462)));
				}
			}
			else
			{
				EventLogger.Log(4, 645, MessageKeys.Resolve(191396), string.Format(MessageKeys.Resolve(191001)));
			}
			// Done
			return success;
		}

		/// <summary>
		/// Kept for compatibility.
		/// </summary>
		/// <returns>Always 0.</returns>
		public uint ValidateFile(string file, string password)
		{
			// The arguments are ignored.
			return 0u;
		}
		#endregion publ.mth

		#region prvt.mth

		internal static bool HasFlags(int testValue, int value)
		{
			var res = false;
			// True when either value's bits are a subset of the other's. For testValue 4 and value
			// 6, 4&6=4 equals testValue, so true. For testValue 6 and value 2, 6&2=2 equals value,
			// so true. For 1 and 2, 1&2=0 matches neither, so false. A zero in either argument
			// always yields true.
			if ( ((testValue & value) == testValue) || ((testValue & value) == value) )
			{
				res = true;
			}
			return (res);
		}

		private bool IsWithinValidPeriod(DateTime versionDate)
		{
			bool res = false;
			// A default DateTime counts as unset and is rejected even if dtMin is also MinValue;
			// any other date must be on or after dtMin.
			if ( (DateTime.MinValue != versionDate) && (versionDate >= dtMin) )
			{
				res = true;
			}
			// Done
			return (res);
		}

		/// <summary>
		/// Returns the web service URL to use.
		/// </summary>
		/// <param name="webServiceUrl">The requested URL; when empty the default URL is used.</param>
		/// <returns>The URL.</returns>
		protected string GetWebServiceUrl(string webServiceUrl)
		{
			// The default is fetched first, and a non-empty argument then replaces it.
			String url = ProductIdProvider.GetDefaultUrl(this);

			if (false == String.IsNullOrEmpty(webServiceUrl))
			{
				url = webServiceUrl;
			}
			// This throws whichever URL was chosen, so callers see the same failure as when there
			// is no connection.
			if (simulateNoConnectivity)
			{
				throw ExceptionFactory.Create(MessageKeys.Resolve(191051));
			}
			return url;
		}

		#endregion prvt.mth

		#region priv.mth

		/// <summary>
		/// BuildFeatureString
		/// </summary>
		/// <param name="featureSet">The feature set</param>
		/// <param name="featureID">The feature id</param>
		/// <returns>Returns a string.</returns>
		public static string BuildFeatureString(string featureSet, string featureID)
		{
			// The result is featureSet, a resolved separator, featureID and a resolved suffix
			// joined in that order.
			return (String.Concat(featureSet, MessageKeys.Resolve(191229), featureID, MessageKeys.Resolve(191219)));
		}

		#endregion priv.mth

		#region lic.mth

		private void VerifyLicenseState()
		{
			// When no check is required, this method returns without doing anything.
			if (LicenseGate.IsLicenseCheckRequired(this))
			{
				QLM.Internal.LicenseCheck licenseCheck = LicenseBindingProvider.GetLicenseCheck();
				string errorMsg = String.Empty;
				bool valid = LicenseLookup2.Validate(licenseCheck, ref errorMsg);
				if (false == valid)
				{
					throw LicenseExceptions.Create(errorMsg);
				}
			}
		}

		internal void SetLicenseKey(string licenseKey)
		{
			string errorMsg = null;
			// Any message set by SetKey is discarded here; the true argument is passed as is.
			LicenseSetter.SetKey(this, licenseKey, true, ref errorMsg);
		}

		internal bool TryActivateLicense(string license, bool throwOnError, out string errorMsg)
		{
			// If no check is required, the method returns true with an empty errorMsg.
			errorMsg = String.Empty;
			bool success = true;

			if (LicenseGate.IsLicenseCheckRequired(this))
			{
				QLM.Internal.LicenseCheck licenseCheck = LicenseBindingProvider.GetLicenseCheck();
				// A non-empty sdkLicense skips validation and goes to recovery; success then stays
				// true whatever Recover reports.
				if (String.IsNullOrEmpty(sdkLicense))
				{
					if (LicenseLookup2.Validate(licenseCheck, ref errorMsg))
					{
						// Validation alone is not enough: success takes the result of IsLicensed.
						success = LicenseReader.IsLicensed(licenseCheck);
						if (false == success)
						{
							errorMsg = String.Concat(errorMsg, String.Format(MessageKeys.Resolve(191914), LicenseInfoReader2.GetLicenseInfo(licenseCheck), InstanceHolder339.Get()));
							EventLogger.Log(1, 440, MessageKeys.Resolve(191546), errorMsg);
							// With throwOnError the exception replaces the report, so
							// ErrorReporter runs only in non-throwing mode.
							if (throwOnError)
							{
								throw LicenseExceptions.Create(errorMsg);
							}
							ErrorReporter.ReportError(this, errorMsg, null, license);
						}
						else
						{
							EventLogger.Log(4, 445, MessageKeys.Resolve(191546), MessageKeys.Resolve(191540));
						}
					}
					else
					{
						// The message chosen depends on whether the check carries license info;
						// errorMsg from Validate is only embedded in the second form.
						if (String.IsNullOrEmpty(LicenseInfoReader2.GetLicenseInfo(licenseCheck)))
						{
							errorMsg = String.Format(MessageKeys.Resolve(191510));
						}
						else
						{
							errorMsg = String.Format(MessageKeys.Resolve(191731), LicenseInfoReader2.GetLicenseInfo(licenseCheck), InstanceHolder339.Get(), errorMsg);
						}
						EventLogger.Log(1, 450, MessageKeys.Resolve(191546), errorMsg);
						success = false;
						if (throwOnError)
						{
							throw LicenseExceptions.Create(errorMsg);
						}
						ErrorReporter.ReportError(this, errorMsg, null, license);
					}
				}
				else
				{
					LicenseRecovery.Recover(this, licenseCheck, ref errorMsg);
				}
			}
			return (success);
		}

		private void ValidateLicenseCheck(QLM.Internal.LicenseCheck licenseCheck, ref string errorMsg)
		{
			bool valid = false;
			bool tampered = false;
			// Verify runs only when Check returns true or sets tampered. In every other case valid
			// stays false and the method throws.
			bool integrityFailed = IntegrityChecker2.Check(licenseCheck, sdkLicense, ref tampered, ref errorMsg);
			if (integrityFailed | tampered)
			{
				valid = LicenseVerifier.Verify(licenseCheck);
			}
			if (false == valid)
			{
				string logMessage = String.Format(MessageKeys.Resolve(192080), sdkLicense);
				string userMessage = String.Format(MessageKeys.Resolve(192047));
				// Any detail from Check is appended to both the logged and the thrown text.
				if (false == String.IsNullOrEmpty(errorMsg))
				{
					logMessage = String.Concat(logMessage, errorMsg);
					userMessage = String.Concat(userMessage, errorMsg);
				}
				EventLogger.Log(1, 165, MessageKeys.Resolve(192135), logMessage);
				throw LicenseExceptions.Create(userMessage);
			}
		}

		internal void StoreLicenseKey(string licenseKey)
		{
			string errorMsg = null;
			// This mirrors SetLicenseKey but goes through LicenseWriter, and the message is
			// likewise dropped.
			LicenseWriter.StoreKey(this, licenseKey, true, ref errorMsg);
		}

		internal bool TryStoreLicense(string license, bool throwOnError, out string errorMsg)
		{
			errorMsg = String.Empty;
			bool success = true;

			if (LicenseGate.IsLicenseCheckRequired(this))
			{
				QLM.Internal.LicenseCheck licenseCheck = LicenseBindingProvider.GetLicenseCheck();
				if (String.IsNullOrEmpty(sdkLicense))
				{
					if (LicenseLookup2.Validate(licenseCheck, ref errorMsg))
					{
						// Same flow as TryActivateLicense, but success comes from
						// LicenseTrialChecker, and the message keys and log event numbers differ.
						success = LicenseTrialChecker.IsValid(licenseCheck);
						if (false == success)
						{
							errorMsg = String.Concat(errorMsg, String.Format(MessageKeys.Resolve(192192), LicenseInfoReader2.GetLicenseInfo(licenseCheck), InstanceHolder339.Get()));
							EventLogger.Log(1, 505, MessageKeys.Resolve(190801), errorMsg);
							if (throwOnError)
							{
								throw LicenseExceptions.Create(errorMsg);
							}
							ErrorReporter.ReportError(this, errorMsg, null, license);
						}
						else
						{
							EventLogger.Log(4, 510, MessageKeys.Resolve(190801), MessageKeys.Resolve(190787));
						}
					}
					else
					{
						if (String.IsNullOrEmpty(LicenseInfoReader2.GetLicenseInfo(licenseCheck)))
						{
							errorMsg = String.Format(MessageKeys.Resolve(190946));
						}
						else
						{
							errorMsg = String.Format(MessageKeys.Resolve(190539), LicenseInfoReader2.GetLicenseInfo(licenseCheck), InstanceHolder339.Get(), errorMsg);
						}
						EventLogger.Log(1, 515, MessageKeys.Resolve(190801), errorMsg);
						success = false;
						if (throwOnError)
						{
							throw LicenseExceptions.Create(errorMsg);
						}
						ErrorReporter.ReportError(this, errorMsg, null, license);
					}
				}
				else
				{
					// As in TryActivateLicense, recovery leaves success at true.
					LicenseRecovery.Recover(this, licenseCheck, ref errorMsg);
				}
			}
			return (success);
		}

		#endregion lic.mth
	}
}
