using System;
using System.Globalization;
using QlmLicenseLib;

namespace QLM.Internal
{
	public partial class LicenseCheck
	{
		private const int StatusPermanent = 2;
		private const int StatusEvaluation = 4;
		private const int StatusInvalid = 8;
		private const int StatusProductInvalid = 16;
		private const int StatusVersionInvalid = 32;
		private const int StatusExpired = 64;
		private const int StatusComputerInvalid = 128;
		private const int StatusTampered = 256;
		private const int StatusNotAuthorized = 1024;

		/// This function checks the license settings of the stored keys to determine if they're valid.
		/// Output parameter 'needsActivation' returns true if the key has to be activated again.
		public bool ValidateLicenseAtStartup(string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
		{
			returnMsg = string.Empty;
			needsActivation = false;
			isEvaluation = false;
			isSubscription = false;
			isActivated = false;
			isOffline = false;
			isInitialized = false;
			checkCounter = -1;

			string storedActivationKey = string.Empty;
			string storedComputerKey = string.Empty;
			bool blnServerCheck = false;

			// Read the locally stored keys.
			ReadKeys(ref storedActivationKey, ref storedComputerKey);

			// The keys are logged before they are copied into the fields, so the log shows what
			// was read from storage.
			EventLogger.Write(4, 30, StringTable.Resolve(21839), string.Format(StringTable.Resolve(25782), storedActivationKey, storedComputerKey));

			// Stored keys replace the current keys only when they are not empty, so keys already
			// set are kept when storage is empty.
			if (!string.IsNullOrEmpty(storedActivationKey))
				activationKey = storedActivationKey;

			if (!string.IsNullOrEmpty(storedComputerKey))
				computerKey = storedComputerKey;

			if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
				activationKey = "";

			// We cannot continue without an activation key.
			if (string.IsNullOrEmpty(activationKey))
			{
				returnMsg = QLMResources.MSG_LIC_VERSION;
				QLM.Backend.ShowForm(this, true);
				return false;
			}

			EventLogger.Write(4, 35, StringTable.Resolve(21839), string.Format(StringTable.Resolve(25840), activationKey, computerKey));

			// Verify using locally stored license data.
			bool blnRet = ValidateLicense(activationKey, computerKey, ref computerID, licenseBinding, ref needsActivation, ref returnMsg);

			// Online validation.
			if (blnRet && License.ValidateOnServer)
			{
				licenseInfo = new LicenseInfo();

				if (!License.ValidateLicenseOnServer(string.Empty, activationKey, computerKey, computerID, Environment.MachineName, false,
					ref licenseInfo, ref LastServerError, ref LastServerMessage))
				{
					// Only a computer key mismatch is retried by reactivation; any other server
					// failure returns the server message.
					if (LastServerError == QlmLicenseLib.EServerErrorCode.License_ComputerKeyMismatch)
					{
						if (ReactivateKey(computerID, out returnMsg))
							return true;
					}

					returnMsg = LastServerMessage;
					return false;
				}

				if (LastServerError == QlmLicenseLib.EServerErrorCode.NoError)
				{
					// A server answer asks for reactivation when the license has no expiry date,
					// is locked to a version, or has a subscribed major version other than -1.
					if (licenseInfo.LicenseExpDate == DateTime.MinValue || !string.IsNullOrEmpty(licenseInfo.VersionLock) || licenseInfo.MajorVersionSubscribed != -1)
						blnServerCheck = true;
					else
						blnServerCheck = false;
				}
			}

			// The key has to be activated again.
			if (isOffline || ReactivationRequired || blnServerCheck)
			{
				// Without a computer key, a key that needs activation cannot be fixed here, so the
				// caller is told to activate.
				if (string.IsNullOrEmpty(computerKey) && License.IsActivationRequired(activationKey))
				{
					blnRet = false;
					needsActivation = true;
				}
				else if (License.ValidateOnServer)
				{
					blnRet = ReactivateKey(computerID, out returnMsg);
				}
			}

			// Verify the license file as well.
			if (blnRet && License.UseLicenseFile)
			{
				blnRet = VerifyLicenseFile(computerID, out returnMsg);
			}

			return blnRet;
		}

		// Validates the license file of this computer.
		// Derived classes may override this method.
		protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
		{
			errorMessage = string.Empty;
			bool blnOK = false;
			QlmLicenseLib.ILicenseInfo licInfo = License.VerifyLockComputerFile(ActivationKey, ComputerKey, computerID, out errorMessage);
			if (licInfo != null)
			{
				if (licInfo.ReturnStatus == ReturnStatus.Error)
				{
					// Computer file is not valid.
					errorMessage = licInfo.NativeMsg;
				}
				else
					blnOK = true;
			}

			return blnOK;
		}

		// Pings the license server.
		public bool Ping(int timeout, out string response, out DateTime serverDate)
		{
			serverDate = DateTime.MinValue;
			response = string.Empty;
			License.Timeout = timeout;

			// blocking call.
			if (!License.Ping(string.Empty, out response, out serverDate))
				return false;

			return true;
		}

		// Reactivates the activation key on the server and stores the new computer key.
		public bool ReactivateKey(string computerID, out string returnMsg)
		{
			bool blnOK = false;
			string newCK = string.Empty;
			returnMsg = string.Empty;
			string response = string.Empty;
			DateTime serverDate;

			// The license server must be reachable.
			if (!License.Ping(string.Empty, out response, out serverDate))
				return false;

			// The ping response is discarded so only the reactivation response gets parsed.
			response = string.Empty;
			License.ReactivateLicense(License.DefaultWebServiceUrl, ActivationKey, computerID, out response);

			licenseInfo = new LicenseInfo();
			string message = string.Empty;
			if (License.ParseResults(response, ref licenseInfo, ref message))
			{
				newCK = licenseInfo.ComputerKey;
				LastServerError = licenseInfo.NetReturnCode;
				LastServerMessage = String.IsNullOrEmpty(licenseInfo.NativeMsg) ? licenseInfo.ExtendedInfo : licenseInfo.NativeMsg;

				bool needsActivation = false;
				// The new computer key is validated before it is stored, so a bad server answer
				// never overwrites the stored keys.
				blnOK = ValidateLicense(activationKey, newCK, ref computerID, ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);

				// If valid, save the new computer key.
				if (blnOK)
				{
					License.StoreKeys(activationKey, newCK);
					computerKey = newCK;
				}
			}

			return blnOK;
		}

		// Validates the key locally and returns the license status flags.
		private int ResolveLicenseStatus(string key, ref string computerID, ELicenseBinding licenseBinding, out string returnMsg)
		{
			returnMsg = string.Empty;

			if (licenseBinding == ELicenseBinding.UserDefined)
			{
				returnMsg = License.ValidateLicenseEx(key, computerID);
			}
			else
			{
				returnMsg = License.ValidateLicenseEx3(key, licenseBinding, false, false);
				// With a non-user-defined binding, the computer ID is read back from the library
				// and returned to the caller.
				computerID = License.GetComputerID(licenseBinding);
			}

			return (int)License.GetStatus();
		}

		// Validates the key, and if it is invalid, tries the other versions it may have been issued for.
		private int ApplyProductKeys(string key, ref string computerID, ELicenseBinding licenseBinding, out string returnMsg)
		{
			returnMsg = string.Empty;
			int status = ResolveLicenseStatus(key, ref computerID, licenseBinding, out returnMsg);

			// Only a plain invalid result is retried against other versions; product, tamper and
			// computer failures are final for the current version.
			if (IsTrue(status, StatusInvalid) && !string.IsNullOrEmpty(License.CompatibleVersions))
			{
				// CompatibleVersions is a semicolon list; empty entries are dropped, so an input
				// such as "5.0;;6.0" gives two versions.
				string[] versions = License.CompatibleVersions.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				string currentVersion = License.Version;

				// License.Version is changed inside the loop, so it has to be put back after the
				// try block; an exception from any version ends the search and leaves the last
				// status in place.
				try
				{
					foreach (string version in versions)
					{
						License.Version = version;
						ResolveLicenseStatus(key, ref computerID, licenseBinding, out returnMsg);
						// The status is read again, not taken from the return value, though both
						// come from GetStatus.
						status = (int)License.GetStatus();

						if (!(IsTrue(status, StatusInvalid) || IsTrue(status, StatusProductInvalid) ||
							IsTrue(status, StatusTampered) || IsTrue(status, StatusComputerInvalid)))
						{
							// The key is valid for another version.
							status = StatusVersionInvalid;
							break;
						}
					}
				}
				catch (Exception)
				{
				}

				License.Version = currentVersion;
			}

			return status;
		}

		/// This function checks the license settings of the given keys to determine if they're valid.
		/// Output parameter 'needsActivation' returns true if the key has to be activated again.
		public virtual bool ValidateLicense(string activationKey, string computerKey,
			ref string computerID, ELicenseBinding licenseBinding,
			ref bool needsActivation, ref string returnMsg)
		{
			bool blnRet = false;
			needsActivation = false;
			isEvaluation = false;
			isSubscription = false;
			isActivated = false;
			checkCounter = -1;
			isOffline = false;

			// The computer key is used first, else the activation key.
			string key = computerKey;
			if (string.IsNullOrEmpty(key))
			{
				key = activationKey;
				if (string.IsNullOrEmpty(key))
					return false;
			}

			if (IsKeyBlocked(activationKey, computerKey))
			{
				returnMsg = StringTable.Resolve(24920);
				return false;
			}

			int status = ApplyProductKeys(key, ref computerID, licenseBinding, out returnMsg);

			EventLogger.Write(4, 40, StringTable.Resolve(24993), string.Format(StringTable.Resolve(25054), key, computerID, status, returnMsg));

			// Checked in order of priority: failure flags win over the version, evaluation and
			// permanent flags.
			if (IsTrue(status, StatusInvalid) || IsTrue(status, StatusProductInvalid) ||
				IsTrue(status, StatusTampered) || IsTrue(status, StatusComputerInvalid))
			{
				// the key is invalid
				blnRet = false;
			}
			else if (IsTrue(status, StatusVersionInvalid))
			{
				isOffline = true;
				blnRet = false;
			}
			else if (IsTrue(status, StatusEvaluation))
			{
				if (License.IsEvaluationKey(key))
				{
					isEvaluation = true;
					isSubscription = false;
				}
				else if (License.IsSubscriptionKey(key))
				{
					isEvaluation = false;
					isSubscription = true;
				}

				// An expired evaluation or subscription still marks the license as activated,
				// although validation fails.
				if (IsTrue(status, StatusExpired))
				{
					// the key has expired
					blnRet = false;
					isActivated = true;
				}
				else
				{
					blnRet = true;
					// The days left are only recorded for an evaluation or subscription that has
					// not expired; otherwise checkCounter stays -1.
					checkCounter = License.DaysLeft;
				}
			}
			else if (IsTrue(status, StatusPermanent))
			{
				blnRet = true;
			}
			else if (IsTrue(status, StatusNotAuthorized))
			{
				blnRet = false;
				if (string.IsNullOrEmpty(returnMsg))
					returnMsg = string.Format(CultureInfo.CurrentCulture, StringTable.Resolve(24577), License.ExpiryDate);
			}

			if (blnRet)
			{
				// A valid key still fails on a blocked computer, and the caller is told to
				// activate again.
				if (License.IsComputerBlocked(License.ComputerID))
				{
					needsActivation = true;
					blnRet = false;
				}
				else if (allowOfflineUse)
				{
					// Keys are stored after a successful check only when offline use is allowed.
					License.StoreKeys(activationKey, computerKey);
				}
			}

			return blnRet;
		}
	}
}
