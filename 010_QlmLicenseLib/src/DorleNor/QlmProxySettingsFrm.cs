/*
 * Shows a modal dialog for editing proxy settings. The caller passes the current values to the
 * constructor, shows the form, and after an OK result reads the edits back through the read-only
 * properties, which read straight from the controls. Two checkboxes each switch a group of fields
 * on or off: one covers the user, domain and password boxes, the other the host and port. The Load
 * handler and both CheckedChanged handlers share the two update methods. The color setters restyle
 * both gradient panels together.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DorleNor
{
    public class QlmProxySettingsFrm : Form
    {
        private IContainer components;
        private Label lblProxyPwd;
        private Label lblProxyDomain;
        private Label lblProxyUser;
        private CheckBox chkProxyEnabled;
        private TextBox txtProxyPwd;
        private TextBox txtProxyDomain;
        private TextBox txtProxyUser;
        private Label lblTitle;
        private Button btnOK;
        private Button btnCancel;
        private PictureBox picProxy;
        private RoundedPanel panelBody;
        private RoundedPanel panelHeader;
        private CheckBox chkProxyHost;
        private TextBox txtProxyHost;
        private Label lblProxyHost;
        private Label lblPort;
        private NumericUpDown numPort;
        private Label lblProxyHostInfo;

        public QlmProxySettingsFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs this() first so the controls exist before they are filled. The proxy-host checkbox
        /// is checked when a host is given, so the host and port fields start enabled with it.
        /// </summary>
        public QlmProxySettingsFrm(bool proxyEnabled, string proxyUser, string proxyDomain, SecureString proxyPwd,
            string proxyHost, int proxyPort) : this()
        {
            // Set proxy parameters
            this.chkProxyEnabled.Checked = proxyEnabled;
            this.txtProxyDomain.Text = proxyDomain;
            // The password sits in the box as plain text, and ProxyPwd converts the box text back
            // with toSecureString on each get.
            this.txtProxyPwd.Text = IsUtils.Strings.fromSecureString(proxyPwd);
            this.txtProxyUser.Text = proxyUser;
            this.txtProxyHost.Text = proxyHost;
            this.chkProxyHost.Checked = !string.IsNullOrEmpty(proxyHost);
            // NumericUpDown throws ArgumentOutOfRangeException when the value is outside the
            // Minimum and Maximum set in InitializeComponent (-1 to 65535).
            this.numPort.Value = proxyPort;
        }

        private void QlmBtnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close makes ShowDialog return OK to the caller. Cancel
            // also ends the dialog through Escape, because btnCancel is the form's CancelButton.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void QlmBtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        public bool ProxyEnabled { get { return this.chkProxyEnabled.Checked; } }
        public bool ProxyHostEnabled { get { return this.chkProxyHost.Checked; } }
        public string ProxyUser { get { return this.txtProxyUser.Text; } }
        public SecureString ProxyPwd { get { return IsUtils.Strings.toSecureString(this.txtProxyPwd.Text); } }
        public string ProxyDomain { get { return this.txtProxyDomain.Text; } }
        public string ProxyHost { get { return this.txtProxyHost.Text; } }
        /// <summary>
        /// The control's range fits in an int, so this cast cannot overflow.
        /// </summary>
        public int ProxyPort { get { return (int)this.numPort.Value; } }

        private void QlmProxySettingsFrm_Load(object sender, EventArgs e)
        {
            // Setting Checked in the constructor fires CheckedChanged only when the value changes.
            // With proxyEnabled false or no host, no event fires, so this call is what disables
            // those fields at first show.
            UpdateProxyControls();
            UpdatePortProxyHostControls();
        }

        private void UpdateProxyControls()
        {
            // Only the credential boxes follow this checkbox; the host and port have their own
            // checkbox.
            this.txtProxyDomain.Enabled = this.ProxyEnabled;
            this.txtProxyPwd.Enabled = this.ProxyEnabled;
            this.txtProxyUser.Enabled = this.ProxyEnabled;
        }

        private void UpdatePortProxyHostControls()
        {
            this.txtProxyHost.Enabled = this.ProxyHostEnabled;
            this.numPort.Enabled = this.ProxyHostEnabled;
        }

        private void ChkProxyEnabled_CheckedChanged(object sender, EventArgs e)
        {
            UpdateProxyControls();
        }

        private void CheckPortProxyHost_CheckedChanged(object sender, EventArgs e)
        {
            // Enable/Disable Port & Proxy Host text boxes
            UpdatePortProxyHostControls();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color ProxyBackColor
        {
            set
            {
                // This property is write-only, and the form stores no color of its own. The value
                // replaces the White default set in InitializeComponent on both panels.
                this.panelBody.BackColor = value;
                this.panelHeader.BackColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color ProxyBackColor2
        {
            set
            {
                // This replaces the LightSteelBlue default, and the panels blend it vertically
                // with BackColor.
                this.panelBody.SecondaryBackColor = value;
                this.panelHeader.SecondaryBackColor = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Child controls are not disposed here; base.Dispose disposes them as members of
                // Controls.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The controls are set up between the SuspendLayout/BeginInit and ResumeLayout/EndInit
        /// pairs, so layout and NumericUpDown range checks wait until every property is set. Names,
        /// texts and the font family come from StringResources by numeric key. numPort starts at
        /// 8080 until the parameterized constructor overwrites it.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QlmProxySettingsFrm));
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.panelBody = new RoundedPanel();
            this.lblProxyHostInfo = new Label();
            this.lblPort = new Label();
            this.numPort = new NumericUpDown();
            this.chkProxyHost = new CheckBox();
            this.txtProxyHost = new TextBox();
            this.lblProxyHost = new Label();
            this.chkProxyEnabled = new CheckBox();
            this.txtProxyUser = new TextBox();
            this.txtProxyDomain = new TextBox();
            this.txtProxyPwd = new TextBox();
            this.lblProxyPwd = new Label();
            this.lblProxyUser = new Label();
            this.lblProxyDomain = new Label();
            this.panelHeader = new RoundedPanel();
            this.picProxy = new PictureBox();
            this.lblTitle = new Label();
            this.panelBody.SuspendLayout();
            ((ISupportInitialize)this.numPort).BeginInit();
            this.panelHeader.SuspendLayout();
            ((ISupportInitialize)this.picProxy).BeginInit();
            this.SuspendLayout();
            //
            // btnOK
            //
            this.btnOK.Location = new Point(130, 260);
            this.btnOK.Name = StringResources.GetString(71740);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = StringResources.GetString(73358);
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.QlmBtnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(211, 260);
            this.btnCancel.Name = StringResources.GetString(73345);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = StringResources.GetString(73593);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.QlmBtnCancel_Click);
            //
            // panelBody
            //
            this.panelBody.BackColor = Color.White;
            this.panelBody.SecondaryBackColor = Color.LightSteelBlue;
            this.panelBody.BorderStyle = BorderStyle.FixedSingle;
            this.panelBody.Controls.Add(this.lblProxyHostInfo);
            this.panelBody.Controls.Add(this.lblPort);
            this.panelBody.Controls.Add(this.numPort);
            this.panelBody.Controls.Add(this.chkProxyHost);
            this.panelBody.Controls.Add(this.txtProxyHost);
            this.panelBody.Controls.Add(this.lblProxyHost);
            this.panelBody.Controls.Add(this.chkProxyEnabled);
            this.panelBody.Controls.Add(this.btnCancel);
            this.panelBody.Controls.Add(this.txtProxyUser);
            this.panelBody.Controls.Add(this.btnOK);
            this.panelBody.Controls.Add(this.txtProxyDomain);
            this.panelBody.Controls.Add(this.txtProxyPwd);
            this.panelBody.Controls.Add(this.lblProxyPwd);
            this.panelBody.Controls.Add(this.lblProxyUser);
            this.panelBody.Controls.Add(this.lblProxyDomain);
            this.panelBody.Dock = DockStyle.Fill;
            this.panelBody.Font = new Font(StringResources.GetString(72823), 9f);
            this.panelBody.GradientMode = LinearGradientMode.Vertical;
            this.panelBody.Location = new Point(0, 65);
            this.panelBody.Name = StringResources.GetString(72052);
            this.panelBody.Size = new Size(417, 291);
            this.panelBody.TabIndex = 1;
            //
            // lblProxyHostInfo
            //
            this.lblProxyHostInfo.AutoSize = true;
            this.lblProxyHostInfo.Font = new Font(StringResources.GetString(72823), 9f);
            this.lblProxyHostInfo.Location = new Point(31, 167);
            this.lblProxyHostInfo.Name = StringResources.GetString(73380);
            this.lblProxyHostInfo.Size = new Size(376, 13);
            this.lblProxyHostInfo.TabIndex = 14;
            this.lblProxyHostInfo.Text = StringResources.GetString(73323);
            //
            // lblPort
            //
            this.lblPort.AutoSize = true;
            this.lblPort.Font = new Font(StringResources.GetString(72823), 9f);
            this.lblPort.Location = new Point(54, 219);
            this.lblPort.Name = StringResources.GetString(73584);
            this.lblPort.Size = new Size(31, 13);
            this.lblPort.TabIndex = 13;
            this.lblPort.Text = StringResources.GetString(73576);
            //
            // numPort
            //
            this.numPort.Location = new Point(118, 217);
            this.numPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numPort.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
            this.numPort.Name = StringResources.GetString(73583);
            this.numPort.Size = new Size(120, 22);
            this.numPort.TabIndex = 12;
            this.numPort.Value = new decimal(new int[] { 8080, 0, 0, 0 });
            //
            // chkProxyHost
            //
            this.chkProxyHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.chkProxyHost.Font = new Font(StringResources.GetString(72823), 9f);
            this.chkProxyHost.Location = new Point(17, 145);
            this.chkProxyHost.Name = StringResources.GetString(73369);
            this.chkProxyHost.Size = new Size(386, 23);
            this.chkProxyHost.TabIndex = 9;
            this.chkProxyHost.Text = StringResources.GetString(69792);
            this.chkProxyHost.UseVisualStyleBackColor = true;
            this.chkProxyHost.CheckedChanged += new EventHandler(this.CheckPortProxyHost_CheckedChanged);
            //
            // txtProxyHost
            //
            this.txtProxyHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtProxyHost.Location = new Point(118, 190);
            this.txtProxyHost.Name = StringResources.GetString(69751);
            this.txtProxyHost.Size = new Size(285, 22);
            this.txtProxyHost.TabIndex = 11;
            //
            // lblProxyHost
            //
            this.lblProxyHost.AutoSize = true;
            this.lblProxyHost.Font = new Font(StringResources.GetString(72823), 9f);
            this.lblProxyHost.Location = new Point(54, 193);
            this.lblProxyHost.Name = StringResources.GetString(70117);
            this.lblProxyHost.Size = new Size(34, 13);
            this.lblProxyHost.TabIndex = 10;
            this.lblProxyHost.Text = StringResources.GetString(69942);
            //
            // chkProxyEnabled
            //
            this.chkProxyEnabled.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.chkProxyEnabled.AutoSize = true;
            this.chkProxyEnabled.Font = new Font(StringResources.GetString(72823), 9f);
            this.chkProxyEnabled.Location = new Point(17, 24);
            this.chkProxyEnabled.Name = StringResources.GetString(73620);
            this.chkProxyEnabled.Size = new Size(305, 17);
            this.chkProxyEnabled.TabIndex = 0;
            this.chkProxyEnabled.Text = StringResources.GetString(73600);
            this.chkProxyEnabled.UseVisualStyleBackColor = true;
            this.chkProxyEnabled.CheckedChanged += new EventHandler(this.ChkProxyEnabled_CheckedChanged);
            //
            // txtProxyUser
            //
            this.txtProxyUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtProxyUser.Location = new Point(118, 56);
            this.txtProxyUser.Name = StringResources.GetString(69851);
            this.txtProxyUser.Size = new Size(285, 22);
            this.txtProxyUser.TabIndex = 2;
            //
            // txtProxyDomain
            //
            this.txtProxyDomain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtProxyDomain.Location = new Point(118, 82);
            this.txtProxyDomain.Name = StringResources.GetString(69769);
            this.txtProxyDomain.Size = new Size(285, 22);
            this.txtProxyDomain.TabIndex = 4;
            //
            // txtProxyPwd
            //
            this.txtProxyPwd.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtProxyPwd.Location = new Point(118, 108);
            this.txtProxyPwd.Name = StringResources.GetString(73403);
            this.txtProxyPwd.PasswordChar = '*';
            this.txtProxyPwd.Size = new Size(285, 22);
            this.txtProxyPwd.TabIndex = 6;
            //
            // lblProxyPwd
            //
            this.lblProxyPwd.AutoSize = true;
            this.lblProxyPwd.Font = new Font(StringResources.GetString(72823), 9f);
            this.lblProxyPwd.Location = new Point(54, 111);
            this.lblProxyPwd.Name = StringResources.GetString(69651);
            this.lblProxyPwd.Size = new Size(59, 13);
            this.lblProxyPwd.TabIndex = 5;
            this.lblProxyPwd.Text = StringResources.GetString(69676);
            //
            // lblProxyUser
            //
            this.lblProxyUser.AutoSize = true;
            this.lblProxyUser.Font = new Font(StringResources.GetString(72823), 9f);
            this.lblProxyUser.Location = new Point(54, 59);
            this.lblProxyUser.Name = StringResources.GetString(70544);
            this.lblProxyUser.Size = new Size(33, 13);
            this.lblProxyUser.TabIndex = 1;
            this.lblProxyUser.Text = StringResources.GetString(72783);
            //
            // lblProxyDomain
            //
            this.lblProxyDomain.AutoSize = true;
            this.lblProxyDomain.Font = new Font(StringResources.GetString(72823), 9f);
            this.lblProxyDomain.Location = new Point(54, 85);
            this.lblProxyDomain.Name = StringResources.GetString(72815);
            this.lblProxyDomain.Size = new Size(50, 13);
            this.lblProxyDomain.TabIndex = 3;
            this.lblProxyDomain.Text = StringResources.GetString(72717);
            //
            // panelHeader
            //
            this.panelHeader.BackColor = Color.White;
            this.panelHeader.SecondaryBackColor = Color.LightSteelBlue;
            this.panelHeader.BorderStyle = BorderStyle.FixedSingle;
            this.panelHeader.Controls.Add(this.picProxy);
            this.panelHeader.Controls.Add(this.lblTitle);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.GradientMode = LinearGradientMode.Vertical;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = StringResources.GetString(72743);
            this.panelHeader.Size = new Size(417, 65);
            this.panelHeader.TabIndex = 0;
            //
            // picProxy
            //
            this.picProxy.ErrorImage = null;
            this.picProxy.Image = global::LanviTia.Properties.Resources.Proxy;
            this.picProxy.ImeMode = ImeMode.NoControl;
            this.picProxy.Location = new Point(9, 11);
            this.picProxy.Name = StringResources.GetString(73254);
            this.picProxy.Size = new Size(45, 33);
            this.picProxy.TabIndex = 10;
            this.picProxy.TabStop = false;
            //
            // lblTitle
            //
            this.lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblTitle.Font = new Font(StringResources.GetString(72823), 9f);
            this.lblTitle.ForeColor = Color.Black;
            this.lblTitle.ImeMode = ImeMode.NoControl;
            this.lblTitle.Location = new Point(60, 7);
            this.lblTitle.Name = StringResources.GetString(72029);
            this.lblTitle.Size = new Size(344, 52);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = StringResources.GetString(71987);
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            //
            // QlmProxySettingsFrm
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = Color.FromArgb(205, 228, 255);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(417, 356);
            this.Controls.Add(this.panelBody);
            this.Controls.Add(this.panelHeader);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = (Icon)resources.GetObject(StringResources.GetString(73681));
            this.Name = StringResources.GetString(73722);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = StringResources.GetString(73701);
            this.Load += new EventHandler(this.QlmProxySettingsFrm_Load);
            this.panelBody.ResumeLayout(false);
            this.panelBody.PerformLayout();
            ((ISupportInitialize)this.numPort).EndInit();
            this.panelHeader.ResumeLayout(false);
            ((ISupportInitialize)this.picProxy).EndInit();
            this.ResumeLayout(false);
        }
    }
}
