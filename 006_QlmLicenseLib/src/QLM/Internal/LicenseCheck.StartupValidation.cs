using System;
using System.Diagnostics;
using System.IO;
using QlmLicenseLib;
using LicenseInfo = QlmLicenseLib.LicenseInfo;

namespace QLM.Internal
{
	public partial class LicenseCheck
	{
		/// <summary>
		/// Validates the license file. If outside of the offline period, the license file is verified online using the Server-Side Validation
		/// </summary>
		/// <param name="needsActivation">If true upon return, indicates the key is now invalid because of call with server.</param>
		/// <param name="strMsg">The error message.</param>
		/// <returns></returns>
		/// <remarks></remarks>
		public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg)
		{
			// Validates at startup. If the key is reported invalid, it looks for keys kept in the
			// older storage layout and moves them to the current one.
			needsActivation = false;
			strMsg = string.Empty;
			bool ret = ValidateLicenseAtStartup(GetComputerID(), QlmLicenseLib.ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);
			if (!ret)
			{
				// Only EKeyInvalid starts the migration path. Other failures return as they are.
				if (qlmLicense.GetStatus() == MelleVio.ELicenseStatus.EKeyInvalid)  // NOTE: Deactivate does not update  m_eStatus.
				{
					// Try with no folder or file name
					bool oVs = qlmLicense.ValidateOnServer;
					string savedFolder = qlmLicense.StoreKeysCommonDataFolder;
					string savedName = qlmLicense.StoreKeysCommonDataFilename;
					QlmLicenseLib.QlmEncryptionAlgorigthm savedAlgorithm = qlmLicense.EncryptionAlgorithm;

					// Keys in the older layout were stored with no folder, no file name and no
					// encryption. All four settings must be switched together to read them.
					qlmLicense.ValidateOnServer = false;
					qlmLicense.StoreKeysCommonDataFolder = string.Empty;
					qlmLicense.StoreKeysCommonDataFilename = string.Empty;
					qlmLicense.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.None;  // Since we removed the folder name and file name

					string ak = string.Empty;
					string ck = string.Empty;

					qlmLicense.ReadKeys(ref ak, ref ck);
					if (!string.IsNullOrWhiteSpace(ak))
					{
						ActivationKey = ak; // Make sure this is set so that Deactivation can work, since Deactivation relies on it.

						// Deactivate           
						if (DeactivateLicense(System.Environment.MachineName, removeInstallID: false, out var errorMsg))
						{
							// Delete all keys. This will ensure we won't hit this code again
							qlmLicense.DeleteKeys();
						}

						// Restore previous settings
						qlmLicense.ValidateOnServer = oVs;
						// The settings must be restored before ReactivateKey so the new keys are
						// stored in the current, encrypted location.
						qlmLicense.StoreKeysCommonDataFolder = savedFolder;
						qlmLicense.StoreKeysCommonDataFilename = savedName;
						qlmLicense.EncryptionAlgorithm = savedAlgorithm;

						// New license file in new location
						ret = ReactivateKey(GetComputerID(), out strMsg);
						// The older files are copied only after reactivation succeeds.
						if (ret)
						{
							// Copy old files to new location for production only so that testing is not impacted by production.
							string commonFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
							string previousQLMFolder = System.IO.Path.Combine(commonFolder, qlmLicense.ProductName);
							string newFolder = System.IO.Path.Combine(commonFolder, qlmLicense.GUID);
							newFolder = System.IO.Path.Combine(newFolder, Environment.UserName);

							// Files copied with decodeSource are rewritten through WebServiceUtils
							// with the communication key after copying.
							CopyTo(previousQLMFolder, newFolder, $@"license.InstallID.txt", $@"{qlmLicense.GUID}.IID", decodeSource: true);
							CopyTo(previousQLMFolder, newFolder, $@"license.DeactivatedKeys.txt", $@"{qlmLicense.GUID}.DK", decodeSource: true);
							CopyTo(previousQLMFolder, newFolder, $@"license.DaysOffline.txt", $@"{qlmLicense.GUID}.DO");
							CopyTo(previousQLMFolder, newFolder, $@"license.qlm_user.txt", $@"{qlmLicense.GUID}.QU");
							CopyTo(previousQLMFolder, newFolder, $@"license.LicenseFile.txt", $@"{qlmLicense.GUID}.LF");
							CopyTo(previousQLMFolder, newFolder, $@"license.ProductProperties.txt", $@"{qlmLicense.GUID}.PP");
						}
					}
					else
					{
						// Restore previous settings
						qlmLicense.ValidateOnServer = oVs;
						qlmLicense.StoreKeysCommonDataFolder = savedFolder;
						qlmLicense.StoreKeysCommonDataFilename = savedName;
						qlmLicense.EncryptionAlgorithm = savedAlgorithm;
					}
				}
			} ;

			return (ret);
		}

