/*
 * Handles filter changes for the license and customer grids on the portal page.
 * ApplyFilterExpressionAsync takes a criteria object, falls back to the stored sort criteria when
 * the object isn't a CriteriaOperator, and passes the result to grid2 and to ApplyFilterAsync. It
 * then hides the license filter builder. OnClearFilterSetting clears user, query and customer
 * location state, removes the query string from the URL, and reloads state and authentication.
 * ResetFilters clears the customer criteria and moves to the next tab. ReloadLicenseData reloads
 * licenses only when a refresh is pending and, unless forced, no filtered rows are visible.
 */
using System;
using System.Threading.Tasks;
using QlmPortalNetCore.Services;
using QlmLicenseLib;
using QlmServerUtils;
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        public async Task ApplyFilterExpressionAsync(object filter)
        {
            try
            {
                LogEvent("QlmPortal", 2971, QlmApp.EventType.Development, "QlmPortal", "", "ApplyFilter start: " + (filter?.ToString() ?? "null") + " | " + (filter?.GetType().Name ?? "null") + " | " + (FilterPanelSortCriteria?.ToString() ?? "null") + " | " + (FilterPanelSortCriteria?.GetType().Name ?? "null"));
                // A null argument, or one that isn't a CriteriaOperator, gives null here, so the
                // stored sort criteria is used instead. If that is also null, both the grid and
                // ApplyFilterAsync receive null.
                FilterPanelCriteria = filter as CriteriaOperator;
                if (FilterPanelCriteria is null)
                {
                    FilterPanelCriteria = FilterPanelSortCriteria;
                }
                grid2?.SetFilterCriteria(FilterPanelCriteria);
                await ApplyFilterAsync("mpgLicense", FilterPanelCriteria);
                ShowLicenseFilterBuilder = false;
                LogEvent("QlmPortal", 2972, QlmApp.EventType.Development, "QlmPortal", "", "DataSource after ApplyFilter: " + (FilterPanelCriteria?.ToString() ?? "null") + " | " + (FilterPanelCriteria?.GetType().Name ?? "null"));
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal", 2973, QlmApp.EventType.Error, "QlmPortal", "", "ApplyFilter error: " + ex.Message);
                // Failures are shown to the user in the error popup and are not rethrown.
                ErrorMessage = "Error applying filter: " + ex.Message;
                ShowErrorPopup = true;
                await InvokeAsync(StateHasChanged);
            }
        }

        protected async Task OnClearFilterSetting()
        {
            try
            {
                LogEvent("QlmPortal", 2974, QlmApp.EventType.Development, "QlmPortal", "", "OnClearFilterSetting: " + CurrentUserName);
                CurrentUserName = string.Empty;
                GetPortalApp().CurrentQuery = null;
                CustomerCity = null;
                CustomerCountry = null;
                FilterPanelCriteria = null;
                FilterPanelSortCriteria = null;
                grid2?.ClearFilter();
                Uri currentUri = Nav.ToAbsoluteUri(Nav.Uri);
                // GetLeftPart(UriPartial.Path) keeps the scheme, authority and path and drops any
                // query string or fragment, so a query such as ?user=x disappears.
                string baseUri = currentUri.GetLeftPart(UriPartial.Path);
                // forceLoad false keeps the app loaded, and replace true overwrites the current
                // history entry instead of adding a new one.
                Nav.NavigateTo(baseUri, false, true);
                await LoadStateAsync();
                await AuthenticateAsync();
                StateHasChanged();
            }
            catch (Exception ex) { LogEvent("QlmPortal", 2975, QlmApp.EventType.Error, "QlmPortal", "", "OnClearFilterSetting error: " + ex.Message); }
        }

        protected async Task ResetFilters()
        {
            try
            {
                filterCriteria = null;
                CustomerFilterCriteria = null;
                await ApplyFilterAsync("mpgCustomer", null);
                // Switches to the tab after the current one.
                ActiveTabIndex = ActiveTabIndex + 1;
                await ReportOperationAsync("ResetFilters", null, 2976);
                LogEvent("QlmPortal", 2977, QlmPortalApp.EventType.Development, "QlmPortal", "", "ResetFilters done");
                StateHasChanged();
            }
            catch (Exception ex) { LogEvent("QlmPortal", 2978, QlmPortalApp.EventType.Warning, "QlmPortal", "", "ResetFilters error: " + ex.Message); }
        }

        protected async Task ReloadLicenseData(bool forceReload)
        {
            // Nothing happens unless a refresh has been flagged, even when forceReload is true.
            if (!IsRefreshPending)
            {
                return;
            }

            if (!forceReload)
            {
                // visibleRows stays 0 when no filter is set or no license data is loaded, so those
                // cases go on to the reload. A filter showing 3 rows skips the reload, while a
                // filter showing 0 rows reloads.
                int visibleRows = 0;
                if (FilterPanelCriteria is not null && LicenseData != null)
                {
                    visibleRows = grid2?.GetVisibleRowCount() ?? 0;
                }
                // The log line calls GetVisibleRowCount again and reports -1 when grid2 is null.
                LogEvent("QlmPortal", 2979, QlmApp.EventType.Development, "QlmPortal", "", $"ReloadLicenseData: visible rows {grid2?.GetVisibleRowCount() ?? -1}, records {LicenseData?.Count ?? 0}");
                if (visibleRows > 0)
                {
                    LogEvent("QlmPortal", 2980, QlmApp.EventType.Development, "QlmPortal", "", $"ReloadLicenseData skipped: {visibleRows} rows visible");
                    return;
                }
            }

            LogEvent("QlmPortal", 2981, QlmApp.EventType.Development, "QlmPortal", "", "ReloadLicenseData: reloading");
            await RunOperationAsync("ReloadLicenseData", null, 2981);
        }
    }
}
