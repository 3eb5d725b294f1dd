/*
 * Builds the data for the self-help landing page. On GET it points QlmCustomerSiteApp at the
 * current request and session, picks a language, and reads logo, theme, link visibility and
 * captions from server properties into properties the Razor view reads. On POST it stores the
 * chosen language in the session under "QlmLanguage" and redirects back with it in the query
 * string, so the next GET treats it as the first choice. Steps in OnGet run in a fixed order: the
 * culture is applied before LoadLocalization reads resources, and the server title is read last so
 * it wins over the resource title. Most loaders catch any exception and fall back to fixed
 * defaults.
 */
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using QlmCustomerSite;
using TelbeDex;
using QlmWebService.Properties;
using System;
using System.Net.Sockets;
using static System.Net.Mime.MediaTypeNames;

namespace TelbeDex.Pages
{
    /// <summary>
    /// Razor page model whose constructor receives the HTTP context accessor and configuration
    /// through dependency injection.
    /// </summary>
    public class DefaultModel : PageModel
    {
        private readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _httpContextAccessor;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Starts as "en"; on POST the form value is bound into it through SelectedLanguage, and on
        /// GET LoadLanguageSettings overwrites it.
        /// </summary>
        private string _selectedLanguage = "en";

        /// <summary>
        /// Hands the accessor to the static QlmCustomerSiteApp each time a page model is
        /// constructed, before any handler runs.
        /// </summary>
        public DefaultModel(Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            _httpContextAccessor = httpContextAccessor;
            _configuration = configuration;
            // Configure QlmCustomerSiteApp with HttpContextAccessor
            QlmCustomerSiteApp.ConfigureHttpContextAccessor(httpContextAccessor);
        }
        #region "Code-behind properties and attributes"
        // Language selection
        [BindProperty]
        public string SelectedLanguage
        {
            // [BindProperty] binds this from the form on POST only, since GET binding is not
            // enabled; on GET the value comes from LoadLanguageSettings instead.
            get { return _selectedLanguage; }
            set { _selectedLanguage = value; }
        }

        #endregion

        #region "LOGO and branding properties"

        /// <summary>
        /// Title can be set up to three times during OnGet: first from the resource title, then by
        /// LoadDefaultCaptions when localized captions are off, and finally by a non-empty server
        /// title.
        /// </summary>
        private string _title = "QLM Self Help";
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        // Logo settings
        private string _logoUrl = "/Images/qlm_logo.png";
        /// <summary>
        /// Replaced during OnGet by the server logo, by the theme's default logo, or in the catch
        /// branch by the fixed image path resolved through GetImagePath.
        /// </summary>
        public string LogoUrl
        {
            get { return _logoUrl; }
            set { _logoUrl = value; }
        }

        // Theme CSS URL
        private string _themeCssUrl = "/themes/theme-purple.css";
        /// <summary>
        /// Overwritten during OnGet in both the success and failure paths of LoadThemeSettings, so
        /// this initial value is not what a GET renders.
        /// </summary>
        public string ThemeCssUrl
        {
            get { return _themeCssUrl; }
            set { _themeCssUrl = value; }
        }

        private string _logoAlt = "QLM Logo";
        public string LogoAlt
        {
            get { return _logoAlt; }
            set { _logoAlt = value; }
        }

        /// <summary>
        /// Width and height are kept as strings with units, such as "64px", exactly as the server
        /// property returns them.
        /// </summary>
        private string _logoWidth = "64px";
        public string LogoWidth
        {
            get { return _logoWidth; }
            set { _logoWidth = value; }
        }

        private string _logoHeight = "64px";
        public string LogoHeight
        {
            get { return _logoHeight; }
            set { _logoHeight = value; }
        }

        /// <summary>
        /// Logo and title alignment hold keywords such as "left" or "center" read from the server,
        /// with these values as defaults.
        /// </summary>
        private string _logoAlignment = "left";
        public string LogoAlignment
        {
            get { return _logoAlignment; }
            set { _logoAlignment = value; }
        }

        private string _titleAlignment = "center";
        public string TitleAlignment
        {
            get { return _titleAlignment; }
            set { _titleAlignment = value; }
        }
        #endregion

