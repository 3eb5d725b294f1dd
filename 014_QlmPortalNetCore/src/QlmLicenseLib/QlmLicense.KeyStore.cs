/*
 * Stores, reads and removes a license's activation key and computer key in one of three back ends,
 * chosen by storeKeysTo: an IsStore data store, the Windows registry through RegistryLicenseStore,
 * or a file in a common folder through IsCommonStore. A write builds a string of the form
 * "1=...&2=...", adds an email if one is given, and encrypts it with wsUtils for the registry and
 * common-path back ends when the Default algorithm is selected. A read reverses this and splits
 * the string on '&'. The delete methods clear the main entry keyed by guid and its ".DX"
 * companion; DeleteKeysEx can rewrite the entry through ReadKeys so that one key is kept. All
 * methods share the instance's guid, storeKeysTo, storeKeysOption and encryption settings, so
 * these must be set before any call.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Runtime.InteropServices;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Discards both per-level results and the error message, so the caller cannot tell whether
        /// the write worked; StoreKeysEx or StoreKeysEx2 return that result.
        /// </summary>
        public virtual void StoreKeys(string activationKey, string computerKey)
        {
            string errorMessage = string.Empty;
            this.StoreKeysEx(activationKey, computerKey, out bool flag, out bool flag2, out errorMessage);
        }

        public virtual bool StoreKeysEx(string activationKey, string computerKey, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = string.Empty;
            // Passing an empty email means StoreKeysEx2 adds no email segment.
            return this.StoreKeysEx2(activationKey, computerKey, string.Empty, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool flag;
            // flag2 starts as true. If storeKeysTo matches no branch, for example RegistryMerge on
            // a platform other than Windows, the method returns true with both level results false
            // and an empty error message.
            bool flag2 = true;
            // Keys are inserted without escaping. For example, activationKey "A1" and computerKey
            // "C9" give "1=A1&2=C9". A non-empty email then adds "&email=" followed by its value.
            string text = string.Format("1={0}&2={1}", activationKey, computerKey);
            if (!string.IsNullOrEmpty(email))
            {
                text += string.Format("&email={0}", email);
            }
            errorMessage = string.Empty;
            userLevelResult = false;
            machineLevelResult = false;
            // Only the registry branch checks this platform flag. The other two branches run on
            // any OS.
            flag = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            if (this.storeKeysTo == EStoreKeysTo.File)
            {
                this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(21), "QlmLicense::StoreKeys", string.Format("Attempting to store activation key $0 and computer key $1 in Windows Registry.", activationKey, computerKey));
                // The IsStore branch writes the text unencrypted, unlike the registry and
                // common-path branches.
                flag2 = IsStore.WriteData(this.guid, text, this.storeKeysOption, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (this.storeKeysTo == EStoreKeysTo.RegistryMerge && flag)
            {
                this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(35), "QlmLicense::StoreKeys", string.Format("Attempting to store activation key $0 and computer key $1 in local file.", activationKey, computerKey));
                if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                {
                    // Encryption runs after the email is appended, so the whole string is
                    // encrypted, email included. Under any other algorithm the registry gets plain
                    // text.
                    text = this.wsUtils.EncryptData(text, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
                }
                flag2 = RegistryLicenseStore.SaveLicenseKeys(this.guid, text, this.storeKeysOption, this.write32bitRegistryEntries, this.overrideKeyStoreRegistry, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (this.storeKeysTo == EStoreKeysTo.CommonPath)
            {
                string commonKeyStorePath = this.GetStoreKeysFolderPath();
                string keyStoreFile = this.GetStoreKeysFilePath();
                if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                {
                    text = this.wsUtils.EncryptData(text, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
                }
                // IsCommonStore reports one result, which is copied to both the user-level and
                // machine-level outputs.
                bool result = IsCommonStore.WriteData(commonKeyStorePath, keyStoreFile, text, out errorMessage);
                userLevelResult = result;
                machineLevelResult = result;
                flag2 = result;
            }
            return flag2;
        }

        /// <summary>
        /// Every error message is ignored. With RegistryMerge on a platform other than Windows the
        /// method returns early, so the ".POST.DXB" clear and the license file deletion are
        /// skipped. The other modes always reach them.
        /// </summary>
        public virtual void DeleteKeys()
        {
            string errorMessage;
            if (this.storeKeysTo == EStoreKeysTo.File)
            {
                IsStore.ClearData(this.guid, this.StoreKeysOptions, out errorMessage);
                IsStore.ClearData(this.guid + ".DX", this.StoreKeysOptions, out errorMessage);
            }
            else if (this.storeKeysTo == EStoreKeysTo.RegistryMerge)
            {
                if (!OperatingSystem.IsWindows())
                {
                    return;
                }
                RegistryLicenseStore.DeleteLicenseKeys(this.guid, this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
                RegistryLicenseStore.DeleteLicenseKeys(this.guid + ".DX", this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
            }
            else if (this.storeKeysTo == EStoreKeysTo.CommonPath)
            {
                string commonKeyStorePath = this.GetStoreKeysFolderPath();
                string keyStoreFile = this.GetStoreKeysFilePath();
                IsCommonStore.ClearData(commonKeyStorePath, keyStoreFile, out errorMessage);
                // The common-path companion of the ".DX" entry is a file named with the ".DX.xml"
                // suffix in the same folder.
                keyStoreFile = this.GetSuffixedFilePath(".DX.xml");
                IsCommonStore.ClearData(commonKeyStorePath, keyStoreFile, out errorMessage);
            }
            // This ".POST.DXB" entry is always cleared in IsStore, whichever back end holds the
            // keys.
            IsStore.ClearData(this.guid + ".POST.DXB", this.StoreKeysOptions, out errorMessage);
            if (this.DownloadLicenseFile)
            {
                // Runs only when DownloadLicenseFile is set. Its error text is discarded.
                this.DeleteLicenseFile(out string text);
            }
        }

        /// <summary>
        /// Unlike the overload without parameters, this one clears a ".RESULT.DXB" entry at the end
        /// instead of ".POST.DXB" and does not delete the license file.
        /// </summary>
        public virtual bool DeleteKeys(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool flag = false;
            if (this.storeKeysTo == EStoreKeysTo.File)
            {
                flag = IsStore.ClearData(this.guid, this.StoreKeysOptions, out errorMessage);
                // Because of &= the result is true only if both clears succeed. errorMessage keeps
                // only the message from the second call.
                flag &= IsStore.ClearData(this.guid + ".DX", this.StoreKeysOptions, out errorMessage);
            }
            else if (this.storeKeysTo == EStoreKeysTo.RegistryMerge)
            {
                if (!OperatingSystem.IsWindows())
                {
                    return false;
                }
                flag = RegistryLicenseStore.DeleteLicenseKeys(this.guid, this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
                flag &= RegistryLicenseStore.DeleteLicenseKeys(this.guid + ".DX", this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
            }
            else if (this.storeKeysTo == EStoreKeysTo.CommonPath)
            {
                string commonKeyStorePath = this.GetStoreKeysFolderPath();
                string keyStoreFile = this.GetStoreKeysFilePath();
                IsCommonStore.ClearData(commonKeyStorePath, keyStoreFile, out errorMessage);
            }
            // The result of this clear is discarded and does not change the return value.
            IsStore.ClearData(this.guid + ".RESULT.DXB", this.StoreKeysOptions, out _);
            return flag;
        }

        /// <summary>
        /// When both keys are flagged, the whole entry is cleared. When only one is flagged, the
        /// current keys are read back and the entry is rewritten with the other key. When neither
        /// is flagged, flag stays false, so a later deleteFloatingSettings clear combined with
        /// &amp;= still returns false even if it succeeds.
        /// </summary>
        public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool flag = false;
            if (this.storeKeysTo == EStoreKeysTo.File)
            {
                if (deleteActivationKey && deleteComputerKey)
                {
                    flag = IsStore.ClearData(this.guid, this.StoreKeysOptions, out errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    string s = string.Empty;
                    string s2 = string.Empty;
                    string text3 = string.Empty;
                    // ReadKeys goes through ReadKeysEx with the same storeKeysTo, so it reads the
                    // back end that is about to be rewritten. If both keys come back empty,
                    // nothing is written and flag stays false.
                    this.ReadKeys(ref s, ref s2);
                    if (!string.IsNullOrEmpty(s) || !string.IsNullOrEmpty(s2))
                    {
                        if (deleteActivationKey)
                        {
                            // The rewritten entry holds one segment: "1=" followed by the key that
                            // was not deleted.
                            text3 = string.Format("1={0}", s2);
                        }
                        else if (deleteComputerKey)
                        {
                            text3 = string.Format("1={0}", s);
                        }
                        // As in StoreKeysEx2, the IsStore write is unencrypted. Its per-level
                        // results are discarded.
                        flag = IsStore.WriteData(this.guid, text3, this.storeKeysOption, out bool userLevelResult, out bool machineLevelResult, out errorMessage);
                    }
                }
                if (deleteFloatingSettings)
                {
                    flag &= IsStore.ClearData(this.guid + ".DX", this.StoreKeysOptions, out errorMessage);
                }
            }
            else if (this.storeKeysTo == EStoreKeysTo.RegistryMerge)
            {
                // With RegistryMerge on a platform other than Windows the method returns before
                // the proxy-settings clear at the end.
                if (!OperatingSystem.IsWindows())
                {
                    return false;
                }
                if (deleteActivationKey && deleteComputerKey)
                {
                    flag = RegistryLicenseStore.DeleteLicenseKeys(this.guid, this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    string s = string.Empty;
                    string s2 = string.Empty;
                    string text3 = string.Empty;
                    this.ReadKeys(ref s, ref s2);
                    if (!string.IsNullOrEmpty(s) || !string.IsNullOrEmpty(s2))
                    {
                        if (deleteActivationKey)
                        {
                            text3 = string.Format("1={0}", s2);
                        }
                        else if (deleteComputerKey)
                        {
                            text3 = string.Format("1={0}", s);
                        }
                        // Encrypted the same way StoreKeysEx2 does it, so ReadKeysEx can decrypt
                        // the rewritten entry.
                        if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                        {
                            this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(46), "QlmLicense::DeleteKeysEx", "Attempting to encrypt local key.");
                            text3 = this.wsUtils.EncryptData(text3, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
                        }
                        flag = RegistryLicenseStore.SaveLicenseKeys(this.guid, text3, this.storeKeysOption, this.write32bitRegistryEntries, this.overrideKeyStoreRegistry, out bool userLevelResult, out bool machineLevelResult, out errorMessage);
                    }
                }
                if (deleteFloatingSettings)
                {
                    flag &= RegistryLicenseStore.DeleteLicenseKeys(this.guid + ".DX", this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
                }
            }
            else if (this.storeKeysTo == EStoreKeysTo.CommonPath)
            {
                string text5 = this.GetStoreKeysFolderPath();
                string keyStoreFile = this.GetStoreKeysFilePath();
                if (deleteActivationKey && deleteComputerKey)
                {
                    flag = IsCommonStore.ClearData(text5, keyStoreFile, out errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    string text2 = string.Empty;
                    string s3 = string.Empty;
                    string text6 = string.Empty;
                    this.ReadKeys(ref text2, ref s3);
                    if (!string.IsNullOrEmpty(text2) || !string.IsNullOrEmpty(s3))
                    {
                        if (deleteActivationKey)
                        {
                            text6 = string.Format("1={0}", s3);
                        }
                        else if (deleteComputerKey)
                        {
                            text6 = string.Format("1={0}", text2);
                        }
                        if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                        {
                            this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(46), "QlmLicense::DeleteKeysEx", "Attempting to encrypt local key.");
                            text6 = this.wsUtils.EncryptData(text6, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
                        }
                        // Only this write's result goes into flag. Under the Default algorithm the
                        // text written here is the encrypted string.
                        flag = IsCommonStore.WriteData(text5, keyStoreFile, text6, out errorMessage);
                    }
                }
                if (deleteFloatingSettings)
                {
                    // For the common path, the floating settings are the ".DX.xml" file next to
                    // the key file.
                    keyStoreFile = this.GetSuffixedFilePath(".DX.xml");
                    flag &= IsCommonStore.ClearData(text5, keyStoreFile, out errorMessage);
                }
            }
            if (deleteProxySettings)
            {
                // Proxy settings live in IsStore whatever the back end. The result of this clear
                // is not counted in the return value.
                IsStore.ClearData(this.guid + ".POST.DXB", this.StoreKeysOptions, out string text);
            }
            return flag;
        }

        /// <summary>
        /// Same as ReadKeysEx, except the email that was read is thrown away.
        /// </summary>
        public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
        {
            string email = string.Empty;
            return this.ReadKeysEx(ref activationKey, ref computerKey, ref email);
        }

        /// <summary>
        /// activationKey and computerKey are reset to empty first, so after a failed read the
        /// caller sees empty strings. email is not reset; it keeps the caller's value unless at
        /// least five segments are found.
        /// </summary>
        public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
        {
            activationKey = string.Empty;
            computerKey = string.Empty;
            string text4 = string.Empty;
            if (this.storeKeysTo == EStoreKeysTo.File)
            {
                this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(43), "QlmLicense::ReadKeys", string.Format("Attempting to read activation key and computer key from local file. Guid=$0", this.guid));
                // The IsStore data is used as read, with no decryption, to match the unencrypted
                // write.
                text4 = IsStore.ReadData(this.guid, this.favorMachineLevelLicenseKey, this.readPreviousVersionKeys);
            }
            else if (this.storeKeysTo == EStoreKeysTo.RegistryMerge)
            {
                if (!OperatingSystem.IsWindows())
                {
                    return false;
                }
                this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(438), "QlmLicense::ReadKeys", string.Format("Attempting to read activation key and computer key from Windows Registry. Guid=$0", this.guid));
                text4 = RegistryLicenseStore.ReadLicenseKeyWithPreference(this.guid, this.favorMachineLevelLicenseKey, this.overrideKeyStoreRegistry);
                // Decryption is tried when the algorithm is Default or ReadKeysTryDecryptFirst is
                // set. If it fails under another algorithm, the raw text is kept, so plain-text
                // registry entries can still be read.
                if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Default || this.ReadKeysTryDecryptFirst)
                {
                    this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(175), "QlmLicense::ReadKeys", "Attempting to read and decrypt local key.");
                    string data2 = string.Empty;
                    string decryptError = string.Empty;
                    if (this.wsUtils.DecryptData(text4, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding, ref data2, ref decryptError))
                    {
                        text4 = data2;
                        this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(252), "QlmLicense::ReadKeys", string.Format("Local key successfully read and decrypted. Local key decrypted contents=$0", text4));
                    }
                    else if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                    {
                        this.LogEvent(ValueLookup.GetInt32(1), ValueLookup.GetInt32(13), "QlmLicense::ReadKeys", string.Format("Failed to read and decrypt local key. Local key contents=$0", text4));
                        // Clearing the text leads to a false return unless keys are somehow
                        // recovered, which they cannot be here.
                        text4 = string.Empty;
                    }
                }
            }
            else if (this.storeKeysTo == EStoreKeysTo.CommonPath)
            {
                this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(82), "QlmLicense::ReadKeys", "Attemping to read activation key and computer key from common path.");
                string commonKeyStorePath = this.GetStoreKeysFolderPath();
                string keyStoreFile = this.GetStoreKeysFilePath();
                text4 = IsCommonStore.ReadData(commonKeyStorePath, keyStoreFile);
                // The common path tries decryption only under the Default algorithm. If it fails,
                // the text is discarded, with no plain-text fallback.
                if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                {
                    this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(83), "QlmLicense::ReadKeys", "Attempting to read and decrypt local key.");
                    string text3 = string.Empty;
                    string text5 = string.Empty;
                    if (this.wsUtils.DecryptData(text4, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding, ref text3, ref text5))
                    {
                        text4 = text3;
                        this.LogEvent(ValueLookup.GetInt32(8), ValueLookup.GetInt32(84), "QlmLicense::ReadKeys", string.Format("Local key successfully read and decrypted. Local key decrypted contents=$0", text4));
                    }
                    else
                    {
                        this.LogEvent(ValueLookup.GetInt32(1), ValueLookup.GetInt32(85), "QlmLicense::ReadKeys", string.Format("Failed to read and decrypt local key. Local key contents=$0", text4));
                        text4 = string.Empty;
                    }
                }
            }
            // Segments are taken whole, labels included. For example, "1=A1&2=C9" sets
            // activationKey to "1=A1" and computerKey to "2=C9".
            if (!string.IsNullOrEmpty(text4))
            {
                string[] array = text4.Split(new char[]
                {
                    '&'
                });
                if (array.GetLength(0) > 0 && array.Length > 0)
                {
                    activationKey = array[0].ToString();
                }
                if (array.GetLength(0) > 1 && array.Length > 1)
                {
                    computerKey = array[1].ToString();
                }
                // email is taken from the fifth segment, and only when at least five segments
                // exist.
                if (array.GetLength(0) > 1 && array.Length > 4)
                {
                    email = array[4].ToString();
                }
            }
            // Returns true when at least one of the two keys is non-empty.
            if (activationKey.Length <= 0 && computerKey.Length <= 0)
            {
                return false;
            }
            return true;
        }
    }
}
