/*
 * Handles a request to deactivate the first selected license in the portal page. It checks the
 * selection, looks up the full license record by its activation key through LicenseService, and
 * then either opens the deactivation dialog or shows an error popup. Each error path sets
 * ErrorMessage, raises ShowErrorPopup and calls StateHasChanged so the component re-renders.
 * _lastDeactivatedLicenseKey is set before the lookup and cleared on every path except the one
 * that opens the dialog.
 */
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using QlmLicenseLib;
using QlmPortalNetCore.Services;
using QlmServerUtils;

namespace QlmPortalNetCore.Components.Pages;

public partial class QlmPortal : ComponentBase, IAsyncDisposable
{
    private async Task DeactivateSelectedLicense()
    {
        LogEvent(ResourceStrings.GetString(78103), BlobArrayReader.GetInt32(1051), QlmApp.EventType.Information, ResourceStrings.GetString(78163), "", ResourceStrings.GetString(78582));
        // A null or empty selection stops here; unlike the next check, this message passes through
        // GetResourceString.
        if (SelectedDataItems == null || SelectedDataItems.Count == 0)
        {
            ErrorMessage = GetResourceString(ResourceStrings.GetString(78554));
            ShowErrorPopup = true;
            StateHasChanged();
            LogEvent(ResourceStrings.GetString(78103), BlobArrayReader.GetInt32(1052), QlmApp.EventType.Warning, ResourceStrings.GetString(78163), "", ResourceStrings.GetString(78383));
            return;
        }
        // Only the first selected item is used, and if it is not a LicenseRecord the cast yields
        // null and the error path below runs.
        var licenseOfActivation = SelectedDataItems.FirstOrDefault() as LicenseInfoService.LicenseRecord;
        if (licenseOfActivation == null || string.IsNullOrEmpty(licenseOfActivation.ActivationKey))
        {
            ErrorMessage = ResourceStrings.GetString(78352);
            ShowErrorPopup = true;
            StateHasChanged();
            return;
        }
        try
        {
            // Stored before the awaited lookup; every branch other than the dialog one resets it
            // to null, so afterwards it holds a key only while the dialog is requested.
            _lastDeactivatedLicenseKey = licenseOfActivation.ActivationKey;
            LogEvent(ResourceStrings.GetString(78103), BlobArrayReader.GetInt32(571), QlmApp.EventType.Information, ResourceStrings.GetString(78163), "", ResourceStrings.GetString(78411) + licenseOfActivation.ActivationKey + ResourceStrings.GetString(78733) + _lastDeactivatedLicenseKey);
            var licRecord = await LicenseService.GetLicenseByActivationKeyAsync(licenseOfActivation.ActivationKey);
            if (licRecord != null)
            {
                // Equal counts mean no seat is in use, for example 5 of 5 available, so there is
                // nothing to deactivate; lifted nullable equality also makes this true when both
                // counts are null.
                if (licRecord.NumLicenses == licRecord.AvailableLicenses)
                {
                    _lastDeactivatedLicenseKey = null;
                    ErrorMessage = GetResourceString(ResourceStrings.GetString(79085));
                    ShowErrorPopup = true;
                    StateHasChanged();
                    LogEvent(ResourceStrings.GetString(78103), BlobArrayReader.GetInt32(573), QlmApp.EventType.Warning, ResourceStrings.GetString(78163), "", ResourceStrings.GetString(79020) + licenseOfActivation.ActivationKey);
                }
                else if ((licRecord.NumLicenses ?? 0) > 1 && _selectedActivationLogInDetail == null)
                {
                    // Reached when the license has more than one seat (a null count is treated as
                    // 0) and no activation log entry is chosen, for example NumLicenses 3 with
                    // _selectedActivationLogInDetail null.
                    _lastDeactivatedLicenseKey = null;
                    ErrorMessage = ResourceStrings.GetString(79049);
                    ShowErrorPopup = true;
                    StateHasChanged();
                    LogEvent(ResourceStrings.GetString(78103), BlobArrayReader.GetInt32(682), QlmApp.EventType.Warning, ResourceStrings.GetString(78163), "", ResourceStrings.GetString(79277) + licenseOfActivation.ActivationKey);
                }
                else
                {
                    // The dialog receives the freshly fetched record rather than the grid row.
                    SelectedLicenseToDeactivate = licRecord;
                    ShowDeactivateLicense = true;
                    StateHasChanged();
                    LogEvent(ResourceStrings.GetString(78103), BlobArrayReader.GetInt32(680), QlmApp.EventType.Information, ResourceStrings.GetString(78163), "", ResourceStrings.GetString(79300) + licenseOfActivation.ActivationKey);
                }
            }
            else
            {
                // The lookup returned null, so the key is not known to the service.
                _lastDeactivatedLicenseKey = null;
                ErrorMessage = ResourceStrings.GetString(79126) + licenseOfActivation.ActivationKey + ResourceStrings.GetString(79216);
                ShowErrorPopup = true;
                StateHasChanged();
                LogEvent(ResourceStrings.GetString(78103), BlobArrayReader.GetInt32(681), QlmApp.EventType.Warning, ResourceStrings.GetString(78163), "", ResourceStrings.GetString(79185) + licenseOfActivation.ActivationKey);
            }
        }
        catch (Exception ex)
        {
            // Any exception from the lookup or the branches above ends here; licenseOfActivation
            // is known to be non-null, so logging its key is possible.
            _lastDeactivatedLicenseKey = null;
            ErrorMessage = ResourceStrings.GetString(76849) + ex.Message;
            ShowErrorPopup = true;
            StateHasChanged();
            LogEvent(ResourceStrings.GetString(78103), BlobArrayReader.GetInt32(693), QlmApp.EventType.Error, ResourceStrings.GetString(78163), "", ResourceStrings.GetString(77314) + licenseOfActivation.ActivationKey + ResourceStrings.GetString(77421) + ex.Message);
        }
    }
}
