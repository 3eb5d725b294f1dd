using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
    {
    /// <summary>
    /// Reads the product definition and client options from the settings document. Everything runs
    /// inside one try, so the first exception is only logged, and every setting after the failing
    /// line keeps its previous value. QlmProductName, EQlmProductID, QlmMajorVersion and
    /// QlmMinorVersion are required. If any of them is missing, the read fails before DefineProduct
    /// is reached.
    /// </summary>
    public void LoadSettings(XmlDocument doc)
        {
            try
            {
                LogEvent(4, 325, THIS_MODULE, ("Started loading settings file"));

                XmlNode xel = doc.DocumentElement;
                string productName = xel.Attributes[("QlmProductName")].Value;

                // Binds the prefix "x" to the root element's namespace. Every lookup below is
                // written as "x:Name", so children must share the root's namespace to be found.
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                nsmgr.AddNamespace(("x"), xel.NamespaceURI);

                // The product ID is stored encrypted. It is decrypted first and then converted, so
                // text that does not decrypt to an integer stops the whole load here.
                int productID = Convert.ToInt32(IsLangResource.SetResource(xel.SelectSingleNode(("x:EQlmProductID"), nsmgr).InnerText, LicenseKeyMaterial.ToKey(LicenseKeyMaterial.GetSeed()), encryptionEncoding));
                LogEvent(4, 335, THIS_MODULE, ("Loaded Product ID: " + productID));

                int majorVersion = Convert.ToInt32((xel.SelectSingleNode("x:QlmMajorVersion", nsmgr).InnerText));
                int minorVersion = Convert.ToInt32((xel.SelectSingleNode("x:QlmMinorVersion", nsmgr).InnerText));
                LogEvent(4, 340, THIS_MODULE, ("Loaded Major/Minor Version: " + majorVersion + "." + minorVersion));


                // A missing or empty key stays empty and skips decryption. Only a non-empty value
                // goes through SetResource.
                string encryptionKey = GetStringSetting(nsmgr, xel, ("EQlmEncryptionKey"), ((string.Empty)));
                if (string.IsNullOrEmpty(encryptionKey) == false)
                {
                    encryptionKey = IsLangResource.SetResource(encryptionKey, LicenseKeyMaterial.ToKey(LicenseKeyMaterial.GetSeed()), encryptionEncoding);
                }
                // The log shows only whether a key was present, never its value.
                LogEvent(4, 345, THIS_MODULE, ("Loaded EncKey: " + (string.IsNullOrEmpty(encryptionKey) ? "" : "********")));

                string guid = GetStringSetting(nsmgr, xel, ("EQlmGUID"), ((string.Empty)));
                guid = IsLangResource.SetResource(guid, LicenseKeyMaterial.ToKey(LicenseKeyMaterial.GetSeed()), encryptionEncoding);
                LogEvent(4, 350, THIS_MODULE, ("Loaded Guid: " + guid));

                // DefineProduct runs once ID, name, versions, key and GUID are known, and before
                // any of the optional settings below are read.
                this.DefineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, guid);

                PublicKey = GetLocalizedSetting(nsmgr, xel, "EQlmCP", "QlmPublicKey");

                PreviousPublicKeys = GetLocalizedSetting(nsmgr, xel, "EQlmPCP", string.Empty);

                string floatingDbPassword = GetStringSetting(nsmgr, xel, "EQlmFloatingDbPassword", string.Empty);
                // If the element is absent or empty, FloatingDbPassword keeps whatever value it
                // already had.
                if (string.IsNullOrEmpty(floatingDbPassword) == false)
                {
                    FloatingDbPassword = IsLangResource.SetResource(floatingDbPassword, LicenseKeyMaterial.ToKey(LicenseKeyMaterial.GetSeed()), encryptionEncoding);
                }
                LogEvent(4, 360, THIS_MODULE, ("Loaded Floating Db Pwd: " + (string.IsNullOrEmpty(floatingDbPassword) ? "" : "********")));

                //set StoreKeysOptions option
                XmlNode xmlOptions = xel.SelectSingleNode(("x:QlmStoreKeysOptions"), nsmgr);
                // An absent or empty element leaves StoreKeysOptions unchanged. Only text that
                // Enum.Parse rejects falls back to EStoreKeysPerUser. Enum.Parse is case-sensitive
                // here, and it also accepts numeric text.
                if (xmlOptions != null)
                {
                    string unContent = xmlOptions.InnerText;
                    if (string.IsNullOrEmpty(unContent) == false)
                    {
                        try
                        {
                            StoreKeysOptions = (EStoreKeysOptions)(Enum.Parse(typeof(EStoreKeysOptions), unContent));
                            LogEvent(4, 365, THIS_MODULE, ("Loaded StoreKeys Options: " + StoreKeysOptions.ToString()));
                        }
                        catch (Exception)
                        {
                            StoreKeysOptions = EStoreKeysOptions.EStoreKeysPerUser;
                        }
                    }
                }

                //set StoreKeysTo option
                XmlNode xmlLocation = xel.SelectSingleNode(("x:QlmStoreKeysLocation"), nsmgr);
                // The same rules apply as for the options above. Absent or empty text leaves
                // StoreKeysLocation as it is, and text that does not parse becomes
                // EFileCommonData.
                if (xmlLocation != null)
                {
                    string unContent = xmlLocation.InnerText;
                    if (string.IsNullOrEmpty(unContent) == false)
                    {
                        try
                        {
                            StoreKeysLocation = (EStoreKeysTo)(Enum.Parse(typeof(EStoreKeysTo), unContent));
                            LogEvent(4, 370, THIS_MODULE, ("Loaded StoreKeys Location: " + StoreKeysLocation.ToString()));
                        }
                        catch
                        {
                            StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                        }
                    }
                }

                //set CommunicationProtocolType option
                XmlNode xmlCommunicationProtocolType = xel.SelectSingleNode("x:QlmCommunicationProtocolType", nsmgr);
                // Zero and non-numeric text are both ignored, so communicationProtocolType keeps
                // its current value in those cases.
                if (xmlCommunicationProtocolType != null)
                {
                    string unContent = xmlCommunicationProtocolType.InnerText;
                    if (string.IsNullOrEmpty(unContent) == false)
                    {
                        try
                        {
                            int tempvar = Convert.ToInt32(unContent);
                            if (tempvar != 0)
                                communicationProtocolType = tempvar;
                        }
                        catch
                        {
                        }
                    }
                }

                //update folder path where to look up license keys in StoreKeysCommonFile mode
                XmlNode xmlFolderPath = xel.SelectSingleNode(("x:QlmStoreKeysCommonDataFolder"), nsmgr);
                // A present but empty element still overwrites the folder with an empty string.
                // GetStoreKeysFolder then falls back to the product name.
                if (xmlFolderPath != null)
                    StoreKeysCommonDataFolder = xmlFolderPath.InnerText;

                //update filename where to look up license keys in StoreKeysCommonFile mode
                XmlNode xmlFilename = xel.SelectSingleNode(("x:QlmStoreKeysCommonDataFilename"), nsmgr);
                // A present but empty element still overwrites the filename. GetStoreKeysFilename
                // then falls back to "license.txt".
                if (xmlFilename != null)
                    StoreKeysCommonDataFilename = xmlFilename.InnerText;

                //update CommunicationEncryptionKey
                XmlNode xmlCommunicationEncryptionKey = xel.SelectSingleNode(("x:EQlmCommunicationEncryptionKey"), nsmgr);
                // EQlmCommunicationEncryptionKey takes precedence.
                // EQlmWebCommunicationEncryptionKey is read only when the first element is
                // entirely absent, not when it is present but decrypts to an empty string.
                if (xmlCommunicationEncryptionKey != null)
                {
                    string value = IsLangResource.SetResource(xmlCommunicationEncryptionKey.InnerText, LicenseKeyMaterial.ToKey(LicenseKeyMaterial.GetSeed()), encryptionEncoding);
                    // An empty decrypted value leaves CommunicationEncryptionKey unchanged.
                    if (string.IsNullOrEmpty(value) == false)
                    {
                        CommunicationEncryptionKey = value;
                    }
                }
                else
                {
                    xmlCommunicationEncryptionKey = xel.SelectSingleNode(("x:EQlmWebCommunicationEncryptionKey"), nsmgr);
                    if (xmlCommunicationEncryptionKey != null)
                    {
                        string value = IsLangResource.SetResource(xmlCommunicationEncryptionKey.InnerText, LicenseKeyMaterial.ToKey(LicenseKeyMaterial.GetSeed()), encryptionEncoding);
                        if (string.IsNullOrEmpty(value) == false)
                        {
                            CommunicationEncryptionKey = value;
                        }
                    }
                }

                DefaultWebServiceUrl = GetStringSetting(nsmgr, xel, ("QlmWebServiceUrl"), ((string.Empty)));
                // QlmLicenseServerUrl is used when QlmWebServiceUrl is absent and also when it is
                // present but empty.
                if (string.IsNullOrEmpty(DefaultWebServiceUrl))
                {
                    DefaultWebServiceUrl = GetStringSetting(nsmgr, xel, ("QlmLicenseServerUrl"), ((string.Empty)));
                }

                RedirectorUrl = GetStringSetting(nsmgr, xel, ("QlmRedirectorUrl"), ((string.Empty)));
                // The DR site is enabled exactly when a non-empty redirector URL is configured.
                EnableDRSite = string.IsNullOrEmpty(RedirectorUrl) == false;

                XmlNode xmlFavorMachineLevelLicenseKey = xel.SelectSingleNode(("x:QlmFavorMachineLevelLicenseKey"), nsmgr);
                if (xmlFavorMachineLevelLicenseKey != null)
                {
                    string unContent = xmlFavorMachineLevelLicenseKey.InnerText;
                    if (string.IsNullOrEmpty(unContent) == false)
                    {
                        // Unlike GetBoolSetting, this conversion is not guarded. Text other than
                        // "true" or "false" throws into the outer catch, and every setting after
                        // this one is then left unloaded.
                        FavorMachineLevelLicenseKey = Convert.ToBoolean((unContent));
                    }
                }


                EvaluationLicenseKey = GetStringSetting(nsmgr, xel, ("QlmEvaluationLicenseKey"), (""));

                EvaluationPerUser = GetBoolSetting(nsmgr, xel, ("QlmEvaluationPerUser"), (true));
                validateIntegrity = GetBoolSetting(nsmgr, xel, ("QlmValidateCertificate"), (true));
                EnableMultibyte = GetBoolSetting(nsmgr, xel, ("QlmEnableMultiByte"), (true));
                ExpiryDateRoundHoursUp = GetBoolSetting(nsmgr, xel, ("QlmExpiryDateRoundHoursUp"), (false));

                EnableClientLanguageDetection = GetBoolSetting(nsmgr, xel, ("QlmEnableClientLanguageDetection"), (false));
                EnableSoapExtension = GetBoolSetting(nsmgr, xel, ("QlmEnableSoapExtension"), (true));
                LimitTerminalServerInstances = GetBoolSetting(nsmgr, xel, ("QlmLimitTerminalServerInstances"), (false));
                Version = GetStringSetting(nsmgr, xel, ("QlmVersion"), ((QLM_ENGINE_VERSION)));

                OverrideKeyStoreRegistry = GetStringSetting(nsmgr, xel, ("QlmOverrideKeyStoreRegistry"), (""));

                ValidateOnServer = GetBoolSetting(nsmgr, xel, ("QlmValidateLicenseOnServer"), (false));
                // -1 is the value used when the element is absent or not an integer. The same
                // applies to Timeout and the two MaxDaysOffline settings below.
                MaxServerSideValidationFrequency = GetIntSetting(nsmgr, xel, ("QlmMaxServerSideValidationFrequency"), (-1));
                RsaPublicKey = GetStringSetting(nsmgr, xel, ("QlmRSAPublicKey"), (""));
                PreviousRsaPublicKeys = GetStringSetting(nsmgr, xel, ("QlmPreviousRSAPublicKeys"), (""));
                PublishAnalytics = GetBoolSetting(nsmgr, xel, ("QlmEnableAnalytics"), (false));
                DownloadLicenseFile = GetBoolSetting(nsmgr, xel, ("QlmDownloadLicenseFile"), (false));
                DownloadProductProperties = GetBoolSetting(nsmgr, xel, ("QlmDownloadProductProperties"), (false));
                ApplicationVersion = GetStringSetting(nsmgr, xel, ("QlmApplicationVersion"), (""));
                Timeout = GetIntSetting(nsmgr, xel, ("QlmTimeout"), (-1));
                AllowGenericKeys = GetBoolSetting(nsmgr, xel, "QlmAllowGenericKeys", (false));

                MaxDaysOffline = GetIntSetting(nsmgr, xel, "QlmMaxDaysOffline", (-1));
                MaxDaysOfflineDuringTrial = GetIntSetting(nsmgr, xel, "QlmMaxDaysOfflineDuringTrial", (-1));
                MaxDaysOfflineTimerEnabled = GetBoolSetting(nsmgr, xel, "QlmMaxDaysOfflineTimerEnabled", (false));

                LicenseBindingPerFeature = GetStringSetting(nsmgr, xel, "QlmLicenseBindingPerFeature", (""));

                // When the element is absent, "ExitApp" is parsed. Text that does not parse also
                // ends as ExitApp.
                string offlinePeriodExceededAction = GetStringSetting(nsmgr, xel, "QlmOfflinePeriodExceededAction", ("ExitApp"));
                try
                {
                    OfflinePeriodExceededAction = (EOfflinePeriodExceededAction)(Enum.Parse(typeof(EOfflinePeriodExceededAction), offlinePeriodExceededAction));
                }
                catch (Exception)
                {
                    OfflinePeriodExceededAction = EOfflinePeriodExceededAction.ExitApp;
                }


                // When the element is absent, "ComputerName" is parsed. Text that fails to parse
                // falls back to QlmUniqueSystemIdentifier1 instead, so an absent element and a bad
                // value give different bindings.
                string licenseBinding = GetStringSetting(nsmgr, xel, "QlmLicenseBinding", ("ComputerName"));
                try
                {
                    LicenseBinding = (ELicenseBinding)(Enum.Parse(typeof(ELicenseBinding), licenseBinding));
                }
                catch (Exception)
                {
                    LicenseBinding = ELicenseBinding.QlmUniqueSystemIdentifier1;
                }

                // true, or an absent or unparseable element, selects QlmAES. Only an explicit
                // false selects QlmDES.
                bool encryptionAlgorithm = GetBoolSetting(nsmgr, xel, ("QlmEncryptLicenseKeysInStore"), (true));
                EncryptionAlgorithm = (encryptionAlgorithm) ? (QlmEncryptionAlgorigthm.QlmAES) : (QlmEncryptionAlgorigthm.QlmDES);

                string floatingLicenseOfflineDuration = GetStringSetting(nsmgr, xel, "EFloatingLicenseMaxOfflineDuration", (""));
                // If the element is absent or empty, FloatingLicenseMaxOfflineDuration keeps its
                // current value. A present value that does not decrypt to an integer becomes 24.
                if (string.IsNullOrEmpty(floatingLicenseOfflineDuration) == false)
                {
                    string value = IsLangResource.SetResource(floatingLicenseOfflineDuration, LicenseKeyMaterial.ToKey(LicenseKeyMaterial.GetSeed()), encryptionEncoding);
                    int tempvar = 24;
                    try
                    {
                        tempvar = Convert.ToInt32(value);
                    }
                    catch
                    {
                    }
                    FloatingLicenseMaxOfflineDuration = tempvar;
                }

                UniqueSystemIdentifierExceptions = GetStringSetting(nsmgr, xel, "QlmUniqueSystemIdentifierExceptions", (string.Empty));

                LicenseFilePath = GetStringSetting(nsmgr, xel, "QlmLicenseFilePath", (string.Empty));

                ProductPropertiesFilePath = GetStringSetting(nsmgr, xel, "QlmProductPropertiesPath", (string.Empty));

                LogEvent(4, 400, THIS_MODULE, ("Finished loading settings file"));
            }
            catch (Exception ex)
            {
                // Loading failures are only logged and never rethrown. Callers cannot tell a
                // partial load from a complete one.
                LogEvent(1, 60, THIS_MODULE, (ex.Message));
            }
        }

        #region Methods

        protected bool IsAspNet(string webServiceUrl)
        {
            return true;
        }


        /// <summary>
        /// Returns true only when a ping gets a Success reply. Any other status returns false with
        /// an empty errorMessage. errorMessage is filled only when Send throws.
        /// </summary>
        private bool IsInternetReachable(out string errorMessage)
        {
            bool valid = false;
            errorMessage = string.Empty;

            try
            {
                System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
                string address = "www.google.com";
                // The echo payload is 32 zero bytes.
                byte[] buffer = new byte[32];
                System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();
                // Timeout is in milliseconds. The configured -1 means unset and becomes 2000 ms.
                // Any other value, including 0, is passed to Send as it is.
                int timeout = Timeout;
                if (timeout == -1)
                    timeout = 2000;

                System.Net.NetworkInformation.PingReply reply = pingSender.Send(address, timeout, buffer, options);

                if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    valid = true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(1, 95, THIS_MODULE, ex.Message);
            }

            return valid;
        }


        /// <summary>
        /// Builds the folder used to store keys in common-file mode. An empty setting gives the
        /// bare product name, which is a relative path.
        /// </summary>
        internal string GetStoreKeysFolder()
        {
            string folderPath = StoreKeysCommonDataFolder;
            if (string.IsNullOrEmpty(folderPath))
            {
                folderPath = ProductName;
            }
            else
            {
                // Tokens are matched case-insensitively and replaced before environment variables
                // are expanded. For example, "%AppData%\%ProductName%" with ProductName "Demo"
                // becomes "%AppData%\Demo" and is then expanded. A null ProductName or GUID
                // removes its token.
                folderPath = Regex.Replace(folderPath, ("%ProductName%"), (((ProductName == null) ? ("") : (ProductName))), RegexOptions.IgnoreCase);
                folderPath = Regex.Replace(folderPath, ("%Guid%"), (((GUID == null) ? ("") : (GUID))), RegexOptions.IgnoreCase);
                folderPath = Environment.ExpandEnvironmentVariables(folderPath);
            }

            return folderPath;
        }

        /// <summary>
        /// The same token and expansion rules apply as in GetStoreKeysFolder. An empty setting
        /// gives "license.txt".
        /// </summary>
        internal string GetStoreKeysFilename()
        {
            string filename = StoreKeysCommonDataFilename;
            if (string.IsNullOrEmpty(filename))
            {
                filename = "license.txt";
            }
            else
            {
                filename = Regex.Replace(filename, ("%ProductName%"), (((ProductName == null) ? ("") : (ProductName))), RegexOptions.IgnoreCase);
                filename = Regex.Replace(filename, ("%Guid%"), (((GUID == null) ? ("") : (GUID))), RegexOptions.IgnoreCase);
                filename = Environment.ExpandEnvironmentVariables(filename);
            }

            return filename;
        }


        /// <summary>
        /// Inserts prefix between the name and the extension. For example, "license.txt" with
        /// prefix "bak" gives "license.bak.txt", and "license" gives "license.bak". Any directory
        /// part in the configured filename is dropped.
        /// </summary>
        internal string GetSuffixedFilename(string prefix)
        {
            string filename = GetStoreKeysFilename();
            string extension = System.IO.Path.GetExtension(filename);
            return System.IO.Path.GetFileNameWithoutExtension(filename) + "." + prefix + extension;
        }


        /// <summary>
        /// Returns the element's text whenever the element exists, even if the text is empty.
        /// fallback is used only when the element is missing or the lookup throws.
        /// </summary>
        private string GetStringSetting(XmlNamespaceManager nsmgr, XmlNode start, string entry, string fallback)
        {
            try
            {
                XmlNode xn = start.SelectSingleNode(("x:" + entry), nsmgr);
                if (xn != null)
                {
                    return xn.InnerText;
                }
            }
            catch
            {
            }
            return fallback;
        }

        /// <summary>
        /// A present element whose text Convert.ToBoolean rejects returns fallback, the same as a
        /// missing element.
        /// </summary>
        private bool GetBoolSetting(XmlNamespaceManager nsmgr, XmlNode start, string entry, bool fallback)
        {
            try
            {
                XmlNode xn = start.SelectSingleNode(("x:" + entry), nsmgr);
                if (xn != null)
                {
                    return Convert.ToBoolean(xn.InnerText);
                }
            }
            catch
            {
            }
            return fallback;
        }

        /// <summary>
        /// Non-integer or overflowing text returns fallback, the same as a missing element.
        /// </summary>
        private int GetIntSetting(XmlNamespaceManager nsmgr, XmlNode start, string entry, int fallback)
        {
            try
            {
                XmlNode xn = start.SelectSingleNode(("x:" + entry), nsmgr);
                if (xn != null)
                {
                    return Convert.ToInt32(xn.InnerText);
                }
            }
            catch
            {
            }
            return fallback;
        }
        #endregion

        #region Public Methods (1) 

        /// <summary>
        /// Gets the FloatingLicenseLocation property from the server license.
        /// </summary>
        /// <param name="webServiceUrl">The Uri to the web service.</param>
        /// <param name="activationKey">The activation key of the license.</param>        
        /// <param name="location">The floating license location returned by the server.</param>         
        /// <param name="message">If the method returns false, the message will contain a failure reason detailing the problem.</param>
        /// <returns>Returns true if the location was retrieved, otherwise returns false.</returns>
        public bool GetFloatingLicenseLocation(string webServiceUrl, string activationKey, out string location, out string message)
        {
            bool valid = false;
            message = string.Empty;
            location = string.Empty;
            // DisplayNagDialog and EnsureProfessionalApiAllowed run outside the try, so anything
            // they throw reaches the caller rather than being turned into a failure message.
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);
            string xmlResponse = string.Empty;
            try
            {
                // Dashes are removed before trimming, and the cleaned key is what gets encrypted.
                // A null activationKey throws here. Only WebException is handled below, so that
                // exception reaches the caller.
                activationKey = activationKey.Replace(("-"), (""));
                activationKey = activationKey.Trim();

                string encryptedParameters = this.wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                // Both transports return the same XML result string, which ParseResults reads
                // afterwards.
                if (UseNetCoreServer(webServiceUrl))
                {
                    xmlResponse = QlmLicenseWebServiceExtensions.GetFloatingLicenseLocation(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, ref location);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    xmlResponse = service.GetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, encryptedParameters).Result.result;
                }
            }
            catch (WebException ex)
            {
                // A failed call is turned into an error response. That response still goes through
                // ParseResults, which fills message.
                xmlResponse = ConstructErrorResponse(Resources.GetStringWebServiceCallFailed, ex, webServiceUrl);
            }

            try
            {
                ILicenseInfo li = new LicenseInfo();
                if (ParseResults(xmlResponse, ref li, ref message) == true)
                {
                    // location is set only when ParseResults succeeds. Otherwise it stays empty.
                    location = li.FloatingLicenseLocation;
                    valid = true;
                }
            }
            catch (Exception ex)
            {
                message = string.Format(Resources.GetStringParseResultsFailed, ex.Message);
            }

            return valid;

        }

        /// <summary>
        /// Only the activation key is encrypted. location is sent as given. Success is whatever
        /// ParseResults reports, and its message is discarded, so callers must inspect response
        /// instead.
        /// </summary>
        public bool SetFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                activationKey = activationKey.Replace(("-"), (""));
                activationKey = activationKey.Trim();

                string encryptedParameters = this.wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SetFloatingLicenseLocation(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, location);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.SetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, encryptedParameters, location).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.GetStringWebServiceCallFailed, ex, webServiceUrl);
            }

            ILicenseInfo li = new LicenseInfo();
            string errorMessage = string.Empty;
            return ParseResults(response, ref li, ref errorMessage);
        }

        /// <summary>
        /// Downloads the requested server property with the specified name. If an error occurs, the response will contain a description of the error. This is a simplified method. For additional control please use the alternative GetServerProperty() method.
        /// </summary>
        /// <param name="webServiceUrl">The Uri to the web service.</param>
        /// <param name="property">The name of the requested property.</param>
        /// <param name="response">If an error occurs, the response will contain a description of the error.</param>
        /// <returns>Returns the value of the property.</returns>
        public string GetServerProperty(string webServiceUrl, string property, out string response)
        {
            // An empty category makes the server search all categories.
            return GetServerProperty(webServiceUrl, string.Empty, property, out response);
        }



        /// <summary>
        /// Downloads a property belonging to the specified category. Categories are defined in QLM Manager. Property names must be unique.
        /// </summary>
        /// <param name="webServiceUrl">The Uri to the web service.</param>
        /// <param name="category">The category that the requested property is stored in. Categories are defined in QLM Manager under Server Settings. If an empty category is specified all categories are searched.</param>
        /// <param name="property">The name of the requested property.</param>
        /// <param name="response">If an error occurs, the response will contain a description of the error.</param>
        /// <returns>Returns the value of the property.</returns>
        public string GetServerProperty(string webServiceUrl, string category, string property, out string response)
        {
            response = string.Empty;
            string value = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // Only the property name is encrypted, with the communication key. The category is
                // sent as given.
                string encryptedParameters = this.wsUtils.EncryptString(property, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetServerPropertyEx(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, category, ref value);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetServerPropertyExRequest QlmAspService_GetServerPropertyExRequest = new QlmAspService.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, encryptedParameters, category);
                    QlmAspService.GetServerPropertyExResponse QlmAspService_GetServerPropertyExResponse = service.GetServerPropertyExAsync(QlmAspService_GetServerPropertyExRequest).Result;
                    response = QlmAspService_GetServerPropertyExResponse.result;
                    value = QlmAspService_GetServerPropertyExResponse.value;


                }
            }
            catch (Exception ex)
            {
                response = ConstructConnectionErrorResponse(Resources.GetStringWebServiceCallFailed, ex, webServiceUrl);
            }

            return value;
        }

        /// <summary>
        /// Downloads the requested server property with the specified name. If an error occurs, the response will contain a description of the error.
        /// </summary>
        /// <param name="webServiceUrl">The Uri to the web service.</param>
        /// <param name="category">The category that the requested property is stored in. Categories are defined in QLM Manager under Server Settings. If an empty category is specified all categories are searched.</param>
        /// <param name="property">The name of the requested property.</param>
        /// <param name="response">If an error occurs, the response will contain a description of the error.</param>
        /// <returns>Returns the value of the property.</returns>
        public string GetServerPropertyEx(string webServiceUrl, string category, string property, out string response)
        {
            // This sends the same request as the four-argument GetServerProperty and handles
            // results the same way.
            response = string.Empty;
            string value = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedParameters = this.wsUtils.EncryptString(property, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetServerPropertyEx(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, category, ref value);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetServerPropertyExRequest QlmAspService_GetServerPropertyExRequest = new QlmAspService.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, encryptedParameters, category);

                    QlmAspService.GetServerPropertyExResponse QlmAspService_GetServerPropertyExResponse = service.GetServerPropertyExAsync(QlmAspService_GetServerPropertyExRequest).Result;
                    response = QlmAspService_GetServerPropertyExResponse.result;
                    value = QlmAspService_GetServerPropertyExResponse.value;
                }
            }
            catch (Exception ex)
            {
                response = ConstructConnectionErrorResponse(Resources.GetStringWebServiceCallFailed, ex, webServiceUrl);
            }

            return value;
        }



        /// <summary>
        /// Downloads the requested server properties. If an error occurs, the response will contain a description of the error.
        /// </summary>
        /// <param name="webServiceUrl">The Uri to the web service.</param>
        /// <param name="filter">The filter that defines which records to include. Eg: "FullPath like '%Bin%' and Name <> 'abc'". Specify an empty string to download all server properties.</param>
        /// <param name="dataSet">Receives the requested data.</param>
        /// <param name="response">If an error occurs, the response will contain a description of the error.</param>
        public void GetServerProperties(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // A non-empty filter is turned into a clause before encryption. For example, "Name
                // <> 'abc'" is sent as " where Name <> 'abc'". An empty filter is sent as it is.
                if (string.IsNullOrEmpty(filter) == false)
                    filter = " where " + filter;

                // Server-property administration calls are encrypted with AdminEncryptionKey, not
                // the communication key. The upload and set methods below do the same.
                string encryptedParameters = this.wsUtils.EncryptString(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadServerProperties(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // On this transport, dataSet is sent with the request and then replaced by the
                    // server's dataSet.
                    QlmAspService.DownloadServerPropertiesRequest QlmAspService_DownloadServerPropertiesRequest = new QlmAspService.DownloadServerPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedParameters, dataSet);
                    QlmAspService.DownloadServerPropertiesResponse qlmAspService_DownloadServerProperties = service.DownloadServerPropertiesAsync(QlmAspService_DownloadServerPropertiesRequest).Result;
                    response = qlmAspService_DownloadServerProperties.result;
                    dataSet = qlmAspService_DownloadServerProperties.dataSet;
                }

            }
            catch (Exception ex)
            {
                response = ConstructConnectionErrorResponse(Resources.GetStringWebServiceCallFailed, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue when the server provides no date or the call fails with a
        /// WebException. response carries the server or error text.
        /// </summary>
        public DateTime GetSubscriptionExpiryDate(string webServiceUrl, string activationKey, string computerKey, out string response)
        {
            response = string.Empty;
            DateTime expiryDate = DateTime.MinValue;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // The two keys are encrypted separately and sent as two parameters.
                string encryptedActivationKey = this.wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                string encryptedComputerKey = this.wsUtils.EncryptString(computerKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetSubscriptionExpiryDate(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, encryptedComputerKey, ref expiryDate);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetSubscriptionExpiryDateRequest QlmAspService_GetSubscriptionExpiryDateRequest = new QlmAspService.GetSubscriptionExpiryDateRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, encryptedComputerKey);

                    QlmAspService.GetSubscriptionExpiryDateResponse QlmAspService_GetSubscriptionExpiryDateResponse = service.GetSubscriptionExpiryDateAsync(QlmAspService_GetSubscriptionExpiryDateRequest).Result;
                    // On this transport, the result text is in the response field rather than in
                    // result.
                    response = QlmAspService_GetSubscriptionExpiryDateResponse.response;
                    expiryDate = QlmAspService_GetSubscriptionExpiryDateResponse.subscriptionExpiryDate;
                }


            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.GetStringWebServiceCallFailed, ex, webServiceUrl);
            }

            return expiryDate;
        }

        /// <summary>
        /// Uploads server properties to the server.  If the method returns false, errorMessage will contain a description of the error.
        /// </summary>
        /// <param name="webServiceUrl">The Uri to the web service.</param>
        /// <param name="propertiesXml">The xml containing server properties to upload.</param>
        /// <param name="errorMessage">If the method returns false, errorMessage will contain a description of the error.</param>
        /// <returns>Returns true if no error occurred, otherwise returns false.</returns>
        public bool UploadServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            string response = string.Empty;

            try
            {
                string encryptedParameters = this.wsUtils.EncryptString(propertiesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UploadServerProperties(this, GetWebServiceUrl(webServiceUrl), encryptedParameters);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.UploadServerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedParameters).Result.result;
                }

            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.GetStringWebServiceCallFailed, ex, webServiceUrl);
            }

            ILicenseInfo li = new LicenseInfo();
            // errorMessage is cleared again so that it reflects only what ParseResults reports.
            errorMessage = string.Empty;

            if (ParseResults(response, ref li, ref errorMessage))
                return true;

            return false;
        }

        /// <summary>
        /// Uploads server properties to the server which can be used by features at runtime (eg: license properties).  If the method returns false, errorMessage will contain a description of the error.
        /// </summary>
        /// <param name="webServiceUrl">The Uri to the web service.</param>
        /// <param name="propertiesXml">The xml containing server properties to upload.</param>
        /// <param name="errorMessage">If the method returns false, errorMessage will contain a description of the error.</param>
        /// <returns>Returns true if no error occurred, otherwise returns false.</returns>
        public bool UploadServerPropertiesEx(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            string response = string.Empty;

            try
            {
                string encryptedParameters = this.wsUtils.EncryptString(propertiesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UploadServerPropertiesEx(this, GetWebServiceUrl(webServiceUrl), encryptedParameters);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.UploadServerPropertiesExAsync(QlmWebServiceUtils.soapExtension, encryptedParameters).Result.result;
                }

            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.GetStringWebServiceCallFailed, ex, webServiceUrl);
            }

            ILicenseInfo li = new LicenseInfo();
            errorMessage = string.Empty;

            if (ParseResults(response, ref li, ref errorMessage))
                return true;

            return false;
        }

        /// <summary>
        /// Sets server properties at the server using the specified xml. The format of the xml is expected to conform to standard QLM server property format.
        /// </summary>
        /// <param name="webServiceUrl">The Uri to the web service.</param>
        /// <param name="propertiesXml">The xml containing the server properties.</param>
        /// <param name="errorMessage">If the method returns false, the errorMessage will contain a description of the error.</param>
        /// <returns>Returns true if no error occurred, otherwise returns false.</returns>
        public bool SetServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            string response = string.Empty;

            try
            {
                string encryptedParameters = this.wsUtils.EncryptString(propertiesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SetServerProperties(this, GetWebServiceUrl(webServiceUrl), encryptedParameters);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.SetServerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedParameters).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.GetStringWebServiceCallFailed, ex, webServiceUrl);
            }

            ILicenseInfo li = new LicenseInfo();
            errorMessage = string.Empty;

            if (ParseResults(response, ref li, ref errorMessage))
                return true;

            return false;
        }

        /// <summary>
        /// Sets a server property at the server using the specified name and value pair.
        /// </summary>
        /// <param name="webServiceUrl">The Uri to the web service.</param>
        /// <param name="category">The category of the property.</param>
        /// <param name="name">The name of the property to define or update.</param>
        /// <param name="value">The value of the server property to define or update.</param>
        /// <returns>Returns true if no error occurred, otherwise returns false.</returns>
        public bool SetServerProperty(string webServiceUrl, string category, string name, string value)
        {
            // Returns false on any failure. The error text is only logged and is not given back to
            // the caller.
            bool valid = false;

            string errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                // Unlike the other methods, DisplayNagDialog and EnsureProfessionalApiAllowed run
                // inside the try here. Anything they throw is logged and turned into a false
                // result.
                DisplayNagDialog();

                EnsureProfessionalApiAllowed(webServiceUrl);

                try
                {
                    // Only the property name is encrypted. category and value are sent as given.
                    string encryptedParameters = this.wsUtils.EncryptString(name, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.SetServerProperty(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, category, value);
                    }
                    else
                    {
                        QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        response = service.SetServerPropertyAsync(QlmWebServiceUtils.soapExtension, encryptedParameters, category, value).Result.result;
                    }

                    ILicenseInfo li = new LicenseInfo();
                    errorMessage = string.Empty;

                    valid = ParseResults(response, ref li, ref errorMessage);
                }
                catch (WebException ex)
                {
                    errorMessage = ConstructErrorResponse(Resources.GetStringWebServiceCallFailed, ex, webServiceUrl);
                    LogEvent(4, 145, THIS_MODULE, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(4, 150, THIS_MODULE, errorMessage);
            }

            return valid;
        }


        ///<summary>Validates the license server-side using the specified parameters. Returns true if the license was validated; false otherwise.</summary>
        ///<param name="webServiceUrl">The Uri to the web service (used for automatic license activation).</param>
        ///<param name="activationKey">The activation key used to check if the license was previously activated before.</param>
        ///<param name="computerKey">The computer license key obtained from DoRegistryCheck().</param>
        ///<param name="computerID">A string that uniquely identifies this user's machine.</param>
        ///<param name="errorCode">Returns the server error code if the returned method is false.</param>
        public bool ValidateLicenseOnServer(string webServiceUrl, string activationKey, string computerKey, string computerID, out EServerErrorCode errorCode, out string returnMsg)
        {
            // Uses the local machine name and asks the server to reactivate the license
            // automatically when possible.
            return ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID, Environment.MachineName, true, out errorCode, out returnMsg);
        }

        ///<summary>
        ///Validates the license server-side using the specified parameters. Returns true if the license was validated; false otherwise.
        ///</summary>
        ///<param name="webServiceUrl">The Uri to the web service (used for automatic license activation).</param>
        ///<param name="activationKey">The activation key used to check if the license was previously activated before.</param>
        ///<param name="computerKey">The computer license key obtained from DoRegistryCheck().</param>
        ///<param name="computerID">A string that uniquely identifies this user's machine.</param>
        ///<param name="computerName">The name of this user's machine (computer name by default).</param>
        ///<param name="autoReactivate">Tells the server to try and activate the license automatically if the activationKey specified is valid and unactivated.</param>
        ///<param name="errorCode">Returns the server error code if the returned method is false.</param>
        public bool ValidateLicenseOnServerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg)
        {
            // The filled LicenseInfo is discarded. Use ValidateLicenseOnServerEx3 when the caller
            // needs it.
            ILicenseInfo licenseInfo = new LicenseInfo();
            return ValidateLicenseOnServerEx2(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref licenseInfo, out errorCode, out returnMsg);
        }

        /// <summary>
        /// Returns the LicenseInfo even when validation fails. The success flag is delivered
        /// through result.
        /// </summary>
        public ILicenseInfo ValidateLicenseOnServerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg, out bool result)
        {
            ILicenseInfo licenseInfo = new LicenseInfo();
            result = ValidateLicenseOnServerEx2(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref licenseInfo, out errorCode, out returnMsg);
            return licenseInfo;
        }

        /// <summary>
        /// Records the offline day count together with the date it was recorded. Failures are only
        /// logged.
        /// </summary>
        public void StoreDaysOffline(int daysOffline)
        {
            try
            {
                bool valid;
                bool stored;
                string errorMessage;

                DateTime currentDate;
                // DateTime.MinValue means no simulated date is set, so the real clock is used.
                if (SimulatedDateTime != DateTime.MinValue)
                {
                    currentDate = SimulatedDateTime;
                }
                else
                {
                    currentDate = DateTime.Now;
                }

                LogEvent(4, 560, THIS_MODULE, ("StoreDaysOffline - Storing DaysOffline using current date: " + currentDate.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)));
                // Both values are stored under "DO": slot 0 holds the day count and slot 1 holds
                // the date. The status outputs from the first call are overwritten by the second
                // call and are never checked.
                StoreCookie(daysOffline.ToString(), "DO", 0, out valid, out stored, out errorMessage);
                StoreCookie(currentDate.ToString(DATE_FORMAT), "DO", 1, out valid, out stored, out errorMessage);

                LogEvent(4, 565, THIS_MODULE, ("StoreDaysOffline - Stored DaysOffline: " + daysOffline + ", currentDate: " + currentDate.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)));

            }
            catch (Exception ex)
            {
                LogEvent(1, 535, THIS_MODULE, ("StoreDaysOffline Error: " + ex.Message));
            }

        }

        #endregion
    }
