using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{

		/// <summary>
		/// Every step runs inside one try block. Any exception, such as a missing QlmProductName
		/// attribute, a missing EQlmProductID element or a non-numeric version, is only logged at
		/// level 1. Loading then stops, so settings assigned before the failure keep their new
		/// values and later ones keep their previous values. Nothing is rethrown to the caller.
		/// </summary>
		public void LoadSettings(System.Xml.XmlDocument doc)
		{
			try
			{
				LogEvent(4, 325, THIS_MODULE, $"Started loading settings file");

				System.Xml.XmlNode root = doc.DocumentElement;
				// If the attribute is absent, Attributes returns null and .Value throws, so
				// nothing after this line is loaded.
				string qlmProductName = root.Attributes["QlmProductName"].Value;
				System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
				// All lookups use the "x" prefix bound to the root's namespace, including those in
				// the GetStringSetting, GetBoolSetting and GetIntSetting helpers. Elements in
				// another namespace are not found.
				nsmgr.AddNamespace("x", root.NamespaceURI);
				System.Xml.XmlNode productIDNode = root.SelectSingleNode("x:EQlmProductID", nsmgr);
				// Elements whose names start with E pass through IsLangResource.SetResource with
				// the locale resource and encryptionEncoding before use. Other elements are read
				// as plain text. Here the converted text must be an integer, otherwise
				// Convert.ToInt32 throws and loading stops.
				string productIDAsString = IsLangResource.SetResource(productIDNode.InnerText, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), encryptionEncoding);
				int productID = Convert.ToInt32(productIDAsString);

				LogEvent(4, 335, THIS_MODULE, $"Loaded Product ID: {productID}");

				System.Xml.XmlNode majorVersionNode = root.SelectSingleNode("x:QlmMajorVersion", nsmgr);
				// A missing QlmMajorVersion or QlmMinorVersion element gives a null node, and
				// InnerText then throws, which ends loading.
				string majorVersionAsString = majorVersionNode.InnerText;
				int qlmMajorVersion = Convert.ToInt32(majorVersionAsString);

				System.Xml.XmlNode minorVersionNode = root.SelectSingleNode("x:QlmMinorVersion", nsmgr);
				string minorVersionAsString = minorVersionNode.InnerText;
				int qlmMinorVersion = Convert.ToInt32(minorVersionAsString);

				LogEvent(4, 340, THIS_MODULE, $"Loaded Major/Minor Version: {qlmMajorVersion}.{qlmMinorVersion}");

				string encKey = GetStringSetting(nsmgr, root, "EQlmEncryptionKey", string.Empty);
				// An absent or empty key skips the conversion, so an empty string reaches
				// DefineProduct.
				if (!string.IsNullOrEmpty(encKey))
				{
					encKey = IsLangResource.SetResource(encKey, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), encryptionEncoding);
				}

				LogEvent(4, 345, THIS_MODULE, $"Loaded EncKey");

				string guidString = GetStringSetting(nsmgr, root, "EQlmGUID", string.Empty);
				// Unlike the key above, the GUID is converted even when the element is absent and
				// the value is the empty default.
				guidString = IsLangResource.SetResource(guidString, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), encryptionEncoding);

				LogEvent(4, 350, THIS_MODULE, $"Loaded Guid: {guidString}");

				// DefineProduct runs only if the product ID and both version numbers were read
				// without an exception. Any earlier failure leaves the product undefined.
				DefineProduct(productID, qlmProductName, qlmMajorVersion, qlmMinorVersion, encKey, guidString);
				

				PublicKey = GetLocalizedNodeValue(nsmgr, root, "EQlmCP", "QlmPublicKey");
				// The empty second argument is passed as given to GetLocalizedNodeValue.
				PreviousPublicKeys = GetLocalizedNodeValue(nsmgr, root, "EQlmPCP", ""); //sometimes product need to update the public key and keep track of previous ones when existing alrady issued keys were encrypted with older keys

				string floatingDbPassword = GetStringSetting(nsmgr, root, "EQlmFloatingDbPassword", string.Empty);
				// FloatingDbPassword is assigned only for a non-empty element, so an absent
				// element leaves any previous value in place.
				if (!string.IsNullOrEmpty(floatingDbPassword))
				{
					FloatingDbPassword = IsLangResource.SetResource(floatingDbPassword, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), encryptionEncoding);
				}

				LogEvent(4, 360, THIS_MODULE, $"Loaded Floating Db Pwd");

				System.Xml.XmlNode storeKeysOptionsNode = root.SelectSingleNode("x:QlmStoreKeysOptions", nsmgr);
				if (storeKeysOptionsNode != null)
				{
					string storeKeysOptionsAsString = storeKeysOptionsNode.InnerText;
					if (!string.IsNullOrEmpty(storeKeysOptionsAsString))
					{
						try
						{
							// Enum.Parse here is case-sensitive. It accepts a member name or a
							// numeric string, and a numeric string is accepted even when it
							// matches no named member. Any other text falls back to
							// EStoreKeysPerUser. An absent or empty element leaves
							// StoreKeysOptions unchanged.
							StoreKeysOptions = (EStoreKeysOptions)Enum.Parse(typeof(EStoreKeysOptions), storeKeysOptionsAsString);

							LogEvent(4, 365, THIS_MODULE, $"Loaded StoreKeys Options: {StoreKeysOptions.ToString()}");
						}
						catch (Exception)
						{
							StoreKeysOptions = EStoreKeysOptions.EStoreKeysPerUser;
						}

					}
				}

				System.Xml.XmlNode storeKeysLocationNode = root.SelectSingleNode("x:QlmStoreKeysLocation", nsmgr);
				if (storeKeysLocationNode != null)
				{
					string storeKeysLocationAsString = storeKeysLocationNode.InnerText;
					if (!string.IsNullOrEmpty(storeKeysLocationAsString))
					{
						try
						{
							// Text that fails to parse falls back to EFileCommonData. An absent or
							// empty element leaves StoreKeysLocation unchanged.
							StoreKeysLocation = (EStoreKeysTo)Enum.Parse(typeof(EStoreKeysTo), storeKeysLocationAsString);

							LogEvent(4, 370, THIS_MODULE, $"Loaded StoreKeys Location: {StoreKeysLocation.ToString()}");
						}
						catch
						{
							StoreKeysLocation = EStoreKeysTo.EFileCommonData;
						}
					}
				}

				System.Xml.XmlNode netProtocolNode = root.SelectSingleNode("x:QlmCommunicationProtocolType", nsmgr);
				if (netProtocolNode != null)
				{
					string netProtocolNodeAsString = netProtocolNode.InnerText;
					if (!string.IsNullOrEmpty(netProtocolNodeAsString))
					{
						try
						{
							// Zero and non-numeric text are both ignored, so
							// communicationProtocolType keeps its current value.
							int netValue = Convert.ToInt32(netProtocolNodeAsString);
							if (netValue != 0)
							{
								this.communicationProtocolType = netValue;
							}
						}
						catch
						{
						}
					}
				}

				System.Xml.XmlNode commonDataFolderNode = root.SelectSingleNode("x:QlmStoreKeysCommonDataFolder", nsmgr);
				if (commonDataFolderNode != null)
				{
					// An element that is present but empty stores an empty string, which
					// GetStoreKeysCommonDataFolderPath treats as "use ProductName".
					StoreKeysCommonDataFolder = commonDataFolderNode.InnerText;
				}

				System.Xml.XmlNode commonFilenameNode = root.SelectSingleNode("x:QlmStoreKeysCommonDataFilename", nsmgr);
				if (commonFilenameNode != null)
				{
					StoreKeysCommonDataFilename = commonFilenameNode.InnerText;
				}

				// EQlmCommunicationEncryptionKey takes precedence.
				// EQlmWebCommunicationEncryptionKey is read only when the first element is absent
				// altogether. A first element that is present but converts to empty leaves
				// CommunicationEncryptionKey unchanged and does not consult the second.
				commonFilenameNode = root.SelectSingleNode("x:EQlmCommunicationEncryptionKey", nsmgr);
				if (commonFilenameNode != null)
				{
					string comEncKeyAsString = IsLangResource.SetResource(commonFilenameNode.InnerText, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), encryptionEncoding);
					if (!string.IsNullOrEmpty(comEncKeyAsString))
					{
						CommunicationEncryptionKey = comEncKeyAsString;
					}
				}
				else
				{
					commonFilenameNode = root.SelectSingleNode("x:EQlmWebCommunicationEncryptionKey", nsmgr);
					if (commonFilenameNode != null)
					{
						string comEncKeyAsString = IsLangResource.SetResource(commonFilenameNode.InnerText, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), encryptionEncoding);
						if (!string.IsNullOrEmpty(comEncKeyAsString))
						{
							CommunicationEncryptionKey = comEncKeyAsString;
						}
					}
				}

				// QlmLicenseServerUrl is used only when QlmWebServiceUrl is absent or empty.
				DefaultWebServiceUrl = GetStringSetting(nsmgr, root, "QlmWebServiceUrl", string.Empty);
				if (string.IsNullOrEmpty(defaultWebServiceUrl))
				{
					DefaultWebServiceUrl = GetStringSetting(nsmgr, root, "QlmLicenseServerUrl", string.Empty);
				}

				RedirectorUrl = GetStringSetting(nsmgr, root, "QlmRedirectorUrl", string.Empty);

				// A non-empty QlmRedirectorUrl is the only thing that turns EnableDRSite on. An
				// absent or empty one turns it off.
				EnableDRSite = !string.IsNullOrEmpty(RedirectorUrl);

				System.Xml.XmlNode favorMachineKeyNode = root.SelectSingleNode("x:QlmFavorMachineLevelLicenseKey", nsmgr);
				if (favorMachineKeyNode != null)
				{
					string favorMachineKeyAsString = favorMachineKeyNode.InnerText;
					if (!string.IsNullOrEmpty(favorMachineKeyAsString))
					{
						// Convert.ToBoolean accepts "True" or "False" in any letter case. Any
						// other text throws outside the inner handlers, which stops loading of
						// every later setting.
						FavorMachineLevelLicenseKey = Convert.ToBoolean(favorMachineKeyAsString);
					}
				}

				// The GetXSetting helpers return the default when the element is absent or its
				// text fails to convert. A present but empty element yields an empty string from
				// GetStringSetting. For GetBoolSetting and GetIntSetting, the same empty element
				// fails to convert, so they return the default.
				EvaluationLicenseKey = GetStringSetting(nsmgr, root, "QlmEvaluationLicenseKey", String.Empty);

				EvaluationPerUser = GetBoolSetting(nsmgr, root, "QlmEvaluationPerUser", true);

				// The QlmValidateCertificate element drives the validateIntegrity field.
				validateIntegrity = GetBoolSetting(nsmgr, root, "QlmValidateCertificate", true);
				EnableMultibyte = GetBoolSetting(nsmgr, root, "QlmEnableMultiByte", true);
				ExpiryDateRoundHoursUp = GetBoolSetting(nsmgr, root, "QlmExpiryDateRoundHoursUp", false);

				EnableClientLanguageDetection = GetBoolSetting(nsmgr, root, "QlmEnableClientLanguageDetection", false);

				EnableSoapExtension = GetBoolSetting(nsmgr, root, "QlmEnableSoapExtension", true);

				LimitTerminalServerInstances = GetBoolSetting(nsmgr, root, "QlmLimitTerminalServerInstances", false);

				Version = GetStringSetting(nsmgr, root, "QlmVersion", QLM_ENGINE_VERSION);

				OverrideKeyStoreRegistry = GetStringSetting(nsmgr, root, "QlmOverrideKeyStoreRegistry", String.Empty);
				ValidateOnServer = GetBoolSetting(nsmgr, root, "QlmValidateLicenseOnServer", false);
				// A value of -1 marks "not set". CheckInternetConnectivity, for example, replaces
				// a Timeout of -1 with 2000 ms.
				MaxServerSideValidationFrequency = GetIntSetting(nsmgr, root, "QlmMaxServerSideValidationFrequency", -1);
				RsaPublicKey = GetStringSetting(nsmgr, root, "QlmRSAPublicKey", String.Empty);
				PreviousRsaPublicKeys = GetStringSetting(nsmgr, root, "QlmPreviousRSAPublicKeys", String.Empty); //sometimes product need to update the public key and keep track of previous ones when existing alrady issued keys were encrypted with older keys

				PublishAnalytics = GetBoolSetting(nsmgr, root, "QlmEnableAnalytics", false);
				DownloadLicenseFile = GetBoolSetting(nsmgr, root, "QlmDownloadLicenseFile", false);
				DownloadProductProperties = GetBoolSetting(nsmgr, root, "QlmDownloadProductProperties", false);
				ApplicationVersion = GetStringSetting(nsmgr, root, "QlmApplicationVersion", "");
				Timeout = GetIntSetting(nsmgr, root, "QlmTimeout", -1);

				AllowGenericKeys = GetBoolSetting(nsmgr, root, "QlmAllowGenericKeys", false);
				MaxDaysOffline = GetIntSetting(nsmgr, root, "QlmMaxDaysOffline", -1);

				MaxDaysOfflineDuringTrial = GetIntSetting(nsmgr, root, "QlmMaxDaysOfflineDuringTrial", -1);
				MaxDaysOfflineTimerEnabled = GetBoolSetting(nsmgr, root, "QlmMaxDaysOfflineTimerEnabled", false);

				LicenseBindingPerFeature = GetStringSetting(nsmgr, root, "QlmLicenseBindingPerFeature", "");

				// Unparsable text falls back to ExitApp, the same value used when the element is
				// absent.
				string offlinePeriodExceededActionAsString = GetStringSetting(nsmgr, root, "QlmOfflinePeriodExceededAction", "ExitApp");
				try
				{
					OfflinePeriodExceededAction = (EOfflinePeriodExceededAction)Enum.Parse(typeof(EOfflinePeriodExceededAction), offlinePeriodExceededActionAsString);
				}
				catch (Exception)
				{
					OfflinePeriodExceededAction = EOfflinePeriodExceededAction.ExitApp;
				}

				// An absent element yields "ComputerName". Text that is present but unparsable
				// yields QlmUniqueSystemIdentifier1 instead, so the two cases end with different
				// bindings.
				string licenseBindingAsString = GetStringSetting(nsmgr, root, "QlmLicenseBinding", "ComputerName");
				try
				{
					LicenseBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), licenseBindingAsString);
				}
				catch (Exception)
				{
					LicenseBinding = ELicenseBinding.QlmUniqueSystemIdentifier1; //default binding set on May/2010
				}

				// The default true selects RSA. Only an explicit false selects DES.
				if (GetBoolSetting(nsmgr, root, "QlmEncryptLicenseKeysInStore", true))
				{
					EncryptionAlgorithm = QlmEncryptionAlgorigthm.RSA;
				}
				else
				{
					EncryptionAlgorithm = QlmEncryptionAlgorigthm.DES;
				}

				string floatingLicenseMaxOfflineDurationAsString = GetStringSetting(nsmgr, root, "EFloatingLicenseMaxOfflineDuration", "");
				if (!string.IsNullOrEmpty(floatingLicenseMaxOfflineDurationAsString))
				{
					floatingLicenseMaxOfflineDurationAsString = IsLangResource.SetResource(floatingLicenseMaxOfflineDurationAsString, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), encryptionEncoding);
					// The value 24 is used only when the converted text is not an integer. An
					// absent or empty element leaves FloatingLicenseMaxOfflineDuration unchanged.
					int floatingLicenseMaxOfflineDuration = 24;
					try
					{
						floatingLicenseMaxOfflineDuration = Convert.ToInt32(floatingLicenseMaxOfflineDurationAsString);
					}
					catch
					{
					}

					FloatingLicenseMaxOfflineDuration = floatingLicenseMaxOfflineDuration;
				}

				UniqueSystemIdentifierExceptions = GetStringSetting(nsmgr, root, "QlmUniqueSystemIdentifierExceptions", string.Empty);
				LicenseFilePath = GetStringSetting(nsmgr, root, "QlmLicenseFilePath", string.Empty);
				ProductPropertiesFilePath = GetStringSetting(nsmgr, root, "QlmProductPropertiesPath", string.Empty);

				LogEvent(4, 400, THIS_MODULE, $"Finished loading settings file");

			}
			catch (Exception ex)
			{
				LogEvent(1, 60, THIS_MODULE, ex.Message);
			}

		}

		protected bool IsAspNet(string webServiceUrl)
		{
			// This always returns true, whatever URL is passed.
			bool isAsp = true; //all webservices are now asp code
			return isAsp;
		}

        /// <summary>
        /// Sends one 32-byte ping. The method returns true only for IPStatus.Success. Any other
        /// status returns false and leaves msg empty. msg is set only when an exception is thrown,
        /// and that exception is also logged at level 1.
        /// </summary>
        private bool CheckInternetConnectivity(out string msg)
        {
            bool isConnected = false;

            msg = string.Empty;

            try
            {
                using System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
                string host = "www.google.com";
                byte[] buffer = new byte[32];
                System.Net.NetworkInformation.PingOptions pingOptions = new System.Net.NetworkInformation.PingOptions();
                int timeout = this.Timeout;
                // A Timeout of -1 means "not set", so 2000 ms is used instead.
                if (timeout == -1)
                {
                    timeout = 2000;
                }

                System.Net.NetworkInformation.PingReply reply = ping.Send(host, timeout, buffer, pingOptions);
                if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    isConnected = true;
                }
            }
            catch (Exception exn)
            {
                msg = exn.Message;

                LogEvent(1, 95, THIS_MODULE, exn.Message);
            }

            return isConnected;
        }

		/// <summary>
		/// Returns ProductName when no folder is configured. Otherwise the tokens are substituted
		/// and environment variables expanded.
		/// </summary>
		internal string GetStoreKeysCommonDataFolderPath()
		{
			string folder = StoreKeysCommonDataFolder;
            if (string.IsNullOrEmpty(folder))
                {
                    //auto, use ProductName
                    folder = this.ProductName;
                }
                else
                {
                    // Tokens are matched in any letter case and replaced before environment
                    // expansion, so %ProductName% and %Guid% are never looked up as environment
                    // variables. For example, "%ProgramData%\%ProductName%" with ProductName
                    // "Demo" gives the ProgramData path followed by "\Demo". A null ProductName or
                    // GUID becomes an empty string.
                    folder = Regex.Replace(folder, "%ProductName%", (this.ProductName ?? string.Empty).Replace("$", "$$"), RegexOptions.IgnoreCase);
                    folder = Regex.Replace(folder, "%Guid%", this.GUID ?? string.Empty, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                    folder = Environment.ExpandEnvironmentVariables(folder);
                }

            return folder;
		}

		internal string GetStoreKeysCommonDataFileName()
		{
			string filename = StoreKeysCommonDataFilename;
			// An unset filename defaults to "license.txt". Configured names get the same token and
			// environment handling as the folder.
			if (string.IsNullOrEmpty(filename))
				{
					filename = "license.txt";
                }
                else
                {
                    filename = Regex.Replace(filename, "%ProductName%", (this.ProductName ?? string.Empty).Replace("$", "$$"), RegexOptions.IgnoreCase);
                    filename = Regex.Replace(filename, "%Guid%", this.GUID ?? string.Empty, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                    filename = Environment.ExpandEnvironmentVariables(filename);
                }

			return filename;
		}

		/// <summary>
		/// The suffix goes before the extension. For example, "license.txt" with "bak" gives
		/// "license.bak.txt", and a name without an extension, "license", gives "license.bak".
		/// </summary>
		internal string GetFileNameWithSuffix(string postfix)
        {
            string filename = GetStoreKeysCommonDataFileName();
            string ext = Path.GetExtension(filename);
            string file = Path.GetFileNameWithoutExtension(filename);
            filename = file + "." + postfix + ext;
            return filename;
        }

		private string GetStringSetting(System.Xml.XmlNamespaceManager nsmgr, System.Xml.XmlNode root, string key, string defaultValue)
		{
			try
			{
				System.Xml.XmlNode node = root.SelectSingleNode("x:" + key, nsmgr);
				if (node != null)
				{
					return node.InnerText;
				}
			}
			catch { }
			return defaultValue;
		}

		private bool GetBoolSetting(System.Xml.XmlNamespaceManager nsmgr, System.Xml.XmlNode root, string key, bool defaultValue)
		{
			try
			{
				System.Xml.XmlNode node = root.SelectSingleNode("x:" + key, nsmgr);
				if (node != null)
				{
					return System.Convert.ToBoolean(node.InnerText);
				}
			}
			catch { }
			return defaultValue;
		}

		private int GetIntSetting(System.Xml.XmlNamespaceManager nsmgr, System.Xml.XmlNode root, string key, int defaultValue)
		{
			try
			{
				System.Xml.XmlNode node = root.SelectSingleNode("x:" + key, nsmgr);
				if (node != null)
				{
					return System.Convert.ToInt32(node.InnerText);
				}
			}
			catch { }
			return defaultValue;
		}

 

		/// <summary>
		/// Generates a valid floating license file segregated by location. 
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="activationKey">The floating activation key e.g. 3144-F6C3-CB1B-B692-30BE-452B-DABD-6CED.</param>
		/// <param name="location">Return value location name e.g. HKBand.</param>
		/// <param name="message">Return value to indicate if there was error.</param>
		/// <returns>Trues of successful, otherwise returns false. Check message parameter for error</returns>
		public bool GetFloatingLicenseLocation(string webServiceUrl, string activationKey, out string location, out string message)
		{
			bool ok = false;
			message = string.Empty;
			location = String.Empty;
			// The nag dialog and debugger check run before any argument handling, on every call.
			this.DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			string response = string.Empty;

			try
			{
				// Dashes are removed before trimming. For example, "3144-F6C3-CB1B" becomes
				// "3144F6C3CB1B". A null key throws NullReferenceException, which the WebException
				// handler does not catch.
				activationKey = activationKey.Replace("-", "");
				activationKey = activationKey.Trim();
				string activationKeyEnc = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				// The .NET Core path goes through QlmLicenseWebServiceExtensions. The other path
				// calls the SOAP service and blocks on .Result.
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetFloatingLicenseLocation(this, GetWebServiceUrl(webServiceUrl), activationKeyEnc, ref location);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = qlmService.GetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, activationKeyEnc).Result.result;
				}

 
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.LIC_STUDIO_UNKNOWN_SERVER_ERROR, webEx, webServiceUrl);
			}

			// Parsing runs in its own try block, so a malformed response becomes a message instead
			// of an exception.
			try
			{
				ILicenseInfo licInfo = new LicenseInfo();
				// location is assigned only when ParseResults succeeds. Otherwise it stays empty.
				if (ParseResults(response, ref licInfo, ref message))
				{
					location = licInfo.FloatingLicenseLocation;
					ok = true;
				}
			}
			catch (Exception ex)
			{
				message = string.Format(Resources.LIC_OTHER_EXCEPTION_MESSAGE, ex.Message);
			}

			return ok;
		}

		/// <summary>
		/// Sets segregated location for the floating license key and Returns valid license file upon success.
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="activationKey">The floating activation key e.g. 3144-F6C3-CB1B-B692-30BE-452B-DABD-6CED.</param>
		/// <param name="location">Set to a valid location name e.g. HKBand. To clear location set location to string.empty</param>
		/// <param name="response">Return value to indicate if there was error</param>
		/// <returns>Trues of successful, otherwise returns false. Check response parameter for error</returns>
		public bool SetFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string response)
		{
			response = string.Empty;
			bool ok = false;
			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);
			try
			{
				activationKey = activationKey.Replace("-", "");
				activationKey = activationKey.Trim();
				string activationKeyEnc = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.SetFloatingLicenseLocation(this, GetWebServiceUrl(webServiceUrl), activationKeyEnc, location);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = qlmService.SetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, activationKeyEnc, location).Result.result;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.LIC_STUDIO_UNKNOWN_SERVER_ERROR, webEx, webServiceUrl);
			}

			ILicenseInfo licInfo = new LicenseInfo();
			string errMessage = string.Empty;
			// The out response carries the raw server reply. The parsed error text in errMessage
			// is not returned to the caller.
			ok = ParseResults(response, ref licInfo, ref errMessage);

			return ok;
		}

		/// <summary>
		/// Get server specified property that was sent over using UploadServerProperties
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="property">Property name to get the value</param>
		/// <param name="response">Xml string containing the Appname and Title elements with respective values</param>
		/// <returns>Xml string containing the result and error elements.</returns>
		public string GetServerProperty(string webServiceUrl, string property, out string response)
		{
			// Equivalent to calling the category overload with an empty category.
			string value = GetServerProperty(webServiceUrl, string.Empty, property, out response);
			return value;
		}

		/// <summary>
		/// Get server specified property that was sent over using UploadServerProperties
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="property">Property name to get the value</param>
		/// <param name="response">Xml string containing the Appname and Title elements with respective values</param>
		/// <returns>Xml string containing the result and error elements.</returns>
		public string GetServerProperty(string webServiceUrl, string category, string property, out string response)
		{
			response = string.Empty;
			string value = string.Empty;
			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);
			try
			{
				// The property name is encrypted with CommunicationEncryptionKey, while the upload
				// and set operations below use AdminEncryptionKey. The category is sent
				// unencrypted.
				string propertyEnc = wsUtils.BuildEncryptedArgs(property, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetServerPropertyEx(this, GetWebServiceUrl(webServiceUrl), propertyEnc, category, ref value);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = this.CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    QlmAspService.GetServerPropertyExRequest soapReq = new QlmAspService.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, propertyEnc, category);
                    QlmAspService.GetServerPropertyExResponse soapResp = qlmService.GetServerPropertyExAsync(soapReq).Result;
                    response = soapResp.result;
                    value = soapResp.value;
                }
			}
			catch (Exception webEx)
			{
				response = CreateConnectionErrorResponse(Resources.LIC_STUDIO_UNKNOWN_SERVER_ERROR, webEx, webServiceUrl);
			}

			return value;
		}

		/// <summary>
		/// Get server specified property that was sent over using UploadServerProperties
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="property">Property name to get the value</param>
		/// <param name="response">Xml string containing the Appname and Title elements with respective values</param>
		/// <returns>Xml string containing the result and error elements.</returns>
		public string GetServerPropertyEx(string webServiceUrl, string category, string property, out string response)
		{
			response = string.Empty;
			string value = string.Empty;
			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);
			try
			{
				string propertyEnc = wsUtils.BuildEncryptedArgs(property, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetServerPropertyEx(this, GetWebServiceUrl(webServiceUrl), propertyEnc, category, ref value);
				}
				else
				{
					QlmLicenseLib.QlmWebService.QlmService qlmService = this.CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
					QlmAspService.GetServerPropertyExRequest soapReq = new QlmAspService.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, propertyEnc, category);
					QlmAspService.GetServerPropertyExResponse soapResp = qlmService.GetServerPropertyExAsync(soapReq).Result;
					response = soapResp.result;
					value = soapResp.value;
				}
			}
			catch (Exception webEx)
			{
				response = CreateConnectionErrorResponse(Resources.LIC_STUDIO_UNKNOWN_SERVER_ERROR, webEx, webServiceUrl);
			}

			return value;
		}

		/// <summary>
		///  Downloads properties as DataSet (serialized Xml with base 64 encoding) from the license server.
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="dataSet">Xml string to be sent over.</param>
		/// <param name="response">Xml string containing the result and error elements.</param>
		public void GetServerProperties(string webServiceUrl, string filter, ref string dataSet, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);
			try
			{
				// A non-empty filter gets " where " prepended, for example "Name='x'" becomes "
				// where Name='x'". An empty or null filter is passed on unchanged. The filter is
				// encrypted with AdminEncryptionKey.
				if (!string.IsNullOrEmpty(filter))
				{
					filter = " where " + filter;
				}

				string filterEnc = wsUtils.BuildEncryptedArgs(filter, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // dataSet is passed by ref and replaced with the server's serialized data.
                    response = QlmLicenseWebServiceExtensions.DownloadServerProperties(this, GetWebServiceUrl(webServiceUrl), filterEnc, ref dataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = this.CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    QlmAspService.DownloadServerPropertiesRequest soapReq = new QlmAspService.DownloadServerPropertiesRequest(QlmWebServiceUtils.soapExtension, filterEnc, dataSet);
                    QlmAspService.DownloadServerPropertiesResponse soapResp = qlmService.DownloadServerPropertiesAsync(soapReq).Result;
                    response = soapResp.result;
                    dataSet = soapResp.dataSet;
                }

			}
			catch (Exception webEx)
			{
				response = CreateConnectionErrorResponse(Resources.LIC_STUDIO_UNKNOWN_SERVER_ERROR, webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Returns product subscription expiry date, if any.
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="response">Xml string containing the result, error and SubscriptionExpiryDate elements.</param>
		public DateTime GetSubscriptionExpiryDate(string webServiceUrl, string activationKey, string computerKey, out string response)
		{
			response = string.Empty;
			// DateTime.MinValue is returned when the server gives no date or the call fails with a
			// WebException.
			DateTime subscriptionExpiryDate = DateTime.MinValue;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// Unlike the floating-location calls, these keys are sent without removing dashes
				// or trimming.
				string activationKeyEnc = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				string computerKeyEnc = wsUtils.BuildEncryptedArgs(computerKey, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetSubscriptionExpiryDate(this, GetWebServiceUrl(webServiceUrl), activationKeyEnc, computerKeyEnc, ref subscriptionExpiryDate);
				}
				else
				{				
					QlmLicenseLib.QlmWebService.QlmService qlmService = this.CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
					QlmAspService.GetSubscriptionExpiryDateRequest soapReq = new QlmAspService.GetSubscriptionExpiryDateRequest(QlmWebServiceUtils.soapExtension, activationKeyEnc, computerKeyEnc);
					QlmAspService.GetSubscriptionExpiryDateResponse soapResp = qlmService.GetSubscriptionExpiryDateAsync(soapReq).Result;
					response = soapResp.response;
					subscriptionExpiryDate = soapResp.subscriptionExpiryDate;
				}

			}
			catch (WebException webEx)
			{
				response = ConstructErrorResponse(Resources.LIC_STUDIO_UNKNOWN_SERVER_ERROR, webEx, webServiceUrl);
			}

			return subscriptionExpiryDate;
		}

		/// <summary>
		///  Uploads properties as XML to the license server in the same format provided.
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="propertiesXml">Valid and well-formed XML string to be sent over.</param>
		/// <param name="errorMessage">Text message to indicate what caused the error</param>
		/// <returns>trues on success otherwise false. Use errorMessage to check the cause</returns>
		public bool UploadServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
		{
			errorMessage = string.Empty;
			this.DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			string response = string.Empty;
			try
			{
				// The properties XML is encrypted with AdminEncryptionKey, not
				// CommunicationEncryptionKey.
				string propertiesXmlEnc = wsUtils.BuildEncryptedArgs(propertiesXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UploadServerProperties(this, GetWebServiceUrl(webServiceUrl), propertiesXmlEnc);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = this.CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = qlmService.UploadServerPropertiesAsync(QlmWebServiceUtils.soapExtension, propertiesXmlEnc).Result.result;
                }
            }
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.LIC_STUDIO_UNKNOWN_SERVER_ERROR, webEx, webServiceUrl);
			}

			ILicenseInfo licInfo = new LicenseInfo();
			// The result comes only from ParseResults. A WebException response passes through the
			// same parsing.
			bool ok = ParseResults(response, ref licInfo, ref errorMessage);

			if (ok)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		///  Uploads properties as XML to the license server in the same format provided.
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="propertiesXml">Valid and well-formed XML string to be sent over.</param>
		/// <param name="errorMessage">Text message to indicate what caused the error</param>
		/// <returns>trues on success otherwise false. Use errorMessage to check the cause</returns>
		public bool UploadServerPropertiesEx(string webServiceUrl, string propertiesXml, out string errorMessage)
		{
			errorMessage = string.Empty;
			this.DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			string response = string.Empty;
			try
			{
				string propertiesXmlEnc = wsUtils.BuildEncryptedArgs(propertiesXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UploadServerPropertiesEx(this, GetWebServiceUrl(webServiceUrl), propertiesXmlEnc);
				}
				else
				{
					QlmLicenseLib.QlmWebService.QlmService qlmService = this.CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
					response = qlmService.UploadServerPropertiesExAsync(QlmWebServiceUtils.soapExtension, propertiesXmlEnc).Result.result;

				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.LIC_STUDIO_UNKNOWN_SERVER_ERROR, webEx, webServiceUrl);
			}

			ILicenseInfo licInfo = new LicenseInfo();
			bool ok = ParseResults(response, ref licInfo, ref errorMessage);

			if (ok)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Sets server properties using XML
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="propertiesXml">Valid and well-formed XML string to be sent over.</param>
		/// <param name="errorMessage">Text message to indicate what caused the error</param>
		/// <returns>trues on success otherwise false. Use errorMessage to check the cause</returns>
		public bool SetServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
		{
			errorMessage = string.Empty;
			this.DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			string response = string.Empty;
			try
			{
				string propertiesXmlEnc = wsUtils.BuildEncryptedArgs(propertiesXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.SetServerProperties(this, GetWebServiceUrl(webServiceUrl), propertiesXmlEnc);
				}
				else
				{
					QlmLicenseLib.QlmWebService.QlmService qlmService = this.CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
					response = qlmService.SetServerPropertiesAsync(QlmWebServiceUtils.soapExtension, propertiesXmlEnc).Result.result;
				}
					
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.LIC_STUDIO_UNKNOWN_SERVER_ERROR, webEx, webServiceUrl);
			}

			ILicenseInfo licInfo = new LicenseInfo();
			bool ok = ParseResults(response, ref licInfo, ref errorMessage);

			if (ok)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Set server property by name. Considers (name,value) as one unit
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="name">Property name to set the value. ASP server crashes with non-english caharacters, so they need to be avoided.</param>
		/// <param name="value">Property value</param>
		/// <returns>True on success, otherwise false.</returns>
		public bool SetServerProperty(string webServiceUrl, string category, string name, string value)
		{
			bool ok = false;
			string errMessage = string.Empty;
			string response = string.Empty;
			try
			{
				DisplayNagDialog();

				CheckLicenseFromDebugger(webServiceUrl);

				//update server now
				try
				{
					// Only the name is encrypted. The category and the value are sent as plain
					// text.
					string nameEncrypted = wsUtils.BuildEncryptedArgs(name, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
					if (UseNetCoreServer(webServiceUrl))
					{
						response = QlmLicenseWebServiceExtensions.SetServerProperty(this, GetWebServiceUrl(webServiceUrl), nameEncrypted, category, value);
					}
					else
					{
						QlmLicenseLib.QlmWebService.QlmService qlmService = this.CreateConfiguredService(webServiceUrl, this.GUID, this.enableSoapExtension);
						response = qlmService.SetServerPropertyAsync(QlmWebServiceUtils.soapExtension, nameEncrypted, category, value).Result.result;
					}

					ILicenseInfo licInfo = new LicenseInfo();
					// ok becomes true only when the server response parses as a success.
					ok = ParseResults(response, ref licInfo, ref errMessage);
				}
				catch (WebException webEx)
				{
					// The text is logged at level 4 and never returned, and ok stays false.
					errMessage = ConstructErrorResponse(Resources.LIC_STUDIO_UNKNOWN_SERVER_ERROR, webEx, webServiceUrl);
					LogEvent(4, 145, THIS_MODULE, errMessage);
				}
			}
			catch (Exception otherEx)
			{
				errMessage = otherEx.Message;
				LogEvent(4, 150, THIS_MODULE, errMessage);
			}

			return ok;
		}

		/// <summary>
		/// Allows a distributed application to validate a license with the license server in addition to the local validation.
		/// You need to enable this option: Developer\315 - Product Options\Other\Allow product instances to validate their licenses with the license server at runtime.
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="activationKey">Name-Locked license activation key.</param>
		/// <param name="computerKey">Machine-locked license activation key. For floating licenses both computerKey and computerID should be provided.</param>
		/// <param name="computerID">If computerKey is null or not provided, then it will be generated from the computerID. If null or not provided, MachineName will be used.</param>
		/// <param name="errorCode">Indicates if the license is valid or not. Anything less than zero is an error. This is EServerErrorCode error value. Warnings, if any are returned as returnMSG and should be displayed as such.</param>
		/// <param name="returnMsg">Error message can be returned here.</param>
		/// <returns>true if license is valid, false otherwise.</returns>
		public bool ValidateLicenseOnServer(string webServiceUrl, string activationKey, string computerKey, string computerID, out EServerErrorCode errorCode, out string returnMsg)
		{
			// The local machine name is supplied as computerName, and autoReactivate is always
			// true.
			bool result = ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID, System.Environment.MachineName, true, out errorCode, out returnMsg);
			return result;
		}

		/// <summary>
		/// Allows a distributed application to validate a license with the license server in addition to the local validation.
		/// You need to enable this option: Developer\315 - Product Options\Other\Allow product instances to validate their licenses with the license server at runtime.
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="activationKey">Name-Locked license activation key.</param>
		/// <param name="computerKey">Machine-locked license activation key. For floating licenses both computerKey and computerID should be provided.</param>
		/// <param name="computerID">If computerKey is null or not provided, then it will be generated from the computerID. If null or not provided, MachineName will be used.</param>
		/// <param name="computerName">This will be saved with the floating assigned license, useful to show server agent which computer has ID license. Other value will be picked up from web server internal service variables</param>
		/// <param name="autoReactivate">If true, license is either calculated with local activationKey and/or computerID +computerKey or with activationKey and/or computerID + computerKey found on server (meaning the key has changed since it was checked out for this product instance)</param>
		/// <param name="errorCode">Indicates if the license is valid or not. Anything less than zero is an error. This is EServerErrorCode error value. Warnings, if any are returned as returnMSG and should be displayed as such.</param>
		/// <param name="returnMsg">Error message can be returned here.</param>
		/// <returns>true if license is valid, false otherwise.</returns>
		public bool ValidateLicenseOnServerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg)
		{
			ILicenseInfo lic = new LicenseInfo();
			// The LicenseInfo filled in by ValidateLicenseOnServerEx2 is discarded. Only the bool
			// and the out values reach the caller.
			bool ok = ValidateLicenseOnServerEx2(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref lic, out errorCode, out returnMsg);
			return ok;
		}


		/// <summary>
		/// Allows a distributed application to validate a license with the license server in addition to the local validation.
		/// You need to enable this option: Developer\315 - Product Options\Other\Allow product instances to validate their licenses with the license server at runtime.
		/// </summary>
		/// <param name="webServiceUrl">Your web server url such as http://test/webservices/webservice.asmx"</param>
		/// <param name="activationKey">Name-Locked license activation key.</param>
		/// <param name="computerKey">Machine-locked license activation key. For floating licenses both computerKey and computerID should be provided.</param>
		/// <param name="computerID">If computerKey is null or not provided, then it will be generated from the computerID. If null or not provided, MachineName will be used.</param>
		/// <param name="computerName">This will be saved with the floating assigned license, useful to show server agent which computer has ID license. Other value will be picked up from web server internal service variables</param>
		/// <param name="autoReactivate">If true, license is either calculated with local activationKey and/or computerID +computerKey or with activationKey and/or computerID + computerKey found on server (meaning the key has changed since it was checked out for this product instance)</param>
		/// <param name="errorCode">Indicates if the license is valid or not. Anything less than zero is an error. This is EServerErrorCode error value. Warnings, if any are returned as returnMSG and should be displayed as such.</param>
		/// <param name="returnMsg">Error message can be returned here.</param>
		/// <param name="result">True if license is valid, false otherwise.</param>
		/// <returns>QlmLicenseInfo with Stage information</returns>
		public ILicenseInfo ValidateLicenseOnServerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg, out bool result)
		{
			ILicenseInfo licInfo = new LicenseInfo();
			// ValidateLicenseOnServerEx2 fills licInfo through ref, and that object is returned
			// together with the out values.
			result = ValidateLicenseOnServerEx2(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref licInfo, out errorCode, out returnMsg);

			ILicenseInfo score = licInfo;
			return score;
		}
	}
}
