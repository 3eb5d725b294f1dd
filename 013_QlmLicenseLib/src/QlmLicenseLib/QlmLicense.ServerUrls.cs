/*
 * LoadSettings fills the license state from an XML settings document, but only while the serial
 * number, activation key and offline response are all still empty. It decrypts the protected
 * values with the key of qlmLicenseEncryption1 and reads optional nodes that override storage,
 * protocol, logging, countermeasure and URL settings. Any exception is logged and swallowed, so
 * values read before the failure stay set and the rest are skipped. The other members ping a fixed
 * public address to test connectivity, build service and fallback URLs by token substitution, and
 * derive a file path that sits beside the data path.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Management;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;

#pragma warning disable CS0162, CS0414, CA1416
namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		public void LoadSettings(XmlDocument doc)
		{
			try
			{
				qlmLogger.logMessage(LogLevel.LVL_ABSOLUTEMOST, 325, QLM_CLASSNAME, "QlmLicense.LoadSettings entered");

				// Acts as a load-once guard: if any of these three values is already set, for
				// example by an earlier call, the document is ignored entirely.
				if (serialNumber.Length == 0 && activationKey.Length == 0 && offlineResponse.Length == 0)
				{
					XmlNode node = null;
					string encryptedActivationKey;
					int projectId;
					int projectVersionMajor;
					int projectVersionMinor;
					XmlNode keyNode = null;
					string encryptedSerialNumber;
					XmlNamespaceManager nameManager = new XmlNamespaceManager(doc.NameTable);
					XmlNode signatureItemNode = null;

					// The encoding is fixed here, before any decryption, so an encryption type
					// read from RESOURCE_INFO_PATH_10 further down does not change the encoding
					// used during this call.
					encryptionEncoding = Encoding.Unicode;
					if (qlmLicenseEncryption1.encryptionType == QlmEncryptionType.ETQlaKeyBasic1)
						encryptionEncoding = Encoding.ASCII;

					XmlNode baseNode = doc.ChildNodes[0];
					XmlNode rootNode = getRootNode(baseNode);

					//Load the encrypted serial number and decrypt it

					encryptedSerialNumber = getFirstNodeContent(rootNode, RESOURCE_INFO_PATH_1, nameManager, string.Empty);
					// The serial number is optional and is skipped when empty, whereas the
					// activation key below is always decrypted.
					if (string.IsNullOrEmpty(encryptedSerialNumber) == false)
					{
						serialNumber = CryptoSafe.CleanDecryptString(encryptedSerialNumber, qlmLicenseEncryption1.keyHexString(), encryptionEncoding);
						qlmLogger.logMessage(LogLevel.LVL_ABSOLUTEMOST, 335, QLM_CLASSNAME, "QlmLicense.LoadSettings: serialNumber loaded");
					}

                    //Load the encrypted activation key and decrypt it
                    keyNode = getFirstNode(rootNode, RESOURCE_INFO_PATH_2, nameManager);
					encryptedActivationKey = getNodeContent(keyNode);
                    activationKey = CryptoSafe.CleanDecryptString(encryptedActivationKey, qlmLicenseEncryption1.keyHexString(), encryptionEncoding);
                    qlmLogger.logMessage(LogLevel.LVL_ABSOLUTEMOST, 340, QLM_CLASSNAME, "QlmLicense.LoadSettings: activationKey loaded");

					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_3, nameManager);
					// Convert.ToInt32 throws FormatException on non-numeric text, which the outer
					// catch logs, skipping every setting after this point.
					projectId = Convert.ToInt32(getNodeContent(node));
					qlmLogger.logMessage(LogLevel.LVL_ABSOLUTEMOST, 345, QLM_CLASSNAME, "QlmLicense.LoadSettings: projectId1 " + projectId);

					//Check for missing project ID
					if (projectId <= 0)
					{
                        node = getFirstNode(rootNode, RESOURCE_INFO_PATH_46);
                        if (node == null)
						{
                            projectId = QLM_PROJECT_ID_INVALID;
							if (defaultWebServiceUrl != null)
							{
								qlmLogger.logMessage(LogLevel.LVL_INFORMATIVE, 350, QLM_CLASSNAME, "QlmLicense.LoadSettings: No project ID. Assuming $$Not_Required$$");
								projectId = QLM_PROJECT_ID_NOT_REQUIRED;
							}
						}
					}

					projectId1 = projectId;

                    node = getFirstNode(rootNode, RESOURCE_INFO_PATH_5, nameManager);
					projectVersionMajor = Convert.ToInt32(getNodeContent(node));
					qlmLogger.logMessage(LogLevel.LVL_ABSOLUTEMOST, 360, QLM_CLASSNAME, "QlmLicense.LoadSettings: projectVersionMajor " + projectVersionMajor);

					//Check for missing project Version Major
					if (projectVersionMajor == -1)
					{
						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_50, nameManager);
						if (node == null)
						{
							projectVersionMajor = QLM_PROJECT_VERSION_MAJOR_INVALID;
							if (defaultWebServiceUrl != null)
							{
								qlmLogger.logMessage(LogLevel.LVL_INFORMATIVE, 365, QLM_CLASSNAME, "QlmLicense.LoadSettings: No project version major. Assuming $$Not_Required$$");
								projectVersionMajor = QLM_PROJECT_VERSION_MAJOR_NOT_REQUIRED;
							}
						}
					}

					//-1 for project version major means use latest version
					if (projectVersionMajor == -1)
					{
						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_51, nameManager);
						if (node != null)
						{
							if (string.IsNullOrEmpty(webServiceUrl))
								webServiceUrl = webServiceUseLatestVersionMajor(encryptionEncoding.GetString(Convert.FromBase64String(getNodeContent(node))));
						}
					}
					projectVersionMajor1 = projectVersionMajor;

					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_6, nameManager);
					projectVersionMinor = Convert.ToInt32(getNodeContent(node));
					qlmLogger.logMessage(LogLevel.LVL_ABSOLUTEMOST, 370, QLM_CLASSNAME, "QlmLicense.LoadSettings: projectVersionMinor " + projectVersionMinor);

					//Check for missing Project version minor
					if (projectVersionMinor == -1)
					{
						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_69, nameManager);
						if (node == null)
						{
							projectVersionMinor = QLM_PROJECT_VERSION_MINOR_INVALID;
							if (defaultWebServiceUrl != null)
							{
								qlmLogger.logMessage(LogLevel.LVL_INFORMATIVE, 375, QLM_CLASSNAME, "QlmLicense.LoadSettings: No project version minor. Assuming $$Not_Required1$");
								projectVersionMinor = QLM_PROJECT_VERSION_MINOR_NOT_REQUIRED;
							}
						}
					}
					projectVersionMinor1 = projectVersionMinor;

					//Optionally load specific encryption type

					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_10, nameManager);
					if (node != null)
					{
						try
						{
                            // Enum.Parse accepts a member name or a numeric string; a parse
                            // failure keeps the current encryption type.
                            qlmLicenseEncryption1.encryptionType = (QlmEncryptionType)Enum.Parse(typeof(QlmEncryptionType), getNodeContent(node));
						}
						catch (Exception) { }
					}

					//Optionally load specific storage options 

					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_19, nameManager);
					if (node != null)
					{
						try
						{
							// Per-user storage is used only when the node is present but
							// unparsable; an absent node leaves the existing default untouched.
							setDefaultEStoreKeysOptions((EStoreKeysOptions)Enum.Parse(typeof(EStoreKeysOptions), getNodeContent(node)));
							qlmLogger.logMessage(LogLevel.LVL_ABSOLUTEMOST, 400, QLM_CLASSNAME, "QlmLicense.LoadSettings: setDefaultEStoreKeysOptions " + getDefaultEStoreKeysOptions());
						}
						catch (Exception)
						{
							setDefaultEStoreKeysOptions(EStoreKeysOptions.EStoreKeysPerUser);
						}
					}

					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_11, nameManager);
					if (node != null)
					{
						try
						{
							setDefaultEStoreKeysTo((EStoreKeysTo)Enum.Parse(typeof(EStoreKeysTo), getNodeContent(node)));
							qlmLogger.logMessage(LogLevel.LVL_ABSOLUTEMOST, 405, QLM_CLASSNAME, "QlmLicense.LoadSettings: EStoreKeysTo " + getDefaultEStoreKeysTo());
						}
						catch
						{
							// As with storage options, the common-data fallback applies only when
							// the node exists but its text does not parse.
							setDefaultEStoreKeysTo(EStoreKeysTo.EFileCommonData);
						}
					}

					//Protocol type
					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_12, nameManager);
					if (node != null)
					{
						string value;
						value = getNodeContent(node);
						if (string.IsNullOrEmpty(value) == false)
						{
							try
							{
								int type = Convert.ToInt32(value);
								// The auto value keeps the current protocol type, and non-numeric
								// text is ignored by the empty catch.
								if (type != QLM_PROTOCOL_TYPE_AUTO)
									communicationProtocolType = type;
							}
							catch { }
						}
					}

					//Optional countermeasure password
					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_13, nameManager);
					if (node != null)
						setCounterMeasurePasswordOut(getNodeContent(node));

					//Optional counter measure volume serial number
					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_14, nameManager);
					if (node != null)
						setCounterMeasureVolumeSerialNumberOut(getNodeContent(node));

					//Optional allow additional setting via Qli
					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_15, nameManager);
					// Only the exact text "1" enables the flag; other values leave it unchanged
					// rather than resetting it to false.
					if ((node != null) && (getNodeContent(node) == "1"))
						QLM_PROJECT_AllowAdditionalSettingsViaQli = true;

					//Load an offline response if it is present
					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_16, nameManager);
					if (node != null)
					{
						string temp = node.InnerText;
						if (string.IsNullOrEmpty(temp) == false)
						{
							// Storing a decrypted offline response also makes later LoadSettings
							// calls skip, through the guard at the top.
							offlineResponse = CryptoSafe.CleanDecryptString(temp, qlmLicenseEncryption1.keyHexString(), encryptionEncoding);
						}
					}

					//Optional counter measure fingerprint id
					if (string.IsNullOrEmpty(defaultWebServiceUrl) == false)
					{
						//Use a fingerprint id from qlmLicense.xml
						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_17, nameManager);
						if (node != null)
							setCounterMeasureFingerPrintId(node.InnerText);
					}

					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_18, nameManager);
					if (node != null)
						setCounterMeasureFingerPrintTerms(node.InnerText);

					//Use offline assigned number
					useOfflineAssignedNumber(rootNode.SelectSingleNode(RESOURCE_INFO_PATH_20, nameManager) != null);

					//Load validate integrity
					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_22, nameManager);
					if (node != null)
					{
						if (string.IsNullOrEmpty(node.InnerText) == false)
							setValidateIntegrity(Convert.ToBoolean(node.InnerText));
					}

					//Optional use of feature wait timeout
					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_23, nameManager);
					if (node != null)
					{
						try
						{
							// A non-numeric timeout is ignored and the previous timeout stays.
							setFeatureWaitTimeout(Convert.ToInt32(node.InnerText));
						}
						catch (Exception)
						{
						}
					}

					//Optional logging level

					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_26, nameManager);
					if (node != null)
					{
						try
						{
                            qlmLogger.logLevel = (LogLevel)Enum.Parse(typeof(LogLevel), getNodeContent(node));
						}
						catch
						{
						}
					}

					//Optional use synchronous
					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_27, nameManager);
					if (node != null)
						setUseSynchronous(Convert.ToBoolean(node.InnerText));

					//Optional use camelot

					node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_28, nameManager);
					if (node != null)
						setCamelotLocked(Convert.ToBoolean(node.InnerText));
					
						//Optional load container URL
						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_29, nameManager);
						if (node != null)
							QLM_PROJECT_ContainerURL2 = getNodeContent(node);

						//Optional default web service URL
						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_30, nameManager);
						if (node != null)
							defaultWebServiceUrl = getNodeContent(node);

						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_31, nameManager);
						if (node != null)
						{
							try
							{
								// Decrypt the offline grace period days
								string encryptedDays = node.InnerText;
								if (!string.IsNullOrEmpty(encryptedDays))
								{
									// The grace period is stored encrypted, and decryption or
									// parse failures are ignored by the surrounding catch.
									string decryptedDays = CryptoSafe.CleanDecryptString(encryptedDays, qlmLicenseEncryption1.keyHexString(), encryptionEncoding);
									setOfflineGracePeriodDays(Convert.ToInt32(decryptedDays));
								}
							}
							catch (Exception)
							{
							}
						}

						//Optional ResourceInfo.QLMVersion
						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_81, nameManager);
						if (node != null)
							QLM_PROJECT_QLMVersion2 = getNodeContent(node);

						//Optional ResourceInfo.QLKPolicy
						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_82, nameManager);
						if (node != null)
							QLM_PROJECT_QlkPolicy2 = getNodeContent(node);

						//Optional ResourceInfo.AppName
						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_83, nameManager);
						if (node != null)
							QLM_PROJECT_AppName2 = getNodeContent(node);

						// Optional ResourceInfo.AppVersion
						node = rootNode.SelectSingleNode(RESOURCE_INFO_PATH_89, nameManager);
						if (node != null)
							QLM_PROJECT_AppVersion2 = getNodeContent(node);

						qlmLogger.logMessage(LogLevel.LVL_ABSOLUTEMOST, 495, QLM_CLASSNAME, "QlmLicense.LoadSettings absoluteMost");
					}
				}
				catch (Exception ex)
				{
					// Logged only at fine-grained level; callers get no signal that loading
					// stopped part way.
					qlmLogger.logMessage(LogLevel.LVL_FINE_GRAINED, 60, QLM_CLASSNAME, "QlmLicense.LoadSettings Exception " + ex);
				}
			}

		/// <summary>
		/// Returns true for any argument, including null or empty.
		/// </summary>
		protected bool IsAspNet(string webServiceUrl)
		{
			bool itIs = true;

			return itIs;
		}

		/// <summary>
		/// Returns true only when the reply status is Success; s receives the exception text on
		/// failure and stays empty otherwise, including on a timeout.
		/// </summary>
		private bool TryPingServer(out string s)
		{
			const string googleDNS = "8.8.8.8";

			bool connected = false;
			s = string.Empty;

			try
			{
				// Ping options
				int pingTimeout = 2000;
				System.Net.NetworkInformation.PingOptions pingOptions = QlmLicenseBaseLib.QlmLicenseLib.PingGetOptions();
				byte[] buffer = new byte[32];
				// The feature wait timeout doubles as the ping timeout in milliseconds, with -1
				// mapped back to the 2000 ms default.
				pingTimeout = Convert.ToInt32(getFeatureWaitTimeout());

                if (pingTimeout == -1)
					pingTimeout = 2000;

                System.Net.NetworkInformation.Ping pingSender = QlmLicenseBaseLib.QlmLicenseLib.PingCreate();
                System.Net.NetworkInformation.PingReply reply = QlmLicenseBaseLib.QlmLicenseLib.PingSend(pingSender, googleDNS, pingTimeout, buffer, pingOptions);
                if (QlmLicenseBaseLib.QlmLicenseLib.PingGetStatus(reply) == System.Net.NetworkInformation.IPStatus.Success)
					connected = true;
			}
			catch (Exception ex)
			{
				qlmLogger.logMessage(LogLevel.LVL_FINE_GRAINED, 95, QLM_CLASSNAME, ex.ToString());
				s = ex.ToString();
			}

			return connected;
		}

		/// <summary>
		/// Without a service URL, the host is returned as is, with no token or environment
		/// expansion. Otherwise each host and root token match is replaced case-insensitively, with
		/// null host or root becoming empty, and %NAME% variables are then expanded.
		/// </summary>
		internal string BuildWebServiceUrl()
		{
			string url = getServiceUrl();

			if (string.IsNullOrEmpty(url))
				url = getServiceHost();
			else
			{
				// The replacement string goes through Regex.Replace, so a '$' in the host or root
				// is read as a substitution pattern, not as literal text.
				url = Regex.Replace(url, QLM_URL_HOST_TOKEN, getServiceHost() ?? string.Empty, RegexOptions.IgnoreCase);
				url = Regex.Replace(url, QLM_URL_ROOT_TOKEN, getServiceRoot() ?? string.Empty, RegexOptions.IgnoreCase);
				url = Environment.ExpandEnvironmentVariables(url);
			}

			return url;
		}

		internal string BuildFallbackUrl()
		{
			string url = getFallbackServiceUrl();

			// The built-in fallback constant is returned without token replacement or environment
			// expansion.
			if (string.IsNullOrEmpty(url))
				url = QLM_DEFAULT_FALLBACK_URL;
			else
			{
				url = Regex.Replace(url, QLM_URL_HOST_TOKEN, getServiceHost() ?? string.Empty, RegexOptions.IgnoreCase);
				url = Regex.Replace(url, QLM_URL_ROOT_TOKEN, getServiceRoot() ?? string.Empty, RegexOptions.IgnoreCase);
				url = Environment.ExpandEnvironmentVariables(url);
			}

			return url;
		}

		/// <summary>
		/// Returns a file path, not a value read from a file. It keeps the data path's folder and
		/// extension and replaces the file name: data path folder F with extension .x and name "n"
		/// give F, the separator constant, "n", ".x".
		/// </summary>
		internal string ReadLicenseValue(string name)
		{
			string path = getDataPath();
			string extension = Path.GetExtension(path);
			// Path.GetDirectoryName yields null for a root or empty path, and string.Concat treats
			// that null as empty, so the result then starts with the separator.
			string folder = Path.GetDirectoryName(path);

			path = string.Concat(folder, QLM_LICENSE_PATH_SEPARATOR, name, extension);

			return path;
		}
    }
}
#pragma warning restore CS0162, CS0414, CA1416
