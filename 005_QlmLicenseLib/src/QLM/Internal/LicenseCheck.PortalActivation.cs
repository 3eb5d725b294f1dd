using System;
using Microsoft.Win32;
using QlmCommon;
using QLM.Service.SDK;
using QLM.Utils;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Text.Json;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.IO;
using System.Net.Http.Headers;

namespace QLM.Internal
{
	#region License Check
	/// <summary>
	/// Class that checks the server product license and determines
	/// if it is invalid or needs to be activated/renewed
	/// </summary>
	public partial class LicenseCheck
	{
		#region Public Method
		/// <summary>
		/// Used to validate a license used by the portal
		/// </summary>
		/// <param name="portalActivationKey">The portal activation key</param>
		/// <param name="portalComputerKey">The portal computer key</param>
		/// <param name="computerID">The Computer ID</param>
		/// <param name="allowOlderRelease">Should older releases be allowed?</param>
		/// <param name="requiresActivation">True if it requires activation</param>
		/// <param name="errorMsg">If invalid, the error message</param>
		/// <returns>True if valid else false</returns>
		public bool ValidatePortalLicense(string portalActivationKey, string portalComputerKey, string computerID, bool allowOlderRelease, out bool requiresActivation, out string errorMsg)
		{
			// Validate against the current release
			if (!ValidatePortalLicense(11, ResourceStrings.Get(47788), ResourceStrings.Get(47691), ResourceStrings.Get(47726), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
			{
				// Check if allowed to use an older release
				if (allowOlderRelease)
				{
					// Try and validate against the older release
					if (ValidatePortalLicense(10, ResourceStrings.Get(45142), ResourceStrings.Get(45161), ResourceStrings.Get(45073), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
					{
						// A license accepted by the older release is reported as fully valid. Any
						// activation requirement or error from either attempt is cleared.
						requiresActivation = false;
						errorMsg = string.Empty;
						return true;
					}
				}
			}
			else
			{
				return true;
			}

			// Reached when the current release fails and either the older release is not allowed
			// or it also fails. The out values are those of the last attempt made.
			return false;
		}

		/// <summary>
		/// Method to get a product property value
		/// </summary>
		/// <param name="activationKey">The product activation key</param>
		/// <param name="category">The category the property belongs to</param>
		/// <param name="property">The name of the property</param>
		/// <returns>Property value or null on error</returns>
		public QlmLicenseLib.IQlmProductProperty GetProductProperty(string activationKey, string category, string property)
		{
			// Stays null on an empty key, on a missing computer key, or on any exception. Callers
			// must handle null.
			QlmLicenseLib.IQlmProductProperty oProperty = null;

			// Check for valid activation key
			if (!StringChecks.IsEmpty(activationKey))
			{
				try
				{
					string errorMsg;

					// Init the QlmLicense object
					QlmLicenseLib.QlmLicense license = LicenseLoader.CreateLicense(false);
					ComputerIdApplier.ApplyComputerId(this, license);
					LicenseEngineSetter.SetLicenseEngineLibrary(license, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
					AccessKeySetter.SetAccessKey(license, PortalAccessKey);
					EncryptionKeySetter.SetEncryptionKey(license, EncryptionKey);
					LicenseTextSetter.SetText(license, ResourceStrings.Get(46075));

					// Attempt to load the activation
					string computerKey = ActivationReader.ReadComputerKey(license, string.Empty, activationKey, out errorMsg);

					// Check if server computer key is populated
					if (!StringChecks.IsEmpty(computerKey))
					{
						// Get product properties
						QlmLicenseLib.QlmProductProperties properties = ProductPropertiesFactory.Create();
						// Properties are loaded from the computer key, not from the activation
						// key.
						ProductPropertiesLoader.Load(properties, computerKey);

						// Get property
						oProperty = ProductPropertyReader.GetProperty(properties, category, property);
					}
				}
				catch
				{ }
			}

			return oProperty;
		}

		/// <summary>
		/// Method to get an int value for a product property. Will return default if it is read the property fails or the value is not numeric
		/// </summary>
		/// <param name="activationKey">The product activation key</param>
		/// <param name="category">The category the property belongs to</param>
		/// <param name="property">The name of the property</param>
		/// <param name="defaultValue">The default value to use if the property does not exist or can't be parsed to an int</param>
		/// <returns>The value of the property or the supplied default</returns>
		public int GetIntProductProperty(string activationKey, string category, string property, int defaultValue)
		{
			// The default is returned both when the property cannot be read and when its value
			// cannot be cast.
			int returnValue = defaultValue;

			// Attempt to load property
			QlmLicenseLib.IQlmProductProperty qlmProperty = GetProductProperty(activationKey, category, property);

			// Check success
			if (qlmProperty != null)
			{
				// Attempt to parse as int
				try
				{
					// An explicit cast throws when the value is not a boxed int, and the catch
					// then leaves defaultValue. A numeric string, for example, also falls back to
					// the default.
					returnValue = (int)ProductPropertyValueReader.GetValue(qlmProperty);
				}
				catch
				{ }
			}

			return returnValue;
		}

		/// <summary>
		/// Used to validate a license for a portal
		/// </summary>
		/// <param name="productID">The product ID number</param>
		/// <param name="publicKey">The license public key</param>
		/// <param name="productName">The product name</param>
		/// <param name="guid">The product guid (License ID)</param>
		/// <param name="portalActivationKey">The portal activation key</param>
		/// <param name="portalComputerKey">The computer/site key for the portal</param>
		/// <param name="computerID">The Computer ID</param>
		/// <param name="requiresActivation">True if it requires activation</param>
		/// <param name="errorMsg">If the license is invalid the error message (Optional)</param>
		/// <returns>True if the license is valid else false</returns>
		public bool ValidatePortalLicense(int productID, string publicKey, string productName, string guid, string portalActivationKey, string portalComputerKey, string computerID, out bool requiresActivation, out string errorMsg)
		{
			// Starts at false, so a status that matches no branch is reported as invalid.
			bool valid = false;

			// Init the error message
			errorMsg = string.Empty;
			// Out parameters are assigned before the try block, so they are always set even when
			// validation throws.
			requiresActivation = false;
			bool hardwareMismatch = false;

			// Wrap in a try\catch since we may be connecting from a third party, therefore do not raise the exception
			try
			{
				// Init the QlmLicense object
				QlmLicenseLib.QlmLicense license = LicenseLoader.CreateLicense(false);
				ComputerIdApplier.ApplyComputerId(this, license);
				LicenseEngineSetter.SetLicenseEngineLibrary(license, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
				AccessKeySetter.SetAccessKey(license, PortalAccessKey);
				ProductDefiner.DefineProduct(license, productID, productName, QLM_TORBEREL_MAJOR_VERSION, 0, "", guid);
				LicenseStorage.SetPublicKey(license, publicKey);
				LicenseFlagSetter1.SetFlag(license, false);
				KeyStorageSetter.SetStoreKeysTo(license, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
				EncryptionKeySetter.SetEncryptionKey(license, EncryptionKey);
				LicenseTextSetter.SetText(license, ResourceStrings.Get(45725));
				LicenseFlagSetter2.SetFlag(license, true);
				EncryptionAlgorithmSetter.SetAlgorithm(license, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
				LicenseFlagSetter3.SetFlag(license, false);
				LicenseFlagSetter4.SetFlag(license, true);
				LicenseWriter.SetStoreLocation(license, StoreLocationProvider.GetStoreLocation(this));
				LicenseSetupHelper.Configure(this, license);

				// Need to load some info from the activation server so we can verify the license
				bool noComputerKey = StringChecks.IsEmpty(portalComputerKey);
				// Without a stored computer key, the activation key is validated in its place.
				// That lets a portal that has never been activated still get a status back.
				errorMsg = LicenseValidator.ValidateLicense(license, noComputerKey ? portalActivationKey : portalComputerKey, computerID, true, true);
				int status = (int)LicenseStatusReader.GetStatus(license);

				// Determine what licence is valid
				if (BindingFlagChecker.HasFlag(this, status, 8) ||
					BindingFlagChecker.HasFlag(this, status, 16) ||
					BindingFlagChecker.HasFlag(this, status, 256) ||
					BindingFlagChecker.HasFlag(this, status, 128))
				{
					valid = false;
				}
				else if (BindingFlagChecker.HasFlag(this, status, 4))
				{
					if (BindingFlagChecker.HasFlag(this, status, 64))
					{
						// Elapsed time runs from the date stored in the license to now. For
						// example, a license dated 10 hours ago gives 10 total hours, under the
						// 24-hour limit, so it stays valid. One dated 30 hours ago is rejected.
						TimeSpan elapsed = DateDifferenceCalculator.Subtract(ClockProvider2.GetNow(), LicenseDateReader.GetDate(license));
						if (TimeSpanReader.GetTotalHours(ref elapsed) < 24)
						{
							valid = true;
						}
						else
						{
							valid = false;
						}
						// Whenever flags 4 and 64 are both set, activation is requested regardless
						// of whether the 24-hour window still holds.
						requiresActivation = true;
					}
					else
					{
						// Flag 4 without flag 64 counts as valid, but it is routed through the
						// server activation-info check below. That check can still turn it
						// invalid.
						valid = true;
						hardwareMismatch = true;

						if (BindingFlagChecker.HasFlag(this, status, 512))
						{
							requiresActivation = true;
						}
					}
				}
				else
				{
					// When flag 4 is absent, the order matters. Flag 32 beats 512, and 512 beats
					// 2. A status that matches none of them leaves valid at false.
					if (BindingFlagChecker.HasFlag(this, status, 32))
					{
						valid = false;
						requiresActivation = true;
					}
					else if (BindingFlagChecker.HasFlag(this, status, 512))
					{
						valid = true;
						requiresActivation = true;
					}
					else if (BindingFlagChecker.HasFlag(this, status, 2))
					{
						// Flag 2 alone counts as valid, pending the same server activation-info
						// check as the flag 4 branch.
						valid = true;
						hardwareMismatch = true;
					}
				}

				// Check validation
				if (hardwareMismatch)
				{
					// Get activation info
					QlmLicenseLib.ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
					// The flag is set again before the server download, the same as in the
					// configuration above. Keep the two in step.
					LicenseFlagSetter4.SetFlag(license, true);

					if (!LicenseDownloader.GetActivationInfo(license, string.Empty, portalActivationKey, portalComputerKey, computerID, ComputerIdProvider4.GetComputerName(), false, out licenseInfo, out LastServerError, out LastServerMessage))
					{
						// Check for key mis-matches
						if (LastServerError == QlmLicenseLib.EServerErrorCode.License_ComputerKeyMismatch || LastServerError == QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer)
						{
							requiresActivation = true;
						}

						// Set error message
						errorMsg = LastServerMessage;
						valid = false;
					}

					// Check if valid and not requiring activation
					if (LastServerError == default(QlmLicenseLib.EServerErrorCode) && !requiresActivation)
					{
						// Check settings from activation info
						if (!DateComparer.AreEqual(ExpiryReader.GetExpiryDate(licenseInfo), DateTime.MinValue) && StringChecks.IsEmpty(ProductNameReader.GetProductName(licenseInfo)))
						{
							requiresActivation = DaysRemainingReader.GetDaysRemaining(licenseInfo) != -1;
						}
						else
						{
							requiresActivation = true;
						}
					}
				}
			}
			catch
			{
				// Ignore we are dealing with a third party site
			}

			return valid;
		}
		#endregion
		#region Public Method
        /// <summary>
        /// Activates a portal license
        /// </summary>
        /// <param name="portalLicenseKey">The portal licence key</param>
        /// <param name="computerID">The computer ID</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="licenseInfo">The license info</param>
        /// <returns>True if successful else false</returns>
        public bool ActivatePortalLicense(string portalLicenseKey, string computerID, string computerName, ref QlmLicenseLib.ILicenseInfo licenseInfo)
        {
            // Stays false on any exception, because this method may be called from a third-party
            // page.
            bool valid = false;
            // Wrap in a try\catch since this method may be called by a third party page
            try
            {
                // Init the QlmLicense object
                QlmLicenseLib.QlmLicense license = LicenseLoader.CreateLicense(false);
                ComputerIdApplier.ApplyComputerId(this, license);
                AccessKeySetter.SetAccessKey(license, PortalAccessKey);
                EventLogger3.Log(4, 45, ResourceStrings.Get(33874), ArgFormatter.Format(ResourceStrings.Get(34741),
                       LicenseLogValueReader1.GetValue(license), LicenseLogValueReader2.GetValue(license), LicenseLogValueReader3.GetValue(license)));
                LicenseEngineSetter.SetLicenseEngineLibrary(license, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                // The portal is always activated as product 11, the current release. The older
                // release is never activated here.
                ProductDefiner.DefineProduct(license, 11, ResourceStrings.Get(34578), QLM_TORBEREL_MAJOR_VERSION, 0, "", ResourceStrings.Get(34499));
                LicenseStorage.SetPublicKey(license, ResourceStrings.Get(34467));
                LicenseFlagSetter1.SetFlag(license, false);
                KeyStorageSetter.SetStoreKeysTo(license, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                EncryptionKeySetter.SetEncryptionKey(license, EncryptionKey);
                LicenseTextSetter.SetText(license, ResourceStrings.Get(34010));
                LicenseFlagSetter2.SetFlag(license, true);
                EncryptionAlgorithmSetter.SetAlgorithm(license, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                LicenseFlagSetter3.SetFlag(license, false);
                // The store location is set here and in validation, but not for extension
                // activation, which uses the library's default location.
                LicenseWriter.SetStoreLocation(license, StoreLocationProvider.GetStoreLocation(this));
                LicenseSetupHelper.Configure(this, license);

                string requestKey = string.Empty;
                QlmLicenseLib.QlmHardware hardware = HardwareProvider.CreateHardware();
                // The computer type comes from the hardware check: CClient when it passes, CAuto
                // otherwise. The same rule is used for extension activation.
                QlmLicenseLib.EComputerType computerType = HardwareInspector.Check(hardware) ? QlmLicenseLib.EComputerType.CClient : QlmLicenseLib.EComputerType.CAuto;

                // First activate to get the correct status
                ActivationRequester.ActivateLicense(license, string.Empty, portalLicenseKey, string.Empty, computerID, computerName, LicenseValueReader.GetValue(license), string.Empty, string.Empty, computerType, true, false, out requestKey);

                string errorMsg = string.Empty;

                // Validate the activation
                if (KeyDeactivator.ValidateRequest(license, requestKey, ref licenseInfo, out errorMsg))
                {
                    valid = true;
                }
            }
            catch
            {
                // Ignore
            }
            return valid;
        }
		#endregion
		#region Public Method
        /// <summary>
        /// Activate an extension licence
        /// </summary>
        /// <param name="licenseKey">The activation key</param>
        /// <param name="productID">The product ID</param>
        /// <param name="majorVersion">The major version</param>
        /// <param name="minorVersion">The minor version</param>
        /// <param name="publicKey">The public key</param>
        /// <param name="computerID">The computer ID</param>
        /// <param name="computerName">The computer name</param>
        /// <param name="computerKey">The received computer key</param>
        /// <param name="errorMsg">Any error message</param>
        /// <returns>True if successful else false</returns>
        public bool ActivateExtensionLicense(string licenseKey, int productID, int majorVersion, int minorVersion, string publicKey, string computerID, string computerName, out string computerKey, out string errorMsg)
        {
            bool result = false;

            // Init the out params since we are wrapping in a try\catch
            errorMsg = string.Empty;
            // The computer key is initialised before the try block, so on failure it is always an
            // empty string rather than unassigned.
            computerKey = string.Empty;

            // Wrap everything in a try\catch since the caller may not have access to the computer settings
            try
            {
                // Init the QlmLicense object
                QlmLicenseLib.QlmLicense license = LicenseLoader.CreateLicense(false);
                ComputerIdApplier.ApplyComputerId(this, license);
                AccessKeySetter.SetAccessKey(license, PortalAccessKey);
                EventLogger3.Log(4, 45, ResourceStrings.Get(33563), ArgFormatter.Format(ResourceStrings.Get(33574),
                       LicenseLogValueReader1.GetValue(license), LicenseLogValueReader2.GetValue(license), LicenseLogValueReader3.GetValue(license)));
                LicenseEngineSetter.SetLicenseEngineLibrary(license, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                // The extension product has no license ID (guid), unlike the portal product.
                ProductDefiner.DefineProduct(license, productID, ResourceStrings.Get(32803), majorVersion, minorVersion, "", "");
                LicenseStorage.SetPublicKey(license, publicKey);
                LicenseFlagSetter1.SetFlag(license, false);
                KeyStorageSetter.SetStoreKeysTo(license, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                EncryptionKeySetter.SetEncryptionKey(license, EncryptionKey);
                LicenseTextSetter.SetText(license, ResourceStrings.Get(33713));
                LicenseFlagSetter2.SetFlag(license, true);
                EncryptionAlgorithmSetter.SetAlgorithm(license, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
                LicenseFlagSetter3.SetFlag(license, false);
                LicenseSetupHelper.Configure(this, license);

                // Activate the license
                string requestKey = string.Empty;
                QlmLicenseLib.QlmHardware hardware = HardwareProvider.CreateHardware();
                QlmLicenseLib.EComputerType computerType = HardwareInspector.Check(hardware) ? QlmLicenseLib.EComputerType.CClient : QlmLicenseLib.EComputerType.CAuto;
                ActivationRequester.ActivateLicense(license, string.Empty, licenseKey, string.Empty, computerID, computerName, LicenseValueReader.GetValue(license), string.Empty, string.Empty, computerType, true, false, out requestKey);

                // Validate the licence using the activation request key
                QlmLicenseLib.ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

                if (KeyDeactivator.ValidateRequest(license, requestKey, ref licenseInfo, out errorMsg))
                {
                    // The computer key is read only after the request key validates. Otherwise it
                    // stays empty.
                    computerKey = LicenseInfoSerializer.ReadComputerKey(licenseInfo);
                    result = true;
                }

            }
            catch
            {
                // Ignore
            }

            // True only when the activation request key validated. errorMsg then holds whatever
            // the validation returned.
            return result;
        }
		#endregion
	}
	#endregion
}
