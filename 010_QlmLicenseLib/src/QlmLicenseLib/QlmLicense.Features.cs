using System;
using System.Collections.Generic;
using System.Text;
using IsUtils;
using MelleVio;
using System.Net;
using System.Net.NetworkInformation;
using QlmLicenseLib;
using System.Xml;
using System.Security.Principal;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region Interface Methods

		#region QLM Cloud

		/// <summary>
		/// Initiates an asynchronous ping request to the specified web service URL with a given timeout.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL.</param>
		/// <param name="timeout">The timeout value in milliseconds. Set to -1 for no timeout.</param>
		/// <returns>A task that represents the asynchronous ping operation. The task result contains the ping data.</returns>
		public async Task<PingData> PingAsync(string webServiceUrl, int timeout)
		{
			// Runs the synchronous Ping on a thread-pool thread, so a caller on the UI thread is
			// not blocked for up to the timeout.
			return await Task.Run(() => Ping(webServiceUrl, timeout));
		}

		#endregion

		#region Internationalization Support

		/// <summary>
		/// Gets or sets whether to use multibyte character resources. Useful in CJK environments. 
		/// </summary>
		public bool EnableMultibyte
		{
			get { return enableMultibyte; }
			set { enableMultibyte = value; }
		}

		/// <summary>
		/// Automatically detects and uses the current user's language UI settings to load the appropriate language resources for use in the QLM Web Service API.
		/// If unable to load resource language pack for the current thread's language, the Default language resources are used. 
		/// </summary>
		public bool EnableClientLanguageDetection
		{
			get { return wsUtils.EnableClientLanguageDetection; }
			set { wsUtils.EnableClientLanguageDetection = value; }
		}

		/// <summary>
		/// Gets or sets the culture name (e.g. "en", "fi-FI"). When set to a value other than
		/// "Auto", "Default", or empty, this culture takes priority over Enable Client Language
		/// Detection. Set to empty or "Auto" to re-enable automatic detection.
		/// </summary>
		public string CultureName
		{
			get { return wsUtils.CultureName; }
			set { wsUtils.CultureName = value; }
		}

		#endregion

		/// <summary>
		/// Gets or sets the optional client IP address transmitted to the QLM Web Service
		/// in the parameter envelope. This value is included in hash computations and
		/// the response encryption key when set. The IP is also recorded in the
		/// activation log for enhanced tracking.
		/// </summary>
		public string ClientIpAddress
		{
			get { return wsUtils.ClientIpAddress; }
			set { wsUtils.ClientIpAddress = value; }
		}

		#region PrivateKey

		public string PrivateKey
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				SimpleLicenseManager();
				return netLicenseMgr.PrivateKey;
			}
			[System.Security.SecuritySafeCritical]
			set
			{
				if (SimpleLicenseManager())
				{
					netLicenseMgr.PrivateKey = value;
				}
			}
		}

		#endregion

		#region PublicKey

		public string PublicKey
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				SimpleLicenseManager();
				return netLicenseMgr.PublicKey;
			}
			[System.Security.SecuritySafeCritical]
			set
			{
				if (SimpleLicenseManager())
				{
					netLicenseMgr.PublicKey = value;
				}
			}
		}

		#endregion

		#region BackwardCompatible

		public bool BackwardCompatible
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				SimpleLicenseManager();
				return netLicenseMgr.BackwardCompatible;
			}
			[System.Security.SecuritySafeCritical]
			set
			{
				// Kept in a field as well, so the value is remembered even when the license
				// manager cannot be set up.
				backwardCompatible = value;
				if (SimpleLicenseManager())
				{
					netLicenseMgr.BackwardCompatible = value;
				}
			}
		}

		#endregion

		#region AllowGenericKeys

		public bool AllowGenericKeys
		{
			// Unlike the other properties, these accessors do not call SimpleLicenseManager first
			// and rely on netLicenseMgr already existing.
			[System.Security.SecuritySafeCritical]
			get { return netLicenseMgr.AllowGenericKeys; }
			[System.Security.SecuritySafeCritical]
			set { netLicenseMgr.AllowGenericKeys = value; }
		}

		#endregion

		#region IsEvaluationPerUser

		public bool EvaluationPerUser
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				SimpleLicenseManager();
				return netLicenseMgr.EvalSettings.EvaluationPerUser;
			}
			[System.Security.SecuritySafeCritical]
			set
			{
				if (SimpleLicenseManager())
				{
					netLicenseMgr.EvalSettings.EvaluationPerUser = value;
				}
			}
		}
		#endregion

		#region DateTamperingGracePeriod

		public Int32 DateTamperingGracePeriod
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				if (SimpleLicenseManager())
				{
					return (System.Int32)netLicenseMgr.EvalSettings.GracePeriodPeriod;
				}
				// Fallback when the license manager is unavailable; the setter silently does
				// nothing in that case.
				return 1;
			}
			[System.Security.SecuritySafeCritical]
			set
			{
				if (SimpleLicenseManager())
				{
					netLicenseMgr.EvalSettings.GracePeriodPeriod = value;
				}
			}
		}
		#endregion

		#region WSCredentials

		public WebServiceCredentials WSCredentials
		{
			get
			{
				if (wsUtils != null)
				{
					return wsUtils.Credentials;
				}
				return null;
			}
			set
			{
				if (wsUtils != null)
				{
					wsUtils.Credentials = value;
				}
				// Reading BackwardCompatible calls SimpleLicenseManager, so setting credentials
				// can itself initialize the license manager.
				if (BackwardCompatible)
				{
					// Both web-service objects are shared through static fields, so they are
					// created once per process and later setters only update URL, credentials and
					// culture on the existing instance.
					if (QlmWebServiceUtils.soapExtension == null)
					{
						// The extension instance is built only to obtain its runtime type for the
						// configuration element; this instance and its settings are not the one
						// the framework runs.
						QlmSoapHeaderExtension soapHeaderExtension = new QlmSoapHeaderExtension(wsUtils.Uri);
						soapHeaderExtension.AllowGenericKeys = AllowGenericKeys;

						QlmWebServiceUtils.soapExtension = new System.Web.Services.Configuration.SoapExtensionTypeElement(soapHeaderExtension.GetType(), 1, System.Web.Services.Configuration.PriorityGroup.Low);
					}
					if (QlmWebServiceUtils.qlmUpdateCheckWebService == null)
					{
						// Reads wsUtils.Credentials without a null check, unlike the update branch
						// below; a null value reaching here throws.
						QlmWebServiceUtils.qlmUpdateCheckWebService = new QlmUpdateCheckWebService(wsUtils.Uri, wsUtils.Credentials.UserName, wsUtils.Credentials.Password);

						if (SearchUtils.StringTrim(CultureName) != null)
						{
							QlmWebServiceUtils.qlmUpdateCheckWebService.CultureName = CultureName;
						}
					}
					else
					{
						if (wsUtils != null)
						{
							QlmWebServiceUtils.qlmUpdateCheckWebService.Url = wsUtils.Uri;
							if (wsUtils.Credentials != null)
							{
								QlmWebServiceUtils.qlmUpdateCheckWebService.UserName = wsUtils.Credentials.UserName;
								QlmWebServiceUtils.qlmUpdateCheckWebService.Password = wsUtils.Credentials.Password;
							}

							if (SearchUtils.StringTrim(CultureName) != null)
							{
								QlmWebServiceUtils.qlmUpdateCheckWebService.CultureName = CultureName;
							}
						}
					}
				}
			}
		}

		#endregion

		#region CompareFeatures

		/// <summary>
		/// Compares element by element in order, so the same flags in a different order count as
		/// different. Two null arrays pass both null checks and then throw on Length.
		/// </summary>
		public bool CompareFeatures(int[] features1, int[] features2)
		{
			if (features1 == null && features2 != null)
			{
				return false;
			}
			if (features1 != null && features2 == null)
			{
				return false;
			}
			if (features1.Length != features2.Length)
			{
				return false;
			}
			for (int i = 0; i < features1.Length; i++)
			{
				if (!features1[i].Equals(features2[i]))
				{
					return false;
				}
			}
			return true;
		}
		#endregion

		#region ConvertFeaturesToString

		/// <summary>
		/// Produces "set:bits;" pairs for sets 0 to 3 only, masked to the eight FEATURES values;
		/// e.g. {5, 0, 2, 0} gives "0:5;2:2;" when those bits appear in FEATURES. Sets whose masked
		/// value is 0 are omitted, so an all-zero array gives an empty string.
		/// </summary>
		public string ConvertFeaturesToString(int[] features)
		{
			string featureString = String.Empty;
			if (features == null)
			{
				return String.Empty;
			}
			
			try
			{
				for (int i = 0; i < 4; i++)
				{
					int featureSet = 0;
					for (int j = 0; j < 8; j++)
					{
						if ((features[i] & FEATURES[j]) == FEATURES[j])
						{
							featureSet += FEATURES[j];
						}
					}
					if (featureSet > 0)
					{
						featureString += i.ToString() + ":" + featureSet.ToString() + ";";
					}
				}
			}
			catch
			{
			}
			return featureString;
		}
		#endregion

		#region ConvertFeatureStringToIDs

		/// <summary>
		/// Returns only the first well-formed "set:id" entry; malformed entries before it are
		/// skipped. Both outputs stay -1 when nothing parses.
		/// </summary>
		public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
		{
			bool retValue = false;
			featureSet = -1;
			featureID = -1;
			if (SearchUtils.StringTrim(featureString) != null)
			{
				char[] del1 = new char[] { ',', ';' };
				char[] del2 = new char[] { ':' };
				string[] featureList = featureString.Split(del1, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < featureList.Length; i++)
				{
					String featureIDSet = featureList[i];
					try
					{
						string[] featureArray = featureIDSet.Split(del2, StringSplitOptions.RemoveEmptyEntries);
						featureSet = MelleVio.Validator.StringToInt(featureArray[0]);
						featureID = MelleVio.Validator.StringToInt(featureArray[1]);
						retValue = true;
						break;
					}
					catch
					{
					}
				}
			}
			return retValue;
		}
		#endregion

		#region ConvertFeaturesToArray

		/// <summary>
		/// Reverses ConvertFeaturesToString: "0:5;2:2" gives {5, 0, 2, 0}. Repeated sets are OR-ed
		/// together, so "1:1,1:4" gives 5 in set 1.
		/// </summary>
		public int[] ConvertFeaturesToArray(string featureList)
		{
			int[] features = new int[4];
			if (SearchUtils.StringTrim(featureList) != null)
			{
				char[] del1 = new char[] { ',', ';' };
				char[] del2 = new char[] { ':' };
				string[] fList = featureList.Split(del1, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < fList.Length; i++)
				{
					String featureIDSet = fList[i];
					{
						try
						{
							string[] featureArray = featureIDSet.Split(del2, StringSplitOptions.RemoveEmptyEntries);
							int featureSet = MelleVio.Validator.StringToInt(featureArray[0]);
							int id = MelleVio.Validator.StringToInt(featureArray[1]);
							features[featureSet] |= id;
						}
						catch
						{
						}
					}
				}
			}
			return features;
		}
		#endregion

		#region FormatLicenseKey

		/// <summary>
		/// Formats the license key with separators.
		/// </summary>
		/// <param name="licenseKey">License key.</param>
		/// <param name="groupSize">Desired group size.</param>
		/// <param name="maxGroupSize">Desired max group size.</param>
		public static string FormatLicenseKey(String licenseKey, int groupSize, int maxGroupSize)
		{
			return LicenceManager.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
		}

		/// <summary>
		/// Formats the license key with separators.
		/// </summary>
		/// <param name="licenseKey">License key.</param>
		/// <param name="groupSize">Desired group size.</param>
		/// <param name="maxGroupSize">Desired max group size.</param>
		public String FormatLicenseKeyEx(String licenseKey, int groupSize, int maxGroupSize)
		{
			return LicenceManager.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
		}
		#endregion

		#region IsUserAdministrator

		/// <summary>
		/// Determines whether a user is within the administrator role.
		/// </summary>
		public bool IsUserAdministrator()
		{
			try
			{
				// Checks the current process token, so under UAC a non-elevated administrator
				// account reports false; any failure also yields false.
				return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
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
		#endregion

		#region OverrideEncryptionKey

		public String OverrideEncryptionKey
		{
			get { return overrideEncryptionKey; }
			set { overrideEncryptionKey = value; }
		}

		#endregion

		#region FloatingLicenseMaxOfflineDuration

		/// <summary>
		/// Gets or sets the number of days floating license leases should persist for.
		/// </summary>
		public Int32 FloatingLicenseMaxOfflineDuration
		{
			get { return floatingLicenseMaxOfflineDuration; }
			set { floatingLicenseMaxOfflineDuration = value; }
		}

		#endregion

		#region FloatingLicenseDbPath

		/// <summary>
		/// Gets or sets the file system path to store the floating licensing database on the client.
		/// </summary>
		public String FloatingLicenseDbPath
		{
			get { return floatingLicenseDbPath; }
			set { floatingLicenseDbPath = value; }
		}

		#endregion

		#region LoadSettingsXml

		public void LoadSettingsXml(string settingsXml)
		{
			if (SearchUtils.StringTrim(settingsXml) == null)
			{
				throw new Exception(String.Format(GetLocalizedString("E45E5509-EDBE-4E8E-BB09-22A1394759E5"), settingsXml)); // "Invalid settings XML string [{0}]."
			}
			LogUtils.Logger.Debug(4, 270, this, "Settings XML [" + StringUtils.SafeSubstring(settingsXml, 0, 100) + "]");

			Encoding decryptionEncoding = null;
			// An encrypted document carries an encoding preamble that must be stripped before
			// LoadXml, which would otherwise reject the leading characters.
			if (OSUtils.IsXMLEncrypted(settingsXml, out decryptionEncoding))
			{
				// The preamble length is measured after decoding its bytes as UTF-8, so this
				// assumes the preamble occupies that many leading characters of the string.
				string preamble = Encoding.UTF8.GetString(decryptionEncoding.GetPreamble());
				settingsXml = settingsXml.Remove(0, preamble.Length);

				LogUtils.Logger.Debug(4, 275, this, "Encrypted Settings XML [" + StringUtils.SafeSubstring(settingsXml, 0, 100) + "]");
			}

			XmlDocument settingsDoc = new XmlDocument();
			// With no resolver, external entities and DTDs are never fetched while parsing
			// settings.
			settingsDoc.XmlResolver = null;
			settingsDoc.LoadXml(settingsXml);
			// This message is logged on every call, whether or not settings are present.
			LogUtils.Logger.Debug(4, 280, this, "QlmLicense Settings NOT found in XML settings file. Loading Application Settings.");
			LoadSettings(settingsDoc);

			LogUtils.Logger.Debug(4, 285, this, "SettingsXml Loaded OK.");
		}

		#endregion

		#region LoadSettings

		public void LoadSettings(String settingsXmlFile)
		{
			// Separators are normalized before the existence check so that paths written with
			// either slash style resolve.
			settingsXmlFile = PathUtils.FixPathSeperators(settingsXmlFile);
			if (SearchUtils.StringTrim(settingsXmlFile) == null || (!FileUtils.DoesFileExist(settingsXmlFile)))
			{
				String msg = String.Format(GetLocalizedString("70D7356D-050D-44E8-9B67-B14E21C5CAAA"), settingsXmlFile); // "Can\'t locate Settings XML file at [{0}]."
				LogUtils.Logger.Debug(1, 315, this, msg);
				throw new Exception(msg);
			}

			XmlDocument settingsDoc = new XmlDocument();
			settingsDoc.XmlResolver = null;
			using (XmlTextReader reader = new XmlTextReader(settingsXmlFile))
			{
				// The reader gets its own null resolver because Load(reader) resolves through the
				// reader rather than the document.
				reader.XmlResolver = null;
				settingsDoc.Load(reader);
				LogUtils.Logger.Debug(4, 320, this, String.Format("Settings XML file [{0}] loaded.", settingsXmlFile));
				LoadSettings(settingsDoc);
			}
		}

		#endregion

		#region GetNodeValue

		/// <summary>
		/// Reads an AES-encrypted value keyed on the MD5 of this machine's host name, so a value
		/// encrypted on another host decrypts to empty. In that case, or when the node is missing,
		/// the plain-text fallback node is read instead.
		/// </summary>
		private String GetNodeValue(XmlNamespaceManager ns, XmlNode parent, string nodeName, string fallbackNodeName)
		{
			String nodeValue = GetNodeInnerText(ns, parent, nodeName, string.Empty);
			String lowerNodeValue = string.Empty;

			if (SearchUtils.StringTrim(nodeValue) != null)
			{
				lowerNodeValue = EncryptUtils.AESDecrypt(nodeValue, EncryptUtils.GetMd5Hash(Dns.GetHostName()), encryptionEncoding);
			}
			if (SearchUtils.StringTrim(lowerNodeValue) == null)
			{
				if (SearchUtils.StringTrim(fallbackNodeName) != null)
				{
					lowerNodeValue = GetNodeInnerText(ns, parent, fallbackNodeName, string.Empty);
				}
			}
			return lowerNodeValue;
		}

		#endregion

		#endregion
	}
}
