/*
 * Stores, deletes and reads a license's activation key and computer key, choosing the medium from
 * the storeKeysTo field: a per-guid key file (EFile), the registry (ERegistry) or a key file in a
 * common data folder (EFileCommonData). StoreKeysEx2 builds one license data string from the two
 * keys and an optional email. For the registry and common-data paths it AES-encrypts that string
 * when configured, then hands it to the matching writer, which reports user- and machine-level
 * success through ref flags. The delete overloads remove the main entry plus guid-suffixed
 * companion entries, and registry deletes stop early unless the process is an administrator.
 * DeleteKeysEx removes a single key by reading the current pair and rewriting data that holds only
 * the surviving key.
 */
using System;
using System.Management;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Writes the activation key and computer key based on the current store settings.
        /// </summary>
        /// <param name="activationKey">The activation key that is to be stored..</param>
        /// <param name="computerKey">The computer key that is to be stored..</param>
        public virtual void StoreKeys(String activationKey, String computerKey)
        {
            String errorMessage;
            bool userLevelResult;
            bool machineLevelResult;

            // C# requires ref arguments to be definitely assigned, so the flags and message are
            // seeded before the helper call; the helper's outcome is then dropped, because this
            // method returns nothing.
            errorMessage = String.Empty;
            userLevelResult = true;
            machineLevelResult = true;
            LicenseKeyWriter.StoreKeysEx(this, activationKey, computerKey, ref userLevelResult, ref machineLevelResult, ref errorMessage);
        }

        /// <summary>
        /// Writes the activation key and computer key based on the current store settings.
        /// </summary>
        /// <param name="activationKey">The activation key that is to be stored..</param>
        /// <param name="computerKey">The computer key that is to be stored..</param>
        /// <param name="userLevelResult">This value if ERegUserOnly is enabled. Indicates if the user level keys were successfully saved.</param>
        /// <param name="machineLevelResult">This value if ERegLocalSystemOnly or ERegBoth is enabled. Indicates if the machine level (local system account) keys were successfully saved.</param>
        /// <param name="errorMessage">Populated with an error message if the keys could not be saved.</param>
        public virtual bool StoreKeysEx(String activationKey, String computerKey, out bool userLevelResult, out bool machineLevelResult, out String errorMessage)
        {
            bool result;

            // Out parameters must be assigned on every path; these defaults report failure and no
            // message until the helper overwrites them through the ref arguments.
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = String.Empty;

            // An empty string is passed in the email position, so this overload never supplies an
            // email to the helper.
            result = RegistryKeyStore.StoreKeysEx2(this, activationKey, computerKey, String.Empty, ref userLevelResult, ref machineLevelResult, ref errorMessage);

            return result;
        }

        /// <summary>
        /// Writes the activation key, the computer key and, if specified, the email based on the current store settings.
        /// </summary>
        /// <param name="activationKey">The activation key to store.</param>
        /// <param name="computerKey">The computer key to store.</param>
        /// <param name="email">The email field that is to be stored.</param>
        /// <param name="userLevelResult">This value if ERegLocalUserOnly is enabled. Indicates if the user level keys were successfully saved.</param>
        /// <param name="machineLevelResult">This value if ERegLocalSystemOnly or ERegBoth is enabled. Indicates if the machine level (LocalSystem account) keys were successfully saved.</param>
        /// <param name="errorMessage">Populated with an error message if the keys could not be saved.</param>
        /// <returns>True is successful, false otherwise</returns>
        public virtual bool StoreKeysEx2(String activationKey, String computerKey, String email, out bool userLevelResult, out bool machineLevelResult, out String errorMessage)
        {
            bool result;
            String procLicenseData;
            bool registryCheck;

            // result starts true, so if storeKeysTo matches no branch, or ERegistry is selected
            // but registryCheck is false, the method returns true with both level flags false and
            // nothing written.
            result = true;
            // The stored payload is a resource format string filled with the activation key and
            // then the computer key, in that order; the readers must parse the same layout.
            procLicenseData = MessageFormatter.Format(ResourceStringLookup.GetString(67179), activationKey, computerKey);

            // The email fragment is appended only for a non-null, non-empty email; otherwise the
            // payload holds just the two keys.
            if (StringChecks.IsNullOrEmpty(email) == false)
            {
                procLicenseData = StringJoiner.Concat(procLicenseData, StringFormatter2.Format(ResourceStringLookup.GetString(67171), email));
            }

            errorMessage = String.Empty;

            userLevelResult = machineLevelResult = false;

            // This check runs on every call but gates only the registry branch; the file modes
            // ignore its value.
            registryCheck = DirectoryChecker2.Check(ComputerIdProvider.GetComputerId());

            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                // The file branch logs both keys and then writes the payload as built, with no AES
                // step, unlike the other two branches.
                ErrorReporter.Log(4, 60, ResourceStringLookup.GetString(67198), MessageFormatter.Format(ResourceStringLookup.GetString(67084), activationKey, computerKey));
                result = FileKeyStore.StoreKeysFile(guid, procLicenseData, storeKeysOption, ref userLevelResult, ref machineLevelResult, ref errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && registryCheck)
            {
                ErrorReporter.Log(4, 65, ResourceStringLookup.GetString(67198), MessageFormatter.Format(ResourceStringLookup.GetString(67089), activationKey, computerKey));
                // Encryption applies only when encryptionAlgorithm is Aes, using the secondary key
                // obtained from wsUtils and the configured encryptionEncoding; otherwise the plain
                // payload is written.
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    procLicenseData = ValueEncryptor.EncryptAes(wsUtils, procLicenseData, EncryptionKeyProvider.RetrieveSecondaryEncryptionKey(wsUtils), encryptionEncoding);
                }
                // The registry writer also receives write32bitRegistryEntries and
                // overrideKeyStoreRegistry, and it fills both level flags and the error message
                // itself.
                result = RegistryKeyWriter.StoreKeysRegistry(guid, procLicenseData, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, ref userLevelResult, ref machineLevelResult, ref errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                String progDataDirectory;
                String fileName;
                // The folder and the file name are both resolved from this instance's settings;
                // DeleteKeys and DeleteKeysEx resolve them the same way, so all three methods
                // address the same file.
                progDataDirectory = CommonComputerKeyReader.GetDataFolder(this);
                fileName = CommonDataKeyReader.GetKeyFileName(this);

                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    procLicenseData = ValueEncryptor.EncryptAes(wsUtils, procLicenseData, EncryptionKeyProvider.RetrieveSecondaryEncryptionKey(wsUtils), encryptionEncoding);
                }
                result = FileKeyWriter.StoreKeys(progDataDirectory, fileName, procLicenseData, ref errorMessage);
                // A single file write has no separate user and machine outcome, so both flags
                // mirror the one result.
                userLevelResult = machineLevelResult = result;
            }

            return result;
        }

        /// <summary>
        /// Deletes the keys as per the current license entity and the KeyMode setting.
        /// </summary>
        public virtual void DeleteKeys()
        {
            String errorMesage;
            String cleanupMessage;
            String masterFile;
            String qlmDataFolder;

            // One message variable is shared by every delete call below, so each call may
            // overwrite the previous text; this overload never returns it.
            errorMesage = null;

            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                FileKeyDeleter.DeleteKeysFile(this.guid, ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMesage);
                // Besides the main guid entry, a second entry named by the guid plus a resource
                // suffix is removed under the same store option.
                FileKeyDeleter.DeleteKeysFile(StringJoiner.Concat(this.guid, ResourceStringLookup.GetString(67126)), ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMesage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // A non-administrator returns at once, which also skips the trailing suffixed-file
                // delete and the optional cleanup at the end of the method.
                if (AdminChecker.IsAdministrator() == false)
                {
                    return;
                }
                RegistryKeyDeleter.DeleteKeysRegistry(this.guid, this.overrideKeyStoreRegistry, ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMesage);
                RegistryKeyDeleter.DeleteKeysRegistry(StringJoiner.Concat(this.guid, ResourceStringLookup.GetString(67126)), this.overrideKeyStoreRegistry, ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMesage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                masterFile = CommonComputerKeyReader.GetDataFolder(this);
                qlmDataFolder = CommonDataKeyReader.GetKeyFileName(this);

                // The common-data path deletes the key file first, then reuses masterFile as the
                // folder for a second product data file named with another resource id.
                FileDataDeleter.DeleteKeys(masterFile, qlmDataFolder, ref errorMesage);

                qlmDataFolder = ProductInfoReader.GetDataFileName(this, ResourceStringLookup.GetString(67528));
                FileDataDeleter.DeleteKeys(masterFile, qlmDataFolder, ref errorMesage);
            }

            // This suffixed key file is deleted for every store mode, registry included, because
            // it is always addressed through FileKeyDeleter.
            FileKeyDeleter.DeleteKeysFile(StringJoiner.Concat(this.guid, ResourceStringLookup.GetString(67523)), ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMesage);

            // The extra cleanup runs only when ShouldCleanUp returns true, and its message is
            // discarded.
            if (Holder417.ShouldCleanUp(this) == true)
            {
                cleanupMessage = null;
                Holder478.CleanUp(this, ref cleanupMessage);
            }
            return;
        }

        /// <summary>
        /// Deletes the keys as per the current license entity and the KeyMode setting.
        /// </summary>
        /// <param name="errorMessage">Populated with an error message if the keys could not be deleted.</param>
        /// <returns>True is successful, false otherwise.</returns>
        public virtual bool DeleteKeys(out String errorMessage)
        {
            bool result;
            String errorMesage;
            String qlmDataFolder;
            String masterFile;

            // This local is separate from the out parameter; only the final suffixed-file delete
            // writes to it, so that call's error never reaches the caller.
            errorMesage = null;
            errorMessage = String.Empty;
            // result starts false, so a storeKeysTo value that matches no branch returns false
            // with an empty message.
            result = false;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                result = FileKeyDeleter.DeleteKeysFile(guid, ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMessage);
                // &= on bools evaluates both operands, so the companion delete still runs after a
                // failed main delete, and result stays true only if both succeed.
                result &= FileKeyDeleter.DeleteKeysFile(StringJoiner.Concat(guid, ResourceStringLookup.GetString(67544)), ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (AdminChecker.IsAdministrator() == false)
                {
                    // A non-administrator gets false with errorMessage still empty, because
                    // nothing has been attempted.
                    return false;
                }
                result = RegistryKeyDeleter.DeleteKeysRegistry(guid, overrideKeyStoreRegistry, ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMessage);
                result &= RegistryKeyDeleter.DeleteKeysRegistry(StringJoiner.Concat(guid, ResourceStringLookup.GetString(67544)), overrideKeyStoreRegistry, ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                masterFile = CommonComputerKeyReader.GetDataFolder(this);
                qlmDataFolder = CommonDataKeyReader.GetKeyFileName(this);

                // Here only the key file is removed; unlike the parameterless overload, no second
                // data file is deleted.
                result = FileDataDeleter.DeleteKeys(masterFile, qlmDataFolder, ref errorMessage);
            }

            // The outcome of this delete is ignored, so the return value reflects only the branch
            // chosen above.
            FileKeyDeleter.DeleteKeysFile(StringJoiner.Concat(this.guid, ResourceStringLookup.GetString(67538)), ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMesage);
            return result;
        }

        /// <summary>
        /// Deletes the keys as per the current license entity and the KeyMode setting.
        /// </summary>
        /// <param name="deleteActivationKey">Delete the activation key.</param>
        /// <param name="deleteComputerKey">Delete the computer key.</param>
        /// <param name="deleteProxySettings">Delete the proxy settings.</param>
        /// <param name="deleteFloatingSettings">Delete the floating settings.</param>
        /// <param name="errorMessage">Populated with an error message if the keys could not be deleted.</param>
        /// <returns>True is successful, false otherwise.</returns>
        public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out String errorMessage)
        {
            bool result;
            String procLicenseData;
            String existingActivationKey;
            String existingComputerKey;
            String errorMesage2;
            bool userLevelResult;
            bool machineLevelResult;
            String userStore;
            String machineStore;

            // result starts false, so when neither key flag is set the key branches leave it
            // false.
            errorMessage = String.Empty;
            result = false;
            userLevelResult = false;
            machineLevelResult = false;
            errorMesage2 = null;

            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                // Both flags set removes the whole entry; with exactly one set, the next branch
                // rewrites the entry holding only the other key.
                if (deleteActivationKey == true && deleteComputerKey == true)
                {
                    result = FileKeyDeleter.DeleteKeysFile(guid, ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMessage);
                }
                else if (deleteActivationKey == true || deleteComputerKey == true)
                {
                    existingActivationKey = String.Empty;
                    existingComputerKey = String.Empty;
                    procLicenseData = String.Empty;

                    // The existing pair is read through the same reader used elsewhere, so a
                    // partial delete depends on that read succeeding.
                    KeyPairReader.ReadKeys(this, ref existingActivationKey, ref existingComputerKey);
                    // If both existing keys are null or empty, nothing is rewritten and result
                    // stays false.
                    if (StringChecks.IsNullOrEmpty(existingActivationKey) == false || StringChecks.IsNullOrEmpty(existingComputerKey) == false)
                    {
                        // Example: deleteActivationKey true and deleteComputerKey false fills
                        // resource format 67563 with only the existing computer key. The reverse
                        // case uses format 67558 with only the activation key. When both flags are
                        // true this code is not reached.
                        if (deleteActivationKey == true)
                        {
                            procLicenseData = StringFormatter2.Format(ResourceStringLookup.GetString(67563), existingComputerKey);
                        }
                        else if (deleteComputerKey == true)
                        {
                            procLicenseData = StringFormatter2.Format(ResourceStringLookup.GetString(67558), existingActivationKey);
                        }

                        // As in StoreKeysEx2, the file mode writes the rebuilt payload without AES
                        // encryption, replacing the previous entry under the same guid.
                        result = FileKeyStore.StoreKeysFile(guid, procLicenseData, storeKeysOption, ref userLevelResult, ref machineLevelResult, ref errorMessage);
                    }
                }
                // The floating-settings delete is ANDed into result; with only
                // deleteFloatingSettings set, result is already false, so the method returns false
                // whatever this delete returns.
                if (deleteFloatingSettings == true)
                {
                    result &= FileKeyDeleter.DeleteKeysFile(StringJoiner.Concat(guid, ResourceStringLookup.GetString(67581)), ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMessage);
                }
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // The administrator check comes before any read or write, so a non-administrator
                // changes nothing and gets false.
                if (AdminChecker.IsAdministrator() == false)
                {
                    return false;
                }

                if (deleteActivationKey == true && deleteComputerKey == true)
                {
                    result = RegistryKeyDeleter.DeleteKeysRegistry(guid, overrideKeyStoreRegistry, ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMessage);
                }
                else if (deleteActivationKey == true || deleteComputerKey == true)
                {
                    existingActivationKey = String.Empty;
                    existingComputerKey = String.Empty;
                    procLicenseData = String.Empty;

                    KeyPairReader.ReadKeys(this, ref existingActivationKey, ref existingComputerKey);
                    if (StringChecks.IsNullOrEmpty(existingActivationKey) == false || StringChecks.IsNullOrEmpty(existingComputerKey) == false)
                    {
                        if (deleteActivationKey == true)
                        {
                            procLicenseData = StringFormatter2.Format(ResourceStringLookup.GetString(67563), existingComputerKey);
                        }
                        else if (deleteComputerKey == true)
                        {
                            procLicenseData = StringFormatter2.Format(ResourceStringLookup.GetString(67558), existingActivationKey);
                        }
                        // The rebuilt payload is encrypted under the same condition and key source
                        // as in StoreKeysEx2, so readers decode partial and full writes alike.
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        {
                            ErrorReporter.Log(4, 66, ResourceStringLookup.GetString(67575), StringFormatter.Format(ResourceStringLookup.GetString(67461)));
                            procLicenseData = ValueEncryptor.EncryptAes(wsUtils, procLicenseData, EncryptionKeyProvider.RetrieveSecondaryEncryptionKey(wsUtils), encryptionEncoding);
                        }
                        // The rewrite reuses the registry writer and its flags; the level results
                        // land in locals that this method does not return.
                        result = RegistryKeyWriter.StoreKeysRegistry(guid, procLicenseData, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, ref userLevelResult, ref machineLevelResult, ref errorMessage);
                    }
                }
                if (deleteFloatingSettings == true)
                {
                    // The floating entry in the registry is addressed by the guid plus resource
                    // suffix 67500; the file mode uses 67581.
                    result &= RegistryKeyDeleter.DeleteKeysRegistry(StringJoiner.Concat(guid, ResourceStringLookup.GetString(67500)), overrideKeyStoreRegistry, ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMessage);
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                // Despite their names, userStore holds the common data folder and machineStore the
                // key file name, matching the pair used in StoreKeysEx2.
                userStore = CommonComputerKeyReader.GetDataFolder(this);
                machineStore = CommonDataKeyReader.GetKeyFileName(this);

                if (deleteActivationKey == true && deleteComputerKey == true)
                {
                    result = FileDataDeleter.DeleteKeys(userStore, machineStore, ref errorMessage);
                }
                else if (deleteActivationKey == true || deleteComputerKey == true)
                {
                    existingActivationKey = String.Empty;
                    existingComputerKey = String.Empty;
                    procLicenseData = String.Empty;

                    KeyPairReader.ReadKeys(this, ref existingActivationKey, ref existingComputerKey);
                    if (StringChecks.IsNullOrEmpty(existingActivationKey) == false || StringChecks.IsNullOrEmpty(existingComputerKey) == false)
                    {
                        if (deleteActivationKey == true)
                        {
                            procLicenseData = StringFormatter2.Format(ResourceStringLookup.GetString(67563), existingComputerKey);
                        }
                        else if (deleteComputerKey == true)
                        {
                            procLicenseData = StringFormatter2.Format(ResourceStringLookup.GetString(67558), existingActivationKey);
                        }
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        {
                            ErrorReporter.Log(4, 66, ResourceStringLookup.GetString(67575), StringFormatter.Format(ResourceStringLookup.GetString(67461)));
                            procLicenseData = ValueEncryptor.EncryptAes(wsUtils, procLicenseData, EncryptionKeyProvider.RetrieveSecondaryEncryptionKey(wsUtils), encryptionEncoding);
                        }
                        // The rewritten payload replaces the common-data key file at the same
                        // folder and name resolved above.
                        result = FileKeyWriter.StoreKeys(userStore, machineStore, procLicenseData, ref errorMessage);
                    }
                }

                if (deleteFloatingSettings == true)
                {
                    // machineStore is reassigned to the product data file name, so the floating
                    // delete targets a different file in the same folder.
                    machineStore = ProductInfoReader.GetDataFileName(this, ResourceStringLookup.GetString(67494));
                    result &= FileDataDeleter.DeleteKeys(userStore, machineStore, ref errorMessage);
                }
            }

            // Proxy settings are deleted as a file entry for any store mode, and this call's
            // result and message (errorMesage2) do not affect what is returned.
            if (deleteProxySettings == true)
            {
                FileKeyDeleter.DeleteKeysFile(StringJoiner.Concat(this.guid, ResourceStringLookup.GetString(67513)), ServiceEndpointProvider.GetStoreKeysOption(this), ref errorMesage2);
            }

            return result;
        }

        /// <summary>
        /// Reads the keys as per the current license entity with the current store settings.
        /// </summary>
        /// <remarks>Note it is callers responsiblity to check error message parameter for errors.</remarks>
        /// <param name="activationKey">The retrieved activation key.</param>
        /// <param name="computerKey">The retrieved computer key.</param>
        /// <returns>True if success, false otherwise.</returns>
        public virtual bool ReadKeys(ref String activationKey, ref String computerKey)
        {
            // The reader's message is kept only in this local, so the bool result is the caller's
            // only signal of success.
            String errorMessage;
            bool result;


            errorMessage = String.Empty;
            // Both keys are filled in place through the ref parameters; the reader receives this
            // instance to resolve the store mode and location.
            result = RegistryKeyReader2.ReadKeysEx(this, ref activationKey, ref computerKey, ref errorMessage);

            return result;
        }
    }
}
