/*
 * Code-behind for the portal page's dashboard and startup work: it loads dashboard counts from the
 * portal app's license object, counts matching records through LicenseService, refreshes
 * configuration before preparing the database, and restores two grid layouts from stored JSON.
 * Each method logs its outcome through LogEvent, with messages and event ids taken from
 * ResourceStrings and BlobArrayReader. All but LoadActivationAttemptsAsync catch and log their own
 * exceptions instead of passing them to the caller.
 */
using DevExpress.Blazor;
using QlmLicenseLib;
using QlmPortalNetCore;
using QlmServerUtils;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        /// <summary>
        /// Load the dashboard totals for the current date filter
        /// </summary>
        protected async Task GetDashboardInformationAsync()
        {
            try
            {
                var dateFilter = BuildDateFilter(ResourceStrings.GetString(71611), false, true);
                // The return value of TryGetAffiliateId is not checked, so affiliateId holds
                // whatever the out parameter receives.
                string affiliateId = string.Empty;
                TryGetAffiliateId(out affiliateId);
                // The day count comes from DefaultFilter, while the date filter text above is
                // built separately; both go into the same query.
                int days = GetDateRangeDays(DefaultFilter);
                var dashboardInfo = GetPortalApp().License.GetDashboardInfoEx2(string.Empty, -1, days, dateFilter, affiliateId);
                if (dashboardInfo != null)
                {
                    // Each dashboard field lands in the property on the left, so TotalOrders goes
                    // to TotalRecords, TotalCustomers to FilteredRecords, TodaysOrders to
                    // PageIndex, and so on; go by the right-hand side when tracing values.
                    TotalRecords = dashboardInfo.TotalOrders;
                    FilteredRecords = dashboardInfo.TotalCustomers;
                    PageIndex = dashboardInfo.TodaysOrders;
                    ExpiredCount = dashboardInfo.YesterdaysOrders;
                    TrialCount = dashboardInfo.UpcomingRenewals;
                    LogEvent(ResourceStrings.GetString(71668), BlobArrayReader.GetInt32(918), QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(71618), "",
                        $"{ResourceStrings.GetString(71633)}{TotalRecords}{ResourceStrings.GetString(71472)}{FilteredRecords}{ResourceStrings.GetString(71426)}{PageIndex}{ResourceStrings.GetString(71446)}{ExpiredCount}{ResourceStrings.GetString(68030)}{TrialCount}");
                }
                else
                {
                    // A null result is logged as a warning and leaves the five properties at their
                    // previous values.
                    LogEvent(ResourceStrings.GetString(71668), BlobArrayReader.GetInt32(919), QlmServerUtils.QlmApp.EventType.Warning, ResourceStrings.GetString(71618), "", ResourceStrings.GetString(68059));
                }
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(71668), BlobArrayReader.GetInt32(920), QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(71618), "", ResourceStrings.GetString(67867) + ex.Message);
            }
            // The body has no other await, so the method runs to completion synchronously and
            // returns an already-finished task.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Count the records that match the current search
        /// </summary>
        private async Task LoadActivationAttemptsAsync()
        {
            try
            {
                // The two branches differ only in the flag passed to FormatDateForSearchAsync:
                // true when CustomerCity is null or empty, false otherwise.
                if (string.IsNullOrEmpty(CustomerCity))
                {
                    var msg = await FormatDateForSearchAsync(GetPortalApp().SqlDateFormat, true);
                    ActivationAttempts = await LicenseService.ExecuteCountAsync(msg);
                }
                else
                {
                    var msg = await FormatDateForSearchAsync(GetPortalApp().SqlDateFormat, false);
                    ActivationAttempts = await LicenseService.ExecuteCountAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(68320), BlobArrayReader.GetInt32(371), QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(68297), "", ResourceStrings.GetString(68760) + ex.Message);
                // Unlike the other methods here, the error is rethrown after logging, so callers
                // must handle it.
                throw;
            }
        }

        /// <summary>
        /// Refresh the configuration and prepare the database
        /// </summary>
        private async Task InitializePortalAsync()
        {
            try
            {
                LogEvent(ResourceStrings.GetString(69168), BlobArrayReader.GetInt32(921), QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(69230), "", ResourceStrings.GetString(66371));
                // The database is initialized only after the configuration refresh completes; if
                // the refresh throws, InitializeDatabaseAsync is skipped and the error is only
                // logged.
                await RefreshConfigAsync();
                await InitializeDatabaseAsync();
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(69168), BlobArrayReader.GetInt32(922), QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(69230), "", ResourceStrings.GetString(66598) + ex.Message);
            }
        }

        /// <summary>
        /// Apply updated grid layout configuration to the dashboard 
        /// </summary>
        protected async Task ApplyGridConfigurationAsync()
        {
            try
            {
                // The auth state is refreshed before any sizes or layouts are applied.
                await RefreshAuthStateAsync();
                int pageSize = GetPageSize();
                CurrentPageSize = pageSize;
                // With a page size of 20, both properties become 20, but CurrentCustomerPageSize
                // is replaced by CustomerViewPageSize if the layout below loads.
                CurrentCustomerPageSize = pageSize;
                LogEvent(ResourceStrings.GetString(66820), BlobArrayReader.GetInt32(923), QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(66845), "", $"{ResourceStrings.GetString(66899)}{pageSize}");
                // The log records only the lengths of the two layout strings (0 when null), not
                // their contents.
                LogEvent(ResourceStrings.GetString(66820), BlobArrayReader.GetInt32(924), QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(66845), "",
                    $"{ResourceStrings.GetString(67253)}{LicenseDateFilter ?? ResourceStrings.GetString(79900)}{ResourceStrings.GetString(79942)}{DefaultLayoutPath?.Length ?? 0}{ResourceStrings.GetString(79955)}{ExportFormat?.Length ?? 0}{ResourceStrings.GetString(80259)}");

                if (grid2 != null && !string.IsNullOrEmpty(DefaultLayoutPath))
                {
                    // Leading whitespace is removed so that text such as "  " followed by JSON
                    // still passes the first-character check.
                    var trimmed = DefaultLayoutPath.TrimStart();
                    // Deserialization is attempted only when the text starts with one of the two
                    // characters read from BlobArrayReader; other text is silently ignored.
                    if (trimmed != null && (trimmed.StartsWith((char)BlobArrayReader.GetInt32(644)) || trimmed.StartsWith((char)BlobArrayReader.GetInt32(745))))
                    {
                        try
                        {
                            var savedLayout = System.Text.Json.JsonSerializer.Deserialize<DevExpress.Blazor.GridPersistentLayout>(DefaultLayoutPath);
                            if (savedLayout != null)
                            {
                                // The assignment goes through InvokeAsync so the component's state
                                // changes on its own dispatcher.
                                await InvokeAsync(() =>
                                {
                                    GridPersistentLayout = savedLayout;
                                    CurrentCustomerPageSize = CustomerViewPageSize;
                                });
                            }
                        }
                        catch (System.Text.Json.JsonException ex)
                        {
                            // The JsonException is caught here, so a bad first layout still lets
                            // the second layout be tried.
                            LogEvent(ResourceStrings.GetString(66820), BlobArrayReader.GetInt32(925), QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(66845), "", ResourceStrings.GetString(78079) + ex.Message);
                        }
                    }
                }
                // This repeats the steps above for the grid field and ExportFormat, storing the
                // result in CompanyUsersPersistentLayout and setting CustomerUsersPageSize.
                if (grid != null && !string.IsNullOrEmpty(ExportFormat))
                {
                    var trimmed = ExportFormat.TrimStart();
                    if (trimmed != null && (trimmed.StartsWith((char)BlobArrayReader.GetInt32(644)) || trimmed.StartsWith((char)BlobArrayReader.GetInt32(745))))
                    {
                        try
                        {
                            var savedLayout = System.Text.Json.JsonSerializer.Deserialize<DevExpress.Blazor.GridPersistentLayout>(ExportFormat);
                            if (savedLayout != null)
                            {
                                await InvokeAsync(() =>
                                {
                                    CompanyUsersPersistentLayout = savedLayout;
                                    CustomerUsersPageSize = CustomerUserListPageSize;
                                });
                            }
                        }
                        catch (System.Text.Json.JsonException ex)
                        {
                            LogEvent(ResourceStrings.GetString(66820), BlobArrayReader.GetInt32(926), QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(66845), "", ResourceStrings.GetString(77829) + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including one from RefreshAuthStateAsync, ends the method
                // here, and any layout steps not yet reached are skipped.
                LogEvent(ResourceStrings.GetString(66820), BlobArrayReader.GetInt32(924), QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(66845), "", ResourceStrings.GetString(78230) + ex.Message);
            }
        }
    }
}
