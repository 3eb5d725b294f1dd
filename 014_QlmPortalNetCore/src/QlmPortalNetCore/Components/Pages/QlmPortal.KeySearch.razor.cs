/*
 * Handles the portal page's activation-key search and filter actions. It counts how many loaded
 * licenses a pending filter matches, reacts to a newly entered key, copies values to the
 * clipboard, resets filters and clears the query before reloading. The methods share the
 * component's filter criteria, license data and user and customer fields, and each step is
 * recorded through LogEvent with a numeric event id.
 */
using CsvHelper.Configuration;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using QlmPortalNetCore.Components.Layout;
using QlmPortalNetCore.Helpers;
using static QlmPortalNetCore.Services.LicenseInfoService;
using QlmServerUtils;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace QlmPortalNetCore.Components.Pages;
using LicenseRecord = QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord;

public partial class QlmPortal : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Runs only when a refresh is pending and filter criteria exist. It counts licenses whose
    /// activation key appears as a substring of the criteria text, so criteria text holding two
    /// loaded keys gives a count of 2 and nothing further runs.
    /// </summary>
    private async Task CheckLicenseMatch(string key)
    {
        if (IsRefreshPending && FilterPanelCriteria is not null)
        {
            string criteria = FilterPanelCriteria.ToString();
            int matchCount = 0;
            // The resource string is stripped from the key only for the log text; matching uses
            // the criteria, not the key.
            string displayKey = key.Replace(ResourceStrings.GetString(106999), "");
            foreach (LicenseRecord license in LicenseData)
            {
                // Null keys are skipped because string.Contains throws on a null argument.
                if (license.ActivationKey != null && criteria.Contains(license.ActivationKey))
                {
                    matchCount += 1;
                }
            }

            LogEvent(ResourceStrings.GetString(106959), 828, QlmApp.EventType.Information, ResourceStrings.GetString(108167), "", ResourceStrings.GetString(121956) + displayKey + ResourceStrings.GetString(119798) + matchCount + ResourceStrings.GetString(120278));
            // With no match, a second event is logged and the operation runs with event id 829.
            if (matchCount == 0)
            {
                LogEvent(ResourceStrings.GetString(106959), 829, QlmApp.EventType.Information, ResourceStrings.GetString(108167), "", ResourceStrings.GetString(120085));
                await RunOperationAsync(ResourceStrings.GetString(120342), null, 829);
            }
        }
    }

    private async Task ActivationKeyChanged(string value)
    {
        try
        {
            // Log the request
            LogEvent("File activation", 800, QlmPortalApp.EventType.Information, "User request", "", "New activation key entered on User form - " + value + ResourceStrings.GetString(106816));
            // The layout is stored with the new key before the filter is applied with it.
            await StoreLayoutAsync(value, null);
            await ApplyFilterAsync(value, null);

            // A disconnected browser circuit is swallowed here, so the closing log and the reload
            // still happen.
            try
            {
                await JS.InvokeVoidAsync("removeSelectRowCommand", ResourceStrings.GetString(107214) + value + ResourceStrings.GetString(107014));
            }
            catch (Microsoft.JSInterop.JSDisconnectedException)
            {
            }
            LogEvent("File activation", 819, QlmPortalApp.EventType.Information, "User request", "", "User browser closed at user token - " + value);
            // Passing true forces a full page load of the current address, discarding component
            // state.
            Nav.NavigateTo(Nav.Uri, true);
        }
        catch (Exception ex)
        {
            // Failures from storing, filtering, logging or navigation land here, and the page is
            // not reloaded.
            LogEvent("File activation", 816, QlmPortalApp.EventType.Error, "User request", "", "Error activating key - " + value + ", message - " + ex.Message);
        }
    }


    private async Task HandleCopy(string value)
    {
        try
        {
            // Nothing is copied when the JS runtime is missing or the value is null or empty.
            if (JSRuntime != null && !string.IsNullOrEmpty(value))
            {
                await JSRuntime.InvokeVoidAsync("copyToClipboard", value);
            }
        }
        catch (JSDisconnectedException)
        {
            // User closed browser, ignore
        }
    }

    private async Task ResetFilterAndRefresh()
    {
        try
        {
            // With the criteria set to null, CheckLicenseMatch does nothing until new criteria are
            // set.
            FilterPanelCriteria = null;
            FilterPanelSortCriteria = null;
            grid2?.ClearFilter();
            await ApplyFilterAsync(ResourceStrings.GetString(116514), null);
            // Each reset widens the filter panel by one unit, so the width keeps growing with
            // repeated resets.
            FilterPanelWidth = FilterPanelWidth + 1;
            LogEvent("File activation", 830, QlmApp.EventType.Information, "User request", "", ResourceStrings.GetString(116604));
            StateHasChanged();
        }
        catch (Exception ex)
        {
            LogEvent("File activation", 801, QlmApp.EventType.Error, "User request", "", "Error in NewQueryValue, Mes - " + ex.Message);
        }
    }

    private async Task NewQueryValue()
    {
        _selectedActivationLogInDetail = null;
        // The country is logged before it is cleared below.
        LogEvent("File activation", 309, QlmApp.EventType.Information, "User request", "", "Query for the log-in page has changed. current query value - " + (CustomerCountry ?? "null") + ResourceStrings.GetString(116414));
        NormalizeNavigationUri();
        if (!string.IsNullOrEmpty(CurrentUserName))
        {
            CurrentUserName = string.Empty;
        }
        CustomerCountry = null;

        CustomerCity = null;
        GetPortalApp().CurrentQuery = null;
        ActivationSlotsUsed = 0;

        // State is loaded only after the user, customer, query and slot fields are cleared, and
        // authentication follows once loading finishes.
        await LoadStateAsync();
        await AuthenticateAsync();
    }
}
