/*
 * Reads a product's stored activation keys from the place that storeKeysTo selects, which is a
 * local settings file, the registry or a shared common-data file. Registry and shared-file values
 * may first pass through wsUtils.MigrateCustomerKeys, and the result is split on semicolons into
 * activation key, computer key and email. The class also validates license settings XML, given as
 * a file path or as a string, through QlmFileAccessor.ValidateXmlString. It pings the license web
 * service either synchronously or with a timeout. The methods share the instance fields guid,
 * encryptionAlgorithm, encryptionEncoding and wsUtils, and Timeout itself is held in wsUtils.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Text;
using QlmLicenseLib.Resource;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace QlmLicenseLib
{
    /// <summary>
    /// License Class. to validate and ping license.
    /// </summary>
    public partial class QlmLicense
    {
        /// <summary>
        /// Reads the keys.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="email">The email.</param>
        /// <returns>true if stored activation details can be decrypted, indicating that the product was activated</returns>
        public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
        {
            // value holds the raw stored string; it stays empty when storeKeysTo matches none of
            // the three branches, which makes the method return false. email is not reset here, so
            // it keeps the caller's value unless the stored string has a third field.
            string value = string.Empty;
            activationKey = string.Empty;
            computerKey = string.Empty;
            value = string.Empty;
            bool allow = true;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                Logger.LogMessage(4, 70, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strRetrievingActivationKeysFromFile, guid));
                // The file path does no migration, so the stored text is parsed exactly as read.
                value = LicenseFileFuncs.GetKeysFromLocalSettingsFile(guid, favorMachineLevelLicenseKey, readPreviousVersionKeys);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && Microsoft.Win32.Registry.CurrentUser != null)
            {
                Logger.LogMessage(4, 75, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strRetrievingActivationKeysFromRegistry, guid));
                value = RegistryFuncs.GetKeysFromLocalSettingsRegistry(guid, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);
                // Migration runs when the algorithm is not Aes or an upgrade is in progress. If it
                // fails, value is cleared only under Aes; otherwise the unmigrated registry text
                // is still parsed below.
                if (encryptionAlgorithm != QlmEncryptionAlgorigthm.Aes || QlmLicenseLibUtils.IsInUpgradeProcess(this))//Previous encryption algorithm
                {
                    Logger.LogMessage(4, 80, QlmLicenseLib.Resource.Strings.DebugSource, "Migrating stored keys");
                    string keys = string.Empty;
                    // On success the first out parameter carries the clear-text keys that replace
                    // value; the second output is discarded.
                    if (wsUtils.MigrateCustomerKeys(value, WsUtils.GetProdId(wsUtils), encryptionEncoding, out keys, out _))
                    {
                        value = keys;
                        Logger.LogMessage(4, 85, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strMigratedKeysFromRegistry, value));
                    }
                    else
                    {
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        {
                            Logger.LogMessage(1, 90, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strErrorMigratingKeysFromRegistry, value));
                            value = string.Empty;
                        }
                    }
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                Logger.LogMessage(4, 405, QlmLicenseLib.Resource.Strings.DebugSource, "Using shared location to store keys");
                // The folder and the file name are both derived from this instance's settings.
                var pFile = QlmLicenseLibUtils.GetCustomerKeysFileFolder(this);
                var file = QlmLicenseLibUtils.GetCustomerKeysFile(this);
                value = QlmLicenseLibUtils.GetKeysFromLocalSettingsFile(pFile, file);
                bool isAes = encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes;
                // In the shared location migration happens only under Aes, and a failed migration
                // empties value so no keys are returned; without Aes the raw file text is parsed
                // as-is.
                if (isAes)
                {
                    Logger.LogMessage(4, 410, QlmLicenseLib.Resource.Strings.DebugSource, "Migrating stored keys");
                    var clearTextKeys = string.Empty;
                    var customTextKeys = string.Empty;
                    var val = false;
                    val = wsUtils.MigrateCustomerKeys(value, WsUtils.GetProdId(wsUtils), encryptionEncoding, out clearTextKeys, out customTextKeys);
                    if (val)
                    {
                        value = clearTextKeys;
                        Logger.LogMessage(4, 415, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strMigratedKeysFromRegistry, value));
                    }
                    else
                    {
                        Logger.LogMessage(1, 420, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strErrorMigratingKeysFromRegistry, value));
                        value = string.Empty;
                    }
                }
            }
            // Fields are positional and trimmed, and anything past the third is ignored. For
            // example " A1 ; C2 ;x;y" gives activationKey "A1", computerKey "C2", email "x".
            if (!string.IsNullOrEmpty(value))
            {
                string[] data = value.Split(';');
                if (data.Length > 0)
                    activationKey = data[0].Trim();
                if (data.Length > 1 && data.Length > 1)
                    computerKey = data[1].Trim();
                if (data.Length > 1 && data.Length > 2)
                    email = data[2].Trim();
            }

            // Either key being non-empty counts as activated; an email alone does not.
            return ((activationKey.Length > 0 || computerKey.Length > 0) ? true : false);
        }

        /// <summary>
        /// Validates the settings file.
        /// </summary>
        /// <param name="settingsFile"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public virtual bool ValidateSettingsFile(string settingsFile, out string errorMessage)
        {
            // The path is trimmed, read as UTF-8 and validated against QlmLicenseProductName. Any
            // exception, including a null path failing at Trim or a missing file, is caught, and
            // its message is returned with false.
            bool retVal = false;
            errorMessage = string.Empty;
            try
            {
                Logger.LogMessage(4, 301, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strValidatingLicenseFile, settingsFile, this.QlmLicenseProductName));

                settingsFile = settingsFile.Trim();

                string data = File.ReadAllText(settingsFile, Encoding.UTF8);
                retVal = QlmFileAccessor.ValidateXmlString(this, data, this.QlmLicenseProductName, out errorMessage);
                if (!retVal)
                {
                    Logger.LogMessage(1, 300, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strLicenseFileValidationError, settingsFile, this.QlmLicenseProductName, errorMessage));
                }
            }
            catch (System.Exception ex)
            {
                errorMessage = ex.Message;
                Logger.LogMessage(1, 305, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strLicenseSettingsFileValidationError, settingsFile, this.QlmLicenseProductName, ex.Message, errorMessage));
            }

            return retVal;
        }

        /// <summary>
        /// Validates the settings content.
        /// </summary>
        /// <param name="settingsContent">Content of the settings.</param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
        {
            // encoding is set by IsXmlString only when the content is recognised as XML; the
            // preamble step below depends on it being non-null there.
            Encoding encoding = null;
            string data = string.Empty;
            bool retVal = false;
            errorMessage = string.Empty;
            try
            {
                if (QlmUtils.IsXmlString(settingsContent, ref encoding))
                {
                    // The encoding's preamble is turned into text, and that many leading
                    // characters are dropped before validation. A UTF-8 preamble decodes to the
                    // single character U+FEFF, so one character is removed; an encoding with an
                    // empty preamble removes nothing.
                    data = Encoding.UTF8.GetString(encoding.GetPreamble());
                    settingsContent = settingsContent.Remove(0, data.Length);
                    // Only the first 100 characters at most are logged, so long content does not
                    // flood the log.
                    Logger.LogMessage(4, 310, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strValidatingLicenseFileContents, settingsContent.Substring(0, Math.Min(settingsContent.Length, 100))));
                }

                retVal = QlmFileAccessor.ValidateXmlString(this, settingsContent, this.QlmLicenseProductName, out errorMessage);
                if (!retVal)
                {
                    Logger.LogMessage(1, 290, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strLicenseFileContentsValidationError, this.QlmLicenseProductName, errorMessage));
                }

            }
            catch (System.Exception ex)
            {
                // Exceptions, such as a null settingsContent, end here with the exception message
                // as errorMessage and false as the result.
                errorMessage = ex.Message;
                Logger.LogMessage(1, 295, QlmLicenseLib.Resource.Strings.DebugSource, String.Format(QlmLicenseLib.Resource.Strings.strLicenseSettingsFileValidationError, this.QlmLicenseProductName, ex.Message, errorMessage));
            }
            return retVal;
        }

        /// <summary>
        /// Reads the keys.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <returns>true if stored activation details can be decrypted, indicating that the product was activated</returns>
        public bool ReadKeysV3(ref string activationKey, ref string computerKey)
        {
            // Unlike ReadKeysEx, this ignores storeKeysTo, performs no migration and reads only
            // two fields, so email is neither read nor set.
            activationKey = String.Empty;
            computerKey = String.Empty;

            string value = QlmLicenseLibUtils.GetKeysForProductId(guid);

            if (!string.IsNullOrEmpty(value))
            {
                string[] data = value.Split(';');
                if (data.Length > 0)
                    activationKey = data[0].Trim();
                if (data.Length > 1 && data.Length > 1)
                    computerKey = data[1].Trim();
            }

            return ((activationKey.Length > 0 || computerKey.Length > 0) ? true : false);
        }

        /// <summary>
        /// Gets or sets the timeout used when pinging internet license server.
        /// </summary>
        public int Timeout
        {
            // The value lives in wsUtils, so changing it also affects other calls that go through
            // wsUtils.
            get
            {
                return QlmLicenseLibUtils.GetClientTimeout(wsUtils);
            }
            set
            {
                QlmLicenseLibUtils.SetClientTimeout(wsUtils, value);
            }
        }

        /// <summary>
        /// Pings the specified web service URL.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="response">The response.</param>
        /// <param name="serverDate">The server date.</param>
        /// <returns></returns>
        public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
        {
            // The outs are preset so every early return leaves them as empty string and
            // DateTime.MinValue.
            response = string.Empty;
            serverDate = DateTime.MinValue;

            // A null or empty URL falls back to the configured wsUtils.WebServiceUrl; if that is
            // empty too, false is returned without any network call.
            if (string.IsNullOrEmpty(webServiceUrl))
            {
                webServiceUrl = wsUtils.WebServiceUrl;
            }

            if (string.IsNullOrEmpty(webServiceUrl))
            {
                return false;
            }

            // An infinite timeout (-1) uses the blocking overload; any other value uses the timed
            // asynchronous overload, and the calling thread waits on it through
            // GetAwaiter().GetResult().
            if (Timeout == System.Threading.Timeout.Infinite)
            {
                return QlmLicenseLibUtils.Ping(this, webServiceUrl, out response, out serverDate);
            }
            else
            {
                var dataObj = QlmLicenseLibUtils.Ping(this, webServiceUrl, Timeout).ConfigureAwait(false).GetAwaiter().GetResult();
                if (dataObj != null)
                {
                    response = dataObj.response;
                    serverDate = dataObj.serverDate;
                    // Success means the server supplied a date; a null result object falls through
                    // to false with response left empty.
                    return dataObj.serverDate != DateTime.MinValue;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on a BackgroundWorker thread: the PingData passed as the argument has its response
        /// and serverDate filled in place through the out parameters, and the same object is handed
        /// back as the result.
        /// </summary>
        private void OnPingDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            PingData aParams = (PingData)e.Argument;
            QlmLicenseLibUtils.Ping(this, aParams.webServiceUrl, out aParams.response, out aParams.serverDate);
            e.Result = aParams;
        }

        private void OnPingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
            }
            else if (e.Error != null)
            {
            }
        }

        /// <summary>
        /// Pings the asynchronous.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<PingData> PingAsync(string webServiceUrl, int timeout)
        {
            // Unlike PingEx, this passes wsUtils rather than this, uses the timeout argument
            // instead of the Timeout property and does not replace an empty URL with the
            // configured one.
            return await QlmLicenseLibUtils.Ping(wsUtils, webServiceUrl, timeout);
        }
    }
}
