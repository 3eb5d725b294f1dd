/*
 * Saves and restores the wizard control's configuration as XML. Loading deserializes a
 * QlmWizardProperties2 object, either from a string or from a file, and copies its Properties onto
 * the control through LoadProperties. Some runtime values are read before that copy and assigned
 * back after it, and then the control is initialized again. Saving serializes the control into the
 * main file and writes the localizable texts to a separate per-locale XML file, whose path
 * ResolveSettingsPath builds from the main file path and the locale name. ReadSettingsDocument
 * reads such a locale file back onto the control's text properties.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using QlmLicenseLib;

namespace DorleNor.v10;

/// <summary>
///     Provides a default implementation of the QLM Wizard control. The control allows users to configure and
///     customize the activation and registration experience.
/// </summary>
public partial class QlmWizardControl : UserControl, ISupportInitialize
{
    /// <summary>
    ///     Loads the control properties from the specified xml string.
    /// </summary>
    /// <param name="settingsXml">The settings XML.</param>
    public void LoadSettingsXml(string settingsXml)
    {
        // Parse and deserialization errors are reported in a message box instead of being thrown,
        // so the caller gets no failure signal from this method.
        try
        {
            // isInitialized2 stays true only while loaded properties are applied; the finally
            // block clears it whether loading succeeds or fails.
            isInitialized2 = true;

            // Null or empty input does nothing: the current settings stay in place and the
            // controls are not initialized again.
            if (!string.IsNullOrEmpty(settingsXml))
            {
                // remove the byte order mark, if any.
                var preamble = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());
                // Text taken from a UTF-8 file that has a byte order mark can start with the
                // U+FEFF character. That character is removed before the text reaches the XML
                // reader.
                if (settingsXml.StartsWith(preamble, StringComparison.Ordinal))
                {
                    settingsXml = settingsXml.Remove(0, preamble.Length);
                }

                using (var reader = System.Xml.XmlReader.Create(new StringReader(settingsXml)))
                {
                    var ser = new XmlSerializer(typeof(QlmWizardProperties2));
                    // The deserialized object is disposed after its Properties have been copied
                    // onto this control.
                    using (var so = (QlmWizardProperties2)ser.Deserialize(reader))
                    {
                        reader.Close();
                        LoadProperties(so.Properties, this);
                    }
                }

                // ComputerID is read after the properties have been copied, and it is assigned
                // back after isFormLoaded is updated, so its setter runs again with the current
                // value.
                var computerId = ComputerID;
                if (license != null)
                {
                    // When a license object exists, isFormLoaded takes its IsGenuine result;
                    // otherwise it keeps its previous value.
                    isFormLoaded = license.IsGenuine;
                }

                ComputerID = computerId;
                // The cached license model is cleared and the definition is flagged dirty before
                // InitializeControls runs.
                licenseModel = ELicenseModel.none;
                licenseDefinitionDirty = true;
                InitializeControls();
            }
        }
        catch (System.Xml.XmlException exp)
        {
            // An XmlException means the text is not well-formed XML; its message is shown as it
            // is.
            MessageBox.Show(exp.Message, StringTable.Resolve(65012), MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
        catch (InvalidOperationException exp)
        {
            // XmlSerializer wraps errors that arise while mapping XML to QlmWizardProperties2 in
            // an InvalidOperationException, so the inner exception's message is the one shown.
            MessageBox.Show(exp.InnerException.Message, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK,
                MessageBoxIcon.Stop);
        }
        finally
        {
            // Runs on every exit path, including the handled exceptions above.
            this.isInitialized2 = false;
        }
    }

    /// <summary>
    ///     Loads the control settings from the specified file name.
    /// </summary>
    /// <param name="filename">The path of the file to load.</param>
    /// <returns>True if sucessful, fales otherwise.</returns>
    public bool LoadSettings(string filename)
    {
        // An empty locale means that no per-locale text file is read after the main settings.
        return this.LoadSettings(filename, string.Empty);
    }

    /// <summary>
    ///     Loads the control settings from the specified file name.
    /// </summary>
    /// <param name="filename">The path of the file to load.</param>
    /// <param name="locale">The RFC 4646 language tag.</param>
    /// <returns>True if sucessful, fales otherwise.</returns>
    public bool LoadSettings(string filename, string locale)
    {
        // Passing false makes the control initialize at once rather than waiting until it is
        // placed on a form.
        return this.LoadSettings(filename, locale, false);
    }

    /// <summary>
    ///     Loads the control settings from the specified file name.
    /// </summary>
    /// <param name="filename">The path of the file to load.</param>
    /// <param name="locale">The RFC 4646 language tag.</param>
    /// <param name="delayInitialization">
    ///     A valued indicating whether to delay initialization of the control until its assigned to a
    ///     form.
    /// </param>
    /// <returns>True if sucessful, fales otherwise.</returns>
    public bool LoadSettings(string filename, string locale, bool delayInitialization)
    {
        var result = false;
        // The name is normalized before the existence check. If the file does not exist, nothing
        // is changed and false is returned.
        filename = IFrame.IFrame.FixFileName(filename);
        if (File.Exists(filename))
        {
            // DisposeOld runs here before reading and again before the properties are applied.
            DisposeOld();
            QlmWizardProperties2? so = null;
            try
            {
                isInitialized2 = true;
                // The settings path is stored in licenseKeyBuffer; ExportLocaleFiles later finds
                // the locale files relative to this path.
                licenseKeyBuffer = filename;
                using (var reader = new StreamReader(filename))
                {
                    var ser = new XmlSerializer(typeof(QlmWizardProperties2));
                    // Every exception from reading or deserializing is rethrown. In this first
                    // phase a bad file makes the method throw instead of returning false.
                    so = (QlmWizardProperties2)ser.Deserialize(reader);
                    reader.Close();
                }
            }
            catch (XmlException)
            {
                throw;
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // ResetDirty and the flag reset run even when deserialization has thrown.
                ResetDirty();
                isInitialized2 = false;
            }

            try
            {
                isInitialized2 = true;
                DisposeOld();
                // These values are captured before LoadProperties overwrites them with the file's
                // contents, and most are assigned back afterwards.
                var computerId = ComputerID;
                var computerName = ComputerName;
                var commandLineArgs = CommandLineArgs;
                var autoClose = AutoClose;
                var skipWelcomePage = SkipWelcomePage;
                var skipEulaPage = SkipEulaPage;
                var skipPrivacyPage = SkipPrivacyPage;
                var skipOfflinePage = SkipOfflinePage;
                var skipActivationPage = SkipActivationPage;
                var activationKeySetting = ActivationKey;
                LoadProperties(so.Properties, this);
                if (so != null)
                {
                    so.Dispose();
                }

                // The locale text must exactly match an ESupportedLocales name. Example: for
                // C:\cfg\wizard.xml and locale L, the texts are read from
                // C:\cfg\L\wizard<separator>L.xml. An unknown name or a missing file is ignored,
                // and the texts from the main file stay in place.
                if (!string.IsNullOrEmpty(locale))
                {
                    try
                    {
                        Locale = (ESupportedLocales)Enum.Parse(typeof(ESupportedLocales), locale);
                        var localeFile = ResolveSettingsPath(filename, locale, false);
                        ReadSettingsDocument(localeFile, this);
                    }
                    catch
                    {
                    }
                }

                if (license != null)
                {
                    isFormLoaded = license.IsGenuine;
                }

                // Restoring these values means the caller's machine identity, command line and
                // auto-close choice outlive the load; DelayInitialization comes from the argument,
                // not from the file.
                ComputerName = computerName;
                CommandLineArgs = commandLineArgs;
                ComputerID = computerId;
                licenseModel = ELicenseModel.none;
                AutoClose = autoClose;
                DelayInitialization = delayInitialization;
                // The page-skip flags are restored only when an activation key was set before
                // loading. Otherwise the skip settings from the file are used.
                if (!string.IsNullOrEmpty(activationKeySetting))
                {
                    SkipWelcomePage = skipWelcomePage;
                    SkipEulaPage = skipEulaPage;
                    SkipPrivacyPage = skipPrivacyPage;
                    SkipOfflinePage = skipOfflinePage;
                    SkipActivationPage = skipActivationPage;
                }

                licenseDefinitionDirty = true;
                // With delayed initialization, the controls are only reset with a resource text,
                // and full initialization is left for later.
                if (delayInitialization)
                {
                    ResetControls(StringTable.Resolve(64661));
                }
                else
                {
                    InitializeControls();
                }

                // true is returned only when every step above has completed. A failure in this
                // phase shows a message box and leaves the result false.
                result = true;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, StringTable.Resolve(65299), MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
            }
            finally
            {
                // ResetDirty also runs after this phase, whether it succeeded or failed.
                ResetDirty();
                isInitialized2 = false;
            }
        }

        return result;
    }

    /// <summary>
    ///     Svaes the control settings to the specified file name.
    /// </summary>
    /// <param name="filename">The path of the file to load.</param>
    /// <param name="featuresDefinition">The features definition applicable for this control.</param>
    /// <param name="errorMessage">The error message if any, for this attempt to save.</param>
    /// <returns>True if sucessful, fales otherwise.</returns>
    public bool SaveSettings(string filename, string featuresDefinition, ref string errorMessage)
    {
        QlmWizardProperties2? so = null;
        var result = false;
        try
        {
            // The main file is written as indented UTF-8 without a byte order mark and without an
            // XML declaration.
            var xmlWriterSettings = new System.Xml.XmlWriterSettings
            {
                Indent = true,
                IndentChars = StringTable.Resolve(63807),
                Encoding = new UTF8Encoding(false),
                OmitXmlDeclaration = true
            };

            System.Xml.XmlWriter writer;
            string locale;

            // The serialized object is built from the control's current state and records the
            // application's product version and the given features definition.
            so = new QlmWizardProperties2(this);
            so.ProductVersion = Application.ProductVersion;
            so.FeaturesDefinition = featuresDefinition;
            writer = System.Xml.XmlWriter.Create(filename, xmlWriterSettings);
            var ser = new XmlSerializer(typeof(QlmWizardProperties2));
            ser.Serialize(writer, so);
            writer.Close();
            ESupportedLocales loc;
            // The localized texts are written to a separate file for the locale of the settings.
            loc = so.Locale;
            // Passing true creates the locale directory beside the main file if needed. If the
            // directory cannot be made, the path is empty and no locale file is written, but the
            // method still returns true.
            locale = ResolveSettingsPath(filename, loc.ToString(), true);
            WriteSettingsDocument(locale, this);
            result = true;
        }
        catch (XmlException exp)
        {
            // Each failure stores its message in errorMessage and shows it in a message box;
            // result stays false.
            errorMessage = exp.Message;
            MessageBox.Show(exp.Message, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK,
                MessageBoxIcon.Stop);
        }
        catch (InvalidOperationException exp)
        {
            errorMessage = exp.Message;
            MessageBox.Show(exp.InnerException.Message, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK,
                MessageBoxIcon.Stop);
        }
        catch (Exception exp)
        {
            errorMessage = exp.Message;
            MessageBox.Show(exp.Message, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK,
                MessageBoxIcon.Stop);
        }

        return result;
    }

    /// <summary>
    /// currentLanguage is used as a file path here. The result places a file of the same base name
    /// inside a subdirectory named after the locale, with the locale name appended before the
    /// extension. An empty result means there is no locale file.
    /// </summary>
    internal string ResolveSettingsPath(string currentLanguage, string locale, bool createXmlIfNone)
    {
        var returnVal = string.Empty;
        try
        {
            // A locale equal to this resource value, compared case-insensitively, means no locale
            // file, so an empty path is returned at once.
            if (string.Compare(locale, StringTable.Resolve(63868), true) == 0)
            {
                return string.Empty;
            }

            // An empty locale is replaced by a default locale name from the string table.
            if (string.IsNullOrEmpty(locale))
            {
                locale = StringTable.Resolve(63852);
            }

            var extension = Path.GetExtension(currentLanguage);
            var xdir = Path.Combine(Path.GetDirectoryName(currentLanguage), locale);
            // The directory is created only when the caller asks for it, which is the save path;
            // the read paths pass false.
            if (!Directory.Exists(xdir))
            {
                // create the locale path if does not exists.
                if (createXmlIfNone)
                {
                    try
                    {
                        Directory.CreateDirectory(xdir);
                    }
                    catch (Exception exp)
                    {
                        MessageBox.Show(exp.Message, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK,
                            MessageBoxIcon.Stop);
                    }
                }
            }

            // When the directory is absent, returnVal stays empty; callers check for an empty path
            // or a missing file and then skip the locale file.
            if (Directory.Exists(xdir))
            {
                returnVal = Path.Combine(xdir, Path.GetFileNameWithoutExtension(currentLanguage));
                returnVal = string.Concat(returnVal, StringTable.Resolve(63821), locale, extension);
            }
        }
        catch (Exception exp)
        {
            // Errors are shown in a message box and an empty path is returned.
            MessageBox.Show(exp.Message, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK,
                MessageBoxIcon.Stop);
        }

        return returnVal;
    }

    private void WriteSettingsDocument(string settingsPath, QlmWizardControl ctrl)
    {
        try
        {
            // An empty path, as returned by ResolveSettingsPath when there is no locale directory,
            // writes nothing.
            if (!string.IsNullOrEmpty(settingsPath))
            {
                var doc = new System.Xml.XmlDocument();
                // The root element carries the license model as an attribute, and each localizable
                // text becomes a child element set through SetNodeValue.
                var root = CreateChildNode(doc, null, StringTable.Resolve(63913));
                AddAttribute(doc, root, StringTable.Resolve(63992), ctrl.LicenseModel.ToString());
                SetNodeValue(root, StringTable.Resolve(63976), ctrl.WizardTitle);
                SetNodeValue(root, StringTable.Resolve(64027), ctrl.WelcomeTitle);
                SetNodeValue(root, StringTable.Resolve(64076), ctrl.WelcomeText);
                SetNodeValue(root, StringTable.Resolve(64177), ctrl.EulaTitle);
                SetNodeValue(root, StringTable.Resolve(64158), ctrl.EulaText);
                SetNodeValue(root, StringTable.Resolve(64252), ctrl.PrivacyTitle);
                SetNodeValue(root, StringTable.Resolve(64202), ctrl.PrivacyDescription);
                SetNodeValue(root, StringTable.Resolve(62003), ctrl.ActivationTitle);
                SetNodeValue(root, StringTable.Resolve(3323), ctrl.ActivationDescription);
                SetNodeValue(root, StringTable.Resolve(3316), ctrl.LicenseKeyLabel);
                SetNodeValue(root, StringTable.Resolve(3900), ctrl.ComputerNameLabel);
                SetNodeValue(root, StringTable.Resolve(7530), ctrl.ComputerKeyLabel);
                SetNodeValue(root, StringTable.Resolve(7608), ctrl.OnlineActivationTitle);
                SetNodeValue(root, StringTable.Resolve(7592), ctrl.OnlineActivationText);
                SetNodeValue(root, StringTable.Resolve(7572), ctrl.OfflineActivationTitle);
                SetNodeValue(root, StringTable.Resolve(7668), ctrl.OfflineActivationText);
                SetNodeValue(root, StringTable.Resolve(7618), ctrl.DeactivationTitle);
                SetNodeValue(root, StringTable.Resolve(5642), ctrl.DeactivationText);
                SetNodeValue(root, StringTable.Resolve(5727), ctrl.FloatingLicenseTitle);
                SetNodeValue(root, StringTable.Resolve(5710), ctrl.FloatingLicenseText);
                SetNodeValue(root, StringTable.Resolve(5814), ctrl.FinishTitle);
                SetNodeValue(root, StringTable.Resolve(5798), ctrl.SuccessMessage);
                SetNodeValue(root, StringTable.Resolve(11441), ctrl.FailureMessage);
                SetNodeValue(root, StringTable.Resolve(11428), ctrl.ExpiryMessage);
                SetNodeValue(root, StringTable.Resolve(11400), ctrl.TrialMessage);
                SetNodeValue(root, StringTable.Resolve(11498), ctrl.ActivateButtonText);
                SetNodeValue(root, StringTable.Resolve(11483), ctrl.DeactivateButtonText);
                SetNodeValue(root, StringTable.Resolve(12067), ctrl.NextButtonText);
                SetNodeValue(root, StringTable.Resolve(12044), ctrl.BackButtonText);
                SetNodeValue(root, StringTable.Resolve(12105), ctrl.CancelButtonText);
                SetNodeValue(root, StringTable.Resolve(12162), ctrl.FinishButtonText);
                SetNodeValue(root, StringTable.Resolve(12261), ctrl.CloseButtonText);
                // Saving replaces any existing file at the path.
                doc.Save(settingsPath);
            }
        }
        catch (Exception exp)
        {
            MessageBox.Show(exp.Message, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK,
                MessageBoxIcon.Stop);
        }
    }

    internal void ReadSettingsDocument(string language, QlmWizardControl ctrl)
    {
        System.Xml.XmlNode xNode;
        try
        {
            // A missing file leaves the control's texts unchanged.
            if (File.Exists(language))
            {
                var doc = new System.Xml.XmlDocument();
                doc.Load(language);
                // The root element is selected by an XPath expression; each text is then read from
                // a child element of that node. The license model attribute written by
                // WriteSettingsDocument is not read here.
                xNode = doc.SelectSingleNode(StringTable.Resolve(11784));

                // A missing element makes GetNodeValue return an empty string. Every text property
                // is therefore assigned, and one absent from the file becomes empty.
                ctrl.WizardTitle = GetNodeValue(xNode, StringTable.Resolve(24335));
                ctrl.WelcomeTitle = GetNodeValue(xNode, StringTable.Resolve(24137));
                ctrl.WelcomeText = GetNodeValue(xNode, StringTable.Resolve(19356));
                ctrl.EulaTitle = GetNodeValue(xNode, StringTable.Resolve(19433));
                ctrl.EulaText = GetNodeValue(xNode, StringTable.Resolve(17859));
                ctrl.PrivacyTitle = GetNodeValue(xNode, StringTable.Resolve(24006));
                ctrl.PrivacyDescription = GetNodeValue(xNode, StringTable.Resolve(24271));
                ctrl.ActivationTitle = GetNodeValue(xNode, StringTable.Resolve(22838));
                ctrl.ActivationDescription = GetNodeValue(xNode, StringTable.Resolve(16135));
                ctrl.LicenseKeyLabel = GetNodeValue(xNode, StringTable.Resolve(14387));
                ctrl.ComputerNameLabel = GetNodeValue(xNode, StringTable.Resolve(19414));
                ctrl.ComputerKeyLabel = GetNodeValue(xNode, StringTable.Resolve(18976));
                ctrl.OnlineActivationTitle = GetNodeValue(xNode, StringTable.Resolve(9262));
                ctrl.OnlineActivationText = GetNodeValue(xNode, StringTable.Resolve(9333));
                ctrl.OfflineActivationTitle = GetNodeValue(xNode, StringTable.Resolve(13282));
                ctrl.OfflineActivationText = GetNodeValue(xNode, StringTable.Resolve(12859));
                ctrl.DeactivationTitle = GetNodeValue(xNode, StringTable.Resolve(19841));
                ctrl.DeactivationText = GetNodeValue(xNode, StringTable.Resolve(18661));
                ctrl.FloatingLicenseTitle = GetNodeValue(xNode, StringTable.Resolve(12832));
                ctrl.FloatingLicenseText = GetNodeValue(xNode, StringTable.Resolve(12823));
                ctrl.FinishTitle = GetNodeValue(xNode, StringTable.Resolve(11882));
                ctrl.SuccessMessage = GetNodeValue(xNode, StringTable.Resolve(9665));
                ctrl.FailureMessage = GetNodeValue(xNode, StringTable.Resolve(16191));
                ctrl.ExpiryMessage = GetNodeValue(xNode, StringTable.Resolve(16147));
                ctrl.TrialMessage = GetNodeValue(xNode, StringTable.Resolve(8935));
                ctrl.ActivateButtonText = GetNodeValue(xNode, StringTable.Resolve(8901));
                ctrl.DeactivateButtonText = GetNodeValue(xNode, StringTable.Resolve(23581));
                ctrl.NextButtonText = GetNodeValue(xNode, StringTable.Resolve(23715));
                ctrl.BackButtonText = GetNodeValue(xNode, StringTable.Resolve(24205));
                ctrl.CancelButtonText = GetNodeValue(xNode, StringTable.Resolve(24288));
                ctrl.FinishButtonText = GetNodeValue(xNode, StringTable.Resolve(22830));
                ctrl.CloseButtonText = GetNodeValue(xNode, StringTable.Resolve(22807));
            }
        }
        catch (Exception exp)
        {
            MessageBox.Show(exp.Message, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK,
                MessageBoxIcon.Stop);
        }
    }

    /// <summary>
    /// Each locale file found beside the loaded settings file is handed to ConvertLocaleFile and
    /// then deleted. One locale name is skipped. Nothing happens when no settings file has been
    /// loaded, because licenseKeyBuffer is then empty.
    /// </summary>
    private void ExportLocaleFiles()
    {
        string errorMessage = null;
        var locales = Enum.GetNames(typeof(ESupportedLocales));
        if (!string.IsNullOrEmpty(licenseKeyBuffer))
        {
            foreach (var str in locales)
            {
                if (str == StringTable.Resolve(23301))
                {
                    continue;
                }

                // Passing false means no directory is created; for a locale without a directory
                // the path is empty, File.Exists returns false, and that locale is skipped.
                var sub = ResolveSettingsPath(licenseKeyBuffer, str, false);
                if (File.Exists(sub))
                {
                    ConvertLocaleFile(sub, StringTable.Resolve(23393), ref errorMessage);
                    // The file is deleted only after ConvertLocaleFile has returned without
                    // throwing.
                    File.Delete(sub);
                }
            }
        }
    }

    private void SetNodeValue(System.Xml.XmlNode parentNode, string settingValueName, string value)
    {
        try
        {
            // CreateChildNode adds an element with the given name under the parent, and the value
            // becomes its text. A failure is shown in a message box, and the caller goes on to the
            // next element.
            CreateChildNode(parentNode.OwnerDocument, parentNode, settingValueName).InnerText = value;
        }
        catch (Exception exp)
        {
            MessageBox.Show(exp.Message, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK,
                MessageBoxIcon.Stop);
        }
    }

    private string GetNodeValue(System.Xml.XmlNode node, string value)
    {
        try
        {
            // The name is used as an XPath expression relative to the node; only the first match's
            // InnerText is returned.
            var val = node.SelectSingleNode(value);
            if (val != null)
            {
                return val.InnerText;
            }
        }
        catch (Exception exp)
        {
            MessageBox.Show(exp.Message, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.OK,
                MessageBoxIcon.Stop);
        }

        // Reached when there is no match or when the lookup threw, so the caller gets an empty
        // string in both cases.
        return string.Empty;
    }

    public void SetAndLoadKeys(string activationKey, string computerKey)
    {
        // The two-key overload passes an empty string as the third argument to the full overload.
        SetAndLoadKeys(activationKey, computerKey, string.Empty);
    }
}
