/*
 * Stores, reads and deletes a product's activation key and computer key in one of three places,
 * chosen by storeKeysTo: a file store keyed by the product guid, the Windows registry, or a
 * common-data folder file. Floating-license and proxy data are kept in entries beside the main key
 * entry, so the delete methods clear those as well. Keys are held as one semicolon-joined string,
 * which the read methods split and the partial deletes rebuild; the registry and common-data paths
 * may hold it encrypted. Signed settings files and XML are validated or loaded, pings can be
 * bounded by a timeout, and feature bit arrays convert to and from text.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading.Tasks;
using System.Xml;


namespace QlmLicenseLib
{
    /// <summary>
    /// Summary description for QlmLicense.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <remarks>(Back compatible) Deletes the activation key and computer key from the key store</remarks>
        public virtual void DeleteKeys()
        {
            int results = 1;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                // Messages from the store are discarded through out _, so this overload never
                // reports a failure to its caller.
                IsStore.ClearData(guid, StoreKeysOptions, out _);

                // The floating entry sits under the product guid with a ".floating" suffix.
                // Clearing the main entry alone leaves any floating license data in place.
                IsStore.ClearData(guid + ".floating", StoreKeysOptions, out _);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // The registry store is Windows-only. On any other platform the method returns
                // here, so the proxy entry and the license file handled below are left in place.
                if (System.OperatingSystem.IsWindows())
                {
                    if (results == 1)
                    {
                        RegistryStore.DeleteStoredKeys(guid, overrideKeyStoreRegistry, StoreKeysOptions, out _);

                        // In the registry the floating data is a "\floating" subkey under the
                        // guid, not the ".floating" suffix that the file store uses.
                        RegistryStore.DeleteStoredKeys(guid + "\\floating", overrideKeyStoreRegistry, StoreKeysOptions, out _);
                    }
                }
                else
                {
                    return;
                }
            }

            //Common data
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                // The common-data store addresses an entry by folder and file name, not by guid.
                // The floating data sits in a sibling file whose name comes from
                // GetFileNameWithSuffix.
                string appName = GetStoreKeysCommonDataFolderPath();
                string keyPath = GetStoreKeysCommonDataFileName();
                IsCommonStore.ClearData(appName, keyPath, out _);

                //Common data floating license
                keyPath = GetFileNameWithSuffix("floating");
                IsCommonStore.ClearData(appName, keyPath, out _);
            }
            // Proxy settings always live in IsStore under guid + ".proxy", whatever storeKeysTo is
            // set to. This clear therefore runs for every store type that reaches this point.
            IsStore.ClearData(guid + ".proxy", StoreKeysOptions, out _);
            // Remove the license files
            if (DownloadLicenseFile)
            {
                string licenseFile;
                // The path of the deleted file comes back through the out parameter and is not
                // used here.
                DeleteLicenseFile(out licenseFile);
            }
        }

        /// <remarks>Deletes the activation key and computer key from the key store</remarks>
        public virtual bool DeleteKeys(out string errorMessage)
        {
            // errorMessage starts empty. Each later store call overwrites it, so only the message
            // from the last call made survives.
            errorMessage = string.Empty;
            bool result = false;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                // The main and floating entries are both cleared. &= makes the result true only
                // when both clears succeed.
                result = IsStore.ClearData(guid, StoreKeysOptions, out errorMessage);

                result &= IsStore.ClearData(guid + ".floating", StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (System.OperatingSystem.IsWindows())
                {
                    result = RegistryStore.DeleteStoredKeys(guid, overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);

                    result &= RegistryStore.DeleteStoredKeys(guid + "\\floating", overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                }
                else
                {
                    // Non-Windows registry requests return false at once, and the proxy entry
                    // below is left untouched.
                    return false;
                }
            }

            //Common data
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string appName = GetStoreKeysCommonDataFolderPath();
                string keyPath = GetStoreKeysCommonDataFileName();
                IsCommonStore.ClearData(appName, keyPath, out errorMessage);
            }

            // The proxy clear runs after the key deletes, but its outcome is not part of the
            // returned value.
            IsStore.ClearData(guid + ".proxy", StoreKeysOptions, out _);

            return result;
        }

        /// <remarks>Deletes the activation key and\or computer key from the key store</remarks>
        public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out string errorMessage)
        {
            // Each store type follows the same pattern. Deleting both keys removes the whole
            // entry. Deleting one key rewrites the entry so that only the other key remains.
            errorMessage = string.Empty;
            bool result = false;
            if (storeKeysTo == EStoreKeysTo.EFile)
            { 
                // With both flags set, the whole guid entry is removed instead of being rewritten.
                if (deleteActivationKey == true && deleteComputerKey == true)
                {
                    result = IsStore.ClearData(guid, StoreKeysOptions, out errorMessage);
                }
                else if (deleteActivationKey == true || deleteComputerKey == true)
                {
                    // To delete just one key, the current pair is read back and the entry is
                    // overwritten with an empty slot where the deleted key was. Any third field,
                    // such as the email that ReadKeysEx can return, is not carried into the new
                    // value.
                    string activationKey = string.Empty;
                    string computerKey = string.Empty;
                    string keyData = string.Empty;

                    // Read the keys first and preserve the one that will be saved
                    ReadKeys(ref activationKey, ref computerKey);
                    // If neither key is stored there is nothing to keep. No write happens, and
                    // result stays false.
                    if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                    {
                        if (deleteActivationKey == true)
                        {
                            // The leading semicolon keeps the computer key in the second slot that
                            // ReadKeysEx splits out. For example, stored "AK;CK" becomes ";CK",
                            // which reads back as activation "" and computer "CK".
                            keyData = string.Format(";{0}", computerKey);
                        }
                        else if (deleteComputerKey == true)
                        {
                            // The trailing semicolon keeps the activation key in the first slot.
                            // For example, stored "AK;CK" becomes "AK;", which reads back as
                            // activation "AK" and computer "".
                            keyData = string.Format("{0};", activationKey);
                        }

                        result = IsStore.WriteData(guid, keyData, storeKeysOption, out _, out _, out errorMessage);
                    }
                }
                // The floating result is combined with result by &=, so the return is true only
                // when this step and the key step above both succeeded.
                if (deleteFloatingSettings == true)
                {
                    // This clears guid + ".floating", the name StoreCookie writes in the file store.
                    result &= IsStore.ClearData(guid + ".floating", StoreKeysOptions, out errorMessage);
                }
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (System.OperatingSystem.IsWindows())
                {
                    if (deleteActivationKey == true && deleteComputerKey == true)
                    {
                        result = RegistryStore.DeleteStoredKeys(guid, overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                    }
                    else if (deleteActivationKey == true || deleteComputerKey == true)
                    {
                        string activationKey = string.Empty;
                        string computerKey = string.Empty;
                        string keyData = string.Empty;

                        // Read the keys first and preserve the one that will be saved
                        ReadKeys(ref activationKey, ref computerKey);
                        if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                        {
                            if (deleteActivationKey == true)
                            {
                                keyData = string.Format(";{0}", computerKey);
                            }
                            else if (deleteComputerKey == true)
                            {
                                keyData = string.Format("{0};", activationKey);
                            }

                            // save encrypted
                            if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                            {
                                // When the algorithm is Aes, the rewritten pair is encrypted with
                                // the communication key before storing, which matches the
                                // decryption that ReadKeysEx tries on registry data. With any
                                // other algorithm the plain "AK;" or ";CK" form is stored.
                                LogEvent((int)EventLogEntryType.Information, 66, THIS_MODULE, string.Format("DeleteKeysEx - Encrypted"));
                                keyData = wsUtils.BuildEncryptedArgs(keyData, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                            }
                            // StoreKeys writes the value across the registry view chosen by
                            // write32bitRegistryEntries and overrideKeyStoreRegistry. Its two
                            // status outputs are discarded.
                            result = RegistryStore.StoreKeys(guid, keyData, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, out _, out _, out errorMessage);
                        }
                    }
                    if (deleteFloatingSettings == true)
                    {
                        result &= RegistryStore.DeleteStoredKeys(guid + "\\floating", overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                    }
                }
                else
                {
                    return false;
                }
            }

            //Common data
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string appName = GetStoreKeysCommonDataFolderPath();
                string keyPath = GetStoreKeysCommonDataFileName();
                if (deleteActivationKey == true && deleteComputerKey == true)
                {
                    result = IsCommonStore.ClearData(appName, keyPath, out errorMessage);
                }
                else if (deleteActivationKey == true || deleteComputerKey == true)
                {
                    string activationKey = string.Empty;
                    string computerKey = string.Empty;
                    string keyData = string.Empty;

                    // Read the keys first and preserve the one that will be saved
                    ReadKeys(ref activationKey, ref computerKey);
                    if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                    {
                        if (deleteActivationKey == true)
                        {
                            keyData = string.Format(";{0}", computerKey);
                        }
                        else if (deleteComputerKey == true)
                        {
                            keyData = string.Format("{0};", activationKey);
                        }

                        // save encrypted
                        if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        {
                            // The common-data path applies the same Aes rule as the registry path,
                            // so ReadKeysEx can decrypt what is written here.
                            LogEvent((int)EventLogEntryType.Information, 66, THIS_MODULE, string.Format("DeleteKeysEx - Encrypted"));
                            keyData = wsUtils.BuildEncryptedArgs(keyData, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        }
                        result = IsCommonStore.WriteData(appName, keyPath, keyData, out errorMessage);
                    }
                }

                //Common data floating license
                if (deleteFloatingSettings == true)
                {
                    // keyPath is reused and now points at the floating sibling file in the same
                    // common-data folder.
                    keyPath = GetFileNameWithSuffix("floating");
                    result &= IsCommonStore.ClearData(appName, keyPath, out errorMessage);
                }
            }

            // The proxy clear is optional and runs for all store types. Its result is not folded
            // into the return value.
            if (deleteProxySettings == true)
            {
                IsStore.ClearData(guid + ".proxy", StoreKeysOptions, out _);
            }
            return result;
        }

        /// <remarks>Reads the software keys from the key store</remarks>
        public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
        {
            // ReadKeysEx needs a third ref argument for the email. A throwaway local takes it, and
            // the value is dropped.
            var _ = string.Empty;
            bool result = ReadKeysEx(ref activationKey, ref computerKey, ref _);
            return result;
        }

        /// <remarks>Reads the software keys from the key store</remarks>
        public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
        {
            // Both key outputs are reset first, so any failure path leaves them empty. The email
            // argument is not reset and keeps the caller's value unless a third field is found.
            activationKey = string.Empty;
            computerKey = string.Empty;

            string data = string.Empty;
            bool executed = true;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                LogEvent((int)EventLogEntryType.Information, 70, THIS_MODULE, string.Format("Reading keys from file {0}.", guid));
                // The file store read takes favorMachineLevelLicenseKey and
                // readPreviousVersionKeys to decide which stored copy to return. No decryption is
                // attempted on this path in this method.
                data = IsStore.ReadData(guid, favorMachineLevelLicenseKey, readPreviousVersionKeys);
            }
            else if ((storeKeysTo == EStoreKeysTo.ERegistry) && (executed == true))
            {
                if (System.OperatingSystem.IsWindows())
                {
                    LogEvent((int)EventLogEntryType.Information, 75, THIS_MODULE, string.Format("Reading keys from registry {0}.", guid));
                    // ReadValueAcrossViews looks up the guid value in the registry, using
                    // favorMachineLevelLicenseKey and overrideKeyStoreRegistry to pick where to
                    // look.
                    data = RegistryStore.ReadValueAcrossViews(guid, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);
                    // A decrypt is tried when the algorithm is Unknown, or always when
                    // TryDecryptKeysFirst is set. With any other algorithm and the flag off, the
                    // registry value is used as read.
                    if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Unknown || TryDecryptKeysFirst)
                    {
                        LogEvent((int)EventLogEntryType.Information, 80, THIS_MODULE, string.Format("ReadKeys - Encrypted"));
                        string decrypted = string.Empty;
                        string oldKey = string.Empty;
                        if (wsUtils.TryDecryptResponse(data, wsUtils.CommunicationEncryptionKey, encryptionEncoding, ref decrypted, ref oldKey))
                        {
                            data = decrypted;
                            LogEvent((int)EventLogEntryType.Information, 85, THIS_MODULE, "ReadKeys - Decrypted data.");
                        }
                        else
                        {
                            // A failed decrypt empties the data only when Aes is the configured
                            // algorithm. For Unknown, the raw value is kept and parsed as plain
                            // "AK;CK" text.
                            if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                            {
                                LogEvent((int)EventLogEntryType.Error, 90, THIS_MODULE, string.Format("ReadKeys - Failed to decrypt data: {0}", data));
                                data = string.Empty;
                            }
                        }
                    }
                }
            }

            //Common data
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                LogEvent((int)EventLogEntryType.Information, 405, THIS_MODULE, string.Format("Reading keys from commonData."));

                string appName = GetStoreKeysCommonDataFolderPath();
                string keyPath = GetStoreKeysCommonDataFileName();
                data = IsCommonStore.ReadData(appName, keyPath);

                // Common-data values are decrypted only when the algorithm is Aes. Any decrypt
                // failure then discards the value, so both keys come back empty.
                if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    LogEvent((int)EventLogEntryType.Information, 410, THIS_MODULE, string.Format("ReadKeys - Encrypted"));
                    string decrypted = string.Empty;
                    string oldKey = string.Empty;
                    if (wsUtils.TryDecryptResponse(data, wsUtils.CommunicationEncryptionKey, encryptionEncoding, ref decrypted, ref oldKey))
                    {
                        data = decrypted;
                        LogEvent((int)EventLogEntryType.Information, 415, THIS_MODULE, "ReadKeys - Decrypted data.");
                    }
                    else
                    {
                        LogEvent((int)EventLogEntryType.Error, 420, THIS_MODULE, string.Format("ReadKeys - Failed to decrypt data: {0}", data));
                        data = string.Empty;
                    }
                }
            }

            if (!string.IsNullOrEmpty(data))
            {
                // The stored form is "activation;computer;email". For example, "AK;CK;me" gives
                // activation "AK", computer "CK" and email "me", while "AK" alone gives activation
                // "AK" and leaves the computer key empty.
                string[] values = data.Split((char)';');
                if (values.GetLength(0) > 0)
                {
                    activationKey = values[0].ToString();
                    if (values.GetLength(0) > 1 && values.Length > 1)
                    {
                        computerKey = values[1].ToString();
                    }
                    // The email is written only when a third field exists. Otherwise the caller's
                    // value is left as it was.
                    if (values.GetLength(0) > 1 && values.Length > 2)
                    {
                        email = values[2].ToString();
                    }
                }
            }

            // Success means that at least one of the two keys is non-empty. An entry holding only
            // an email, such as ";;me", returns false even though the email was set.
            return (activationKey.Length > 0 || computerKey.Length > 0);
        }

        public virtual bool ValidateSettingsFile(string settingsFile, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                LogEvent((int)EventLogEntryType.Information, 301, THIS_MODULE, string.Format("ValidateSettingsFile: {0}, Pk: {1}", settingsFile, RsaPublicKey));

                // Environment variables in the path, such as %ProgramData%, are expanded before
                // the file is opened.
                settingsFile = Environment.ExpandEnvironmentVariables(settingsFile);

                //Read the settings file
                string contents = System.IO.File.ReadAllText(settingsFile, System.Text.Encoding.UTF8);
                // The whole file text is checked against RsaPublicKey by ValidateSignature. Read
                // errors, including a missing file, land in the catch and return false with the
                // exception message.
                result = ValidateSignature(contents, RsaPublicKey, out errorMessage);

                if( result == false)
                    LogEvent((int)EventLogEntryType.Error, 300, THIS_MODULE, string.Format("ValidateSettingsFile: {0}, Pk: {1}, Error: {2}", settingsFile, RsaPublicKey, errorMessage));
            }
            catch (Exception ex)
            {
                LogEvent((int)EventLogEntryType.Error, 305, THIS_MODULE, string.Format("ValidateSettingsFile: {0}, Pk: {1}, Exception: {2}, Error: {3}", settingsFile, RsaPublicKey, ex.Message, errorMessage));
                errorMessage = ex.Message;
            }

            return result;
        }

        public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                Encoding encoding;
                if (QlmXmlUtils.HasBOM(settingsContent, out encoding))
                {
                    // The preamble bytes are decoded as UTF-8 to learn how many characters the
                    // byte order mark takes in the string. That many characters are then cut from
                    // the front, so the signature is checked on the content without the mark.
                    string byteOrderMarkUtf8 = Encoding.UTF8.GetString(encoding.GetPreamble());
                    settingsContent = settingsContent.Remove(0, byteOrderMarkUtf8.Length);
                    LogEvent((int)EventLogEntryType.Information, 310, THIS_MODULE, "ValidateSettingsContent - removed BOM: " + settingsContent.Substring(0, Math.Min(100, settingsContent.Length)));
                }

                // Any exception, from the BOM handling or from ValidateSignature, is caught below.
                // In that case errorMessage holds the exception message and the method returns
                // false.
                result = ValidateSignature(settingsContent, RsaPublicKey, out errorMessage);

                if (result == false)
                    LogEvent((int)EventLogEntryType.Error, 290, THIS_MODULE, string.Format("ValidateSettingsContent. Pk: {0}, Error: {1}", RsaPublicKey, errorMessage));
            }
            catch (Exception ex)
            {
                LogEvent((int)EventLogEntryType.Error, 295, THIS_MODULE, string.Format("ValidateSettingsContent. Pk: {0}, Exception: {1}, Error: {2}", RsaPublicKey, ex.Message, errorMessage));
                errorMessage = ex.Message;
            }
            return result;
        }

        /// <remarks>Reads the software keys from the key store</remarks>
        public bool ReadKeysV3(ref string activationKey, ref string computerKey)
        {
            activationKey = string.Empty;
            computerKey = string.Empty;

            // Only the file store is read here, through ReadDataV3 with the guid. storeKeysTo is
            // not consulted, and only the first two fields are split out; no email is returned.
            string data = IsStore.ReadDataV3(guid);
            if (!string.IsNullOrEmpty(data))
            {
                string[] values = data.Split((char)';');
                if (values.GetLength(0) > 0)
                {
                    activationKey = values[0].ToString();
                    if (values.GetLength(0) > 1)
                    {
                        computerKey = values[1].ToString();
                    }
                }
            }
            return (activationKey.Length > 0 || computerKey.Length > 0);
        }

        #region "Proxy Settings"
        public int Timeout
        {
            get
            {
                // The timeout lives in wsUtils, so it is shared with that helper's web service
                // calls. PingEx treats -1 as a request to ping synchronously with no bound.
                return wsUtils.Timeout;
            }
            set
            {
                wsUtils.Timeout = value;
            }
        }

        /// <remarks>Connects to a web service and waits for a reply from the server</remarks>
        public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
        {
            response = string.Empty;
            serverDate = DateTime.MinValue;

            if (string.IsNullOrEmpty(webServiceUrl))
            {
                // An empty URL falls back to DefaultWebServiceUrl. If that is also empty, the ping
                // is not tried and false is returned.
                webServiceUrl = this.DefaultWebServiceUrl;
            }

            // Validate the web service URL
            if (string.IsNullOrEmpty(webServiceUrl))
                return false;

            if (this.Timeout == -1)
            {
                return Ping(webServiceUrl, out response, out serverDate);
            }
            else
            {
                // The async ping is blocked on here with GetResult, so PingEx stays synchronous
                // for its callers. An exception raised by PingAsync is rethrown from this line.
                PingData data = PingAsync(webServiceUrl, this.Timeout).ConfigureAwait(false).GetAwaiter().GetResult();
                if (data != null)
                {
                    response = data.response;
                    serverDate = data.serverDate;
                    // The ping counts as successful only when the server supplied a date. A reply
                    // that leaves serverDate at DateTime.MinValue returns false, although response
                    // is still passed back.
                    return (data.serverDate == DateTime.MinValue) ? false : true;
                }
                else
                {
                    return false;
                }
            }
        }

        private void OnPingDoWork(object sender, DoWorkEventArgs e)
        {
            // Get the BackgroundWorker that raised this event.
            var worker = sender as System.ComponentModel.BackgroundWorker;

            // Do your lengthy stuff here -- this will happen
            // on a background worker thread
            PingData data = (PingData)e.Argument;
            // Ping fills the response and serverDate fields of the passed PingData through its out
            // parameters. The same object is then handed back as the worker result.
            Ping(data.webServiceUrl, out data.response, out data.serverDate);
            e.Result = data;
        }

        private void OnPingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == true)
            {
            }
            else if (e.Error != null)
            {
            }
            else
            {
            }
        }

        /// <remarks>Connects to a web service and waits for a reply from the server</remarks>
#nullable enable
        public async Task<PingData?> PingAsync(string webServiceUrl, int timeout)
        {
            // The timeout is taken as seconds. Task.WaitAsync throws a TimeoutException if
            // PingWithTimeoutAsync has not finished by then, and that exception propagates to the
            // caller instead of producing a null result.
            PingData? data = await PingWithTimeoutAsync(webServiceUrl, timeout).WaitAsync(TimeSpan.FromSeconds(timeout)).ConfigureAwait(false);

            return data;
        }
        #endregion

        #region "Multibyte"
        public bool EnableMultibyte
        {
            get
            {
                return enableMultibyte;
            }
            set
            {
                enableMultibyte = value;
            }
        }
        #endregion

        #region "Format control "
        public bool EnableClientLanguageDetection
        {
            get
            {
                return wsUtils.EnableClientLanguageDetection;
            }
            set
            {
                wsUtils.EnableClientLanguageDetection = value;
            }
        }

        public string CultureName
        {
            get
            {
                return wsUtils.CultureName;
            }
            set
            {
                wsUtils.CultureName = value;
            }
        }

        public string ClientIpAddress
        {
            get
            {
                return wsUtils.ClientIpAddress;
            }
            set
            {
                wsUtils.ClientIpAddress = value;
            }
        }
        #endregion

        #region Key properties
        /// <remarks><b> RSA Private Key </b></remarks>
        public string PrivateKey
        {
            [SecuritySafeCriticalAttribute]
            get
            {
                // Both RSA key properties read and write netLicenseMgr directly, so there is no
                // separate copy in this class to keep in sync.
                return netLicenseMgr.PrivateKey;
            }

            [SecuritySafeCriticalAttribute]
            set
            {
                netLicenseMgr.PrivateKey = value;
            }
        }

        /// <remarks><b> RSA Public Key </b></remarks>
        public string PublicKey
        {
            [SecuritySafeCriticalAttribute]
            get
            {
                return netLicenseMgr.PublicKey;
            }

            [SecuritySafeCriticalAttribute]
            set
            {
                netLicenseMgr.PublicKey = value;
            }
        }
        #endregion

        #region "Backawards compatibility"
        /// <remarks><b> Indicates the key backward compatability. (Default: false) </b></remarks>
        public bool BackwardCompatible
        {
            [SecuritySafeCriticalAttribute]
            get
            {
                return netLicenseMgr.BackwardCompatible;
            }

            [SecuritySafeCriticalAttribute]
            set
            {
                // The value is kept both in this class's field and in netLicenseMgr. The getter
                // reports only the netLicenseMgr copy.
                backwardCompatible = value;
                netLicenseMgr.BackwardCompatible = value;
            }
        }

        /// <remarks><b> Indicates if it should check and allow generic keys (Default: false) </b></remarks>
        public bool AllowGenericKeys
        {
            [SecuritySafeCriticalAttribute]
            get
            {
                return netLicenseMgr.AllowGenericKeys;
            }

            [SecuritySafeCriticalAttribute]
            set
            {
                netLicenseMgr.AllowGenericKeys = value;
            }
        }

        /// <remarks><b> Indicates evaluation status should be stored per user basis (Default: false) </b></remarks>
        public bool EvaluationPerUser
        {
            [SecuritySafeCriticalAttribute]
            get
            {
                if (System.OperatingSystem.IsWindows())
                {
                    return netLicenseMgr.EvaluationPerUser;
                }
                else
                {
                    return netLicenseMgr.EvaluationPerUser;
                }
            }

            [SecuritySafeCriticalAttribute]
            set
            {
                netLicenseMgr.EvaluationPerUser = value;
            }
        }

        /// <remarks><b> Indicates grace period to tolerate system-date tampering </b></remarks>
        public int DateTamperingGracePeriod
        {
            [SecuritySafeCriticalAttribute]
            get
            {
                // When license checking is disabled, the getter always reports 1 and the setter
                // ignores the new value.
                if (IsLicenseCheckEnabled)
                {
                    return netLicenseMgr.DateTamperingGracePeriod;
                }
                else
                {
                    return 1;
                }
            }

            [SecuritySafeCriticalAttribute]
            set
            {
                if (IsLicenseCheckEnabled)
                {
                    netLicenseMgr.DateTamperingGracePeriod = value;
                }
            }
        }
        #endregion

        #region "Web Service proxy access"
        public WebServiceCredentials WSCredentials
        {
            get
            {
                // Without a wsUtils instance, credentials read back as null and assignments are
                // silently dropped.
                if (wsUtils != null)
                {
                    return wsUtils.WSCredentials;
                }
                return null;
            }
            set
            {
                if (wsUtils != null)
                {
                    wsUtils.WSCredentials = value;
                }
            }
        }
        #endregion

        #region "Utility functions"
        /// <remarks>Compare two feature arrays</remarks>
        public bool CompareFeatures(int[] features1, int[] features2)
        {
            // Arrays of different lengths compare unequal. Otherwise the elements are compared in
            // order, and the first mismatch returns false.
            if ((features1 == null && features2 != null) || 
                (features1 != null && features2 == null) ||
                (features1.Length != features2.Length))
            return false;
            else
            {
                for (int X = 0; X < features1.Length; ++X)
                {
                    if (features1[X] != features2[X])
                        return false;
                }

                return true;
            }
        }

        /// <remarks>Converted a feature array to string</remarks>
        public string ConvertFeaturesToString(int[] features)
        {
            string featureList = string.Empty;

            if (features == null)
                return string.Empty;

            // Inspect each group for 8 features
            try
            {
                // Only the first four groups are examined. Each group is ANDed with the eight
                // FEATURES masks, and the matching masks are summed into fets. An array shorter
                // than four throws inside the try, and the exception is swallowed, so only the
                // groups already built are returned.
                for (int X = 0; X < 4; X++)
                {
                    int fets = 0;
                    for (int Y = 0; Y < 8; Y++)
                    {
                        if ((features[X] & FEATURES[Y]) == FEATURES[Y])
                            fets = fets + FEATURES[Y];
                    }
                    // Groups with no matching bits add nothing to the string, so an all-zero array
                    // gives an empty string.
                    if (fets > 0)
                        featureList += BuildFeatureString(X.ToString(), fets.ToString());
                }
            }
            catch
            {
            }

            return featureList;
        }

        /// <remarks>Convert feature ids to array</remarks>
        public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
        {
            int[] features = new int[4];
            Char[] numSeparators = { ',', ';' };
            Char[] idSeparators = { ':' };
            featureSet = -1;
            featureID = -1;

            if (!string.IsNullOrEmpty(featureString))
            {
                // Entries are split on ',' or ';', and each entry is split on ':' into a set
                // number and an ID. The first entry that parses both numbers wins. For example,
                // "x,2:8" skips "x" and returns set 2 and ID 8.
                string[] farray = featureString.Split(numSeparators, StringSplitOptions.RemoveEmptyEntries);
                foreach (string val in farray)
                {
                    try
                    {
                        string[] featureGroup = val.Split(idSeparators, StringSplitOptions.RemoveEmptyEntries);
                        // featureSet is assigned before featureID is parsed. An entry like "3"
                        // with no ID therefore leaves featureSet at 3 even when no entry succeeds
                        // and the method returns false.
                        featureSet = Convert.ToInt32(featureGroup[0]);
                        featureID = Convert.ToInt32(featureGroup[1]);

                        return true;
                    }
                    catch
                    {
                    }
                }
            }
            return false;
        }

        /// <remarks>Converts a feature string to an array</remarks>
        public int[] ConvertFeaturesToArray(string featureList)
        {
            // The result always has four groups. Each "set:bits" entry ORs its bits into that
            // group, so "0:1;0:2,1:4" gives groups 0 and 1 the values 3 and 4.
            int[] features = new int[4];
            Char[] numSeparators = { ',', ';' };
            Char[] idSeparators = { ':' };
            if (!string.IsNullOrEmpty(featureList))
            {
                string[] featureGroups = featureList.Split(numSeparators, StringSplitOptions.RemoveEmptyEntries);
                foreach (string val in featureGroups)
                {
                    try
                    {
                        string[] ids = val.Split(idSeparators, StringSplitOptions.RemoveEmptyEntries);
                        int featureSet = Convert.ToInt32(ids[0]);
                        int featureIndex = Convert.ToInt32(ids[1]);

                        // A set number outside 0 to 3, a missing ':' part or non-numeric text
                        // throws here. The catch skips that entry, and the others still apply.
                        features[featureSet] = features[featureSet] | featureIndex;
                    }
                    catch
                    {
                    }
                }
            }
            return features;
        }

        /// <remarks>Formats a license key to make it more readable and <br/> limits the length of each group of chars.</remarks>
        public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)
        {
            // The static and instance forms both hand the arguments to the same LicenseUtils
            // routine, so they produce the same output.
            return IsUtils.LicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }

        /// <remarks>Formats a license key to make it more readable and <br/> limits the length of each group of chars.</remarks>
        public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
        {
            return IsUtils.LicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }

        public bool IsUserAdministrator()
        {
            bool isAdmin;

            // Off Windows there is no Windows role check, so the user is reported as a
            // non-administrator.
            if (!System.OperatingSystem.IsWindows())
            {
                return false;
            }

            try
            {
                // The identity is disposed when the block exits. Any failure while getting it or
                // checking the role counts as not being an administrator.
                using var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                var principal = new System.Security.Principal.WindowsPrincipal(identity);
                isAdmin = principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException ex)
            {
                isAdmin = false;
            }
            catch (Exception ex)
            {
                isAdmin = false;
            }

            return isAdmin;
        }

        #endregion

        /// <remarks><b> An override value for the encryption key </b></remarks>
        public string OverrideEncryptionKey
        {
            get
            {
                return overrideEncryptionKey;
            }
            set
            {
                overrideEncryptionKey = value;
            }
        }
        /// <remarks><b> Maximum number of days a client can operate without checking-in </b></remarks>
        public int FloatingLicenseMaxOfflineDuration
        {
            get
            {
                return floatingLicenseMaxOfflineDuration;
            }
            set
            {
                floatingLicenseMaxOfflineDuration = value;
            }
        }

        /// <remarks><b> The path to the floating license sqlite database </b></remarks>
        public string FloatingLicenseDbPath
        {
            get
            {
                return floatingLicenseDbPath;
            }
            set
            {
                floatingLicenseDbPath = value;
            }
        }

        /// <remarks>Loads the license server connection settings from an xml string (copied from disk).</remarks>
        public void LoadSettingsXml(string settingsXml)
        {
            // A null or empty string is rejected with an exception before anything is parsed.
            if (string.IsNullOrEmpty(settingsXml))
                throw new Exception(string.Format("Error loading settings file. The settings file {0} is empty.", settingsXml));

            // Only the first 100 characters are logged, which keeps large settings documents out
            // of the event log.
            LogEvent((int)EventLogEntryType.Information, 270, THIS_MODULE, "LoadSettingsXml: " + settingsXml.Substring(0, Math.Min(100, settingsXml.Length)));
            Encoding encoding;
            if( QlmXmlUtils.HasBOM(settingsXml, out encoding))
            {
                string byteOrderMarkUtf8 = Encoding.UTF8.GetString(encoding.GetPreamble());
                // The byte order mark is cut by its character length after decoding as UTF-8, as
                // in ValidateSettingsContent. This happens before parsing so that LoadXml receives
                // text starting at the XML itself.
                settingsXml = settingsXml.Remove(0, byteOrderMarkUtf8.Length);
                LogEvent((int)EventLogEntryType.Information, 275, THIS_MODULE, "LoadSettingsXml - removed BOM: " + settingsXml.Substring(0, Math.Min(100, settingsXml.Length)));
            }

            XmlDocument docLoader = new XmlDocument();
            // With a null XmlResolver, references to external resources such as DTDs or entities
            // in the settings text are not fetched while loading.
            docLoader.XmlResolver = null;

            docLoader.LoadXml(settingsXml);
            LogEvent((int)EventLogEntryType.Information, 280, THIS_MODULE, "LoadSettingsXml: loaded document.");

            // Parsing is done here. Applying the values is left to the XmlDocument overload of
            // LoadSettings, which the file-based loader below also uses.
            LoadSettings(docLoader);
            LogEvent((int)EventLogEntryType.Information, 285, THIS_MODULE, "LoadSettingsXml: loaded settings.");
        }

        /// <remarks>Loads the license server connection settings from an xml file.</remarks>
        public void LoadSettings(string settingsXmlFile)
        {
            // Environment variables are expanded before the existence check, so a path such as
            // %ProgramData%\settings.xml is checked in its expanded form.
            settingsXmlFile = System.Environment.ExpandEnvironmentVariables(settingsXmlFile);
            //Validate the filename
            if (string.IsNullOrEmpty(settingsXmlFile) || !System.IO.File.Exists(settingsXmlFile))
            {
                var error = string.Format("Error loading settings file. The settings file {0} does not exist.", settingsXmlFile);
                LogEvent((int)EventLogEntryType.Error, 315, THIS_MODULE, error);
                throw new Exception(error);
            }

            XmlDocument docLoader = new XmlDocument();
            docLoader.XmlResolver = null;
            // The reader has its resolver cleared as well, and the document and reader are loaded
            // from the opened file stream. The reader is disposed only after LoadSettings has
            // finished with the document.
            using (XmlTextReader reader = new XmlTextReader(System.IO.File.OpenRead(settingsXmlFile)))
            {
                reader.XmlResolver = null;
                reader.Read();
                docLoader.Load(reader);

                LogEvent((int)EventLogEntryType.Information, 320, THIS_MODULE, string.Format("Loaded settings file: {0}", settingsXmlFile));

                LoadSettings(docLoader);
            }
        }

        private string GetLocalizedNodeValue(System.Xml.XmlNamespaceManager m, System.Xml.XmlNode n, string xp, string defaultXp)
        {
            // The value at xp is first passed through IsLangResource.SetResource with the current
            // locale resource. If that yields nothing and defaultXp is given, the plain value at
            // defaultXp is returned instead. The result can be empty when both lookups find
            // nothing.
            string resourceText = GetStringSetting(m, n, xp, string.Empty);
            string initializedText = string.Empty;
            if (!string.IsNullOrEmpty(resourceText))
            {
                initializedText = IsLangResource.SetResource(resourceText, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), encryptionEncoding);
            }

            if (string.IsNullOrEmpty(initializedText) && !string.IsNullOrEmpty(defaultXp))
            {
                initializedText = GetStringSetting(m, n, defaultXp, string.Empty);
            }

            return initializedText;
        }
    }
}
