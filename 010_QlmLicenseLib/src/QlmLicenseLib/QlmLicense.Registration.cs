/*
 * Builds user-facing license error text and runs the license-related checks of QlmLicense: host
 * executable name, process state, IDE name, SDK and web-site key approval, file integrity and date
 * limits. GetErrorMessage maps a status bit set to one localized message. ActivateLicenseKey and
 * RegisterLicenseKey share one flow. It runs only when IsLicenseCheckRequired is true, reads the
 * log-check record from LicenceManager, and then either validates that record or, when an SDK
 * license string is held, hands off to HandleLicenseFailure. Results and failures are written
 * through LogEvent, which forwards to QlmLogger.
 */
using Facebook;
using MelleVio;
using IsUtils;
using MachineId;
using MimeKit;
using Newtonsoft.Json;
using QlmLicenseLib.Streams.SignedLicense;
using QlmLicenseLib.Text;
using QlmLicenseLib.WebRequests;
using QLM.Internal;
using VelsaTo;
using QlmSecured;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Cryptography = System.Security.Cryptography;
using DataSet = System.Data.DataSet;
using DateTime = System.DateTime;
using Microsoft.Win32;
using System.ServiceProcess;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region IQlmLicense Members
		/// <summary>
		/// Flags are tested in a fixed priority order and only the first match picks the message,
		/// so a status carrying both LicenseNotFound and Expired reports only LicenseNotFound. If
		/// none of the listed flags is set, the result is an empty string.
		/// </summary>
		public string GetErrorMessage(string licenseKey, int status)
		{
			int n = 0;
			string desciption = String.Empty;

			if (EnumHelper.HasFlag(status, (int)StatusCode.LicenseNotFound))
			{
				desciption = String.Format(FrmLicenseMessages.QLM_License_ErrorLicenseNotFound,
					licenseKey);
			}
			else if (EnumHelper.HasFlag(status, (int)StatusCode.LicenseNotValid))
			{
				desciption = String.Format(FrmLicenseMessages.QLM_License_LicenseNotValid,
					licenseKey);
			}
			else if (EnumHelper.HasFlag(status, (int)StatusCode.OutsideBackupProgramID))
			{
				desciption = String.Format(FrmLicenseMessages.QLM_License_OutsideBackupProgramID,
					licenseKey);
			}
			else if (EnumHelper.HasFlag(status, (int)StatusCode.OutsideBackupUpgradeID))
			{
				desciption = String.Format(FrmLicenseMessages.QLM_License_OutsideBackupUpgradeID,
					licenseKey);
			}
			else if (EnumHelper.HasFlag(status, (int)StatusCode.Expired))
			{
				if (EnumHelper.HasFlag(status, (int)StatusCode.DateExpired))
				{
					// The trial-days message is used only when GetTrialDaysLeft is not -1 and the
					// license either has no expiration or its date is on or before
					// LicenseExpiration. Otherwise the fixed expiration date is reported.
					if ((this.GetTrialDaysLeft() != -1) &&
						(this.HasNoExpiration(this.LicenseExpiration) || (this.netLicenseMgr.LicenceDate <= this.LicenseExpiration)))
					{
						// For example, 10 days left out of a 30-day trial gives n = 10 - 30 = -20.
						n = this.GetTrialDaysLeft() - this.GetTrialDays();
						desciption = String.Format(FrmLicenseMessages.QLM_License_ErrorValidation,
							this.GetTrialDaysLeft(), this.productName, n);
					}
					else
					{
						desciption = String.Format(FrmLicenseMessages.QLM_License_ExpirationDate,
							this.LicenseExpiration.ToShortDateString());
					}
				}
				else
				{
					desciption = String.Format(FrmLicenseMessages.TrialLicenseInfo, this.productName, this.GetTrialDays());
				}

				// Inside the Expired branch, FeatureNotAllowed replaces whichever expiry or trial
				// message was chosen above.
				if (EnumHelper.HasFlag(status, (int)StatusCode.FeatureNotAllowed))
				{
					desciption = String.Format(FrmLicenseMessages.QLM_License_FeatureNotAllowed,
						this.productName, productName);
				}
			}
			else if (EnumHelper.HasFlag(status, (int)StatusCode.FeatureNotAllowed))
			{
				desciption = String.Format(FrmLicenseMessages.QLM_License_FeatureNotAllowed,
					this.productName, productName);
			}
			else if (EnumHelper.HasFlag(status, (int)StatusCode.NotActivated))
			{
				desciption = String.Format(FrmLicenseMessages.QLM_License_NotActivated,
					licenseKey);
			}
			else if (EnumHelper.HasFlag(status, (int)StatusCode.NetLicenseServer))
			{
				desciption = String.Format(FrmLicenseMessages.QLM_License_NetLicenseNotFound,
					this.productName, this.LicenseServer, this.productName);
			}

			return desciption;
		}

		#region Host check

		/// <summary>
		/// Determines whether the calling assembly is one of the known host executables.
		/// </summary>
		bool HasBlockedHostName()
		{
			// Stays empty when the calling assembly or its location is missing, so no name below
			// can match and the method returns false.
			string entryAssemblyFile = string.Empty;
			Assembly assembly = Stub.CallingAssembly();
			if (!AssemblyUtils.IsNull(assembly) && !StringUtils.IsNull(assembly.Location))
			{
				entryAssemblyFile = Path.GetFileName(assembly.Location);
				entryAssemblyFile = entryAssemblyFile.ToLower();
			}

			// The lowered file name, path removed, is compared against a fixed list of ten
			// executable names.
			if (StringUtils.IsEqual(entryAssemblyFile, "licenseservice.exe", false) ||
				StringUtils.IsEqual(entryAssemblyFile, "licensedashboard.exe", false) ||
				StringUtils.IsEqual(entryAssemblyFile, "msbuild.exe", false) ||
				StringUtils.IsEqual(entryAssemblyFile, "qlmpackagegui.exe", false) ||
				StringUtils.IsEqual(entryAssemblyFile, "qlmlicensegui.exe", false) ||
				StringUtils.IsEqual(entryAssemblyFile, "vsbobfuscator.exe", false) ||
				StringUtils.IsEqual(entryAssemblyFile, "keygenerator.exe", false) ||
				StringUtils.IsEqual(entryAssemblyFile, "quicklicensegui.exe", false) ||
				StringUtils.IsEqual(entryAssemblyFile, "fastproducer.exe", false) ||
				StringUtils.IsEqual(entryAssemblyFile, "continuousintegration.exe", false))
			{
				return true;
			}

			return false;
		}

		#endregion

		#region Dialogs

		/// <summary>
		/// Handle to nag QForm.
		/// </summary>
		protected void DisplayNagDialog()
		{
		}

		#endregion

		#region Process check

		/// <summary>
		/// The three process facts are gathered and logged before the disable switch is consulted,
		/// so the log entry is written even when the check is turned off.
		/// </summary>
		bool HasValidLicenseState()
		{
			bool hasExeFile = ProcessChecker.HasExeFile();
			bool hasOtherGuardianProcess = ProcessChecker.HasOtherGuardianProcess();
			Process process = ProcessChecker.GetCurrentProcess();
			bool remoteDebugger = false;
			ProcessChecker.CheckRemoteDebuggerPresent(process.Handle, ref remoteDebugger);
			LogEvent(4, 435, StringResources.GetString(159112),
				String.Format(StringResources.GetString(159110), hasExeFile, hasOtherGuardianProcess, remoteDebugger));
			if (IsProcessCheckDisabled())
			{
				return false;
			}

			// When the check is enabled, any one of the exe-file test, another guardian process,
			// or IsUntrustedProcess makes the result true.
			return (hasExeFile | hasOtherGuardianProcess) || IsUntrustedProcess();
		}

		#endregion

		#region IDE Environment Check

		/// <summary>
		/// Check IDE enviroment
		/// </summary>
		/// <returns></returns>
		bool IsRunningInBlockedIde()
		{
			try
			{
				var process = ProcessChecker.GetCurrentProcess();
				if (process == null)
					return false;

				// The name is compared without its extension and, through the ignore-case flag,
				// without regard to case. Any exception, for example while reading MainModule, is
				// swallowed and yields false.
				var pname = Path.GetFileNameWithoutExtension(process.MainModule.FileName);
				var tocheck = this.IDE_ENVIRONMENTS;

				for (int n = 0; n < tocheck.Length; ++n)
				{
					if (string.Compare(tocheck[n], pname, true) == 0)
					{
						return true;
					}
				}
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Check allowed IDE enviroment
		/// </summary>
		/// <returns></returns>
		bool ReportUnallowedIde()
		{
			try
			{
				var process = ProcessChecker.GetCurrentProcess();
				if (process == null)
					return false;

				string pname = Path.GetFileNameWithoutExtension(process.MainModule.FileName);
				// The process name is logged before matching, so every call with a current process
				// leaves a trace even when no allowed entry matches.
				LogEvent(4, 525, StringResources.GetString(159098),
					String.Format(StringResources.GetString(159080), pname));
				var allowed = this.ALLLOWED_IDE_ENVIRONMENTS;

				for (int n = 0; n < allowed.Length; ++n)
				{
					string minimumrequirement = allowed[n];
					if (string.Compare(minimumrequirement, pname, true) == 0)
					{
						LogEvent(4, 530, StringResources.GetString(159098),
							String.Format(StringResources.GetString(159007), minimumrequirement));
						return true;
					}
				}
			}
			catch { }
			return false;
		}

		void ThrowIfNotActivated()
		{
			// When a check is required and LicenceManager rejects the log-check record, a
			// LicenseRuntimeException carries LicenceManager's error text.
			if (IsLicenseCheckRequired())
			{
				string errorMsg = string.Empty;
				if (LicenceManager.ValidateLogCheck(LicenceManager.GetLogCheck(), ref errorMsg) == false)
				{
					throw new LicenseRuntimeException(errorMsg);
				}
			}
		}
		#endregion

		#region IQlmLicense Members

		internal void ActivateLicense2(string sdkLicense)
		{
			string dd;
			ActivateLicenseKey(sdkLicense, true, out dd);
		}

		/// <summary>
		/// Returns true when no check is required. Without an SDK license string, the log-check
		/// record must validate and carry valid flags. When throwException is false, a failure is
		/// reported through ReportLicenseError and false is returned instead of throwing.
		/// </summary>
		internal bool ActivateLicenseKey(string licenseKey, bool throwException, out string errorMsg)
		{
			bool valid = true;
			errorMsg = string.Empty;

			if (IsLicenseCheckRequired())
			{
				var logCheckInfo = LicenceManager.GetLogCheck();
				if (string.IsNullOrEmpty(this.sdkLicense))
				{
					if (LicenceManager.ValidateLogCheck(logCheckInfo, ref errorMsg))
					{
						valid = LicenceManager.HasValidLogCheckFlags(logCheckInfo);
						if (valid == false)
						{
							// Appends the record name and reseller to whatever validation text
							// LicenceManager already produced.
							errorMsg = String.Concat(errorMsg, String.Format(StringResources.GetString(159016),
								logCheckInfo.Name, LicenceManager.ResellerName));
							LogEvent(1, 440, "SDK", errorMsg);
							if (throwException)
							{
								throw new LicenseRuntimeException(errorMsg);
							}
							ReportLicenseError(errorMsg, null, licenseKey);
						}
						else
						{
							LogEvent(4, 445, "SDK", FrmLicenseMessages.ItemApprovedBySDK);
						}
					}
					else
					{
						// A record with no name gets a generic localized message. Otherwise the
						// name, reseller and validation error are combined.
						if (String.IsNullOrEmpty(logCheckInfo.Name))
						{
							errorMsg = String.Format(LanguageHelper.Inst.LoadString(74344));
						}
						else
						{
							errorMsg = String.Format(FrmLicenseMessages.ApprovedByLicenseCompany,
								logCheckInfo.Name, LicenceManager.ResellerName, errorMsg);
						}
						LogEvent(1, 450, "SDK", errorMsg);
						valid = false;
						if (throwException)
						{
							throw new LicenseRuntimeException(errorMsg);
						}
						ReportLicenseError(errorMsg, null, licenseKey);
					}
				}
				else
				{
					// With an SDK license string present, failures throw from HandleLicenseFailure
					// whatever throwException says, and valid stays true on success.
					HandleLicenseFailure(logCheckInfo, ref errorMsg);
				}
			}

			return valid;
		}

		void HandleLicenseFailure(LicenseCheck logCheckInfo, ref string errorMsg)
		{
			bool haltProtection = false;
			string logMessage;
			string message;
			bool valid = false;

			// haltProtection is passed by ref and read only after CheckSdkLicense has set it.
			// Either a true result or a set halt flag leads on to the IsSdkLicenseValid test.
			if (LicenceManager.CheckSdkLicense(logCheckInfo, sdkLicense, ref haltProtection, ref errorMsg) |
				haltProtection)
			{
				valid = LicenceManager.IsSdkLicenseValid(logCheckInfo);
			}

			if (!valid)
			{
				// Only the last four characters are kept for the log: "ABCDEFGH" becomes
				// "****EFGH", and a key of four or fewer characters, or an empty one, becomes
				// "****".
				string maskedKey = (string.IsNullOrEmpty(sdkLicense) || sdkLicense.Length <= 4)
					? "****"
					: "****" + sdkLicense.Substring(sdkLicense.Length - 4);
				// The logged text includes the masked key, while the exception text shown to the
				// caller does not.
				logMessage = String.Format(FrmLicenseMessages.RuntimeErrorProductNotLicensedBecause, maskedKey);
				message = String.Format(FrmLicenseMessages.RuntimeErrorProductNotLicensed);
				if (string.IsNullOrEmpty(errorMsg) == false)
				{
					message = String.Concat(message, errorMsg);
					logMessage = String.Concat(logMessage, errorMsg);
				}
				LogEvent(1, 165, ModuleName, logMessage);
				throw new LicenseRuntimeException(message);
			}
		}

		internal void RegisterLicense(string webSiteKey)
		{
			string dd;
			RegisterLicenseKey(webSiteKey, true, out dd);
		}

		/// <summary>
		/// Same flow as ActivateLicenseKey, but the approval test is IsWebSiteKeyAllowed and the
		/// logging module is "WebSiteKey". The SDK-license branch again goes through
		/// HandleLicenseFailure.
		/// </summary>
		internal bool RegisterLicenseKey(string webSiteKey, bool throwException, out string errorMsg)
		{
			bool valid = true;
			errorMsg = string.Empty;

			if (IsLicenseCheckRequired())
			{
				var logCheckInfo = LicenceManager.GetLogCheck();
				if (string.IsNullOrEmpty(this.sdkLicense))
				{
					if (LicenceManager.ValidateLogCheck(logCheckInfo, ref errorMsg))
					{
						valid = LicenceManager.IsWebSiteKeyAllowed(logCheckInfo);
						if (valid == false)
						{
							errorMsg = String.Concat(errorMsg, String.Format(StringResources.GetString(159469),
								logCheckInfo.Name, LicenceManager.ResellerName));
							LogEvent(1, 505, "WebSiteKey", errorMsg);
							if (throwException)
							{
								throw new LicenseRuntimeException(errorMsg);
							}
							ReportLicenseError(errorMsg, null, webSiteKey);
						}
						else
						{
							LogEvent(4, 510, "WebSiteKey", FrmLicenseMessages.WebSiteApprovedBySDK);
						}
					}
					else
					{
						if (String.IsNullOrEmpty(logCheckInfo.Name))
						{
							errorMsg = String.Format(LanguageHelper.Inst.LoadString(74779));
						}
						else
						{
							errorMsg = String.Format(FrmLicenseMessages.ApprovedByWSKCompany,
								logCheckInfo.Name, LicenceManager.ResellerName, errorMsg);
						}
						LogEvent(1, 515, "WebSiteKey", errorMsg);
						valid = false;
						if (throwException)
						{
							throw new LicenseRuntimeException(errorMsg);
						}
						ReportLicenseError(errorMsg, null, webSiteKey);
					}
				}
				else
				{
					HandleLicenseFailure(logCheckInfo, ref errorMsg);
				}
			}

			return valid;
		}

		#endregion

		#region File Verification

		/// <summary>
		/// (Internally used only)
		/// </summary>
		/// <param name="errorMsg"></param>
		/// <returns></returns>
		public bool ValidateIntegrity(ref string errorMsg)
		{
			return LicenceManager.ValidateIntegrity(ref errorMsg);
		}

		/// <summary>
		/// (Internally used only)
		/// </summary>
		/// <param name="errorMsg"></param>
		/// <returns></returns>
		public bool ValidateFile(ref string errorMsg)
		{
			// An actual file check runs only for the DotNet engine with verifyTrust set and an
			// executing assembly that has a location. Every other path returns true, with errorMsg
			// left as the caller passed it.
			if (this.LicenseEngineType == ELicenseEngineLibrary.DotNet)
			{
				if (verifyTrust)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
					if (!AssemblyUtils.IsNull(assembly))
					{
						if (string.IsNullOrEmpty(assembly.Location) == false)
						{
							LogEvent(4, 670, "Validation", String.Format(FrmLicenseMessages.VerifyingFile, assembly.Location));
							// Verifies this library's own assembly file, not the host
							// application's file.
							return IsLicense.ValidateLicenseFile(assembly.Location, verifyTrust, out errorMsg);
						}
					}
					LogEvent(4, 665, "Validation", String.Format(LanguageHelper.Inst.LoadString(68537)));
				}
				else
				{
					LogEvent(4, 660, "Validation", String.Format(LanguageHelper.Inst.LoadString(68538)));
				}
				return true;
			}
			else
			{
				return true;
			}
		}

		public uint ValidateFile(string file, string password)
		{
			return 0;
		}

		#endregion

		#region Date Check

		/// <summary>
		/// True when the bits of one argument are all contained in the other. For example, a=3 and
		/// b=1 give a&amp;b=1==b, so the result is true, while a=2 and b=1 give 0, so it is false.
		/// An argument of 0 always yields true.
		/// </summary>
		internal static bool HasFlags(int a, int b)
		{
			if (((a & b) == a) || ((a & b) == b))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// DateTime.MinValue counts as usable. Any other date is usable only if it is on or before
		/// dtMin.
		/// </summary>
		bool IsDateUsable(DateTime d1)
		{
			if (!d1.Equals(DateTime.MinValue))
			{
				if (!(d1 <= dtMin))
				{
					return false;
				}
			}
			return true;
		}

		#endregion

		#region Network Services Check
	
		/// <summary>
		/// Gets formated url.
		/// </summary>
		/// <returns></returns>
		protected string GetWebServiceUrl(string webServiceUrl)
		{
			// A non-empty argument overrides the configured LicenseServiceUrl.
			var rUrl = this.LicenseServiceUrl;
			if (string.IsNullOrEmpty(webServiceUrl) == false)
			{
				rUrl = webServiceUrl;
			}

			// When simulateNoConnectivity is set, every call throws instead of returning a URL,
			// including calls that pass an explicit URL.
			if (simulateNoConnectivity)
			{
				throw new NullReferenceException(FrmLicenseMessages.NetworkAccessErrorSimulation);
			}

			return rUrl;
		}
		#endregion
		#endregion

		#region Utilities
		/// <summary>
		/// Utility method that joins the feature set and the feature ID into the format required by SetLicenseData.
		/// </summary>
		/// <param name="featureSet"></param>
		/// <param name="featureID"></param>
		/// <returns></returns>
		public static string BuildFeatureString(string featureSet, string featureID)
		{
			// Produces the feature set, a newline, the feature ID and a trailing newline. For
			// example, ("1", "4") gives "1", newline, "4", newline.
			return string.Format(@"{0}{1}{2}{1}", featureSet, Environment.NewLine, featureID);
		}
		#endregion

		#region Logging
		public static void LogEvent(int eType, int eventID, string module, string msg)
		{
			// The integer type is cast directly to VelsaTo.EventLogEntryType, so callers pass raw
			// enum values, such as the 1 and 4 used throughout this class.
			QlmLogger.LogEvent((VelsaTo.EventLogEntryType)eType, eventID, module, msg);
		}
		#endregion
	}
}
