/*
 * Holds the licensing settings of a QlmBaseControl and turns them into a configured QlmLicense
 * instance. Each setting lives in a protected field behind a public property that the property
 * grid shows and XmlSerializer writes, and key-like values are held as SecureString. A setter
 * either pushes its value at once into the existing license through one of the wrapper classes, or
 * sets licenseDirty so that the next InitializeLicense call builds a new license from every
 * setting. Status is read through the owning control's cached licenseStatus, and QlmIsLicenseValid
 * combines that status with the license type.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Security;
using QlmLicenseLib;

namespace DorleNor
{
    [TypeConverter(typeof(ExpandableObjectPropertiesConverter))]
    [XmlRootAttribute("QlmBaseControlProperties", Namespace = "http://bratelor.co/schema/2", IsNullable = false)]
    [XmlTypeAttribute(Namespace = "http://bratelor.co/schema/2")]
    public partial class QlmBaseControlProperties
    {
        /// <summary>
        /// The constructor that takes a control does not reassign this field, nor the three below
        /// it, so they keep these initial values.
        /// </summary>
        protected int minorVersion = 0;
        /// <summary>
        /// Chooses where ResolveComputerId takes the computer identifier from when a license is
        /// built.
        /// </summary>
        protected QlmBaseControl.LicenseType licenseType = QlmBaseControl.LicenseType.MachineCode;
        protected bool favorMachineLevelLicenseKey = false;
        /// <summary>
        /// Passed to the wrapper as a plain int. The initial 0 matches the DefaultValue declared on
        /// QlmCommunicationProtocolType.
        /// </summary>
        protected int communicationProtocolType = 0;
        /// <summary>
        /// Set only by the constructor that takes a control. It holds the licenseStatus cache that
        /// QlmLicenseStatus reads and writes, and stays null after the parameterless constructor.
        /// </summary>
        internal QlmBaseControl OwnerControl = null;
        // Custom properties
        protected int productID = 1;
        protected int majorVersion = 1;
        protected string productName = "YourProductName";
        /// <summary>
        /// These keys stay in SecureString form and become plain strings through TypeUtils only
        /// when compared, returned by a property or passed into the license.
        /// </summary>
        protected internal SecureString encryptionKey = new SecureString();
        protected internal SecureString persistenceKey = new SecureString();
        protected string webServiceUrl = "https://qlmconsole.qlmlicensecloud.com/QlmLicenseWebParameters.asmx";
        /// <summary>
        /// Read by ResolveComputerId only when licenseType is UserDefined.
        /// </summary>
        internal string computerIdentifier = string.Empty;
        protected string qlmVersion = "1.0.0.0";
        protected string storeKeysCommonDataFolder = string.Empty;
        protected string storeKeysCommonDataFilename = string.Empty;
        protected string publicKey = "20F76035-CB9E-C3A7-DC41-C64276904147";
        protected bool validateCertificate = true;
        protected bool formatLicenseKey = true;
        /// <summary>
        /// The two group sizes are only stored and returned by their properties; nothing in this
        /// class reads them otherwise.
        /// </summary>
        protected int formatLicenseKeyGroupSize = 5;
        protected int formatLicenseKeyMaxGroupSize = 9;
        protected QlmLicenseLib.EStoreKeysTo storeKeysTo = QlmLicenseLib.EStoreKeysTo.ERegistry;
        protected QlmLicenseLib.EStoreKeysOptions storeKeysOption = QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUserAndMachine;
        protected bool evaluationPerUser = true;
        protected internal SecureString communicationEncryptionKey = new SecureString();
        /// <summary>
        /// Starts true, so the first InitializeLicense call always builds a license. Setters of
        /// identity settings set it again, and only a completed build in InitializeLicense clears
        /// it.
        /// </summary>
        internal bool licenseDirty = true;

        protected string evaluationLicenseKey = string.Empty;
        protected string overrideKeyStoreRegistry = string.Empty;

        protected bool enableMultiByte = true;

        protected bool enableSoapExtension = true;


        /// <summary>
        /// XmlSerializer needs a public parameterless constructor. An instance made this way has no
        /// OwnerControl, so QlmLicenseStatus reports EKeyInvalid and its setter does nothing.
        /// </summary>
        public QlmBaseControlProperties()
        {
        }

        /// <summary>
        /// Reassigns the same values the field initializers already gave, then links the owning
        /// control whose licenseStatus cache the status properties use.
        /// </summary>
        public QlmBaseControlProperties(QlmBaseControl baseControl)
        {
            // Assign the default values
            productID = 1;
            majorVersion = 1;
            productName = "YourProductName";
            encryptionKey = new SecureString();
            persistenceKey = new SecureString();
            webServiceUrl = "https://qlmconsole.qlmlicensecloud.com/QlmLicenseWebParameters.asmx";
            computerIdentifier = string.Empty;
            qlmVersion = "1.0.0.0";
            storeKeysCommonDataFolder = string.Empty;
            storeKeysCommonDataFilename = string.Empty;
            publicKey = "20F76035-CB9E-C3A7-DC41-C64276904147";
            validateCertificate = true;
            formatLicenseKey = true;
            formatLicenseKeyGroupSize = 5;
            formatLicenseKeyMaxGroupSize = 9;
            storeKeysTo = QlmLicenseLib.EStoreKeysTo.ERegistry;
            storeKeysOption = QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUserAndMachine;
            evaluationPerUser = true;
            communicationEncryptionKey = new SecureString();
            licenseDirty = true;

            evaluationLicenseKey = string.Empty;
            overrideKeyStoreRegistry = string.Empty;

            enableMultiByte = true;

            enableSoapExtension = true;
            
            OwnerControl = baseControl;
        }

        #region External QLM Properties
        /// <summary>
        /// Excluded from XML, so it is never persisted. It stays null until InitializeLicense runs,
        /// and while it is null the setters below only store their values and push nothing.
        /// </summary>
        [XmlIgnore]
        public QlmLicenseLib.QlmLicense license;

        [Category("Quick License Manager")]
        [Description("URL to the QLM License Server.")]
        public string QlmWebServiceUrl
        {
            // Only stored here, and the setter does not mark the license dirty. InitializeLicense
            // is the only place that copies it into DefaultWebServiceUrl, so a change made after a
            // build reaches the license only when some other change forces a rebuild.
            get { return webServiceUrl; }
            set { webServiceUrl = value; }
        }

        [Category("Quick License Manager")]
        [Description("Name of the file in the CommonData folder where license keys will be stored.")]
        public string QlmStoreKeysCommonDataFilename
        {
            get { return storeKeysCommonDataFilename; }
            set
            {
                // Stores first, then pushes into a live license. The same store-then-push pattern
                // is used by the storage and option setters further down.
                storeKeysCommonDataFilename = value;

                if (license != null)
                {
                    CoreLicenseWrapperV2030002.SetStoreKeysFileName(license, value);
                }
            }
        }

        [Category("Quick License Manager")]
        [Description("Name of the file in the CommonData folder where license keys will be stored.")]
        public string QlmStoreKeysCommonDataFolder
        {
            get { return storeKeysCommonDataFolder; }
            set
            {
                storeKeysCommonDataFolder = value;

                if (license != null)
                {
                    CoreLicenseWrapperV2020005.SetStoreKeysFolderName(license, value);
                }
            }
        }

        [Browsable(false)]
        public string EQlmCommunicationEncryptionKey
        {
            // The E-prefixed properties are hidden from the grid but not excluded from XML, while
            // their plain Qlm counterparts are XmlIgnore'd, so these are the members XmlSerializer
            // writes and reads for the keys and the product ID. The getter runs the stored text
            // through EncryptUtils.Decrypt with a weak key from SecurityUtils and the strong key.
            get { return EncryptUtils.Decrypt(TypeUtils.ConvertToString(communicationEncryptionKey), SecurityUtils.GetWeakKey(SecurityUtils.GetRandomNumber()), SecurityUtils.GetStrongKey()); }
            set
            {
                // This setter has no whitespace check, so an empty value is encrypted and stored
                // as well. The live license receives strNewValue, the EncryptUtils output, not the
                // incoming value.
                string strNewValue = EncryptUtils.Encrypt(value, SecurityUtils.GetWeakKey(SecurityUtils.GetRandomNumber()), SecurityUtils.GetStrongKey());
                communicationEncryptionKey = TypeUtils.ConvertToSecureString(strNewValue);

                if (license != null)
                {
                    CoreLicenseWrapperV2020005.SetCommunicationEncryptionKey(license, strNewValue);
                }

            }
        }


        [Category("Quick License Manager")]
        [Description("Key used to encrypt communication with the QLM License Server. The communication encryption key can be found in the Manage Keys tab in the Sites options.")]
        [XmlIgnore()]
        public string QlmCommunicationEncryptionKey
        {
            get { return TypeUtils.ConvertToString(communicationEncryptionKey); }
            set { 
                // Stores and pushes the value exactly as given, without marking the license dirty.
                communicationEncryptionKey = TypeUtils.ConvertToSecureString(value);

                if (license != null)
                {
                    CoreLicenseWrapperV2020005.SetCommunicationEncryptionKey(license, value);
                }
            }
        }

        
        [Category("Quick License Manager")]
        [Description("Validate the certificate of the QLM DLL.")]
        public bool QlmValidateCertificate
        {
            get { return validateCertificate; }
            set
            {
                // Only a real change marks the license for rebuilding, so assigning the current
                // value again does not force a new license.
                if (validateCertificate != value)
                {
                    validateCertificate = value;
                    licenseDirty = true;
                }
            }
        } 

        [Category("Quick License Manager")]
        [Description("Formats the license key by adding dash separators")]
        [XmlAttribute()]
        public bool QlmFormatLicenseKey
        {
            get { return formatLicenseKey; }
            set
            {
                // The value is only stored: the license is neither marked dirty nor updated.
                if (formatLicenseKey != value)
                {
                    formatLicenseKey = value;
                }
            }
        } 

        [Category("Quick License Manager")]
        [Description("Size of group of characters in a formattted license. The QlmFormatLicenseKey property must be true.")]
        [XmlAttribute()]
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

        [Category("Quick License Manager")]
        [Description("Max size of group of characters in a formattted license. The QlmFormatLicenseKey property must be true.")]
        [XmlAttribute()]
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

        [Category("Quick License Manager")]
        [Description("Name of the product.")]
        [XmlAttribute()]
        public string QlmProductName
        {
            get { return productName; }
            set
            {
                // Case-sensitive comparison, so changing only the case of the name, as from "App"
                // to "app", counts as a change and triggers a rebuild.
                if (string.Compare(productName, value, false) != 0)
                {
                    productName = value;
                    this.licenseDirty = true;
                }
            }
        }

        [Browsable(false)]
        public string EQlmProductID
        {
            // Formats the integer productID as text before running it through Decrypt.
            get { return EncryptUtils.Decrypt(productID.ToString(), SecurityUtils.GetWeakKey(SecurityUtils.GetRandomNumber()), SecurityUtils.GetStrongKey()); }
            set
            {
                // Null or whitespace input is ignored and the current ID is kept. The encrypted
                // text is parsed by Convert.ToInt32, which throws FormatException unless it reads
                // as a decimal integer. Unlike QlmProductID, this path does not set licenseDirty.
                if (!StringUtils.IsNullOrWhiteSpace(value))
                {
                    string strNewValue = EncryptUtils.Encrypt(value, SecurityUtils.GetWeakKey(SecurityUtils.GetRandomNumber()), SecurityUtils.GetStrongKey());
                    productID = Convert.ToInt32(strNewValue);
                }
            }
        }


        [Category("Quick License Manager")]
        [Description("ID associated with the product. The product ID can be found in the Define Products page in the QLM Console.")]
        [XmlIgnore()]
        public int QlmProductID
        {
            get { return productID; }
            set
            {
                // The live license keeps the old ID until the next InitializeLicense call, because
                // the ID only enters a license through SetCreateLicenseOptions.
                if (productID != value)
                {
                    productID = value;
                    licenseDirty = true;
                }
            }
        }

        [Category("Quick License Manager")]
        [Description("Major version of the product. The major version can be found in the Define Products page in the QLM Console.")]
        public int QlmMajorVersion
        {
            get { return majorVersion; }
            set
            {
                // Major and minor versions follow the same rule: a changed value marks the license
                // dirty, and no wrapper call is made.
                if (majorVersion != value)
                {
                    majorVersion = value;
                    licenseDirty = true;
                }
            }
        }

        [Category("Quick License Manager")]
        [Description("Minor version of the product. The minor version can be found in the Define Products page in the QLM Console.")]
        public int QlmMinorVersion
        {
            get { return minorVersion; }
            set
            {
                if (minorVersion != value)
                {
                    minorVersion = value;
                    licenseDirty = true;
                }
            }
        }

        [Browsable(false)]
        public string EQlmEncryptionKey
        {
            get { return EncryptUtils.Decrypt(TypeUtils.ConvertToString(encryptionKey), SecurityUtils.GetWeakKey(SecurityUtils.GetRandomNumber()), SecurityUtils.GetStrongKey()); }
            set
            {
                // Null or whitespace input leaves the current encryption key untouched.
                if (!StringUtils.IsNullOrWhiteSpace(value))
                {
                    string strNewValue = EncryptUtils.Encrypt(value, SecurityUtils.GetWeakKey(SecurityUtils.GetRandomNumber()), SecurityUtils.GetStrongKey());
                    encryptionKey = TypeUtils.ConvertToSecureString(strNewValue);
                }
            }
        }

        [Category("Quick License Manager")]
        [Description("Encryption key associated with the product. Not required for QLM version 5 or higher.")]
        [XmlIgnore()]
        public string QlmEncryptionKey
        {
            get { return TypeUtils.ConvertToString(encryptionKey); }
            set
            {
                // Converts the SecureString to plain text on every assignment so it can be
                // compared case-sensitively with the new value.
                if (string.Compare(TypeUtils.ConvertToString(encryptionKey), value, false) != 0)
                {
                    encryptionKey = TypeUtils.ConvertToSecureString(value);
                    licenseDirty = true;
                }
            }
        }


        [Category("Quick License Manager")]
        [Description("Version of QLM Engine used to create license keys.")]
        public string QlmVersion
        {
            get { return qlmVersion; }
            set {
                // Static string.Equals is ordinal and accepts nulls. A changed version goes
                // straight into the live license without marking it dirty.
                if (!string.Equals(qlmVersion, value))
                {
                    qlmVersion = value;
                    if (license != null)
                    {
                        CoreLicenseWrapperV2020005.SetVersion(license, value);
                    }
                }
            }
        }

        [Category("Quick License Manager")]
        [Description("Public Key. The public key can be found in the Keys tab on the Define Products page in the QLM Console.")]
        public string QlmPublicKey
        {
            get { return publicKey; }
            set
            {
                // The dirty flag is only needed when a license exists: with a null license,
                // InitializeLicense builds anyway and reads publicKey at that point.
                if (!string.Equals(publicKey, value))
                {
                    publicKey = value;

                    if (license != null)
                    {
                        CoreLicenseWrapperV2020005.SetPublicKey(license, value);
                        licenseDirty = true;
                    }
                }
            }
        }

        [Browsable(false)]
        public string EQlmGUID
        {
            get { return EncryptUtils.Decrypt(TypeUtils.ConvertToString(persistenceKey), SecurityUtils.GetWeakKey(SecurityUtils.GetRandomNumber()), SecurityUtils.GetStrongKey()); }
            set
            {
                // Null or whitespace input leaves the current persistenceKey unchanged.
                if (!StringUtils.IsNullOrWhiteSpace(value))
                {
                    string strNewValue = EncryptUtils.Encrypt(value, SecurityUtils.GetWeakKey(SecurityUtils.GetRandomNumber()), SecurityUtils.GetStrongKey());
                    persistenceKey = TypeUtils.ConvertToSecureString(strNewValue);
                }
            }
        }

        [Category("Quick License Manager")]
        [Description("GUID associated with the product. The GUID can be found in the Define Products page in the QLM Console.")]
        [XmlIgnore()]
        public string QlmGUID
        {
            get { return TypeUtils.ConvertToString(persistenceKey); }
            set
            {
                // The GUID is backed by persistenceKey, which InitializeLicense passes as the last
                // argument of SetCreateLicenseOptions.
                if (string.Compare(TypeUtils.ConvertToString(persistenceKey), value, false) != 0)
                {
                    persistenceKey = TypeUtils.ConvertToSecureString(value);
                    licenseDirty = true;
                }
            }
        }


        /// <summary>
        /// Virtual, so derived controls can replace it. The value matters only while QlmLicenseType
        /// is UserDefined, and a change marks the license for rebuilding.
        /// </summary>
        [Browsable(false)]
        public virtual string QlmComputerID
        {
            get { return computerIdentifier; }
            set { if (string.Compare(computerIdentifier, value, false) != 0) { computerIdentifier = value; licenseDirty = true; } }
        }

        [Category("Quick License Manager")]
        [Description("Type of license key.")]
        public QlmBaseControl.LicenseType QlmLicenseType
        {
            get { return licenseType; }
            // Changing the type forces a rebuild, which runs ResolveComputerId again with the new
            // type.
            set {if (licenseType != value) {licenseType = value;licenseDirty = true; } }
        }

        [Category("Quick License Manager")]
        [Description("Location where to store the license keys. Keys can be stored in a file on the end user system or in the registry.")]
        public QlmLicenseLib.EStoreKeysTo QlmStoreKeysLocation
        {
            get { return storeKeysTo; }
            // This setter and the storage and option setters below it have no equality check, so
            // every assignment reaches a live license, even an unchanged value.
            set { storeKeysTo = value;  if  (license != null) {QlmLicenseWrapper.SetStoreKeysTo(license, value);} }
        }

        [Category("Quick License Manager")]
        [Description("Change the default registry key where QLM stores license key information. This is strictly for permanent licenses and does not affect trial licenses.")]
        public string QlmOverrideKeyStoreRegistry
        {
            get { return overrideKeyStoreRegistry; }
            set { overrideKeyStoreRegistry = value;  if  (license != null) {CoreLicenseWrapperV2020005.SetOverrideKeyStoreRegistry(license, value);} }
        }

        [Category("Quick License Manager")]
        [Description("Option to specify whether the keys will be stored per user, per machine or both.")]
        public QlmLicenseLib.EStoreKeysOptions QlmStoreKeysOptions
        {
            get { return storeKeysOption; }
            set { storeKeysOption = value;  if  (license != null) {QlmLicenseWrapper.SetStoreKeysOptions(license, value);} }
        }

        [Category("Quick License Manager")]
        [Description("Option to specify whether evaluation information will be stored per user or per machine.")]
        public bool QlmEvaluationPerUser
        {
            get { return evaluationPerUser; }
            set { evaluationPerUser = value; if (license != null) { QlmLicenseWrapper.SetEvaluationPerUser(license, value); } }
        }

        [Category("Quick License Manager")]
        [Description("If a license key is stored both at the user level and the machine level, set this property to true to favor the key stored at the machine level.")]
        public bool QlmFavorMachineLevelLicenseKey
        {
            get { return favorMachineLevelLicenseKey; }
            set { favorMachineLevelLicenseKey = value; if (license != null) { CoreLicenseWrapperV2030005.SetFavorMachineLevelLicenseKey(license, value); } }
        }

        [Category("Quick License Manager")]
        [Description("Specifies the license key to use when the evaluation option is selected")]
        public string QlmEvaluationLicenseKey
        {
            get { return evaluationLicenseKey; }
            // Only stored: it is neither pushed into the license nor marks it dirty.
            set { evaluationLicenseKey = value; }
        }

        [Category("Quick License Manager")]
        [Description("Option to support computer IDs with multibyte strings")]
        public bool QlmEnableMultiByte
        {
            get { return enableMultiByte; }
            set { enableMultiByte = value; if (license != null) { CoreLicenseWrapperV2030011.SetEnableMultiByte(license, value); } }
        }

        [Category("Quick License Manager")]
        [Description("Option to enable the QLM SOAP Extension.")]
        public bool QlmEnableSoapExtension
        {
            get { return enableSoapExtension; }
            set { enableSoapExtension = value; if (license != null) { CoreLicenseWrapperV2030028.SetEnableSoapExtension(license, value); } }
        }
        #endregion External QLM Properties


        #region Internal QLM Properties
        [Category("Quick License Manager")]
        [Description("Defines the communication protocol type to use when connecting to the license server.")]
        [DefaultValue(typeof(int), "0")]
        public int QlmCommunicationProtocolType
        {
            get { return communicationProtocolType; }
            // Does both: the live license gets the new value at once, and is still rebuilt on the
            // next InitializeLicense call.
            set { if (communicationProtocolType != value) { communicationProtocolType = value; if (license != null) { CoreLicenseWrapperV2030030.SetCommunicationProtocolType(license, value); }; this.licenseDirty = true; } }
        }
        #endregion Intern QLM Properties

        /// <summary>
        /// Picks the identifier that is given to a newly built license: the machine code, the
        /// user-supplied computerIdentifier, or an empty string.
        /// </summary>
        internal string ResolveComputerId()
        {
            string strResult = string.Empty;

            switch (licenseType)
            {
                case QlmBaseControl.LicenseType.MachineCode:
                    // The machine code is queried again on each call and never cached.
                    strResult = QlmLicenseWrapper.GetMachineCode();
                    break;
                case QlmBaseControl.LicenseType.UserDefined:
                    strResult = computerIdentifier;
                    break;
                // License types other than the two above yield an empty identifier.
                default:
                    break;
            }
            return strResult;
        }


        /// <summary>
        /// Builds a license only when licenseDirty is set or none exists yet. It first sets the
        /// product identity, then copies every other setting from the current property values, so a
        /// rebuilt license matches the fields even for settings that were pushed into the earlier
        /// instance.
        /// </summary>
        public virtual void InitializeLicense()
        {
            try
            {
                if (licenseDirty || license == null)
                {
                    // Replaces any earlier instance. The computer identifier is fixed here from
                    // the current licenseType.
                    license = new QlmLicense { ComputerIdentifier = ResolveComputerId() };

                    // Product ID, name, versions, public key, encryption key and persistence key
                    // go in through this single call; the SecureString keys are turned into plain
                    // strings for it.
                    CoreLicenseWrapperV2030009.SetCreateLicenseOptions(license, QlmProductID, QlmProductName, QlmMajorVersion, QlmMinorVersion, publicKey, TypeUtils.ConvertToString(encryptionKey), TypeUtils.ConvertToString(persistenceKey));

                    // Set the additional external data
                    CoreLicenseWrapperV2020005.SetCommunicationEncryptionKey(license, TypeUtils.ConvertToString(communicationEncryptionKey));
                    // The remaining calls repeat what the individual setters push. SetPublicKey is
                    // applied again after SetCreateLicenseOptions with the same publicKey value.
                    CoreLicenseWrapperV2020005.SetVersion(license, QlmVersion);
                    license.DefaultWebServiceUrl = QlmWebServiceUrl;
                    CoreLicenseWrapperV2020005.SetPublicKey(license, QlmPublicKey);
                    QlmLicenseWrapper.SetStoreKeysTo(license, QlmStoreKeysLocation);
                    QlmLicenseWrapper.SetStoreKeysOptions(license, QlmStoreKeysOptions);
                    CoreLicenseWrapperV2020005.SetStoreKeysFolderName(license, QlmStoreKeysCommonDataFolder);
                    CoreLicenseWrapperV2030002.SetStoreKeysFileName(license, QlmStoreKeysCommonDataFilename);
                    QlmLicenseWrapper.SetEvaluationPerUser(license, QlmEvaluationPerUser);
                    CoreLicenseWrapperV2030005.SetFavorMachineLevelLicenseKey(license, QlmFavorMachineLevelLicenseKey);

                    CoreLicenseWrapperV2020005.SetOverrideKeyStoreRegistry(license, QlmOverrideKeyStoreRegistry);

                    CoreLicenseWrapperV2030011.SetEnableMultiByte(license, QlmEnableMultiByte);

                    CoreLicenseWrapperV2030028.SetEnableSoapExtension(license, QlmEnableSoapExtension);

                    CoreLicenseWrapperV2030030.SetCommunicationProtocolType(license, QlmCommunicationProtocolType);
                    CoreLicenseWrapperV2030005.SetValidateCertificate(license, QlmValidateCertificate);

                    // The engine library is always set to DotNet; no property here changes it.
                    CoreLicenseWrapperV2030000.SetEngineLibrary(license, QlmLicenseLib.ELicenseEngineLibrary.DotNet);

                    // Clear flag to prevent handle re-initialization
                    licenseDirty = false;
                }


            }
            catch (System.Exception ex)
            {
                // Any exception is shown in a message box and not rethrown. Because licenseDirty
                // is cleared only at the end of the try block, a failure leaves it true and the
                // next call rebuilds, while license may already point to the new, partly
                // configured instance.
                FormUtils.ShowMessage(ExceptionUtils.FormatException(ex), DialogInfo.DialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        [Browsable(false)]
        public MelleVio.ELicenseStatus QlmLicenseStatus
        {
            get
            {
                // With no license or no owning control, the getter falls through to EKeyInvalid.
                if (license != null)
                {
                    if (OwnerControl != null)
                    {
                        // -1 marks an empty cache in the owner. In that case the status is read
                        // from the license on every access; otherwise the cached int is cast back
                        // to the enum.
                        if (OwnerControl.licenseStatus == -1)
                        {
                            return QlmLicenseWrapper.GetLicenseStatus(license);
                        }

                        return (MelleVio.ELicenseStatus)OwnerControl.licenseStatus;
                    }
                }
                
                return MelleVio.ELicenseStatus.EKeyInvalid;
            }

            set
            {
                if (OwnerControl != null)
                {
                    // Writes to the owner's cache, so later reads return this value instead of
                    // querying the license. Without an owner the value is dropped.
                    OwnerControl.licenseStatus = (int)value;
                }
            }
        }

        [Browsable(false)]
        public bool QlmIsLicenseValid
        {
            get
            {
                // Reads the status once, so the getter's cache check runs a single time for all
                // tests below.
                MelleVio.ELicenseStatus status = QlmLicenseStatus;

                // Any of these five flags makes the license invalid. With HasStatus's two-way
                // subset test, a status of 0 also matches, because 0 & x equals 0, so a zero
                // status returns false here.
                if (this.HasStatus(status, MelleVio.ELicenseStatus.EKeyInvalid) ||
                    this.HasStatus(status, MelleVio.ELicenseStatus.EKeyProductInvalid) ||
                    this.HasStatus(status, MelleVio.ELicenseStatus.EKeyVersionInvalid) ||
                    this.HasStatus(status, MelleVio.ELicenseStatus.EKeyMachineInvalid) ||
                    this.HasStatus(status, MelleVio.ELicenseStatus.EKeyTampered))
                {
                    return false;
                }

                // Demo alone or expired alone does not fail this test; only a demo key that is
                // also expired does.
                if (this.HasStatus(status, MelleVio.ELicenseStatus.EKeyDemo) &&
                    this.HasStatus(status, MelleVio.ELicenseStatus.EKeyExpired))
                {
                    return false;
                }

                MelleVio.ELicenseType licType = MelleVio.ELicenseType.PermanentGeneric;

                if (license != null)
                {
                    // The type is read from the license, and only the floating trial and
                    // subscription types checked below change the result.
                    licType = QlmLicenseWrapper.GetLicenseType(license);
                }

                // Floating trial and subscription licenses (the library's ELicenseType has no NFR floating type) are reported as not
                // valid here, even with a clean status.
                if ((licType == MelleVio.ELicenseType.TrialFloatingActivation) || (licType == MelleVio.ELicenseType.TrialFloatingComputerKey) || (licType == MelleVio.ELicenseType.SubscriptionFloatingActivation) || (licType == MelleVio.ELicenseType.SubscriptionFloatingComputerKey))
                {
                    return false;
                }


                // Reached only when no invalid flag, no expired demo and no rejected floating type
                // was found.
                return true;
            }
        }

        /// <summary>
        /// Has status
        /// </summary>
        private bool HasStatus(MelleVio.ELicenseStatus status, MelleVio.ELicenseStatus statusToCheck)
        {

            // True when either value's bits are a subset of the other's. With illustrative bits,
            // status 0b011 and check 0b010 give 0b010, equal to the check, so true; status 0b010
            // and check 0b011 give 0b010, equal to the status, so true; status 0b001 and check
            // 0b010 give 0, so false.
            if (((status & statusToCheck) == status) || ((status & statusToCheck) == statusToCheck))
            {
                return true;
            }

            return false;
        }

    }
}
