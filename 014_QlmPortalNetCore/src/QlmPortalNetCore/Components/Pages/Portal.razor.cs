/*
 * Partial Blazor component logic that saves the grid layout and reacts to the license-deactivation
 * dialog. On a layout reset, the grid layout is serialized to JSON and passed to StoreLayoutAsync.
 * The deactivation callbacks log the outcome, set ErrorMessage or SuccessMessage and the matching
 * popup flag, then call StateHasChanged so the popup appears. Failures are logged and shown to the
 * user rather than rethrown.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        private async Task SaveLayoutToServer()
        {
            await FormatMessageAsync("savelayout");
        }

        private async Task SaveLayoutName() => await FormatMessageAsync("TO BE DONE");

        private async Task AfterReset(DevExpress.Blazor.GridPersistentLayoutEventArgs args)
        {
            try
            {
                // A null layout skips both logging and storing, so nothing is saved for that
                // reset.
                if (args.Layout != null)
                {
                    // Null options mean System.Text.Json defaults; the string's length is what the
                    // next log line records.
                    var myJsonCrudRepository = JsonSerializer.Serialize(args.Layout, (JsonSerializerOptions)null);
                    LogEvent("Layout", 955, QlmPortalApp.EventType.Info,
                        "AfterReset", "", "debut-JsonCrudRepository:" + myJsonCrudRepository.Length.ToString() + "OK!");
                    // Stored under the fixed key "lastLayoutString"; serialization or storage
                    // errors drop into the catch below.
                    await StoreLayoutAsync("lastLayoutString", myJsonCrudRepository);
                }
            }
            catch (Exception ex)
            {
                LogEvent("Layout", 956, QlmPortalApp.EventType.Error,
                    "AfterReset", "", "Error: " + ex.Message);
            }
        }

        private async Task OnLicenseDeactivated()
        {
            try
            {
                LogEvent("DeactivateLicense", 957, QlmPortalApp.EventType.Info,
                    "OnLicenseDeactivated", "", "Refreshing data after deactivation");
                await RefreshDataAsync();
                LogEvent("DeactivateLicense", 958, QlmPortalApp.EventType.Info,
                    "OnLicenseDeactivated", "", "Data refreshed after deactivation");
            }
            catch (Exception ex)
            {
                LogEvent("DeactivateLicense", 959, QlmPortalApp.EventType.Error,
                    "OnLicenseDeactivated", "", "Refresh failed: " + ex.Message);
                // Refresh failures use the same error popup as OnDeactivateLicenseError.
                ErrorMessage = "Error refreshing data: " + ex.Message;
                ShowErrorPopup = true;
                StateHasChanged();
            }
        }

        private async Task OnDeactivateLicenseVisibleChanged(bool visible)
        {
            ShowDeactivateLicense = visible;
            if (!visible)
            {
                // Hiding the dialog also drops the selected license, so the selection does not
                // outlive the closed dialog.
                SelectedLicenseToDeactivate = null;
            }
            StateHasChanged();
        }

        private async Task OnDeactivateLicenseError(string errorText)
        {
            ErrorMessage = errorText;
            LogEvent("DeactivateLicense", 960, QlmPortalApp.EventType.Error,
                "OnDeactivateLicenseError", "", "Deactivation failed: " + errorText);
            ShowErrorPopup = true;
            StateHasChanged();
        }

        private async Task OnDeactivateLicenseSuccess(string successText)
        {
            SuccessMessage = successText;
            LogEvent("DeactivateLicense", 961, QlmPortalApp.EventType.Info,
                "OnDeactivateLicenseSuccess", "", "Deactivation succeeded: " + successText + " Key: " + _lastDeactivatedLicenseKey);
            ShowSuccessPopup = true;
            StateHasChanged();
        }
    }
}
