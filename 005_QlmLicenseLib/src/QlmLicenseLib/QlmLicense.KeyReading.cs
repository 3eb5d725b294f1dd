using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using QlmLicenseLib.Helpers;
using System.Text;
using System.Threading.Tasks;
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Reads the keys.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="email">The email.</param>
        /// <returns>true if an activation key or a computer key was found</returns>
        public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
        {
            // Both keys are cleared first, so any path that reads nothing or fails to decrypt
            // leaves them empty and the method returns false.
            activationKey = string.Empty;
            computerKey = string.Empty;

            string keysData = string.Empty;

            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                DiagnosticLogger.Log(EventLogEntryType.Information, 70, "ReadKeysEx", string.Format("Reading back activation key from file for GUID ({0}).", guid));
                keysData = FileKeyStore.ReadQlmKeys(guid, favorMachineLevelLicenseKey, readPreviousVersionKeys);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (!ElevationCheck.IsWindowsPlatform())
                {
                    // Registry storage is read only on Windows. On other platforms the method
                    // returns false with both keys already empty.
                    return false;
                }

                DiagnosticLogger.Log(EventLogEntryType.Information, 75, "ReadKeysEx", string.Format("Reading back activation key from registry for GUID ({0}).", guid));
                keysData = RegistryKeyStore.ReadQlmKeys(guid, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);
                // Decryption is tried when no algorithm is configured or when the settings hold
                // user credentials. If it fails, the data is cleared only for Aes. Otherwise the
                // raw registry value is kept and parsed as plain text.
                if (encryptionAlgorithm == default(QlmEncryptionAlgorigthm) || LicenseChecker.SettingsHaveUserCredentials(this))
                {
                    DiagnosticLogger.Log(EventLogEntryType.Information, 80, "ReadKeysEx", "Decrypting license file with using internal algorithm");

                    string clearData = string.Empty;
                    string machineName = string.Empty;
                    bool decrypted = WebServiceCaller.REncryptionHelper(wsUtils, keysData, ComputerKeyProvider.GetWebServiceAuthenticationInfo(wsUtils), encryptionEncoding, ref clearData, ref machineName);
                    if (decrypted)
                    {
                        keysData = clearData;

                        DiagnosticLogger.Log(EventLogEntryType.Information, 85, "ReadKeysEx", "Keys read OK.");
                    }
                    else if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                    {
                        //there was an encryption algorithm setting but we weren't able to read
                        //we will fail this attempt.
                        DiagnosticLogger.Log(EventLogEntryType.Error, 90, "ReadKeysEx", string.Format("Keys read fail. Key Data encrypted [{0}].", keysData));

                        // With Aes configured, undecryptable data must not be parsed as keys, so
                        // it is treated as absent.
                        keysData = string.Empty;
                    }
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                DiagnosticLogger.Log(EventLogEntryType.Information, 405, "ReadKeysEx", "Reading back activation key from file.");

                string licenseFilePath = GetTempFolder();
                string licenseFileName = GetLicenseFileNameCommonData();

                keysData = KeyCombiner.Read(licenseFilePath, licenseFileName);

                // For the common-data file, decryption is tried only for Aes. Any other setting
                // parses the file contents as read.
                bool encrypted = encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes;
                if (encrypted)
                {
                    DiagnosticLogger.Log(EventLogEntryType.Information, 410, "ReadKeysEx", "Decrypting license file with using internal algorithm");

                    string clearData = string.Empty;
                    string machineName = string.Empty;
                    bool decrypted = WebServiceCaller.REncryptionHelper(wsUtils, keysData, ComputerKeyProvider.GetWebServiceAuthenticationInfo(wsUtils), encryptionEncoding, ref clearData, ref machineName);
                    if (decrypted)
                    {
                        keysData = clearData;

                        DiagnosticLogger.Log(EventLogEntryType.Information, 415, "ReadKeysEx", "Keys read OK.");
                    }
                    else
                    {
                        DiagnosticLogger.Log(EventLogEntryType.Error, 420, "ReadKeysEx", string.Format("Keys read fail. Key Data encrypted [{0}].", keysData));

                        // A failed Aes decryption drops the data, so the method returns false
                        // rather than parsing ciphertext.
                        keysData = string.Empty;
                    }
                }
            }

            if (!string.IsNullOrEmpty(keysData))
            {
                // Stored keys are ';'-separated in the order activation key, computer key, email.
                // For example, "A;C" fills both keys and leaves the email as it was passed in.
                string[] keys = keysData.Split(';', StringSplitOptions.None);
                if (keys.Length > 0)
                {
                    activationKey = StringConverter.DecodeActivationKey(keys[0]);
                    if (keys.Length > 1)
                    {
                        computerKey = StringConverter.DecodeActivationKey(keys[1]);
                    }

                    if (keys.Length > 2)
                    {
                        // The email is assigned only when a third field exists. Unlike the keys it
                        // is never reset, so the caller's value survives a missing or empty read.
                        email = StringConverter.DecodeActivationKey(keys[2]);
                    }
                }
            }
            // A computer key alone counts as found, even when the activation key is empty.
            return !string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey);
        }

        /// <summary>
        /// This method will check the validity of a settings file contents, returning true if the license settings contained in the format are valid
        /// and false if not providing an errorMessage message in the process.
        /// 
        /// The purpose of this method is for the software to be able to check for validity in its license settings every so often
        /// without have to check it against the live file which can be subject to tamper.
        /// 
        /// This method is useful for advanced users wishing to programatically check the license file of the application.
        /// 
        /// A call to ValidateSettings should be an extra level of protection where a license is read say once every minute (in a background thread)
        /// with the purpose of catching malicious attempts
        /// 
        /// A call to this method will load a file from disk providing that it is found at the
        /// specified location.
        /// </summary>
        /// <param name="settingsFile">the path or name of the file</param>
        /// <param name="errorMessage">the error Message</param>
        /// <returns></returns>
        public virtual bool ValidateSettingsFile(string settingsFile, out string errorMessage)
        {
            string data = string.Empty;
            bool valid = false;

            errorMessage = string.Empty;
            try
            {
                DiagnosticLogger.Log(EventLogEntryType.Information, 301, "ValidateSettingsFile", string.Format("[{0}],[{1}] .", settingsFile, this.GUID));
                // Surrounding whitespace is removed so paths copied with stray spaces still
                // resolve.
                settingsFile = settingsFile.Trim();

                data = File.ReadAllText(settingsFile, Encoding.UTF8);
                // Any read or decryption exception is caught below and reported through
                // errorMessage, so the method never throws for a bad file.
                valid = SettingsValidator.SDecryptionObject(this, data, GUID, ref errorMessage);

                if (!valid)
                {
                    DiagnosticLogger.Log(EventLogEntryType.Error, 300, "ValidateSettingsFile", string.Format("Validation failed for file name [{0}], with internal GUID [{1}], errorMessage [{2}] .", settingsFile, this.GUID, errorMessage));
                }
            }
            catch (Exception ex1)
            {
                DiagnosticLogger.Log(EventLogEntryType.Error, 305, "ValidateSettingsFile", string.Format("error [{2}] for file name [{0}] , encryption key [{1}], errorMessage [{3}]", settingsFile, GUID, ex1.Message, errorMessage));
                // This replaces the validator's message only after logging, so the log keeps
                // whatever message was set before the exception.
                errorMessage = ex1.Message;
            }

            return valid;
        }

        /// <summary>
        /// This method will check the validity of a settings file contents, returning true if the license settings contained in the format are valid
        /// and false if not providing an errorMessage message in the process.
        /// 
        /// The purpose of this method is for the software to be able to check for validity in its license settings every so often
        /// without have to check it against the live file which can be subject to tamper.
        /// 
        /// This method is useful for advanced users wishing to programatically check the license file of the application.
        /// 
        /// A call to ValidateSettings should be an extra level of protection where a license is read say once every minute (in a background thread)
        /// with the purpose of catching malicious attempts
        /// </summary>
        /// <param name="settingsContent">the contents of the file to validate</param>
        /// <param name="errorMessage">the error Message</param>
        /// <returns></returns>
        public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
        {
            bool valid = false;
            errorMessage = string.Empty;
            try
            {
                Encoding encoding = null;
                if (EncodingDetector.TryGetEncoding(settingsContent, ref encoding))
                {
                    // The preamble is measured in characters after decoding as UTF-8, and that
                    // many characters are removed from the front of the content. For a UTF-8 BOM,
                    // the 3 preamble bytes decode to 1 character.
                    string preamble = Encoding.UTF8.GetString(encoding.GetPreamble());
                    settingsContent = settingsContent.Remove(0, preamble.Length);
                    // Only the first 100 characters are logged, to keep entries short.
                    DiagnosticLogger.Log(EventLogEntryType.Information, 310, "ValidateSettingsContent", string.Concat("Available signature , available settings data = ", settingsContent.Substring(0, Math.Min(100, settingsContent.Length))));
                }

                valid = SettingsValidator.SDecryptionObject(this, settingsContent, GUID, ref errorMessage);
                if (!valid)
                {
                    DiagnosticLogger.Log(EventLogEntryType.Error, 290, "ValidateSettingsContent", string.Format("Validation fail with internal GUID [{0}], errorMessage [{1}] .", this.GUID, errorMessage));
                }
            }
            catch (Exception ex1)
            {
                DiagnosticLogger.Log(EventLogEntryType.Error, 295, "ValidateSettingsContent", string.Format("error [{1}] for encryption key [{0}], errorMessage [{2}]", GUID, ex1.Message, errorMessage));
                errorMessage = ex1.Message;
            }

            return valid;
        }

        /// <summary>
        /// Reads the keys.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <returns>true if an activation key or a computer key was found</returns>
        public bool ReadKeysV3(ref string activationKey, ref string computerKey)
        {
            activationKey = string.Empty;
            computerKey = string.Empty;

            // This older format is read only from the registry reader and carries just two fields.
            // Any email field is ignored.
            string keysData = RegistryReader2.ReadLicenseFile(guid);
            if (!string.IsNullOrEmpty(keysData))
            {

                string[] keys = keysData.Split(';', StringSplitOptions.None);
                if (keys.Length > 0)
                {
                    activationKey = StringConverter.DecodeActivationKey(keys[0]);

                    if (keys.Length > 1)
                    {
                        computerKey = StringConverter.DecodeActivationKey(keys[1]);
                    }
                }
            }
            return !string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey);

        }

        public int Timeout
        {
            get
            {
                // The timeout is stored in wsUtils, not in this object, so the getter and setter
                // go through it each time.
                return ServiceUrlReader.GetTimeout(wsUtils);
            }
            set
            {
                ServiceUrlSetter2.SetTimeout(wsUtils, value);
            }
        }

        public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool success = false;
            response = string.Empty;
            serverDate = DateTime.MinValue;

            if (string.IsNullOrEmpty(webServiceUrl))
            {
                // An empty URL falls back to the configured service URL. If that is empty too, the
                // method returns false without contacting anything.
                webServiceUrl = ConfigUrl;
            }

            if (string.IsNullOrEmpty(webServiceUrl) == false)
            {
                // A timeout of -1 selects a direct synchronous ping with no retry limit applied
                // here.
                if (Timeout == -1)
                {
                    success = PingWorker.Ping(this, webServiceUrl, ref response, ref serverDate);
                }
                else
                {
                    // This blocks the caller until the async ping completes. ConfigureAwait(false)
                    // keeps the continuation off the caller's synchronization context.
                    PingData pingData = PingAsync(webServiceUrl, Timeout).ConfigureAwait(false).GetAwaiter().GetResult();

                    if (pingData != null)
                    {
                        response = pingData.response;
                        serverDate = pingData.serverDate;
                        // Success is judged by whether a server date came back, not by the
                        // response text. A MinValue date means failure even if a response was set.
                        success = DateTime.MinValue.Equals(pingData.serverDate) == false;
                    }
                    else
                        success = false;
                }
            }
            return success;
        }

        private void OnPingDoWork(object sender, DoWorkEventArgs e)
        {
            PingData pingData = (PingData)e.Argument;

            // The worker writes the response and server date straight into the PingData passed as
            // the argument, so the caller's instance receives the results.
            PingWorker.Ping(this, pingData.webServiceUrl, ref pingData.response, ref pingData.serverDate);
            e.Result = pingData;
        }

        private void OnPingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        public async Task<PingData> PingAsync(string webServiceUrl, int timeout)
        {
            var result = new PingData();
            // The instance keeps the URL as passed, even when an empty URL is replaced by
            // ConfigUrl below.
            result.webServiceUrl = webServiceUrl;
            if (string.IsNullOrEmpty(webServiceUrl))
            {
                webServiceUrl = ConfigUrl;
            }
            if (string.IsNullOrEmpty(webServiceUrl) == false && wsUtils != null)
            {
                // The endpoint choice comes from wsUtils. Only the v3 path honours the timeout and
                // retry loop.
                bool apiV3 = wsUtils.WantsToUse(GlobalVariables.ApiV3EndPoint);
                if (apiV3 == false)
                {
                    var task = new DataTask<PingData>();
                    task.DoWork += OnPingDoWork;
                    task.RunWorkerCompleted += OnPingCompleted;
                    // The worker is started, but the result is returned below without waiting. Its
                    // fields are filled in whenever OnPingDoWork runs.
                    task.RunWorkerAsync(result);
                }
                else
                {
                    CQlmResponse cQlmResponse = await TryQlmAspServiceTask(wsUtils, null, false);
                    PingData pingData = cQlmResponse.GetData<PingData>();
                    var count = 1;
                    while (pingData == null)
                    {
                        // A negative timeout is replaced by Help.NetDefaultConnectionLimit. Here
                        // the timeout acts as a maximum number of attempts, not a duration.
                        if (timeout < 0)
                        {
                            timeout = Help.NetDefaultConnectionLimit;
                        }
                        // With count starting at 1, a timeout of 3 allows 3 calls in total: the
                        // first plus two retries. A timeout of 0 or 1 allows only the first call.
                        if (count >= timeout)
                        {
                            break;
                        }
                        cQlmResponse = await TryQlmAspServiceTask(wsUtils, null, false);
                        pingData = cQlmResponse.GetData<PingData>();
                        count++;
                    }
                    if (pingData != null)
                    {
                        return pingData;
                    }
                    else
                        return null;
                }
            }
            return result;
        }

    }
}
