/*
 * Checks and activates licenses for a portal product and its extensions, and reads custom
 * properties out of an activation key. Each public method loads a QlmLicense through
 * LicenseLoader.Load(false) and ConfigureLicense, writes product and connection settings into it,
 * then validates, decrypts or creates keys with it. Shared state is the ContactEmail and
 * LicenseOwnerName members used in every setup, plus LastServerError and LastServerMessage, which
 * the nine-argument ValidatePortalLicense overwrites when it asks the license server. Exceptions
 * are caught everywhere, so callers see failure only as false, null or a default value.
 */
namespace QLM.Internal
{
	using System;
	using QlmLicenseLib;
	
	public partial class LicenseCheck
	{
		/// <summary>
		/// Tries the current release first as product ID 11 with its own key, name and GUID
		/// strings, and retries as product ID 10 only when that fails and allowOlderRelease is set.
		/// A pass on the older release clears requiresActivation and errorMsg, so it never asks for
		/// activation.
		/// </summary>
		public bool ValidatePortalLicense (string portalActivationKey, string portalComputerKey, string computerID, bool allowOlderRelease, out bool requiresActivation, out string errorMsg)
		{
			// If default version check this license
			if (!ValidatePortalLicense(11, StringTable.Resolve(103055), StringTable.Resolve(103127), StringTable.Resolve(108563), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
			{
				if (allowOlderRelease)
				{
					// Check if it's a license for the older release, and allow it
					if (ValidatePortalLicense(10, StringTable.Resolve(108148), StringTable.Resolve(108187), StringTable.Resolve(106567), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
					{
						// If older version mark as valid
						requiresActivation = false;
						errorMsg = string.Empty;
						return true;
					}
				}
				
				// Reached when both attempts fail or the older release is not allowed;
				// requiresActivation and errorMsg then hold whatever the last attempt set.
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Returns null when activationKey is null or empty, when decryption yields no text, or
		/// when any step throws, because the empty catch turns every exception into a null result.
		/// </summary>
		public IQlmProductProperty GetProductProperty(string activationKey, string category, string property)
		{
			IQlmProductProperty oProperty = null;

			// Read the license custom properties
			if (!StringHelper.IsNullOrEmpty(activationKey))
			{
				try
				{
					// OK, get all the license properties
					QlmLicense objLicense = LicenseLoader.Load(false);
					ConfigureLicense(objLicense);
					
					// Unlike the validation and activation setups, no product is defined here;
					// only the engine, contact email, encryption key and web service URL are
					// written before decrypting.
					objLicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
					ContactEmailWriter.Write(objLicense, ContactEmail);
					CommunicationEncryptionKeyWriter.Write(objLicense, LicenseOwnerName);
					LicenseWebServiceUrlWriter.Write(objLicense, StringTable.Resolve(106716));

					// For your license
					string ActivationId;

					// Decrypt the license key
					string PropertiesText = InstanceHolder419.DecryptKey(objLicense, string.Empty, activationKey, out ActivationId);
					if (!StringHelper.IsNullOrEmpty(PropertiesText))
					{
						// OK, pull out the requested custom property of this license
						QlmProductProperties oProperties = InstanceHolder420.CreateProperties();
						// The decrypted text is parsed into a fresh properties collection before
						// the category and property pair is looked up in it.
						InstanceHolder421.Load(oProperties, PropertiesText);
						
						oProperty = InstanceHolder422.GetProperty(oProperties, category, property);
					}
				}
				catch
				{
				}
			}

			return oProperty;
		}
		
		/// <summary>
		/// Returns an int property from a license. If anything fails, returns the passed in default
		/// </summary>
		public int GetIntProductProperty(string activationKey, string category, string property, int defaultValue)
		{
			int ReturnValue = defaultValue;
			// A null property keeps defaultValue; a Value that cannot be cast to int throws inside
			// the try and also keeps defaultValue.
			IQlmProductProperty Prop = GetProductProperty(activationKey, category, property);
			if (Prop != null)
			{
				try
				{
					ReturnValue = (int)Prop.Value;
				}
				catch
				{
				}
			}
			
			return ReturnValue;
		}

		/// <summary>
		/// Checks the portal license key of the given product and reports whether an activation is required
		/// </summary>
		public bool ValidatePortalLicense (int productID, string publicKey, string productName, string guid, string portalActivationKey, string portalComputerKey, string computerID, out bool requiresActivation, out string errorMsg)
		{
			// Start as not valid, no activation, no error and no server round trip; an exception
			// anywhere returns RV as it stood when the throw happened.
			bool RV = false;
			errorMsg = string.Empty;
			requiresActivation = false;
			bool ServerCheckRequired = false;

			try
			{
				QlmLicense oQlmLicense;

				//------------------------------------------------------------------------
				// Register QLM
				//------------------------------------------------------------------------
				oQlmLicense = LicenseLoader.Load(false);
				ConfigureLicense(oQlmLicense);
				oQlmLicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
				ContactEmailWriter.Write(oQlmLicense, ContactEmail);
				ProductDefiner.Define(oQlmLicense, productID, productName, QLM_TORBEREL_MAJOR_VERSION, 0, "", guid);
				LicenseClearer.Apply(oQlmLicense, publicKey);
				InstanceHolder338.Write(oQlmLicense, false);
				oQlmLicense.StoreKeysTo = EStoreKeysTo.EFileCommonData;
				CommunicationEncryptionKeyWriter.Write(oQlmLicense, LicenseOwnerName);
				LicenseWebServiceUrlWriter.Write(oQlmLicense, StringTable.Resolve(107397));
				InstanceHolder343.Write(oQlmLicense, true);
				EncryptLicenseKeysWriter.Write(oQlmLicense, QlmEncryptionAlgorigthm.None);
				LicenseOptionWriter.Write(oQlmLicense, false);
				LicenseSettingWriter.Write(oQlmLicense, true);
				ClientVersionWriter.Write(oQlmLicense, GetClientVersion());
				// Runs after every setting above is written, so it sees the final configuration.
				PrepareLicense(oQlmLicense);
				
				//------------------------------------------------------------------------
				// Validate the portal license
				//------------------------------------------------------------------------
				string KeyToValidate;
				// The computer key wins whenever one is supplied; null and empty both fall back to
				// the activation key.
				if (StringHelper.IsNullOrEmpty(portalComputerKey))
				{
					// Activation, so call validate with the activation key only
					KeyToValidate = portalActivationKey;
				}
				else
				{
					// Already have computer key, so check that
					KeyToValidate = portalComputerKey;
				}
				// This message becomes errorMsg unless the server check below replaces it.
				errorMsg = InstanceHolder417.ValidateLicense(oQlmLicense, KeyToValidate, computerID, true, true);

				// Get the return code.
				int returncode = (int)SelfHolder502.GetServerReturnCode(oQlmLicense);
				// The branches test flags in order, so a code with 8, 16, 128 or 256 set fails
				// whatever else is set; for example a code with both 4 and 8 set fails here before
				// 4 is looked at.
				if (this.BitIsSet(returncode, 8) || this.BitIsSet(returncode, 16) || this.BitIsSet(returncode, 256) || this.BitIsSet(returncode, 128))
				{
					RV = false;
				}
				else if (this.BitIsSet(returncode, 4))
				{
					// With flag 64 beside 4, the result depends on time: true only when the span
					// computed from now and the license expiry date is under 24 total hours, so 10
					// hours gives true and 30 gives false. Activation is required either way.
					if (this.BitIsSet(returncode, 64))
					{
						TimeSpan Elapsed = DateDifferenceCalculator.Calculate(SelfHolder3532.GetNow(), LicenseExpiryDateReader.Read(oQlmLicense));
						if (InstanceHolder426.GetTotalHours(ref Elapsed) < 24d)
						{
							RV = true;
						}
						else
						{
							RV = false;
						}

						requiresActivation = true;
					}
					else
					{
						// Flag 4 without 64 is accepted locally but still sent to the server; flag
						// 512 additionally asks for activation.
						RV = true;
						ServerCheckRequired = true;

						if (this.BitIsSet(returncode, 512))
						{
							requiresActivation = true;
						}
					}
				}
				else
				{
					// Without flag 4 the order is 32, 512, 2: 32 fails and asks for activation,
					// 512 passes but asks for activation, 2 passes pending the server; a code with
					// none of these leaves RV false.
					if (this.BitIsSet(returncode, 32))
					{
						RV = false;
						requiresActivation = true;
					}
					else if (this.BitIsSet(returncode, 512))
					{
						RV = true;
						requiresActivation = true;
					}
					else if (this.BitIsSet(returncode, 2))
					{
						RV = true;
						ServerCheckRequired = true;
					}
				}

				// Confirm the local result with the license server
				if (ServerCheckRequired)
				{
					// The server fills this info object, and it is read below to decide whether
					// activation is still needed.
					ILicenseInfo oInfo = LicenseInfoFactory.Create();
					LicenseSettingWriter.Write(oQlmLicense, true);
					
					// Both the activation key and the computer key go to the server whichever was
					// validated locally. A failed call overrides the local result with false and
					// the server message, and asks for activation only for the two listed errors.
					if (!LicenseServerClient.Validate(oQlmLicense, string.Empty, portalActivationKey, portalComputerKey, computerID, SelfHolder516.GetLockCode(), false, ref oInfo, out LastServerError, out LastServerMessage))
					{
						if ((LastServerError == EServerErrorCode.License_ComputerKeyMismatch) || (LastServerError == EServerErrorCode.License_NotActivatedOnServer))
						{
							// Not activated anywhere, or not activated here
							requiresActivation = true;
						}

						errorMsg = LastServerMessage;
						RV = false;
					}

					// Only checked while requiresActivation is still false, so an earlier demand
					// is never cleared. Activation is then required if any one holds:
					// DateComparer.Compare of the info date against DateTime.MinValue is true, its
					// text is non-empty, or its number is anything but -1.
					if ((LastServerError == EServerErrorCode.License_AllOK) && (requiresActivation == false))
					{
						requiresActivation = DateComparer.Compare(InstanceHolder385.GetDate(oInfo), DateTime.MinValue)
							|| !StringHelper.IsNullOrEmpty(InstanceHolder386.GetText(oInfo))
							|| (InstanceHolder387.GetNumber(oInfo) != -1);
					}
				}

				return RV;
			}
			catch 
			{ 
			}

			return RV;
		}

		/// <summary>
		/// Activates the portal license on this computer. False for failure
		/// </summary>
		public bool ActivatePortalLicense(string portalLicenseKey, string computerID, string computerName, ref ILicenseInfo licenseInfo)
		{
			// Product ID 11, its name, GUID and key are fixed strings rather than parameters, and
			// unlike validation no license setting flag is written.
			bool RV = false;

			try
			{
				// Register QLM
				QlmLicense oQlmLicense = LicenseLoader.Load(false);
				ConfigureLicense(oQlmLicense);
				ContactEmailWriter.Write(oQlmLicense, ContactEmail);
				// Logs values read from the license before any product is defined on it.
				EventLogger.Write(4, 45, StringTable.Resolve(113602), SelfHolder211.Format(StringTable.Resolve(113189), InstanceHolder414.GetValue(oQlmLicense), InstanceHolder415.GetValue(oQlmLicense), LicenseSummaryReader.Read(oQlmLicense)));
				oQlmLicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
				ProductDefiner.Define(oQlmLicense, 11, StringTable.Resolve(113222), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Resolve(111914));
				LicenseClearer.Apply(oQlmLicense, StringTable.Resolve(111875));
				InstanceHolder338.Write(oQlmLicense, false);
				oQlmLicense.StoreKeysTo = EStoreKeysTo.EFileCommonData;
				CommunicationEncryptionKeyWriter.Write(oQlmLicense, LicenseOwnerName);
				LicenseWebServiceUrlWriter.Write(oQlmLicense, StringTable.Resolve(117960));
				InstanceHolder343.Write(oQlmLicense, true);
				EncryptLicenseKeysWriter.Write(oQlmLicense, QlmEncryptionAlgorigthm.None);
				LicenseOptionWriter.Write(oQlmLicense, false);
				ClientVersionWriter.Write(oQlmLicense, GetClientVersion());
				PrepareLicense(oQlmLicense);
				
				string OfflineLicenseKey = string.Empty;
				
				// Generate a computer key based on the hardware scan and the license
				EComputerType oType;
				QlmHardware oHardware = SelfHolder3842.GetHardware();
				
				// The computer type passed to CreateComputerKey is Laptop when the hardware scan
				// reports one, otherwise Desktop.
				if (HardwareInspector.IsLaptop(oHardware))
				{
					oType = EComputerType.Laptop;
				}
				else
				{
					oType = EComputerType.Desktop;
				}

				// Create the computer key
				InstanceHolder427.CreateComputerKey(oQlmLicense, string.Empty, portalLicenseKey, string.Empty, computerID, computerName, LicenseDataReader.Read(oQlmLicense), string.Empty, string.Empty, oType, true, false, ref OfflineLicenseKey);

				string strReturn = string.Empty;
				// The generated key arrives in OfflineLicenseKey through the ref argument and is
				// validated locally; only a passing validation returns true.
				if (KeyValidator.Validate(oQlmLicense, OfflineLicenseKey, ref licenseInfo, ref strReturn))
				{
					RV = true;
				}
			}
			catch 
			{
			}

			return RV;
		}

		// Call our own extension activation methods
		public bool ActivateExtensionLicense(string licenseKey, int productID, int majorVersion, int minorVersion, string publicKey, string computerID, string computerName, out string computerKey, out string errorMsg)
		{
			// Follows ActivatePortalLicense, but product ID, versions and public key come from the
			// caller, the GUID is empty, and no client version is written.
			bool RV = false;
			errorMsg = string.Empty;
			computerKey = string.Empty;

			try
			{
				// Register QLM
				QlmLicense oQlmLicense = LicenseLoader.Load(false);
				ConfigureLicense(oQlmLicense);
				ContactEmailWriter.Write(oQlmLicense, ContactEmail);
				EventLogger.Write(4, 45, StringTable.Resolve(118274), SelfHolder211.Format(StringTable.Resolve(118356), InstanceHolder414.GetValue(oQlmLicense), InstanceHolder415.GetValue(oQlmLicense), LicenseSummaryReader.Read(oQlmLicense)));
				oQlmLicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
				ProductDefiner.Define(oQlmLicense, productID, StringTable.Resolve(118517), majorVersion, minorVersion, "", "");
				LicenseClearer.Apply(oQlmLicense, publicKey);
				InstanceHolder338.Write(oQlmLicense, false);
				oQlmLicense.StoreKeysTo = EStoreKeysTo.EFileCommonData;
				CommunicationEncryptionKeyWriter.Write(oQlmLicense, LicenseOwnerName);
				LicenseWebServiceUrlWriter.Write(oQlmLicense, StringTable.Resolve(118781));
				InstanceHolder343.Write(oQlmLicense, true);
				EncryptLicenseKeysWriter.Write(oQlmLicense, QlmEncryptionAlgorigthm.None);
				LicenseOptionWriter.Write(oQlmLicense, false);
				PrepareLicense(oQlmLicense);

				string TempActiviationKey = string.Empty;

				// Generate a computer key based on the hardware scan and the license
				EComputerType oType;
				QlmHardware oHardware = SelfHolder3842.GetHardware();
				
				if (HardwareInspector.IsLaptop(oHardware))
				{
					oType = EComputerType.Laptop;
				}
				else
				{
					oType = EComputerType.Desktop;
				}

				// Create the computer key
				InstanceHolder427.CreateComputerKey(oQlmLicense, string.Empty, licenseKey, string.Empty, computerID, computerName, LicenseDataReader.Read(oQlmLicense), string.Empty, string.Empty, oType, true, false, ref TempActiviationKey);
			
				// Activate the product
				ILicenseInfo licInfo = LicenseInfoFactory.Create();

				// errorMsg receives the validator's message by ref; on success the computer key is
				// read from the filled info, otherwise computerKey stays empty and false is
				// returned.
				if (KeyValidator.Validate(oQlmLicense, TempActiviationKey, ref licInfo, ref errorMsg))
				{
					// Return the computer key
					computerKey = SelfHolder519.GetComputerKey(licInfo);

					RV = true;
				}
			}
			catch 
			{
			}

			return RV;
		}
	}
}
