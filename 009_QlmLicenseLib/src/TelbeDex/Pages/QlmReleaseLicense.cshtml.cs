/*
 * Serves a Razor page that releases (deactivates) a license for an activation key and computer ID.
 * Both GET and POST first run the same loaders, which read server properties into display flags,
 * logo and theme URLs, the session language and culture, and the on-page captions. GET also fills
 * the fields from the query string and releases at once when both key and computer ID are present;
 * POST checks the required fields first. ReleaseLicense checks the verification code and the
 * minimum activation period, then asks the web service to release the key. It reports the outcome
 * through ErrorMessage or SuccessMessage, which the page displays.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;
using System;
using System.Linq;
using System.Globalization;
using System.Threading;

namespace TelbeDex.Pages
{
    /// <summary>
    /// Posts to this page are accepted without an antiforgery token.
    /// </summary>
    [IgnoreAntiforgeryToken]
    public class QlmReleaseLicenseModel : PageModel
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        /// <summary>
        /// Passes the injected accessor to the shared customer-site helper each time a page model
        /// is built.
        /// </summary>
        public QlmReleaseLicenseModel(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
            QlmCustomerSite.QlmCustomerSiteApp.ConfigureHttpContextAccessor(httpContextAccessor);
        }

        /// <summary>
        /// [BindProperty] without SupportsGet binds only on POST, so on GET these fields are filled
        /// by LoadQueryParameters instead.
        /// </summary>
        [BindProperty]
        public string ActivationKey { get => _activationKey; set => _activationKey = value; }
        private string _activationKey = string.Empty;

        [BindProperty]
        public string ComputerId { get => _computerId; set => _computerId = value; }
        private string _computerId = string.Empty;

        [BindProperty]
        public string VerificationCode { get => _verificationCode; set => _verificationCode = value; }
        private string _verificationCode = string.Empty;

        [BindProperty]
        public string? SelectedLanguage { get => _selectedLanguage; set => _selectedLanguage = value; }
        /// <summary>
        /// Starts as "en" but is always overwritten by LoadLanguage before the page renders.
        /// </summary>
        private string? _selectedLanguage = "en";

        /// <summary>
        /// Default title; LoadLocalizedTexts and LoadDefaultTexts both replace it with "License
        /// Deactivation" or its localized form.
        /// </summary>
        public string Title { get => _title; set => _title = value; }
        private string _title = "Release License";

        public string LogoUrl { get => _logoUrl; set => _logoUrl = value; }
        private string _logoUrl = "~/Images/qlm_logo.png";

        public string ThemeCssUrl { get => _themeCssUrl; set => _themeCssUrl = value; }
        private string _themeCssUrl = "~/themes/theme-purple.css";

        public string LogoAlt { get => _logoAlt; set => _logoAlt = value; }
        private string _logoAlt = "QLM Logo";

        public string LogoWidth { get => _logoWidth; set => _logoWidth = value; }
        private string _logoWidth = "64px";

        public string LogoHeight { get => _logoHeight; set => _logoHeight = value; }
        private string _logoHeight = "64px";

        public string LogoAlignment { get => _logoAlignment; set => _logoAlignment = value; }
        private string _logoAlignment = "left";

        public string TitleAlignment { get => _titleAlignment; set => _titleAlignment = value; }
        private string _titleAlignment = "center";

        public string UploadIconUrl { get => _uploadIconUrl; set => _uploadIconUrl = value; }
        private string _uploadIconUrl = "/Images/cloud-upload_blue.png";

        public string DownloadIconUrl { get => _downloadIconUrl; set => _downloadIconUrl = value; }
        private string _downloadIconUrl = "/Images/cloud-download_blue.png";

        public string InfoIconUrl { get => _infoIconUrl; set => _infoIconUrl = value; }
        private string _infoIconUrl = "/Images/info_blue.png";

        public string SendIconUrl { get => _sendIconUrl; set => _sendIconUrl = value; }
        private string _sendIconUrl = "/Images/send_blue.png";

        public string PageCaption1 { get => _pageCaption1; set => _pageCaption1 = value; }
        private string _pageCaption1 = string.Empty;

        public string PageCaption2 { get => _pageCaption2; set => _pageCaption2 = value; }
        private string _pageCaption2 = string.Empty;

        public string ActivationKeyPlaceholder { get => _activationKeyPlaceholder; set => _activationKeyPlaceholder = value; }
        private string _activationKeyPlaceholder = string.Empty;

        public string ComputerIdPlaceholder { get => _computerIdPlaceholder; set => _computerIdPlaceholder = value; }
        private string _computerIdPlaceholder = string.Empty;

        public string VerificationCodePlaceholder { get => _verificationCodePlaceholder; set => _verificationCodePlaceholder = value; }
        private string _verificationCodePlaceholder = string.Empty;

        public string ReleaseLicenseButtonText { get => _releaseLicenseButtonText; set => _releaseLicenseButtonText = value; }
        private string _releaseLicenseButtonText = string.Empty;

        public string ErrorMessage { get => _errorMessage; set => _errorMessage = value; }
        private string _errorMessage = string.Empty;

        public string SuccessMessage { get => _successMessage; set => _successMessage = value; }
        private string _successMessage = string.Empty;

        /// <summary>
        /// Replaced by LoadConfiguration; it controls the verification-code input, the
        /// required-field check in OnPost and the caption choice.
        /// </summary>
        public bool ShowVerificationCode { get => _showVerificationCode; set => _showVerificationCode = value; }
        private bool _showVerificationCode = false;

        public bool ShowComputerId { get => _showComputerId; set => _showComputerId = value; }
        private bool _showComputerId = true;

        /// <summary>
        /// Set to true whenever the computer ID or verification code input is shown, because the
        /// second caption explains one of them.
        /// </summary>
        public bool ShowCaption2 { get => _showCaption2; set => _showCaption2 = value; }
        private bool _showCaption2 = true;

        /// <summary>
        /// These four flags come from LoadLegacyDisplaySettings and default to true when the
        /// property is absent or the read throws.
        /// </summary>
        public bool ShowActivateLink { get => _showActivateLink; set => _showActivateLink = value; }
        private bool _showActivateLink = true;

        public bool ShowDeactivateLink { get => _showDeactivateLink; set => _showDeactivateLink = value; }
        private bool _showDeactivateLink = true;

        public bool ShowGetLicenseInfoLink { get => _showGetLicenseInfoLink; set => _showGetLicenseInfoLink = value; }
        private bool _showGetLicenseInfoLink = true;

        public bool ShowEmailLicenseKeysLink { get => _showEmailLicenseKeysLink; set => _showEmailLicenseKeysLink = value; }
        private bool _showEmailLicenseKeysLink = true;

        /// <summary>
        /// Chooses between resource-based captions and the hard-coded English ones in
        /// LoadDefaultTexts.
        /// </summary>
        private bool _useLocalizedCaptions = true;

        /// <summary>
        /// is_language comes from the query string; a non-empty value is stored in the session and
        /// wins over any earlier choice.
        /// </summary>
        public IActionResult OnGet(string? is_language = null)
        {
            try
            {
                // Initialization runs before every loader that reads server properties.
                QlmCustomerSite.QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                LoadConfiguration();
                LoadLegacyDisplaySettings();
                LoadLogoSettings();
                LoadThemeSettings();
                // The language and culture are applied before LoadLocalizedTexts so that the
                // resource strings are read in the selected culture.
                LoadLanguage(is_language);
                LoadLocalizedTexts();
                // Query values run last, after the display settings, so they only fill the bound
                // fields.
                LoadQueryParameters();

                string sActivationKey = ActivationKey?.Trim() ?? string.Empty;
                string sComputerId = ComputerId?.Trim() ?? string.Empty;
                // A link such as ?is_avkey=AB-CD&is_pcid=PC1 sets ActivationKey to "ABCD" and
                // ComputerId to "PC1", so the release runs straight from the GET request with no
                // form submit.
                if (!string.IsNullOrEmpty(sActivationKey) && !string.IsNullOrEmpty(sComputerId))
                {
                    ReleaseLicense();
                }
            }
            catch
            {
            }

            // Any exception above is swallowed, and the page renders with whatever state had been
            // set up to that point.
            return Page();
        }

        public IActionResult OnPost()
        {
            // On POST the language is still read from the query string, not from the bound
            // SelectedLanguage form field.
            string? sLanguage = HttpContext.Request.Query["is_language"];

            QlmCustomerSite.QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
            LoadConfiguration();
            LoadLegacyDisplaySettings();
            LoadLogoSettings();
            LoadThemeSettings();
            LoadLanguage(sLanguage);
            LoadLocalizedTexts();
            // Clearing the model state makes the rendered inputs show the model's current property
            // values rather than the raw posted values.
            ModelState.Clear();

            bool bIsError = false;
            string sActivationKey = ActivationKey?.Trim() ?? string.Empty;
            if (string.IsNullOrEmpty(sActivationKey))
            {
                bIsError = true;
            }

            // The verification code is required only when the feature is on and the posted form
            // actually carried that field.
            bool bHasVerificationCodeField = Request.Form.ContainsKey("VerificationCode");
            if (ShowVerificationCode && bHasVerificationCodeField)
            {
                string sVerificationCode = VerificationCode?.Trim() ?? string.Empty;
                if (string.IsNullOrEmpty(sVerificationCode))
                {
                    bIsError = true;
                }
            }

            if (bIsError)
            {
                // The ActivationKey marker is added whenever validation fails, including when only
                // the verification code was missing.
                ModelState.AddModelError("ActivationKey", "*");
                if (ShowVerificationCode && bHasVerificationCodeField)
                {
                    ModelState.AddModelError("VerificationCode", "*");
                }
                return Page();
            }

            // ReleaseLicense catches its own exceptions, so this handler only logs what escapes
            // from it, with event code 500.
            try
            {
                ReleaseLicense();
            }
            catch (Exception ex)
            {
                ErrorMessage = "An error occurred: " + ex.Message;
                QlmCustomerSite.QlmCustomerSiteApp.LogEvent("QlmReleaseLicense",
                    500,
                    QlmServerUtils.QlmApp.EventType.Error, "OnPost",
                    QlmCustomerSite.QlmCustomerSiteApp.CallingUser(HttpContext),
                    "Error releasing license: " + ex.Message);
            }

            return Page();
        }

        private void LoadConfiguration()
        {
            try
            {
                // The customerSite server property overrides the application setting, which serves
                // as its default.
                ShowVerificationCode = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "showDeactivationVerificationCode",
                    QlmWebService.Properties.Settings.Default.showDeactivationVerificationCode);
                // Read directly from the application settings, with no server-property override.
                ShowComputerId = QlmWebService.Properties.Settings.Default.showComputerIDOnDeactivatePage;
                ShowCaption2 = ShowComputerId || ShowVerificationCode;
                _useLocalizedCaptions = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "customerSiteUseLocalizedCaptions",
                    QlmWebService.Properties.Settings.Default.useLocalizedCaptions);
            }
            catch
            {
                // Fallbacks: no verification code, computer ID shown, both captions shown,
                // localized captions used.
                ShowVerificationCode = false;
                ShowComputerId = true;
                ShowCaption2 = true;
                _useLocalizedCaptions = true;
            }
        }

        private void LoadLegacyDisplaySettings()
        {
            try
            {
                ShowActivateLink = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "showActivateLink",
                    true);
                ShowDeactivateLink = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "showDeactivateLink",
                    true);
                ShowGetLicenseInfoLink = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "showGetLicenseInformationLink",
                    true);
                ShowEmailLicenseKeysLink = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "showEmailLicenseKeysLink",
                    true);
            }
            catch
            {
                ShowActivateLink = true;
                ShowDeactivateLink = true;
                ShowGetLicenseInfoLink = true;
                ShowEmailLicenseKeysLink = true;
            }
        }

        /// <summary>
        /// Dashes are stripped from is_avkey; is_pcid and is_deactcode are copied as given. Empty
        /// or missing parameters leave the fields unchanged.
        /// </summary>
        private void LoadQueryParameters()
        {
            try
            {
                string sActivationKey = QlmCustomerSite.QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_avkey");
                if (!string.IsNullOrEmpty(sActivationKey))
                {
                    ActivationKey = sActivationKey.Replace("-", "");
                }

                string sComputerId = QlmCustomerSite.QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_pcid");
                if (!string.IsNullOrEmpty(sComputerId))
                {
                    ComputerId = sComputerId;
                }

                string sVerificationCode = QlmCustomerSite.QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_deactcode");
                if (!string.IsNullOrEmpty(sVerificationCode))
                {
                    VerificationCode = sVerificationCode;
                }
            }
            catch
            {
                // Keep empty fields if query parameters are not available.
            }
        }

        /// <summary>
        /// Trims the inputs and looks up the stored license. It refuses the release if the
        /// verification code fails or the activation is too recent, then releases through the web
        /// service. It sets ErrorMessage or SuccessMessage and never throws.
        /// </summary>
        private void ReleaseLicense()
        {
            string strRes = string.Empty;
            string sActivationKey = ActivationKey?.Trim() ?? string.Empty;
            string sComputerId = ComputerId?.Trim() ?? string.Empty;
            // The audit trail manager records only the two refusal cases below, with codes 1001
            // and 1002.
            QlmServerUtils.QlmAuditTrailMgr auditTrailMgr = new QlmServerUtils.QlmAuditTrailMgr(
                QlmCustomerSite.QlmCustomerSiteApp.GetContext(),
                QlmCustomerSite.QlmCustomerSiteApp.LoggingLevel);

            try
            {
                QlmLicenseLib.ILicenseInfo pLicenseInfo = QlmCustomerSite.QlmCustomerSiteApp.GetLicenseInfo(sActivationKey);
                // The comparison ignores case and dashes. When the stored key differs, for example
                // in case, the stored form replaces both the local copy and the bound field used
                // for display.
                if (String.Compare(pLicenseInfo.ActivationKey, sActivationKey.Replace("-", ""), true) != 0)
                {
                    sActivationKey = pLicenseInfo.ActivationKey;
                    ActivationKey = pLicenseInfo.ActivationKey;
                }

                // The setting is read again here instead of using ShowVerificationCode, so the GET
                // release path enforces the code as well, even when no code was entered.
                bool bShowDeactivationVerificationCode = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "showDeactivationVerificationCode",
                    QlmWebService.Properties.Settings.Default.showDeactivationVerificationCode);
                string sVerificationCode = VerificationCode?.Trim() ?? string.Empty;
                // An empty code is passed through as an empty string and judged by
                // VerifyDeactivationCode.
                if (bShowDeactivationVerificationCode &&
                    !QlmLicenseLib.QlmMisc.VerifyDeactivationCode(
                        sActivationKey, sComputerId, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, sVerificationCode))
                {
                    ErrorMessage = QlmCustomerSite.Resources.DeactivationCodeFailedVerification;
                    auditTrailMgr.AddAuditTrailRecord(1001, "CustomerSite.Deactivation.Refused",
                        string.Format(QlmCustomerSite.Resources.DeactivationCodeFailedVerificationLog, sVerificationCode, sActivationKey),
                        QlmCustomerSite.QlmCustomerSiteApp.CallingUser(HttpContext));
                    return;
                }

                // The period is in minutes, and -1 disables the check; an ActivationDate of
                // DateTime.MinValue also skips it.
                int nPreventDeactivationPeriod = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty(
                    "customerSite",
                    "preventDeactivationPeriod",
                    -1);
                if (nPreventDeactivationPeriod != -1 && pLicenseInfo.ActivationDate != DateTime.MinValue)
                {
                    // The activation date is compared against UTC now.
                    TimeSpan timeSpan = DateTime.UtcNow - pLicenseInfo.ActivationDate;
                    if (timeSpan.TotalMinutes < nPreventDeactivationPeriod)
                    {
                        // With a period of 60 and an activation 45.2 minutes ago,
                        // Math.Ceiling(|45.2 - 60|) = 15 minutes remaining is put into the
                        // message.
                        string strResult = string.Format(QlmCustomerSite.Resources.DeactivationPeriodFailed,
                            pLicenseInfo.ActivationKey, Math.Ceiling(Math.Abs(timeSpan.TotalMinutes - nPreventDeactivationPeriod)));
                        ErrorMessage = strResult;
                        auditTrailMgr.AddAuditTrailRecord(1002, "CustomerSite.Deactivation.Refused", strResult,
                            QlmCustomerSite.QlmCustomerSiteApp.CallingUser(HttpContext));
                        return;
                    }
                }

                // The license object is built with the communication key, web service URL and
                // version from the application settings, and is then used for the product lookup,
                // validation and release.
                QlmLicenseLib.QlmLicense pLicense = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                pLicense.CommunicationEncryptionKey = QlmWebService.Properties.Settings.Default.communicationEncryptionKey;
                pLicense.DefaultWebServiceUrl = QlmWebService.Properties.Settings.Default.webServiceUrl;
                pLicense.Version = QlmWebService.Properties.Settings.Default.qlmVersion;

                QlmServerUtils.QlmProduct pProduct = QlmServerUtils.QlmDbUtils.FindProduct(
                    QlmCustomerSite.QlmCustomerSiteApp.GetContext(),
                    pLicenseInfo.ActivationKey, string.Empty, pLicense);
                // With no product for the key, the user sees an error and no release is attempted.
                if (pProduct == null)
                {
                    ErrorMessage = string.Format(QlmCustomerSite.Resources.NoProductFoundForAk, pLicenseInfo.ActivationKey);
                    return;
                }

                // The validation result is formatted into a message that ParseResults may update
                // through its ref argument.
                string sValidateResult = pLicense.ValidateLicense(pLicenseInfo.ActivationKey);
                string sOriginalValidationResults = String.Format(QlmCustomerSite.Resources.LicenseValidationResult, sValidateResult);

                pLicense.ReleaseLicense(pLicense.DefaultWebServiceUrl, pLicenseInfo.ActivationKey, sComputerId, out strRes);

                QlmLicenseLib.ILicenseInfo info = new QlmLicenseLib.LicenseInfo();
                string sResults = string.Empty;
                // When parsing succeeds, the possibly updated validation message is shown.
                // Otherwise the raw server response is used only if that message is empty.
                if (pLicense.ParseResults(strRes, ref info, ref sOriginalValidationResults))
                {
                    sResults = sOriginalValidationResults;
                }
                else
                {
                    if (String.IsNullOrEmpty(sOriginalValidationResults))
                    {
                        sResults = strRes;
                    }
                    else
                    {
                        sResults = sOriginalValidationResults;
                    }
                }

                // Any result containing "error", "failed" or "not" anywhere, in any case, is shown
                // as an error; every other result is shown as success.
                if (sResults.Contains("error", System.StringComparison.OrdinalIgnoreCase) ||
                    sResults.Contains("failed", System.StringComparison.OrdinalIgnoreCase) ||
                    sResults.Contains("not", System.StringComparison.OrdinalIgnoreCase))
                {
                    ErrorMessage = sResults;
                }
                else
                {
                    SuccessMessage = sResults;
                }
            }
            catch (Exception ex)
            {
                // The message includes the key, the computer ID and the exception text.
                ErrorMessage = string.Format(
                    QlmCustomerSite.Resources.ErrorDeactivatingKey,
                    sActivationKey, sComputerId, ex.Message);
            }
        }

        /// <summary>
        /// The theme's default logo is passed to GetLogoUrl, so the theme picks the logo when no
        /// customerSiteLogo is set. Size and alignment fall back to 64px, left and center.
        /// </summary>
        private void LoadLogoSettings()
        {
            try
            {
                string sLogoPath = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogo", string.Empty);
                string sTheme = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty);
                string sDefaultLogo = QlmCustomerSite.QlmCustomerSiteApp.GetDefaultLogoForTheme(sTheme);
                LogoUrl = QlmCustomerSite.QlmCustomerSiteApp.GetLogoUrl(sLogoPath, sDefaultLogo);
                LogoWidth = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoWidth", "64px");
                LogoHeight = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoHeight", "64px");
                LogoAlignment = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoAlignment", "left");
                TitleAlignment = QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTitleAlignment", "center");
            }
            catch
            {
                // The catch-all fallback uses the same values as the field initializers, except
                // that the logo path is resolved through GetImagePath.
                LogoUrl = QlmCustomerSite.QlmCustomerSiteApp.GetImagePath("/Images/qlm_logo.png");
                LogoWidth = "64px";
                LogoHeight = "64px";
                LogoAlignment = "left";
                TitleAlignment = "center";
            }
        }

        /// <summary>
        /// A theme that normalizes to empty falls back to custom.css. Otherwise the theme
        /// stylesheet is resolved with "purple" as the second argument. The icons always follow the
        /// theme that was used.
        /// </summary>
        private void LoadThemeSettings()
        {
            try
            {
                string sTheme = QlmCustomerSite.QlmCustomerSiteApp.NormalizeThemeName(QlmCustomerSite.QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty));
                ThemeCssUrl = string.IsNullOrEmpty(sTheme)
                    ? QlmCustomerSite.QlmCustomerSiteApp.GetImagePath("/custom.css")
                    : QlmCustomerSite.QlmCustomerSiteApp.GetThemeCssUrl(sTheme, "purple");
                LoadActionIcons(sTheme);
            }
            catch
            {
                ThemeCssUrl = QlmCustomerSite.QlmCustomerSiteApp.GetImagePath("/custom.css");
                // The icons are still loaded on failure, with an empty theme name, so their URLs
                // are always set.
                LoadActionIcons(string.Empty);
            }
        }

        private void LoadActionIcons(string sTheme)
        {
            UploadIconUrl = QlmCustomerSite.QlmCustomerSiteApp.GetActionIconUrl(sTheme, "cloud-upload");
            DownloadIconUrl = QlmCustomerSite.QlmCustomerSiteApp.GetActionIconUrl(sTheme, "cloud-download");
            InfoIconUrl = QlmCustomerSite.QlmCustomerSiteApp.GetActionIconUrl(sTheme, "info");
            SendIconUrl = QlmCustomerSite.QlmCustomerSiteApp.GetActionIconUrl(sTheme, "send");
        }

        /// <summary>
        /// Priority is the argument, then the session's QlmLanguage, then "en". The final value is
        /// written back to the session so later requests keep the choice.
        /// </summary>
        private void LoadLanguage(string? language)
        {
            string? sLanguage = null;

            if (!string.IsNullOrEmpty(language))
            {
                sLanguage = language;
                HttpContext.Session.SetString("QlmLanguage", sLanguage);
            }
            else if (HttpContext.Session.Keys.Contains("QlmLanguage"))
            {
                sLanguage = HttpContext.Session.GetString("QlmLanguage");
            }
            else
            {
                sLanguage = "en";
                HttpContext.Session.SetString("QlmLanguage", sLanguage);
            }

            // Session.GetString can return null, so "en" is the last fallback.
            SelectedLanguage = sLanguage ?? "en";
            ApplyLocaleToResources(SelectedLanguage);
            HttpContext.Session.SetString("QlmLanguage", SelectedLanguage);
        }

        private void ApplyLocaleToResources(string culture)
        {
            try
            {
                if (!String.IsNullOrEmpty(culture))
                {
                    // CreateSpecificCulture maps a neutral name such as "fr" to a specific culture
                    // such as "fr-FR". An unknown name throws and leaves the current culture
                    // unchanged.
                    CultureInfo ci = CultureInfo.CreateSpecificCulture(culture);
                    CultureInfo.CurrentCulture = ci;
                    CultureInfo.CurrentUICulture = ci;
                    // Both the CultureInfo current values and the thread's values are set, so
                    // formatting and resource lookups on this thread use the chosen culture.
                    Thread.CurrentThread.CurrentCulture = ci;
                    Thread.CurrentThread.CurrentUICulture = ci;
                    // Clearing the explicit resources culture keeps it from overriding the culture
                    // just set.
                    QlmCustomerSite.Resources.ResourceCulture = null;
                }
            }
            catch
            {
                // On culture failures, keep the active resources culture.
            }
        }

        /// <summary>
        /// Needs LoadConfiguration and LoadLanguage to have run, because it reads the display flags
        /// and the active culture. Each ?? fallback matches the string in LoadDefaultTexts.
        /// </summary>
        private void LoadLocalizedTexts()
        {
            if (_useLocalizedCaptions)
            {
                try
                {
                    Title = QlmCustomerSite.Resources.ReleaseLicenseTitle ?? "License Deactivation";
                    // Caption 1 has three cases: verification code shown, computer ID only, or
                    // neither. For example, ShowComputerId=true with ShowVerificationCode=false
                    // gives the key-and-computer-ID caption.
                    if (ShowComputerId || ShowVerificationCode)
                    {
                        if (ShowVerificationCode)
                        {
                            PageCaption1 = QlmCustomerSite.Resources.ReleaseLicenseCaption1VerificationCode ?? "Enter your Activation Key, Computer ID and Verification Code.";
                        }
                        else
                        {
                            PageCaption1 = QlmCustomerSite.Resources.ReleaseLicenseCaption1 ?? "Enter your Activation Key and Computer ID";
                        }
                    }
                    else
                    {
                        PageCaption1 = QlmCustomerSite.Resources.ReleaseLicenseCaptionNoComputerId ?? "Enter your Activation Key";
                    }

                    if (ShowVerificationCode)
                    {
                        PageCaption2 = QlmCustomerSite.Resources.ReleaseLicenseCaption2VerificationCode ?? "The Verification Code is displayed when you deactivate the license from the application.";
                    }
                    else
                    {
                        PageCaption2 = QlmCustomerSite.Resources.ReleaseLicenseCaption2 ?? "If your Activation Key is associated with a single system, the Computer ID field is optional";
                    }

                    ActivationKeyPlaceholder = QlmCustomerSite.Resources.LabelActivationKey ?? "Activation Key";
                    ComputerIdPlaceholder = QlmCustomerSite.Resources.LabelComputerId ?? "Computer ID";
                    VerificationCodePlaceholder = QlmCustomerSite.Resources.LabelVerificationCode ?? "Verification Code";
                    ReleaseLicenseButtonText = QlmCustomerSite.Resources.ButtonDeactivate ?? "Deactivate";
                }
                catch
                {
                    // If any resource lookup throws, all texts are replaced by the English
                    // defaults, not just the one that failed.
                    LoadDefaultTexts();
                }
            }
            else
            {
                LoadDefaultTexts();
            }
        }

        /// <summary>
        /// Applies the same caption selection as LoadLocalizedTexts with fixed English strings, so
        /// any change to one should be mirrored in the other.
        /// </summary>
        private void LoadDefaultTexts()
        {
            Title = "License Deactivation";
            if (ShowComputerId || ShowVerificationCode)
            {
                if (ShowVerificationCode)
                {
                    PageCaption1 = "Enter your Activation Key, Computer ID and Verification Code.";
                }
                else
                {
                    PageCaption1 = "Enter your Activation Key and Computer ID";
                }
            }
            else
            {
                PageCaption1 = "Enter your Activation Key";
            }
            if (ShowVerificationCode)
            {
                PageCaption2 = "The Verification Code is displayed when you deactivate the license from the application.";
            }
            else
            {
                PageCaption2 = "If your Activation Key is associated with a single system, the Computer ID field is optional";
            }
            ActivationKeyPlaceholder = "Activation Key";
            ComputerIdPlaceholder = "Computer ID";
            VerificationCodePlaceholder = "Verification Code";
            ReleaseLicenseButtonText = "Deactivate";
        }
    }
}
