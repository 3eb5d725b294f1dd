/*
 * Handles notifications that change which licence records the portal grid shows, and saves the
 * side panel width. HandleLicenseChangeAsync lower-cases the action name and compares it with
 * three resource strings. One branch looks up each activation key through LicenseService and
 * inserts the records it finds at the top of LicenseData. Another removes matching records and
 * checks whether the active filter still shows anything, and the third resets filter, sort and
 * cache state. Each step is written to the event log with a code derived from errorCodeBase, and
 * ProcessQueueAsync runs when the insert path finds nothing or the handler throws.
 */
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using QlmPortalNetCore.Components.Layout;
using QlmPortalNetCore.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using QlmLicenseLib;
using QlmServerUtils;
using static QlmLicenseLib.ResultDataMgr;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        // Adds, removes or clears licences in the grid in response to an external notification.
        public async Task HandleLicenseChangeAsync(int errorCodeBase, string action, List<string> activationKeys)
        {
            try
            {
                // This entry is logged before any branching, so a null activationKeys is counted
                // as 0 and a null action still produces it; ToLower below would then throw and be
                // caught by the outer handler.
                LogEvent(ResourceStrings.GetString(85408), errorCodeBase, QlmApp.EventType.Information, ResourceStrings.GetString(85480) + action, "",
                    $"{ResourceStrings.GetString(85441)}{action}{ResourceStrings.GetString(85282)}{activationKeys?.Count ?? 0}");

                string actionName = action.ToLower();

                // Because action is lower-cased, differently cased names reach the same branch,
                // provided the resource string is itself lower case.
                if (actionName == ResourceStrings.GetString(85298))
                {
                    if (activationKeys == null || activationKeys.Count == 0)
                    {
                        // Offsets added to errorCodeBase give each log entry its own code; with a
                        // base of 500 this warning is 501 and the success summary further down is
                        // 504.
                        LogEvent(ResourceStrings.GetString(85408), errorCodeBase + 1, QlmApp.EventType.Warning, ResourceStrings.GetString(85345), "", ResourceStrings.GetString(83167));
                        return;
                    }

                    var licenses = new List<LicenseInfoService.LicenseRecord>();
                    // Each key is fetched with its own try/catch, so a failing lookup is logged
                    // and skipped without losing the records already gathered; a null result is
                    // logged as a warning rather than thrown.
                    foreach (string activationKey in activationKeys)
                    {
                        try
                        {
                            LicenseInfoService.LicenseRecord license = await LicenseService.GetLicenseByActivationKeyAsync(activationKey);
                            if (license != null)
                            {
                                licenses.Add(license);
                            }
                            else
                            {
                                LogEvent(ResourceStrings.GetString(85408), errorCodeBase + 2, QlmApp.EventType.Warning, ResourceStrings.GetString(85345), "", ResourceStrings.GetString(82953) + activationKey);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent(ResourceStrings.GetString(85408), errorCodeBase + BlobArrayReader.GetInt32(7), QlmApp.EventType.Error, ResourceStrings.GetString(85345), "",
                                ResourceStrings.GetString(83017) + activationKey + ResourceStrings.GetString(83378) + ex.Message);
                        }
                    }

                    if (licenses.Count > 0)
                    {
                        // New records go in at index 0 in the order their keys were given, and the
                        // first becomes the selection. For keys [A, B, C] where B is not found,
                        // the list begins A, C, ActivationAttempts grows by 2 and A is selected.
                        LicenseData.InsertRange(0, licenses);
                        ActivationAttempts += licenses.Count;
                        SelectedDataItems = new[] { licenses[0] };
                        LogEvent(ResourceStrings.GetString(85408), errorCodeBase + 4, QlmApp.EventType.Information, ResourceStrings.GetString(85345), "",
                            $"{ResourceStrings.GetString(83336)}{licenses.Count}{ResourceStrings.GetString(83352)}");
                        StateHasChanged();
                    }
                    else
                    {
                        LogEvent(ResourceStrings.GetString(85408), errorCodeBase + BlobArrayReader.GetInt32(6), QlmApp.EventType.Warning, ResourceStrings.GetString(85345), "", ResourceStrings.GetString(83438));
                        // With nothing to insert, the grid is left as it was and queued work is
                        // processed instead.
                        await ProcessQueueAsync();
                    }
                }
                else if (actionName == ResourceStrings.GetString(85302))
                {
                    if (activationKeys == null || activationKeys.Count == 0)
                    {
                        LogEvent(ResourceStrings.GetString(85408), errorCodeBase + 1, QlmApp.EventType.Warning, ResourceStrings.GetString(83242), "", ResourceStrings.GetString(83205));
                        return;
                    }

                    // The filter is captured before any removal so that the filter in force when
                    // the notification arrived can be re-checked against the shortened list.
                    CriteriaOperator previousFilter = FilterPanelCriteria;
                    int removedCount = 0;
                    foreach (string activationKey in activationKeys)
                    {
                        var matcher = new ActivationKeyMatcher();
                        matcher.Key = activationKey;
                        // FindIndex returns only the first match, so each key removes at most one
                        // record; a key listed twice removes two records only if two match.
                        // ActivationAttempts falls by one per removal, mirroring the increase in
                        // the insert branch.
                        int index = LicenseData.FindIndex(matcher.MatchesKeyFilter);
                        if (index >= 0)
                        {
                            LicenseData.RemoveAt(index);
                            removedCount++;
                            ActivationAttempts--;
                            LogEvent(ResourceStrings.GetString(85408), errorCodeBase + 2, QlmApp.EventType.Information, ResourceStrings.GetString(83242), "",
                                $"{ResourceStrings.GetString(83322)}{index}{ResourceStrings.GetString(83378)}{matcher.Key}");
                        }
                        else
                        {
                            LogEvent(ResourceStrings.GetString(85408), errorCodeBase + BlobArrayReader.GetInt32(7), QlmApp.EventType.Warning, ResourceStrings.GetString(83242), "", ResourceStrings.GetString(83280) + matcher.Key);
                        }
                    }

                    if (removedCount > 0)
                    {
                        SelectedDataItems = Array.Empty<object>();
                        // Replacing LicenseData with a copy gives it a new list instance that
                        // holds the same records.
                        LicenseData = new List<LicenseInfoService.LicenseRecord>(LicenseData);

                        bool clearFilter = false;
                        if (previousFilter is not null)
                        {
                            int remainingCount = CountFilteredLicenses(previousFilter);
                            LogEvent(ResourceStrings.GetString(85408), errorCodeBase + BlobArrayReader.GetInt32(26), QlmApp.EventType.Information, ResourceStrings.GetString(83242), "",
                                $"{ResourceStrings.GetString(83639)}{remainingCount}{ResourceStrings.GetString(83596)}{LicenseData.Count}{ResourceStrings.GetString(83555)}");
                            // Example: if a filter matched three records and all three keys were
                            // removed, CountFilteredLicenses returns 0, so the filter, sort and
                            // tooltip are cleared. If one record still matches, the filter stays
                            // and only the tooltip is set to it. With no previous filter, neither
                            // branch below runs.
                            clearFilter = remainingCount == 0;
                        }

                        if (clearFilter)
                        {
                            FilterPanelCriteria = null;
                            FilterPanelSortCriteria = null;
                            TooltipCriteria = null;
                            ApplyFilterAsync(ResourceStrings.GetString(83543), null);
                            LogEvent(ResourceStrings.GetString(85408), errorCodeBase + BlobArrayReader.GetInt32(37), QlmApp.EventType.Information, ResourceStrings.GetString(83242), "", ResourceStrings.GetString(83548));
                            // grid2 may be null, in which case only the stored criteria are reset.
                            grid2?.ClearFilter();
                        }
                        else if (previousFilter is not null)
                        {
                            TooltipCriteria = previousFilter;
                            LogEvent(ResourceStrings.GetString(85408), errorCodeBase + BlobArrayReader.GetInt32(36), QlmApp.EventType.Information, ResourceStrings.GetString(83242), "",
                                $"{ResourceStrings.GetString(83931)}{previousFilter}");
                        }

                        LogEvent(ResourceStrings.GetString(85408), errorCodeBase + 4, QlmApp.EventType.Information, ResourceStrings.GetString(83242), "",
                            $"{ResourceStrings.GetString(96417)}{removedCount}{ResourceStrings.GetString(96444)}");
                        StateHasChanged();
                    }
                }
                else if (actionName == ResourceStrings.GetString(85269))
                {
                    // This branch leaves the records untouched; it only drops the filter and sort
                    // criteria, clears the cache expiry and resets the pending-refresh flag.
                    FilterPanelCriteria = null;
                    FilterPanelSortCriteria = null;
                    CacheExpiry = null;
                    IsRefreshPending = false;
                    grid2?.ClearFilter();
                    LogEvent(ResourceStrings.GetString(85408), errorCodeBase + 1, QlmApp.EventType.Information, ResourceStrings.GetString(97197), "", ResourceStrings.GetString(97278));
                    StateHasChanged();
                }
                else
                {
                    // Unrecognised actions are logged as errors and otherwise ignored.
                    LogEvent(ResourceStrings.GetString(85408), errorCodeBase + BlobArrayReader.GetInt32(141), QlmApp.EventType.Error, ResourceStrings.GetString(97078), "", ResourceStrings.GetString(97053) + action);
                }
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(85408), errorCodeBase + BlobArrayReader.GetInt32(1054), QlmApp.EventType.Error, ResourceStrings.GetString(97078), "",
                    $"{ResourceStrings.GetString(97119)}{action}{ResourceStrings.GetString(97391)}{ex.Message}{ResourceStrings.GetString(97357)}");
                // Any exception not caught per key ends here, including a null action failing at
                // ToLower; queued work is still processed afterwards.
                await ProcessQueueAsync();
            }
        }

        // Applies a new side panel width and stores it as a user setting.
        public async Task OnSidebarWidthChanged(int width)
        {
            SidebarWidth = width;
            // InvokeAsync runs the re-render on the component's dispatcher, so this method can be
            // called from outside the render context. The new width is shown before it is stored,
            // so a failing store leaves it on screen while the exception reaches the caller.
            await InvokeAsync(StateHasChanged);
            await StoreLayoutAsync(ResourceStrings.GetString(78521), width.ToString());
        }
    }
}
