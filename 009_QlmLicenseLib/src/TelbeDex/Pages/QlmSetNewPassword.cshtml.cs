/*
 * Runs the page where a user finishes a password reset by choosing a new password. OnGet takes the
 * reset code and user name from the query string, loads logo, theme, caption and captcha settings
 * from server properties, and hides the form when no code was given. OnPost reloads the same
 * settings, then checks the code, the captcha, an empty password, the confirmation match and the
 * UserManager password policy, in that order, before ProcessSetNewPassword decodes the code and
 * calls ResetPasswordAsync. Each handler calls ServerUtils.Initialize before it reads the caller
 * or any server property. Results reach the view only through ErrorMessage, SuccessMessage and the
 * Show flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Identity;
using System.Net.Http;
using System.Runtime.Loader;
using QlmCustomerSite;
using QlmLicenseLib;
using QlmServerUtils;
using ServerUtils = QlmCustomerSite.QlmCustomerSiteApp;
using EventType = QlmServerUtils.QlmApp.EventType;
using Microsoft.AspNetCore.WebUtilities;

namespace TelbeDex.Pages
{
    /// <summary>
    /// Antiforgery validation is switched off for this page, so OnPost accepts the form without an
    /// antiforgery token.
    /// </summary>
    [IgnoreAntiforgeryToken]
    public class QlmSetNewPasswordModel : PageModel
    {
        #region Members

        /// <summary>
        /// Source tag passed as the first argument of every LogEvent call in this class.
        /// </summary>
        private const string msClassName = "QlmSetNewPassword";

        private readonly IHttpContextAccessor msHttpContextAccessor;
        private readonly IWebHostEnvironment msWebHostEnvironment;
        /// <summary>
        /// Used to find the user, to run the password reset and to read the password options that
        /// ValidatePasswordAgainstDefault and GetUserFriendlyPasswordError apply.
        /// </summary>
        private readonly UserManager<QlmIdentityUser> msUserManager;

        /// <summary>
        /// Display defaults for the page; LoadProperties, LoadThemeSettings and
        /// LoadAppearanceSettings replace most of them on each request.
        /// </summary>
        private string msTitle = "Set New Password";
        private string msLogoUrl = "~/Images/qlm_logo.png";
        private string msThemeCssUrl = "~/themes/theme-purple.css";
        private string msLogoAlt = "QLM Logo";
        private string msLogoWidth = "64px";
        private string msLogoHeight = "64px";
        private string msLogoAlignment = "left";
        private string msTitleAlignment = "center";
        private string msPageCaption = "Enter your new password";
        private string msNewPasswordPlaceholder = "New Password";
        private string msConfirmNewPasswordPlaceholder = "Confirm New Password";
        private string msOkButtonText = "Ok";
        private string msErrorMessage = string.Empty;
        private string msSuccessMessage = string.Empty;
        /// <summary>
        /// Derived from RecaptchaSiteKey in LoadCaptchaSettings; when true, OnPost requires a
        /// verified captcha response.
        /// </summary>
        private bool mbShowCaptcha = false;
        /// <summary>
        /// Backing fields for the bound form values; they start empty, and model binding or OnGet
        /// fills them.
        /// </summary>
        private string msCode = string.Empty;
        private string msUserName = string.Empty;
        private string msNewPassword = string.Empty;
        private string msConfirmNewPassword = string.Empty;
        private string msRecaptchaResponse = string.Empty;
        private string msRecaptchaSiteKey = string.Empty;
        private string msRecaptchaPrivateKey = string.Empty;

        /// <summary>
        /// Layout flags that the view reads; ShowForm turns false when the link has no code or
        /// after a successful reset.
        /// </summary>
        private bool mbShowTitle = true;
        private bool mbShowLogo = true;
        private bool mbShowPoweredBy = true;
        private bool mbShowHeader = true;
        private bool mbShowForm = true;

        /// <summary>
        /// Built with each page model instance; OnGet sets its engine library to DotNet.
        /// </summary>
        private QlmLicense mrQlmLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

        #endregion Members

        #region Constructors

        public QlmSetNewPasswordModel(IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment, UserManager<QlmIdentityUser> userManager)
        {
            msHttpContextAccessor = httpContextAccessor;
            msWebHostEnvironment = webHostEnvironment;
            msUserManager = userManager;
            // Passes the accessor to the static ServerUtils helper, which the handlers then use
            // through Initialize, GetCaller and GetServerProperty.
            ServerUtils.ConfigureHttpContextAccessor(httpContextAccessor);
        }

        #endregion Constructors

        #region Page Model

        #region Parameters


        /// <summary>
        /// BindProperty binds on POST only, so OnGet assigns Code and UserName from its own
        /// parameters, and on POST they must come back in the submitted form for the reset to find
        /// the token and the user.
        /// </summary>
        [BindProperty]
        public string Code
        {
            get { return msCode; }
            set { msCode = value; }
        }

        [BindProperty]
        public string UserName
        {
            get { return msUserName; }
            set { msUserName = value; }
        }

        [BindProperty]
        public string NewPassword
        {
            get { return msNewPassword; }
            set { msNewPassword = value; }
        }

        [BindProperty]
        public string ConfirmNewPassword
        {
            get { return msConfirmNewPassword; }
            set { msConfirmNewPassword = value; }
        }

        /// <summary>
        /// Bound from the form field named g-recaptcha-response, the field the reCAPTCHA widget
        /// posts, not from a field named after the property.
        /// </summary>
        [BindProperty(Name = "g-recaptcha-response")]
        public string RecaptchaResponse
        {
            get { return msRecaptchaResponse; }
            set { msRecaptchaResponse = value; }
        }


        #endregion Parameters

        #region Properties

        /// <summary>
        /// Page title
        /// </summary>
        public string Title
        {
            get { return msTitle; }
            set { msTitle = value; }
        }

        /// <summary>
        /// Logo URL
        /// </summary>
        public string LogoUrl
        {
            get { return msLogoUrl; }
            set { msLogoUrl = value; }
        }

        /// <summary>
        /// Theme CSS URL for dynamic stylesheet switching
        /// </summary>
        public string ThemeCssUrl
        {
            get { return msThemeCssUrl; }
            set { msThemeCssUrl = value; }
        }

        /// <summary>
        /// Logo alt text
        /// </summary>
        public string LogoAlt
        {
            get { return msLogoAlt; }
            set { msLogoAlt = value; }
        }

        /// <summary>
        /// Logo width
        /// </summary>
        public string LogoWidth
        {
            get { return msLogoWidth; }
            set { msLogoWidth = value; }
        }

        /// <summary>
        /// Logo height
        /// </summary>
        public string LogoHeight
        {
            get { return msLogoHeight; }
            set { msLogoHeight = value; }
        }

        /// <summary>
        /// Logo alignment
        /// </summary>
        public string LogoAlignment
        {
            get { return msLogoAlignment; }
            set { msLogoAlignment = value; }
        }

        /// <summary>
        /// Title alignment
        /// </summary>
        public string TitleAlignment
        {
            get { return msTitleAlignment; }
            set { msTitleAlignment = value; }
        }

        /// <summary>
        /// Page caption
        /// </summary>
        public string PageCaption
        {
            get { return msPageCaption; }
            set { msPageCaption = value; }
        }

        /// <summary>
        /// New password placeholder text
        /// </summary>
        public string NewPasswordPlaceholder
        {
            get { return msNewPasswordPlaceholder; }
            set { msNewPasswordPlaceholder = value; }
        }

        /// <summary>
        /// Confirm new password placeholder text
        /// </summary>
        public string ConfirmNewPasswordPlaceholder
        {
            get { return msConfirmNewPasswordPlaceholder; }
            set { msConfirmNewPasswordPlaceholder = value; }
        }

        /// <summary>
        /// OK button text
        /// </summary>
        public string OkButtonText
        {
            get { return msOkButtonText; }
            set { msOkButtonText = value; }
        }

        /// <summary>
        /// Error message to display
        /// </summary>
        public string ErrorMessage
        {
            get { return msErrorMessage; }
            set { msErrorMessage = value; }
        }

        /// <summary>
        /// Success message to display
        /// </summary>
        public string SuccessMessage
        {
            get { return msSuccessMessage; }
            set { msSuccessMessage = value; }
        }

        /// <summary>
        /// Whether to show reCAPTCHA
        /// </summary>
        public bool ShowCaptcha
        {
            get { return mbShowCaptcha; }
            set { mbShowCaptcha = value; }
        }

        /// <summary>
        /// Google reCAPTCHA site key
        /// </summary>
        public string RecaptchaSiteKey
        {
            get { return msRecaptchaSiteKey; }
            set { msRecaptchaSiteKey = value; }
        }

        /// <summary>
        /// Google reCAPTCHA private key
        /// </summary>
        public string RecaptchaPrivateKey
        {
            // Sent as the secret field in ValidateRecaptcha; loaded from server properties on each
            // request.
            get { return msRecaptchaPrivateKey; }
            set { msRecaptchaPrivateKey = value; }
        }

        /// <summary>
        /// The show and hide flags are set only in OnGet; OnPost does not read the query flags, so
        /// a page rendered after a POST uses the field defaults, which are all true.
        /// </summary>
        public bool ShowTitle
        {
            get { return mbShowTitle; }
            set { mbShowTitle = value; }
        }

        public bool ShowLogo
        {
            get { return mbShowLogo; }
            set { mbShowLogo = value; }
        }

        public bool ShowPoweredBy
        {
            get { return mbShowPoweredBy; }
            set { mbShowPoweredBy = value; }
        }

        public bool ShowHeader
        {
            get { return mbShowHeader; }
            set { mbShowHeader = value; }
        }

        public bool ShowForm
        {
            get { return mbShowForm; }
            set { mbShowForm = value; }
        }

        #endregion Properties

        #region Event Functions

        /// <summary>
        /// Query parameters arrive as code, is_username and the three is_hide flags. A missing code
        /// still renders the page, with the form hidden and an error message in place of a
        /// redirect.
        /// </summary>
        public void OnGet(string code = null, string is_username = null, bool is_hide_title = false, bool is_hide_logo = false, bool is_hide_poweredBy = false)
        {
            string lsCaller = string.Empty;

            try
            {
                ServerUtils.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                lsCaller = ServerUtils.GetCaller();

                // Selects the DotNet engine on the QlmLicense instance created for this request.
                mrQlmLicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;

                // Load configuration from server properties
                LoadProperties();
                // LoadProperties and LoadThemeSettings each read the customerSiteTheme property
                // themselves; each loader catches its own exceptions and falls back to defaults.
                LoadThemeSettings();
                LoadAppearanceSettings();
                LoadCaptchaSettings();

                // Handle client-controlled show/hide flags
                ShowTitle = !is_hide_title;
                // The header is hidden only when both logo and title are hidden; for example,
                // is_hide_logo=true with is_hide_title=false leaves ShowHeader true.
                ShowLogo = !is_hide_logo;
                ShowPoweredBy = !is_hide_poweredBy;
                if (!ShowLogo && !ShowTitle)
                    ShowHeader = false;

                // Capture the reset code and username from query string
                Code = code;
                // The value may be a user name or an email address, because ProcessSetNewPassword
                // tries FindByNameAsync first and then FindByEmailAsync.
                UserName = is_username;

                // Covers both null and an empty code; the page renders with the form hidden and
                // this message shown.
                if (string.IsNullOrEmpty(code))
                {
                    ShowForm = false;
                    ErrorMessage = "This password reset link is invalid or has expired. Please request a new one.";
                }

                // Reached only when every step above succeeded; failures are logged by the catch
                // below instead.
                ServerUtils.LogEvent(msClassName, 5, EventType.Information, "OnGet", lsCaller, "Page loaded");
            }
            catch (Exception ex)
            {
                // The exception text is added to the message the user sees, and the form stays
                // visible.
                ErrorMessage = "An error occurred: " + ex.Message;
                ServerUtils.LogEvent(msClassName, 10, EventType.Error, "OnGet", lsCaller, ex.Message);
            }
        }

        /// <summary>
        /// Every path returns Page(), so the same view renders either ErrorMessage or
        /// SuccessMessage. Each check returns at its first failure, so the user sees one reason at
        /// a time, and the password is never submitted to the reset while an earlier check fails.
        /// </summary>
        public IActionResult OnPost()
        {
            string lsCaller = string.Empty;

            try
            {
                ServerUtils.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                lsCaller = ServerUtils.GetCaller();

                // A new page model instance serves each request, so the display settings and the
                // captcha flag are loaded again here before the view is rendered.
                LoadProperties();
                LoadThemeSettings();
                LoadAppearanceSettings();
                LoadCaptchaSettings();

                // On POST, Code holds the value the form posted back, not the value from the query
                // string.
                if (string.IsNullOrEmpty(Code))
                {
                    ShowForm = false;
                    ErrorMessage = "This password reset link is invalid or has expired. Please request a new one.";
                    return Page();
                }

                // Validate reCAPTCHA
                if (ShowCaptcha)
                {
                    // Null becomes empty, and ValidateRecaptcha rejects an empty response without
                    // calling the verification service.
                    string lsRecaptchaResponse = RecaptchaResponse?.Trim() ?? string.Empty;
                    if (!ValidateRecaptcha(lsRecaptchaResponse))
                    {
                        ErrorMessage = "Please complete the reCAPTCHA verification.";
                        return Page();
                    }
                }

                // Null fields become empty strings, so the comparisons below never see null.
                string lsNewPassword = NewPassword ?? string.Empty;
                string lsConfirmNewPassword = ConfirmNewPassword ?? string.Empty;

                if (string.IsNullOrEmpty(lsNewPassword))
                {
                    ErrorMessage = "Password cannot be empty.";
                    return Page();
                }

                // The comparison is ordinal and case-sensitive; "Secret1" and "secret1" do not
                // match.
                if (lsNewPassword != lsConfirmNewPassword)
                {
                    ErrorMessage = Resources.ResPasswordUpdatePasswordMismatch;
                    return Page();
                }

                // Validate against configured password policy
                string lsPasswordValidationError = ValidatePasswordAgainstDefault(lsNewPassword);
                // An empty string means the policy check passed; otherwise it holds every failed
                // rule joined by spaces, and this is shown before any reset is attempted.
                if (!string.IsNullOrEmpty(lsPasswordValidationError))
                {
                    ErrorMessage = lsPasswordValidationError;
                    return Page();
                }

                // Reset the user's password
                ProcessSetNewPassword(lsNewPassword, lsCaller);
            }
            catch (Exception ex)
            {
                ErrorMessage = "An error occurred: " + ex.Message;
                ServerUtils.LogEvent(msClassName, 15, EventType.Error, "OnPost", lsCaller, ex.Message);
            }

            // Reached after ProcessSetNewPassword, which has already set SuccessMessage or
            // ErrorMessage, and also after the catch above.
            return Page();
        }

        #endregion Event Functions

        #region Set New Password

        /// <summary>
        /// Resets the user's password using the Identity reset token.
        /// </summary>
        /// <param name="newPassword">New password</param>
        /// <param name="lsCaller">Caller for logging</param>
        private void ProcessSetNewPassword(string newPassword, string lsCaller)
        {
            // The token is Base64-UrlSafe encoded; decode it here to recover the raw Identity token.
            string lsDecodedToken;
            // Base64UrlDecode throws on text that is not valid Base64Url, and the catch turns that
            // into the same link-expired message used for a missing code.
            try
            {
                // Reverses a Base64Url encoding of the token's UTF-8 bytes, giving back the token
                // text that ResetPasswordAsync expects.
                lsDecodedToken = Encoding.UTF8.GetString(WebEncoders.Base64UrlDecode(Code));
            }
            catch
            {
                ServerUtils.LogEvent(msClassName, 20, EventType.Error, "ProcessSetNewPassword", lsCaller, "Failed to decode reset token.");
                ErrorMessage = "This password reset link is invalid or has expired. Please request a new one.";
                return;
            }

            // Look up the user by the username we carried in the reset URL.
            QlmIdentityUser user = null;
            // With no user name, user stays null and the method stops below with the link-expired
            // message. The lookups block on .Result.
            if (!string.IsNullOrEmpty(UserName))
            {
                user = msUserManager.FindByNameAsync(UserName).Result;
                if (user == null)
                    user = msUserManager.FindByEmailAsync(UserName).Result;
            }
            if (user == null)
            {
                ServerUtils.LogEvent(msClassName, 22, EventType.Error, "ProcessSetNewPassword", lsCaller, "User not found for reset: " + UserName);
                // A user who cannot be found gets the same message as a bad or expired token.
                ErrorMessage = "This password reset link is invalid or has expired. Please request a new one.";
                return;
            }

            // Identity checks the token against this user, runs its own password validators and
            // stores the new password only when all of them pass; it blocks on .Result.
            IdentityResult resetResult = msUserManager.ResetPasswordAsync(user, lsDecodedToken, newPassword).Result;

            if (resetResult.Succeeded)
            {
                ServerUtils.LogEvent(msClassName, 25, EventType.Information, "ProcessSetNewPassword", lsCaller, "Password set successfully for: " + user.UserName);
                SuccessMessage = Resources.ResPasswordUpdateSuccess;
                // Hiding the form and clearing both password fields keeps the rendered page from
                // offering or echoing the password after success.
                ShowForm = false;
                NewPassword = string.Empty;
                ConfirmNewPassword = string.Empty;
            }
            else
            {
                // All error descriptions are joined by single spaces for the log and for
                // GetUserFriendlyPasswordError.
                string lsErrors = string.Join(" ", resetResult.Errors.Select(e => e.Description));
                ServerUtils.LogEvent(msClassName, 30, EventType.Error, "ProcessSetNewPassword", lsCaller, "Failed to set password: " + lsErrors);

                // A dead token (reused, already-consumed, or from a previous Security Stamp) shows up as InvalidToken.
                // Surface that as "link expired" rather than a raw framework message.
                if (resetResult.Errors.Any(e => string.Equals(e.Code, "InvalidToken", StringComparison.OrdinalIgnoreCase)))
                    ErrorMessage = "This password reset link is invalid or has expired. Please request a new one.";
                else
                    ErrorMessage = GetUserFriendlyPasswordError(lsErrors);
            }
        }

        /// <summary>
        /// Validates the password against the configured password policy
        /// (via UserManager Identity options). Returns an empty
        /// string when valid, or a user-friendly message when invalid.
        /// </summary>
        private string ValidatePasswordAgainstDefault(string password)
        {
            // Applies the UserManager password options before the reset, so the user sees every
            // failed rule at once instead of the single message GetUserFriendlyPasswordError would
            // return. For example, with only RequiredLength=8 and RequireDigit=true set, "abc"
            // yields "Password must be at least 8 characters long. Password must contain at least
            // one digit (0-9)."
            List<string> errors = new List<string>();
            PasswordOptions opts = msUserManager.Options.Password;

            if (string.IsNullOrEmpty(password))
                return "Password cannot be empty.";

            if (password.Length < opts.RequiredLength)
                errors.Add($"Password must be at least {opts.RequiredLength} characters long.");

            if (opts.RequireDigit && !password.Any(char.IsDigit))
                errors.Add("Password must contain at least one digit (0-9).");

            if (opts.RequireLowercase && !password.Any(char.IsLower))
                errors.Add("Password must contain at least one lowercase letter (a-z).");

            if (opts.RequireUppercase && !password.Any(char.IsUpper))
                errors.Add("Password must contain at least one uppercase letter (A-Z).");

            // Any character that is neither a letter nor a digit satisfies the rule, including a
            // space; "abc1" fails and "abc 1" passes.
            if (opts.RequireNonAlphanumeric && password.All(char.IsLetterOrDigit))
                errors.Add("Password must contain at least one special character (!@#$%^&* etc.).");

            // Distinct counts characters case-sensitively; "aaaa" has 1 unique character and "aA"
            // has 2. A RequiredUniqueChars of 0 or 1 skips the check.
            if (opts.RequiredUniqueChars > 1 && password.Distinct().Count() < opts.RequiredUniqueChars)
                errors.Add($"Password must contain at least {opts.RequiredUniqueChars} unique characters.");

            // Rules are joined in a fixed order: length, digit, lowercase, uppercase, special
            // character, unique characters. An empty list gives an empty string, which OnPost
            // treats as valid.
            return string.Join(" ", errors);
        }

        /// <summary>
        /// Translates Identity password errors into user-friendly messages.
        /// </summary>
        private string GetUserFriendlyPasswordError(string errors)
        {
            // Returns one message even when several errors are present. The first keyword that
            // matches decides the result, so text that mentions both a digit and an uppercase
            // letter yields only the digit message.
            if (string.IsNullOrEmpty(errors))
                return Resources.ResPasswordUpdateFailed;

            // Matching runs on a lowercase copy, so the keyword checks below ignore case.
            string lsLower = errors.ToLowerInvariant();

            if (lsLower.Contains("too short") || lsLower.Contains("minimum length"))
                return $"Password must be at least {msUserManager.Options.Password.RequiredLength} characters long.";

            if (lsLower.Contains("digit") || lsLower.Contains("number"))
                return "Password must contain at least one digit (0-9).";

            if (lsLower.Contains("lowercase"))
                return "Password must contain at least one lowercase letter (a-z).";

            if (lsLower.Contains("uppercase"))
                return "Password must contain at least one uppercase letter (A-Z).";

            if (lsLower.Contains("non-alphanumeric") || lsLower.Contains("special character"))
                return "Password must contain at least one special character (!@#$%^&* etc.).";

            if (lsLower.Contains("unique"))
                return "Password must contain more unique characters.";

            // Text that matches no keyword is returned unchanged, so the user sees the joined
            // Identity descriptions.
            return errors;
        }

        /// <summary>
        /// Validates the reCAPTCHA response with Google's API.
        /// </summary>
        private bool ValidateRecaptcha(string response)
        {
            // An empty response fails at once, with no request sent.
            if (string.IsNullOrEmpty(response))
                return false;

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // Form fields for the verification request; remoteip is sent as empty when the
                    // connection has no remote address.
                    var parameters = new Dictionary<string, string>
                    {
                        { "secret", RecaptchaPrivateKey },
                        { "response", response },
                        { "remoteip", HttpContext.Connection.RemoteIpAddress?.ToString() ?? string.Empty }
                    };

                    FormUrlEncodedContent content = new FormUrlEncodedContent(parameters);
                    // The verification URL comes from application settings; the call and the read
                    // of the reply block on .Result.
                    HttpResponseMessage apiResponse = client.PostAsync(QlmWebService.Properties.Settings.Default.recaptchaVerifyUrl, content).Result;
                    string jsonResponse = apiResponse.Content.ReadAsStringAsync().Result;

                    // Success is found by searching the reply text for the success flag set to
                    // true, with either no space or one space after the colon; any other layout
                    // counts as failure.
                    bool success = jsonResponse.Contains("\"success\": true") || jsonResponse.Contains("\"success\":true");
                    ServerUtils.LogEvent(msClassName, 40, EventType.Information, "ValidateRecaptcha",
                        ServerUtils.GetCaller(), $"reCAPTCHA validation result: {success}");
                    return success;
                }
            }
            catch (Exception ex)
            {
                ServerUtils.LogEvent(msClassName, 45, EventType.Error, "ValidateRecaptcha", ServerUtils.GetCaller(), ex.Message);
                // A network or parsing error counts as a failed check, so OnPost shows the
                // complete-the-reCAPTCHA message.
                return false;
            }
        }

        #endregion Set New Password

        #region Utility Functions

        /// <summary>
        /// Load captcha settings from server properties.
        /// </summary>
        private void LoadCaptchaSettings()
        {
            try
            {
                // The site key alone decides whether the captcha is shown; a missing private key
                // does not hide it, and an exception hides it.
                RecaptchaSiteKey = ServerUtils.GetServerProperty("authentication", "googleReCaptchaPublicKey", string.Empty);
                RecaptchaPrivateKey = ServerUtils.GetServerProperty("authentication", "googleRecaptchaPrivateKey", string.Empty);
                ShowCaptcha = !string.IsNullOrEmpty(RecaptchaSiteKey);
            }
            catch
            {
                ShowCaptcha = false;
            }
        }

        /// <summary>
        /// Load page properties from server properties or use defaults.
        /// </summary>
        private void LoadProperties()
        {
            try
            {
                // The logo URL comes from the stored logo and the default logo of the configured
                // theme; GetLogoUrl receives both.
                string lsStoredLogo = ServerUtils.GetServerProperty("customerSite", "customerSiteLogo", string.Empty);
                string lsThemeName = ServerUtils.GetServerProperty("customerSite", "customerSiteTheme", string.Empty);
                string lsThemeDefaultLogo = ServerUtils.GetDefaultLogoForTheme(lsThemeName);
                LogoUrl = ServerUtils.GetLogoUrl(lsStoredLogo, lsThemeDefaultLogo);
                LogoWidth = ServerUtils.GetServerProperty("customerSite", "customerSiteLogoWidth", "64px");
                LogoHeight = ServerUtils.GetServerProperty("customerSite", "customerSiteLogoHeight", "64px");
                LogoAlignment = ServerUtils.GetServerProperty("customerSite", "customerSiteLogoAlignment", "left");
                TitleAlignment = ServerUtils.GetServerProperty("customerSite", "customerSiteTitleAlignment", "center");
            }
            catch
            {
                // If any property read fails, all five values reset to the built-in defaults
                // together, even those already read.
                LogoUrl = ServerUtils.GetImagePath("/Images/qlm_logo.png");
                LogoWidth = "64px";
                LogoHeight = "64px";
                LogoAlignment = "left";
                TitleAlignment = "center";
            }
        }

        /// <summary>
        /// Load theme settings from server properties.
        /// </summary>
        private void LoadThemeSettings()
        {
            try
            {
                // A theme name that normalizes to empty uses custom.css; otherwise GetThemeCssUrl
                // receives the name with "purple" as its second argument.
                string lsThemeName = ServerUtils.NormalizeThemeName(ServerUtils.GetServerProperty("customerSite", "customerSiteTheme", string.Empty));
                ThemeCssUrl = string.IsNullOrEmpty(lsThemeName)
                    ? ServerUtils.GetImagePath("/custom.css")
                    : ServerUtils.GetThemeCssUrl(lsThemeName, "purple");
            }
            catch
            {
                ThemeCssUrl = ServerUtils.GetImagePath("/custom.css");
            }
        }

        /// <summary>
        /// Load appearance settings from server properties or use localized/fallback defaults.
        /// </summary>
        private void LoadAppearanceSettings()
        {
            try
            {
                // The flag defaults to the application setting useLocalizedCaptions when the
                // server property is not set.
                if (ServerUtils.GetServerProperty("customerSite", "customerSiteUseLocalizedCaptions", QlmWebService.Properties.Settings.Default.useLocalizedCaptions))
                {
                    try
                    {
                        // The localized path sets only the placeholders and the button text; Title
                        // and PageCaption keep their field defaults.
                        NewPasswordPlaceholder = Resources.ResPasswordUpdateNewPassword;
                        ConfirmNewPasswordPlaceholder = Resources.ResPasswordUpdateConfirmNewPassword;
                        OkButtonText = Resources.ButtonOk;
                    }
                    catch
                    {
                        // If any resource fails to load, every caption falls back to the defaults
                        // together, so localized and default text are never mixed.
                        SetDefaultAppearanceSettings();
                    }
                }
                else
                {
                    SetDefaultAppearanceSettings();
                }
            }
            catch
            {
                SetDefaultAppearanceSettings();
            }
        }

        /// <summary>
        /// Set default appearance settings.
        /// </summary>
        private void SetDefaultAppearanceSettings()
        {
            // The only place that resets Title and PageCaption; the values match the field
            // initializers.
            Title = "Set New Password";
            PageCaption = "Enter your new password";
            NewPasswordPlaceholder = "New Password";
            ConfirmNewPasswordPlaceholder = "Confirm New Password";
            OkButtonText = "Ok";
        }

        #endregion Utility Functions

        #endregion Page Model
    }
}
