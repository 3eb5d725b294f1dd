using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public virtual void StoreKeys(string activationKey, string computerKey)
        {
            bool storeUserLevel = false;
            bool storeMachineLevel = true;
            string errorMessage = null;

            // The caller's user/machine results and error text are discarded, so a failed write
            // goes unnoticed here; call StoreKeysEx when the outcome matters.
            this.StoreKeysEx(activationKey, computerKey, out storeUserLevel, out storeMachineLevel, out errorMessage);
        }

        /// <summary>
        /// Stores the activation and computer keys on the local computer.
        /// Keys can be stored locally in the local registry or a file.
        /// </summary>
        /// <returns>true if the keys were successfully saved.</returns>
        /// <param name="activationKey">Activation key value.</param>
        /// <param name="computerKey">Computer key value</param>
        /// <param name="userLevelResult">The result of the write operation for the current user level.</param>
        /// <param name="machineLevelResult">The result of the write operation for the current machine level.</param>
        /// <param name="errorMessage">An error  message indicating why the operation failed</param>
        public virtual bool StoreKeysEx(string activationKey, string computerKey,  out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = string.Empty;

            // An empty email is passed, so StoreKeysEx2 adds no email segment to the stored value.
            bool success = this.StoreKeysEx2(activationKey, computerKey, string.Empty, out userLevelResult, out machineLevelResult, out errorMessage);
            return success;
        }

        /// <summary>
        /// Stores the activation and computer keys on the local computer.
        /// Keys can be stored locally in the local registry or a file.
        /// </summary>
        /// <returns>true if the keys were successfully saved.</returns>
        /// <param name="activationKey">Activation key value.</param>
        /// <param name="computerKey">Computer key value</param>
        /// <param name="email">
        /// Email address of customer that has been activated.
        /// </param>
        /// <param name="userLevelResult">The result of the write operation for the current user level.</param>
        /// <param name="machineLevelResult">The result of the write operation for the current machine level.</param>
        /// <param name="errorMessage">An error  message indicating why the operation failed</param>
        public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool success = true;
            // Activation and computer keys are joined into one value before storing, so every
            // store writes both keys together rather than each key separately.
            string encodedFloatingKey = string.Format(StringResourceLookup.GetString(67923), activationKey, computerKey);

            // A null, empty or whitespace-only email adds nothing, leaving the stored value
            // identical to one written without an email.
            if (!string.IsNullOrWhiteSpace(email))
            {
                encodedFloatingKey = string.Concat(encodedFloatingKey, string.Format(StringResourceLookup.GetString(67931), email));
            }
            errorMessage = string.Empty;

            // Both results start false so a storage mode that matches no branch below reports
            // neither level written, while success stays true.
            userLevelResult = machineLevelResult = false;
            // The registry branch runs only when this check passes; if it fails with registry
            // storage selected, nothing is written and the method still returns true.
            bool registryAvailable = HashComputer.Check(AssemblyFinder.Find());
            if (this.storeKeysTo == EStoreKeysTo.EFile)
            {
                DiagnosticLogger.Log(4, 60, StringResourceLookup.GetString(67934), string.Format(StringResourceLookup.GetString(67948), activationKey, computerKey));
                // In file mode the value is written as built, with no encryption, even when AES is
                // configured.
                success = FileKeyWriter.StoreFloatingKey(this.guid, encodedFloatingKey, this.storeKeysOption, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (this.storeKeysTo == QlmLicenseLib.EStoreKeysTo.ERegistry && registryAvailable)
            {
                DiagnosticLogger.Log(4, 65, StringResourceLookup.GetString(67934), string.Format(StringResourceLookup.GetString(67849), activationKey, computerKey));
                // Encryption happens after the email is appended, so the email is encrypted along
                // with the keys.
                if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    encodedFloatingKey = ActivationKeyEncryptor.Encrypt(this.wsUtils, encodedFloatingKey, ComputerKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
                }
                // Here the writer fills userLevelResult before machineLevelResult, matching this
                // method's parameter order.
                success = RegistryKeyWriter.StoreFloatingKey(this.guid, encodedFloatingKey, this.storeKeysOption, this.write32bitRegistryEntries, this.overrideKeyStoreRegistry, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (this.storeKeysTo == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
            {
                string commonDataDir = ActivationKeyProvider.GetDirectory(this);
                string floatingKeyFile = DocumentPathProvider.GetFileName(this);
                if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    encodedFloatingKey = ActivationKeyEncryptor.Encrypt(this.wsUtils, encodedFloatingKey, ComputerKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
                }

                // The shared data folder has a single location, so one result is copied into both
                // the user and machine level outputs.
                userLevelResult = machineLevelResult = RegistryStringWriter.Write(commonDataDir, floatingKeyFile, encodedFloatingKey, out errorMessage);
                success = machineLevelResult;
            }
            return success;         
        }

        /// <summary>
        /// Deletes all the activation and computer keys from the local computer that have been 
        /// stored in the local registry or a file.
        /// </summary>
        public virtual void DeleteKeys()
        {
            string errorMessage = null;

            if (this.storeKeysTo == EStoreKeysTo.EFile)
            {
                // Each remove overwrites errorMessage, and this overload returns nothing, so
                // failures are silently dropped.
                FileKeyRemover.Remove(this.guid, KeyStoreScope.Resolve(this), out errorMessage);
                // A second entry named from the guid plus a suffix is removed alongside the main
                // key entry.
                FileKeyRemover.Remove(string.Concat(this.guid, StringResourceLookup.GetString(67878)), KeyStoreScope.Resolve(this), out errorMessage);
            }
            else if (this.storeKeysTo == QlmLicenseLib.EStoreKeysTo.ERegistry)
            {
                // Without elevation the method returns before any removal, including the trailing
                // file removal and the encryption key cleanup below.
                if (!ElevationCheck.IsElevated())
                {
                    return;
                }
                RegistryKeyRemover.Remove(this.guid, this.overrideKeyStoreRegistry, KeyStoreScope.Resolve(this), out errorMessage);
                RegistryKeyRemover.Remove(string.Concat(this.guid, StringResourceLookup.GetString(67878)), this.overrideKeyStoreRegistry, KeyStoreScope.Resolve(this), out errorMessage);
            }
            else if (this.storeKeysTo == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
            {
                string commonDataDir = ActivationKeyProvider.GetDirectory(this);
                string floatingKeyFile = DocumentPathProvider.GetFileName(this);
                // Removes the main key file, then the file built from a second suffix, from the
                // same folder.
                CommonDataFileRemover.Remove(commonDataDir, floatingKeyFile, out errorMessage);
                floatingKeyFile = CommonDataFileNameBuilder.Build(this, StringResourceLookup.GetString(67888));
                CommonDataFileRemover.Remove(commonDataDir, floatingKeyFile, out errorMessage);
            }
            // This file-based removal runs for every storage mode, including registry mode, once
            // the branch above completes.
            FileKeyRemover.Remove(string.Concat(this.guid, StringResourceLookup.GetString(67899)), KeyStoreScope.Resolve(this), out errorMessage);

            // Encryption keys are cleaned only when this mode is enabled; the cleanup message is
            // ignored.
            if (AdminModeChecker.IsEnabled(this))
            {
                string cleanupMessage = null;
                EncryptionKeyCleaner.Clean(this, out cleanupMessage);
            }
        }

        public virtual bool DeleteKeys(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool success = false;
            string userLevelKeyName = string.Empty;

            if (this.storeKeysTo == EStoreKeysTo.EFile)
            {
                success = FileKeyRemover.Remove(this.guid, KeyStoreScope.Resolve(this), out errorMessage);
                // The &= keeps success false if either removal fails, though errorMessage holds
                // only the last call's text.
                success &= FileKeyRemover.Remove(string.Concat(this.guid, StringResourceLookup.GetString(67776)), KeyStoreScope.Resolve(this), out errorMessage);
            }
            else if (this.storeKeysTo == QlmLicenseLib.EStoreKeysTo.ERegistry)
            {
                if (!ElevationCheck.IsElevated())
                {
                    // Without elevation no removal is attempted and false is returned with an
                    // empty errorMessage.
                    return false;
                }
                success = RegistryKeyRemover.Remove(this.guid, this.overrideKeyStoreRegistry, KeyStoreScope.Resolve(this), out errorMessage);                
                success &= RegistryKeyRemover.Remove(string.Concat(this.guid, StringResourceLookup.GetString(67776)), this.overrideKeyStoreRegistry, KeyStoreScope.Resolve(this), out errorMessage);
            }
            else if (this.storeKeysTo == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
            {
                string commonDataDir = ActivationKeyProvider.GetDirectory(this);
                string floatingKeyFile = DocumentPathProvider.GetFileName(this);
                // The result of this removal is not captured, so in this mode the method returns
                // false even when the file was removed.
                CommonDataFileRemover.Remove(commonDataDir, floatingKeyFile, out errorMessage);
            }
            // Its output goes into a throwaway variable so errorMessage from the branch above is
            // preserved; the result does not affect success.
            FileKeyRemover.Remove(string.Concat(this.guid, StringResourceLookup.GetString(67786)), KeyStoreScope.Resolve(this), out userLevelKeyName);

            return success;
        }

        /// <summary>
        /// Deletes activation keys, computer keys, proxy server and floating settings details that have been 
        /// stored in the local registry or a file.
        /// 
        /// This call enables you to be selective about deleting keys and settings.
        /// </summary>
        /// <returns>true if the selected keys and settings were successfully deleted.</returns>
        /// <param name="deleteActivationKey">true will delete the activation key, false will not delete the activation key</param>
        /// <param name="deleteComputerKey">true will delete the computer key, false will not delete the computer key</param>
        /// <param name="deleteProxySettings">true will delete the proxy details, false will not delete the proxy details</param>
        /// <param name="deleteFloatingSettings">true will delete the floating token details, false will not delete the floating token details</param>
        /// <param name="errorMessage">An error  message indicating why the operation failed</param>        
        public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool success = false;
            bool machineResult, userResult;
            machineResult = userResult = false;     

            if (this.storeKeysTo == EStoreKeysTo.EFile)
            {
                // Deleting both keys removes the whole entry; deleting only one rewrites the entry
                // holding just the key that is kept.
                if (deleteActivationKey && deleteComputerKey)
                {
                    success = FileKeyRemover.Remove(this.guid, KeyStoreScope.Resolve(this), out errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    string activationCode = string.Empty;
                    string computerKey = string.Empty;
                    string keyToBeDeleted = string.Empty;

                    // The stored keys are read back so the surviving key can be rewritten; if both
                    // read back blank, nothing is written and success stays false.
                    CredentialsTryGetter.GetPartialActivationDetails(this, out activationCode, out computerKey);
                    if (!string.IsNullOrWhiteSpace(activationCode) || !string.IsNullOrWhiteSpace(computerKey))
                    {
                        if (deleteActivationKey)
                        {
                            // Deleting the activation key keeps the computer key; the branch below
                            // keeps the activation key instead.
                            keyToBeDeleted = string.Format(StringResourceLookup.GetString(67795), computerKey);
                        }
                        else if (deleteComputerKey)
                        {
                            keyToBeDeleted = string.Format(StringResourceLookup.GetString(67798), activationCode);
                        }
                        // File mode rewrites the surviving key without encryption, unlike the
                        // registry and shared folder modes.
                        success = FileKeyWriter.StoreFloatingKey(this.guid, keyToBeDeleted, this.storeKeysOption, out userResult, out machineResult, out errorMessage);
                    }
                }

                if (deleteFloatingSettings)
                {
                    // With &=, requesting floating settings deletion alone, with neither key flag
                    // set, always leaves success false because it starts false.
                    success &= FileKeyRemover.Remove(string.Concat(this.guid, StringResourceLookup.GetString(67805)), KeyStoreScope.Resolve(this), out errorMessage);
                }
            }
            else if (this.storeKeysTo == QlmLicenseLib.EStoreKeysTo.ERegistry)
            {
                if (!ElevationCheck.IsElevated())
                {
                    // Returns before any removal, so the proxy settings deletion at the end is
                    // skipped too.
                    return false;
                }
                if (deleteActivationKey && deleteComputerKey)
                {
                    success = RegistryKeyRemover.Remove(this.guid, this.overrideKeyStoreRegistry, KeyStoreScope.Resolve(this), out errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    string activationCode = string.Empty;
                    string computerKey = string.Empty;
                    string keyToBeDeleted = string.Empty;
                    CredentialsTryGetter.GetPartialActivationDetails(this, out activationCode, out computerKey);

                    if (!string.IsNullOrWhiteSpace(activationCode) || !string.IsNullOrWhiteSpace(computerKey))
                    {
                        if (deleteActivationKey)
                        {
                            keyToBeDeleted = string.Format(StringResourceLookup.GetString(67795), computerKey);
                        }
                        else if (deleteComputerKey)
                        {
                            keyToBeDeleted = string.Format(StringResourceLookup.GetString(67798), activationCode);
                        }
                        if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        {
                            DiagnosticLogger.Log(4, 66, StringResourceLookup.GetString(67815), string.Format(StringResourceLookup.GetString(67829)));
                            // The remaining key is encrypted the same way StoreKeysEx2 encrypts a
                            // full store, so reads decrypt it consistently.
                            keyToBeDeleted = ActivationKeyEncryptor.Encrypt(this.wsUtils, keyToBeDeleted, ComputerKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
                        }
                        // The result outputs are passed in the opposite order to StoreKeysEx2,
                        // machine first then user; both are local and unused.
                        success = RegistryKeyWriter.StoreFloatingKey(this.guid, keyToBeDeleted, this.storeKeysOption, this.write32bitRegistryEntries, this.overrideKeyStoreRegistry, out machineResult, out userResult, out errorMessage);
                    }
                }
                if (deleteFloatingSettings)
                {
                    success &= RegistryKeyRemover.Remove(string.Concat(this.guid, StringResourceLookup.GetString(67724)), this.overrideKeyStoreRegistry, KeyStoreScope.Resolve(this), out errorMessage); //delete floating settings
                }
            }
            else if (this.storeKeysTo == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
            {
                string commonDataDir = ActivationKeyProvider.GetDirectory(this);
                string floatingKeyFile = DocumentPathProvider.GetFileName(this);
                if (deleteActivationKey && deleteComputerKey)
                {
                    success = CommonDataFileRemover.Remove(commonDataDir, floatingKeyFile, out errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    string activationCode = string.Empty;
                    string computerKey = string.Empty;
                    string keyToBeDeleted = string.Empty;
                    CredentialsTryGetter.GetPartialActivationDetails(this, out activationCode, out computerKey);

                    if (!string.IsNullOrWhiteSpace(activationCode) || !string.IsNullOrWhiteSpace(computerKey))
                    {
                        if (deleteActivationKey)
                        {
                            keyToBeDeleted = string.Format(StringResourceLookup.GetString(67795), computerKey);
                        }
                        else if (deleteComputerKey)
                        {
                            keyToBeDeleted = string.Format(StringResourceLookup.GetString(67798), activationCode);
                        }
                        if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        {
                            DiagnosticLogger.Log(4, 66, StringResourceLookup.GetString(67815), string.Format(StringResourceLookup.GetString(67829)));
                            keyToBeDeleted = ActivationKeyEncryptor.Encrypt(this.wsUtils, keyToBeDeleted, ComputerKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
                        }
                        // The shared folder holds a single file, so the surviving key overwrites
                        // the full value in place.
                        success = RegistryStringWriter.Write(commonDataDir, floatingKeyFile, keyToBeDeleted, out errorMessage);
                    }
                }
                if (deleteFloatingSettings)
                {
                    // The floating settings file name is built from the configured name plus a
                    // suffix, separate from the key file.
                    floatingKeyFile = CommonDataFileNameBuilder.Build(this, StringResourceLookup.GetString(67734));
                    success &= CommonDataFileRemover.Remove(commonDataDir, floatingKeyFile, out errorMessage);
                }
            }

            if (deleteProxySettings)
            {
                string userLevelKeyName = string.Empty;
                // Proxy settings are removed from a file in every storage mode, and the outcome
                // never affects the returned result.
                FileKeyRemover.Remove(string.Concat(this.guid, StringResourceLookup.GetString(67745)), KeyStoreScope.Resolve(this), out userLevelKeyName); //delete proxy server details
            }
            return success;
        }

        /// <summary>
        /// Returns the keys stored on the local computer.
        /// Both the activation key and computer key will be returned on success.
        /// </summary>
        /// <param name="activationKey">returned activation</param>
        /// <param name="computerKey">returned computer key </param>   
        /// <returns>true if the activation and computer keys were successfully read.</returns>
        public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
        {
            string errorMessage = string.Empty;

            // The error text from the reader is discarded; only the boolean reaches the caller,
            // and both ref values are filled in by KeyReader.
            return KeyReader.Read(this, ref activationKey, ref computerKey, out errorMessage);
        }
    }
}
