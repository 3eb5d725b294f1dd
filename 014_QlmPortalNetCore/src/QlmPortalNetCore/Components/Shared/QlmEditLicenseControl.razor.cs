/*
 * Code-behind for a Blazor license editor dialog. When it is created visible, it builds a license
 * model manager, loads the option lists, features and product properties, then copies the
 * LicenseToEdit record into the bound EditLicenseModel. During that copy it converts dates to the
 * portal's local time and picks an engine version. Ctrl+Enter routes to SaveChanges and Escape to
 * Close. Validation marks live in featureSelectionMap: MarkField sets them, IsFieldSet reads them
 * to choose a CSS class, and ClearFieldStates empties them. Setup errors are logged, not thrown,
 * so a failure skips the steps after it.
 */
#nullable enable
using ClosedXML.Excel;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using QlmLicenseLib;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using QlmUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using static QlmPortalNetCore.Components.Pages.QlmPortal;
using static QlmPortalNetCore.Services.AffiliateService;
using static QlmPortalNetCore.Services.TimeZoneService;
using static QlmServerUtils.QlmLicenseModelMgr;
using EventType = QlmPortalNetCore.QlmPortalApp.EventType;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmEditLicenseControl : ComponentBase
    {
        /// <summary>
        /// Backs the IsVisible parameter, and OnInitializedAsync loads data only when this is true
        /// at creation, so a control created hidden never fills its form.
        /// </summary>
        private bool isVisible = false;
        private TimeZoneService timeZoneService = null!;
        private AffiliateService affiliateService = null!;
        private QlmPortalApp portalApp = null!;
        /// <summary>
        /// Filled from the cascading PortalSession and may be null, which is why every read below
        /// goes through ?. chains.
        /// </summary>
        private QlmPortalSession? portalSession;
        private int activeTabIndex = 0;
        private bool isSelectCustomerVisible = false;
        private string visibleFilterDropdown = "";
        private const string PortalName = "QlmPortal";
        /// <summary>
        /// Both affiliate caches are set once in OnInitialized from the session's user profile and
        /// are not refreshed afterwards.
        /// </summary>
        private string? cachedAffiliateId;
        private QlmUserGroup? cachedAffiliate;
        /// <summary>
        /// Stays null until OnInitializedAsync runs with IsVisible true, so PopulateModel reads its
        /// LicenseModelList through ?. and falls back to the raw stored value.
        /// </summary>
        private QlmLicenseModelMgr? licenseModelMgr = null!;
        private bool isLoaded;

        /// <summary>
        /// Pairs with IsVisibleChanged below so a parent can use two-way binding on visibility.
        /// </summary>
        [Parameter] public bool IsVisible { get => isVisible; set => isVisible = value; }
        [Parameter] public EventCallback<bool> IsVisibleChanged { get; set; }
        [Parameter] public EventCallback OnLicenseUpdated { get; set; }

        [Parameter] public LicenseInfoService.LicenseRecord? LicenseToEdit { get; set; }

        [Parameter] public EventCallback<string> OnUpdateSuccess { get; set; }
        [Parameter] public EventCallback<string> OnUpdateError { get; set; }

        [Inject] private IHttpContextAccessor HttpContextAccessor { get; set; } = null!;
        [Inject] private IJSRuntime JS { get; set; } = null!;
        [Inject] private TimeZoneService TimeZoneService { get => timeZoneService; set => timeZoneService = value; }
        [Inject] private LicenseInfoService LicenseInfoService { get; set; } = null!;
        [Inject] private AffiliateService AffiliateService { get => affiliateService; set => affiliateService = value; }
        [Inject] private QlmPortalApp PortalApp { get => portalApp; set => portalApp = value; }
        /// <summary>
        /// The Name must match the name the ancestor uses when cascading the session, otherwise
        /// this stays null.
        /// </summary>
        [CascadingParameter(Name = "PortalSession")]
        public QlmPortalSession? PortalSession { get => portalSession; set => portalSession = value; }

        private int ActiveTab { get => activeTabIndex; set => activeTabIndex = value; }
        private EditLicenseModel Model { get => editModel; set => editModel = value; }

        private List<FeatureItem> FeaturesList { get => featureItems; set => featureItems = value; }
        private List<ProductPropertyItem> ProductPropertiesList { get => productProperties; set => productProperties = value; }
        private bool IsSelectCustomerVisible { get => isSelectCustomerVisible; set => isSelectCustomerVisible = value; }
        /// <summary>
        /// Either Enter key saves only while Ctrl is held, so a plain Enter inside a text field
        /// does not submit. Escape closes whatever modifiers are down, and every other key is
        /// ignored.
        /// </summary>
        private async Task HandleKeyDown(KeyboardEventArgs e)
        {
            if ((e.Key == KeyCode.Enter || e.Key == "NumpadEnter") && e.CtrlKey)
            {
                await SaveChanges();
            }
            else if (e.Key == KeyCode.Escape)
            {
                await Close();
            }
        }

        private IReadOnlyList<object> SelectedProductProperties
        {
            get => productProperties2;
            set
            {
                // Null is replaced by an empty array so readers never see null, and the
                // description is refreshed on every assignment, including when the same list is
                // assigned again.
                productProperties2 = value ?? Array.Empty<object>();
                RefreshPropertyDescription();
            }
        }
        private string SelectedPropertyDescription { get => pendingText; set => pendingText = value; }
        private string _visibleFilterDropdown { get => visibleFilterDropdown; set => visibleFilterDropdown = value; }

        private List<string> LicenseModels { get => licenseModels; set => licenseModels = value; }
        private List<string> Organizations { get => organizations; set => organizations = value; }
        private List<string> UserGroups { get => excludedFeatures; set => excludedFeatures = value; }
        private List<string> Emails { get => emails; set => emails = value; }
        private List<string> EngineVersions { get => defaultLabels; set => defaultLabels = value; }
        private QlmPortalApp GetPortalApp() => this.PortalApp;

        private string? _cachedAffiliateID { get => cachedAffiliateId; set => cachedAffiliateId = value; }
        private QlmUserGroup? _cachedAffiliate { get => cachedAffiliate; set => cachedAffiliate = value; }

        // License Model Manager instance cache
        private QlmLicenseModelMgr? _licenseModelMgr { get => licenseModelMgr; set => licenseModelMgr = value; }

        /// <summary>
        /// Marking the same field twice just overwrites true with true, so duplicate marks are
        /// harmless.
        /// </summary>
        private void MarkField(string fieldName) => featureSelectionMap[fieldName] = true;
        /// <summary>Whether the last validation marked the field (before, every field counted as set and its editor was hidden).</summary>
        private bool IsFieldSet(string fieldName) =>
            featureSelectionMap.TryGetValue(fieldName, out bool v) && v;
        /// <summary>
        /// After clearing, IsFieldSet returns false for every field until MarkField is called
        /// again, so every is-invalid class disappears.
        /// </summary>
        private void ClearFieldStates() => featureSelectionMap.Clear();

        // ── Validation helpers ──────────────────────────────────────

        private string GetFieldMessage(string fieldName) =>
            IsFieldSet(fieldName) ? "is-invalid" : "";

        /// <summary>Whether this operator is allowed to revoke license keys.</summary>
        private bool CanRevokeKeys => AffiliateService?.CanRevokeKeys(PortalSession) ?? false;

        /// <summary>
        /// Runs before OnInitializedAsync, so the affiliate cache is ready before any data loads.
        /// Any failure is only logged, leaving both caches as they were.
        /// </summary>
        protected override void OnInitialized()
        {
            try
            {
                _cachedAffiliateID = PortalSession?.UserProfile?.AffiliateID;
                // The affiliate id may be null here when the session or profile is missing, and it
                // is passed on as-is.
                _cachedAffiliate = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID, PortalSession);

                // CanRevokeKeys is evaluated inside this log call, so a permission check that
                // throws lands in the catch below.
                LogEvent("EditLicenseControl.OnInitialized", 458, EventType.Debug, "OnInitialized_DEBUG",
                    "", $"_cachedAffiliateID={_cachedAffiliateID}, CanRevokeKeys={CanRevokeKeys}");
            }
            catch (Exception ex)
            {
                LogEvent("EditLicenseControl.OnInitialized", 460, EventType.Error, "OnInitialized_DEBUG", "",
                    $"OnInitialized_DEBUG failed: {ex.Message}");
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Once per opening (the page adds the editor when it opens). It ran at every parameter
            // pass, so the page's render for a refusal's error popup refilled the form from LicenseToEdit.
            if (IsVisible)
            {

                // Setup order matters: the manager is created first because PopulateModel looks up
                // model captions in it, and the option and feature loads finish before
                // PopulateModel fills the form.
                try
                {
                    // Get license model manager instance
                    _licenseModelMgr = new QlmLicenseModelMgr();

                    await LoadFormOptions();
                    await LoadFeaturesList();
                    await LoadProductPropertiesList();
                    PopulateModel();
                }
                catch (Exception ex)
                {
                    LogEvent("EditLicenseControl.OnParametersSetAsync", 600, EventType.Error, "EditLicenseInit", "",
                        $"Error initializing license form: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Leaves Model untouched and returns silently when there is no record to edit.
        /// </summary>
        private void PopulateModel()
        {
            if (LicenseToEdit == null)
                return;

            LogEvent("EditLicenseControl.LoadLicenseData", 987, EventType.Debug, "Debug", "", $"=== LICENSE DATA LOADING START === ActivationKey: {LicenseToEdit.ActivationKey}, Email: {LicenseToEdit.Email}");

            // Convert dates from database to local time
            var localOrderDate = LicenseToEdit.OrderDate.HasValue ? GetPortalApp().GetLocalTime(LicenseToEdit.OrderDate.Value,GetPortalApp().TimeZoneInfo) : (DateTime?)null;
            // A missing date stays null instead of being converted, so an empty date box stays
            // empty.
            var localMaintenanceDate = LicenseToEdit.MaintenanceRenewalDate.HasValue ? GetPortalApp().GetLocalTime(LicenseToEdit.MaintenanceRenewalDate.Value, GetPortalApp().TimeZoneInfo) : (DateTime?)null;

            // Stays empty if parsing the model or choosing the engine throws, and the form then
            // shows no engine version.
            string defaultEngine = "";

            try
                {
                    // Enum.Parse throws when the stored value names no ELicenseModel member. The
                    // outer catch logs that and skips engine selection entirely.
                    var licenseModel = (ELicenseModel)System.Enum.Parse(typeof(ELicenseModel), LicenseToEdit.LicenseModel);

                    string engineSetting = "";
                    try
                    {
                        // HttpContext can be null outside a live HTTP request, and in that case
                        // engineSetting stays empty and is passed on unchanged.
                        var httpContext = HttpContextAccessor.HttpContext;
                        if (httpContext != null)
                        {
                            // Read immediately from the server properties, with an empty string as
                            // the fallback when the property is not set.
                            engineSetting = GetPortalApp().spMgr.GetServerPropertyNow(httpContext, "<section>", "<name>", "");
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed settings read is only a warning: the engine version is still
                        // chosen, just with an empty setting.
                        LogEvent("EditLicenseControl.LoadLicenseData", 625, EventType.Warning, "Debug", "", $"Error reading engine version setting: {ex.Message}");
                    }

                    // Determine the most suitable engine version
                    defaultEngine = QlmLicenseModelMgr.GetMostSuitableEngineVersion(
                        LicenseToEdit.ActivationKey,
                        LicenseToEdit.ComputerKey,
                        licenseModel,
                        engineSetting);
                }
                catch (Exception ex)
                {
                    LogEvent("EditLicenseControl.LoadLicenseData", 626, EventType.Warning, "Debug", "", $"Error determining engine version: {ex.Message}");
                }

            // Nullable record fields get fixed defaults here. For example, a row with NumLicenses
            // null and FloatingSeats null opens with 1 license and -1 floating seats, while the
            // counters fall back to 0 and the location and legacy key to empty strings.
            Model = new EditLicenseModel
            {
                ActivationKey = LicenseToEdit.ActivationKey,
                ComputerKey = LicenseToEdit.ComputerKey,
                ComputerID = LicenseToEdit.ComputerId,
                ComputerName = LicenseToEdit.ComputerName,
                // The row holds the model's id; the combo lists captions.
                LicenseModel = _licenseModelMgr?.LicenseModelList.Find(m => m.Id.ToString() == LicenseToEdit.LicenseModel)?.Caption ?? LicenseToEdit.LicenseModel,
                OrderDate = localOrderDate,
                MaintenanceRenewalDate = localMaintenanceDate,
                OrderID = LicenseToEdit.OrderId,
                SubscriptionID = LicenseToEdit.SubscriptionId,
                EngineVersion = defaultEngine,
                Email = LicenseToEdit.Email,
                Organization = LicenseToEdit.OrganizationName,
                UserGroup = LicenseToEdit.UserGroup,
                Revoked = LicenseToEdit.Revoked ?? false,
                NumLicenses = LicenseToEdit.NumLicenses ?? 1,
                AvailableLicenses = LicenseToEdit.AvailableLicenses ?? 1,
                FloatingSeats = LicenseToEdit.FloatingSeats ?? -1,
                ActivationCount = LicenseToEdit.ActivationCount ?? 0,
                MaxReleaseCount = LicenseToEdit.MaxReleaseCount ?? 0,
                MaxReleasePeriodInDays = LicenseToEdit.MaxReleasePeriodInDays ?? 0,
                UserData = LicenseToEdit.UserData,
                FloatingLicenseLocation = LicenseToEdit.FloatingLicenseLocation ?? string.Empty,
                LegacyKey = LicenseToEdit.LegacyKey ?? string.Empty,
                Comments = LicenseToEdit.Comment,
                IsGenericLicense = LicenseToEdit.GenericLicense ?? false
            };

            // Called only after Model has been replaced, so the model-specific settings act on the
            // freshly built values rather than the previous ones.
            ApplyLicenseModelSettings();

            // Load features for this license
            LoadFeatures(LicenseToEdit.Features);

            // Requests a re-render so the form shows the new Model, since this method also runs
            // outside a normal parameter update.
            StateHasChanged();
        }
    }
}
