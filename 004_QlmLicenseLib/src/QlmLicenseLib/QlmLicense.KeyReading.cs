/*
 * Keeps the license keys for one product, stored under its guid, in one of three places picked by
 * storeKeysTo: an IsStore file, the Windows registry through IsRegistryStore, or a common-data
 * file through IsCommonStore. The main entry holds text of the form
 * activationKey;computerKey;email, and related entries are kept under the guid plus the suffixes
 * -floating, -data and -proxy. The delete methods clear these entries, and DeleteKeysEx can
 * instead keep one key by reading the entry through ReadKeys and writing a shorter value back.
 * Under ExternalWS_V3, values are encrypted with wsUtils on write and decrypted on read. The file
 * also checks settings files or text against RsaPublicKey and passes Timeout through to wsUtils.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// delete registry keys / files to revert back to non-activated state
        /// </summary>
        public virtual void DeleteKeys()
        {
            // Takes the error text from every store call and is never checked, so this overload
            // reports nothing.
            string str;
            if (storeKeysTo == EStoreKeysTo.EIsFile)
            {
                // The main entry and the floating entry are separate stores, so each one needs its
                // own ClearData call.
                IsStore.ClearData(guid, StoreKeysOptions, out str);
                IsStore.ClearData(guid + "-floating", StoreKeysOptions, out str);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // Off Windows, the method returns here, before the -data entry below is cleared.
                if (!OperatingSystem.IsWindows())
                    return;

                IsRegistryStore.RemoveRegistryValue(guid, overrideKeyStoreRegistry, StoreKeysOptions, out str);
                IsRegistryStore.RemoveRegistryValue(guid + "-floating", overrideKeyStoreRegistry, StoreKeysOptions, out str);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string path = GetIsCommonStoreApplicationFolder();
                string filename = GetLicenseFileName();
                IsCommonStore.ClearData(path, filename, out str);
                // The floating license in common data is its own file, named from
                // license-floating.dat, in the same folder.
                filename = GetLicenseFileName("license-floating.dat");
                IsCommonStore.ClearData(path, filename, out str);
            }
            // The -data entry always goes through IsStore, whatever storeKeysTo is set to.
            IsStore.ClearData(guid + "-data", StoreKeysOptions, out str);
            if (DownloadLicenseFile)
            {
                // Only the call runs; the location it puts out is thrown away.
                GetLicenseLocation(out string licenseLocation);
            }
        }

        /// <summary>
        /// delete registry keys / files to revert back to non-activated state
        /// </summary>
        public virtual bool DeleteKeys(out string errorMessage)
        {
            errorMessage = string.Empty;
            // Starts false, so a storeKeysTo value with no branch of its own returns false.
            var bResult = false;

            if (storeKeysTo == EStoreKeysTo.EIsFile)
            {
                bResult = IsStore.ClearData(guid, StoreKeysOptions, out errorMessage);
                // With &=, both the main and the floating entry must clear for a true result, and
                // errorMessage keeps only the text from the second call.
                bResult &= IsStore.ClearData(guid + "-floating", StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (!OperatingSystem.IsWindows())
                    return false;

                bResult = IsRegistryStore.RemoveRegistryValue(guid, overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                bResult &= IsRegistryStore.RemoveRegistryValue(guid + "-floating", overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string path = GetIsCommonStoreApplicationFolder();
                string filename = GetLicenseFileName();
                // Only the main common-data file is cleared here, and its result is not stored in
                // bResult, so this branch returns false.
                IsCommonStore.ClearData(path, filename, out errorMessage);
            }
            // The -data entry writes its error to a separate variable, so it never changes
            // errorMessage or the return value.
            IsStore.ClearData(guid + "-data", StoreKeysOptions, out string errorMessage2);
            return bResult;
        }

        /// <summary>
        /// Deletes computer / activation / proxy settings 
        /// </summary>
        /// <param name="deleteActivationKey"></param>
        /// <param name="deleteComputerKey"></param>
        /// <param name="deleteProxySettings"></param>
        /// <returns></returns>
        public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out string errorMessage)
        {
            errorMessage = string.Empty;
            // With both key flags false, nothing sets this to true, and the &= for floating
            // settings can only keep it false, so clearing only floating or proxy settings returns
            // false.
            var bResult = false;

            if (storeKeysTo == EStoreKeysTo.EIsFile)
            {
                // With both keys chosen, the whole entry is removed. With just one chosen, the
                // entry is read and written again without that key.
                if (deleteActivationKey & deleteComputerKey)
                {
                    bResult = IsStore.ClearData(guid, StoreKeysOptions, out errorMessage);
                }
                else if (deleteActivationKey | deleteComputerKey)
                {
                    string returnStr = string.Empty;
                    string str2 = string.Empty;
                    string encryptText = string.Empty;
                    // ReadKeys returns only the first two fields, so any email in the stored text
                    // is lost when it is written back.
                    this.ReadKeys(ref returnStr, ref str2);

                    if (!string.IsNullOrEmpty(returnStr) || !string.IsNullOrEmpty(str2))
                    {
                        if (deleteActivationKey)
                        {
                            // Dropping the activation key writes the computer key plus a
                            // semicolon; with AK1 and CK1 read, the new text is CK1;.
                            encryptText = string.Format("{0};", str2);
                        }
                        else if (deleteComputerKey)
                        {
                            // Dropping the computer key writes the activation key by itself; with
                            // AK1 and CK1 read, the new text is AK1.
                            encryptText = string.Format("{0}", returnStr);
                        }
                        // Nothing is written if the read gave back two empty keys, and bResult
                        // then stays false.
                        bResult = IsStore.WriteData(guid, encryptText, storeKeysOption, out bool regKey32, out bool regKey64, out errorMessage);
                    }
                }
                // Runs whatever the key flags are, but it is combined with &=, so it can only
                // lower the result.
                if (deleteFloatingSettings)
                    bResult &= IsStore.ClearData(guid + "-floating", StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // Off Windows, this returns before the proxy settings at the end of the method are
                // cleared.
                if (!OperatingSystem.IsWindows())
                    return false;

                if (deleteActivationKey & deleteComputerKey)
                {
                    bResult = IsRegistryStore.RemoveRegistryValue(guid, overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                }
                else if (deleteActivationKey | deleteComputerKey)
                {
                    string returnStr = string.Empty;
                    string str2 = string.Empty;
                    string encryptText = string.Empty;
                    this.ReadKeys(ref returnStr, ref str2);

                    if (!string.IsNullOrEmpty(returnStr) || !string.IsNullOrEmpty(str2))
                    {
                        if (deleteActivationKey)
                        {
                            encryptText = string.Format("{0};", str2);
                        }
                        else if (deleteComputerKey)
                        {
                            encryptText = string.Format("{0}", returnStr);
                        }

                        // This must match ReadKeysEx, which decrypts registry text under
                        // ExternalWS_V3, or the value written back could not be read again.
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.ExternalWS_V3)
                        {
                            LogEvent(ET0.EventType_Debug, ET1.ActivationKeyStore, "DownloadLicenseFromWebService", QlmResourceStrings.DownloadLicenseKeyStoreEncryptionDone);
                            encryptText = this.wsUtils.Encrypt(encryptText, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        }
                        // The shortened value replaces the registry value under guid, and
                        // write32bitRegistryEntries controls whether 32-bit registry entries are
                        // written too.
                        bResult = IsRegistryStore.AddRegistryValue(guid, encryptText, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, out var regKey32, out var regKey64, out errorMessage);
                    }
                }
                if (deleteFloatingSettings)
                    bResult &= IsRegistryStore.RemoveRegistryValue(guid + "-floating", overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);

            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string application = GetIsCommonStoreApplicationFolder();
                string filename1 = GetLicenseFileName();
                // Same rules as the two branches above, applied to the main common-data file.
                if (deleteActivationKey & deleteComputerKey)
                {
                    bResult = IsCommonStore.ClearData(application, filename1, out errorMessage);
                }
                else if (deleteActivationKey | deleteComputerKey)
                {
                    string returnStr = string.Empty;
                    string computerKey1 = string.Empty;
                    string encryptText = string.Empty;
                    this.ReadKeys(ref returnStr, ref computerKey1);

                    if (!string.IsNullOrEmpty(returnStr) || !string.IsNullOrEmpty(computerKey1))
                    {
                        if (deleteActivationKey)
                        {
                            encryptText = string.Format("{0};", computerKey1);
                        }
                        else if (deleteComputerKey)
                        {
                            encryptText = string.Format("{0}", returnStr);
                        }

                        // Common data is encrypted only under ExternalWS_V3, which matches how
                        // ReadKeysEx decrypts it.
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.ExternalWS_V3)
                        {
                            LogEvent(ET0.EventType_Debug, ET1.ActivationKeyStore, "DownloadLicenseFromWebService", QlmResourceStrings.DownloadLicenseKeyStoreEncryptionDone);
                            encryptText = this.wsUtils.Encrypt(encryptText, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        }

                        bResult = IsCommonStore.WriteData(application, filename1, encryptText, out errorMessage);
                    }
                }
                if (deleteFloatingSettings)
                {
                    // The floating common-data file is cleared only when asked for, unlike in
                    // DeleteKeys.
                    string filename2 = GetLicenseFileName("license-floating.dat");
                    bResult &= IsCommonStore.ClearData(application, filename2, out errorMessage);
                }
            }
            // Proxy settings always go through IsStore, and their result never affects the return
            // value.
            if (deleteProxySettings)
                IsStore.ClearData(guid + "-proxy", StoreKeysOptions, out string errorMessage2);
            return bResult;
        }

        /// <summary>
        /// Read the keys from the store using stored configuration. ActivationKey property might be empty and it is ok
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
        {
            string email = string.Empty;
            // The email is read into a local and thrown away.
            return this.ReadKeysEx(ref activationKey, ref computerKey, ref email);
        }

        /// <summary>
        /// Reads the store picked by storeKeysTo, decrypts the text where needed, and splits it
        /// into activation key, computer key and email. Returns true if at least one of the two
        /// keys is not empty.
        /// </summary>
        public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
        {
            string str = default;
            // bResult is never set to false, so the & below only tests the store kind.
            var bResult = true;
            // Both keys are reset first, so a read that fails leaves them empty. The email is not
            // reset and keeps what the caller passed in unless a third field is found.
            activationKey = string.Empty;
            computerKey = string.Empty;
            str = string.Empty;
            if (this.storeKeysTo == EStoreKeysTo.EIsFile)
            {
                LogEvent(ET0.EventType_Debug, ET1.ReadKeysFile, "ReadKeys", string.Format("Reading contents of license file {0}", (object)this.guid));
                str = IsStore.ReadData(this.guid, favorMachineLevelLicenseKey, readPreviousVersionKeys);
            }
            else
            {
                if (this.storeKeysTo == EStoreKeysTo.ERegistry & bResult)
                {
                    if (!OperatingSystem.IsWindows())
                        return false;

                    else
                    {
                        LogEvent(ET0.EventType_Debug, ET1.ReadKeysRegistry, "ReadKeys", string.Format("Reading Registry {0}", (object)this.guid));
                        str = IsRegistryStore.GetRegistryValue(this.guid, this.favorMachineLevelLicenseKey, this.overrideKeyStoreRegistry);
                        // Registry text is decrypted under ExternalWS_V3, or when
                        // ReadKeysTryDecryptFirst is set under any algorithm.
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.ExternalWS_V3 || ReadKeysTryDecryptFirst)
                        {
                            LogEvent(ET0.EventType_Debug, ET1.ReadKeysDecrypt, "ReadKeys", string.Format("Trying to Decrypt Registry Value"));
                            string encryptOutput = string.Empty;
                            string errMsg = string.Empty;
                            // If decryption fails and only ReadKeysTryDecryptFirst asked for it,
                            // the raw registry text is kept, so values stored without encryption
                            // can still be read.
                            if (wsUtils.Decrypt(str, wsUtils.CommunicationEncryptionKey, encryptionEncoding, ref encryptOutput, ref errMsg))
                            {
                                str = encryptOutput;
                                LogEvent(ET0.EventType_Debug, ET1.ReadKeysDecrypted, "ReadKeys", string.Format("Registry contents {0}", str));
                            }
                            else if (encryptionAlgorithm == QlmEncryptionAlgorigthm.ExternalWS_V3)
                            {
                                // Under ExternalWS_V3, text that cannot be decrypted counts as
                                // empty, so the method returns false.
                                LogEvent(ET0.EventType_Error, ET1.ReadKeysDecryptFailed, "ReadKeys", string.Format("failed to decrypt data {0}", str));
                                str = string.Empty;
                            }
                        }
                    }
                }
                else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
                {
                    LogEvent(ET0.EventType_Debug, ET1.ReadKeysCommonData, "ReadKeys", "Reading Common Data file");
                    string application = GetIsCommonStoreApplicationFolder();
                    string filename = GetLicenseFileName();
                    str = IsCommonStore.ReadData(application, filename);
                    // Common-data text is decrypted only under ExternalWS_V3, and a failed decrypt
                    // empties it.
                    if (encryptionAlgorithm == QlmEncryptionAlgorigthm.ExternalWS_V3)
                    {
                        LogEvent(ET0.EventType_Debug, ET1.ReadKeysCommonDataDecrypt, "ReadKeys", string.Format("Trying to Decrypt Registry Value"));
                        string encryptOutput = string.Empty;
                        string errMsg = string.Empty;
                        if (wsUtils.Decrypt(str, wsUtils.CommunicationEncryptionKey, encryptionEncoding, ref encryptOutput, ref errMsg))
                        {
                            str = encryptOutput;
                            LogEvent(ET0.EventType_Debug, ET1.ReadKeysCommonDataDecrypted, "ReadKeys", string.Format("Registry contents {0}", str));
                        }
                        else
                        {
                            LogEvent(ET0.EventType_Error, ET1.ReadKeysCommonDataDecryptFailed, "ReadKeys", string.Format("failed to decrypt data {0}", str));
                            str = string.Empty;
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(str))
            {
                // Split on semicolons: AK;CK;a@b gives activation key AK, computer key CK and
                // email a@b. AK alone gives only an activation key, and ;CK gives only a computer
                // key.
                string[] strArray = str.Split(';');
                if (strArray.GetLength(0) > 0)
                    activationKey = strArray[0].ToString();
                // For this one-dimensional array GetLength(0) equals Length, so each pair of
                // checks is really one bounds check.
                if ((strArray.Length > 1) && (strArray.GetLength(0) > 1))
                    computerKey = strArray[1].ToString();
                if (strArray.GetLength(0) > 1 && strArray.Length > 2)
                    email= strArray[2].ToString();
            }
            // Returns false only when both keys are empty, so a store holding only a computer key
            // still counts as read.
            if (activationKey.Length <= 0)
            {
                if (computerKey.Length <= 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// validates a settings.xml file.
        /// </summary>
        /// <param name="settingsFile">file path</param>
        /// <param name="errorMessage"></param>
        public virtual bool ValidateSettingsFile(string settingsFile, out string errorMessage)
        {
            string content = default;
            bool bResult = false;

            errorMessage = string.Empty;
            try
            {
                LogEvent(ET0.EventType_Debug, ET1.QlmLicenseValidation, "ValidateSettingsFile", string.Format("Calling ValidateSettingsFile {0} {1}", settingsFile,RsaPublicKey));
                // Environment variables written in the %NAME% form in the path are expanded before
                // the file is opened.
                settingsFile = System.Environment.ExpandEnvironmentVariables(settingsFile);
                // The file is read as UTF-8 text, and this text is what the signature is checked
                // against.
                content = File.ReadAllText(settingsFile, Encoding.UTF8);
                // The signature is checked against RsaPublicKey, and the error text from
                // ValidateSignature is returned to the caller.
                bResult = ValidateSignature(content, RsaPublicKey, out errorMessage);
                if (!bResult)
                {
                    LogEvent(ET0.EventType_Error, ET1.SignatureInvalid, "ValidateSettingsFile", string.Format("ValidateSettingsFile {0} {1} {2}", settingsFile, RsaPublicKey,errorMessage));
                }

            } catch (Exception ex)
            {
                // Errors such as a missing file or an unreadable path end up here; the method
                // returns false, with the exception message as errorMessage.
                LogEvent(ET0.EventType_Error, ET1.SignatureError, "ValidateSettingsFile", string.Format("ValidateSettingsFile {0} {1} Exception: {2} ERR: {3}", settingsFile, RsaPublicKey, ex.Message, errorMessage));
                errorMessage = ex.Message;
            }

            return bResult;
        }

        /// <summary>
        /// validates a settings.xml file.
        /// </summary>
        /// <param name="settingsContent">string represeting content of a settings.xml file</param>
        /// <param name="errorMessage"></param>
        public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
        {
            string content = default;
            bool bResult = false;

            errorMessage = string.Empty;
            try
            {
                // A leading byte-order mark is stripped before the signature check.
                if (QlmXmlUtils.HasBOM(settingsContent, out Encoding encoding))
                {
                    //Remove BOM
                    content = Encoding.UTF8.GetString(encoding.GetPreamble());
                    // The number of characters removed is the length of the encoding's preamble
                    // decoded as UTF-8; for a UTF-8 BOM that is the single character U+FEFF.
                    settingsContent = settingsContent.Remove(0, content.Length);
                    // Substring(0,100) throws when fewer than 100 characters remain, and the catch
                    // below then returns false with that exception's message.
                    LogEvent(ET0.EventType_Debug, ET1.SettingsContentBom, "ValidateSettingsContent", settingsContent.Substring(0,100));
                }
                bResult = ValidateSignature(settingsContent, RsaPublicKey, out errorMessage);
                if (!bResult)
                {
                    LogEvent(ET0.EventType_Error, ET1.SettingsContentSignatureInvalid, "ValidateSettingsContent", string.Format("ValidateSettingsContent Failed with {0} {1}", RsaPublicKey, errorMessage));
                }
            }
            catch (Exception ex)
            {
                LogEvent(ET0.EventType_Error, ET1.SettingsContentSignatureError, "ValidateSettingsContent", string.Format("ValidateSettingsContent Failed with Exception {0} {1} {2}", RsaPublicKey, ex.Message,errorMessage));
                // The exception message replaces any error text from ValidateSignature.
                errorMessage = ex.Message;
            }

            return bResult;
        }
        /// <summary>
        /// Read the keys from the store using stored configuration. ActivationKey property might be empty and it is ok
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        public bool  ReadKeysV3(ref string activationKey, ref string computerKey)
        {
            string result = default;
            activationKey = string.Empty;
            computerKey = string.Empty;
            result = IsStore.ReadDataV3(guid);

            if ( !string.IsNullOrEmpty(result))
            {
                string[] strArray = result.Split(';');
                if (strArray.GetLength(0) > 0)
                    activationKey = strArray[0].ToString();
                if ((strArray.Length > 1) && (strArray.GetLength(0) > 1))
                    computerKey = strArray[1].ToString();
            }
            // As in ReadKeysEx, false is returned only when both keys are empty.
            if (activationKey.Length <= 0)
            {
                if ((computerKey.Length <= 0))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Has no storage of its own; getting and setting go straight to wsUtils.Timeout.
        /// </summary>
        public int Timeout
        {
            get
            {
                return wsUtils.Timeout;
            }
            set
            {
                this.wsUtils.Timeout = value;
            }    
        }
    }
}
