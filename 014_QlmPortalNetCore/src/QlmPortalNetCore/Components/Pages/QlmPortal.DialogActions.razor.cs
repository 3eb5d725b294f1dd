/*
 * Manages the portal's dialog state. Error and success messages are stored, their popup flag is
 * raised, the event is logged through LogEvent, and StateHasChanged refreshes the view. Other
 * handlers close the error popup, clear the license selection when editing is hidden, complete an
 * expiry extension through ActivateOperationAsync, and add an export audit entry before each
 * export.
 */
using System.Threading.Tasks;
using static QlmServerUtils.QlmApp;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : Microsoft.AspNetCore.Components.ComponentBase, System.IAsyncDisposable
    {
        private async Task ShowErrorAsync(string message)
        {
            ErrorMessage = message;
            ShowErrorPopup = true;
            LogEvent("Conversione richiesta", BlobArrayReader.GetInt32(976), EventType.Error, "Caricamento richiesta", "", "Messaggio: " + message);
            // Called after both fields are set, so one re-render shows the popup with its message.
            StateHasChanged();
        }

        private async Task ShowSuccessAsync(string message)
        {
            SuccessMessage = message;
            ShowSuccessPopup = true;
            LogEvent("Conversion Request", BlobArrayReader.GetInt32(585), EventType.Information, "Uploaded file", "", "Message: " + message);
            StateHasChanged();
        }

        private async Task SetShowEditLicenseAsync(bool showEdit)
        {
            ShowEditLicense = showEdit;
            // The selection is cleared only when hiding, so showing the editor keeps the current
            // choice.
            if (!showEdit)
                SelectedLicenseToEdit = null;
            StateHasChanged();
        }

        private async Task CloseErrorPopupAsync()
        {
            ShowErrorPopup = false;
            StateHasChanged();
        }

        private async Task ConfirmExtendExpiryAsync()
        {
            // The stored key is read before it is reset. The fields are cleared only after the
            // awaited operation completes, and this method does not call StateHasChanged.
            await ActivateOperationAsync(_lastExtendedLicenseKey, "", BlobArrayReader.GetInt32(977));
            SelectedLicenseToExtend = null;
            _lastExtendedLicenseKey = null;
            ShowExtendExpiry = false;
        }

        private async Task ExportFirstFormatAsync()
        {
            // The audit entry is added before the export is awaited, so it stays recorded even if
            // ExportLi throws.
            AddExportAuditTrail("");
            await ExportLi("");
        }

        private async Task ExportSecondFormatAsync()
        {
            AddExportAuditTrail("");
            await ExportLi("");
        }

        private async Task ExportThirdFormatAsync()
        {
            AddExportAuditTrail("");
            await ExportLi("");
        }

        private async Task ExportFourthFormatAsync()
        {
            AddExportAuditTrail("");
            await ExportLi("");
        }
    }
}
