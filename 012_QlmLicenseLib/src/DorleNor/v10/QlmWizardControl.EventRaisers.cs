/*
 * Raises the wizard's events and exposes its license settings as properties. Each OnQlm method
 * calls its handler delegate field only when that field is set. Activate, deactivate and floating
 * registration first pack the control's computer ID, computer key and activation key, plus a
 * status and message, into an event-args object. Many property setters store the value in a
 * private field and, when a license object exists, copy it onto that object as well; a value set
 * while there is no license object stays only in the field. Some setters also update controls on
 * the wizard pages or set licenseDefinitionDirty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.Common;
using System.Xml.Serialization;
using Microsoft.Win32;
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        /// <summary>
        /// Custom accessors add handlers to and remove them from the registerFloatingLicenseHandler
        /// delegate field, which OnQlmRegisterFloatingLicense invokes. Because += combines
        /// delegates, several subscribers can be attached and each is called in turn.
        /// </summary>
        public event QlmRegisterFloatingLicenseHandler QlmRegisterFloatingLicense
        {
            add { registerFloatingLicenseHandler += value; }
            remove { registerFloatingLicenseHandler -= value; }
        }

        /// <summary>
        /// Signature matches an ordinary EventHandler so it can be wired to a button click. The
        /// sender and event args are dropped, because the handler takes no arguments.
        /// </summary>
        public void OnQlmCancel(object sender, EventArgs e)
        {
            if (cancelHandler != null) cancelHandler();
        }

        /// <summary>
        /// Fires the close handler once at most. The field is cleared after the call, so a second
        /// close does nothing until a handler is assigned again.
        /// </summary>
        public void OnQlmClose(object sender, EventArgs e)
        {
            if (closeHandler != null)
            {
                closeHandler();
                closeHandler = null;
            }
        }

        /// <summary>
        /// Like the other parameterless raisers, nothing happens when no handler is attached.
        /// </summary>
        public void OnQlmTry(object sender, EventArgs e)
        {
            if (tryHandler != null) tryHandler();
        }

        public void OnQlmHowToGetComputerKey(object sender, EventArgs e)
        {
            if (howToGetComputerKeyHandler != null) howToGetComputerKeyHandler();
        }

        public void OnQlmEULA(object sender, EventArgs e)
        {
            if (eulaHandler != null) eulaHandler();
        }

        public void OnQlmBuyNow(object sender, EventArgs e)
        {
            if (buyNowHandler != null) buyNowHandler();
        }

        /// <summary>
        /// Builds the activation result from the control's current state at the moment it is
        /// raised. The message is read from the label on the online activation page, so it reflects
        /// whatever that page last showed.
        /// </summary>
        public void OnQlmActivate(object sender, EventArgs e)
        {
            if (activateHandler != null)
            {
                ActivateEventArgs args = new ActivateEventArgs();

                args.message = onlineActivationPage.messageLabel.Text;

                // When licenseStatus equals 1, the status is taken from the license object if
                // there is one. If there is none, args.status keeps whatever value
                // ActivateEventArgs was constructed with. Any other value is cast straight to
                // ELicenseStatus.
                if (licenseStatus == 1)
                {
                    if (this.license != null)
                    {
                        args.status = license.Status;
                    }
                }
                else
                {
                    args.status = (ELicenseStatus)licenseStatus;
                }

                args.computerID = this.computerID;
                args.computerKey = this.computerKey;
                args.activationKey = this.activationKey;

                activateHandler(sender, args);
            }
        }

        /// <summary>
        /// The outcome comes from the deactivationSucceeded and deactivationMessage fields. These
        /// must be set before this is raised, or subscribers see values left from an earlier run.
        /// </summary>
        public void OnQlmDeactivate(object sender, EventArgs e)
        {
            if (deactivateHandler != null)
            {
                DeactivateEventArgs args = new DeactivateEventArgs();

                args.status = deactivationSucceeded;
                args.message = deactivationMessage;
                args.computerID = this.computerID;
                args.computerKey = this.computerKey;
                args.activationKey = this.activationKey;

                deactivateHandler(sender, args);
            }
        }
        /// <summary>
        /// Reports floating registration as isFloatingActive with lastError as the message. The
        /// message can therefore be text left over from an earlier failure even when the status is
        /// true.
        /// </summary>
        public void OnQlmRegisterFloatingLicense(object sender, EventArgs e)
        {
            if (registerFloatingLicenseHandler != null)
            {
                RegisterFloatingLicenseEventArgs args = new RegisterFloatingLicenseEventArgs();

                args.status = isFloatingActive;
                args.message = lastError;
                args.computerID = this.computerID;
                args.computerKey = this.computerKey;
                args.activationKey = this.activationKey;

                registerFloatingLicenseHandler(sender, args);
            }
        }
        #region Properties
        /// <summary>
        /// Visible serialization lets the designer write this value into the form's generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmUserData
        {
            get { return qlmUserData; }
            set { qlmUserData = value; }
        }

        /// <summary>
        /// Hidden from the property grid and designer serialization, so it is only set at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string QlmActivationKey
        {
            get{return activationKey;}
            // After the backing field is assigned, the same value is passed on to ActivationKey.
            set
            {
                activationKey = value;
                ActivationKey = activationKey;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string QlmComputerKey
        {
            get { return computerKey; }
            set { computerKey = value; }
        }

        [Browsable(false), XmlIgnore]
        public QlmLicense QlmLicenseObject
        {
            get
            {
                return this.license;
            }
        }

        /// <summary>
        /// Returns EKeyInvalid when no license object exists, so callers get a failing status
        /// rather than null handling.
        /// </summary>
        [Browsable(false)]
        public ELicenseStatus QlmLicenseStatus
        {
            get
            {
                if (this.license != null)
                {
                    return this.license.Status;
                }
                return ELicenseStatus.EKeyInvalid;
            }
        }

        [Browsable(false)]
        public bool QlmIsLicenseValid
        {
            // Any one of the invalid, product, version, machine or tampered flags fails
            // validation. A demo key fails only when it is also expired; a demo key alone passes
            // these checks.
            get
            {
                ELicenseStatus status = this.QlmLicenseStatus;

                if (IsStatusFlagSet(status, ELicenseStatus.EKeyInvalid) ||
                    IsStatusFlagSet(status, ELicenseStatus.EKeyProductInvalid) ||
                    IsStatusFlagSet(status, ELicenseStatus.EKeyVersionInvalid) ||
                    IsStatusFlagSet(status, ELicenseStatus.EKeyMachineInvalid) ||
                    IsStatusFlagSet(status, ELicenseStatus.EKeyTampered))
                    return false;

                if (IsStatusFlagSet(status, ELicenseStatus.EKeyDemo) && IsStatusFlagSet(status, ELicenseStatus.EKeyExpired))
                    return false;

                // type starts as PermanentGeneric and is replaced by the license's own type when a
                // license object exists.
                ELicenseType type = ELicenseType.PermanentGeneric;

                if (this.license != null)
                {
                    type = this.license.Type;
                }
                if (this.license.IsTypeSupported(type))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Shares webServiceUrl with QlmLicenseServerUrl, so setting either one changes both. This
        /// one is hidden from the designer and the property grid.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QlmWebServiceUrl
        {
            get
            {
                return webServiceUrl;
            }
            set
            {
                webServiceUrl = value;
                if (license != null)
                {
                    license.WebServiceUrl=value;
                }
            }
        }

        [Category("5. QLM License Properties"), DefaultValue(typeof(string), "https://licensing.example/qlmdemo/QlmLicenseServerNetCore/api/v1/QlmApi"), Description("URL to the QLM License Server.")]
        public string QlmLicenseServerUrl
        {
            get
            {
                return webServiceUrl;
            }
            // Pushes the value to an existing license so a later server call uses the new URL
            // without rebuilding the license.
            set
            {
                webServiceUrl = value;
                if (license != null)
                {
                    license.WebServiceUrl = value;
                }
            }
        }

        [Category("5. QLM License Properties"), DefaultValue(typeof(string), ""), Description("URL to the redirector xml file for Disaster Recovery.")]
        public string QlmRedirectorUrl
        {
            get
            {
                return redirectorUrl;
            }
            // A null, empty or whitespace-only value both clears the URL and turns redirection off
            // on the license. Any other value turns it on.
            set
            {
                redirectorUrl = value;
                if (license != null)
                {
                    license.QlmRedirectorUrl = value;
                    license.QlmRedirectEnabled = (!string.IsNullOrWhiteSpace(value));
                }
            }
        }

        [Category("5. QLM License Properties"), DefaultValue(typeof(string), ""), Description("Name of the folder in the CommonData folder where license keys will be stored.")]
        public string QlmStoreKeysCommonDataFolder
        {
            get
            {
                return storeKeysCommonDataFolder;
            }
            set
            {
                storeKeysCommonDataFolder = value;
                if (license != null)
                {
                    license.StoreKeysCommonDataFolder = value;
                }
            }
        }

        [Category("5. QLM License Properties"), DefaultValue(typeof(string), ""), Description("Name of the file in the CommonData folder where license keys will be stored.")]
        public string QlmStoreKeysCommonDataFilename
        {
            get
            {
                return storeKeysCommonDataFilename;
            }
            set
            {
                storeKeysCommonDataFilename = value;
                if (license != null)
                {
                    license.StoreKeysCommonDataFilename = value;
                }
            }
        }

        /// <summary>
        /// Shares customerSiteUrl with the hidden QlmLicenseSiteUrl, so the two names always read
        /// the same value.
        /// </summary>
        [Category("5. QLM License Properties"), DefaultValue(typeof(string), "https://licensing.example/qlmdemo/TelbeDex"), Description("URL to the QLM Customer Site. Do not include the index.html suffix. Example: https://licensing.example/qlmdemo/TelbeDex")]
        public string QlmCustomerSiteUrl
        {
            get
            {
                return customerSiteUrl;
            }
            set
            {
                customerSiteUrl = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QlmLicenseSiteUrl
        {
            get
            {
                return customerSiteUrl;
            }
            set
            {
                customerSiteUrl = value;
            }
        }

        [Category("5. QLM License Properties"), DefaultValue(typeof(string), ""), Description("Comma separated list of exceptions to exclude when extracting a unique system identifier. The exception must use regular expressions syntax.")]
        public string QlmUniqueSystemIdentifierExceptions
        {
            get
            {
                return uniqueSystemIdentifierExceptions;
            }
            set
            {
                uniqueSystemIdentifierExceptions = value;
            }
        }

        [Category("5. QLM License Properties"), Description("Version of your application. Example: 2.1.3. Upon activation, the License Wizard publishes the ApplicationVersion to the License Server where it will be stored in a field called ClientVersion."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmApplicationVersion
        {
            get
            {
                return applicationVersion;
            }
            // Also shows the version on the welcome page's version label. Each step checks for
            // null, so the setter can run before that page or its label exists.
            set
            {
                applicationVersion = value;
                if (this.welcomePage != null)
                {
                    if (this.welcomePage.labelVersionValue != null)
                    {
                        this.welcomePage.labelVersionValue.Text = value;
                    }
                }
                if (license != null)
                {
                    license.ApplicationVersion = value;
                }
            }
        }

        [Category("5. QLM License Properties"), DefaultValue(typeof(string), ""), Description("License Bindind per feature")]
        public string QlmLicenseBindingPerFeature
        {
            get { return licenseBindingPerFeature; }
            set
            {
                licenseBindingPerFeature = value;
                if (license != null)
                {
                    license.LicenseBindingPerFeature = value;
                }
            }
        }

        /// <summary>
        /// XmlIgnore keeps the key out of XML serialization of this control. The designer default
        /// is a placeholder string.
        /// </summary>
        [Category("5. QLM License Properties"), XmlIgnore, DefaultValue(typeof(string), "<COMMUNICATION_ENCRYPTION_KEY>"), Description("Key used to encrypt communication with the QLM License Server. The communication encryption key can be found in the Manage Keys tab in the Sites options.")]
        public string QlmCommunicationEncryptionKey
        {
            get
            {
                return communicationEncryptionKey;
            }
            set
            {
                communicationEncryptionKey = value;
                if (license != null)
                {
                    license.CommunicationEncryptionKey = value;
                }
            }
        }

        /// <summary>
        /// PasswordPropertyText masks the value in the property grid. XmlIgnore keeps it out of XML
        /// serialization.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses"), XmlIgnore, DefaultValue(typeof(string), "<FLOATING_DB_PASSWORD>"), Description("Password to the floating license database.")
        , PasswordPropertyText(true)]
        public string QlmFloatingDbPassword
        {
            get
            {
                return floatingDbPassword;
            }
            set
            {
                floatingDbPassword = value;
                if (license != null)
                {
                    license.FloatingDbPassword = value;
                }
            }
        }

        /// <summary>
        /// The value is in hours. It is passed on unchanged, with no range check here.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses"), XmlIgnore, DefaultValue(typeof(int), "24"), Description("Maximum duration of an offline floating license, in hours.")]
        public int QlmFloatingLicenseMaxOfflineDuration
        {
            get
            {
                return floatingLicenseMaxOfflineDuration;
            }
            set
            {
                floatingLicenseMaxOfflineDuration = value;
                if (license != null)
                {
                    license.FloatingLicenseMaxOfflineDuration = value;
                }
            }
        }

        [Category("6. QLM License Properties - On Premise Floating Licenses"), XmlIgnore, Description("Path to the QLM Floating License database."), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QlmFloatingLicenseDbPath
        {
            get
            {
                return floatingLicenseDbPath;
            }
            // Also copies the path into the floating license page's path box, so the page shows
            // what was set in code.
            set
            {
                floatingLicenseDbPath = value;
                this.floatingLicensePage.pathBox.Text = value;
                if (license != null)
                {
                    license.FloatingLicenseDbPath = value;
                }
            }
        }

        [Category("6. QLM License Properties - On Premise Floating Licenses"), XmlIgnore, DefaultValue(typeof(FloatingDbFormat), "Xml"), Description("Format of the QLM Floating License database.")]
        public FloatingDbFormat QlmFloatingLicenseDbFormat
        {
            get
            {
                return floatingDbFormat;
            }
            // Maps the enum to a display string for the database type combo. Any value other than
            // MS_Access or MS_SQL shows as Xml, the same as Xml itself.
            set
            {
                floatingDbFormat = value;

                string displayedFormat;
                if (floatingDbFormat == FloatingDbFormat.MS_Access)
                {
                    displayedFormat = Resources.MS_Access;
                }
                else if (floatingDbFormat == FloatingDbFormat.MS_SQL)
                {
                    displayedFormat = Resources.MS_SQL;
                }
                else if (floatingDbFormat == FloatingDbFormat.Xml)
                {
                    displayedFormat = Resources.Xml;
                }
                else
                {
                    displayedFormat = Resources.Xml;
                }

                // Any exception while setting the combo text is swallowed. The format stays stored
                // in floatingDbFormat either way, and no value is pushed to the license here.
                try
                {
                    if (this.floatingLicensePage.dbTypeCombo != null)
                    {
                        this.floatingLicensePage.dbTypeCombo.Text = displayedFormat;
                    }
                }
                catch { }
            }
        }

        [Category("5. QLM License Properties"), DefaultValue(typeof(bool), "true"), Description("Validate the digital certificate of the QLM DLL.")]
        public bool QlmValidateCertificate
        {
            get { return validateCertificate; }
            // Sets licenseDefinitionDirty only when the value actually changes. Setting the same
            // value again leaves the flag as it was.
            set
            {
                if (validateCertificate != value)
                {
                    validateCertificate = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        [Category("5. QLM License Properties"), DefaultValue(typeof(bool), "true"), Description("Store the license keys encrypted in the registry")]
        public bool QlmEncryptLicenseKeysInStore
        {
            get { return encryptLicenseKeysInStore; }
            // The dirty flag is raised only on a change. The encryption choice is still written to
            // the license on every set: true maps to RijndaelManaged and false to Unencrypted.
            set
            {
                if (encryptLicenseKeysInStore != value)
                {
                    encryptLicenseKeysInStore = value;
                    licenseDefinitionDirty = true;
                }
                if (license != null)
                {
                    license.EncryptLicenseKeysInStore = (encryptLicenseKeysInStore ? QlmEncryptionAlgorigthm.RijndaelManaged : QlmEncryptionAlgorigthm.Unencrypted);
                }
            }
        }

        #endregion
    }
}
