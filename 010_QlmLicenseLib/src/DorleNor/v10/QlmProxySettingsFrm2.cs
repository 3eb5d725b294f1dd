/*
 * Shows a modal proxy-settings dialog. The constructor fills the checkboxes and text fields from
 * the caller's current values and sets the localized captions. The caller reads the edited values
 * back through the read-only properties once the dialog closes with OK or Cancel. Two checkboxes
 * drive the layout: one enables the user, domain and password fields, the other the host and port
 * fields, and the Load handler applies both so the starting state matches the values passed in.
 * The password comes in and goes out as a SecureString, but it sits in the text box as plain text
 * while the form is open. The remaining overrides push theme colors, fonts and corner radii from
 * the base popup form onto this form's own controls.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Security;
using IsUtils;

namespace DorleNor.v10
{
    /// <summary>
    /// Forme de configuration du serveur proxy pour l'accès aux webservices d'internet
    /// </summary>
    public partial class QlmProxySettingsFrm2 : wizardPopupForm
    {

        /// <summary>
        /// Constructeur de la forme de configuration du serveur proxy pour l'accès aux webservices d'internet
        /// </summary>
        /// <param name="proxyEnabled">Etat du proxy (activé, désactivé)</param>
        /// <param name="proxyUser">Nom d'icelui utilisateur</param>
        /// <param name="proxyDomain">Domaine du proxy</param>
        /// <param name="proxyPwd">Mot de passe</param>
        /// <param name="proxyHost">Hote</param>
        /// <param name="proxyPort">Port</param>
        public QlmProxySettingsFrm2(bool proxyEnabled, string proxyUser, string proxyDomain, SecureString proxyPwd, string proxyHost, int proxyPort)
        {
            InitializeComponent();
            // The port box mask comes from a string resource entry; it is applied before any field
            // is filled, so the port text assigned below is entered against this mask.
            PortTextBox.Mask = StringResources.GetString(80540);
            // Activer / Désactiver
            chkEnabled.Checked = proxyEnabled;
            // Utilisateur
            UserTextBox.Text = proxyUser;
            // Domaine
            DomainTextBox.Text = proxyDomain;
            // Mot de passe
            PasswordTextBox.Text = IsUtils.Strings.fromSecureString(proxyPwd);
            // Utiliser l'hote
            HostTextBox.Text = proxyHost;
            // The host checkbox is derived from the host value: null or "" leaves it unchecked, so
            // ProxyHost then reads back as empty, while any non-empty host checks it.
            chkUseProxyHost.Checked = !string.IsNullOrEmpty(proxyHost);
            // Utiliser le port
            PortTextBox.Text = proxyPort.ToString();
            // Libellés
            lblTitle.Text = Properties.Resources.ProxySettingsTitle;
            // Every caption is taken from the resources at construction, so the dialog shows the
            // culture active when it is created.
            DescriptionLabel.Text = Properties.Resources.ProxySettingsDescription;
            lblEnabled.Text = Properties.Resources.ProxyAuthentication;
            lblUsername.Text = Properties.Resources.ProxyUsername;
            lblDomain.Text = Properties.Resources.ProxyDomain;
            lblPassword.Text = Properties.Resources.ProxyPassword;
            lblUseProxyHost.Text = Properties.Resources.ProxyUseHost;
            lblAddress.Text = Properties.Resources.ProxyAddress;
            lblPort.Text = Properties.Resources.ProxyPort;
            btnOK.Text = Properties.Resources.OK;
            btnCancel.Text = Properties.Resources.Cancel;
            // Hands the title, button and content panels and the title label to the base form,
            // after every caption has been set.
            InitControls(pnlTitle, null, pnlButtons, ContentPanel, lblTitle);
        }

        //******************** événements du formulaire ********************

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            {
                // Cancel tells a ShowDialog caller to ignore the property values, although they
                // still hold whatever the user typed.
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }
        }

        /// <summary>
        /// The title-bar close button reports the same Cancel result as btnCancel, so either way of
        /// leaving discards the edits for a caller that checks the result.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            {
                // Among the handlers here, this is the only path that reports DialogResult.OK; the
                // caller reads the properties after it.
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Get de la variable d'état du serveur proxy pour l'accès aux webservices d'internet
        /// </summary>
        public bool ProxyEnabled
        {
            // Read straight from the checkbox, so it reflects the last state the user left, even
            // after Cancel.
            get
            {
                return chkEnabled.Checked;
            }
        }

        /// <summary>
        /// Get de la variable d'état de l'utilisation du serveur hôte avec l'accès aux webservices d'internet
        /// </summary>
        public bool ProxyHostEnabled
        {
            // Reads the same checkbox as UseProxyHost; both are true exactly when the host and
            // port fields are enabled.
            get
            {
                return chkUseProxyHost.Checked;
            }
        }

        /// <summary>
        /// Get de l'utilisateur du proxy
        /// </summary>
        public string ProxyUser
        {
            get
            {
                return UserTextBox.Text;
            }
        }

        /// <summary>
        /// Get du mot de passe du proxy
        /// </summary>
        public SecureString ProxyPwd
        {
            // Converts the text box contents on each read, so each call reflects whatever the box
            // holds at that moment.
            get
            {
                return PasswordTextBox.Text.toSecureString();
            }
        }

        /// <summary>
        /// Get du domaine du proxy
        /// </summary>
        public string ProxyDomain
        {
            get
            {
                return DomainTextBox.Text;
            }
        }

        /// <summary>
        /// Get de la variable d'utilisation de l'hote du proxy
        /// </summary>
        public bool UseProxyHost
        {
            get
            {
                return chkUseProxyHost.Checked;
            }
        }

        /// <summary>
        /// Get de l'hote du proxy
        /// </summary>
        public string ProxyHost
        {
            get
            {
                // When unchecked, any text still left in the host box is ignored and an empty
                // string is returned. This matches the constructor, which unchecks the box for an
                // empty host.
                if (chkUseProxyHost.Checked)
                    return HostTextBox.Text;
                return string.Empty;
            }
        }

        /// <summary>
        /// Get du port du proxy
        /// </summary>
        public int ProxyPort
        {
            get
            {
                // Any parse failure is swallowed and the port falls back to 80. This covers an
                // empty box, non-digits, or a value beyond Int32.MaxValue such as 99999999999,
                // while "8080" returns 8080. The host checkbox is not consulted, so a port is
                // returned even when the host is unused.
                try
                {
                    return int.Parse(PortTextBox.Text);
                }
                catch { }
                return 80;
            }
        }
        
        private void chkEnabled_CheckedChanged(object sender, System.EventArgs e)
        {
            // Re-applies the enabled state on every toggle so the fields follow the checkbox.
            updateEnableMode(chkEnabled.Checked);
        }

        /// <summary>
        /// chkEnabled gates only the three credential fields; the host and port fields follow
        /// chkUseProxyHost instead. Disabling does not clear the text, so the getters still return
        /// the old values.
        /// </summary>
        private void updateEnableMode(bool enabled)
        {
            DomainTextBox.Enabled = enabled;
            PasswordTextBox.Enabled = enabled;
            UserTextBox.Enabled = enabled;
            
        }

        /// <summary>
        /// Enables or disables the host and port fields together; their contents are kept either
        /// way.
        /// </summary>
        private void updateProxyHost(bool enabled)
        {
            HostTextBox.Enabled = enabled;
            PortTextBox.Enabled = enabled;
        }

        private void chkUseProxyHost_CheckedChanged(object sender, System.EventArgs e)
        {
            updateProxyHost(chkUseProxyHost.Checked);
        }

        private void QlmProxySettingsFrm2_Load(object sender, System.EventArgs e)
        {
            // Runs on Load so the enabled state matches the checkbox values set in the
            // constructor, whether or not the CheckedChanged handlers fired at that time.
            updateEnableMode(chkEnabled.Checked);
            updateProxyHost(chkUseProxyHost.Checked);
        }
        
        //******************** redéfinition des propriétés ************************

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorControls
        {
            // Applies only to the caption labels; the text box contents take their color from
            // ForeColorText.
            set
            {
                lblPassword.ForeColor = value;
                lblUsername.ForeColor = value;
                lblEnabled.ForeColor = value;
                lblUsername.ForeColor = value;
                DescriptionLabel.ForeColor = value;
                lblAddress.ForeColor = value;
                lblPort.ForeColor = value;
                lblDomain.ForeColor = value;
                lblUseProxyHost.ForeColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorText
        {
            set
            {
                // Covers the five input boxes; the checkboxes get no text color from this setter.
                PasswordTextBox.ForeColor = value;
                UserTextBox.ForeColor = value;
                PortTextBox.ForeColor = value;
                HostTextBox.ForeColor = value;
                DomainTextBox.ForeColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorButtons
        {
            set
            {
                // Normal and active back colors get the same value, so the button background does
                // not change between those two states.
                btnOK.NormalBackColor = btnOK.ActiveBackColor = value;
                btnCancel.NormalBackColor = btnCancel.ActiveBackColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color FormBackColor
        {
            set
            {
                // The base form is updated first, then the close button border is matched to the
                // new background.
                base.FormBackColor = value;
                btnClose.BorderColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorText
        {
            set
            {
                // The checkboxes take BackColor while the text fields take TextBackColor, so all
                // seven inputs share one background.
                DomainTextBox.TextBackColor = value;
                PasswordTextBox.TextBackColor = value;
                UserTextBox.TextBackColor = value;
                PortTextBox.TextBackColor = value;
                chkEnabled.BackColor = value;
                HostTextBox.TextBackColor = value;
                chkUseProxyHost.BackColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorText
        {
            set
            {
                // The two checkboxes get the same border color as the text fields, so every input
                // is outlined alike.
                DomainTextBox.BorderColor = value;
                PasswordTextBox.BorderColor = value;
                UserTextBox.BorderColor = value;
                PortTextBox.BorderColor = value;
                chkEnabled.BorderColor = value;
                HostTextBox.BorderColor = value;
                chkUseProxyHost.BorderColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorButtons
        {
            set
            {
                // The base form applies its own part first, then the OK and Cancel borders are set
                // to the same color.
                base.BorderColorButtons = value;
                btnCancel.BorderColor = value;
                btnOK.BorderColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int ButtonBorderRadius
        {
            set
            {
                // Both buttons go through the base helper with identical arguments, so they keep
                // the same shape.
                SetButtonBorderRadius(btnCancel, value, 20);
                SetButtonBorderRadius(btnOK, value, 20);
               
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int TextFieldBorderRadius
        {
            set
            {
                DomainTextBox.BorderRadius = value;
                PasswordTextBox.BorderRadius = value;
                UserTextBox.BorderRadius = value;
                PortTextBox.BorderRadius = value;
                HostTextBox.BorderRadius = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorButtons
        {
            set
            {
                // Sets only the resting text color; hover text comes from HoverForeColorButtons.
                btnCancel.TextColor = value;
                btnOK.TextColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverBackColorButtons
        {
            set
            {
                // HoverColor also writes OnHoverBackColor on both buttons, so whichever of the two
                // setters runs last decides the button hover color.
                btnCancel.OnHoverBackColor = value;
                btnOK.OnHoverBackColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverForeColorButtons
        {
            set
            {
                btnCancel.OnHoverForeColor = value;
                btnOK.OnHoverForeColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverColor
        {
            set
            {
                // One hover color is spread over the text fields, both checkboxes and both
                // buttons.
                DomainTextBox.HoverColor = value;
                PasswordTextBox.HoverColor = value;
                UserTextBox.HoverColor = value;
                btnCancel.OnHoverBackColor = value;
                PortTextBox.HoverColor = value;
                chkEnabled.HoverColor = value;
                btnOK.OnHoverBackColor = value;
                HostTextBox.HoverColor = value;
                chkUseProxyHost.HoverColor = value;
             }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font ButtonsFont
        {
            set 
            { 
                // Only the OK and Cancel buttons take this font; the close button is not touched.
                btnCancel.Font = value;
                btnOK.Font = value; 
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font LabelsFont
        {
            set 
            { 
                // Same set of labels as ForeColorControls, so captions share one font and one
                // color.
                lblPassword.Font = value; 
                lblUsername.Font = value; 
                lblEnabled.Font = value; 
                lblUsername.Font = value; 
                DescriptionLabel.Font = value; 
                lblAddress.Font = value; 
                lblPort.Font = value; 
                lblDomain.Font = value; 
                lblUseProxyHost.Font = value; 
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font TextFont
        {
            set 
            { 
                // Covers the five text boxes; the checkboxes get no font from any of these
                // setters.
                DomainTextBox.Font = value; 
                PasswordTextBox.Font = value; 
                UserTextBox.Font = value; 
                PortTextBox.Font = value; 
                HostTextBox.Font = value; 
            }
        }
    }

}
