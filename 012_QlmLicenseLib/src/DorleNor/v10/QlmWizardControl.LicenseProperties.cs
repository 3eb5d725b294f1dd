#pragma warning disable 1591

namespace DorleNor.v10
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using System.Xml;
    using System.Drawing;
    using QlmLicenseLib;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Web.Script.Serialization;
    using System.Threading;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// Control for activating licenses.
    /// </summary>
    [DisplayName("QlmWizardControl for .NET")]
    [Description("Quick License Manager Wizard Control for .NET")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(QlmWizardControl), "DorleNor.QlmActivationControl.bmp")]
    [XmlTypeAttribute(Namespace = "http://bratelor.co/schema/2")]
    [XmlRoot("licensewizard", Namespace = "http://bratelor.co/schema/2", IsNullable = false)]
    public partial class QlmWizardControl : System.Windows.Forms.UserControl, System.ComponentModel.ISupportInitialize
    {

        #region QlmFormatLicenseKey: Formats the license key by adding dash separators

        /// <summary>
        /// Turns dash grouping of the shown license key on or off. The value lives only in
        /// formatLicenseKey and is not copied to the license object. DefaultValue(true) only tells
        /// the designer which value counts as the default for reset and for code generation; it
        /// does not assign the field. XmlAttribute makes XmlSerializer write the value as an
        /// attribute of the licensewizard root element rather than as a child element.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Formats the license key by adding dash separators")]
        [XmlAttribute]
        [DefaultValue(true)]
        public bool QlmFormatLicenseKey
        {
            get
            {
                return formatLicenseKey;
            }
            set
            {
                // The change check only skips a redundant write; no event or dirty flag depends on
                // it.
                if (this.formatLicenseKey != value)
                {
                    this.formatLicenseKey = value;
                }
            }
        }

        #endregion

        #region QlmEnableAnalytics: Enables publishing Analytics Data to the License Server. Requires QLM Enterprise.

        /// <summary>
        /// Unlike the formatting flags, this setting is pushed into the license object, so it
        /// affects the license's own behaviour and not just the wizard's display. It has neither
        /// XmlAttribute nor XmlIgnore, so XmlSerializer would write it as a child element.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Enables publishing Analytics Data to the License Server. Requires QLM Enterprise.")]
        [DefaultValue(true)]
        public bool QlmEnableAnalytics
        {
            get { return enableAnalytics; }
            // The setter has no change check: every assignment rewrites the field and, when a
            // license exists, the license property, even if the value is the same.
            set
            {
                enableAnalytics = value;
                if (license != null)
                {
                    this.license.EnableAnalytics = value;
                }
            }
        }

        #endregion

        #region QlmFormatLicenseKeyGroupSize: Size of group of characters in a formatted license

        /// <summary>
        /// Group length used when the key is formatted; it is read together with
        /// QlmFormatLicenseKey. There is no range check, so 0 or a negative number is stored
        /// exactly as given, and it is not copied to the license object.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Size of group of characters in a formatted license. The QlmFormatLicenseKey property must be true.")]
        [XmlAttribute]
        [DefaultValue(5)]
        public int QlmFormatLicenseKeyGroupSize
        {
            get
            {
                return this.formatLicenseKeyGroupSize;
            }
            set
            {
                if (this.formatLicenseKeyGroupSize != value)
                {
                    this.formatLicenseKeyGroupSize = value;
                }
            }
        }

        #endregion
        
        #region QlmFormatLicenseKeyMaxGroupSize: Max size of group of characters in a formatted license

        /// <summary>
        /// Stored independently of QlmFormatLicenseKeyGroupSize: the setter does not compare the
        /// two, so a maximum smaller than the group size is accepted as is.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Max size of group of characters in a formatted license. The QlmFormatLicenseKey property must be true.")]
        [XmlAttribute]
        [DefaultValue(5)]
        public int QlmFormatLicenseKeyMaxGroupSize
        {
            get
            {
                return this.formatLicenseKeyMaxGroupSize;
            }
            set
            {
                if (this.formatLicenseKeyMaxGroupSize != value)
                {
                    this.formatLicenseKeyMaxGroupSize = value;
                }
            }
        }

        #endregion
        
        #region QlmProductName: Name of the product associated to the license

        /// <summary>
        /// Product name that forms part of the license definition. Only a real change raises
        /// licenseDefinitionDirty; the name is not copied to the license object here.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Name of the product.")]
        [XmlAttribute]
        [DefaultValue("Demo")]
        public string QlmProductName
        {
            get
            {
                return productName;
            }
            set
            {
                // String.Compare with ignoreCase false is case-sensitive, so "Demo" to "demo"
                // counts as a change and raises the dirty flag. A null compares equal to null but
                // not to an empty string, so replacing null with "" also marks the definition
                // dirty.
                if (String.Compare(productName, value, false) != 0)
                {
                    productName = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        #endregion

        #region QlmProductID: Product ID of the product associated to the license

        /// <summary>
        /// XmlIgnore keeps the product ID out of the XML form, while the designer still serializes
        /// it. Assigning the current value, for example 1 when productID is already 1, leaves
        /// licenseDefinitionDirty untouched.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("ID associated to the product. The product ID can be found in the Define Products page in the QLM Console.")]
        [XmlIgnore]
        [DefaultValue(1)]
        public int QlmProductID
        {
            get
            {
                return productID;
            }
            set
            {
                if (this.productID != value)
                {
                    productID = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        #endregion

        #region QlmMajorVersion: Major version of the product associated to the license

        /// <summary>
        /// Major version is part of the license definition: a change only raises the dirty flag and
        /// is not copied to the license object by this setter.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Major version of the product. The major version can be found in the Define Products page in the QLM Console.")]
        [DefaultValue(1)]
        public int QlmMajorVersion
        {
            get
            {
                return majorVersion;
            }
            set
            {
                if (this.majorVersion != value)
                {
                    majorVersion = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        #endregion

        #region QlmMinorVersion: Minor version of the product associated to the license

        /// <summary>
        /// Same rule as the major version: only a different value raises licenseDefinitionDirty,
        /// and the license object is not updated here.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Minor version of the product. The minor version can be found in the Define Products page in the QLM Console.")]
        [DefaultValue(0)]
        public int QlmMinorVersion
        {
            get
            {
                return minorVersion;
            }
            set
            {
                if (minorVersion != value)
                {
                    minorVersion = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        #endregion

        #region QlmVersion: QLM Version used when creating the product

        /// <summary>
        /// Engine version is copied straight to the license object but, unlike the product fields,
        /// does not raise licenseDefinitionDirty. The string != operator compares ordinally and
        /// case-sensitively.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Version of QLM Engine used to create license keys. The latest version of the QLM Engine is 6.0.00.")]
        [DefaultValue("6.0.00")]
        public string QlmVersion
        {
            get
            {
                return qlmVersion;
            }
            set
            {
                if (this.qlmVersion != value)
                {
                    qlmVersion = value;
                    if (license != null)
                        license.QlmVersion = value;
                }
            }
        }

        #endregion

        #region QlmPublicKey: Public Key used when creating the product

        /// <summary>
        /// Public key for the product; XmlIgnore keeps it out of the XML form. The dirty flag is
        /// raised only inside the license-null check, so a key set before the license object exists
        /// updates the field alone and leaves licenseDefinitionDirty as it was.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Public Key. The public key can be found in the Keys tab on the Define Products page in the QLM Console.")]
        [DefaultValue("A59Jip0lt73Xig==")]
        [XmlIgnore]
        public string QlmPublicKey
        {
            get
            {
                return publicKey;
            }
            set
            {
                if (this.publicKey != value)
                {
                    publicKey = value;
                    if (license != null)
                    {
                        license.PublicKey = value;
                        licenseDefinitionDirty = true;
                    }
                }
            }
        }

        #endregion

        #region QlmPreviousPublicKeys: Previous Public Keys used when creating the product

        /// <summary>
        /// The value is kept and forwarded as one string; nothing here splits or checks it. As with
        /// QlmPublicKey, the dirty flag is raised only when a license object exists.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Previous Public Keys.")]
        [DefaultValue("")]
        [XmlIgnore]
        public string QlmPreviousPublicKeys
        {
            get
            {
                return previousPublicKeys;
            }
            set
            {
                if (this.previousPublicKeys != value)
                {
                    previousPublicKeys = value;
                    if (license != null)
                    {
                        license.PreviousPublicKeys = value;
                        licenseDefinitionDirty = true;
                    }
                }
            }
        }

        #endregion

        #region QlmRSAPublicKey: RSA Public Key used when creating the product

        /// <summary>
        /// The default value is an XML RSAKeyValue element holding a modulus and exponent; the
        /// setter neither parses nor validates it, it only stores and forwards the text. This
        /// property has no XmlIgnore, so unlike QlmPublicKey it is included in the XML form.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("RSA Public Key. The RSA public key can be found in the Keys tab on the Define Products page in the QLM Console.")]
        [DefaultValue("<RSAKeyValue><Modulus>uZsys/30c2wfP4ywq/Paxmztc/+p8vCgMzxHpguP3AMOtbUFMWC8RDhjdzQE5AuNXChVnp9IAs4MNKWMoVwfVLyDXVlVPaFKTPIbDmUMtz/8t0C4TOXcOTMMEPmvKvg8nolHWfdxJeF5jfOdDl/3TNtgATkSUDiT1ltLR6MaG9s=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>")]
        public string QlmRSAPublicKey
        {
            get
            {
                return rsaPublicKey;
            }
            set
            {
                // A changed key raises licenseDefinitionDirty only when the license object already
                // exists, the same rule as for the other key properties.
                if (this.rsaPublicKey != value)
                {
                    rsaPublicKey = value;
                    if (license != null)
                    {
                        license.RSAPublicKey = value;
                        licenseDefinitionDirty = true;
                    }
                }
            }
        }

        #endregion

        #region QlmPreviousRSAPublicKeys: Previous RSA Public Key used when creating the product

        /// <summary>
        /// Same store-forward-flag pattern as QlmPreviousPublicKeys; the string is handed over
        /// unparsed.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Previous RSA Public Keys.")]
        [DefaultValue("")]
        public string QlmPreviousRSAPublicKeys
        {
            get
            {
                return previousRsaPublicKeys;
            }
            set
            {
                if (this.previousRsaPublicKeys != value)
                {
                    previousRsaPublicKeys = value;
                    if (license != null)
                    {
                        license.PreviousRSAPublicKeys = value;
                        licenseDefinitionDirty = true;
                    }
                }
            }
        }

        #endregion

        #region QlmGUID: GUID associated to the product

        /// <summary>
        /// Exposes the field persistenceKey under the GUID name. XmlIgnore leaves it out of the XML
        /// form. The text is not checked to be a GUID.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("GUID associated to the product. The GUID can be found in the Define Products page in the QLM Console.")]
        [XmlIgnore]
        [DefaultValue("{24EAA3C1-3DD7-40E0-AEA3-D20AA17A6005}")]
        public string QlmGUID
        {
            get
            {
                return persistenceKey;
            }
            set
            {
                // There is no change check, so every assignment, even of the same GUID, raises
                // licenseDefinitionDirty.
                persistenceKey = value;
                licenseDefinitionDirty = true;
            }
        }

        #endregion

        #region QlmComputerID: ComputerID

        /// <summary>
        /// Hidden from the property grid and from designer code generation, so it can only be set
        /// from code at run time. It is virtual, so a derived control can replace the getter or
        /// setter. The value is not copied to the license object here.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string QlmComputerID
        {
            get
            {
                return computerID;
            }
            set
            {
                // Same case-sensitive String.Compare rule as QlmProductName: null to null is no
                // change, null to "" is a change.
                if (String.Compare(computerID, value, false) != 0)
                {
                    computerID = value;
                    licenseDefinitionDirty = true;
                }
            }
        }

        #endregion

        #region QlmLicenseBinding: License Binding

        /// <summary>
        /// Shares the licenseType field with QlmLicenseType, so either property reads what the
        /// other wrote. Only this setter also updates the license object and the offline activation
        /// page.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Defines what unique identifier a license is bound to.")]
        [DefaultValue(ELicenseBinding.ComputerName)]
        public ELicenseBinding QlmLicenseBinding
        {
            get
            {
                return licenseType;
            }
            set
            {
                // All work below happens only on a real change; assigning the current binding
                // refreshes nothing and leaves the dirty flag alone.
                if (licenseType != value)
                {
                    licenseType = value;
                    if (license != null)
                        license.LicenseType = value;

                    // In addition to the license type, must update the license definition shown on the offline activation page
                    if (offlineActivationPage != null)
                    {
                        // Both the page and its licenseInformation control are checked before use,
                        // since the page may not have been created yet.
                        if (offlineActivationPage.licenseInformation != null)
                        {
                            // This local computerID hides the class field of the same name, so the
                            // block reads the text boxes and never touches the stored
                            // QlmComputerID value.
                            string computerID = offlineActivationPage.computerID.Text;
                            // Falls back to the common-data ID box when the main one is empty.
                            // Example: main box "" and common-data box "ABC" give a definition
                            // built from "ABC"; if both are empty, an empty string is passed on.
                            if (string.IsNullOrEmpty(computerID))
                            {
                                computerID = offlineActivationPage.computerIDForCommonDataStorage.Text;
                            }

                            // Rebuilds the shown definition text with the new binding already in
                            // licenseType, which is why the field is assigned before this call.
                            offlineActivationPage.licenseInformation.Text = this.LicenseDefinitionUsingComputerID(computerID);
                        }
                    }

                    // Raised after the page refresh and whether or not the license or the page
                    // exist.
                    licenseDefinitionDirty = true;
                }
            }
        }

        #endregion

        #region QlmCommunicationProtocolType: Type of communication protocol

        /// <summary>
        /// Kept as a plain int so the designer can store it. It is cast to
        /// CommunicationProtocolType when forwarded; an enum cast in C# does not check that the
        /// number names a defined member, so any int is passed through.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Defines the communication protocol type to use when connecting to the license server.")]
        [DefaultValue(0)]
        public int QlmCommunicationProtocolType
        {
            get
            {
                return communicationProtocolType;
            }
            set
            {
                if (communicationProtocolType != value)
                {
                    communicationProtocolType = value;

                    if (license != null)
                        license.CommunicationProtocolType = (CommunicationProtocolType)value;

                    // A change of protocol marks the license definition dirty even when no license
                    // object exists yet.
                    licenseDefinitionDirty = true;
                }
            }
        }

        #endregion

        #region QlmLicenseType: Type of license being generated

        /// <summary>
        /// Hidden from the grid, XML and designer serialization, so only code sets it. It writes
        /// the same licenseType field as QlmLicenseBinding, but does not copy the value to the
        /// license object or refresh the offline activation page; it only raises the dirty flag.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ELicenseBinding QlmLicenseType
        {
            get
            {
                return licenseType;
            }
            set
            {
                if (licenseType != value)
                {
                    try
                    {
                        licenseType = value;
                        licenseDefinitionDirty = true;
                    }
                    catch
                    {
                    }
                }
            }
        }

        #endregion

        #region QlmStoreKeysLocation: Location where to store the keys

        /// <summary>
        /// Chooses where license keys are kept on the end-user system. The setter has no change
        /// check and does not touch the dirty flag, because storage location is not part of the
        /// license definition.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Location where to store the license keys. Keys can be stored in a file on the end user system or in the registry. EFileCommonData stores the keys in the Windows CommonData folder (C:\\ProgramData) where the keys will be accessible to any user on the system.")]
        [DefaultValue(QlmLicenseLib.EStoreKeysTo.EFileCommonData)]
        public QlmLicenseLib.EStoreKeysTo QlmStoreKeysLocation
        {
            get
            {
                return storeKeysTo;
            }
            set
            {
                storeKeysTo = value;
                if (license != null)
                    license.StoreKeysTo = value;
            }
        }

        #endregion

        #region QlmSimulatedDate: Set the Simulated Date

        /// <summary>
        /// Hidden testing hook that moves the license's idea of the current date. XmlIgnore and
        /// hidden designer serialization keep it out of every saved form.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Set the siumulated date time, for testing purposes")]
        [XmlIgnore, Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime QlmSimulatedDate
        {
            get
            {
                // Once a license exists its own SimulatedDate wins, so a value set directly on the
                // license object is what callers see; the field is only returned before the
                // license is created.
                if (license != null)
                {
                    return license.SimulatedDate;
                }
                return simulatedDate;
            }
            set
            {
                // The field is written even when a license exists, so the value survives until a
                // license object is created later.
                simulatedDate = value;
                if (license != null)
                    license.SimulatedDate = value;
            }
        }

        #endregion

        #region QlmSimulateNoConnectivity: Set flag to disable communications with License Server

        /// <summary>
        /// Hidden testing hook; like QlmSimulatedDate, it is never serialized.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Simulates no internet connectivity, for testing purposes")]
        [XmlIgnore, Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool QlmSimulateNoConnectivity
        {
            get
            {
                // Same read rule as QlmSimulatedDate: the license object's flag is returned when
                // one exists, otherwise the stored field.
                if (license != null)
                {
                    return license.SimulateNoConnectivity;
                }
                return simulateNoConnectivity;
            }
            set
            {
                simulateNoConnectivity = value;
                if (license != null)
                    license.SimulateNoConnectivity = value;
            }
        }

        #endregion

        #region QlmOverrideKeyStoreRegistry: Override the default key registry where QLM stores the keys

        /// <summary>
        /// Replacement registry location for license keys, stored and forwarded as given; an empty
        /// string is kept as is and not checked here.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Change the default registry key where QLM stores license key information. This is strictly for permanent licenses and does not affect trial licenses.")]
        [DefaultValue("")]
        public string QlmOverrideKeyStoreRegistry
        {
            get
            {
                return overrideKeyStoreRegistry;
            }
            set
            {
                overrideKeyStoreRegistry = value;
                if (license != null)
                    license.OverrideKeyStoreRegistry = value;
            }
        }

        #endregion

        #region QlmStoreKeysOptions: Per user, per machine or both

        /// <summary>
        /// Per-user, per-machine or both; forwarded without a change check.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Option to specify whether the keys will be stored per user, per machine or both.")]
        [DefaultValue(QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUser)]
        public QlmLicenseLib.EStoreKeysOptions QlmStoreKeysOptions
        {
            get
            {
                return storeKeysOption;
            }
            set
            {
                storeKeysOption = value;
                if (license != null)
                    license.StoreKeysOptions = value;
            }
        }

        #endregion

        #region QlmEvaluationPerUser: Evaluation per user or per machine

        /// <summary>
        /// Controls only where trial data is kept; the value is forwarded to EvaluationPerUser when
        /// a license exists.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Option to specify whether evaluation information will be stored per user or per machine.")]
        [DefaultValue(true)]
        public bool QlmEvaluationPerUser
        {
            get
            {
                return evaluationPerUser;
            }
            set
            {
                evaluationPerUser = value;
                if (license != null)
                    license.EvaluationPerUser = value;
            }
        }

        #endregion

        #region QlmFavorMachineLevelLicenseKey: Default to machine-level keys

        /// <summary>
        /// Decides which stored key is used when one exists at both user and machine level; stored
        /// and forwarded with no other effect here.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("If a license key is stored both at the user level and the machine level, set this property to true to favor the key stored at the machine level.")]
        [DefaultValue(false)]
        public bool QlmFavorMachineLevelLicenseKey
        {
            get
            {
                return favorMachineLevelLicenseKey;
            }
            set
            {
                favorMachineLevelLicenseKey = value;
                if (license != null)
                    license.FavorMachineLevelLicenseKey = value;
            }
        }

        #endregion

        #region QlmEnableMultiByte: Enable multibyte computerID

        /// <summary>
        /// Forwarded to EnableMultiByte when a license exists; the computer ID text itself is not
        /// changed by this setter.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Option to support computer IDs with multibyte strings.")]
        [DefaultValue(true)]
        public bool QlmEnableMultiByte
        {
            get
            {
                return enableMultiByte;
            }
            set
            {
                enableMultiByte = value;
                if (license != null)
                    license.EnableMultiByte = value;
            }
        }

        #endregion

        #region QlmLimitTerminalServerInstances: Limit the number of TS instances to the number of floating seats

        /// <summary>
        /// Stored and forwarded only; the seat count it is compared against comes from the license
        /// key, not from this control.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Limits the number of instances of your app running on a Terminal Server to the number of floating seats defined in the license key.")]
        [DefaultValue(false)]
        public bool QlmLimitTerminalServerInstances
        {
            get
            {
                return limitTerminalServerInstances;
            }
            set
            {
                limitTerminalServerInstances = value;
                if (license != null)
                    license.LimitTerminalServerInstances = value;
            }
        }

        #endregion

        #region QlmValidateLicenseOnServer: Validate the license on the server to check if it was revoked or if it's an illegal license.

        /// <summary>
        /// Turns on the server check for revoked or illegal licenses; the setter only stores and
        /// forwards the flag.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Validate the license on the server to check if it was revoked or if it's an illegal license.")]
        [DefaultValue(false)]
        public bool QlmValidateLicenseOnServer
        {
            get
            {
                return validateLicenseOnServer;
            }
            set
            {
                validateLicenseOnServer = value;
                if (license != null)
                    license.ValidateLicenseOnServer = value;
            }
        }

        #endregion

        #region QlmMaxServerSideValidationFrequency: Limit the number of server-side validation requests

        /// <summary>
        /// Forwarded under a different name, MaxServerValidationCheckFrequency, so a search for the
        /// property name alone will not find the license side. There is no range check; 0 or
        /// negative values pass through.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Limit the number of server-side validation requests to once every maxServerSideValidationFrequency minutes.")]
        [DefaultValue(720)]
        public int QlmMaxServerSideValidationFrequency
        {
            get
            {
                return maxServerSideValidationFrequency;
            }
            set
            {
                maxServerSideValidationFrequency = value;
                if (license != null)
                    license.MaxServerValidationCheckFrequency = value;
            }
        }

        #endregion

        #region QlmEnableSoapExtension: Option to enable/disable the SOAP extension

        /// <summary>
        /// Stored and forwarded with no change check.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Option to enable the QLM SOAP Extension.")]
        [DefaultValue(true)]
        public bool QlmEnableSoapExtension
        {
            get
            {
                return enableSoapExtension;
            }
            set
            {
                enableSoapExtension = value;
                if (license != null)
                    license.EnableSoapExtension = value;
            }
        }

        #endregion

        #region QlmEnableClientLanguageDetection: Option to enable/disable client language detection

        /// <summary>
        /// Stored and forwarded with no change check.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Option to enable the detection of the client locale to send it to the server. This will enable the server to respond in the client language.")]
        [DefaultValue(true)]
        public bool QlmEnableClientLanguageDetection
        {
            get
            {
                return enableClientLanguageDetection;
            }
            set
            {
                enableClientLanguageDetection = value;
                if (license != null)
                {
                    license.EnableClientLanguageDetection = value;
                }
            }
        }

        #endregion

        #region QlmTimeout: Process timeout

        /// <summary>
        /// Default -1. The getter returns the same field the setter writes, and the setter passes
        /// the value to license.Timeout without any range check.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("The period to wait before timing out a call to the License Server (in milliseconds).")]
        [DefaultValue(-1)]
        public int QlmTimeout
        {
            get
            {
                return this.trialDaysRemaining;
            }
            set
            {
                this.trialDaysRemaining = value;
                if (license != null)
                {
                    license.Timeout = value;
                }
            }
        }

        #endregion

        #region QlmAllowGenericKeys: Enable use of generic keys

        /// <summary>
        /// Forwarded to license.AllowGenericKeys; the getter returns the same field the setter
        /// writes.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Allows validation of generic license keys.")]
        [DefaultValue(false)]
        public bool QlmAllowGenericKeys
        {
            get
            {
                return isTrialAvailable;
            }
            set
            {
                isTrialAvailable = value;
                if (license != null)
                {
                    license.AllowGenericKeys = value;
                }
            }
        }
        #endregion

        #region QlmMaxDaysOffline: Maxinum number of days a user can go without contacting the License Server

        /// <summary>
        /// Default -1. The value is stored and forwarded as is; no check is made here on negative
        /// numbers.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("The maximum number of days a user can go without contacting the License Server.")]
        [DefaultValue(-1)]
        public int QlmMaxDaysOffline
        {
            get
            {
                return maxDaysOffline;
            }
            set
            {
                maxDaysOffline = value;
                if (license != null)
                {
                    license.MaxDaysOffline = value;
                }
            }
        }

        #endregion

        #region QlmMaxDaysOfflineDuringTrial: Maxinum number of days a trial license can go without contacting the License Server

        /// <summary>
        /// This setter only stores the value: unlike QlmMaxDaysOffline it is not copied to the
        /// license object, so any use of it relies on code that reads maxDaysOfflineDuringTrial
        /// directly.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("The maximum number of days a user with a trial license can go without contacting the License Server .")]
        [DefaultValue(-1)]
        public int QlmMaxDaysOfflineDuringTrial
        {
            get
            {
                return maxDaysOfflineDuringTrial;
            }
            set
            {
                maxDaysOfflineDuringTrial = value;
            }
        }

        #endregion 

        #region QlmMaxDaysOfflineTimerEnabled: Enable a timer to check if the maximum number of days a user can go without contacting the License Server was exceeded

        /// <summary>
        /// Hidden from the property grid and left out of the XML form.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Enable a timer that runs once per day and checks the maxDaysOffline property. If the timer detects that the maxDaysOffline was exceeded, it will throw an exception. You should enable this option only if your code can handle exceptions. If you do not handle the exception, the application will crash.")]
        [DefaultValue(false)]
        [Browsable(false)]
        [XmlIgnore]
        public bool QlmMaxDaysOfflineTimerEnabled
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        #endregion

        #region QlmOfflinePeriodExceededAction: Set the action to perform when the Maximum Days Offline Period was exceeded

        /// <summary>
        /// Selects what happens when the offline period is exceeded; stored and forwarded to the
        /// license object with no change check.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("Enable a timer that runs once per day and checks the maxDaysOffline property. If the timer detects that the maxDaysOffline was exceeded, it will trigger the selected action. You should enable the ThrowException option only if your code can handle exceptions. If you do not handle the exception, the application will crash.")]
        [DefaultValue(QlmLicenseLib.EOfflinePeriodExceededAction.DoNothing)]
        public QlmLicenseLib.EOfflinePeriodExceededAction QlmOfflinePeriodExceededAction
        {
            get
            {
                return offlinePeriodExceededAction;
            }
            set
            {
                offlinePeriodExceededAction = value;
                if (license != null)
                {
                    license.OfflinePeriodExceededAction = value;
                }
            }
        }

        #endregion

        #region QlmExpiryDateRoundHoursUp: Round partial days up when computing the days left

        /// <summary>
        /// Decides whether a partial day counts as a full day when days left are computed; stored
        /// and forwarded with no change check.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("When evaluating the number of days left for a license, any time that is less than a day can either be rounded up to a day or ignored. The default is to round up to a day.")]
        [DefaultValue(true)]
        public bool QlmExpiryDateRoundHoursUp
        {
            get
            {
                return expiryDateRoundHoursUp;
            }
            set
            {
                expiryDateRoundHoursUp = value;
                if (license != null)
                {
                    license.ExpiryDateRoundHoursUp = value;
                }
            }
        }

        #endregion

        #region QlmGenerateTrialKeyAfterUserRegistration: Set flag to generate a trial key after successful user registration

        /// <summary>
        /// Paired with QlmEmailTrialKeyAfterUserRegistration so that at most one of the two is true
        /// at a time. Setting this one to false leaves the other untouched.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("When the user registration page is enabled, the wizard can automatically generate a trial key after the user is successfully registered on the server.")]
        [DefaultValue(false)]
        public bool QlmGenerateTrialKeyAfterUserRegistration
        {
            get
            {
                return generateTrialKeyAfterUserRegistration;
            }
            set
            {
                generateTrialKeyAfterUserRegistration = value;
                // Reads the field just written, so only a true value clears the email option.
                // Example: email true, then this set to true, gives generate true and email false.
                if (generateTrialKeyAfterUserRegistration)
                    emailTrialKeyAfterUserRegistration = false;
            }
        }

        #endregion

        #region QlmEmailTrialKeyAfterUserRegistration: Set flag to email a trial key after successful user registration

        /// <summary>
        /// Mirror of QlmGenerateTrialKeyAfterUserRegistration: turning this on turns that one off,
        /// and turning it off changes nothing else.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("When the user registration page is enabled, the wizard can automatically send a request to the server to email a trial key after the user is successfully registered on the server.")]
        [DefaultValue(false)]
        public bool QlmEmailTrialKeyAfterUserRegistration
        {
            get
            {
                return emailTrialKeyAfterUserRegistration;
            }
            set
            {
                emailTrialKeyAfterUserRegistration = value;
                // Clears the generate option only when this flag became true, keeping the two
                // options exclusive regardless of the order in which the designer restores them.
                if (emailTrialKeyAfterUserRegistration)
                    generateTrialKeyAfterUserRegistration = false;
            }
        }

        #endregion

        #region QlmUseTryButtonToCreateTrialKey: Click on the Try button to automatically create a trial key.

        /// <summary>
        /// Stored only; the setter does not check that either trial-key option is on, so it can be
        /// true while both are false.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("When the user clicks the Try button, if either QlmGenerateTrialKeyAfterUserRegistration or QlmEmailTrialKeyAfterUserRegistration is true, the wizard will generate a trial key after the user enters his contact information.")]
        [DefaultValue(false)]
        public bool QlmUseTryButtonToCreateTrialKey
        {
            get
            {
                return useTryButtonToCreateTrialKey;
            }
            set
            {
                useTryButtonToCreateTrialKey = value;
            }
        }

        #endregion

        #region QlmAllowMultipleTrialKeyRequests: Allow the user to request another trial key even if he/she was issued one already.

        /// <summary>
        /// Stored only; no other property is changed when it is set.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Allow the user to request another trial key even if he/she has already requested and activated a trial key once.")]
        [DefaultValue(false)]
        public bool QlmAllowMultipleTrialKeyRequests
        {
            get
            {
                return allowMultipleTrialKeyRequests;
            }
            set
            {
                allowMultipleTrialKeyRequests = value;
            }
        }

        #endregion

        #region QlmTrialKeyFeatures: List of feature values for a generated trial key

        /// <summary>
        /// Stored verbatim: the set:value list is neither parsed nor validated by the setter, so a
        /// bad entry is only found when the string is used.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Select which features are enabled for the automatically generated trial key. Enter a semicolon separated list of feature sets and their corresponding values. Example: 0:1;1:2;2:3;3:7 enables feature 1 in feature set 0, feature 2 in feature set 1, feature  1 + 2(3) in feature set 4 and features 1 + 2 + 4(7) in feature set 3.")]
        [DefaultValue("")]
        public string QlmTrialKeyFeatures
        {
            get
            {
                return trialKeyFeatures;
            }
            set
            {
                trialKeyFeatures = value;
            }
        }

        #endregion

        #region QlmTrialKeyArgs: Custom arguments for a generated trial key

        /// <summary>
        /// Stored verbatim; no ampersand is added and no escaping is done, so the text must already
        /// be in the form the server request expects.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Specify additional custom arguments to send to the server when generating a key on the server. Example: &is_maintplan=true")]
        [DefaultValue("")]
        public string QlmTrialKeyArgs
        {
            get
            {
                return trialKeyArgs;
            }
            set
            {
                trialKeyArgs = value;
            }
        }

        #endregion

        #region QlmTrialKeyUserGroup: Set the User Group when generating a trial license key.

        /// <summary>
        /// Stored verbatim with no check; an empty string is the default.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Specify the User Group to set when generating a trial license key.")]
        [DefaultValue("")]
        public string QlmTrialKeyUserGroup
        {
            get
            {
                return trialKeyUserGroup;
            }
            set
            {
                trialKeyUserGroup = value;
            }
        }

        #endregion

        #region QlmTrialKeyUserData: Set the User Data when generating a trial license key.

        /// <summary>
        /// Stored verbatim with no check, the same as QlmTrialKeyUserGroup.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Specify the User Data to set when generating a trial license key.")]
        [DefaultValue("")]
        public string QlmTrialKeyUserData
        {
            get
            {
                return trialKeyUserData;
            }
            set
            {
                trialKeyUserData = value;
            }
        }

        #endregion

        #region QlmTrialKeyDuration: Set the your trial key duration in days

        /// <summary>
        /// Number of trial days. There is no range check, so 0 or a negative count is stored as
        /// given.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Set the duration of the trial in days. This property controls the duration of the trial when using QlmEmailTrialKeyAfterUserRegistration. When using QlmGenerateTrialKeyAfterUserRegistration, the duration is controlled via the server property trialDuration.")]
        [DefaultValue(30)]
        public int QlmTrialKeyDuration
        {
            get
            {
                return trialKeyDuration;
            }
            set
            {
                trialKeyDuration = value;
            }
        }

        #endregion

        #region QlmTrialKeyEmailTemplate: Set the your email template name to use when emailing the trial key to the user

        /// <summary>
        /// Name of the server email template, stored verbatim; the name is not checked against the
        /// server here.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Set the email template to use when emailing the trial key to the user")]
        [DefaultValue("Customer.TrialRequest")]
        public string QlmTrialKeyEmailTemplate
        {
            get
            {
                return trialKeyEmailTemplate;
            }
            set
            {
                trialKeyEmailTemplate = value;
            }
        }

        #endregion

        #region QlmUserRegistrationFullNameRequired: Set whether the full name is required when registering a new user.

        /// <summary>
        /// Stored only; none of the four required-field flags is read or forwarded to the license
        /// object by these setters.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Specify whether the Fullname is required when registering a user.")]
        [DefaultValue(false)]
        public bool QlmUserRegistrationFullNameRequired
        {
            get
            {
                return userRegistrationFullNameRequired;
            }
            set
            {
                userRegistrationFullNameRequired = value;
            }
        }

        #endregion

        #region QlmUserRegistrationEmailRequired: Set whether the email is required when registering a new user.

        /// <summary>
        /// Stored only, like the full-name flag; it does not affect the other required-field flags.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Specify whether the Email is required when registering a user.")]
        [DefaultValue(false)]
        public bool QlmUserRegistrationEmailRequired
        {
            get
            {
                return userRegistrationEmailRequired;
            }
            set
            {
                userRegistrationEmailRequired = value;
            }
        }

        #endregion

        #region QlmUserRegistrationCompanyRequired: Set whether the company is required when registering a new user.

        /// <summary>
        /// Stored only; the field is not validated or linked to other settings.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Specify whether the Company is required when registering a user.")]
        [DefaultValue(false)]
        public bool QlmUserRegistrationCompanyRequired
        {
            get
            {
                return userRegistrationCompanyRequired;
            }
            set
            {
                userRegistrationCompanyRequired = value;
            }
        }

        #endregion

        #region QlmUserRegistrationPhoneRequired: Set whether the phone number is required when registering a new user.

        /// <summary>
        /// Stored only, like the other required-field flags.
        /// </summary>
        [Category("4. QLM License Wizard - User Registration")]
        [Description("Specify whether the Phone is required when registering a user.")]
        [DefaultValue(false)]
        public bool QlmUserRegistrationPhoneRequired
        {
            get
            {
                return userRegistrationPhoneRequired;
            }
            set
            {
                userRegistrationPhoneRequired = value;
            }
        }

        #endregion
    }
}
