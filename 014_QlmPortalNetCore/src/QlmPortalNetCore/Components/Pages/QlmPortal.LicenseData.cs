/*
 * Loads license rows for the portal grid and builds a per-product install chart, as two methods of
 * the QlmPortal component that share its fields. LoadLicenseDataAsync raises IsActivationPending
 * and re-renders before querying, then picks one of two search queries depending on whether
 * CustomerCity is set. UpdateChartData pulls install rows through QlmAnalytics, tallies them by
 * product, keeps the six largest and folds the rest into a catch-all entry. Any failed check or
 * exception in the chart step leaves ChartRenewalsByMonth as an empty list rather than stale data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using QlmPortalNetCore;
using QlmPortalNetCore.Services;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        private async Task LoadLicenseDataAsync()
        {
            // Clears the detail selection and shows the pending state before any await, so the UI
            // renders the busy state while the queries run.
            _selectedActivationLogInDetail = null;
            IsActivationPending = true;
            StateHasChanged();

            try
            {
                if (!String.IsNullOrEmpty(CustomerCity))
                {
                    // The boolean passed to FormatDateForSearchAsync is false on this branch and
                    // true on the other, so the two branches run differently built queries.
                    var query = await FormatDateForSearchAsync(GetPortalApp().SqlDateFormat, false);

                    // The count and the row query run as separate calls, and their results are
                    // compared below to detect a query that returns nothing.
                    var count = await LicenseService.ExecuteCountAsync(query);
                    var data = await LicenseService.ExecuteQueryAsync(query);

                    // Retry without SQL comments when the count found rows but the query returned none
                    if (count > 0 && data.Count == 0)
                    {
                        var fallbackQuery = RemoveSqlComments(query);
                        data = await LicenseService.ExecuteQueryAsync(fallbackQuery);
                    }
                    // On this branch LicenseEditorState is left as it was; only the other branch
                    // writes the total.
                    LicenseData = data;
                }
                else
                {
                    var query = await FormatDateForSearchAsync(GetPortalApp().SqlDateFormat, true);
                    var data = await LicenseService.ExecuteQueryAsync(query);
                    LicenseData = data;
                    LicenseEditorState = $"Total Licenses Loaded: {LicenseData.Count}";
                }

                // PopulateEnabledFeatures and the debug log run only when at least one row was
                // loaded, so an empty or null result leaves the feature state untouched.
                if (LicenseData != null && LicenseData.Count > 0)
                {
                    PopulateEnabledFeatures(LicenseData);
                    LogEvent("QlmPortal.razor.cs:OnAfterRenderAsync", 338, QlmPortalApp.EventType.Debug, ResourceStrings.GetString(72641), "", $"Loaded {LicenseData.Count} licenses");
                }
            }
            finally
            {
                // Runs even when a query throws, so the pending flag never stays stuck on; the
                // exception itself still reaches the caller.
                IsActivationPending = false;
                StateHasChanged();
            }
        }

        private async Task UpdateChartData()
        {
            try
            {
                var installs_fileNameSaveAs = BuildDateFilter(ResourceStrings.GetString(115231), true, true);
                var installFiles = new QlmLicenseLib.QlmAnalytics(GetPortalApp().License);
                // GetInstalls also reports, through the out value, which license manager it used,
                // and that value is appended to the error log when no rows come back.
                var installsDataSet = installFiles.GetInstalls(installs_fileNameSaveAs, out string licenseManagerUsed);

                if (installsDataSet == null || installsDataSet.Tables.Count == 0 || installsDataSet.Tables[0].Rows.Count == 0)
                {
                    ChartRenewalsByMonth = new List<ChartDataPoint>();
                    LogEvent(ResourceStrings.GetString(115278), 862, QlmPortalApp.EventType.Error, ResourceStrings.GetString(115598), "", ResourceStrings.GetString(115683) + licenseManagerUsed);
                    return;
                }

                // Process install data
                var installTable = installsDataSet.Tables[0];
                var productCounts = new Dictionary<string, int>();

                // The product column is checked once before the loop, because indexing a missing
                // column inside the loop would throw for every row.
                if (!installTable.Columns.Contains(ResourceStrings.GetString(115655)))
                {
                    ChartRenewalsByMonth = new List<ChartDataPoint>();
                    LogEvent(ResourceStrings.GetString(115278), 863, QlmPortalApp.EventType.Error, ResourceStrings.GetString(115598), "", ResourceStrings.GetString(115488));
                    return;
                }

                // Count installs by product name
                foreach (DataRow row in installTable.Rows)
                {
                    string productName = row[ResourceStrings.GetString(115655)]?.ToString();
                    if (string.IsNullOrWhiteSpace(productName))
                    {
                        // Blank or whitespace product names are counted under the catch-all label,
                        // and other names are trimmed, so " A" and "A" share one count; keys stay
                        // case-sensitive.
                        productName = ResourceStrings.GetString(115561);
                    }
                    else
                    {
                        productName = productName.Trim();
                    }

                    if (productCounts.ContainsKey(productName))
                    {
                        productCounts[productName]++;
                    }
                    else
                    {
                        productCounts[productName] = 1;
                    }
                }

                if (productCounts.Count == 0)
                {
                    ChartRenewalsByMonth = new List<ChartDataPoint>();
                    LogEvent(ResourceStrings.GetString(115278), 864, QlmPortalApp.EventType.Error, ResourceStrings.GetString(115598), "", ResourceStrings.GetString(115528));
                    return;
                }

                // Sort by count descending and take top products
                var sortedProducts = productCounts.OrderByDescending(d => d.Value).ToList();
                // Example with counts 10, 9, 8, 7, 6, 5, 3, 2: the first six become separate
                // entries and 3 + 2 = 5 goes to othersTotal.
                int topCount = 6;
                var chartSeries = new Dictionary<string, int>();
                int othersTotal = 0;

                for (int i = 0; i < sortedProducts.Count; i++)
                {
                    if (i < topCount)
                    {
                        chartSeries[sortedProducts[i].Key] = sortedProducts[i].Value;
                    }
                    else
                    {
                        // Remaining products, the catch-all category included, are summed together
                        othersTotal += sortedProducts[i].Value;
                    }
                }

                // Add the remaining products to the catch-all category
                var catchAllKey = chartSeries.Keys.FirstOrDefault(k => k.Equals(ResourceStrings.GetString(115561), StringComparison.OrdinalIgnoreCase));
                // The catch-all label is matched case-insensitively among the top six; if it is
                // there the overflow is added to it, otherwise a new catch-all entry holding the
                // overflow is created.
                if (catchAllKey != null && othersTotal > 0)
                {
                    chartSeries[catchAllKey] += othersTotal;
                }
                else if (othersTotal > 0)
                {
                    chartSeries[ResourceStrings.GetString(115561)] = othersTotal;
                }

                ChartRenewalsByMonth = BuildChartData(chartSeries);

                // Calculate percentages
                int totalInstalls = ChartRenewalsByMonth.Sum(d => d.Value);
                if (totalInstalls > 0)
                {
                    foreach (var item in ChartRenewalsByMonth)
                    {
                        // PercentValue is a fraction, not a percentage: values 30 and 10 give 0.75
                        // and 0.25.
                        item.PercentValue = (double)item.Value / totalInstalls;
                    }
                }

                LogEvent(ResourceStrings.GetString(115278), 865, QlmPortalApp.EventType.Debug, ResourceStrings.GetString(115598), "", ResourceStrings.GetString(115755) + ChartRenewalsByMonth.Count + ResourceStrings.GetString(115720));
            }
            catch (Exception ex)
            {
                // Any exception in the steps above is logged as a warning and the chart is reset
                // to empty, so the method does not throw to its caller.
                LogEvent(ResourceStrings.GetString(115278), 866, QlmPortalApp.EventType.Warning, ResourceStrings.GetString(115598), "", ResourceStrings.GetString(115776) + ex.Message);
                ChartRenewalsByMonth = new List<ChartDataPoint>();
            }

            // The method has no other awaits, so all its work runs synchronously before the
            // returned task completes.
            await Task.CompletedTask;
        }
    }
}
