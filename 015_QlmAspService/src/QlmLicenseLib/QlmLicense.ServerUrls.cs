/*
 * Loads licensing settings from an XML document, decrypting some values and falling back to
 * defaults when elements are missing or malformed, and provides the network helpers that use them:
 * a ping check, server URL assembly with placeholder substitution, and calls that read or write a
 * floating license location or a server property. The loader reads each value with
 * GetChildNodeText or the typed readers GetXmlString, GetXmlBool and GetXmlInt, then passes it to
 * a setter. InitializeLicenseSettings receives the core values before any option setter runs. Each
 * remote call first runs EnsureLicenseLoaded and ResetConnection and encrypts its payload with
 * wsUtils. It then either posts to ResolveEndpoint's address when UsesDirectPost is true or calls
 * a SOAP proxy from CreateService, and parses the text that comes back.
 */
using System;




using System.Diagnostics;




using System.Net;

using System.Net.NetworkInformation;



using System.Text.RegularExpressions;


using System.Web;

using System.Xml;

using QlmLicenseLib.QlmWebService;

using QlmLicenseLib.QlmAspService;



namespace QlmLicenseLib
{
   public partial class QlmLicense : IQlmLicense, IDisposable
   {
      /// <summary>
      /// Loads the settings from a XML file
      /// </summary>
      /// <param name="doc"></param>
      public void LoadSettings(XmlDocument doc)
      {
         // The whole load shares one try, so an exception logs and returns: settings applied
         // before the failing step stay in place and later ones keep their previous values.
         try
         {
            QlmLicenseSettings.LogDebug("QlmLicense.LoadSettings - Start");

            #region "Load settings"

            string s;
            XmlNamespaceManager ns;
            int nLicenseKeyCheckSum, nMinutesBetweenHeartbeats, nReservedValue;
            string sRootAttribute;
            string sMigrationStatus;
            string sProductKeyPassPhrase;
            string sDefaultWebServiceUrl;

            // Every later lookup goes through ns, which binds the "xsi" prefix to the root
            // element's own namespace URI.
            XmlNode root = XmlUtils.GetChildElement(doc);
            sRootAttribute = root.Attributes[ResourceStrings.GetMessage(496942)].Value;
            ns = XmlUtils.CreateNamespace(doc);
            XmlUtils.SetNamespace(ns, "xsi", root.NamespaceURI);

            s = XmlUtils.GetText(XmlUtils.GetChildElement(ns, root, "serverCode"));
            // The server code is decrypted and converted with no fallback; if the decrypted text
            // is not a number, Convert.ToInt32 throws and the outer catch ends the load.
            nLicenseKeyCheckSum = Convert.ToInt32(SettingsCipher.Decrypt(s, SingletonHolder1393.GetKey(SingletonHolder1383.GetSeed()), encryptionEncoding));
            QlmLicenseSettings.LogDebug("QlmLicense.LoadSettings - " + "Server code = " + nLicenseKeyCheckSum.ToString());

            // Unlike the optional elements further down, these two are read through InnerText with
            // no null check and no local catch, so the load depends on them being present and
            // numeric.
            nMinutesBetweenHeartbeats = Convert.ToInt32(XmlUtils.GetChildElement(ns, root, "minutesBetweenHeartbeats").InnerText);
            nReservedValue = Convert.ToInt32(XmlUtils.GetChildElement(ns, root, ResourceStrings.GetMessage(496786)).InnerText);
            QlmLicenseSettings.LogDebug("QlmLicense.LoadSettings - " + string.Format(ResourceStrings.GetMessage(496725), nMinutesBetweenHeartbeats, nReservedValue));

            // The migration status is decrypted only when it is non-empty; a missing element stays
            // an empty string.
            sMigrationStatus = GetChildNodeText(ns, root, "migrationStatus", string.Empty);
            if (string.IsNullOrEmpty(sMigrationStatus) == false)
                sMigrationStatus = SettingsCipher.Decrypt(sMigrationStatus, SingletonHolder1393.GetKey(SingletonHolder1383.GetSeed()), encryptionEncoding);
            QlmLicenseSettings.LogDebug("QlmLicense.LoadSettings - " + "Migration Status = " + sMigrationStatus);

            sProductKeyPassPhrase = GetChildNodeText(ns, root, "productKeyPassPhrase", string.Empty);
            // The passphrase is decrypted even when the element is absent and the empty default is
            // used.
            sProductKeyPassPhrase = SettingsCipher.Decrypt(sProductKeyPassPhrase, SingletonHolder1393.GetKey(SingletonHolder1383.GetSeed()), encryptionEncoding);
            QlmLicenseSettings.LogDebug("QlmLicense.LoadSettings - " + ResourceStrings.GetMessage(497036));

            // The six values gathered so far go in together; every step after this adjusts
            // settings on top of that initialization.
            InitializeLicenseSettings(nLicenseKeyCheckSum, sRootAttribute, nMinutesBetweenHeartbeats, nReservedValue, sMigrationStatus, sProductKeyPassPhrase);

            SetTextOption1(GetXmlString(ns, root, ResourceStrings.GetMessage(496983), string.Empty));
            SetTextOption2(GetXmlString(ns, root, ResourceStrings.GetMessage(497016), ResourceStrings.GetMessage(497023)));

            sDefaultWebServiceUrl = GetChildNodeText(ns, root, "defaultWebServiceUrl", string.Empty);
            if (string.IsNullOrEmpty(sDefaultWebServiceUrl) == false)
                SetDefaultWebServiceUrl(SettingsCipher.Decrypt(sDefaultWebServiceUrl, SingletonHolder1393.GetKey(SingletonHolder1383.GetSeed()), encryptionEncoding));
            // The log shows the stored text as read from the file, not the decrypted URL passed to
            // the setter.
            QlmLicenseSettings.LogDebug("QlmLicense.LoadSettings - " + "Default web service URL = " + sDefaultWebServiceUrl);

            // Key storage changes only when the element exists with text; a name that is not an
            // EStoreKeysOptions member falls back to EStoreKeysPerUser, while a missing or empty
            // element leaves the current setting alone.
            XmlNode leKeyStorage = XmlUtils.GetChildElement(ns, root, "qlmKeyStorage");

            if (leKeyStorage != null)
            {
                string sKeyStorage = XmlUtils.GetText(leKeyStorage);
                if (string.IsNullOrEmpty(sKeyStorage) == false)
                {
                    try
                    {
                        EStoreKeysOptions eEStoreKeysOptions = (EStoreKeysOptions)Enum.Parse(typeof(EStoreKeysOptions), sKeyStorage);
                        SetStoreKeysLocation(eEStoreKeysOptions);

                        QlmLicenseSettings.LogDebug("QlmLicense.LoadSettings - Key Storage = " + GetKeyStorage().ToString());

                    }
                    catch (Exception)
                    {
                        SetStoreKeysLocation(EStoreKeysOptions.EStoreKeysPerUser);
                    }

                }
            }

            // Same pattern as key storage: an unknown EStoreKeysTo name falls back to
            // EFileCommonData, and a missing or empty element changes nothing.
            XmlNode leKeyStorageTo = XmlUtils.GetChildElement(ns, root, "qlmKeyStorageTo");

            if (leKeyStorageTo != null)
            {
                string sKeyStorageTo = XmlUtils.GetText(leKeyStorageTo);
                if (string.IsNullOrEmpty(sKeyStorageTo) == false)
                {
                    try
                    {
                        EStoreKeysTo eEStoreKeysTo = (EStoreKeysTo)Enum.Parse(typeof(EStoreKeysTo), sKeyStorageTo);
                        SetStoreKeysTo(eEStoreKeysTo);

                        QlmLicenseSettings.LogDebug("QlmLicense.LoadSettings - Key Storage Location = " + GetKeyStorageTo().ToString());

                    }
                    catch
                    {
                        SetStoreKeysTo(EStoreKeysTo.EFileCommonData);
                    }

                }
            }

            // Only a nonzero integer overwrites communicationProtocolType; zero, non-numeric text
            // or a missing element keeps the existing value.
            XmlNode leCommunicationProtocolType = XmlUtils.GetChildElement(ns, root, "CommunicationProtocolType");

            if (leCommunicationProtocolType != null)
            {
                string sCommProtocol = XmlUtils.GetText(leCommunicationProtocolType);
                if (string.IsNullOrEmpty(sCommProtocol) == false)
                {
                    try
                    {
                        int nCommProtocol = Convert.ToInt32(sCommProtocol);
                        if (nCommProtocol != 0)
                        {
                            communicationProtocolType = nCommProtocol;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Migration version and product code are stored as plain text, without decryption.
            XmlNode leMigrationVersion = XmlUtils.GetChildElement(ns, root, "migrationVersion");

            if (leMigrationVersion != null)
            {
                SetMigrationProductVersion(XmlUtils.GetText(leMigrationVersion));
            }

            XmlNode leProductCode = XmlUtils.GetChildElement(ns, root, "productCode");

            if (leProductCode != null)
            {
                SetMigrationProductCode(XmlUtils.GetText(leProductCode));
            }

            // licenseFile takes precedence: activationKey is read only when the licenseFile
            // element is absent, so a licenseFile that decrypts to empty sets no key and
            // activationKey is not consulted.
            XmlNode leLicenseFile = XmlUtils.GetChildElement(ns, root, "licenseFile");

            if (leLicenseFile != null)
            {

                s = SettingsCipher.Decrypt(XmlUtils.GetText(leLicenseFile), SingletonHolder1393.GetKey(SingletonHolder1383.GetSeed()), encryptionEncoding);
                if (string.IsNullOrEmpty(s) == false)
                {
                    SetLicenseKey(s);
                }
            }
            else
            {
                leLicenseFile = XmlUtils.GetChildElement(ns, root, "activationKey");
                if (leLicenseFile != null)
                {

                    s = SettingsCipher.Decrypt(XmlUtils.GetText(leLicenseFile), SingletonHolder1393.GetKey(SingletonHolder1383.GetSeed()), encryptionEncoding);
                    if (string.IsNullOrEmpty(s) == false)
                    {
                        SetLicenseKey(s);
                    }
                }
            }

            // The URL from the first element is set unconditionally; then, if the
            // defaultWebServiceUrl field is still empty, the webServiceUrl element's value
            // replaces it.
            SetWebServiceUrl(GetChildNodeText(ns, root, ResourceStrings.GetMessage(497543), string.Empty));

            if (string.IsNullOrEmpty(defaultWebServiceUrl))
            {
                SetWebServiceUrl(GetChildNodeText(ns, root, "webServiceUrl", string.Empty));
            }

            SetDownloadTrialKeyUrl(GetChildNodeText(ns, root, "downloadTrialKeyUrl", string.Empty));

            // The trial download flag follows the value the setter stored: it is on exactly when
            // that URL is non-empty.
            SetTrialKeyDownloadEnabled(!string.IsNullOrEmpty(GetDownloadTrialKeyUrl()));

            XmlNode leRunOnlyHeartbeat = XmlUtils.GetChildElement(ns, root, "runOnlyHeartbeatAfterFailureToContactServer");

            if (leRunOnlyHeartbeat != null)
            {
                string sRunOnlyHeartbeat = XmlUtils.GetText(leRunOnlyHeartbeat);
                if (string.IsNullOrEmpty(sRunOnlyHeartbeat) == false)
                {
                    // Convert.ToBoolean accepts only "true" or "false" in any letter case; other
                    // text throws, and with no local catch the outer catch ends the remaining
                    // load.
                    SetRunOnlyHeartbeatAfterFailureToContactServer(Convert.ToBoolean(sRunOnlyHeartbeat));
                }
            }

            SetAlternateProductVersion(GetChildNodeText(ns, root, "alternateProductVersion", ""));

            // The typed readers catch their own parse errors and return the given default, so none
            // of these lines can end the load early; validateIntegrity is assigned to the field
            // directly rather than through a setter.
            SetFlagOption1(GetXmlBool(ns, root, ResourceStrings.GetMessage(496180), true));
            validateIntegrity = GetXmlBool(ns, root, ResourceStrings.GetMessage(495952), true);
            SetFlagOption2(GetXmlBool(ns, root, ResourceStrings.GetMessage(495905), true));
            SetFlagOption3(GetXmlBool(ns, root, ResourceStrings.GetMessage(497654), false));
            SetFlagOption4(GetXmlBool(ns, root, ResourceStrings.GetMessage(495827), false));
            SetFlagOption5(GetXmlBool(ns, root, ResourceStrings.GetMessage(495860), true));
            SetFlagOption6(GetXmlBool(ns, root, ResourceStrings.GetMessage(496253), false));
            SetTextOption3(GetChildNodeText(ns, root, ResourceStrings.GetMessage(496217), ResourceStrings.GetMessage(496212)));
            SetTextOption4(GetChildNodeText(ns, root, ResourceStrings.GetMessage(495924), ""));
            SetFlagOption7(GetXmlBool(ns, root, ResourceStrings.GetMessage(495651), false));
            SetNumberOption1(GetXmlInt(ns, root, ResourceStrings.GetMessage(495784), -1));
            SetTextOption5(GetChildNodeText(ns, root, ResourceStrings.GetMessage(496285), ""));
            SetTextOption6(GetChildNodeText(ns, root, ResourceStrings.GetMessage(496171), ""));
            SetFlagOption8(GetXmlBool(ns, root, ResourceStrings.GetMessage(495632), false));
            SetFlagOption9(GetXmlBool(ns, root, ResourceStrings.GetMessage(495820), false));
            SetFlagOption10(GetXmlBool(ns, root, ResourceStrings.GetMessage(496142), false));
            SetTextOption7(GetChildNodeText(ns, root, ResourceStrings.GetMessage(495899), ""));
            SetNumberOption2(GetXmlInt(ns, root, ResourceStrings.GetMessage(495698), -1));
            SetFlagOption11(GetXmlBool(ns, root, ResourceStrings.GetMessage(495694), false));
            SetNumberOption3(GetXmlInt(ns, root, ResourceStrings.GetMessage(496235), -1));
            SetNumberOption4(GetXmlInt(ns, root, ResourceStrings.GetMessage(495755), -1));
            SetFlagOption12(GetXmlBool(ns, root, ResourceStrings.GetMessage(495725), false));
            SetTextOption8(GetChildNodeText(ns, root, ResourceStrings.GetMessage(495999), ""));

            // Enum.Parse matches names case-sensitively here, so the default text either matches a
            // member spelled exactly exitApp or lands in the catch, which sets ExitApp; a missing
            // element leads to one of those two outcomes.
            string offlinePeriodExceededAction = GetChildNodeText(ns, root, "offlinePeriodExceededAction", "exitApp");

            try
            {
                SetOfflinePeriodExceededAction((EOfflinePeriodExceededAction)Enum.Parse(typeof(EOfflinePeriodExceededAction), offlinePeriodExceededAction));

            }
            catch (Exception)
            {
                SetOfflinePeriodExceededAction(EOfflinePeriodExceededAction.ExitApp);
            }

            // Text that is not an ELicenseBinding name, including the default text if no member
            // has that exact name, falls back to QlmUniqueSystemIdentifier1.
            string licenseBinding = GetChildNodeText(ns, root, "licenseBinding", "SmBiosId");

            try
            {
                SetLicenseBinding((ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), licenseBinding));

            }
            catch (Exception)
            {
                SetLicenseBinding(ELicenseBinding.QlmUniqueSystemIdentifier1);
            }

            // The default is true, so a missing or unparseable element selects eTripleDES; only an
            // explicit false selects eAESSHA256.
            bool useLegacyEncryption = GetXmlBool(ns, root, "useLegacyEncryption", true);

            SetEncryptionAlgorithm(useLegacyEncryption ? QlmEncryptionAlgorigthm.eTripleDES : QlmEncryptionAlgorigthm.eAESSHA256);

            // The heartbeat key duration is set only when the element has text; n starts at 24 and
            // stays 24 if the decrypted text does not convert, so "abc" gives 24 and "48" gives
            // 48.
            string heartbeatKeyDurationInMinutes = GetChildNodeText(ns, root, "heartbeatKeyDurationInMinutes", "");
            if (!string.IsNullOrEmpty(heartbeatKeyDurationInMinutes))
            {
                s = SettingsCipher.Decrypt(heartbeatKeyDurationInMinutes, SingletonHolder1393.GetKey(SingletonHolder1383.GetSeed()), encryptionEncoding);

                int n = 24;
                try
                {
                    n = Convert.ToInt32(s);
                }
                catch { }
                SetHeartbeatKeyDuration(n);
            }

            // The three reserved values are stored as plain text with empty defaults.
            SetReserved1(GetChildNodeText(ns, root, "reserved1", string.Empty));
            SetReserved2(GetChildNodeText(ns, root, "reserved2", string.Empty));
            SetReserved3(GetChildNodeText(ns, root, "reserved3", string.Empty));

            #endregion

            QlmLicenseSettings.LogDebug("QlmLicense.LoadSettings - Done");
         }
         catch (Exception ex)
         {
            QlmLicenseSettings.LogException(ex);
         }

      }

      /// <summary>
      /// Determines whether ASP or .Net web service is used
      /// </summary>
      /// <param name="webServiceUrl"></param>
      /// <returns></returns>
      protected bool IsAspNet(string webServiceUrl)
      {
         // Returns true for every argument without looking at the URL.
         return true;
      }

      /// <summary>
      /// Check if an internet connection is present
      /// </summary>
      /// <returns></returns>
      private bool TryPing(out string internetError)
      {
         bool bResult = false;

         internetError = string.Empty;
         try
         {
            var ping = new System.Net.NetworkInformation.Ping();
            int timeout = this.QlmTimeout;
            // A QlmTimeout of -1 means 2000 ms; any other value, including 0, is passed to
            // Ping.Send as it stands.
            if (timeout == -1)
            {
               timeout = 2000;
            }
            var reply = ping.Send("8.8.8.8", timeout, new byte[32], new PingOptions());
            if (reply.Status == IPStatus.Success)
            {
               bResult = true;
            }
         }
         catch (Exception ex)
         {
            // A timeout or unreachable host gives false with an empty internetError; only a thrown
            // exception fills it.
            internetError = ex.Message;
            QlmLicenseSettings.LogException(ex);
         }

         return bResult;

      }

      internal string GetNormalizedServerUrl()
      {
         // With no configured server URL the bare host is returned as is, with no placeholder
         // substitution or path resolution.
         string url = GetServerUrlSetting();

         if (string.IsNullOrEmpty(url))
         {
            url = GetServerHost();
         }
         else
         {
            // Two resource-defined patterns are replaced case-insensitively, first with the server
            // host and then with the credentials; a null host or credentials becomes an empty
            // string instead of leaving the placeholder in place.
            url = Regex.Replace(url, ResourceStrings.GetMessage(499191), GetServerHost() ?? string.Empty, RegexOptions.IgnoreCase);
            url = Regex.Replace(url, ResourceStrings.GetMessage(499292), GetCredentials() ?? string.Empty, RegexOptions.IgnoreCase);
            url = PathResolver.Resolve(url);
         }

         return url;
      }

      internal string GetAlternateServerUrl()
      {
         // Works like GetNormalizedServerUrl with its own placeholder patterns, except that an
         // empty setting yields a fixed resource string instead of the server host.
         string url = GetAlternateServerUrlSetting();

         if (string.IsNullOrEmpty(url))
         {
            url = ResourceStrings.GetMessage(499283);
         }
         else
         {
            url = Regex.Replace(url, ResourceStrings.GetMessage(499311), GetServerHost() ?? string.Empty, RegexOptions.IgnoreCase);
            url = Regex.Replace(url, ResourceStrings.GetMessage(499325), GetCredentials() ?? string.Empty, RegexOptions.IgnoreCase);
            url = PathResolver.Resolve(url);
         }

         return url;
      }

      internal string BuildResourceUrl(string resourceName)
      {
         // The result is the directory part of the service URL, a resource-defined separator, the
         // resource name, and then the service URL's own extension, so the resource URL keeps the
         // same extension as the service.
         string serviceUrl = GetServiceUrl();
         string extension = LogFileStreamReader.GetExtension(serviceUrl);

         return FileNameHelper.GetDirectory(serviceUrl) + ResourceStrings.GetMessage(499316) + resourceName + extension;
      }

      /// <summary>
      /// Gets the text of a child node, or the default value if the node is missing.
      /// </summary>
      /// <param name="ns"></param>
      /// <param name="parent"></param>
      /// <param name="path"></param>
      /// <param name="sDefault"></param>
      /// <returns></returns>
      private string GetXmlString(XmlNamespaceManager ns, XmlNode parent, string path, string sDefault)
      {
         // The path gets a resource-defined prefix before lookup; a node that exists with empty
         // text returns that empty text, and only a missing node or an exception yields sDefault.
         try
         {
            XmlNode node = XmlUtils.GetChildElement(ns, parent, ResourceStrings.GetMessage(499318) + path);
            if (node != null)
            {
               return XmlUtils.GetText(node);
            }
         }
         catch
         { }

         return sDefault;
      }

      /// <summary>
      /// Gets the boolean value of a child node, or the default value.
      /// </summary>
      /// <param name="ns"></param>
      /// <param name="parent"></param>
      /// <param name="path"></param>
      /// <param name="bDefault"></param>
      /// <returns></returns>
      private bool GetXmlBool(XmlNamespaceManager ns, XmlNode parent, string path, bool bDefault)
      {
         // A node whose text Convert.ToBoolean rejects, such as "yes" or "1", throws inside the
         // try and returns bDefault, exactly as a missing node would.
         try
         {
            XmlNode node = XmlUtils.GetChildElement(ns, parent, ResourceStrings.GetMessage(499337) + path);
            if (node != null)
            {
               return Convert.ToBoolean(XmlUtils.GetText(node));
            }
         }
         catch
         { }

         return bDefault;
      }

      private int GetXmlInt(XmlNamespaceManager ns, XmlNode parent, string path, int nDefault)
      {
         // "12" returns 12, while text that is not an integer, or a value beyond the Int32 range
         // such as "3000000000", throws and returns nDefault.
         try
         {
            XmlNode node = XmlUtils.GetChildElement(ns, parent, ResourceStrings.GetMessage(499340) + path);
            if (node != null)
            {
               return Convert.ToInt32(XmlUtils.GetText(node));
            }
         }
         catch
         { }

         return nDefault;
      }


      /// <summary>
      /// Gets the floating license location.
      /// </summary>
      /// <param name="webServiceUrl">The web service URL.</param>
      /// <param name="activationKey">The activation key.</param>
      /// <param name="location">The location.</param>
      /// <param name="message">The message.</param>
      /// <returns></returns>
      public bool GetFloatingLicenseLocation(string webServiceUrl, string activationKey, out string location, out string message)
      {
         // Stays false unless the server response parses successfully.
         bool result = false;

         string response = "";

         string sBase64ActivationKey = null;

         message = string.Empty;

         location = string.Empty;

         // Both calls run before the try, so an exception from either reaches the caller instead
         // of being turned into a message.
         EnsureLicenseLoaded();

         ResetConnection(webServiceUrl);

         response = string.Empty;

         try
         {
            // Dashes are stripped and the key sanitized before encryption, so "AB-CD" is sent as
            // the encrypted form of "ABCD".
            activationKey = QlmStringUtils.ReplaceEx(activationKey, "-", "");

            activationKey = EmailSanitizer.Sanitize(activationKey);

            sBase64ActivationKey = wsUtils.EncryptXml(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

            // The direct-post path may write location through its ref argument; if parsing later
            // fails, that value stays in location.
            if (UsesDirectPost(webServiceUrl))
            {
               response = RequestFloatingLicenseLocation(ResolveEndpoint(webServiceUrl), sBase64ActivationKey, ref location);
            }
            else
            {
               QlmLicenseLib.QlmWebService.GetFloatingLicenseLocationResponse webServiceResponse = WS.GetFloatingLicenseLocation(CreateService(webServiceUrl, GetCredentials(), enableSoapExtension), QlmWebServiceUtils.soapExtension, sBase64ActivationKey);
               response = webServiceResponse.result;
            }
         }
         catch (WebException ex)
         {
            response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
         }

         #region "Process response"

         try
         {
            ILicenseInfo li = LicenseInfoFactory.CreateLicenseInfo();

            if (TryParseResponse(response, ref li, ref message))
            {
               // On success the location comes from the parsed license info's Reserved5, replacing
               // anything the direct-post call wrote.
               location = li.Reserved5;
               result = true;
            }
         }
         catch (Exception ex)
         {
            // An exception while parsing leaves result false and prefixes its text with a fixed
            // description.
            message = "Error selecting customer license. " + QlmUtils.GetExceptionMessage(ex);
         }
         #endregion

         return result;
      }

      /// <summary>
      /// Follows the same key preparation and transport choice as GetFloatingLicenseLocation, but
      /// returns whether the server response parses and discards the parse message; response
      /// carries the raw text or the web error text.
      /// </summary>
      public bool SetFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string response)
      {
         string sBase64ActivationKey = null;

         response = string.Empty;

         EnsureLicenseLoaded();

         ResetConnection(webServiceUrl);

         try
         {
            activationKey = QlmStringUtils.ReplaceEx(activationKey, "-", "");

            activationKey = EmailSanitizer.Sanitize(activationKey);

            sBase64ActivationKey = wsUtils.EncryptXml(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

            if (UsesDirectPost(webServiceUrl))
            {
               response = UpdateFloatingLicenseLocation(ResolveEndpoint(webServiceUrl), sBase64ActivationKey, location);
            }
            else
            {
               QlmLicenseLib.QlmWebService.QlmService oProxy = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);

               QlmLicenseLib.QlmWebService.SetFloatingLicenseLocationResponse webServiceResponse = WS.SetFloatingLicenseLocation(oProxy, QlmWebServiceUtils.soapExtension, sBase64ActivationKey, location);
               response = webServiceResponse.result;
            }
         }
         catch (WebException ex)
         {
            response = HandleWebException(GetErrorContext(), ex, webServiceUrl);
         }

         ILicenseInfo li = LicenseInfoFactory.CreateLicenseInfo();

         string message = string.Empty;

         return TryParseResponse(response, ref li, ref message);
      }

      /// <summary>
      /// Get ASP web server property
      /// </summary>
      /// <param name="webServiceUrl"></param>
      /// <param name="property">The value of property field</param>
      /// <param name="response">The generic XML response from the web service</param>
      /// <returns></returns>
      public string GetServerProperty(string webServiceUrl, string property, out string response)
      {
         // Delegates with an empty category.
         return GetServerProperty(webServiceUrl, string.Empty, property, out response);
      }

      public string GetServerProperty(string webServiceUrl, string category, string property, out string response)
      {
         // Returns the property value rather than a success flag: it stays empty when the call
         // fails, and response then holds the error text.
         response = string.Empty;

         string defaultValue = string.Empty;

         EnsureLicenseLoaded();

         ResetConnection(webServiceUrl);

         // Unlike the floating license methods, this catch takes every exception type, so
         // encryption or proxy failures also become response text instead of propagating.
         try
         {
            string sBase64Prop = wsUtils.EncryptXml(property, wsUtils.GetEncryptionKey(), encryptionEncoding);

            if (UsesDirectPost(webServiceUrl))
            {
               response = RequestServerProperty(ResolveEndpoint(webServiceUrl), sBase64Prop, category, ref defaultValue);
            }
            else
            {
               QlmLicenseLib.QlmWebService.QlmService oProxy = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
               // The SOAP path sends the encrypted property name and the category, and reads both
               // the result text and the value from one response.
               QlmAspService.GetServerPropertyExRequest reqWS = QlmLicenseLib.QlmWebService.QlmWebService.ToGetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, sBase64Prop, category);
               QlmAspService.GetServerPropertyExResponse res = oProxy.GetServerPropertyEx(reqWS);
               response = res.result;
               defaultValue = res.value;
            }
         }
         catch (Exception ex)
         {
            response = QlmUtils.GetResponseErrorMessage(GetErrorContext(), ex, webServiceUrl);

         }

         return defaultValue;
      }

   }

}
