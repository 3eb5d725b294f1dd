/*
 * Serves a Razor page where a customer enters an email address and is sent the license keys
 * recorded for that address. Both handlers first initialize the shared QlmCustomerSiteApp context
 * from the current request, then load branding, theme, reCAPTCHA site key, menu flags, language
 * and captions from server settings before any work is done. A GET with is_email sends the keys at
 * once, while a POST checks the address format and the captcha field first. RequestLicenseKeys
 * then checks the captcha against the session or the verify service, queries licenses by email,
 * drops rows the server settings exclude, and emails the rest. The outcome reaches the view
 * through ErrorMessage, SuccessMessage and ValidationImageUrl.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System;
using System.Linq;
using System.Net.Http;
using QlmCustomerSite;
using QlmLicenseLib;
using QlmServerUtils;
using System.Globalization;
using System.Collections.Generic;
using System.Data;

namespace TelbeDex.Pages
{
    /// <summary>
    /// Turns off antiforgery token validation for this page's handlers, so a POST is accepted
    /// without a token field in the form.
    /// </summary>
    [IgnoreAntiforgeryToken]
    public class QlmEmailLicenseModel : PageModel
    {
        /// <summary>
        /// Passed as the source name on every LogEvent call in this class, so all of this page's
        /// log entries share one prefix.
        /// </summary>
        private const string c_prefix = "QlmEmailLicense";
        private readonly IHttpContextAccessor _httpContextAccessor;
        
        /// <summary>
        /// Hands the accessor to QlmCustomerSiteApp as well as keeping it here, so that static
        /// helper can reach the current HttpContext when the handlers call it later.
        /// </summary>
        public QlmEmailLicenseModel(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
            QlmCustomerSiteApp.ConfigureHttpContextAccessor(httpContextAccessor);
        }

        // Page properties
        private string _SelectedLanguage = "en";
        /// <summary>
        /// Bound on POST, but InitializeLanguage overwrites it on every request from the query
        /// string, the session or the "en" default.
        /// </summary>
        [BindProperty]
        public string SelectedLanguage 
        { 
            get { return _SelectedLanguage; } 
            set { _SelectedLanguage = value; } 
        }

        private string _EmailAddress = string.Empty;
        /// <summary>
        /// Bound from the form on POST and set from the is_email query value on GET;
        /// RequestLicenseKeys trims it before using it.
        /// </summary>
        [BindProperty]
        public string EmailAddress 
        { 
            get { return _EmailAddress; } 
            set { _EmailAddress = value; } 
        }

        private string _RecaptchaResponse = string.Empty;
        /// <summary>
        /// On POST this is overwritten with the "g-recaptcha-response" form field when a site key
        /// is set and that field is present; otherwise the bound value is what RequestLicenseKeys
        /// validates.
        /// </summary>
        [BindProperty]
        public string RecaptchaResponse 
        { 
            get { return _RecaptchaResponse; } 
            set { _RecaptchaResponse = value; } 
        }

        // Branding properties
        private string _Title = "Email License Keys";
        /// <summary>
        /// Replaced on every request by ApplyLocalizedCaptions or LoadDefaultCaptions, so this
        /// initializer is only seen if a handler fails before that step.
        /// </summary>
        public string Title 
        { 
            get { return _Title; } 
            set { _Title = value; } 
        }

        /// <summary>
        /// Replaced by LoadLogoFromServer on every request; its catch sets a path through
        /// GetImagePath rather than this initializer.
        /// </summary>
        private string _LogoUrl = "~/Images/qlm_logo.png";
        public string LogoUrl 
        { 
            get { return _LogoUrl; } 
            set { _LogoUrl = value; } 
        }

        private string _ThemeCssUrl = "~/themes/theme-purple.css";
        public string ThemeCssUrl 
        { 
            get { return _ThemeCssUrl; } 
            set { _ThemeCssUrl = value; } 
        }

        private string _LogoAlt = "QLM Logo";
        public string LogoAlt 
        { 
            get { return _LogoAlt; } 
            set { _LogoAlt = value; } 
        }

        private string _LogoWidth = "64px";
        public string LogoWidth 
        { 
            get { return _LogoWidth; } 
            set { _LogoWidth = value; } 
        }

        private string _LogoHeight = "64px";
        public string LogoHeight 
        { 
            get { return _LogoHeight; } 
            set { _LogoHeight = value; } 
        }

        private string _LogoAlignment = "left";
        public string LogoAlignment 
        { 
            get { return _LogoAlignment; } 
            set { _LogoAlignment = value; } 
        }

        private string _TitleAlignment = "center";
        public string TitleAlignment 
        { 
            get { return _TitleAlignment; } 
            set { _TitleAlignment = value; } 
        }

        /// <summary>
        /// The four action icon URLs are all overwritten by LoadActionIconsFromTheme from the
        /// resolved theme name, or from an empty name when theme loading fails.
        /// </summary>
        private string _UploadIconUrl = "/Images/cloud-upload_blue.png";
        public string UploadIconUrl 
        { 
            get { return _UploadIconUrl; } 
            set { _UploadIconUrl = value; } 
        }

        private string _DownloadIconUrl = "/Images/cloud-download_blue.png";
        public string DownloadIconUrl 
        { 
            get { return _DownloadIconUrl; } 
            set { _DownloadIconUrl = value; } 
        }

        private string _InfoIconUrl = "/Images/info_blue.png";
        public string InfoIconUrl 
        { 
            get { return _InfoIconUrl; } 
            set { _InfoIconUrl = value; } 
        }

        private string _SendIconUrl = "/Images/send_blue.png";
        public string SendIconUrl 
        { 
            get { return _SendIconUrl; } 
            set { _SendIconUrl = value; } 
        }
        
        // Localized captions
        private string _PageCaption = string.Empty;
        /// <summary>
        /// Stays empty until ApplyLocalizedCaptions runs, which both handlers call after the
        /// language and culture are set.
        /// </summary>
        public string PageCaption 
        { 
            get { return _PageCaption; } 
            set { _PageCaption = value; } 
        }

        private string _EmailAddressPlaceholder = string.Empty;
        public string EmailAddressPlaceholder 
        { 
            get { return _EmailAddressPlaceholder; } 
            set { _EmailAddressPlaceholder = value; } 
        }

        private string _OkButtonText = string.Empty;
        public string OkButtonText 
        { 
            get { return _OkButtonText; } 
            set { _OkButtonText = value; } 
        }

        private string _ErrorMessage = string.Empty;
        /// <summary>
        /// Set from validation, captcha, lookup or send failures and from caught exceptions;
        /// RequestLicenseKeys clears it to empty after a passing captcha check.
        /// </summary>
        public string ErrorMessage 
        { 
            get { return _ErrorMessage; } 
            set { _ErrorMessage = value; } 
        }

        private string _SuccessMessage = string.Empty;
        /// <summary>
        /// Set only when SendEmailLicense succeeds; OnPost reads it to decide whether to clear the
        /// email box.
        /// </summary>
        public string SuccessMessage 
        { 
            get { return _SuccessMessage; } 
            set { _SuccessMessage = value; } 
        }

        // reCAPTCHA
        private string _RecaptchaSiteKey = string.Empty;
        /// <summary>
        /// Public site key loaded by ConfigureRecaptcha; an empty value makes OnPost skip its
        /// captcha field check.
        /// </summary>
        public string RecaptchaSiteKey 
        { 
            get { return _RecaptchaSiteKey; } 
            set { _RecaptchaSiteKey = value; } 
        }

        // Validation
        private string _ValidationImageUrl = "images/blank.png";
        /// <summary>
        /// Reset to the blank image on each request, then set to the check image on a sent email or
        /// to the error circle on any failure in RequestLicenseKeys.
        /// </summary>
        public string ValidationImageUrl 
        { 
            get { return _ValidationImageUrl; } 
            set { _ValidationImageUrl = value; } 
        }

        // Menu visibility properties
        private bool _ShowActivateLink = true;
        /// <summary>
        /// The four menu flags default to true and are reloaded from server settings on each
        /// request, falling back to true if reading them throws.
        /// </summary>
        public bool ShowActivateLink 
        { 
            get { return _ShowActivateLink; } 
            set { _ShowActivateLink = value; } 
        }

        private bool _ShowDeactivateLink = true;
        public bool ShowDeactivateLink 
        { 
            get { return _ShowDeactivateLink; } 
            set { _ShowDeactivateLink = value; } 
        }

        private bool _ShowGetLicenseInfoLink = true;
        public bool ShowGetLicenseInfoLink 
        { 
            get { return _ShowGetLicenseInfoLink; } 
            set { _ShowGetLicenseInfoLink = value; } 
        }

        private bool _ShowEmailLicenseKeysLink = true;
        public bool ShowEmailLicenseKeysLink 
        { 
            get { return _ShowEmailLicenseKeysLink; } 
            set { _ShowEmailLicenseKeysLink = value; } 
        }

        // License object
        private QlmLicense _license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

        /// <summary>
        /// Handles GET: is_language picks the display language and a non-empty is_email triggers a
        /// send immediately, without the format and captcha-field checks OnPost makes.
        /// </summary>
        public void OnGet(string is_language = null, string is_email = null)
        {
            string sProc = string.Empty;
            try
            {
                // Initialize the application configuration
                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                
                // Assigned after Initialize so the catch can log the caller; if Initialize throws,
                // the log entry carries an empty sProc.
                sProc = QlmCustomerSiteApp.GetCaller();
                _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;

                // Load logo from server settings
                LoadLogoFromServer();

                // Load theme CSS from server settings
                LoadThemeCssFromServer();

                // Configure reCAPTCHA
                ConfigureRecaptcha();

                // Load menu visibility from server settings
                LoadMenuVisibilityFromServer();
                
                // Initialize language
                InitializeLanguage(is_language);

                // Resolve localized string overrides before rendering the page
                ApplyLocalizedCaptions();
                
                // Initialize validation image
                ValidationImageUrl = "images/blank.png";

                // If an email address was passed in the query string,
                // request the license keys for that address immediately.
                if (!string.IsNullOrEmpty(is_email))
                {
                    EmailAddress = is_email;
                    // The captcha check inside RequestLicenseKeys still applies here when captcha
                    // is enabled, using the bound RecaptchaResponse, which is empty on a GET
                    // unless the session was already marked as validated.
                    RequestLicenseKeys();
                }
            }
            catch (Exception ex)
            {
                // Any exception from setup or sending is shown to the user with its message and
                // logged as an error under the "OnGet" label.
                ErrorMessage = "An error occurred: " + ex.Message;
                QlmDbUtils.LogEvent(
                    QlmCustomerSiteApp.GetContext(), c_prefix, QlmCustomerSiteApp.LoggingLevel,
                    15, QlmLicenseLib.QlmEventType.Error, "OnGet", sProc, ex.Message);
            }
        }

        /// <summary>
        /// Handles the form POST and always re-renders the page, with ErrorMessage, SuccessMessage
        /// or model errors describing the outcome.
        /// </summary>
        public IActionResult OnPost()
        {
            string sProc = string.Empty;
            try
            {
                // The language comes from the query string, not from the bound SelectedLanguage,
                // so a POST to a URL without is_language falls back to the session value.
                string sLanguage = (string)HttpContext.Request.Query["is_language"];
                
                // Initialize the application configuration
                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                
                sProc = QlmCustomerSiteApp.GetCaller();
                _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                
                // Load logo from server settings
                LoadLogoFromServer();
                
                // Load theme CSS from server settings
                LoadThemeCssFromServer();

                // Configure reCAPTCHA
                ConfigureRecaptcha();
                
                // Initialize language
                InitializeLanguage(sLanguage);

                // Resolve localized string overrides before rendering the page
                ApplyLocalizedCaptions();

                // Load menu visibility from server settings
                LoadMenuVisibilityFromServer();
                
                // Initialize validation image
                ValidationImageUrl = "images/blank.png";
                
                // Drops binding errors from the posted form so only the "*" markers added below
                // decide what the view flags.
                ModelState.Clear();
                
                // Check if email address is empty or invalid
                bool isEmailEmpty = false;

                // A null or whitespace-only address becomes empty and is rejected by the first
                // check.
                string email = EmailAddress?.Trim() ?? string.Empty;
                
                if (string.IsNullOrEmpty(email))
                {
                    isEmailEmpty = true;
                }
                else
                {
                    // Basic email validation - check if contains @ and .
                    if (!email.Contains("@") || !email.Contains("."))
                    {
                        // The format check only needs both characters somewhere, so "a@b" fails
                        // for lacking a dot while "a.b@c" passes; the flag name covers empty and
                        // badly formed addresses alike.
                        isEmailEmpty = true;
                    }
                }

                // Check reCAPTCHA response
                bool hasCaptchaResponse = !string.IsNullOrEmpty(RecaptchaSiteKey) && Request.Form.ContainsKey("g-recaptcha-response");
                // True only when a site key is configured and the form posted the captcha field; a
                // present but empty field marks the request invalid even if the email is fine.
                if (hasCaptchaResponse)
                {
                    string recaptchaResponse = Request.Form["g-recaptcha-response"];
                    RecaptchaResponse = recaptchaResponse;
                    
                    if (string.IsNullOrEmpty(recaptchaResponse))
                    {
                        isEmailEmpty = true;
                    }
                }

                // Add model errors if validation failed
                if (isEmailEmpty)
                {
                    // The "*" error goes on EmailAddress for any failed check, and on
                    // RecaptchaResponse only when the captcha field was posted, so an empty
                    // captcha also flags the email field.
                    ModelState.AddModelError("EmailAddress", "*");
                    if (hasCaptchaResponse)
                    {
                        ModelState.AddModelError("RecaptchaResponse", "*");
                    }
                    return Page();
                }
                
                // Process the email license request
                RequestLicenseKeys();

                // Clear inputs after successful processing
                if (!string.IsNullOrEmpty(SuccessMessage))
                {
                    // The address is cleared only after a successful send, so after a failure the
                    // user sees the entered address again.
                    EmailAddress = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "An error occurred: " + ex.Message;
                QlmDbUtils.LogEvent(
                    QlmCustomerSiteApp.GetContext(), c_prefix, QlmCustomerSiteApp.LoggingLevel,
                    15, QlmLicenseLib.QlmEventType.Error, "OnPost", sProc, ex.Message);
            }

            return Page();
        }

        /// <summary>
        /// Checks the captcha when enabled, loads the licenses for the trimmed address, filters
        /// them by server settings and emails what remains, reporting the result through
        /// ErrorMessage, SuccessMessage and ValidationImageUrl.
        /// </summary>
        private void RequestLicenseKeys()
        {
            string sEmail = EmailAddress?.Trim() ?? string.Empty;
            string sProc = QlmCustomerSiteApp.GetCaller();

            try
            {
                // Check if reCAPTCHA is enabled and validate it
                if (QlmWebService.Properties.Settings.Default.enableCaptcha)
                {
                    // Check if captcha was already validated in this session
                    string sessionCaptchaValidated = HttpContext.Session.GetString("CaptchaValidated");
                    bool alreadyValidated = false;
                    if (!string.IsNullOrEmpty(sessionCaptchaValidated))
                    {
                        // A stored value that bool.Parse rejects is ignored and treated as not yet
                        // validated.
                        try { alreadyValidated = bool.Parse(sessionCaptchaValidated); } catch { }
                    }

                    string recaptchaResponse = RecaptchaResponse?.Trim() ?? string.Empty;
                    
                    // Once a session has passed the captcha, the flag stored below skips the
                    // verify call for later requests in that session; ValidateRecaptcha runs only
                    // when the flag is missing or false.
                    if (alreadyValidated || ValidateRecaptcha(recaptchaResponse))
                    {
                        HttpContext.Session.SetString("CaptchaValidated", "true");
                        ErrorMessage = "";
                    }
                    else
                    {
                        // Returns before any database access, so a failed captcha leaves
                        // ValidationImageUrl at the blank image.
                        ErrorMessage = Resources.CaptchaInvalid;
                        return;
                    }
                }

                QlmDbUtils.LogEvent(
                    QlmCustomerSiteApp.GetContext(), c_prefix, QlmCustomerSiteApp.LoggingLevel,
                    5, QlmLicenseLib.QlmEventType.Verbose, "EmailLicenseKeys", sProc,
                    string.Format("Start email license keys"));

                // Initialize database adapters and data tables
                var licenseInfoAdapter = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
                // The adapter's connection string is replaced before the query so it reads from
                // the database QlmCustomerSiteApp resolves for the current request.
                licenseInfoAdapter.Connection.ConnectionString = QlmCustomerSiteApp.GetConnectionString();
                // The lookup uses the trimmed address; an empty address still reaches this query
                // from the GET path.
                var licenseInfoTable = licenseInfoAdapter.GetDataByEmail(sEmail);
                // Filtering happens before the emptiness check, so an address whose licenses are
                // all excluded gets the same "not found" message as an unknown address.
                licenseInfoTable = FilterOutLicensesForEmailLicense(licenseInfoTable);

                // Covers both no matching licenses and every row removed by the filter.
                if (licenseInfoTable == null || licenseInfoTable.Rows == null || licenseInfoTable.Rows.Count == 0)
                {
                    // A non-empty server message replaces the default, which formats the resource
                    // string with the address; both paths show the error image.
                    string customMessage = QlmCustomerSiteApp.GetServerProperty("customerSite", "errorMessageEmailNotFound", "");
                    if (string.IsNullOrEmpty(customMessage))
                    {
                        ErrorMessage = string.Format(Resources.NoLicenseForEmail, sEmail);
                        ValidationImageUrl = "images/circle_error.png";
                    }
                    else
                    {
                        ErrorMessage = customMessage;
                        ValidationImageUrl = "images/circle_error.png";
                    }
                    return;
                }

                // Send license information via email
                var qlmWizardSignUp = new QlmCustomerSite.QlmUserRegistration(null);
                // The registration object fills its values from the current request before Email
                // and the template are set, so the assignments below take precedence over the
                // request values.
                qlmWizardSignUp.InitializeValues(HttpContext.Request, false);

                qlmWizardSignUp.Email = sEmail;

                // Only an empty template is replaced: first with the server's
                // "emailTemplateRequestKeys" setting, then with the application default when that
                // setting is absent.
                if (string.IsNullOrEmpty(qlmWizardSignUp.EmailTemplate))
                {
                    qlmWizardSignUp.EmailTemplate = QlmCustomerSiteApp.GetServerProperty("customerSite", "emailTemplateRequestKeys",
                        QlmWebService.Properties.Settings.Default.emailLicenseKeysDefaultEmailTemplate);
                }

                string sMessage = string.Empty;
                // sMessage is filled by the send call and becomes the success or error text; the
                // two identifier pairs name the audit entries for a sent and a failed email.
                if (qlmWizardSignUp.SendEmailLicense(licenseInfoTable,
                        QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_EmailKeys_Sent, "CustomerSite.EmailKeys.Sent",
                        QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_EmailKeys_Failed, "CustomerSite.EmailKeys.Failed",
                        ref sMessage))
                {
                    ValidationImageUrl = "images/check.png";
                    SuccessMessage = sMessage;
                }
                else
                {
                    ValidationImageUrl = "images/circle_error.png";
                    ErrorMessage = sMessage;
                }
            }
            catch (Exception ex)
            {
                // Database, filter, template and send exceptions end here and are shown with only
                // their message, unlike the handler catches, which also log.
                ErrorMessage = ex.Message;
                ValidationImageUrl = "images/circle_error.png";
            }
        }

        /// <summary>
        /// Removes trial, revoked and expired rows as the server settings require and returns the
        /// same table instance; null or empty input is returned unchanged.
        /// </summary>
        private CalneLio.LicenseInfoDs.qryLicenseInfoDataTable FilterOutLicensesForEmailLicense(CalneLio.LicenseInfoDs.qryLicenseInfoDataTable licenseInfoTable)
        {
            if (licenseInfoTable == null || licenseInfoTable.Rows == null || licenseInfoTable.Rows.Count == 0)
            {
                return licenseInfoTable;
            }

            // Each flag, when true, removes the matching rows; with no settings stored, only
            // revoked rows are removed, because that default alone is true.
            bool includeTrials = QlmCustomerSiteApp.GetServerProperty("customerSite", "requestKeysExcludeTrials", false);
            bool includeRevoked = QlmCustomerSiteApp.GetServerProperty("customerSite", "requestKeysExcludeRevoked", true);
            bool includeExpired = QlmCustomerSiteApp.GetServerProperty("customerSite", "requestKeysExcludeExpired", false);

            // With all three settings false, no row can be removed, so the row scan is skipped.
            if (!includeExpired && !includeRevoked && !includeTrials)
            {
                return licenseInfoTable;
            }

            // Rows are collected first and removed after the scan, because removing from Rows
            // inside the foreach would invalidate its enumerator.
            List<CalneLio.LicenseInfoDs.qryLicenseInfoRow> deleteRows = new List<CalneLio.LicenseInfoDs.qryLicenseInfoRow>();
            foreach (CalneLio.LicenseInfoDs.qryLicenseInfoRow qryLicenseInfoRow in licenseInfoTable.Rows)
            {
                if (includeTrials && !qryLicenseInfoRow.IsLicenseModelNull())
                {
                    // Exclude trial licenses
                    ELicenseModel eLicenseModel = (ELicenseModel)System.Enum.Parse(typeof(ELicenseModel), qryLicenseInfoRow.LicenseModel);
                    // Enum.Parse throws on a LicenseModel text that names no ELicenseModel member;
                    // that exception leaves this method and is shown by RequestLicenseKeys' catch.
                    if (QlmLicenseLib.QlmLicense.IsLicenseModelTrialLicense(eLicenseModel))
                    {
                        deleteRows.Add(qryLicenseInfoRow);
                        // A trial row is already queued, so continue skips the revoked and expired
                        // checks and keeps the row from being added twice.
                        continue;
                    }
                }

                // A row counts as revoked when its Disabled column is non-null and true; a null
                // Disabled keeps the row, and because of else-if a revoked row never reaches the
                // expiry check.
                if (includeRevoked && !qryLicenseInfoRow.IsDisabledNull() && qryLicenseInfoRow.Disabled)
                {
                    // Exclude revoked licenses
                    deleteRows.Add(qryLicenseInfoRow);
                }
                else if (includeExpired && !qryLicenseInfoRow.IsSubscriptionExpiryDateNull())
                {
                    // Exclude expired
                    DateTime dt = qryLicenseInfoRow.SubscriptionExpiryDate;
                    // Expiry dates at or below IsUtils.IsDate.MinCOMValue count as unset and are
                    // kept; a later date earlier than DateTime.UtcNow, such as one a day ago, is
                    // removed.
                    if ((dt > IsUtils.IsDate.MinCOMValue) && (dt < DateTime.UtcNow))
                    {
                        deleteRows.Add(qryLicenseInfoRow);
                    }
                }
            }

            // Each queued row is removed from the collection, not just marked deleted, so the
            // caller's Rows.Count reflects only the kept rows.
            foreach (CalneLio.LicenseInfoDs.qryLicenseInfoRow dataRow in deleteRows)
            {
                // A failure to remove one row is ignored and the loop goes on to the next row.
                try { licenseInfoTable.Rows.Remove(dataRow); } catch { }
            }
            return licenseInfoTable;
        }

        /// <summary>
        /// Posts the secret key, the user's token and the client IP to the configured verify URL
        /// and reports success; any exception, including a failed request, gives false.
        /// </summary>
        private bool ValidateRecaptcha(string recaptchaResponse)
        {
            string sProc = QlmCustomerSiteApp.GetCaller();
            try
            {

                string secretKey = QlmCustomerSiteApp.GetServerProperty("authentication", "googleRecaptchaPrivateKey", string.Empty);
                if (string.IsNullOrEmpty(secretKey))
                {
                    QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), 
                        c_prefix, QlmCustomerSiteApp.LoggingLevel, 140, QlmLicenseLib.QlmEventType.Warning, 
                        "ValidateRecaptcha", sProc, "reCAPTCHA secret key not configured");
                    // With no secret key on the server, the verify call is not made and the
                    // captcha counts as passed, after a warning is logged.
                    return true; // If no secret key configured, skip validation
                }

                using (var httpClient = new HttpClient())
                {
                    // The client IP is sent as an empty string when the connection has no remote
                    // address.
                    var values = new Dictionary<string, string>
					{
						{ "secret", secretKey },
						{ "response", recaptchaResponse },
						{ "remoteip", HttpContext.Connection.RemoteIpAddress?.ToString() ?? string.Empty }
					};

					var content = new FormUrlEncodedContent(values);
                    // Blocks on .Result for the POST and the body read, since this method and its
                    // callers are synchronous.
                    var response = httpClient.PostAsync(QlmWebService.Properties.Settings.Default.recaptchaVerifyUrl, content).Result;
                    var responseString = response.Content.ReadAsStringAsync().Result;
                    // The check is a text match: the body must contain "success", a colon, one
                    // space and true exactly, so the same JSON written without that space reads as
                    // false.
                    bool isValid = responseString.Contains("\"success\": true");
                    
                    QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), 
                        c_prefix, QlmCustomerSiteApp.LoggingLevel, 150, QlmLicenseLib.QlmEventType.Information, 
                        "ValidateRecaptcha", sProc, $"reCAPTCHA validation result: {isValid}");
                    
                    return isValid;
                }
            }
            catch (Exception ex)
            {
                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), 
                    c_prefix, QlmCustomerSiteApp.LoggingLevel, 160, QlmLicenseLib.QlmEventType.Error, 
                    "ValidateRecaptcha", sProc, $"Exception validating reCAPTCHA: {ex.Message}");
                return false;
            }
        }
        
        #region Branding-related methods
        
        /// <summary>
        /// Resolves the logo from the server's logo setting, using the current theme's default logo
        /// as the second argument, then reads size and alignment with the same defaults as the
        /// field initializers.
        /// </summary>
        private void LoadLogoFromServer()
        {
            try
            {
                // Load logo from server
                string serverLogo = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogo", string.Empty);
                string currentTheme = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty);
                string defaultLogoForTheme = QlmCustomerSiteApp.GetDefaultLogoForTheme(currentTheme);
                LogoUrl = QlmCustomerSiteApp.GetLogoUrl(serverLogo, defaultLogoForTheme);
                
                LogoWidth = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoWidth", "64px");
                LogoHeight = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoHeight", "64px");
                LogoAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoAlignment", "left");
                TitleAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTitleAlignment", "center");
            }
            catch
            {
                // Any failure while reading settings resets all five values together, so partial
                // values from the try block are not kept.
                LogoUrl = QlmCustomerSiteApp.GetImagePath("/Images/qlm_logo.png");
                LogoWidth = "64px";
                LogoHeight = "64px";
                LogoAlignment = "left";
                TitleAlignment = "center";
            }
        }
        
        /// <summary>
        /// Chooses the stylesheet from the normalized server theme and loads the matching action
        /// icons; both handlers call it after Initialize because it reads server settings.
        /// </summary>
        private void LoadThemeCssFromServer()
        {
            try
            {
                string serverTheme = QlmCustomerSiteApp.NormalizeThemeName(QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty));

                if (string.IsNullOrEmpty(serverTheme))
                {
                    ThemeCssUrl = QlmCustomerSiteApp.GetImagePath("/custom.css");
                }
                else
                {
                    // An empty normalized theme uses custom.css above; otherwise the theme name
                    // goes to GetThemeCssUrl with "purple" as its second argument.
                    ThemeCssUrl = QlmCustomerSiteApp.GetThemeCssUrl(serverTheme, "purple");
                }

                // The icons follow the same normalized name as the stylesheet, including an empty
                // name when no theme is set.
                LoadActionIconsFromTheme(serverTheme);
            }
            catch
            {
                // Fallback to the default stylesheet
                ThemeCssUrl = QlmCustomerSiteApp.GetImagePath("/custom.css");
                LoadActionIconsFromTheme(string.Empty);
            }
        }

		/// <summary>
		/// Sets the four icon URLs from the theme name and fixed icon keys; an empty theme name is
		/// passed through unchanged.
		/// </summary>
		private void LoadActionIconsFromTheme(string themeName)
		{
			UploadIconUrl = QlmCustomerSiteApp.GetActionIconUrl(themeName, "cloud-upload");
			DownloadIconUrl = QlmCustomerSiteApp.GetActionIconUrl(themeName, "cloud-download");
			InfoIconUrl = QlmCustomerSiteApp.GetActionIconUrl(themeName, "info");
			SendIconUrl = QlmCustomerSiteApp.GetActionIconUrl(themeName, "send");
		}
        
        /// <summary>
        /// Reads the four menu flags, each defaulting to true when the setting is absent, and shows
        /// all links if reading throws.
        /// </summary>
        private void LoadMenuVisibilityFromServer()
        {
            try
            {
                ShowActivateLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showActivateLink", true);
                ShowDeactivateLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showDeactivateLink", true);
                ShowGetLicenseInfoLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showGetLicenseInformationLink", true);
                ShowEmailLicenseKeysLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showEmailLicenseKeysLink", true);
            }
            catch
            {
                // Default: show all links
                ShowActivateLink = true;
                ShowDeactivateLink = true;
                ShowGetLicenseInfoLink = true;
                ShowEmailLicenseKeysLink = true;
            }
        }
        
        /// <summary>
        /// Loads the public reCAPTCHA key used by the view and by OnPost's captcha field check; a
        /// failure logs an error and leaves the key empty, which turns that check off.
        /// </summary>
        private void ConfigureRecaptcha()
        {
            string sProc = QlmCustomerSiteApp.GetCaller();
            try
            {
                // The log records only whether a key was found, not the key itself.
                RecaptchaSiteKey = QlmCustomerSiteApp.GetServerProperty("authentication", "googleReCaptchaPublicKey", string.Empty);
                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), 
                    c_prefix, QlmCustomerSiteApp.LoggingLevel, 170, QlmLicenseLib.QlmEventType.Verbose, 
                    "ConfigureRecaptcha", sProc, $"reCAPTCHA site key configured: {!string.IsNullOrEmpty(RecaptchaSiteKey)}");
            }
            catch (Exception ex)
            {
                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), 
                    c_prefix, QlmCustomerSiteApp.LoggingLevel, 175, QlmLicenseLib.QlmEventType.Error, 
                    "ConfigureRecaptcha", sProc, "Error configuring reCAPTCHA: " + ex.Message);
                RecaptchaSiteKey = string.Empty;
            }
        }
        
        /// <summary>
        /// Chooses the language in this order: the argument, then the "QlmLanguage" session value,
        /// then "en", then stores the choice in the session and applies it as the request culture.
        /// </summary>
        private void InitializeLanguage(string sArgsLanguage)
        {
            string strSessionVarLanguage = null;

            // 1a. Check the page's argument list
            if (!string.IsNullOrEmpty(sArgsLanguage))
            {
                strSessionVarLanguage = sArgsLanguage;
                // A language passed in the query string is saved to the session, so later requests
                // without is_language keep it.
                HttpContext.Session.SetString("QlmLanguage", strSessionVarLanguage);
            }
            // 1b. Otherwise, check the session variable
            else if (HttpContext.Session.Keys.Contains("QlmLanguage"))
            {
                strSessionVarLanguage = HttpContext.Session.GetString("QlmLanguage");
            }
            else
            {
                // 1c. Otherwise, default to English
                strSessionVarLanguage = "en";
                HttpContext.Session.SetString("QlmLanguage", strSessionVarLanguage);
            }

            // A session entry holding null still ends as "en" here.
            SelectedLanguage = strSessionVarLanguage ?? "en";
            // The culture is applied before ApplyLocalizedCaptions, which both handlers call next,
            // so resource lookups use the chosen language.
            ApplyCulture(SelectedLanguage);

            // Save in session
            HttpContext.Session.SetString("QlmLanguage", SelectedLanguage);
        }

        /// <summary>
        /// Sets the current culture and UI culture from a culture name; an empty name or one
        /// CreateSpecificCulture rejects leaves both unchanged, because the exception is swallowed.
        /// </summary>
        private void ApplyCulture(string culture)
        {
            try
            {
                if (!string.IsNullOrEmpty(culture))
                {
                    // CreateSpecificCulture maps a neutral name to a specific culture, so "en"
                    // becomes "en-US" and dates and numbers format for that region.
                    CultureInfo specificCulture = CultureInfo.CreateSpecificCulture(culture);
                    CultureInfo.CurrentCulture = specificCulture;
                    CultureInfo.CurrentUICulture = specificCulture;
                    // Clearing ResourceCulture after setting CurrentUICulture leaves Resources
                    // with no pinned culture, so its strings are looked up for the culture just
                    // set.
                    Resources.ResourceCulture = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// Chooses between resource captions and the fixed English captions; the server setting
        /// decides, with the application's useLocalizedCaptions default used when it is absent.
        /// </summary>
        private void ApplyLocalizedCaptions()
        {
            if (QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteUseLocalizedCaptions", QlmWebService.Properties.Settings.Default.useLocalizedCaptions))
            {
                // Load localized strings from resources
                try
                {
                    // Each ?? supplies the English text when a resource string comes back null for
                    // the current culture.
                    Title = Resources.EmailLicenseTitle ?? "Email License Keys";
                    PageCaption = Resources.EmailLicenseCaption ?? "Enter your email address and press Ok to receive an email with your license keys";
                    EmailAddressPlaceholder = Resources.LabelEmailAddress ?? "Email address";
                    OkButtonText = Resources.ButtonOk ?? "Ok";
                }
                catch
                {
                    // If any resource lookup throws, all four captions are reset to English
                    // together, so the page never mixes languages.
                    LoadDefaultCaptions();
                }
            }
            else
            {
                LoadDefaultCaptions();
            }
        }

        /// <summary>
        /// The fixed English captions, used when localized captions are off or fail to load.
        /// </summary>
        private void LoadDefaultCaptions()
        {
            Title = "Email License Keys";
            PageCaption = "Enter your email address and press Ok to receive an email with your license keys";
            EmailAddressPlaceholder = "Email address";
            OkButtonText = "Ok";
        }
        
        #endregion
    }
}
