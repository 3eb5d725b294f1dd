using QlmLicenseLib.HardwareProperties;
using QlmLicenseLib.Util;
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Stores the activation key and computer key entered by the user. This API uses the product guid setting on the component.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        public virtual void StoreKeys(string activationKey, string computerKey)
        {
            // Outcomes are discarded here; callers that need per-hive success or the error text
            // should use StoreKeysEx, which passes an empty email.
            var errorMessage = string.Empty;
            var userLevelResult = true;
            var machineLevelResult = true;
            KeyStoreWriter.StoreKeys(this, activationKey, computerKey, ref userLevelResult, ref machineLevelResult, ref errorMessage);
        }

        /// <summary>
        /// Stores the activation key and computer key entered by the user. This API uses the product guid setting on the component.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="userLevelResult">bool to indicate if writing registry keys was successful (HKCU)</param>
        /// <param name="machineLevelResult">bool to indicate if writing registry keys was successful (HKLM)</param>
        /// <param name="errorMessage">string that returns error message if an error occurred</param>
        public virtual bool StoreKeysEx(string activationKey, string computerKey, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            // Outs start false so a path that stores nothing reports failure at both levels, even
            // though the return value may still be true.
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = string.Empty;
            return LicenseKeyStore.StoreKeys(this, activationKey, computerKey, string.Empty, ref userLevelResult, ref machineLevelResult, ref errorMessage);
        }

        /// <summary>
        /// Stores the activation key and computer key entered by the user. This API uses the product guid setting on the component.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="email">email stored along with the keys, if not empty</param>
        /// <param name="userLevelResult">bool to indicate if writing registry keys was successful (HKCU)</param>
        /// <param name="machineLevelResult">bool to indicate if writing registry keys was successful (HKLM)</param>
        /// <param name="errorMessage">string that returns error message if an error occurred</param>
        public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email, out bool userLevelResult, out bool machineLevelResult,
            out string errorMessage)
        {
            // Result stays true when no branch matches, such as registry storage on an unsupported
            // platform, so the call reports success without writing anything.
            var result = true;
            // Activation and computer keys are packed into one formatted string; the email is
            // appended only when present, so an empty email leaves the packed text unchanged.
            var licenseKeys = ErrorFormatter.Format(StringTable.Lookup(275708), activationKey, computerKey);
            if (!StringChecks.IsNullOrEmpty(email))
                licenseKeys = Holder242.Concat(licenseKeys, MessageFormatter2.Format(StringTable.Lookup(272487), email));
            errorMessage = string.Empty;

            userLevelResult = machineLevelResult = false;

            // Registry storage is taken only when the platform check passes for this computer id;
            // otherwise none of the branches below run for the registry setting.
            var canUseRegistry = PlatformCheck.IsSupported(ComputerIdProvider.GetComputerId());

            // File storage writes the packed text unencrypted; only the registry and common data
            // paths apply AES.
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                //Component is writing to a file
                StaticHolder118.Log(4, 60, StringTable.Lookup(272509), ErrorFormatter.Format(StringTable.Lookup(272185), "****", "****"));
                result = FileLicenseStore.StoreKeys(guid, licenseKeys, storeKeysOption, ref userLevelResult, ref machineLevelResult, ref errorMessage);
            }
            else
            if (storeKeysTo == EStoreKeysTo.ERegistry && canUseRegistry)
            {
                //Component is writing to registry
                StaticHolder118.Log(4, 65, StringTable.Lookup(272509), ErrorFormatter.Format(StringTable.Lookup(272352), "****", "****"));
                // Encryption must happen before the store call so the persisted value is the
                // ciphertext; readers must decrypt with the same key and encoding.
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                    licenseKeys = StaticHolder188.EncryptAes(wsUtils, licenseKeys, StaticHolder187.GetEncryptionKey(wsUtils), encryptionEncoding);

                result = RegistryKeyStore.StoreKeys(guid, licenseKeys, storeKeysOption, write32bitRegistryEntries,
                    overrideKeyStoreRegistry, ref userLevelResult, ref machineLevelResult, ref errorMessage);
            }
            else
            if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                //Store the license information in the common data folder
                var productId = ActivationKeyReader2.GetProductId(this);
                var licensePath = CommonDataPathProvider.GetLicensePath(this);
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                    licenseKeys = StaticHolder188.EncryptAes(wsUtils, licenseKeys, StaticHolder187.GetEncryptionKey(wsUtils), encryptionEncoding);

                // A single file write backs both levels, so user and machine results are always
                // equal on this path.
                userLevelResult = (machineLevelResult = FileKeyStore.StoreKeys(
                    productId,
                    licensePath,
                    licenseKeys,
                    ref errorMessage));
                result = userLevelResult;
            }
            return result;
        }

        /// <summary>
        /// Deletes the keys stored by the StoreKeys API. This API uses the product guid setting on the component.
        /// </summary>
        public virtual void DeleteKeys()
        {
            // Errors from each deletion accumulate into the same message and are never returned by
            // this overload.
            string errorMessage = null;

            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                FileKeyDeleter.DeleteKeys(guid, FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
                // A second entry, keyed by the guid plus a suffix, is removed alongside the main
                // one so related settings do not outlive the keys.
                FileKeyDeleter.DeleteKeys(Holder242.Concat(guid, StringTable.Lookup(325968)), FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
            }
            else
           if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                //License information is stored in the windows registry
                if (!AdminCheck.IsAdministrator())
                {
                    // Without administrator rights the registry is left untouched and the proxy
                    // and plugin cleanup below is skipped too.
                    return;
                }

                RegistryKeyDeleter.DeleteKeys(guid, overrideKeyStoreRegistry, FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
                RegistryKeyDeleter.DeleteKeys(Holder242.Concat(guid, StringTable.Lookup(325968)), overrideKeyStoreRegistry, FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
            }
            else
            if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                //License information is stored in the common data folder
                var productId = ActivationKeyReader2.GetProductId(this);
                var licensePath = CommonDataPathProvider.GetLicensePath(this);
                FileDataDeleter.DeleteFile(productId, licensePath, ref errorMessage);
                // The common data path also holds a second file under another name, removed with
                // the same product id.
                licensePath = DataPathResolver.GetLicensePath(this, StringTable.Lookup(325887));
                FileDataDeleter.DeleteFile(productId, licensePath, ref errorMessage);
            }

            //Delete Qlm proxy settings
            FileKeyDeleter.DeleteKeys(Holder242.Concat(guid, StringTable.Lookup(325830)), FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
            // Plugin deletion runs last and its error is kept apart so it cannot alter the errors
            // collected above.
            if (SelfHolder4212.IsEnabled(this))
            {
                string pluginErrorMessage = null;
                SelfHolder4812.DeleteKeys(this, ref pluginErrorMessage);
            }
        }

        /// <summary>
        /// Deletes the keys stored by the StoreKeys API. This API uses the product guid setting on the component.
        /// </summary>
        /// <param name="errorMessage">string that returns error message if an error occurred</param>
        public virtual bool DeleteKeys(out string errorMessage)
        {
            errorMessage = string.Empty;
            // Result starts false, so an unmatched storage setting or a non-administrator caller
            // on the registry path reports failure.
            var result = false;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                result = FileKeyDeleter.DeleteKeys(guid, FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
                // Both deletions must succeed for a true result; the second still runs even if the
                // first fails.
                result &= FileKeyDeleter.DeleteKeys(Holder242.Concat(guid, StringTable.Lookup(324012)), FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
            }
            else
           if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                //License information is stored in the windows registry
                if (!AdminCheck.IsAdministrator())
                {
                    // Returning here skips the proxy cleanup that the other paths perform.
                    return result;
                }

                result = RegistryKeyDeleter.DeleteKeys(guid, overrideKeyStoreRegistry, FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
                result &= RegistryKeyDeleter.DeleteKeys(Holder242.Concat(guid, StringTable.Lookup(324012)), overrideKeyStoreRegistry, FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
            }
            else
            if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                //License information is stored in the common data folder
                var productId = ActivationKeyReader2.GetProductId(this);
                var licensePath = CommonDataPathProvider.GetLicensePath(this);
                // Unlike the parameterless overload, only the main license file is removed here.
                result = FileDataDeleter.DeleteFile(productId, licensePath, ref errorMessage);
            }

            //Delete Qlm proxy settings
            string proxyErrorMessage = null;
            FileKeyDeleter.DeleteKeys(Holder242.Concat(guid, StringTable.Lookup(323987)), FileKeyPathResolver.GetKeyStorePath(this), ref proxyErrorMessage);
            return result;
        }

        /// <summary>
        /// Deletes the keys stored by the StoreKeys API. This API uses the product guid setting on the component.
        /// </summary>
        /// <param name="deleteActivationKey">delete the activation key</param>
        /// <param name="deleteComputerKey">delete the computer key</param>
        /// <param name="deleteProxySettings">delete the web proxy settings</param>
        /// <param name="deleteFloatingSettings">delete the floating settings</param>
        /// <param name="errorMessage">string that returns error message if an error occurred</param>
        public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings,
            bool deleteFloatingSettings, out string errorMessage)
        {
            errorMessage = string.Empty;
            var result = false;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                // Deleting both keys removes the whole entry; deleting one rewrites the entry
                // holding only the kept key.
                if (deleteActivationKey && deleteComputerKey)
                    result = FileKeyDeleter.DeleteKeys(guid, FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
                else
                if (deleteActivationKey || deleteComputerKey)
                {
                    var activationKey = string.Empty;
                    var computerKey = string.Empty;
                    var newActivationKey = string.Empty;
                    // Current keys are read first so the surviving key can be written back.
                    StaticHolder154.ReadKeys(this, ref activationKey, ref computerKey);
                    // When neither key is stored nothing is rewritten and result stays false.
                    if (!StringChecks.IsNullOrEmpty(activationKey) || !StringChecks.IsNullOrEmpty(computerKey))
                    {
                        // Deleting the activation key keeps the computer key and vice versa; the
                        // activation flag wins the check but both flags true never reaches here.
                        if (deleteActivationKey)
                            newActivationKey = MessageFormatter2.Format(StringTable.Lookup(317963), computerKey);
                        else
                        if (deleteComputerKey)
                            newActivationKey = MessageFormatter2.Format(StringTable.Lookup(316492), activationKey);

                        var userLevelResult = false;
                        var machineLevelResult = false;
                        // The file path rewrites without encryption, matching how StoreKeysEx2
                        // writes files.
                        result = FileLicenseStore.StoreKeys(guid, newActivationKey, storeKeysOption, ref userLevelResult, ref machineLevelResult, ref errorMessage);
                    }
                }

                // Because result starts false, this AND keeps it false when no key deletion ran,
                // even if the floating settings are removed.
                if (deleteFloatingSettings)
                    result &= FileKeyDeleter.DeleteKeys(Holder242.Concat(guid, StringTable.Lookup(316464)), FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
            }
            else
           if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                //License information is stored in the windows registry
                if (!AdminCheck.IsAdministrator())
                {
                    // A non-administrator caller gets false and nothing is deleted, including
                    // proxy settings.
                    return result;
                }

                if (deleteActivationKey && deleteComputerKey)
                    result = RegistryKeyDeleter.DeleteKeys(guid, overrideKeyStoreRegistry, FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
                else
                if (deleteActivationKey || deleteComputerKey)
                {
                    var activationKey = string.Empty;
                    var computerKey = string.Empty;
                    var newActivationKey = string.Empty;
                    StaticHolder154.ReadKeys(this, ref activationKey, ref computerKey);
                    if (!StringChecks.IsNullOrEmpty(activationKey) || !StringChecks.IsNullOrEmpty(computerKey))
                    {
                        if (deleteActivationKey)
                            newActivationKey = MessageFormatter2.Format(StringTable.Lookup(317963), computerKey);
                        else
                        if (deleteComputerKey)
                            newActivationKey = MessageFormatter2.Format(StringTable.Lookup(316492), activationKey);

                        // The rewritten entry is encrypted the same way StoreKeysEx2 encrypts
                        // registry values so later reads still decrypt it.
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        {
                            StaticHolder118.Log(4, 66, StringTable.Lookup(316422), MessageFormatter.Format(StringTable.Lookup(317215)));
                            newActivationKey = StaticHolder188.EncryptAes(wsUtils, newActivationKey, StaticHolder187.GetEncryptionKey(wsUtils), encryptionEncoding);
                        }

                        var userLevelResult = false;
                        var machineLevelResult = false;
                        result = RegistryKeyStore.StoreKeys(guid, newActivationKey, storeKeysOption,
                            write32bitRegistryEntries, overrideKeyStoreRegistry, ref userLevelResult, ref machineLevelResult, ref errorMessage);
                    }
                }

                if (deleteFloatingSettings)
                    result &= RegistryKeyDeleter.DeleteKeys(Holder242.Concat(guid, StringTable.Lookup(317332)), overrideKeyStoreRegistry, FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage);
            }
            else
            if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                //License information is stored in the common data folder
                var productId = ActivationKeyReader2.GetProductId(this);
                var licensePath = CommonDataPathProvider.GetLicensePath(this);

                if (deleteActivationKey && deleteComputerKey)
                    result = FileDataDeleter.DeleteFile(productId, licensePath, ref errorMessage);
                else
                if (deleteActivationKey || deleteComputerKey)
                {
                    var activationKey = string.Empty;
                    var computerKey = string.Empty;
                    var newActivationKey = string.Empty;
                    StaticHolder154.ReadKeys(this, ref activationKey, ref computerKey);
                    if (!StringChecks.IsNullOrEmpty(activationKey) || !StringChecks.IsNullOrEmpty(computerKey))
                    {
                        if (deleteActivationKey)
                            newActivationKey = MessageFormatter2.Format(StringTable.Lookup(317963), computerKey);
                        else
                        if (deleteComputerKey)
                            newActivationKey = MessageFormatter2.Format(StringTable.Lookup(316492), activationKey);

                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        {
                            StaticHolder118.Log(4, 66, StringTable.Lookup(316422), MessageFormatter.Format(StringTable.Lookup(317215)));
                            newActivationKey = StaticHolder188.EncryptAes(wsUtils, newActivationKey, StaticHolder187.GetEncryptionKey(wsUtils), encryptionEncoding);
                        }

                        // The rewrite replaces the whole common data file with just the kept key.
                        result = FileKeyStore.StoreKeys(productId, licensePath, newActivationKey, ref errorMessage);
                    }
                }

                if (deleteFloatingSettings)
                {
                    // Floating settings live in a separate file in the data folder, so the license
                    // path is swapped before deleting.
                    licensePath = DataPathResolver.GetLicensePath(this, StringTable.Lookup(313177));
                    result &= FileDataDeleter.DeleteFile(productId, licensePath, ref errorMessage);
                }
            }

            //Delete Qlm proxy settings
            if (deleteProxySettings)
            {
                // Proxy deletion errors go to a discarded message so they neither change result
                // nor overwrite errorMessage.
                string errorMessage1 = null;
                FileKeyDeleter.DeleteKeys(Holder242.Concat(guid, StringTable.Lookup(313140)), FileKeyPathResolver.GetKeyStorePath(this), ref errorMessage1);
            }
            return result;
        }

        /// <summary>
        /// Reads the activation key and computer key stored. This API uses the product guid setting on the component.
        /// </summary>
        /// <param name="activationKey">activation key</param>
        /// <param name="computerKey">computer key</param>
        public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
        {
            var errorMessage = string.Empty;
            // Any error text from the read is dropped; only the success flag reaches the caller.
            var result = LicenseKeysReader.ReadKeys(this, ref activationKey, ref computerKey, ref errorMessage);
            return result;
        }
    }
}
