/*
 * Exposes the wizard control's license settings as designer properties and raises the
 * floating-license registration event. Most setters store the value in a backing field and, when a
 * QlmLicense object already exists in license, copy it onto that object as well. Several also
 * refresh wizard pages: the offline activation page's status box, and the floating license page's
 * path box and database type combo. Several setters for values that define the license, such as
 * product, versions, keys, GUID, computer ID, binding and protocol, set licenseDefinitionDirty.
 * Some hidden properties are aliases sharing a backing field with a visible one: QlmWebServiceUrl
 * with QlmLicenseServerUrl, QlmLicenseSiteUrl with QlmCustomerSiteUrl, and QlmLicenseType with
 * QlmLicenseBinding.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using QlmLicenseLib;
using System.Drawing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using Microsoft.Win32;
using System.Resources;
using System.IO;
using DorleNor.Properties;

namespace DorleNor.v10
{
    /// <summary>
    /// Quick License Manager Wizard Control for .NET Framework 4.0
    /// </summary>
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        #region Events

        #region - QlmRegisterFloatingLicense

        /// <summary>
        /// Packs the control's current computer ID, activation key, computer key, error message and
        /// canGoNext flag into a RegisterFloatingLicenseEventArgs and passes it to
        /// registerFloatingHandler with the caller's sender. With no subscriber, nothing is built
        /// or raised. The args hold the values as they stand at this call, so a later assignment to
        /// those fields does not change args a handler keeps.
        /// </summary>
        public void OnQlmRegisterFloatingLicense(object sender, EventArgs e)
        {
            if (null != registerFloatingHandler)
            {
                RegisterFloatingLicenseEventArgs registerFloatingLicenseEventArgs = new RegisterFloatingLicenseEventArgs();
                registerFloatingLicenseEventArgs.computerID = QlmComputerID;
                registerFloatingLicenseEventArgs.activationKey = QlmActivationKey;
                registerFloatingLicenseEventArgs.computerKey = QlmComputerKey;
                registerFloatingLicenseEventArgs.message = errorMessage;
                registerFloatingLicenseEventArgs.status = canGoNext;

                registerFloatingHandler(sender, registerFloatingLicenseEventArgs);
            }
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Visible serialization makes the designer write this value into the generated
        /// initialization code. The value is only stored here and is not copied to the license
        /// object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmUserData { get { return qlmUserData; } set { qlmUserData = value; } }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so the key is set in code
        /// rather than saved by the designer. The setter stores the value first and then calls
        /// SetActivationKeyHandler with it. It does this on every assignment, including one with an
        /// unchanged value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string QlmActivationKey
        {
            get { return activationKey; }
            set
            {
                activationKey = value;
                SetActivationKeyHandler(this, activationKey);
            }
        }

        /// <summary>
        /// Plain storage for the computer key: nothing else is updated, and it is not passed to the
        /// license object here. OnQlmRegisterFloatingLicense reads it into its event args.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string QlmComputerKey
        {
            get { return computerKey; }
            set { computerKey = value; }
        }

        /// <summary>
        /// Returns the internal license object as is, which may be null, as the null checks
        /// throughout these properties allow. XmlIgnore keeps it out of XmlSerializer output, and
        /// there is no setter.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public QlmLicense QlmLicenseObject
        {
            get { return license; }
        }

        /// <summary>
        /// Reports the license object's status, or EKeyInvalid when there is no license object.
        /// Callers therefore get an invalid status rather than a null reference.
        /// </summary>
        [Browsable(false)]
        public ELicenseStatus QlmLicenseStatus
        {
            get
            {
                if (license != null)
                {
                    return license.LicenseStatus;
                }

                return ELicenseStatus.EKeyInvalid;
            }
        }

        /// <summary>
        /// Starts from QlmLicenseStatus, so a missing license object reads as EKeyInvalid and fails
        /// the first test below.
        /// </summary>
        [Browsable(false)]
        public bool QlmIsLicenseValid
        {
            get
            {
                // Get license status
                ELicenseStatus licenseStatus = QlmLicenseStatus;

                // Check if license status is valid
                if (HasLicenseStatus(licenseStatus, ELicenseStatus.EKeyInvalid) ||
                    HasLicenseStatus(licenseStatus, ELicenseStatus.EKeyProductInvalid) ||
                    HasLicenseStatus(licenseStatus, ELicenseStatus.EKeyVersionInvalid) ||
                    HasLicenseStatus(licenseStatus, ELicenseStatus.EKeyMachineInvalid) ||
                    HasLicenseStatus(licenseStatus, ELicenseStatus.EKeyTampered))
                {
                    // Any one of the invalid, product, version, machine or tampered statuses makes
                    // the license invalid; each is tested separately through HasLicenseStatus.
                    return false;
                }

                // Check if demo/expired
                if (HasLicenseStatus(licenseStatus, ELicenseStatus.EKeyDemo) &&
                    HasLicenseStatus(licenseStatus, ELicenseStatus.EKeyExpired))
                {
                    // A status is rejected here only when both the demo test and the expired test
                    // succeed. A demo status without the expired status gets past this check, and
                    // so does an expired status without the demo status.
                    return false;
                }

                // Check license type
                ELicenseType licenseType = ELicenseType.PermanentGeneric;

                if (license != null)
                {
                    licenseType = license.LicenseType;
                }

                if (license.LicenseTypeAllowed(licenseType))
                {
                    return false;
                }

                // Success
                return true;
            }
        }

        /// <summary>
        /// Hidden alias of QlmLicenseServerUrl: both read and write webServiceUrl, so setting
        /// either changes what the other returns. The value reaches the license object only if one
        /// exists at the time of the set.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string QlmWebServiceUrl 
        {
            get { return webServiceUrl; }
            set 
            { 
                webServiceUrl = value;
                if (null != license)
                {
                    license.QlmLicenseServerUrl = value;
                }
            }
        }

        /// <summary>
        /// Designer-visible form of the server URL. The designer skips writing the value when it
        /// equals DefaultValue. Setting it while license is null only updates webServiceUrl.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("URL to the QLM License Server."),
        DefaultValue(typeof(string), "https://licensing.example/qlmdemo/QlmLicenseServerNetCore/api/v1/QlmApi")]
        public string QlmLicenseServerUrl
        {
            get { return webServiceUrl; }
            set
            {
                webServiceUrl = value;
                if (null != license)
                {
                    license.QlmLicenseServerUrl = value;
                }
            }
        }

        /// <summary>
        /// Stores the redirector URL and, when the license object exists, switches disaster
        /// recovery on exactly when the URL has non-whitespace text.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("URL to the redirector xml file for Disaster Recovery."),
        DefaultValue(typeof(string), "")]
        public string QlmRedirectorUrl
        {
            get { return redirectorUrl; }
            set
            {
                redirectorUrl = value;
                if (null != license)
                {
                    license.QlmRedirectorUrl = value;
                    // For example, "" or "   " gives DisasterRecoveryEnabled false, while any URL
                    // text gives true.
                    license.DisasterRecoveryEnabled = !(StringHelper.IsNullOrEmptyOrWhiteSpace(value));
                }
            }
        }

        /// <summary>
        /// Folder name used for stored keys, empty by default. It is copied to the license object
        /// when one exists.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Name of the folder in the CommonData folder where license keys will be stored."),
        DefaultValue(typeof(string), "")]
        public string QlmStoreKeysCommonDataFolder
        {
            get { return storeKeysCommonDataFolder; }
            set
            {
                storeKeysCommonDataFolder = value;
                if (null != license)
                {
                    license.QlmStoreKeysCommonDataFolder = value;
                }
            }
        }

        /// <summary>
        /// Same pattern as QlmStoreKeysCommonDataFolder, applied to the file name.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Name of the file in the CommonData folder where license keys will be stored."),
        DefaultValue(typeof(string), "")]
        public string QlmStoreKeysCommonDataFilename
        {
            get { return storeKeysCommonDataFilename; }
            set
            {
                storeKeysCommonDataFilename = value;
                if (null != license)
                {
                    license.QlmStoreKeysCommonDataFilename = value;
                }
            }
        }

        /// <summary>
        /// Stored only in customerSiteUrl, which QlmLicenseSiteUrl shares. Unlike the server URL,
        /// it is not copied to the license object here.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("URL to the QLM Customer Site. Do not include the index.html suffix. Example: https://licensing.example/qlmdemo/TelbeDex"),
        DefaultValue(typeof(string), "https://licensing.example/qlmdemo/TelbeDex")]
        public string QlmCustomerSiteUrl
        {
            get { return customerSiteUrl; }
            set
            {
                customerSiteUrl = value;
            }
        }

        /// <summary>
        /// Hidden alias that reads and writes the same customerSiteUrl field as QlmCustomerSiteUrl.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QlmLicenseSiteUrl
        {
            get { return customerSiteUrl; }
            set
            {
                customerSiteUrl = value;
            }
        }

        /// <summary>
        /// The setter only stores the exception list; it is not parsed, checked or passed to the
        /// license object here.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Comma separated list of exceptions to exclude when extracting a unique system identifier. The exception must use regular expressions syntax."),
        DefaultValue(typeof(string), "")]
        public string QlmUniqueSystemIdentifierExceptions
        {
            get { return uniqueSystemIdentifierExceptions; }
            set
            {
                uniqueSystemIdentifierExceptions = value;
            }
        }

        /// <summary>
        /// No DefaultValue is declared and serialization is Visible, so the designer keeps whatever
        /// version is set. The value is copied to license.ApplicationVersion when the license
        /// object exists.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Version of your application. Example: 2.1.3. Upon activation, the License Wizard publishes the ApplicationVersion to the License Server where it will be stored in a field called ClientVersion."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmApplicationVersion
        {
            get { return applicationVersion; }
            set
            {
                applicationVersion = value;
                if ((null != welcomePage) && (null != welcomePage.errorLabel))
                {
                    welcomePage.errorLabel.Text = value;
                }
                if (license != null)
                {
                    license.ApplicationVersion = value;
                }
            }
        }

        /// <summary>
        /// Stored and forwarded to the license object when one exists; empty by default.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("License Bindind per feature"),
        DefaultValue(typeof(string), "")]
        public string QlmLicenseBindingPerFeature
        {
            get { return licenseBindingPerFeature; }
            set
            {
                licenseBindingPerFeature = value;
                if (null != license)
                {
                    license.QlmLicenseBindingPerFeature = value;
                }
            }
        }

        /// <summary>
        /// XmlIgnore affects only XmlSerializer output. The key stays in the property grid, and
        /// each assignment is copied to the license object when one exists.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Key used to encrypt communication with the QLM License Server. The communication encryption key can be found in the Manage Keys tab in the Sites options."),
        XmlIgnore,
        DefaultValue(typeof(string), "<communication-encryption-key>")]
        public string QlmCommunicationEncryptionKey
        {
            get
            {
                return communicationEncryptionKey;
            }
            set
            {
                communicationEncryptionKey = value;
                if (null != license)
                {
                    license.QlmCommunicationEncryptionKey = value;
                }
            }
        }

        /// <summary>
        /// PasswordPropertyText masks the value in the property grid, and XmlIgnore keeps it out of
        /// XmlSerializer output. Each assignment is copied to the license object when one exists.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses"),
        Description("Password to the floating license database."),
        PasswordPropertyText(true),
        DefaultValue(typeof(string), "<floating-db-password>"),
        XmlIgnore]
        public string QlmFloatingDbPassword
        {
            get
            {
                return floatingDbPassword;
            }
            set
            {
                floatingDbPassword = value;
                if (null != license)
                {
                    license.QlmFloatingDbPassword = value;
                }
            }
        }

        /// <summary>
        /// Duration in hours, 24 by default. Any int is accepted and passed on unchanged; there is
        /// no range check, so zero or negative values reach the license object as given.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses"),
        Description("Maximum duration of an offline floating license, in hours."),
        XmlIgnore,
        DefaultValue(typeof(int), "24")]
        public int QlmFloatingLicenseMaxOfflineDuration
        {
            get
            {
                return floatingLicenseMaxOfflineDuration;
            }
            set
            {
                floatingLicenseMaxOfflineDuration = value;
                if (null != license)
                {
                    license.QlmFloatingLicenseMaxOfflineDuration = value;
                }
            }
        }

        /// <summary>
        /// Hidden from the grid and the designer. The setter mirrors the path into the floating
        /// license page's PathTextBox before updating the object model, so the page shows a path
        /// that was set in code.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses"),
        Description("Path to the QLM Floating License database."),
        XmlIgnore,
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QlmFloatingLicenseDbPath
        {
            get
            {
                return floatingLicenseDbPath;
            }
            set
            {
                floatingLicenseDbPath = value;

                // Update License Wizard
                floatingLicensePage.PathTextBox.Text = value;

                // Update Object Model
                if (null != license)
                {
                    license.QlmFloatingLicenseDbPath = value;
                }
            }
        }

        /// <summary>
        /// Stores the format, then shows the matching resource label in the floating license page's
        /// database type combo. Xml, MS_Access and MS_SQL each have their own label, and any other
        /// enum value shows the Xml label. The format is not copied to the license object in this
        /// setter.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses"),
        Description("Format of the QLM Floating License database."),
        XmlIgnore,
        DefaultValue(typeof(QlmLicenseLib.FloatingDbFormat), "Xml")]
        public FloatingDbFormat QlmFloatingLicenseDbFormat
        {
            get
            {
                return floatingDbFormat;
            }
            set
            {
                floatingDbFormat = value;

                // Update Database Type Combo
                string strDbType = "";

                if (floatingDbFormat == FloatingDbFormat.Xml)
                {
                    strDbType = Properties.Resources.FloatingLicenses_XmlFormat;
                }
                else if (floatingDbFormat == FloatingDbFormat.MS_Access)
                {
                    strDbType = Properties.Resources.FloatingLicenses_MsAccessFormat;
                }
                else if (floatingDbFormat == FloatingDbFormat.MS_SQL)
                {
                    strDbType = Properties.Resources.FloatingLicenses_MsSqlFormat;
                }
                else
                {
                    strDbType = Properties.Resources.FloatingLicenses_XmlFormat;
                }

                // Any exception while reaching the page or setting the combo text is swallowed,
                // including the one thrown when floatingLicensePage is null. floatingDbFormat
                // therefore keeps the new value even if the page cannot be updated.
                try
                {
                    if (null != floatingLicensePage.databaseTypeCombo)
                    {
                        floatingLicensePage.databaseTypeCombo.Text = strDbType;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// A real change stores the value and sets licenseDefinitionDirty. Assigning the current
        /// value does nothing. The flag is not copied to the license object here.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Validate the digital certificate of the QLM DLL."),
        DefaultValue(typeof(bool), "True")]
        public bool QlmValidateCertificate
        {
            get { return validateCertificate; }
            set
            {
                if (validateCertificate != value)
                {
                    validateCertificate = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        /// <summary>
        /// The dirty flag is set only on a change, but the object model update runs on every
        /// assignment. The bool maps to an algorithm: true gives QlmEncryptionAlgorigthm.Aes and
        /// false gives None.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Store the license keys encrypted in the registry"),
        DefaultValue(typeof(bool), "True")]
        public bool QlmEncryptLicenseKeysInStore
        {
            get { return encryptLicenseKeysInStore; }
            set
            {
                if (encryptLicenseKeysInStore != value)
                {
                    encryptLicenseKeysInStore = value;
                    licenseDefinitionDirty = true;
                }

                // Update object model                
                if (null != license)
                {
                    license.QlmEncryptLicenseKeysInStore = (encryptLicenseKeysInStore == true)
                            ? QlmEncryptionAlgorigthm.Aes
                            : QlmEncryptionAlgorigthm.None;
                }
            }
        }

        /// <summary>
        /// GUI-only setting: it changes formatLicenseKey and nothing else, with no dirty flag and
        /// no license update. XmlAttribute makes XmlSerializer write it as an attribute.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Formats the license key by adding dash separators"),
        XmlAttribute,
        DefaultValue(typeof(bool), "true")]
        public bool QlmFormatLicenseKey
        {
            get { return formatLicenseKey; }
            set
            {
                if (formatLicenseKey != value)
                {
                    formatLicenseKey = value;
                }
            }
        }

        /// <summary>
        /// Passed to the license object on every set when one exists. There is no change test and
        /// no dirty flag.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Enables publishing Analytics Data to the License Server. Requires QLM Enterprise."),
        DefaultValue(typeof(bool), "true")]
        public bool QlmEnableAnalytics
        {
            get { return enableAnalytics; }
            set
            {
                enableAnalytics = value;
                if (null != license)
                {
                    license.QlmEnableAnalytics = value;
                }
            }
        }

        /// <summary>
        /// Group size used for formatting, stored as given. It is not checked against
        /// QlmFormatLicenseKeyMaxGroupSize, nor for zero or negative values.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Size of group of characters in a formatted license. The QlmFormatLicenseKey property must be true."),
        XmlAttribute,
        DefaultValue(typeof(int), "5")]
        public int QlmFormatLicenseKeyGroupSize
        {
            get { return formatLicenseKeyGroupSize; }
            set
            {
                if (formatLicenseKeyGroupSize != value)
                {
                    formatLicenseKeyGroupSize = value;
                }
            }
        }

        /// <summary>
        /// Upper limit paired with the group size, also stored as given. Both default to 5.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Max size of group of characters in a formatted license. The QlmFormatLicenseKey property must be true."),
        XmlAttribute,
        DefaultValue(typeof(int), "5")]
        public int QlmFormatLicenseKeyMaxGroupSize
        {
            get { return formatLicenseKeyMaxGroupSize; }
            set
            {
                if (formatLicenseKeyMaxGroupSize != value)
                {
                    formatLicenseKeyMaxGroupSize = value;
                }
            }
        }

        /// <summary>
        /// A change is detected through StringHelper.StringCompare, and only a nonzero result
        /// replaces the name and sets the dirty flag. Assigning an equal name leaves both
        /// untouched. The name is not passed to the license object here.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Name of the product."),
        XmlAttribute,
        DefaultValue(typeof(string), "Demo")]
        public string QlmProductName
        {
            get { return productName; }
            set
            {
                if (StringHelper.StringCompare(productName, value, false) != 0)
                {
                    productName = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        /// <summary>
        /// XmlIgnore keeps the ID out of XmlSerializer output. A change sets
        /// licenseDefinitionDirty, but the ID is not copied to the license object here.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("ID associated to the product. The product ID can be found in the Define Products page in the QLM Console."),
        XmlIgnore,
        DefaultValue(typeof(int), "1")]
        public int QlmProductID
        {
            get { return productID; }
            set
            {
                if (productID != value)
                {
                    productID = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        /// <summary>
        /// Major and minor versions follow the same rule: a different value replaces the field and
        /// sets licenseDefinitionDirty. For example, setting 1 when majorVersion is already 1 does
        /// nothing.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Major version of the product. The major version can be found in the Define Products page in the QLM Console."),
        DefaultValue(typeof(int), "1")]
        public int QlmMajorVersion
        {
            get { return majorVersion; }
            set
            {
                if (majorVersion != value)
                {
                    majorVersion = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        [Category("5. QLM License Properties"),
        Description("Minor version of the product. The minor version can be found in the Define Products page in the QLM Console."),
        DefaultValue(typeof(int), "0")]
        public int QlmMinorVersion
        {
            get { return minorVersion; }
            set
            {
                if (minorVersion != value)
                {
                    minorVersion = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        /// <summary>
        /// Engine version. A change is copied to the license object but, unlike the product fields,
        /// does not set licenseDefinitionDirty.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Version of QLM Engine used to create license keys. The latest version of the QLM Engine is 6.0.00."),
        DefaultValue(typeof(string), "6.0.00")]
        public string QlmVersion
        {
            get { return qlmVersion; }
            set
            {
                if (qlmVersion != value)
                {
                    qlmVersion = value;

                    // Update object model
                    if (null != license)
                    {
                        license.QlmVersion = value;
                    }
                }
            }
        }

        /// <summary>
        /// String != compares content case-sensitively, so a key that differs only in letter case
        /// counts as a change and is pushed to the license object.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Public Key. The public key can be found in the Keys tab on the Define Products page in the QLM Console."),
        DefaultValue(typeof(string), "A59Jip0lt73Xig=="),
        XmlIgnore]
        public string QlmPublicKey
        {
            get { return publicKey; }
            set
            {
                if (publicKey != value)
                {
                    publicKey = value;
                    if (null != license)
                    {
                        license.QlmPublicKey = value;
                        licenseDefinitionDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same change test and propagation as QlmPublicKey, applied to the previous keys string.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Previous Public Keys."),
        DefaultValue(typeof(string), ""),
        XmlIgnore]
        public string QlmPreviousPublicKeys
        {
            get { return previousPublicKeys; }
            set
            {
                if (previousPublicKeys != value)
                {
                    previousPublicKeys = value;
                    if (null != license)
                    {
                        license.QlmPreviousPublicKeys = value;
                        licenseDefinitionDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same change test and propagation as QlmPublicKey, targeting license.QlmRSAPublicKey.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("RSA Public Key. The RSA public key can be found in the Keys tab on the Define Products page in the QLM Console."),
        DefaultValue(typeof(string), "<RSAKeyValue><Modulus>uZsys/30c2wfP4ywq/Paxmztc/+p8vCgMzxHpguP3AMOtbUFMWC8RDhjdzQE5AuNXChVnp9IAs4MNKWMoVwfVLyDXVlVPaFKTPIbDmUMtz/8t0C4TOXcOTMMEPmvKvg8nolHWfdxJeF5jfOdDl/3TNtgATkSUDiT1ltLR6MaG9s=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>")]
        public string QlmRSAPublicKey
        {
            get { return rsaPublicKey; }
            set
            {
                if (rsaPublicKey != value)
                {
                    rsaPublicKey = value;
                    if (null != license)
                    {
                        license.QlmRSAPublicKey = value;
                        licenseDefinitionDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern again, for the previous RSA keys.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Previous RSA Public Keys."),
        DefaultValue(typeof(string), "")]
        public string QlmPreviousRSAPublicKeys
        {
            get { return previousRsaPublicKeys; }
            set
            {
                if (previousRsaPublicKeys != value)
                {
                    previousRsaPublicKeys = value;
                    if (null != license)
                    {
                        license.QlmPreviousRSAPublicKeys = value;
                        licenseDefinitionDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// The GUID is held in persistenceKey. Every assignment sets the dirty flag, even one with
        /// the same value, and the GUID is not copied to the license object here.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("GUID associated to the product. The GUID can be found in the Define Products page in the QLM Console."),
        XmlIgnore,
        DefaultValue(typeof(string), "{24EAA3C1-3DD7-40E0-AEA3-D20AA17A6005}")]
        public string QlmGUID
        {
            get { return persistenceKey; }
            set
            {
                persistenceKey = value;
                licenseDefinitionDirty = true;
            }
        }

        /// <summary>
        /// Virtual, so a derived control can replace it. The change test uses
        /// StringHelper.StringCompare as QlmProductName does, and an equal value leaves the field,
        /// the dirty flag and the offline page alone.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual string QlmComputerID
        {
            get { return computerID; }
            set
            {
                if (StringHelper.StringCompare(computerID, value, false) != 0)
                {
                    computerID = value;
                    licenseDefinitionDirty = true;
                    // Keys bound to this ID: the offline page's computer ID box shows it. The box is filled at
                    // EndInit, and this ID is set in code after it.
                    if (licenseType == ELicenseBinding.UserDefined && null != offlineActivationPage)
                        offlineActivationPage.statusBox.Text = value;
                }
            }
        }

        /// <summary>
        /// The backing field licenseType is shared with QlmLicenseType, which sets it through this setter.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Defines what unique identifier a license is bound to."),
        DefaultValue(typeof(ELicenseBinding), "ComputerName")]
        public ELicenseBinding QlmLicenseBinding
        {
            get { return licenseType; }
            set
            {
                // Only a real change runs the updates below, so reassigning the current binding
                // neither refreshes the page nor sets the dirty flag.
                if (licenseType != value)
                {
                    licenseType = value;

                    // Update object model
                    if (null != license)
                    {
                        license.QlmLicenseBinding = value;
                    }

                    // Update License Wizard
                    if (null != offlineActivationPage &&
                        null != offlineActivationPage.statusBox)
                    {
                        // The status box is rebuilt from the key text box, falling back to the
                        // serial text box when the key text is null, empty or whitespace. The box
                        // then shows whatever ResolveText returns for that text. For example, an
                        // empty key box and a serial box holding "ABC" gives ResolveText("ABC").
                        String strText = offlineActivationPage.keyTextBox.Text;

                        if (StringHelper.IsNullOrEmptyOrWhiteSpace(strText))
                        {
                            strText = offlineActivationPage.serialTextBox.Text;
                        }

                        offlineActivationPage.statusBox.Text = ResolveText(strText);
                    }

                    licenseDefinitionDirty = true;
                }
            }
        }

        /// <summary>
        /// Protocol type as a plain int, 0 by default, passed on unchecked. On a change it is
        /// copied to the license when present and sets the dirty flag.
        /// </summary>
        [Category("5. QLM License Properties"),
        Description("Defines the communication protocol type to use when connecting to the license server."),
        DefaultValue(typeof(int), "0")]
        public int QlmCommunicationProtocolType
        {
            get { return communicationProtocolType; }
            set
            {
                if (communicationProtocolType != value)
                {
                    communicationProtocolType = value;
                    if (null != license)
                    {
                        license.QlmCommunicationProtocolType = value;
                    }
                    licenseDefinitionDirty = true;
                }
            }
        }

        /// <summary>
        /// Alias of QlmLicenseBinding, hidden from the designer: a host sets it in code, after EndInit filled the
        /// offline page's computer ID box, which it refreshes as QlmLicenseBinding does.
        /// </summary>
        [Browsable(false),
        XmlIgnore,
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ELicenseBinding QlmLicenseType
        {
            get { return licenseType; }
            set
            {
                // The outer test skips equal values, and the real work runs in the
                // QlmLicenseBinding setter. Any exception that setter throws is swallowed. Because
                // that setter assigns licenseType before its page update, a failure in the update
                // still leaves the new binding in place.
                if (licenseType != value)
                {
                    try
                    {
                        QlmLicenseBinding = value;
                    }
                    catch
                    {
                    }
                }
            }
        }

        #endregion
    }
}
