/*
 * Serves a Razor page that looks up a license by its activation key, validates it against the
 * given computer, and lists the license details and the computers registered to it. A POST takes
 * the key from a form, marks the session and redirects to a GET with the key in the query string.
 * OnGet then loads branding, theme, links, language, captions, column visibility and sort order,
 * validates through QlmFraudDetection, and fills the view properties from the license and the
 * registered-computers DataSet. Server properties read through QlmCustomerSiteApp decide which
 * rows and columns appear. The _s3 and _dr fields carry state from OnGet into the private helpers,
 * so OnGet sets them before it calls those helpers.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;
using QlmServerUtils;
using QlmServerHelper;
using QlmLicenseLib;
using QlmWebService.Properties;
using QlmCustomerSite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace TelbeDex.Pages
{
    /// <summary>
    /// Razor Pages does not validate an antiforgery token on this page's handlers, so the POST
    /// handler accepts a form without one.
    /// </summary>
    [IgnoreAntiforgeryToken]
    public class QlmLicenseInfoModel : PageModel
    {
        /// <summary>
        /// Passed as the source name on every LogEvent call in this class.
        /// </summary>
        private const string S_LOG_HEADER = "QlmLicenseInfo";
        private readonly IHttpContextAccessor _httpContextAccessor;
        private QlmFraudDetection _fraudDetection;
        /// <summary>
        /// Holds the "options"/"maxReleasePerClient" server property read at the start of OnGet,
        /// and is false until then; ShouldShowRemainingDeactivations reads it.
        /// </summary>
        private bool _s3;
        /// <summary>
        /// Set in OnGet from ShouldShowRemainingDeactivations before any helper that reads it runs.
        /// When true, remaining deactivations are shown as a per-computer column; when false, as
        /// one summary item.
        /// </summary>
        private bool _dr;

        /// <summary>
        /// Hands the accessor to the static QlmCustomerSiteApp so its helpers can reach the current
        /// request.
        /// </summary>
        public QlmLicenseInfoModel(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
            QlmCustomerSiteApp.ConfigureHttpContextAccessor(httpContextAccessor);
        }

        #region Properties

        /// <summary>
        /// BindProperty binds only on POST by default, so on GET this keeps "en" until
        /// HandleLanguageSelection sets it.
        /// </summary>
        [BindProperty]
        public string SelectedLanguage { get; set; } = "en";

        /// <summary>
        /// Filled from the form on POST; OnGet sets it from the is_avkey query value or from the
        /// key stored on the license.
        /// </summary>
        [BindProperty]
        public string ActivationKey { get; set; } = string.Empty;

        public string Title { get; set; } = "License Information";
        public string LogoUrl { get; set; } = "~/Images/qlm_logo.png";
        public string LogoAlt { get; set; } = "QLM Logo";
        public string LogoWidth { get; set; } = "64px";
        public string LogoHeight { get; set; } = "64px";
        public string LogoAlignment { get; set; } = "left";
        public string TitleAlignment { get; set; } = "center";
        public string ThemeCssUrl { get; set; } = "~/themes/theme-purple.css";
        public string UploadIconUrl { get; set; } = "/Images/cloud-upload_blue.png";
        public string DownloadIconUrl { get; set; } = "/Images/cloud-download_blue.png";
        public string InfoIconUrl { get; set; } = "/Images/info_blue.png";
        public string SendIconUrl { get; set; } = "/Images/send_blue.png";
        public string PageCaption { get; set; } = string.Empty;
        public string ActivationKeyPlaceholder { get; set; } = string.Empty;
        public string OkButtonText { get; set; } = string.Empty;
        public string ErrorMessage { get; set; } = string.Empty;
        public string SuccessMessage { get; set; } = string.Empty;
        public bool HasLicenseInfo { get; set; } = false;
        public List<LicenseInfoItem> LicenseInfoItems { get; set; } = new List<LicenseInfoItem>();
        public string ProductPropertiesLabel { get; set; } = string.Empty;
        public List<LicenseInfoItem> ProductProperties { get; set; } = new List<LicenseInfoItem>();
        public bool ShowInputFields { get; set; } = true;
        public bool ShowValidationImage { get; set; } = false;
        public string ValidationImageUrl { get; set; } = "images/blank.png";
        public string LicenseValidationMessage { get; set; } = string.Empty;
        public bool ShowRegisteredComputers { get; set; } = false;
        public string RegisteredComputersLabel { get; set; } = string.Empty;
        public List<RegisteredComputerItem> RegisteredComputers { get; set; } = new List<RegisteredComputerItem>();
        public bool ShowComputerIdColumn { get; set; } = true;
        public bool ShowComputerNameColumn { get; set; } = true;
        public bool ShowActivationDateColumn { get; set; } = true;
        public bool ShowLastAccessedDateColumn { get; set; } = false;
        public bool ShowRemainingDeactivationsColumn { get; set; } = false;
        public string SortColumn { get; set; } = string.Empty;
        public string SortDirection { get; set; } = "ASC";
        public string ComputerIdColumnLabel { get; set; } = "Computer ID";
        public string ComputerNameColumnLabel { get; set; } = "Computer Name";
        public string ActivationDateColumnLabel { get; set; } = "Activation Date";
        public string LastAccessedColumnLabel { get; set; } = "Last Accessed";
        public string RemainingDeactivationsColumnLabel { get; set; } = "Remaining Deactivations";
        public bool ShowActivateLink { get; set; } = true;
        public bool ShowDeactivateLink { get; set; } = true;
        public bool ShowGetLicenseInfoLink { get; set; } = true;
        public bool ShowEmailLicenseKeysLink { get; set; } = true;

        #endregion

        /// <summary>
        /// Reads the key, computer and language values from the query string, validates the license
        /// and fills the view properties. Any exception is logged, and the page then renders with
        /// whatever was set before the failure.
        /// </summary>
        public void OnGet(string is_language = null)
        {
            string caller = string.Empty;
            try
            {
                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                caller = QlmCustomerSiteApp.GetCaller();
                // Must be read before ShouldShowRemainingDeactivations runs further down, because
                // that method depends on _s3.
                _s3 = QlmCustomerSiteApp.GetServerProperty("options", "maxReleasePerClient", false);

                LoadLogoProperties();
                LoadThemeProperties();
                // These setup steps run before any early return, so the empty form still shows
                // branding, links and captions. HandleLanguageSelection comes before
                // LoadLocalizedCaptions so the resource strings resolve in the chosen culture.
                LoadActionLinkProperties();
                HandleLanguageSelection(is_language);
                LoadLocalizedCaptions();
                InitializeColumnVisibility();
                HandleColumnSorting();

                // Dashes are stripped, so "ABCD-1234-EFGH" becomes "ABCD1234EFGH" before lookup
                // and comparison.
                var activationKey = QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_avkey").Replace("-", "");
                // The flag is set by OnPost just before its redirect. Removing it here means only
                // the first GET after a form submit counts as coming from the form; a refresh or a
                // direct link does not.
                var fromForm = HttpContext.Session.GetString("QlmLicenseInfo_FromForm") == "1";
                if (fromForm) HttpContext.Session.Remove("QlmLicenseInfo_FromForm");

                if (!string.IsNullOrEmpty(activationKey)) ActivationKey = activationKey;

                // The computer key is taken from is_pckey first, then is_cpkey, then is_key, and
                // the computer ID from is_pcid, then is_cpid. Each alias is tried only when the
                // earlier one is empty.
                var computerKey = QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_pckey").Replace("-", "");
                if (string.IsNullOrEmpty(computerKey))
                {
                    computerKey = QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_cpkey").Replace("-", "");
                    if (string.IsNullOrEmpty(computerKey))
                        computerKey = QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_key").Replace("-", "");
                }

                string computerId = QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_pcid");
                if (string.IsNullOrEmpty(computerId))
                    computerId = QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_cpid");

                // When there is no activation key, computer key or computer ID, the page shows
                // only the blank input form, with no validation and no database work.
                if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey) && string.IsNullOrEmpty(computerId))
                {
                    LicenseValidationMessage = string.Empty;
                    ValidationImageUrl = "images/blank.png";
                    return;
                }

                computerKey = computerKey.Replace("-", "");
                // The numbers 5, 10, 15, 20, 25 and 35 passed to LogEvent throughout the class are
                // compared against QlmCustomerSiteApp.LoggingLevel by the logging call.
                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), S_LOG_HEADER, QlmCustomerSiteApp.LoggingLevel, 5, QlmEventType.Verbose, "OnGet", caller, "Start validation");

                var computerName = QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_pcname");
                if (string.IsNullOrEmpty(computerName))
                    computerName = QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_cpname");

                var qlmVersion = QlmCustomerSiteApp.QueryString(HttpContext.Request, "is_qlmversion");
                // The connection is disposed when OnGet returns. If it is null, the failure is
                // logged and the form is left as already prepared.
                using var connection = QlmCustomerSiteApp.GetConnection();
                if (connection == null)
                {
                    QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), S_LOG_HEADER, QlmCustomerSiteApp.LoggingLevel, 10, QlmEventType.Error, "OnGet", caller, "Connection is null.");
                    return;
                }

                // The product manager passed here comes from GetProductMgr, which loads products
                // without a product ID filter.
                _fraudDetection = new QlmFraudDetection(
                    QlmCustomerSiteApp.GetContext(),
                    Settings.Default.webServiceUrl,
                    Settings.Default.communicationEncryptionKey,
                    connection,
                    GetProductMgr(QlmCustomerSiteApp.GetContext()),
                    QlmCustomerSiteApp.GetServerPropertyMgr(),
                    QlmCustomerSiteApp.LoggingLevel,
                    QlmCustomerSiteApp.GetCaller());

                // These image paths become CurrentStatusImage, which is copied to
                // ValidationImageUrl when validation fails.
                _fraudDetection.SuccessImage = "images/check.png";
                _fraudDetection.ErrorImage = "images/circle_error.png";
                _fraudDetection.WarningImage = "images/search_warning.png";

                var dbg = $"Starting validation of: Activation Key={activationKey}, ComputerKey={computerKey}, ComputerID={computerId}, ComputerName={computerName}, RequestUrl={HttpContext.Request.Path}";
                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), S_LOG_HEADER, QlmCustomerSiteApp.LoggingLevel, 25, QlmEventType.Verbose, "OnGet", caller, dbg);

                // The license is looked up by the dash-stripped key. If the stored key differs
                // from the input, ignoring case, the input field shows the stored key instead.
                var licenseInfo = QlmCustomerSiteApp.GetLicenseInfo(activationKey);
                if (string.Compare(licenseInfo.ActivationKey, activationKey.Replace("-", ""), true) != 0)
                    ActivationKey = licenseInfo.ActivationKey;

                // Must run before LoadLicenseInformation and EnrichDataSetWithAdditionalInfo,
                // because both branch on _dr.
                _dr = ShouldShowRemainingDeactivations(licenseInfo);
                ShowRemainingDeactivationsColumn = _dr;

                bool allowGenericKeys = QlmCustomerSiteApp.GetServerProperty("security", "allowGenericKeys", false);
                // Validates with the key stored on the license record, not the raw input, together
                // with the computer key, ID, name and client version from the query string.
                // Generic keys are allowed only when the "security" property permits them.
                bool ok = _fraudDetection.ValidateLicense(licenseInfo.ActivationKey, computerKey, computerId, computerName, qlmVersion, false, EComputerType.None, string.Empty, false, allowGenericKeys, null, out int remainingDeactivations, out EServerErrorCode serverErrorCode);

                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), S_LOG_HEADER, QlmCustomerSiteApp.LoggingLevel, 20, QlmEventType.Verbose, "OnGet", caller, $"Validated Activation Key={activationKey}, ComputerKey={computerKey}, ComputerID={computerId}, ComputerName={computerName}, Status={_fraudDetection.Status}, LicenseType={_fraudDetection.LicenseType}, Message={_fraudDetection.LicenseKeyValidationMessage}, ServerErrorCode: {serverErrorCode}");

                // On success the detail list is built. The input fields are hidden unless the
                // request came from the form, so a user who typed a key can enter another one
                // straight away.
                if (ok)
                {
                    ShowValidationImage = false;
                    if (!fromForm) ShowInputFields = false;
                    LoadLicenseInformation(licenseInfo);
                }
                else
                {
                    // On failure the status image and message from the fraud detection object
                    // replace the blank defaults, but only when they are not null.
                    ShowValidationImage = true;
                    if (_fraudDetection.CurrentStatusImage != null)
                        ValidationImageUrl = _fraudDetection.CurrentStatusImage;
                    if (_fraudDetection.LicenseKeyValidationMessage != null)
                        LicenseValidationMessage = _fraudDetection.LicenseKeyValidationMessage;
                }

                // Registered computers are bound whether or not validation succeeded. They are
                // enriched first, because enrichment can add columns and switch on
                // ShowLastAccessedDateColumn.
                if (_fraudDetection.RegisteredComputersDataSet != null)
                {
                    EnrichDataSetWithAdditionalInfo(_fraudDetection.RegisteredComputersDataSet, licenseInfo);
                    QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), S_LOG_HEADER, QlmCustomerSiteApp.LoggingLevel, 35, QlmEventType.Verbose, "OnGet", caller, "Binding Data Set.");
                    BindRegisteredComputersDataSet(_fraudDetection.RegisteredComputersDataSet);
                }

                // The last two flags may have been set above by _dr and by the analytics step. The
                // table and its label appear only when there is at least one row and at least one
                // visible column.
                bool hasVisibleColumns = ShowComputerIdColumn || ShowComputerNameColumn || ShowActivationDateColumn || ShowLastAccessedDateColumn || ShowRemainingDeactivationsColumn;
                if (RegisteredComputers.Count > 0 & hasVisibleColumns)
                {
                    ShowRegisteredComputers = true;
                    RegisteredComputersLabel = QlmCustomerSite.Resources.RegisteredComputers;
                }
                else
                {
                    RegisteredComputersLabel = string.Empty;
                }
            }
            catch (Exception ex)
            {
                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), S_LOG_HEADER, QlmCustomerSiteApp.LoggingLevel, 15, QlmEventType.Error, "OnGet", caller, ex.Message);
            }
        }

        /// <summary>
        /// Handles the key form. An empty key redisplays the page with a marker on the field;
        /// otherwise it redirects to the GET handler, which does the validation.
        /// </summary>
        public IActionResult OnPost()
        {
            string caller = string.Empty;
            try
            {
                // The language comes from the query string, not from the bound SelectedLanguage.
                var language = (string)HttpContext.Request.Query["is_language"];
                QlmCustomerSiteApp.Initialize(HttpContext.Request, HttpContext.Session, HttpContext);
                caller = QlmCustomerSiteApp.GetCaller();
                LoadLogoProperties();
                LoadThemeProperties();
                HandleLanguageSelection(language);
                LoadLocalizedCaptions();
                LoadActionLinkProperties();
                // Clears the validation state from model binding, so the page renders from the
                // model's current property values and the only error is the one added below.
                ModelState.Clear();

                bool missingActivationKey = false;

                // A null or whitespace-only key counts as missing after Trim.
                var activationKey = ActivationKey?.Trim() ?? string.Empty;
                if (string.IsNullOrEmpty(activationKey)) missingActivationKey = true;

                if (missingActivationKey)
                {
                    // Column visibility has to be set here because this path renders the page
                    // directly and does not go through OnGet.
                    InitializeColumnVisibility();
                    ModelState.AddModelError("ActivationKey", "*");
                    return Page();
                }

                var activationKeyClean = activationKey.Replace("-", "");

                // Read and removed by the next OnGet, where it keeps the input fields visible
                // after a successful lookup.
                HttpContext.Session.SetString("QlmLicenseInfo_FromForm", "1");
                var routeValues = new Dictionary<string, string>
                {
                    { "is_avkey", activationKeyClean }
                };
                if (!string.IsNullOrEmpty(language))
                {
                    routeValues.Add("is_language", language);
                }
                // Redirects to a GET, for example
                // /QlmLicenseInfo?is_avkey=ABCD1234EFGH&is_language=de, so refreshing the result
                // page repeats the lookup and does not resubmit the form.
                return RedirectToPage("/QlmLicenseInfo", routeValues);
            }
            catch (Exception ex)
            {
                // The exception text is shown on the page and logged, and the form is rendered
                // again.
                ErrorMessage = "An error occurred: " + ex.Message;
                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), S_LOG_HEADER, QlmCustomerSiteApp.LoggingLevel, 500, QlmEventType.Error, "OnPost", caller, "Error getting license info: " + ex.Message);
                InitializeColumnVisibility();
                return Page();
            }
        }

        #region Private Methods

        /// <summary>
        /// Sets the flag the page checks before it renders the detail list, then builds the list.
        /// </summary>
        private void LoadLicenseInformation(ILicenseInfo licenseInfo)
        {
            HasLicenseInfo = true;
            LicenseInfoItems = CreateLicenseInfoItems(licenseInfo);
        }

        /// <summary>
        /// Adds a row only when the license has a value for it and, for the optional rows, when the
        /// matching customerSite property allows it. As a side effect it also fills
        /// ProductProperties and ProductPropertiesLabel, which are not part of the returned list.
        /// </summary>
        private List<LicenseInfoItem> CreateLicenseInfoItems(ILicenseInfo licenseInfo)
        {
            var items = new List<LicenseInfoItem>();
            if (!string.IsNullOrEmpty(licenseInfo.ProductName))
            {
                // Formats as name plus version, for example "MyApp 2.5" for major 2, minor 5.
                var productInfo = $"{licenseInfo.ProductName} {licenseInfo.MajorVersion}.{licenseInfo.MinorVersion}";
                items.Add(new LicenseInfoItem(QlmCustomerSite.Resources.LicenseInfoProductName ?? "Product:", productInfo));
            }
            if (licenseInfo.LicenseModel != ELicenseModel.none)
            {
                if (QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowLicenseModel", true))
                    items.Add(new LicenseInfoItem(QlmCustomerSite.Resources.LicenseInfoLicenseModel ?? "License Model:", licenseInfo.LicenseModel.ToString()));
            }
            if (licenseInfo.NumLicenses > 0)
            {
                items.Add(new LicenseInfoItem(QlmCustomerSite.Resources.LicenseInfoNumLicenses ?? "Number of licenses:", licenseInfo.NumLicenses.ToString()));
            }
            // DateTime.MinValue stands for no date here, so licenses without an expiry or
            // maintenance date get no row.
            if (licenseInfo.ExpiryDate != DateTime.MinValue)
            {
                items.Add(new LicenseInfoItem(QlmCustomerSite.Resources.LicenseInfoExpiryDate ?? "Expiry Date:", licenseInfo.ExpiryDate.ToShortDateString()));
            }
            if (licenseInfo.MaintenanceRenewalDate != DateTime.MinValue)
            {
                if (QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowMaintenancePlan", true))
                    items.Add(new LicenseInfoItem(QlmCustomerSite.Resources.LicenseInfoMaintenancePlanExpiry ?? "Maintenance Plan Expiry:", licenseInfo.MaintenanceRenewalDate.ToShortDateString()));
            }
            // Shown as a summary row only when _dr is false. When _dr is true, the same figure
            // goes into each computer's row instead. Negative results are left out.
            if (!_dr && QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowRemainingDeactivations", true))
            {
                int remainingDeactivations = QlmDbUtils.GetRemainingDeactivations(QlmCustomerSiteApp.GetContext(), licenseInfo, QlmCustomerSiteApp.GetServerPropertyMgr());
                if (remainingDeactivations >= 0)
                {
                    items.Add(new LicenseInfoItem(QlmCustomerSite.Resources.LicenseInfoRemainingDeactivations ?? "Remaining Deactivations:", remainingDeactivations.ToString()));
                }
            }
            if (!string.IsNullOrEmpty(licenseInfo.Features))
            {
                if (QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowFeatures", true))
                {
                    // Loads products for this license's product ID only, then matches on ID and
                    // version. When no product matches, the Features row is left out.
                    var productMgr = new QlmProductMgr();
                    string dbg;
                    QlmDbUtils.LoadProductsFromDB(QlmCustomerSiteApp.GetContext(), productMgr, licenseInfo.ProductID, out dbg);
                    var product = productMgr.FindProduct(licenseInfo.ProductID, licenseInfo.MajorVersion, licenseInfo.MinorVersion);
                    if (product != null)
                    {
                        var featuresString = product.ConvertToFeatureNames(licenseInfo.Features, ";");
                        items.Add(new LicenseInfoItem(QlmCustomerSite.Resources.LicenseInfoFeatures ?? "Features:", featuresString));
                    }
                }
            }
            // Product properties go into their own list with their own label. The label is set
            // only when at least one property was parsed.
            if (!string.IsNullOrEmpty(licenseInfo.ProductProperties))
            {
                if (QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowProductProperties", true))
                {
                    ProductProperties = CreateProductPropertyItems(licenseInfo);
                    if (ProductProperties.Count > 0)
                    {
                        ProductPropertiesLabel = QlmCustomerSite.Resources.ProductProperties ?? "Product Properties:";
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Parses the stored product properties into label/value pairs in the library's sorted
        /// order. A parse failure is logged and returns the items added so far, so the license
        /// details still render.
        /// </summary>
        private List<LicenseInfoItem> CreateProductPropertyItems(ILicenseInfo licenseInfo)
        {
            var items = new List<LicenseInfoItem>();
            try
            {
                IQlmProductProperties properties = new QlmProductProperties(licenseInfo.ProductProperties);
                if (properties.Count <= 0) return items;
                var showCategory = QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowProductPropertiesCategory", true);
                var sortedItems = properties.GetSortedList();
                if (sortedItems != null)
                {
                    foreach (var prop in sortedItems)
                    {
                        // With categories shown, category "Limits" and name "MaxUsers" give the
                        // label "Limits.MaxUsers"; otherwise the label is just "MaxUsers".
                        var displayName = showCategory ? prop.Category + "." + prop.Name : prop.Name;
                        items.Add(new LicenseInfoItem(displayName, prop.PropValue?.ToString() ?? string.Empty));
                    }
                }
            }
            catch (Exception ex)
            {
                QlmDbUtils.LogEvent(QlmCustomerSiteApp.GetContext(), S_LOG_HEADER, QlmCustomerSiteApp.LoggingLevel, 70, QlmEventType.Error, "BuildProductProperties", string.Empty, ex.Message);
            }
            return items;
        }

        /// <summary>
        /// Uses the resource strings for the current UI culture when the server property allows it,
        /// falling back to the app setting. A null resource falls back to its English literal, and
        /// an exception resets every caption to English.
        /// </summary>
        private void LoadLocalizedCaptions()
        {
            if (QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteUseLocalizedCaptions", Settings.Default.useLocalizedCaptions))
            {
                try
                {
                    Title = QlmCustomerSite.Resources.LicenseInfoTitle ?? "License Information";
                    PageCaption = QlmCustomerSite.Resources.LicenseInfoCaption ?? "Enter your activation key and press Ok";
                    ActivationKeyPlaceholder = QlmCustomerSite.Resources.LabelActivationKey ?? "Activation Key";
                    OkButtonText = QlmCustomerSite.Resources.ButtonOk ?? "Ok";
                    ComputerIdColumnLabel = QlmCustomerSite.Resources.LabelComputerId ?? "Computer ID";
                    ComputerNameColumnLabel = QlmCustomerSite.Resources.LabelComputerName ?? "Computer Name";
                    // This label is always the English literal, even when localized captions are
                    // enabled.
                    ActivationDateColumnLabel = "Activation Date";
                    LastAccessedColumnLabel = QlmCustomerSite.Resources.LicenseInfoLastAccessedDate ?? "Last Accessed";
                    RemainingDeactivationsColumnLabel = QlmCustomerSite.Resources.LicenseInfoRemainingDeactivations ?? "Remaining Deactivations";
                }
                catch
                {
                    SetDefaultCaptions();
                }
            }
            else
            {
                SetDefaultCaptions();
            }
        }

        /// <summary>
        /// Must set the same properties as the localized branch, so that switching between the two
        /// leaves no label from an earlier state.
        /// </summary>
        private void SetDefaultCaptions()
        {
            Title = "License Information";
            PageCaption = "Enter your activation key and press Ok";
            ActivationKeyPlaceholder = "Activation Key";
            OkButtonText = "Ok";
            ComputerIdColumnLabel = "Computer ID";
            ComputerNameColumnLabel = "Computer Name";
            ActivationDateColumnLabel = "Activation Date";
            LastAccessedColumnLabel = "Last Accessed";
            RemainingDeactivationsColumnLabel = "Remaining Deactivations";
        }

        /// <summary>
        /// Reads only the first table. Its rows are copied in DefaultView order, so the sort
        /// applied below decides the display order.
        /// </summary>
        private void BindRegisteredComputersDataSet(DataSet ds)
        {
            RegisteredComputers.Clear();
            if (ds.Tables.Count > 0)
            {
                var table = ds.Tables[0];
                // Sorts only when the requested column exists in the table. For example SortColumn
                // "ComputerName" and SortDirection "DESC" give the sort string "ComputerName
                // DESC".
                if (!string.IsNullOrEmpty(SortColumn) && table.Columns.Contains(SortColumn))
                {
                    table.DefaultView.Sort = SortColumn + " " + SortDirection;
                }
                foreach (DataRowView rowView in table.DefaultView)
                {
                    var row = rowView.Row;
                    // The four key columns are read directly, and DataRow throws ArgumentException
                    // when one is missing; OnGet's catch handles that. DBNull turns into an empty
                    // string through ToString, while the optional columns are checked first.
                    var item = new RegisteredComputerItem
                    {
                        ActivationKey = row["ActivationKey"]?.ToString() ?? string.Empty,
                        ComputerKey = row["ComputerKey"]?.ToString() ?? string.Empty,
                        ComputerId = row["ComputerID"]?.ToString() ?? string.Empty,
                        ComputerName = row["ComputerName"]?.ToString() ?? string.Empty,
                        UserData = row.Table.Columns.Contains("UserData1") ? (row["UserData1"]?.ToString() ?? string.Empty) : string.Empty,
                        IpAddress = row.Table.Columns.Contains("IP_Address") ? (row["IP_Address"]?.ToString() ?? string.Empty) : string.Empty
                    };
                    // Date and count columns are converted only when they exist and are not
                    // DBNull; otherwise the item keeps its default.
                    if (row.Table.Columns.Contains("ActivationDate") && row["ActivationDate"] != DBNull.Value)
                    {
                        item.ActivationDate = Convert.ToDateTime(row["ActivationDate"]);
                    }
                    if (row.Table.Columns.Contains("LastAccessedDate") && row["LastAccessedDate"] != DBNull.Value)
                    {
                        item.LastAccessedDate = Convert.ToDateTime(row["LastAccessedDate"]);
                    }
                    if (row.Table.Columns.Contains("RemainingDeactivations") && row["RemainingDeactivations"] != DBNull.Value)
                    {
                        item.RemainingDeactivations = Convert.ToInt32(row["RemainingDeactivations"]);
                    }
                    RegisteredComputers.Add(item);
                }
            }
        }

        /// <summary>
        /// Reads "sort" and "dir" from the query string. On a fresh model SortColumn is empty, so a
        /// sort request takes the last branch: ?sort=ComputerName&amp;dir=desc gives ComputerName
        /// DESC, and ?sort=ComputerName alone gives ASC.
        /// </summary>
        private void HandleColumnSorting()
        {
            string sortParam = QlmCustomerSiteApp.QueryString(HttpContext.Request, "sort");
            string dirParam = QlmCustomerSiteApp.QueryString(HttpContext.Request, "dir");
            if (!string.IsNullOrEmpty(sortParam))
            {
                // A repeated request for the column already sorted flips the direction.
                if (SortColumn == sortParam && SortDirection == "ASC")
                {
                    SortDirection = "DESC";
                }
                else if (SortColumn == sortParam && SortDirection == "DESC")
                {
                    SortDirection = "ASC";
                }
                else
                {
                    SortDirection = string.IsNullOrEmpty(dirParam) ? "ASC" : dirParam.ToUpper();
                }
                SortColumn = sortParam;
            }
        }

        /// <summary>
        /// Returns "sort-asc" or "sort-desc" for the column currently sorted, and an empty string
        /// for any other column.
        /// </summary>
        public string GetSortIndicator(string columnName)
        {
            if (SortColumn == columnName)
            {
                return SortDirection == "ASC" ? "sort-asc" : "sort-desc";
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives the direction a header link should request: the opposite of the current one for
        /// the sorted column, and ASC for any other column.
        /// </summary>
        public string GetNextSortDirection(string columnName)
        {
            if (SortColumn == columnName)
            {
                return SortDirection == "ASC" ? "DESC" : "ASC";
            }
            return "ASC";
        }

        /// <summary>
        /// Adds columns to the first table before it is bound. Both steps are controlled by server
        /// properties, and the deactivations column is added only when _dr is true.
        /// </summary>
        private void EnrichDataSetWithAdditionalInfo(DataSet ds, ILicenseInfo licenseInfo)
        {
            if (ds.Tables.Count == 0) return;
            if (_dr && QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowRemainingDeactivations", true))
            {
                AddRemainingDeactivationsToDataSet(ds);
            }
            if (QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowAnalytics", true))
            {
                AddAnalyticsDataToDataSet(ds);
            }
        }

        /// <summary>
        /// Adds an int column if it is missing and fills every row with a per-computer value worked
        /// out by QlmCustomerSiteApp from that row.
        /// </summary>
        private void AddRemainingDeactivationsToDataSet(DataSet ds)
        {
            var table = ds.Tables[0];
            if (!table.Columns.Contains("RemainingDeactivations"))
                table.Columns.Add("RemainingDeactivations", typeof(int));

            foreach (DataRow row in table.Rows)
            {
                row["RemainingDeactivations"] = QlmCustomerSiteApp.GetRemainingDeactivations(QlmCustomerSiteApp.GetContext(), row);
            }
        }

        /// <summary>
        /// Fills LastAccessedDate for each row that has an analytics date other than MinValue. The
        /// column is switched on only when at least one row got a date and the server property,
        /// which defaults to false, allows it. An exception keeps the rows already filled and
        /// leaves the column flag unchanged.
        /// </summary>
        private void AddAnalyticsDataToDataSet(DataSet ds)
        {
            try
            {
                var table = ds.Tables[0];
                bool foundAnalytics = false;
                if (!table.Columns.Contains("LastAccessedDate"))
                    table.Columns.Add("LastAccessedDate", typeof(DateTime));

                foreach (DataRow row in table.Rows)
                {
                    var activationKey = row["ActivationKey"]?.ToString() ?? string.Empty;
                    var computerId = row["ComputerID"]?.ToString() ?? string.Empty;
                    var analyticsInfo = GetAnalyticsInfo(activationKey, computerId);
                    if (analyticsInfo != null && analyticsInfo.LastAccessedDate != DateTime.MinValue)
                    {
                        row["LastAccessedDate"] = analyticsInfo.LastAccessedDate;
                        foundAnalytics = true;
                    }
                }
                if (foundAnalytics && QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowLastAccessedDateColumn", false))
                {
                    ShowLastAccessedDateColumn = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns null both when the analytics call reports failure and when it throws, so callers
        /// only check for null.
        /// </summary>
        private IAnalyticsInfo GetAnalyticsInfo(string activationKey, string computerId)
        {
            try
            {
                var license = QlmCustomerSiteApp.GetLicenseObject();
                var analytics = new QlmAnalytics(license);
                AnalyticsInfo analyticsInfo;
                string errorMessage;
                if (analytics.AnalyticsGetInfo(activationKey, computerId, out analyticsInfo, out errorMessage))
                {
                    return analyticsInfo;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// For example, with _s3 true and MaxReleaseCount 3 this returns true; with MaxReleaseCount
        /// 0, or with _s3 false, it returns false.
        /// </summary>
        private bool ShouldShowRemainingDeactivations(ILicenseInfo licenseInfo)
        {
            return _s3 && licenseInfo.MaxReleaseCount > 0;
        }

        /// <summary>
        /// The debug text from the load is discarded.
        /// </summary>
        private QlmProductMgr GetProductMgr(QlmContext context)
        {
            var productMgr = new QlmProductMgr();
            string dbg;
            QlmDbUtils.LoadProductsFromDB(context, productMgr, out dbg);
            return productMgr;
        }

        /// <summary>
        /// Sets only three of the five column flags. The last-accessed and remaining-deactivations
        /// flags are set by the analytics step and from _dr. If reading the properties throws, the
        /// current values are kept.
        /// </summary>
        private void InitializeColumnVisibility()
        {
            try
            {
                ShowComputerIdColumn = QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowComputerIDColumn", true);
                ShowComputerNameColumn = QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowComputerNameColumn", true);
                ShowActivationDateColumn = QlmCustomerSiteApp.GetServerProperty("customerSite", "licenseInfoPage_ShowActivationDateColumn", true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// When any property read throws, every logo and alignment value goes back to its built-in
        /// default, even ones that were already read.
        /// </summary>
        private void LoadLogoProperties()
        {
            try
            {
                var customLogo = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogo", string.Empty);
                var currentTheme = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty);
                var defaultLogo = QlmCustomerSiteApp.GetDefaultLogoForTheme(currentTheme);
                LogoUrl = QlmCustomerSiteApp.GetLogoUrl(customLogo, defaultLogo);
                LogoWidth = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoWidth", "64px");
                LogoHeight = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoHeight", "64px");
                LogoAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteLogoAlignment", "left");
                TitleAlignment = QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTitleAlignment", "center");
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
        /// An empty theme name, after NormalizeThemeName, selects custom.css; otherwise the theme
        /// stylesheet is used, with "purple" passed as the second argument. The icon URLs follow
        /// the same theme.
        /// </summary>
        private void LoadThemeProperties()
        {
            try
            {
                var theme = QlmCustomerSiteApp.NormalizeThemeName(QlmCustomerSiteApp.GetServerProperty("customerSite", "customerSiteTheme", string.Empty));
                ThemeCssUrl = string.IsNullOrEmpty(theme)
                    ? QlmCustomerSiteApp.GetImagePath("/custom.css")
                    : QlmCustomerSiteApp.GetThemeCssUrl(theme, "purple");
                LoadActionIconUrls(theme);
            }
            catch
            {
                ThemeCssUrl = QlmCustomerSiteApp.GetImagePath("/custom.css");
                LoadActionIconUrls(string.Empty);
            }
        }

        private void LoadActionIconUrls(string theme)
        {
            UploadIconUrl = QlmCustomerSiteApp.GetActionIconUrl(theme, "cloud-upload");
            DownloadIconUrl = QlmCustomerSiteApp.GetActionIconUrl(theme, "cloud-download");
            InfoIconUrl = QlmCustomerSiteApp.GetActionIconUrl(theme, "info");
            SendIconUrl = QlmCustomerSiteApp.GetActionIconUrl(theme, "send");
        }

        /// <summary>
        /// Any failure shows all four action links, which are on by default.
        /// </summary>
        private void LoadActionLinkProperties()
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
                ShowActivateLink = true;
                ShowDeactivateLink = true;
                ShowGetLicenseInfoLink = true;
                ShowEmailLicenseKeysLink = true;
            }
        }

        /// <summary>
        /// The language is taken from the parameter first, then from the session, then defaults to
        /// "en". For example, ?is_language=de stores "de", and later requests without the parameter
        /// keep "de" from the session.
        /// </summary>
        private void HandleLanguageSelection(string languageParam)
        {
            string lang = null;
            if (!string.IsNullOrEmpty(languageParam))
            {
                lang = languageParam;
                HttpContext.Session.SetString("QlmLanguage", lang);
            }
            else if (HttpContext.Session.Keys.Contains("QlmLanguage"))
            {
                lang = HttpContext.Session.GetString("QlmLanguage");
            }
            else
            {
                lang = "en";
                HttpContext.Session.SetString("QlmLanguage", lang);
            }
            SelectedLanguage = lang ?? "en";
            SetCultureForLocalization(SelectedLanguage);
            // The session is written again after the null guard, so it always holds the language
            // actually applied.
            HttpContext.Session.SetString("QlmLanguage", SelectedLanguage);
        }

        /// <summary>
        /// An unknown culture name makes CreateSpecificCulture throw. The catch then leaves the
        /// thread's current culture unchanged.
        /// </summary>
        private void SetCultureForLocalization(string language)
        {
            try
            {
                if (!string.IsNullOrEmpty(language))
                {
                    // ResourceCulture is cleared so resource strings resolve through the
                    // per-request UI culture, in the selected language.
                    var cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture(language);
                    // Both cultures are set, so dates such as ToShortDateString follow the
                    // language as well as the resource text.
                    System.Globalization.CultureInfo.CurrentCulture = cultureInfo;
                    System.Globalization.CultureInfo.CurrentUICulture = cultureInfo;
                    QlmCustomerSite.Resources.ResourceCulture = null;
                }
            }
            catch
            {
                // use default culture
            }
        }

        #endregion
    }
}