        #region "Icons and visibility properties"
        // Action icons and their visibility
        public string UploadIconUrl { get; set; } = "/Images/cloud-upload_blue.png";
        /// <summary>
        /// Every icon URL is reassigned by LoadThemedActionIconUrls on both paths of
        /// LoadThemeSettings.
        /// </summary>
        public string DownloadIconUrl { get; set; } = "/Images/cloud-download_blue.png";
        public string InfoIconUrl { get; set; } = "/Images/info_blue.png";
        public string SendIconUrl { get; set; } = "/Images/send_blue.png";

        // Link display settings (based on server configuration)
        private bool _showActivateLink = true;
        /// <summary>
        /// Each visibility flag starts as true, so a link is shown unless the server property turns
        /// it off.
        /// </summary>
        private bool _showDeactivateLink = true;
        private bool _showGetLicenseInfoLink = true;
        private bool _showEmailLicenseKeysLink = true;
        #endregion

        #region "Page fields"
        /// <summary>
        /// Captions start empty and are filled during OnGet, either from resources or by
        /// LoadDefaultCaptions.
        /// </summary>
        private string _activateLicenseTitle = string.Empty;
        public string ActivateLicenseTitle
        {
            get { return _activateLicenseTitle; }
            set { _activateLicenseTitle = value; }
        }

        private string _activateLicenseCaption = string.Empty;
        public string ActivateLicenseCaption
        {
            get { return _activateLicenseCaption; }
            set { _activateLicenseCaption = value; }
        }

        private string _deactivateLicenseTitle = string.Empty;
        public string DeactivateLicenseTitle
        {
            get { return _deactivateLicenseTitle; }
            set { _deactivateLicenseTitle = value; }
        }

        private string _deactivateLicenseCaption = string.Empty;
        public string DeactivateLicenseCaption
        {
            get { return _deactivateLicenseCaption; }
            set { _deactivateLicenseCaption = value; }
        }

        private string _getLicenseInfoTitle = string.Empty;
        public string GetLicenseInfoTitle
        {
            get { return _getLicenseInfoTitle; }
            set { _getLicenseInfoTitle = value; }
        }

        private string _getLicenseInfoCaption = string.Empty;
        public string GetLicenseInfoCaption
        {
            get { return _getLicenseInfoCaption; }
            set { _getLicenseInfoCaption = value; }
        }

        private string _emailLicenseTitle = string.Empty;
        public string EmailLicenseTitle
        {
            get { return _emailLicenseTitle; }
            set { _emailLicenseTitle = value; }
        }

        private string _emailLicenseCaption = string.Empty;
        public string EmailLicenseCaption
        {
            get { return _emailLicenseCaption; }
            set { _emailLicenseCaption = value; }
        }

        /// <summary>
        /// The welcome texts keep a "{0}" placeholder; nothing in this class formats them.
        /// </summary>
        private string _welcomeMessage = string.Empty;
        public string WelcomeMessage
        {
            get { return _welcomeMessage; }
            set { _welcomeMessage = value; }
        }

        private string _welcomeCaption = string.Empty;
        public string WelcomeCaption
        {
            get { return _welcomeCaption; }
            set { _welcomeCaption = value; }
        }

        /// <summary>
        /// Set from the server in LoadLinkVisibilitySettings and reset to true if that read throws.
        /// </summary>
        public bool ShowActivateLink
        {
            get { return _showActivateLink; }
            set { _showActivateLink = value; }
        }
        public bool ShowDeactivateLink
        {
            get { return _showDeactivateLink; }
            set { _showDeactivateLink = value; }
        }
        public bool ShowGetLicenseInfoLink
        {
            get { return _showGetLicenseInfoLink; }
            set { _showGetLicenseInfoLink = value; }
        }
        public bool ShowEmailLicenseKeysLink
        {
            get { return _showEmailLicenseKeysLink; }
            set { _showEmailLicenseKeysLink = value; }
        }

        #endregion

        /// <summary>
        /// is_language arrives from the query string, including the one added by the POST redirect.
        /// </summary>
        public void OnGet(string is_language = null)
        {
            // Initialize QlmCustomerSiteApp context
            QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);

