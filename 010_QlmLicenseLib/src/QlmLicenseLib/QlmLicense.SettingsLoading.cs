/*
 * Copies licensing configuration from an XML document into this instance's settings, decrypting
 * some stored values with BlowFish CBC and the shared encryptionEncoding. It also builds server
 * addresses from templates and calls a web service to read or write a floating license location or
 * a server property. The three service calls share the same path: check the license state and the
 * URL, encrypt the argument with wsUtils, then send it over REST when IsCoreApi accepts the URL
 * and over a SOAP proxy otherwise. LoadSettings applies values in sequence, so a failure partway
 * keeps the settings already applied and leaves the rest unchanged.
 */
#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable IDE0063 // Use simple 'using' statement
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
#pragma warning disable CA1806 // Do not ignore method results
#pragma warning disable CA1050 // Declare types in namespaces
#pragma warning disable S101   // Class name does not match camel case naming convention
#pragma warning disable CA1819

using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// Loads all the settings from a xml file.
        /// doc: Xml data specifying all the registration settings.
        public void LoadSettings(XmlDocument doc)
        {
            // Every step runs inside this try. A missing required node, a failed decrypt or a
            // failed conversion throws, and the catch below only logs it. Settings applied before
            // the failure stay in place, and later ones keep their previous values.
            try
            {
                DiagnosticLog.Log(4, 325, StringResources.GetString(150381), string.Format(StringResources.GetString(150299)));
                XmlNode node;
                string owner;
                XmlNamespaceManager ns;

                node = doc.DocumentElement;
                // The version attribute on the root is required. If it is missing, the indexer
                // returns null, reading Value throws, and the load stops before any setter runs.
                string sLicenseVersion = node.Attributes[StringResources.GetString(150311)].Value;
                ns = new XmlNamespaceManager(doc.NameTable);
                // Binds a prefix to the root's namespace URI so the XPath queries below can match
                // elements in that namespace. The helper readers build their path from a resource
                // string plus the child name and evaluate it with this manager.
                ns.AddNamespace(StringResources.GetString(150329), node.NamespaceURI);

                // The release id is stored encrypted, so it is decrypted and then parsed. A
                // missing node throws NullReferenceException and a non-numeric value throws
                // FormatException, and either one ends the load.
                int nReleaseId = Convert.ToInt32(BlowFishCS.BlowFish.Decrypt_CBC(node.SelectSingleNode(StringResources.GetString(150110), ns).InnerText, BlowFishCS.BlowFish.GetEncoding(), encryptionEncoding));
                DiagnosticLog.Log(4, 335, StringResources.GetString(150381), string.Format(StringResources.GetString(150094), nReleaseId));
                // The feature ids are stored as plain numbers and are required in the same way as
                // the release id.
                int nProgramFeatureId = Convert.ToInt32(node.SelectSingleNode(StringResources.GetString(150213), ns).InnerText);
                int nFeatureSetId = Convert.ToInt32(node.SelectSingleNode(StringResources.GetString(150331), ns).InnerText);
                DiagnosticLog.Log(4, 340, StringResources.GetString(150381), string.Format(StringResources.GetString(150202), nProgramFeatureId, nFeatureSetId));

                // The owner is optional. It is only decrypted when non-empty, so a missing element
                // passes an empty owner on to SetActivationKey.
                owner = ReadXmlStringSetting(ns, node, "RegisteredOwner", string.Empty);

                if (string.IsNullOrEmpty(owner) == false)
                {
                    owner = BlowFishCS.BlowFish.Decrypt_CBC(owner, BlowFishCS.BlowFish.GetEncoding(), encryptionEncoding);
                }

                DiagnosticLog.Log(4, 345, StringResources.GetString(150381), string.Format(StringResources.GetString(150119), owner));

                // The activation key is passed through Decrypt_CBC without the emptiness check
                // used for the owner.
                string key = BlowFishCS.BlowFish.Decrypt_CBC(ReadXmlStringSetting(ns, node, "ActivationKey", string.Empty), BlowFishCS.BlowFish.GetEncoding(), encryptionEncoding);
                DiagnosticLog.Log(4, 350, StringResources.GetString(150381), string.Format(StringResources.GetString(148795), key));

                // This call consumes all six values read above, so it must stay after them.
                SetActivationKey(nReleaseId, sLicenseVersion, nProgramFeatureId, nFeatureSetId, owner, key);
                // Unlike the other reads, this one goes through ReadXmlSettingText, and its
                // default is the string "-1" rather than a number.
                SetOrderDetailId(ReadXmlSettingText(ns, node, "OrderDetailId", "-1"));
                SetConfigText1(ReadXmlSettingText(ns, node, StringResources.GetString(148840), string.Empty));

                // The config secret is only applied when the element has text. When it is absent,
                // the previously set secret is left unchanged.
                string sConfigSecret = ReadXmlStringSetting(ns, node, StringResources.GetString(148832), string.Empty);
                if (!string.IsNullOrEmpty(sConfigSecret))
                {
                    SetConfigSecret(BlowFishCS.BlowFish.Decrypt_CBC(sConfigSecret, BlowFishCS.BlowFish.GetEncoding(), encryptionEncoding));
                }

                // This logs the value as read from the XML, before decryption.
                DiagnosticLog.Log(4, 360, StringResources.GetString(150381), string.Format(StringResources.GetString(148780), sConfigSecret));
                // If the element is missing or empty, the current store option is kept. Text that
                // Enum.Parse rejects falls back to EStoreKeysPerUser. Enum.Parse is case-sensitive
                // here and also accepts numeric strings, so "EStoreKeysPerUser" and "0" both
                // parse, while "perUser" falls back.
                var sTempValue = node.SelectSingleNode(StringResources.GetString(148680), ns);
                if (sTempValue != null)
                {
                    var sValue = sTempValue.InnerText;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        try
                        {
                            SetEStoreKeysOption((EStoreKeysOptions)Enum.Parse(typeof(EStoreKeysOptions), sValue));
                            DiagnosticLog.Log(4, 365, StringResources.GetString(150381), string.Format(StringResources.GetString(148734), GetEStoreKeysOption().ToString()));
                        }
                        catch (Exception)
                        {
                            SetEStoreKeysOption(EStoreKeysOptions.EStoreKeysPerUser);
                        }
                    }
                }

                // Same pattern as the store option above, with EFileCommonData as the fallback
                // when parsing fails.
                var sTempValue1 = node.SelectSingleNode(StringResources.GetString(148636), ns);
                if (sTempValue1 != null)
                {
                    var sValue = sTempValue1.InnerText;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        try
                        {
                            SetEStoreKeysTo((EStoreKeysTo)Enum.Parse(typeof(EStoreKeysTo), sValue));
                            DiagnosticLog.Log(4, 370, StringResources.GetString(150381), string.Format(StringResources.GetString(148611), GetEStoreKeysTo().ToString()));
                        }
                        catch
                        {
                            SetEStoreKeysTo(EStoreKeysTo.EFileCommonData);
                        }
                    }
                }

                // Zero, non-numeric or out-of-range text leaves communicationProtocolType
                // unchanged. For example, "2" sets it to 2, while "0" or "x" keep the old value.
                // The field is written directly, without a setter.
                var nodeTempValueSpecific = node.SelectSingleNode(StringResources.GetString(148642), ns);
                if (nodeTempValueSpecific != null)
                {
                    var sValue = nodeTempValueSpecific.InnerText;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        try
                        {
                            var iCommunicationProtocol = Convert.ToInt32(sValue);
                            if (iCommunicationProtocol != 0)
                            {
                                communicationProtocolType = iCommunicationProtocol;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // These lookups use bare names without a namespace prefix. Under XPath 1.0, a bare
                // name matches only child elements that are in no namespace.
                var nodeTempValue1 = node.SelectSingleNode("webserviceuser", ns);
                if (nodeTempValue1 != null)
                {
                    // The user name and password are stored as they are, without decryption. An
                    // empty element sets an empty value.
                    SetWebServiceUserName(nodeTempValue1.InnerText);
                }

                var nodeTempValue2 = node.SelectSingleNode("webservicepassword", ns);
                if (nodeTempValue2 != null)
                {
                    SetWebServicePassword(nodeTempValue2.InnerText);
                }

                // If the proxyurl element exists, it wins. If it decrypts to empty, the proxy host
                // is left unchanged and the alternative element is not consulted. The alternative
                // is read only when proxyurl is absent.
                var nodeTempValue3 = node.SelectSingleNode("proxyurl", ns);
                if (nodeTempValue3 != null)
                {
                    var sProxy = BlowFishCS.BlowFish.Decrypt_CBC(nodeTempValue3.InnerText, BlowFishCS.BlowFish.GetEncoding(), encryptionEncoding);
                    if (!string.IsNullOrEmpty(sProxy))
                    {
                        SetProxyHost(sProxy);
                    }
                }
                else
                {
                    var nodeTempValue4 = node.SelectSingleNode(StringResources.GetString(148514), ns);
                    if (nodeTempValue4 != null)
                    {
                        var sProxy = BlowFishCS.BlowFish.Decrypt_CBC(nodeTempValue4.InnerText, BlowFishCS.BlowFish.GetEncoding(), encryptionEncoding);
                        if (!string.IsNullOrEmpty(sProxy))
                        {
                            SetProxyHost(sProxy);
                        }
                    }
                }

                //save the web service url if present
                SetDefaultWebServiceUrl(ReadXmlStringSetting(ns, node, "WebServiceUrl", string.Empty));

                // The redirector URL is used only when the defaultWebServiceUrl field is still
                // empty after the preceding setter call.
                if (string.IsNullOrEmpty(defaultWebServiceUrl))
                {
                    SetDefaultWebServiceUrl(ReadXmlStringSetting(ns, node, "WebServiceRedirectorProdUrl", string.Empty));
                }

                SetApplicationSecretKey(ReadXmlStringSetting(ns, node, "ApplicationSecretKey", string.Empty));
                // The SOAP extension is enabled exactly when the current user name is non-empty.
                // If webserviceuser was absent, that can be a name set before this load.
                SetEnableSoapExtension(!string.IsNullOrEmpty(GetWebServiceUserName()));

                // Unlike the helper reads, an unparsable value here reaches Convert.ToBoolean
                // outside any local catch. Text such as "1" throws and aborts the rest of the
                // load.
                var nodeTempValue5 = node.SelectSingleNode(StringResources.GetString(149388), ns);
                if (nodeTempValue5 != null)
                {
                    var sValue = nodeTempValue5.InnerText;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        SetConfigFlag1(Convert.ToBoolean(sValue));
                    }
                }

                // The helper reads never throw, and every setter in this block is always called.
                // An absent element therefore overwrites any earlier value with the default shown.
                // For example, ValidateIntegrity missing or set to "yes" gives true, and "False"
                // gives false.
                SetActivationServiceKey(ReadXmlStringSetting(ns, node, "ActivationServiceKey", string.Empty));
                SetConfigFlag2(ReadXmlBoolSetting(ns, node, StringResources.GetString(147905), true));
                validateIntegrity = ReadXmlBoolSetting(ns, node, "ValidateIntegrity", true);
                SetConfigFlag3(ReadXmlBoolSetting(ns, node, StringResources.GetString(149056), true));
                SetConfigFlag4(ReadXmlBoolSetting(ns, node, StringResources.GetString(149008), false));
                SetConfigFlag5(ReadXmlBoolSetting(ns, node, StringResources.GetString(147884), false));
                SetConfigFlag6(ReadXmlBoolSetting(ns, node, StringResources.GetString(149131), true));
                SetConfigFlag7(ReadXmlBoolSetting(ns, node, StringResources.GetString(149050), false));
                SetConfigText2(ReadXmlStringSetting(ns, node, StringResources.GetString(149086), StringResources.GetString(149065)));
                SetConfigText3(ReadXmlStringSetting(ns, node, StringResources.GetString(149170), string.Empty));
                SetConfigFlag8(ReadXmlBoolSetting(ns, node, StringResources.GetString(149260), false));
                // A missing or unparsable frequency passes -1 to UpdateValidationFrequency.
                UpdateValidationFrequency(ReadXmlIntSetting(ns, node, StringResources.GetString(149282), -1));
                SetConfigText4(ReadXmlStringSetting(ns, node, StringResources.GetString(147789), string.Empty));
                SetConfigText5(ReadXmlStringSetting(ns, node, StringResources.GetString(149190), string.Empty));
                SetConfigFlag9(ReadXmlBoolSetting(ns, node, StringResources.GetString(149333), false));
                SetConfigFlag10(ReadXmlBoolSetting(ns, node, StringResources.GetString(147864), false));
                SetConfigFlag11(ReadXmlBoolSetting(ns, node, StringResources.GetString(147855), false));
                SetConfigText6(ReadXmlStringSetting(ns, node, StringResources.GetString(149368), string.Empty));
                SetConfigNumber1(ReadXmlIntSetting(ns, node, StringResources.GetString(149303), -1));
                SetConfigFlag12(ReadXmlBoolSetting(ns, node, StringResources.GetString(147837), false));
                SetConfigNumber2(ReadXmlIntSetting(ns, node, StringResources.GetString(147958), -1));
                SetConfigNumber3(ReadXmlIntSetting(ns, node, StringResources.GetString(149107), -1));
                SetConfigFlag13(ReadXmlBoolSetting(ns, node, StringResources.GetString(149358), false));
                SetConfigText7(ReadXmlStringSetting(ns, node, StringResources.GetString(149231), string.Empty));

                // The default action name comes from a resource string. Any text that does not
                // parse as a member name or number selects ExitApp.
                string sTempAction = ReadXmlStringSetting(ns, node, "OfflinePeriodExceededAction", StringResources.GetString(147712));
                try { SetOfflinePeriodExceededAction((EOfflinePeriodExceededAction)Enum.Parse(typeof(EOfflinePeriodExceededAction), sTempAction)); }
                catch (Exception) { SetOfflinePeriodExceededAction(EOfflinePeriodExceededAction.ExitApp); }

                // Text that does not parse as an ELicenseBinding selects
                // QlmUniqueSystemIdentifier1.
                string sTempLicenseBinding = ReadXmlStringSetting(ns, node, "LicenseBinding", StringResources.GetString(147754));
                try { SetLicenseBinding((ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), sTempLicenseBinding)); }
                catch (Exception) { SetLicenseBinding(ELicenseBinding.QlmUniqueSystemIdentifier1); }

                bool bUseMachineAsMutipleCu = ReadXmlBoolSetting(ns, node, "UseMachineAsMutipleCu", true);
                // true, which is also the result for a missing or unparsable element, selects v5.
                // Only an explicit false selects v4.
                SetEncryptionAlgorigthm(bUseMachineAsMutipleCu ? QlmEncryptionAlgorigthm.v5 : QlmEncryptionAlgorigthm.v4);

                //throw in the kill switch check - but only if there is an override configured value
                var sKillSwitchFlag = ReadXmlStringSetting(ns, node, "KillSwitchFlag", string.Empty);
                // The kill switch is set only when the element has text. If the decrypted text is
                // not an integer, 24 is used. For example, "12" sets 12, and "abc" sets 24.
                if (!string.IsNullOrEmpty(sKillSwitchFlag))
                {
                    var sValue = BlowFishCS.BlowFish.Decrypt_CBC(sKillSwitchFlag, BlowFishCS.BlowFish.GetEncoding(), encryptionEncoding);
                    var iKillSwitchValue = 24;
                    try { iKillSwitchValue = Convert.ToInt32(sValue); }
                    catch {}
                    SetKillSwitchFlag(iKillSwitchValue);
                }

                // The daily download limits are stored as raw strings, and each is empty when its
                // element is missing.
                SetDailyFreeDownloadsAllowed(ReadXmlStringSetting(ns, node, "DailyFreeDownloadsAllowed", string.Empty));
                SetDailyProDownloadsAllowed(ReadXmlStringSetting(ns, node, "DailyProDownloadsAllowed", string.Empty));
                SetDailyEnterpriseDownloadsAllowed(ReadXmlStringSetting(ns, node, "DailyEnterpriseDownloadsAllowed", string.Empty));

                DiagnosticLog.Log(4, 400, StringResources.GetString(150381), string.Format(StringResources.GetString(147543)));
            }
            catch (Exception ex)
            {
                // The exception is logged at level 1 and not rethrown, so the caller gets no sign
                // that loading stopped early.
                DiagnosticLog.Log(1, 60, StringResources.GetString(150381), ExceptionFormatter.Format(ex));
            }
        }

        /// <summary>
        /// This returns true for any input. In the service methods below, the SOAP branch therefore
        /// runs whenever IsCoreApi rejects the URL.
        /// </summary>
        protected bool IsAspNet(string webServiceUrl)
        {
            return true;
        }

        /// <summary>
        /// Sends one ICMP echo with a zeroed 32-byte buffer to a fixed host. The timeout comes from
        /// GetPingTimeout, and -1 is mapped to 2000 ms. The result is true only on
        /// IPStatus.Success. Any other status returns false with an empty message, while an
        /// exception fills message and is logged.
        /// </summary>
        private bool TryPingServer(out string message)
        {
            var enabled = false;
            message = string.Empty;

            try
            {
                using (var ping = new Ping())
                {
                    var host = "1.1.1.1";
                    var buffer = new byte[32];
                    var options = new PingOptions();
                    var timeout = GetPingTimeout();
                    if (timeout == -1)
                    {
                        timeout = 2000;
                    }

                    var pingable = ping.Send(host, timeout, buffer, options);
                    // The null-conditional check treats a null reply as a failure instead of
                    // throwing.
                    if (pingable?.Status == IPStatus.Success)
                    {
                        enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                message = ExceptionFormatter.Format(ex);
                DiagnosticLog.Log(1, 95, StringResources.GetString(147557), ExceptionFormatter.Format(ex));
            }

            return enabled;
        }

        /// <summary>
        /// An empty allowed-domains template returns the activation key unchanged. Otherwise two
        /// case-insensitive regex replacements insert the activation key and the proxy host, with
        /// null treated as empty, and then %NAME% environment variables are expanded. Regex.Replace
        /// treats "$" in the replacement as a substitution marker, so such characters in either
        /// value are not copied literally.
        /// </summary>
        internal string GetNormalizedServerUrl()
        {
            var sValue = GetApplicationAllowedDomains();
            if (string.IsNullOrEmpty(sValue))
            {
                sValue = GetActivationKey();
            }
            else
            {
                sValue = Regex.Replace(sValue, StringResources.GetString(147475), (GetActivationKey() ?? string.Empty), RegexOptions.IgnoreCase);
                sValue = Regex.Replace(sValue, StringResources.GetString(147457), (GetProxyHost() ?? string.Empty), RegexOptions.IgnoreCase);
                sValue = Environment.ExpandEnvironmentVariables(sValue);
            }

            return sValue;
        }

        /// <summary>
        /// Works the same way as GetNormalizedServerUrl, except that the template comes from the
        /// application GUIDs and an empty template returns a fixed resource string.
        /// </summary>
        internal string GetServerUrlWithFallback()
        {
            var sValue = GetApplicationAppGuids();
            if (string.IsNullOrEmpty(sValue))
            {
                sValue = StringResources.GetString(147512);
            }
            else
            {
                sValue = Regex.Replace(sValue, StringResources.GetString(147508), (GetActivationKey() ?? string.Empty), RegexOptions.IgnoreCase);
                sValue = Regex.Replace(sValue, StringResources.GetString(147490), (GetProxyHost() ?? string.Empty), RegexOptions.IgnoreCase);
                sValue = Environment.ExpandEnvironmentVariables(sValue);
            }

            return sValue;
        }

        /// <summary>
        /// Reads the same settings path twice, once through FileExtensionReader and once through
        /// FileBytesReader. Both results go to the formatter with a fixed token and customNumber,
        /// in that argument order.
        /// </summary>
        internal string ComposeServiceRequest(string customNumber)
        {
            string sLocation = GetReleaseDistributionLocationsInstallSettingsPath();
            string sPrimary = FileBytesReader.Read(sLocation);
            return ExceptionDetailsFormatter.Format(FileExtensionReader.Read(sLocation), "ABb9C3394de064bc8bc8a71609f1cbbb2", customNumber, sPrimary);
        }

        /// <summary>
        /// Returns the inner text of the first matching child. The default is returned only when
        /// nothing matches or the XPath evaluation throws. For example, an empty element &lt;X/&gt;
        /// returns an empty string, not the default.
        /// </summary>
        private string ReadXmlStringSetting(XmlNamespaceManager ns, XmlNode parentNode, string childName, string defaultValue)
        {
            try
            {
                var node = parentNode.SelectSingleNode(StringResources.GetString(148443) + childName, ns);
                if (node != null)
                {
                    return node.InnerText;
                }
            }
            catch
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// Convert.ToBoolean accepts "true" or "false" in any letter case. Text such as "1", "yes"
        /// or an empty string throws, which is caught here, so the default is returned.
        /// </summary>
        private bool ReadXmlBoolSetting(XmlNamespaceManager ns, XmlNode parentNode, string childName, bool defaultValue)
        {
            try
            {
                var node = parentNode.SelectSingleNode(StringResources.GetString(148446) + childName, ns);
                if (node != null)
                {
                    return Convert.ToBoolean(node.InnerText);
                }
            }
            catch
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// Convert.ToInt32 allows surrounding whitespace and a sign, so " 12 " gives 12. Text such
        /// as "1.5" or "99999999999" fails, and the default is returned.
        /// </summary>
        private int ReadXmlIntSetting(XmlNamespaceManager ns, XmlNode parentNode, string childName, int defaultValue)
        {
            try
            {
                var node = parentNode.SelectSingleNode(StringResources.GetString(148433) + childName, ns);
                if (node != null)
                {
                    return Convert.ToInt32(node.InnerText);
                }
            }
            catch
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// CheckLicenseState and ValidateServiceUrl run outside any try, so their exceptions reach
        /// the caller. Only WebException is caught in the request phase. A null activationKey
        /// throws NullReferenceException, which propagates.
        /// </summary>
        public bool GetFloatingLicenseLocation(string webServiceUrl, string activationKey, out string location, out string message)
        {
            message = string.Empty;
            bool ok = false;
            location = string.Empty;
            string response = string.Empty;

            CheckLicenseState();
            ValidateServiceUrl(webServiceUrl);

            try
            {
                // The key has its hyphens removed and is normalized before encryption. For
                // example, "AB-CD" is sent as the encryption of the normalized "ABCD".
                activationKey = activationKey.Replace("-", string.Empty);
                activationKey = EmailNormalizer.Normalize(activationKey);

                var encrypted = wsUtils.ValueCrypt(activationKey, wsUtils.EncryptionKey, encryptionEncoding);

                if (IsCoreApi(webServiceUrl))
                {
                    response = GetFloatingLicenseLocationRest(GetRestServiceUrl(webServiceUrl), encrypted, ref location);
                }
                else if (IsAspNet(webServiceUrl))
                {
                    var as_ws = GetAspWebservice(webServiceUrl, GetProxyHost(), enableSoapExtension);
                    // webServiceUrl is replaced with the proxy's own Url, so HandleWebException
                    // reports the address the proxy actually used.
                    webServiceUrl = as_ws.Url;
                    response = as_ws.GetFloatingLicenseLocation(encrypted);
                }
            }
            catch (WebException wx)
            {
                response = HandleWebException(ErrorContextProvider.GetContext(), wx, webServiceUrl);
            }

            // The parse runs even after a WebException, on the text returned by
            // HandleWebException. location is set only when parsing succeeds and otherwise stays
            // empty. Exceptions from parsing become a FailedToDownload message.
            try
            {
                ILicenseInfo li = LicenseInfoFactory.CreateLicenseInfo();

                if (ParseLicenseInfoResponse(response, ref li, ref message))
                {
                    location = li.FilePath;
                    ok = true;
                }
            }
            catch (Exception ex)
            {
                message = string.Format(Strings.FailedToDownload, ExceptionFormatter.Format(ex));
            }

            return ok;
        }

        /// Sets the floating license located.
        /// The response returned by the service, probably successful or not.
        public bool SetFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string response)
        {
            // The key is prepared and routed the same way as in GetFloatingLicenseLocation. The
            // raw service text is returned through response, and the parser's message is
            // discarded.
            response = string.Empty;

            CheckLicenseState();
            ValidateServiceUrl(webServiceUrl);

            try
            {
                activationKey = activationKey.Replace("-", string.Empty);
                activationKey = EmailNormalizer.Normalize(activationKey);

                var encrypted = wsUtils.ValueCrypt(activationKey, wsUtils.EncryptionKey, encryptionEncoding);

                if (IsCoreApi(webServiceUrl))
                {
                    response = SetFloatingLicenseLocationRest(GetRestServiceUrl(webServiceUrl), encrypted, location);
                }
                else if (IsAspNet(webServiceUrl))
                {
                    var as_ws = GetAspWebservice(webServiceUrl, GetProxyHost(), enableSoapExtension);
                    webServiceUrl = as_ws.Url;

                    response = as_ws.SetFloatingLicenseLocation(encrypted, location);
                }
            }
            catch (WebException wx)
            {
                response = HandleWebException(ErrorContextProvider.GetContext(), wx, webServiceUrl);
            }

            ILicenseInfo li = LicenseInfoFactory.CreateLicenseInfo();
            var message = string.Empty;

            // Unlike GetFloatingLicenseLocation, nothing here catches an exception thrown by
            // ParseLicenseInfoResponse.
            return ParseLicenseInfoResponse(response, ref li, ref message);
        }

        /// Gets a server property from the server.
        /// the value of the property
        public string GetServerProperty(string webServiceUrl, string property, out string response)
        {
            // Delegates to the full overload with an empty category.
            return GetServerProperty(webServiceUrl, string.Empty, property, out response);
        }

        /// Gets a server property from the server.
        /// The property value.
        public string GetServerProperty(string webServiceUrl, string category, string property, out string response)
        {
            // The return value is category2, not response. On the REST path, response is the
            // call's return value and category2 is filled through ref. On the SOAP path the roles
            // are swapped. Only the property name is encrypted; the category is sent as given.
            response = string.Empty;
            var category2 = string.Empty;

            CheckLicenseState();
            ValidateServiceUrl(webServiceUrl);

            try
            {
                var encryptedProperty = wsUtils.ValueCrypt(property, wsUtils.EncryptionKey, encryptionEncoding);

                if (IsCoreApi(webServiceUrl))
                {
                    response = GetServerPropertyRest(GetRestServiceUrl(webServiceUrl), encryptedProperty, category, ref category2);
                }
                else if (IsAspNet(webServiceUrl))
                {
                    var as_ws = GetAspWebservice(webServiceUrl, GetProxyHost(), enableSoapExtension);
                    webServiceUrl = as_ws.Url;

                    category2 = as_ws.GetServerProperty(encryptedProperty, category, ref response);
                }
            }
            catch (Exception ex)
            {
                // All exceptions are caught here, not only WebException. response receives the
                // reporter's text, and the method returns whatever category2 held at that point,
                // which is empty if the failure came before assignment.
                response = ExceptionReporter.Report(ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }

            return category2;
        }
    }
}
