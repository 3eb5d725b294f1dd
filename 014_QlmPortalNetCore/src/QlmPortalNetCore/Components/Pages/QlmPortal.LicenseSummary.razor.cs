/*
 * Builds two chart series for the portal page from install records: per-month averages of days
 * used, and a set of license counts taken under narrowing filters. Each method reads its data,
 * reduces it, and replaces a list property on the component (ChartRevenueByMonth or
 * ChartLicensesByProduct). Missing data or an exception leaves an empty list instead. Steps and
 * outcomes are written through LogEvent. Both bodies run synchronously and only await a completed
 * task, so callers can await them like other loaders.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QlmPortal;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        /// <summary>
        /// Fills ChartRevenueByMonth with one point per install month, taking rows from
        /// LoadGridData; each value is the mean of that month's daily averages of AvgDaysUsed.
        /// </summary>
        async Task LoadAvgDaysUsed()
        {
            try
            {
                string dateFilter = BuildDateFilter("INSTALLDATE", true, true);
                string err = string.Empty;
                QlmPortal qlmPortalObject = this;
                QlmAnalytics qlmAnalytics = new QlmAnalytics(qlmPortalObject.GetPortalApp().License);
                DataSet data = qlmPortalObject.LoadGridData();
                // A null set, a set with no tables, or an empty first table all yield an empty
                // series rather than keeping the previous points.
                if (data == null || data.Tables.Count == 0 || data.Tables[0].Rows.Count == 0)
                {
                    qlmPortalObject.ChartRevenueByMonth = new List<ChartDataPoint>();
                    LogEvent(LOGCATEGORIES.QLM_PORTAL, 852, QlmPortalApp.EventType.INFO, LOGSUBCATEGORIES.DBQUERY, "", "No data available for avg days used chart: " + err);
                }
                else
                {
                    // Averages AvgDaysUsed per calendar day, with the time part dropped by .Date;
                    // a DBNull InstalledDate or AvgDaysUsed makes Convert throw, which lands in
                    // the catch and clears the chart.
                    var installDates = data.Tables[0].AsEnumerable()
                        .GroupBy(r => Convert.ToDateTime(r["InstalledDate"]).Date)
                        .Select(g => new
                        {
                            InstalledDate = g.Key,
                            AvgDaysUsed = g.Average(r => Convert.ToDouble(r["AvgDaysUsed"]))
                        });
                    // Buckets the daily averages by yyyy-MM key, so a month value is an unweighted
                    // average of daily averages: rows of 10 and 20 on one day and a row of 3 on
                    // another day of that month give daily values 15 and 3 and a month value of 9,
                    // not 11.
                    Dictionary<string, List<double>> dict = new Dictionary<string, List<double>>();
                    foreach (var item in installDates)
                    {
                        string monthYear = item.InstalledDate.ToString("yyyy-MM");
                        if (!dict.ContainsKey(monthYear))
                        {
                            dict[monthYear] = new List<double> { item.AvgDaysUsed };
                        }
                        else
                        {
                            dict[monthYear].Add(item.AvgDaysUsed);
                        }
                    }
                    qlmPortalObject.ChartRevenueByMonth = new List<ChartDataPoint>();
                    // Sorting the keys as strings gives chronological order because the year comes
                    // first and the month is zero-padded.
                    foreach (var item in dict.OrderBy(k => k.Key))
                    {
                        double averageDaysUsed = item.Value.Average();
                        qlmPortalObject.ChartRevenueByMonth.Add(new ChartDataPoint
                        {
                            Label = item.Key,
                            DoubleValue = averageDaysUsed
                        });
                    }
                    LogEvent(LOGCATEGORIES.QLM_PORTAL, 853, QlmPortalApp.EventType.TRACE, LOGSUBCATEGORIES.DBQUERY, "", "Chart data points: " + ChartRevenueByMonth.Count + " for avg days used chart");
                }
            }
            catch (Exception ex)
            {
                LogEvent(LOGCATEGORIES.QLM_PORTAL, 854, QlmPortalApp.EventType.WARNING, LOGSUBCATEGORIES.DBQUERY, "", "Exception while loading avg days used: " + ex.Message);
                // Replaces any points added before the failure, so the chart shows no data rather
                // than a partial series.
                ChartRevenueByMonth = new List<ChartDataPoint>();
            }
            // The body has no real awaits; awaiting a completed task keeps the async Task
            // signature without yielding.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Counts install records under successively narrower filters and publishes the counts as
        /// the ChartLicensesByProduct series, in reverse order of addition.
        /// </summary>
        async Task LoadLicenseSummary()
        {
            try
            {
                string dateFilter = BuildDateFilter("INSTALLDATE", true, true);
                string err = string.Empty;
                QlmPortal qlmPortalObject = this;
                QlmAnalytics qlmAnalytics = new QlmAnalytics(qlmPortalObject.GetPortalApp().License);
                // Installs within the date window; when no data set comes back, err holds the
                // reason and is logged in the else branch.
                DataSet dataSet = qlmAnalytics.GetInstalls(dateFilter, out err);
                int AllLicenses = 0;
                int NotInstalled = 0;
                int UsingHealthCheck = 0;
                int PossibleActiveCustomers = 0;
                int ActiveCustomers = 0;
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    DataView dataTableView = dataSet.Tables[0].DefaultView;
                    // The DefaultView is reused for every count, so any filter left on it is
                    // cleared first and installedCount covers every returned row.
                    dataTableView.RowFilter = null;
                    int installedCount = dataTableView.Count;
                    string nonInstalledFilter = BuildDateFilter("INSTALLDATE", false, true);
                    int nonInstalledCount = qlmAnalytics.QlmLicenseObject.GetNonInstalledOrdersCountEx(string.Empty, nonInstalledFilter);
                    // NotInstalled is the sum of installed rows and separately counted
                    // non-installed orders; for example, 40 installs plus 10 orders gives 50.
                    NotInstalled = installedCount + nonInstalledCount;
                    UsingHealthCheck = installedCount;
                    // Each following filter appends to the one before it with "and", so every
                    // later count covers a subset of the rows counted before: first the date
                    // window with AVG_DAYS_USED = 0, then also the DAYSSINCELASTUSE condition,
                    // then also ACTIONDAYS at or below activeCustomerThreshold.
                    string sFiter = dateFilter;
                    if (!string.IsNullOrEmpty(sFiter)) sFiter = sFiter + " and ";
                    sFiter = sFiter + " AVG_DAYS_USED = 0";
                    dataTableView.RowFilter = sFiter;
                    PossibleActiveCustomers = dataTableView.Count;
                    LogEvent(LOGCATEGORIES.QLM_PORTAL, 855, QlmPortalApp.EventType.TRACE, LOGSUBCATEGORIES.DBQUERY, "", "Filter: " + sFiter);
                    if (!string.IsNullOrEmpty(sFiter)) sFiter = sFiter + " and ";
                    sFiter = sFiter + BuildFieldCondition("DAYSSINCELASTUSE", "THRESHOLD");
                    dataTableView.RowFilter = sFiter;
                    ActiveCustomers = dataTableView.Count;
                    LogEvent(LOGCATEGORIES.QLM_PORTAL, 856, QlmPortalApp.EventType.TRACE, LOGSUBCATEGORIES.DBQUERY, "", "Filter: " + sFiter);
                    dataTableView.RowFilter = null;
                    string sFiterPossibleActiveCustomers = sFiter;
                    if (!string.IsNullOrEmpty(sFiterPossibleActiveCustomers)) sFiterPossibleActiveCustomers = sFiterPossibleActiveCustomers + " and ";
                    sFiterPossibleActiveCustomers = sFiterPossibleActiveCustomers + $" (ACTIONDAYS <= {QlmServerUtils.QlmApp.activeCustomerThreshold})";

                    dataTableView.RowFilter = sFiterPossibleActiveCustomers;
                    AllLicenses = dataTableView.Count;
                    LogEvent(LOGCATEGORIES.QLM_PORTAL, 857, QlmPortalApp.EventType.TRACE, LOGSUBCATEGORIES.DBQUERY, "", "Filter: " + sFiterPossibleActiveCustomers);
                }
                else
                {
                    LogEvent(LOGCATEGORIES.QLM_PORTAL, 858, QlmPortalApp.EventType.INFO, LOGSUBCATEGORIES.DBQUERY, "", "Error getting installs data: " + err);
                }

                // A single negative count discards the whole series and leaves an empty chart.
                if (NotInstalled < 0 || UsingHealthCheck < 0 ||
                    PossibleActiveCustomers < 0 || ActiveCustomers < 0 ||
                    AllLicenses < 0)
                {
                    qlmPortalObject.ChartLicensesByProduct = new List<ChartDataPoint>();
                    LogEvent(LOGCATEGORIES.QLM_PORTAL, 859, QlmPortalApp.EventType.INFO, LOGSUBCATEGORIES.DBQUERY, "", "One or more license counts are invalid or negative - setting all values to zero");
                }
                else
                {
                    List<ChartDataPoint> source = new List<ChartDataPoint>
                    {
                        new ChartDataPoint {Label="# not installed",Value=NotInstalled },
                        new ChartDataPoint {Label="# applying health check filters",Value=UsingHealthCheck },
                        new ChartDataPoint {Label="# applying keep track filters", Value=PossibleActiveCustomers }
                    };
                    // Orders the last two points by size: the larger of AllLicenses and
                    // ActiveCustomers is added first, and a tie puts keep track first.
                    if (AllLicenses > ActiveCustomers)
                    {
                        source.Add(new ChartDataPoint { Label = "# possible active customers", Value = AllLicenses });
                        source.Add(new ChartDataPoint { Label = "# keep track", Value = ActiveCustomers });
                    }
                    else
                    {
                        source.Add(new ChartDataPoint { Label = "# keep track", Value = ActiveCustomers });
                        source.Add(new ChartDataPoint { Label = "# possible active customers", Value = AllLicenses });
                    }
                    qlmPortalObject.ChartLicensesByProduct = new List<ChartDataPoint>(source);

                    LogEvent(LOGCATEGORIES.QLM_PORTAL, 860, QlmPortalApp.EventType.TRACE, LOGSUBCATEGORIES.DBQUERY, "", $"License counts - NotInstalled: {NotInstalled}, UsingHealthCheck: {UsingHealthCheck}, PossibleActiveCustomers: {PossibleActiveCustomers}, ActiveCustomers: {ActiveCustomers}, AllLicenses: {AllLicenses}");

                    // Reverses the list in place, so the chart shows the last-added points first
                    // and "# not installed" last.
                    qlmPortalObject.ChartLicensesByProduct.Reverse();
                }
            }
            catch (Exception ex)
            {
                LogEvent(LOGCATEGORIES.QLM_PORTAL, 861, QlmPortalApp.EventType.WARNING, LOGSUBCATEGORIES.DBQUERY, "", "Exception while loading license summary: " + ex.Message);
                // On any failure the series is replaced by an empty list, so no stale counts
                // remain.
                ChartLicensesByProduct = new List<ChartDataPoint>();
            }
            await Task.CompletedTask;
        }
    }
}
