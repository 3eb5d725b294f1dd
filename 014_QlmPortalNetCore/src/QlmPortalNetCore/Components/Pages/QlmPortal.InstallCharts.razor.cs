/*
 * Fills three chart data lists on the portal page from license analytics queries. Each method
 * builds a filter string from Context with BuildDateFilter, queries a QlmAnalytics instance
 * created over the portal app's License, and turns the first table of the returned DataSet into
 * ChartDataPoint items. When there are no rows or an exception is thrown, the target list is
 * replaced with an empty one and an event is logged, so the chart does not keep points from an
 * earlier load. All work runs synchronously, and each method returns an already-completed task.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Newtonsoft.Json;
using QlmLicenseLib;
using static QlmPortalNetCore.QlmPortalApp;
using QlmUtils;
using System.Data;
using System.Diagnostics;
using System.Text.Json;

namespace QlmPortalNetCore.Components.Pages;

public partial class QlmPortal : ComponentBase
{
    private async Task GenerateInstallsByDayDataAsync()
    {
        try
        {
            // The day and month charts both pass (false, true) here, while the pie chart passes
            // (true, true), so the pie chart may get a different filter.
            string serial = BuildDateFilter(Context, false, true);

            QlmLicenseLib.QlmAnalytics qlma = new(GetPortalApp().License);

            DataSet? ds = qlma.GetInstallsByDay(serial, Context, out string message);

            // A null DataSet, a DataSet with no tables, and an empty first table are all treated
            // as "no data".
            if (ds == null || (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) == true)
            {
                // Resetting the list before returning keeps the chart from showing the results of
                // a previous query.
                ChartLicensesByRegion = new();

                LogEvent(CLASSNAME, 894, EventType.Debug, CALLER, "", "No records found. " + message);

                return;
            }

            DataTable dt = ds.Tables[0];

            // A fresh list is created so that repeated calls replace the points instead of
            // appending to them.
            ChartLicensesByRegion = new List<ChartDataPoint>();

            foreach (DataRow row in dt.Rows)
            {
                // Rows with no EventDate are dropped. A missing InstallCount still yields a point,
                // with value 0.
                if (row["EventDate"] != DBNull.Value)
                {
                    DateTime eventDate = Convert.ToDateTime(row["EventDate"]);
                    // The label has no year, so the same day in two different years produces two
                    // points with identical labels.
                    string label = eventDate.ToString("MM/dd"); // formatted date for display

                    int value = 0;
                    if (row["InstallCount"] != DBNull.Value)
                        value = Convert.ToInt32(row["InstallCount"]);

                    ChartLicensesByRegion.Add(new ChartDataPoint
                    {
                        Label = label,
                        Value = value
                    });
                }
            }

            LogEvent(CLASSNAME, 895, EventType.Information, CALLER, "",
                $"Loaded {ChartLicensesByRegion.Count} installs-by-day data points.");
        }
        catch (Exception ex)
        {
            LogEvent(CLASSNAME, 896, EventType.Error, CALLER, "", "Error generating installs-by-day data: " + ex.Message);

            ChartLicensesByRegion = new List<ChartDataPoint>();
        }

        // Nothing inside is awaited, so the method finishes before returning, and callers may
        // await it like any other task.
        await Task.CompletedTask;
    }

    private async Task GenerateInstallsByMonthDataAsync()
    {
        try
        {
            string serial = BuildDateFilter(Context, false, true);

            QlmLicenseLib.QlmAnalytics qlma = new(GetPortalApp().License);

            // This is the same day-based query and row mapping as in
            // GenerateInstallsByDayDataAsync. Only the target list and the logged text differ.
            DataSet? ds = qlma.GetInstallsByDay(serial, Context, out string message);

            if (ds == null || (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) == true)
            {
                ChartActivationsByMonth = new();

                LogEvent(CLASSNAME, 897, EventType.Debug, CALLER, "", "No records found. " + message);

                return;
            }

            DataTable dt = ds.Tables[0];

            ChartActivationsByMonth = new List<ChartDataPoint>();

            foreach (DataRow row in dt.Rows)
            {
                if (row["EventDate"] != DBNull.Value)
                {
                    DateTime eventDate = Convert.ToDateTime(row["EventDate"]);
                    string label = eventDate.ToString("MM/dd"); // formatted date for display

                    int value = 0;
                    if (row["InstallCount"] != DBNull.Value)
                        value = Convert.ToInt32(row["InstallCount"]);

                    ChartActivationsByMonth.Add(new ChartDataPoint
                    {
                        Label = label,
                        Value = value
                    });
                }
            }

            LogEvent(CLASSNAME, 898, EventType.Information, CALLER, "",
                $"Loaded {ChartActivationsByMonth.Count} package-type data points.");
        }
        catch (Exception ex)
        {
            LogEvent(CLASSNAME, 899, EventType.Error, CALLER, "", "Error generating package-type data: " + ex.Message);

            ChartActivationsByMonth = new List<ChartDataPoint>();
        }

        await Task.CompletedTask;
    }

    private async Task GenerateSoftwarePieChartAsync()
    {
        try
        {
            string serial = BuildDateFilter(Context, true, true);

            QlmLicenseLib.QlmAnalytics qlma = new(GetPortalApp().License);

            DataSet? ds = qlma.GetInstalls(serial, out string message);

            if (ds == null || (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) == true)
            {
                ChartDataPrevious = new();

                LogEvent(CLASSNAME, 900, EventType.Debug, CALLER, "", "No records found. " + message);

                return;
            }

            DataTable dt = ds.Tables[0];

            // Counts rows per software name. Names are trimmed and lowercased, so "App " and "app"
            // are counted together.
            Dictionary<string, int> valueCounts = new();
            foreach (DataRow row in dt.Rows)
            {
                // A DBNull cell turns into an empty string, which the check below maps to
                // "<unknown>" along with blank names.
                string? nameObj = row["Software"]?.ToString();
                string? name = nameObj;

                if (string.IsNullOrWhiteSpace(name))
                    name = "<unknown>";
                else
                    name = name.Trim().ToLower();

                if (valueCounts.ContainsKey(name))
                    valueCounts[name]++;
                else
                    valueCounts[name] = 1;
            }

            if (valueCounts.Count == 0)
            {
                ChartDataPrevious = new();

                LogEvent(CLASSNAME, 901, EventType.Debug, CALLER, "", "No records found. " + message);

                return;
            }

            // BuildChartData turns the name-to-count map into chart points, and their Values are
            // summed next.
            ChartDataPrevious = BuildChartData(valueCounts);

            int totalCount = ChartDataPrevious.Sum(x => x.Value);

            // The guard prevents division by zero. PercentValue is a fraction, not a percentage:
            // points with values 3 and 1 get 0.75 and 0.25.
            if (totalCount > 0)
            {
                foreach (var data in ChartDataPrevious)
                {
                    data.PercentValue = (double)data.Value / totalCount;
                }
            }

            LogEvent(CLASSNAME, 902, EventType.Information, CALLER, "",
                $"Successfully generated pie chart data with {ChartDataPrevious.Count} data points.");
        }
        catch (Exception ex)
        {
            LogEvent(CLASSNAME, 903, EventType.Error, CALLER, "", "Error generating pie chart data: " + ex.Message);

            // On failure the pie chart is cleared in the same way as when there is no data.
            ChartDataPrevious = new List<ChartDataPoint>();
        }

        await Task.CompletedTask;
    }
}
