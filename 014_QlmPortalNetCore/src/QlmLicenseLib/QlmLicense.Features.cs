/*
 * Adds settings-signature checking, reading of stored keys, license web service pings, conversion
 * of feature bitmasks to and from text, and settings XML loading to the license class. Many
 * properties only forward to the shared wsUtils (web service options) or netLicenseMgr (key and
 * evaluation options), so setting them changes those helper objects rather than fields here.
 * Settings text has any byte order mark removed before it is signature-checked or parsed. Feature
 * sets are held as an int array of eight masks indexed by set number, built from text by
 * ConvertFeaturesToArray and turned back into text by ConvertFeaturesToString.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading.Tasks;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Removes any leading byte order mark, then checks the signature of the remaining text
        /// against RsaPublicKey. Returns false when the check fails or throws; both cases are
        /// logged, and on an exception errorMessage is replaced by the exception message.
        /// </summary>
        public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
        {
            var Status = false;
            errorMessage = string.Empty;

            try
            {
                // Required to remove any BOM! For some reason cannot sign using BOM!
                string BOM = null;
                System.Text.Encoding encoding;
                if (QlmXmlUtils.HasBOM(settingsContent, out encoding))
                {
                    // The BOM length comes from the encoding's preamble decoded as UTF-8, and that
                    // many characters are removed from the front of the string.
                    BOM = System.Text.Encoding.UTF8.GetString(encoding.GetPreamble());
                    settingsContent = settingsContent.Remove(0, BOM.Length);
                }

                Status = ValidateSignature(settingsContent, RsaPublicKey, out errorMessage);

                if (!Status) LogEvent(1, "QlmLicense.ValidateSignature (Failed)", $"{Resources.QlmResources.xSupportMessage}", $"Public Key: {RsaPublicKey} Reason: {errorMessage}");
            }
            catch (Exception Ex)
            {
                LogEvent(1, "QlmLicense.ValidateSignature (Exception)", $"{Resources.QlmResources.xSupportMessage}", $"Public Key: {RsaPublicKey} Exception: {Ex.Message} Reason: {errorMessage}");
                errorMessage = Ex.Message;
            }

            return Status;
        }

        /// <summary>
        /// Reads the V3 store entry for guid, laid out as "activationKey|computerKey".
        /// activationKey is reset first, while computerKey keeps its incoming value unless the
        /// entry has a second part. Returns false only when both keys end up empty, and then
        /// computerKey is reset to empty.
        /// </summary>
        public bool ReadKeysV3(ref string activationKey, ref string computerKey)
        {
            activationKey = string.Empty;

            if (!string.IsNullOrEmpty((IsStore.ReadDataV3(guid))))
            {
                string[] activationKeyValuesArr = IsStore.ReadDataV3(guid).Split('|');

                if (activationKeyValuesArr.GetLength(0) > 0)
                {
                    activationKey = activationKeyValuesArr[0].ToString();
                }

                if (activationKeyValuesArr.GetLength(0) > 1)
                {
                    computerKey = activationKeyValuesArr[1].ToString();
                }
            }

            if (activationKey.Length == 0 && computerKey.Length == 0)
            {
                computerKey = string.Empty;
                return false;
            }

            return true;
        }

        public int Timeout
        {
            get { return wsUtils.Timeout; }
            set { wsUtils.Timeout = value; }
        }

        /// <summary>
        /// Pings the service and reports success only when a server date came back. A null or empty
        /// URL falls back to DefaultWebServiceUrl, and if that is empty too it returns false
        /// without any call.
        /// </summary>
        public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
        {
            response = string.Empty;
            serverDate = DateTime.MinValue;

            if (string.IsNullOrEmpty(webServiceUrl))
            {
                webServiceUrl = DefaultWebServiceUrl;
            }

            if (string.IsNullOrEmpty(webServiceUrl))
            {
                return false;
            }

            // With an infinite Timeout the ping runs directly on the calling thread instead of
            // through a task.
            if (Timeout == System.Threading.Timeout.Infinite)
            {
                return Ping(webServiceUrl, out response, out serverDate);
            }

            // Runs the ping on a thread-pool task through PingAsync and waits synchronously for
            // its PingData.
            PingData PingResult = PingAsync(webServiceUrl, Timeout).ConfigureAwait(false).GetAwaiter().GetResult();

            if (PingResult != null)
            {
                response = PingResult.response;
                serverDate = PingResult.serverDate;
            }

            // serverDate keeps DateTime.MinValue unless the ping filled it, so that value marks
            // failure.
            return (serverDate != DateTime.MinValue) ? true : false;
        }



        /// <summary>
        /// BackgroundWorker handler: Ping writes response and serverDate straight into the PingData
        /// taken from e.Argument, and that same object is handed back as e.Result.
        /// </summary>
        private void OnPingDoWork(object sender, DoWorkEventArgs e)
        {
            PingData Data = (PingData)e.Argument;
            Ping(Data.webServiceUrl, out Data.response, out Data.serverDate);
            e.Result = Data;
        }
        private void OnPingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == true)
            {
            }
            else
            {
                if (e.Error != null)
                {
                    Exception unhandledException = e.Error;
                }
            }
        }


        /// <summary>
        /// Wraps the blocking Ping in Task.Run; the returned PingData carries the URL and timeout
        /// it was given, plus the response and server date written by Ping.
        /// </summary>
        public Task<PingData> PingAsync(string webServiceUrl, int timeout)
        {
            return Task.Run(() =>
            {
                PingData pingData = new PingData();
                pingData.webServiceUrl = webServiceUrl;
                pingData.timeout = timeout;
                Ping(pingData.webServiceUrl, out pingData.response, out pingData.serverDate);
                return pingData;
            });
        }

        public bool EnableMultibyte
        {
            get { return enableMultibyte; }
            set { enableMultibyte = value; }
        }

        public bool EnableClientLanguageDetection
        {
            get { return wsUtils.EnableClientLanguageDetection; }
            set { wsUtils.EnableClientLanguageDetection = value; }
        }

        public string CultureName
        {
            get { return wsUtils.CultureName; }
            set { wsUtils.CultureName = value; }
        }

        public string ClientIpAddress
        {
            get { return wsUtils.ClientIpAddress; }
            set { wsUtils.ClientIpAddress = value; }
        }

        public string PrivateKey
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.PrivateKey; }
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.PrivateKey = value; }
        }

        public string PublicKey
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.PublicKey; }
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.PublicKey = value; }
        }

        /// <summary>
        /// The setter keeps the local backwardCompatible field and netLicenseMgr in step, but the
        /// getter reads only netLicenseMgr.
        /// </summary>
        public bool BackwardCompatible
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.BackwardCompatible; }
            [System.Security.SecuritySafeCritical]
            set
            {
                backwardCompatible = value;
                netLicenseMgr.BackwardCompatible = value;
            }
        }

        public bool AllowGenericKeys
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.AllowGenericKeys; }
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.AllowGenericKeys = value; }
        }

        public bool EvaluationPerUser
        {
#pragma warning disable CA1416
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.EvaluationPerUser; }
#pragma warning restore CA1416
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.EvaluationPerUser = value; }
        }

        /// <summary>
        /// Forwarded to netLicenseMgr only when UseDotNetLib is set; otherwise reads return 1 and
        /// writes are ignored.
        /// </summary>
        public int DateTamperingGracePeriod
        {
            [System.Security.SecuritySafeCritical]
            get
            {
                if (UseDotNetLib)
                    return netLicenseMgr.DateTamperingGracePeriod;
                return 1;
            }
            [System.Security.SecuritySafeCritical]
            set
            {
                if (UseDotNetLib)
                    netLicenseMgr.DateTamperingGracePeriod = value;
            }
        }

        /// <summary>
        /// When wsUtils is null, reads return null and writes are dropped.
        /// </summary>
        public WebServiceCredentials WSCredentials
        {
            get { return (wsUtils != null) ? wsUtils.WSCredentials : null; }
            set { if (wsUtils != null) wsUtils.WSCredentials = value; }
        }

        /// <summary>
        /// Compares two feature arrays element by element; they must have the same length. Any null
        /// argument, including both being null, counts as not equal.
        /// </summary>
        public bool CompareFeatures(int[] features1, int[] features2)
        {
            if ((features1 == null) && (features2 == null))
                return false;
            if ((features1 == null) && (features2 != null))
                return false;
            if ((features1 != null) && (features2 == null))
                return false;
            if (features1.Length != features2.Length)
                return false;
            for (int i = 0; i < features1.Length; i++)
            {
                if (features1[i] != features2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// For each of the eight sets, adds up those of the first 26 FEATURES masks that are fully
        /// present in the set's value, and appends a piece from BuildFeatureString for every set
        /// whose sum is non-zero. Null input gives an empty string. Any exception, such as an array
        /// shorter than eight, ends the loop and returns whatever text was built so far.
        /// </summary>
        public string ConvertFeaturesToString(int[] features)
        {
            string FeatureString = string.Empty;

            if (features == null)
            {
                return string.Empty;
            }

            try
            {
                for (int Set = 0; Set < 8; Set++)
                {
                    int Value = 0;
                    for (int i = 0; i < 26; i++)
                    {
                        // A mask counts only when all of its bits are set in the set value; bits
                        // not covered by any of the 26 masks are left out of the sum.
                        if ((features[Set] & FEATURES[i]) == FEATURES[i])
                        {
                            Value += FEATURES[i];
                        }
                    }

                    if (Value > 0)
                    {
                        FeatureString += BuildFeatureString(Set.ToString(), Value.ToString());
                    }
                }
            }
            catch
            {
            }

            return FeatureString;
        }

        /// <summary>
        /// Splits the text on '-' into "set+id" tokens and parses each in turn, overwriting the
        /// outputs as it goes, so "1+4-2+8" yields set 2 and ID 8. Returns true once any token
        /// parses fully. Malformed tokens are skipped by the catch.
        /// </summary>
        public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
        {
            char[] setSeparator = { '+' };
            char[] idSeparator = { '-' };

            bool bRetVal = false;

            string[] FeatureTokens;
            string Splitter;
            string[] IDTokens;

            int[] Features = new int[8];

            // -1 in both outputs means no token was parsed.
            featureSet = -1;
            featureID = -1;

            if (!string.IsNullOrEmpty(featureString))
            {
                FeatureTokens = featureString.Split(idSeparator, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < FeatureTokens.Length; i++)
                {
                    Splitter = FeatureTokens[i];

                    try
                    {
                        IDTokens = Splitter.Split(setSeparator, StringSplitOptions.RemoveEmptyEntries);
                        featureSet = Convert.ToInt32(IDTokens[0]);
                        featureID = Convert.ToInt32(IDTokens[1]);
                        bRetVal = true;
                    }
                    catch
                    {
                    }
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Builds an eight-entry mask array from "set+id" tokens separated by '-' or '|', ORing
        /// each ID into its set. For example, "0+1-0+4|2+8" gives 1|4 = 5 in set 0 and 8 in set 2,
        /// with zeros elsewhere. Malformed tokens and set numbers outside 0–7 are skipped by the
        /// catch, and null or empty input gives all zeros.
        /// </summary>
        public int[] ConvertFeaturesToArray(string featureList)
        {
            char[] idSeparator = { '-', '|' };
            char[] setSeparator = { '+' };

            int[] Features = new int[8];

            string[] FeatureTokens;
            string Splitter;
            string[] IDTokens;
            int FeatureSet;
            int FeatureID;

            if (!string.IsNullOrEmpty(featureList))
            {
                FeatureTokens = featureList.Split(idSeparator, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < FeatureTokens.Length; i++)
                {
                    Splitter = FeatureTokens[i];

                    try
                    {
                        IDTokens = Splitter.Split(setSeparator, StringSplitOptions.RemoveEmptyEntries);
                        FeatureSet = Convert.ToInt32(IDTokens[0]);
                        FeatureID = Convert.ToInt32(IDTokens[1]);
                        Features[FeatureSet] = Features[FeatureSet] | FeatureID;
                    }
                    catch
                    {
                    }
                }
            }

            return Features;
        }

        /// <summary>
        /// The static and instance forms both forward to LicenseUtils.FormatLicenseKey with the
        /// same defaults.
        /// </summary>
        public static string FormatLicenseKey(string licenseKey, int groupSize = 4, int maxGroupSize = 8)
        {
            return QlmUtils.LicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }

        public string FormatLicenseKeyEx(string licenseKey, int groupSize = 4, int maxGroupSize = 8)
        {
            return QlmUtils.LicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }

        /// <summary>
        /// Returns true only on Windows, and only when the current Windows identity is in the
        /// built-in Administrators role; other platforms and any exception give false.
        /// </summary>
        public bool IsUserAdministrator()
        {
#pragma warning disable CA1416
            if (!OperatingSystem.IsWindows())
#pragma warning restore CA1416
            {
                return false;
            }

            try
            {
#pragma warning disable CA1416
                return new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
#pragma warning restore CA1416
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }
        public string OverrideEncryptionKey
        {
            get { return overrideEncryptionKey; }
            set { overrideEncryptionKey = value; }
        }
        public int FloatingLicenseMaxOfflineDuration
        {
            get { return floatingLicenseMaxOfflineDuration; }
            set { floatingLicenseMaxOfflineDuration = value; }
        }
        public string FloatingLicenseDbPath
        {
            get { return floatingLicenseDbPath; }
            set { floatingLicenseDbPath = value; }
        }

        /// <summary>
        /// Throws on null or empty text. Otherwise it removes any BOM the same way
        /// ValidateSettingsContent does, parses the text into an XmlDocument and applies it through
        /// LoadSettings, logging after each stage.
        /// </summary>
        public void LoadSettingsXml(string settingsXml)
        {
            if (string.IsNullOrEmpty(settingsXml))
            {
                throw new Exception(string.Format($"{Resources.QlmResources.xSupportMessage}" + " {0}", (object)settingsXml));
            }

            LogEvent(8 /* Info */, nameof(LoadSettingsXml), "QlmLicense.LoadSettingsXml", $"Settings: {settingsXml.Substring(0, 40)}");

            string BOM = null;
            System.Text.Encoding encoding;
            if (QlmXmlUtils.HasBOM(settingsXml, out encoding))
            {
                BOM = System.Text.Encoding.UTF8.GetString(encoding.GetPreamble());
                settingsXml = settingsXml.Remove(0, BOM.Length);

                LogEvent(8 /* Info */, nameof(LoadSettingsXml), "QlmLicense.LoadSettingsXml", $"Settings Updated: {settingsXml.Substring(0, 40)}");
            }

            XmlDocument doc = new XmlDocument();

            // A null XmlResolver keeps the parser from fetching external DTDs or entities while
            // loading.
            doc.XmlResolver = null;
            doc.LoadXml(settingsXml);

            LogEvent(8 /* Info */, nameof(LoadSettingsXml), "QlmLicense.LoadSettingsXml", "Settings Loaded");

            LoadSettings(doc);

            LogEvent(8 /* Info */, nameof(LoadSettingsXml), "QlmLicense.LoadSettingsXml", "Settings Applied");
        }
    }
}
