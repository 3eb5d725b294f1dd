/*
 * Reads license settings from an XML document and applies them to this instance through setter
 * helpers, and also provides helpers for pinging a host, building service URLs and deriving a
 * sibling file path. LoadSettings queries child elements of the root through a namespace manager
 * bound to the root's namespace, decrypts the protected values with a key built from
 * MachineInfoProvider.GetMachineInfo(), and calls AppStart.Start before the remaining options are
 * read. One outer try/catch covers the whole load, so a failure in any unguarded step stops
 * loading at that point, keeps whatever was already applied, and is only logged. The URL builders
 * substitute provider values into configured templates and normalize the result.
 */
using System;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, System.IDisposable
    {
        /// <summary>
        /// Loads settings in a fixed order: the required numeric values first, then AppStart.Start,
        /// then optional values. Optional values mostly leave the current setting untouched when
        /// their element is absent. Callers get no exception: any error that escapes the local
        /// handlers is logged as critical and the method returns with the settings applied so far.
        /// </summary>
        public void LoadSettings(System.Xml.XmlDocument doc)
        {
            try
            {
                DiagnosticLogger.Log(EApiLoggingLevels.EInformation, 325, StringResourceLookup.Get(66900), string.Format(StringResourceLookup.Get(66914)));
                System.Xml.XmlNode qlmLicenseNode = doc.DocumentElement;
                // The root must carry this attribute; if it is missing the indexer yields null,
                // the .Value access throws, and nothing at all is loaded.
                string settingsGuid = qlmLicenseNode.Attributes[StringResourceLookup.Get(66852)].Value;
                // Registers the root's namespace URI under a prefix, so queries written with that
                // prefix match the document's elements even when the root uses a default
                // namespace.
                System.Xml.XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(doc.NameTable);
                xmlNamespaceManager.AddNamespace(StringResourceLookup.Get(66757), qlmLicenseNode.NamespaceURI);
                System.Xml.XmlNode xmlNode1 = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(66869), xmlNamespaceManager);
                // This element is required: a missing node throws on InnerText, and decrypted text
                // that is not an integer makes int.Parse throw, which ends the load in the outer
                // catch.
                string val1 = Decryptor.Decrypt(xmlNode1.InnerText, CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineInfo()), encryptionEncoding);
                int settingsNumber = int.Parse(val1);
                DiagnosticLogger.Log(EApiLoggingLevels.EInformation, 335, StringResourceLookup.Get(66900), string.Format(StringResourceLookup.Get(66813), settingsNumber));
                // Unlike the settings number, days and count are stored as plain text, e.g. "30"
                // parses to 30; a missing or non-numeric element aborts the load.
                System.Xml.XmlNode xmlNode2 = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(66795), xmlNamespaceManager);
                string val = xmlNode2.InnerText;
                int days = int.Parse(val);
                System.Xml.XmlNode xmlNode3 = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(66777), xmlNamespaceManager);
                string countText = xmlNode3.InnerText;
                int count = int.Parse(countText);
                DiagnosticLogger.Log(EApiLoggingLevels.EInformation, 340, StringResourceLookup.Get(66900), string.Format(StringResourceLookup.Get(66816), days, count));
                string val2 = XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(66759), string.Empty);
                // The empty default means the element is absent or blank, and in that case nothing
                // is decrypted and an empty value is passed on.
                if (!string.IsNullOrEmpty(val2))
                {
                    val2 = Decryptor.Decrypt(val2, CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineInfo()), encryptionEncoding);
                }
                // Logs an empty value as is and any other value as "****", so the decrypted secret
                // never reaches the log.
                DiagnosticLogger.Log(EApiLoggingLevels.EInformation, 345, StringResourceLookup.Get(66900), string.Format(StringResourceLookup.Get(66706), string.IsNullOrEmpty(val2) ? val2 : "****"));
                string val3 = XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(66750), string.Empty);
                // No emptiness check guards this decrypt, unlike the one above.
                val3 = Decryptor.Decrypt(val3, CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineInfo()), encryptionEncoding);
                DiagnosticLogger.Log(EApiLoggingLevels.EInformation, 350, StringResourceLookup.Get(66900), string.Format(StringResourceLookup.Get(66735), string.IsNullOrEmpty(val3) ? val3 : "****"));
                // Receives every value read so far; it runs before all settings below, so none of
                // them are in effect yet when it runs.
                AppStart.Start(this, settingsNumber, settingsGuid, days, count, val2, val3);
                KeyStore.Configure(this, XmlOptionReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(66654), StringResourceLookup.Get(66663)));
                LicenseOptionSetter.Set(this, XmlOptionReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(66727), string.Empty));
                // Decrypted only when present; the log line below shows val4 as stored in the XML,
                // not the decrypted URL.
                string val4 = XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(66633), string.Empty);
                if (!string.IsNullOrEmpty(val4))
                {
                    CustomerPortalUrlSetter.Set(this, Decryptor.Decrypt(val4, CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineInfo()), encryptionEncoding));
                }
                DiagnosticLogger.Log(EApiLoggingLevels.EInformation, 360, StringResourceLookup.Get(66900), string.Format(StringResourceLookup.Get(66674), val4));
                System.Xml.XmlNode xmlNode6 = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(66574), xmlNamespaceManager);
                if (null != xmlNode6)
                {
                    string credentialsStore = xmlNode6.InnerText;
                    // Enum.Parse accepts a member name or a numeric string; text it cannot parse
                    // falls back to the per-user store, and only a successful parse is logged.
                    if (!string.IsNullOrEmpty(credentialsStore))
                    {
                        try
                        {
                            CredentialsStoreSetter.Set(this, (EStoreKeysOptions)Enum.Parse(typeof(EStoreKeysOptions), credentialsStore));
                            DiagnosticLogger.Log(EApiLoggingLevels.EInformation, 365, StringResourceLookup.Get(66900), string.Format(StringResourceLookup.Get(66596), CredentialsStoreGetter.Get(this).ToString()));
                        }
                        catch (Exception) { CredentialsStoreSetter.Set(this, EStoreKeysOptions.EStoreKeysPerUser); }
                    }
                }
                System.Xml.XmlNode xmlNode7 = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(67522), xmlNamespaceManager);
                if (null != xmlNode7)
                {
                    string credentialsStoreTo = xmlNode7.InnerText;
                    // Same pattern as the store option: unparsable text selects EFileCommonData,
                    // and an absent or empty element leaves the location unchanged.
                    if (!string.IsNullOrEmpty(credentialsStoreTo))
                    {
                        try
                        {
                            KeyStoreEraser.SetCredentialsStoreLocation(this, (EStoreKeysTo)Enum.Parse(typeof(EStoreKeysTo), credentialsStoreTo));
                            DiagnosticLogger.Log(EApiLoggingLevels.EInformation, 370, StringResourceLookup.Get(66900), string.Format(StringResourceLookup.Get(67547), KeyStoreLocationSnapshot.Get(this).ToString()));
                        }
                        catch
                        {
                            KeyStoreEraser.SetCredentialsStoreLocation(this, EStoreKeysTo.EFileCommonData);
                        }
                    }
                }
                System.Xml.XmlNode xmlNode8 = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(67576), xmlNamespaceManager);
                if (null != xmlNode8)
                {
                    string protocol = xmlNode8.InnerText;
                    // Only a nonzero integer replaces communicationProtocolType: "2" sets 2, while
                    // "0", non-numeric or empty text keeps the current value without error.
                    if (!string.IsNullOrEmpty(protocol))
                    {
                        try
                        {
                            int ipp = int.Parse(protocol);
                            bool proto = ipp != 0;
                            if (proto)
                            {
                                communicationProtocolType = ipp;
                            }
                        }
                        catch { }
                    }
                }
                // Both values are taken as raw text without decryption; an absent element leaves
                // the current value.
                System.Xml.XmlNode xmlNode9 = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(67481), xmlNamespaceManager);
                if (null != xmlNode9)
                {
                    CustomerPortalWebServiceUrlSetter.Set(this, xmlNode9.InnerText);
                }
                System.Xml.XmlNode xmlNode10 = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(67510), xmlNamespaceManager);
                if (null != xmlNode10)
                {
                    CustomerIdSetter.Set(this, xmlNode10.InnerText);
                }
                // The first element wins whenever it exists. The second is consulted only when the
                // first is absent, so a first element that decrypts to empty leaves the customer
                // key unchanged without trying the fallback.
                System.Xml.XmlNode xmlNode11 = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(67417), xmlNamespaceManager);
                if (null != xmlNode11)
                {
                    string customer = Decryptor.Decrypt(xmlNode11.InnerText, CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineInfo()), encryptionEncoding);
                    if (!string.IsNullOrEmpty(customer))
                    {
                        CustomerKeySetter.Set(this, customer);
                    }
                }
                else
                {
                    System.Xml.XmlNode xmlNode12 = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(67448), xmlNamespaceManager);
                    if (null != xmlNode12)
                    {
                        string skey = Decryptor.Decrypt(xmlNode12.InnerText, CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineInfo()), encryptionEncoding);
                        if (!string.IsNullOrEmpty(skey))
                        {
                            CustomerKeySetter.Set(this, skey);
                        }
                    }
                }
                // When defaultWebServiceUrl is empty, a second element's value replaces the one
                // set here, and an absent second element resets it to empty.
                LocalProxyServerSetter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67356), string.Empty));
                if (string.IsNullOrEmpty(defaultWebServiceUrl))
                {
                    LocalProxyServerSetter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67375), string.Empty));
                }
                OfflineGraceUnitOfTimeSetter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67267), string.Empty));
                // Derived rather than read from XML: true exactly when ConfiguredValueGetter
                // returns a non-empty string at this point in the load.
                FeatureFlagSetter.Set(this, !string.IsNullOrEmpty(ConfiguredValueGetter.Get(this)));

                System.Xml.XmlNode customerIconNode = qlmLicenseNode.SelectSingleNode(StringResourceLookup.Get(67282), xmlNamespaceManager);
                if (null != customerIconNode)
                {
                    string customerIconStr = customerIconNode.InnerText;
                    if (!string.IsNullOrEmpty(customerIconStr))
                    {
                        // Malformed base64 throws FormatException, which is not caught locally and
                        // stops the remaining load.
                        byte[] customerIcon = Convert.FromBase64String(customerIconStr);
                        CustomerIconSetter.Set(this, customerIcon);
                    }
                }

                TextSettingSetter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67317), ""));
                // For each of these reads the last argument is the fallback handed to the reader
                // for a missing value, so the defaults here (true, false, -1, "") decide behavior
                // for older files lacking the element.
                LicenseOption01Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65895), true));
                // Written straight to the field rather than through a setter helper; defaults to
                // true.
                this.validateIntegrity = XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67230), true);
                LicenseOption02Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67213), true));
                LicenseOption03Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65811), false));
                LicenseOption04Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65757), false));
                LicenseOption05Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67092), true));
                LicenseOption06Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65853), false));
                LicenseOption07Setter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(66010), StringResourceLookup.Get(66023)));
                LicenseOption08Setter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65936), ""));
                LicenseOption09Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67117), false));
                LicenseOption10Setter.Set(this, XmlIntReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(66028), -1));
                LicenseOption11Setter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65837), ""));
                LicenseOption12Setter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67144), ""));
                LicenseOption13Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67255), false));
                LicenseOption14Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65914), false));
                LicenseOption15Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67171), false));
                LicenseOption16Setter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(67198), ""));
                LicenseOption17Setter.Set(this, XmlIntReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65864), -1));
                LicenseOption18Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65990), false));
                LicenseOption19Setter.Set(this, XmlIntReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65877), -1));
                LicenseOption20Setter.Set(this, XmlIntReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65788), -1));
                LicenseOption21Setter.Set(this, XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65691), false));
                LicenseOption22Setter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65964), ""));
                string offlinePeriodExceededAction = XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65721), StringResourceLookup.Get(65622));
                // Text that does not name an EOfflinePeriodExceededAction member falls back to
                // ExitApp instead of aborting the load.
                try
                {
                    OfflinePeriodExceededActionSetter.Set(this, (EOfflinePeriodExceededAction)Enum.Parse(typeof(EOfflinePeriodExceededAction), offlinePeriodExceededAction));
                }
                catch (Exception)
                {
                    OfflinePeriodExceededActionSetter.Set(this, EOfflinePeriodExceededAction.ExitApp);
                }
                string licenseBinding = XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65630), StringResourceLookup.Get(65648));
                // Text that does not name an ELicenseBinding member falls back to
                // QlmUniqueSystemIdentifier1.
                try
                {
                    LicenseBindingSetter.Set(this, (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), licenseBinding));
                }
                catch (Exception)
                {
                    LicenseBindingSetter.Set(this, ELicenseBinding.QlmUniqueSystemIdentifier1);
                }
                bool usePrimaryEncryptionAlgorithm = XmlBoolReader.Read(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65663), true);
                // true, the default, selects PrimaryAES128FIPS196; false selects SecondaryAES128.
                EncryptionAlgorithmSetter.Set(this, (!usePrimaryEncryptionAlgorithm ? QlmEncryptionAlgorigthm.SecondaryAES128 : QlmEncryptionAlgorigthm.PrimaryAES128FIPS196));
                string bindingsStr = XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65562), "");
                // The setter runs only when the element has text; then the decrypted text is
                // parsed, and 24 is kept if parsing fails, e.g. "17" gives 17 and "abc" gives 24.
                if (!string.IsNullOrEmpty(bindingsStr))
                {
                    string bindingsEncryptionKey = Decryptor.Decrypt(bindingsStr, CipherKeyFactory.CreateKey(MachineInfoProvider.GetMachineInfo()), encryptionEncoding);
                    int id = 24;
                    try
                    {
                        id = int.Parse(bindingsEncryptionKey);
                    }
                    catch
                    { }
                    BindingsEncryptionKeyIdSetter.Set(this, id);
                }
                // Plain strings, defaulting to empty when absent.
                PersonalKeySetter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(65599), string.Empty));
                OrganizationIdSetter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(66531), string.Empty));
                ComplianceScanGuidSetter.Set(this, XmlValueReader.ReadString(this, xmlNamespaceManager, qlmLicenseNode, StringResourceLookup.Get(66548), string.Empty));
                // Reached only when no step above threw, so its absence from the log marks a
                // partial load.
                DiagnosticLogger.Log(EApiLoggingLevels.EInformation, 400, StringResourceLookup.Get(66900), string.Format(StringResourceLookup.Get(66447)));
            }
            catch (Exception ex) { DiagnosticLogger.Log(EApiLoggingLevels.ECritical, 60, StringResourceLookup.Get(66900), ExceptionMessageFormatter.Format(ex)); }
        }

        protected bool IsAspNet(string webServiceUrl)
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Returns true only when the reply status is IPStatus.Success. A timeout or other
        /// non-success status returns false with an empty statusMsg, while an exception fills
        /// statusMsg with the formatted error and logs it as critical.
        /// </summary>
        private bool TryPingHost(out string statusMsg)
        {
            string host = null;
            PingOptions pingOptions;
            int timeout;
            bool useDefaultTimeout;
            bool result = false;
            statusMsg = String.Empty;

            try
            {
                using Ping pingSender = new Ping();
                host = StringResourceLookup.Get(66476);
                pingOptions = new PingOptions();
                timeout = ServerIdResolver.Resolve(this);
                // A resolved value of -1 selects the 2000 ms default; any other value is used as
                // the timeout in milliseconds.
                useDefaultTimeout = timeout == -1;
                // A 32-byte zero-filled buffer is sent as the echo payload.
                byte[] buf = new byte[32];
                if (useDefaultTimeout)
                    timeout = 2000;
                PingReply reply = pingSender.Send(host, timeout, buf, pingOptions);
                if (reply.Status == IPStatus.Success)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                statusMsg = ExceptionMessageFormatter.Format(ex);
                DiagnosticLogger.Log(EApiLoggingLevels.ECritical, 95, StringResourceLookup.Get(66493), ExceptionMessageFormatter.Format(ex));
            }
            return result;
        }

        /// <summary>
        /// With no configured URL, the provider value is returned as is, without substitution or
        /// normalization.
        /// </summary>
        internal string BuildServiceUrl()
        {
            string url = ServiceUrlSettingGetter.Get(this);
            if (string.IsNullOrEmpty(url))
            {
                url = ProxySettingsProvider.Get(this);
            }
            else
            {
                // Case-insensitive replacement of two patterns with provider values; a null
                // provider value becomes an empty string so Regex.Replace never receives null, and
                // the result is normalized last.
                url = Regex.Replace(url, StringResourceLookup.Get(66379), ProxySettingsProvider.Get(this) ?? string.Empty, RegexOptions.IgnoreCase);
                url = Regex.Replace(url, StringResourceLookup.Get(66393), ServiceConfigProvider.Get(this) ?? string.Empty, RegexOptions.IgnoreCase);
                url = PathNormalizer.Normalize(url);
            }
            return url;
        }

        /// <summary>
        /// Same substitution and normalization as BuildServiceUrl, with its own patterns; a missing
        /// configured URL falls back to a fixed resource string rather than a provider value.
        /// </summary>
        internal string BuildAlternateServiceUrl()
        {
            string url = AlternateServiceUrlSettingGetter.Get(this);
            if (string.IsNullOrEmpty(url))
            {
                url = StringResourceLookup.Get(66398);
            }
            else
            {
                url = Regex.Replace(url, StringResourceLookup.Get(66410), ProxySettingsProvider.Get(this) ?? string.Empty, RegexOptions.IgnoreCase);
                url = Regex.Replace(url, StringResourceLookup.Get(66424), ServiceConfigProvider.Get(this) ?? string.Empty, RegexOptions.IgnoreCase);
                url = PathNormalizer.Normalize(url);
            }
            return url;
        }

        /// <summary>
        /// Builds a path next to the current document by joining its base name, a resource
        /// separator, file and the document's extension, e.g. base B, separator S, file "user" and
        /// extension E give B + S + "user" + E.
        /// </summary>
        internal string TransformSetting(string file)
        {
            string path = DocumentPathProvider.Get(this);
            string extension = FileExtensionGetter.Get(path);
            string baseName = BaseFileNameGetter.Get(path);
            path = string.Concat(baseName, StringResourceLookup.Get(66305), file, extension);
            return path;
        }
    }
}
