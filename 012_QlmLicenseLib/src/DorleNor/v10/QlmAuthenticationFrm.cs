/*
 * Presents up to five ways to confirm the user's identity before licensing: a web-service code
 * request, basic authentication through the wizard control, and Google, Facebook or Azure sign-in.
 * The caller builds the form with the license, web-service URL, email and machine ID, then sets
 * the provider credentials through the public properties before the form loads, because Load hides
 * each sign-in button whose setting is empty or whose option flag is off. Each sign-in handler
 * first clears the status and code, runs its flow, and on success records the provider and token
 * and closes with DialogResult.OK. The three online providers accept a sign-in only when the
 * returned email equals the given email, ignoring case. They then call
 * WebServiceGetAuthorizationCode to exchange the token for an authorization code. Errors are shown
 * in a message box and kept for LastStatus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using QlmAuthentication.Azure;
using QlmAuthentication.Facebook;
using QlmAuthentication.Google;
using QlmCommon;
using Resources = DorleNor.Properties.Resources;
using QlmLicenseLib;
using QlmWizardForm;

namespace DorleNor.v10
{
    /// <summary>
    /// Theme values reach this form only through the setter-only overrides further down, each of
    /// which copies one value onto the specific buttons or labels that use it.
    /// </summary>
    public class QlmAuthenticationFrm : wizardPopupForm
    {
        // Google
        private string _googleClientID;
        /// <summary>
        /// Passed unchanged to GoogleAuth.Authorize together with the client ID and endpoint.
        /// </summary>
        private SecureString _googleClientSecret;
        private string _googleAuthorizationEndpoint;

        // Facebook
        private string _facebookAppId;
        private SecureString _facebookAppSecret;
        /// <summary>
        /// Handed to FacebookAuth.Authenticate as the third argument of each Facebook attempt.
        /// </summary>
        private string _facebookOAuthRedirectUri;
        
        // Azure
        private string _azureClientID;
        /// <summary>
        /// Combined with the client ID to build a new AzureAuth object on every Azure click.
        /// </summary>
        private string _azureTenant;

        // Common
        private bool _verified;
        private string _email;
        /// <summary>
        /// Holds the provider token sent to the web service: the ID token for Google and the access
        /// token for Facebook and Azure.
        /// </summary>
        private string _auth;
        /// <summary>
        /// Emptied at the start of every attempt, then filled either from the code dialog or from
        /// the web-service reply.
        /// </summary>
        private string _authorizationCode;
        private string _webServiceUrl;
        private string _machineID;
        private QlmLicense _license;
        /// <summary>
        /// ClearComponents does not reset this, so it keeps its last value. Google sets it as soon
        /// as any response arrives, even before the email check.
        /// </summary>
        private EAuthProvider _authProvider;
        private QlmWizardControl _wizardControl;
        /// <summary>
        /// Permission scope passed to Facebook sign-in. Because it is static, a change affects
        /// every instance of the form.
        /// </summary>
        public static string ExtendedPermissions = "email";
        private string _lastStatus;
        private System.ComponentModel.IContainer components;
        private QlmButton btnCancel;
        private QlmButton btnOK;
        internal System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label lblTitle;
        private QlmButton btnHelp;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.TableLayoutPanel tlMain;
        internal System.Windows.Forms.Panel bodyPanel;
        private QlmButton btnGoogle;
        private QlmButton btnAzure;
        private QlmButton btnManual;
        private QlmButton btnIdentifyLater;
        private QlmButton btnFacebook;

        /// <summary>
        /// InitializeComponent has to run first, because the labels, buttons and panels assigned
        /// below are null until it creates them.
        /// </summary>
        public QlmAuthenticationFrm(QlmWizardControl wizardControl, QlmLicense license, string webServiceUrl, string email, string machineID)
        {
            InitializeComponent();

            _wizardControl = wizardControl;
            _webServiceUrl = webServiceUrl;
            this._email = email;
            _machineID = machineID;
            _license = license;

            this.lblTitle.Text = Resources.TITLE_AUTHENTICATION;
            this.titleLabel.Text = Resources.TEXT_46;
            this.btnOK.Text = Resources.OK;
            this.btnCancel.Text = Resources.CANCEL;

            InitControls(this.pnlTitle, null, this.pnlButtons, this.bodyPanel, this.lblTitle);

            // These icons come from the wizard control, so the host application decides the images
            // on the manual and basic-authentication buttons.
            this.btnManual.IconActive = wizardControl.QlmAuthSendCodeImage;
            this.btnManual.ImageAlign = ContentAlignment.MiddleRight;
            this.btnManual.IconVisible = true;
            this.btnManual.IconPadding = 8;

            this.btnIdentifyLater.IconActive = wizardControl.QlmAuthUserPasswordImage;
            this.btnManual.ImageAlign = ContentAlignment.MiddleRight;
            this.btnIdentifyLater.IconVisible = true;
            this.btnIdentifyLater.IconPadding = 8;
        }

        /// <summary>
        /// Runs at the start of each sign-in attempt, so a code or status left by an earlier
        /// attempt is never returned by a later one. Verified, the token and the provider are not
        /// touched.
        /// </summary>
        private void ClearComponents()
        {
            _lastStatus = string.Empty;
            _authorizationCode = string.Empty;
        }

        /// <summary>
        /// Wired to btnManual. The button is disabled while the web-service call and the code
        /// dialog run, so a second click cannot start a parallel request.
        /// </summary>
        private void btWebService_Click(object sender, EventArgs e)
        {
            try
            {
                btnManual.Enabled = false;
                ClearComponents();

                string response = null;
                // This overload takes no provider or token. The web service writes its reply into
                // response through the ref argument.
                WebService.Authenticate(_license, _webServiceUrl, _email, "", _machineID, ref response);

                ILicenseInfo licenseInfo = new LicenseInfo();
                string message = string.Empty;
                // When parsing fails, the return still passes through finally, which enables the
                // button again and leaves the form open for another try.
                if (!_license.ParseResults(response, ref licenseInfo, ref message))
                {
                    MessageBox.Show(this, message, Resources.MSG_59, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // On success, the message from the parsed reply becomes the text shown in the
                // code-entry dialog.
                QlmAuthorizationCodeFrm codeForm = new QlmAuthorizationCodeFrm(message);
                codeForm.ApplyTheme(_wizardControl.QlmForeColorControls,
                                    _wizardControl.QlmForeColorText,
                                    _wizardControl.QlmFormBackColor,
                                    _wizardControl.QlmBackColorButtons,
                                    _wizardControl.QlmFormBackColor,
                                    _wizardControl.QlmBackColorText,
                                    _wizardControl.QlmBorderColorText,
                                    _wizardControl.QlmBorderColorButtons,
                                    _wizardControl.QlmForeColorButtons,
                                    _wizardControl.QlmHoverBackColorButtons,
                                    _wizardControl.QlmHoverForeColorButtons,
                                    _wizardControl.QlmHoverColor,
                                    _wizardControl.QlmFontButtons,
                                    _wizardControl.QlmFontLabels,
                                    _wizardControl.QlmFontText,
                                    _wizardControl.QlmTitlesFont,
                                    _wizardControl.QlmTitlesForeColor,
                                    _wizardControl.TitleBackColor,
                                    _wizardControl.BorderColor,
                                    _wizardControl.QlmButtonBorderRadius,
                                    _wizardControl.BorderThickness);

                // If the user cancels the code dialog, this form stays open and Verified keeps its
                // current value.
                if (codeForm.ShowDialog(this) != DialogResult.OK)
                {
                    codeForm.Dispose();
                    return;
                }

                _authorizationCode = codeForm.AuthorizationCode;
                codeForm.Dispose();
                _authProvider = EAuthProvider.Qlm;
                // The form closes with OK even when the entered code is empty. In that case
                // Verified is false, so callers need to check Verified and not only DialogResult.
                Verified = !string.IsNullOrEmpty(_authorizationCode);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                _lastStatus = ex.Message;
                MessageBox.Show(this, ex.Message, Resources.MSG_59, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Close can dispose a form that was shown modelessly, so the button is enabled
                // again only while the form still exists.
                if (!IsDisposed)
                {
                    btnManual.Enabled = true;
                }
            }
        }

        /// <summary>
        /// The wizard control alone decides whether this succeeds. A false result closes the form
        /// with Cancel and shows no message.
        /// </summary>
        private void btIdentifyLater_Click(object sender, EventArgs e)
        {
            try
            {
                btnIdentifyLater.Enabled = false;
                ClearComponents();

                if (_wizardControl.ValidateBasicAuthentication(_email, _machineID))
                {
                    Verified = true;
                    DialogResult = DialogResult.OK;
                    _authProvider = EAuthProvider.QlmBasicAuthentication;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }

                Close();
            }
            catch (Exception ex)
            {
                _lastStatus = ex.Message;
                MessageBox.Show(this, ex.Message, Resources.MSG_59, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (!IsDisposed)
                {
                    btnIdentifyLater.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Because this is async void, no exception can reach the caller. Every failure, including
        /// one in the awaited sign-in, is caught here and shown to the user.
        /// </summary>
        private async void Google_Click(object sender, EventArgs e)
        {
            try
            {
                ClearComponents();
                var result = GoogleAuth.Authorize(GoogleClientID, GoogleClientSecret, GoogleAuthorizationEndpoint);
                await result;

                // The task has already completed at the await, so GetResult returns at once. A
                // faulted task would already have thrown at the await.
                GoogleResponse response = result.GetAwaiter().GetResult();
                if (response != null)
                {
                    Verified = string.Compare(_email, response.email, StringComparison.OrdinalIgnoreCase) == 0;
                    _auth = response.IDToken;
                    _authProvider = EAuthProvider.Google;
                }

                if (_verified)
                {
                    // If the web service then rejects the token, it shows its own error. The form
                    // still closes with OK, with Verified true and an empty code.
                    WebServiceGetAuthorizationCode();
                    this.DialogResult = DialogResult.OK;
                    Close();
                    return;
                }

                _lastStatus = Resources.MSG_EMAIL_MISMATCH;
                MessageBox.Show(this, Resources.MSG_EMAIL_MISMATCH, Resources.MSG_59, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                _lastStatus = ex.Message;
                // Any text that GoogleAuth collected during the attempt is added to the exception
                // message shown to the user.
                if (GoogleAuth.outputResult.Length > 0)
                {
                    _lastStatus = _lastStatus + GoogleAuth.outputResult.ToString();
                }
                MessageBox.Show(this, _lastStatus, Resources.MSG_59, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async void Facebook_Click(object sender, EventArgs e)
        {
            try
            {
                ClearComponents();

                var result = EvveVex.Facebook.FacebookAuth.Authenticate(FacebookAppId, ExtendedPermissions, this._facebookOAuthRedirectUri);
                await result;

                FacebookResponse response = result.GetAwaiter().GetResult();
                if (response != null)
                {
                    // A null response skips this check. The mismatch branch below then runs, and
                    // response is never dereferenced.
                    Verified = string.Compare(_email, response.Email, StringComparison.OrdinalIgnoreCase) == 0;
                }

                if (_verified)
                {
                    _authProvider = EAuthProvider.Facebook;
                    _auth = response.AccessToken;
                    WebServiceGetAuthorizationCode();
                    this.DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    _lastStatus = Resources.MSG_EMAIL_MISMATCH;
                    // Ends the Facebook session held in FacebookAuth.accessToken before the
                    // mismatch is reported.
                    EvveVex.Facebook.FacebookAuth.Logout(EvveVex.Facebook.FacebookAuth.accessToken);
                    MessageBox.Show(this, Resources.MSG_EMAIL_MISMATCH, Resources.MSG_59, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                _lastStatus = ex.Message;
                MessageBox.Show(this, ex.Message, Resources.MSG_59, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async void btAzure_Click(object sender, EventArgs e)
        {
            try
            {
                ClearComponents();
                // A new AzureAuth object is created on every click, and the Logout call below uses
                // that same object.
                AzureAuth azureAuth = new AzureAuth(_azureClientID, _azureTenant);
                
                var result = azureAuth.Authenticate();
                await result;
                AzureResponse response = result.GetAwaiter().GetResult();
                if (response != null)
                {
                    // Provider, token and verification are set only when the emails match, so a
                    // mismatch leaves them as they were before this click.
                    if (string.Compare(response.Email, _email, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        _authProvider = EAuthProvider.Microsoft;
                        _auth = response.AccessToken;
                        _verified = true;
                        WebServiceGetAuthorizationCode();
                    }
                }

                if (_verified)
                {
                    this.DialogResult = DialogResult.OK;
                    Close();
                    return;
                }

                _lastStatus = Resources.MSG_EMAIL_MISMATCH;
                MessageBox.Show(this, Resources.MSG_EMAIL_MISMATCH, Resources.MSG_59, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Signs out of Azure only after the user has dismissed the mismatch message.
                await azureAuth.Logout();
            }
            catch (Exception ex)
            {
                _lastStatus = ex.Message;
                MessageBox.Show(this, ex.Message, Resources.MSG_59, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// btnHelp carries the close icon in the title bar, so it cancels the form exactly like the
        /// Cancel button.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closes with OK without running any check, so Verified, the code and the provider keep
        /// whatever the last attempt left in them.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Sends the provider and its token to the web service. On success the reply's
        /// authorization code is kept. On failure the code stays empty from ClearComponents.
        /// </summary>
        private void WebServiceGetAuthorizationCode()
        {
            string response = null;
            // This overload also sends the provider and its token, which the sign-in handler
            // stored just before calling this method.
            WebService.Authenticate(_license, _webServiceUrl, _email, "", _machineID, _authProvider, _auth, ref response);

            ILicenseInfo licenseInfo = new LicenseInfo();
            string message = string.Empty;
            if (_license.ParseResults(response, ref licenseInfo, ref message))
            {
                _authorizationCode = licenseInfo.AuthorizationCode;
            }
            else
            {
                MessageBox.Show(this, message, Resources.MSG_59, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // LastStatus takes the parse message on both success and failure. On failure it
            // replaces any earlier status.
            _lastStatus = message;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorControls { set { titleLabel.ForeColor = value; } }

        /// <summary>
        /// No text-input control exists on this form, so the text colour from the theme is ignored.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorText { set { } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorButtons
        {
            set
            {
                // The chained assignment gives each button the same normal and active background,
                // so a pressed button shows no change of colour.
                btnOK.NormalBackColor = btnOK.ActiveBackColor = value;
                btnCancel.NormalBackColor = btnCancel.ActiveBackColor = value;
                btnHelp.NormalBackColor = btnHelp.ActiveBackColor = value;
                btnGoogle.NormalBackColor = btnGoogle.ActiveBackColor = value;
                btnIdentifyLater.NormalBackColor = btnIdentifyLater.ActiveBackColor = value;
                btnFacebook.NormalBackColor = btnFacebook.ActiveBackColor = value;
                btnAzure.NormalBackColor = btnAzure.ActiveBackColor = value;
                btnManual.NormalBackColor = btnManual.ActiveBackColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color FormBackColor
        {
            set
            {
                this.BackColor = value;
                // The close icon's border takes the form background, so no outline shows around
                // it.
                btnHelp.BorderColor = value;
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
                // The popup's frame border follows the button border colour, using the field
                // inherited from wizardPopupForm.
                this.popupBorderColor = value;

                btnOK.BorderColor = value;
                btnCancel.BorderColor = value;
                btnGoogle.BorderColor = value;
                btnIdentifyLater.BorderColor = value;
                btnFacebook.BorderColor = value;
                btnAzure.BorderColor = value;
                btnManual.BorderColor = value;
            }
        }

        /// <summary>
        /// The small OK and Cancel buttons get 20 as the third argument, and the wide sign-in
        /// buttons get 40. The close icon is left out.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int ButtonBorderRadius
        {
            set
            {
                SetButtonBorderRadius(btnOK, value, 20);
                SetButtonBorderRadius(btnCancel, value, 20);
                SetButtonBorderRadius(btnGoogle, value, 40);
                SetButtonBorderRadius(btnIdentifyLater, value, 40);
                SetButtonBorderRadius(btnFacebook, value, 40);
                SetButtonBorderRadius(btnAzure, value, 40);
                SetButtonBorderRadius(btnManual, value, 40);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorButtons
        {
            set
            {
                btnOK.TextColor = value;
                btnCancel.TextColor = value;
                btnHelp.TextColor = value;
                btnGoogle.TextColor = value;
                btnIdentifyLater.TextColor = value;
                btnFacebook.TextColor = value;
                btnAzure.TextColor = value;
                btnManual.TextColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverBackColorButtons
        {
            set
            {
                btnOK.HoverBackColor = value;
                btnCancel.HoverBackColor = value;
                btnGoogle.HoverBackColor = value;
                btnIdentifyLater.HoverBackColor = value;
                btnFacebook.HoverBackColor = value;
                btnAzure.HoverBackColor = value;
                btnManual.HoverBackColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverForeColorButtons
        {
            set
            {
                btnOK.HoverForeColor = value;
                btnCancel.HoverForeColor = value;
                btnGoogle.HoverForeColor = value;
                btnIdentifyLater.HoverForeColor = value;
                btnFacebook.HoverForeColor = value;
                btnAzure.HoverForeColor = value;
                btnManual.HoverForeColor = value;
            }
        }

        /// <summary>
        /// btnHelp shows only an icon, so it gets no font.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font ButtonsFont
        {
            set
            {
                btnOK.Font = value;
                btnCancel.Font = value;
                btnGoogle.Font = value;
                btnIdentifyLater.Font = value;
                btnFacebook.Font = value;
                btnAzure.Font = value;
                btnManual.Font = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font LabelsFont
        {
            set
            {
                titleLabel.Font = value;
            }
        }

        /// <summary>
        /// Ignored, because the form has no text inputs to apply a font to.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font TextFont
        {
            set
            {
            }
        }

        /// <summary>
        /// Writes the same HoverBackColor property as HoverBackColorButtons, so whichever of the
        /// two is assigned later wins.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverColor
        {
            set
            {
                btnOK.HoverBackColor = value;
                btnCancel.HoverBackColor = value;
                btnGoogle.HoverBackColor = value;
                btnIdentifyLater.HoverBackColor = value;
                btnFacebook.HoverBackColor = value;
                btnAzure.HoverBackColor = value;
                btnManual.HoverBackColor = value;
            }
        }

        /// <summary>
        /// These provider settings must be assigned before the form loads. Load reads the Google,
        /// Facebook and Azure IDs once to decide which buttons to show.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string GoogleClientID
        {
            get { return this._googleClientID; }
            set { this._googleClientID = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SecureString GoogleClientSecret
        {
            get { return this._googleClientSecret; }
            set { this._googleClientSecret = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string GoogleAuthorizationEndpoint
        {
            get { return this._googleAuthorizationEndpoint; }
            set { this._googleAuthorizationEndpoint = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FacebookAppId
        {
            get { return this._facebookAppId; }
            set { this._facebookAppId = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SecureString FacebookAppSecret
        {
            get { return this._facebookAppSecret; }
            set { this._facebookAppSecret = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FacebookOAuthRedirectUri
        {
            get { return this._facebookOAuthRedirectUri; }
            set { this._facebookOAuthRedirectUri = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AzureClientID
        {
            get { return this._azureClientID; }
            set { this._azureClientID = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AzureTenant
        {
            get { return this._azureTenant; }
            set { this._azureTenant = value; }
        }

        /// <summary>
        /// Set only by the sign-in handlers. Callers should read it after the dialog closes,
        /// together with DialogResult.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Verified
        {
            get { return this._verified; }
            set { this._verified = value; }
        }


        /// <summary>
        /// Stays empty after a failed or cancelled attempt, because ClearComponents empties it at
        /// the start of each attempt.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AuthorizationCode
        {
            get { return _authorizationCode; }
            set { _authorizationCode = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EAuthProvider AuthProvider
        {
            get { return _authProvider; }
            set { _authProvider = value; }
        }

        /// <summary>
        /// Exposes the token received from the provider that was last used.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AccessToken
        {
            get { return _auth; }
            set { _auth = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LastStatus
        {
            get { return _lastStatus; }
            set { _lastStatus = value; }
        }

        /// <summary>
        /// Hides each unavailable sign-in option and shrinks the form by 50 pixels for each one
        /// hidden, matching the 50-pixel height of the sign-in buttons. For example, with Facebook
        /// and Azure unset and both option flags on, two buttons hide and the height drops by 100,
        /// from 388 to 288 at 96 DPI.
        /// </summary>
        private void QlmAuthenticationFrm_Load(object sender, EventArgs e)
        {
            int buttonsHidden = 0;
            int BUTTON_OFFSET = 50;

            // Check for button availabilities
            if (string.IsNullOrEmpty(this._googleClientID))
            {
                btnGoogle.Visible = false;
                buttonsHidden += BUTTON_OFFSET;
            }

            if (string.IsNullOrEmpty(this._facebookAppId))
            {
                btnFacebook.Visible = false;
                buttonsHidden += BUTTON_OFFSET;
            }

            if (string.IsNullOrEmpty(this._azureClientID))
            {
                btnAzure.Visible = false;
                buttonsHidden += BUTTON_OFFSET;
            }

            // AuthenticationOptions is a flag set, so the basic and manual options can each be on
            // or off independently.
            if (!_wizardControl.AuthenticationOptions.HasFlag(EAuthenticationOptions.BasicAuthentication))
            {
                btnIdentifyLater.Visible = false;
                buttonsHidden += BUTTON_OFFSET;
            }

            if (!_wizardControl.AuthenticationOptions.HasFlag(EAuthenticationOptions.QlmAuthentication))
            {
                btnManual.Visible = false;
                buttonsHidden += BUTTON_OFFSET;
            }

            Height -= buttonsHidden;
        }

        /// <summary>
        /// Disposes the designer component container before the base form releases its own
        /// resources.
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
        /// Builds the layout: a title panel docked at the top, an OK/Cancel panel at the bottom,
        /// and a body panel that fills the rest with a three-column, seven-row table. The sign-in
        /// buttons sit in the middle column in rows 2 to 6. The body panel is added to Controls
        /// before the docked panels, so it is laid out last and fills the space between them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QlmAuthenticationFrm));
            this.btnOK = new QlmButton();
            this.btnCancel = new QlmButton();
            this.titleLabel = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.btnHelp = new QlmButton();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.tlMain = new System.Windows.Forms.TableLayoutPanel();
            this.btnManual = new QlmButton();
            this.btnAzure = new QlmButton();
            this.btnFacebook = new QlmButton();
            this.btnGoogle = new QlmButton();
            this.btnIdentifyLater = new QlmButton();
            this.bodyPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.btnOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnHelp)).BeginInit();
            this.pnlTitle.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.tlMain.SuspendLayout();
            this.bodyPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AllowFocus = false;
            this.btnOK.ActiveBackColor = QlmCommon.ThemeColors.BackButtonColor;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.btnOK.BackColor = QlmCommon.ThemeColors.BackButtonColor;
            this.btnOK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnOK.BorderColor = QlmCommon.ThemeColors.BorderColor;
            this.btnOK.BorderRadius = 20;
            this.btnOK.ButtonText = "OK";
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.DisabledBorderColor = QlmCommon.ThemeColors.BorderColor;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Font = new System.Drawing.Font("Palatino Linotype", 11F);
            this.btnOK.ForeColor = QlmCommon.ThemeColors.TextColor;
            this.btnOK.HighlightColor = System.Drawing.Color.Transparent;
            this.btnOK.IconActive = null;
            this.btnOK.IconDisabled = null;
            this.btnOK.IconHover = null;
            this.btnOK.IconPressed = null;
            this.btnOK.IconPaddingX = 0;
            this.btnOK.IconPaddingY = 0;
            this.btnOK.IconVisible = true;
            this.btnOK.IconRotation = 0D;
            this.btnOK.IconScale = true;
            this.btnOK.IconScalePercent = 50D;
            this.btnOK.Image = null;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.btnOK.IsSecondaryButton = false;
            this.btnOK.Location = new System.Drawing.Point(292, 5);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.NormalBackColor = QlmCommon.ThemeColors.BackButtonColor;
            this.btnOK.HoverBackColor = QlmCommon.ThemeColors.HoverColor;
            this.btnOK.HoverForeColor = QlmCommon.ThemeColors.TextColor;
            this.btnOK.ShowFocusRectangle = false;
            this.btnOK.Size = new System.Drawing.Size(94, 28);
            this.btnOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.TextColor = QlmCommon.ThemeColors.TextColor;
            this.btnOK.TextFont = new System.Drawing.Font("Palatino Linotype", 11F);
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.ZoomPadding = 0;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AllowFocus = false;
            this.btnCancel.ActiveBackColor = QlmCommon.ThemeColors.BackButtonColor;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.btnCancel.BackColor = QlmCommon.ThemeColors.BackButtonColor;
            this.btnCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnCancel.BorderColor = QlmCommon.ThemeColors.BorderColor;
            this.btnCancel.BorderRadius = 20;
            this.btnCancel.ButtonText = "Cancel";
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DisabledBorderColor = QlmCommon.ThemeColors.BorderColor;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Palatino Linotype", 11F);
            this.btnCancel.ForeColor = QlmCommon.ThemeColors.TextColor;
            this.btnCancel.HighlightColor = System.Drawing.Color.Transparent;
            this.btnCancel.IconActive = null;
            this.btnCancel.IconDisabled = null;
            this.btnCancel.IconHover = null;
            this.btnCancel.IconPressed = null;
            this.btnCancel.IconPaddingX = 0;
            this.btnCancel.IconPaddingY = 0;
            this.btnCancel.IconVisible = true;
            this.btnCancel.IconRotation = 0D;
            this.btnCancel.IconScale = true;
            this.btnCancel.IconScalePercent = 50D;
            this.btnCancel.Image = null;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.btnCancel.IsSecondaryButton = false;
            this.btnCancel.Location = new System.Drawing.Point(394, 5);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.NormalBackColor = QlmCommon.ThemeColors.BackButtonColor;
            this.btnCancel.HoverBackColor = QlmCommon.ThemeColors.HoverColor;
            this.btnCancel.HoverForeColor = QlmCommon.ThemeColors.TextColor;
            this.btnCancel.ShowFocusRectangle = false;
            this.btnCancel.Size = new System.Drawing.Size(94, 28);
            this.btnCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextColor = QlmCommon.ThemeColors.TextColor;
            this.btnCancel.TextFont = new System.Drawing.Font("Palatino Linotype", 11F);
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.ZoomPadding = 0;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // titleLabel
            // 
            this.titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.titleLabel.AutoSize = true;
            this.titleLabel.BackColor = System.Drawing.Color.Transparent;
            this.tlMain.SetColumnSpan(this.titleLabel, 3);
            this.titleLabel.Font = new System.Drawing.Font("Palatino Linotype", 11F);
            this.titleLabel.ForeColor = QlmCommon.ThemeColors.TitleColor;
            this.titleLabel.Location = new System.Drawing.Point(3, 2);
            this.titleLabel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.titleLabel.Name = "lblInstructions";
            this.titleLabel.Size = new System.Drawing.Size(495, 18);
            this.titleLabel.TabIndex = 1;
            this.titleLabel.Text = "";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Palatino Linotype", 12F);
            this.lblTitle.ForeColor = QlmCommon.ThemeColors.TextColor;
            this.lblTitle.Location = new System.Drawing.Point(6, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(138, 19);
            this.lblTitle.TabIndex = 58;
            this.lblTitle.Text = "QLM Premium Validation";
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.BackColor = System.Drawing.Color.Transparent;
            this.btnHelp.Icon = global::DorleNor.Properties.Resources.close_icon;
            this.btnHelp.Image = null;
            this.btnHelp.Location = new System.Drawing.Point(469, 4);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(32, 32);
            this.btnHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnHelp.TabIndex = 75;
            this.btnHelp.TabStop = false;
            this.btnHelp.ZoomPadding = 10;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = QlmCommon.ThemeColors.BackColor;
            this.pnlTitle.Controls.Add(this.btnHelp);
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(501, 38);
            this.pnlTitle.TabIndex = 76;
            // 
            // pnlButtons
            // 
            this.pnlButtons.BackColor = QlmCommon.ThemeColors.BackColor;
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 350);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(501, 38);
            this.pnlButtons.TabIndex = 78;
            // 
            // tlMain
            // 
            this.tlMain.AutoSize = true;
            this.tlMain.ColumnCount = 3;
            this.tlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 13.51351F));
            this.tlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 72.97298F));
            this.tlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 13.51351F));
            this.tlMain.Controls.Add(this.btnManual, 1, 2);
            this.tlMain.Controls.Add(this.btnAzure, 1, 6);
            this.tlMain.Controls.Add(this.btnFacebook, 1, 5);
            this.tlMain.Controls.Add(this.btnGoogle, 1, 4);
            this.tlMain.Controls.Add(this.titleLabel, 0, 0);
            this.tlMain.Controls.Add(this.btnIdentifyLater, 1, 3);
            this.tlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlMain.Font = new System.Drawing.Font("Palatino Linotype", 12F);
            this.tlMain.Location = new System.Drawing.Point(0, 0);
            this.tlMain.Name = "tlMain";
            this.tlMain.RowCount = 7;
            this.tlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tlMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 47F));
            this.tlMain.Size = new System.Drawing.Size(501, 312);
            this.tlMain.TabIndex = 80;
            // 
            // btnManual
            // 
            this.btnManual.BorderRadius = 45;
            this.btnManual.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnManual.Icon = global::DorleNor.Properties.Resources.qlm_logo;
            this.btnManual.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnManual.Location = new System.Drawing.Point(70, 35);
            this.btnManual.Name = "btnManual";
            this.btnManual.Size = new System.Drawing.Size(359, 50);
            this.btnManual.TabIndex = 27;
            this.btnManual.Text = "Alternate Accounts";
            this.btnManual.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnManual.UseVisualStyleBackColor = true;
            this.btnManual.Click += new System.EventHandler(this.btWebService_Click);
            // 
            // btnAzure
            // 
            this.btnAzure.BorderRadius = 45;
            this.btnAzure.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAzure.Icon = global::DorleNor.Properties.Resources.azuread_logo;
            this.btnAzure.Location = new System.Drawing.Point(70, 259);
            this.btnAzure.Name = "btnAzure";
            this.btnAzure.Size = new System.Drawing.Size(359, 50);
            this.btnAzure.TabIndex = 25;
            this.btnAzure.UseVisualStyleBackColor = true;
            this.btnAzure.Click += new System.EventHandler(this.btAzure_Click);
            // 
            // btnFacebook
            // 
            this.btnFacebook.BorderRadius = 45;
            this.btnFacebook.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnFacebook.Icon = global::DorleNor.Properties.Resources.facebook_logo;
            this.btnFacebook.Location = new System.Drawing.Point(70, 203);
            this.btnFacebook.Name = "btnFacebook";
            this.btnFacebook.Size = new System.Drawing.Size(359, 50);
            this.btnFacebook.TabIndex = 24;
            this.btnFacebook.UseVisualStyleBackColor = true;
            this.btnFacebook.Click += new System.EventHandler(this.Facebook_Click);
            // 
            // btnGoogle
            // 
            this.btnGoogle.BorderRadius = 45;
            this.btnGoogle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnGoogle.Icon = global::DorleNor.Properties.Resources.google_logo;
            this.btnGoogle.Location = new System.Drawing.Point(70, 147);
            this.btnGoogle.Name = "btnGoogle";
            this.btnGoogle.Size = new System.Drawing.Size(359, 50);
            this.btnGoogle.TabIndex = 23;
            this.btnGoogle.UseVisualStyleBackColor = true;
            this.btnGoogle.Click += new System.EventHandler(this.Google_Click);
            // 
            // btnIdentifyLater
            // 
            this.btnIdentifyLater.BorderRadius = 45;
            this.btnIdentifyLater.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnIdentifyLater.Icon = global::DorleNor.Properties.Resources.basic_logo;
            this.btnIdentifyLater.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnIdentifyLater.Location = new System.Drawing.Point(70, 91);
            this.btnIdentifyLater.Name = "btnIdentifyLater";
            this.btnIdentifyLater.Size = new System.Drawing.Size(359, 50);
            this.btnIdentifyLater.TabIndex = 21;
            this.btnIdentifyLater.Text = "Ignore and Enter Activation Code Later";
            this.btnIdentifyLater.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnIdentifyLater.UseVisualStyleBackColor = true;
            this.btnIdentifyLater.Click += new System.EventHandler(this.btIdentifyLater_Click);
            // 
            // bodyPanel
            // 
            this.bodyPanel.Controls.Add(this.tlMain);
            this.bodyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bodyPanel.Location = new System.Drawing.Point(0, 38);
            this.bodyPanel.Name = "pnlContent";
            this.bodyPanel.Size = new System.Drawing.Size(501, 312);
            this.bodyPanel.TabIndex = 81;
            // 
            // QlmAuthenticationFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(501, 388);
            this.Controls.Add(this.bodyPanel);
            this.Controls.Add(this.pnlTitle);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "QlmAuthenticationFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QLM Premium Validation";
            this.Load += new System.EventHandler(this.QlmAuthenticationFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnHelp)).EndInit();
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.tlMain.ResumeLayout(false);
            this.tlMain.PerformLayout();
            this.bodyPanel.ResumeLayout(false);
            this.bodyPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
