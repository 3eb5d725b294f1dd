/*
 * Serves a password recovery page. A GET renders the form with branding, theme, language and
 * captcha settings. A POST takes a user name or email, resolves the account, creates an ASP.NET
 * Identity reset token and emails a link to the QlmSetNewPassword page. Both handlers run the same
 * setup sequence first: Initialize, then branding, theme stylesheet, language, localized captions
 * and captcha configuration. Accounts are looked up through direct AspNetUsers queries and then
 * the Identity UserManager, and every not-found outcome shows the same neutral text as a sent
 * email, while session keys "CaptchaValidated" and "QlmLanguage" carry state between requests.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using QlmCustomerSite;
using QlmLicenseLib;
using QlmServerUtils;
using QlmWebService.Properties;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using EventType = QlmServerUtils.QlmApp.EventType;

namespace TelbeDex.Pages
{
    [IgnoreAntiforgeryToken]
    public class QlmResetPasswordModel : PageModel
    {
        /// <summary>
        /// Source tag passed to every LogEvent call made from this page.
        /// </summary>
        private const string c_LOGGING_HEADER = "QlmResetPassword";

        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly IWebHostEnvironment webHostEnvironment;
        private readonly UserManager<QlmIdentityUser> userManager;

        /// <summary>
        /// Built with fixed arguments; OnGet sets its engine library to DotNet.
        /// </summary>
        private QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
        /// <summary>
        /// Backing field for ShowCaptcha, set by LoadCaptchaConfiguration and cleared in OnPost
        /// once the captcha passes.
        /// </summary>
        private bool showCaptcha = false;
        /// <summary>
        /// Holds the is_emailfrom sender override. Razor page models are created per request, so
        /// OnGet's assignment is not seen by OnPost, which reads the query string again.
        /// </summary>
        private string emailFrom = string.Empty;
        /// <summary>
        /// Set from is_username in OnGet; OnPost works with a local variable of the same name
        /// instead.
        /// </summary>
        private string userName = string.Empty;

        /// <summary>
        /// Bound on post, but LoadCurrentLanguage overwrites it from the query, the session or "en"
        /// in both handlers.
        /// </summary>
        [BindProperty]
        public string SelectedLanguage { get; set; } = "en";

        /// <summary>
        /// The only posted input the reset logic uses; OnPost trims it and treats it as an email
        /// when IsValidEmail matches, otherwise as a user name.
        /// </summary>
        [BindProperty]
        public string UserNameOrEmail { get; set; } = string.Empty;

        /// <summary>
        /// Binds the g-recaptcha-response form field that the reCAPTCHA widget adds;
        /// ValidateRecaptcha sends it to the verify endpoint.
        /// </summary>
        [BindProperty(Name = "g-recaptcha-response")]
        public string RecaptchaResponse { get; set; } = string.Empty;

        /// <summary>
        /// These caption and layout defaults are replaced by LoadBranding, LoadThemeStylesheet and
        /// LoadLocalizedText from server settings or resources.
        /// </summary>
        public string Title { get; set; } = "Password Recovery";
        public string LogoUrl { get; set; } = "~/Images/qlm_logo.png";
        public string ThemeCssUrl { get; set; } = "~/themes/theme-purple.css";
        public string LogoAlt { get; set; } = "QLM Logo";
        public string LogoWidth { get; set; } = "64px";
        public string LogoHeight { get; set; } = "64px";
        public string LogoAlignment { get; set; } = "left";
        public string TitleAlignment { get; set; } = "center";
        public string PageCaption { get; set; } = "Enter your user name or email:";
        public string UserNameOrEmailPlaceholder { get; set; } = string.Empty;
        public string SubmitButtonText { get; set; } = "Submit";
        public string ErrorMessage { get; set; } = string.Empty;
        public string SuccessMessage { get; set; } = string.Empty;
        /// <summary>
        /// True only when captcha is enabled, not yet passed in this session, and a site key is
        /// configured.
        /// </summary>
        public bool ShowCaptcha { get { return showCaptcha; } set { showCaptcha = value; } }
        public string RecaptchaSiteKey { get; set; } = string.Empty;
        /// <summary>
        /// Secret sent with each verify request; it is read only when the captcha is to be shown.
        /// </summary>
        public string RecaptchaPrivateKey { get; set; } = string.Empty;
        public bool HideTitle { get; set; } = false;
        public bool HideLogo { get; set; } = false;
        public bool HidePoweredBy { get; set; } = false;
        /// <summary>
        /// Both handlers derive this as HideLogo &amp;&amp; HideTitle, so the header is dropped
        /// only when both are hidden; hiding the title alone keeps the header.
        /// </summary>
        public bool HideHeader { get; set; } = false;

        /// <summary>
        /// Services come from dependency injection; the accessor is also handed to
        /// QlmCustomerSiteApp's static configuration.
        /// </summary>
        public QlmResetPasswordModel(IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment, UserManager<QlmIdentityUser> userManager)
        {
            this.httpContextAccessor = httpContextAccessor;
            this.webHostEnvironment = webHostEnvironment;
            this.userManager = userManager;
            QlmCustomerSiteApp.ConfigureHttpContextAccessor(httpContextAccessor);
        }

        /// <summary>
        /// Query values bind by parameter name, so ?is_language=de&amp;is_hide_logo=true selects
        /// German and hides only the logo. Any exception during setup is shown on the page and
        /// logged instead of failing the request.
        /// </summary>
        public void OnGet(
            string? is_language = null,
            string? is_username = null,
            string? is_emailfrom = null,
            bool is_hide_title = false,
            bool is_hide_logo = false,
            bool is_hide_poweredBy = false)
        {
            // Declared outside the try so the catch can log it; it stays empty if Initialize
            // throws.
            string caller = string.Empty;
            try
            {
                // Runs before GetCaller and every Load step, in the same order as in OnPost.
                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                caller = QlmCustomerSiteApp.GetCaller();
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;

                LoadBranding();
                LoadThemeStylesheet();
                // A query value takes precedence over the language stored in session.
                LoadCurrentLanguage(is_language);
                LoadLocalizedText();
                LoadCaptchaConfiguration();

                // Null when the query has no is_emailfrom.
                emailFrom = is_emailfrom;
                userName = is_username;
                HideTitle = is_hide_title;
                HideLogo = is_hide_logo;
                HidePoweredBy = is_hide_poweredBy;
                HideHeader = HideLogo && HideTitle;

                // Prefills the input; a missing or empty is_username leaves the default empty
                // string.
                if (!string.IsNullOrEmpty(is_username))
                {
                    UserNameOrEmail = is_username;
                }

                QlmCustomerSiteApp.LogEvent(
                    c_LOGGING_HEADER, 5, EventType.Information,
                    "OnGet", caller, "Page loaded");
            }
            catch (Exception ex)
            {
                SetErrorMessage("An error occurred: " + ex.Message);
                QlmCustomerSiteApp.LogEvent(
                    c_LOGGING_HEADER, 10, EventType.Error,
                    "OnGet", caller, ex.Message);
            }
        }

        /// <summary>
        /// Validates the input and captcha, resolves user name and email, creates the Identity
        /// token, builds the set-password link, fills the email template and sends it. Every early
        /// exit re-renders the page. Exceptions, including those rethrown by SendPassword, end in
        /// the generic error message.
        /// </summary>
        public IActionResult OnPost()
        {
            // Declared outside the try so the catch can log it.
            string caller = string.Empty;
            try
            {
                // Layout options are read from the request's query string, not from bound form
                // fields, so they apply to a post only if its URL still carries them.
                string? is_language = HttpContext.Request.Query["is_language"];
                this.emailFrom = HttpContext.Request.Query["is_emailfrom"];
                // A missing or non-boolean value leaves the out variable false, so
                // is_hide_title=yes keeps the title visible.
                bool.TryParse(HttpContext.Request.Query["is_hide_title"], out bool is_hide_title);
                bool.TryParse(HttpContext.Request.Query["is_hide_logo"], out bool is_hide_logo);
                bool.TryParse(HttpContext.Request.Query["is_hide_poweredBy"], out bool is_hide_poweredBy);
                HideTitle = is_hide_title;
                HideLogo = is_hide_logo;
                HidePoweredBy = is_hide_poweredBy;
                HideHeader = HideLogo && HideTitle;

                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                caller = QlmCustomerSiteApp.GetCaller();
                LoadBranding();
                LoadThemeStylesheet();
                LoadCurrentLanguage(is_language);
                LoadLocalizedText();
                LoadCaptchaConfiguration();
                // Clearing model state makes tag helpers render the model's current property
                // values rather than the posted ones, and drops binding errors before the checks
                // below.
                ModelState.Clear();

                // Trimming makes input of only spaces count as empty.
                string inputValue = UserNameOrEmail?.Trim() ?? string.Empty;

                // Validate that something was entered
                if (string.IsNullOrEmpty(inputValue))
                {
                    // Field-level marker shown next to the input; the page is re-rendered without
                    // any lookup.
                    ModelState.AddModelError("UserNameOrEmail", "*");
                    return Page();
                }

                // Validate captcha
                if (ShowCaptcha)
                {
                    // Returns true when captcha is disabled in settings; otherwise it reads the
                    // session flag.
                    bool skipCaptcha = IsCaptchaAlreadyValidated();
                    if (!skipCaptcha)
                    {
                        if (!ValidateRecaptcha(RecaptchaResponse ?? string.Empty))
                        {
                            SetErrorMessage(Resources.CaptchaInvalid ?? "The Captcha validation failed. Please try again.");
                            return Page();
                        }
                    }

                    // Stores success in session so that IsCaptchaAlreadyValidated, and through it
                    // LoadCaptchaConfiguration, skip the captcha on later requests in this
                    // session.
                    HttpContext.Session.SetString("CaptchaValidated", "true");
                    // Hides the widget on the page that is re-rendered after this post.
                    ShowCaptcha = false;
                }

                // Determine if input is an email or username, and resolve the username
                string userName = inputValue;
                string emailAddress = string.Empty;

                // The regex needs non-space text, an '@', then text containing a dot; input with
                // no '@' or no dot after it takes the user-name route.
                if (IsValidEmail(inputValue))
                {
                    // Input is an email address
                    emailAddress = userName;
                    // Looks up the Email column; an empty result covers both no match and a
                    // database error.
                    string foundUserName = GetUserNameByEmail(inputValue);
                    if (!string.IsNullOrEmpty(foundUserName))
                    {
                        userName = foundUserName;
                    }
                    else
                    {
                        // Email not found in database - show generic success message (don't reveal if account exists)
                        SuccessMessage = GetResetRequestedMessage();
                        return Page();
                    }
                }
                else
                {
                    // Input is a username, look up the associated email address
                    emailAddress = GetEmailByUserName(inputValue);
                }

                // If no email address is associated with this user, show generic success message
                if (string.IsNullOrEmpty(emailAddress))
                {
                    SuccessMessage = GetResetRequestedMessage();
                    return Page();
                }

                // Generate a one-time password reset token
                QlmIdentityUser? user = userManager.FindByNameAsync(userName).Result;
                if (user == null)
                {
                    // Try by email if username lookup failed
                    user = userManager.FindByEmailAsync(emailAddress).Result;
                }

                if (user == null)
                {
                    // Don't reveal that the user does not exist
                    SuccessMessage = GetResetRequestedMessage();
                    return Page();
                }

                // Generate a secure, one-time password reset token from ASP.NET Identity
                string token = userManager.GeneratePasswordResetTokenAsync(user).Result;

                // Encode the token for safe URL usage
                string encodedToken = Microsoft.AspNetCore.WebUtilities.WebEncoders.Base64UrlEncode(Encoding.UTF8.GetBytes(token));
                // Prefers the user name stored on the Identity record over the text that was
                // typed.
                string actualUserName = user.UserName ?? userName;

                // Build the QlmSetNewPassword URL where the user will set their new password
                HttpRequest request = HttpContext.Request;
                // Scheme, host and path base come from the current request, so an app served under
                // a path base keeps that prefix before /QlmSetNewPassword.
                string baseUrl = $"{request.Scheme}://{request.Host}{request.PathBase}";
                // The token and the user name are each URL-encoded into the code and is_username
                // query values.
                string setPasswordUrl = $"{baseUrl}/QlmSetNewPassword" +
                    $"?code={WebUtility.UrlEncode(encodedToken)}" +
                    $"&is_username={WebUtility.UrlEncode(actualUserName)}";

                // Use the email template for sending the password, with the one-time set password link
                var userRegistration = new QlmUserRegistration(null);
                // InitializeValues is called with the current request before EmailFrom and
                // EmailSubject are read from it.
                userRegistration.InitializeValues(HttpContext.Request, false);

                // This local shadows the field: it uses the is_emailfrom query value if given,
                // otherwise the registration's configured sender.
                string emailFrom = this.emailFrom ?? string.Empty;
                if (string.IsNullOrEmpty(emailFrom))
                {
                    emailFrom = userRegistration.EmailFrom;
                }

                string emailSubject = userRegistration.EmailSubject;
                // An empty configured subject falls back to a fixed English subject.
                if (string.IsNullOrEmpty(emailSubject))
                {
                    emailSubject = "Reset your password";
                }

                // Load the email body template and replace the placeholders
                string bodyTemplate = GetResetPasswordEmailBodyTemplate();
                // string.Replace is case-sensitive, so only %UserName% and %Email% in exactly this
                // case are filled; the URL placeholders use ReplaceString with an ignore-case
                // comparison.
                bodyTemplate = bodyTemplate.Replace("%UserName%", actualUserName);
                bodyTemplate = bodyTemplate.Replace("%Email%", emailAddress);
                bodyTemplate = IsUtils.IsMiscPT.ReplaceString(bodyTemplate, "%SetPasswordUrl%", setPasswordUrl, StringComparison.InvariantCultureIgnoreCase);
                bodyTemplate = IsUtils.IsMiscPT.ReplaceString(bodyTemplate, "%ResetPasswordUrl%", setPasswordUrl, StringComparison.InvariantCultureIgnoreCase);

                // SendPassword sets SuccessMessage or ErrorMessage itself, and the final return
                // renders the page.
                SendPassword(emailAddress, emailFrom, emailSubject, bodyTemplate, true, setPasswordUrl);
            }
            catch (Exception ex)
            {
                SetErrorMessage("An error occurred: " + ex.Message);
                QlmCustomerSiteApp.LogEvent(
                    c_LOGGING_HEADER, 15, EventType.Error,
                    "OnPost", caller, ex.Message);
            }

            return Page();
        }

        /// <summary>
        /// Returns true when captcha is switched off in settings, so callers treat it as passed.
        /// When captcha is enabled, only a session value that bool.Parse reads as true counts, such
        /// as "true" or "True". A missing or unparsable value gives false.
        /// </summary>
        private bool IsCaptchaAlreadyValidated()
        {
            bool result = false;

            if (Settings.Default.enableCaptcha)
            {
                string? captchaValidated = HttpContext.Session.GetString("CaptchaValidated");
                if (!string.IsNullOrEmpty(captchaValidated))
                {
                    try
                    {
                        result = bool.Parse(captchaValidated);
                    }
                    catch
                    {
                        // Ignore cast errors
                    }
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Checks only the shape of the text: a value with two '@' signs still passes if a dot
        /// follows the second one, because \S also matches '@'.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(email, @"^\S+@\S+\.\S+$");
        }

        /// <summary>
        /// An empty response returns false without contacting the service. Otherwise the secret,
        /// the response and the client IP (empty when unknown) are sent as a form-encoded POST to
        /// the URL in recaptchaVerifyUrl.
        /// </summary>
        private bool ValidateRecaptcha(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return false;
            }

            try
            {
                using HttpClient client = new HttpClient();

                var parameters = new Dictionary<string, string>
                {
                    { "secret", RecaptchaPrivateKey },
                    { "response", response },
                    { "remoteip", HttpContext.Connection.RemoteIpAddress?.ToString() ?? string.Empty }
                };

                var content = new FormUrlEncodedContent(parameters);
                var result = client.PostAsync(QlmWebService.Properties.Settings.Default.recaptchaVerifyUrl, content).Result;
                var stringResult = result.Content.ReadAsStringAsync().Result;
                // The reply is not parsed as JSON; success is detected by substring, accepting
                // "success": true with or without the space, and any other spacing counts as
                // failure.
                bool isSuccess = stringResult.Contains("\"success\": true")
                              || stringResult.Contains("\"success\":true");

                QlmCustomerSiteApp.LogEvent(c_LOGGING_HEADER, 22, EventType.Information, "ValidateRecaptcha",
                    QlmCustomerSiteApp.GetCaller(), $"reCAPTCHA validation result: {isSuccess}");

                return isSuccess;
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(c_LOGGING_HEADER, 23, EventType.Error, "ValidateRecaptcha",
                    QlmCustomerSiteApp.GetCaller(), ex.Message);
                // Network, timeout and read failures count as a failed captcha after being logged.
                return false;
            }
        }

        /// <summary>
        /// Shows the widget only when captcha is enabled, the session has not already passed it,
        /// and a site key is configured. For example, captcha enabled with an empty site key leaves
        /// the widget hidden. Any exception also hides it.
        /// </summary>
        private void LoadCaptchaConfiguration()
        {
            try
            {
                bool enableCaptcha = Settings.Default.enableCaptcha;
                if (enableCaptcha)
                {
                    bool skipCaptcha = IsCaptchaAlreadyValidated();
                    ShowCaptcha = !skipCaptcha;

                    if (ShowCaptcha)
                    {
                        RecaptchaSiteKey = QlmCustomerSiteApp.GetServerProperty(
                            "authentication",
                            "googleReCaptchaPublicKey",
                            string.Empty);
                        RecaptchaPrivateKey = QlmCustomerSiteApp.GetServerProperty(
                            "authentication",
                            "googleRecaptchaPrivateKey",
                            string.Empty);

                        if (string.IsNullOrEmpty(RecaptchaSiteKey))
                        {
                            ShowCaptcha = false;
                        }
                    }
                }
                else
                {
                    ShowCaptcha = false;
                }
            }
            catch
            {
                ShowCaptcha = false;
            }
        }

        /// <summary>
        /// Sends the already-filled body to emailRecipient and sets the page message from the
        /// outcome. The registration's own EmailFrom is kept, and emailFrom fills it only when it
        /// is empty; both are then passed to SendEmail. Exceptions are logged and rethrown to
        /// OnPost's catch.
        /// </summary>
        public void SendPassword(string emailRecipient, string emailFrom, string subject,
            string body, bool isBodyHtml, string setPasswordUrl)
        {
            try
            {
                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), c_LOGGING_HEADER, QlmCustomerSiteApp.LoggingLevel, 10,
                    QlmEventType.Information, "SendPassword", string.Empty, "*** Start ***");

                var userRegistration = new QlmUserRegistration(null);
                userRegistration.InitializeValues(HttpContext.Request, false);

                if (string.IsNullOrEmpty(userRegistration.EmailFrom))
                {
                    userRegistration.EmailFrom = emailFrom;
                }

                // An empty recipient skips sending and shows the no-email resource text.
                if (!string.IsNullOrEmpty(emailRecipient))
                {
                    // The template already contains the %SetPasswordUrl% placeholder.
                    // Replace it with the one-time set-password URL from ASP.NET Identity.
                    QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), c_LOGGING_HEADER, QlmCustomerSiteApp.LoggingLevel, 25,
                        QlmEventType.Information, "SendPassword", string.Empty,
                        string.Format("Replacing %SetPasswordUrl%/%UpdatePasswordUrl% with the one-time reset link."));

                    // %UpdatePasswordUrl% is filled only here; the other two placeholders were
                    // already replaced in OnPost.
                    body = IsUtils.IsMiscPT.ReplaceString(body, "%SetPasswordUrl%", setPasswordUrl, StringComparison.InvariantCultureIgnoreCase);
                    body = IsUtils.IsMiscPT.ReplaceString(body, "%UpdatePasswordUrl%", setPasswordUrl, StringComparison.InvariantCultureIgnoreCase);
                    body = IsUtils.IsMiscPT.ReplaceString(body, "%ResetPasswordUrl%", setPasswordUrl, StringComparison.InvariantCultureIgnoreCase);

                    if (userRegistration.SendEmail(HttpContext, userRegistration.EmailFrom, emailFrom,
                                                      emailRecipient, subject, body, isBodyHtml, out string message))
                    {
                        // Same text as the not-found paths, so a sent email and an unknown account
                        // look alike on the page.
                        SuccessMessage = GetResetRequestedMessage();
                    }
                    else
                    {
                        // Shows whatever SendEmail reported through its out parameter.
                        SetErrorMessage(message);
                    }
                }
                else
                {
                    SetErrorMessage(Resources.ResPasswordRecoveryNoEmailSpecified);
                }
            }
            catch (Exception ex)
            {
                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), c_LOGGING_HEADER, QlmCustomerSiteApp.LoggingLevel, 20,
                    QlmEventType.Error, "SendPassword", string.Empty, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Retrieves the username associated with a given email address from the database
        /// </summary>
        private string GetUserNameByEmail(string emailAddress)
        {
            try
            {
                using (DbConnection connection = QlmCustomerSiteApp.GetConnection())
                using (DbCommand command = connection.CreateCommand())
                {
                    // The address is bound as a command parameter rather than concatenated into
                    // the SQL text.
                    command.CommandText = "SELECT UserName FROM AspNetUsers WHERE Email = @Email";
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@Email";
                    parameter.Value = emailAddress;
                    command.Parameters.Add(parameter);
                    object? result = ZallaTra.ZallaTraFactory.ExecuteScalar(command);
                    // A null scalar, meaning no matching row, becomes an empty string, which
                    // OnPost treats as not found.
                    return result?.ToString() ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as not found, so the caller shows the neutral
                // message.
                QlmCustomerSiteApp.LogEvent(c_LOGGING_HEADER, 46, EventType.Error,
                    "GetUserNameByEmail", QlmCustomerSiteApp.GetCaller(), ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Retrieves the email address associated with a given username from the database
        /// </summary>
        private string GetEmailByUserName(string userName)
        {
            try
            {
                using (DbConnection connection = QlmCustomerSiteApp.GetConnection())
                using (DbCommand command = connection.CreateCommand())
                {
                    // The user name is bound as a parameter; an empty return covers no row, a null
                    // Email column and any exception.
                    command.CommandText = "SELECT Email FROM AspNetUsers WHERE UserName = @UserName";
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@UserName";
                    parameter.Value = userName;
                    command.Parameters.Add(parameter);
                    object? result = ZallaTra.ZallaTraFactory.ExecuteScalar(command);
                    return result?.ToString() ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(c_LOGGING_HEADER, 47, EventType.Error,
                    "GetEmailByUserName", QlmCustomerSiteApp.GetCaller(), ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Looks in App_Data under the content root for Customer.PasswordResetEmail.html, then
        /// Customer.UserAccount.PwdReset.html, then QlmForgotPasswordEmailBody.txt, and returns the
        /// first that exists. If none exists, a warning is logged. If reading throws, an error is
        /// logged. Both cases return the built-in HTML body.
        /// </summary>
        private string GetResetPasswordEmailBodyTemplate()
        {
            try
            {
                string appDataPath = Path.Combine(webHostEnvironment.ContentRootPath, "App_Data");
                string templatePath = Path.Combine(appDataPath, "Customer.PasswordResetEmail.html");
                if (System.IO.File.Exists(templatePath))
                {
                    return System.IO.File.ReadAllText(templatePath);
                }

                templatePath = Path.Combine(appDataPath, "Customer.UserAccount.PwdReset.html");
                if (System.IO.File.Exists(templatePath))
                {
                    return System.IO.File.ReadAllText(templatePath);
                }

                // Fallback to the text template
                templatePath = Path.Combine(appDataPath, "QlmForgotPasswordEmailBody.txt");
                if (System.IO.File.Exists(templatePath))
                {
                    return System.IO.File.ReadAllText(templatePath);
                }

                QlmCustomerSiteApp.LogEvent(c_LOGGING_HEADER, 50, EventType.Warning,
                    "LoadEmailTemplate", QlmCustomerSiteApp.GetCaller(),
                    "Email template not found in " + appDataPath + ". Using default template.");
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(c_LOGGING_HEADER, 55, EventType.Error,
                    "LoadEmailTemplate", QlmCustomerSiteApp.GetCaller(), ex.Message);
            }

            return GetDefaultResetPasswordEmailBody();
        }

        /// <summary>
        /// Uses %SetPasswordUrl% twice, as the link target and as visible text, so both receive the
        /// reset link when OnPost fills the placeholders.
        /// </summary>
        private string GetDefaultResetPasswordEmailBody()
        {
            return "<!DOCTYPE html>\r\n<html>\r\n<head>\r\n    <title>Password Reset</title>\r\n</head>\r\n<body>\r\n" +
                "<p>You have requested to reset your password.</p>\r\n\r\n" +
                "<p>Please click the link below to set a new password. This link can only be used once and will expire shortly for your security.</p>\r\n\r\n" +
                "<p><a href=\"%SetPasswordUrl%\">Set a new password</a></p>\r\n\r\n" +
                "<p>If the link above does not work, copy and paste the following URL into your browser:</p>\r\n\r\n" +
                "<p>%SetPasswordUrl%</p>\r\n\r\n" +
                "<p>If you did not request this password reset, please ignore this email or contact support.</p>\r\n\r\n" +
                "<p>Regards,<br/>\r\nThe QLM Team</p>\r\n</body>\r\n</html>";
        }

        /// <summary>
        /// Shared by the success path and every not-found path in OnPost.
        /// </summary>
        private string GetResetRequestedMessage()
        {
            return "If an account exists with that username or email, a password reset email has been sent.";
        }

        private void SetErrorMessage(string message)
        {
            ErrorMessage = message;
        }

        /// <summary>
        /// GetLogoUrl receives the configured logo and the selected theme's default logo. Size and
        /// alignment come from server properties, using the same defaults as the property
        /// initializers. Any exception restores those defaults, with the logo path resolved through
        /// GetImagePath.
        /// </summary>
        private void LoadBranding()
        {
            try
            {
                string logoimage = QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "customerSiteLogo",
                    string.Empty);

                string selectedTheme = QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "customerSiteTheme",
                    string.Empty);
                string defaultLogo = QlmCustomerSiteApp.GetDefaultLogoForTheme(selectedTheme);

                LogoUrl = QlmCustomerSiteApp.GetLogoUrl(logoimage, defaultLogo);

                LogoWidth = QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "customerSiteLogoWidth",
                    "64px");

                LogoHeight = QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "customerSiteLogoHeight",
                    "64px");

                LogoAlignment = QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "customerSiteLogoAlignment",
                    "left");

                TitleAlignment = QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "customerSiteTitleAlignment",
                    "center");
            }
            catch
            {
                LogoUrl = QlmCustomerSiteApp.GetImagePath("/Images/qlm_logo.png");
                LogoWidth = "64px";
                LogoHeight = "64px";
                LogoAlignment = "left";
                TitleAlignment = "center";
            }
        }

        /// <summary>
        /// An empty normalized theme name selects custom.css; otherwise GetThemeCssUrl builds the
        /// URL for the theme, with "purple" as its second argument. Any exception also falls back
        /// to custom.css.
        /// </summary>
        private void LoadThemeStylesheet()
        {
            try
            {
                string themeSetting = QlmCustomerSiteApp.NormalizeThemeName(
                    QlmCustomerSiteApp.GetServerProperty(
                        "customerSite",
                        "customerSiteTheme",
                        string.Empty));
                ThemeCssUrl = string.IsNullOrEmpty(themeSetting)
                    ? QlmCustomerSiteApp.GetImagePath("/custom.css")
                    : QlmCustomerSiteApp.GetThemeCssUrl(themeSetting, "purple");
            }
            catch
            {
                ThemeCssUrl = QlmCustomerSiteApp.GetImagePath("/custom.css");
            }
        }

        /// <summary>
        /// Picks the language from the query, then the session, then "en", and stores the result in
        /// session so later requests without is_language keep it. For example, ?is_language=fr
        /// stores "fr", and a later post without the parameter reads "fr" back.
        /// </summary>
        private void LoadCurrentLanguage(string? languageFromQueryString)
        {
            string? language = null;

            if (!string.IsNullOrEmpty(languageFromQueryString))
            {
                language = languageFromQueryString;
                HttpContext.Session.SetString("QlmLanguage", language);
            }
            else if (HttpContext.Session.Keys.Contains("QlmLanguage"))
            {
                language = HttpContext.Session.GetString("QlmLanguage");
            }
            else
            {
                language = "en";
                HttpContext.Session.SetString("QlmLanguage", language);
            }

            // Covers a session key that exists but returns null.
            SelectedLanguage = language ?? "en";
            InitializeCultureInfo(SelectedLanguage);

            // Writes the value back even when it was read from session, so the stored language
            // always matches SelectedLanguage.
            HttpContext.Session.SetString("QlmLanguage", SelectedLanguage);
        }

        /// <summary>
        /// CreateSpecificCulture maps a neutral name to a specific culture, for example "fr" to
        /// "fr-FR". An unknown name throws, and the exception is ignored, leaving the current
        /// cultures unchanged.
        /// </summary>
        private void InitializeCultureInfo(string language)
        {
            try
            {
                if (!string.IsNullOrEmpty(language))
                {
                    CultureInfo ci = CultureInfo.CreateSpecificCulture(language);
                    CultureInfo.CurrentCulture = ci;
                    CultureInfo.CurrentUICulture = ci;
                    // With ResourceCulture null, the generated Resources lookups use
                    // CurrentUICulture, so captions follow the culture just set.
                    Resources.ResourceCulture = null;
                }
            }
            catch
            {
                // Ignore culture creation errors
            }
        }

        private void LoadLocalizedText()
        {
            // The server property overrides the useLocalizedCaptions application setting, which
            // serves only as its default.
            bool useLocalizedCaptions = QlmCustomerSiteApp.GetServerProperty(
                "customerSite",
                "customerSiteUseLocalizedCaptions",
                Settings.Default.useLocalizedCaptions);

            if (useLocalizedCaptions)
            {
                try
                {
                    // Each resource string falls back to English if null; an exception while
                    // loading resources reverts all three captions to the built-in text.
                    Title = Resources.ResPasswordRecoveryTitle ?? "Password Recovery";
                    PageCaption = Resources.ResPasswordRecoveryCaption ?? "Enter your user name or email:";
                    SubmitButtonText = Resources.ResPasswordRecoverySubmit ?? "Submit";
                }
                catch
                {
                    LoadDefaultText();
                }
            }
            else
            {
                LoadDefaultText();
            }
        }

        /// <summary>
        /// Same English text as the property initializers.
        /// </summary>
        private void LoadDefaultText()
        {
            Title = "Password Recovery";
            PageCaption = "Enter your user name or email:";
            SubmitButtonText = "Submit";
        }
    }
}
