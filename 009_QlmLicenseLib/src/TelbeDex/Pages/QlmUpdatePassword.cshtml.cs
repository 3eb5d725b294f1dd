/*
 * Backs a Razor page where a user changes a password by entering an email, the old password and
 * the new password twice, with an optional reCAPTCHA check. GET and POST both call
 * QlmCustomerSiteApp.Initialize on the current request first. They then load logo, theme, caption
 * and reCAPTCHA settings from server properties into fields the view reads. POST checks the
 * captcha when a site key is configured and compares the two new passwords. ProcessPasswordUpdate
 * then finds the user by name or email, checks the new password against UserManager's
 * PasswordOptions and calls QlmUserAccountsMgr.ChangeAspUserPassword. Each outcome lands in
 * ErrorMessage or SuccessMessage, and POST always returns the same page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using QlmCustomerSite;
using QlmLicenseLib;
using QlmServerUtils;
using QlmWebService.Properties;

namespace TelbeDex.Pages
{
    [IgnoreAntiforgeryToken]
    public class QlmUpdatePasswordModel : PageModel
    {
        /// <summary>
        /// Passed as the module name to every LogEvent call here; each call site also passes its
        /// own distinct number (5, 10, 15 through 45), so a log entry points back to one place in
        /// this class.
        /// </summary>
        private const string kModule = "QlmUpdatePassword";
        
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IWebHostEnvironment _webHostEnvironment;
        /// <summary>
        /// _userManager, _signInManager and _serviceProvider go together into
        /// QlmIdentityUserManager; _userManager also supplies the PasswordOptions that
        /// ValidatePasswordPolicy and ParseIdentityErrorMessage read.
        /// </summary>
        private readonly UserManager<QlmIdentityUser> _userManager;
        private readonly SignInManager<QlmIdentityUser> _signInManager;
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// Set only by LoadRecaptchaSettings, to true when a site key is configured; OnPost checks
        /// the captcha only when this is true.
        /// </summary>
        private bool mbShowCaptcha = false;
        private string mEmailAddress = string.Empty;
        private string mPreviousPassword = string.Empty;
        private string mNewPassword = string.Empty;
        private string mConfirmNewPassword = string.Empty;
        private string mRecaptchaResponse = string.Empty;
        /// <summary>
        /// These caption defaults are overwritten on every request by LoadLocalizedCaptions, either
        /// with resources or with LoadFallbackCaptions, which uses the same literals.
        /// </summary>
        private string mTitle = "Password Update";
        /// <summary>
        /// Overwritten by LoadCustomerSiteConfig and LoadThemeSettings on each request; their catch
        /// paths build fallback paths through GetImagePath instead of using these literals.
        /// </summary>
        private string mLogoUrl = "~/Images/qlm_logo.png";
        private string mThemeCssUrl = "~/themes/theme-purple.css";
        private string mLogoAlt = "QLM Logo";
        private string mLogoWidth = "64px";
        private string mLogoHeight = "64px";
        private string mLogoAlignment = "left";
        private string mTitleAlignment = "center";
        private string mPageCaption = "Update your password";
        private string mEmailAddressPlaceholder = "Email address";
        private string mPreviousPasswordPlaceholder = "Previous Password";
        private string mNewPasswordPlaceholder = "New Password";
        private string mConfirmNewPasswordPlaceholder = "Confirm New Password";
        private string mOkButtonText = "Ok";
        /// <summary>
        /// Both messages start empty for each request; ErrorMessage is set on every failure path,
        /// and SuccessMessage only after ChangeAspUserPassword reports success.
        /// </summary>
        private string mErrorMessage = string.Empty;
        private string mSuccessMessage = string.Empty;
        private string mRecaptchaSiteKey = string.Empty;
        /// <summary>
        /// Filled by LoadRecaptchaSettings and sent as the "secret" form value in
        /// ValidateRecaptcha.
        /// </summary>
        private string mRecaptchaPrivateKey = string.Empty;
        private bool mbShowTitle = true;
        private bool mbShowLogo = true;
        private bool mbShowPoweredBy = true;
        /// <summary>
        /// Only ever set to false, when both logo and title are hidden; a page model is created per
        /// request, so it starts true again on the next one.
        /// </summary>
        private bool mbShowHeader = true;
        private string mUserName = string.Empty;
        private string mEmailFrom = string.Empty;

        /// <summary>
        /// OnGet sets its engine library to DotNet; OnPost does not touch it.
        /// </summary>
        private QlmLicense moLic = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

        public QlmUpdatePasswordModel(IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment, UserManager<QlmIdentityUser> userManager, SignInManager<QlmIdentityUser> signInManager, IServiceProvider serviceProvider)
        {
            // The constructor runs for each request, because Razor Pages create a new page model
            // every time.
            _httpContextAccessor = httpContextAccessor;
            _webHostEnvironment = webHostEnvironment;
            _userManager = userManager;
            _signInManager = signInManager;
            _serviceProvider = serviceProvider;
            
            // The accessor is handed to QlmCustomerSiteApp on every construction, before any
            // handler calls Initialize.
            QlmCustomerSiteApp.ConfigureHttpContextAccessor(httpContextAccessor);
        }

        // EmailAddress
        [BindProperty]
        public string EmailAddress
        {
            // BindProperty without SupportsGet binds only on POST, so on GET this stays empty
            // unless OnGet copies is_username into it.
            get { return mEmailAddress; }
            set { mEmailAddress = value; }
        }

        // PreviousPassword
        [BindProperty]
        public string PreviousPassword
        {
            // Passed on untrimmed as ua.PreviousPassword; unlike the email, its spaces are kept.
            get { return mPreviousPassword; }
            set { mPreviousPassword = value; }
        }

        // NewPassword
        [BindProperty]
        public string NewPassword
        {
            // Not trimmed, so leading or trailing spaces count toward length and satisfy the
            // non-alphanumeric rule.
            get { return mNewPassword; }
            set { mNewPassword = value; }
        }

        // ConfirmNewPassword
        [BindProperty]
        public string ConfirmNewPassword
        {
            get { return mConfirmNewPassword; }
            set { mConfirmNewPassword = value; }
        }

        // RecaptchaResponse
        [BindProperty(Name = "g-recaptcha-response")]
        public string RecaptchaResponse
        {
            // Bound from the form field that the reCAPTCHA widget posts; OnPost trims it, and an
            // empty value fails the check without a network call.
            get { return mRecaptchaResponse; }
            set { mRecaptchaResponse = value; }
        }

        // Title
        public string Title
        {
            // The display properties from here on are not bound; the Load methods fill them on
            // each request and the page only reads them.
            get { return mTitle; }
            set { mTitle = value; }
        }

        // LogoUrl
        public string LogoUrl
        {
            get { return mLogoUrl; }
            set { mLogoUrl = value; }
        }

        // ThemeCssUrl
        public string ThemeCssUrl
        {
            get { return mThemeCssUrl; }
            set { mThemeCssUrl = value; }
        }

        // LogoAlt
        public string LogoAlt
        {
            get { return mLogoAlt; }
            set { mLogoAlt = value; }
        }

        // LogoWidth
        public string LogoWidth
        {
            get { return mLogoWidth; }
            set { mLogoWidth = value; }
        }

        // LogoHeight
        public string LogoHeight
        {
            get { return mLogoHeight; }
            set { mLogoHeight = value; }
        }

        // LogoAlignment
        public string LogoAlignment
        {
            get { return mLogoAlignment; }
            set { mLogoAlignment = value; }
        }

        // TitleAlignment
        public string TitleAlignment
        {
            get { return mTitleAlignment; }
            set { mTitleAlignment = value; }
        }

        // PageCaption
        public string PageCaption
        {
            get { return mPageCaption; }
            set { mPageCaption = value; }
        }

        // EmailAddressPlaceholder
        public string EmailAddressPlaceholder
        {
            get { return mEmailAddressPlaceholder; }
            set { mEmailAddressPlaceholder = value; }
        }

        // PreviousPasswordPlaceholder
        public string PreviousPasswordPlaceholder
        {
            get { return mPreviousPasswordPlaceholder; }
            set { mPreviousPasswordPlaceholder = value; }
        }

        // NewPasswordPlaceholder
        public string NewPasswordPlaceholder
        {
            get { return mNewPasswordPlaceholder; }
            set { mNewPasswordPlaceholder = value; }
        }

        // ConfirmNewPasswordPlaceholder
        public string ConfirmNewPasswordPlaceholder
        {
            get { return this.mConfirmNewPasswordPlaceholder; }
            set { this.mConfirmNewPasswordPlaceholder = value; }
        }

        // OkButtonText
        public string OkButtonText
        {
            get { return this.mOkButtonText; }
            set { this.mOkButtonText = value; }
        }

        // ErrorMessage
        public string ErrorMessage
        {
            get { return this.mErrorMessage; }
            set { this.mErrorMessage = value; }
        }

        // SuccessMessage
        public string SuccessMessage
        {
            get { return this.mSuccessMessage; }
            set { this.mSuccessMessage = value; }
        }

        // ShowCaptcha
        public bool ShowCaptcha
        {
            // Decides both whether the widget is shown and whether OnPost calls ValidateRecaptcha.
            get { return this.mbShowCaptcha; }
            set { this.mbShowCaptcha = value; }
        }

        // RecaptchaSiteKey
        public string RecaptchaSiteKey
        {
            get { return this.mRecaptchaSiteKey; }
            set { this.mRecaptchaSiteKey = value; }
        }

        // RecaptchaPrivateKey
        public string RecaptchaPrivateKey
        {
            get { return this.mRecaptchaPrivateKey; }
            set { this.mRecaptchaPrivateKey = value; }
        }

        // ShowTitle
        public bool ShowTitle
        {
            get { return this.mbShowTitle; }
            set { this.mbShowTitle = value; }
        }

        // ShowLogo
        public bool ShowLogo
        {
            get { return this.mbShowLogo; }
            set { this.mbShowLogo = value; }
        }

        // ShowPoweredBy
        public bool ShowPoweredBy
        {
            get { return this.mbShowPoweredBy; }
            set { this.mbShowPoweredBy = value; }
        }

        // ShowHeader
        public bool ShowHeader
        {
            // False only when both ShowLogo and ShowTitle are false.
            get { return this.mbShowHeader; }
            set { this.mbShowHeader = value; }
        }

        // OnGet
        public void OnGet(string is_username = null, string is_emailfrom = null, bool is_hide_title = false, bool is_hide_logo = false, bool is_hide_poweredBy = false)
        {
            // Starts empty so that the catch block can still log if Initialize throws before
            // GetCaller runs.
            string caller = string.Empty;

            try
            {
                // Runs before every other QlmCustomerSiteApp call in this handler; OnPost repeats
                // the same sequence because each request gets a fresh model.
                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                caller = QlmCustomerSiteApp.GetCaller();
                moLic.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;

                // Each loader wraps its server-property reads in its own try/catch and falls back
                // to defaults, so a bad setting in one leaves the others intact.
                LoadCustomerSiteConfig();
                LoadThemeSettings();
                LoadLocalizedCaptions();
                LoadRecaptchaSettings();
                
                // These values come only from the query string. A POST builds a new model: it reads
                // the display flags again, and the user name and sender start empty.
                mUserName = is_username;
                mEmailFrom = is_emailfrom;
                ShowTitle = !is_hide_title;
                ShowLogo = !is_hide_logo;
                ShowPoweredBy = !is_hide_poweredBy;
                // For example, is_hide_logo=true with is_hide_title=false still shows the header,
                // now with the title only.
                if (!ShowLogo && !ShowTitle) { ShowHeader = false; }

                // Prefills the email box only when a user name was given; a null or empty value
                // leaves it blank.
                if (!string.IsNullOrEmpty(is_username))
                {
                    EmailAddress = is_username;
                }

                QlmCustomerSiteApp.LogEvent(kModule, 5, QlmApp.EventType.Information, "OnGet", caller, "Page loaded");
            }
            catch (Exception ex)
            {
                // OnGet returns void, so the page still renders and shows this message with the
                // default or partly loaded captions.
                ErrorMessage = "An error occurred: " + ex.Message;
                QlmCustomerSiteApp.LogEvent(kModule, 10, QlmApp.EventType.Error, "OnGet", caller, ex.Message);
            }
        }

        // OnPost
        public IActionResult OnPost(bool is_hide_title = false, bool is_hide_logo = false, bool is_hide_poweredBy = false)
        {
            // Starts empty so the catch can log even if Initialize itself throws.
            string caller = string.Empty;

            try
            {
                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                caller = QlmCustomerSiteApp.GetCaller();
                LoadCustomerSiteConfig();
                LoadThemeSettings();
                LoadLocalizedCaptions();
                LoadRecaptchaSettings();
                // The hide flags are handler parameters taken from this request, so the posted
                // page keeps the header layout only if the request carries them again.
                ShowTitle = !is_hide_title;
                ShowLogo = !is_hide_logo;
                ShowPoweredBy = !is_hide_poweredBy;
                if (!ShowLogo && !ShowTitle) { ShowHeader = false; }
                
                // The captcha is checked before any field, so a failed captcha stops the request
                // before a user lookup or password check.
                if (ShowCaptcha)
                {
                    // A missing response becomes an empty string, which ValidateRecaptcha rejects
                    // at once.
                    string recaptchaResponse = RecaptchaResponse?.Trim() ?? string.Empty;
                    if (!ValidateRecaptcha(recaptchaResponse))
                    {
                        ErrorMessage = "Please complete the reCAPTCHA verification.";
                        return Page();
                    }
                }

                string email = EmailAddress?.Trim() ?? string.Empty;
                string previousPassword = PreviousPassword ?? string.Empty;
                string newPassword = NewPassword ?? string.Empty;
                string confirmPassword = ConfirmNewPassword ?? string.Empty;

                // Ordinal comparison, so case and spaces matter. Two empty values pass here and,
                // if the user is found, are then rejected by ValidatePasswordPolicy with "Password
                // cannot be empty."
                if (newPassword != confirmPassword)
                {
                    ErrorMessage = Resources.ResPasswordUpdatePasswordMismatch;
                    return Page();
                }

                // ProcessPasswordUpdate sets the messages itself and catches its own exceptions,
                // so control falls through to the final Page().
                ProcessPasswordUpdate(email, previousPassword, newPassword);
            }
            catch (Exception ex)
            {
                ErrorMessage = "An error occurred: " + ex.Message;
                QlmCustomerSiteApp.LogEvent(kModule, 15, QlmApp.EventType.Error, "OnPost", caller, ex.Message);
            }

            // Every path returns the same page rather than redirecting; the outcome is shown only
            // through ErrorMessage or SuccessMessage.
            return Page();
        }

        // ProcessPasswordUpdate
        private void ProcessPasswordUpdate(string email, string previousPassword, string newPassword)
        {
            string caller = QlmCustomerSiteApp.GetCaller();

            try
            {
                QlmCustomerSiteApp.LogEvent(kModule, 20, QlmApp.EventType.Information, "ProcessPasswordUpdate", caller, "Processing password update for: " + email);

                // A new wrapper is built for each update from the injected identity services.
                QlmIdentityUserManager userMgr = new QlmIdentityUserManager(_userManager, _signInManager, _serviceProvider);

                // These default to the typed email and are replaced by the stored user's values
                // once the user is found.
                string userName = email;
                string userEmail = email;

                // The input is tried first as a user name and then as an email address; both
                // lookups wait synchronously on .Result.
                QlmIdentityUser user = userMgr.GetUserAsync(email).Result;
                
                if (user == null)
                {
                    user = userMgr.FindUserByEmailAsync(email).Result;
                }

                // An unknown user gets the same generic failure text as other failures; the reason
                // appears only in the log.
                if (user == null)
                {
                    QlmCustomerSiteApp.LogEvent(kModule, 22, QlmApp.EventType.Error, "ProcessPasswordUpdate", caller, "User not found: " + email);
                    ErrorMessage = Resources.ResPasswordUpdateFailed;
                    return;
                }

                // Stored values win, and a null UserName or Email falls back to the typed address.
                userName = user.UserName ?? email;
                userEmail = user.Email ?? email;

                // Validate new password against Identity password options
                string passwordError = ValidatePasswordPolicy(newPassword);
                // The policy check runs after the lookup, so an unknown user sees the generic
                // failure even when the new password is also weak.
                if (!string.IsNullOrEmpty(passwordError))
                {
                    QlmCustomerSiteApp.LogEvent(kModule, 23, QlmApp.EventType.Error, "ProcessPasswordUpdate", caller, "Password validation failed: " + passwordError);
                    ErrorMessage = passwordError;
                    return;
                }

                // A fresh accounts manager is created for each update from the app context, the
                // logging level and the same identity wrapper.
                QlmUserAccountsMgr accountsMgr = new QlmUserAccountsMgr(QlmCustomerSiteApp.GetContext(), -1, QlmCustomerSiteApp.LoggingLevel, userMgr);

                // The account object carries both passwords; ChangeAspUserPassword reports failure
                // through its bool result and the ref string.
                QlmUserAccount ua = new QlmUserAccount();
                ua.PreviousPassword = previousPassword;
                ua.Password = newPassword;
                ua.Email = userEmail;
                ua.UserName = userName;

                string updateError = string.Empty;
                // updateError stays empty unless the call fills it, and an empty value is replaced
                // below with the generic message.
                bool bSuccess = accountsMgr.ChangeAspUserPassword(ua, ref updateError);

                if (bSuccess)
                {
                    QlmCustomerSiteApp.LogEvent(kModule, 25, QlmApp.EventType.Information, "ProcessPasswordUpdate", caller, "Password updated successfully for: " + userName);
                    SuccessMessage = Resources.ResPasswordUpdateSuccess;
                    
                    // Clear the form (the posted values too: the form's fields show them first)
                    ModelState.Clear();
                    EmailAddress = string.Empty;
                    PreviousPassword = string.Empty;
                    NewPassword = string.Empty;
                    ConfirmNewPassword = string.Empty;
                }
                else
                {
                    QlmCustomerSiteApp.LogEvent(kModule, 30, QlmApp.EventType.Error, "ProcessPasswordUpdate", caller, "Failed to update password: " + updateError);
                    
                    // Parse Identity error message for user-friendly display
                    if (string.IsNullOrEmpty(updateError))
                    {
                        updateError = Resources.ResPasswordUpdateFailed;
                    }
                    else
                    {
                        // Known Identity phrasings are mapped to fixed sentences, and anything
                        // else is shown as returned.
                        updateError = ParseIdentityErrorMessage(updateError);
                    }
                    
                    ErrorMessage = updateError;
                }
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(kModule, 35, QlmApp.EventType.Error, "ProcessPasswordUpdate", caller, ex.Message);
                // Any exception here, including from the synchronous lookups, yields the generic
                // message; the detail goes only to the log.
                ErrorMessage = Resources.ResPasswordUpdateFailed;
            }
        }

        // ValidatePasswordPolicy
        private string ValidatePasswordPolicy(string password)
        {
            // All failed rules are gathered and joined with spaces. For example, with only length
            // 6 and the digit rule on, "abc" yields "Password must be at least 6 characters long.
            // Password must contain at least one digit (0-9)."
            List<string> errors = new List<string>();
            PasswordOptions options = _userManager.Options.Password;

            // An empty password returns this single message before any rule is checked.
            if (string.IsNullOrEmpty(password))
            {
                return "Password cannot be empty.";
            }

            // Length counts UTF-16 code units, so a character outside the BMP counts as two.
            if (password.Length < options.RequiredLength)
            {
                errors.Add($"Password must be at least {options.RequiredLength} characters long.");
            }

            if (options.RequireDigit)
            {
                // char.IsDigit also accepts other Unicode decimal digits, not only 0-9.
                if (!password.Any(char.IsDigit))
                {
                    errors.Add("Password must contain at least one digit (0-9).");
                }
            }

            if (options.RequireLowercase)
            {
                if (!password.Any(char.IsLower))
                {
                    errors.Add("Password must contain at least one lowercase letter (a-z).");
                }
            }

            if (options.RequireUppercase)
            {
                if (!password.Any(char.IsUpper))
                {
                    errors.Add("Password must contain at least one uppercase letter (A-Z).");
                }
            }

            if (options.RequireNonAlphanumeric)
            {
                // Any character that is neither letter nor digit counts, including a space: "Abc
                // 123" passes this rule.
                if (password.All(char.IsLetterOrDigit))
                {
                    errors.Add("Password must contain at least one special character (!@#$%^&* etc.).");
                }
            }

            // A limit of 1 is skipped because any non-empty password meets it; Distinct is
            // case-sensitive, so "aaAA11" has 3 unique characters.
            if (options.RequiredUniqueChars > 1)
            {
                if (password.Distinct().Count() < options.RequiredUniqueChars)
                {
                    errors.Add($"Password must contain at least {options.RequiredUniqueChars} unique characters.");
                }
            }

            // An empty list joins to an empty string, which ProcessPasswordUpdate treats as
            // passing.
            return string.Join(" ", errors);
        }

        // ParseIdentityErrorMessage
        private string ParseIdentityErrorMessage(string errorMessage)
        {
            // A null or empty error falls back to the generic failure text.
            if (string.IsNullOrEmpty(errorMessage))
            {
                return Resources.ResPasswordUpdateFailed;
            }

            // Lowercased once so that every Contains check below ignores case.
            string lowerError = errorMessage.ToLowerInvariant();

            // Common Identity error patterns
            if (lowerError.Contains("incorrect password") || lowerError.Contains("password mismatch") || lowerError.Contains("wrong password"))
            {
                return "The current password is incorrect.";
            }

            if (lowerError.Contains("too short") || lowerError.Contains("minimum length"))
            {
                // The length in this message comes from the current options, not from the Identity
                // message.
                return $"Password must be at least {_userManager.Options.Password.RequiredLength} characters long.";
            }

            if (lowerError.Contains("digit") || lowerError.Contains("number"))
            {
                return "Password must contain at least one digit (0-9).";
            }

            if (lowerError.Contains("lowercase"))
            {
                return "Password must contain at least one lowercase letter (a-z).";
            }

            if (lowerError.Contains("uppercase"))
            {
                return "Password must contain at least one uppercase letter (A-Z).";
            }

            if (lowerError.Contains("non-alphanumeric") || lowerError.Contains("special character"))
            {
                return "Password must contain at least one special character (!@#$%^&* etc.).";
            }

            if (lowerError.Contains("unique"))
            {
                return "Password must contain more unique characters.";
            }

            // Return the original error if we cannot parse it
            return errorMessage;
        }

        // ValidateRecaptcha
        private bool ValidateRecaptcha(string response)
        {
            // An empty token fails without contacting the verification service.
            if (string.IsNullOrEmpty(response))
            {
                return false;
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // The secret key, the user's token and the client IP are posted as form fields
                    // to the URL in the app's settings.
                    Dictionary<string, string> values = new Dictionary<string, string>
                    {
                        { "secret", RecaptchaPrivateKey },
                        { "response", response },
                        { "remoteip", HttpContext.Connection.RemoteIpAddress?.ToString() ?? string.Empty }
                    };

                    FormUrlEncodedContent content = new FormUrlEncodedContent(values);
                    // Both the post and the body read wait synchronously on .Result.
                    HttpResponseMessage httpResponse = client.PostAsync(QlmWebService.Properties.Settings.Default.recaptchaVerifyUrl, content).Result;
                    string responseString = httpResponse.Content.ReadAsStringAsync().Result;

                    // Success is found by substring search for the two spacings shown; any other
                    // body counts as a failure.
                    bool bSuccess = responseString.Contains("\"success\": true") || responseString.Contains("\"success\":true");
                    QlmCustomerSiteApp.LogEvent(kModule, 40, QlmApp.EventType.Information, "ValidateRecaptcha", QlmCustomerSiteApp.GetCaller(), $"reCAPTCHA validation result: {bSuccess}");
                    return bSuccess;
                }
            }
            catch (Exception ex)
            {
                // A network error or any other exception counts as a failed check, so the user
                // sees the reCAPTCHA prompt message.
                QlmCustomerSiteApp.LogEvent(kModule, 45, QlmApp.EventType.Error, "ValidateRecaptcha", QlmCustomerSiteApp.GetCaller(), ex.Message);
                return false;
            }
        }

        // LoadRecaptchaSettings
        private void LoadRecaptchaSettings()
        {
            try
            {
                // Both keys come from the "authentication" section and default to empty strings.
                RecaptchaSiteKey = QlmCustomerSiteApp.GetServerProperty("authentication", "googleReCaptchaPublicKey", "");
                RecaptchaPrivateKey = QlmCustomerSiteApp.GetServerProperty("authentication", "googleRecaptchaPrivateKey", "");
                // Only the site key decides whether the captcha is shown; the private key is not
                // checked here.
                ShowCaptcha = !string.IsNullOrEmpty(RecaptchaSiteKey);
            }
            catch
            {
                // If reading the settings throws, the captcha is switched off for this request.
                ShowCaptcha = false;
            }
        }

        // LoadCustomerSiteConfig
        private void LoadCustomerSiteConfig()
        {
            try
            {
                // The configured logo and the theme's default logo are both handed to GetLogoUrl,
                // which picks the URL.
                string logoSetting = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogo", string.Empty);
                string themeName = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty);
                string defaultLogo = QlmCustomerSiteApp.GetDefaultLogoForTheme(themeName);
                LogoUrl = QlmCustomerSiteApp.GetLogoUrl(logoSetting, defaultLogo);
                // The defaults match the field initializers, so a missing setting looks like an
                // unconfigured site.
                LogoWidth = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoWidth", "64px");
                LogoHeight = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoHeight", "64px");
                LogoAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoAlignment", "left");
                TitleAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTitleAlignment", "center");
            }
            catch
            {
                // Any failure above resets every logo value, including ones already read
                // successfully.
                LogoUrl = QlmCustomerSiteApp.GetImagePath("/Images/qlm_logo.png");
                LogoWidth = "64px";
                LogoHeight = "64px";
                LogoAlignment = "left";
                TitleAlignment = "center";
            }
        }

        // LoadThemeSettings
        private void LoadThemeSettings()
        {
            try
            {
                // An empty normalized theme name selects custom.css; any other name goes to
                // GetThemeCssUrl with "purple" as its second argument.
                string theme = QlmCustomerSiteApp.NormalizeThemeName(QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty));
                ThemeCssUrl = string.IsNullOrEmpty(theme) ? QlmCustomerSiteApp.GetImagePath("/custom.css") : QlmCustomerSiteApp.GetThemeCssUrl(theme, "purple");
            }
            catch
            {
                // If the theme lookup throws, the page uses the same custom.css path as an empty
                // theme.
                ThemeCssUrl = QlmCustomerSiteApp.GetImagePath("/custom.css");
            }
        }

        // LoadLocalizedCaptions
        private void LoadLocalizedCaptions()
        {
            try
            {
                // The per-site setting wins, and the app setting is used as its default.
                bool useLocalizedCaptions = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteUseLocalizedCaptions", Settings.Default.useLocalizedCaptions);
                if (useLocalizedCaptions)
                {
                    // The inner try means a failed resource lookup still ends in complete English
                    // captions rather than a partial set.
                    try
                    {
                        Title = Resources.ResPasswordUpdateTitle;
                        PageCaption = Resources.ResPasswordUpdateCaption;
                        EmailAddressPlaceholder = Resources.LabelEmailAddress;
                        PreviousPasswordPlaceholder = Resources.ResPasswordUpdatePreviousPassword;
                        NewPasswordPlaceholder = Resources.ResPasswordUpdateNewPassword;
                        ConfirmNewPasswordPlaceholder = Resources.ResPasswordUpdateConfirmNewPassword;
                        OkButtonText = Resources.ButtonOk;
                    }
                    catch
                    {
                        LoadFallbackCaptions();
                    }
                }
                else
                {
                    LoadFallbackCaptions();
                }
            }
            catch
            {
                LoadFallbackCaptions();
            }
        }

        // LoadFallbackCaptions
        private void LoadFallbackCaptions()
        {
            // The literals match the field initializers, so a fallback page looks the same as one
            // before any captions load.
            Title = "Password Update";
            PageCaption = "Update your password";
            EmailAddressPlaceholder = "Email address";
            PreviousPasswordPlaceholder = "Previous Password";
            NewPasswordPlaceholder = "New Password";
            ConfirmNewPasswordPlaceholder = "Confirm New Password";
            OkButtonText = "Ok";
        }
    }
}
