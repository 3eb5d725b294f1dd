/*
 * Provides a WinForms base control that holds licensing settings and a gradient header, and passes
 * proxy choices on to the license object and a helper process. The constructor builds the header,
 * creates both property holders and fills three SecureString keys in baseProps. The Load handler
 * then saves settings, but only at run time. ShowProxySettings keeps the proxy fields and
 * baseProps.license in step with a dialog, then encrypts the chosen values and hands them to an
 * external process.
 */
namespace DorleNor
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Windows.Forms;
    using QlmLicenseLib;

    [ToolboxItem(false)]
    public class QlmBaseControl : UserControl
    {
        public enum LicenseType
        {
            ComputerName,
            Generic,
            UserDefined,
        }
        /// <summary>
        /// Proxy fields seed the dialog on the first call: disabled, empty strings, port 80 and an
        /// empty password. ShowProxySettings overwrites them only when the dialog returns OK.
        /// </summary>
        protected bool proxyEnabled;
        public QlmBaseControlProperties baseProps;
        public QlmBaseControlUIProperties basePropsUI;
        private IContainer components;
        internal GradientPanel headerPanel;
        internal Label logoLabel;
        internal PictureBox logoPictureBox;
        protected string proxyUser = string.Empty;
        protected string proxyDomain = string.Empty;
        protected string proxyHost = string.Empty;
        protected int proxyPort = 80;
        protected SecureString proxyPwd = new SecureString();
        public int licenseStatus = -1;
        protected string qlmUserData = string.Empty;
        protected string activationKey = string.Empty;
        protected string computerKey = string.Empty;

        /// <summary>
        /// InitializeComponent runs first so the header controls exist before anything reads them
        /// through basePropsUI. Each key is appended one character at a time, since SecureString is
        /// filled through AppendChar.
        /// </summary>
        public QlmBaseControl()
        {
            InitializeComponent();
            baseProps = new QlmBaseControlProperties(this);
            this.basePropsUI = new QlmBaseControlUIProperties(this);
            foreach (char c in "ENCRYPTION_KEY_PLACEHOLDER")
            {
                baseProps.encryptionKey.AppendChar(c);
            }
            foreach (char c in "{PERSISTENCE-KEY-PLACEHOLDER}")
            {
                baseProps.persistenceKey.AppendChar(c);
            }
            foreach (char c in "{COMMUNICATION-KEY-PLACEHOLDER}")
            {
                baseProps.communicationEncryptionKey.AppendChar(c);
            }
        }

        [Category("Quick License Manager")]
        [Description("Text to display on the header of the form.")]
        [System.Xml.Serialization.XmlIgnore]
        [Browsable(browsable: false)]
        [DesignerSerializationVisibility(visibility: DesignerSerializationVisibility.Hidden)]
        public QlmBaseControlProperties QlmLicenseProperties
        {
            get
            {
                return baseProps;
            }
            // Points the assigned object's baseControl back at this control, so a properties
            // object built elsewhere acts on this instance.
            set
            {
                baseProps = value;
                baseProps.baseControl = this;
            }
        }

        protected string QlmUserData
        {
            set
            {
                qlmUserData = value;
            }
            get
            {
                return qlmUserData;
            }
        }

        [Browsable(browsable: false)]
        [DesignerSerializationVisibility(visibility: DesignerSerializationVisibility.Hidden)]
        public string QlmActivationKey
        {
            set
            {
                activationKey = value;
            }
            get
            {
                return this.activationKey;
            }
        }

        [Browsable(browsable: false)]
        [DesignerSerializationVisibility(visibility: DesignerSerializationVisibility.Hidden)]
        public string QlmComputerKey
        {
            get
            {
                return this.computerKey;
            }
            set
            {
                computerKey = value;
            }
        }

        [Browsable(browsable: false)]
        [System.Xml.Serialization.XmlIgnore]
        public QlmLicense QlmLicenseObject
        {
            // Reads baseProps at call time, so replacing QlmLicenseProperties also changes the
            // license returned here.
            get
            {
                return baseProps.license;
            }
        }

        /// <summary>
        /// True when all set bits of one value are contained in the other. Example: 4 and 6 give 4
        /// &amp; 6 = 4, which equals nVal1, so true; 3 and 5 give 1, which matches neither, so
        /// false. A zero on either side always yields true.
        /// </summary>
        protected bool IsTrue(int nVal1, int nVal2)
        {
            if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2))
            {
                return true;
            }
            return false;
        }

        private void QlmBaseControl_Load(
            object sender,
            EventArgs e)
        {
            // Skipped in the designer so that opening the control at design time doesn't call
            // SaveSettings.
            if (!DesignMode)
            {
                baseProps.SaveSettings();
            }
        }

        /// <summary>
        /// Reports false rather than throwing when the header panel hasn't been created.
        /// </summary>
        protected bool PanelHeaderVisible
        {
            set
            {
                if (this.headerPanel != null)
                {
                    this.headerPanel.Visible = value;
                }
            }
            get
            {
                if (this.headerPanel != null)
                {
                    return this.headerPanel.Visible;
                }
                return false;
            }
        }

        protected void ShowProxySettings(Color backColor1, Color backColor2)
        {
            QlmProxySettingsFrm proxySettingsFrm = new QlmProxySettingsFrm(proxyEnabled, proxyUser, proxyDomain, proxyPwd, proxyHost, proxyPort);
            if (proxySettingsFrm.ShowDialog(this) == DialogResult.OK)
            {
                proxyEnabled = proxySettingsFrm.ProxyEnabled;
                proxyUser = proxySettingsFrm.ProxyUser;
                proxyDomain = proxySettingsFrm.ProxyDomain;
                proxyPwd = proxySettingsFrm.ProxyPassword;
                proxyHost = proxySettingsFrm.ProxyHost;
                proxyPort = proxySettingsFrm.ProxyPort;
                // The license gets the dialog's credentials only when the proxy is enabled, and
                // blank ones otherwise; on Cancel none of this runs.
                if (proxyEnabled)
                {
                    baseProps.license.ProxyUser = proxySettingsFrm.ProxyUser;
                    baseProps.license.ProxyDomain = proxySettingsFrm.ProxyDomain;
                    baseProps.license.ProxyPwd = QlmLicenseLib.Utils.utils.SecureStringToString(proxySettingsFrm.ProxyPassword);
                    baseProps.license.ProxyEnabled = true;
                }
                else
                {
                    baseProps.license.ProxyUser = string.Empty;
                    baseProps.license.ProxyDomain = string.Empty;
                    baseProps.license.ProxyPwd = string.Empty;
                    baseProps.license.ProxyEnabled = false;
                }
                // A non-empty host turns the license proxy on even when the dialog left it
                // disabled. For example, a disabled proxy with a host set ends with ProxyEnabled
                // true and empty credentials.
                if (!string.IsNullOrEmpty(proxyHost))
                {
                    baseProps.license.ProxyHost = proxyHost;
                    baseProps.license.ProxyPort = proxyPort;
                    baseProps.license.ProxyEnabled = true;
                }
                // The six dialog values are formatted into the resolved template in this order.
                // They are encrypted with a key derived from GetKeySeed and with GetInitVector,
                // then passed as the argument to the process at DllPath plus the resolved suffix.
                var s = StringTable.Resolve(35726);
                var p = new object[]
                {
                    proxySettingsFrm.ProxyEnabled,
                    proxySettingsFrm.ProxyUser,
                    proxySettingsFrm.ProxyDomain,
                    QlmLicenseLib.Utils.utils.SecureStringToString(proxySettingsFrm.ProxyPassword),
                    proxySettingsFrm.ProxyHost,
                    proxySettingsFrm.ProxyPort,
                };
                var v = string.Format(s, p);
                v = QlmLicenseLib.Utils.utils.EncryptString(v,
                    QlmLicenseLib.Utils.utils.GetKeyBytes(QlmLicenseLib.Utils.utils.GetKeySeed()),
                    QlmLicenseLib.Utils.utils.GetInitVector());
                // Both flags start true and are updated by RunProcessMsg. An error shows only when
                // the run-as flag comes back false, or when the run wasn't cancelled and the
                // license reports access granted.
                bool bRunAs = true;
                bool bCancelled = true;
                string errorMessage = string.Empty;
                if (!QlmLicenseLib.Utils.utils.RunProcessMsg(string.Concat(baseProps.license.DllPath, StringTable.Resolve(35830)), v,
                    baseProps.protectedState, ref bRunAs, ref bCancelled, ref errorMessage))
                {
                    if (!bRunAs || (!bCancelled && baseProps.license.IsAccessGranted))
                    {
                        MessageBox.Show(errorMessage, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Suspends layout, builds a gradient panel with rounded top corners that holds the logo
        /// picture and label, and applies resources under the qlmHeader, qlmCmpLogo and qlmCmpText
        /// names. Renaming these controls therefore needs matching resource keys.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QlmBaseControl));
            this.headerPanel = new GradientPanel();
            this.logoPictureBox = new PictureBox();
            this.logoLabel = new Label();
            this.headerPanel.SuspendLayout();
            ((ISupportInitialize)this.logoPictureBox).BeginInit();
            this.SuspendLayout();
            this.headerPanel.BackColor1 = Color.White;
            this.headerPanel.BackColor2 = SystemColors.Control;
            this.headerPanel.BorderColor = Color.White;
            this.headerPanel.BorderStyle = BorderStyle.FixedSingle;
            this.headerPanel.Controls.Add(this.logoPictureBox);
            this.headerPanel.Controls.Add(this.logoLabel);
            this.headerPanel.RoundCornersRadius = 8;
            this.headerPanel.RoundedCorners = CornerCurveMode.TopLeft_TopRight;
            resources.ApplyResources(this.headerPanel, "qlmHeader");
            this.headerPanel.ForeColor = SystemColors.ControlDarkDark;
            this.headerPanel.GradientMode = LinearGradientMode.Vertical;
            this.headerPanel.Name = "qlmHeader";
            resources.ApplyResources(this.logoPictureBox, "qlmCmpLogo");
            this.logoPictureBox.Name = "qlmCmpLogo";
            this.logoPictureBox.TabStop = false;
            resources.ApplyResources(this.logoLabel, "qlmCmpText");
            this.logoLabel.BackColor = Color.Transparent;
            this.logoLabel.ForeColor = SystemColors.ControlDarkDark;
            this.logoLabel.Name = "qlmCmpText";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.headerPanel);
            this.Name = nameof (QlmBaseControl);
            this.Load += new EventHandler(this.QlmBaseControl_Load);
            this.headerPanel.ResumeLayout(performLayout: false);
            ((ISupportInitialize)this.logoPictureBox).EndInit();
            this.ResumeLayout(performLayout: false);
        }
    }
}
