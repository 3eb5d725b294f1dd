/*
 * Shows a fixed-size dialog with a WebView2 browser that takes the user through Facebook's
 * token-based OAuth login. The constructor builds the login URL with the FacebookClient before it
 * creates the controls. When the form loads, the browser is sent to that URL. After each
 * navigation, the browser's current address is parsed as an OAuth callback. Once one parses, the
 * result is stored and DialogResult is set, which closes a modal dialog with OK on success or No
 * otherwise, so callers read FacebookOAuthResult after ShowDialog returns.
 */
using Facebook;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Dynamic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;


namespace QlmAuthentication.Facebook
{
    public class FacebookLoginDialog : Form
    {
        #region Private Vars;

        public readonly Uri _loginUrl;
        protected FacebookClient _fb;
        protected string facebookOAuthRedirectUri;
        private IContainer components;
        private WebView2 _webView2;
        /// <summary>
        /// Holds the parsed callback result; it is null until a callback address has been
        /// recognised.
        /// </summary>
        private FacebookOAuthResult _facebookOAuthResult;
        #endregion

        #region Constructors

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FacebookOAuthResult FacebookOAuthResult
        {
            get { return _facebookOAuthResult; }
            set { _facebookOAuthResult = value; }
        }

        public FacebookLoginDialog(String appId, String extendedPermissions, String facebookOAuthRedirectUri) : this(new FacebookClient(), appId, extendedPermissions, facebookOAuthRedirectUri)
        {
            _fb = new FacebookClient();
            this.facebookOAuthRedirectUri= facebookOAuthRedirectUri;
        }

        
        /// <summary>
        /// A null client or a blank app id throws before any URL is built; _loginUrl is readonly,
        /// so it is fixed here for the dialog's lifetime.
        /// </summary>
        public FacebookLoginDialog(FacebookClient fb, String appId, String extendedPermissions, String facebookOAuthRedirectUri)
        {
            if (fb == null)
                throw new ArgumentNullException("fb");

            if (String.IsNullOrWhiteSpace(appId))
                throw new ArgumentNullException("appId");

            _fb = fb;
            _loginUrl = GenerateLoginUrl(appId, extendedPermissions, facebookOAuthRedirectUri);
            InitializeComponent();
        }
        

        #endregion

        #region Private Methods

        
        /// <summary>
        /// Builds the query parameters in an ExpandoObject for GetLoginUrl, so it must run after
        /// _fb is assigned. An empty redirect URI falls back to Facebook's login-success page, and
        /// scope is sent only when the permissions are non-blank.
        /// </summary>
        private Uri GenerateLoginUrl(String appId, String extendedPermissions, String redirectUri)
        {
            dynamic parameters = new ExpandoObject();
            parameters.client_id = appId;
            if (String.IsNullOrEmpty(redirectUri))
            {
                redirectUri = "http://www.facebook.com/connect/login_success.html";
            }
            parameters.redirect_uri = redirectUri;
            // A token response type asks Facebook to return the access token directly in the
            // redirect address.
            parameters.response_type = "token";
            parameters.display = "popup";
            if (!String.IsNullOrWhiteSpace(extendedPermissions))
            {
                parameters.scope = extendedPermissions;
            }
            return _fb.GetLoginUrl(parameters);
        }

        /// <summary>
        /// Runs on the form's Load event despite its name; assigning Source starts navigation to
        /// the login URL.
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, EventArgs e)
        {
            _webView2.Source = _loginUrl;
        }

        public static async Task InitializeWebView2(WebView2 webView2Control)
        {
        }

        public static async Task InitializeWebView2_Old(WebView2 webView2Control)
        {
        }

        /// <summary>
        /// Pages before the redirect, such as the login form itself, fail to parse, so the result
        /// is reset to null and the dialog stays open.
        /// </summary>
        private void webView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            FacebookOAuthResult result;

            if (_fb.TryParseOAuthCallbackUrl(new Uri(_webView2.CoreWebView2.Source), out result))
            {
                FacebookOAuthResult = result;
                DialogResult = (FacebookOAuthResult.IsSuccess ? DialogResult.OK : DialogResult.No);
                return;
            }

            FacebookOAuthResult = null;
        }

        #endregion

        /// <summary>
        /// Designer components are released only on an explicit Dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._webView2 = new Microsoft.Web.WebView2.WinForms.WebView2();

            this.SuspendLayout();

            this._webView2.Dock = System.Windows.Forms.DockStyle.Fill;
            this._webView2.Location = new System.Drawing.Point(0, 0);
            this._webView2.MinimumSize = new System.Drawing.Size(20, 20);
            this._webView2.Size = new System.Drawing.Size(650, 627);
            this._webView2.TabIndex = 0;
            this._webView2.NavigationCompleted += webView2_NavigationCompleted;

            // 
            // FacebookLoginDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(650, 627);
            this.Controls.Add(this._webView2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FacebookLoginDialog";
            this.Text = "Facebook Login";
            this.Load += new System.EventHandler(this.webBrowser1_DocumentCompleted);

            this.ResumeLayout(false);
        }
    }
}
