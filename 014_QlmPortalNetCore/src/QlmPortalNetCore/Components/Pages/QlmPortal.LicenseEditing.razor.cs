/*
 * Handles the portal grid's actions for starting a license edit, editing an activation log entry,
 * deactivating a license and reacting to filter changes. The edit and filter handlers reset the
 * navigation URI, clear CurrentUserName, log an event and ask for a re-render. The activation-log
 * and deactivation handlers pass a key to ActivateOperationAsync, then clear their selection and
 * close their dialog. Filter criteria are normalized first, and normalized text that differs is
 * pushed back into grid2.
 */
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using static QlmServerUtils.QlmApp;
using System;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase
    {
        private async Task EditLicense(object args)
        {
            // ---------------- Prep ----------------
            FilterPanelSortCriteria = args as CriteriaOperator;
            // An args value that is not a CriteriaOperator has already set FilterPanelSortCriteria
            // to null here.
            NormalizeNavigationUri();

            if (!string.IsNullOrEmpty(value: CurrentUserName))
            {
                CurrentUserName = string.Empty;
            }

            string Region = ResourceStrings.GetString(68671);
            int LogId = BlobArrayReader.GetInt32(984);
            EventType eventType = (EventType)BlobArrayReader.GetInt32(8);
            const string Extra = "Starting EditLicense";
            string msg = ResourceStrings.GetString(68617);

            LogEvent(Region, LogId, eventType, msg, Extra, ResourceStrings.GetString(66226) + args?.ToString());

            // InvokeAsync runs StateHasChanged on the component's dispatcher, so the re-render is
            // safe even if this continues off it.
            await InvokeAsync(workItem: StateHasChanged);
        }

        private async Task EditActivationLog()
        {
            // With no selected log entry, ActivateOperationAsync is still called, with a null key.
            string? activationKey = null;

            if (SelectedActivationLogToEdit != null)
            {
                activationKey = SelectedActivationLogToEdit.ActivationKey;
            }

            await ActivateOperationAsync(activationKey, ResourceStrings.GetString(68361), BlobArrayReader.GetInt32(975));

            // The dialog only closes after the awaited operation completes.
            SelectedActivationLogToEdit = null;
            ShowEditLicenseDetails = false;
        }

        private async Task DeactivateLicense()
        {
            // The key comes from _lastDeactivatedLicenseKey, not SelectedLicenseToDeactivate, so
            // it must be stored before this runs.
            await ActivateOperationAsync(_lastDeactivatedLicenseKey, ResourceStrings.GetString(69124), BlobArrayReader.GetInt32(567));

            {
                SelectedLicenseToDeactivate = null;
                ShowDeactivateLicense = false;
                // A second call without storing a new key passes null.
                _lastDeactivatedLicenseKey = null;
            }
        }

        private async Task OnFilterCriteriaChanged(object args)
        {
            // Arguments of any other type give null criteria.
            CriteriaOperator? criteria = args is GridFilterCriteriaChangedEventArgs changedArgs
                ? changedArgs.FilterCriteria
                : args as CriteriaOperator;
            CriteriaOperator? normalized = NormalizeCriteria(criteria);
            string? normalizedText = normalized?.ToString();

            // Criteria are compared by their text, so null and null count as unchanged.
            if (normalizedText != criteria?.ToString())
            {
                LogEvent(ResourceStrings.GetString(69542), BlobArrayReader.GetInt32(985), (EventType)BlobArrayReader.GetInt32(8),
                         ResourceStrings.GetString(69529), "", ResourceStrings.GetString(69577) + (normalizedText ?? ResourceStrings.GetString(69392)));

                FilterPanelCriteria = normalized;
                // The rewritten path returns early, skipping the URI reset and user-name clearing
                // below.
                grid2?.SetFilterCriteria(normalized);
                await ApplyFilterAsync(ResourceStrings.GetString(69406), FilterPanelCriteria);
                return;
            }

            FilterPanelCriteria = normalized;
            LogEvent(ResourceStrings.GetString(69542), BlobArrayReader.GetInt32(985), (EventType)BlobArrayReader.GetInt32(8),
                     ResourceStrings.GetString(69529), "", ResourceStrings.GetString(69479) + (FilterPanelCriteria?.ToString() ?? ResourceStrings.GetString(69392)));

            NormalizeNavigationUri();

            if (!string.IsNullOrEmpty(value: CurrentUserName))
            {
                CurrentUserName = string.Empty;
            }

            await ApplyFilterAsync(ResourceStrings.GetString(69406), FilterPanelCriteria);
            await InvokeAsync(workItem: StateHasChanged);
        }
    }
}
