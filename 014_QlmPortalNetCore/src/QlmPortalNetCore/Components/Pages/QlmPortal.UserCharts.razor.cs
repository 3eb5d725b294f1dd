/*
 * Fills two dashboard chart lists from license analytics queries and loads portal configuration.
 * Each chart method builds a date filter, queries a new QlmAnalytics client created from the
 * portal app license, and turns the first returned table into ChartDataPoint items stored in
 * ChartLicensesByMonth or ChartTrialsByMonth. When a query returns no rows, or anything throws,
 * the target list is replaced with an empty one and an event is logged, so earlier data is never
 * left in place. The chart methods do no awaited work, so they complete synchronously.
 */
using DevExpress.Blazor;
using DevExpress.Blazor.RichEdit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using QlmLicenseLib;
using QlmPortalNetCore.Components;
using QlmPortalNetCore.Components.Layout;
using QlmServerHelper;
using QlmServerUtils;
using System;
using System.Data;
using System.Dynamic;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Text.Json;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        /// <summary>
        /// Builds one chart point per row of the users-per-day result, in the order the rows
        /// arrive, using the Day column as the label and NumberOfDownloads as the value.
        /// </summary>
        private async Task PopulateUserChartData()
        {
            try
            {
                // Build the date filter for the chart
                var dateFilter = BuildDateFilter("UserChartDate", false, true);

                // Prepare analytics query
                string statusMsg;
                // A new client is created on every call, with the license read from the portal app
                // at that moment.
                var client = new QlmAnalytics(GetPortalApp().License);
                var dataSet = client.GetUsersPerDay(dateFilter, "Day", out statusMsg);

                // Ensure the dataset has data
                if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                {
                    // Replaces any previous points so an empty query result shows as an empty
                    // chart rather than stale data.
                    ChartLicensesByMonth = new List<ChartDataPoint>();
                    QlmPortal.LogEvent("InitDashboard", 888, QlmPortalApp.EventType.WARN, kSource, "", "no data for active users chart - statusmsg:" + statusMsg);
                    return;
                }

                var dataTable = dataSet.Tables[0];

                // Prepare chart data points
                ChartLicensesByMonth = new List<ChartDataPoint>();

                // Populate chart data
                foreach (DataRow row in dataTable.Rows)
                {
                    // A DBNull day becomes an empty label, because DBNull's ToString returns an
                    // empty string; "Unknown" is used only if the indexer yields null.
                    string label = row["Day"]?.ToString() ?? "Unknown";
                    int value = 0;

                    // A null count becomes 0; a value Convert.ToInt32 cannot convert throws, and
                    // the catch then empties the whole list.
                    if (row["NumberOfDownloads"] != DBNull.Value)
                    {
                        value = Convert.ToInt32(row["NumberOfDownloads"]);
                    }

                    ChartLicensesByMonth.Add(new ChartDataPoint
                    {
                        Label = label,
                        Value = value
                    });
                }

                QlmPortal.LogEvent("InitDashboard", 888, QlmPortalApp.EventType.INFO, kSource, "", $"chart user data populated successfully - {ChartLicensesByMonth.Count} records");
            }
            catch (Exception ex)
            {

                // Log error and ensure empty list
                QlmPortal.LogEvent("InitDashboard", 889, QlmPortalApp.EventType.ERROR, kSource, "", "error populating chart data: " + ex.Message);
                ChartLicensesByMonth = new List<ChartDataPoint>();
            }

            // Present only so the method has an await; the work above has already finished.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Groups installations by their Iterations text and builds one point per distinct value,
        /// with each point's share of the total stored as a fraction.
        /// </summary>
        private async Task PopulateInstallationsChartData()
        {
            try
            {
                // Build the date filter for the chart
                var dateFilter = BuildDateFilter("InstallChartDate", true, true);

                // Prepare analytics query
                string statusMsg;
                var client = new QlmAnalytics(GetPortalApp().License);
                var dataSet = client.GetInstalls(dateFilter, out statusMsg);

                // Ensure the dataset has data
                if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                {
                    ChartTrialsByMonth = new List<ChartDataPoint>();
                    QlmPortal.LogEvent("PopulateInstallationsChartData", 890, QlmPortalApp.EventType.WARN, kSource, "", "no data for active installations chart - statusmsg:" + statusMsg);
                    return;
                }

                DataTable dataTable = dataSet.Tables[0];
                
                // Add "Iterations" column if it doesn't exist
                if (!dataTable.Columns.Contains("Iterations"))
                {
                    var iterationsColumn = new DataColumn("Iterations", typeof(string));
                    // The empty default makes unfilled rows fall into the "Under Revision" group
                    // in the loop below.
                    iterationsColumn.DefaultValue = string.Empty;
                    dataTable.Columns.Add(iterationsColumn);
                    
                    string sourceFile = string.Empty;
                    // Fills Iterations for each row from the InstallationGUID, Source and
                    // EnabledFeatures columns; sourceFile is not read afterwards.
                    QlmDbUtils.PopulateEnabledFeatures(new QlmContext(GetPortalApp().connectionString), dataTable, "Iterations", "InstallationGUID", "Source", "EnabledFeatures" , ref sourceFile);
                }
                
                // Create dictionary for counting distinct iteration values
                var distinctSourceValues = new Dictionary<string, int>();
                
                // Iterate through each row using foreach loop
                foreach (DataRow row in dataTable.Rows)
                {
                    // Get iteration value from the Iterations column
                    string sourceValue = row["Iterations"]?.ToString() ?? "";
                    // Empty values are counted under "Under Revision". For example, rows "A", ""
                    // and "A" give the counts A=2 and Under Revision=1.
                    string jsonValue =  string.IsNullOrEmpty(sourceValue) ? "Under Revision" : sourceValue;
                    // Count distinct values using foreach dictionary logic
                    if (distinctSourceValues.ContainsKey(jsonValue))
                    {
                        distinctSourceValues[jsonValue]++;
                    }
                    else
                    {
                        distinctSourceValues[jsonValue] = 1;
                    }
                }
                
                if (distinctSourceValues.Count == 0)
                {
                    // no feature iterations found - add under revision(unknown) entry as default
                    ChartTrialsByMonth = new List<ChartDataPoint>
                    {
                        new ChartDataPoint
                        {
                            // The fallback point puts every row under "Under Revision" at a full
                            // share of 1.
                            Label = "Under Revision",
                            Value = dataTable.Rows.Count,
                            PercentValue = 1,
                            Color = GetChartColor(0)
                        }
                    };
                }
                else
                {
                    // Converts the counts into chart points; the percentages are then recomputed
                    // below from the resulting values.
                    ChartTrialsByMonth = BuildChartData(distinctSourceValues);
                }
                
                // Calculate total count for percentage calculation
                int totalCount = ChartTrialsByMonth.Sum(p => p.Value);
                
                // Calculate percentages based on total count of iteration values
                if (totalCount > 0)
                {
                    foreach (var dataPoint in ChartTrialsByMonth)
                    {
                        // Stores a fraction rather than a percent. With A=2 and Under Revision=1
                        // the total is 3, giving about 0.667 and 0.333; if the total is 0, any
                        // PercentValue set earlier is kept.
                        dataPoint.PercentValue = (double)dataPoint.Value / totalCount;
                    }
                }
                
                QlmPortal.LogEvent("PopulateInstallationsChartData", 891, QlmPortalApp.EventType.INFO, kSource, "", $"chart installation data populated successfully - {ChartTrialsByMonth.Count} categories");
            }
            catch (Exception ex)
            {
                // Log error and ensure empty list
                QlmPortal.LogEvent("PopulateInstallationsChartData", 892, QlmPortalApp.EventType.ERROR, kSource, "", "error populating installation chart data: " + ex.Message);
                // Any failure, including one inside PopulateEnabledFeatures, leaves the chart
                // empty instead of partly built.
                ChartTrialsByMonth = new List<ChartDataPoint>();
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Runs startup, then loads settings, then saves them, in that order; if one step throws,
        /// the later steps are skipped and the error is logged, not rethrown.
        /// </summary>
        private async Task LoadConfigurationFromDbAsync()
        {
            try
            {
                QlmPortal.LogEvent("LoadConfigurationFromDb", 857, QlmPortalApp.EventType.INFO, kSource, "", "loading configuration");
                await RunStartupAsync();
                await LoadSettingsAsync();
                await SaveSettingsAsync();
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent("LoadConfigurationFromDb", 893, QlmPortalApp.EventType.ERROR, kSource, "", "error loading configuration: " + ex.Message);
            }
        }
    }
}
