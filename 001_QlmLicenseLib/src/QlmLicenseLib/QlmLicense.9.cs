using MelleVio;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Public Key management
        /// <summary>
        /// Returns false when the store is the registry on a non-Windows system, or when a partial
        /// delete finds no keys to rewrite.
        /// </summary>
        public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                if (deleteActivationKey && deleteComputerKey)
                {
                    retVal = IsStore.ClearData(guid, StoreKeysOptions, out errorMessage);
                }

                else if (deleteActivationKey || deleteComputerKey)
                {
                    string activationKey = string.Empty;
                    string computerKey = string.Empty;
                    this.ReadKeys(ref activationKey, ref computerKey);
                    // When both keys are already empty there is nothing to rewrite, so retVal
                    // stays false for this branch.
                    if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                    {
                        string keys = String.Empty;
                        if (deleteActivationKey)
                        {
                            // An empty activation slot before the separator keeps the computer key
                            // in position 1, so ReadKeysEx still reads it as the computer key.
                            keys = String.Format(";{0}", computerKey);
                        }
                        else if (deleteComputerKey)
                        {
                            // The trailing separator leaves the computer key slot empty, and the
                            // activation key stays in position 0.
                            keys = String.Format("{0};", activationKey);
                        }
                        retVal = IsStore.WriteData(guid, keys, storeKeysOption, out bool bPreviousKeyExists, out bool b64BitRegistryHiveUsed, out errorMessage);
                    }
                }
                if (deleteFloatingSettings)
                {
                    // This is combined with &=, so a failed key deletion stays false even when the
                    // floating settings clear.
                    retVal &= IsStore.ClearData(string.Format("{0}.floating", guid), StoreKeysOptions, out errorMessage);
                }
            }

            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (!OperatingSystem.IsWindows())
                {
                    // Registry storage is Windows-specific.
                    return false;
                }

                if (deleteActivationKey && deleteComputerKey)
                {
                    retVal = RegistryKeyStore.DeleteKeys(guid, overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                }

                else if (deleteActivationKey || deleteComputerKey)
                {
                    string activationKey = string.Empty;
                    string computerKey = string.Empty;
                    this.ReadKeys(ref activationKey, ref computerKey);
                    if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                    {
                        String keys = String.Empty;
                        if (deleteActivationKey)
                        {
                            keys = String.Format(";{0}", computerKey);
                        }
                        else if (deleteComputerKey)
                        {
                            keys = String.Format("{0};", activationKey);
                        }
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.QlmEncryptionAlgoAes)
                        {
                            this.LogEvent(EStateTypes.EStateDebug, 66, THIS_MODULE, string.Format("DeleteKeysEx - Encrypted"));
                            // The rewritten keys are encrypted the same way ReadKeysEx decrypts
                            // them, so a later read of this store still parses.
                            keys = wsUtils.EncryptString(keys, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        }
                        retVal = RegistryKeyStore.WriteData(guid, keys, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, out bool bPreviousKeyExists, out bool b64BitRegistryHiveUsed, out errorMessage);
                    }
                }
                if (deleteFloatingSettings)
                {
                    retVal &= RegistryKeyStore.DeleteKeys(string.Format("{0}\\floating", guid), overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                }
            }

            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                var dir = GetActivationKeyDir();
                var fileName = GetActivationKeyFile();

                if (deleteActivationKey && deleteComputerKey)
                {
                    retVal = IsCommonStore.ClearData(dir, fileName, out errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    string activationKey = string.Empty;
                    string computerKey = string.Empty;
                    this.ReadKeys(ref activationKey, ref computerKey);
                    if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                    {
                        String keys = String.Empty;
                        if (deleteActivationKey)
                        {
                            keys = String.Format(";{0}", computerKey);
                        }
                        else if (deleteComputerKey)
                        {
                            keys = String.Format("{0};", activationKey);
                        }
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.QlmEncryptionAlgoAes)
                        {
                            this.LogEvent(EStateTypes.EStateDebug, 66, THIS_MODULE, string.Format("DeleteKeysEx - Encrypted"));
                            keys = wsUtils.EncryptString(keys, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        }
                        retVal = IsCommonStore.WriteData(dir, fileName, keys, out errorMessage);
                    }
                }

                if (deleteFloatingSettings)
                {
                    fileName = GetKeyFile("floating");
                    retVal &= IsCommonStore.ClearData(dir, fileName, out errorMessage);
                }
            }

            if (deleteProxySettings)
            {
                // Try a full key deletion in case for some reason the storage differs from configured value in StoreKeysOption.
                IsStore.ClearData(string.Format("{0}.proxy", guid), StoreKeysOptions, out _);
            }

            return (retVal);
        }


        public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
        {
            string email = string.Empty;
            return (ReadKeysEx(ref activationKey, ref computerKey, ref email));
        }

        public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
        {
            // Both outputs are reset first, so a failed or empty read never leaves the caller's
            // earlier values in place. Email is not reset.
            activationKey = computerKey = String.Empty;
            string keys = String.Empty;
            bool retVal = true;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                this.LogEvent(EStateTypes.EStateDebug, 70, THIS_MODULE, string.Format("Reading keys from file {0}.", guid));
                keys = IsStore.ReadData(guid, favorMachineLevelLicenseKey, readPreviousVersionKeys);
            }

            else if (storeKeysTo == EStoreKeysTo.ERegistry && retVal)
            {
                if (!OperatingSystem.IsWindows())
                {
                    // Registry storage is Windows-specific.
                    return false;
                }

                this.LogEvent(EStateTypes.EStateDebug, 75, THIS_MODULE, string.Format("Reading keys from registry {0}.", guid));
                keys = RegistryKeyStore.ReadData(guid, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);
                // The registry data is decrypted when AES is configured or when
                // IsRegistryDataEncrypted is set.
                if ((encryptionAlgorithm == QlmEncryptionAlgorigthm.QlmEncryptionAlgoAes) || IsRegistryDataEncrypted)
                {
                    this.LogEvent(EStateTypes.EStateDebug, 80, THIS_MODULE, string.Format("ReadKeys - Encrypted"));
                    string decrypted = string.Empty;
                    string error = string.Empty;
                    if (wsUtils.DecryptString(keys, wsUtils.CommunicationEncryptionKey, encryptionEncoding, ref decrypted, ref error))
                    {
                        keys = decrypted;
                        this.LogEvent(EStateTypes.EStateDebug, 85, THIS_MODULE, string.Format("ReadKeys - Decrypted data."));
                    }
                    else
                    {
                        // When decryption fails and AES is not configured, the raw registry text
                        // is kept and parsed as plain keys. The keys are cleared only when AES is
                        // configured.
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.QlmEncryptionAlgoAes)
                        {

                            this.LogEvent(EStateTypes.EStateError, 90, THIS_MODULE, string.Format("ReadKeys - Failed to decrypt data: {0}", keys));
                            keys = string.Empty;
                        }
                   }
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                this.LogEvent(EStateTypes.EStateDebug, 405, THIS_MODULE, string.Format("Reading keys from commonData."));
                string dir = GetActivationKeyDir();
                string fileName = GetActivationKeyFile();
                keys = IsCommonStore.ReadData(dir, fileName);

                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.QlmEncryptionAlgoAes)
                {
                    this.LogEvent(EStateTypes.EStateDebug, 410, THIS_MODULE, string.Format("ReadKeys - Encrypted"));
                    string decrypted = string.Empty;
                    string error = string.Empty;
                    if (wsUtils.DecryptString(keys, wsUtils.CommunicationEncryptionKey, encryptionEncoding, ref decrypted, ref error))
                    {
                        keys = decrypted;
                        this.LogEvent(EStateTypes.EStateDebug, 415, THIS_MODULE, string.Format("ReadKeys - Decrypted data."));
                    }
                    else
                    {
                        this.LogEvent(EStateTypes.EStateError, 420, THIS_MODULE, string.Format("ReadKeys - Failed to decrypt data: {0}", keys));
                        // Undecryptable data is treated as no keys, so the method returns false
                        // instead of parsing ciphertext.
                        keys = string.Empty;
                    }
                }
            }
            if (!string.IsNullOrEmpty(keys))
            {
                // Stored keys are "activationKey;computerKey;email". For example "AK;CK" yields
                // activation "AK", computer "CK" and leaves email as passed in.
                String[] arrKeys = keys.Split(';');
                if (arrKeys.GetLength(0) > 0)
                {
                    activationKey = arrKeys[0].ToString();
                    if (arrKeys.GetLength(0) > 1 && arrKeys.Length > 1)
                    {
                        computerKey = arrKeys[1].ToString();
                    }
                    if (arrKeys.GetLength(0) > 1 && arrKeys.Length > 2)
                    {
                        email = arrKeys[2].ToString();
                    }
                }
            }

            // False means both keys are empty. An email alone does not count as stored keys.
            if (activationKey.Length <= 0 && computerKey.Length <= 0)
                return false;

            return true;
        }
        #endregion

        #region Settings file
        public virtual bool ValidateSettingsFile(string settingsFile, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            try
            {
                this.LogEvent(EStateTypes.EStateDebug, 301, THIS_MODULE, string.Format("ValidateSettingsFile: {0}, Pk: {1}", settingsFile, this.RsaPublicKey));
                settingsFile = System.Environment.ExpandEnvironmentVariables(settingsFile);
                string content = File.ReadAllText(settingsFile, System.Text.Encoding.UTF8);

                // The signature is checked against the whole file text read as UTF-8, so
                // re-encoding the file can break validation.
                retVal = ValidateSignature(content, this.RsaPublicKey, out errorMessage);
                if (!retVal)
                {
                    this.LogEvent(EStateTypes.EStateError, 300, THIS_MODULE, string.Format("ValidateSettingsFile: {0}, Pk: {1}, Error: {2}", settingsFile, this.RsaPublicKey, errorMessage));
                }
            }
            catch (Exception er)
            {
                this.LogEvent(EStateTypes.EStateError, 305, THIS_MODULE, string.Format("ValidateSettingsFile: {0}, Pk: {1}, Exception: {2}, Error: {3}", settingsFile, this.RsaPublicKey, er.Message, errorMessage));
                // Exceptions are not rethrown; the caller sees false and the exception message.
                errorMessage = er.Message;
            }
            return (retVal);
        }
        public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            try
            {
                if (QlmXmlUtils.HasBOM(settingsContent, out System.Text.Encoding? detectedEncoding))
                {
                    // The preamble bytes are decoded to find how many characters to strip from the
                    // front of the string.
                    var bom = System.Text.Encoding.UTF8.GetString(detectedEncoding.GetPreamble());
                    settingsContent = settingsContent.Remove(0, bom.Length);
                    // Substring throws when fewer than 100 characters remain, and the catch then
                    // reports the call as a failure.
                    this.LogEvent(EStateTypes.EStateDebug, 310, THIS_MODULE, "ValidateSettingsContent - removed BOM: " + settingsContent.Substring(0, 100));
                }
                retVal = ValidateSignature(settingsContent, this.RsaPublicKey, out errorMessage);
                if (!retVal)
                {
                    this.LogEvent(EStateTypes.EStateError, 290, THIS_MODULE, string.Format("ValidateSettingsContent. Pk: {0}, Error: {1}", this.RsaPublicKey, errorMessage));
                }
            }
            catch (Exception er)
            {
                this.LogEvent(EStateTypes.EStateError, 295, THIS_MODULE, string.Format("ValidateSettingsContent. Pk: {0}, Exception: {1}, Error: {2}", this.RsaPublicKey, er.Message, errorMessage));
                errorMessage = er.Message;
            }
            return (retVal);
        }
        #endregion

        #region V3
        public bool ReadKeysV3(ref string activationKey, ref string computerKey)
        {
            activationKey = computerKey = String.Empty;
            string keys = IsStore.ReadDataV3(guid);

            if (!string.IsNullOrEmpty(keys))
            {
                string[] arrKeys = keys.Split(';');

                if (arrKeys.GetLength(0) > 0)
                {
                    activationKey = arrKeys[0].ToString();
                    // Only the first two fields are read here. Any email field in this store is
                    // ignored.
                    if (arrKeys.GetLength(0) > 1)
                    {
                        computerKey = arrKeys[1].ToString();
                    }
                }
            }

            if (activationKey.Length <= 0 && computerKey.Length <= 0)
                return false;

            return true;
        }
        #endregion

        #region Proxies
        /// <summary>
        /// Timeout is an integer value indicating the number of milliseconds to wait before calling the time out.
        /// If -1 the call is made synchronously. Any other value makes the call asynchronous.
        /// </summary>
        public int Timeout
        {
            get { return wsUtils.Timeout; }
            set { wsUtils.Timeout = value; }
        }


        public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
        {
            response = string.Empty;
            serverDate = DateTime.MinValue;

            //Use DefaultWebServiceUrl if no webServiceUrl is passed
            if (string.IsNullOrEmpty(webServiceUrl)) webServiceUrl = this.DefaultWebServiceUrl;
            // With neither a URL nor a default URL, the method returns false without any network
            // call.
            if (string.IsNullOrEmpty(webServiceUrl)) return false;

            // A timeout of -1 pings directly on the calling thread.
            if (Timeout == -1)
            {
                return Ping(webServiceUrl, out response, out serverDate);
            }
            else
            {
                // This blocks until the ping task completes. The timeout is stored in PingData but
                // is not applied to the wait here.
                var s = PingAsync(webServiceUrl, Timeout).ConfigureAwait(false).GetAwaiter().GetResult();
                if (s != null)
                {
                    response = s.response;
                    serverDate = s.serverDate;
                    // Success depends on the server returning a date, not on whether the response
                    // is empty.
                    if (s.serverDate > DateTime.MinValue)
                        return true;
                }
                return false;
            }
        }


        private void PingWorkerDoWork(object? sender, DoWorkEventArgs e)
        {
            // e.Argument must be a PingData; any other argument throws an InvalidCastException
            // here.
            var item = (PingData)e.Argument;
            this.Ping(item.webServiceUrl, out item.response, out item.serverDate);
            e.Result = item;
        }

        private void PingWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                if (e.Error == null)
                {
                }
            }
        }

        public async Task<PingData> PingAsync(string webServiceUrl, int timeout)
        {
            return await Task.Factory.StartNew(() =>
            {
                var item = new PingData(webServiceUrl, timeout);
                this.Ping(item.webServiceUrl, out item.response, out item.serverDate);
                return item;
            });
        }

        #endregion

        #region Client Language Detection Properties
        /// <summary>
        /// True to convert characters in multibyte character set languages to ascii for compatibility reasons
        /// </summary>
        public bool EnableMultibyte { get { return enableMultibyte; } set { enableMultibyte = value; } }
        /// <summary>
        /// Indicates whether the web service should check the web browser locale.
        /// If true, the web service will identify the web browser locale and return the appropriate localized website.
        /// </summary>
        public bool EnableClientLanguageDetection { get { return wsUtils.EnableClientLanguageDetection; } set { wsUtils.EnableClientLanguageDetection = value; } }
        /// <summary>
        /// Cultures to use to set the resource file language
        /// </summary>
        public string CultureName { get { return wsUtils.CultureName; } set { wsUtils.CultureName = value; } }
        /// <summary>
        /// Identifies the clients IP address
        /// </summary>
        public string ClientIpAddress { get { return wsUtils.ClientIpAddress; } set { wsUtils.ClientIpAddress = value; } }
        #endregion

        #region Inherited from LicenceManager (.net portion)
        /// <summary>
        /// Key used by the publisher to write the serials. Only required by the publisher and not by the client application.
        /// </summary>
        public string PrivateKey
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.PrivateKey; }
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.PrivateKey = value; }
        }
        /// <summary>
        /// Key used by the application to read the serial.
        /// </summary>
        public string PublicKey
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.PublicKey; }
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.PublicKey = value; }
        }

        /// <summary>
        /// Indicates whether the library should operate in backward compatible mode. 
        /// By default the library operates by verifying the keys against 2 keys as to support Public Key rollover.
        /// In some circumstances a third public key may be necessary to provide backward compatibility in case 
        /// the library decides to do 3-way verification.
        /// </summary>
        public bool BackwardCompatible
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.BackwardCompatible; }
            [System.Security.SecuritySafeCritical]
            set { backwardCompatible = value; netLicenseMgr.BackwardCompatible = value; }
        }

        /// <summary>
        /// True to allow MAC or generic serial keys, false otherwise.
        /// </summary>
        public bool AllowGenericKeys
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.AllowGenericKeys; }
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.AllowGenericKeys = value; }
        }

        /// <summary>
        /// True to restart evaluation period on each windows user account, false otherwise (time is attached to the machine and not the user).
        /// </summary>
        public bool EvaluationPerUser
        {
            [System.Security.SecuritySafeCritical]
            get
            {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'LicenceManager.EvaluationPerUser' is unsupported on: 'maccatalyst', 'tvos', 'ios'
                // The result is discarded. The call only marks the platform check for the
                // analyzer.
                OperatingSystem.IsWindows();
                return netLicenseMgr.EvaluationPerUser;
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'LicenceManager.EvaluationPerUser' is unsupported on: 'maccatalyst', 'tvos', 'ios'
            }
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.EvaluationPerUser = value; }
        }

        public int DateTamperingGracePeriod
        {
            [System.Security.SecuritySafeCritical]
            get
            {
                // When server-side support is unavailable, the grace period reads as 1 and any set
                // is ignored.
                return IsServerSideAvailable ? netLicenseMgr.DateTamperingGracePeriod : 1;
            }
            [System.Security.SecuritySafeCritical]
            set
            {
                if (IsServerSideAvailable)
                {
                    netLicenseMgr.DateTamperingGracePeriod = value;
                }
            }
        }
        public WebServiceCredentials? WSCredentials { get => wsUtils != null ? wsUtils.WSCredentials : null; set { if (wsUtils != null) { wsUtils.WSCredentials = value; } } }
