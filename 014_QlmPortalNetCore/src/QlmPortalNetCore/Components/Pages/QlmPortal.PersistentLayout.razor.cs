/*
 * Reapplies saved column grouping to the customer grid `grid2` and the license grid `grid`, opens
 * the activation log detail flow for the selected license, reloads affiliate data and preselects a
 * customer. Layouts are JSON strings held in `DefaultLayoutPath` and `ExportFormat`. Each is
 * deserialized into a DevExpress `GridPersistentLayout`, and only its grouped columns are replayed
 * through `GroupBy`. Each outcome and failure is written through `LogEvent` with its own event id
 * (1018–1026).
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using QlmPortalNetCore.Services;

namespace QlmPortalNetCore.Components.Pages;

public partial class QlmPortal : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Restores the grouping stored in the persistent layouts <see cref="DefaultLayoutPath"/>
    /// and <see cref="ExportFormat"/> on <c>grid2</c> and <c>grid</c>.
    /// </summary>
    async Task ApplyPersistentLayoutToGrids()
    {
        // The outer catch handles any non-JSON failure. It also skips whatever grid has not been
        // processed yet.
        try
        {
            // Skipped when the layout string is null or empty, or when the grid reference is not
            // yet set.
            if (!string.IsNullOrEmpty(DefaultLayoutPath) && grid2 is not null)
            {
                try
                {
                    // The string is parsed as JSON content, not read as a file path. Malformed
                    // text raises `JsonException`, which the inner catch logs as event 1023.
                    var layout = System.Text.Json.JsonSerializer.Deserialize<DevExpress.Blazor.GridPersistentLayout>(DefaultLayoutPath);
                    if (layout?.Columns is not null)
                    {
                        // Builds the grouping order. For example, columns A (GroupIndex 1), B
                        // (GroupIndex 0) and C (no index) yield ["B", "A"]. Columns without a
                        // GroupIndex are dropped.
                        var groupedFields = layout.Columns
                            .Where(c => c.GroupIndex.HasValue)
                            .OrderBy(c => c.GroupIndex)
                            .Select(c => c.FieldName)
                            .ToArray();

                        if (groupedFields.Length > 0)
                        {
                            // `GroupBy` is called once per field in ascending GroupIndex order, so
                            // B is applied before A.
                            foreach (var fieldName in groupedFields)
                                grid2.GroupBy(fieldName);

                            // Logging happens only when at least one field was grouped. A layout
                            // with no grouped columns leaves the grid untouched and logs nothing.
                            LogEvent(ResourceStrings.GetString(81886), 1022, QlmPortalApp.EventType.Information,
                                ResourceStrings.GetString(79693),
                                "", $"Customer grid persistent layout applied. Grouped by: {string.Join(", ", groupedFields)}");
                        }
                    }
                }
                catch (System.Text.Json.JsonException jex)
                {
                    LogEvent(ResourceStrings.GetString(81886), 1023, QlmPortalApp.EventType.Error,
                        ResourceStrings.GetString(79693),
                        "", $"Could not parse customer grid persistent layout: {jex.Message}");
                }
            }

            // Runs regardless of the customer grid's result, because that block's JSON errors are
            // caught inside it.
            if (!string.IsNullOrEmpty(ExportFormat) && grid is not null)
            {
                try
                {
                    var layout = System.Text.Json.JsonSerializer.Deserialize<DevExpress.Blazor.GridPersistentLayout>(ExportFormat);
                    if (layout?.Columns is not null)
                    {
                        var groupedFields = layout.Columns
                            .Where(c => c.GroupIndex.HasValue)
                            .OrderBy(c => c.GroupIndex)
                            .Select(c => c.FieldName)
                            .ToArray();

                        if (groupedFields.Length > 0)
                        {
                            foreach (var fieldName in groupedFields)
                                grid.GroupBy(fieldName);

                            LogEvent(ResourceStrings.GetString(81886), 1024, QlmPortalApp.EventType.Information,
                                ResourceStrings.GetString(79693),
                                "", $"License grid persistent layout applied. Grouped by: {string.Join(", ", groupedFields)}");
                        }
                    }
                }
                catch (System.Text.Json.JsonException jex)
                {
                    LogEvent(ResourceStrings.GetString(81886), 1025, QlmPortalApp.EventType.Error,
                        ResourceStrings.GetString(79693),
                        "", $"Could not parse license grid persistent layout: {jex.Message}");
                }
            }
        }
        catch (Exception ex)
        {
            LogEvent(ResourceStrings.GetString(81886), 1026, QlmPortalApp.EventType.Error,
                ResourceStrings.GetString(79693),
                "", ResourceStrings.GetString(88741) + ex.Message);
        }

        // Nothing is awaited above, so the method completes synchronously.
        await Task.CompletedTask;
    }

    /// <summary>
    /// Opens the Activation Log In Detail flyout for the license selected in the grid.
    /// </summary>
    async Task OpenActivationLogInDetailFlyout()
    {
        // The `as` cast gives null when there is no selection or the first item is not a
        // `LicenseRecord`.
        var selectedLicense = SelectedDataItems?.FirstOrDefault() as LicenseInfoService.LicenseRecord;
        if (selectedLicense != null)
        {
            // When nothing valid is selected, this assignment is skipped. The key keeps whatever
            // value the field already held, and the calls below still run with it.
            _lastEditedLicenseKey = selectedLicense.ActivationKey;
            LogEvent(ResourceStrings.GetString(89326), 1018, QlmPortalApp.EventType.Information,
                ResourceStrings.GetString(86900),
                "", $"ActivationLogInDetail: Flyout opened for license (valid) {_lastEditedLicenseKey}");
        }

        _selectedActivationLogInDetail = null;
        // State is loaded, then authentication runs, and only then is activation attempted with
        // the remembered key.
        await LoadStateAsync();
        await AuthenticateAsync();
        await ActivateLicenseAsync(_lastEditedLicenseKey);
        // Clears the key after activation so a later call without a selection does not reuse it.
        _lastEditedLicenseKey = null!;
    }

    /// <summary>
    /// Resolves the key of the current user and reloads the affiliate data for it.
    /// </summary>
    async Task ReloadAffiliateForCurrentUserAsync()
    {
        // The resolved key is passed straight to the reload, with `true` as its second argument.
        string userKey = await ResolveUserKeyAsync();
        await ReloadAffiliateAsync(userKey, true);
    }

    /// <summary>
    /// Selects the customer with the given id in the customer list.
    /// </summary>
    async Task SelectCustomerAsync(int? customerId)
    {
        // A missing id or unloaded customer list returns silently, without logging.
        if (!customerId.HasValue || customerRecords == null)
            return;

        try
        {
            // The nullable id is compared with lifted equality. The first customer with a matching
            // `CustomerID` is taken.
            var customer = customerRecords.FirstOrDefault(c => c.CustomerID == customerId);
            if (customer != null)
            {
                SelectedCustomerItems = new[] { customer };
                LogEvent(ResourceStrings.GetString(81367), 1019, QlmPortalApp.EventType.Information,
                    ResourceStrings.GetString(81373),
                    "", $"Prefilled customer request with: {customerId}");
                // Requests a re-render so the grid shows the new selection.
                StateHasChanged();
            }
            else
            {
                // An id with no matching customer only logs a warning. The existing selection is
                // left unchanged.
                LogEvent(ResourceStrings.GetString(81367), 1020, QlmPortalApp.EventType.Warning,
                    ResourceStrings.GetString(81373),
                    "", $"Could not load latest edited service request for license: {customerId}");
            }
        }
        catch (Exception ex)
        {
            LogEvent(ResourceStrings.GetString(81367), 1021, QlmPortalApp.EventType.Error,
                ResourceStrings.GetString(81373),
                "", ResourceStrings.GetString(81585) + ex.Message);
        }
    }
}
