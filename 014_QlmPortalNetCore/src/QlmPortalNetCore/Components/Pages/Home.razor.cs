/*
 * The partial QlmPortal page class fetches install records through QlmAnalytics, limited to a date
 * window from BuildDateFilter, and turns them into chart data. UpdateChart1DataAsync counts
 * installs per product and major version into ChartCustomersByCountry. ValidateStatusAsync counts
 * installs per operating system, keeps the three largest groups and folds the rest into "other",
 * storing the result in ChartRevenueByQuarter. Both methods build points with BuildChartData, give
 * each point its share of the total, log the outcome, and leave an empty list when no rows come
 * back or an exception occurs. GetSystemInfoAsync runs the OS chart refresh and then three further
 * steps in sequence.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using QlmLicenseLib;
using static QlmPortalNetCore.QlmPortalApp;
using QlmUtils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Pages
{
	[Microsoft.AspNetCore.Components.Route("/Home")]
	public partial class QlmPortal
	{
		#region Private methods

		/// <summary>
		/// Keys are built as product plus " V" plus major version, with trailing spaces trimmed, so
		/// rows ("Pro ", "5") and ("Pro", "5") both count toward "Pro V5".
		/// </summary>
		private async Task UpdateChart1DataAsync()
		{
			string? sMsg;
			QlmLicenseLib.QlmAnalytics? ql = null;
			System.Data.DataSet? ds = null;

			try
			{
				string sDateFilter = BuildDateFilter("AND AND_InstallDate >=", true, true);

				Dictionary<string, int> dikp = new();

				ql = new QlmLicenseLib.QlmAnalytics(GetPortalApp().License);
				ds = ql.GetInstalls(sDateFilter, out sMsg);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					DataTable dt = ds.Tables[0];
					foreach (DataRow dr in dt.Rows)
					{
						// sections are products
						string? sPo = dr["AND_Product"]?.ToString();
                        // A null or empty product becomes an empty string, so such rows group
                        // under a key that starts with " V".
                        if (string.IsNullOrEmpty(sPo))
							sPo = "";
						else
							sPo = sPo.TrimEnd();

						string? sMa = dr["AND_Major"]?.ToString();
                        if (string.IsNullOrEmpty(sMa))
							sMa = "";
						else
							sMa = sMa.TrimEnd();

						string sK = sPo + " V" + sMa;

						// Adds one to an existing key's count, or starts a new key at 1.
						if (dikp.ContainsKey(sK))
							dikp[sK] += 1;
						else
							dikp[sK] = 1;
                    }
				}

               // process our resulting dictionary (do calculations necessary for the charting componenet)
                if (dikp.Count == 0)
				{
                    // With no rows there is nothing to chart, so the list is emptied and the
                    // warning carries the library's message; the return skips the percent step.
                    ChartCustomersByCountry = new List<ChartDataPoint>();
                    LogEvent("UpdateChart1Data", 912, EventType.Warning, "Home.razor.cs", "", "No installs for: " + sMsg);
                    return;
                }
				else
				{
					ChartCustomersByCountry = BuildChartData(dikp);

                    // do the percent filtering
                    int iSum = ChartCustomersByCountry.Sum(x => x.Value);
					// Guards against dividing by zero; for values 3 and 1 the sum is 4, giving
					// 0.75 and 0.25.
					if (iSum > 0)
					{
						foreach (ChartDataPoint dp in ChartCustomersByCountry)
						{
							dp.PercentValue = (double)dp.Value/(double)iSum;
						}
					}

					LogEvent("UpdateChart1Data", 912, EventType.Information, "Home.razor.cs", "", "Gathered " + ChartCustomersByCountry.Count + " charted products");
                }
            }
			catch (Exception ex)
			{
                // Resetting the list on failure drops any points left from an earlier run.
                LogEvent("UpdateChart1Data", 913, EventType.Error, "Home.razor.cs", "", "Error updating data for Chart 1 Type ID Chart: | " + ex.Message);
                ChartCustomersByCountry = new List<ChartDataPoint>();
            }

            // The method awaits nothing else, so this only satisfies the async signature.
            await Task.CompletedTask;
        }

		/// <summary>
		/// OS names are trimmed and lowercased so "Windows " and "windows" merge, and missing names
		/// count as "other".
		/// </summary>
		private async Task ValidateStatusAsync()
		{
			string? sMsg;
			QlmLicenseLib.QlmAnalytics? ql = null;
			System.Data.DataSet? ds = null;

			try
			{
				string sDateFilter = BuildDateFilter("AND AND_InstallDate >=", true, true);

				Dictionary<string, int> diko = new();

				ql = new QlmLicenseLib.QlmAnalytics(GetPortalApp().License);
				ds = ql.GetInstalls(sDateFilter, out sMsg);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					DataTable dt = ds.Tables[0];
					foreach (DataRow dr in dt.Rows)
					{
						// sections are operating systems
						string? sOs = dr["AND_OSName"]?.ToString();
                        if (string.IsNullOrEmpty(sOs))
							sOs = "other";
						else
							sOs = sOs.TrimEnd().ToLower();

                        if (diko.ContainsKey(sOs))
							diko[sOs] += 1;
						else
							diko[sOs] = 1;
                    }
				}

                // process our resulting dictionary (do calculations necessary for the charting componenet)
                if (diko.Count == 0)
				{
                    ChartRevenueByQuarter = new List<ChartDataPoint>();
                    LogEvent("UpdateChart2Data", 914, EventType.Warning, "Home.razor.cs", "", "No installs for: " + sMsg);
                    return;
                }
				else
				{
                    // Sorting by count in descending order puts the largest groups first, so the
                    // index test below keeps the top ones.
                    List<KeyValuePair<string, int>> sortedByCount = diko.OrderByDescending(x => x.Value).ToList();

                    // now we want to only look at the top 3, and group the rest to "other"
                    int iMax = 4;												// determines the top...(not including "other")

                    int iOtherCount = 0;
					bool bOtherFound = false;

					Dictionary<string, int> dikoNew = new();

                    for (int i = 0; i < sortedByCount.Count; i++)
					{
						// With iMax at 4 this keeps indexes 0 to 2; for counts 10, 6, 4, 2, 1 the
						// first three are kept and 2 + 1 = 3 goes to "other".
						if (i < (iMax-1))
						{
							dikoNew[sortedByCount[i].Key] = sortedByCount[i].Value;
							if (sortedByCount[i].Key.Equals("other", StringComparison.OrdinalIgnoreCase)) // case-insensitive
								bOtherFound = true;
						}
						else
						{
							iOtherCount += sortedByCount[i].Value;
						}
					}

					// if we have extra, create the "other" item or add to the one already kept
					if (iOtherCount > 0)
					{
						// If "other" was among the three kept, the remainder is added to it (for
						// example 4 + 3 = 7); otherwise a new "other" entry is created with the
						// remainder alone.
						dikoNew["other"] = (bOtherFound ? dikoNew["other"] : 0) + iOtherCount;
                    }

					ChartRevenueByQuarter = BuildChartData(dikoNew);

                    // do the percent filtering
                    int iSum = ChartRevenueByQuarter.Sum(x => x.Value);
                    // Same zero-sum guard as the product chart; each share is that point's value
                    // divided by the total.
                    if (iSum > 0)
                    {
                        foreach (ChartDataPoint dp in ChartRevenueByQuarter)
                        {
                            dp.PercentValue = (double)dp.Value / (double)iSum;
                        }
                    }

                    LogEvent("UpdateChart2Data", 914, EventType.Information, "Home.razor.cs", "", "Gathered " + ChartRevenueByQuarter.Count + " charted operating systems");
                }
            }
			catch (Exception ex)
			{
				// As with the first chart, a failure leaves an empty list rather than partial
				// data.
				LogEvent("UpdateChart2Data", 915, EventType.Error, "Home.razor.cs", "", "Error updating data for Chart 2, OS Chart: | " + ex.Message);
                ChartRevenueByQuarter = new List<ChartDataPoint>();
            }

            await Task.CompletedTask;
        }

		private async Task GetSystemInfoAsync()
		{
			try
			{
				LogEvent("GetSystemInfo", 916, EventType.Information, "Home.razor.cs", "", "started");

                // The steps run in this order; an exception in one of them skips the steps after
                // it and is logged by the catch below.
                await ValidateStatusAsync();
                await CheckSettingsAsync();
                await LoadRecordAsync();
				await ResolveUserAsync();
            }
            catch (Exception ex)
			{
                LogEvent("GetSystemInfo", 917, EventType.Error, "Home.razor.cs", "", "Error click failed: " + ex.Message);
            }
		}

		#endregion
	}
}
