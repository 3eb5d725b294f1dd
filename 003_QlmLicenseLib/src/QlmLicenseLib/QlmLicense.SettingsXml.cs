using System;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Reports whether the current process identity is in the built-in Administrators role;
        /// every failure path, including a non-Windows platform, yields false instead of throwing.
        /// </summary>
        public bool IsUserAdministrator()
        {
            bool isadmin = false;
            if (!AdminChecker.IsWindows())
                return false;

            try
            {
                // The pattern match only proceeds when GetCurrent returns a non-null identity;
                // otherwise isadmin keeps its initial false.
                if (WindowsIdentity.GetCurrent() is WindowsIdentity user)
                {
                    WindowsPrincipal principal = new(user);
                    isadmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch (UnauthorizedAccessException)
            {
                isadmin = false;
            }
            catch (Exception)
            {
                isadmin = false;
            }

            return isadmin;
        }

        #region Security

        /// <summary>
        /// Plain pass-through to a backing field; nothing is validated or applied when the value is
        /// set.
        /// </summary>
        public string OverrideEncryptionKey 
        {
            get { return overrideEncryptionKey; }
            set { overrideEncryptionKey = value; }
        }

        #endregion

        #region Floating License

        /// <summary>
        /// Stored as given with no range check, so zero or negative values reach whatever code
        /// reads the field.
        /// </summary>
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

        #endregion


        #region License Settings

        /// <summary>
        /// Parses settings held in a string rather than a file and hands the resulting document to
        /// SettingsBinder, which fills this license from it.
        /// </summary>
        public void LoadSettingsXml(string settingsXml)
        {
            // Whitespace-only input is rejected as well as null or empty, because the trimmed text
            // is what gets tested.
            if (string.IsNullOrEmpty(settingsXml?.Trim()))
                throw new ArgumentException(string.Format(ErrMsg.InvalidSettingsXmlValueFormat, settingsXml));

            // Only the first 100 characters go to the trace; Math.Min keeps Substring in range for
            // shorter input.
            ErrorReporter.Write(TraceSeverityId.Verbose, 270, SharedMsg.TraceSource, SharedMsg.LicenseBeginLoadSettingsXmlStrFormat + settingsXml.Substring(0, Math.Min(100, settingsXml.Length)));
            Encoding decryptionEncoding = null;
            // When an encoding is detected, a prefix is assumed to lead the text; its length
            // equals that of the Base64 string built from the AppPathProvider value and the
            // encoding's bytes, and that many characters are cut from the front before parsing.
            if (EncodingDetector.TryDetectEncoding(settingsXml, ref decryptionEncoding))
            {
                string preamble = Base64Encoder.Encode(AppPathProvider.GetValue(), EncodingBytesProvider.GetBytes(decryptionEncoding));
                settingsXml = settingsXml.Remove(0, preamble.Length);
                ErrorReporter.Write(TraceSeverityId.Verbose, 275, SharedMsg.TraceSource, SharedMsg.LicenseBeginLoadSettingsXmlStrFormat + settingsXml.Substring(0, Math.Min(100, settingsXml.Length)));
            }

            var doc = XmlDocumentFactory.CreateXmlDoc();
            // With no resolver, LoadXml does not fetch external resources such as DTDs referenced
            // by the text.
            doc.XmlResolver = null;
            doc.LoadXml(settingsXml);
            ErrorReporter.Write(TraceSeverityId.Verbose, 280, SharedMsg.TraceSource, SharedMsg.LicenseSettingsXmlParsed);

            SettingsBinder.LoadLicense(this, doc);
            ErrorReporter.Write(TraceSeverityId.Verbose, 285, SharedMsg.TraceSource, SharedMsg.LicenseSettingsXmlLoaded);
        }

        /// <summary>
        /// File counterpart of LoadSettingsXml, ending in the same SettingsBinder.LoadLicense step.
        /// </summary>
        public void LoadSettings(string settingsXmlFile)
        {
            // The normalized path is used both for the existence check and in the error message.
            settingsXmlFile = PathNormalizer.GetCanonicalPath(settingsXmlFile);

            if (string.IsNullOrEmpty(settingsXmlFile?.Trim()) ||
               !File.Exists(settingsXmlFile))
            {
                var scol = ErrMsg.SettingsFileNotExistingFormat;
                var s = string.Format(scol, settingsXmlFile);
                ErrorReporter.Write(TraceSeverityId.Information, 315, SharedMsg.TraceSource, s);

                throw new ArgumentException(s);
            }

            var doc = XmlDocumentFactory.CreateXmlDoc();
            using (XmlTextReader reader = new XmlTextReader(settingsXmlFile))
            {
                // The reader is configured before Load so its settings govern the parse.
                ReaderInitializer.Initialize(reader);
                doc.Load(reader);
                ErrorReporter.Write(TraceSeverityId.Verbose, 320, SharedMsg.TraceSource, string.Format(SharedMsg.LicenseLoadedSettingsFileFormat, settingsXmlFile));
                // Binding runs inside the using block, so the reader is disposed only after the
                // license has been filled.
                SettingsBinder.LoadLicense(this, doc);
            }
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Gets a decrypted string value from an XML document
        /// </summary>
        /// <param name="nsmgr">XmlNamespaceManager</param>
        /// <param name="node">Node to read from</param>
        /// <param name="elementText">Xpath</param>
        /// <param name="fallbackElementText">Xpath read when no value was found</param>
        /// <returns></returns>
        private string ReadNodeValue(XmlNamespaceManager nsmgr, XmlNode node, string elementText, string fallbackElementText)
        {
            // The primary element is read with an empty default, so a missing node gives an empty
            // string and skips decryption.
            string sret = NodeValueReader2.ReadValue(this, nsmgr, node, elementText, string.Empty);
            string retVal = string.Empty;

            if (!string.IsNullOrEmpty(sret))
                retVal = ValueDecryptor.DecryptString(sret, DecryptionKeyProvider.GetKey(KeyBytesProvider.GetKeyBytes()), encryptionEncoding);

            // The fallback is used both when the primary element is absent and when decryption
            // returns empty; its value is returned as read, without decryption.
            if (string.IsNullOrEmpty(retVal) && !string.IsNullOrEmpty(fallbackElementText))
                retVal = NodeValueReader2.ReadValue(this, nsmgr, node, fallbackElementText, string.Empty);

            return retVal;
        }

        #endregion
    }
}
