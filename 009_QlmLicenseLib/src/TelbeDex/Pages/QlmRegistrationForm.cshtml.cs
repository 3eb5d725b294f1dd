/*
 * Serves a trial registration form as a Razor page and turns a posted form into a registration
 * call. On GET it reads the stored registration status, builds a QlmUserRegistration from the
 * request (pre-filling fields from is_* query keys), applies the language, and loads labels,
 * visibility, theme, countries, required-field and reCAPTCHA settings from server properties. On
 * POST it restores the status and the JSON copy of the registration from session, reloads the same
 * settings, and hands off to btnRegister_Click. That method validates the input, checks the
 * captcha and privacy consent, calls Register, and writes the resulting status back to session.
 * Three session keys carry state between requests: RegistrationInProgress, userRegistration and
 * QlmLanguage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using QlmCustomerSite;
using QlmLicenseLib;
using static QlmCustomerSite.QlmCustomerSiteApp;
using static QlmLicenseLib.QlmMisc;
using static QlmServerUtils.QlmApp;
using QlmServerUtils;
using System.Net.Http;

namespace TelbeDex.Pages
{
    /// <summary>
    /// Antiforgery token validation is switched off for this page, so its POST handler accepts
    /// forms without a token. Razor Pages creates a new page model for each request, so every field
    /// below starts at its initializer. OnGet or OnPost then rebuilds it from session and
    /// configuration.
    /// </summary>
    [IgnoreAntiforgeryToken]
    public class QlmRegistrationFormModel : PageModel
    {
        /// <summary>
        /// The status is kept in session as the member name produced by ToString and read back with
        /// Enum.TryParse. Renaming a member makes older session values fail to parse, and the
        /// handlers then fall back to NotStarted.
        /// </summary>
        private enum RegistrationStatus
        {
            /// <summary>
            /// Used when there is no stored status, when the stored value does not parse, and when
            /// RedirectWhenDone resets the session before redirecting.
            /// </summary>
            NotStarted,
            /// <summary>
            /// Set once validation passes and before the captcha check and Register run. A request
            /// that finds this status stored makes btnRegister_Click return without doing anything.
            /// </summary>
            InProgress,
            /// <summary>
            /// Set only after userRegistration.Register succeeds. Later GETs and POSTs in the same
            /// session then show the Done button or redirect instead of the form.
            /// </summary>
            Done,
            /// <summary>
            /// Covers a captcha rejection, a refused privacy consent, a failed Register call and an
            /// exception thrown while InProgress. In each case the Register button is re-enabled so
            /// the user can try again.
            /// </summary>
            Failed
        }

        /// <summary>
        /// Target type for the JSON returned by the reCAPTCHA verify endpoint. The attributes are
        /// needed because System.Text.Json matches names case-sensitively by default, so "success"
        /// would not bind to Success without them.
        /// </summary>
        private class GoogleRecaptchaResponse
        {
            [System.Text.Json.Serialization.JsonPropertyName("success")]
            public bool Success { get; set; }
            
            /// <summary>
            /// The key contains a hyphen, which cannot appear in a C# identifier, so the mapping
            /// has to be spelled out.
            /// </summary>
            [System.Text.Json.Serialization.JsonPropertyName("error-codes")]
            public string[] ErrorCodes { get; set; }
        }
        
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Passed to every QlmUserRegistration this page constructs, both on first creation and
        /// when a session copy deserializes to null.
        /// </summary>
        private readonly IWebHostEnvironment _webHostEnvironment;
        
        private const int MaxEmailLength = 100;
        private const int MaxCommentLength = 100;
        private const string PageName = "QlmRegistrationForm";

        /// <summary>
        /// Both services come from dependency injection for each request. The static configuration
        /// call runs before either handler, so session and database helpers already have a context
        /// when OnGet or OnPost starts.
        /// </summary>
        public QlmRegistrationFormModel(IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment)
        {
            _httpContextAccessor = httpContextAccessor;
            _webHostEnvironment = webHostEnvironment;
            // Set static context for database access (required for sitePathExists and other database operations)
            QlmCustomerSite.QlmCustomerSiteApp.ConfigureHttpContextAccessor(httpContextAccessor);
        }

        // Bindable properties for form inputs
        [BindProperty]
        public string? SelectedLanguage { get => _selectedLanguage; set => _selectedLanguage = value; }
        
        /// <summary>
        /// [BindProperty] without SupportsGet fills these properties only on POST. On GET the input
        /// fields are filled from the query string through InitializeUserRegistration and
        /// InitializeUIControls instead.
        /// </summary>
        [BindProperty]
        public string? FullName { get => _fullName; set => _fullName = value; }
        
        [BindProperty]
        public string? Email { get => _email; set => _email = value; }
        
        [BindProperty]
        public string? Company { get => _company; set => _company = value; }
        
        [BindProperty]
        public string? Telephone { get => _telephone; set => _telephone = value; }
        
        [BindProperty]
        public string? SelectedCountry { get => _selectedCountry; set => _selectedCountry = value; }
        
        /// <summary>
        /// Its backing field defaults to true. OnGet replaces that with
        /// registrationPage_subscribeToMailListDefaultState before the form renders.
        /// </summary>
        [BindProperty]
        public bool SubscribeToMailingList { get => _subscribeToMailingList; set => _subscribeToMailingList = value; }
        
        /// <summary>
        /// btnRegister_Click rejects consent only when consent is shown, the posted form contains a
        /// PrivacyPolicyConsent key and this bound value is false.
        /// </summary>
        [BindProperty]
        public bool PrivacyPolicyConsent { get => _privacyPolicyConsent; set => _privacyPolicyConsent = value; }
        
        /// <summary>
        /// The explicit name matches the hyphenated form field that the reCAPTCHA widget posts. A
        /// hyphen cannot be part of the property name, so binding by name would not find it.
        /// </summary>
        [BindProperty(Name = "g-recaptcha-response")]
        public string? RecaptchaResponse { get => _recaptchaResponse; set => _recaptchaResponse = value; }

        // UI Properties
        public string Title { get => recFormMaster_title; set => recFormMaster_title = value; }
        /// <summary>
        /// Every display property below wraps a recFormMaster_ field. A field's initializer is what
        /// shows when the loader that normally sets it never runs, for example after an exception
        /// early in OnGet.
        /// </summary>
        public string LogoUrl { get => recFormMaster_logoUrl; set => recFormMaster_logoUrl = value; }
        public string ThemeCssUrl { get => recFormMaster_themeCssUrl; set => recFormMaster_themeCssUrl = value; }
        public string LogoAlt { get => recFormMaster_logoAlt; set => recFormMaster_logoAlt = value; }
        public string LogoWidth { get => recFormMaster_logoWidth; set => recFormMaster_logoWidth = value; }
        public string LogoHeight { get => recFormMaster_logoHeight; set => recFormMaster_logoHeight = value; }
        public string LogoAlignment { get => recFormMaster_logoAlignment; set => recFormMaster_logoAlignment = value; }
        public string TitleAlignment { get => recFormMaster_titleAlignment; set => recFormMaster_titleAlignment = value; }
        public string RegistrationCaption { get => recFormMaster_registrationCaption; set => recFormMaster_registrationCaption = value; }
        public string FullNameLabel { get => recFormMaster_fullNameLabel; set => recFormMaster_fullNameLabel = value; }
        public string EmailLabel { get => recFormMaster_emailLabel; set => recFormMaster_emailLabel = value; }
        public string CompanyLabel { get => recFormMaster_companyLabel; set => recFormMaster_companyLabel = value; }
        public string TelephoneLabel { get => recFormMaster_telephoneLabel; set => recFormMaster_telephoneLabel = value; }
        public string CountryLabel { get => recFormMaster_countryLabel; set => recFormMaster_countryLabel = value; }
        public string SubscribeLabel { get => recFormMaster_subscribeLabel; set => recFormMaster_subscribeLabel = value; }
        public string ConsentPrefix { get => recFormMaster_consentPrefix; set => recFormMaster_consentPrefix = value; }
        public string PrivacyPolicyLinkText { get => recFormMaster_privacyPolicyLinkText; set => recFormMaster_privacyPolicyLinkText = value; }
        public string PrivacyPolicyUrl { get => recFormMaster_privacyPolicyUrl; set => recFormMaster_privacyPolicyUrl = value; }
        public string RegisterButtonLabel { get => recFormMaster_registerButtonLabel; set => recFormMaster_registerButtonLabel = value; }
        public string DoneButtonLabel { get => recFormMaster_doneButtonLabel; set => recFormMaster_doneButtonLabel = value; }
        public string ProcessingLabel { get => recFormMaster_processingLabel; set => recFormMaster_processingLabel = value; }
        /// <summary>
        /// Written only through SetRegistrationMessages, which adds a "* " prefix and clears
        /// SuccessMessage.
        /// </summary>
        public string ErrorMessage { get => recFormMaster_errorMessage; set => recFormMaster_errorMessage = value; }
        public string SuccessMessage { get => recFormMaster_successMessage; set => recFormMaster_successMessage = value; }
        public bool ShowFullName { get => recFormMaster_showFullName; set => recFormMaster_showFullName = value; }
        public bool ShowCompany { get => recFormMaster_showCompany; set => recFormMaster_showCompany = value; }
        public bool ShowTelephone { get => recFormMaster_showTelephone; set => recFormMaster_showTelephone = value; }
        public bool ShowCountry { get => recFormMaster_showCountry; set => recFormMaster_showCountry = value; }
        public bool ShowHeader { get => recFormMaster_showHeader; set => recFormMaster_showHeader = value; }
        public bool ShowCaption { get => recFormMaster_showCaption; set => recFormMaster_showCaption = value; }
        public bool ShowSubscribeToMailList { get => recFormMaster_showSubscribeToMailList; set => recFormMaster_showSubscribeToMailList = value; }
        public bool ShowPrivacyConsent { get => recFormMaster_showPrivacyConsent; set => recFormMaster_showPrivacyConsent = value; }
        public bool ShowRegisterButton { get => recFormMaster_showRegisterButton; set => recFormMaster_showRegisterButton = value; }
        public bool ShowDoneButton { get => recFormMaster_showDoneButton; set => recFormMaster_showDoneButton = value; }
        /// <summary>
        /// Turned off when a submission enters InProgress. It is turned back on by every failure
        /// path, including the exception handler, so the user can retry.
        /// </summary>
        public bool IsRegisterButtonEnabled { get => recFormMaster_isRegisterButtonEnabled; set => recFormMaster_isRegisterButtonEnabled = value; }
        public bool IsFullNameRequired { get => recFormMaster_isFullNameRequired; set => recFormMaster_isFullNameRequired = value; }
        public bool IsEmailRequired { get => recFormMaster_isEmailRequired; set => recFormMaster_isEmailRequired = value; }
        public bool IsCompanyRequired { get => recFormMaster_isCompanyRequired; set => recFormMaster_isCompanyRequired = value; }
        public bool IsPhoneRequired { get => recFormMaster_isPhoneRequired; set => recFormMaster_isPhoneRequired = value; }
        public bool IsCountryRequired { get => recFormMaster_isCountryRequired; set => recFormMaster_isCountryRequired = value; }
        /// <summary>
        /// True only when registrationPage_showReCaptcha is enabled and a non-empty site key is
        /// configured. When false, btnRegister_Click skips ValidateRecaptcha entirely.
        /// </summary>
        public bool ShowCaptcha { get => recFormMaster_showCaptcha; set => recFormMaster_showCaptcha = value; }
        public string RecaptchaSiteKey { get => recFormMaster_recaptchaSiteKey; set => recFormMaster_recaptchaSiteKey = value; }
        /// <summary>
        /// Sent as the "secret" form field in ValidateRecaptcha. It is loaded only while the
        /// captcha setting is on.
        /// </summary>
        public string RecaptchaPrivateKey { get => recFormMaster_recaptchaPrivateKey; set => recFormMaster_recaptchaPrivateKey = value; }
        /// <summary>
        /// LoadCountries replaces the whole list on each request, or sets an empty list if loading
        /// throws.
        /// </summary>
        public List<string> Countries { get => recFormMaster_countries; set => recFormMaster_countries = value; }

        // Private backing fields
        private string _selectedLanguage = "en";
        /// <summary>
        /// A null value means the field was not posted, and ASP.NET Core binding also turns an
        /// empty input into null. btnRegister_Click copies only non-null values, so in either case
        /// the registration keeps what it already holds.
        /// </summary>
        private string? _fullName;
        private string? _email;
        private string? _company;
        private string? _telephone;
        private string? _selectedCountry;
        /// <summary>
        /// Checked by default. When the checkbox is hidden, btnRegister_Click takes the server
        /// default instead of this value.
        /// </summary>
        private bool _subscribeToMailingList = true;
        private bool _privacyPolicyConsent = false;
        private string? _recaptchaResponse;
        
        // UI field backing
        private string recFormMaster_title = "Trial Registration";
        /// <summary>
        /// These initializers are last-resort values. LoadUIContent and LoadThemeSettings replace
        /// logo, size, alignment and theme on every normal load, and their catch blocks set similar
        /// fallbacks themselves.
        /// </summary>
        private string recFormMaster_logoUrl = "~/Images/qlm_logo.png";
        private string recFormMaster_themeCssUrl = "~/themes/theme-purple.css";
        private string recFormMaster_logoAlt = "QLM Logo";
        private string recFormMaster_logoWidth = "64px";
        private string recFormMaster_logoHeight = "64px";
        private string recFormMaster_logoAlignment = "left";
        private string recFormMaster_titleAlignment = "center";
        /// <summary>
        /// SetRegistrationTitlesAndCaptions overwrites this caption on each request. It shows only
        /// if an exception stops OnGet before that call.
        /// </summary>
        private string recFormMaster_registrationCaption = "Register to receive a 30-day trial license";
        private string recFormMaster_fullNameLabel = "Full Name";
        private string recFormMaster_emailLabel = "Email";
        private string recFormMaster_companyLabel = "Company";
        private string recFormMaster_telephoneLabel = "Telephone";
        private string recFormMaster_countryLabel = "Country";
        private string recFormMaster_subscribeLabel = "Subscribe to our mailing list";
        private string recFormMaster_consentPrefix;
        private string recFormMaster_privacyPolicyLinkText = "Privacy Policy";
        private string recFormMaster_privacyPolicyUrl = "#";
        private string recFormMaster_registerButtonLabel = "Register";
        private string recFormMaster_doneButtonLabel = "Done";
        private string recFormMaster_processingLabel = "Processing...";
        private string recFormMaster_errorMessage = string.Empty;
        private string recFormMaster_successMessage = string.Empty;
        private bool recFormMaster_showFullName = true;
        private bool recFormMaster_showCompany = true;
        private bool recFormMaster_showTelephone = true;
        private bool recFormMaster_showCountry = true;
        private bool recFormMaster_showHeader = true;
        private bool recFormMaster_showCaption = true;
        private bool recFormMaster_showSubscribeToMailList = true;
        private bool recFormMaster_showPrivacyConsent = true;
        private bool recFormMaster_showRegisterButton = true;
        /// <summary>
        /// Stays hidden until the status is Done and auto-redirect is off, or until
        /// RedirectWhenDone cannot redirect.
        /// </summary>
        private bool recFormMaster_showDoneButton = false;
        private bool recFormMaster_isRegisterButtonEnabled = true;
        private bool recFormMaster_isFullNameRequired = false;
        /// <summary>
        /// Matches the default SetRequiredFields passes for isEmailRequired, so email is required
        /// unless configuration says otherwise.
        /// </summary>
        private bool recFormMaster_isEmailRequired = true;
        private bool recFormMaster_isCompanyRequired = false;
        private bool recFormMaster_isPhoneRequired = false;
        private bool recFormMaster_isCountryRequired = false;
        private bool recFormMaster_showCaptcha = false;
        private string recFormMaster_recaptchaSiteKey = string.Empty;
        private string recFormMaster_recaptchaPrivateKey = string.Empty;
        private List<string> recFormMaster_countries = new List<string>();

        /// <summary>
        /// Rebuilt on every request: on GET from the request and query string, on POST from the
        /// JSON kept in session. It is passed by ref to InitializeUserRegistration, which may
        /// create it.
        /// </summary>
        private QlmUserRegistration? userRegistration;
        /// <summary>
        /// Restored from session near the start of each handler. btnRegister_Click's finally block
        /// writes it back, so the next request sees the outcome of this one.
        /// </summary>
        private RegistrationStatus _registrationStatus = RegistrationStatus.NotStarted;

        /// <summary>
        /// The is_language argument is bound from the query string. It wins over the language saved
        /// in session.
        /// </summary>
        public IActionResult OnGet(string? is_language = null)
        {
            // Any exception is logged and the page still renders. Whatever properties were set
            // before the failure are kept, and the rest keep their field initializers.
            try
            {
                // Initialize session object first (required for LogEvent to work)
                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                // Log context data for debugging
                QlmCustomerSiteApp.LogContextData(HttpContext);
                
                var registrationInProgress = HttpContext.Session.GetString("RegistrationInProgress");
                // Enum.TryParse accepts member names and also numeric strings. A stored "Done"
                // restores Done, while unrecognised text such as "abc" falls through to
                // NotStarted.
                if (!string.IsNullOrEmpty(registrationInProgress) &&
                    Enum.TryParse<RegistrationStatus>(registrationInProgress, out var status))
                {
                    _registrationStatus = status;
                }
                else
                {
                    _registrationStatus = RegistrationStatus.NotStarted;
                }

                // A Done status on a GET means an earlier POST in this session registered
                // successfully, so the page shows the finished state instead of a fresh form.
                if (_registrationStatus == RegistrationStatus.Done)
                {
                    // Check customerSite.registerAutoRedirectWhenDone config setting
                    bool bDoRedirect = QlmCustomerSiteApp.GetServerProperty("customerSite", "registerAutoRedirectWhenDone", false);
                    if (bDoRedirect)
                    {
                        // Registration is done and auto-redirect is enabled - redirect to target URL
                        var doneResult = RedirectWhenDone();
                        // RedirectWhenDone returns null when no target URL is configured or when
                        // it throws. In that case the page renders with the Done button instead.
                        if (doneResult != null) return doneResult;
                        ShowDoneButton = true;
                    }
                    else
                    {
                        // Registration is done but auto-redirect is disabled - show Done button
                        ShowRegisterButton = false;
                        // The Register button is hidden here, and the status stays Done in session
                        // because no redirect reset it.
                        ShowDoneButton = true;
                        // Don't return here - continue to set UI controls so page displays properly
                    }
                }

                // In OnGet (page load), create user registration object based on settings in App Config
                InitializeUserRegistration(ref userRegistration, true);

                // Set language (from query parameter, session, or default)
                SetLanguageOnPageLoad(is_language);
                
                // Load visibility settings (ShowFullName, ShowCompany, etc.)
                LoadControlVisibilitySettings();
                
                // Set titles and captions
                SetRegistrationTitlesAndCaptions();

                // Both LoadUIContent and LoadThemeSettings read customerSiteTheme. One picks the
                // default logo for the theme and the other picks the stylesheet.
                LoadUIContent();
                LoadThemeSettings();
                LoadCountries();
                LoadVisibilitySettings();
                
                // Initialize SubscribeToMailingList checkbox default state
                SubscribeToMailingList = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationPage_subscribeToMailListDefaultState", true);

                // Must run before InitializeUIControls only for logging consistency. The required
                // flags are read at render time and again during POST validation.
                SetRequiredFields();
                LoadReCaptchaSettings();
                
                // Set privacy policy settings
                SetupPrivacyPolicyDisplay(forceShow: true);
                
                // Initialize form fields from the user registration values
                InitializeUIControls();
            }
            catch (Exception ex)
            {
                // Initialize runs first inside the try, so logging here works unless Initialize
                // itself was what failed.
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 25, EventType.Error, "OnGet",
                    QlmCustomerSiteApp.CallingUser(HttpContext), $"Exception in OnGet: {ex.Message}");
            }

            // Runs after both a normal pass and a caught exception, so every GET logs its end.
            QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 55, EventType.Information, "OnGet",
                QlmCustomerSiteApp.CallingUser(HttpContext), "End OnGet");
            
            // Always renders the page on GET. The only other exit is the redirect returned when
            // auto-redirect is on and a URL is configured.
            return Page();
        }

        /// <summary>
        /// The order matters: initialize the app context, restore status and registration from
        /// session, rebuild all display settings, then run the registration handler, which depends
        /// on those settings.
        /// </summary>
        public IActionResult OnPost()
        {
            try
            {
                // Initialize QlmCustomerSiteApp first (critical for license lookups and database access)
                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);

                // Handle "done" action if posted back
                if ((Request.Form["action"] == "done") && (_registrationStatus == RegistrationStatus.Done))
                {
                    var result = RedirectWhenDone();
                    if (result != null) return result;
                }

                // Restore registration status from session
                var registrationInProgress = HttpContext.Session.GetString("RegistrationInProgress");
                // Same restore as in OnGet, except that a missing or unparseable value is also
                // logged.
                if (!string.IsNullOrEmpty(registrationInProgress) &&
                    Enum.TryParse<RegistrationStatus>(registrationInProgress, out var status))
                {
                    _registrationStatus = status;
                }
                else
                {
                    _registrationStatus = RegistrationStatus.NotStarted;
                    QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 40, EventType.Information, "QlmRegistrationForm.OnPost",
                        QlmCustomerSiteApp.CallingUser(HttpContext), "RegistrationInProgress not started");
                }

                // Restore user registration from session
                var savedUserRegistration = HttpContext.Session.GetString("userRegistration");
                // The JSON saved by SaveUserRegistrationToSession is the usual source. When it is
                // absent, the object is rebuilt from the request without query-string pre-fill.
                if (!string.IsNullOrEmpty(savedUserRegistration))
                {
                    try
                    {
                        // Deserialize returns null when the stored text is the JSON literal null.
                        // The fresh object created then has not gone through InitializeValues,
                        // though btnRegister_Click calls that before using it.
                        userRegistration = JsonSerializer.Deserialize<QlmUserRegistration>(savedUserRegistration) ?? new QlmUserRegistration(_webHostEnvironment);
                    }
                    catch
                    {
                        // Malformed JSON throws during deserialization. The registration is then
                        // rebuilt from the current request, and the rebuilt copy is saved back to
                        // session.
                        InitializeUserRegistration(ref userRegistration, false);
                    }
                }
                else
                {
                    // Passing false skips the is_fullname and related query keys, so only posted
                    // form values fill the fields afterwards.
                    InitializeUserRegistration(ref userRegistration, false);
                    QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 35, EventType.Information, "OnPost",
                        QlmCustomerSiteApp.CallingUser(HttpContext),
                        "Postback is true and userRegistration is not in session needs reinitialization.");
                }

                // Handle registration status
                if (_registrationStatus == RegistrationStatus.Done)
                {
                    // The status is Done because a previous POST registered successfully. What
                    // happens next depends on the auto-redirect setting.
                    QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 45, EventType.Information, "OnPost",
                        QlmCustomerSiteApp.CallingUser(HttpContext), "RegistrationInProgress is Done");
                    
                    bool bDoRedirect = QlmCustomerSiteApp.GetServerProperty("customerSite", "registerAutoRedirectWhenDone", false);
                    
                    // When RedirectWhenDone returns null, the handler carries on into
                    // btnRegister_Click. That method sees Done and tries RedirectWhenDone again
                    // before returning null.
                    if (bDoRedirect)
                    {
                        // Redirect to target URL
                        var result = RedirectWhenDone();
                        if (result != null) return result;
                    }
                    else
                    {
                        // Stay on page but show Done button
                        ShowRegisterButton = false;
                        ShowDoneButton = true;
                        try
                        {
                            // The resource lookup can throw, for example when the resource is
                            // missing, so the label falls back to plain English.
                            DoneButtonLabel = QlmCustomerSite.Resources.RegisterButtonDone;
                        }
                        catch
                        {
                            DoneButtonLabel = "Done";
                        }
                    }
                }

                // Set up UI controls after POST
                LoadControlVisibilitySettings();
                // The page model is new on every request, so each setting must be reloaded before
                // btnRegister_Click. It reads ShowSubscribeToMailList, ShowCaptcha,
                // ShowPrivacyConsent and the Show/Is*Required flags, and with stale values
                // validation would use field defaults.
                SetRegistrationTitlesAndCaptions();
                LoadUIContent();
                LoadThemeSettings();
                LoadCountries();
                LoadVisibilitySettings();
                SetRequiredFields();
                LoadReCaptchaSettings();
                SetupPrivacyPolicyDisplay(forceShow: true);

                // Call registration handler
                var result2 = btnRegister_Click();
                // A non-null result is always a redirect from RedirectWhenDone. Null means the
                // page re-renders with the messages and button states btnRegister_Click set.
                if (result2 != null) return result2;
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside btnRegister_Click are caught there, so this handler
                // catches failures in initialization, session restore or the settings loaders.
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 50, EventType.Error, "OnPost",
                    QlmCustomerSiteApp.CallingUser(HttpContext), $"Exception in OnPost: {ex.Message}");
            }

            // Returned after validation errors, failed registration, a success without redirect
            // and any caught exception.
            return Page();
        }
        
        /// <summary>
        /// Loads control visibility settings from configuration
        /// </summary>
        private void LoadControlVisibilitySettings()
        {
            // Besides hiding inputs, these flags also control validation. IsMissingRequiredFields
            // never requires phone, name, company or country while the matching field is hidden.
            ShowFullName = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationPage_showFullName", true);
            ShowCompany = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationPage_showCompany", true);
            ShowTelephone = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationPage_showPhone", true);
            ShowCountry = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationPage_showCountry", true);
        }

        /// <summary>
        /// Returns a redirect when registerButtonDoneUrl is configured, otherwise null. Callers
        /// treat null as "stay on the page".
        /// </summary>
        private IActionResult? RedirectWhenDone()
        {
            try
            {
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 70, EventType.Information, "RedirectWhenDone",
                    QlmCustomerSiteApp.CallingUser(HttpContext), "");

                // The target URL comes only from configuration and not from the request.
                var url = QlmCustomerSiteApp.GetServerProperty("customerSite", "registerButtonDoneUrl", "");
                if (!string.IsNullOrEmpty(url))
                {
                    QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 75, EventType.Information, "RedirectWhenDone",
                        QlmCustomerSiteApp.CallingUser(HttpContext), url);
                    
                    // Set registration status to NotStarted session
                    HttpContext.Session.SetString("RegistrationInProgress", RegistrationStatus.NotStarted.ToString());

                    // Check if target should redirect top-level window or parent window
                    bool redirectToTargetParent = QlmCustomerSiteApp.GetServerProperty("customerSite", "registerRedirectTargetParent", false);
                    // When the form runs inside a frame, the intermediate page receives the target
                    // URL-encoded as its url query value. For example, /thanks?a=1 is passed as
                    // %2Fthanks%3Fa%3D1.
                    if (redirectToTargetParent)
                    {
                        // Redirect to intermediate page that posts to parent window
                        var redirectPageUrl = $"~/QlmRegistrationFormRedirect?url={System.Net.WebUtility.UrlEncode(url)}";
                        QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 80, EventType.Information, "RedirectWhenDone",
                            QlmCustomerSiteApp.CallingUser(HttpContext), redirectPageUrl);
                        // The "~/" prefix is resolved against the application base path when the
                        // redirect result runs.
                        return Redirect(redirectPageUrl);
                    }
                    else
                    {
                        // Standard redirect to top-level URL
                        return Redirect(url);
                    }
                }
                else
                {
                    // No target URL configured - hide the register button
                    QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 82, EventType.Information, "RedirectWhenDone",
                        QlmCustomerSiteApp.CallingUser(HttpContext), "No target URL configured - hiding register button");
                    // The session status is left as it was here, so the Done state survives to
                    // later requests.
                    ShowRegisterButton = false;
                }
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 85, EventType.Error, "RedirectWhenDone",
                    QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
            }
            // Reached when no URL is configured and after any caught exception.
            return null;
        }

        /// <summary>
        /// The ref parameter shadows the field. Callers pass the field by ref, so a newly created
        /// object becomes the page's userRegistration. On success the object is also saved to
        /// session for the next POST to restore.
        /// </summary>
        protected void InitializeUserRegistration(ref QlmUserRegistration? userRegistration, bool bInitControls)
        {
            try
            {
                if (userRegistration == null)
                {
                    // A new instance is created only when none exists. An existing object, such as
                    // one restored from session, keeps its values, and InitializeValues then
                    // refreshes it.
                    userRegistration = new QlmUserRegistration(_webHostEnvironment);
                }

                // Reinitialize user registration with query strings for logging and license check
                userRegistration.InitializeValues(Request, true);

                // Set RequestSource to "webpage" for risk checking
                userRegistration.RequestSource = "webpage";

                // Ensure EmailTemplate is set
                if (string.IsNullOrEmpty(userRegistration.EmailTemplate))
                {
                    // An empty or null template name is replaced so that Register always has a
                    // template to use.
                    userRegistration.EmailTemplate = "QlmEmailTemplate.txt";
                }

                // True only from OnGet, so query keys such as is_email=... pre-fill the form on
                // first load. POST passes false and relies on the posted values instead.
                if (bInitControls)
                {
                    userRegistration.FullName = QlmCustomerSiteApp.QueryString(Request, "is_fullname");
                    userRegistration.Email = QlmCustomerSiteApp.QueryString(Request, "is_email");
                    userRegistration.Company = QlmCustomerSiteApp.QueryString(Request, "is_company");
                    userRegistration.Phone = QlmCustomerSiteApp.QueryString(Request, "is_phone");
                    userRegistration.Country = QlmCustomerSiteApp.QueryString(Request, "is_country");
                }
                
                // Save userRegistration to session
                SaveUserRegistrationToSession(userRegistration);
            }
            catch (Exception ex)
            {
                // An exception here is logged and swallowed. The registration object may then be
                // null or partly set, and the session key keeps its previous value.
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 135, EventType.Error, "InitializeUserRegistration",
                    QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
            }
        }
        
        /// <summary>
        /// Saves userRegistration to session state
        /// </summary>
        private void SaveUserRegistrationToSession(QlmUserRegistration? ur)
        {
            // The whole object is stored as one JSON string under the userRegistration key. OnPost
            // deserializes it into the same type.
            try
            {
                // Serialize userRegistration to JSON and save in session
                var json = System.Text.Json.JsonSerializer.Serialize(ur);
                HttpContext.Session.SetString("userRegistration", json);
            }
            catch (Exception ex)
            {
                // A serialization failure is only logged, and the earlier session value, if any,
                // stays in place.
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 136, EventType.Error, "SaveUserRegistrationToSession",
                    QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
            }
        }

        /// <summary>
        /// The consent checkbox is shown only when privacyPolicyUrl is configured. An empty URL
        /// hides it whatever forceShow says.
        /// </summary>
        private void SetupPrivacyPolicyDisplay(bool forceShow)
        {
            var privacyPolicyUrl = string.Empty;
            // The URL is looked up only while a registration object exists. With a null
            // userRegistration the consent checkbox stays hidden.
            if (userRegistration != null)
            {
                // Check if privacy policy URL is configured
                privacyPolicyUrl = QlmCustomerSiteApp.GetServerProperty("customerSite", "privacyPolicyUrl", "");
            }

            if (string.IsNullOrEmpty(privacyPolicyUrl))
            {
                ShowPrivacyConsent = false;
                return;
            }

            PrivacyPolicyUrl = privacyPolicyUrl;
            // Every call in this page passes true, so consent is visible whenever a policy URL is
            // configured.
            ShowPrivacyConsent = forceShow;
        }

        /// <summary>
        /// Sets required field flags from server properties
        /// </summary>
        private void SetRequiredFields()
        {
            // The defaults make only email required. Each flag can be changed by its own
            // customerSite property.
            try
            {
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 60, EventType.Information, "SetRequiredFields",
                    QlmCustomerSiteApp.CallingUser(HttpContext), "");
                
                IsPhoneRequired = QlmCustomerSiteApp.GetServerProperty("customerSite", "isPhoneRequired", false);
                IsFullNameRequired = QlmCustomerSiteApp.GetServerProperty("customerSite", "isFullNameRequired", false);
                IsEmailRequired = QlmCustomerSiteApp.GetServerProperty("customerSite", "isEmailRequired", true);
                IsCompanyRequired = QlmCustomerSiteApp.GetServerProperty("customerSite", "isCompanyRequired", false);
                IsCountryRequired = QlmCustomerSiteApp.GetServerProperty("customerSite", "isCountryRequired", false);
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 65, EventType.Error, "SetRequiredFields",
                    QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
            }
        }

        /// <summary>
        /// Copies only non-empty registration values into the bound properties. For example,
        /// ?is_country=Canada pre-selects Canada, while an absent key leaves the property null.
        /// </summary>
        private void InitializeUIControls()
        {
            try
            {
                if (!string.IsNullOrEmpty(userRegistration.FullName)) FullName = userRegistration.FullName;
                if (!string.IsNullOrEmpty(userRegistration.Email)) Email = userRegistration.Email;
                if (!string.IsNullOrEmpty(userRegistration.Company)) Company = userRegistration.Company;
                if (!string.IsNullOrEmpty(userRegistration.Phone)) Telephone = userRegistration.Phone;
                if (!string.IsNullOrEmpty(userRegistration.Country)) SelectedCountry = userRegistration.Country;
            }
            catch (Exception ex)
            {
                // A null userRegistration, possible when InitializeUserRegistration failed before
                // creating it, ends up here as a logged exception.
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 30, EventType.Error, "InitializeUIControls",
                    QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
            }
        }

        /// <summary>
        /// Loads visibility settings for page and master page elements
        /// </summary>
        private void LoadVisibilitySettings()
        {
            try
            {
                // ShowSubscribeToMailList decides whether btnRegister_Click trusts the posted
                // checkbox or the configured default.
                ShowSubscribeToMailList = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationPage_showSubscribeToMailList", true);
                ShowHeader = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationPage_showHeader", true);
                ShowCaption = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationPage_showCaption", true);
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 26, EventType.Error, "LoadVisibilitySettings",
                    QlmCustomerSiteApp.CallingUser(HttpContext), $"Error loading visibility settings: {ex.Message}");
            }
        }

        private void LoadUIContent()
        {
            // The logo comes from customerSiteLogo. When that is not set, GetLogoUrl receives a
            // theme-specific default logo to use instead.
            try
            {
                // Load customer site logo
                var siteLogo = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogo", "");
                var theme = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", "");
                var defaultLogo = QlmCustomerSiteApp.GetDefaultLogoForTheme(theme);
                LogoUrl = QlmCustomerSiteApp.GetLogoUrl(siteLogo, defaultLogo);

                // Load logo settings
                LogoWidth = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoWidth", "64px");
                LogoHeight = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoHeight", "64px");
                LogoAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoAlignment", "left");
                TitleAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTitleAlignment", "center");
            }
            catch
            {
                // Any failure restores the built-in logo and the same size and alignment defaults
                // that the property lookups use.
                LogoUrl = QlmCustomerSiteApp.GetImagePath("/Images/qlm_logo.png");
                LogoWidth = "64px";
                LogoHeight = "64px";
                LogoAlignment = "left";
                TitleAlignment = "center";
            }
        }

        private void LoadThemeSettings()
        {
            try
            {
                // The theme name is normalized first. An empty normalized name selects custom.css,
                // and anything else is resolved with "purple" passed as the second argument.
                var siteTheme = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", "");
                var normalizedTheme = QlmCustomerSiteApp.NormalizeThemeName(siteTheme);
                ThemeCssUrl = string.IsNullOrEmpty(normalizedTheme) 
                    ? QlmCustomerSiteApp.GetImagePath("/custom.css")
                    : QlmCustomerSiteApp.GetThemeCssUrl(normalizedTheme, "purple");
            }
            catch
            {
                // Any failure while resolving the theme falls back to custom.css.
                ThemeCssUrl = QlmCustomerSiteApp.GetImagePath("/custom.css");
            }
        }

        /// <summary>
        /// The language is chosen in order: query string, then the session value, then "en". The
        /// result is saved in session so later pages and requests reuse it.
        /// </summary>
        private void SetLanguageOnPageLoad(string? langFromQuery)
        {
            string? userLang = null;

            // Priority 1: Query parameter
            if (!string.IsNullOrEmpty(langFromQuery))
            {
                userLang = langFromQuery;
                HttpContext.Session.SetString("QlmLanguage", userLang);
            }
            // Priority 2: Session
            else if (HttpContext.Session.Keys.Contains("QlmLanguage"))
            {
                // The session key can exist and still hold null. The ?? "en" below then supplies
                // the fallback.
                userLang = HttpContext.Session.GetString("QlmLanguage");
            }
            // Priority 3: Default to 'en'
            else
            {
                userLang = "en";
                HttpContext.Session.SetString("QlmLanguage", userLang);
            }

            SelectedLanguage = userLang ?? "en";

            // Apply language to resources
            SetLanguageSettings(SelectedLanguage);

            // The final value is written back, so the session always holds a non-null language
            // after a GET.
            HttpContext.Session.SetString("QlmLanguage", SelectedLanguage);
        }

        private void SetLanguageSettings(string language)
        {
            try
            {
                if (!string.IsNullOrEmpty(language))
                {
                    // CreateSpecificCulture turns a neutral name into a specific culture, for
                    // example "fr" becomes fr-FR. An unknown name throws, and the empty catch then
                    // leaves the current culture unchanged.
                    var culture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
                    System.Globalization.CultureInfo.CurrentCulture = culture;
                    System.Globalization.CultureInfo.CurrentUICulture = culture;
                    
                    // Let the resources follow this request's CurrentUICulture
                    QlmCustomerSite.Resources.ResourceCulture = null;
                }
            }
            catch
            {
                // Use default culture on error
            }
        }

        /// <summary>
        /// Localized labels are used when customerSiteUseLocalizedCaptions is on. The application
        /// setting supplies that flag's default. Otherwise the English strings are used.
        /// </summary>
        private void SetRegistrationTitlesAndCaptions()
        {
            // If 'customerSiteUseLocalizedCaptions' is true, use Resources; else use hardcoded English defaults.
            if (QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteUseLocalizedCaptions", QlmWebService.Properties.Settings.Default.useLocalizedCaptions))
            {
                try
                {
                    // Title and caption can be overridden by customerSite properties even in
                    // localized mode. Each falls back to its resource string.
                    Title = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationFormTitle", QlmCustomerSite.Resources.RegistrationFormTitle);
                    RegistrationCaption = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationFormCaption", QlmCustomerSite.Resources.RegistrationFormCaption);
                    
                    FullNameLabel = QlmCustomerSite.Resources.RegistrationFormFullName;
                    EmailLabel = QlmCustomerSite.Resources.RegistrationFormEmail;
                    CompanyLabel = QlmCustomerSite.Resources.RegistrationFormCompany;
                    TelephoneLabel = QlmCustomerSite.Resources.RegistrationFormTelephone;
                    CountryLabel = QlmCustomerSite.Resources.RegistrationFormCountry;
                    PrivacyPolicyLinkText = QlmCustomerSite.Resources.RegistrationFormConsentCaption;
                    SubscribeLabel = QlmCustomerSite.Resources.LabelSubscribeToMailingList;
                    RegisterButtonLabel = QlmCustomerSite.Resources.RegistrationFormRegisterButton;
                    
                    // Try to use specific resource for Processing if available, otherwise fallback
                    try 
                    {
                        // ResourceManager.GetString returns null for a missing key, so
                        // ProcessingLabel keeps "Processing..." in that case. The inner catch
                        // stops a failure here from discarding labels already assigned.
                        var res = QlmCustomerSite.Resources.ResourceManager.GetString("Request_Processing"); 
                        if (!string.IsNullOrEmpty(res)) ProcessingLabel = res;
                    }
                    catch { }
                }
                catch
                {
                    // Any resource failure replaces all labels with English, including ones
                    // already localized above, so the page never mixes languages because of a
                    // partial failure.
                    SetDefaultEnglishStrings();
                }
            }
            else
            {
                SetDefaultEnglishStrings();
            }
        }

        /// <summary>
        /// DoneButtonLabel and the messages are not touched here. Their own code paths set them.
        /// </summary>
        private void SetDefaultEnglishStrings()
        {
            Title = "QLM Self Help";
            RegistrationCaption = "Please fill in the registration form below";
            FullNameLabel = "Full Name";
            EmailLabel = "Email";
            CompanyLabel = "Company";
            TelephoneLabel = "Telephone";
            CountryLabel = "Country";
            PrivacyPolicyLinkText = "I consent to your Privacy Policy";
            SubscribeLabel = "Subscribe to mailing list";
            RegisterButtonLabel = "Register";
            ProcessingLabel = "Processing...";
        }

        private void LoadCountries()
        {
            // The page model replaces the list on each request, so it never keeps entries from an
            // earlier load.
            try
            {
                // Use QlmLicenseLib.QlmMisc.GetCountries() for consistent country list
                Countries = QlmLicenseLib.QlmMisc.GetCountries();
            }
            catch
            {
                // Fallback to empty list if loading fails
                Countries = new List<string>();
            }
        }

        private void LoadReCaptchaSettings()
        {
            // Captcha stays off unless configured. When it is on, both keys are read from the
            // authentication section.
            try
            {
                // registrationPage_showReCaptcha defaults to 'false'
                ShowCaptcha = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationPage_showReCaptcha", false);
                if (ShowCaptcha)
                {
                    RecaptchaSiteKey = QlmCustomerSiteApp.GetServerProperty("authentication", "googleReCaptchaPublicKey", "");
                    RecaptchaPrivateKey = QlmCustomerSiteApp.GetServerProperty("authentication", "googleRecaptchaPrivateKey", "");
                    
                    // Without a site key the widget cannot render, so the captcha is switched off.
                    // btnRegister_Click then never calls ValidateRecaptcha.
                    if (string.IsNullOrEmpty(RecaptchaSiteKey))
                    {
                        ShowCaptcha = false;
                    }
                }
            }
            catch
            {
                // A failure reading the settings turns the captcha off rather than blocking
                // registration.
                ShowCaptcha = false;
            }
        }
        
        /// <summary>
        /// Validates reCAPTCHA response with Google's API
        /// </summary>
        private bool ValidateRecaptcha()
        {
            // An empty token, such as when the widget was never completed, fails at once with no
            // network call.
            if (string.IsNullOrEmpty(RecaptchaResponse))
            {
                return false;
            }

            try
            {
                // A new client is created and disposed for each verification, and the call blocks
                // on .Result until the verify endpoint answers.
                using (var client = new System.Net.Http.HttpClient())
                {
                    // The verify endpoint expects the private key as "secret" and the widget's
                    // token as "response", sent as a URL-encoded form body.
                    var parameters = new Dictionary<string, string>
                    {
                        { "secret", RecaptchaPrivateKey },
                        { "response", RecaptchaResponse }
                    };

                    var content = new System.Net.Http.FormUrlEncodedContent(parameters);
                    var response = client.PostAsync(QlmWebService.Properties.Settings.Default.recaptchaVerifyUrl, content).Result;
                    var responseString = response.Content.ReadAsStringAsync().Result;
                    
                    // The body is parsed whatever the HTTP status. A null result or a missing
                    // "success" counts as failure.
                    var recaptcha = System.Text.Json.JsonSerializer.Deserialize<GoogleRecaptchaResponse>(responseString);

                    return recaptcha?.Success ?? false;
                }
            }
            catch (Exception ex)
            {
                // Network errors, timeouts and malformed JSON all end here and count as a failed
                // captcha.
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 156, EventType.Error, "ValidateRecaptcha",
                    QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns a redirect result or null. Whatever path it takes, the finally block stores the
        /// resulting status in session.
        /// </summary>
        protected IActionResult? btnRegister_Click()
        {
            try
            {
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 90, EventType.Information, "QlmRegistrationForm.btnRegister_Click",
                    QlmCustomerSiteApp.CallingUser(HttpContext), _registrationStatus.ToString());

                // The registration is refreshed from the current request first, and posted form
                // values are then copied over it.
                userRegistration.InitializeValues(Request, true);

                // If checkbox is visible, use the bound property value
                // If checkbox is not visible, use default from server property
                if (ShowSubscribeToMailList)
                {
                    userRegistration.SubscribeToMailingList = SubscribeToMailingList;
                }
                else
                {
                    userRegistration.SubscribeToMailingList = QlmCustomerSiteApp.GetServerProperty("customerSite", "registrationPage_subscribeToMailListDefaultState", true);
                }

                // An already finished registration is never submitted twice. The method either
                // redirects or returns null so the page shows its Done state.
                if (_registrationStatus == RegistrationStatus.Done)
                {
                    var result = RedirectWhenDone();
                    if (result != null) return result;
                    return null;
                }

                // A stored InProgress status makes the request return with no changes. The finally
                // block writes InProgress back.
                if (_registrationStatus == RegistrationStatus.InProgress)
                {
                    return null;
                }

                // Copy form values to userRegistration
                if (FullName != null) userRegistration.FullName = FullName;
                // Each copy follows the same guard as FullName, so a field that was empty or not
                // posted keeps the value from InitializeValues or the session.
                if (Email != null) userRegistration.Email = Email;
                if (Telephone != null) userRegistration.Phone = Telephone;
                if (Company != null) userRegistration.Company = Company;
                if (SelectedCountry != null) userRegistration.Country = SelectedCountry;

                var message = string.Empty;

                // On a validation error the status is left as it was. The message is shown and the
                // finally block saves the unchanged status.
                if (!ValidateRequiredFields(userRegistration, out message))
                {
                    SetRegistrationMessages(message, true);
                    SetupPrivacyPolicyDisplay(forceShow: true);
                    return null;
                }
                else
                {
                    QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 95, EventType.Information, "QlmRegistrationForm.btnRegister_Click",
                        QlmCustomerSiteApp.CallingUser(HttpContext), $"ValidateRequiredFields is true. User: {userRegistration.Email}");
                    // The new status is only stored in session by the finally block. It does not
                    // reach the session until this method exits.
                    _registrationStatus = RegistrationStatus.InProgress;
                    // Disable the register button to prevent multiple submissions
                    IsRegisterButtonEnabled = false;

                    // Validate reCAPTCHA if it is shown
                    var okToContinue = false;
                    if (!ShowCaptcha)
                    {
                        okToContinue = true; // No captcha validation needed
                    }
                    else
                    {
                        // With the captcha shown, the outcome depends on ValidateRecaptcha, and
                        // any error there counts as failure.
                        okToContinue = ValidateRecaptcha();
                    }
                    
                    // Check privacy policy consent
                    if (okToContinue && ShowPrivacyConsent && Request.Form.ContainsKey("PrivacyPolicyConsent") && !PrivacyPolicyConsent)
                    {
                        // Privacy policy consent is required but not checked
                        QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 157, EventType.Information, "QlmRegistrationForm.btnRegister_Click",
                            QlmCustomerSiteApp.CallingUser(HttpContext), "Privacy policy consent not accepted");
                        // The privacy consent check runs only after the captcha has passed, so a
                        // failed captcha reports the captcha message instead.
                        _registrationStatus = RegistrationStatus.Failed;
                        SetRegistrationMessages("You must accept the privacy policy to continue.", true);
                        IsRegisterButtonEnabled = true; // Re-enable button after error
                        SetupPrivacyPolicyDisplay(forceShow: true);
                        return null;
                    }

                    if (okToContinue)
                    {
                        // Register supplies the message shown to the user on both success and
                        // failure.
                        if (userRegistration.Register(out var userLicense, out message))
                        {
                            _registrationStatus = RegistrationStatus.Done;
                            // The Done status is written at once as well as in the finally block,
                            // so it is stored even if the code below throws.
                            HttpContext.Session.SetString("RegistrationInProgress", _registrationStatus.ToString());
                            QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 100, EventType.Information, "QlmRegistrationForm.btnRegister_Click",
                                QlmCustomerSiteApp.CallingUser(HttpContext), "UserRegistration.Register succeeded");
                            SetRegistrationMessages(message, false);
                            
                            // Check config setting registerAutoRedirectWhenDone
                            bool bDoRedirect = QlmCustomerSiteApp.GetServerProperty("customerSite", "registerAutoRedirectWhenDone", false);
                            if (bDoRedirect)
                            {
                                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 101, EventType.Information, "QlmRegistrationForm.btnRegister_Click",
                                    QlmCustomerSiteApp.CallingUser(HttpContext), "Auto-redirect enabled - redirecting immediately");
                                
                                // A null result, meaning no URL or an error, falls through to
                                // return null, and the page then renders with the success message.
                                var result = RedirectWhenDone();
                                if (result != null) return result;
                            }
                            else
                            {
                                // Show Done button
                                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 102, EventType.Information, "QlmRegistrationForm.btnRegister_Click",
                                    QlmCustomerSiteApp.CallingUser(HttpContext), "Auto-redirect disabled - showing Done button");
                                // Hides Register and shows Done. A later POST with action "done"
                                // or a later GET then uses the Done-state logic.
                                ShowRegisterButton = false;
                                ShowDoneButton = true;
                                try
                                {
                                    DoneButtonLabel = QlmCustomerSite.Resources.RegisterButtonDone;
                                }
                                catch
                                {
                                    DoneButtonLabel = "Done"; // Fallback
                                }
                            }
                            
                            return null;
                        }
                        else
                        {
                            // A failed registration is logged here; Register's own message goes to
                            // the error display.
                            QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 105, EventType.Information, "QlmRegistrationForm.btnRegister_Click",
                                QlmCustomerSiteApp.CallingUser(HttpContext), "UserRegistration.Register failed");
                            _registrationStatus = RegistrationStatus.Failed;
                            SetRegistrationMessages(message, true);
                            // Re-enable button after error so user can retry
                            IsRegisterButtonEnabled = true;
                        }
                    }
                    else
                    {
                        // Captcha validation failed
                        QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 155, EventType.Information, "QlmRegistrationForm.btnRegister_Click",
                            QlmCustomerSiteApp.CallingUser(HttpContext), "reCAPTCHA validation failed");
                        _registrationStatus = RegistrationStatus.Failed;
                        // The message comes from resources, so it follows the culture chosen on
                        // GET.
                        SetRegistrationMessages(QlmCustomerSite.Resources.CaptchaInvalid, true);
                        IsRegisterButtonEnabled = true; // Re-enable button after error
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception, an InProgress status becomes Failed before finally saves it.
                if (_registrationStatus == RegistrationStatus.InProgress)
                {
                    // Only an exception thrown after the InProgress point is turned into Failed.
                    // Earlier statuses are kept as they were.
                    _registrationStatus = RegistrationStatus.Failed;
                    IsRegisterButtonEnabled = true;
                }
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 110, EventType.Error, "QlmRegistrationForm.btnRegister_Click",
                    QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
                // Ensure privacy policy is visible on error
                SetupPrivacyPolicyDisplay(forceShow: true);
            }
            finally
            {
                // Runs on every exit, including each early return and redirect in the try block,
                // so session always reflects _registrationStatus when the method ends.
                HttpContext.Session.SetString("RegistrationInProgress", _registrationStatus.ToString());
            }
            return null;
        }

        /// <summary>
        /// Length checks come first, then the required-email check, then the per-field required
        /// checks. The first failure sets the message and stops. For example, a 101-character full
        /// name returns "Full Name cannot exceed 100 characters."
        /// </summary>
        protected bool ValidateRequiredFields(QlmUserRegistration ur, out string message)
        {
            message = string.Empty;
            
            // 1. Length validation
            // 2. Required validation
            
            if (!string.IsNullOrEmpty(ur.FullName) && ur.FullName.Length > 100)
            {
                message = $"Full Name cannot exceed {100} characters.";
                return false;
            }
            if (!string.IsNullOrEmpty(ur.Email) && ur.Email.Length > 100)
            {
                message = $"Email cannot exceed {100} characters.";
                return false;
            }

            // A missing required email uses the MissingEmail resource here, before
            // IsMissingRequiredFields gets to its own email check.
            if (this.IsEmailRequired && string.IsNullOrEmpty(ur.Email))
            {
                 message = QlmCustomerSite.Resources.MissingEmail;
                 return false;
            }
            
            // IsMissingRequiredFields checks the userRegistration field, not ur. Every call in
            // this page passes that same object.
            if (IsMissingRequiredFields(out message))
            {
                // Message is set by IsMissingRequiredFields
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true with a message for the first missing required field, checked in the order
        /// phone, full name, email, company, country. Except for email, a field counts only when it
        /// is both visible and required, so a required but hidden phone is never reported.
        /// </summary>
        private bool IsMissingRequiredFields(out string message)
        {
            message = string.Empty;
            try
            {
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 145, EventType.Information, "QlmRegistrationForm.GetMissingRequiredFields",
                    QlmCustomerSiteApp.CallingUser(HttpContext), "");
                
                // Check required fields in order: Phone, FullName, Email, Company, Country
                if (ShowTelephone && IsPhoneRequired && string.IsNullOrEmpty(userRegistration.Phone))
                {
                    message = QlmCustomerSite.Resources.RequiredFieldPhone;
                    return true;
                }
                if (ShowFullName && IsFullNameRequired && string.IsNullOrEmpty(userRegistration.FullName))
                {
                    message = QlmCustomerSite.Resources.RequiredFieldFullName;
                    return true;
                }
                if (IsEmailRequired && string.IsNullOrEmpty(userRegistration.Email))
                {
                    message = QlmCustomerSite.Resources.RequiredFieldEmail;
                    return true;
                }
                if (ShowCompany && IsCompanyRequired && string.IsNullOrEmpty(userRegistration.Company))
                {
                    message = QlmCustomerSite.Resources.RequiredFieldCompany;
                    return true;
                }
                if (ShowCountry && IsCountryRequired && string.IsNullOrEmpty(userRegistration.Country))
                {
                    message = QlmCustomerSite.Resources.RequiredFieldCountry;
                    return true;
                }
                
                // No missing required fields
            }
            catch (Exception ex)
            {
                // An exception, such as a null userRegistration, is logged and counted as nothing
                // missing, so validation passes with an empty message.
                QlmCustomerSiteApp.LogEvent("QlmRegistrationForm", 150, EventType.Error, "QlmRegistrationForm.IsMissingRequiredFields",
                    QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
            }

            // Reached when every visible required field has a value or a check threw.
            return false;
        }

        /// <summary>
        /// Exactly one of the two messages is non-empty afterwards. Errors get a "* " prefix, so
        /// "Missing" is shown as "* Missing".
        /// </summary>
        private void SetRegistrationMessages(string msg, bool isError)
        {
            if (isError)
            {
                ErrorMessage = "* " + msg;
                SuccessMessage = string.Empty;
            }
            else
            {
                SuccessMessage = msg;
                ErrorMessage = string.Empty;
            }
        }
    }
}
