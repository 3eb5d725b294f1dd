/*
 * Builds two chart datasets for the portal page from install records, which a QlmAnalytics query
 * returns under a date filter, and wraps a customer reload with logging. Each loader fetches the
 * installs table and reduces it to label-to-count pairs. BuildChartData turns the pairs into
 * ChartDataPoint lists, and each point's PercentValue is then set to its share of the summed
 * values. The status loader fills ChartCustomersByType and the usage loader fills
 * ChartDataFiltered. On missing data or any exception, each loader sets its list to empty and logs
 * an event instead of throwing. Both loaders do their work synchronously and only await a
 * completed task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using QlmLicenseLib;
using static QlmPortalNetCore.QlmPortalApp;
using Microsoft.AspNetCore.Components;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        
        /// <summary>
        /// Sorts installs into valid (IsRevoked matches "False"), revoked (matches "True") and
        /// expired, where expired is every remaining row that fits neither condition. Example: 10
        /// rows with 6 false and 3 true give 6, 3 and 1.
        /// </summary>
        private async Task LoadChartLicenseStatus() 
        { 
            try 
            { 
                string lsLicCode = BuildDateFilter("LicCode", true, true); 
                QlmAnalytics loAnalytics = new QlmAnalytics(GetPortalApp().License); 
                DataSet loDataSet = loAnalytics.GetInstalls(lsLicCode, out var lsError); 
                int lnValid = 0; 
                int lnRevoked = 0;
                int lnExpired = 0; 
                if (loDataSet != null && loDataSet.Tables.Count > 0 && loDataSet.Tables[0].Rows.Count > 0) 
                { 
                    DataView loView = loDataSet.Tables[0].DefaultView; 
                    // The default view is shared by the table, so the filter is cleared first;
                    // lnAll then counts every row, whatever filter the view already held.
                    loView.RowFilter = null; 
                    int lnAll = loView.Count; 
                    loView.RowFilter = BuildFieldCondition("IsRevoked", "False"); 
                    lnValid = loView.Count; 
                    loView.RowFilter = BuildFieldCondition("IsRevoked", "True"); 
                    lnRevoked = loView.Count; 
                    lnExpired = lnAll - lnValid - lnRevoked; 
                } 
                // A null or empty DataSet leaves all three counts at zero, so this one check
                // covers it, and the lsError text from the query goes into the warning.
                int lnTotal = lnValid + lnRevoked + lnExpired; 
                if (lnTotal == 0) 
                { 
                    ChartCustomersByType = new List<ChartDataPoint>(); 
                    LogEvent("License Analytics", 901, EventType.Warning, "Load data", "", "No license status data: " + lsError); 
                    return; 
                } 
                Dictionary<string, int> loRawData = new Dictionary<string, int>() { { "Valid", lnValid }, { "Revoked", lnRevoked }, { "Expired", lnExpired } }; 
                ChartCustomersByType = BuildChartData(loRawData); 
                // Shares are computed from the sum of the points BuildChartData returned, so they
                // add up to one over the plotted points. The guard stops a division by zero.
                // Example: 6, 3 and 1 give 0.6, 0.3 and 0.1.
                int lnDenominator = ChartCustomersByType.Sum(p => p.Value); 
                if (lnDenominator > 0) 
                { 
                    foreach (ChartDataPoint loPoint in ChartCustomersByType) 
                    { 
                        loPoint.PercentValue = (double)loPoint.Value / lnDenominator; 
                    } 
                } 
                LogEvent("License Analytics", 901, EventType.Info, "Load data", "", "License status data loaded: " + ChartCustomersByType.Count + " points"); 
            } 
            catch (Exception ex) 
            { 
                LogEvent("License Analytics", 903, EventType.Error, "Load data", "", "Failed to load license status data: " + ex.Message); 
                ChartCustomersByType = new List<ChartDataPoint>(); 
            } 
            await Task.CompletedTask; 
        }

        /// <summary>
        /// Counts installs per trimmed AppName, with null or blank names counted as "(Unknown)". It
        /// keeps the ten largest groups and adds every smaller group into "(Unknown)".
        /// </summary>
        private async Task LoadChartLicenseUsage() 
        { 
            try 
            { 
                string lsLicCode = BuildDateFilter("LicCode", true, true); 
                QlmAnalytics loAnalytics = new QlmAnalytics(GetPortalApp().License); 
                DataSet loDataSet = loAnalytics.GetInstalls(lsLicCode, out var lsError); 
                if (loDataSet == null || loDataSet.Tables.Count <= 0 || loDataSet.Tables[0].Rows.Count <= 0) 
                { 
                    ChartDataFiltered = new List<ChartDataPoint>(); 
                    LogEvent("License Analytics", 904, EventType.Warning, "Load data", "", "No license usage data: " + lsError); 
                    return; 
                } 
                DataTable loTable = loDataSet.Tables[0]; 
                Dictionary<string, int> loCounts = new Dictionary<string, int>(); 
                foreach (DataRow loRow in loTable.Rows) 
                { 
                    object lx = loRow["AppName"]; 
                    // A database null is a DBNull object rather than null, and its ToString gives
                    // an empty string, so it also falls into "(Unknown)".
                    string lsName = ((lx == null) ? null : lx.ToString()); 
                    if (string.IsNullOrWhiteSpace(lsName)) 
                    { 
                        lsName = "(Unknown)"; 
                    } 
                    else 
                    { 
                        // Trimming makes names that differ only by outer spaces share one count.
                        lsName = lsName.Trim(); 
                    } 
                    if (loCounts.ContainsKey(lsName)) 
                    { 
                        loCounts[lsName]++; 
                    } 
                    else 
                    { 
                        loCounts[lsName] = 1; 
                    } 
                } 
                if (loCounts.Count == 0) 
                { 
                    ChartDataFiltered = new List<ChartDataPoint>(); 
                    LogEvent("License Analytics", 905, EventType.Warning, "Load data", "", "No license usage data: " + lsError); 
                    return; 
                } 
                // LINQ ordering is stable, so names with equal counts keep their relative order
                // from loCounts, and that order decides which tied names make the top ten.
                List<KeyValuePair<string, int>> loSortedCounts = (from p in loCounts 
                    orderby p.Value descending 
                    select p).ToList(); 
                int lnMaxDataPoints = 10; 
                Dictionary<string, int> loChartData = new Dictionary<string, int>(); 
                int lnOtherCount = 0; 
                for (int lnIdx = 0; lnIdx < loSortedCounts.Count; lnIdx++) 
                { 
                    if (lnIdx < lnMaxDataPoints) 
                    { 
                        KeyValuePair<string, int> loItem = loSortedCounts[lnIdx]; 
                        loChartData[loItem.Key] = loItem.Value; 
                        continue; 
                    }
                    KeyValuePair<string, int> loItem3 = loSortedCounts[lnIdx]; 
                    lnOtherCount += loItem3.Value; 
                }
                // If "(Unknown)" is already in the top ten, the overflow is added to it; otherwise
                // it appears as an eleventh entry. If it ranked below ten, its own count is
                // already in lnOtherCount and TryGetValue yields zero. Example: with twelve
                // groups, where ranks 11 and 12 hold 2 and 1 installs, "(Unknown)" gains 3.
                if (lnOtherCount > 0) 
                { 
                    loChartData.TryGetValue("(Unknown)", out int lnUnknownCount); 
                    loChartData["(Unknown)"] = lnUnknownCount + lnOtherCount; 
                } 
                ChartDataFiltered = BuildChartData(loChartData); 
                // Shares are again taken over the plotted points, so the merged "(Unknown)" entry
                // carries the overflow groups' share.
                int lnTotal = ChartDataFiltered.Sum(p => p.Value); 
                if (lnTotal > 0) 
                { 
                    foreach (ChartDataPoint loPoint in ChartDataFiltered) 
                    { 
                        loPoint.PercentValue = (double)loPoint.Value / lnTotal; 
                    } 
                } 
                LogEvent("License Analytics", 906, EventType.Info, "Load data", "", "License usage data loaded: " + ChartDataFiltered.Count + " points"); 
            } 
            catch (Exception ex) 
            { 
                LogEvent("License Analytics", 907, EventType.Error, "Load data", "", "Failed to load license usage data: " + ex.Message); 
                ChartDataFiltered = new List<ChartDataPoint>(); 
            } 
            await Task.CompletedTask; 
        }

        /// <summary>
        /// Any exception from LoadCustomersAsync is logged here and not rethrown, so the caller
        /// never sees a reload failure.
        /// </summary>
        private async Task ReloadCustomersAsync() 
        { 
            try 
            { 
                LogEvent("Customers", 908, EventType.Info, "Reload", "", "Reloading customers"); 
                await LoadCustomersAsync(); 
            } 
            catch (Exception ex) 
            { 
                LogEvent("Customers", 909, EventType.Error, "Reload", "", "Failed to reload customers: " + ex.Message); 
            } 
        }
    }
}
