/*
 * Adds members to the license class for checking administrator rights, exposing three settings
 * fields and loading settings from an XML string or file. Both loaders build an XmlDocument and
 * pass it, with this instance, to SettingsHandler.LoadSettingsXml, which applies the values. The
 * string loader first strips any encoding preamble found in the text. ResolveNodeValue decrypts a
 * node's value with the internal key and falls back to a plain alternate node when that yields
 * nothing.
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
			bool result;
			try
			{
				// The double negation reads as: on Windows Phone, report false without querying
				// the current identity.
				if (!(Utilities.OperatingSystemName() != "Windows Phone"))
				{
					result = false;
				}
				else
				{
					WindowsIdentity current = WindowsIdentity.GetCurrent();
					WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
					result = windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
				}
			}
			catch (UnauthorizedAccessException)
			{
				result = false;
			}
			catch
			{
				result = false;
			}
			return result;
		}

		public string OverrideEncryptionKey
		{
			get { return overrideEncryptionKey; }
			set { overrideEncryptionKey = value; }
		}

		public int FloatingLicenseMaxOfflineDuration
		{
			get { return floatingLicenseMaxOfflineDuration; }
			set { floatingLicenseMaxOfflineDuration = value; }
		}

		public string FloatingLicenseDbPath
		{
			get { return floatingLicenseDbPath; }
			set { floatingLicenseDbPath = value; }
		}

		public void LoadSettingsXml(string settingsXml)
		{
			if (String.IsNullOrEmpty(settingsXml))
			{
				throw SelfHolder271.GenerateException(StringFormatter.PutResourceInto(MessageKeys.Resolve(175948), settingsXml));
			}

			EventLogger.WriteDebugLine(4, 270, "QlmLicense.LoadSettingsXml()", String.Format("settingsXml : {0}...", SelfHolder144.Substring(settingsXml, 0, 100)));

			bool hasPreamble;
			XmlDocument xmlDocument;
			string preamble;
			Encoding encoding = null;
			// The check fills encoding by reference, and the branch below relies on it being set
			// whenever the result is true.
			hasPreamble = XmlSettingsLoader.HasAttribute(settingsXml, ref encoding);

			if (hasPreamble)
			{
				// The preamble bytes are turned back into characters so their count tells how many
				// leading characters to cut before parsing.
				preamble = TextEncodings.GetEncoding().GetString(encoding.GetPreamble());
				settingsXml = settingsXml.Remove(0, preamble.Length);

				EventLogger.WriteDebugLine(4, 275, "QlmLicense.LoadSettingsXml()", String.Format("Encrypted settingsXml : {0}...", SelfHolder144.Substring(settingsXml, 0, 100)));
			}

			xmlDocument = new XmlDocument();
			// A null resolver stops LoadXml from fetching external DTDs or entities.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(settingsXml);

			EventLogger.WriteDebugLine(4, 280, "QlmLicense.LoadSettingsXml()", "end");

			SettingsHandler.LoadSettingsXml(this, xmlDocument);

			EventLogger.WriteDebugLine(4, 285, "QlmLicense.LoadSettingsXml()", MessageKeys.Resolve(175668));
		}

		public void LoadSettings(string settingsXmlFile)
		{
			// Trim runs before the empty check, so a null path throws here instead of reaching the
			// error message.
			settingsXmlFile = settingsXmlFile.Trim();

			if (String.IsNullOrEmpty(settingsXmlFile) || !FileChecks.Exists(settingsXmlFile))
			{
				string reason;

				reason = StringFormatter.PutResourceInto(MessageKeys.Resolve(175827), settingsXmlFile);

				EventLogger.WriteDebugLine(1, 315, "QlmLicense.LoadSettings()", reason);

				throw SelfHolder271.GenerateException(reason);
			}

			XmlDocument xmlDocument;
			XmlTextReader reader;

			xmlDocument = new XmlDocument();

			using (reader = XmlReaderFactory2.CreateXmlTextReader(settingsXmlFile))
			{
				XmlReaderValidator.Read(reader);

				xmlDocument.Load(reader);

				EventLogger.WriteDebugLine(4, 320, "QlmLicense.LoadSettings()", StringFormatter.PutResourceInto(MessageKeys.Resolve(174352), settingsXmlFile));

				SettingsHandler.LoadSettingsXml(this, xmlDocument);
			}
		}

		private string ResolveNodeValue(XmlNamespaceManager nmsp, XmlNode nodeParent, string nodeName, string alternateNodeName)
		{
			string encryptedValue;
			string value;
			bool hasEncryption;

			encryptedValue = NodeValueReader3.GetNodeValueInternal(this, nmsp, nodeParent, nodeName, String.Empty);
			value = String.Empty;

			hasEncryption = !String.IsNullOrEmpty(encryptedValue);
			if (hasEncryption)
			{
				value = SelfHolder536.DecryptData(encryptedValue, InstanceHolder341.InternalEncryptionKey(InstanceHolder340.GetInstance()), encryptionEncoding);
			}

			// The fallback runs when there is no encrypted node or decryption gives an empty
			// string, and its value is used without decryption. With no alternate name, an empty
			// string is returned.
			if (String.IsNullOrEmpty(value) && !String.IsNullOrEmpty(alternateNodeName))
			{
				value = NodeValueReader3.GetNodeValueInternal(this, nmsp, nodeParent, alternateNodeName, String.Empty);
			}

			return value;
		}
	}
}