            // Detect the language from the client only when enabled in the settings
            if (Settings.Default.detectLanguage)
            {
                // Runs before the session value is read below, so it comes first in the language
                // sequence.
                QlmCustomerSiteApp.SetLanguageBasedOnClient(HttpContext.Request, HttpContext.Session);
            }

            // Determine language: Query string > Session > Default
            string selectedLang = is_language;
            // A missing query value falls back to the session value, e.g. no is_language with "de"
            // in the session gives selectedLang "de", which LoadLanguageSettings then treats as a
            // query value and writes back to the session unchanged.
            if (string.IsNullOrEmpty(selectedLang) && !string.IsNullOrEmpty(HttpContext.Session.GetString("QlmLanguage")))
            {
                selectedLang = HttpContext.Session.GetString("QlmLanguage");
            }

            // Load settings from QLM server
            LoadLogoAndBranding();
            // The theme is read here independently of the logo step, which reads the theme name
            // again on its own.
            LoadThemeSettings();
            LoadLinkVisibilitySettings();
            // Must come before LoadLocalization, because the resources are read in the culture
            // that ApplyLanguage sets here.
            LoadLanguageSettings(selectedLang);

            // Load localization (critical - do this after language is set)
            LoadLocalization();
            // Runs last so that a non-empty server title replaces the title set by
            // LoadLocalization or LoadDefaultCaptions.
            LoadTitleFromTextResource();
        }

        /// <summary>
        /// The ?? only replaces a null form value; an empty string is stored and passed on as is.
        /// </summary>
        public IActionResult OnPost()
        {
            // Get the selected language from the form
            string lang = SelectedLanguage ?? "en";
            HttpContext.Session.SetString("QlmLanguage", lang);
            // The culture applied here only affects this request, which ends in a redirect; the
            // next GET applies it again from the is_language query value.
            ApplyLanguage(lang);

            // Redirect to refresh with the new language
            return RedirectToPage("/Default", new { is_language = lang });
        }

