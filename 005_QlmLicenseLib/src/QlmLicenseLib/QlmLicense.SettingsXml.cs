using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Principal;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using DB.SQL;
using DBConnector;
using Bratelor.Licensing.Core.Domain;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true only when the process runs elevated and its Windows identity is in the
        /// built-in Administrators role; any failure while querying the identity yields false
        /// instead of throwing.
        /// </summary>
        public bool IsUserAdministrator()
        {
            bool isAdmin;
            // A non-elevated process reports false here even if the user belongs to
            // Administrators, so the role lookup is skipped.
            if (!Environment.IsPrivilegedProcess)
            {
                return false;
            }
            try
            {
                WindowsIdentity id = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new(id);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                isAdmin = false;
            }
            catch (Exception)
            {
                isAdmin = false;
            }
            return isAdmin;
        }

        /// <summary>
        /// Use this if you don't want to use the ApplicationSettings.Key for decryption.
        /// </summary>
        public string OverrideEncryptionKey
        {
            get { return overrideEncryptionKey; }
            set { overrideEncryptionKey = value; }
        }

        /// <summary>
        ///     Gets or sets the number of days a Floating License can run without
        ///     validation against the floating license server.  The server will
        ///     allow the client to run without validation for at most the Max Offline
        ///     Duration.  However, the client's clock needs to be accurate.  Any
        ///     attempt to manipulate the clock will make the license inactive.
        ///     Setting the value to 0 will disable the validation feature.
        /// </summary>
        /// <value>The floating license max offline duration.</value>
        public int FloatingLicenseMaxOfflineDuration
        {
            get { return floatingLicenseMaxOfflineDuration; }
            set { floatingLicenseMaxOfflineDuration = value; }
        }
        /// <summary>
        /// Gets or sets the path to the local copy of the floating license database.
        /// This setting is used by the QLM Admin tool.
        /// </summary>
        /// <remarks>
        /// When starting the online Admin tool, it will attempt to connect to the pass
        /// in the database specified.  If it is unable to connect to the database
        /// it will then attempt to bring the database file on the local computer.
        /// When the database is successfuly connected to, this file is kept up to 
        /// date.
        ///</remarks>
        public string FloatingLicenseDbPath
        {
            get { return floatingLicenseDbPath; }
            set { floatingLicenseDbPath = value; }
        }

        #region Helper Methods

        private string DecryptData(System.Xml.XmlNamespaceManager manager, XmlNode node, string path, string fallbackValue)
        {
            string data = null;
            string str;

            // An empty string default means a missing node is treated the same as an empty one and
            // leads to the fallback.
            data = GetData(manager, node, path, string.Empty);

            if (!string.IsNullOrEmpty(data))
            {
                // The decryption key is generated from the machine name, so encrypted values only
                // decrypt on a machine with the same name; a failed or empty decryption falls
                // through to the fallback path below.
                str = QlmLicenseLib.QlmDataEncryption.Decrypt(data, QlmLicenseLib.QlmDataEncryption.GenerateKey(Environment.MachineName), encryptionEncoding);
            }
            else
            {
                str = string.Empty;
            }

            // The fallback is read only when decryption produced nothing; here fallbackValue is
            // treated as an XPath to a plain value, not as a literal default.
            if (string.IsNullOrEmpty(str) && !string.IsNullOrEmpty(fallbackValue))
            {
                str = GetData(manager, node, fallbackValue, string.Empty);
            }

            return str;

        }
        #endregion //Helper Methods

        #region Load Settings

        /// <summary>
        /// Applies / loads the specified settings Xml to the library.
        /// </summary>
        /// <param name="settingsXml">The settings XML.</param>
        /// <remarks>Alternatively, you can load the settings file</remarks>
        public void LoadSettingsXml(string settingsXml)
        {
            Encoding encoding;
            // A null or empty string is rejected before parsing so the caller gets a QlmException
            // rather than an XML parse error.
            if (string.IsNullOrEmpty(settingsXml))
            {
                throw new QlmLicenseLib.QlmException(string.Format(StringResOverride.SettingXmlIsEmpty, settingsXml));
            }
            else
            {
                // Only the first 100 characters are traced, so large settings are not written to
                // the log in full.
                Verbose.WriteLine(TraceLevel.Verbose, 270, StringResOverride.LoadSettingsXml, string.Concat(StringResOverride.SettingsXmlReceived, settingsXml.Substring(0, Math.Min(100, settingsXml.Length))));

                if (Global.XmlHasUtf8EncodingAttribute(settingsXml, out encoding))
                {
                    string strConverted;
                    // Remove the byte order mark
                    strConverted = System.Text.Encoding.UTF8.GetString(encoding.GetPreamble());
                    settingsXml = settingsXml.Remove(0, strConverted.Length);

                    Verbose.WriteLine(TraceLevel.Verbose, 275, StringResOverride.LoadSettingsXml, string.Concat(StringResOverride.SettingsXmlPreambleRemoved, settingsXml.Substring(0, Math.Min(100, settingsXml.Length))));
                }
            }

            // Load and parse the Xml
            System.Xml.XmlDocument doc = new();
            // With no resolver, external entities and DTDs referenced by the settings are not
            // fetched.
            doc.XmlResolver = null;
            doc.LoadXml(settingsXml);
            Verbose.WriteLine(TraceLevel.Verbose, 280, StringResOverride.LoadSettingsXml, StringResOverride.SettingsXmlLoaded);

            // Apply the settings
            ApplyCurrentSettings(doc);
            Verbose.WriteLine(TraceLevel.Verbose, 285, StringResOverride.LoadSettingsXml, StringResOverride.SettingsXmlApplied);
        }

        /// <summary>
        /// Applies / loads the specified settings XML file to the library.
        /// </summary>
        /// <param name="settingsXmlFile">The settings XML file.</param>
        /// <remarks>Alternatively, you can load the settings XML</remarks>
        public void LoadSettings(string settingsXmlFile)
        {
            string msg;

            //start: security
            settingsXmlFile = Common.PreventCommandInjection(settingsXmlFile);
            //end:security

            if (string.IsNullOrEmpty(settingsXmlFile) || !Common.File_Exists(settingsXmlFile))
            {
                msg = string.Format(StringResOverride.SettingsFileNotFound, settingsXmlFile);
                Verbose.WriteLine(TraceLevel.Error, 315, StringResOverride.SevereExceptionOccured, msg);
                throw new QlmLicenseLib.QlmException(msg);
            }

            // Load and parse the Xml
            System.Xml.XmlDocument doc = new();

            XmlTextReader reader = new(settingsXmlFile);
            try
            {
                // DTDs are parsed but, with the resolver cleared on the next line, external
                // resources are not loaded.
                reader.DtdProcessing = DtdProcessing.Parse;
                reader.XmlResolver = null;
                doc.Load(reader);
                Verbose.WriteLine(TraceLevel.Verbose, 320, StringResOverride.SevereExceptionOccured, string.Format(StringResOverride.SettingsFileIncorrectFormat, settingsXmlFile));

                // Apply the settings
                ApplyCurrentSettings(doc);
            }
            finally
            {
                // The reader is closed even when loading or applying the settings throws,
                // releasing the file handle.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
        #endregion
    }
}
