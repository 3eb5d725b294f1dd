/*
 * Reads, deletes and partly rewrites the license key package for the storage mode held in
 * storeKeysTo: license storage, a registry location that can be overridden, or a common-data
 * config file. A package is one ';'-separated string whose first field is parsed as the activation
 * key, the second as the computer key and an optional third as an email. With ACLM_WITH_DATE, the
 * registry and file paths encrypt packages before writing and decrypt them after reading. Settings
 * validation reads or normalises XML and then hands it, together with qvalFile, to a
 * three-argument ValidateSettingsFile overload. PingEx pings the web service with or without a
 * timeout, depending on Timeout.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members


        /// <summary>
        /// Returns false when storeKeysTo matches none of the three modes. In the two registry
        /// modes, the key entry and its ".settings" entry are both deleted, and the result is true
        /// only if both deletes succeed.
        /// </summary>
        public virtual bool DeleteKeys(out string errorMessage)
        {
            string messsage = default(string);


            errorMessage = string.Empty;

            var result = false;
            if (storeKeysTo == EStoreKeysTo.EStorageInLicense)
            {
                result = QlmWinRegistryUtils.DeleteKeyPackageGuid(guid, write32bitRegistryEntries, ref errorMessage);
                result &= QlmWinRegistryUtils.DeleteKeyPackageGuid(guid + ".settings", write32bitRegistryEntries, ref errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                var fileName = FileUtils.GetConfigFilePath(this);
                var floatingFileName = FileUtils.GetFloatingConfigFileName(this);
                result = FileUtils.FileDelete(fileName, floatingFileName, ref errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                result = QlmWinRegistryUtils.DeleteKeyPackageGuidCustom(guid, overrideKeyStoreRegistry, write32bitRegistryEntries, ref errorMessage);
                result &= QlmWinRegistryUtils.DeleteKeyPackageGuidCustom(guid + ".settings", overrideKeyStoreRegistry, write32bitRegistryEntries, ref errorMessage);
            }


            // The ".userData" entry is deleted in every mode. Its error goes into messsage, not
            // errorMessage, and never changes the result.
            QlmWinRegistryUtils.DeleteKeyPackageGuid(guid + ".userData", write32bitRegistryEntries, ref messsage);

            return result;
        }

        /// <summary>
        /// Deletes the parts of the stored package that the flags select. When both key flags are
        /// set, the whole key entry or config file is removed. When just one is set, the package is
        /// rewritten without that key. The result starts false and later steps combine with &amp;=,
        /// so if neither key flag is set the method returns false whatever the settings delete
        /// returns.
        /// </summary>
        public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out string errorMessage)
        {


            string mcid = default, computerKey = default, data = default;
            bool useNewStyleRegValueName = default;
            bool createdNewRegValueName = default;

            errorMessage = string.Empty;

            var result = false;
            if (storeKeysTo == EStoreKeysTo.EStorageInLicense)
            {
                if (deleteActivationKey && deleteComputerKey)
                {
                    result = QlmWinRegistryUtils.DeleteKeyPackageGuid(guid, write32bitRegistryEntries, ref errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    mcid = string.Empty;
                    String activationKeyFromReg = string.Empty;
                    computerKey = string.Empty;
                    // The two values from GetIid are the ones kept when the package is rewritten.
                    // If both are empty, nothing is written and result stays false.
                    QlmWinRegistryUtils.GetIid(this, out mcid, out activationKeyFromReg);
                    if ((!String.IsNullOrEmpty(mcid) || !String.IsNullOrEmpty(activationKeyFromReg)))
                    {
                        if (deleteActivationKey == true)
                        {
                            // Deleting the activation key keeps only the second GetIid value in
                            // the second field. For example, if GetIid gives "A" and "C", the
                            // package becomes ";C", and ReadKeysEx later reads an empty activation
                            // key and computer key "C".
                            computerKey = String.Format(";{0}", activationKeyFromReg);
                        }
                        else if (deleteComputerKey == true)
                        {
                            // Deleting the computer key keeps the first GetIid value: "A" and "C"
                            // become "A;".
                            computerKey = String.Format("{0};", mcid);
                        }
                        // Unlike the file and registry branches, this one writes the rewritten
                        // package without encrypting it.
                        result = QlmWinRegistryUtils.WriteKeyPackageGuid(guid, computerKey, storeKeysOption, out useNewStyleRegValueName, out createdNewRegValueName, ref errorMessage);
                    }
                }

                // The floating settings are a separate ".settings" entry, so they can be cleared
                // without touching the key package.
                if (deleteFloatingSettings)
                {
                    result &= QlmWinRegistryUtils.DeleteKeyPackageGuid(guid + ".settings", write32bitRegistryEntries, ref errorMessage);
                }
            }

            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                var fileName = FileUtils.GetConfigFilePath(this);
                var floatingFileName = FileUtils.GetFloatingConfigFileName(this);

                if (deleteActivationKey && deleteComputerKey)
                {
                    // Both key flags set: the config file and the floating config file name are
                    // passed to FileDelete together.
                    result = FileUtils.FileDelete(fileName, floatingFileName, ref errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    mcid = string.Empty;
                    String activationKeyFromReg = string.Empty;
                    computerKey = string.Empty;
                    QlmWinRegistryUtils.GetIid(this, out mcid, out activationKeyFromReg);
                    if (!String.IsNullOrEmpty(mcid) || !String.IsNullOrEmpty(activationKeyFromReg))
                    {
                        if (deleteActivationKey == true)
                        {
                            computerKey = String.Format(";{0}", activationKeyFromReg);
                        }
                        else if (deleteComputerKey == true)
                        {
                            computerKey = String.Format("{0};", mcid);
                        }

                        //If encryption is on, then encrypt before we store.
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.ACLM_WITH_DATE)
                        {
                            // The rewritten package is encrypted with the private key so that the
                            // decrypt step in ReadKeysEx can read it back.
                            QlmSentry.AddMessageEx(4, 0x42, "QlmLicense", @"CustomReg: Saving keys with encryption");
                            computerKey = QlmSoftwareKeyAddInUtils.EncryptDataDLL(wsUtils, computerKey, QlmSoftwareKeyAddInUtils.GetPrivateKey(wsUtils), encryptionEncoding);
                        }

                        result = QlmFileUtils.WriteKeyPackageGuid(fileName, floatingFileName, computerKey, ref errorMessage);
                    }
                }

                if (deleteFloatingSettings)
                {
                    // The floating name is replaced with the ".settings" config name, while
                    // fileName is passed unchanged.
                    floatingFileName = FileUtils.GetConfigFileName(this, ".settings");
                    result &= FileUtils.FileDelete(fileName, floatingFileName, ref errorMessage);
                }
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (deleteActivationKey && deleteComputerKey)
                {
                    result = QlmWinRegistryUtils.DeleteKeyPackageGuidCustom(guid, overrideKeyStoreRegistry, write32bitRegistryEntries, ref errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    mcid = string.Empty;
                    String activationKeyFromReg = string.Empty;
                    computerKey = string.Empty;
                    QlmWinRegistryUtils.GetIid(this, out mcid, out activationKeyFromReg);
                    if (!String.IsNullOrEmpty(mcid) || !String.IsNullOrEmpty(activationKeyFromReg))
                    {
                        if (deleteActivationKey == true)
                        {
                            computerKey = String.Format(";{0}", activationKeyFromReg);
                        }
                        else if (deleteComputerKey == true)
                        {
                            computerKey = String.Format("{0};", mcid);
                        }

                        //If encryption is on, then encrypt before we store.
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.ACLM_WITH_DATE)
                        {
                            QlmSentry.AddMessageEx(4, 0x42, "QlmLicense", @"CustomReg: Saving keys with encryption");
                            computerKey = QlmSoftwareKeyAddInUtils.EncryptDataDLL(wsUtils, computerKey, QlmSoftwareKeyAddInUtils.GetPrivateKey(wsUtils), encryptionEncoding);
                        }

                        // Same rewrite as the file branch, written to the registry location that
                        // overrideKeyStoreRegistry may override.
                        result = QlmWinRegistryUtils.WriteKeyPackageGuidCustom(guid, computerKey, storeKeysOption,
                            write32bitRegistryEntries, overrideKeyStoreRegistry, out useNewStyleRegValueName, out createdNewRegValueName, ref errorMessage);
                    }
                }

                if (deleteFloatingSettings)
                {
                    result &= QlmWinRegistryUtils.DeleteKeyPackageGuidCustom(guid + ".settings", overrideKeyStoreRegistry, write32bitRegistryEntries, ref errorMessage);
                }
            }

            // Proxy settings sit in the ".userData" entry no matter which storage mode is used.
            // Failures go into data and do not change the result.
            if (deleteProxySettings)
            {
                QlmWinRegistryUtils.DeleteKeyPackageGuid(guid + ".userData", write32bitRegistryEntries, ref data);
            }

            return result;
        }


        /// <summary>
        /// Same as ReadKeysEx, but any email field is read into a local and discarded.
        /// </summary>
        public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
        {
            string email = string.Empty;
            return ReadKeysEx(ref activationKey, ref computerKey, ref email);
        }


        /// <summary>
        /// Loads the raw package for the current storage mode, decrypts it if required, then splits
        /// it on ';'. Returns true if either the activation key or the computer key is non-empty.
        /// </summary>
        public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
        {
            string keys = default(string);
            string decryptedKeys = default(string);
            string encKey = default(string);
            bool isLicenseEncrypted = false;

            // The two key outputs are cleared up front. email is not cleared, so it keeps the
            // caller's value when the package has fewer than three fields.
            activationKey = string.Empty;
            computerKey = string.Empty;
            keys = string.Empty;
            if (storeKeysTo == EStoreKeysTo.EStorageInLicense)
            {
                QlmSentry.AddMessageEx(4, 0x46, "QlmLicense", "Reading Keys: EStorageInLicense", guid);
                keys = QlmLicenseFileUtils.ReadKeysPackage(guid, favorMachineLevelLicenseKey, readPreviousVersionKeys);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && isLicenseEncrypted == false)
            {
                QlmSentry.AddMessageEx(4, 0x4B, "QlmLicense", "Reading Keys: ERegistry", guid);
                keys = QlmWinRegistryUtils.ReadKeyPackageGuid(guid, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);
                // Decryption is tried when ACLM_WITH_DATE is set or when the QLMSCSV assembly is
                // present. If only the assembly is present and decryption fails, the raw registry
                // value is kept as it is.
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.ACLM_WITH_DATE || wsUtils.AssemblyExists("QLMSCSV"))
                {
                    QlmSentry.AddMessageEx(4, 0x50, "QlmLicense", "CSV SC not availabe for deyptions");
                    if (QlmSoftwareKeyAddInUtils.DecryptDataDLL(wsUtils, keys, QlmSoftwareKeyAddInUtils.GetPrivateKey(wsUtils), encryptionEncoding, out decryptedKeys, out encKey))
                    {
                        keys = decryptedKeys;
                        QlmSentry.AddMessageEx(4, 0x55, "QlmLicense", "Decrypted Activation Key OK");
                    }
                    else if (encryptionAlgorithm == QlmEncryptionAlgorigthm.ACLM_WITH_DATE)
                    {
                        // With ACLM_WITH_DATE a failed decrypt clears keys, so no key is returned
                        // and the method returns false.
                        QlmSentry.AddMessageEx(1, 0x5A, "QlmLicense", "Decrypted Activation Key not possible ");
                        keys = "";
                    }
                }

            }

            else if (storeKeysTo == EStoreKeysTo.EFileCommonData && isLicenseEncrypted == false)
            {
                QlmSentry.AddMessageEx(4, 0x195, "QlmLicense", "Reading Keys: EFileCommonData");
                string fileName = FileUtils.GetConfigFilePath(this);
                var floatingFileName = FileUtils.GetFloatingConfigFileName(this);
                keys = QlmFileUtils.ReadKeyPackageGuid(fileName, floatingFileName);

                // In file mode, decryption is tried only for ACLM_WITH_DATE, and any failure
                // clears the keys.
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.ACLM_WITH_DATE)
                {
                    QlmSentry.AddMessageEx(4, 0x19A, "QlmLicense", "CSV SC not availabe for deyptions");
                    if (QlmSoftwareKeyAddInUtils.DecryptDataDLL(wsUtils, keys, QlmSoftwareKeyAddInUtils.GetPrivateKey(wsUtils), encryptionEncoding, out decryptedKeys, out encKey))
                    {
                        keys = decryptedKeys;
                        QlmSentry.AddMessageEx(4, 0x19F, "QlmLicense", "Decrypted Activation Key OK");
                    }
                    else
                    {
                        QlmSentry.AddMessageEx(1, 0x1A4, "QlmLicense", "Decrypted Activation Failed");
                        keys = "";
                    }
                }
            }

            if (String.IsNullOrEmpty(keys) == false)
            {
                // "AK;CK;me" gives activation key "AK", computer key "CK" and email "me". "AK"
                // alone gives only the activation key. Fields after the third are ignored. Each
                // field has its newlines removed.
                string[] result = keys.Split(';');
                if (result.Length > 0)
                {
                    activationKey = StringHelpers.RemoveNewLine(result[0]);
                    if (result.Length > 1)
                    {
                        computerKey = StringHelpers.RemoveNewLine(result[1]);
                    }
                    if (result.Length > 2)
                    {
                        email = StringHelpers.RemoveNewLine(result[2]);
                    }

                }
            }

            // "AK;" still returns true because the activation key is set. Only ";" or an empty
            // package returns false.
            if (activationKey.Length <= 0 && computerKey.Length <= 0)
                return false;
            return true;
        }


        /// <summary>
        /// Reads the settings file as UTF-8 and validates its text against qvalFile. Any exception,
        /// such as a missing file, is logged and returned as its message with a false result.
        /// </summary>
        public virtual bool ValidateSettingsFile(string settingsFile, out string errorMessage)
        {

            var result = false;
            errorMessage = string.Empty;

            string xmlFile;

            try
            {
                QlmSentry.AddMessageEx(4, 0x12d, "QlmLicense", @"Setting File: ValidateSettingsFile: SettingsFile='{0}'; QvalFileUrl='{1}'.", settingsFile, qvalFile);

                // The path may contain environment variables; for example, "%APPDATA%\s.xml" is
                // expanded before the file is read.
                settingsFile = Environment.ExpandEnvironmentVariables(settingsFile);
                xmlFile = File.ReadAllText(settingsFile, Encoding.UTF8);
                result = ValidateSettingsFile(xmlFile, qvalFile, out errorMessage);
                if (result == false)
                {
                    QlmSentry.AddMessageEx(1, 0x12c, "QlmLicense", @"Setting File:ValidateSettingsFile:Errors: Errors: File='{0}'; qvalFileUrl='{1}'; ErrorMessage='{2}'.", settingsFile, qvalFile, errorMessage);
                }

            }
            catch (Exception exx)
            {
                QlmSentry.AddMessageEx(1, 0x131, "QlmLicense", @"Setting File:ValidateSettingsFile: EXCEPTION: Errors: File='{0}'; qvalFileUrl='{1}'; Error='{2}'; ErrorMessage='{3}'.", settingsFile, qvalFile, exx.Message, errorMessage);
                // The log line above records errorMessage before it is replaced by the exception
                // message.
                errorMessage = exx.Message;
            }
            return result;
        }

        /// <summary>
        /// Validates settings XML that is already in memory. A leading preamble is stripped first,
        /// based on the encoding the XML processing instruction declares.
        /// </summary>
        public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
        {
            var result = false;
            errorMessage = string.Empty;


            try
            {
                Encoding encoding;
                string preamble;

                if (EncryptionUtils.GetEncodingFromXmlProcessingInstruction(settingsContent, out encoding))
                {
                    // The encoding's preamble bytes are decoded as UTF-8 to count the characters
                    // to drop. The UTF-8 byte order mark EF BB BF decodes to the single character
                    // U+FEFF, so one leading character is removed. An encoding with an empty
                    // preamble removes none.
                    preamble = Encoding.UTF8.GetString(encoding.GetPreamble());
                    settingsContent = settingsContent.Remove(0, preamble.Length);

                    // Math.Min keeps Substring in range when the content is shorter than 100
                    // characters.
                    QlmSentry.AddMessageEx(4, 0x136, "QlmLicense", @"Setting File: Signature Content: '{0}'", settingsContent.Substring(0, Math.Min(100, settingsContent.Length)));
                }
                // The three-argument overload takes XML text, not a path, so either entry point
                // ends in the same validation.
                result = ValidateSettingsFile(settingsContent, qvalFile, out errorMessage);
                if (result == false)
                {
                    QlmSentry.AddMessageEx(1, 0x122, "QlmLicense", @"Setting File: Errors: qvalFileUrl='{0}'; ErrorMessage='{1}'.", qvalFile, errorMessage);
                }



            }
            catch (Exception exx)
            {
                QlmSentry.AddMessageEx(1, 0x127, "QlmLicense", @"Setting File Content: EXCEPTION: Errors: qvalFileUrl='{0}'; Error='{1}'; ErrorMessage='{2}'.", qvalFile, exx.Message, errorMessage);
                errorMessage = exx.Message;
            }
            return result;
        }

        /// <summary>
        /// Reads the package through ReadKeyPackageV3 with no storage-mode choice and no
        /// decryption. It parses only the first two fields and applies the same true/false rule as
        /// ReadKeysEx.
        /// </summary>
        public bool ReadKeysV3(ref string activationKey, ref string computerKey)
        {
            string keys = default(string);
            activationKey = string.Empty;
            computerKey = string.Empty;

            keys = QlmWinRegistryUtils.ReadKeyPackageV3(guid);
            if (String.IsNullOrEmpty(keys) == false)
            {
                string[] result = keys.Split(';');
                if (result.Length > 0)
                {
                    activationKey = StringHelpers.RemoveNewLine(result[0]);
                    if (result.Length > 1)
                    {
                        computerKey = StringHelpers.RemoveNewLine(result[1]);
                    }
                }
            }

            if (activationKey.Length <= 0 && computerKey.Length <= 0)
                return false;
            return true;

        }

        /// <summary>
        /// Stored on wsUtils, so it applies to that shared helper. PingEx treats -1 as "ping
        /// without a timeout".
        /// </summary>
        public int Timeout
        {
            get
            {
                return wsUtils.TimeOut;
            }
            set
            {
                wsUtils.TimeOut = value;
            }
        }


        /// <summary>
        /// An empty URL falls back to GetWebServiceUrl, and if that is also empty the method
        /// returns false before any network call.
        /// </summary>
        public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
        {
            PingData data;
            response = string.Empty;
            serverDate = DateTime.MinValue;

            if (String.IsNullOrEmpty(webServiceUrl) == true)
            {
                webServiceUrl = GetWebServiceUrl();
            }

            if (String.IsNullOrEmpty(webServiceUrl))
                return false;

            // With -1 the synchronous Ping is used and its own return value is passed back.
            if (this.Timeout == -1)
            {
                return this.Ping(webServiceUrl, out response, out serverDate);
            }
            else
            {
                // Blocks the calling thread on the async ping. ConfigureAwait(false) means the
                // continuation does not need to return to a captured context while this thread is
                // waiting.
                var pingTask = PingAsync(webServiceUrl, this.Timeout).ConfigureAwait(false);
                var awaiter = pingTask.GetAwaiter();
                data = awaiter.GetResult();
                if (data != null)
                {
                    response = data.response;
                    serverDate = data.serverDate;
                }


                // Success is judged only by whether a server date came back. A null result leaves
                // serverDate at MinValue, so the method returns false.
                return (!serverDate.Equals(DateTime.MinValue));
            }


        }

        /// <summary>
        /// Handler for background work: takes the PingData passed as the argument, fills its
        /// response and serverDate through Ping, and returns the same object as the work result.
        /// </summary>
        void OnPingDoWork(object sender, DoWorkEventArgs e)
        {
            PingData data = (PingData)e.Argument;
            this.Ping(data.webServiceUrl, out data.response, out data.serverDate);
            e.Result = data;
        }


        /// <summary>
        /// Reads e.Error only when the work was not cancelled; the value is discarded.
        /// </summary>
        void OnPingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                _ = e.Error;
            }
        }
        #endregion
    }
}