		/// <summary>
		/// Copies sourcePath\sourceFile to destPath\destFile. The local names are reversed:
		/// sourceFullPath is the target. File.Copy does not overwrite, so an existing target
		/// throws, and the catch ignores it.
		/// </summary>
		private void CopyTo(string sourcePath, string destPath, string sourceFile, string destFile, bool decodeSource = false)
		{
			var sourceFullPath = System.IO.Path.Combine(destPath, destFile);
			var destinationFullpath = System.IO.Path.Combine(sourcePath, sourceFile);
			try
			{
				if (File.Exists(destinationFullpath))
				{
					System.IO.File.Copy(destinationFullpath, sourceFullPath);

					if (decodeSource)
					{
						string encData = File.ReadAllText(sourceFullPath);  // Now in it's new location
						var newEncData = qlmLicense.WebServiceUtils.a(encData, qlmLicense.WebServiceUtils.CommunicationEncryptionKey, System.Text.Encoding.Unicode);
						File.WriteAllText(sourceFullPath, newEncData);
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Validates the license to be used when the application starts up.
		/// </summary>
		/// <param name="computerID">The unique computer identifier</param>
		/// <param name="licenseBinding">Licensing method in QLM Admin</param>
		/// <param name="needsActivation">If true upon return, indicates the key is now invalid because of call with server. must reenter key.</param>
		/// <param name="returnMsg">The error return message.</param>
		/// <remarks></remarks>
		public bool ValidateLicenseAtStartup(string computerID, QlmLicenseLib.ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
		{
			// All status flags are reset first so results from an earlier call are not carried
			// over.
			returnMsg = string.Empty;
			needsActivation = false;
			bool ret = false;
			_isEvalMode = false;
			_isSubscriptionMode = false;
			bLicExpired = false;
			wrongProductVersion = false;
			_bNoLicenseKeyFound = false;
			m_iTimeCounter = -1;

			string tmpActivationKey = string.Empty;
			string tmpComputerKey = string.Empty;
			bool forceValidate = false;

			// Retrieve the ActivationKey and ComputerKey from the visible registry or local settings or from encrypted HKLM key
			ReadKeys(ref tmpActivationKey, ref tmpComputerKey);

			QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 30, CS_EventID, $"Read ak={MaskKey(tmpActivationKey)}, ck={MaskKey(tmpComputerKey)}");

			if (!string.IsNullOrEmpty(tmpActivationKey))
			{
				// Stored keys replace the in-memory keys only when they are non-empty.
				activationKey = tmpActivationKey;
			}

			if (!string.IsNullOrEmpty(tmpComputerKey))
			{
				computerKey = tmpComputerKey;
			}

			if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
			{
				activationKey = "";
			}

			// When no activation key is found, NoLicenseKeyFound is set and the method returns
			// before any server call.
			if (string.IsNullOrEmpty(activationKey))
			{
				returnMsg = QlmLicenseLib.Resources.bs;
				this.NoLicenseKeyFound = true;
				return false;
			}
			else
			{
				QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 35, CS_EventID, $"Validating ak={MaskKey(activationKey)}, ck={MaskKey(computerKey)}");

				ret = this.ValidateLicense(activationKey, computerKey, ref computerID, licenseBinding, ref needsActivation, ref returnMsg);

				// Check with Server for licence key status updates
				if (ret && qlmLicense.ValidateOnServer)
				{
					this._licenseInfo = new LicenseInfo();
					if (!qlmLicense.ValidateLicenseOnServerEx2(string.Empty, activationKey, computerKey, computerID, System.Environment.MachineName, false, ref this._licenseInfo, out this._eServerErrorCode, out this._sServerMessage))
					{
						// On a computer key mismatch the key is reactivated. Success returns at
						// once and skips the license file check below.
						if (_eServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch)
						{
							// Reactivate the license key. This happens when the user moves from one license key binding to another. For instance, from MotherboardBiosUuid to MachineName.
							if (ReactivateKey(computerID, out returnMsg))
							{
								return true;
							}
						}
						returnMsg = this._sServerMessage;
						return false;
					}

					if (_eServerErrorCode == EServerErrorCode.NoError)
					{
						// License updated from server
						forceValidate = (this._licenseInfo.NewExpiryDate != DateTime.MinValue || !string.IsNullOrEmpty(this._licenseInfo.NewFeatures) || (this._licenseInfo.NewFloatingSeats != -1));
					}
				}

				// If the license expired let's try one last attempt
				if (wrongProductVersion || LicenseExpired || forceValidate)
				{
					// If this is a cloud license
					if (string.IsNullOrEmpty(computerKey) && qlmLicense.IsLicenseKeyACloudLicense(activationKey))
					{
						ret = false;
						needsActivation = true;
					}
					else
					{
						// Reactivation only runs when server-side validation is on. Otherwise ret
						// stays false.
						if (qlmLicense.ValidateOnServer)
						{
							ret = ReactivateKey(computerID, out returnMsg);
						}
					}
				}

				if (ret == true)
				{
					if (qlmLicense.DownloadLicenseFile)
					{
						// When license file download is enabled, the file check's result replaces
						// ret.
						ret = VerifyLicenseFile(computerID, out returnMsg);
					}
				}
				return ret;
			}
		}

		protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
		{
			errorMessage = string.Empty;
			bool ret = false;

			// This verifies the downloaded license file
			ILicenseInfo license = qlmLicense.VerifyActivatedLicenseFile(ActivationKey, ComputerKey, computerID, out errorMessage);
			if (license != null)
			{
				if (license.Status == QlmLicenseLib.ReturnStatus.Error)
				{
					errorMessage = license.ErrorMessage;
				}
				else
				{
					ret = true;
				}
			}

			return ret;
		}

		/// <summary>
		/// Pings the web service to determine if it is accessible.
		/// If successful, returns a response from the web service.
		/// If failed, returns an error message from the web service or internal error.
		/// </summary>
		/// <param name="timeout">Timeout in milliseconds</param>
		/// <param name="response">The return response</param>
		/// <returns></returns>
		public bool Ping(int timeout, out string response, out DateTime serverDate)
		{
			serverDate = DateTime.MinValue;
			response = string.Empty;
			// The timeout stays on qlmLicense and also applies to later calls.
			qlmLicense.Timeout = timeout;
			if (!qlmLicense.PingEx(string.Empty, out response, out serverDate))
			{
				return false;
			}
			return true;
		}

		public bool ReactivateKey(string computerID, out string returnMsg)
		{
			bool ret = false;
			string sComputerKey = string.Empty;
			returnMsg = string.Empty;

			// Check if key is valid with server - helps make sure if machine binding not turned on that Server license activations are accurate.
			DateTime serverDate;
			string serverMsg = string.Empty;
			// If the ping fails, the method returns false with returnMsg left empty.
			if (!qlmLicense.PingEx(string.Empty, out serverMsg, out serverDate))
			{
				return false;
			}

			string xmlData = string.Empty;
			qlmLicense.ReactivateLicense(qlmLicense.DefaultWebServiceUrl, ActivationKey, computerID, out xmlData);
			this._licenseInfo = new LicenseInfo();
			string userData = string.Empty;
			if (qlmLicense.ParseResults(xmlData, ref this._licenseInfo, ref userData))
			{
				sComputerKey = this._licenseInfo.ComputerKey;
				this._eServerErrorCode = this._licenseInfo.ServerErrorCode;
				this._sServerMessage = string.IsNullOrEmpty(this._licenseInfo.ErrorMessage) ? this._licenseInfo.InfoMessage : this._licenseInfo.ErrorMessage;
				bool needsActivation = false;
				ret = ValidateLicense(activationKey, sComputerKey, ref computerID, QlmLicenseLib.ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);

				if (ret)
				{
					// The keys are stored only after the new computer key validates.
					qlmLicense.StoreKeys(activationKey, sComputerKey);
					this.computerKey = sComputerKey;
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns the library status as bit flags. With a binding other than UserDefined,
		/// computerID is overwritten with the ID for that binding.
		/// </summary>
		private int VL(string key, ref string computerID, ELicenseBinding licenseBinding, out string errMsg)
		{
			errMsg = string.Empty;

			if (licenseBinding == ELicenseBinding.UserDefined)
			{
				// Validate the license key 
				errMsg = qlmLicense.ValidateLicenseEx(key, computerID);
			}
			else
			{
				errMsg = qlmLicense.ValidateLicenseEx3(key, licenseBinding, false, false);
				computerID = qlmLicense.GetComputerID(licenseBinding);
			}
			return (int)qlmLicense.GetStatus();
		}

		private int VLP(string key, ref string computerID, ELicenseBinding licenseBinding, out string errMsg)
		{
			errMsg = string.Empty;
			int ret = VL(key, ref computerID, licenseBinding, out errMsg);
			// Status 8 retries with each previous public key, separated by ';'. The current public
			// key is always restored afterwards.
			if (CheckStatusCode(ret, 8) && !string.IsNullOrEmpty(qlmLicense.PreviousPublicKeys))
			{
				string[] keys = qlmLicense.PreviousPublicKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				string subPublicKey = qlmLicense.PublicKey;
				try
				{
					// Try to validate the key again
					foreach (string subKey in keys)
					{
						qlmLicense.PublicKey = subKey;
						VL(key, ref computerID, licenseBinding, out errMsg);
						ret = (int)qlmLicense.GetStatus();
						// A key that validates under an older public key is reported as 32.
						// ValidateLicense then sets wrongProductVersion, and startup reactivates
						// the key under the current key.
						if (!CheckStatusCode(ret, 8) && !CheckStatusCode(ret, 16) && !CheckStatusCode(ret, 256) && !CheckStatusCode(ret, 128))
						{
							ret = 32;  // This is not an acceptable key to validate against, but we need to keep ret non-zero.
							break;
						}
					}
				}
				catch (Exception)
				{

				}

				// Restore public key
				qlmLicense.PublicKey = subPublicKey;
			}

			return ret;
		}

		/// <summary>
		/// File license authentication check.
		/// In VB6, set the flag for bolSkipRegistrySave so that the license file will not be saved unecessarily.
		/// </summary>
		/// <param name="activationKey">The license key</param>
		/// <param name="computerKey">The computer key</param>
		/// <param name="computerID">Hard-drive volume serial number that the license file binding</param>
		/// <param name="licenseBinding">Binding method</param>
		/// <param name="needsActivation">If true upon return, indicates the key is now invalid because of call with server. must reenter key.</param>
		/// <param name="returnMsg">The error return message.</param>
		/// <returns></returns>
		/// <remarks></remarks>
		public virtual bool ValidateLicense(string activationKey, string computerKey, ref string computerID, QlmLicenseLib.ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
		{
			bool ret = false;
			needsActivation = false;
			_isEvalMode = false;
			_isSubscriptionMode = false;
			bLicExpired = false;
			m_iTimeCounter = -1;
			wrongProductVersion = false;

			// The computer key is preferred. The activation key is used only when there is no
			// computer key.
			string serialKey = computerKey;
			if (string.IsNullOrEmpty(serialKey))
			{
				serialKey = activationKey;
				if (string.IsNullOrEmpty(serialKey))
				{
					return false;
				}
			}

			if (IsRevokedKey(activationKey, computerKey))
			{
				returnMsg = "This key has been revoked.";
				return false;
			}

			int keyStatus = VLP(serialKey, ref computerID, licenseBinding, out returnMsg);
			QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 40, CS_EventID, $"ValidatedLicenseEx({MaskKey(serialKey)}, {computerID}) = {keyStatus}, Error: {returnMsg}");

			// Failure bits are checked before success bits. CheckStatusCode also matches status 0,
			// so a zero status falls into this failure branch.
			if (CheckStatusCode(keyStatus, 8) || CheckStatusCode(keyStatus, 16) || CheckStatusCode(keyStatus, 256) || CheckStatusCode(keyStatus, 128))
			{
				ret = false;
			}
			else if (CheckStatusCode(keyStatus, 32))
			{
				wrongProductVersion = true;
				ret = false;
			}

			#region Main Licensing
			else if (CheckStatusCode(keyStatus, 4))
			{
				if (qlmLicense.IsLicenseKeyATrialLicense(serialKey))
				{
					_isEvalMode = true;
					_isSubscriptionMode = false;
				}
				else if (qlmLicense.IsLicenseKeyASubscriptionLicense(serialKey))
				{
					_isEvalMode = false;
					_isSubscriptionMode = true;
				}

				if (CheckStatusCode(keyStatus, 64))
				{
					ret = false;
					bLicExpired = true;
				}
				else
				{
					ret = true;
					// DaysLeft is recorded only for an unexpired key.
					m_iTimeCounter = qlmLicense.DaysLeft;
				}
			}
			else if (CheckStatusCode(keyStatus, 2))
			{
				ret = true;
			}
			else if (CheckStatusCode(keyStatus, 1024))
			{
				ret = false;
				if (string.IsNullOrEmpty(returnMsg))
				{
					returnMsg = string.Format(QlmLicenseLib.Resources.bt, CS_AppName, qlmLicense.NumberOfLicenses);
				}
			}
			#endregion
			if (ret)
			{
				// An activation-type license that passes local checks still reports
				// needsActivation and returns false.
				if (qlmLicense.IsActivationLicense(qlmLicense.LicenseType))
				{
					needsActivation = true;
					ret = false;
				}
				else
				{
					if (_isLicenseKeyAvail)
					{
						// The keys are written back only when the instance was built with
						// storeKeys.
						qlmLicense.StoreKeys(activationKey, computerKey);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Releases the activated license key. Make sure to call AddLicense with empty data so that analytics are captured before calling ReleaseLicense.
		/// </summary>
		/// <param name="url">The server url. Typically leave this blank unless a specific url needs to be used</param>
		/// <param name="errorMsg">An error message if there is an issue trying to release the license key</param>
		/// <returns></returns>
		public bool ReleaseLicense(string url, out string errorMsg)
		{
			bool ret = false;
			errorMsg = string.Empty;

			try
			{
				string xmlData = string.Empty;
				// This registry lookup may overwrite the activationKey field that is checked next.
				GetCurrentLicenseKey(out errorMsg);
				if (!string.IsNullOrEmpty(this.activationKey))
				{
					qlmLicense.ReleaseLicense(url, this.activationKey, GetComputerID(), out xmlData);
					QlmLicenseLib.ILicenseInfo license = new QlmLicenseLib.LicenseInfo();
					string prodActiv = string.Empty;
					string prodLicense = string.Empty;

					// The analytics install is removed below whether or not the release parsed
					// successfully.
					if (qlmLicense.ParseResults(xmlData, ref license, ref errorMsg))
					{
						ret = true;
					}

					string decisionLog = string.Empty;
					var analytics = new QlmLicenseLib.QlmAnalytics(qlmLicense);
					this._installID = ReadInstallID(analytics, out decisionLog);
					if (analytics.RemoveInstall(this._installID, out decisionLog))
					{

					}
					else
					{
						errorMsg += decisionLog;
					}

				}
				else
				{
					if (string.IsNullOrEmpty(errorMsg))
					{
						errorMsg = "No license key was previously registered on that system.";
					}
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
			}

			return ret;
		}
	}
}
