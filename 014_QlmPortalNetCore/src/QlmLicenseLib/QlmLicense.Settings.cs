/*
 * Reads a product's license settings from an XML file or document into this QlmLicense instance,
 * resolves where stored keys go on disk, checks network reachability, and asks a license server
 * for a floating license's location. The string overload of LoadSettings loads the file into an
 * XmlDocument and passes it to the document overload, which reads each element through the ReadXml
 * helpers and ReadEncryptedOrPlainSetting. Some values are first passed through
 * IsLangResource.SetResource with the secret from SecureKeyLoader before they are stored. The
 * other methods then use what was loaded: IsNetworkAvailable uses Timeout, and the path helpers
 * use StoreKeysCommonDataFolder, StoreKeysCommonDataFilename, ProductName and GUID.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// QlmLicenseLib main object model.
    /// Provides license validation/retrieval functionality. 
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Private Methods and Members

        /// <summary>
        /// Loads the license settings from an xml file.
        /// </summary>
        /// <param name="settingsXmlFile">Path to the settings file.</param>
        public void LoadSettings(string settingsXmlFile)
        {
            // Environment variables are expanded before the existence check, so a path such as one
            // built on a %VAR% is tested as the resolved path.
            settingsXmlFile = Environment.ExpandEnvironmentVariables(settingsXmlFile);

            // An empty path or a missing file is logged as an error and raised as a plain
            // Exception, so the caller must handle it; no settings change in that case.
            if (string.IsNullOrEmpty(settingsXmlFile) || File.Exists(settingsXmlFile) == false)
            {
                string errMsg = string.Format(ResourceStrings.GetString(285801), settingsXmlFile);
                LogEvent(EventLogEntryType.Error, ETraceLevel.Quiet, ResourceStrings.GetString(286103), errMsg);
                throw new Exception(errMsg);
            }

            XmlDocument doc = new XmlDocument();
            using (XmlTextReader reader = new XmlTextReader(settingsXmlFile))
            {
                // With no resolver set, the reader does not fetch any external resources the file
                // refers to while it loads.
                reader.XmlResolver = null;
                reader.Read(); //Read Declaration

                doc.Load(reader);
                LogEvent(EventLogEntryType.Information, ETraceLevel.Quiet, ResourceStrings.GetString(286103), string.Format(ResourceStrings.GetString(286316), settingsXmlFile));
                // The document overload is called while the reader is still open, but it works
                // only on the loaded XmlDocument, so the reader is no longer needed at that point.
                LoadSettings(doc);
            }
        }

        /// <summary>
        /// Returns the value of element xmlEPropName after passing it through
        /// IsLangResource.SetResource. If that element is missing, empty, or gives an empty result,
        /// it falls back to the raw text of element xmlPropName. If xmlPropName is empty, there is
        /// no fallback and the result is string.Empty.
        /// </summary>
        private string ReadEncryptedOrPlainSetting(XmlNamespaceManager nsmgr, XmlNode topNode, string xmlEPropName, string xmlPropName)
        {
            string enc = this.ReadXmlString(nsmgr, topNode, xmlEPropName, string.Empty);

            string val = string.Empty;
            if (!string.IsNullOrEmpty(enc))
            {
                // The secret is loaded again on every call; this method keeps nothing between
                // calls.
                val = IsLangResource.SetResource(enc, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), encryptionEncoding);
            }

            if (string.IsNullOrEmpty(val))
            {
                if (!string.IsNullOrEmpty(xmlPropName))
                {
                    val = this.ReadXmlString(nsmgr, topNode, xmlPropName, string.Empty);
                }
            }

            return val;
        }

        /// <summary>
        /// Loads the license settings from an xml document.
        /// </summary>
        /// <param name="doc">The settings document.</param>
        public void LoadSettings(XmlDocument doc)
        {
            // The whole load sits in one try block. An exception is logged at Verbose level and
            // swallowed, so properties set before the failure keep their new values, and those
            // after it keep whatever they held before.
            try
            {
                LogEvent(EventLogEntryType.Information, ETraceLevel.Quiet, ResourceStrings.GetString(286707), string.Format(ResourceStrings.GetString(286717)));

                XmlNode del = doc.DocumentElement;

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                // The prefix "q" is bound to the root element's own namespace, so every "q:Name"
                // XPath below matches child elements in the same namespace as the root.
                nsmgr.AddNamespace("q", del.NamespaceURI);

                // ProductName, the product id, the major version and the minor version are
                // required. A missing one throws a NullReferenceException into the outer catch,
                // and DefineProduct is then never called.
                string productName = del.Attributes["ProductName"].Value; //Attribute

                int productId = Convert.ToInt32(IsLangResource.SetResource(del.SelectSingleNode(ResourceStrings.GetString(286499), nsmgr).InnerText, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), encryptionEncoding));
                LogEvent(EventLogEntryType.Information, ETraceLevel.Quiet, ResourceStrings.GetString(286707), string.Format(ResourceStrings.GetString(286529), productId));

                int majorVersion = Convert.ToInt32(del.SelectSingleNode(ResourceStrings.GetString(282602), nsmgr).InnerText);
                int minorVersion = Convert.ToInt32(del.SelectSingleNode(ResourceStrings.GetString(286516), nsmgr).InnerText);
                LogEvent(EventLogEntryType.Information, ETraceLevel.Quiet, ResourceStrings.GetString(286707), string.Format(ResourceStrings.GetString(286483), majorVersion, minorVersion));

                // An empty or missing key stays empty and skips SetResource. The log line below
                // shows only asterisks when a key exists.
                string encryptionKey = ReadXmlString(nsmgr, del, ResourceStrings.GetString(283298), string.Empty);
                if (string.IsNullOrEmpty(encryptionKey) == false)
                {
                    encryptionKey = IsLangResource.SetResource(encryptionKey, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), encryptionEncoding);
                }

                LogEvent(EventLogEntryType.Information, ETraceLevel.Quiet, ResourceStrings.GetString(286707), string.Format(ResourceStrings.GetString(291043), string.IsNullOrEmpty(encryptionKey) ? string.Empty : "********"));

                string guid = ReadXmlString(nsmgr, del, ResourceStrings.GetString(291068), string.Empty);
                // Unlike the key above, the GUID goes through SetResource even when it is empty,
                // and it is logged unmasked.
                guid = IsLangResource.SetResource(guid, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), encryptionEncoding);

                LogEvent(EventLogEntryType.Information, ETraceLevel.Quiet, ResourceStrings.GetString(286707), string.Format(ResourceStrings.GetString(291152), guid));

                // DefineProduct runs only after all six product values were read without an
                // exception, so it always receives a complete set.
                DefineProduct(productId, productName, majorVersion, minorVersion, encryptionKey, guid);

                PublicKey = ReadEncryptedOrPlainSetting(nsmgr, del, ResourceStrings.GetString(291489), ResourceStrings.GetString(291500));
                // Passing an empty fallback name means PreviousPublicKeys has no plain-text
                // alternative.
                PreviousPublicKeys = ReadEncryptedOrPlainSetting(nsmgr, del, ResourceStrings.GetString(291020), string.Empty);

                // FloatingDbPassword is set only when the element has text; otherwise it keeps its
                // earlier value.
                string fdb = ReadXmlString(nsmgr, del, "FloatingDbPassword", string.Empty);
                if (string.IsNullOrEmpty(fdb) == false)
                {
                    FloatingDbPassword = IsLangResource.SetResource(fdb, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), encryptionEncoding);
                }

                LogEvent(EventLogEntryType.Information, ETraceLevel.Quiet, ResourceStrings.GetString(286707), string.Format(ResourceStrings.GetString(291517), string.IsNullOrEmpty(fdb) ? string.Empty : "********"));

                XmlNode storeMethod = del.SelectSingleNode("q:StoreKeysOptions", nsmgr);

                if (storeMethod != null)
                {
                    string storeMethodVal = storeMethod.InnerText;

                    if (string.IsNullOrEmpty(storeMethodVal) == false)
                    {
                        try
                        {
                            // Enum.Parse accepts a member name or a numeric string and is
                            // case-sensitive here. A missing or empty element leaves
                            // StoreKeysOptions unchanged, while text that fails to parse resets it
                            // to Default.
                            StoreKeysOptions = (EStoreKeysOptions)Enum.Parse(typeof(EStoreKeysOptions), storeMethodVal);

                            LogEvent(EventLogEntryType.Information, ETraceLevel.Quiet, ResourceStrings.GetString(286707), string.Format(ResourceStrings.GetString(291532), StoreKeysOptions.ToString()));
                        }
                        catch (Exception)
                        {
                            StoreKeysOptions = EStoreKeysOptions.Default;
                        }
                    }
                }

                XmlNode storeLocation = del.SelectSingleNode("q:StoreKeysLocation", nsmgr);

                if (storeLocation != null)
                {
                    string storeLocationVal = storeLocation.InnerText;

                    if (string.IsNullOrEmpty(storeLocationVal) == false)
                    {
                        try
                        {
                            // This follows the same rules as StoreKeysOptions: a missing or empty
                            // element keeps the current value, and text that fails to parse gives
                            // EStoreKeysTo.Default.
                            StoreKeysLocation = (EStoreKeysTo)Enum.Parse(typeof(EStoreKeysTo), storeLocationVal);

                            LogEvent(EventLogEntryType.Information, ETraceLevel.Quiet, ResourceStrings.GetString(286707), string.Format(ResourceStrings.GetString(291705), StoreKeysLocation.ToString()));
                        }
                        catch
                        {
                            StoreKeysLocation = EStoreKeysTo.Default;
                        }
                    }
                }

                XmlNode communicationProtocolNode = del.SelectSingleNode("q:CommunicationProtocolType", nsmgr);

                if (communicationProtocolNode != null)
                {
                    string communicationProtocol = communicationProtocolNode.InnerText;

                    if (string.IsNullOrEmpty(communicationProtocol) == false)
                    {
                        try
                        {
                            // Text that is not a number is ignored, and so is zero. In both cases
                            // communicationProtocolType keeps its current value; for example, "0"
                            // leaves it as it was, and "2" sets it to 2.
                            int communicationProtocolVal = Convert.ToInt32(communicationProtocol);
                            if (communicationProtocolVal != 0)
                            {
                                communicationProtocolType = communicationProtocolVal;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                XmlNode storeCommonDataFolder = del.SelectSingleNode("q:StoreKeysCommonDataFolder", nsmgr);

                if (storeCommonDataFolder != null)
                {
                    // A present but empty element sets the folder to an empty string, which makes
                    // GetStoreKeysFolderPath fall back to ProductName.
                    StoreKeysCommonDataFolder = storeCommonDataFolder.InnerText;
                }

                XmlNode storeCommonDataFilename = del.SelectSingleNode("q:StoreKeysCommonDataFilename", nsmgr);

                if (storeCommonDataFilename != null)
                {
                    StoreKeysCommonDataFilename = storeCommonDataFilename.InnerText;
                }

                // CommunicationEncryptionKey takes precedence. EncryptionKeyForServerAndClient is
                // read only when the first element is absent, not when it is present but empty. An
                // empty result from either element leaves the current key in place.
                XmlNode encryptionKeyForServerAndClientNode = del.SelectSingleNode("q:CommunicationEncryptionKey", nsmgr);

                if (encryptionKeyForServerAndClientNode != null)
                {
                    string encryptionKeyForServerAndClientEncryptedValue = IsLangResource.SetResource(encryptionKeyForServerAndClientNode.InnerText, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), encryptionEncoding);

                    if (!string.IsNullOrEmpty(encryptionKeyForServerAndClientEncryptedValue))
                    {
                        CommunicationEncryptionKey = encryptionKeyForServerAndClientEncryptedValue;
                    }
                }
                else
                {
                    encryptionKeyForServerAndClientNode = del.SelectSingleNode("q:EncryptionKeyForServerAndClient", nsmgr);

                    if (encryptionKeyForServerAndClientNode != null)
                    {
                        string encryptionKeyForServerAndClientEncryptedValue = IsLangResource.SetResource(encryptionKeyForServerAndClientNode.InnerText, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), encryptionEncoding);

                        if (!string.IsNullOrEmpty(encryptionKeyForServerAndClientEncryptedValue))
                        {
                            CommunicationEncryptionKey = encryptionKeyForServerAndClientEncryptedValue;
                        }
                    }
                }

                DefaultWebServiceUrl = ReadXmlString(nsmgr, del, "DefaultWebServiceUrl", string.Empty);
                // When DefaultWebServiceUrl is empty, the WSUri element is used as a fallback
                // source for the same property.
                if (string.IsNullOrEmpty(defaultWebServiceUrl))
                {
                    DefaultWebServiceUrl = ReadXmlString(nsmgr, del, "WSUri", string.Empty);
                }

                RedirectorUrl = ReadXmlString(nsmgr, del, "RedirectorUrl", string.Empty);
                // The DR site is enabled exactly when a RedirectorUrl is configured; an empty or
                // missing element disables it.
                EnableDRSite = string.IsNullOrEmpty(RedirectorUrl) == false;

                XmlNode favorMachineKey = del.SelectSingleNode("q:FavorMachineLevelLicenseKey", nsmgr);
                if (favorMachineKey != null)
                {
                    string favorMachineKeyVal = favorMachineKey.InnerText;
                    if (string.IsNullOrEmpty(favorMachineKeyVal) == false)
                    {
                        // This conversion is not guarded by its own try. Text other than "true" or
                        // "false" (case ignored) throws into the outer catch, so none of the
                        // settings that follow are read.
                        FavorMachineLevelLicenseKey = Convert.ToBoolean(favorMachineKeyVal);
                    }
                }

                // Each ReadXml helper returns its default when the element is missing or its text
                // does not convert. For the integer settings, -1 is the default; for example,
                // IsNetworkAvailable treats a Timeout of -1 as 5000 ms.
                EvaluationLicenseKey = ReadXmlString(nsmgr, del, "EvaluationLicenseKey", "");
                MaxServerSideValidationFrequency = ReadXmlInt(nsmgr, del, "MaxServerSideValidationFrequency", -1);
                EvaluationPerUser = ReadXmlBool(nsmgr, del, "EvaluationPerUser", true);
                AllowGenericKeys = ReadXmlBool(nsmgr, del, "AllowGenericKeys", false);
                Timeout = ReadXmlInt(nsmgr, del, "Timeout", -1);                
                LicenseBindingPerFeature = ReadXmlString(nsmgr, del, "LicenseBindingPerFeature", "");
                EnableMultibyte = ReadXmlBool(nsmgr, del, "EnableMultibyte", true);
                MaxDaysOffline = ReadXmlInt(nsmgr, del, "MaxDaysOffline", -1);
                validateIntegrity = ReadXmlBool(nsmgr, del, "ValidateIntegrity", true);
                ExpiryDateRoundHoursUp = ReadXmlBool(nsmgr, del, "ExpiryDateRoundHoursUp", false);
                EnableClientLanguageDetection = ReadXmlBool(nsmgr, del, "EnableClientLanguageDetection", false);
                Version = ReadXmlString(nsmgr, del, "Version", "7.0");                
                OverrideKeyStoreRegistry = ReadXmlString(nsmgr, del, "OverrideKeyStore", "");
                DownloadLicenseFile = ReadXmlBool(nsmgr, del, "DownloadLicenseFile", false);
                ValidateOnServer = ReadXmlBool(nsmgr, del, "ValidateOnServer", false);
                EnableSoapExtension = ReadXmlBool(nsmgr, del, "EnableSoapExtension", true);
                LimitTerminalServerInstances = ReadXmlBool(nsmgr, del, "LimitTerminalServerInstances", false);
                MaxDaysOfflineTimerEnabled = ReadXmlBool(nsmgr, del, "MaxDaysOfflineTimerEnabled", false);
                PreviousRsaPublicKeys = ReadXmlString(nsmgr, del, "PreviousRsaPublicKeys", "");
                PublishAnalytics = ReadXmlBool(nsmgr, del, "PublishAnalytics", false);
                RsaPublicKey = ReadXmlString(nsmgr, del, "RsaPublicKey", "");
                MaxDaysOfflineDuringTrial = ReadXmlInt(nsmgr, del, "MaxDaysOfflineDuringTrial", -1);
                DownloadProductProperties = ReadXmlBool(nsmgr, del, "DownloadProductProperties", false);
                ApplicationVersion = ReadXmlString(nsmgr, del, "ApplicationVersion", "");


                // A missing element defaults to ShowNewTrialForm, but text that fails to parse
                // gives Exit. A typo therefore leads to a different action than leaving the
                // element out.
                string offlineAction = ReadXmlString(nsmgr, del, "OfflinePeriodExceededAction", EOfflinePeriodExceededAction.ShowNewTrialForm.ToString());

                try
                {
                    OfflinePeriodExceededAction = (EOfflinePeriodExceededAction)Enum.Parse(typeof(EOfflinePeriodExceededAction), offlineAction);
                }
                catch (Exception)
                {
                    OfflinePeriodExceededAction = EOfflinePeriodExceededAction.Exit;
                }

                // The default text is the name of EUserLicenseType.Computer, and it is parsed as
                // an ELicenseBinding. Any text that fails to parse gives MachineSensitive.
                string licenseUserType = ReadXmlString(nsmgr, del, "LicenseBinding", EUserLicenseType.Computer.ToString());
                try
                {
                    LicenseBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), licenseUserType);
                }
                catch (Exception)
                {
                    LicenseBinding = ELicenseBinding.MachineSensitive;
                }

                bool aes128 = ReadXmlBool(nsmgr, del, "UseAES128", true);
                // UseAES128 defaults to true. Only an explicit "false" selects Rijndael; text that
                // does not convert also gives the default, AES128CBC.
                EncryptionAlgorithm = aes128 ? QlmEncryptionAlgorigthm.AES128CBC : QlmEncryptionAlgorigthm.Rijndael;

                string maxoffline = ReadXmlString(nsmgr, del, "FloatingLicenseMaxOfflineDuration", "");
                // FloatingLicenseMaxOfflineDuration changes only when the element has text. If the
                // value from SetResource is not a whole number, the hours value read from
                // BlobArrayReader is kept instead.
                if (string.IsNullOrEmpty(maxoffline) == false)
                {
                    string maxOfflineVal = IsLangResource.SetResource(maxoffline, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), encryptionEncoding);

                    int hours = BlobArrayReader.GetInt32(146);
                    try
                    {
                        hours = Convert.ToInt32(maxOfflineVal);
                    }
                    catch
                    {
                    }

                    FloatingLicenseMaxOfflineDuration = hours;
                }

                UniqueSystemIdentifierExceptions = ReadXmlString(nsmgr, del, ResourceStrings.GetString(283298), string.Empty);
                LicenseFilePath = ReadXmlString(nsmgr, del, "LicenseFilePath", string.Empty);                
                ProductPropertiesFilePath = ReadXmlString(nsmgr, del, "ProductPropertiesFilePath", string.Empty);

                // This completion message is logged only when every step above ran without an
                // exception.
                LogEvent(EventLogEntryType.Information, ETraceLevel.Quiet, ResourceStrings.GetString(286707), string.Format(ResourceStrings.GetString(377755)));
            }

            catch (Exception ex)
            {
                LogEvent(EventLogEntryType.Error, ETraceLevel.Verbose, ResourceStrings.GetString(286707), ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when the ping reply status is Success. A failed status returns false
        /// and leaves errorMessage empty; an exception returns false with errorMessage set to the
        /// exception message, and it is also logged.
        /// </summary>
        private bool IsNetworkAvailable(out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;

            try
            {
                using Ping ping = new Ping();
                string host = ResourceStrings.GetString(393143);
                // The ping sends a 32-byte buffer of zeros with default PingOptions.
                byte[] buffer = new byte[32];
                PingOptions options = new PingOptions();
                int timeout = Timeout;

                // -1 is the "not configured" value that LoadSettings assigns to Timeout, so the
                // ping waits 5000 ms in that case; any other value is used as milliseconds.
                if (timeout == -1)
                {
                    timeout = 5000;
                }

                bool tcpOK = ping.Send(host, timeout, buffer, options).Status == IPStatus.Success;

                if (tcpOK)
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(EventLogEntryType.Error, ETraceLevel.Quiet, ResourceStrings.GetString(393187), ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Resolves the folder configured in StoreKeysCommonDataFolder, replacing the product name and GUID
        /// placeholders and expanding environment variables. Falls back to the product name.
        /// </summary>
        internal string GetStoreKeysFolderPath()
        {
            string data = StoreKeysCommonDataFolder;

            if (!string.IsNullOrEmpty(data))
            {
                // Both placeholder patterns are matched case-insensitively, and a null ProductName
                // or GUID is replaced with an empty string. Environment variables are expanded
                // only after the substitution, so text coming from a variable's value is not
                // scanned for placeholders.
                var commonfolderData = Regex.Replace(data, ResourceStrings.GetString(393155), ProductName ?? string.Empty, RegexOptions.IgnoreCase);
                commonfolderData = Regex.Replace(commonfolderData, ResourceStrings.GetString(393182), GUID ?? string.Empty, RegexOptions.IgnoreCase);
                commonfolderData = Environment.ExpandEnvironmentVariables(commonfolderData);

                data = commonfolderData;
            }
            else
            {
                // With no folder configured, the result is just ProductName, which is null if no
                // product name was set.
                data = ProductName;
            }

            return data;
        }

        /// <summary>
        /// Resolves the filename configured in StoreKeysCommonDataFilename, replacing the product name and GUID
        /// placeholders and expanding environment variables. Falls back to a default filename.
        /// </summary>
        internal string GetStoreKeysFilePath()
        {
            string filename = StoreKeysCommonDataFilename;
            // The same order applies as in GetStoreKeysFolderPath: placeholders are replaced
            // first, then environment variables are expanded. An empty or null configured name
            // gives the default file name from the resources.
            if (!string.IsNullOrEmpty(filename))
            {
                var commonFilenameData = Regex.Replace(filename, ResourceStrings.GetString(390238), ProductName ?? string.Empty, RegexOptions.IgnoreCase);
                commonFilenameData = Regex.Replace(commonFilenameData, ResourceStrings.GetString(390557), GUID ?? string.Empty, RegexOptions.IgnoreCase);
                commonFilenameData = Environment.ExpandEnvironmentVariables(commonFilenameData);

                filename = commonFilenameData;
            }
            else
            {
                filename = ResourceStrings.GetString(390397);
            }

            return filename;
        }

        /// <summary>
        /// Inserts a separator and the suffix between the file name and its extension. For example,
        /// "keys.xml" with suffix "2" becomes "keys" + separator + "2" + ".xml".
        /// Path.GetFileNameWithoutExtension drops any folder part, so the result is a bare file
        /// name even if the configured name includes a directory.
        /// </summary>
        internal string GetSuffixedFilePath(string suffix)
        {
            string filename = this.GetStoreKeysFilePath();

            string extension = Path.GetExtension(filename);
            string fileWithoutExtension = Path.GetFileNameWithoutExtension(filename);

            string attachSuffix = fileWithoutExtension + ResourceStrings.GetString(390653) + suffix + extension;
            return attachSuffix;
        }

        /// <summary>
        /// Gets the val.
        /// </summary>
        /// <param name="nsmgr">The nsmgr.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        private string ReadXmlString(XmlNamespaceManager nsmgr, XmlNode parentNode, string property, string defaultValue)
        {
            try
            {
                // The XPath is the resource prefix joined to the element name and evaluated
                // relative to parentNode with the "q" namespace. Any exception, such as an invalid
                // expression, is swallowed and the default is returned.
                XmlNode node = parentNode.SelectSingleNode(ResourceStrings.GetString(390602) + property, nsmgr);

                if (node != null)
                {
                    return node.InnerText;
                }
            }
            catch
            {
                //Ignore
            }

            return defaultValue;
        }

        private bool ReadXmlBool(XmlNamespaceManager nsmgr, XmlNode parentNode, string property, bool defaultVal)
        {
            try
            {
                XmlNode node = parentNode.SelectSingleNode(ResourceStrings.GetString(390601) + property, nsmgr);

                if (node != null)
                {
                    // Convert.ToBoolean accepts only "true" or "false", with case ignored. Text
                    // such as "1" or "yes" throws here and returns defaultVal.
                    return Convert.ToBoolean(node.InnerText);
                }
            }
            catch
            {
                //Ignore
            }

            return defaultVal;
        }

        private int ReadXmlInt(XmlNamespaceManager nsmgr, XmlNode parentNode, string property, int defaultVal)
        {
            try
            {
                XmlNode node = parentNode.SelectSingleNode(ResourceStrings.GetString(390433) + property, nsmgr);

                if (node != null)
                {
                    // Text that is not a 32-bit integer, such as "abc" or a value above
                    // int.MaxValue, throws here and gives defaultVal.
                    return Convert.ToInt32(node.InnerText);
                }
            }
            catch
            {
                //Ignore
            }

            return defaultVal;
        }

#endregion Private Methods and Members

        #region IQlmLicense Members                

        /// <summary>
        /// Retrieve the Floating License Server Location.
        /// </summary>
        /// <param name="webServiceUrl">webServiceUrl</param>
        /// <param name="activationKey">activationKey</param>
        /// <param name="location">location</param>
        /// <param name="message">message</param>
        public bool GetFloatingLicenseLocation(string webServiceUrl, string activationKey, out string location, out string message)
        {
            bool retVal = false;
            string encryptedKey = null;

            message = string.Empty;
            location = string.Empty;

            // The nag dialog and ValidateLicenseOrThrow run outside any try block, so an exception
            // from ValidateLicenseOrThrow reaches the caller before any request is made.
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            string response = string.Empty;
            try
            {
                // The key is trimmed and a resource-defined substring is removed from it before it
                // is passed to wsUtils.EncryptData with the communication key, so the server
                // receives a normalized value.
                activationKey = activationKey.Replace(ResourceStrings.GetString(390414), "");
                activationKey = activationKey.Trim();

                encryptedKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                // The request goes through the extension method for servers that UseNetCoreServer
                // selects, and through the generated SOAP client otherwise. The SOAP call blocks
                // on .Result until the reply arrives.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetFloatingLicenseLocation(this, GetWebServiceUrl(webServiceUrl), encryptedKey, ref location);
                }
                else
                {
                    response = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).GetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, encryptedKey).Result.result;
                }
            }
            catch (WebException ex)
            {
                // Only a WebException is turned into an error response. That response still goes
                // through ParseResults below, so the failure reaches the caller through message
                // rather than as an exception.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            try
            {
                ILicenseInfo licenseInfo = new LicenseInfo();

                // The method returns true only when ParseResults succeeds, and location is then
                // taken from the parsed FloatingLicenseLocation. If parsing throws, message is set
                // from the exception's message and the method returns false.
                if (ParseResults(response, ref licenseInfo, ref message))
                {
                    location = licenseInfo.FloatingLicenseLocation;
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                message = string.Format(Resources.Res_FailedToContactWS, ex.Message);
            }

            return retVal;
        }

        #endregion IQlmLicense Members        

        #region Methods

        protected bool IsAspNet(string webServiceUrl)
        {
            return true;
        }        

        #endregion        
    }
}
