/*
 * Handles the license-info copy action, data refresh and selection clearing for the portal page,
 * and emits a grid count summary. Copying picks a key by filter-panel state and then closes the
 * dialog, refresh is dispatched through InvokeAsync, and clearing logs an event afterwards.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        #region private async Task CopyKeyAsync()
        private async Task CopyKeyAsync()
        {
            // Uses the computer key while the filter panel is open and the activation key
            // otherwise; the dialog closes only if this await completes without throwing.
            await SubmitTextAsync(IsFilterPanelOpen ? SelectedLicenseForInfo.ComputerKey : SelectedLicenseForInfo.ActivationKey);
            CloseLicenseInfoDialog();
        }
        #endregion private async Task CopyKeyAsync()

        #region private async Task InvokeRefreshAsync()
        private async Task InvokeRefreshAsync()
        {
            // InvokeAsync runs the refresh on the component's renderer context, so callbacks from
            // outside that context can trigger it.
            await InvokeAsync(RefreshDataAsync2);
        }
        #endregion private async Task InvokeRefreshAsync()

        #region private async Task ClearSelectionAndLogAsync()
        private async Task ClearSelectionAndLogAsync()
        {
            try
            {
                await ClearSelectionAsync(global::BlobArrayReader.GetInt32(1) != 0);
                // Runs only after clearing succeeds; a failure in either call is written to
                // standard error and swallowed, so the returned task does not fault.
                LogEvent(global::ResourceStrings.GetString(110633), global::BlobArrayReader.GetInt32(805), (QlmServerUtils.QlmApp.EventType)global::BlobArrayReader.GetInt32(8), global::ResourceStrings.GetString(110890), "", global::ResourceStrings.GetString(110861));
            }
            catch (System.Exception ex)
            {
                System.Console.Error.WriteLine(ex);
            }
        }
        #endregion private async Task ClearSelectionAndLogAsync()

        #region private static void RenderSummaryItem(RenderTreeBuilder builder0)
        private static void RenderSummaryItem(RenderTreeBuilder builder0)
        {
            // Sequence numbers 430 to 432 must stay fixed so Blazor's diffing matches this count
            // summary across renders.
            builder0.OpenComponent<DxGridSummaryItem>(430);
            builder0.AddComponentParameter(431, "SummaryType", RuntimeHelpers.TypeCheck(GridSummaryItemType.Count));
            builder0.AddComponentParameter(432, "FieldName", "ActivationKey");
            builder0.CloseComponent();
        }
        #endregion private static void RenderSummaryItem(RenderTreeBuilder builder0)
    }
}
