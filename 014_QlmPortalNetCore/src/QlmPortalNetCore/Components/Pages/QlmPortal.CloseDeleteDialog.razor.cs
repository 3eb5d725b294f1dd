/*
 * Closes the license delete dialog by hiding it and clearing the selected license, logs an
 * informational event that includes the current web user's key, then re-renders the component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using QlmLicenseLib;
using QlmPortalNetCore.Helpers;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using QlmUtils;
using System;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        void CloseDeleteDialog()
        {
            ShowDeleteLicense = false;
            SelectedLicenseToDelete = null;

            var strRecord = BuildErrorRecord(this, $"Licenses changed by user './{CurrentWebUser.Key}'.", "");
            LogEvent(strRecord, QlmApp.EventType.Info);

            // Re-rendering after both fields are cleared takes the dialog off the page.
            StateHasChanged();
        }
    }
}
