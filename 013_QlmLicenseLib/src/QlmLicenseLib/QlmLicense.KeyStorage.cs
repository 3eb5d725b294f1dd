/*
 * Stores, removes and reads a license's activation and computer keys, choosing the backing store
 * from the storeKeysTo setting: a file store, the registry, or a common-data folder. Writes merge
 * both keys into one formatted payload, optionally add an email, and encrypt it with AES for the
 * registry and common-data stores when encryptionAlgorithm asks for it. Deletion methods clear the
 * keys in the active store, then remove extra entries named from guid plus a suffix taken from the
 * string table. Registry operations first check administrator or elevation status and skip or
 * return early without it.
 */
using System;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region StoreKeys
		/// <summary>
		/// Every result is discarded: the success flag, write scope and error text filled in by
		/// HolderNode500 are locals, so callers get no sign of failure.
		/// </summary>
		public virtual void StoreKeys(string activationKey, string computerKey)
		{
			bool ret = true;
			bool writeAllUsers = true;
			string errorMessage = string.Empty;

			HolderNode500.StoreKeys(this, activationKey, computerKey, ref ret, ref writeAllUsers, ref errorMessage);
		}
		#endregion

		#region StoreKeysEx
		/// <summary>
		/// Both level flags start false and the message empty before delegating, so they hold
		/// defined values even if the writer leaves them untouched; the empty string fills the
		/// writer's fourth argument.
		/// </summary>
		public virtual bool StoreKeysEx(string activationKey, string computerKey, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
		{
			userLevelResult = false;
			machineLevelResult = false;
			errorMessage = string.Empty;

			return ActivationStoreWriter.StoreKeys(this, activationKey, computerKey, string.Empty, ref userLevelResult, ref machineLevelResult, ref errorMessage);
		}
		#endregion

		#region StoreKeysEx2
		public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
		{
			bool bret = true;
			// Both keys are merged into one formatted payload, and every branch below stores this
			// single value rather than separate entries.
			string combinedKeys = MessageFormatter4.Format(StringTable.GetString(264300), activationKey, computerKey);

			// The email is appended only when it is non-empty; null or "" leaves the payload
			// holding just the two keys.
			if (!StringChecks.IsNullOrEmpty(email))
			{
				combinedKeys = StringConcatenator.Concat(combinedKeys, MessageFormatter2.Format(StringTable.GetString(265136), email));
			}

			errorMessage = string.Empty;

			userLevelResult = machineLevelResult = false;
			// This is consulted only by the registry branch. When storage is the registry and the
			// caller isn't an administrator, no branch runs and the method returns true with both
			// level flags still false.
			bool isAdministrator = DirectoryChecker2.IsAdministrator(CurrentIdentity.GetCurrent());
			if (storeKeysTo == EStoreKeysTo.EFile) //store keys in the local hard disk.
			{
				Logger3.Log(4, 60, StringTable.GetString(265147), MessageFormatter4.Format(StringTable.GetString(265125), activationKey, computerKey));
				// The file store writes the payload without encryption, and the writer reports
				// user-level and machine-level outcomes separately through the ref flags.
				bret = StoreKeyWriter.StoreKeysInFile(guid, combinedKeys, storeKeysOption, ref userLevelResult, ref machineLevelResult, ref errorMessage);
			}
			else if (storeKeysTo == EStoreKeysTo.ERegistry && isAdministrator)
			{
				Logger3.Log(4, 65, StringTable.GetString(265147), MessageFormatter4.Format(StringTable.GetString(265090), activationKey, computerKey));

				// Encrypt License
				if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
				{
					// The encryption key is read on every call rather than cached, and the log
					// line above is built from the plain keys before encryption.
					combinedKeys = PayloadEncryptor.Encrypt(wsUtils, combinedKeys, EncryptionKeyProvider.ReadEncryptionKey(wsUtils), encryptionEncoding);
				}

				bret = RegistryStoreWriter.StoreKeysInRegistry(guid, 
					combinedKeys, 
					storeKeysOption, 
					write32bitRegistryEntries, 
					overrideKeyStoreRegistry,
					ref userLevelResult, 
					ref machineLevelResult, 
					ref errorMessage);
			}
			else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
			{
				string keyFolder = KeyPathResolver.GetKeyFolder(this);
				string licenseFile = DataPathResolver.GetLicenseFile(this);

				// Encrypt License
				if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
				{
					combinedKeys = PayloadEncryptor.Encrypt(wsUtils, combinedKeys, EncryptionKeyProvider.ReadEncryptionKey(wsUtils), encryptionEncoding);
				}

				// The common-data store has a single location, so one result is copied into both
				// level flags and becomes the return value.
				userLevelResult = machineLevelResult = LicenseVerifier2.StoreKeysInFile(keyFolder, licenseFile, combinedKeys, ref errorMessage);
				bret = machineLevelResult;
			}

			return bret;
		}
		#endregion

		#region DeleteKeys

		/// <summary>
		/// Best-effort removal with no result: retMsg is passed to every remover in turn and never
		/// inspected.
		/// </summary>
		public virtual void DeleteKeys()
		{
			string retMsg = null;

			if (storeKeysTo == EStoreKeysTo.EFile)
			{
				RegistryKeyRemover.DeleteKeys(guid, KeyStorageProvider.GetStorage(this), ref retMsg);
				RegistryKeyRemover.DeleteKeys(StringConcatenator.Concat(guid, StringTable.GetString(265391)), KeyStorageProvider.GetStorage(this), ref retMsg);
			}
			else if (storeKeysTo == EStoreKeysTo.ERegistry)
			{
				// Without elevation the method returns here, which also skips the suffixed
				// registry entry and the computer-key clearing at the end.
				if (!DebuggerAttachChecker.IsElevated())
				{
					return;
				}

				OverrideRegistryKeyRemover.DeleteKeys(guid, overrideKeyStoreRegistry, KeyStorageProvider.GetStorage(this), ref retMsg);
				OverrideRegistryKeyRemover.DeleteKeys(StringConcatenator.Concat(guid, StringTable.GetString(265391)), overrideKeyStoreRegistry, KeyStorageProvider.GetStorage(this), ref retMsg);
			}
			else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
			{
				string keyFolder = KeyPathResolver.GetKeyFolder(this);
				string licenseFile = DataPathResolver.GetLicenseFile(this);
				FileKeyRemover.DeleteKeys(keyFolder, licenseFile, ref retMsg);

				// A second file, named from the string table, is removed from the same key folder
				// as the license file.
				string estimationFile = FileValueReader.GetFileName(this, StringTable.GetString(266101));
				FileKeyRemover.DeleteKeys(keyFolder, estimationFile, ref retMsg);
			}

			RegistryKeyRemover.DeleteKeys(StringConcatenator.Concat(guid, StringTable.GetString(266108)), KeyStorageProvider.GetStorage(this), ref retMsg);
			// Computer key state is cleared only when ComputerKeyChecker reports it, and the
			// clearing's error text is ignored.
			if (ComputerKeyChecker.Check(this))
			{
				string errorText = null;
				ComputerKeyLoader.Clear(this, ref errorText);
			}
		}
		#endregion

		#region DeleteKeys
		public virtual bool DeleteKeys(out string errorMessage)
		{
			bool ret;
			string foo = null;

			errorMessage = string.Empty;
			ret = false;

			if (storeKeysTo == EStoreKeysTo.EFile)
			{
				ret = RegistryKeyRemover.DeleteKeys(guid, KeyStorageProvider.GetStorage(this), ref errorMessage);
				// With &= the result is true only when both the main entry and the suffixed entry
				// are removed; because &= does not short-circuit, the second delete runs even if
				// the first failed.
				ret &= RegistryKeyRemover.DeleteKeys(StringConcatenator.Concat(guid, StringTable.GetString(265937)), KeyStorageProvider.GetStorage(this), ref errorMessage);
			}
			else if (storeKeysTo == EStoreKeysTo.ERegistry)
			{
				if (!DebuggerAttachChecker.IsElevated())
				{
					// Non-elevated callers get false before anything is touched, including the
					// final cleanup below.
					return false;
				}

				ret = OverrideRegistryKeyRemover.DeleteKeys(guid, 
					overrideKeyStoreRegistry, 
					KeyStorageProvider.GetStorage(this), 
					ref errorMessage);
				ret &= OverrideRegistryKeyRemover.DeleteKeys(StringConcatenator.Concat(guid, StringTable.GetString(265937)), overrideKeyStoreRegistry, KeyStorageProvider.GetStorage(this), ref errorMessage);
			}
			else if (storeKeysTo == EStoreKeysTo.EFileCommonData) 
			{
				string keyFolder = KeyPathResolver.GetKeyFolder(this);
				string licenseFile = DataPathResolver.GetLicenseFile(this);

				ret = FileKeyRemover.DeleteKeys(keyFolder, licenseFile, ref errorMessage);
			}

			// This cleanup's outcome and message go to foo, so they affect neither ret nor
			// errorMessage.
			RegistryKeyRemover.DeleteKeys(StringConcatenator.Concat(guid, StringTable.GetString(265951)), KeyStorageProvider.GetStorage(this), ref foo);

			return ret;
		}

		/// <summary>
		/// Setting both key flags removes the whole entry. Setting exactly one reads the current
		/// pair and rewrites the store with a payload built from a single value: userKeyA when
		/// deleteActivationKey is set, otherwise userKeyS. Setting neither leaves the keys
		/// untouched.
		/// </summary>
		public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out string errorMessage)
		{
			errorMessage = string.Empty;
			bool ret = false;

			if (storeKeysTo == EStoreKeysTo.EFile)
			{
				if (deleteActivationKey && deleteComputerKey)
				{
					ret = RegistryKeyRemover.DeleteKeys(guid, KeyStorageProvider.GetStorage(this), ref errorMessage);
				}
				else if (deleteActivationKey || deleteComputerKey)
				{
					string userKeyS = string.Empty;
					string userKeyA = string.Empty;
					string combinedKeys = string.Empty;

					KeyPairLoader.ReadKeys(this, ref userKeyS, ref userKeyA);

					// If both read values are empty there is nothing to rewrite, so no write
					// happens and ret stays false.
					if (!StringChecks.IsNullOrEmpty(userKeyS) || !StringChecks.IsNullOrEmpty(userKeyA))
					{
						if (deleteActivationKey)
						{
							combinedKeys = MessageFormatter2.Format(StringTable.GetString(275302), userKeyA);
						}
						else if (deleteComputerKey)
						{
							combinedKeys = MessageFormatter2.Format(StringTable.GetString(277800), userKeyS);
						}
						// The same variable is passed for both level results, so the user-level
						// and machine-level outcomes are discarded and only the return value
						// counts.
						bool writeAllUsers = false;

						ret = StoreKeyWriter.StoreKeysInFile(guid, combinedKeys, storeKeysOption, ref writeAllUsers, ref writeAllUsers, ref errorMessage);
					}
				}

				if (deleteFloatingSettings)
				{
					// The floating-settings removal is ANDed into the key result from above, and
					// it runs regardless of that result.
					ret &= RegistryKeyRemover.DeleteKeys(StringConcatenator.Concat(guid, StringTable.GetString(277771)), KeyStorageProvider.GetStorage(this), ref errorMessage);
				}
			}
			else if (storeKeysTo == EStoreKeysTo.ERegistry)
			{
				// Elevation is checked before any key work, so non-elevated callers get false with
				// nothing changed.
				bool isAdmin = DebuggerAttachChecker.IsElevated();

				if (!isAdmin)
				{
					return false;
				}

				if (deleteActivationKey && deleteComputerKey)
				{
					ret = OverrideRegistryKeyRemover.DeleteKeys(guid,
					   overrideKeyStoreRegistry,
					   KeyStorageProvider.GetStorage(this),
					   ref errorMessage);
				}
				else if (deleteActivationKey || deleteComputerKey)
				{
					string userKeyS = string.Empty;
					string userKeyA = string.Empty;
					string combinedKeys = string.Empty;
					
					KeyPairLoader.ReadKeys(this, ref userKeyS, ref userKeyA);

					if (!StringChecks.IsNullOrEmpty(userKeyS) || !StringChecks.IsNullOrEmpty(userKeyA))
					{
						if (deleteActivationKey)
						{
							combinedKeys = MessageFormatter2.Format(StringTable.GetString(275302), userKeyA);
						}
						else if (deleteComputerKey)
						{
							combinedKeys = MessageFormatter2.Format(StringTable.GetString(277800), userKeyS);
						}

						// Unlike the file branch, the rewritten single-key payload is encrypted
						// when AES is configured, matching how StoreKeysEx2 writes this store.
						if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
						{
							Logger3.Log(4, 66, StringTable.GetString(283100), MessageFormatter3.Format(StringTable.GetString(283042)));
							combinedKeys = PayloadEncryptor.Encrypt(wsUtils, combinedKeys, EncryptionKeyProvider.ReadEncryptionKey(wsUtils), encryptionEncoding);
						}

						bool writeAllUsers = false;
						ret = RegistryStoreWriter.StoreKeysInRegistry(guid, combinedKeys, 
							storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, 
							ref writeAllUsers, ref writeAllUsers, ref errorMessage);
					}
				}

				if (deleteFloatingSettings)
				{
					ret &= OverrideRegistryKeyRemover.DeleteKeys(StringConcatenator.Concat(guid, StringTable.GetString(283033)), overrideKeyStoreRegistry, KeyStorageProvider.GetStorage(this), ref errorMessage);
				}
			}
			else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
			{
				string keyFolder = KeyPathResolver.GetKeyFolder(this);
				string licenseFile = DataPathResolver.GetLicenseFile(this);

				if (deleteActivationKey && deleteComputerKey)
				{
					ret = FileKeyRemover.DeleteKeys(keyFolder, licenseFile, ref errorMessage);
				}
				else if (deleteActivationKey || deleteComputerKey)
				{
					string userKeyS = string.Empty;
					string userKeyA = string.Empty;
					string combinedKeys = string.Empty;

					KeyPairLoader.ReadKeys(this, ref userKeyS, ref userKeyA);

					if (!StringChecks.IsNullOrEmpty(userKeyS) || !StringChecks.IsNullOrEmpty(userKeyA))
					{
						if (deleteActivationKey)
						{
							combinedKeys = MessageFormatter2.Format(StringTable.GetString(275302), userKeyA);
						}
						else if (deleteComputerKey)
						{
							combinedKeys = MessageFormatter2.Format(StringTable.GetString(277800), userKeyS);
						}

						if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
						{
							Logger3.Log(4, 66, StringTable.GetString(283100), MessageFormatter3.Format(StringTable.GetString(283042)));
							combinedKeys = PayloadEncryptor.Encrypt(wsUtils, combinedKeys, EncryptionKeyProvider.ReadEncryptionKey(wsUtils), encryptionEncoding);
						}
						// The single-key payload overwrites the license file in place, using the
						// same writer StoreKeysEx2 uses for this store.
						ret = LicenseVerifier2.StoreKeysInFile(keyFolder, licenseFile, combinedKeys, ref errorMessage);
					}
				}

				if (deleteFloatingSettings)
				{
					// licenseFile is reused to hold the floating-settings file name, which sits in
					// the same key folder.
					licenseFile = FileValueReader.GetFileName(this, StringTable.GetString(283015));
					ret &= FileKeyRemover.DeleteKeys(keyFolder, licenseFile, ref errorMessage);
				}
			}

			// Proxy settings are removed whatever the store mode; the result goes to foo and does
			// not change ret.
			if (deleteProxySettings)
			{
				string foo = null;
				RegistryKeyRemover.DeleteKeys(StringConcatenator.Concat(guid, StringTable.GetString(283022)), KeyStorageProvider.GetStorage(this), ref foo);
			}

			return ret;
		}
		#endregion

		#region ReadKeys
		/// <summary>
		/// errorMessage is a local, so failure detail from KeyReader is dropped; only the boolean
		/// reaches the caller, and the ref keys receive whatever KeyReader assigns.
		/// </summary>
		public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
		{
			string errorMessage = string.Empty;

			return KeyReader.ReadKeys(this, ref activationKey, ref computerKey, ref errorMessage);
		}
		#endregion
	}
}