#endregion

		#region Non-required methods
		public bool CompareFeatures(int[] features1, int[] features2)
		{
			if( features1 == null && features2 == null) return true;
			if( features1 == null && features2 != null) return false;
			if( features1 != null && features2 == null) return false;
			// Both arrays are non-null at this point. The lengths must match before the arrays are
			// compared element by element.
			if( features1.Length != features2.Length) return false;

			for (int i = 0; i < features1.Length; i++)
			{
				if (features1[i] != features2[i]) return false;
			}
			return true;
		}
        public string ConvertFeaturesToString(int[] features)
        {
            string result = String.Empty;
            if (features == null) return String.Empty;
            try
            {
                // Only the first four feature sets are read, so features must have at least four
                // elements. A shorter array throws, and the swallowed exception returns whatever
                // was built so far.
                for (int i = 0; i < 4; i++)
                {
                    int n = 0;
                    for (int j = 0; j < 8; j++)
                    {
                        // Only the bits listed in FEATURES count. Other bits in features[i] are
                        // dropped from the output.
                        if ((features[i] & FEATURES[j]) == FEATURES[j])
                        {
                            n += FEATURES[j];
                        }
                    }
                    if (n > 0)
                    {
                        // A set with no matching bits is omitted entirely, so an all-zero array
                        // gives an empty string.
                        result += BuildFeatureString(i.ToString(), n.ToString());
                    }
                }
            }
            catch { }
            return result;
        }
        public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
        {
            char[] featureSeparator = new char[] { ',', ';' };
            char[] idSeparator = new char[] { ':' };

            featureSet = -1;
            featureID = -1;

            if (!string.IsNullOrEmpty(featureString))
            {
                // Both ',' and ';' separate entries. Only the first entry that parses as "set:id"
                // is returned.
                string[] all = featureString.Split(featureSeparator, StringSplitOptions.RemoveEmptyEntries);
                foreach (string feature in all)
                {
                    try
                    {
                        string[] subFeatures = feature.Split(idSeparator, StringSplitOptions.RemoveEmptyEntries);
                        // A malformed entry, either non-numeric or missing its ':' part, throws
                        // here, is swallowed, and the next entry is tried.
                        featureSet = Convert.ToInt32(subFeatures[0]);
                        featureID = Convert.ToInt32(subFeatures[1]);
                        return true;
                    }
                    catch { }
                }
            }
            return false;
        }
        public int[] ConvertFeaturesToArray(string featureList)
        {
            // The result always has four sets, and it stays all zero for null or empty input.
            int[] features = new int[4];
            char[] featureSeparator = new char[] { ',', ';' };
            char[] idSeparator = new char[] { ':' };

            if (!string.IsNullOrEmpty(featureList))
            {
                string[] featureStrings = featureList.Split(featureSeparator, StringSplitOptions.RemoveEmptyEntries);
                foreach (string featureString in featureStrings)
                {
                    try
                    {
                        // An entry whose set falls outside 0 to 3, or that is malformed, is
                        // skipped silently by the catch.
                        string[] subFeatures = featureString.Split(idSeparator, StringSplitOptions.RemoveEmptyEntries);
                        int featureSet = Convert.ToInt32(subFeatures[0]);
                        int featureId = Convert.ToInt32(subFeatures[1]);
                        // IDs for the same set are OR-ed together. For example "0:1,0:4" gives
                        // features[0] = 5.
                        features[featureSet] |= featureId;
                    }
                    catch { }
                }
            }
            return features;
        }
        #endregion

        #region Static utilities
        public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)
        {
            return QlmUtils.LicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }
        public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
        {
            return QlmUtils.LicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }
        #endregion

        #region Not required
        public bool IsUserAdministrator()
        {
            // Outside Windows the user is never reported as an administrator.
            if (!OperatingSystem.IsWindows())
            {
                // Windows has Vista & up elevated security
                return false;
            }

            try
            {
                // The identity is disposed at the end of the scope, and the principal only wraps
                // it for the role check.
                using var wi = WindowsIdentity.GetCurrent();
                var wp = new WindowsPrincipal(wi);
                return wp.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Use global encryption key to override call keys for current session
        /// </summary>
        public string OverrideEncryptionKey { get { return overrideEncryptionKey; } set { overrideEncryptionKey = value; } }

        public int FloatingLicenseMaxOfflineDuration { get { return floatingLicenseMaxOfflineDuration; } set { floatingLicenseMaxOfflineDuration = value; } }

        public string FloatingLicenseDbPath { get { return floatingLicenseDbPath; } set { floatingLicenseDbPath = value; } }

        #endregion

        #region Settings file
        public void LoadSettingsXml(string settingsXml)
        {
            // Null or empty XML throws before any logging or parsing is done.
            if (string.IsNullOrEmpty(settingsXml))
                throw (new Exception(string.Format("Error loading settings file. The settings file {0} is empty.", settingsXml)));
            // Content shorter than 100 characters makes Substring throw before any parsing
            // happens.
            this.LogEvent(EStateTypes.EStateDebug, 270, THIS_MODULE, "LoadSettingsXml: " + settingsXml.Substring(0, 100));

            if (QlmXmlUtils.HasBOM(settingsXml, out System.Text.Encoding? detectedEncoding))
            {
                var bom = System.Text.Encoding.UTF8.GetString(detectedEncoding.GetPreamble());
                settingsXml = settingsXml.Remove(0, bom.Length);
                this.LogEvent(EStateTypes.EStateDebug, 275, THIS_MODULE, "LoadSettingsXml - removed BOM: " + settingsXml.Substring(0, 100));
            }
            var xmlDoc = new XmlDocument();
            // With a null resolver, external entities and DTDs are not fetched while the XML is
            // loaded.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(settingsXml);
            this.LogEvent(EStateTypes.EStateDebug, 280, THIS_MODULE, "LoadSettingsXml: loaded document.");
            LoadSettings(xmlDoc);
            this.LogEvent(EStateTypes.EStateDebug, 285, THIS_MODULE, "LoadSettingsXml: loaded settings.");
        }
        public void LoadSettings(string settingsXmlFile)
        {
            settingsXmlFile = System.Environment.ExpandEnvironmentVariables(settingsXmlFile);
            // Environment variables are expanded before the existence check, so "%VAR%\file.xml"
            // paths are resolved first.
            if (string.IsNullOrEmpty(settingsXmlFile) || !File.Exists(settingsXmlFile))
            {
                string msg = string.Format("Error loading settings file. The settings file {0} does not exist.", settingsXmlFile);
                this.LogEvent(EStateTypes.EStateError, 315, THIS_MODULE, msg);
                throw (new Exception(msg));
            }

            // Load the XML doc from file
            XmlDocument xmlDoc = new XmlDocument();
            using (XmlTextReader reader = new XmlTextReader(settingsXmlFile))
            {
                // External references in the file are not resolved.
                reader.XmlResolver = null;
                // The first node is read before Load, so the document is loaded from the reader's
                // current position.
                reader.Read();
                xmlDoc.Load(reader);
                this.LogEvent(EStateTypes.EStateDebug, 320, THIS_MODULE, String.Format("Loaded settings file: {0}", settingsXmlFile));
                LoadSettings(xmlDoc);
            }
        }
        private string GetLocalizedSetting(XmlNamespaceManager nsmgr, XmlNode docSettingsNode, string enKeyPath, string defaultValue = "")
        {
            string noLangValue = this.GetNodeText(nsmgr, docSettingsNode, enKeyPath, string.Empty);
            string enValue = String.Empty;
            if (!string.IsNullOrEmpty(noLangValue))
            {
                // The untagged value is stored as the resource for the default language's culture,
                // and the returned text is used.
                enValue = IsLangResource.SetResource(noLangValue, LanguageUtils.GetCulture(LanguageUtils.GetDefaultLanguage()), encryptionEncoding);
            }

            if ( string.IsNullOrEmpty(enValue) && !string.IsNullOrEmpty(defaultValue))
            {
                // defaultValue is used as a second node path to look up, not as a literal fallback
                // value.
                enValue = this.GetNodeText(nsmgr, docSettingsNode, defaultValue, string.Empty);
            }
            return enValue;
        }
        #endregion
    }
}
