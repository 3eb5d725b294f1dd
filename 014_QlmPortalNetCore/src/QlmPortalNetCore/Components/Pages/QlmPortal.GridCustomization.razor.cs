/*
 * Supplies the event handlers and helpers that customize the DevExpress license grid: cell and
 * summary text, row and caption CSS classes, and logging of grid state changes. Grid callbacks
 * read grid2, ActivationCount and the portal app's time zone and format settings, and write
 * IsChartLoading. ApplySecurityCriteria rewrites a SQL string with an extra filter, and calls
 * FindTopLevelWhere to find where that filter belongs. Every failure is caught and sent to
 * LogEvent, and the handler then falls back to a default result rather than throwing.
 */
using CsvHelper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using QlmUtils;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using ClosedXML.Excel;
using DevExpress.Blazor;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        private void LogGridState(string gridState)
        {
            try
            {
                // scope is chosen from ActivationCount: one string for 0, one for 1, and a third
                // for every other value.
                string scope;
                if (ActivationCount == 0)
                {
                    scope = ResourceStrings.GetString(185489);
                }
                else if (ActivationCount == 1)
                {
                    scope = ResourceStrings.GetString(185358);
                }
                else
                {
                    scope = ResourceStrings.GetString(185364);
                }

                // This compares against the same string the last branch assigns, so counts other
                // than 0 or 1 skip logging and saving, unless the resource strings happen to be
                // equal.
                if (scope != ResourceStrings.GetString(185364))
                {
                    string doj = ResourceStrings.GetString(185372);
                    int dok = BlobArrayReader.GetInt32(760);
                    string dom = ResourceStrings.GetString(185450);
                    string don = "";

                    // A null gridState is logged with a length of 0.
                    LogEvent(doj, dok, QlmPortalApp.EventType.Information, dom, don, $"Grid {scope} {gridState?.Length ?? 0}.");
                    // The task is discarded, so this method returns without waiting, and the catch
                    // below does not see exceptions thrown inside SaveGridStateAsync.
                    _ = Task.Run(() => SaveGridStateAsync(scope, gridState));
                }
            }
            catch (Exception ex)
            {
                LogEvent(
                    ResourceStrings.GetString(185372),
                    BlobArrayReader.GetInt32(761),
                    QlmPortalApp.EventType.Error,
                    ResourceStrings.GetString(185450),
                    "",
                    $"DoGridStateChangedAsync Error: {ex.Message}"
                );
            }
        }

        private void CustomizeGridElement(DevExpress.Blazor.GridCustomizeElementEventArgs a)
        {
            try
            {
                if (a.ElementType == GridElementType.GridCaption)
                {
                    // The caption gets the group-mode class only while grid2 has at least one
                    // grouped column.
                    if (grid2 != null && grid2.GetGroupCount() > 0)
                    {
                        a.CssClass = "pc-group-mode";
                    }
                }

                if (a.ElementType == GridElementType.DataRow)
                {
                    var row = a.Grid.GetDataItem(a.VisibleIndex);

                    // && binds tighter than ||, so a row is flagged when both counts are set and
                    // AvailableLicenses >= NumLicenses, or when NumLicenses is null, or when it is
                    // 1 or less.
                    if (row is LicenseInfoService.LicenseRecord item)
                        if (item.AvailableLicenses != null && item.NumLicenses != null
                            && item.AvailableLicenses >= item.NumLicenses
                            || item.NumLicenses == null || item.NumLicenses <= 1)
                        {
                            // Appending and then trimming keeps any classes already set, and
                            // leaves a single class name when CssClass was null or empty.
                            a.CssClass = (a.CssClass + " pc-alert").Trim();
                        }
                }

                // Detect grouping state change
                if (grid2 != null)
                {
                    bool group = grid2.GetGroupCount() > 0;
                    // IsChartLoading follows the grouping state on every element callback, and it
                    // is assigned only when the value changes.
                    if (group != IsChartLoading)
                    {
                        IsChartLoading = group;
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(182951), BlobArrayReader.GetInt32(261), QlmApp.EventType.Error, ResourceStrings.GetString(182930),
                    $"Format", $"Exception: {ex.Message}");
            }
        }

        private void FormatCellDisplayText(DevExpress.Blazor.GridCustomizeCellDisplayTextEventArgs a)
        {
            var dateFields = new[] { "DateAdded", "DateModified", "StartDate", "EndDate", "Modified", "DateQueued", "DateDone" };
            // The match is exact and case-sensitive, so only these field names are reformatted.
            if (dateFields.Contains(a.FieldName))
            {
                if (a.Value is not null)
                {
                    try
                    {
                        // The cast throws when Value is not a DateTime, and the catch then shows
                        // the raw value.
                        var dateTimeData = (DateTime)a.Value;
                        var dateTimeZone = GetPortalApp().GetLocalTime(dateTimeData, GetPortalApp().TimeZoneInfo);

                        // Minimum and too-early dates show as blank rather than as a placeholder
                        // date.
                        if (dateTimeZone == DateTime.MinValue || dateTimeZone <= IsUtils.IsDate.MinAspValue)
                            a.DisplayText = string.Empty;
                        else
                            a.DisplayText = dateTimeZone.ToString(GetPortalApp().DateTimeFormat);
                    }
                    catch (Exception ex)
                    {
                        LogEvent(ResourceStrings.GetString(183988), BlobArrayReader.GetInt32(762), QlmApp.EventType.Warning, ResourceStrings.GetString(183938),
                            $"dueDate", string.Concat("dateTimeData: ", a.FieldName, " Date error ", ex.Message));

                        a.DisplayText = a.Value?.ToString() ?? string.Empty;
                    }
                }
            }
        }

        private void FormatSummaryDisplayText(DevExpress.Blazor.GridCustomizeSummaryDisplayTextEventArgs a)
        {
            if (a.Item.SummaryType == GridSummaryItemType.Count)
            {
                // Only Count summaries are rewritten, with the value placed between two resource
                // strings; other summary types keep their default text.
                a.DisplayText = $"{ResourceStrings.GetString(184050)}{a.Value}{ResourceStrings.GetString(184048)}";
            }
        }

        private Task OnDataItemDeleting(DevExpress.Blazor.GridDataItemDeletingEventArgs a)
        {
            // Deletion needs no extra work here: the handler completes at once and does not cancel
            // the delete.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns querySql unchanged when securityCriteria is blank or when rewriting throws;
        /// otherwise it returns the query with the criteria added as a filter.
        /// </summary>
        private string ApplySecurityCriteria(string querySql, string securityCriteria)
        {
            if (!string.IsNullOrWhiteSpace(securityCriteria))
            {
                try
                {
                    var query = querySql.Trim();
                    var orderByClause = string.Empty;
                    var orderByIndex = query.IndexOf(ResourceStrings.GetString(184015), StringComparison.OrdinalIgnoreCase);
                    // The trailing clause is split off only when the match is past position 0, and
                    // it is reattached after the filter.
                    if (orderByIndex > 0)
                    {
                        orderByClause = query[orderByIndex..];
                        query = query[..orderByIndex].Trim();
                    }

                    string result;
                    if (query.StartsWith(ResourceStrings.GetString(180385), StringComparison.OrdinalIgnoreCase))
                    {
                        // A top-level WHERE has its condition grouped and the filter added with AND;
                        // otherwise a new WHERE is added.
                        var whereIndex = FindTopLevelWhere(query);
                        // whereIndex + 5 is just past the five letters of "where". For a tail "...
                        // WHERE a=1 OR b=2" with criteria "c=3", the result is "... WHERE ( a=1 OR
                        // b=2) AND (c=3) ". Grouping the old condition keeps its OR from bypassing
                        // the filter.
                        result = whereIndex >= 0
                            ? $"{query[..(whereIndex + 5)]} ({query[(whereIndex + 5)..]}) AND ({securityCriteria}) {orderByClause}"
                            : $"{query} WHERE ({securityCriteria}) {orderByClause}";
                    }
                    else
                    {
                        // A query that does not start with the expected prefix is wrapped whole
                        // between two resource strings, followed by the criteria.
                        result = $"{ResourceStrings.GetString(181278)}{query}{ResourceStrings.GetString(181276)}{securityCriteria}) {orderByClause}";
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    LogEvent(
                        ResourceStrings.GetString(181348),
                        BlobArrayReader.GetInt32(763),
                        QlmApp.EventType.Warning,
                        ResourceStrings.GetString(181362),
                        "",
                        $"AdjustQueryWhereClause Error: {ex.Message}"
                    );
                    return querySql;
                }
            }
            return querySql;
        }

        /// <summary>
        /// Returns the index of the first "where" keyword at parenthesis depth 0, or -1. In "SELECT
        /// x FROM (SELECT y FROM t WHERE a=1) s WHERE b=2", the inner one is at depth 1, so the
        /// outer one's index is returned.
        /// </summary>
        private static int FindTopLevelWhere(string sql)
        {
            int depth = 0;
            bool inQuote = false, inBracket = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                // Text inside single quotes and square brackets is skipped, so 'where' and [where]
                // never match. A doubled quote closes and then reopens the literal, which keeps
                // the scan aligned.
                if (inQuote) { if (c == '\'') inQuote = false; continue; }
                if (inBracket) { if (c == ']') inBracket = false; continue; }
                if (c == '\'') inQuote = true;
                else if (c == '[') inBracket = true;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && string.Compare(sql, i, "where", 0, 5, StringComparison.OrdinalIgnoreCase) == 0
                    && (i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_' || sql[i - 1] == '.'))
                    && (i + 5 >= sql.Length || !(char.IsLetterOrDigit(sql[i + 5]) || sql[i + 5] == '_')))
                    return i;
            }
            return -1;
        }

        private static string RemoveSqlComments(string sql)
        {
            try
            {
                var pattern = @"/\*.*?\*/";
                // Each comment becomes a space, so the tokens on either side stay separate.
                return Regex.Replace(sql, pattern, " ", RegexOptions.IgnoreCase);
            }
            catch (Exception ex)
            {
                LogEvent(
                    ResourceStrings.GetString(196536),
                    BlobArrayReader.GetInt32(316),
                    QlmApp.EventType.Warning,
                    ResourceStrings.GetString(196486),
                    "",
                    $"Replace QlmFunc.cA Error: {ex.Message}"
                );
                return sql;
            }
        }

        private int GetFilterIndex(string filterKey)
        {
            // A key missing from ActivationCounts counts as 0.
            if (!ActivationCounts.TryGetValue(filterKey, out int count))
                return 0;
            return count;
        }

        private bool QueryExists(string name)
        {
            try
            {
                var fCtl = GetPortalApp().GetQueriesMgr();
                // The name comparison ignores case, and the loop returns on the first match.
                foreach (var iq in fCtl.Queries)
                {
                    var iQuery = iq;
                    if (string.Equals(iQuery.Name, name, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(196599), BlobArrayReader.GetInt32(336), QlmApp.EventType.Warning, ResourceStrings.GetString(196545),
                $"GetQueriesMgr", $"GetQueries: {name} - {ex.Message}");
            }

            // Reached when no name matches, and also after a logged exception, so a failure reads
            // as "not found".
            return false;
        }
    }
}
