/*
 * Exposes the control's public surface. The constructor builds the UI, and two events tell the
 * host when the user closes the panel and what an activation produced. Designer-visible properties
 * pass product, key storage and server settings through to baseProps, and header appearance
 * settings to basePropsUI. The activation event reads the license status fresh when it is raised
 * and pairs it with the footer message at that moment. The QlmComputerID setter also marks a
 * computer ID as required whenever the value actually changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using QlmLicenseLib;
using DorleNor;

namespace DorleNor
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(QlmExpressLicenseValidationControl), "DorleNor.QlmExpressLicenseValidationControl.bmp")]
    public partial class QlmExpressLicenseValidationControl : QlmBaseControl
    {
        public QlmExpressLicenseValidationControl()
        {
            // InitializeComponent creates the child controls and hooks the Load, VisibleChanged,
            // click and radio handlers that drive the flows in the other partial file.
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// QlmClose carries no arguments, so subscribers learn only that Close was pressed.
        /// </summary>
        public delegate void QlmCloseHandler();
        public event QlmCloseHandler QlmClose;

        public void OnQlmClose(object sender, EventArgs e)
        {
            // sender and e are ignored. With no subscriber, nothing happens.
            if (QlmClose != null) QlmClose();
        }


        /// <summary>
        /// Subscribers receive the license status and the message text left by the latest
        /// activation attempt.
        /// </summary>
        public delegate void QlmActivateHandler(ELicenseStatus status, string message);
        public event QlmActivateHandler QlmActivate;

        public void OnQlmActivate(object sender, EventArgs e)
        {
            // The status is read again from baseProps.license when the event is raised, not taken
            // from Activate's return values. The message is whatever lblMsg holds at that moment,
            // which may be a success, failure or exception text.
            if (QlmActivate != null) QlmActivate(LicenseStatusReader3.ReadStatus(baseProps.license), lblMsg.Text);
        }
        #endregion

        #region Properties

        [Category("Quick License Manager"), DescriptionAttribute("Encryption key associated with the product. Not required for QLM version 5 or higher."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmEncryptionKey
        {
            // This property stores and returns the value through baseProps and keeps no copy in
            // the control.
            get { return baseProps.QlmEncryptionKey; }
            set { baseProps.QlmEncryptionKey = value; }
        }

        /// <summary>
        /// XmlIgnore keeps the GUID out of XmlSerializer output, unlike the other properties here,
        /// but the designer still serializes it.
        /// </summary>
        [Category("Quick License Manager"), DescriptionAttribute("GUID associated to the product. The GUID can be found in the Define Products page in the QLM Console."), XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmGUID
        {
            get { return baseProps.QlmGUID; }
            set { baseProps.QlmGUID = value; }
        }

        [Category("Quick License Manager Web UI"), DescriptionAttribute("Background color to display on the header of the form."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmHeaderBackColor
        {
            get
            {
                return basePropsUI.pnlBackColor;
            }
            set
            {
                // Exceptions raised while storing the color are discarded, so a failed assignment
                // leaves the earlier value in basePropsUI.
                try
                {
                    basePropsUI.pnlBackColor = value;
                }
                catch
                {
                }
            }
        }

        [Category("Quick License Manager Web UI"), DescriptionAttribute("Second Background color to display a gradient color on the header of the form."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmHeaderBackColor2
        {
            get
            {
                return basePropsUI.pnlBackColor2;
            }
            set
            {
                // As with the first header color, a failed assignment is swallowed and the
                // previous value stays.
                try
                {
                    basePropsUI.pnlBackColor2 = value;
                }
                catch
                {
                }
            }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Type of license key."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public QlmBaseControl.LicenseType QlmLicenseType
        {
            get { return baseProps.QlmLicenseType; }
            set { baseProps.QlmLicenseType = value; }
        }

        [Category("Quick License Manager Web UI"), DescriptionAttribute("Font to use on the header of the form."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font QlmLogoFont
        {
            get
            {
                return basePropsUI.lblLogoFont;
            }
            set
            {
                // Unlike the color and image setters, the font is stored without a try/catch, so
                // exceptions reach the caller.
                basePropsUI.lblLogoFont = value;
            }
        }

        [Category("Quick License Manager Web UI"), DescriptionAttribute("Image to display on the header of the form."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image QlmLogoImage
        {
            get
            {
                return basePropsUI.imgLogoImage;
            }
            set
            {
                try
                {
                    // Exceptions from storing the image are discarded.
                    basePropsUI.imgLogoImage = value;
                }
                catch
                {
                }
            }
        }

        [Category("Quick License Manager Web UI"), DescriptionAttribute("Text to display on the header of the form."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmLogoText
        {
            get
            {
                return basePropsUI.lblLogoText;
            }
            set
            {
                basePropsUI.lblLogoText = value;
            }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Major version of the product. The major version can be found in the Define Products page in the QLM Console."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int QlmMajorVersion
        {
            // Major and minor version, product ID and name are plain pass-throughs to baseProps
            // with no validation of range or emptiness here.
            get { return baseProps.QlmMajorVersion; }
            set { baseProps.QlmMajorVersion = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Minor version of the product. The minor version can be found in the Define Products page in the QLM Console."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int QlmMinorVersion
        {
            get { return baseProps.QlmMinorVersion; }
            set { baseProps.QlmMinorVersion = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("ID associated to the product. The product ID can be found in the Define Products page in the QLM Console."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int QlmProductID
        {
            get { return baseProps.QlmProductID; }
            set { baseProps.QlmProductID = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Name of the product."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmProductName
        {
            get { return baseProps.QlmProductName; }
            set { baseProps.QlmProductName = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Public Key. The public key can be found in the Keys tab on the Define Products page in the QLM Console."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmPublicKey
        {
            get { return baseProps.QlmPublicKey; }
            set { baseProps.QlmPublicKey = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Location where to store the license keys. Keys can be stored in a file on the end user system or in the registry."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public EStoreKeysTo QlmStoreKeysLocation
        {
            // Storage location and options are kept in baseProps. The evaluation flows read stored
            // keys through KeyPathResolver with baseProps.license, not with these properties
            // directly.
            get { return baseProps.QlmStoreKeysLocation; }
            set { baseProps.QlmStoreKeysLocation = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Option to specify whether the keys will be stored per user, per machine or both."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public EStoreKeysOptions QlmStoreKeysOptions
        {
            get { return baseProps.QlmStoreKeysOptions; }
            set { baseProps.QlmStoreKeysOptions = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Validate the certificate of the QLM DLL."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmValidateCertificate
        {
            // This property only records the flag in baseProps.
            get { return baseProps.QlmValidateCertificate; }
            set { baseProps.QlmValidateCertificate = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Version of QLM Engine used to create license keys."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmVersion
        {
            get { return baseProps.QlmVersion; }
            set { baseProps.QlmVersion = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Key used to encrypt communication with the QLM License Server. The communication encryption key can be found in the Manage Keys tab in the Sites options."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmCommunicationEncryptionKey
        {
            get { return baseProps.QlmCommunicationEncryptionKey; }
            set { baseProps.QlmCommunicationEncryptionKey = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("URL to the QLM License Server."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmWebServiceUrl
        {
            // The URL and the communication key are stored as given, and nothing here checks their
            // format.
            get { return baseProps.QlmWebServiceUrl; }
            set { baseProps.QlmWebServiceUrl = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Computer ID to use when generating computer bound key."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string QlmComputerID
        {
            get { return baseProps.QlmComputerID; }
            set
            {
                // The comparison is case-sensitive and uses the current culture. Only an actual
                // change stores the value and sets ComputerIDRequired. Assigning the same ID again
                // leaves the flag alone, and nothing here ever clears it.
                if (string.Compare(baseProps.QlmComputerID, value, false) != 0)
                {
                    baseProps.QlmComputerID = value;
                    baseProps.ComputerIDRequired = true;
                }
            }
        }
        #endregion
    }
}
