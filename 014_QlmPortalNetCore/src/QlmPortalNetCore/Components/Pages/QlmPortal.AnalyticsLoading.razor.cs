/*
 * Loads the analytics chart and the per-tab record sets for the portal component.
 * LoadTabIfNeededAsync acts only in phase 2 for users who can view analytics, and it compares
 * IsLoading and the ActivationCache entry for SelectedYear against the current state to decide
 * whether RunPendingOperationAsync must run. GetRecordsAsync loads server properties and shared
 * data, runs one loader chosen by SelectedYear, and saves a snapshot before setting IsLoading.
 * GetAnalyticsDataAsync reduces install rows to one chart point per server, and GoToLastPageAsync
 * moves ActivationSlotsUsed to the final page and re-runs AuthenticateAsync.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QlmLicenseLib;

namespace QlmPortalNetCore.Components.Pages
{
    /// <summary>
    /// QlmPortal Blazor component - code-behind.
    /// Displays analytics, installs, activations, and license management.
    /// </summary>
    public partial class QlmPortal : global::Microsoft.AspNetCore.Components.ComponentBase, global::System.IAsyncDisposable

    {
        /// <summary>
        /// Returns without loading for any phase other than 2, or when CanViewAnalytics is false.
        /// </summary>
        private async global::System.Threading.Tasks.Task LoadTabIfNeededAsync(int phase)
        {
            if (phase != 2 || !CanViewAnalytics)
                return;

            // Reload when nothing is loaded yet or the cached snapshot no longer matches
            bool needsLoad = !IsLoading;
            if (IsLoading)
            {
                if (ActivationCache.TryGetValue(SelectedYear, out var entry))
                {
                    // String != compares values, so the snapshot is stale when either the models
                    // text or the stored InstallationDate differs from the current DefaultFilter.
                    if (entry.LicenseModels != GetSortedModelsText() || entry.InstallationDate != DefaultFilter)
                        needsLoad = true;
                }
                else
                {
                    // A missing cache entry for SelectedYear forces a load even though IsLoading
                    // is already set.
                    needsLoad = true;
                }
            }

            if (needsLoad)
                await RunPendingOperationAsync();
        }

        private async global::System.Threading.Tasks.Task GoToLastPageAsync()
        {
            int lastPage = TotalPages - 1;
            // TotalPages of 0 gives lastPage -1, so nothing happens. For example, with TotalPages
            // 5, lastPage is 4, and AuthenticateAsync runs only if ActivationSlotsUsed was not
            // already 4.
            if (ActivationSlotsUsed == lastPage || lastPage < 0)
                return;

            ActivationSlotsUsed = lastPage;
            await AuthenticateAsync();
        }

        private async global::System.Threading.Tasks.Task GetAnalyticsDataAsync()
        {
            try
            {
                string filter = BuildDateFilter(global::ResourceStrings.GetString(107977), true, true);

                QlmAnalytics analytics = new QlmAnalytics(GetPortalApp().License);

                string errMsg = string.Empty;
                // errMsg is read only by the warning log below when no rows come back.
                DataSet? analyticsData = analytics.GetInstalls(filter, out errMsg);

                // A null DataSet, no tables or an empty first table each clear the chart, so
                // earlier results are not left on screen.
                if (analyticsData == null || analyticsData.Tables.Count == 0 || analyticsData.Tables[0].Rows.Count == 0)
                {
                    ChartActivationsByDay = [];
                    LogEvent("GetAnalyticsDataAsync()", global::BlobArrayReader.GetInt32(847), QlmPortalApp.EventType.Warning,
                        "QlmPortal", "", "No install data returned: " + errMsg);
                    return;
                }

                // Parse install data and aggregate per server
                DataView dv = analyticsData.Tables[0].DefaultView;
                // RowFilter only limits the rows the loop below enumerates; the underlying table
                // keeps all its rows.
                dv.RowFilter = BuildFieldCondition(global::ResourceStrings.GetString(121658), global::ResourceStrings.GetString(121613));

                var serverMap = new Dictionary<string, (int MaxInstallId, int MaxLicenseId)>();
                foreach (DataRowView drv in dv)
                {
                    DataRow row = drv.Row;
                    // The fallback applies only when ToString returns null; a DBNull cell gives an
                    // empty string and groups under that key.
                    string server = row[global::ResourceStrings.GetString(121616)]?.ToString() ?? global::ResourceStrings.GetString(121714);
                    // A missing column or a DBNull cell gives 0. A value Convert.ToInt32 cannot
                    // parse throws, and the catch below then clears the chart.
                    int installId = row.Table.Columns.Contains(global::ResourceStrings.GetString(119520))
                        && row[global::ResourceStrings.GetString(119520)] != DBNull.Value
                        ? Convert.ToInt32(row[global::ResourceStrings.GetString(119520)]) : 0;
                    int licenseId = row.Table.Columns.Contains(global::ResourceStrings.GetString(119506))
                        && row[global::ResourceStrings.GetString(119506)] != DBNull.Value
                        ? Convert.ToInt32(row[global::ResourceStrings.GetString(119506)]) : 0;

                    // Install and license maxima are tracked separately, so they can come from
                    // different rows. For example, rows (A,5,2) and (A,3,9) give A = (5,9).
                    if (serverMap.ContainsKey(server))
                    {
                        var existing = serverMap[server];
                        serverMap[server] = (Math.Max(existing.MaxInstallId, installId), Math.Max(existing.MaxLicenseId, licenseId));
                    }
                    else
                    {
                        serverMap[server] = (installId, licenseId);
                    }
                }

                // Produces one point per distinct server, in the dictionary's enumeration order.
                ChartActivationsByDay = serverMap.Select(s => new ChartDataPoint
                {
                    Label = s.Key,
                    MaxInstallId = s.Value.MaxInstallId,
                    MaxLicenseId = s.Value.MaxLicenseId,
                }).ToList();

                LogEvent("GetAnalyticsDataAsync()", global::BlobArrayReader.GetInt32(848), QlmPortalApp.EventType.Debug,
                    "QlmPortal", "", $"Analytics: {ChartActivationsByDay.Count} servers.");
            }
            catch (Exception ex)
            {
                LogEvent("GetAnalyticsDataAsync()", global::BlobArrayReader.GetInt32(850), QlmPortalApp.EventType.Exception,
                    "QlmPortal", "", $"Exception: {ex.Message}");
                // Any failure leaves an empty chart rather than a partial one.
                ChartActivationsByDay = [];
            }

            await global::System.Threading.Tasks.Task.CompletedTask;
        }

        private async global::System.Threading.Tasks.Task GetRecordsAsync()
        {
            // Setting the flag and re-rendering before the first await lets the busy state show
            // while the loads run.
            IsActivationPending = true;
            StateHasChanged();
            try
            {
                // Server properties and LoadDataAsync3 run before every tab loader, so each loader
                // sees them.
                LoadServerProperties();
                await LoadDataAsync3();

                // Values outside 0–6 run no loader and save no snapshot, yet IsLoading is still
                // set below.
                switch (SelectedYear)
                {
                    case 0:
                        await PersistTabAsync();
                        SaveTabSnapshot(SelectedYear);
                        break;
                    case 1:
                        await ConfirmAsync();
                        SaveTabSnapshot(SelectedYear);
                        break;
                    case 2:
                        await CheckLicenseAsync();
                        SaveTabSnapshot(SelectedYear);
                        break;
                    case 3:
                        await ApplyFilterAsync();
                        SaveTabSnapshot(SelectedYear);
                        break;
                    case 4:
                        await SyncPagesAsync();
                        SaveTabSnapshot(SelectedYear);
                        break;
                    case 5:
                        await SaveCustomerAsync();
                        SaveTabSnapshot(SelectedYear);
                        break;
                    case 6:
                        await RefreshDataAsync();
                        SaveTabSnapshot(SelectedYear);
                        break;
                }

                // Set only after the loaders succeed. On an exception IsLoading keeps its previous
                // value, so LoadTabIfNeededAsync still treats an unloaded tab as needing a load.
                IsLoading = true;
                LogEvent("GetRecordsAsync()", global::BlobArrayReader.GetInt32(695), QlmPortalApp.EventType.Debug,
                    "QlmPortal", "", "CLIENT REQUEST [APP SESSION]; Has Item (prd_owners) = " + string.Join(", ", AvailableColumns) + "; _CacheWarningDate = " + DefaultFilter);
            }
            catch (Exception ex)
            {
                LogEvent("GetRecordsAsync()", global::BlobArrayReader.GetInt32(851), QlmPortalApp.EventType.Exception,
                    "QlmPortal", "", "Unable to retrieve records: " + ex.Message);
                ErrorMessage = "Unable to retrieve records: " + ex.Message;
                ShowErrorPopup = true;
            }
            finally
            {
                // Runs on both success and failure, so the busy state always clears.
                IsActivationPending = false;
                StateHasChanged();
            }
        }
    }
}