        /// <summary>
        /// Loads logo and branding settings from QLM server
        /// </summary>
        private void LoadLogoAndBranding()
        {
            // An exception from any call resets all five values to defaults, including those that
            // had already been read before the failure.
            try
            {
                // Get logo URL
                string logoUrl = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogo", string.Empty);

                // Get logo dimensions
                LogoWidth = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoWidth", "64px");
                LogoHeight = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoHeight", "64px");
                LogoAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoAlignment", "left");
                TitleAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTitleAlignment", "center");

                // Resolve the logo, using the theme's default logo as fallback
                string themeName = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty);
                // The raw server theme name is used here, while LoadThemeSettings normalizes it
                // first.
                string defaultLogoFileName = QlmCustomerSiteApp.GetDefaultLogoForTheme(themeName);
                LogoUrl = QlmCustomerSiteApp.GetLogoUrl(logoUrl, defaultLogoFileName);
            }
            catch
            {
                // Use defaults if loading fails
                LogoUrl = QlmCustomerSiteApp.GetImagePath("/Images/qlm_logo.png");
                // The fallback values match the defaults passed to GetServerProperty above.
                LogoWidth = "64px";
                LogoHeight = "64px";
                LogoAlignment = "left";
                TitleAlignment = "center";
            }
        }

        /// <summary>
        /// Loads theme settings from QLM server
        /// </summary>
        private void LoadThemeSettings()
        {
            // An empty theme name after NormalizeThemeName selects custom.css; any other name goes
            // to GetThemeCssUrl with "purple" as the second argument.
            try
            {
                // Get theme name from server
                string themeName = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty);
                themeName = QlmCustomerSiteApp.NormalizeThemeName(themeName);

                // Use custom.css when no theme is configured
                ThemeCssUrl = string.IsNullOrEmpty(themeName)
                    ? QlmCustomerSiteApp.GetImagePath("/custom.css")
                    : QlmCustomerSiteApp.GetThemeCssUrl(themeName, "purple");

                // The icons get the normalized name, the same one that selected the stylesheet.
                LoadThemedActionIconUrls(themeName);
            }
            catch
            {
                ThemeCssUrl = QlmCustomerSiteApp.GetImagePath("/custom.css");
                // The failure path produces the same stylesheet and icons as a site with no theme
                // configured.
                LoadThemedActionIconUrls(string.Empty);
            }
        }

        /// <summary>
        /// Maps one theme name onto the four action icons by their fixed base names; callers pass
        /// either a normalized name or an empty string.
        /// </summary>
        private void LoadThemedActionIconUrls(string themeName)
        {
            UploadIconUrl = QlmCustomerSiteApp.GetActionIconUrl(themeName, "cloud-upload");
            DownloadIconUrl = QlmCustomerSiteApp.GetActionIconUrl(themeName, "cloud-download");
            InfoIconUrl = QlmCustomerSiteApp.GetActionIconUrl(themeName, "info");
            SendIconUrl = QlmCustomerSiteApp.GetActionIconUrl(themeName, "send");
        }

        /// <summary>
        /// Loads link visibility settings from QLM server
        /// </summary>
        private void LoadLinkVisibilitySettings()
        {
            try
            {
                // Uses the boolean overload of GetServerProperty with true as the default when no
                // value is set.
                ShowActivateLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showActivateLink", true);
                ShowDeactivateLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showDeactivateLink", true);
                // The server key is "showGetLicenseInformationLink", which differs from the
                // property name.
                ShowGetLicenseInfoLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showGetLicenseInformationLink", true);
                ShowEmailLicenseKeysLink = QlmCustomerSiteApp.GetServerProperty("customerSite", "showEmailLicenseKeysLink", true);
            }
            catch
            {
                // Default to showing all links if loading fails
                ShowActivateLink = true;
                ShowDeactivateLink = true;
                ShowGetLicenseInfoLink = true;
                ShowEmailLicenseKeysLink = true;
            }
        }
        /// <summary>
        /// Loads custom site title from QLM server, or uses default from resources
        /// </summary>
        private void LoadTitleFromTextResource()
        {
            // The title is changed only when the server returns a non-empty value; an empty value
            // or an exception keeps whatever title is already set.
            try
            {
                // Try to get custom title from server
                string customTitle = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTitle", string.Empty);
                if (!string.IsNullOrEmpty(customTitle))
                {
                    Title = customTitle;
                }
            }
            catch
            {
                // If server property doesn't exist, keep the default from resources
            }
        }
        /// <summary>
        /// Loads language settings: Query string > Session > default
        /// </summary>
        private void LoadLanguageSettings(string queryStringLanguage)
        {
            // Every branch below assigns language and, except the session branch, also writes it
            // to the session.
            string language = null;

            // Priority 1: Query string (is_language parameter)
            if (!string.IsNullOrEmpty(queryStringLanguage))
            {
                // A query value wins and is persisted, e.g. is_language=fr stores "fr" under
                // "QlmLanguage".
                language = queryStringLanguage;
                // Store in session for future use
                HttpContext.Session.SetString("QlmLanguage", language);
            }
            // Priority 2: Session
            else if (HttpContext.Session.Keys.Contains("QlmLanguage"))
            {
                // The key's presence decides this branch, so a stored empty string is returned and
                // kept.
                language = HttpContext.Session.GetString("QlmLanguage");
            }
            // Priority 3: default
            else
            {
                // Default to "en" if not set
                language = "en";
                // Storing "en" means the next request takes the session branch instead of this
                // one.
                HttpContext.Session.SetString("QlmLanguage", language);
            }

            // The ?? only covers null, so an empty session value stays empty and ApplyLanguage
            // then skips it.
            SelectedLanguage = language ?? "en";
            ApplyLanguage(SelectedLanguage);
        }

        /// <summary>
        /// Applies the selected language to the resources
        /// </summary>
        private void ApplyLanguage(string language)
        {
            // An unknown culture name makes CreateSpecificCulture throw; the catch keeps the
            // previous culture and the page continues.
            try
            {
                if (!string.IsNullOrEmpty(language))
                {
                    // CreateSpecificCulture turns a neutral name into a specific culture, e.g.
                    // "fr" becomes "fr-FR".
                    CultureInfo newCulture = CultureInfo.CreateSpecificCulture(language);
                    CultureInfo.CurrentCulture = newCulture;
                    CultureInfo.CurrentUICulture = newCulture;

                    System.Threading.Thread.CurrentThread.CurrentCulture = newCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = newCulture;

                    // Let the resources follow this request's CurrentUICulture
                    QlmCustomerSite.Resources.ResourceCulture = null;
                }
            }
            catch
            {
                // If language setting fails, use default
            }
        }
        /// <summary>
        /// Only the reads inside the useLocalized branch are guarded; the Title assignment and the
        /// server property read happen before the try.
        /// </summary>
        private void LoadLocalization()
        {
            // Load localized resources from Resources.resx
            Title = QlmCustomerSite.Resources.IndexTitle ?? "QLM Self Help";

            // Check if localized captions should be used
            bool useLocalized = QlmCustomerSiteApp.GetServerProperty("customerSite",
                "customerSiteUseLocalizedCaptions",
                QlmWebService.Properties.Settings.Default.useLocalizedCaptions);

            // When false, LoadDefaultCaptions also resets Title to "QLM Self Help", discarding the
            // resource title read above.
            if (useLocalized)
            {
                try
                {
                    // Load localized captions (customerSiteUseLocalizedCaptions = true)
                    ActivateLicenseTitle = QlmCustomerSite.Resources.IndexActivateTitle ?? "Activate a license";
                    // Each ?? supplies the English text when a resource value is null; an
                    // exception from any resource instead switches every caption to the defaults.
                    ActivateLicenseCaption = QlmCustomerSite.Resources.IndexActivateCaption ?? "Activate a license for a system that is not connected to the internet.";
                    DeactivateLicenseTitle = QlmCustomerSite.Resources.IndexDeactivateTitle ?? "Deactivate a license";
                    DeactivateLicenseCaption = QlmCustomerSite.Resources.IndexDeactivateCaption ?? "Deactivate the license of a system in order to activate the license on another system.";
                    GetLicenseInfoTitle = QlmCustomerSite.Resources.IndexGetLicenseInfoTitle ?? "Get License Information";
                    GetLicenseInfoCaption = QlmCustomerSite.Resources.IndexGetLicenseInfoCaption ?? "Determine on which systems a license is activated.";
                    EmailLicenseTitle = QlmCustomerSite.Resources.IndexEmailLicenseTitle ?? "Email License Keys";
                    EmailLicenseCaption = QlmCustomerSite.Resources.IndexEmailLicenseCaption ?? "If you forgot your license keys, enter your registered email address and we'll email them to you.";
                    // The fallbacks here are the same strings that LoadDefaultCaptions uses, so
                    // both paths show identical English text.
                    WelcomeMessage = QlmCustomerSite.Resources.IndexWelcomeMessage ?? "Welcome to {0}";
                    WelcomeCaption = QlmCustomerSite.Resources.IndexWelcomeCaption ?? "{0} allows you to activate a license offline, deactivate a license from a computer, retrieve information about a license and send you an email with all the license keys associated with your account.";
                }
                catch
                {
                    // If resources don't exist, use defaults in code
                    LoadDefaultCaptions();
                }
            }
            else
            {
                // Use the default captions
                LoadDefaultCaptions();
            }
        }

        /// <summary>
        /// Loads default captions if resources are not available
        /// </summary>
        private void LoadDefaultCaptions()
        {
            // Setting Title here replaces the resource title; LoadTitleFromTextResource can still
            // override it afterwards.
            Title = "QLM Self Help";
            ActivateLicenseTitle = "Activate a license";
            ActivateLicenseCaption = "Activate a license for a system that is not connected to the internet.";
            DeactivateLicenseTitle = "Deactivate a license";
            DeactivateLicenseCaption = "Deactivate the license of a system in order to activate the license on another system.";
            GetLicenseInfoTitle = "Get License Information";
            GetLicenseInfoCaption = "Determine on which systems a license is activated.";
            EmailLicenseTitle = "Email License Keys";
            EmailLicenseCaption = "If you forgot your license keys, enter your registered email address and we'll email them to you.";
            WelcomeMessage = "Welcome to {0}";
            WelcomeCaption = "{0} allows you to activate a license offline, deactivate a license from a computer, retrieve information about a license and send you an email with all the license keys associated with your account.";
        }
    }
}
