/*
 * Builds SQL-style filter strings for license-model queries, orders chart points, and loads server
 * properties into page state. BuildDateFilter composes its result in a fixed order: a date clause
 * chosen from DefaultFilter through GetDateRangeDays, then optionally the ModelType clauses from
 * AppendFilterClauses, then an affiliate clause from TryGetAffiliateId, each joined with AND. Each
 * method that can throw catches the exception, logs it through LogEvent and returns whatever it
 * has built so far. Three properties are aliases for other fields of this partial class, so writes
 * through them replace those fields.
 */
using DevExpress.Blazor;
using IsUtils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using QlmLicenseLib;
using static QlmPortalNetCore.QlmPortalApp;
using QlmPortalNetCore;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using QlmUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        #region Private Varaibles

        // Dynamic dropdown lists
        private List<string> LicenseModelOptions
        {
            // Shares storage with ColumnHeaders: reading or assigning this property reads or
            // replaces that same list.
            get { return ColumnHeaders; }
            set { ColumnHeaders = value; }
        }

        private List<string> InstallationDateOptions
        {
            // Alias for CustomerNames; assigning here replaces CustomerNames.
            get { return CustomerNames; }
            set { CustomerNames = value; }
        }

        private List<string> AnalyticsTabs
        {
            // Alias for ExportColumns; assigning here replaces ExportColumns.
            get { return ExportColumns; }
            set { ExportColumns = value; }
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Reorders the sorted input by taking items alternately from the front and the back, then
        /// colours each point by its new position. For example, [A,B,C,D,E] becomes A, E, B, D, C.
        /// An empty input returns an empty list.
        /// </summary>
        private List<ChartDataPoint> BuildChartPoints(List<KeyValuePair<string, int>> sortedBySize)
        {
            List<ChartDataPoint>
                sortedPoints = new();
            Int32 left = 0, right = sortedBySize.Count - 1;
            Boolean useLeft = false;

            // The pointers meet in the middle, so each input item is used exactly once; with an
            // odd count the middle item comes last.
            while (left <= right)
            {
                // useLeft starts false, so the first point is taken from the left end despite the
                // flag's name.
                if (!useLeft)
                {
                    sortedPoints.Add(
                        new()
                        {
                            Label = sortedBySize[left].Key,
                            Value = sortedBySize[left].Value
                        });
                    left++;
                }
                else
                {
                    sortedPoints.Add(
                        new()
                        {
                            Label = sortedBySize[right].Key,
                            Value = sortedBySize[right].Value
                        });
                    right--;
                }

                useLeft = !useLeft;
            }


            // Colours are assigned after reordering, so they follow display order, not size order.
            for (Int32 i = 0; i < sortedPoints.Count; i++)
            {
                sortedPoints[i].Color = GetChartColor(i);
            }

            return sortedPoints;
        }



        private void LoadServerProperties()
        {
            try
            {
                // HttpContext can be null here, for example outside a request; the null is passed
                // on as it is.
                var context = HttpContextAccessor?.HttpContext;

                // CurrentServer goes to SearchText, CurrentServerName to FilterText and UserName
                // to SelectedRegion.
                SearchText = GetPortalApp().spMgr.GetServerPropertyNow(context, "QLMServer", "CurrentServer", "");
                FilterText = GetPortalApp().spMgr.GetServerPropertyNow(context, "QLMServer", "CurrentServerName", "");
                SelectedRegion = GetPortalApp().spMgr.GetServerPropertyNow(context, "QLMServer", "UserName", "");
                LogEvent("QlmPortal.razor.cs", 599, EventType.INFORMATION, "RetrieveServerProps", "", $"Server properties: {SearchText}, {SelectedRegion}, {FilterText}");
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal.razor.cs", 600, EventType.ERROR, "RetrieveServerProps", "", $"Error retrieving server properties: {ex.Message}");
                // On failure all three values are reset, so none is left from an earlier load or
                // half-loaded.
                SearchText = "";
                SelectedRegion = "";
                FilterText = "";
            }
        }

        /// <summary>
        /// Maps a dropdown label to a day count. Matching is exact and case-sensitive. "Expired",
        /// null and any unknown label give -1, and "Actively Used():" gives 0.
        /// </summary>
        private Int32 GetDateRangeDays(String selection)
        {
            Int32 returnDays = -1;
            if (selection != null)
            {
                switch (selection)
                {
                    case "Expired":
                        returnDays = -1;
                        break;

                    case "Expiring within two weeks":
                        returnDays = 14;
                        break;

                    case "Expiring within one month":
                        returnDays = 30;
                        break;

                    case "Expiring within 90 days":
                        returnDays = 90;
                        break;

                    case "Actively Used():":
                        returnDays = 0;
                        break;

                    default:
                        returnDays = -1;
                        break;
                }

            }

            return returnDays;
        }

        /// <summary>
        /// Returns an empty string when no clause applies, and on an exception returns only the
        /// part built before it.
        /// </summary>
        private String BuildDateFilter(String dateField, Boolean useDataViewDateFormat, Boolean includeLicenseModel)
        {
            String returnModel = String.Empty;

            try
            {
                IsQueriesMgr isQueriesMgr = new();
                isQueriesMgr.InitializeSqlSettings(DatabaseTypes.ExtDB.ToString(), GetPortalApp().connectionString);
                if (useDataViewDateFormat)
                {
                    // DataView filter expressions delimit dates with #, so this switches quoting
                    // and format away from the database form.
                    isQueriesMgr.SqlDateQuote = "#";
                    isQueriesMgr.SQLSettings.sqlDateTimeFormat = isQueriesMgr.FixTimeFormat("MM/dd/yyyy");
                }

                Int32 dateDropdownIndex = GetDateRangeDays(DefaultFilter);
                // A value of 0 matches neither branch, so the date clause stays empty, the same as
                // for -1.
                if (dateDropdownIndex > 0)
                {
                    TimeSpan range = new TimeSpan(dateDropdownIndex, 0, 0, 0);
                    // For "Expiring within two weeks" the range is 14 days, so the date passed on
                    // is today minus 14 days in yyyy-MM-dd form.
                    returnModel = isQueriesMgr.FormatSql("LicenseModels", dateField, "", DateTime.Now.Subtract(range).ToString("yyyy-MM-dd"), true, useDataViewDateFormat);
                }
                else if (dateDropdownIndex == -1)
                {
                    returnModel = String.Empty;
                }

                if (includeLicenseModel)
                {
                    returnModel = AppendFilterClauses(returnModel);
                }

                // The affiliate text is inserted into the filter as raw SQL, wrapped in
                // parentheses and joined with AND when a filter already exists.
                if (TryGetAffiliateId(out String affiliateID))
                {
                    if (!String.IsNullOrEmpty(returnModel))
                    {
                        returnModel += " AND ";
                    }

                    returnModel = returnModel + "(" + affiliateID + ")";
                }
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal.razor.cs", 605, EventType.ERROR, "GetLicenseModel", "", $"Error: {ex.Message}");
            }

            return returnModel;
        }

        /// <summary>
        /// Adds one parenthesised OR group of ModelType LIKE tests, one per entry in
        /// AvailableColumns, joined to the incoming filter with AND. For ["Expired","Sub"] the
        /// group is ((LicenseModels.ModelType LIKE 'Expired') OR (LicenseModels.ModelType LIKE
        /// 'Sub%')). A null or empty list returns the filter unchanged.
        /// </summary>
        private String AppendFilterClauses(String filter)
        {
            try
            {
                if (AvailableColumns != null && AvailableColumns.Any())
                {
                    String tempFilter = String.Empty;
                    Boolean useOr = false;
                    foreach (String licenseModel in AvailableColumns)
                    {
                        if (useOr)
                        {
                            tempFilter += " OR ";
                        }
                        else
                        {
                            tempFilter += "(";
                        }

                        // Single quotes are doubled so that the value stays inside its SQL string
                        // literal.
                        String escapedModel = licenseModel?.Replace("'", "''");
                        // "Expired" is compared case-insensitively and matched exactly; every
                        // other model is matched as a prefix.
                        if (String.Compare(licenseModel, @"Expired", true) == 0)
                        {
                            tempFilter += $"(LicenseModels.ModelType LIKE '{escapedModel}')";
                        }
                        else
                        {
                            tempFilter += $"(LicenseModels.ModelType LIKE '{escapedModel}%')";
                        }

                        useOr = true;
                    }

                    if (!String.IsNullOrEmpty(tempFilter))
                    {
                        tempFilter += ")";

                        if (!String.IsNullOrEmpty(filter))
                        {
                            filter += " AND ";
                        }

                        filter += tempFilter;
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal.razor.cs", 608, EventType.ERROR, "InsertAffiliateFilter", "", $"Receipt of New Report Request Error: {ex.Message}");
            }

            return filter;
        }

        /// <summary>
        /// Returns true when an affiliate restriction applies. There are two cases: an invalid
        /// affiliate gets a subquery clause keyed on the current UTC tick count, and a valid
        /// affiliate other than QLM-NoSelect that lacks CanSeeAllData yields its own AffiliateID.
        /// Otherwise, or on an exception, the result is false with an empty out value.
        /// </summary>
        private bool TryGetAffiliateId(out String affiliateID)
        {
            Boolean returnView = false;
            affiliateID = String.Empty;

            try
            {
                QlmUserGroup currentAffiliate = AffiliateService.GetCurrentAffiliate(PortalSession);
                // The validation callback discards its messages, so only the boolean result is
                // used.
                if (!AffiliateService.IsAffiliateValid(currentAffiliate, message => { }))
                {
                    affiliateID = $@"LicenseServers.LicenseServerID IN (SELECT LicenseServerID FROM LicenseModels WHERE AffiliateID = {DateTime.UtcNow.Ticks})";
                    returnView = true;
                }
                else if (String.Compare(currentAffiliate.AffiliateID.Trim(), @"QLM-NoSelect", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    // Affiliates flagged CanSeeAllData get no restriction and fall through to
                    // false.
                    if (!currentAffiliate.CanSeeAllData)
                    {
                        affiliateID = currentAffiliate.AffiliateID;
                        returnView = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal.razor.cs", 610, EventType.ERROR, "GetCurrentAffiliate", "", $"Exception Error {ex.Message}");
            }

            return returnView;
        }

        #endregion

    }
}
