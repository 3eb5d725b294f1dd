/*
 * Refreshes a single license record in the portal's grid data and checks whether the calling
 * client's IP address may use the portal. ReloadLicenseRecordAsync fetches the record for an
 * activation key from LicenseService and swaps it into LicenseData. It then refreshes enabled
 * features, selects the new record and re-renders. If the fetch returns nothing or throws, it
 * falls back to ProcessQueueAsync and then ActivateLicenseAsync. IsClientIpAllowedAsync denies
 * access only when a server-held address list exists and lacks the client's address. SidebarGroup
 * and SidebarItem are plain property holders for sidebar groups and their entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QlmPortalNetCore.Services;
using static QlmServerUtils.QlmApp;
using QlmServerUtils;
using QlmPortalNetCore.Components.Shared;
using static QlmPortalNetCore.Services.LicenseInfoService;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace QlmPortalNetCore.Components.Pages;
using LicenseRecord = QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord;

/// <summary>
/// This class, at a minimum, must be public.
/// </summary>
/// <seealso cref="Microsoft.AspNetCore.Components.ComponentBase" />
public partial class QlmPortal : ComponentBase, IAsyncDisposable
{
    #region "onStateInitialized"

    /// <summary>
    /// Every log entry's event id is offset from _eventIdBase, so one base gives each outcome its
    /// own id. With base 100: missing key logs 100, start 101, replaced 102, no grid match 103,
    /// server returned null 104, exception 105.
    /// </summary>
    private async Task ReloadLicenseRecordAsync(string _activationKey, int _eventIdBase, string _operationName)
    {
        try
        {
            // Further processing is only carried out when an activation key was supplied.
            if (string.IsNullOrEmpty(_activationKey) == false)
            {
                // The start is logged before the awaited server call, so an entry exists even if
                // that call throws and lands in the catch.
                LogEvent(_MTxApp,
                         _eventIdBase + 1,
                         EventType.eInfo,
                         $"{MyAppName()}: {_operationName}",
                         "",
                         $"Reload of {_operationName.ToLower()} - Activation Key = {_activationKey}");
                // Fetch the most recent license details from the server.
                LicenseRecord _licRecord = await LicenseService.GetLicenseByActivationKeyAsync(_activationKey);
                // Update the license data collection with the latest key-requested record state received from the server.
                if (_licRecord != null)
                {
                    // Ordinal comparison makes the match case-sensitive. FindIndex returns the
                    // first matching position, so only the first record with this key is replaced,
                    // and -1 when none matches.
                    var _idx = LicenseData.FindIndex(_item => string.Equals(_item.ActivationKey, _activationKey, StringComparison.Ordinal));
                    // Ensure that only one record is updated.
                    if (_idx >= 0)
                    {
                        // The element is replaced in place, so the record keeps its grid position
                        // rather than moving to the end.
                        LicenseData[_idx] = _licRecord;
                        // Refresh all active feature-related collection assignments in the PopulateEnabledFeatures() routine.
                        PopulateEnabledFeatures(new List<LicenseRecord> { _licRecord });
                        LogEvent(_MTxApp,
                                 _eventIdBase + 2,
                                 EventType.eInfo,
                                 $"{MyAppName()}: {_operationName}",
                                 "",
                                 $"Activation Record index in the collection that was removed = {_idx}");
                    }
                    else
                    {
                        // A missing grid entry only logs a warning; the fetched record is still
                        // selected and the component re-rendered below.
                        LogEvent(_MTxApp,
                                 _eventIdBase + 3,
                                 EventType.eWarning,
                                 $"{MyAppName()}: {_operationName}",
                                 "",
                                 $"No matching index entry found in Activation Key collection, ActivationKey = {_activationKey}");
                    }
                    // Ensure the dialog opens with the latest fetched licence details.
                    SelectedDataItems = new LicenseRecord[1] { _licRecord };
                    // Update the grid to reflect any changed data
                    StateHasChanged();
                }
                else
                {
                    // A null result means the server had no record, so nothing in LicenseData or
                    // the selection is changed.
                    LogEvent(_MTxApp,
                             _eventIdBase + 4,
                             EventType.eWarning,
                             $"{MyAppName()}: {_operationName}",
                             "",
                             $"Unable to reload license record from QLM Server, ActivationKey = {_activationKey}");
                    // The queue is processed before ActivateLicenseAsync is awaited, and the catch
                    // block keeps the same order.
                    await ProcessQueueAsync();
                    await ActivateLicenseAsync(_activationKey);
                }
            }
            else
            {
                // An empty or null key uses the bare base id and makes no server call.
                LogEvent(_MTxApp,
                         _eventIdBase,
                         EventType.eWarning,
                         $"{MyAppName()}: {_operationName}",
                         "",
                         $"{MyAppName()}: {_operationName} reload not requested, there is an ActivationKey in service collection");
            }
        }
        catch (Exception ex)
        {
            // Only the exception message is logged; the stack trace is not recorded here.
            LogEvent(_MTxApp,
                     _eventIdBase + 5,
                     EventType.eError,
                     $"{MyAppName()}: {_operationName}",
                     "",
                     $"Problem initialising '{_operationName.ToLower()}' Page, Exception = {ex.Message}");
            await ProcessQueueAsync();
            // Only a null key skips reactivation; an empty key is still passed to
            // ActivateLicenseAsync.
            if (_activationKey != null)
            {
                await ActivateLicenseAsync(_activationKey);
            }
        }
    }

    #endregion

    #region "ClientAddressCheck"

    /// <summary>
    /// Checks whether the client's IP address is in the list of allowed addresses held on the server.
    /// </summary>
    /// <returns>False only when an address list exists and the client's address is not on it.</returns>
    private async Task<bool> IsClientIpAllowedAsync()
    {
        // Every path except a non-empty address list without a match returns true, including both
        // exception handlers.
        try
        {
            HttpContext? _httpContext = HttpContextAccessor?.HttpContext;
            // Without an HTTP context, for example once the original request has finished, no
            // address can be read, so the check allows access.
            if (_httpContext == null)
            {
                return true;
            }
            string _clientIp = GetClientIpAddress();
            // The empty-string default turns a missing property into "no list", which skips the
            // check and allows access.
            string _allowedAddresses = GetPortalApp().spMgr.GetServerPropertyNow(_httpContext, ResourceStrings.GetString(89796), ResourceStrings.GetString(87337), "");
            if (string.IsNullOrEmpty(_allowedAddresses) == false)
            {
                // StringSplitOptions.None keeps empty entries. They never match a real address, so
                // they are harmless.
                string[] _addresses = _allowedAddresses.Split((char)BlobArrayReader.GetInt32(87), StringSplitOptions.None);
                foreach (string _address in _addresses)
                {
                    // Each entry is trimmed but the client IP is not, and the comparison is an
                    // exact, case-sensitive string match. An entry padded with spaces still
                    // matches.
                    if (_address.Trim() == _clientIp)
                    {
                        return true;
                    }
                }
                // Denial is logged twice, once through LogEvent and once through LogErrorAsync,
                // before false is returned.
                string _message = ResourceStrings.GetString(87315) + _clientIp + ResourceStrings.GetString(87390);
                LogEvent(ResourceStrings.GetString(87708),
                         BlobArrayReader.GetInt32(1055),
                         EventType.eWarning,
                         ResourceStrings.GetString(87786),
                         "",
                         _message);
                await LogErrorAsync(_message);
                return false;
            }
        }
        catch (ObjectDisposedException)
        {
            // A disposed object during the check is treated as a warning and access is allowed.
            LogEvent(ResourceStrings.GetString(87708),
                     BlobArrayReader.GetInt32(1056),
                     EventType.eWarning,
                     ResourceStrings.GetString(87786),
                     "",
                     ResourceStrings.GetString(87609));
            return true;
        }
        catch (Exception ex)
        {
            // Any other exception is logged as an error and falls through to the final return
            // true.
            LogEvent(ResourceStrings.GetString(87708),
                     BlobArrayReader.GetInt32(1056),
                     EventType.eError,
                     ResourceStrings.GetString(87786),
                     "",
                     ex.Message);
        }
        return true;
    }

    #endregion
}

#region "SidebarGroup"
/// <summary>
/// Holds one sidebar section: a title, its entries and whether it is shown collapsed. A new group
/// has an empty title, an empty item list and starts expanded.
/// </summary>
public class SidebarGroup
{
    private string _title = string.Empty;
    public string Title { get => _title; set => _title = value; }
    private List<SidebarItem> _sidebarItems = new List<SidebarItem>();
    /// <summary>
    /// The setter replaces the whole list reference, and assigning null is not prevented.
    /// </summary>
    public List<SidebarItem> Items { get => _sidebarItems; set => _sidebarItems = value; }
    private bool _collapsed = false;
    public bool Collapsed { get => _collapsed; set => _collapsed = value; }

}

#endregion

#region "SidebarItem"
/// <summary>
/// Describes one sidebar entry: its label, the key used to filter by, and an optional icon.
/// </summary>
public class SidebarItem
{
    private string _displayName = string.Empty;
    public string DisplayName { get => _displayName; set => _displayName = value; }
    private string _filterKey = string.Empty;
    public string FilterKey { get => _filterKey; set => _filterKey = value; }
    /// <summary>
    /// Unlike the other fields, the icon path starts as null and may stay null when an entry has no
    /// icon.
    /// </summary>
    private string? _iconPath;
    public string? IconPath { get => _iconPath; set => _iconPath = value; }

}

#endregion
