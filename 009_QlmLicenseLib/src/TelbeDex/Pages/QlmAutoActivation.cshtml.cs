/*
 * Activates a license key passed in the query string on behalf of a customer and, for offline
 * activation, hands the signed license data to the browser as a file download. A GET first sets up
 * session, language, captions, logo and theme, and returns any payload an earlier request left in
 * session. Otherwise it reads product, version and download flags from the query and runs
 * ActivateLicense when both is_avkey and is_pcid are present. ActivateLicense either stores signed
 * XML (offline) or activates the key on the web service and may store product properties, always
 * under one session key with its file name. The DownloadFile handler later returns that payload
 * once and removes it.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using QlmCustomerSite;
using QlmLicenseLib;
using QlmServerUtils;
using QlmWebService.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EventType = QlmServerUtils.QlmApp.EventType;

namespace TelbeDex.Pages
{
    /// <summary>
    /// Fields hold state for one request only: OnGetAsync and its helpers fill them, and
    /// ActivateLicense reads them in the same request, while anything needed by a later request
    /// (language, pending download) is kept in session instead.
    /// </summary>
    public class QlmAutoActivationModel : PageModel
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        // Session keys
        private const string SessionKeyLanguage = "QlmLanguage";
        /// <summary>
        /// Shared slot for the one pending download; it holds either signed license XML or base64
        /// product properties, and is written in ActivateLicense and removed by whichever GET
        /// handler serves it.
        /// </summary>
        private const string SessionKeySignedXml = "signedXml";
        /// <summary>
        /// Written in the same step as the signedXml key so OnGetDownloadFile can name the file to
        /// match its content; OnGetDownloadFile removes both keys together.
        /// </summary>
        private const string SessionKeyDownloadFileName = "downloadFileName";

        // Event logging
        private const string EventName = "QlmAutoActivation";

        /// <summary>
        /// Starts null on each new page model, so OnGetAsync builds it from the current request
        /// before ActivateLicense reads its Email and user data.
        /// </summary>
        private QlmUserRegistration _userRegistration;
        /// <summary>
        /// Set from is_file by ParseQueryStringParametersAsync; when true, ActivateLicense takes
        /// the offline path that stores signed XML instead of activating on the web service.
        /// </summary>
        private bool _downloadFile;
        /// <summary>
        /// Only read from is_pp when is_file is absent, so with both present it keeps its default
        /// of false.
        /// </summary>
        private bool _downloadProductProperties;
        /// <summary>
        /// These defaults stand only until LoadDisplaySettings copies the configured names over
        /// them; they remain if reading the settings throws.
        /// </summary>
        private string _licenseFileName = "LicenseFile.xml";
        private string _productPropertiesFileName = "ProductProperties.xml";
        /// <summary>
        /// -1 means the query string did not supply the value; a supplied but unparsable value
        /// becomes 0 because int.TryParse writes 0 on failure.
        /// </summary>
        private int _productID = -1;
        private int _majorVersion = -1;
        private int _minorVersion = -1;

        /// <summary>
        /// Keeps the injected accessor and passes the same instance to QlmCustomerSiteApp before
        /// any handler runs.
        /// </summary>
        public QlmAutoActivationModel(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
            QlmCustomerSiteApp.ConfigureHttpContextAccessor(httpContextAccessor);
        }

        #region Bind Model
        /// <summary>
        /// BindProperty without SupportsGet binds only on non-GET requests, so on the GET handlers
        /// shown here the value comes from SetLanguageCulture.
        /// </summary>
        [BindProperty]
        public string SelectedLanguage { get; set; } = "en";
        #endregion

        #region Model Bind Variables
        /// <summary>
        /// Filled only after a successful activation, or an offline download when the server
        /// property allows it; it stays empty when validation fails.
        /// </summary>
        public string ComputerKey { get; set; } = string.Empty;
        public string Title { get; set; } = "QLM Self Help";
        public string LogoUrl { get; set; } = "~/Images/qlm_logo.png";
        public string ThemeCssUrl { get; set; } = "~/themes/theme-purple.css";
        public string LogoAlt { get; set; } = "QLM Logo";
        public string LogoWidth { get; set; } = "64px";
        public string LogoHeight { get; set; } = "64px";
        public string LogoAlignment { get; set; } = "left";
        public string TitleAlignment { get; set; } = "center";
        public string ComputerKeyLabel { get; set; } = "Computer Bound Key";
        /// <summary>
        /// ErrorMessage and SuccessMessage are set by ActivateLicense and drive which message the
        /// page shows; both start empty on each request.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;
        public string SuccessMessage { get; set; } = string.Empty;
        #endregion

        #region Download State
        /// <summary>
        /// Set by ActivateLicense once a payload is in session, so the rendered page knows to fetch
        /// it through the DownloadFile handler.
        /// </summary>
        public bool HasPendingDownload { get; set; } = false;
        public string PendingDownloadFileName { get; set; } = string.Empty;
        #endregion

        #region Methods
        #region OnGetAsync
        /// <summary>
        /// Order matters: session and culture are set up first so later captions and messages use
        /// the chosen language, a pending download is served before any new activation, and query
        /// parsing must run before ActivateLicense because it fills the product and version fields
        /// passed in.
        /// </summary>
        public async Task<IActionResult> OnGetAsync(string is_language = null)
        {
            try
            {
                // Initialize session variables
                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);

                // The query string of this request is what fills the registration, for example
                // email and user data used later by RegisterUserCore and DownloadLicenseFile.
                if (_userRegistration == null)
                {
                    _userRegistration = new QlmUserRegistration(null);
                    _userRegistration.InitializeValues(Request, true);
                }

                // Must run before LoadPageDetails, since the localized captions read there depend
                // on the culture this sets.
                SetLanguageCulture(is_language);
                LoadPageDetails();
                LogoDetails();
                LoadThemeDetails();
                LoadDisplaySettings();

                // Check if there's a pending file download
                string signedXml = HttpContext.Session.GetString(SessionKeySignedXml);
                // A payload found here was stored by an earlier ActivateLicense call; serving it
                // now means a reload of the page delivers the file instead of activating again.
                if (!string.IsNullOrEmpty(signedXml))
                {
                    QlmCustomerSiteApp.LogEvent(EventName, 95, EventType.Information, "OnGetAsync", QlmCustomerSiteApp.CallingUser(HttpContext), "Download to file: starting.");

                    string dataToDownload = signedXml;
                    // Removed before the download is returned so a later GET does not deliver the
                    // same data a second time; the downloadFileName key is not removed on this
                    // path.
                    HttpContext.Session.Remove(SessionKeySignedXml);

                    if (!string.IsNullOrEmpty(dataToDownload))
                    {
                        // The file is named from the licenseFileName setting, whatever name was
                        // stored alongside the payload.
                        return QlmCustomerSiteApp.DownloadToFile(dataToDownload, Settings.Default.licenseFileName);
                    }
                    else
                    {
                        QlmCustomerSiteApp.LogEvent(EventName, 100, EventType.Information, "OnGetAsync", QlmCustomerSiteApp.CallingUser(HttpContext), "Download to file: Data is empty.");
                    }
                }

                // Always yields null in the code shown, so control carries on to the activation
                // step; the null check only matters if a non-null result is returned.
                IActionResult queryStringResponse = await ParseQueryStringParametersAsync();
                if (queryStringResponse != null)
                {
                    return queryStringResponse;
                }

                // Auto-activate if all query-string parameters are present
                string activationKey = Request.Query["is_avkey"];
                // Dashes are dropped before validation, so "ABCDE-FGHIJ " becomes "ABCDEFGHIJ";
                // the computer ID and name are only trimmed.
                if (!string.IsNullOrEmpty(activationKey)) { activationKey = activationKey.Replace("-", "").Trim(); }

                string computerID = Request.Query["is_pcid"];
                if (!string.IsNullOrEmpty(computerID)) { computerID = computerID.Trim(); }

                string computerName = Request.Query["is_pcname"];
                if (!string.IsNullOrEmpty(computerName)) { computerName = computerName.Trim(); }

                // The computer name is optional and may still be null when passed on; the key and
                // computer ID are both required.
                if (!string.IsNullOrEmpty(activationKey) && !string.IsNullOrEmpty(computerID))
                {
                    ActivateLicense(_userRegistration, activationKey, computerID, computerName!, _productID, _majorVersion, _minorVersion);
                }
                else
                {
                    // Reached on a plain visit with no key or computer ID, which then just renders
                    // the page.
                    QlmCustomerSiteApp.LogEvent(EventName, 90, EventType.Information, "OnGetAsync", QlmCustomerSiteApp.CallingUser(HttpContext), "Download to file: No data to download.");
                }
            }
            catch (Exception ex)
            {
                // Any failure in setup or activation is only logged; the page still renders below
                // with whatever messages were set before the exception.
                QlmCustomerSiteApp.LogEvent(EventName, 1, EventType.Error, "OnGetAsync", QlmCustomerSiteApp.CallingUser(HttpContext), "Exception in OnGetAsync: " + ex.Message);
            }

            return Page();
        } // End: OnGetAsync(string is_language)
        #endregion // End: OnGetAsync

        #region OnGetDownloadFile
        /// <summary>
        /// Serves license file downloads via iframe navigation.
        /// Called by JavaScript when user selects "Save license file".
        /// </summary>
        public IActionResult OnGetDownloadFile()
        {
            // Initialize session variables
            QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);

            // Ensure display settings are loaded for accurate filename
            LoadDisplaySettings();

            string signedXml = HttpContext.Session.GetString(SessionKeySignedXml);
            string downloadFileName = HttpContext.Session.GetString(SessionKeyDownloadFileName);

            // An empty session slot, for example when the page requests the handler a second time,
            // falls through to an empty response rather than an error.
            if (!string.IsNullOrEmpty(signedXml))
            {
                // Clear session data
                HttpContext.Session.Remove(SessionKeySignedXml);
                // Both keys are cleared before the file is returned so the payload is delivered
                // exactly once.
                HttpContext.Session.Remove(SessionKeyDownloadFileName);

                // Use stored filename, fall back to current setting
                string fileNameToUse = !string.IsNullOrEmpty(downloadFileName) ? downloadFileName : _licenseFileName;

                // The stored name wins; _licenseFileName, just refreshed by LoadDisplaySettings,
                // is used only when none was stored.
                QlmCustomerSiteApp.LogEvent(EventName, 95, EventType.Information, "OnGetDownloadFile", QlmCustomerSiteApp.CallingUser(HttpContext), "Downloading file via iframe: " + fileNameToUse);
                return QlmCustomerSiteApp.DownloadToFile(signedXml, fileNameToUse);
            }

            // An empty result gives the browser nothing to save, so a stale or repeated request
            // does nothing visible.
            return new EmptyResult();
        }
        #endregion // End: OnGetDownloadFile

        #region LoadDisplaySettings
        /// <summary>
        /// Called by both GET handlers so the file names reflect current settings; if reading them
        /// throws, the field defaults stay in use and the error is logged.
        /// </summary>
        private void LoadDisplaySettings()
        {
            try
            {
                _licenseFileName = Settings.Default.licenseFileName;
                _productPropertiesFileName = Settings.Default.productPropertiesFilename;
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(EventName, 2, EventType.Error, "LoadDisplaySettings", QlmCustomerSiteApp.CallingUser(HttpContext), "Error loading display settings: " + ex.Message);
            }
        } // End: LoadDisplaySettings
        #endregion // End: LoadDisplaySettings


        #region ParseQueryStringParametersAsync
        /// <summary>
        /// Fills _productID, _majorVersion, _minorVersion, _downloadFile and
        /// _downloadProductProperties from the query; any exception is logged and null is still
        /// returned, leaving fields already set as they are.
        /// </summary>
        private async Task<IActionResult?> ParseQueryStringParametersAsync()
        {
            try
            {
                // Parse query string parameters from the URL
                //  For Offline Activation, add is_file=1 to get the signed XML file as a downloadable file.
                //  For downloadProductProperties (ProductProperties.xml), add is_pp=1.
                string productIDString = Request.Query["is_productid"];
                if (!string.IsNullOrEmpty(productIDString))
                {
                    // The result of TryParse is ignored, so is_productid=abc leaves _productID at
                    // 0 rather than -1.
                    int.TryParse(productIDString, out _productID);
                }

                string majorVerisonString = Request.Query["is_majorversion"];
                if (!string.IsNullOrEmpty(majorVerisonString))
                {
                    int.TryParse(majorVerisonString, out _majorVersion);
                }

                string minorVerisonString = Request.Query["is_minorversion"];
                if (!string.IsNullOrEmpty(minorVerisonString))
                {
                    int.TryParse(minorVerisonString, out _minorVersion);
                }

                string downloadFileIntString = Request.Query["is_file"];
                _downloadFile = false;
                // Presence is all that counts: is_file=0 or is_file=no still turns on offline
                // download, because only emptiness is tested.
                if (!string.IsNullOrEmpty(downloadFileIntString)) 
                {
                    _downloadFile = true;
                }

                // Offline download and product properties exclude each other here, so with is_file
                // set the is_pp flag is never read.
                if (!_downloadFile)
                {
                    string downloadProductPropertiesIntString = Request.Query["is_pp"];
                    _downloadProductProperties = !string.IsNullOrEmpty(downloadProductPropertiesIntString);
                    _productPropertiesFileName = Settings.Default.productPropertiesFilename;
                }

                QlmCustomerSiteApp.LogEvent(EventName, 40, EventType.Verbose, "ParseQueryStringParametersAsync", QlmCustomerSiteApp.CallingUser(HttpContext), $"Query params: productID={_productID}, majorVersion={_majorVersion}, minorVersion={_minorVersion}, downloadFile={_downloadFile}, downloadProductProperties={_downloadProductProperties}");
                // null tells OnGetAsync to continue to activation rather than return early.
                return null;
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(EventName, 3, EventType.Error, "ParseQueryStringParametersAsync", QlmCustomerSiteApp.CallingUser(HttpContext), "Error parsing query string parameters: " + ex.Message);
            }

            return null;
        } // End: ParseQueryStringParametersAsync
        #endregion // End: ParseQueryStringParametersAsync

        #region ActivateLicense
        /// <summary>
        /// Handles the license activation logic.
        /// </summary>
        protected void ActivateLicense(QlmUserRegistration userRegistration, string activationKey, string computerID, string computerName,
                                       int productID, int majorVersion, int minorVersion)
        {
            // Receives the validation output, then is reused as the out value of
            // ActivateLicenseForUser and GetProductProperties, so its meaning depends on the step
            // reached.
            string result = String.Empty;

            // Trim inputs
            activationKey = activationKey.Trim();

            // Validate required fields
            if (string.IsNullOrEmpty(activationKey) || string.IsNullOrEmpty(computerID))
            {
                // Guards direct callers; OnGetAsync already checks both values, so from there this
                // path is not reached.
                ErrorMessage = QlmCustomerSite.Resources.WebActivationRequiredFields;
                return;
            }

            string errorMsg;
            // Looked up before the product check but used only on the offline path, where
            // DownloadLicenseFile receives it.
            ILicenseInfo licInfo = QlmCustomerSiteApp.GetLicenseInfo(activationKey);

            // Find / Get the product/version object
            QlmLicense lic = QlmCustomerSiteApp.GetLicenseObject(QlmCustomerSiteApp.GetContext(), activationKey, productID, majorVersion, minorVersion, null, out errorMsg);
            // A null license means no product matched the key with the given id and version; with
            // all three at -1 from an empty query the lookup gets those values, and errorMsg
            // supplies the text shown.
            if (lic == null)
            {
                ComputerKey = "";
                ErrorMessage = errorMsg;
                QlmCustomerSiteApp.LogEvent(EventName, 5, EventType.Error, "ActivateLicense", IsUtils.IsMiscPT.CallingUser(HttpContext), $"Did not find product that matches product id {productID}, major {majorVersion}, minor {minorVersion}.");
            }
            else
            {
                string result2 = string.Empty;

                try
                {
                    // Validate the license key
                    result = lic.ValidateLicenseEx4(activationKey, string.Empty, ELicenseBinding.None, true, true, true);

                    // Check if the license key is type "Locking" or "V3" (that is, this server is solely a license server) or if license type is "Consumer and Validation"
                    int licStat = (int)lic.GetStatus();
                    QlmCustomerSiteApp.LogEvent(EventName, 40, EventType.Verbose, "ActivateLicense", IsUtils.IsMiscPT.CallingUser(HttpContext), $"ValidateLicenseEx2 for ActivationKey: {activationKey}, Status: {licStat} for product id {productID}, major {majorVersion}, minor {minorVersion}.");
                    bool validLicense = true;
                    // The key is rejected when IsTrue reports any one of these five status values
                    // for licStat; any other status lets activation continue.
                    if (QlmCustomerSiteApp.IsTrue(licStat, (int)ELicenseStatus.ServerLocking) || QlmCustomerSiteApp.IsTrue(licStat, (int)ELicenseStatus.ServerV3) ||
                        QlmCustomerSiteApp.IsTrue(licStat, (int)ELicenseStatus.ConsumerAndValidation) || QlmCustomerSiteApp.IsTrue(licStat, (int)ELicenseStatus.ConsumerSite) ||
                        QlmCustomerSiteApp.IsTrue(licStat, (int)ELicenseStatus.ConsumerValidation))
                    {
                        validLicense = false;
                    }

                    if (validLicense)
                    {
                        QlmCustomerSiteApp.LogEvent(EventName, 15, EventType.Information, "ActivateLicense", IsUtils.IsMiscPT.CallingUser(HttpContext), $"The license key {activationKey} is valid. Result: {result}. Status: {licStat}");

                        // Add or update entire registration details
                        if (!string.IsNullOrEmpty(userRegistration.Email))
                        {
                            // Registration runs only when the request supplied an email; its error
                            // text and the license info it fills are not used afterwards.
                            string errorMessage2 = string.Empty;
                            ILicenseInfo li = new LicenseInfo();
                            userRegistration.RegisterUserCore(lic, ref li, out errorMessage2);
                        }

                        // Offline path: signed activation XML is produced for the user to carry to
                        // the client machine instead of activating over the web service.
                        if (_downloadFile)
                        {
                            // Offline activation
                            // Get the signed activation XML and store it in the session for download
                            string signedXml;

                            // On this path errorMsg is overwritten by DownloadLicenseFile, and li
                            // supplies the computer key shown below.
                            ILicenseInfo li = QlmCustomerSiteApp.DownloadLicenseFile(lic, licInfo, computerID, computerName, userRegistration.UserData, userRegistration.ALogUserData, out signedXml, out errorMsg);
                            // Session and pending-download state change only when XML came back;
                            // otherwise the page gets no download and the message below is
                            // whatever errorMsg holds.
                            if (!string.IsNullOrEmpty(signedXml))
                            {
                                HttpContext.Session.SetString(SessionKeySignedXml, signedXml);
                                // The name stored is the configured license file name, which
                                // OnGetDownloadFile uses when it serves the payload.
                                HttpContext.Session.SetString(SessionKeyDownloadFileName, _licenseFileName);

                                // A configured message is a format string with the file name as
                                // {0}: "Saved as {0}" with LicenseFile.xml shows "Saved as
                                // LicenseFile.xml"; with no setting the localized default text is
                                // used.
                                if (string.IsNullOrEmpty(Settings.Default.offlineActivationSuccessMessage))
                                {
                                    errorMsg = QlmCustomerSite.Resources.LicenseFileActivated;
                                }
                                else
                                {
                                    errorMsg = string.Format(Settings.Default.offlineActivationSuccessMessage, _licenseFileName);
                                }

                                // The server property defaults to true, so the computer key is
                                // shown unless the property turns it off.
                                bool showCompKeyFieldWhenDownloading = QlmCustomerSiteApp.GetServerProperty("customerSite", "showComputerKeyFieldWhenGeneratingLicenseFile", true);
                                if (showCompKeyFieldWhenDownloading)
                                {
                                    ComputerKey = QlmCustomerSiteApp.FormatLicenseKey(li.ComputerKey);
                                }

                                // Mark that a download is pending so the view renders the iframe on page load
                                HasPendingDownload = true;
                                PendingDownloadFileName = _licenseFileName;
                            }

                            // errorMsg is shown as the success message on the offline path,
                            // whether it came from the text above or from DownloadLicenseFile.
                            SuccessMessage = errorMsg;
                        }
                        else
                        {
                            // Activate the license key on web server
                            lic.ActivateLicenseForUser(lic.DefaultWebServiceUrl, activationKey, userRegistration.Email, computerID, computerName, lic.Version, result2, String.Empty, out result);

                            // ParseResults fills licInfoNew and result3 from the web service
                            // reply; result3 is the text logged and, on failure, shown to the
                            // user.
                            ILicenseInfo licInfoNew = new LicenseInfo();
                            string result3 = string.Empty;
                            if (lic.ParseResults(result, ref licInfoNew, ref result3))
                            {
                                QlmCustomerSiteApp.LogEvent(EventName, 20, EventType.Information, "ActivateLicense", IsUtils.IsMiscPT.CallingUser(HttpContext), $"The license key {activationKey} was activated successfully.. Result: {result3}.");

                                QlmUserRegistration qlmUser = new QlmUserRegistration(null);
                                // Both group-size properties default to 5 when the server has no
                                // value; the same lookup is repeated in FormatLicenseKey below.
                                int licenseKeyFormatGroupSize = QlmCustomerSiteApp.GetServerProperty("options", "licenseKeyFormatGroupSize", 5);
                                int licenseKeyFormatMaxGroupSize = QlmCustomerSiteApp.GetServerProperty("options", "licenseKeyFormatMaxGroupSize", 5);
                                string licKeyFormatted = QlmLicense.FormatLicenseKey(licInfoNew.ComputerKey.Trim(), licenseKeyFormatGroupSize, licenseKeyFormatMaxGroupSize);

                                // Set Model bind variables to trigger Success message and display computer key on successful activation
                                ComputerKey = licKeyFormatted;
                                // Set only once the reply parses as success, so ComputerKey and
                                // the success text always appear together.
                                SuccessMessage = QlmCustomerSite.Resources.LicenseActivatedOk;

                                // Product properties are fetched only after a successful online
                                // activation and only when is_pp was set without is_file.
                                if (_downloadProductProperties)
                                {
                                    // Get the product properties XML to download, base64 encoded within signed string
                                    string productPropertiesBase64 = lic.GetProductProperties(lic.DefaultWebServiceUrl, activationKey, out result);
                                    if (!string.IsNullOrEmpty(productPropertiesBase64))
                                    {
                                        // Uses the same session slot as the signed license XML, so
                                        // only one payload can be pending; here the stored name
                                        // makes OnGetDownloadFile save it as the product
                                        // properties file.
                                        HttpContext.Session.SetString(SessionKeySignedXml, productPropertiesBase64);
                                        HttpContext.Session.SetString(SessionKeyDownloadFileName, _productPropertiesFileName);

                                        // Mark that a download is pending for product properties
                                        HasPendingDownload = true;
                                        PendingDownloadFileName = _productPropertiesFileName;
                                    }
                                }
                            }
                            else
                            {
                                QlmCustomerSiteApp.LogEvent(EventName, 25, EventType.Error, "ActivateLicense", IsUtils.IsMiscPT.CallingUser(HttpContext), $"The license key {activationKey} was not activated. Result: {result3}.");
                                // On failure the computer key from the parsed reply is shown
                                // unformatted, next to the error text in result3.
                                ComputerKey = licInfoNew.ComputerKey;
                                ErrorMessage = result3;
                            }
                        }
                    }
                    else
                    {
                        // A rejected status clears any computer key and shows the validation text
                        // kept in result.
                        ComputerKey = "";
                        ErrorMessage = result;
                        QlmCustomerSiteApp.LogEvent(EventName, 30, EventType.Error, "ActivateLicense", IsUtils.IsMiscPT.CallingUser(HttpContext), $"The license key {activationKey} is not valid. Result: {result}. Status: {licStat}");
                    }
                }
                catch (Exception ex)
                {
                    // Only logged: ErrorMessage and SuccessMessage keep whatever was set before
                    // the exception, so the page may show no message.
                    QlmCustomerSiteApp.LogEvent(EventName, 35, EventType.Error, "ActivateLicense", IsUtils.IsMiscPT.CallingUser(HttpContext), $"Exception activating license {activationKey}. Error: {ex.Message}");
                }

            } // End: License validated with product / version details

        } // End: ActivateLicense
        #endregion // End: ActivateLicense
        #endregion

        #region Helpers
        #region LogoDetails
        /// <summary>
        /// Reads five display values from server properties; if any lookup throws, the catch resets
        /// all five to defaults, including those already read.
        /// </summary>
        private void LogoDetails()
        {
            // Get logo and theme from server properties
            try
            {
                string logoSelection = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogo", string.Empty);
                string theme = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty);
                // The theme chooses the default logo path that GetLogoUrl receives along with the
                // configured logo selection.
                string themePath = QlmCustomerSiteApp.GetDefaultLogoForTheme(theme);

                LogoUrl = QlmCustomerSiteApp.GetLogoUrl(logoSelection, themePath);
                LogoWidth = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoWidth", "64px");
                LogoHeight = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoHeight", "64px");
                LogoAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoAlignment", "left");
                TitleAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTitleAlignment", "center");
            }
            catch
            {
                // Defaults match the initial property values, except that the logo path is
                // resolved through GetImagePath.
                LogoUrl = QlmCustomerSiteApp.GetImagePath("/Images/qlm_logo.png");
                LogoWidth = "64px";
                LogoHeight = "64px";
                LogoAlignment = "left";
                TitleAlignment = "center";
            }
        } // End: LogoDetails
        #endregion // End: LogoDetails

        #region LoadThemeDetails
        /// <summary>
        /// An empty theme name after normalizing, or any exception, falls back to custom.css;
        /// otherwise GetThemeCssUrl builds the URL from the theme name.
        /// </summary>
        private void LoadThemeDetails()
        {
            try
            {
                string rawTheme = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty);
                string theme = QlmCustomerSiteApp.NormalizeThemeName(rawTheme);

                // Load the appropriate theme CSS file using the normalized theme name
                ThemeCssUrl = string.IsNullOrEmpty(theme)
                    ? QlmCustomerSiteApp.GetImagePath("/custom.css")
                    : QlmCustomerSiteApp.GetThemeCssUrl(theme, "purple");
            }
            catch
            {
                ThemeCssUrl = QlmCustomerSiteApp.GetImagePath("/custom.css");
            }
        } // End: LoadThemeDetails
        #endregion // End: LoadThemeDetails

        #region SetLanguageCulture
        /// <summary>
        /// Precedence is query string, then session, then "en"; for example is_language=fr stores
        /// "fr" in session so later requests without the parameter stay in French.
        /// </summary>
        private void SetLanguageCulture(string is_language)
        {
            string language = null;

            // Check if language is provided via query string
            if (!string.IsNullOrEmpty(is_language))
            {
                language = is_language;
                // Written here so the choice persists; the final write at the end of the method
                // stores the same value again on every path.
                HttpContext.Session.SetString(SessionKeyLanguage, language);
            }
            // Check if language is already stored in session
            else if (HttpContext.Session.Keys.Contains(SessionKeyLanguage))
            {
                language = HttpContext.Session.GetString(SessionKeyLanguage);
            }
            // Default to English if not set
            else
            {
                language = "en";
                HttpContext.Session.SetString(SessionKeyLanguage, language);
            }

            // Set the selected language
            this.SelectedLanguage = language ?? "en";

            // Apply the culture globally
            ApplyCultureToApp(this.SelectedLanguage);

            // Ensure session is always set
            HttpContext.Session.SetString(SessionKeyLanguage, this.SelectedLanguage);
        } // End: SetLanguageCulture
        #endregion // End: SetLanguageCulture

        #region ApplyCultureToApp
        /// <summary>
        /// Sets culture for the current thread only; an empty code changes nothing, and an unknown
        /// code makes CreateSpecificCulture throw, which the empty catch swallows, leaving the
        /// culture as it was.
        /// </summary>
        private void ApplyCultureToApp(string languageCode)
        {
            try
            {
                if (!string.IsNullOrEmpty(languageCode))
                {
                    // CreateSpecificCulture turns a neutral code into a specific culture, so "fr"
                    // gives fr-FR and affects number and date formatting as well as text.
                    System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture(languageCode);
                    System.Globalization.CultureInfo.CurrentCulture = culture;
                    System.Globalization.CultureInfo.CurrentUICulture = culture;
                    // Clearing the resource culture lets resource lookups follow the UI culture
                    // just set rather than a culture fixed earlier.
                    QlmCustomerSite.Resources.ResourceCulture = null;
                }
            }
            catch { }
        } // End: ApplyCultureToApp
        #endregion // End: ApplyCultureToApp


        #region LoadPageDetails
        /// <summary>
        /// Decides between localized and fixed English captions; the server property wins, and the
        /// local useLocalizedCaptions setting is only its default.
        /// </summary>
        private void LoadPageDetails()
        {
            bool useLocalizedCaptions = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteUseLocalizedCaptions", Settings.Default.useLocalizedCaptions);

            if (useLocalizedCaptions)
            {
                // Load localized captions
                try
                {
                    // The ?? guards against a missing resource entry, while the catch covers a
                    // failed resource lookup; both end with the English captions.
                    Title = QlmCustomerSite.Resources.IndexTitle ?? "QLM Self Help";
                    ComputerKeyLabel = QlmCustomerSite.Resources.LabelComputerKey ?? "Computer Bound Key";
                }
                catch
                {
                    // Fallback if resources fail
                    SetDefaultPageDetails();
                }
            }
            else
            {
                // Load non-localized captions
                SetDefaultPageDetails();
            }
        } // End: LoadPageDetails
        #endregion // End: LoadPageDetails

        #region SetDefaultPageDetails
        /// <summary>
        /// These strings match the property initializers, so the page looks the same as when no
        /// loading happened.
        /// </summary>
        private void SetDefaultPageDetails()
        {
            Title = "QLM Self Help";
            ComputerKeyLabel = "Computer Bound Key";
        } // End: SetDefaultPageDetails
        #endregion

        #region FormatLicenseKey
        /// <summary>
        /// Groups a key with the server's group sizes; any failure, including a null key throwing
        /// on Trim, returns the key as passed in.
        /// </summary>
        private string FormatLicenseKey(string key)
        {
            try
            {
                int licenseKeyFormatGroupSize = QlmCustomerSiteApp.GetServerProperty("options", "licenseKeyFormatGroupSize", 5);
                int licenseKeyFormatMaxGroupSize = QlmCustomerSiteApp.GetServerProperty("options", "licenseKeyFormatMaxGroupSize", 5);
                // The key is trimmed before formatting, so surrounding spaces never reach
                // QlmLicense.FormatLicenseKey.
                string licKeyFormatted = QlmLicense.FormatLicenseKey(key.Trim(), licenseKeyFormatGroupSize, licenseKeyFormatMaxGroupSize);
                return licKeyFormatted;
            }
            catch
            {
                // Fallback
                return key;
            }
        } // End: FormatLicenseKey
        #endregion
        #endregion
    }
}
