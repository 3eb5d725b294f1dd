/*
 * Loads product and licensing settings from an XML document into this license object, builds the
 * web-service URLs it contacts, probes network reachability and computes a keyed checksum.
 * LoadSettings reads the product identity first, decrypting several values with a key from
 * InstanceHolder341 and InstanceHolder340, and passes them to DefineProduct before it assigns
 * paths, options and server settings. One outer try covers the whole load, so an exception at any
 * step stops reading, is logged, and leaves the properties already assigned in place. The two URL
 * builders substitute ServerUrl and proxy credentials into the configured URLs, or fall back when
 * none is configured.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Fills this object's properties from the settings document. Absent optional elements
        /// mostly leave the current property values untouched. Missing or malformed required
        /// elements end the load through the outer catch.
        /// </summary>
        public void LoadSettings(XmlDocument doc)
        {
            try
            {
                EventLogger.Log(4, 325, MessageKeys.Resolve(174503), string.Format(MessageKeys.Resolve(174586)));

                // The namespace manager binds a prefix to the root's namespace URI. Without it,
                // the prefixed XPath queries below would not match elements in a default
                // namespace, and every lookup would return null.
                XmlElement root = doc.DocumentElement;
                // A missing product-name attribute throws here. The whole load then ends before
                // anything is assigned.
                string productName = root.Attributes[MessageKeys.Resolve(174536)].Value;
                XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
                nsManager.AddNamespace(MessageKeys.Resolve(174538), root.NamespaceURI);

                // Product id, major and minor version are required. A missing node or non-integer
                // text throws and aborts the load, because these reads have no local catch.
                XmlNode productIdNode = root.SelectSingleNode(MessageKeys.Resolve(174196), nsManager);
                // The product id is stored encrypted, so it is decrypted before int.Parse.
                string productIdText = SelfHolder536.Decrypt(productIdNode.InnerText, InstanceHolder341.GetKey(InstanceHolder340.GetInstance()), encryptionEncoding);
                int productId = int.Parse(productIdText);
                EventLogger.Log(4, 335, MessageKeys.Resolve(174503), string.Format(MessageKeys.Resolve(174083), productId));

                XmlNode majorVersionNode = root.SelectSingleNode(MessageKeys.Resolve(174180), nsManager);
                string majorVersionText = majorVersionNode.InnerText;
                int majorVersion = int.Parse(majorVersionText);
                XmlNode minorVersionNode = root.SelectSingleNode(MessageKeys.Resolve(174564), nsManager);
                string minorVersionText = minorVersionNode.InnerText;
                int minorVersion = int.Parse(minorVersionText);
                EventLogger.Log(4, 340, MessageKeys.Resolve(174503), string.Format(MessageKeys.Resolve(174127), majorVersion, minorVersion));

                // The encryption key is optional and is decrypted only when present, so an empty
                // value stays empty.
                string encryptionKey = ReadStringSetting(nsManager, root, MessageKeys.Resolve(174137), string.Empty);
                if (!string.IsNullOrEmpty(encryptionKey))
                {
                    encryptionKey = SelfHolder536.Decrypt(encryptionKey, InstanceHolder341.GetKey(InstanceHolder340.GetInstance()), encryptionEncoding);
                }
                // The log line shows only a mask or an empty string, never the decrypted key.
                EventLogger.Log(4, 345, MessageKeys.Resolve(174503), string.Format(MessageKeys.Resolve(174154), string.IsNullOrEmpty(encryptionKey) ? string.Empty : "********"));

                string productGuid = ReadStringSetting(nsManager, root, MessageKeys.Resolve(174254), string.Empty);
                productGuid = SelfHolder536.Decrypt(productGuid, InstanceHolder341.GetKey(InstanceHolder340.GetInstance()), encryptionEncoding);
                EventLogger.Log(4, 350, MessageKeys.Resolve(174503), string.Format(MessageKeys.Resolve(174271), productGuid));

                // The product is defined here, before the remaining settings. A failure in any
                // later step leaves the product defined but the later properties unchanged.
                DefineProduct(productId, productName, majorVersion, minorVersion, encryptionKey, productGuid);

                // The license file path gets a non-empty fallback, while the data folder falls
                // back to an empty string.
                LicenseFilePath = ReadPathSetting(nsManager, root, MessageKeys.Resolve(174237), MessageKeys.Resolve(174230));
                DataFolder = ReadPathSetting(nsManager, root, MessageKeys.Resolve(174245), string.Empty);

                string publicKey = ReadStringSetting(nsManager, root, MessageKeys.Resolve(174209), string.Empty);
                // PublicKey is assigned only when the element has text; otherwise it keeps its
                // previous value.
                if (!string.IsNullOrEmpty(publicKey))
                {
                    PublicKey = SelfHolder536.Decrypt(publicKey, InstanceHolder341.GetKey(InstanceHolder340.GetInstance()), encryptionEncoding);
                }
                EventLogger.Log(4, 360, MessageKeys.Resolve(174503), string.Format(MessageKeys.Resolve(174314), publicKey));

                // Key storage mode follows this pattern: an absent node or empty text keeps the
                // current value, and text that Enum.Parse rejects falls back to per-user storage.
                XmlNode storeKeysOptionsNode = root.SelectSingleNode(MessageKeys.Resolve(174294), nsManager);
                if (storeKeysOptionsNode != null)
                {
                    string storeKeysOptionsText = storeKeysOptionsNode.InnerText;
                    if (!string.IsNullOrEmpty(storeKeysOptionsText))
                    {
                        try
                        {
                            // Enum.Parse here is case-sensitive and also accepts numeric text.
                            StoreKeysOptions = Enum.Parse<EStoreKeysOptions>(storeKeysOptionsText);
                            EventLogger.Log(4, 365, MessageKeys.Resolve(174503), string.Format(MessageKeys.Resolve(174904), StoreKeysOptions.ToString()));
                        }
                        catch (Exception)
                        {
                            StoreKeysOptions = EStoreKeysOptions.EStoreKeysPerUser;
                        }
                    }
                }

                // Same pattern as the storage options, with EFileCommonData as the fallback for
                // unparseable text.
                XmlNode storeKeysToNode = root.SelectSingleNode(MessageKeys.Resolve(174874), nsManager);
                if (storeKeysToNode != null)
                {
                    string storeKeysToText = storeKeysToNode.InnerText;
                    if (!string.IsNullOrEmpty(storeKeysToText))
                    {
                        try
                        {
                            StoreKeysTo = Enum.Parse<EStoreKeysTo>(storeKeysToText);
                            EventLogger.Log(4, 370, MessageKeys.Resolve(174503), string.Format(MessageKeys.Resolve(174851), StoreKeysTo.ToString()));
                        }
                        catch
                        {
                            StoreKeysTo = EStoreKeysTo.EFileCommonData;
                        }
                    }
                }

                // Protocol type changes only for a non-zero integer. For example, "2" sets 2,
                // while "0" or "abc" keep the existing value.
                XmlNode protocolNode = root.SelectSingleNode(MessageKeys.Resolve(174956), nsManager);
                if (protocolNode != null)
                {
                    string protocolText = protocolNode.InnerText;
                    if (!string.IsNullOrEmpty(protocolText))
                    {
                        try
                        {
                            int protocol = int.Parse(protocolText);
                            if (protocol != 0)
                            {
                                communicationProtocolType = protocol;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // Web service name and version are copied verbatim whenever their elements exist,
                // even if the text is empty.
                XmlNode webServiceNameNode = root.SelectSingleNode(MessageKeys.Resolve(174925), nsManager);
                if (webServiceNameNode != null)
                {
                    WebServiceName = webServiceNameNode.InnerText;
                }

                XmlNode webServiceVersionNode = root.SelectSingleNode(MessageKeys.Resolve(175022), nsManager);
                if (webServiceVersionNode != null)
                {
                    WebServiceVersion = webServiceVersionNode.InnerText;
                }

                // The second element is consulted only when the first is absent. If the first is
                // present but decrypts to an empty string, the fallback is not read.
                XmlNode communicationKeyNode = root.SelectSingleNode(MessageKeys.Resolve(174989), nsManager);
                if (communicationKeyNode != null)
                {
                    string communicationKey = SelfHolder536.Decrypt(communicationKeyNode.InnerText, InstanceHolder341.GetKey(InstanceHolder340.GetInstance()), encryptionEncoding);
                    // An empty decrypted key leaves CommunicationKey as it was.
                    if (!string.IsNullOrEmpty(communicationKey))
                    {
                        CommunicationKey = communicationKey;
                    }
                }
                else
                {
                    communicationKeyNode = root.SelectSingleNode(MessageKeys.Resolve(175084), nsManager);
                    if (communicationKeyNode != null)
                    {
                        string communicationKey = SelfHolder536.Decrypt(communicationKeyNode.InnerText, InstanceHolder341.GetKey(InstanceHolder340.GetInstance()), encryptionEncoding);
                        if (!string.IsNullOrEmpty(communicationKey))
                        {
                            CommunicationKey = communicationKey;
                        }
                    }
                }

                // When the first element yields nothing, the second setting name is tried.
                DefaultWebServiceUrl = ReadStringSetting(nsManager, root, MessageKeys.Resolve(175040), string.Empty);
                if (string.IsNullOrEmpty(defaultWebServiceUrl))
                {
                    DefaultWebServiceUrl = ReadStringSetting(nsManager, root, MessageKeys.Resolve(174647), string.Empty);
                }

                ProxyServer = ReadStringSetting(nsManager, root, MessageKeys.Resolve(174619), string.Empty);
                // Proxy use is derived solely from whether a proxy server string was configured.
                UseProxy = !string.IsNullOrEmpty(ProxyServer);

                XmlNode enableLoggingNode = root.SelectSingleNode(MessageKeys.Resolve(174602), nsManager);
                if (enableLoggingNode != null)
                {
                    string enableLoggingText = enableLoggingNode.InnerText;
                    if (!string.IsNullOrEmpty(enableLoggingText))
                    {
                        // Convert.ToBoolean accepts "true"/"false" in any case. Any other text
                        // throws, ending the load here, so the settings below would not be read.
                        EnableLogging = Convert.ToBoolean(enableLoggingText);
                    }
                }

                LogFile = ReadStringSetting(nsManager, root, MessageKeys.Resolve(174697), "");

                // The last argument to each Read*Setting call is the value used when the element
                // is absent.
                CheckRevocation = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(173330), true);
                validateIntegrity = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(173447), true);
                CheckSystemTime = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(174758), true);
                DisableVirtualMachines = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(174673), false);
                DisableTerminalServer = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(173317), false);
                ValidateSignature = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(173470), true);
                AllowMultipleInstances = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(174806), false);
                ActivationMode = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173145), MessageKeys.Resolve(173142));
                PublisherName = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173366), "");
                ReadOnlyMode = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(174720), false);
                ExpiryWarningDays = ReadIntSetting(nsManager, root, MessageKeys.Resolve(173544), -1);
                SupportUrl = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173245), "");
                ProductUrl = ReadStringSetting(nsManager, root, MessageKeys.Resolve(174783), "");
                EnableTrial = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(173103), false);
                HideLicenseWizard = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(174829), false);
                SkipServerValidation = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(173516), false);
                CustomerPortalUrl = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173492), "");
                OfflinePeriodDays = ReadIntSetting(nsManager, root, MessageKeys.Resolve(174731), -1);
                EnableAnalytics = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(173376), false);
                ServerCheckInterval = ReadIntSetting(nsManager, root, MessageKeys.Resolve(173135), -1);
                GracePeriodDays = ReadIntSetting(nsManager, root, MessageKeys.Resolve(173182), -1);
                SilentActivation = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(173084), false);
                CustomBindingKey = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173412), "");

                // An unparseable offline-period action falls back to ExitApp instead of aborting
                // the load.
                string offlineActionText = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173229), MessageKeys.Resolve(173198));
                try
                {
                    OfflinePeriodExceededAction = Enum.Parse<EOfflinePeriodExceededAction>(offlineActionText);
                }
                catch (Exception)
                {
                    OfflinePeriodExceededAction = EOfflinePeriodExceededAction.ExitApp;
                }

                // An unparseable binding name falls back to QlmUniqueSystemIdentifier1.
                string licenseBindingText = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173190), MessageKeys.Resolve(173300));
                try
                {
                    LicenseBinding = Enum.Parse<ELicenseBinding>(licenseBindingText);
                }
                catch (Exception)
                {
                    LicenseBinding = ELicenseBinding.QlmUniqueSystemIdentifier1;
                }

                bool useDefaultEncryption = ReadBoolSetting(nsManager, root, MessageKeys.Resolve(173287), true);
                // true selects the Default algorithm and false selects Legacy.
                EncryptionAlgorithm = useDefaultEncryption ? QlmEncryptionAlgorigthm.Default : QlmEncryptionAlgorigthm.Legacy;

                // The validation interval is stored encrypted. When the element is absent or
                // empty, ValidationIntervalHours keeps its current value.
                string validationIntervalText = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173250), "");
                if (!string.IsNullOrEmpty(validationIntervalText))
                {
                    string decryptedInterval = SelfHolder536.Decrypt(validationIntervalText, InstanceHolder341.GetKey(InstanceHolder340.GetInstance()), encryptionEncoding);
                    // 24 is the fallback when the decrypted text is not an integer. For example,
                    // "12" gives 12, while "abc" gives 24.
                    int validationInterval = 24;
                    try
                    {
                        validationInterval = int.Parse(decryptedInterval);
                    }
                    catch
                    {
                    }
                    ValidationIntervalHours = validationInterval;
                }

                CustomData1 = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173863), string.Empty);
                CustomData2 = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173947), string.Empty);
                CustomData3 = ReadStringSetting(nsManager, root, MessageKeys.Resolve(173928), string.Empty);

                EventLogger.Log(4, 400, MessageKeys.Resolve(174503), string.Format(MessageKeys.Resolve(173911)));
            }
            catch (Exception ex)
            {
                // Any failure above is logged at level 1 with the formatted exception, and the
                // exception is not rethrown to the caller.
                EventLogger.Log(1, 60, MessageKeys.Resolve(174503), ExceptionFormatter.Format(ex));
            }
        }

        protected bool IsAspNet(String webServiceUrl)
        {
            bool bIsAspNet = true;
            return bIsAspNet;
        }

        /// <summary>
        /// Reports reachability by sending one echo request with a 32-byte zero buffer to a fixed
        /// host. It returns true only when the reply status is Success.
        /// </summary>
        private bool TryPing(out String error)
        {
            bool isConnected = false;

            error = string.Empty;
            try
            {
                System.Net.NetworkInformation.Ping myPing = new System.Net.NetworkInformation.Ping();
                String host = "8.8.8.8";
                byte[] buffer = new byte[32];
                System.Net.NetworkInformation.PingOptions pingOptions = new System.Net.NetworkInformation.PingOptions();
                // A PingTimeout of -1 becomes 2000 ms; any other value is used as given.
                int timeout = PingTimeout;
                if (timeout == -1)
                {
                    timeout = 2000;
                }
                System.Net.NetworkInformation.PingReply reply = myPing.Send(host, timeout, buffer, pingOptions);
                if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    isConnected = true;
                }
            }
            catch (Exception ex)
            {
                error = ExceptionFormatter.Format(ex);
                EventLogger.Log(1, 95, MessageKeys.Resolve(172936), ExceptionFormatter.Format(ex));
            }
            return (isConnected);
        }

        /// <summary>
        /// Builds the URL used to reach the web service. An empty WebServiceUrl yields ServerUrl
        /// unchanged, with no substitution or normalization.
        /// </summary>
        internal string GetSanitizedWebServiceUrl()
        {
            string url = WebServiceUrl;
            if (string.IsNullOrEmpty(url))
            {
                url = ServerUrl;
            }
            else
            {
                // Each pattern match is replaced case-insensitively. The first pattern is replaced
                // by ServerUrl and the second by the proxy credentials. A null for either becomes
                // an empty string, so its placeholder is removed instead of the call failing.
                url = Regex.Replace(url, MessageKeys.Resolve(173016), ServerUrl ?? string.Empty, RegexOptions.IgnoreCase);
                url = Regex.Replace(url, MessageKeys.Resolve(173006), ProxyConfigProvider.GetCredentials(this) ?? string.Empty, RegexOptions.IgnoreCase);
                // Normalization runs after both substitutions, so it also applies to the text that
                // was inserted.
                url = PathNormalizer.Normalize(url);
            }
            return url;
        }

        /// <summary>
        /// Same substitution and normalization as GetSanitizedWebServiceUrl, applied to
        /// DefaultWebServiceUrl. When that is empty, a resolved constant is returned instead of
        /// ServerUrl.
        /// </summary>
        internal string GetDefaultWebServiceUrl()
        {
            string url = DefaultWebServiceUrl;
            if (string.IsNullOrEmpty(url))
            {
                url = MessageKeys.Resolve(172579);
            }
            else
            {
                url = Regex.Replace(url, MessageKeys.Resolve(172669), ServerUrl ?? string.Empty, RegexOptions.IgnoreCase);
                url = Regex.Replace(url, MessageKeys.Resolve(172655), ProxyConfigProvider.GetCredentials(this) ?? string.Empty, RegexOptions.IgnoreCase);
                url = PathNormalizer.Normalize(url);
            }
            return url;
        }

        /// <summary>
        /// Derives a prefix and a suffix from the file key, then combines the prefix, a resolved
        /// constant, the data and the suffix in that order. Changing the key or the argument order
        /// changes the result.
        /// </summary>
        internal string ComputeChecksum(string data)
        {
            string key = ReadFileKey();
            string keySuffix = SelfHolder163.Derive(key);
            string keyPrefix = SelfHolder164.Derive(key);
            string checksum = SelfHolder350.Combine(keyPrefix, MessageKeys.Resolve(172617), data, keySuffix);
            return checksum;
        }
    }
}
