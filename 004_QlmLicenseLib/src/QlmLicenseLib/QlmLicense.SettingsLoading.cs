/*
 * Reads a product's licensing configuration from an XML document into this QlmLicense instance,
 * and provides helpers that use those settings: resolving the local key-store folder and file
 * name, pinging a host, and reading or writing floating-license locations and server properties
 * through a web service. LoadSettings reads every value with the typed Read*Setting helpers or
 * direct XPath lookups against a namespace prefix it registers for the root element's namespace.
 * The web-service methods share the same sequence: call DisplayNagDialog and bc with the URL, pass
 * the key or property through wsUtils.a, then use the .NET Core client or the generated service
 * proxy depending on UseNetCoreServer.
 */
using QlmLicenseLib.QlmAuthService;
using QlmLicenseLib.QlmWebService;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using ServiceReferenceAspNet = QlmLicenseLib.QlmAspService;
using System.Net;
using System.Net.NetworkInformation;
using System.Xml;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Written to the log in place of a secret's real value, so the log only shows whether the
		/// secret was set; an empty secret is logged as an empty string.
		/// </summary>
		private const string MaskedSecret = "********";

		/// <summary>
		/// Everything runs inside one try block, so the first exception ends loading: settings
		/// assigned before the failure stay set and later ones keep their earlier values. Optional
		/// nodes that are missing also leave their properties unchanged.
		/// </summary>
		public void LoadSettings(XmlDocument doc)
		{
			try
			{
				LogEvent(4, 325, ik.a(304984), string.Format(ik.a(307142)));

				XmlNode root = doc.DocumentElement;
				// The product-name attribute is required; if it is missing, reading its Value
				// throws and loading stops before any product is defined.
				string productName = root.Attributes[ik.a(298413)].Value;
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
				// XPath queries cannot match a default namespace without a prefix, so a prefix is
				// mapped to the root's namespace URI and every later query uses nsmgr.
				nsmgr.AddNamespace(ik.a(298360), root.NamespaceURI);

				int productId = Convert.ToInt32(IsLangResource.SetResource(root.SelectSingleNode(ik.a(298358), nsmgr).InnerText, QlmLanguageEncoding1.b(QlmLanguageEncoding1.a()), encryptionEncoding));
				LogEvent(4, 335, ik.a(304984), string.Format(ik.a(298572), productId));

				int majorVersion = Convert.ToInt32(root.SelectSingleNode(ik.a(298374), nsmgr).InnerText);
				int minorVersion = Convert.ToInt32(root.SelectSingleNode(ik.a(305154), nsmgr).InnerText);
				LogEvent(4, 340, ik.a(304984), string.Format(ik.a(298332), majorVersion, minorVersion));

				string encryptionKey = ReadStringSetting(nsmgr, root, ik.a(307176), string.Empty);
				if (!string.IsNullOrEmpty(encryptionKey))
				{
					encryptionKey = IsLangResource.SetResource(encryptionKey, QlmLanguageEncoding1.b(QlmLanguageEncoding1.a()), encryptionEncoding);
				}
				LogEvent(4, 345, ik.a(304984), string.Format(ik.a(298583), string.IsNullOrEmpty(encryptionKey) ? string.Empty : MaskedSecret));

				string productGuid = ReadStringSetting(nsmgr, root, ik.a(298631), string.Empty);
				productGuid = IsLangResource.SetResource(productGuid, QlmLanguageEncoding1.b(QlmLanguageEncoding1.a()), encryptionEncoding);
				LogEvent(4, 350, ik.a(304984), string.Format(ik.a(298756), productGuid));

				// Product identity, version and key are defined here, before the key-store,
				// communication and URL settings that follow.
				DefineProduct(productId, productName, majorVersion, minorVersion, encryptionKey, productGuid);

				PublicKey = ad(nsmgr, root, ik.a(298619), ik.a(298610));
				PreviousPublicKeys = ad(nsmgr, root, ik.a(298764), string.Empty);

				string floatingDbPassword = ReadStringSetting(nsmgr, root, ik.a(298652), string.Empty);
				if (!string.IsNullOrEmpty(floatingDbPassword))
				{
					FloatingDbPassword = IsLangResource.SetResource(floatingDbPassword, QlmLanguageEncoding1.b(QlmLanguageEncoding1.a()), encryptionEncoding);
				}
				LogEvent(4, 360, ik.a(304984), string.Format(ik.a(298773), string.IsNullOrEmpty(floatingDbPassword) ? string.Empty : MaskedSecret));

				XmlNode storeKeysOptionsNode = root.SelectSingleNode(ik.a(298809), nsmgr);
				if (storeKeysOptionsNode != null)
				{
					string storeKeysOptions = storeKeysOptionsNode.InnerText;
					if (!string.IsNullOrEmpty(storeKeysOptions))
					{
						try
						{
							// Enum.Parse is case-sensitive and also accepts numeric text, so "1"
							// parses even if no member has that value. Text matching no name falls
							// back to per-user storage, while a missing or empty node keeps the
							// current value.
							StoreKeysOptions = (EStoreKeysOptions)Enum.Parse(typeof(EStoreKeysOptions), storeKeysOptions);
							LogEvent(4, 365, ik.a(304984), string.Format(ik.a(298819), StoreKeysOptions.ToString()));
						}
						catch (Exception)
						{
							StoreKeysOptions = EStoreKeysOptions.EStoreKeysPerUser;
						}
					}
				}

				XmlNode storeKeysLocationNode = root.SelectSingleNode(ik.a(298853), nsmgr);
				if (storeKeysLocationNode != null)
				{
					string storeKeysLocation = storeKeysLocationNode.InnerText;
					if (!string.IsNullOrEmpty(storeKeysLocation))
					{
						try
						{
							StoreKeysLocation = (EStoreKeysTo)Enum.Parse(typeof(EStoreKeysTo), storeKeysLocation);
							LogEvent(4, 370, ik.a(304984), string.Format(ik.a(298892), StoreKeysLocation.ToString()));
						}
						catch
						{
							StoreKeysLocation = EStoreKeysTo.EFileCommonData;
						}
					}
				}

				XmlNode protocolNode = root.SelectSingleNode(ik.a(298927), nsmgr);
				if (protocolNode != null)
				{
					string protocol = protocolNode.InnerText;
					if (!string.IsNullOrEmpty(protocol))
					{
						try
						{
							int protocolType = Convert.ToInt32(protocol);
							// Zero or non-numeric text leaves communicationProtocolType at its
							// current value.
							if (protocolType != 0)
							{
								communicationProtocolType = protocolType;
							}
						}
						catch
						{
						}
					}
				}

				XmlNode commonDataFolderNode = root.SelectSingleNode(ik.a(298958), nsmgr);
				if (commonDataFolderNode != null)
				{
					// A present but empty node stores an empty string, which
					// GetStoreKeysCommonDataFolder later replaces with the product name.
					StoreKeysCommonDataFolder = commonDataFolderNode.InnerText;
				}

				XmlNode commonDataFilenameNode = root.SelectSingleNode(ik.a(298961), nsmgr);
				if (commonDataFilenameNode != null)
				{
					StoreKeysCommonDataFilename = commonDataFilenameNode.InnerText;
				}

				XmlNode communicationKeyNode = root.SelectSingleNode(ik.a(296978), nsmgr);
				if (communicationKeyNode != null)
				{
					string communicationKey = IsLangResource.SetResource(communicationKeyNode.InnerText, QlmLanguageEncoding1.b(QlmLanguageEncoding1.a()), encryptionEncoding);
					if (!string.IsNullOrEmpty(communicationKey))
					{
						CommunicationEncryptionKey = communicationKey;
					}
				}
				else
				{
					// The alternate node is consulted only when the primary node is absent. A
					// primary node whose value comes out empty leaves CommunicationEncryptionKey
					// unchanged without trying the alternate.
					communicationKeyNode = root.SelectSingleNode(ik.a(358116), nsmgr);
					if (communicationKeyNode != null)
					{
						string communicationKey = IsLangResource.SetResource(communicationKeyNode.InnerText, QlmLanguageEncoding1.b(QlmLanguageEncoding1.a()), encryptionEncoding);
						if (!string.IsNullOrEmpty(communicationKey))
						{
							CommunicationEncryptionKey = communicationKey;
						}
					}
				}

				DefaultWebServiceUrl = ReadStringSetting(nsmgr, root, ik.a(356643), string.Empty);
				// The check reads the field defaultWebServiceUrl rather than the property, so the
				// second element is used only when that field is empty after the assignment above.
				if (string.IsNullOrEmpty(defaultWebServiceUrl))
				{
					DefaultWebServiceUrl = ReadStringSetting(nsmgr, root, ik.a(356656), string.Empty);
				}

				RedirectorUrl = ReadStringSetting(nsmgr, root, ik.a(356700), string.Empty);
				// The DR site is enabled exactly when a redirector URL is configured.
				EnableDRSite = !string.IsNullOrEmpty(RedirectorUrl);

				XmlNode favorMachineLevelNode = root.SelectSingleNode(ik.a(356717), nsmgr);
				if (favorMachineLevelNode != null)
				{
					string favorMachineLevel = favorMachineLevelNode.InnerText;
					if (!string.IsNullOrEmpty(favorMachineLevel))
					{
						// Convert.ToBoolean accepts only "true" or "false" (case-insensitive,
						// surrounding whitespace ignored). Any other text throws here, and the
						// outer catch then skips every setting below.
						FavorMachineLevelLicenseKey = Convert.ToBoolean(favorMachineLevel);
					}
				}

				EvaluationLicenseKey = ReadStringSetting(nsmgr, root, ik.a(356746), "");

				EvaluationPerUser = ReadBoolSetting(nsmgr, root, ik.a(360268), true);
				validateIntegrity = ReadBoolSetting(nsmgr, root, ik.a(360281), true);
				EnableMultibyte = ReadBoolSetting(nsmgr, root, ik.a(356877), true);
				ExpiryDateRoundHoursUp = ReadBoolSetting(nsmgr, root, ik.a(359459), false);
				EnableClientLanguageDetection = ReadBoolSetting(nsmgr, root, ik.a(360239), false);
				EnableSoapExtension = ReadBoolSetting(nsmgr, root, ik.a(356944), true);
				LimitTerminalServerInstances = ReadBoolSetting(nsmgr, root, ik.a(355447), false);
				Version = ReadStringSetting(nsmgr, root, ik.a(356888), ik.a(356911));
				OverrideKeyStoreRegistry = ReadStringSetting(nsmgr, root, ik.a(352988), "");
				ValidateOnServer = ReadBoolSetting(nsmgr, root, ik.a(360374), false);
				// A default of -1 marks a value as not configured. For Timeout, PingServer turns
				// -1 into 2000 ms.
				MaxServerSideValidationFrequency = ReadIntSetting(nsmgr, root, ik.a(355479), -1);
				RsaPublicKey = ReadStringSetting(nsmgr, root, ik.a(355573), "");
				PreviousRsaPublicKeys = ReadStringSetting(nsmgr, root, ik.a(352951), "");
				PublishAnalytics = ReadBoolSetting(nsmgr, root, ik.a(359444), false);
				DownloadLicenseFile = ReadBoolSetting(nsmgr, root, ik.a(356769), false);
				DownloadProductProperties = ReadBoolSetting(nsmgr, root, ik.a(356806), false);
				ApplicationVersion = ReadStringSetting(nsmgr, root, ik.a(353159), "");
				Timeout = ReadIntSetting(nsmgr, root, ik.a(359435), -1);
				AllowGenericKeys = ReadBoolSetting(nsmgr, root, ik.a(353037), false);
				MaxDaysOffline = ReadIntSetting(nsmgr, root, ik.a(356939), -1);
				MaxDaysOfflineDuringTrial = ReadIntSetting(nsmgr, root, ik.a(356902), -1);
				MaxDaysOfflineTimerEnabled = ReadBoolSetting(nsmgr, root, ik.a(356843), false);
				LicenseBindingPerFeature = ReadStringSetting(nsmgr, root, ik.a(352915), "");

				string offlineAction = ReadStringSetting(nsmgr, root, ik.a(355796), ik.a(356148));
				try
				{
					OfflinePeriodExceededAction = (EOfflinePeriodExceededAction)Enum.Parse(typeof(EOfflinePeriodExceededAction), offlineAction);
				}
				catch (Exception)
				{
					// Unknown or misspelled action names fall back to ExitApp.
					OfflinePeriodExceededAction = EOfflinePeriodExceededAction.ExitApp;
				}

				string licenseBinding = ReadStringSetting(nsmgr, root, ik.a(354350), ik.a(354422));
				try
				{
					LicenseBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), licenseBinding);
				}
				catch (Exception)
				{
					LicenseBinding = ELicenseBinding.QlmUniqueSystemIdentifier1;
				}

				bool useDefaultEncryption = ReadBoolSetting(nsmgr, root, ik.a(354702), true);
				// A missing or unparsable flag reads as true and selects Default; only an explicit
				// false selects Legacy.
				EncryptionAlgorithm = useDefaultEncryption ? QlmEncryptionAlgorigthm.Default : QlmEncryptionAlgorigthm.Legacy;

				string maxOfflineDuration = ReadStringSetting(nsmgr, root, ik.a(354749), "");
				if (!string.IsNullOrEmpty(maxOfflineDuration))
				{
					string decryptedDuration = IsLangResource.SetResource(maxOfflineDuration, QlmLanguageEncoding1.b(QlmLanguageEncoding1.a()), encryptionEncoding);
					// If conversion fails, 24 is used. If the node is absent or empty,
					// FloatingLicenseMaxOfflineDuration is not touched.
					int duration = 24;
					try
					{
						duration = Convert.ToInt32(decryptedDuration);
					}
					catch
					{
					}
					FloatingLicenseMaxOfflineDuration = duration;
				}

				UniqueSystemIdentifierExceptions = ReadStringSetting(nsmgr, root, ik.a(354776), string.Empty);
				LicenseFilePath = ReadStringSetting(nsmgr, root, ik.a(354804), string.Empty);
				ProductPropertiesFilePath = ReadStringSetting(nsmgr, root, ik.a(354819), string.Empty);

				LogEvent(4, 400, ik.a(304984), string.Format(ik.a(354911)));
			}
			catch (Exception ex)
			{
				// Only the exception message is logged; the exception is not rethrown, so callers
				// cannot tell from this method that loading stopped early.
				LogEvent(1, 60, ik.a(304984), ex.Message);
			}
		}

		protected bool IsAspNet(string webServiceUrl)
		{
			// Returns true for every URL, including null or empty ones.
			return true;
		}

		/// <summary>
		/// Returns true only when a reply arrives with IPStatus.Success. Timeouts and other
		/// statuses return false with an empty errorMessage, while exceptions return false with
		/// their message.
		/// </summary>
		private bool PingServer(out string errorMessage)
		{
			bool reachable = false;
			errorMessage = string.Empty;
			try
			{
				using Ping ping = new Ping();
				string host = ik.a(350059);
				// Sends a 32-byte zero-filled payload with default ping options.
				byte[] buffer = new byte[32];
				PingOptions options = new PingOptions();
				int timeout = Timeout;
				if (timeout == -1)
				{
					timeout = 2000;
				}
				if (ping.Send(host, timeout, buffer, options).Status == IPStatus.Success)
				{
					reachable = true;
				}
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				LogEvent(1, 95, ik.a(348732), ex.Message);
			}
			return reachable;
		}

		/// <summary>
		/// Replaces two placeholder patterns, case-insensitively, with the product name and GUID
		/// (null becomes empty), then expands environment variables. Because expansion runs last,
		/// %VAR% text inside the product name is expanded too. An empty setting yields just the
		/// product name.
		/// </summary>
		internal string GetStoreKeysCommonDataFolder()
		{
			string folder = StoreKeysCommonDataFolder;
			if (string.IsNullOrEmpty(folder))
			{
				folder = ProductName;
			}
			else
			{
				folder = Regex.Replace(folder, ik.a(348750), ProductName ?? string.Empty, RegexOptions.IgnoreCase);
				folder = Regex.Replace(folder, ik.a(348736), GUID ?? string.Empty, RegexOptions.IgnoreCase);
				folder = Environment.ExpandEnvironmentVariables(folder);
			}
			return folder;
		}

		/// <summary>
		/// Follows the same substitution order as the folder helper. An empty setting falls back to
		/// a fixed default name.
		/// </summary>
		internal string GetStoreKeysCommonDataFilename()
		{
			string filename = StoreKeysCommonDataFilename;
			if (string.IsNullOrEmpty(filename))
			{
				filename = ik.a(348763);
			}
			else
			{
				filename = Regex.Replace(filename, ik.a(348783), ProductName ?? string.Empty, RegexOptions.IgnoreCase);
				filename = Regex.Replace(filename, ik.a(348769), GUID ?? string.Empty, RegexOptions.IgnoreCase);
				filename = Environment.ExpandEnvironmentVariables(filename);
			}
			return filename;
		}

		/// <summary>
		/// Inserts a separator and the suffix before the extension, and drops any directory part of
		/// the configured name. For example, "keys.xml" with suffix "2" becomes "keys", then the
		/// separator, then "2.xml"; a name without an extension gets no extension.
		/// </summary>
		internal string GetStoreKeysCommonDataFilename(string suffix)
		{
			string filename = GetStoreKeysCommonDataFilename();
			string extension = Path.GetExtension(filename);
			return Path.GetFileNameWithoutExtension(filename) + ik.a(348802) + suffix + extension;
		}

		/// <summary>
		/// A missing node or any XPath exception returns defaultValue. A node that is present but
		/// empty returns an empty string, not the default.
		/// </summary>
		private string ReadStringSetting(XmlNamespaceManager nsmgr, XmlNode parentNode, string property, string defaultValue)
		{
			try
			{
				XmlNode node = parentNode.SelectSingleNode(ik.a(351557) + property, nsmgr);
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
		/// Text other than "true" or "false" (such as "1" or an empty node) throws inside the try
		/// and returns defaultVal.
		/// </summary>
		private bool ReadBoolSetting(XmlNamespaceManager nsmgr, XmlNode parentNode, string property, bool defaultVal)
		{
			try
			{
				XmlNode node = parentNode.SelectSingleNode(ik.a(351552) + property, nsmgr);
				if (node != null)
				{
					return Convert.ToBoolean(node.InnerText);
				}
			}
			catch
			{
			}
			return defaultVal;
		}

		/// <summary>
		/// Empty, non-numeric or out-of-range text returns defaultVal.
		/// </summary>
		private int ReadIntSetting(XmlNamespaceManager nsmgr, XmlNode parentNode, string property, int defaultVal)
		{
			try
			{
				XmlNode node = parentNode.SelectSingleNode(ik.a(351583) + property, nsmgr);
				if (node != null)
				{
					return Convert.ToInt32(node.InnerText);
				}
			}
			catch
			{
			}
			return defaultVal;
		}

		/// <summary>
		/// Returns true only when ParseResults accepts the server response; the location then comes
		/// from the parsed LicenseInfo. On the .NET Core path, location is also filled by ref, so
		/// it can hold a value even when the result is false.
		/// </summary>
		public bool GetFloatingLicenseLocation(string webServiceUrl, string activationKey, out string location, out string message)
		{
			bool result = false;
			message = string.Empty;
			location = string.Empty;
			DisplayNagDialog();
			bc(webServiceUrl);

			string response = string.Empty;
			try
			{
				// The removed substring and surrounding whitespace are stripped before the key is
				// sent. A null activationKey throws here, and because the catch below handles only
				// WebException, that exception leaves the method.
				activationKey = activationKey.Replace(ik.a(351612), "");
				activationKey = activationKey.Trim();
				string encryptedKey = wsUtils.a(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetFloatingLicenseLocation(this, GetWebServiceUrl(webServiceUrl), encryptedKey, ref location);
				}
				else
				{
					response = r(webServiceUrl, GUID, enableSoapExtension).GetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, encryptedKey).Result.result;
				}
			}
			catch (WebException ex)
			{
				// A WebException becomes an error response, so parsing still runs and puts the
				// failure text into message.
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			try
			{
				ILicenseInfo licenseInfo = new LicenseInfo();
				if (ParseResults(response, ref licenseInfo, ref message))
				{
					location = licenseInfo.FloatingLicenseLocation;
					result = true;
				}
			}
			catch (Exception ex)
			{
				// Parsing failures are reported through message instead of propagating.
				message = string.Format(Resources.Res_FailedToContactWS, ex.Message);
			}
			return result;
		}

		/// <summary>
		/// response receives the raw server text and the return value is ParseResults' verdict. The
		/// parsed message is discarded, so callers have to read response for details.
		/// </summary>
		public bool SetFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			bc(webServiceUrl);
			try
			{
				activationKey = activationKey.Replace(ik.a(351757), "");
				activationKey = activationKey.Trim();
				string encryptedKey = wsUtils.a(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.SetFloatingLicenseLocation(this, GetWebServiceUrl(webServiceUrl), encryptedKey, location);
				}
				else
				{
					QlmService service = r(webServiceUrl, GUID, enableSoapExtension);
					response = service.SetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, encryptedKey, location).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo licenseInfo = new LicenseInfo();
			string message = string.Empty;
			return ParseResults(response, ref licenseInfo, ref message);
		}

		/// <summary>
		/// Same lookup with an empty category.
		/// </summary>
		public string GetServerProperty(string webServiceUrl, string property, out string response)
		{
			return GetServerProperty(webServiceUrl, string.Empty, property, out response);
		}

		/// <summary>
		/// Returns the property value, or an empty string on failure. Any exception is caught and
		/// converted into response text, so callers should check response to tell an empty value
		/// from an error.
		/// </summary>
		public string GetServerProperty(string webServiceUrl, string category, string property, out string response)
		{
			response = string.Empty;
			string value = string.Empty;
			DisplayNagDialog();
			bc(webServiceUrl);
			try
			{
				string encryptedProperty = wsUtils.a(property, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetServerPropertyEx(this, GetWebServiceUrl(webServiceUrl), encryptedProperty, category, ref value);
				}
				else
				{
					QlmService service = r(webServiceUrl, GUID, enableSoapExtension);
					ServiceReferenceAspNet.GetServerPropertyExRequest request = new ServiceReferenceAspNet.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, encryptedProperty, category);
					ServiceReferenceAspNet.GetServerPropertyExResponse result = service.GetServerPropertyExAsync(request).Result;
					response = result.result;
					value = result.value;
				}
			}
			catch (Exception ex)
			{
				response = @as(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			return value;
		}
	}
}
