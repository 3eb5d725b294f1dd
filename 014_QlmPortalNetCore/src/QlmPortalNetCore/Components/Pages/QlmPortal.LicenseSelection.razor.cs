/*
 * Keeps the portal's license grid in step with the page. It builds a query over ActivationLog for
 * a timestamp window, converts UTC times for display, fetches records by key, and tracks the
 * selected and edited records and the LicenseData list. ClearSelectionAsync rebuilds LicenseData
 * behind the UpdatingGraph flag and stamps CacheExpiry, which BuildCurrentQuery then uses as the
 * start of its window. RefreshStateAsync and ProcessActivationKeysAsync reset selection and
 * editing, then call ClearSelectionAsync(false). Most other methods change shared fields and then
 * ask for a re-render.
 */
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using QlmLicenseLib;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static QlmServerUtils.QlmApp;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Builds a query whose window runs from the last cache stamp to just after now. It stores
        /// the query on the portal app as CurrentQuery as well as returning it.
        /// </summary>
        private IsQuery BuildCurrentQuery()
        {
            DateTime now = DateTime.UtcNow;
            // With no CacheExpiry yet, the window starts 20 seconds before now.
            DateTime nextUpdate = CacheExpiry.HasValue
                ? CacheExpiry.Value
                : DateTime.UtcNow.AddSeconds(-20);

            // Moves the upper bound one second ahead and drops the fraction. For example,
            // 12:00:05.700 becomes 12:00:06.700 and then 12:00:06.000, so a record stamped in the
            // current second still falls inside the window.
            now = now.AddSeconds(1);
            now = now.AddMilliseconds(-now.Millisecond); //remove milliseconds

            // Both bounds use the same whole-second text format, so the window cannot be narrower
            // than the seconds it names.
            string dateFormat = "yyyy-MM-dd HH:mm:ss";
            string timeFrom = nextUpdate.ToString(dateFormat);
            string timeTo = now.ToString(dateFormat);
            string sT = $"Timestamp BETWEEN '{timeFrom}' AND '{timeTo}'";
            LogEvent("QlmPortal.BuildIsQuery", 353, EventType.DebugDetails, "QlmPortal.BuildIsQuery", string.Empty, $"Query: {sT}");

            IsQuery q = new IsQuery("LicKey", "ActivationLog", sT, string.Empty, false, false, string.Empty, string.Empty, string.Empty);
            GetPortalApp().CurrentQuery = q;
            return q;
        }

        /// <summary>
        /// Converts a UTC time for display. It uses the given zone only when CompressResults is
        /// true and a zone is supplied; otherwise it uses the server's local zone.
        /// </summary>
        internal DateTime ConvertTimeZone(DateTime dt, TimeZoneInfo? timeZoneInfo)
        {
            DateTime retDate = DateTime.MinValue;
            try
            {
                // CompressResults holds the value RefreshStateAsync reads from the browser's
                // isBrowserDSTActive function.
                if (CompressResults == true)
                {
                    if (timeZoneInfo != null)
                    {
                        retDate = TimeZoneInfo.ConvertTimeFromUtc(dt, timeZoneInfo);
                        LogEvent("QlmPortal.ConvertTimeToBrowserTimezone", 362, EventType.Debug, "QlmPortal", "", $"UTC={dt}, Browser time zone={retDate}, UtcOffset={timeZoneInfo.BaseUtcOffset.TotalHours}");
                    }
                    else
                    {
                        // ToLocalTime converts to the server machine's zone, not the browser's.
                        retDate = dt.ToLocalTime();
                        LogEvent("QlmPortal.ConvertTimeToBrowserTimezone", 367, EventType.Debug, "QlmPortal", "", $"UTC={dt}, Local={retDate}");
                    }
                }
                else
                {
                    retDate = dt.ToLocalTime();
                    LogEvent("QlmPortal.ConvertTimeToBrowserTimezone", 367, EventType.Debug, "QlmPortal", "", $"UTC={dt}, Local={retDate}");
                }
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal.ConvertTimeToBrowserTimezone", 369, EventType.ErrorDetails, "QlmPortal", "", $"Problem: {ex.Message}");
                // If conversion throws, the input is returned unchanged rather than
                // DateTime.MinValue.
                retDate = dt;
            }
            return retDate;
        }

        /// <summary>
        /// Returns null for a null or empty key, for an empty web service URL, or when the lookup
        /// throws. Otherwise it returns whatever GetAllKeyServerRecords yields for the key, the
        /// portal's license and the URL.
        /// </summary>
        private ArrayList? FindLicenseByKey(string? activationKey)
        {
            try
            {
                if (!string.IsNullOrEmpty(activationKey))
                    LogEvent("QlmPortal.GetActivationRecordsByKey", 382, EventType.DebugDetails, "QlmPortal", "", $"Portal key={activationKey}");
                else
                {
                    LogEvent("QlmPortal.GetActivationRecordsByKey", 376, EventType.Debug, "QlmPortal", "", "Empty key");
                    return null;
                }

                QlmLicense license = GetPortalApp().License;
                string params1 = GetPortalApp().webServiceUrl;
                LogEvent("QlmPortal.GetActivationRecordsByKey", 385, EventType.DebugDetails, "QlmPortal", "", $"Portal key = {activationKey}");

                if (string.IsNullOrEmpty(params1))
                {
                    LogEvent("QlmPortal.GetActivationRecordsByKey", 390, EventType.ErrorDetails, "QlmPortal", "", "Empty license manager params in data, application setting sLicenseMgrParm[0]");
                    return null;
                }
                LogEvent("QlmPortal.GetActivationRecordsByKey", 391, EventType.DebugDetails, "QlmPortal", "", $"Web service = {params1}");

                return GetAllKeyServerRecords(activationKey, license, params1);
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal.GetActivationRecordsByKey", 397, EventType.ErrorDetails, "QlmPortal", "", $"Problem with key={activationKey}, Error: {ex.Message}");
            }

            return null;
        }

        /// <summary>
        /// Shows one activation log entry in detail. When nothing is selected yet, or the entry
        /// carries a key, it also makes the matching grid row the only selection.
        /// </summary>
        private void SelectLicenseRecord(ActivationLog a)
        {
            try
            {
                LogEvent("QlmPortal.ShowConfigureComputer", 403, EventType.DebugDetails, "QlmPortal", "", $"cid={a.ComputerID}, ck={a.ComputerKey}");
                _selectedActivationLogInDetail = a;
                if (SelectedDataItems == null || SelectedDataItems.Count == 0 || a.ActivationKey != null)
                {
                    // Only the first row with an equal ActivationKey is taken. If no row matches,
                    // the current selection is left as it was.
                    LicenseInfoService.LicenseRecord? dataItem = LicenseData.FirstOrDefault(d => d.ActivationKey == a.ActivationKey);
                    if (dataItem != null)
                    {
                        LicenseInfoService.LicenseRecord[] items = [dataItem];
                        SelectedDataItems = items;
                        LogEvent("QlmPortal.ShowConfigureComputer", 411, EventType.DebugDetails, "QlmPortal", "", $"cid={dataItem.ActivationKey}");
                    }
                }
                _selectedActivationLogInDetail = a; // again: a new selection above clears it
                // The re-render is queued through InvokeAsync and not awaited, so this method
                // returns before the render runs.
                InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal.ShowConfigureComputer", 416, EventType.ErrorDetails, "QlmPortal", "", $"Problem: {ex.Message}");
            }
        }

        /// <summary>
        /// Opens the editor on the given entry. StateHasChanged is called directly, so callers must
        /// already be on the component's dispatcher.
        /// </summary>
        private void BeginEditLicense(ActivationLog a)
        {
            try
            {
                LogEvent("QlmPortal.ShowEditLicense", 440, EventType.DebugDetails, "QlmPortal", "", $"cid={a.ComputerID}, ck={a.ComputerKey}");
                ShowEditLicenseDetails = true;
                SelectedActivationLogToEdit = a;
                StateHasChanged();
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal.ShowEditLicense", 455, EventType.ErrorDetails, "QlmPortal", "", $"Problem: {ex.Message}");
            }
        }

        /// <summary>
        /// Goes through InvokeAsync so it can be called from outside the renderer's context.
        /// </summary>
        private async Task SetDetailsVisibleAsync(bool isVisible)
        {
            ShowEditLicenseDetails = isVisible;

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Rebuilds LicenseData from activation records and restamps CacheExpiry. UpdatingGraph is
        /// the guard against overlapping runs.
        /// </summary>
        private async Task ClearSelectionAsync(bool clearOnlyIfEmpty)
        {
            DateTime timestamp = DateTime.UtcNow;
            TimeSpan duration = TimeSpan.FromMinutes(15);

            // Runs when no rebuild is in progress. It can also override a stuck flag when
            // clearOnlyIfEmpty is false and the last stamp is over 15 minutes old: with a stamp at
            // 10:00 and now 10:20, 20 minutes exceeds 15 and it proceeds. With a null CacheExpiry
            // the subtraction is null, so the comparison is false.
            if ((UpdatingGraph == false) || ((clearOnlyIfEmpty == false) && ((timestamp - CacheExpiry) > duration)))
            {
                UpdatingGraph = true;
                CacheExpiry = DateTime.UtcNow;

                LicenseData = new List<LicenseInfoService.LicenseRecord>();
                LicenseData.Clear();

                if (GetPortalApp().LicenseValidated == true)
                {
                    var activationRecords = FindLicenseByKey(string.Empty);
                    if (activationRecords != null && activationRecords.Count > 0)
                    {
                        LicenseInfoService.LicenseRecord licenseData;

                        foreach (ActivationLog ar in activationRecords)
                        {
                            object arObj = ar;
                            string s = Newtonsoft.Json.JsonConvert.SerializeObject(arObj);
                            // A JSON round trip copies the matching fields of each ActivationLog
                            // into a LicenseRecord, because the two types are distinct.
                            licenseData = (LicenseInfoService.LicenseRecord?)JsonConvert.DeserializeObject(s, typeof(LicenseInfoService.LicenseRecord))!;

                            if (licenseData != null)
                                LicenseData.Add(licenseData);
                        }
                    }
                }

                // Releasing the flag lets the next call through without waiting out the 15
                // minutes.
                UpdatingGraph = false;
            }
        }

        /// <summary>
        /// Drops the first grid row with the given key; any later duplicates stay. It re-renders
        /// whenever LicenseData exists, even if nothing matched.
        /// </summary>
        private async Task RemoveActivationKeyAsync(string deletedActivationKey)
        {
            if (LicenseData != null)
            {
                LicenseInfoService.LicenseRecord? licenseData = LicenseData.FirstOrDefault(d => d.ActivationKey == deletedActivationKey);
                if (licenseData != null)
                {
                    _ = LicenseData.Remove(licenseData);
                }

                await InvokeAsync(StateHasChanged);
            }
        }

        private async Task RefreshStateAsync()
        {
            // The JavaScript result is stored in CompressResults, which chooses the path taken by
            // ConvertTimeZone.
            CompressResults = await JS.InvokeAsync<bool>("isBrowserDSTActive", Array.Empty<object>());

            if (SelectedDataItems != null)
                SelectedDataItems = null;

            // An entry with an empty key puts the editor into a blank state before the list is
            // rebuilt.
            BeginEditLicense(new ActivationLog() { ActivationKey = string.Empty });
            await ClearSelectionAsync(false);
        }

        /// <summary>
        /// Does nothing for a null or empty list. Otherwise it removes each key with a re-render
        /// per key, then clears the selection and runs a forced rebuild.
        /// </summary>
        private async Task ProcessActivationKeysAsync(List<string> activationKeys)
        {
            if (activationKeys != null && activationKeys.Count > 0)
            {
                foreach (string deletedActivationKey in activationKeys)
                {
                    await RemoveActivationKeyAsync(deletedActivationKey);
                }

                SelectedDataItems = null;
                await ClearSelectionAsync(false);
            }
        }
    }
}
