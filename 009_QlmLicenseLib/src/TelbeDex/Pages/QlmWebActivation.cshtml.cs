/*
 * Runs the offline license activation page, where a user enters an activation key and a computer
 * ID, or they arrive in the query string, and gets back a computer key, a signed license file or a
 * product properties file. Each handler first initializes QlmCustomerSiteApp. It then sets the
 * culture, captions, logo, theme and privacy settings, reads the query string before the display
 * settings and product list that depend on it, and only then validates and calls
 * ProcessActivation. ProcessActivation validates the key through the license library, then either
 * builds a license file or activates through the web service. It reports back only through
 * ErrorMessage, SuccessMessage, ComputerKey and the session. The session carries the chosen
 * language under "QlmLanguage" and any file waiting for download under "signedXml", with its kind
 * under "downloadType". A later request to the DownloadFile handler takes that file out once and
 * returns it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Net.Http.Headers;
using QlmServerHelper;
using QlmServerUtils;
using QlmLicenseLib;
using static IsUtils.IsMiscPT;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using QlmCustomerSite;

namespace TelbeDex.Pages
{
    /// <summary>
    /// Page for activating a license from within an intranet.
    /// </summary>
    [IgnoreAntiforgeryToken]
    public class QlmWebActivationModel : PageModel
    {
        #region Private Fields

        /// <summary>
        /// Passed as the module tag to every LogEvent call on this page, so its entries can be
        /// filtered together in the event log.
        /// </summary>
        private const string ModuleName = "QlmWebActivation";

        /// <summary>
        /// Kept for the page's lifetime; the same accessor is also handed to QlmCustomerSiteApp in
        /// the constructor.
        /// </summary>
        private readonly IHttpContextAccessor m_contextAccessor;
        /// <summary>
        /// Built from the current request at the start of each handler. ProcessActivation
        /// dereferences it with the null-forgiving operator to pass UserData, ALogUserData and
        /// AffiliateID, so a handler must create it before activating.
        /// </summary>
        private QlmUserRegistration? m_registration;
        private bool m_generateLicenseFile;
        private bool m_acceptPrivacyPolicy;
        /// <summary>
        /// Only a starting value; InitializeLanguage always overwrites it from the query string,
        /// the session or the "en" fallback.
        /// </summary>
        private string m_selectedLanguage = "en";
        private string m_activationKey = string.Empty;
        private string m_computerID = string.Empty;
        private string m_computerName = string.Empty;

        /// <summary>
        /// Currently selected product in format "{ProductID}.{MajorVersion}.{MinorVersion}".
        /// </summary>
        private string m_selectedProduct = string.Empty;
        private bool m_showGenerateLicenseFileCheckbox = true;
        /// <summary>
        /// False until LoadDisplaySettings reads showComputerNameForActivation, which happens on
        /// every GET and POST before the page renders.
        /// </summary>
        private bool m_showComputerNameField = false;
        /// <summary>
        /// LoadDisplaySettings can only leave this false when all three product numbers came from
        /// the query string; otherwise it forces the list back on so the user can still choose a
        /// product.
        /// </summary>
        private bool m_showProductsList = true;
        private bool m_showComputerKeyField = true;
        private bool m_showPrivacyConsent = true;
        private bool m_computerNameRequired = false;
        private bool m_showActivateLink = true;
        private bool m_showDeactivateLink = true;
        private bool m_showGetLicenseInfoLink = true;
        private bool m_showEmailLicenseKeysLink = true;
        private string m_computerKey = string.Empty;
        /// <summary>
        /// Same text as SetDefaultCaptions uses, so the title is sensible even before captions are
        /// loaded.
        /// </summary>
        private string m_Title = "Offline License Activation";
        private List<SelectListItem> m_products = new List<SelectListItem>();
        /// <summary>
        /// Set true only after an activation has stored content under the "signedXml" session key
        /// and recorded "downloadType".
        /// </summary>
        private bool m_hasPendingDownload = false;
        private string m_logoUrl = "~/Images/qlm_logo.png";
        private string m_logoAlt = "QLM Logo";
        private string m_logoWidth = "64px";
        private string m_logoHeight = "64px";
        private string m_logoAlignment = "left";
        private string m_titleAlignment = "center";
        private string m_themeCssUrl = "~/themes/theme-purple.css";
        /// <summary>
        /// Starting values only; LoadThemeActionIcons replaces all five icon URLs with
        /// theme-specific ones on every GET and POST.
        /// </summary>
        private string m_uploadIconUrl = "/Images/cloud-upload_blue.png";
        private string m_downloadIconUrl = "/Images/cloud-download_blue.png";
        private string m_infoIconUrl = "/Images/info_blue.png";
        private string m_sendIconUrl = "/Images/send_blue.png";
        private string m_copyIconUrl = "/Images/copy_blue.png";
        private string m_pageCaption = string.Empty;
        private string m_activationKeyPlaceholder = string.Empty;
        private string m_computerIDPlaceholder = string.Empty;
        private string m_computerNamePlaceholder = string.Empty;
        private string m_generateLicenseFileLabel = string.Empty;
        private string m_computerKeyLabel = string.Empty;
        private string m_activateButtonText = string.Empty;
        private string m_privacyConsentText = string.Empty;
        private string m_privacyPolicyUrl = string.Empty;
        private string m_errorMessage = string.Empty;
        private string m_successMessage = string.Empty;
        /// <summary>
        /// Together with m_showProductVersion and m_productMinorVersionSuffix, decides how
        /// LoadProducts writes each dropdown entry's text, never its value.
        /// </summary>
        private bool m_showProductMinorVersion = true;
        private bool m_showProductVersion = true;
        private string m_productMinorVersionSuffix = ".x";
        /// <summary>
        /// Both file names are overwritten from application settings by LoadDisplaySettings.
        /// OnGetDownloadFile picks one of them by the "downloadType" session value.
        /// </summary>
        private string m_licenseFileName = "LicenseFile.xml";
        private string m_productPropertiesFilename = "ProductProperties.xml";
        /// <summary>
        /// -1 means "not supplied". The query string parsers set these, and the activation helper
        /// receives all three. If parsing fails they become 0, not -1.
        /// </summary>
        private int m_productID = -1;
        private int m_majorVersion = -1;
        private int m_minorVersion = -1;
        /// <summary>
        /// True when the request asks for a license file, through is_file or the checked
        /// GenerateLicenseFile box. ProcessActivation then builds a file instead of activating
        /// through the web service.
        /// </summary>
        private bool m_downloadFile = false;
        /// <summary>
        /// Set from the is_pp query value. After a successful online activation, ProcessActivation
        /// then also fetches the product properties and stores them for download.
        /// </summary>
        private bool m_downloadPP = false;
        /// <summary>
        /// Trimmed copies of the computer name and ID that ProcessActivation takes from the bound
        /// properties just before it validates and activates.
        /// </summary>
        private string m_computerName2 = string.Empty;
        private string m_computerID2 = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="httpContextAccessor">HTTP context accessor</param>
        public QlmWebActivationModel(IHttpContextAccessor httpContextAccessor)
        {
            // Held for this instance and also registered with QlmCustomerSiteApp, whose static
            // helpers use it to reach the current request.
            m_contextAccessor = httpContextAccessor;
            QlmCustomerSiteApp.ConfigureHttpContextAccessor(httpContextAccessor);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Selected language.
        /// </summary>
        [BindProperty]
        public string SelectedLanguage
        {
            // Bound from the form on POST. It is not read back on the next request;
            // InitializeLanguage takes the language from the query string or the session instead.
            get { return m_selectedLanguage; }
            set { m_selectedLanguage = value; }
        }

        /// <summary>
        /// Gets or sets the activation key.
        /// </summary>
        [BindProperty]
        public string ActivationKey
        {
            // [BindProperty] without SupportsGet binds only on POST. On GET this value comes
            // solely from the is_avkey query value via PrePopulateFields, and ProcessActivation
            // may replace it with the key as the license library reports it.
            get { return m_activationKey; }
            set { m_activationKey = value; }
        }

        /// <summary>
        /// Gets or sets the computer ID.
        /// </summary>
        [BindProperty]
        public string ComputerId
        {
            // Required for activation. On GET it is filled only from is_pcid, and an empty value
            // there disables automatic activation.
            get { return m_computerID; }
            set { m_computerID = value; }
        }

        /// <summary>
        /// Gets or sets the computer name.
        /// </summary>
        [BindProperty]
        public string ComputerName
        {
            // Only checked when the computer name field is shown, posted and configured as
            // required. ProcessActivation trims it into m_computerName2.
            get { return m_computerName; }
            set { m_computerName = value; }
        }

        /// <summary>
        /// Gets or sets the selected product.
        /// </summary>
        [BindProperty]
        public string SelectedProduct
        {
            // Matches the option values LoadProducts builds, so the dropdown can pre-select an
            // entry. On POST an empty value is allowed when the query string already gave all
            // three product numbers.
            get { return m_selectedProduct; }
            set { m_selectedProduct = value; }
        }

        /// <summary>
        /// Gets or sets whether to generate a license file.
        /// </summary>
        [BindProperty]
        public bool GenerateLicenseFile
        {
            // Bound from the checkbox on POST. ParseQueryStringParameters treats a true value
            // exactly like an is_file query value and switches on file generation.
            get { return m_generateLicenseFile; }
            set { m_generateLicenseFile = value; }
        }

        /// <summary>
        /// Gets or sets whether the privacy policy has been accepted.
        /// </summary>
        [BindProperty]
        public bool AcceptPrivacyPolicy
        {
            // Checked on POST only when the consent checkbox is both shown and posted. GET
            // auto-activation sets it true when the privacy step is bypassed.
            get { return m_acceptPrivacyPolicy; }
            set { m_acceptPrivacyPolicy = value; }
        }

        /// <summary>
        /// Gets or sets the computer key.
        /// </summary>
        public string ComputerKey
        {
            // Not bound from the form. It is filled from TempData on GET or by ShowComputerKey,
            // which writes only while this is empty.
            get { return m_computerKey; }
            set { m_computerKey = value; }
        }

        /// <summary>
        /// Page title.
        /// </summary>
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        /// <summary>
        /// URL to the logo image.
        /// </summary>
        public string LogoUrl
        {
            get { return m_logoUrl; }
            set { m_logoUrl = value; }
        }

        /// <summary>
        /// Alt text for the logo image.
        /// </summary>
        public string LogoAlt
        {
            get { return m_logoAlt; }
            set { m_logoAlt = value; }
        }

        /// <summary>
        /// Logo width (CSS value).
        /// </summary>
        public string LogoWidth
        {
            get { return m_logoWidth; }
            set { m_logoWidth = value; }
        }

        /// <summary>
        /// Logo height (CSS value).
        /// </summary>
        public string LogoHeight
        {
            get { return m_logoHeight; }
            set { m_logoHeight = value; }
        }

        /// <summary>
        /// Logo alignment (left, center, right).
        /// </summary>
        public string LogoAlignment
        {
            get { return m_logoAlignment; }
            set { m_logoAlignment = value; }
        }

        /// <summary>
        /// Title alignment (left, center, right).
        /// </summary>
        public string TitleAlignment
        {
            get { return m_titleAlignment; }
            set { m_titleAlignment = value; }
        }

        /// <summary>
        /// URL to the theme CSS stylesheet.
        /// </summary>
        public string ThemeCssUrl
        {
            get { return m_themeCssUrl; }
            set { m_themeCssUrl = value; }
        }

        /// <summary>
        /// Replaced per request by LoadThemeActionIcons with the theme's "cloud-upload" icon; the
        /// four icon properties below follow the same pattern.
        /// </summary>
        public string UploadIconUrl
        {
            get { return m_uploadIconUrl; }
            set { m_uploadIconUrl = value; }
        }

        public string DownloadIconUrl
        {
            get { return m_downloadIconUrl; }
            set { m_downloadIconUrl = value; }
        }

        public string InfoIconUrl
        {
            get { return m_infoIconUrl; }
            set { m_infoIconUrl = value; }
        }

        public string SendIconUrl
        {
            get { return m_sendIconUrl; }
            set { m_sendIconUrl = value; }
        }

        public string CopyIconUrl
        {
            get { return m_copyIconUrl; }
            set { m_copyIconUrl = value; }
        }

        /// <summary>
        /// Localized page caption.
        /// </summary>
        public string PageCaption
        {
            get { return m_pageCaption; }
            set { m_pageCaption = value; }
        }

        /// <summary>
        /// Localized placeholder for Activation Key field.
        /// </summary>
        public string ActivationKeyPlaceholder
        {
            get { return m_activationKeyPlaceholder; }
            set { m_activationKeyPlaceholder = value; }
        }

        /// <summary>
        /// Localized placeholder for Computer ID field.
        /// </summary>
        public string ComputerIdPlaceholder
        {
            get { return m_computerIDPlaceholder; }
            set { m_computerIDPlaceholder = value; }
        }

        /// <summary>
        /// Localized placeholder for Computer Name field.
        /// </summary>
        public string ComputerNamePlaceholder
        {
            get { return m_computerNamePlaceholder; }
            set { m_computerNamePlaceholder = value; }
        }

        /// <summary>
        /// Localized label for Generate License File checkbox.
        /// </summary>
        public string GenerateLicenseFileLabel
        {
            get { return m_generateLicenseFileLabel; }
            set { m_generateLicenseFileLabel = value; }
        }

        /// <summary>
        /// Localized label for Computer Key field.
        /// </summary>
        public string ComputerKeyLabel
        {
            get { return m_computerKeyLabel; }
            set { m_computerKeyLabel = value; }
        }

        /// <summary>
        /// Localized text for Activate button.
        /// </summary>
        public string ActivateButtonText
        {
            get { return m_activateButtonText; }
            set { m_activateButtonText = value; }
        }

        /// <summary>
        /// Localized text for privacy consent checkbox.
        /// </summary>
        public string PrivacyConsentText
        {
            get { return m_privacyConsentText; }
            set { m_privacyConsentText = value; }
        }

        /// <summary>
        /// URL to the privacy policy page.
        /// </summary>
        public string PrivacyPolicyUrl
        {
            get { return m_privacyPolicyUrl; }
            set { m_privacyPolicyUrl = value; }
        }

        /// <summary>
        /// Error message to display.
        /// </summary>
        public string ErrorMessage
        {
            // ProcessActivation reports every failure by setting this, and both handlers treat an
            // empty value after the call as success.
            get { return m_errorMessage; }
            set { m_errorMessage = value; }
        }

        /// <summary>
        /// Success message to display.
        /// </summary>
        public string SuccessMessage
        {
            get { return m_successMessage; }
            set { m_successMessage = value; }
        }

        /// <summary>
        /// List of available products for the dropdown.
        /// </summary>
        public List<SelectListItem> Products
        {
            // Rebuilt from the database by LoadProducts on every GET and POST. Each item's Value
            // has the "{ProductID}.{MajorVersion}.{MinorVersion}" form that SelectedProduct uses.
            get { return m_products; }
            set { m_products = value; }
        }

        /// <summary>
        /// Gets or sets whether to show the Generate License File checkbox.
        /// </summary>
        public bool ShowGenerateLicenseFileCheckbox
        {
            get { return m_showGenerateLicenseFileCheckbox; }
            set { m_showGenerateLicenseFileCheckbox = value; }
        }

        /// <summary>
        /// Gets or sets whether to show the Computer Name field.
        /// </summary>
        public bool ShowComputerNameField
        {
            get { return m_showComputerNameField; }
            set { m_showComputerNameField = value; }
        }

        /// <summary>
        /// Gets or sets whether to show the Products List.
        /// </summary>
        public bool ShowProductsList
        {
            get { return m_showProductsList; }
            set { m_showProductsList = value; }
        }

        /// <summary>
        /// Gets or sets whether to show the Computer Key field.
        /// </summary>
        public bool ShowComputerKeyField
        {
            get { return m_showComputerKeyField; }
            set { m_showComputerKeyField = value; }
        }

        /// <summary>
        /// Gets or sets whether to show the Privacy Consent checkbox.
        /// </summary>
        public bool ShowPrivacyConsent
        {
            // Driven only by LoadPrivacyPolicySettings: true exactly when a privacy policy URL is
            // configured. It gates the consent check on POST and the consent bypass on GET.
            get { return m_showPrivacyConsent; }
            set { m_showPrivacyConsent = value; }
        }

        /// <summary>
        /// Gets or sets whether the Computer Name field is required.
        /// </summary>
        public bool ComputerNameRequired
        {
            // Filled by LoadDisplaySettings for the view; OnPostAsync and ProcessActivation read
            // the same server property again instead of this value.
            get { return m_computerNameRequired; }
            set { m_computerNameRequired = value; }
        }

        /// <summary>
        /// Gets or sets whether to show the Activate link.
        /// </summary>
        public bool ShowActivateLink
        {
            get { return m_showActivateLink; }
            set { m_showActivateLink = value; }
        }

        /// <summary>
        /// Gets or sets whether to show the Deactivate link.
        /// </summary>
        public bool ShowDeactivateLink
        {
            get { return m_showDeactivateLink; }
            set { m_showDeactivateLink = value; }
        }

        /// <summary>
        /// Gets or sets whether to show the Get license Information link.
        /// </summary>
        public bool ShowGetLicenseInfoLink
        {
            get { return m_showGetLicenseInfoLink; }
            set { m_showGetLicenseInfoLink = value; }
        }

        /// <summary>
        /// Gets or sets whether to show the Email license keys link.
        /// </summary>
        public bool ShowEmailLicenseKeysLink
        {
            get { return m_showEmailLicenseKeysLink; }
            set { m_showEmailLicenseKeysLink = value; }
        }

        /// <summary>
        /// Whether there's a pending file download (used to trigger iframe in view).
        /// </summary>
        public bool HasPendingDownload
        {
            // The handlers raise this only after "signedXml" holds content, so the view requests
            // the DownloadFile handler only when there is something to return.
            get { return m_hasPendingDownload; }
            set { m_hasPendingDownload = value; }
        }

        /// <summary>
        /// Handler for download via iframe - returns file without re-rendering page.
        /// URL: /QlmWebActivation?handler=DownloadFile
        /// </summary>
        public IActionResult OnGetDownloadFile()
        {
            // Every handler initializes the app helpers with the current request, session and
            // context before any settings, logging or download call.
            QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);

            // Refreshes m_licenseFileName and m_productPropertiesFilename from settings, so the
            // file is named as configured rather than with the field defaults.
            LoadDisplaySettings();

            // Written by ProcessActivation after a license file or product properties were
            // produced on the page request that preceded this one.
            string? fileContent = HttpContext.Session.GetString("signedXml");
            if (!string.IsNullOrEmpty(fileContent))
            {
                // Removed before returning, so the content is handed out once and a repeated
                // request for this URL gets an empty result.
                HttpContext.Session.Remove("signedXml");

                // A missing type counts as "file". For example, "pp" names the download
                // m_productPropertiesFilename, while "file" or nothing names it m_licenseFileName.
                string fileType = HttpContext.Session.GetString("downloadType") ?? "file";
                HttpContext.Session.Remove("downloadType");

                string fileName = fileType == "pp" ? m_productPropertiesFilename : m_licenseFileName;

                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 97, QlmServerUtils.QlmApp.EventType.Information,
                    "OnGetDownloadFile",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    $"Downloading file via iframe: {fileName}");

                // The file result from DownloadToFile goes straight to the client, and the page
                // itself is not rendered on this request.
                return QlmCustomerSiteApp.DownloadToFile(fileContent, fileName);
            }

            // Nothing pending: an empty response body, so a stray or repeated request to this
            // handler has no visible effect.
            return new EmptyResult();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Handles GET requests to display the activation page.
        /// </summary>
        public async Task<IActionResult> OnGetAsync(string? is_language = null)
        {
            // Must come first; the language, settings and logging calls below all rely on the
            // initialized app helpers.
            QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);

            // The registration reads its values from the current request; its user data is later
            // sent along with the activation.
            if (m_registration == null)
            {
                m_registration = new QlmUserRegistration(null);
                m_registration.InitializeValues(Request, true);
            }

            // Runs before LoadLocalizedCaptions because SetLanguage changes CurrentUICulture,
            // which the resource lookups for the captions follow.
            InitializeLanguage(is_language);

            LoadLocalizedCaptions();

            LoadLogoSettings();

            LoadThemeSettings();

            LoadPrivacyPolicySettings();

            // Reading these TempData entries consumes them, so a message or computer key handed
            // over from an earlier request appears only once.
            if (TempData.ContainsKey("SuccessMessage"))
            {
                SuccessMessage = TempData["SuccessMessage"]?.ToString() ?? string.Empty;
            }

            if (TempData.ContainsKey("ComputerKey"))
            {
                ComputerKey = TempData["ComputerKey"]?.ToString() ?? string.Empty;
            }

            // Reads product numbers and the is_file and is_pp flags. When a file is already
            // waiting in the session, it returns the download and this page is not rendered at
            // all.
            var downloadResult = await ParseQueryStringParametersAsync();
            if (downloadResult != null)
            {
                return downloadResult;
            }

            // Must follow the query parsing: whether the products list may be hidden depends on
            // m_productID, m_majorVersion and m_minorVersion set there.
            LoadDisplaySettings();

            LoadHeaderSettings();

            // After LoadDisplaySettings, because the version and suffix options it read decide the
            // text of each product entry.
            LoadProducts();

            // After query parsing, so SelectedProduct can be built from the parsed product
            // numbers; this is the only source of the key and computer ID on GET.
            PrePopulateFields();

            // Automatic activation needs both values from the query string. For example, is_avkey
            // given but is_pcid empty leaves bypassPrivacy false, and the form is only shown
            // filled in.
            bool bypassPrivacy = false;

            if (!string.IsNullOrEmpty(ActivationKey))
            {
                bypassPrivacy = true;
            }

            if (string.IsNullOrEmpty(ComputerId))
            {
                bypassPrivacy = false;
            }

            // When no consent checkbox is shown, the activation proceeds with no further check.
            // When it is shown, the is_consentPrivacyPolicy query value wins over the
            // bypassPrivacyPolicyForAutoActivation server property.
            if (bypassPrivacy && ShowPrivacyConsent)
            {
                bool bypassValue;
                string? bypassQuery = Request.Query["is_consentPrivacyPolicy"];

                if (!string.IsNullOrEmpty(bypassQuery))
                {
                    // A value that is not "true" or "false", such as "yes", fails TryParse and
                    // leaves bypassValue false, which cancels the automatic activation.
                    bool.TryParse(bypassQuery, out bypassValue);
                }
                else
                {
                    bypassValue = QlmCustomerSiteApp.GetServerProperty("customerSite", "bypassPrivacyPolicyForAutoActivation", true);
                }

                if (bypassValue)
                {
                    AcceptPrivacyPolicy = true;
                }
                else
                {
                    bypassPrivacy = false;
                }
            }

            if (bypassPrivacy)
            {
                try
                {
                    // Same activation as a POST, but without OnPostAsync's field checks;
                    // ProcessActivation repeats the required-field check itself.
                    ProcessActivation();

                    if (string.IsNullOrEmpty(ErrorMessage))
                    {
                        string? fileContent = HttpContext.Session.GetString("signedXml");

                        if (!string.IsNullOrEmpty(fileContent))
                        {
                            // A waiting download is flagged only when the link asked for a file.
                            // When both flags are set, "pp" wins, so the product properties name
                            // is used.
                            if (m_downloadFile || m_downloadPP)
                            {
                                HttpContext.Session.SetString("downloadType", m_downloadPP ? "pp" : "file");
                                m_hasPendingDownload = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception text is shown on the page as well as logged, and the page
                    // still renders with the pre-filled fields.
                    ErrorMessage = "An error occurred: " + ex.Message;
                    QlmCustomerSiteApp.LogEvent(
                        ModuleName, 500, QlmServerUtils.QlmApp.EventType.Error,
                        "OnGetAsync",
                        QlmCustomerSiteApp.CallingUser(HttpContext),
                        "Error auto-activating license: " + ex.Message);
                }
            }

            return Page();
        }

        /// <summary>
        /// Handles POST requests to activate the license.
        /// </summary>
        public async Task<IActionResult> OnPostAsync()
        {
            QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);

            // A missing is_language gives a null here, and InitializeLanguage then falls back to
            // the session value.
            string is_language = (string)this.HttpContext.Request.Query["is_language"];

            if (m_registration == null)
            {
                m_registration = new QlmUserRegistration(null);
                m_registration.InitializeValues(Request, true);
            }

            InitializeLanguage(is_language);

            LoadLocalizedCaptions();

            LoadLogoSettings();

            LoadThemeSettings();

            LoadPrivacyPolicySettings();

            // The POST variant also treats the bound GenerateLicenseFile checkbox as a request for
            // a license file, which a GET cannot do.
            ParseQueryStringParameters();

            LoadDisplaySettings();

            LoadHeaderSettings();

            LoadProducts();

            // Clears binding errors so that only the "*" markers added below decide which fields
            // the view flags.
            ModelState.Clear();

            bool valid = true;

            // Trimmed locally for validation; ProcessActivation trims the bound values again
            // itself.
            string activationKey = ActivationKey?.Trim() ?? string.Empty;
            string computerId = ComputerId?.Trim() ?? string.Empty;

            if (string.IsNullOrEmpty(activationKey))
            {
                valid = false;
            }

            if (string.IsNullOrEmpty(computerId))
            {
                valid = false;
            }

            // Consent is enforced only when the form actually posted the checkbox. A form without
            // it passes this check even with a policy URL configured.
            bool privacyWasSubmitted = Request.Form.ContainsKey("AcceptPrivacyPolicy");

            if (ShowPrivacyConsent && privacyWasSubmitted && !AcceptPrivacyPolicy)
            {
                valid = false;
            }

            // A required computer name is enforced only when the field is shown, posted and
            // configured as required; all three must hold.
            bool computerNameRequired = QlmCustomerSiteApp.GetServerProperty("customerSite", "activationPage_ComputerNameRequired", false);
            bool computerNameWasSubmitted = Request.Form.ContainsKey("ComputerName");
            string computerName = ComputerName?.Trim() ?? string.Empty;

            if (ShowComputerNameField && computerNameWasSubmitted && computerNameRequired && string.IsNullOrEmpty(computerName))
            {
                valid = false;
            }

            // An empty selection fails only when the query string did not supply all three product
            // numbers. For example, is_productid=3 alone with no selection is rejected.
            bool productSelectionWasSubmitted = Request.Form.ContainsKey("SelectedProduct");
            if (ShowProductsList && productSelectionWasSubmitted)
            {
                string selectedProductValue = SelectedProduct?.Trim() ?? string.Empty;
                if (string.IsNullOrEmpty(selectedProductValue))
                {
                    if (m_productID == -1 || m_majorVersion == -1 || m_minorVersion == -1)
                    {
                        valid = false;
                    }
                }
            }

            // On any failure both the key and computer ID are marked, even if only one was
            // missing. The other markers follow the same conditions as their checks, and no
            // activation is attempted.
            if (!valid)
            {
                ModelState.AddModelError("ActivationKey", "*");
                ModelState.AddModelError("ComputerId", "*");

                if (ShowPrivacyConsent && privacyWasSubmitted)
                {
                    ModelState.AddModelError("AcceptPrivacyPolicy", "*");
                }

                if (ShowComputerNameField && computerNameWasSubmitted && computerNameRequired)
                {
                    ModelState.AddModelError("ComputerName", "*");
                }

                if (ShowProductsList && productSelectionWasSubmitted)
                {
                    if (m_productID == -1 || m_majorVersion == -1 || m_minorVersion == -1)
                    {
                        ModelState.AddModelError("SelectedProduct", "*");
                    }
                }

                return Page();
            }

            try
            {
                ProcessActivation();

                if (string.IsNullOrEmpty(ErrorMessage))
                {
                    string? fileContent = HttpContext.Session.GetString("signedXml");

                    if (!string.IsNullOrEmpty(fileContent))
                    {
                        // Unlike the GET path, the type is recorded whenever content is waiting,
                        // with "file" whenever is_pp was not given.
                        bool isProductProperties = m_downloadPP;
                        HttpContext.Session.SetString("downloadType", isProductProperties ? "pp" : "file");
                        m_hasPendingDownload = true;

                        QlmCustomerSiteApp.LogEvent(
                            ModuleName, 96, QlmServerUtils.QlmApp.EventType.Information,
                            "OnPostAsync",
                            QlmCustomerSiteApp.CallingUser(HttpContext),
                            "File ready for download via iframe. Page will render with success message.");
                    }
                }

                return Page();
            }
            catch (Exception ex)
            {
                // Catches only what escapes ProcessActivation's own handling, such as a failure
                // while reading license info or resolving the license object.
                ErrorMessage = "An error occurred: " + ex.Message;
                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 500, QlmServerUtils.QlmApp.EventType.Error,
                    "OnPostAsync",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    "Error activating license: " + ex.Message);
            }

            return Page();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads display settings from configuration.
        /// </summary>
        private void LoadDisplaySettings()
        {
            try
            {
                // Falls back to the application setting when the server property is absent, and to
                // false for the computer name field.
                ShowGenerateLicenseFileCheckbox = QlmCustomerSiteApp.GetServerProperty("customerSite", "showGenerateLicenseFileCheckbox", QlmWebService.Properties.Settings.Default.showGenerateLicenseFileCheckbox);
                m_showComputerNameField = QlmCustomerSiteApp.GetServerProperty("customerSite", "showComputerNameForActivation", false);
                ShowComputerNameField = m_showComputerNameField;
                ComputerNameRequired = QlmCustomerSiteApp.GetServerProperty("customerSite", "activationPage_ComputerNameRequired", false);
                m_showProductMinorVersion = QlmCustomerSiteApp.GetServerProperty("customerSite", "showProductMinorVersion", true);
                m_showProductVersion = QlmCustomerSiteApp.GetServerProperty("customerSite", "showProductVersion", true);
                m_productMinorVersionSuffix = QlmCustomerSiteApp.GetServerProperty("customerSite", "productMinorVersionSuffix", ".x");

                // Hiding the list is honoured only when all three product numbers are known. For
                // example, showProductsList=false with only is_productid=3 still shows the list.
                m_showProductsList = QlmCustomerSiteApp.GetServerProperty("customerSite", "showProductsList", true);
                if (m_showProductsList == false)
                {
                    if (m_productID == -1 || m_majorVersion == -1 || m_minorVersion == -1)
                    {
                        m_showProductsList = true;
                    }
                }
                ShowProductsList = m_showProductsList;

                // These application settings overwrite the field defaults on every request that
                // loads display settings.
                m_licenseFileName = QlmWebService.Properties.Settings.Default.licenseFileName;
                m_productPropertiesFilename = QlmWebService.Properties.Settings.Default.productPropertiesFilename;

                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 176, QlmServerUtils.QlmApp.EventType.Verbose,
                    "LoadDisplaySettings",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    $"Display settings loaded: ShowGenerateLicenseFileCheckbox={ShowGenerateLicenseFileCheckbox}, ShowComputerNameField={ShowComputerNameField}, ShowProductsList={ShowProductsList}");
            }
            catch (Exception ex)
            {
                // On failure, any property set before the exception keeps its new value and the
                // rest keep their defaults; the error is only logged.
                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 177, QlmServerUtils.QlmApp.EventType.Error,
                    "LoadDisplaySettings",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    $"Error loading display settings: {ex.Message}");
            }
        }

        /// <summary>
        /// Loads action link visibility settings.
        /// </summary>
        private void LoadHeaderSettings()
        {
            try
            {
                // Each link is shown unless its server property says otherwise.
                ShowActivateLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showActivateLink", true);
                ShowDeactivateLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showDeactivateLink", true);
                ShowGetLicenseInfoLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showGetLicenseInformationLink", true);
                ShowEmailLicenseKeysLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showEmailLicenseKeysLink", true);
            }
            catch
            {
                // If reading the settings fails, every link is shown rather than hiding some.
                ShowActivateLink = true;
                ShowDeactivateLink = true;
                ShowGetLicenseInfoLink = true;
                ShowEmailLicenseKeysLink = true;
            }
        }

        /// <summary>
        /// Used by POST. It sets the same fields as ParseQueryStringParametersAsync and also
        /// honours the bound GenerateLicenseFile checkbox.
        /// </summary>
        private void ParseQueryStringParameters()
        {
            try
            {
                string? is_productid = (string?)this.HttpContext.Request.Query["is_productid"];
                if (!string.IsNullOrEmpty(is_productid))
                {
                    // TryParse writes into the field even on failure. For example,
                    // is_productid=abc leaves m_productID at 0, not -1, so it then counts as
                    // supplied.
                    int.TryParse(is_productid, out m_productID);
                }

                string? is_majorversion = (string?)this.HttpContext.Request.Query["is_majorversion"];
                if (!string.IsNullOrEmpty(is_majorversion))
                {
                    int.TryParse(is_majorversion, out m_majorVersion);
                }

                string? is_minorversion = (string?)this.HttpContext.Request.Query["is_minorversion"];
                if (!string.IsNullOrEmpty(is_minorversion))
                {
                    int.TryParse(is_minorversion, out m_minorVersion);
                }

                string? is_file = (string?)this.HttpContext.Request.Query["is_file"];
                // Either the is_file query value or a checked GenerateLicenseFile box switches on
                // file generation for this request.
                if (!string.IsNullOrEmpty(is_file) || GenerateLicenseFile == true)
                {
                    m_downloadFile = true;
                    GenerateLicenseFile = true;

                    // In file mode the computer key field can be hidden by configuration; outside
                    // it the field is always shown.
                    ShowComputerKeyField = QlmCustomerSiteApp.GetServerProperty("customerSite", "showComputerKeyFieldWhenGeneratingLicenseFile", true);

                    string? signedXml = HttpContext.Session.GetString("signedXml");
                    if (!string.IsNullOrEmpty(signedXml))
                    {
                        QlmCustomerSiteApp.LogEvent(
                            ModuleName, 95, QlmServerUtils.QlmApp.EventType.Information,
                            "ParseQueryStringParameters",
                            QlmCustomerSiteApp.CallingUser(HttpContext),
                            "Download to file: starting.");

                        // A file left in the session from an earlier activation is taken out here,
                        // before this post activates. Only content this post produces is then
                        // found after ProcessActivation.
                        HttpContext.Session.Remove("signedXml");
                        QlmCustomerSiteApp.DownloadToFile(signedXml, QlmWebService.Properties.Settings.Default.licenseFileName);
                    }
                    else
                    {
                        QlmCustomerSiteApp.LogEvent(
                            ModuleName, 90, QlmServerUtils.QlmApp.EventType.Information,
                            "ParseQueryStringParameters",
                            QlmCustomerSiteApp.CallingUser(HttpContext),
                            "Download to file: No data to download.");
                    }
                }
                else
                {
                    // Resets file mode, so a POST without is_file and with the box unchecked
                    // always activates through the web service.
                    ShowComputerKeyField = true;
                    m_downloadFile = false;
                }

                string? is_pp = (string?)this.HttpContext.Request.Query["is_pp"];
                if (!string.IsNullOrEmpty(is_pp))
                {
                    // Product properties also switch on GenerateLicenseFile, but not
                    // m_downloadFile, so activation still goes through the web service.
                    m_downloadPP = true;
                    GenerateLicenseFile = true;

                    string? signedXml = HttpContext.Session.GetString("signedXml");
                    if (!string.IsNullOrEmpty(signedXml))
                    {
                        // As for license files, earlier content waiting in the session is removed
                        // before the new activation runs.
                        HttpContext.Session.Remove("signedXml");
                        QlmCustomerSiteApp.DownloadToFile(signedXml, QlmWebService.Properties.Settings.Default.productPropertiesFilename);
                    }
                    else
                    {
                        QlmCustomerSiteApp.LogEvent(
                            ModuleName, 90, QlmServerUtils.QlmApp.EventType.Information,
                            "ParseQueryStringParameters",
                            QlmCustomerSiteApp.CallingUser(HttpContext),
                            "Download to file: No data to download.");
                    }
                }
                else
                {
                    m_downloadPP = false;
                }

                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 178, QlmServerUtils.QlmApp.EventType.Verbose,
                    "ParseQueryStringParameters",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    $"Query params: productID={m_productID}, majorVersion={m_majorVersion}, minorVersion={m_minorVersion}, downloadFile={m_downloadFile}");
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 179, QlmServerUtils.QlmApp.EventType.Error,
                    "ParseQueryStringParameters",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    $"Error parsing query string parameters: {ex.Message}");
            }
        }

        /// <summary>
        /// Pre-populates fields from query string parameters.
        /// </summary>
        private void PrePopulateFields()
        {
            try
            {
                // Pre-populate activation key from query string
                string? is_avkey = (string?)this.HttpContext.Request.Query["is_avkey"];
                if (!string.IsNullOrEmpty(is_avkey))
                {
                    // Dashes are stripped, so "ABCD-EFGH" becomes "ABCDEFGH"; ProcessActivation
                    // compares against the key without dashes in the same way.
                    ActivationKey = is_avkey.Replace("-", "");
                }

                // Pre-populate computer ID from query string
                string? is_pcid = (string?)this.HttpContext.Request.Query["is_pcid"];
                if (!string.IsNullOrEmpty(is_pcid) == true)
                {
                    // Taken as given, untrimmed; ProcessActivation trims it before use.
                    ComputerId = is_pcid;
                }

                // Pre-populate computer name from query string
                string? is_pcname = (string?)this.HttpContext.Request.Query["is_pcname"];
                if (!string.IsNullOrEmpty(is_pcname) == true)
                {
                    ComputerName = is_pcname;
                    // Also copied into m_computerName2, though ProcessActivation sets that field
                    // again from ComputerName before activating.
                    m_computerName2 = is_pcname;
                }

                // Pre-populate product selection if product info is provided
                if (this.m_productID != -1 && this.m_majorVersion != -1 && this.m_minorVersion != -1)
                {
                    // Uses the same format as the dropdown values. For example, product 5, version
                    // 2.1 gives "5.2.1", which selects the matching entry when it is listed.
                    SelectedProduct = $"{this.m_productID}.{this.m_majorVersion}.{this.m_minorVersion}";

                    QlmCustomerSiteApp.LogEvent(
                        ModuleName, 182, QlmServerUtils.QlmApp.EventType.Verbose,
                        "PrePopulateFields",
                        QlmCustomerSiteApp.CallingUser(HttpContext),
                        "Pre-selected product: " + SelectedProduct);
                }

                // Logged on every call, even when no query value was present.
                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 180, QlmServerUtils.QlmApp.EventType.Verbose,
                    "PrePopulateFields",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    "Pre-populated fields from query string");
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 181, QlmServerUtils.QlmApp.EventType.Error,
                    "PrePopulateFields",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    "Error pre-populating fields: " + ex.Message);
            }
        }

        /// <summary>
        /// Downloads the license file from the web service.
        /// </summary>
        private void DownloadLicenseFile()
        {
            try
            {
                QlmLicenseLib.QlmLicense? license = QlmCustomerSiteApp.GetLicenseObject();

                if (license == null)
                {
                    return;
                }

                string licenseFileContents = string.Empty;
                string activationKey = ActivationKey?.Trim() ?? string.Empty;
                string computerID = ComputerId?.Trim() ?? string.Empty;

                if (license.GetLicenseFile(license.DefaultWebServiceUrl, activationKey, ComputerKey, computerID, out licenseFileContents) == true)
                {
                    if (string.IsNullOrEmpty(m_licenseFileName))
                    {
                        m_licenseFileName = QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseFileName", "QlmLicense.xml");
                    }

                    QlmCustomerSiteApp.DownloadToFile(licenseFileContents, m_licenseFileName);

                    QlmCustomerSiteApp.LogEvent(
                        ModuleName,
                        140,
                        QlmServerUtils.QlmApp.EventType.Information,
                        "DownloadLicenseFile",
                        QlmCustomerSiteApp.CallingUser(HttpContext),
                        "License file downloaded successfully");
                }
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(
                    ModuleName,
                    150,
                    QlmServerUtils.QlmApp.EventType.Error,
                    "DownloadLicenseFile",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    $"Exception downloading license file: {ex.Message}");
            }
        }

        /// <summary>
        /// Loads the products list from the database.
        /// </summary>
        private void LoadProducts()
        {
            try
            {
                // Without a database context the method logs and returns, leaving Products as it
                // was, which on a fresh page is the empty list.
                QlmContext? ctx = QlmCustomerSiteApp.GetContext();
                if (ctx == null)
                {
                    QlmCustomerSiteApp.LogEvent(
                        ModuleName,
                        161,
                        QlmServerUtils.QlmApp.EventType.Error,
                        "LoadProducts",
                        QlmCustomerSiteApp.CallingUser(HttpContext),
                        "QlmContext is null");
                    return;
                }

                // A fresh manager is filled by LoadProductsFromDB on each request; nothing is
                // cached between requests.
                QlmProductMgr productMgr = new QlmProductMgr();
                string errMsg = string.Empty;

                QlmDbUtils.LoadProductsFromDB(ctx, productMgr, true, out errMsg);

                // A reported error is logged but not fatal; the list is still built from whatever
                // products were loaded.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    QlmCustomerSiteApp.LogEvent(
                        ModuleName,
                        162,
                        QlmServerUtils.QlmApp.EventType.Error,
                        "LoadProducts",
                        QlmCustomerSiteApp.CallingUser(HttpContext),
                        $"Error loading products: {errMsg}");
                }

                // A new list each time, so repeated calls never duplicate entries.
                Products = new System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();

                // Build the products list
                List<QlmProduct> validProducts = productMgr.Products.Values.Where(product => product.Status == QlmProduct.EProductStatus.Valid).ToList();
                // Ordered by QlmProduct's own comparison, so dropdown order does not depend on the
                // order in the dictionary.
                validProducts.Sort();

                foreach (QlmProduct product in validProducts)
                {
                    if (product.Status == QlmProduct.EProductStatus.Valid)
                    {
                        // Format: "Product Name 1.0" or "Product Name 1.x"
                        string textValue;
                        // For product "Tool" at version 2.3: with minor version shown the text is
                        // "Tool 2.3", with it hidden and suffix ".x" it is "Tool 2.x", and with
                        // versions off it is just "Tool".
                        if (m_showProductVersion)
                        {
                            if (m_showProductMinorVersion)
                            {
                                // A product with an empty name gets empty text whenever versions
                                // are shown, but its entry is still added.
                                textValue = !string.IsNullOrEmpty(product.Name)
                                    ? $"{product.Name} {product.MajorVersion}.{product.MinorVersion}"
                                    : string.Empty;
                            }
                            else
                            {
                                textValue = !string.IsNullOrEmpty(product.Name)
                                    ? $"{product.Name} {product.MajorVersion}{m_productMinorVersionSuffix}"
                                    : string.Empty;
                            }
                        }
                        else
                        {
                            textValue = product.Name;
                        }
                        // Value format: "{ProductID}.{MajorVersion}.{MinorVersion}"
                        string productValue = $"{product.ID}.{product.MajorVersion}.{product.MinorVersion}";

                        // The value always carries the minor version, even when the text hides it,
                        // so the selection still names one exact product version.
                        Products.Add(new SelectListItem
                        {
                            Text = textValue,
                            Value = productValue
                        });
                    }
                }

                QlmCustomerSiteApp.LogEvent(
                    ModuleName,
                    163,
                    QlmServerUtils.QlmApp.EventType.Information,
                    "LoadProducts",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    $"Loaded {Products.Count} products");
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(
                    ModuleName,
                    160,
                    QlmServerUtils.QlmApp.EventType.Error,
                    "LoadProducts",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    $"Exception loading products: {ex.Message}");
            }
        }

        /// <summary>
        /// Loads the logo settings from configuration.
        /// </summary>
        private void LoadLogoSettings()
        {
            try
            {
                // The theme feeds the default logo choice, and GetLogoUrl then picks between the
                // custom and default logo.
                string customLogo = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogo", string.Empty);
                string theme = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty);
                string defaultLogo = QlmCustomerSiteApp.GetDefaultLogoForTheme(theme);

                LogoUrl = QlmCustomerSiteApp.GetLogoUrl(customLogo, defaultLogo);
                // Sizes and alignments are CSS values passed through unchanged from the server
                // properties, with the same defaults as the fields.
                LogoWidth = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoWidth", "64px");
                LogoHeight = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoHeight", "64px");
                LogoAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoAlignment", "left");
                TitleAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTitleAlignment", "center");
            }
            catch
            {
                // If any setting fails, all five values return to the built-in logo and layout.
                LogoUrl = QlmCustomerSiteApp.GetImagePath("/Images/qlm_logo.png");
                LogoWidth = "64px";
                LogoHeight = "64px";
                LogoAlignment = "left";
                TitleAlignment = "center";
            }
        }

        /// <summary>
        /// Loads the theme settings from configuration.
        /// </summary>
        private void LoadThemeSettings()
        {
            try
            {
                // The configured theme name is normalized first, so the emptiness check below sees
                // the normalized form.
                string theme = QlmCustomerSiteApp.NormalizeThemeName(
                    QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty));

                // No theme means the site's custom.css. Otherwise GetThemeCssUrl resolves the
                // theme's stylesheet, with "purple" passed as the fallback theme.
                if (string.IsNullOrEmpty(theme))
                {
                    ThemeCssUrl = QlmCustomerSiteApp.GetImagePath("/custom.css");
                }
                else
                {
                    ThemeCssUrl = QlmCustomerSiteApp.GetThemeCssUrl(theme, "purple");
                }

                // Icons follow the same normalized theme as the stylesheet.
                LoadThemeActionIcons(theme);
            }
            catch
            {
                ThemeCssUrl = QlmCustomerSiteApp.GetImagePath("/custom.css");
                // On failure the page falls back to custom.css and the icons for an empty theme
                // name, matching the no-theme case above.
                LoadThemeActionIcons(string.Empty);
            }
        }

        private void LoadThemeActionIcons(string theme)
        {
            // Each action name maps to one icon URL for the given theme; an empty theme is passed
            // through to GetActionIconUrl as is.
            UploadIconUrl = QlmCustomerSiteApp.GetActionIconUrl(theme, "cloud-upload");
            DownloadIconUrl = QlmCustomerSiteApp.GetActionIconUrl(theme, "cloud-download");
            InfoIconUrl = QlmCustomerSiteApp.GetActionIconUrl(theme, "info");
            SendIconUrl = QlmCustomerSiteApp.GetActionIconUrl(theme, "send");
            CopyIconUrl = QlmCustomerSiteApp.GetActionIconUrl(theme, "copy");
        }

        /// <summary>
        /// Loads the privacy policy settings from configuration.
        /// </summary>
        private void LoadPrivacyPolicySettings()
        {
            try
            {
                PrivacyPolicyUrl = QlmCustomerSiteApp.GetServerProperty("customerSite", "privacyPolicyUrl", string.Empty);

                // The consent checkbox appears exactly when a policy URL is configured. This also
                // decides whether POST checks consent and whether GET needs a bypass to
                // auto-activate.
                if (string.IsNullOrEmpty(PrivacyPolicyUrl))
                {
                    ShowPrivacyConsent = false;
                }
                else
                {
                    ShowPrivacyConsent = true;
                }
            }
            catch
            {
                // Any failure hides consent entirely, so neither POST validation nor GET
                // auto-activation asks for it.
                PrivacyPolicyUrl = string.Empty;
                ShowPrivacyConsent = false;
            }
        }

        /// <summary>
        /// Initializes the language based on the is_language query string parameter.
        /// </summary>
        /// <param name="is_language">The language code from query string</param>
        private void InitializeLanguage(string? is_language)
        {
            // Priority is the query string, then the session, then "en". For example,
            // ?is_language=fr stores "fr", and later requests without the parameter keep "fr".
            string? language = null;

            if (!string.IsNullOrEmpty(is_language))
            {
                language = is_language;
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

            // A session entry that reads back as null still ends as "en".
            SelectedLanguage = language ?? "en";
            SetLanguage(SelectedLanguage);
            // Written again after SetLanguage, so the session always holds the value that was
            // actually applied to this request.
            HttpContext.Session.SetString("QlmLanguage", SelectedLanguage);
        }

        /// <summary>
        /// Set the language to be used to display the user interface.
        /// </summary>
        private void SetLanguage(string language)
        {
            try
            {
                if (!string.IsNullOrEmpty(language))
                {
                    // CreateSpecificCulture turns a neutral code into a specific culture, such as
                    // "de" into "de-DE". An unknown code throws, is caught below, and the culture
                    // stays unchanged.
                    CultureInfo specificCulture = CultureInfo.CreateSpecificCulture(language);
                    // Setting both cultures affects number and date formatting as well as the UI
                    // text for the rest of this request.
                    CultureInfo.CurrentCulture = specificCulture;
                    CultureInfo.CurrentUICulture = specificCulture;

                    // Resource lookups follow this request's CurrentUICulture for localized captions.
                    QlmCustomerSite.Resources.ResourceCulture = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads localized captions from resources.
        /// </summary>
        private void LoadLocalizedCaptions()
        {
            // The server property overrides the application setting. When localized captions are
            // off, the English defaults are used.
            if (QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteUseLocalizedCaptions", QlmWebService.Properties.Settings.Default.useLocalizedCaptions))
            {
                try
                {
                    // Each null resource string falls back to the same English text that
                    // SetDefaultCaptions uses.
                    Title = QlmCustomerSite.Resources.WebActivationTitle ?? "Offline License Activation";
                    PageCaption = QlmCustomerSite.Resources.WebActivationCaption ?? "Enter your Activation Key and Computer ID";
                    ActivationKeyPlaceholder = QlmCustomerSite.Resources.LabelActivationKey ?? "Activation Key";
                    ComputerIdPlaceholder = QlmCustomerSite.Resources.LabelComputerId ?? "Computer ID";
                    ComputerNamePlaceholder = QlmCustomerSite.Resources.LabelComputerName ?? "Computer Name";
                    GenerateLicenseFileLabel = QlmCustomerSite.Resources.WebActivationGenerateLicenseFile ?? "Generate a license file";
                    ComputerKeyLabel = QlmCustomerSite.Resources.LabelComputerKey ?? "Computer Key";
                    ActivateButtonText = QlmCustomerSite.Resources.ButtonActivate ?? "Activate";
                    PrivacyConsentText = QlmCustomerSite.Resources.RegistrationFormConsentCaption ?? "I consent to your Privacy Policy";
                }
                catch
                {
                    // A failure in any lookup replaces all captions with the defaults, so
                    // localized and English text are never mixed.
                    SetDefaultCaptions();
                }
            }
            else
            {
                SetDefaultCaptions();
            }
        }

        /// <summary>
        /// Sets default captions.
        /// </summary>
        private void SetDefaultCaptions()
        {
            // Sets the same nine captions as LoadLocalizedCaptions, so either path leaves every
            // caption filled.
            Title = "Offline License Activation";
            PageCaption = "Enter your Activation Key and Computer ID";
            ActivationKeyPlaceholder = "Activation Key";
            ComputerIdPlaceholder = "Computer ID";
            ComputerNamePlaceholder = "Computer Name";
            GenerateLicenseFileLabel = "Generate a license file";
            ComputerKeyLabel = "Computer Key";
            ActivateButtonText = "Activate";
            PrivacyConsentText = "I consent to your Privacy Policy";
        }

        /// <summary>
        /// Gets a license object for activation.
        /// </summary>
        /// <param name="activationKey">The activation key</param>
        /// <returns>A license object</returns>
        private QlmLicenseLib.QlmLicense? GetLicenseObject(string activationKey)
        {
            QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

            license.CommunicationEncryptionKey = QlmWebService.Properties.Settings.Default.communicationEncryptionKey;
            license.DefaultWebServiceUrl = QlmWebService.Properties.Settings.Default.webServiceUrl;
            license.Version = QlmWebService.Properties.Settings.Default.qlmVersion;

            QlmProduct? product = null;

            if (this.m_productID != -1 && this.m_majorVersion != -1 && this.m_minorVersion != -1)
            {
                product = QlmDbUtils.FindProduct(QlmCustomerSiteApp.GetContext(), m_productID, m_majorVersion, m_minorVersion);

                if (product != null)
                {
                    license.DefineProduct(m_productID, product.Name, m_majorVersion, m_minorVersion, product.EncryptionKey, product.GUID);
                    license.PublicKey = product.PublicKey;
                }
                else
                {
                    string message = string.Format("Did not find product that matches activation key {0}.", activationKey);

                    QlmCustomerSiteApp.LogEvent(
                        ModuleName, 60, QlmServerUtils.QlmApp.EventType.Error,
                        "ActivateLicense",
                        QlmCustomerSiteApp.CallingUser(HttpContext),
                        message);

                    ErrorMessage = message;

                    return null;
                }
            }
            else
            {
                if (SelectedProduct != null && !string.IsNullOrEmpty(SelectedProduct) && string.Compare(SelectedProduct, "99..") != 0)
                {
                    try
                    {
                        char[] separator = new char[] { '.' };
                        string[] sparts = SelectedProduct.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                        int.TryParse(sparts[0], out m_productID);
                        int.TryParse(sparts[1], out m_majorVersion);
                        int.TryParse(sparts[2], out m_minorVersion);

                        QlmProductMgr productMgr = new QlmProductMgr();

                        string errMsg;
                        QlmDbUtils.LoadProductsFromDB(QlmCustomerSiteApp.GetContext(), productMgr, out errMsg);

                        product = productMgr.FindProduct(m_productID, m_majorVersion, m_minorVersion);

                        if (product != null)
                        {
                            license.DefineProduct(m_productID, product.Name, m_majorVersion, m_minorVersion, product.EncryptionKey, product.GUID);
                            license.PublicKey = product.PublicKey;
                        }
                    }
                    catch (Exception ex)
                    {
                        QlmCustomerSiteApp.LogEvent(
                            ModuleName, 75, QlmServerUtils.QlmApp.EventType.Error,
                            "GetLicenseObject",
                            QlmCustomerSiteApp.CallingUser(HttpContext),
                            $"Exception parsing the selected product, AK: {activationKey}, Error: {ex.Message}");
                    }
                }

                if (product == null)
                {
                    product = QlmDbUtils.FindProduct(QlmCustomerSiteApp.GetContext(), activationKey, string.Empty, license);
                }
            }

            if (product == null)
            {
                product = QlmDbUtils.FindProduct(QlmCustomerSiteApp.GetContext(), activationKey, string.Empty, license);

                if (product == null)
                {
                    QlmCustomerSiteApp.LogEvent(
                        ModuleName, 80, QlmServerUtils.QlmApp.EventType.Error,
                        "GetLicenseObject",
                        QlmCustomerSiteApp.CallingUser(HttpContext),
                        string.Format("Did not find product that matches activation key {0}. ", activationKey));

                    return null;
                }
            }
            else
            {
                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 10, QlmServerUtils.QlmApp.EventType.Information,
                    "GetLicenseObject",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    string.Format("Found product {0}", product.FullName));
            }

            return license;
        }

        /// <summary>
        /// Check if the corresponding product is activated for  a trial version, if asked for.
        /// </summary>
        /// <returns>true if the transaction passes the check, false if not.</returns>
        private bool CheckTrialLicense(QlmLicenseLib.QlmLicense license, QlmLicenseLib.ILicenseInfo licenseInfo)
        {
            // From engine version 6 on, a key counts as a trial if either the key itself or its
            // license model says so; older versions only look at the license model.
            if (QlmLicenseLib.QlmLicense.IsEngineVersion6OrHigher(license.Version))
            {
                if (license.IsLicenseKeyATrialLicense(licenseInfo.ActivationKey) || license.IsLicenseModelATrialLicense(licenseInfo.LicenseModel))
                {
                    // A trial license passes only when allowOfflineActivationOfTrialLicense allows
                    // it, which it does unless configured otherwise.
                    return QlmCustomerSiteApp.GetServerProperty("customerSite", "allowOfflineActivationOfTrialLicense", true);
                }
            }
            else
            {
                if (license.IsLicenseModelATrialLicense(licenseInfo.LicenseModel))
                {
                    return QlmCustomerSiteApp.GetServerProperty("customerSite", "allowOfflineActivationOfTrialLicense", true);
                }
            }

            // A license that is not a trial always passes this check.
            return true;
        }

        /// <summary>
        /// Main activation logic - activates the license.
        /// </summary>
        private void ProcessActivation()
        {
            {
                string xmlResultString = string.Empty;

                // Trimmed so surrounding spaces from a form or link do not reach the license
                // lookups.
                string activationKey = ActivationKey?.Trim() ?? string.Empty;
                bool computerNameRequired = QlmCustomerSiteApp.GetServerProperty("customerSite", "activationPage_ComputerNameRequired", false);

                // Trimmed copies of the computer ID and name are what the validation below and the
                // activation calls use.
                m_computerID2 = ComputerId?.Trim() ?? string.Empty;
                m_computerName2 = ComputerName?.Trim() ?? string.Empty;

                // Repeats the required-field check because GET auto-activation reaches here
                // without OnPostAsync's checks. The message names the computer name only when it
                // is required.
                if (string.IsNullOrEmpty(m_computerID2) || string.IsNullOrEmpty(activationKey) || (string.IsNullOrEmpty(m_computerName2) && computerNameRequired))
                {
                    if (computerNameRequired)
                    {
                        ErrorMessage = QlmCustomerSite.Resources.WebActivationRequiredFieldsWithComputerName;
                    }
                    else
                    {
                        ErrorMessage = QlmCustomerSite.Resources.WebActivationRequiredFields;
                    }

                    return;
                }

                // Looks up the license details for the key. Its ActivationKey, not the raw input,
                // is used for every later call.
                ILicenseInfo licenseInfo = QlmCustomerSiteApp.GetLicenseInfo(activationKey);

                // Case-insensitive and ignoring dashes. For example, "abcd-efgh" and "ABCDEFGH"
                // match and the input stays as typed; any other difference replaces the input with
                // the library's key.
                if (string.Compare(licenseInfo.ActivationKey, activationKey.Replace("-", ""), true) != 0)
                {
                    ActivationKey = licenseInfo.ActivationKey;
                }

                string errMsg;
                string selectedProduct = SelectedProduct ?? string.Empty;

                // The helper resolves the product from the query numbers or from SelectedProduct.
                // When it returns null, its errMsg is shown and nothing is activated.
                QlmLicense? license = QlmCustomerSiteApp.GetLicenseObject(QlmCustomerSiteApp.GetContext(), licenseInfo.ActivationKey, m_productID, m_majorVersion, m_minorVersion, selectedProduct, out errMsg);

                if (license == null)
                {
                    ErrorMessage = errMsg;
                    return;
                }

                // A trial key that may not be activated offline stops here with its own resource
                // message.
                bool licenseIsValid = CheckTrialLicense(license, licenseInfo);
                if (licenseIsValid == false)
                {
                    ErrorMessage = QlmCustomerSite.Resources.ResLicenseCannotBeActivatedOffline;
                    return;
                }

                try
                {
                    //
                    // If licence key is not on the server or does not offline activations
                    //
                    string res = license.ValidateLicenseEx4(licenseInfo.ActivationKey, string.Empty, ELicenseBinding.None, true, true, true);

                    // The five values below are each tested against the returned status with
                    // IsTrue; any single match rejects the key, with the ValidateLicenseEx4 result
                    // text as the error.
                    int status = (int)license.GetStatus();
                    bool keyIsValid = true;

                    if (QlmCustomerSiteApp.IsTrue(status, 8)
                        || QlmCustomerSiteApp.IsTrue(status, 16)
                        || QlmCustomerSiteApp.IsTrue(status, 256)
                        || QlmCustomerSiteApp.IsTrue(status, 1024)
                        || QlmCustomerSiteApp.IsTrue(status, 128))
                    {
                        keyIsValid = false;
                    }

                    if (keyIsValid)
                    {
                        QlmCustomerSiteApp.LogEvent(
                            ModuleName, 15, QlmServerUtils.QlmApp.EventType.Information,
                            "ActivateLicense",
                            CallingUser(HttpContext),
                            string.Format("The license key {0} is valid. Result: {1}. Status: {2}", licenseInfo.ActivationKey, res, status));

                        // File mode builds a license file for this computer, passing the
                        // registration's user data, instead of activating through the web service.
                        if (m_downloadFile)
                        {
                            string licenseFileContents;
                            string resultMessage;
                            ILicenseInfo licenseFileInfo = QlmCustomerSiteApp.DownloadLicenseFile(license, licenseInfo, m_computerID2, m_computerName2, m_registration!.UserData, m_registration.ALogUserData, out licenseFileContents, out resultMessage);

                            if (string.IsNullOrEmpty(licenseFileContents) == false)
                            {
                                // Stored for the DownloadFile handler; the calling handler then
                                // sets "downloadType" and HasPendingDownload.
                                HttpContext.Session.SetString("signedXml", licenseFileContents);

                                // A configured offlineActivationSuccessMessage is used as a format
                                // string with the license file name as {0}. For example, "Saved as
                                // {0}" becomes "Saved as LicenseFile.xml".
                                if (string.IsNullOrEmpty(QlmWebService.Properties.Settings.Default.offlineActivationSuccessMessage) == true)
                                {
                                    resultMessage = QlmCustomerSite.Resources.LicenseFileActivated;
                                }
                                else
                                {
                                    resultMessage = string.Format(QlmWebService.Properties.Settings.Default.offlineActivationSuccessMessage, m_licenseFileName);
                                }

                                // In file mode the computer key is shown alongside the file only
                                // when this setting allows it.
                                bool showKeyWithFile = QlmCustomerSiteApp.GetServerProperty("customerSite", "showComputerKeyFieldWhenGeneratingLicenseFile", true);
                                if (showKeyWithFile)
                                {
                                    ShowComputerKey(licenseFileInfo.ComputerKey);
                                }
                            }

                            // Also set when no file content came back; the message is then
                            // whatever DownloadLicenseFile returned.
                            SuccessMessage = resultMessage;
                        }
                        else
                        {
                            // Activates online through the configured web service URL with the
                            // trimmed computer ID and name, the registration's user data and
                            // affiliate ID. The server's reply is returned as XML.
                            license.ActivateLicenseForUserEx2(license.DefaultWebServiceUrl, licenseInfo.ActivationKey, string.Empty, m_computerID2, m_computerName2, license.Version, m_registration!.UserData, m_registration.AffiliateID, EComputerType.None, true, out xmlResultString);

                            ILicenseInfo licenseInfo2 = new LicenseInfo();

                            string messageFromServer = string.Empty;
                            // ParseResults fills licenseInfo2 and the server message from that
                            // XML; a false result means the activation was refused.
                            if (license.ParseResults(xmlResultString, ref licenseInfo2, ref messageFromServer) == true)
                            {
                                QlmCustomerSiteApp.LogEvent(
                                    ModuleName, 20, QlmServerUtils.QlmApp.EventType.Information,
                                    "ActivateLicense",
                                    CallingUser(HttpContext),
                                    string.Format("The license key {0} was activated successfully. Result: {1}.", licenseInfo.ActivationKey, messageFromServer));

                                string computerKey = licenseInfo2.ComputerKey;

                                // Called before the emptiness check; ShowComputerKey does nothing
                                // for an empty key.
                                ShowComputerKey(computerKey);

                                if (string.IsNullOrEmpty(computerKey) == false)
                                {
                                    SuccessMessage = QlmCustomerSite.Resources.LicenseActivatedOk;

                                    // Without is_pp the activation is complete. With it, the
                                    // product properties are fetched as well and stored under
                                    // "signedXml" for download.
                                    if (!m_downloadPP)
                                    {
                                        return;
                                    }

                                    string productProperties = license.GetProductProperties(license.DefaultWebServiceUrl, licenseInfo.ActivationKey, out xmlResultString);
                                    if (!string.IsNullOrEmpty(productProperties))
                                    {
                                        HttpContext.Session.SetString("signedXml", productProperties);
                                        return;
                                    }
                                }
                                else
                                {
                                    // An accepted activation that returns no computer key is still
                                    // reported to the user as an error.
                                    string infoMessage = string.Format("No computer key was generated for actitvation key {0}.", licenseInfo.ActivationKey);

                                    QlmCustomerSiteApp.LogEvent(
                                        ModuleName, 55, QlmServerUtils.QlmApp.EventType.Error,
                                        "ActivateLicense",
                                        CallingUser(HttpContext),
                                        infoMessage);

                                    ErrorMessage = infoMessage;
                                }
                            }
                            else
                            {
                                QlmCustomerSiteApp.LogEvent(
                                    ModuleName, 25, QlmServerUtils.QlmApp.EventType.Error,
                                        "ActivateLicense",
                                        CallingUser(HttpContext),
                                        string.Format("The license key {0} was not activated. Result: {1}.", licenseInfo.ActivationKey, messageFromServer));

                                if (ComputerKey != null)
                                {
                                    // On a refused activation, the key shown on the page is
                                    // replaced with whatever the parsed result holds.
                                    ComputerKey = licenseInfo2.ComputerKey;
                                }
                                ErrorMessage = messageFromServer;
                            }
                        }
                    }
                    else
                    {
                        if (ComputerKey != null)
                        {
                            // An invalid key clears any computer key shown, so a key from an
                            // earlier step is not left next to the error.
                            ComputerKey = "";
                        }

                        ErrorMessage = res;

                        QlmCustomerSiteApp.LogEvent(
                            ModuleName, 30, QlmServerUtils.QlmApp.EventType.Error,
                            "ActivateLicense",
                            CallingUser(HttpContext),
                            string.Format("The license key {0} is not valid. Result: {1}. Status: {2}", licenseInfo.ActivationKey, res, status));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from validation or activation are logged here and not rethrown,
                    // so the handler's own catch does not see them.
                    QlmCustomerSiteApp.LogEvent(
                        ModuleName, 35, QlmServerUtils.QlmApp.EventType.Error,
                        "ActivateLicense",
                        CallingUser(HttpContext),
                        string.Format("Exception activating license {0}. Error: {1}", licenseInfo.ActivationKey, ex.Message));
                }
            }
        }

        /// <summary>
        /// Shows the computer key in the form.
        /// </summary>
        /// <param name="computerKey">The computer key</param>
        private void ShowComputerKey(string computerKey)
        {
            // Group sizes come from the "options" section, with 5 as the default for both.
            int groupSize = QlmCustomerSiteApp.GetServerProperty("options", "licenseKeyFormatGroupSize", 5);
            int maxGroupSize = QlmCustomerSiteApp.GetServerProperty("options", "licenseKeyFormatMaxGroupSize", 5);

            if (!string.IsNullOrEmpty(computerKey))
            {
                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 50, QlmServerUtils.QlmApp.EventType.Information,
                    "ShowComputerKey",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    string.Format("The computer key {0} was generated.", computerKey));

                // The trimmed key is grouped by FormatLicenseKey using the two sizes; both the raw
                // and the formatted key are logged.
                string keyFormated = QlmLicenseLib.QlmLicense.FormatLicenseKey(computerKey.Trim(), groupSize, maxGroupSize);

                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 51, QlmServerUtils.QlmApp.EventType.Information,
                    "ShowComputerKey",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    string.Format("The formatted computer key {0} was generated.", keyFormated));

                // Only fills an empty field, so a computer key already set, for example from
                // TempData, is kept.
                if (string.IsNullOrEmpty(ComputerKey))
                {
                    ComputerKey = keyFormated;
                }
            }
        }



        #region Additions

        /// <summary>
        /// Parses the query string parameters and returns a file download result when signed data is waiting in the session.
        /// </summary>
        /// <returns>A file download result, or null to continue loading the page.</returns>
        private async Task<IActionResult?> ParseQueryStringParametersAsync()
        {
            // Used by GET. It parses the same query values as ParseQueryStringParameters, but does
            // not read GenerateLicenseFile, which is not bound on GET.
            try
            {
                string? is_productid = (string?)Request.Query["is_productid"];
                if (!string.IsNullOrEmpty(is_productid))
                {
                    // As in the POST variant, a non-numeric value makes TryParse set the field to
                    // 0 rather than leave it at -1.
                    int.TryParse(is_productid, out m_productID);
                }

                string? is_majorversion = (string?)Request.Query["is_majorversion"];
                if (!string.IsNullOrEmpty(is_majorversion))
                {
                    int.TryParse(is_majorversion, out m_majorVersion);
                }

                string? is_minorversion = (string?)Request.Query["is_minorversion"];
                if (!string.IsNullOrEmpty(is_minorversion))
                {
                    int.TryParse(is_minorversion, out m_minorVersion);
                }

                string? is_file = (string?)Request.Query["is_file"];
                // Only the is_file query value switches on file mode here; the checkbox is not
                // bound on GET.
                if (!string.IsNullOrEmpty(is_file))
                {
                    m_downloadFile = true;
                    GenerateLicenseFile = true;

                    ShowComputerKeyField = QlmCustomerSiteApp.GetServerProperty("customerSite", "showComputerKeyFieldWhenGeneratingLicenseFile", true);

                    string? signedXml = HttpContext.Session.GetString("signedXml");
                    if (!string.IsNullOrEmpty(signedXml))
                    {
                        QlmCustomerSiteApp.LogEvent(
                            ModuleName, 95, QlmServerUtils.QlmApp.EventType.Information,
                            "ParseQueryStringParametersAsync",
                            QlmCustomerSiteApp.CallingUser(HttpContext),
                            "Download to file: starting.");

                        // Removed before returning, so the file is served once. OnGetAsync then
                        // returns this download instead of rendering the page.
                        HttpContext.Session.Remove("signedXml");
                        return QlmCustomerSiteApp.DownloadToFile(signedXml, QlmWebService.Properties.Settings.Default.licenseFileName);
                    }

                    // With no file waiting, the link only switches on file mode, and a later
                    // activation produces the file.
                    QlmCustomerSiteApp.LogEvent(
                        ModuleName, 90, QlmServerUtils.QlmApp.EventType.Information,
                        "ParseQueryStringParametersAsync",
                        QlmCustomerSiteApp.CallingUser(HttpContext),
                        "Download to file: No data to download.");
                }
                else
                {
                    // Outside file mode the computer key field is always shown.
                    ShowComputerKeyField = true;
                    m_downloadFile = false;
                }

                string? is_pp = (string?)Request.Query["is_pp"];
                // Checked after is_file, so when both are given and a file is waiting, it is
                // served under the license file name.
                if (!string.IsNullOrEmpty(is_pp))
                {
                    m_downloadPP = true;
                    GenerateLicenseFile = true;

                    string? signedXml = HttpContext.Session.GetString("signedXml");
                    if (!string.IsNullOrEmpty(signedXml))
                    {
                        HttpContext.Session.Remove("signedXml");
                        // Served under the product properties file name and removed from the
                        // session in the same way.
                        return QlmCustomerSiteApp.DownloadToFile(signedXml, QlmWebService.Properties.Settings.Default.productPropertiesFilename);
                    }

                    QlmCustomerSiteApp.LogEvent(
                        ModuleName, 90, QlmServerUtils.QlmApp.EventType.Information,
                        "ParseQueryStringParametersAsync",
                        QlmCustomerSiteApp.CallingUser(HttpContext),
                        "Download to file: No data to download.");
                }
                else
                {
                    m_downloadPP = false;
                }

                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 178, QlmServerUtils.QlmApp.EventType.Verbose,
                    "ParseQueryStringParametersAsync",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    $"Query params: productID={m_productID}, majorVersion={m_majorVersion}, minorVersion={m_minorVersion}, downloadFile={m_downloadFile}");

                // Null tells OnGetAsync to continue building the page.
                return null;
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(
                    ModuleName, 179, QlmServerUtils.QlmApp.EventType.Error,
                    "ParseQueryStringParametersAsync",
                    QlmCustomerSiteApp.CallingUser(HttpContext),
                    "Error parsing query string parameters: " + ex.Message);
            }

            // A parsing failure is only logged; the page still renders with whatever fields were
            // set before it.
            return null;
        }

        #endregion

        /// <summary>
        /// Handles the Generate License File checkbox.
        /// </summary>
        protected void chkGenerateLicenseFile_CheckedChanged(object sender, EventArgs e)
        {
        }

        #endregion
    }
}
