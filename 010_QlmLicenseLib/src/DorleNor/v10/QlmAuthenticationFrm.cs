/*
 * Shows a borderless dialog where the user proves they own an expected email address, through
 * Google, Facebook, Azure AD, an authorization code mailed by the license server, or basic
 * authentication run by the wizard control. The constructor stores the license object, web service
 * URL, email and machine ID. On Load, CalculateHeight hides the buttons for providers that are not
 * configured and shrinks the form. The three OAuth handlers compare the returned email
 * case-insensitively with the expected one; on a match they store the provider and token, then
 * GetAuthorizationCode asks the server for a code and the form closes with OK. After the dialog
 * returns, the caller reads Verified, AuthProvider, AccessToken, AuthorizationCode and LastStatus,
 * while the write-only theme setters push colors and fonts onto the controls.
 */
using QlmAuthentication.Azure;
using QlmAuthentication.Facebook;
using QlmAuthentication.Google;
using QlmLicenseLib;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Windows.Forms;

namespace DorleNor.v10
{
    /// <summary>
    /// Overrides the theme properties of wizardPopupForm so each theme value reaches the buttons
    /// and labels this dialog actually contains.
    /// </summary>
    public class QlmAuthenticationFrm : wizardPopupForm
    {
        /// <summary>
        /// InitializeComponent must run first, because every later line writes to controls it
        /// creates; the resource texts then replace the texts the designer code assigned.
        /// </summary>
        public QlmAuthenticationFrm(QlmWizardControl wizardControl, QlmLicenseLib.QlmLicense license, string webServiceUrl, string email, string machineID)
        {
            InitializeComponent();
            this.wizardControl = wizardControl;
            this.webServiceUrl = webServiceUrl;
            this.email = email;
            this.machineID = machineID;
            this.license = license;
            lblTitle.Text = Properties.Resources.AuthenticationTitle;
            messageLabel.Text = Properties.Resources.AuthenticationMessage;
            btnOk.Text = Properties.Resources.OkButton;
            btnCancel.Text = Properties.Resources.CancelButton;
            SetupPanels(pnlTop, null, pnlBottom, contentPanel, lblTitle);
            // The Qlm and basic buttons get their icons from the wizard control, so their look
            // follows the host's settings rather than the images set in InitializeComponent.
            btnQlm.Icon = wizardControl.QlmAuthenticationIcon;
            btnQlm.ImageAlign = ContentAlignment.MiddleRight;
            btnQlm.ShowIcon = true;
            btnQlm.IconPadding = 8;
            btnBasic.Icon = wizardControl.BasicAuthenticationIcon;
            btnQlm.ImageAlign = ContentAlignment.MiddleRight;
            btnBasic.ShowIcon = true;
            btnBasic.IconPadding = 8;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorControls { set { messageLabel.ForeColor = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorText { set { } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorButtons
        {
            // Both ActiveColor and NormalColor get the same value, so a button keeps one
            // background whether or not it is in its active state.
            set
            {
                btnOk.ActiveColor = value;
                btnOk.NormalColor = value;
                btnCancel.ActiveColor = value;
                btnCancel.NormalColor = value;
                btnClose.ActiveColor = value;
                btnClose.NormalColor = value;
                btnGoogle.ActiveColor = value;
                btnGoogle.NormalColor = value;
                btnBasic.ActiveColor = value;
                btnBasic.NormalColor = value;
                btnFacebook.ActiveColor = value;
                btnFacebook.NormalColor = value;
                btnAzure.ActiveColor = value;
                btnAzure.NormalColor = value;
                btnQlm.ActiveColor = value;
                btnQlm.NormalColor = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color FormBackColor
        {
            // The close button's border takes the form's background color, so it blends into the
            // form.
            set
            {
                BackColor = value;
                btnClose.BorderColor = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorText { set { } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorText { set { } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorButtons
        {
            set
            {
                // base.BorderColor is the form's own border, so one theme value outlines the form
                // and every button except the close button.
                base.BorderColor = value;
                btnOk.BorderColor = value;
                btnCancel.BorderColor = value;
                btnGoogle.BorderColor = value;
                btnBasic.BorderColor = value;
                btnFacebook.BorderColor = value;
                btnAzure.BorderColor = value;
                btnQlm.BorderColor = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorButtons
        {
            set
            {
                btnOk.TextColor = value;
                btnCancel.TextColor = value;
                // The close button gets the text color here, but the hover setters below leave it
                // out.
                btnClose.TextColor = value;
                btnGoogle.TextColor = value;
                btnBasic.TextColor = value;
                btnFacebook.TextColor = value;
                btnAzure.TextColor = value;
                btnQlm.TextColor = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverBackColorButtons
        {
            set
            {
                btnOk.HoverBackColor = value;
                btnCancel.HoverBackColor = value;
                btnGoogle.HoverBackColor = value;
                btnBasic.HoverBackColor = value;
                btnFacebook.HoverBackColor = value;
                btnAzure.HoverBackColor = value;
                btnQlm.HoverBackColor = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverForeColorButtons
        {
            set
            {
                btnOk.HoverForeColor = value;
                btnCancel.HoverForeColor = value;
                btnGoogle.HoverForeColor = value;
                btnBasic.HoverForeColor = value;
                btnFacebook.HoverForeColor = value;
                btnAzure.HoverForeColor = value;
                btnQlm.HoverForeColor = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverColor
        {
            set
            {
                btnOk.HoverBackColor = value;
                btnCancel.HoverBackColor = value;
                btnGoogle.HoverBackColor = value;
                btnBasic.HoverBackColor = value;
                btnFacebook.HoverBackColor = value;
                btnAzure.HoverBackColor = value;
                btnQlm.HoverBackColor = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font ButtonsFont
        {
            set
            {
                btnOk.Font = value;
                btnCancel.Font = value;
                btnGoogle.Font = value;
                btnBasic.Font = value;
                btnFacebook.Font = value;
                btnAzure.Font = value;
                btnQlm.Font = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font LabelsFont { set { messageLabel.Font = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font TextFont { set { } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int ButtonBorderRadius
        {
            // Passes 20 as the third argument for the two footer buttons and 40 for the five
            // provider buttons.
            set
            {
                SetButtonBorderRadius(btnOk, value, 20);
                SetButtonBorderRadius(btnCancel, value, 20);
                SetButtonBorderRadius(btnGoogle, value, 40);
                SetButtonBorderRadius(btnBasic, value, 40);
                SetButtonBorderRadius(btnFacebook, value, 40);
                SetButtonBorderRadius(btnAzure, value, 40);
                SetButtonBorderRadius(btnQlm, value, 40);
            }
        }
        /// <summary>
        /// CalculateHeight reads this and the other client IDs during Load, so they must be set
        /// before the form is shown; a null or empty value hides that provider's button.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String GoogleClientID { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SecureString GoogleClientSecret { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String GoogleAuthorizationEndpoint { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String FacebookAppId { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SecureString FacebookAppSecret { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String FacebookOAuthRedirectUri { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String AzureClientID { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String AzureTenant { get; set; }
        /// <summary>
        /// Set to true only after an email match, a successful basic authentication, or a non-empty
        /// code from the Qlm flow. ClearStatus does not reset it, so it keeps its value from one
        /// click to the next.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Boolean Verified { get; set; }
        /// <summary>
        /// Static text loaded once from the string resources and passed to FacebookAuth as the
        /// requested permissions.
        /// </summary>
        public static String ExtendedPermissions = StringResources.GetString(78858);
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AuthorizationCode { get { return authorizationCode; } set { authorizationCode = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public QlmLicenseLib.EAuthProvider AuthProvider { get { return authProvider; } set { authProvider = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AccessToken { get { return accessToken; } set { accessToken = value; } }
        /// <summary>
        /// Holds the server's message, the failure text, or an exception message from the most
        /// recent attempt.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String LastStatus { get { return lastStatus; } set { lastStatus = value; } }
        private String accessToken;
        /// <summary>
        /// The identity that each OAuth provider's returned email must match, compared
        /// case-insensitively.
        /// </summary>
        private String email;
        private String webServiceUrl;
        private String machineID;
        private String authorizationCode;
        private String lastStatus;
        private QlmLicenseLib.QlmLicense license;
        private QlmLicenseLib.EAuthProvider authProvider;
        private QlmWizardControl wizardControl;
        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private IContainer components;
        private QlmButton btnCancel;
        private QlmButton btnOk;
        internal Label messageLabel;
        private Label lblTitle;
        private QlmButton btnClose;
        private Panel pnlTop;
        private Panel pnlBottom;
        private TableLayoutPanel tableLayoutPanel;
        internal Panel contentPanel;
        private QlmButton btnGoogle;
        private QlmButton btnBasic;
        private QlmButton btnFacebook;
        private QlmButton btnAzure;
        private QlmButton btnQlm;
        /// <summary>
        /// Runs at the start of every attempt, so a code or message from an earlier attempt is
        /// never read as the result of the current one.
        /// </summary>
        private void ClearStatus()
        {
            lastStatus = string.Empty;
            authorizationCode = string.Empty;
        }
        /// <summary>
        /// Each hidden button removes 50 pixels, the same height as a provider button. Example:
        /// with only GoogleClientID set and both Qlm flags present, Facebook and Azure are hidden,
        /// h = 100, and a 388-pixel-high form at 96 DPI becomes 288 pixels high.
        /// </summary>
        private void CalculateHeight(object sender, EventArgs e)
        {
            var h = 0;
            var PIXEL_DECREMENT = 50;
            if (string.IsNullOrEmpty(GoogleClientID)) { btnGoogle.Visible = false; h += PIXEL_DECREMENT; }
            if (string.IsNullOrEmpty(FacebookAppId)) { btnFacebook.Visible = false; h += PIXEL_DECREMENT; }
            if (string.IsNullOrEmpty(AzureClientID)) { btnAzure.Visible = false; h += PIXEL_DECREMENT; }
            // AuthenticationProviders is tested with HasFlag, so several providers can be enabled
            // at once and each button is checked on its own.
            if (!wizardControl.AuthenticationProviders.HasFlag(QlmLicenseLib.EAuthProvider.QlmBasicAuthentication)) { btnBasic.Visible = false; h += PIXEL_DECREMENT; }
            if (!wizardControl.AuthenticationProviders.HasFlag(QlmLicenseLib.EAuthProvider.Qlm)) { btnQlm.Visible = false; h += PIXEL_DECREMENT; }
            Height = Height - h;
        }
        /// <summary>
        /// Disposes the designer container before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The close icon and the Cancel button give the same result.
        /// </summary>
        void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        void btnOk_Click(object sender, EventArgs e) { DialogResult = DialogResult.OK; Close(); }
        /// <summary>
        /// Sends the provider and access token to the license server, and on a parsed success
        /// stores the returned authorization code. Failure does not throw: the server message is
        /// shown, AuthorizationCode stays empty, and the OAuth callers still close with OK, so the
        /// caller has to check AuthorizationCode and LastStatus.
        /// </summary>
        private void GetAuthorizationCode()
        {
            string response = null;
            QlmLicenseLib.ILicenseInfo licenseInfo = null;
            string message = null;
            // authProvider and accessToken must already be set by the calling handler, because
            // they are sent as they stand.
            license.GetAuthorizationCode(webServiceUrl, email, "", machineID, authProvider, accessToken, ref response);
            licenseInfo = new QlmLicenseLib.LicenseInfo();
            message = string.Empty;
            if (license.ParseResults(response, ref licenseInfo, ref message))
            {
                authorizationCode = licenseInfo.AuthorizationCode;
            }
            else
            {
                MessageBox.Show(this, message, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            // Stored on both paths, so after a success LastStatus holds the server's success
            // message.
            lastStatus = message;
        }
        /// <summary>
        /// An async void event handler, so every exception has to be caught here or it would escape
        /// the UI event.
        /// </summary>
        private async void btnFacebook_Click(object sender, EventArgs e)
        {
            try
            {
                ClearStatus();
                var response = await FacebookAuth.AuthenticateAsync(FacebookAppId, ExtendedPermissions, FacebookOAuthRedirectUri);
                if (response != null)
                { Verified = string.Compare(email, response.email, true) == 0; }
                if (Verified)
                {
                    authProvider = QlmLicenseLib.EAuthProvider.Facebook;
                    accessToken = response.access_token;
                    GetAuthorizationCode();
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }
                lastStatus = Properties.Resources.AuthenticationFailed;
                // Signs out of the Facebook session before the failure message appears.
                FacebookAuth.Logout();
                MessageBox.Show(this, Properties.Resources.AuthenticationFailed, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex) { lastStatus = ex.Message; MessageBox.Show(this, ex.Message, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand); }
        }
        private async void btnGoogle_Click(object sender, EventArgs e)
        {
            try
            {
                ClearStatus();
                var response = await GoogleAuth.AuthenticateAsync(GoogleClientID, GoogleClientSecret, GoogleAuthorizationEndpoint);
                // The token and provider are recorded only when Google reports the email as
                // verified; otherwise Verified keeps whatever value it had before.
                if (response.verified_email)
                {
                    Verified = string.Compare(email, response.email, true) == 0;
                    accessToken = response.access_token;
                    authProvider = QlmLicenseLib.EAuthProvider.Google;
                }
                if (Verified)
                {
                    GetAuthorizationCode();
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }
                lastStatus = Properties.Resources.AuthenticationFailed;
                MessageBox.Show(this, Properties.Resources.AuthenticationFailed, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                lastStatus = ex.Message;
                // Appends the diagnostic output GoogleAuth has collected to the exception text, so
                // the message box shows both.
                if (GoogleAuth.outputResult.Length > 0) { lastStatus = string.Concat(lastStatus, GoogleAuth.outputResult.ToString()); }
                MessageBox.Show(this, lastStatus, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        private async void btnAzure_Click(object sender, EventArgs e)
        {
            try
            {
                ClearStatus();
                // A new AzureAuth is built on every click from the current client ID and tenant.
                var azureAuth = new AzureAuth(AzureClientID, AzureTenant);
                var response = await azureAuth.AcquireTokenAsync();
                if (response != null)
                {
                    if (string.Compare(response.Email, email, true) == 0)
                    {
                        authProvider = QlmLicenseLib.EAuthProvider.AzureAD;
                        accessToken = response.AccessToken;
                        Verified = true;
                        // Unlike the other OAuth handlers, this requests the code inside the match
                        // block, before the shared Verified check.
                        GetAuthorizationCode();
                    }
                }

                if (Verified)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }
                lastStatus = Properties.Resources.AuthenticationFailed;
                MessageBox.Show(this, Properties.Resources.AuthenticationFailed, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // Sign-out runs only after the failure message has been dismissed.
                await azureAuth.SignOutAsync();
            }
            catch (Exception ex) { lastStatus = ex.Message; MessageBox.Show(this, ex.Message, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand); }
        }
        /// <summary>
        /// Has the server send an authorization code for the email, then opens a second dialog
        /// where the user types it in. The button is disabled for the whole exchange, so a second
        /// request cannot start while the first is running.
        /// </summary>
        void btnQlm_Click(object sender, EventArgs e)
        {
            string response = null;
            QlmLicenseLib.ILicenseInfo licenseInfo = null;
            string message = null;
            QlmAuthorizationCodeFrm authorizationCodeFrm = null;
            try
            {
                btnQlm.Enabled = false;
                ClearStatus();
                license.SendAuthorizationCode(webServiceUrl, email, "", machineID, ref response);
                licenseInfo = new QlmLicenseLib.LicenseInfo();
                message = string.Empty;
                if (license.ParseResults(response, ref licenseInfo, ref message))
                {
                    authorizationCodeFrm = new QlmAuthorizationCodeFrm(message);
                    // The child dialog gets the wizard control's full theme, so it looks the same
                    // as this form.
                    authorizationCodeFrm.SetTheme(wizardControl.FormBackColor, wizardControl.ForeColorControls, wizardControl.ForeColorText, wizardControl.BackColorText, wizardControl.BorderColorText, wizardControl.BackColorButtons, wizardControl.ForeColorButtons, wizardControl.BorderColorButtons, wizardControl.HoverBackColorButtons, wizardControl.HoverForeColorButtons, wizardControl.HoverColor, wizardControl.ButtonsFont, wizardControl.LabelsFont, wizardControl.TextFont, wizardControl.HeaderBackColor, wizardControl.HeaderForeColor, wizardControl.FooterBackColor, wizardControl.TitleFont, wizardControl.ActiveColor, wizardControl.ButtonBorderRadius, wizardControl.FormBorderRadius);
                    if (authorizationCodeFrm.ShowDialog(this) == DialogResult.OK)
                    {
                        authorizationCode = authorizationCodeFrm.AuthorizationCode;
                        authProvider = QlmLicenseLib.EAuthProvider.Qlm;
                        // The form closes with OK even when the code dialog returns an empty code;
                        // in that case Verified is false.
                        Verified = !string.IsNullOrEmpty(authorizationCode);
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                }
                else
                {
                    // On a server failure, the message is shown but not stored, so LastStatus
                    // stays empty after ClearStatus.
                    MessageBox.Show(this, message, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex) { lastStatus = ex.Message; MessageBox.Show(this, ex.Message, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand); }
            finally
            {
                // The form may already be closed and disposed, so the button is re-enabled only
                // while the form is alive.
                if (!IsDisposed)
                {
                    btnQlm.Enabled = true;
                }
                if (authorizationCodeFrm != null)
                {
                    authorizationCodeFrm.Dispose();
                }
            }
        }

        /// <summary>
        /// Closes with OK on success and with Cancel on failure, with no message either way; only
        /// an exception keeps the form open and shows its text.
        /// </summary>
        void btnBasic_Click(object sender, EventArgs e)
        {
            try
            {
                btnBasic.Enabled = false;
                ClearStatus();
                if (wizardControl.AuthenticateBasic(email, machineID))
                {
                    Verified = true;
                    DialogResult = DialogResult.OK;
                    authProvider = QlmLicenseLib.EAuthProvider.QlmBasicAuthentication;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
                Close();
            }
            catch (Exception ex) { lastStatus = ex.Message; MessageBox.Show(this, ex.Message, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand); }
            finally
            {
                if (!IsDisposed)
                {
                    btnBasic.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Builds the header panel (title and close icon), the footer (OK and Cancel), and a
        /// seven-row table: the message spans row 0, and the Qlm, basic, Google, Facebook and Azure
        /// buttons fill rows 2 to 6 of the middle column. Each provider button is 50 pixels high,
        /// and Load is wired to CalculateHeight.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            btnOk = new QlmButton();
            btnCancel = new QlmButton();
            messageLabel = new Label();
            lblTitle = new Label();
            btnClose = new QlmButton();
            pnlTop = new Panel();
            pnlBottom = new Panel();
            tableLayoutPanel = new TableLayoutPanel();
            btnQlm = new QlmButton();
            btnAzure = new QlmButton();
            btnFacebook = new QlmButton();
            btnGoogle = new QlmButton();
            btnBasic = new QlmButton();
            contentPanel = new Panel();
            ((ISupportInitialize)btnOk).BeginInit();
            ((ISupportInitialize)btnCancel).BeginInit();
            ((ISupportInitialize)btnClose).BeginInit();
            pnlTop.SuspendLayout();
            pnlBottom.SuspendLayout();
            tableLayoutPanel.SuspendLayout();
            contentPanel.SuspendLayout();
            SuspendLayout();
            // btnOk
            btnOk.Active = false;
            btnOk.ActiveColor = SystemColors.HotTrack;
            btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOk.AutoValidate = AutoValidate.Disable;
            btnOk.BackColor = SystemColors.HotTrack;
            btnOk.BackgroundImageLayout = ImageLayout.Stretch;
            btnOk.BorderColor = SystemColors.ActiveBorder;
            btnOk.BorderRadius = 20;
            btnOk.ButtonText = StringResources.GetString(69440);
            btnOk.DisabledBackColor = SystemColors.ControlDark;
            btnOk.DisabledBorderColor = SystemColors.ActiveBorder;
            btnOk.FlatStyle = FlatStyle.Flat;
            btnOk.Font = new Font(StringResources.GetString(69470), 11F);
            btnOk.ForeColor = Color.White;
            btnOk.GlowColor = Color.Transparent;
            btnOk.Icon = null;
            btnOk.IconActive = null;
            btnOk.IconDisabled = null;
            btnOk.IconHover = null;
            btnOk.IconLeftMargin = 0;
            btnOk.IconRightMargin = 0;
            btnOk.HoverAnimation = true;
            btnOk.HoverOpacity = 0D;
            btnOk.HoverTransition = true;
            btnOk.HoverTransitionSpeed = 50D;
            btnOk.ImageActive = null;
            btnOk.ImageAlign = ContentAlignment.MiddleLeft;
            btnOk.ImeMode = ImeMode.Off;
            btnOk.IsDefault = false;
            btnOk.Location = new Point(292, 5);
            btnOk.Margin = new Padding(4, 5, 4, 5);
            btnOk.Name = StringResources.GetString(67581);
            btnOk.NormalColor = SystemColors.HotTrack;
            btnOk.HoverBackColor = SystemColors.Highlight;
            btnOk.HoverForeColor = Color.White;
            btnOk.ShowFocus = false;
            btnOk.Size = new Size(94, 28);
            btnOk.SizeMode = PictureBoxSizeMode.Normal;
            btnOk.TabIndex = 0;
            btnOk.Text = StringResources.GetString(69440);
            btnOk.TextColor = Color.White;
            btnOk.TextFont = new Font(StringResources.GetString(69470), 11F);
            btnOk.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnOk.UseVisualStyleBackColor = false;
            btnOk.ZoomPercent = 0;
            btnOk.Click += new EventHandler(btnOk_Click);
            // btnCancel
            btnCancel.Active = false;
            btnCancel.ActiveColor = SystemColors.HotTrack;
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.AutoValidate = AutoValidate.Disable;
            btnCancel.BackColor = SystemColors.HotTrack;
            btnCancel.BackgroundImageLayout = ImageLayout.Stretch;
            btnCancel.BorderColor = SystemColors.ActiveBorder;
            btnCancel.BorderRadius = 20;
            btnCancel.ButtonText = StringResources.GetString(69543);
            btnCancel.DisabledBackColor = SystemColors.ControlDark;
            btnCancel.DisabledBorderColor = SystemColors.ActiveBorder;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Font = new Font(StringResources.GetString(69470), 11F);
            btnCancel.ForeColor = Color.White;
            btnCancel.GlowColor = Color.Transparent;
            btnCancel.Icon = null;
            btnCancel.IconActive = null;
            btnCancel.IconDisabled = null;
            btnCancel.IconHover = null;
            btnCancel.IconLeftMargin = 0;
            btnCancel.IconRightMargin = 0;
            btnCancel.HoverAnimation = true;
            btnCancel.HoverOpacity = 0D;
            btnCancel.HoverTransition = true;
            btnCancel.HoverTransitionSpeed = 50D;
            btnCancel.ImageActive = null;
            btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            btnCancel.ImeMode = ImeMode.Off;
            btnCancel.IsDefault = false;
            btnCancel.Location = new Point(394, 5);
            btnCancel.Margin = new Padding(4, 5, 4, 5);
            btnCancel.Name = StringResources.GetString(69549);
            btnCancel.NormalColor = SystemColors.HotTrack;
            btnCancel.HoverBackColor = SystemColors.Highlight;
            btnCancel.HoverForeColor = Color.White;
            btnCancel.ShowFocus = false;
            btnCancel.Size = new Size(94, 28);
            btnCancel.SizeMode = PictureBoxSizeMode.Normal;
            btnCancel.TabIndex = 1;
            btnCancel.Text = StringResources.GetString(69543);
            btnCancel.TextColor = Color.White;
            btnCancel.TextFont = new Font(StringResources.GetString(69470), 11F);
            btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.ZoomPercent = 0;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // messageLabel
            messageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            messageLabel.AutoSize = true;
            messageLabel.BackColor = Color.Transparent;
            tableLayoutPanel.SetColumnSpan(messageLabel, 3);
            messageLabel.Font = new Font(StringResources.GetString(69470), 11F);
            messageLabel.ForeColor = SystemColors.ControlText;
            messageLabel.Location = new Point(3, 2);
            messageLabel.Margin = new Padding(3, 2, 3, 2);
            messageLabel.Name = StringResources.GetString(66636);
            messageLabel.Size = new Size(495, 18);
            messageLabel.TabIndex = 1;
            messageLabel.Text = StringResources.GetString(66580);
            // lblTitle
            lblTitle.AutoSize = true;
            lblTitle.BackColor = Color.Transparent;
            lblTitle.Font = new Font(StringResources.GetString(69470), 12F);
            lblTitle.ForeColor = Color.White;
            lblTitle.Location = new Point(6, 9);
            lblTitle.Name = StringResources.GetString(69435);
            lblTitle.Size = new Size(138, 19);
            lblTitle.TabIndex = 58;
            lblTitle.Text = StringResources.GetString(66798);
            // btnClose
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.BackColor = Color.Transparent;
            btnClose.Image = Properties.Resources.CloseImage;
            btnClose.ImageActive = null;
            btnClose.Location = new Point(469, 4);
            btnClose.Name = StringResources.GetString(66737);
            btnClose.Size = new Size(32, 32);
            btnClose.SizeMode = PictureBoxSizeMode.Zoom;
            btnClose.TabIndex = 75;
            btnClose.TabStop = false;
            btnClose.ZoomPercent = 10;
            btnClose.Click += new EventHandler(btnClose_Click);
            // pnlTop
            pnlTop.BackColor = SystemColors.MenuHighlight;
            pnlTop.Controls.Add(btnClose);
            pnlTop.Controls.Add(lblTitle);
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Location = new Point(0, 0);
            pnlTop.Name = StringResources.GetString(69462);
            pnlTop.Size = new Size(501, 38);
            pnlTop.TabIndex = 76;
            // pnlBottom
            pnlBottom.BackColor = SystemColors.MenuHighlight;
            pnlBottom.Controls.Add(btnOk);
            pnlBottom.Controls.Add(btnCancel);
            pnlBottom.Dock = DockStyle.Bottom;
            pnlBottom.Location = new Point(0, 350);
            pnlBottom.Name = StringResources.GetString(80033);
            pnlBottom.Size = new Size(501, 38);
            pnlBottom.TabIndex = 78;
            // tableLayoutPanel
            tableLayoutPanel.AutoSize = true;
            tableLayoutPanel.ColumnCount = 3;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 13.51351F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 72.97298F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 13.51351F));
            tableLayoutPanel.Controls.Add(btnQlm, 1, 2);
            tableLayoutPanel.Controls.Add(btnAzure, 1, 6);
            tableLayoutPanel.Controls.Add(btnFacebook, 1, 5);
            tableLayoutPanel.Controls.Add(btnGoogle, 1, 4);
            tableLayoutPanel.Controls.Add(messageLabel, 0, 0);
            tableLayoutPanel.Controls.Add(btnBasic, 1, 3);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Font = new Font(StringResources.GetString(69470), 12F);
            tableLayoutPanel.Location = new Point(0, 0);
            tableLayoutPanel.Name = StringResources.GetString(69407);
            tableLayoutPanel.RowCount = 7;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 47F));
            tableLayoutPanel.Size = new Size(501, 312);
            tableLayoutPanel.TabIndex = 80;
            // btnQlm
            btnQlm.BorderRadius = 45;
            btnQlm.Dock = DockStyle.Fill;
            btnQlm.Image = Properties.Resources.QlmSignIn;
            btnQlm.ImageAlign = ContentAlignment.MiddleRight;
            btnQlm.Location = new Point(70, 35);
            btnQlm.Name = StringResources.GetString(69622);
            btnQlm.Size = new Size(359, 50);
            btnQlm.TabIndex = 27;
            btnQlm.Text = StringResources.GetString(69518);
            btnQlm.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnQlm.UseVisualStyleBackColor = true;
            btnQlm.Click += new EventHandler(btnQlm_Click);
            // btnAzure
            btnAzure.BorderRadius = 45;
            btnAzure.Dock = DockStyle.Fill;
            btnAzure.Image = Properties.Resources.AzureSignIn;
            btnAzure.Location = new Point(70, 259);
            btnAzure.Name = StringResources.GetString(67383);
            btnAzure.Size = new Size(359, 50);
            btnAzure.TabIndex = 25;
            btnAzure.UseVisualStyleBackColor = true;
            btnAzure.Click += new EventHandler(btnAzure_Click);
            // btnFacebook
            btnFacebook.BorderRadius = 45;
            btnFacebook.Dock = DockStyle.Fill;
            btnFacebook.Image = Properties.Resources.FacebookSignIn;
            btnFacebook.Location = new Point(70, 203);
            btnFacebook.Name = StringResources.GetString(69565);
            btnFacebook.Size = new Size(359, 50);
            btnFacebook.TabIndex = 24;
            btnFacebook.UseVisualStyleBackColor = true;
            btnFacebook.Click += new EventHandler(btnFacebook_Click);
            // btnGoogle
            btnGoogle.BorderRadius = 45;
            btnGoogle.Dock = DockStyle.Fill;
            btnGoogle.Image = Properties.Resources.GoogleSignIn;
            btnGoogle.Location = new Point(70, 147);
            btnGoogle.Name = StringResources.GetString(67483);
            btnGoogle.Size = new Size(359, 50);
            btnGoogle.TabIndex = 23;
            btnGoogle.UseVisualStyleBackColor = true;
            btnGoogle.Click += new EventHandler(btnGoogle_Click);
            // btnBasic
            btnBasic.BorderRadius = 45;
            btnBasic.Dock = DockStyle.Fill;
            btnBasic.Image = Properties.Resources.BasicSignIn;
            btnBasic.ImageAlign = ContentAlignment.MiddleRight;
            btnBasic.Location = new Point(70, 91);
            btnBasic.Name = StringResources.GetString(79937);
            btnBasic.Size = new Size(359, 50);
            btnBasic.TabIndex = 21;
            btnBasic.Text = StringResources.GetString(79987);
            btnBasic.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnBasic.UseVisualStyleBackColor = true;
            btnBasic.Click += new EventHandler(btnBasic_Click);
            // contentPanel
            contentPanel.Controls.Add(tableLayoutPanel);
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.Location = new Point(0, 38);
            contentPanel.Name = StringResources.GetString(80637);
            contentPanel.Size = new Size(501, 312);
            contentPanel.TabIndex = 81;
            // QlmAuthenticationFrm
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(501, 388);
            Controls.Add(contentPanel);
            Controls.Add(pnlTop);
            Controls.Add(pnlBottom);
            FormBorderStyle = FormBorderStyle.None;
            Name = StringResources.GetString(69443);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = StringResources.GetString(69482);
            Load += new EventHandler(CalculateHeight);
            ((ISupportInitialize)btnOk).EndInit();
            ((ISupportInitialize)btnCancel).EndInit();
            ((ISupportInitialize)btnClose).EndInit();
            pnlTop.ResumeLayout(false);
            pnlTop.PerformLayout();
            pnlBottom.ResumeLayout(false);
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            contentPanel.ResumeLayout(false);
            contentPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
