/*
 * Handles the portal page's option and popup events by setting visibility, layout or paging state
 * on the shared component and logging each change through LogEvent. Most handlers then call
 * StateHasChanged so the new flag is rendered. The page-size handler calls AuthenticateAsync with
 * the new size. A failed layout reload is logged and shown in the error popup instead of being
 * rethrown.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using QlmLicenseLib;
using System;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Hides the send-mail popup and replaces it with a success popup showing the localized
        /// closed-dialog text.
        /// </summary>
        private async Task CloseSendMailPopup()
        {
            ShowSendMail = false;
            LogEvent(QlmSendMailDialogLib.QlmSendMailResources.CloseNewInvoiceDialog, (int)ResultDataMgr.ErrorCode.CloseNewInvoiceDialog, QlmPortalApp.EventType.Information, QlmSendMailDialogLib.QlmSendMailResources.CloseNewInvoiceDialog, "", "");
            SuccessMessage = QlmPortalNetCore.Resources.QlmSendMailResources.GetString("ClosedDialog");
            ShowSuccessPopup = true;
            StateHasChanged();
            // Awaits an already completed task only; the method does no asynchronous work.
            await Task.CompletedTask;
        }

        private async Task CloseOptions()
        {
            ShowOptions = false;

            // Unlike the neighbouring handlers, this one does not call StateHasChanged after
            // changing ShowOptions.
            LogEvent("LNC_CloseOptions", (int)ResultDataMgr.ErrorCode.QlmAdminPortal, QlmPortalApp.EventType.Information, "LNC_Description", "", "LNC_OptionsIsClosed");
        }

        public async Task HandleShowOptionsChanged(bool value)
        {
            ShowOptions = value;
            StateHasChanged();
        }

        public async Task HandleSetOrganizationsLayoutChanged(bool value)
        {
            // Logging before the assignment records both values, e.g. "Show organizations: True,
            // new value: False".
            LogEvent(CurrentFunctionName, (int)ResultDataMgr.ErrorCode.OrganizationsLayoutChanged, QlmPortalApp.EventType.Information, CurrentFunctionName, "", $"Show organizations: {ShowOrganizations}, new value: {value}");
            ShowOrganizations = value;
            // InvokeAsync runs the re-render on the component's dispatcher, so this handler may be
            // called from outside that context.
            await InvokeAsync(StateHasChanged);
        }

        public async Task HandleSetRestoreCustomersLayoutChanged(bool value)
        {
            ShowRestoreCustomersLayout = value;
            StateHasChanged();
        }

        public async Task HandlePageSize(int pageSize)
        {
            CurrentPageSize = pageSize;
            // The activation slot count goes back to zero before AuthenticateAsync runs with the
            // new page size.
            ActivationSlotsUsed = 0;

            await AuthenticateAsync();

            // Logged only after AuthenticateAsync completes, so an exception from that call skips
            // this entry.
            LogEvent(CurrentFunctionName, (int)ResultDataMgr.ErrorCode.PageSizeChanged, QlmPortalApp.EventType.Information, CurrentFunctionName, "", $"Page size set to {pageSize}.");
        }


        private async Task ShowSuccess(string successText)
        {
            SuccessMessage = successText;
            ShowSuccessPopup = true;
            LogEvent(CurrentFunctionName, (int)ResultDataMgr.ErrorCode.ShowSuccessMessage, QlmPortalApp.EventType.Information, CurrentFunctionName, "", "Success: " + successText);
            StateHasChanged();
        }

        private async Task ReloadLayout()
        {
            try
            {
                LogEvent(CurrentFunctionName, (int)ResultDataMgr.ErrorCode.ReloadLayoutStart, QlmPortalApp.EventType.Information, CurrentFunctionName, "", "Reloading layout.");

                await LoadLayoutAsync("PortalGridLayout");

                LogEvent(CurrentFunctionName, (int)ResultDataMgr.ErrorCode.ReloadLayoutEnd, QlmPortalApp.EventType.Information, CurrentFunctionName, "", "Layout reloaded.");
            }
            catch (Exception ex)
            {
                // Catches exceptions from all three steps, including the logging calls, so the
                // caller never sees the failure.
                LogEvent(CurrentFunctionName, (int)ResultDataMgr.ErrorCode.ReloadLayoutError, QlmPortalApp.EventType.Error, CurrentFunctionName, "", "Failed to reload layout: " + ex.Message);
                ErrorMessage = "Failed to reload layout: " + ex.Message;
                ShowErrorPopup = true;
                StateHasChanged();
            }
        }
    }
}
