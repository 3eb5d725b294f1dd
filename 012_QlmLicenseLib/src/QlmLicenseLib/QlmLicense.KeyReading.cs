/*
 * Reads stored license keys back from whichever store the instance is configured for: a key file,
 * the registry, or a common-data file. Where the algorithm calls for it, the text is decrypted,
 * then split on semicolons into activation key, computer key and email. Settings are validated
 * either from a file path or from raw content; both routes end in ValidateSettings and report
 * exceptions through errorMessage instead of throwing. PingEx checks a web service, choosing a
 * blocking or timed call from the Timeout stored on the shared wsUtils.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace QlmLicenseLib
{
    public partial class QlmLicense : QlmLicenseLib.IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Clears both keys on entry but leaves email as passed in unless a third token is found. A
        /// store value other than the three handled leaves the string empty, so the method returns
        /// false.
        /// </summary>
        public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
        {
            string decryptedString;
            bool bResultRead = false;
            activationKey = String.Empty;
            computerKey = String.Empty;
            string encryptedString = String.Empty;
            // useOld is never changed here, so the registry branch depends only on storeKeysTo.
            bool useOld = true;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                EventLogger.Log(Level.DEBUG, 70, MessageKeys.Resolve(168932), string.Format(MessageKeys.Resolve(168909), guid));
                // This branch does no decryption; whatever FileKeyStore returns is split as is.
                encryptedString = FileKeyStore.ReadKeys(guid, favorMachineLevelLicenseKey, readPreviousVersionKeys);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && useOld)
            {
                // On a non-Windows platform the registry store gives up at once, with both keys
                // already cleared to empty.
                if (!InstanceHolder410.IsWindows())
                    return false;
                EventLogger.Log(Level.DEBUG, 75, MessageKeys.Resolve(168932), string.Format(MessageKeys.Resolve(168489), guid));
                encryptedString = StoreKeyLoader.ReadKeys(guid, favorMachineLevelLicenseKey, overrideKeyStoreRegistry); // Read keys from standard registry locations.

                // Registry text is decrypted when the algorithm is Tripledes or when
                // UpdateSettingsFileOnLicenseKeyChange returns true. If decryption fails, only Aes
                // discards the text; any other algorithm keeps the raw registry string and parses
                // it unchanged.
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Tripledes || UpdateSettingsFileOnLicenseKeyChange(this))
                {
                    EventLogger.Log(Level.DEBUG, 80, MessageKeys.Resolve(168932), string.Format(MessageKeys.Resolve(168457)));
                    decryptedString = string.Empty;
                    string errorMessage = string.Empty;
                    bool res = ResultDataSetWriter.Decrypt(wsUtils, encryptedString, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding, out decryptedString, out errorMessage);
                    if (res)
                    {
                        encryptedString = decryptedString;
                        // Only a run of asterisks as long as the decrypted text is logged, so its
                        // content stays out of the log.
                        EventLogger.Log(Level.DEBUG, 85, MessageKeys.Resolve(168932), string.Format(MessageKeys.Resolve(168572), new string('*', encryptedString.Length)));
                    }
                    else if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                    {
                        EventLogger.Log(Level.ERROR, 90, MessageKeys.Resolve(168932), string.Format(MessageKeys.Resolve(168526), encryptedString));
                        encryptedString = String.Empty;
                    }
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                EventLogger.Log(Level.DEBUG, 405, MessageKeys.Resolve(168932), string.Format(MessageKeys.Resolve(168615)));
                // The folder and file name are both derived from this instance, so they follow its
                // current settings.
                string keyFolder = FileKeyPathProvider.GetKeyFolder(this);
                string keyFileName = FileKeyReader.GetKeyFileName(this);
                encryptedString = CommonDataKeyStore.ReadKeys(keyFolder, keyFileName);
                // Unlike the registry branch, this decrypts only for Aes, and any failure clears
                // the text.
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    EventLogger.Log(Level.DEBUG, 410, MessageKeys.Resolve(168932), string.Format(MessageKeys.Resolve(168457)));
                    decryptedString = String.Empty;
                    string errorMessage = String.Empty;
                    bool decStatus = ResultDataSetWriter.Decrypt(wsUtils, encryptedString, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding, out decryptedString, out errorMessage);
                    if (decStatus)
                    {
                        encryptedString = decryptedString;
                        EventLogger.Log(Level.DEBUG, 415, MessageKeys.Resolve(168932), string.Format(MessageKeys.Resolve(168572), new string('*', encryptedString.Length)));
                    }
                    else
                    {
                        EventLogger.Log(Level.ERROR, 420, MessageKeys.Resolve(168932), string.Format(MessageKeys.Resolve(168526), encryptedString));
                        encryptedString = String.Empty;
                    }
                }
            }
            if (!KeyFormatValidator.IsNullOrEmpty(encryptedString))
            {
                // StringSplitOptions.None keeps empty tokens, so "AK;;x@y" gives ["AK", "",
                // "x@y"]: computerKey stays empty and email becomes "x@y".
                string[] tokens = encryptedString.Split(';', StringSplitOptions.None);
                if (ByteReader.GetLength(tokens, 0) > 0)
                {
                    activationKey = SelfHolder0302.ToText(tokens[0]);
                    // The tokens.Length checks keep the index within the array when the text has
                    // fewer than two or three parts.
                    if (ByteReader.GetLength(tokens, 0) > 1 && tokens.Length > 1)
                        computerKey = SelfHolder0302.ToText(tokens[1]);
                    if (ByteReader.GetLength(tokens, 0) > 1 && tokens.Length > 2)
                        email = SelfHolder0302.ToText(tokens[2]);
                }
            }
            // An email alone does not count as a successful read; at least one key must be
            // non-empty.
            return (bResultRead = activationKey.Length > 0 || computerKey.Length > 0);
        }

        public virtual bool ValidateSettingsFile(string settingsFile, out string errorMessage)
        {
            string result;
            bool bRes = false;
            errorMessage = String.Empty;
            try
            {
                EventLogger.Log(Level.DEBUG, 301, MessageKeys.Resolve(175563), string.Format(MessageKeys.Resolve(175143), settingsFile, ProductName));
                // The path is normalized before reading, so the exception message and logs after
                // this point refer to the normalized path.
                settingsFile = PathNormalizer.Normalize(settingsFile);
                // The whole file is read with the default text encoding and passed to
                // ValidateSettings as one string. A missing or unreadable file throws, and the
                // catch turns that into a false result.
                result = File.ReadAllText(settingsFile, TextEncodings.GetDefault());
                bRes = ValidateSettings(result, ProductName, out errorMessage);
                if (!bRes)
                    EventLogger.Log(Level.ERROR, 300, MessageKeys.Resolve(175563), string.Format(MessageKeys.Resolve(175108), settingsFile, ProductName, errorMessage));
            }
            catch (Exception ex)
            {
                EventLogger.Log(Level.ERROR, 305, MessageKeys.Resolve(175563), string.Format(MessageKeys.Resolve(175189), settingsFile, ProductName, ExceptionFormatter.Format(ex), errorMessage));
                // errorMessage is replaced with the formatted exception only after it has been
                // logged.
                errorMessage = ExceptionFormatter.Format(ex);
            }
            return bRes;
        }

        public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
        {
            Encoding output;
            string lockCheckValue;
            bool bRes = false;
            errorMessage = String.Empty;
            try
            {
                // When an encoding is detected, its preamble is stripped from the start of the
                // content before validation.
                if (XmlSettingsLoader.TryDetectEncoding(settingsContent, out output))
                {
                    // The preamble bytes are decoded with the default encoding, and the number of
                    // characters that produces is the number removed from the front. If the
                    // content is shorter than that, Remove throws and the catch reports it.
                    lockCheckValue = TextEncodings.GetDefault().GetString(output.GetPreamble());
                    settingsContent = settingsContent.Remove(0, lockCheckValue.Length);
                    // Math.Min caps the logged excerpt at 100 characters and keeps Substring valid
                    // for shorter content.
                    EventLogger.Log(Level.DEBUG, 310, MessageKeys.Resolve(175254), string.Format(MessageKeys.Resolve(175232), settingsContent.Substring(0, Math.Min(100, settingsContent.Length))));
                }
                bRes = ValidateSettings(settingsContent, ProductName, out errorMessage);
                if (!bRes)
                    EventLogger.Log(Level.ERROR, 290, MessageKeys.Resolve(175254), string.Format(MessageKeys.Resolve(175320), ProductName, errorMessage));
            }
            catch (Exception ex)
            {
                EventLogger.Log(Level.ERROR, 295, MessageKeys.Resolve(175254), string.Format(MessageKeys.Resolve(175915), ProductName, ExceptionFormatter.Format(ex), errorMessage));
                errorMessage = ExceptionFormatter.Format(ex);
            }
            return bRes;
        }

        /// <summary>
        /// Reads the registry format through RegistryKeyStore with no platform check and no
        /// decryption. Only the first two semicolon tokens are used, and the method returns true
        /// when either key is non-empty.
        /// </summary>
        public bool ReadKeysV3(ref string activationKey, ref string computerKey)
        {
            activationKey = String.Empty;
            computerKey = String.Empty;
            string keys = RegistryKeyStore.ReadKeysV3(guid);
            if (!KeyFormatValidator.IsNullOrEmpty(keys))
            {
                string[] sKeys = keys.Split(';', StringSplitOptions.None);
                bool isExists = ByteReader.GetLength(sKeys, 0) > 0;
                if (isExists)
                {
                    activationKey = SelfHolder0302.ToText(sKeys[0]);
                    isExists = ByteReader.GetLength(sKeys, 0) > 0 && sKeys.Length > 1;
                    if (isExists)
                        computerKey = SelfHolder0302.ToText(sKeys[1]);
                }
            }
            return activationKey.Length > 0 || computerKey.Length > 0;
        }

        #endregion

        /// <summary>
        /// The value lives on wsUtils, so it applies to every web call made through that object; -1
        /// sends PingEx down the blocking path.
        /// </summary>
        public int Timeout
        {
            set
            {
                wsUtils.Timeout = value;
            }
            get
            {
                return (wsUtils.Timeout);
            }
        }

        public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool ret = false;
            PingData res = null;
            response = String.Empty;
            serverDate = DateTime.MinValue;
            if (KeyFormatValidator.IsNullOrEmpty(webServiceUrl))
                webServiceUrl = ProductIdProvider.GetDefaultWebServiceUrl(this);
            if (KeyFormatValidator.IsNullOrEmpty(webServiceUrl))
                return false;
            bool infiniteTimeout = Timeout == -1;
            if (infiniteTimeout)
            {
                // With no timeout, success is whatever the synchronous Ping returns.
                ret = Ping(webServiceUrl, out response, out serverDate);
            }
            else
            {
                // Blocks until PingAsync finishes within Timeout. Success then means a non-null
                // result whose serverDate moved off MinValue.
                res = PingAsync(webServiceUrl, Timeout).ConfigureAwait(false).GetAwaiter().GetResult();
                if (res != null)
                {
                    response = res.response;
                    serverDate = res.serverDate;
                    ret = res.serverDate != DateTime.MinValue;
                }
                else
                {
                    ret = false;
                }
            }
            return (ret);
        }
        /**
         * Background worker handler that pings a URL
         */
        private void DoPingWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            // e.Argument must be a PingData, otherwise the cast throws inside the worker.
            var arguments = (PingData)e.Argument;
            // Ping writes response and serverDate straight into the argument's fields, and that
            // same object is handed back as the worker result.
            Ping(arguments.webServiceUrl, out arguments.response, out arguments.serverDate);
            e.Result = arguments;
        }
        private void OnPingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == true)
            {
                // we cancelled it
            }
            else if (e.Error != null)
            {
                // an exception occurred during DoWork
            }
            else
            {
                // OK
            }
        }
    }
}
