/*
 * Loads license settings into this object, either from an XML string or from an XML file, and both
 * paths end by handing the parsed document to AppLicense.ReadLicenseSettings. The class also
 * offers a Windows administrator check, plain accessors over fields used elsewhere, and a helper
 * that decrypts one node's text or falls back to a second node.
 */
using System;
using System.Security.Principal;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		public bool IsUserAdministrator()
		{
			// Non-Windows platforms return false without calling the Windows identity APIs.
			if (!OperatingSystem.IsWindows())
			{
				return false;
			}
			bool result;
			try
			{
				using WindowsIdentity current = WindowsIdentity.GetCurrent();
				WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
				result = windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
			}
			catch (UnauthorizedAccessException)
			{
				result = false;
			}
			catch
			{
				// Any failure while querying the identity yields false, so callers never see an
				// exception from this check.
				result = false;
			}
			return result;
		}

		public string OverrideEncryptionKey
		{
			get
			{
				return overrideEncryptionKey;
			}
			set
			{
				overrideEncryptionKey = value;
			}
		}

		public int FloatingLicenseMaxOfflineDuration
		{
			get
			{
				return floatingLicenseMaxOfflineDuration;
			}
			set
			{
				floatingLicenseMaxOfflineDuration = value;
			}
		}

		public string FloatingLicenseDbPath
		{
			get
			{
				return floatingLicenseDbPath;
			}
			set
			{
				floatingLicenseDbPath = value;
			}
		}

		public void LoadSettingsXml(string settingsXml)
		{
			if (string.IsNullOrWhiteSpace(settingsXml))
			{
				// Null, empty or whitespace input throws before anything is logged.
				throw new Exception(string.Format(StringTable.Lookup(304481), settingsXml));
			}
			// Math.Min keeps Substring in range, so strings shorter than 100 characters are logged
			// whole.
			StaticHolder118.DLog(4, 270, StringTable.Lookup(299984), "settingsXml = " + settingsXml.Substring(0, Math.Min(100, settingsXml.Length)));
			Encoding decodeEncoding = null;
			bool flag = ContentEncodingDetector.TryGetEncodingFromBase64String(settingsXml, ref decodeEncoding);
			if (flag)
			{
				// When the detector reports an encoding, that encoding's preamble, decoded as
				// UTF-8 text, is cut from the front. For example, a three-byte UTF-8 preamble
				// decodes to one character, so one character is removed.
				string preamble = Encoding.UTF8.GetString(decodeEncoding.GetPreamble());
				settingsXml = settingsXml.Remove(0, preamble.Length);
				StaticHolder118.DLog(4, 275, StringTable.Lookup(299984), "decoded settingsXml = " + settingsXml.Substring(0, Math.Min(100, settingsXml.Length)));
			}
			XmlDocument xmlDocument = Holder487.CreateXmlDocument();
			// With no resolver, external DTDs and entities are not fetched while parsing.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(settingsXml);
			StaticHolder118.DLog(4, 280, StringTable.Lookup(299984), StringTable.Lookup(299604));
			AppLicense.ReadLicenseSettings(this, xmlDocument);
			StaticHolder118.DLog(4, 285, StringTable.Lookup(299984), StringTable.Lookup(299638));
		}

		public void LoadSettings(string settingsXmlFile)
		{
			// The path is expanded first, so the existence check and the error text both use the
			// expanded path.
			settingsXmlFile = PathResolver.ExpandPath(settingsXmlFile);
			if (string.IsNullOrWhiteSpace(settingsXmlFile) || !Holder048.IsFileExists(settingsXmlFile))
			{
				string text = string.Format(StringTable.Lookup(300398), settingsXmlFile);
				StaticHolder118.DLog(1, 315, StringTable.Lookup(299661), text);
				throw new Exception(text);
			}
			XmlDocument xmlDocument = Holder487.CreateXmlDocument();
			XmlTextReader xmlTextReader = new XmlTextReader(settingsXmlFile);
			try
			{
				xmlTextReader.XmlResolver = null;
				xmlTextReader.Read();
				xmlDocument.Load(xmlTextReader);
				StaticHolder118.DLog(4, 320, StringTable.Lookup(299661), "loaded llcSettingsFile = " + settingsXmlFile);
				AppLicense.ReadLicenseSettings(this, xmlDocument);
			}
			finally
			{
				// The reader is closed even when parsing or reading the settings throws.
				if (xmlTextReader != null)
				{
					xmlTextReader.Close();
				}
			}
		}

		private string ReadNodeValue(XmlNamespaceManager nsmgr, XmlNode xnProject, string nodeText, string nodeNewText)
		{
			// The value under nodeText is decrypted only when non-blank, using the key source and
			// encryptionEncoding.
			string text = ReadLicenseSettingsType.GetNodeAttributesText(this, nsmgr, xnProject, nodeText, string.Empty);
			string result = string.Empty;
			bool flag = string.IsNullOrWhiteSpace(text);
			if (!flag)
			{
				result = StaticHolder135.DecryptText(text, StaticHolder134.GetKey(StaticHolder133.GetKeySource()), encryptionEncoding);
			}
			// If decryption gives blank text and nodeNewText is set, that node's text is returned
			// as read, without decryption.
			bool flag3 = string.IsNullOrWhiteSpace(result) && !string.IsNullOrWhiteSpace(nodeNewText);
			if (flag3)
			{
				result = ReadLicenseSettingsType.GetNodeAttributesText(this, nsmgr, xnProject, nodeNewText, string.Empty);
			}
			return result;
		}
	}
}
