/*
 * Provides a WinForms base user control for license screens, an object that exposes its header
 * styling to a property grid, and a converter that lets such objects expand in the grid. The
 * constructor builds a header panel holding a logo image and a label. It then creates a
 * license-properties object and a UI-properties object that both keep a reference back to the
 * control, and appends text to three secure key strings on the license properties. The UI
 * properties read and write the header controls directly. Each visibility change outside the
 * designer makes the license properties refresh their status, and derived controls can open a
 * proxy dialog whose result goes into the license object and is stored encrypted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using IsUtils;
using System.Security;
using QlmLicenseLib;
using System.Runtime.Versioning;

namespace DorleNor
{
    /// <summary>
    /// Provides the basic functionality shared by the custom license controls.
    /// </summary>
    [ToolboxItem(false)]
    public class QlmBaseControl : UserControl
    {
        /// <summary>
        /// MachineCode is an alias with the same underlying value as ComputerName (0), so the two
        /// compare equal and cannot be told apart once stored.
        /// </summary>
        public enum LicenseType { ComputerName, Generic, UserDefined, MachineCode = ComputerName }

        /// <summary>
        /// Shared with derived controls; QlmLicenseProperties and QlmLicenseObject both read
        /// through this field, so replacing it changes what both return.
        /// </summary>
        public QlmBaseControlProperties baseProps;
        /// <summary>
        /// Holds no styling of its own in the shown properties: each one forwards to headerLabel,
        /// logoPictureBox or headerPanel on this control.
        /// </summary>
        public QlmBaseControlUIProperties basePropsUI;

        private System.ComponentModel.IContainer components = null;
        internal RoundedPanel headerPanel;
        internal Label headerLabel;
        internal PictureBox logoPictureBox;

        /// <summary>
        /// The proxy fields seed the settings dialog and receive its result when the dialog is
        /// confirmed; port 80 is the value shown before any proxy has been chosen.
        /// </summary>
        protected bool proxyEnabled = false;
        protected string proxyUser = string.Empty;
        protected string proxyDomain = string.Empty;
        protected string proxyHost = string.Empty;
        protected int proxyPort = 80;
        /// <summary>
        /// Replaced, not updated in place, when the dialog returns OK, so the control ends up
        /// holding the dialog's SecureString instance.
        /// </summary>
        protected SecureString proxyPwd = new SecureString();

        public int licenseStatus = -1;

        [Category("Quick License Manager"), Description("Text to display on the header of the form."), XmlIgnore,
        Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public QlmBaseControlProperties QlmLicenseProperties
        {
            get
            {
                return baseProps;
            }
            set
            {
                // The value must not be null, because its OwnerControl is set right away to link
                // it back to this control.
                baseProps = value;
                baseProps.OwnerControl = this;
            }
        }

        // -------------------------------------------------------------------------------------
        //Member variables
        //-------------------------------------------------------------------------------------
        protected string qlmUserData = string.Empty;
        protected string activationKey = string.Empty;
        protected string computerKey = string.Empty;
        /// <summary>
        /// Plain pass-through to qlmUserData with no validation; the same holds for the two key
        /// properties below.
        /// </summary>
        protected string QlmUserData
        {
            get 
            {
                return qlmUserData;
            }
            set 
            {
                qlmUserData = value;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QlmActivationKey
        {
            get 
            {
                return activationKey;
            }
            set 
            {
                activationKey = value;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QlmComputerKey
        {
            get
            {
                return computerKey;
            }
            set
            {
                computerKey = value;
            }
        }


        /// <summary>
        /// Returns the base License object.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public QlmLicenseLib.QlmLicense QlmLicenseObject
        {
            get
            {
                // Throws if baseProps has been set to null; otherwise it returns the license held
                // by whichever properties object is currently assigned.
                return baseProps.license;
            }
        }       

        //-------------------------------------------------------------------------------------
        //Constructor, Dispose & IsTrue
        //-------------------------------------------------------------------------------------
        public QlmBaseControl()
        {
            // Runs first so the header panel, label and picture box exist before the property
            // objects that point back at this control are created.
            InitializeComponent();

            // Initialize the key strings
            baseProps = new QlmBaseControlProperties(this);
            basePropsUI = new QlmBaseControlUIProperties(this);

            // Each call appends to whatever the target SecureString already holds instead of
            // replacing it, so the constructor must run these only once per instance.
            AppendKey(baseProps.encryptionKey, "ENCRYPTION_KEY_PLACEHOLDER");
            AppendKey(baseProps.persistenceKey, "{PERSISTENCE-KEY-PLACEHOLDER}");
            AppendKey(baseProps.communicationEncryptionKey, "{COMMUNICATION-KEY-PLACEHOLDER}");

        }

        /// <summary>
        /// Feeds the string into the SecureString one character at a time; an empty value leaves
        /// the target unchanged.
        /// </summary>
        private static void AppendKey(SecureString target, string value)
        {
            foreach (char c in value)
            {
                target.AppendChar(c);
            }
        }

        /// <summary>
        /// True when the set bits of one value are all contained in the other. Example: 4 and 6
        /// give 4 &amp; 6 = 4, which equals nVal1, so true; 1 and 2 give 0, which matches neither,
        /// so false. If either argument is 0 the AND is 0 and equals that argument, so the result
        /// is always true.
        /// </summary>
        protected bool IsTrue(int nVal1, int nVal2)
        {
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
            {
                return true;
            }
            return false;
        }
        //-------------------------------------------------------------------------------------
        //Events
        //-------------------------------------------------------------------------------------
        private void QlmBaseControl_VisibleChanged(object sender, System.EventArgs e)
        {
             // Skips the status refresh in the designer. The handler runs on both show and hide,
             // so UpdateStatus can be called several times over the control's life.
             if (this.DesignMode == false)
             {
                baseProps.UpdateStatus();
             }          
        }
        //-------------------------------------------------------------------------------------
        //presentation functions
        //-------------------------------------------------------------------------------------
        protected bool PanelHeaderVisible
        {
            get
            {
                // Reports false when there is no panel; WinForms Visible also reads false while
                // any parent is hidden, even if the panel's own flag is set.
                if (this.headerPanel != null)
                {
                    return this.headerPanel.Visible;
                }
                return false;
            }
            set
            {
                if (this.headerPanel != null)
                {
                    this.headerPanel.Visible = value;
                }
            }

        }
        protected void ShowProxySettings( Color backColor1, Color backColor2 )
        {
            // The dialog opens with the current field values, so a cancel leaves the fields, the
            // license and the stored data unchanged.
            QlmProxySettingsFrm dlg = new QlmProxySettingsFrm(proxyEnabled, proxyUser, proxyDomain, proxyPwd, proxyHost, proxyPort );
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                proxyEnabled = dlg.ProxyEnabled;
                proxyUser = dlg.ProxyUser;
                proxyDomain = dlg.ProxyDomain;
                proxyPwd = dlg.ProxyPwd;
                proxyHost = dlg.ProxyHost;
                proxyPort = dlg.ProxyPort;
                // With the proxy disabled, the credentials on the license are cleared rather than
                // left as they were.
                if ( proxyEnabled == true )
                {
                    baseProps.license.ProxyUser = dlg.ProxyUser;
                    baseProps.license.ProxyDomain = dlg.ProxyDomain;
                    baseProps.license.ProxyPassword = Strings.fromSecureString(dlg.ProxyPwd);
                    baseProps.license.UseProxyServer = true;
                }
                else
                {
                    baseProps.license.ProxyUser = string.Empty;
                    baseProps.license.ProxyDomain = string.Empty;
                    baseProps.license.ProxyPassword = string.Empty;
                    baseProps.license.UseProxyServer = false;
                }

                // Checked after the enabled branch, so a non-blank host turns UseProxyServer back
                // on. For example, enabled false with host "proxy" still ends with UseProxyServer
                // true.
                if ( Strings.IsNullOrWhitespace(dlg.ProxyHost) == false )
                {
                    baseProps.license.ProxyHost = dlg.ProxyHost;
                    baseProps.license.ProxyPort = dlg.ProxyPort;
                    baseProps.license.UseProxyServer = true;
                }
                //----------------------------------------------------------------------------------------------------------
                string proxyData = string.Format( StringResources.GetString(58482), dlg.ProxyEnabled
                                  ,dlg.ProxyUser
                                  ,dlg.ProxyDomain
                                  , Strings.fromSecureString(dlg.ProxyPwd)
                                  , dlg.ProxyHost
                                  ,dlg.ProxyPort );

                bool result = true;
                bool result3 = true;
                string errMsg = string.Empty;

                // The encryption key comes from the current machine, so stored data can only be
                // decrypted with that same machine key.
                proxyData = Serializer.EncryptClear( proxyData, SystemInfo.GetMachineInfo().GetMachineKey(), Encoding.UTF8 );
                // The storage name combines the license GUID with a resource suffix, so each
                // license keeps its own proxy record; the store options come from baseProps.
                if ( QlmLicenseWrapper.StoreData( baseProps.license.GUID + StringResources.GetString(58419), proxyData, (int) baseProps.QlmStoreKeysOptions, ref result, ref result3, ref errMsg) == false )
                {
                    // A failure of the first result is always shown. A failure of only the third
                    // result is shown only when the license is set to report errors, and otherwise
                    // the failed store passes silently.
                    if ( result == false || ( result3 == false && baseProps.license.ReportErrors ) )
                    {
                        MessageBox.Show( errMsg, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error );
                    }
                }
            }
            // Runs on both the OK and the cancel path, so the dialog is released however it was
            // closed.
            dlg.Dispose();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Layout is suspended while the header is built and resumed at the end, so the resource
        /// values and child controls are applied in one pass. This method also wires
        /// VisibleChanged, which is the only route to UpdateStatus in this class.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QlmBaseControl));
            this.headerPanel = new RoundedPanel();
            this.logoPictureBox = new PictureBox();
            this.headerLabel = new Label();
            this.headerPanel.SuspendLayout();
            ((ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = Color.White;
            this.headerPanel.SecondaryBackColor = SystemColors.ActiveCaption;
            this.headerPanel.BorderColor = Color.White;
            this.headerPanel.BorderStyle = BorderStyle.FixedSingle;
            this.headerPanel.Controls.Add(this.logoPictureBox);
            this.headerPanel.Controls.Add(this.headerLabel);
            this.headerPanel.CornerRadius = 8;
            this.headerPanel.CornerCurve = CornerCurveMode.TopLeft_TopRight;
            resources.ApplyResources(this.headerPanel, StringResources.GetString(59134));
            this.headerPanel.ForeColor = Color.Black;
            this.headerPanel.GradientMode = LinearGradientMode.Vertical;
            this.headerPanel.Name = StringResources.GetString(59134);
            // 
            // logoPictureBox
            // 
            resources.ApplyResources(this.logoPictureBox, StringResources.GetString(59107));
            this.logoPictureBox.Name = StringResources.GetString(59107);
            this.logoPictureBox.TabStop = false;
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, StringResources.GetString(59036));
            this.headerLabel.BackColor = Color.Transparent;
            this.headerLabel.ForeColor = Color.Black;
            this.headerLabel.Name = StringResources.GetString(59036);
            // 
            // QlmBaseControl
            // 
            resources.ApplyResources(this, StringResources.GetString(59016));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.headerPanel);
            this.Name = StringResources.GetString(59022);
            this.VisibleChanged += new EventHandler(this.QlmBaseControl_VisibleChanged);
            this.headerPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

    }
    [
    XmlType( Namespace = "http://bratelor.co/schema/2" ),
    XmlRoot( "QlmBaseControlUIProperties", Namespace = "http://bratelor.co/schema/2", IsNullable = false )
    ]
    public partial class QlmBaseControlUIProperties
    {
        internal bool dirty;
        QlmBaseControl owner;
        internal bool visibleByDefault = true;
        internal string logoText = StringResources.GetString(58972);
        internal string logoFontName = StringResources.GetString(72912);
        internal string headerText = string.Empty;
        internal string headerSubtitle = string.Empty;

        /// <summary>
        /// Stores the owner only; every property below dereferences it, so the owner must be the
        /// fully built control.
        /// </summary>
        public QlmBaseControlUIProperties( QlmBaseControl baseControl )
        {
            owner = baseControl;
        }
        [Category("Quick License Manager Web UI"), Description("Text to display on the header of the form."), XmlIgnore ]
        public string QlmLogoText
        {
            get
            {
                if ( owner.headerLabel != null )
                {
                    return owner.headerLabel.Text;
                }
                return string.Empty;
            }
            set
            {
                // Null or whitespace is ignored, so this property cannot clear the label text.
                if ( Strings.IsNullOrWhitespace(value) == false )
                {
                    owner.headerLabel.Text = value;
                }
            }
        }

        [Category("Quick License Manager Web UI"), Description("Font to use on the header of the form."), XmlIgnore]
        public Font QlmLogoFont
        {
            get
            {
                if ( owner.headerLabel != null )
                {
                    return owner.headerLabel.Font;
                }
                return null;
            }
            set
            {
                if ( owner.headerLabel != null )
                {
                    // A null font is passed straight to the label, where WinForms treats it as a
                    // reset to the inherited font.
                    owner.headerLabel.Font = value;
                }
            }
        }

        [Category("Quick License Manager Web UI"), Description("Image to display on the header of the form."), XmlIgnore]
        public Image QlmLogoImage
        {
            get
            {
                if ( owner.logoPictureBox != null )
                {
                    return owner.logoPictureBox.Image;
                }
                return null;
            }
            set
            {
                try
                {
                    // A null image is ignored, so the logo cannot be removed through this
                    // property, and any exception from the assignment is discarded.
                    if ( value != null )
                    {
                        owner.logoPictureBox.Image = value;
                    }
                }
                catch
                { }
            }
        }

        [Category("Quick License Manager Web UI"), Description("Background color to display on the header of the form."), XmlIgnore]
        public Color QlmHeaderBackColor
        {
            get
            {
                if ( owner.headerPanel != null )
                {
                    return owner.headerPanel.BackColor;
                }
                return Color.Empty;
            }
            set
            {
                try
                {
                    // Any exception from the assignment is discarded, so a color the panel rejects
                    // leaves the previous one in place without an error.
                    owner.headerPanel.BackColor = value;
                }
                catch
                { }
            }
        }

        [Category("Quick License Manager Web UI"), Description("Second Background color to display a gradient color on the header of the form."), XmlIgnore]
        public Color QlmHeaderBackColor2
        {
            get
            {
                if ( owner.headerPanel != null )
                {
                    return owner.headerPanel.SecondaryBackColor;
                }
                return Color.Empty;
            }
            set
            {
                try
                {
                    owner.headerPanel.SecondaryBackColor = value;
                    // Setting the second color also forces a vertical gradient, so the header
                    // shades from top to bottom between the two colors.
                    owner.headerPanel.GradientMode = LinearGradientMode.Vertical;
                }
                catch
                { }
            }
        }
    }
    internal class ExpandableObjectPropertiesConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Lists the value's own properties filtered by the given attributes, without using the
            // context.
            return TypeDescriptor.GetProperties(value, attributes);
        }
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning true makes a property grid offer an expand box for objects that use this
            // converter.
            return true;
        }
    }
}
