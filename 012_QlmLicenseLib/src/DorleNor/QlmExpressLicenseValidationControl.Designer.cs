using System;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor
{
    public partial class QlmExpressLicenseValidationControl : QlmBaseControl
    {
        // Network Control properties.

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Encryption key associated with the product. Not required for QLM version 5 or higher."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmEncryptionKey
        {
            get { return this.baseProps.EncryptionKey; }
            set { this.baseProps.EncryptionKey = value; }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("GUID associated to the product. The GUID can be found in the Define Products page in the QLM Console."),
        System.Xml.Serialization.XmlIgnore,
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmGUID
        {
            get { return this.baseProps.ProductGUID; }
            set { this.baseProps.ProductGUID = value; }
        }

        [System.ComponentModel.Category("Quick License Manager Web UI"),
        System.ComponentModel.Description("Background color to display on the header of the form."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public System.Drawing.Color QlmHeaderBackColor
        {
            get
            {
                return this.basePropsUI.HeaderBackColor;
            }
            set
            {
                try
                {
                    this.basePropsUI.HeaderBackColor = value;
                }
                catch
                {
                }
            }
        }

        [System.ComponentModel.Category("Quick License Manager Web UI"),
        System.ComponentModel.Description("Second Background color to display a gradient color on the header of the form."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public System.Drawing.Color QlmHeaderBackColor2
        {
            get
            {
                return this.basePropsUI.HeaderBackColor2;
            }
            set
            {
                try
                {
                    this.basePropsUI.HeaderBackColor2 = value;
                }
                catch
                {
                }
            }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Type of license key."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public QlmBaseControl.LicenseType QlmLicenseType
        {
            get
            {
                return this.baseProps.licenseType;
            }
            set
            {
                this.baseProps.licenseType = value;
            }
        }

        [System.ComponentModel.Category("Quick License Manager Web UI"),
        System.ComponentModel.Description("Font to use on the header of the form."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public System.Drawing.Font QlmLogoFont
        {
            get
            {
                return this.basePropsUI.LogoFont;
            }
            set
            {
                this.basePropsUI.LogoFont = value;
            }
        }

        [System.ComponentModel.Category("Quick License Manager Web UI"),
        System.ComponentModel.Description("Image to display on the header of the form."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public System.Drawing.Image QlmLogoImage
        {
            get
            {
                return this.basePropsUI.LogoImage;
            }
            set
            {
                try
                {
                    this.basePropsUI.LogoImage = value;
                }
                catch
                {
                }
            }
        }

        [System.ComponentModel.Category("Quick License Manager Web UI"),
        System.ComponentModel.Description("Text to display on the header of the form."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmLogoText
        {
            get
            {
                return this.basePropsUI.LogoText;
            }
            set
            {
                this.basePropsUI.LogoText = value;
            }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Major version of the product. The major version can be found in the Define Products page in the QLM Console."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public int QlmMajorVersion
        {
            get { return this.baseProps.MajorVersion; }
            set { this.baseProps.MajorVersion = value; }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Minor version of the product. The minor version can be found in the Define Products page in the QLM Console."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public int QlmMinorVersion
        {
            get { return this.baseProps.MinorVersion; }
            set { this.baseProps.MinorVersion = value; }

        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("ID associated to the product. The product ID can be found in the Define Products page in the QLM Console."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public int QlmProductID
        {
            get { return this.baseProps.ProductID; }
            set { this.baseProps.ProductID = value; }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Name of the product."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmProductName
        {
            get { return this.baseProps.ProductName; }
            set { this.baseProps.ProductName = value; }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Public Key. The public key can be found in the Keys tab on the Define Products page in the QLM Console."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmPublicKey
        {
            get { return this.baseProps.PublicKey; }
            set { this.baseProps.PublicKey = value; }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Location where to store the license keys. Keys can be stored in a file on the end user system or in the registry."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public EStoreKeysTo QlmStoreKeysLocation
        {
            get { return this.baseProps.StoreKeysLocation; }
            set { this.baseProps.StoreKeysLocation = value; }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Option to specify whether the keys will be stored per user, per machine or both."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public EStoreKeysOptions QlmStoreKeysOptions
        {
            get { return this.baseProps.StoreKeysOptions; }
            set { this.baseProps.StoreKeysOptions = value; }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Validate the certificate of the QLM DLL."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public bool QlmValidateCertificate
        {
            get
            {
                return this.baseProps.ValidateCertificate;
            }
            set
            {
                this.baseProps.ValidateCertificate = value;
            }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Version of QLM Engine used to create license keys."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmVersion
        {
            get { return this.baseProps.QlmVersion; }
            set { this.baseProps.QlmVersion = value; }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Key used to encrypt communication with the QLM License Server. The communication encryption key can be found in the Manage Keys tab in the Sites options."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmCommunicationEncryptionKey
        {
            get
            {
                return this.baseProps.CommunicationEncryptionKey;
            }
            set
            {
                this.baseProps.CommunicationEncryptionKey = value;
            }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("URL to the QLM License Server."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmWebServiceUrl
        {
            get { return this.baseProps.WebServiceUrl; }
            set { this.baseProps.WebServiceUrl = value; }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Computer ID to use when generating computer bound key."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmComputerID
        {
            get
            {
                return this.baseProps.ComputerID;
            }
            set
            {
                if (string.Compare(this.baseProps.ComputerID, value) != 0)
                {
                    this.baseProps.ComputerID = value;
                    this.baseProps.IsComputerIdOverwritten = true;
                }
            }
        }

    }
}
