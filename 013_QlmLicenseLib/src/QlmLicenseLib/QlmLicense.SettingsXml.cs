using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Defines a licence record that can be used to communicate with a QLM server and validate it
    /// </summary>
    [ComVisible(true),
     ProgId("Bratelor.QlmLicense"),
     Guid("767AB2C7-C527-42C4-9874-8FCABD40B755"),
     ToolboxItem(false),
     Serializable]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region attributes
        /// <summary>
        /// Determines whether the current user is in the administrators role.
        /// </summary>
        public bool IsUserAdministrator()
        {
            // Any failure to query the current identity is reported as not an administrator
            // instead of being thrown.
            bool b;
            try
            {
                WindowsIdentity id = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(id);
                b = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                b = false;
            }
            catch
            {
                b = false;
            }
            return b;
        }
        #endregion // attributes

        #region properties

        #region settings

        /// <summary>
        /// Gets or sets the OverrideEncryptionKey value.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the max time in seconds that an offline license can be used before requiring communication with the license server.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the path to the floating license database file.
        /// </summary>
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
        #endregion // settings pp

        #endregion // properties

        #region method


        /// <summary>
        /// Sets the license settings using the specified XML based string.
        /// </summary>
        /// <param name="settingsXml">XML based setting string.</param>
        public void LoadSettingsXml(string settingsXml)
        {
            if (String.IsNullOrEmpty(settingsXml))
                throw new ArgumentException("settingsXml==null or settingsXml.Length==null");

            // Only the first 100 characters of the settings are traced, so long settings do not
            // flood the trace output.
            Trace.WriteLineIf(QlmDiagnostics.TraceVerbose, "qlm: 'QlmLicense' LoadSettingsXml : \r\n" + (settingsXml.Length > 100 ? settingsXml.Substring(0, 100) : settingsXml));

            System.Text.Encoding encoding;

            // When marked, the settings text starts with the encoding's preamble read as UTF-8
            // text; only that many characters are removed before parsing.
            bool bIsEncrypted = ProcessEncryptionPrologueXml(settingsXml, out encoding);
            if (bIsEncrypted)
            {
                string prologue = Encoding.UTF8.GetString(encoding.GetPreamble());

                // Removal counts characters of the decoded preamble, not bytes, so the count
                // follows the length of the UTF-8 string built above.
                settingsXml = settingsXml.Remove(0, prologue.Length);

                Trace.WriteLineIf(QlmDiagnostics.TraceVerbose, "qlm: 'QlmLicense' LoadSettingsXml by decrypting..\r\n" + (settingsXml.Length > 100 ? settingsXml.Substring(0, 100) : settingsXml));
            }

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external entities and DTD references in the settings text are not
            // fetched while loading.
            xmlDoc.XmlResolver = null;

            xmlDoc.LoadXml(settingsXml);

            Trace.WriteLineIf(QlmDiagnostics.TraceVerbose, "qlm: 'QlmLicense' LoadSettingsXml : settings xml loaded");

            UseXml(xmlDoc);

            Trace.WriteLineIf(QlmDiagnostics.TraceVerbose, "qlm: 'QlmLicense' LoadSettingsXml : settings applied");
        }


        /// <summary>
        /// Applies the settings specified in the specified XML file.
        /// </summary>
        /// <param name="settingsXmlFile">Location of the settings.xml file.</param>
        public void LoadSettings(string settingsXmlFile)
        {
            string r = CryptoToolsPro.ResolveEnvironmentVariablesInPath(settingsXmlFile);
            // An unresolved path and a path to a file that does not exist both raise the same
            // ArgumentException, after being logged.
            if (String.IsNullOrEmpty(r) || !File.Exists(r))
            {
                string error;
                error = "settingsXmlFile==null or settingsXmlFile.Length==null";
                QlmDiagnostics.LogAlways(0, "QlmLicense.LoadSettings failed : \r\n" + error);
                throw new ArgumentException(error);
            }

            QlmDiagnostics.LogDebug(1, "QlmLicense.LoadSettings : " + r);

            XmlDocument xmlDoc = new XmlDocument();

            // The reader is closed in the finally block so the settings file stays unlocked even
            // when Load throws on malformed XML.
            XmlTextReader reader = new XmlTextReader(r);
            try
            {
                // The resolver is cleared before Load so that the file's external references are
                // never resolved.
                reader.XmlResolver = null;
                xmlDoc.Load(reader);
            }
            finally
            {
                // ensure that the file is released
                if (reader != null)
                    reader.Close();
            }

            UseXml(xmlDoc);
        }

        /// <summary>
        /// Handles the invokation of XmlNamespaceManager.SelectSingleNode in a centralized way
        /// </summary>
        private string ReadNodeValue(XmlNamespaceManager xmlNsManager,
            XmlNode xmlNode, string xPath, string propFallbackValue)
        {
            string xmlNodeContent = String.Empty;

            xmlNodeContent = Invoke_XmlNamespaceManager_SelectSingleNode(xmlNsManager, xmlNode, xPath, String.Empty);
            if (!String.IsNullOrEmpty(xmlNodeContent))
            {
                // Only a non-empty node value is converted with the local code page and encryption
                // encoding; an empty value skips conversion and goes to the fallback.
                xmlNodeContent = StrConvert(xmlNodeContent, localCodePage.ByteArray, encryptionEncoding);
            }

            // The fallback path is tried only when the primary value is empty after conversion;
            // its result is returned without conversion.
            if (String.IsNullOrEmpty(xmlNodeContent) && !String.IsNullOrEmpty(propFallbackValue))
            {
                // The fallback value is used as an XPath expression, not as a literal default
                // value.
                xmlNodeContent = Invoke_XmlNamespaceManager_SelectSingleNode(xmlNsManager, xmlNode, propFallbackValue, String.Empty);
            }

            return xmlNodeContent;
        }
        #endregion // method
    } // class QlmLicense
} // namespace
