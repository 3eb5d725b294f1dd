/*
 * Runs a two-step confirm-then-act flow for selected grid records, plus four step-message helpers.
 * OnUpdatePrimaryCommand checks the selection, gathers InstallIDs, sets a prompt in
 * CustomerSearchText and stores the pending work in OnRefreshRequested. UserClickYesCmdPrimary
 * clears the busy flag, runs that stored work once and discards it. The stored work passes the IDs
 * to HandleDeleteSelected, reloads DataView and resets selection and filters.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        private async Task OnUpdatePrimaryCommand()
        {
            try
            {
                LogEvent("", 953, QlmPortalApp.EventType.Information,
                    "", "", "Update Primary called.");

                if (SelectedDataViewItems == null || SelectedDataViewItems.Count == 0)
                {
                    ErrorMessage = "Select one or more records to update.";
                    ShowErrorPopup = true;
                    StateHasChanged();
                    return;
                }

                // Each selected item is cast to DataViewRecord, so an item of another type throws
                // here and lands in the outer catch. Blank InstallIDs are dropped.
                var recordIds = SelectedDataViewItems
                    .Cast<DataViewRecord>()
                    .Select(r => r.InstallID)
                    .Where(p => !string.IsNullOrWhiteSpace(p))
                    .ToList();

                // Three selected records that all have blank InstallIDs leave zero IDs and stop
                // here.
                if (recordIds.Count == 0)
                {
                    ErrorMessage = "No valid IDs found in selected records.";
                    ShowErrorPopup = true;
                    StateHasChanged();
                    return;
                }

                // A count of 1 gives "record"; any other count gives "records".
                CustomerSearchText = recordIds.Count == 1
                    ? $"Do you want to Update {recordIds.Count} record?"
                    : $"Do you want to Update {recordIds.Count} records?";

                IsCustomerGridBusy = true;

                // The work is stored, not run. The lambda captures recordIds, so the IDs are fixed
                // now even if the selection changes before confirmation.
                OnRefreshRequested = async () =>
                {
                    // InvokeAsync runs the body on the component's dispatcher, so the state
                    // changes and StateHasChanged happen in render context.
                    await InvokeAsync(async () =>
                    {
                        try
                        {
                            Console.WriteLine("[UpdatePrimary][POST] Execute post-action");

                            await HandleDeleteSelected(recordIds);
                            await DataView.RefreshDataAsync();

                            SelectedDataViewItems = Array.Empty<object>();

                            IsWholeGridSelected = false;
                            currentFilterDescriptors = null;
                            localdateFilterDescriptors = null;

                            StateHasChanged();

                            Console.WriteLine($"[UpdatePrimary][POST] Records to Update: {recordIds.Count}");
                        }
                        catch (Exception ex)
                        {
                            // Failures here only reach the console. The outer catch has already
                            // finished by the time this runs.
                            Console.WriteLine("[UpdatePrimary][POST] ERROR: " + ex);
                        }
                    });
                };

                StateHasChanged();
            }
            catch (Exception ex)
            {
                LogEvent("", 954, QlmPortalApp.EventType.Error,
                    "", "", "Update Primary failed: " + ex.Message);

                ErrorMessage = "Update Primary failed: " + ex.Message;

                ShowErrorPopup = true;
                StateHasChanged();
            }
        }

        private async Task UserClickYesCmdPrimary()
        {
            IsCustomerGridBusy = false;

            // Nulling the action after it runs makes a repeated confirmation do nothing until a
            // new command stores another action.
            if (OnRefreshRequested != null)
            {
                await OnRefreshRequested();
                OnRefreshRequested = null;
            }
        }

        /// <summary>
        /// Each step helper passes its text to FormatMessageAsync and adds no logic of its own.
        /// </summary>
        private async Task ShowFirstStepMessageAsync()
        {
            await FormatMessageAsync("");
        }

        private async Task ShowOpenPortalMessageAsync()
        {
            await FormatMessageAsync("");
        }

        private async Task ShowActivateLicenseMessageAsync()
        {
            await FormatMessageAsync("");
        }

        private async Task ShowFourthStepMessageAsync()
        {
            await FormatMessageAsync("");
        }
    }
}
