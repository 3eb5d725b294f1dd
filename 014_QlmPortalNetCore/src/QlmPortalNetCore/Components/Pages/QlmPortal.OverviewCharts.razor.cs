/*
 * Builds two pie-style breakdowns of install records for the portal page. One counts rows per
 * ProductMode into ckt and the other counts rows per ProductCode into cku. Both query
 * QlmAnalytics.GetInstalls with the same date filter from BuildDateFilter, each making its own
 * call. They then tally each distinct trimmed value and keep the 100 largest. The remaining counts
 * fold into an "<Undecided>" bucket, the tallies pass through BuildChartData, and each point's
 * share of the total is set. Every early exit or exception leaves the target list empty rather
 * than stale, and logs why.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using QlmLicenseLib;
using static QlmPortalNetCore.Services.CustomerService;
using System.Data;

namespace QlmPortalNetCore.Components.Pages;

/// <summary>QLM 포털 페이지 (Overview + Chart)</summary>
public partial class QlmPortal : ComponentBase, IAsyncDisposable
{
    #region Load

    /// <summary>Chart 데이터 로드</summary>
    private async Task LoadChartData()
    {
        try
        {
            // The same filter name and flags are used by LoadOverviewData, so both breakdowns
            // cover the same date range.
            string message = BuildDateFilter("InstallCountGroupBy", true, true);
            DataSet dataSet = new QlmAnalytics(GetPortalApp().License).GetInstalls(message, out string error);

            // A null result, a set with no tables, or an empty first table all end with an empty
            // ckt; the error text from GetInstalls is logged only here.
            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                ckt = new List<ChartDataPoint>();
                QlmPortal.LogEvent("QlmPortal", 196, QlmPortalApp.EventType.verbose, "LoadChartData", "", "InstallCountGroupBy 테이블이 비어있음. error: " + error);
                return;
            }

            DataTable groupBy = dataSet.Tables[0];
            Dictionary<string, int> dictionary = new Dictionary<string, int>();

            if (!groupBy.Columns.Contains("ProductMode"))
            {
                ckt = new List<ChartDataPoint>();
                QlmPortal.LogEvent("QlmPortal", 191, QlmPortalApp.EventType.verbose, "LoadChartData", "", "ProductMode 컬럼을 찾을 수 없음");
                return;
            }

            // Each row adds 1 to its mode, so the chart shows how many rows each mode has, not the
            // sum of any count column.
            foreach (DataRow row in groupBy.Rows)
            {
                var modeObj = row["ProductMode"];
                // A DBNull cell gives an empty string from ToString, so it lands in "<Undecided>".
                // A whitespace-only value is not empty and trims to an empty key instead.
                string mode = modeObj?.ToString() ?? "<Undecided>";
                if (string.IsNullOrEmpty(mode))
                {
                    mode = "<Undecided>";
                }
                else
                {
                    mode = mode.Trim();
                }

                // Keys compare case-sensitively, so values that differ only in case are tallied
                // separately.
                if (dictionary.ContainsKey(mode))
                    dictionary[mode] += 1;
                else
                    dictionary[mode] = 1;
            }

            if (dictionary.Count == 0)
            {
                ckt = new List<ChartDataPoint>();
                QlmPortal.LogEvent("QlmPortal", 198, QlmPortalApp.EventType.verbose, "LoadChartData", "", "No valid ProductMode found in View");
                return;
            }

            // Count 내림차순 정렬
            var sorted = dictionary.OrderByDescending(kvp => kvp.Value).ToList();

            // Example with 103 distinct modes: ranks 1–100 are kept as they are, and ranks 101–103
            // with counts 2, 1 and 1 add up to othersCount = 4.
            int minDisplay = 100;
            Dictionary<string, int> result = new Dictionary<string, int>();
            int othersCount = 0;

            for (int i = 0; i < sorted.Count; i++)
            {
                if (i < minDisplay)
                {
                    result[sorted[i].Key] = sorted[i].Value;
                }
                else
                {
                    // An "<Undecided>" entry ranked past the cutoff is not added to othersCount
                    // and does not appear in the chart.
                    if (!sorted[i].Key.Equals("<Undecided>", StringComparison.OrdinalIgnoreCase))
                        othersCount += sorted[i].Value;
                }
            }

            // The overflow total is written under "<Undecided>" only when that key is not among
            // the kept entries; if it is already kept, othersCount is not shown.
            if (!result.Keys.Any(k => k.Equals("<Undecided>", StringComparison.OrdinalIgnoreCase)) && othersCount > 0)
                result["<Undecided>"] = othersCount;

            ckt = BuildChartData(result);

            int total = ckt.Sum(p => p.Value);
            // PercentValue is a fraction, not a percentage: counts 3 and 1 give a total of 4 and
            // values 0.75 and 0.25. The check guards against division by zero.
            if (total > 0)
                foreach (var item in ckt)
                    item.PercentValue = (double)item.Value / total;

            QlmPortal.LogEvent("QlmPortal", 197, QlmPortalApp.EventType.massage, "LoadChartData", "", $"Chart 로드: {ckt.Count}개 항목");
        }
        catch (Exception ex)
        {
            // Any failure, including a missing column type or a BuildChartData error, leaves ckt
            // empty so the chart renders blank.
            QlmPortal.LogEvent("QlmPortal", 194, QlmPortalApp.EventType.error, "LoadChartData", "", $"Chart load failed: {ex.Message}");
            ckt = new List<ChartDataPoint>();
        }

        // Nothing above awaits, so the method runs synchronously; this line only gives the async
        // method an await.
        await Task.CompletedTask;
    }

    /// <summary>Overview 데이터 로드</summary>
    private async Task LoadOverviewData()
    {
        try
        {
            string message = BuildDateFilter("InstallCountGroupBy", true, true);
            DataSet dataSet = new QlmAnalytics(GetPortalApp().License).GetInstalls(message, out string error);

            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                cku = new List<ChartDataPoint>();
                QlmPortal.LogEvent("QlmPortal", 199, QlmPortalApp.EventType.verbose, "LoadOverviewData", "", "InstallCountGroupBy 테이블이 비어있음. error: " + error);
                return;
            }

            DataTable groupBy = dataSet.Tables[0];
            Dictionary<string, int> dictionary = new Dictionary<string, int>();

            // Same pipeline as LoadChartData, grouped by ProductCode into cku, with its own log
            // event numbers.
            if (!groupBy.Columns.Contains("ProductCode"))
            {
                cku = new List<ChartDataPoint>();
                QlmPortal.LogEvent("QlmPortal", 192, QlmPortalApp.EventType.verbose, "LoadOverviewData", "", "ProductCode 컬럼을 찾을 수 없음");
                return;
            }

            foreach (DataRow row in groupBy.Rows)
            {
                var codeObj = row["ProductCode"];
                string productCode = codeObj?.ToString() ?? "<Undecided>";
                if (string.IsNullOrEmpty(productCode))
                {
                    productCode = "<Undecided>";
                }
                else
                {
                    productCode = productCode.Trim();
                }

                if (dictionary.ContainsKey(productCode))
                    dictionary[productCode] += 1;
                else
                    dictionary[productCode] = 1;
            }

            if (dictionary.Count == 0)
            {
                cku = new List<ChartDataPoint>();
                QlmPortal.LogEvent("QlmPortal", 200, QlmPortalApp.EventType.verbose, "LoadOverviewData", "", "No valid product codes found");
                return;
            }

            // Count 내림차순 정렬
            var sorted = dictionary.OrderByDescending(kvp => kvp.Value).ToList();

            int minDisplay = 100;
            Dictionary<string, int> result = new Dictionary<string, int>();
            int othersCount = 0;

            for (int i = 0; i < sorted.Count; i++)
            {
                if (i < minDisplay)
                {
                    result[sorted[i].Key] = sorted[i].Value;
                }
                else
                {
                    if (!sorted[i].Key.Equals("<Undecided>", StringComparison.OrdinalIgnoreCase))
                        othersCount += sorted[i].Value;
                }
            }

            // As in the ProductMode chart, the overflow goes to "<Undecided>" only when that key
            // was not among the top 100.
            if (!result.Keys.Any(k => k.Equals("<Undecided>", StringComparison.OrdinalIgnoreCase)) && othersCount > 0)
                result["<Undecided>"] = othersCount;

            cku = BuildChartData(result);

            // Shares are fractions of the summed counts shown, including any "<Undecided>"
            // overflow bucket.
            int total = cku.Sum(p => p.Value);
            if (total > 0)
                foreach (var item in cku)
                    item.PercentValue = (double)item.Value / total;

            QlmPortal.LogEvent("QlmPortal", 201, QlmPortalApp.EventType.massage, "LoadOverviewData", "", $"Overview 로드: {cku.Count}개 항목");
        }
        catch (Exception ex)
        {
            QlmPortal.LogEvent("QlmPortal", 195, QlmPortalApp.EventType.error, "LoadOverviewData", "", $"Overview load failed: {ex.Message}");
            cku = new List<ChartDataPoint>();
        }

        await Task.CompletedTask;
    }


    #endregion
}
