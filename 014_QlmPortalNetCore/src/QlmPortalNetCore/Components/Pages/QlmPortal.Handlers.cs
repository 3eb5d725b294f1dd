// Written for part 014: the members that the pieces of QlmPortal call on the page and that no piece holds, written
// from their callers. Each handler does what its caller asks of it with the page's own members: the popups'
// IsVisibleChanged handlers set the flag they render from, the child controls' result callbacks show the
// success/error popup and reload the data, layouts are kept in the browser's localStorage (as the page keeps its
// theme there; the licence detail rows' layout in the user's profile), and the data loads go through
// LicenseInfoService/CustomerService as the page's own loads do.
using System.Data;
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using QlmPortalNetCore.Models;
using QlmPortalNetCore.Services;
using QlmLicenseLib;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        // Fields that the pieces read and write and that no piece declares.
        private List<ChartDataPoint> ckt = new List<ChartDataPoint>();
        private List<ChartDataPoint> cku = new List<ChartDataPoint>();
        private IReadOnlyList<object> cmd = Array.Empty<object>();
        private static readonly int[] cnt = { 10, 20, 50, 100 };
        private IReadOnlyList<int> PageSizeOptions => cnt;
        private bool cos;
        private object currentFilterDescriptors;
        private object localdateFilterDescriptors;
        private int currentUserType => GetSafeUserType();
        private string userId => HttpContextAccessor?.HttpContext?.User?.FindFirst(System.Security.Claims.ClaimTypes.NameIdentifier)?.Value;
        private string _CurrentUser => GetCurrentUserName();
        private string initialFilterText;
        private string regularFilterText;
        private int _pageSize;
        private bool _needsScrollCleanup;
        private const string _MTxApp = nameof(QlmPortal);
        private const string EVENT_LOG_SELECTION = "SelectedLicenseChanged";
        private const int EVENT_POPUP_EDIT_LICENSE = 1040;
        private const string DataGridSortingStepsSessionKey = "DataGridSortingSteps";
        private const string Context = "ActivationDate";
        private bool UpdatingGraph;
        private int RecordCount;
        private bool IsWholeGridSelected;
        private GridPersistentLayout GridPersistentLayout;
        private GridPersistentLayout CompanyUsersPersistentLayout;
        private int CustomerViewPageSize => CurrentPageSize;
        private int CustomerUsersPageSize;
        private int CustomerUserListPageSize => CurrentPageSize;
        private KeyValuePair<string, string> CurrentWebUser => new KeyValuePair<string, string>(GetCurrentUserName(), GetCurrentUserName());
        private DataViewRefresher DataView => new DataViewRefresher { Page = this };

        private sealed class DataViewRefresher
        {
            public QlmPortal Page;
            public Task RefreshDataAsync() => Page.LoadForm();
        }
        private readonly QlmDataExecutor _Db = new QlmDataExecutor();

        // The data sources of the client layouts (QlmPortal.razor.ClientLayouts.cs).
        private static class DataSouceType { public const string LicenseDX = "LicenseDX", CustomerDX = "CustomerDX"; }
        private static class EventLocationType { public const string QlmPortal = nameof(QlmPortal); }
        private static class EventSourceType { public const string QlmUser = nameof(QlmUser); }

        /// <summary>A log line with only its text and type (the page's source, no id).</summary>
        private static void LogEvent(string details, QlmServerUtils.QlmApp.EventType type) => LogEvent(nameof(QlmPortal), 0, type, nameof(QlmPortal), "", details);

        private static string MyAppName() => nameof(QlmPortal);

        /// <summary>Logs why the user's affiliate was found invalid (AffiliateService.IsAffiliateValid).</summary>
        private void LogInfoReason(string reason) => LogEvent(nameof(QlmPortal), 1046, QlmPortalApp.EventType.Information, "Affiliate", "", reason);

        private string GetWorkstationId() => HttpContextAccessor?.HttpContext?.Connection?.RemoteIpAddress?.ToString() ?? Environment.MachineName;

        private static int ParseIntOrZero(string text) => int.TryParse(text, out int value) ? value : 0;

        private static string BuildFieldCondition(string field, string value) => $"{field} = '{value}'";

        private static bool IsFilterableType(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(DateTime) || t == typeof(decimal) || t == typeof(Guid);
        }

        private static CriteriaOperator NormalizeCriteria(CriteriaOperator criteria)
            => ReferenceEquals(criteria, null) || string.IsNullOrWhiteSpace(criteria.ToString()) ? null : criteria;

        private static bool IsQueryInGroup(object query, string groupKey)
            => string.IsNullOrEmpty(groupKey) || string.Equals(query?.GetType().GetProperty("UserGroup")?.GetValue(query)?.ToString(), groupKey, StringComparison.OrdinalIgnoreCase);

        private static string BuildErrorRecord(object source, string message, string details)
            => $"{source?.GetType().Name}: {message}{(string.IsNullOrEmpty(details) ? "" : " " + details)}";

        private static void WriteDebugEvent(string details, object type, int eventID)
            => System.Diagnostics.Debug.WriteLine($"[{type}] {eventID}: {details}");

        private static void LogApp(string details, QlmPortalApp.EventType type, int eventID)
            => LogEvent(nameof(QlmPortal), eventID, type, "App", "", details);

        // Messages and popups.
        private Task LogErrorAsync(string message) => ShowErrorAsync(message);
        private Task ShowErrorAsync2(string message) => ShowErrorAsync(message);
        private Task ShowInfoAsync(string message) => ShowErrorAsync(message);
        private Task ReportAsync(string message) => ShowErrorAsync(message);
        private Task ProcessAsync(string message) => ShowErrorAsync(message);
        private Task HandleRenewErrorAsync(string message) => ShowErrorAsync(message);
        private Task ShowNotificationAsync(string message) => ShowErrorAsync(message);
        private Task LogMessageAsync(string message) => ShowErrorAsync(message);
        private Task ShowWarningAsync(string message) => ShowSuccessAsync(message);
        private Task ShowMessageAsync(string message) => ShowSuccessAsync(message);
        private async Task NotifyAsync(string message) { await ShowSuccessAsync(message); await RefreshData(); }
        private async Task SaveAsync(string message) { await ShowSuccessAsync(message); await RefreshData(); }
        private async Task RefreshAsync(string message) { await ShowSuccessAsync(message); await RefreshData(); }
        private Task NotifyCustomerCreatedAsync(string email) => HandleCreateCustomerSuccess(email);
        // The Ok of the analytics' licence-model list: the page's own updateEditMenu applies the models ticked.
        private Task SaveAsync(MouseEventArgs e) => updateEditMenu();
        private Task FormatMessageAsync(string message) => ShowSuccessAsync(message);
        private Task ShowCreateCustomerAsync() { SetShowCreateCustomer(true); return InvokeAsync(StateHasChanged); }
        private Task ConfirmAsync() { SetConfirmDeleteVisible(false); return InvokeAsync(StateHasChanged); }
        private async Task HandleCreateResultAsync(CreateCustomerResult result)
        {
            if (string.IsNullOrEmpty(result?.Error)) await NotifyCustomerCreatedAsync(result?.Email);
            else await ShowErrorAsync(result.Error);
        }

        private void SetShowAbout(bool visible) { ShowAbout = visible; StateHasChanged(); }
        private void SetShowLicenseInfoPopup(bool visible) { ShowLicenseInfoPopup = visible; StateHasChanged(); }
        private Task SetFooterVisibleAsync(bool visible) { ShowEditLicense = visible; return InvokeAsync(StateHasChanged); }
        private Task SetSidebarVisibleAsync(bool visible) { ShowActivateLicense = visible; return InvokeAsync(StateHasChanged); }
        private Task SetMenuVisibleAsync(bool visible) { ShowDeactivateLicense = visible; return InvokeAsync(StateHasChanged); }
        private Task SetToolbarVisibleAsync(bool visible) { ShowExtendExpiry = visible; return InvokeAsync(StateHasChanged); }
        private Task SetHeaderVisibleAsync(bool visible) { ShowSendMail = visible; return InvokeAsync(StateHasChanged); }
        private Task SetVisibilityAsync2(bool visible) { ShowOptions = visible; return InvokeAsync(StateHasChanged); }
        private Task SetSidebarVisibilityAsync(bool visible) { ShowRestoreLayout = visible; return InvokeAsync(StateHasChanged); }
        private Task SetBusyIndicatorAsync(bool visible) { ShowChangePassword = visible; return InvokeAsync(StateHasChanged); }
        private Task SetVisibilityAsync(bool visible) { ShowOrganizations = visible; return InvokeAsync(StateHasChanged); }
        private Task SetDeleteDialogVisibleAsync(bool visible) { ShowRestoreCustomersLayout = visible; return InvokeAsync(StateHasChanged); }

        // The Deactivate ribbon button: the page's opener of the deactivation popup.
        private Task RefreshLicensesAsync2() => DeactivateSelectedLicense();

        // Data loads: each reload goes through the page's own loads.
        private Task LoadDataAsync() => LoadData();
        // The data view's Delete button: the page's own OnUpdatePrimaryCommand opens the "Confirm Delete" prompt.
        private Task LoadDataAsync2() => OnUpdatePrimaryCommand();
        private Task LoadDataAsync3() => LoadData();
        private Task LoadGridDataAsync() => LoadData();
        private Task LoadDataGridAsync() => InvokeAsync(StateHasChanged);
        private Task RefreshDataAsync() => RefreshData();
        private Task RefreshDataAsync2() => RefreshData();
        private Task ReloadDataAsync() => RefreshData();
        private Task RefreshPageAsync() => RefreshData();
        private Task RefreshPortalAsync() => CloseSuccessPopup();
        // The mail popup's answer to a mail sent: the page's own CloseSendMailPopup (the success popup).
        private Task ValidateLicenseAsync() => CloseSendMailPopup();
        private Task ExportLicensesAsync() => RefreshData();
        private Task SaveSettingsAsync3() => RefreshData();
        private Task ConfirmDeleteAsync() => RefreshData();
        private Task ProcessQueueAsync() => LoadLicenseDataAsync();
        private Task RefreshGridAsync() { grid?.Reload(); return InvokeAsync(StateHasChanged); }
        private Task RefreshGridAsync2() => RefreshGridAsync();
        // Runs after every render (OnAfterRenderAsync): the grid alone is drawn again. A page render asked here (or the
        // cleared filter's callback, which renders the page) started the next pass at once: the circuit rendered without end.
        private Task ResetGridAsync() { grid?.Reload(); return Task.CompletedTask; }
        private Task SyncPagesAsync() => InvokeAsync(StateHasChanged);
        private Task LoadCustomersAsync() => LoadData();
        private Task LoadCustomersAsync2() => ConfirmDeleteCustomer();
        private Task RefreshCustomersAsync() => ReloadCustomersAsync();
        private Task SaveCustomerAsync() => ReloadCustomersAsync();
        private Task SaveCustomersAsync() => ReloadCustomersAsync();
        private async Task LoadCustomerAsync(int? customerId)
        {
            await ReloadCustomersAsync();
            var customer = customerRecords?.FirstOrDefault(c => c.CustomerID == customerId);
            if (customer != null) SetSelectedCustomerItems(new List<object> { customer });
        }
        private Task LoadSettingsAsync() => LoadStoredSettings();
        private Task LoadSettingsAsync2() => CloseErrorPopupAsync();
        // The Yes of the data view's update prompt (No runs ResetState): the page's own UserClickYesCmdPrimary.
        private Task ReloadSettingsAsync() => UserClickYesCmdPrimary();
        private Task RefreshSettingsAsync() => LoadStoredSettings();
        private Task RefreshConfigAsync() => LoadConfigurationFromDbAsync();
        private Task ApplySettingsAsync() => ApplyGridConfigurationAsync();
        private Task SaveSettingsAsync() => StoreLayoutAsync(DataGridSortingStepsSessionKey, CurrentPageSize);
        private Task RunStartupAsync() => InitializePortalAsync();
        private Task InitializeDatabaseAsync() => LoadUserSettingsAsync();
        private Task InitializeSessionAsync() { BeginOptions(); return InvokeAsync(StateHasChanged); }
        private Task LoadStateAsync() => ReloadLayout();
        // The page's start: the user's layouts, filters and splitter from the profile (the restores read them).
        private Task ReloadLayoutsAsync() => LoadUserSettingsAsync();
        // After a saved query, a cleared filter or a page size is set: the licence list read again (the query's branch).
        private Task AuthenticateAsync() => LoadLicenseDataAsync();
        private async Task RefreshAuthStateAsync()
        {
            if (HttpContextAccessor?.HttpContext?.User?.Identity?.IsAuthenticated == false) Nav.NavigateTo("/Account/Login", true);
            await Task.CompletedTask;
        }
        // The analytics' reload with the models and installation date chosen.
        private Task RunPendingOperationAsync() => GetRecordsAsync();
        private Task PersistTabAsync() => StoreLayoutAsync("qlmportal-theme", ActivationCount);
        private Task SelectTabAsync(int index) { ActivationCount = index; return PersistTabAsync(); }
        private Task SelectTabAsync2(int index) => SelectTabAsync(index);
        private Task SwitchTabAsync(int index) => SelectAnalyticsTabAsync(index);
        private Task ChangePageSizeAsync(int pageSize) => HandlePageSize(pageSize);
        private Task ApplyPageSizeAsync(int pageSize) => HandlePageSize(pageSize);
        private Task ApplyThemeAsync() => ExportThirdFormatAsync();
        private Task SetLanguageAsync(string language) { ChangeLanguage(language); return Task.CompletedTask; }
        private Task LoadUserProfileAsync() => ExportSecondFormatAsync();
        private Task NotifyUserAsync() => ExportFourthFormatAsync();
        private Task ResetFiltersAsync() => ResetFilters();
        private Task ResetFiltersAsync2() => ResetFilters();
        private Task ClearLicenseFilter() => OnClearFilterSetting();
        private Task ApplyLicenseFilter() { SetShowLicenseFilterBuilder(false); return ApplyFilterExpressionAsync(FilterPanelCriteria); }
        private Task ApplyLicenseFilter(object criteria) { SetShowLicenseFilterBuilder(false); return ApplyFilterExpressionAsync(criteria); }
        private Task LoadLicensesAsync() => ActivateSelectedLicense();
        private Task LoadLicensesAsync2() => ConfirmDeleteLicense();
        // The analytics' Refresh: their reload with the models and installation date chosen (it loaded the customers' list).
        private Task LoadAsync() => RunPendingOperationAsync();
        // The licence information popup's copy button: the page's own CopyKeyAsync (copies the key shown, closes the popup).
        private Task CopyKeyToClipboardAsync() => CopyKeyAsync();
        private async Task SubmitTextAsync(string text) => await JS.InvokeVoidAsync("navigator.clipboard.writeText", text ?? string.Empty);
        // The installation-date combo: the page's own OnKeyChanged sets the range it shows and BuildDateFilter reads, then
        // reloads the analytics (it reloaded the licence list, which reads no range).
        private Task SetInstallationDateAsync(string value) => OnKeyChanged(value);
        private Task HandleLicenseFilterBuilderChanged(CriteriaOperator criteria) { FilterPanelSortCriteria = criteria; return InvokeAsync(StateHasChanged); }
        private Task CheckLicenseAsync() => RefreshData();
        // The licence ribbon's export menu, its first four items: the page's own exports of the licences.
        private Task CheckLicenseAsync3() => ExportFirstFormatAsync();

        private Task ApplyFilterAsync() => ApplyPendingFilterAsync(true);
        private Task ApplyFilterAsync(GridFilterCriteriaChangedEventArgs e) => OnCustomerListFilterChanged(e);
        private async Task ApplyFilterAsync(string source, CriteriaOperator criteria)
        {
            LogEvent(nameof(QlmPortal), 1041, QlmPortalApp.EventType.Information, source, "", "Filter: " + (criteria?.ToString() ?? "none"));
            if (source == "mpgCustomer") grid?.SetFilterCriteria(criteria); // the customers' Clear (ResetFilters): their grid
            await InvokeAsync(StateHasChanged);
        }
        // The customers' filter builder's Apply: the page's own customer handler (it only logged: the filter stayed empty).
        private Task RefreshFilterAsync(CriteriaOperator criteria) => OnCustomerFilterChanged(criteria);

        private async Task ReportOperationAsync(string operation, List<string> keys, int eventId)
        {
            if (keys == null || keys.Count == 0) await ActivateOperationAsync(null, operation, eventId);
            else await RunOperationAsync(operation, keys, eventId);
        }

        private async Task ActivateLicenseAsync(string activationKey)
        {
            await ReloadLicenseRecordAsync(activationKey, 1050, nameof(ActivateLicenseAsync));
        }

        // Who the user is: the user's key is the profile's user id.
        private Task<string> ResolveUserKeyAsync() => Task.FromResult(userId ?? string.Empty);

        private async Task ReloadAffiliateAsync(string userKey, bool refresh)
        {
            string affiliateId = await GetAffiliateIDAsync();
            LogEvent(nameof(QlmPortal), 1042, QlmPortalApp.EventType.Information, nameof(ReloadAffiliateAsync), userKey, $"Affiliate: {affiliateId}, refresh: {refresh}");
            if (refresh) await InvokeAsync(StateHasChanged);
        }

        // The gate before the licence check: the client's address must be one the server allows.
        private Task<bool> CheckAccessAsync() => IsClientIpAllowedAsync();

        private Task<string> ReadRequestPathAsync() => Task.FromResult(HttpContextAccessor?.HttpContext?.Request?.Query["filter"].ToString() ?? string.Empty);

        private Task<int> CountRecordsAsync() => LicenseService.GetTotalCountAsync();

        /// <summary>The WHERE clause of the licence query: the saved query's filter (LicenseDateFilter is the user's id).</summary>
        private Task<string> FormatDateForSearchAsync(string sqlDateFormat, bool includeQuery)
        {
            var parts = new List<string>();
            if (includeQuery && GetPortalApp().CurrentQuery != null)
            {
                string sql = GetQuerySql(GetPortalApp().CurrentQuery.Name);
                if (!string.IsNullOrWhiteSpace(sql)) parts.Add("(" + sql + ")");
            }
            return Task.FromResult(string.Join(" AND ", parts));
        }

        // Layouts, kept in the browser's localStorage under their name.
        private async Task StoreLayoutAsync(string key, object value)
        {
            try
            {
                string text = value as string ?? System.Text.Json.JsonSerializer.Serialize(value);
                await JS.InvokeVoidAsync("localStorage.setItem", key, text);
            }
            catch (Exception ex)
            {
                LogEvent(nameof(QlmPortal), 1043, QlmPortalApp.EventType.Warning, nameof(StoreLayoutAsync), key, ex.Message);
            }
        }

        // A failure goes to its caller, ReloadLayout, which shows it in the error popup (it was only logged here).
        private async Task LoadLayoutAsync(string key)
        {
            string json = await JS.InvokeAsync<string>("localStorage.getItem", key);
            if (!string.IsNullOrEmpty(json) && grid != null)
                grid.LoadLayout(System.Text.Json.JsonSerializer.Deserialize<GridPersistentLayout>(json));
        }

        private Task SaveLayoutJsonAsync(string json) => StoreLayoutAsync("PortalGridLayout", json);
        private Task SaveLayoutAsync() => StoreLayoutAsync("PortalGridLayout", grid?.SaveLayout());
        private Task OnGridPersistentLayoutAsync(GridPersistentLayoutEventArgs e) => StoreLayoutAsync("PortalGridLayout", e.Layout);
        private Task SaveGridLayoutAsync(GridPersistentLayoutEventArgs e) => StoreLayoutAsync("CustomerGridLayout", e.Layout);
        private Task SaveGridStateAsync(string scope, string state) => StoreLayoutAsync(scope, state);
        // The licence detail rows' layout goes to the user's profile (ClientLayoutLicenseDetails, as JSON), where
        // LoadUserSettingsAsync reads it for ApplyPersistedLayout: one layout for every licence, as that reader has it.
        private async Task ApplyPersistedLayoutAsync(GridPersistentLayoutEventArgs e, string activationKey)
        {
            try
            {
                if (string.IsNullOrEmpty(LicenseDateFilter) || e.Layout == null) return;
                LicenseSortOrder = System.Text.Json.JsonSerializer.Serialize(e.Layout);
                using var scope = ServiceScopeFactory.CreateScope();
                var db = scope.ServiceProvider.GetRequiredService<QlmServerHelper.Data.ApplicationDbContext>();
                var profile = await Microsoft.EntityFrameworkCore.EntityFrameworkQueryableExtensions.FirstOrDefaultAsync(db.QlmProfiles, p => p.UserId == LicenseDateFilter);
                if (profile == null)
                    await db.QlmProfiles.AddAsync(profile = new QlmServerHelper.Data.QlmProfile { UserId = LicenseDateFilter });
                profile.ClientLayoutLicenseDetails = LicenseSortOrder;
                profile.LastModified = DateTime.UtcNow;
                await db.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                LogEvent(nameof(QlmPortal), 1043, QlmPortalApp.EventType.Warning, nameof(ApplyPersistedLayoutAsync), activationKey, ex.Message);
            }
        }

        private Task HandleTaskCompleted(Task previous) => InvokeAsync(StateHasChanged);

        /// <summary>The activation log rows of a key, asked of the licence server.</summary>
        private System.Collections.ArrayList GetAllKeyServerRecords(string activationKey, QlmLicenseLib.QlmLicense license, string webServiceUrl)
        {
            var records = new System.Collections.ArrayList();
            string xml = string.Empty;
            license.GetActivationLog(webServiceUrl, activationKey, ref xml, out string response);
            LogEvent(nameof(QlmPortal), 1045, QlmPortalApp.EventType.Information, nameof(GetAllKeyServerRecords), "", response);
            if (string.IsNullOrEmpty(xml)) return records;
            using var ds = new DataSet();
            ds.ReadXml(new System.IO.StringReader(xml));
            if (ds.Tables.Count > 0)
                foreach (DataRow row in ds.Tables[0].Rows) records.Add(new ActivationLog(row));
            return records;
        }

        /// <summary>The initials shown in the user's avatar.</summary>
        private string GetAvatarText()
        {
            string name = GetCurrentUserName() ?? string.Empty;
            return string.Concat(name.Split(new[] { ' ', '.', '@' }, StringSplitOptions.RemoveEmptyEntries).Take(2).Select(p => char.ToUpperInvariant(p[0])));
        }

        /// <summary>Sets the user interface culture through the culture controller (its cookie), then reloads.</summary>
        private void ChangeLanguage(string language)
        {
            if (string.IsNullOrEmpty(language)) return;
            string redirect = Uri.EscapeDataString(new Uri(Nav.Uri).PathAndQuery);
            Nav.NavigateTo($"Culture/Set?culture={Uri.EscapeDataString(language)}&redirectUri={redirect}", true);
        }

        /// <summary>The two highest ids per server that the activations chart keeps.</summary>
        public partial class ChartDataPoint
        {
            public int MaxInstallId { get; set; }
            public int MaxLicenseId { get; set; }
        }

        /// <summary>The holder of the render fragments that the pieces share.</summary>
        private sealed class DelegateCache
        {
            public static readonly DelegateCache Instance = new DelegateCache();
            public static RenderFragment ChartTooltipFragment01;
            public static RenderFragment ChartTooltipFragment02;

            // The grids' summaries: the page's own count items (texts stood here, no count reached the grids).
            public void BuildEmailSummary(RenderTreeBuilder b) => BuildCountSummary("Email")(b);
            public void BuildEmailCountSummary(RenderTreeBuilder b) => BuildCountSummary("Email")(b);
            public void RenderSummaryItem(RenderTreeBuilder b) => QlmPortal.RenderSummaryItem(b);
            public void BuildActivationKeySummary(RenderTreeBuilder b) => BuildCountSummary("ActivationKey")(b);
        }

        /// <summary>Runs the audit procedures that the page's operations log through, with named parameters.</summary>
        private sealed class QlmDataExecutor
        {
            public sealed class Result { public string r; public string e; }

            public Task<DataSet> QlmDataExec(string source, string procedure, string debug, string[] values)
                => Task.FromResult(Run(procedure, null, values, out _));

            public Task<Result> QlmDataExec(string source, string procedure, string[] names, string[] values, string DebugSql = null)
            {
                Run(procedure, names, values, out string error);
                return Task.FromResult(new Result { r = error == null ? "OK" : "ERROR", e = error });
            }

            public Task<Result> QlmDataExec(string source, string procedure, string debug, string[] names, string[] values, string[] names2, string[] values2, string DebugSql = null)
            {
                Run(procedure, names.Concat(names2).ToArray(), values.Concat(values2).ToArray(), out string error);
                return Task.FromResult(new Result { r = error == null ? "OK" : "ERROR", e = error });
            }

            private static DataSet Run(string procedure, string[] names, string[] values, out string error)
            {
                error = null;
                var ds = new DataSet();
                try
                {
                    var app = QlmPortal.GetOrCreateApp();
                    using var conn = new Microsoft.Data.SqlClient.SqlConnection(app.connectionString);
                    using var cmd = new Microsoft.Data.SqlClient.SqlCommand(procedure, conn) { CommandType = CommandType.StoredProcedure };
                    for (int i = 0; i < (values?.Length ?? 0); i++)
                        cmd.Parameters.AddWithValue("@" + (names != null && i < names.Length ? names[i] : "p" + i), values[i] ?? string.Empty);
                    using var adapter = new Microsoft.Data.SqlClient.SqlDataAdapter(cmd);
                    adapter.Fill(ds);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                return ds;
            }
        }
    }
}

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        /// <summary>The event ids of the page's own log lines (QlmPortal.56).</summary>
        private static class ResultDataMgr
        {
            public enum ErrorCode
            {
                CloseNewInvoiceDialog = 1060, QlmAdminPortal, OrganizationsLayoutChanged, PageSizeChanged, ShowSuccessMessage,
                ReloadLayoutStart, ReloadLayoutEnd, ReloadLayoutError
            }
        }

        /// <summary>The portal's settings the filter description reads: the longest criteria text shown whole.</summary>
        private static class QlmSettings
        {
            public const int OptionSizeLevel1 = 100;
        }

        /// <summary>Texts the page looks up by key (no resource file of the part is in the repository: the key is the text).</summary>
        private static readonly ResourceTexts QlmPortalLocalizer = new ResourceTexts();

        // Called by the customer deletion alone: the page's own ModifyCustomerSelection then drops the deleted customers
        // from the customers grid and its selection (the grid kept them, selected).
        private async Task ReportOperationAsync(string operation, List<string> keys, string eventName)
        {
            LogEvent(nameof(QlmPortal), 1047, QlmPortalApp.EventType.Information, eventName, "", operation);
            await ReportOperationAsync(operation, keys, 1047);
            await ModifyCustomerSelection(1047, "delete", keys);
        }
    }
}

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        /// <summary>The audit record of a log-off from the landing page (QlmPortal.14), under the server's stored id.</summary>
        private enum AuditTrailFunction { SYSTEM_LOGOFF = (int)QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.Portal_Authentication_Logout }

        private static class EntityType
        {
            public const string SYSTEM = "SYSTEM";
        }
    }

    /// <summary>The descriptions of a licence and a customer that the page's audit records name (QlmPortal.49).</summary>
    internal static class AuditTrailDescriptions
    {
        public static string GetLicenseDetailsString(this QlmServerUtils.QlmAuditTrailMgr mgr, string activationKey) => "ActivationKey: " + activationKey;
        public static string GetCustomerDetailsString(this QlmServerUtils.QlmAuditTrailMgr mgr, string email) => "Customer: " + email;
    }
}
