/*
 * Handles customer-grid actions on the portal page and the localized text their messages use.
 * GetLocalizedText tries the portal resources, then the shared resources, and finally returns the
 * caller's fallback. Opening the create form only sets a flag. Edit and delete first check the
 * grid selection and take the first selected row as a CustomerRecord. They store that record in a
 * field, then set the matching Show flag; on a bad selection they set ErrorMessage and
 * ShowErrorPopup instead. Each step logs an event under its own numeric id.
 */
using DevExpress.Blazor;
using DevExpress.Blazor.RichEdit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Identity;
using QlmLicenseLib;
using QlmPortalNetCore.Resources;
using QlmPortalNetCore.Services;
using QlmUtils;
using static QlmPortalNetCore.QlmPortalApp;
using IsUtils;
using System.Linq;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Get localized string
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fallback"></param>
        /// <returns></returns>
        private static string GetLocalizedText(string key, string fallback)
        {
            string value = string.Empty;
            try
            {
                LogEvent(kQlmPortalSourceId, 21, EventType.Information, kQlmPortalSourceName, "", kIntent + "Using QlmPortalResources.GetString(key)..." + key);
                value = QlmPortalResources.GetString(key);
                // A lookup that returns the key itself counts as not found, the same as an empty
                // result. For example, if "QlmEditOrder_RowSelectionNone" comes back unchanged,
                // the method moves on to the shared resources.
                if (string.IsNullOrEmpty(value) == false && value != key)
                {
                    LogEvent(kQlmPortalSourceId, 22, EventType.Information, kQlmPortalSourceName, "", kIntent + "Localized string found - key=" + key);
                    return value; // Successfully found and translated
                }
            }
            catch (System.Exception QlmException1)
            {
                // The exception is logged and not rethrown, so a failing portal lookup still falls
                // through to the shared resources.
                LogEvent(kQlmPortalSourceId, 23, EventType.Error, kQlmPortalSourceName, "", $"{kIntent}Exception in using QlmPortalResources.GetString({key}).\n {QlmException1.Message}");
            }

            // Fallback: use shared resources
            try
            {
                value = SharedResources.GetString(key);
                if (string.IsNullOrEmpty(value) == false && value != key)
                {
                    LogEvent(kQlmPortalSourceId, 24, EventType.Information, kQlmPortalSourceName, "", kIntent + "Using SharedResources.GetString: " + key);
                    return value; // Successfully found and translated
                }
            }
            catch (System.Exception QlmException2)
            {
                LogEvent(kQlmPortalSourceId, 25, EventType.Error, kQlmPortalSourceName, "", $"{kIntent}Exception in using SharedResources.GetString({key}).\n {QlmException2.Message}");
            }
            // Reached when both lookups throw, return empty, or echo the key, so the caller always
            // gets its own fallback text in those cases.
            LogEvent(kQlmPortalSourceId, 26, EventType.Information, kQlmPortalSourceName, "", kIntent + "Using fallback string instead...localized string not found (key=" + key + ").\n " + fallback);
            return fallback;
        }

        /// <summary>
        /// Shows the pop-up form for creating a new customer
        /// </summary>
        private void ToggleCreateCustomer()
        {
            LogEvent(kQlmPortalSourceId, 27, EventType.Information, kQlmPortalSourceName, "",
                kIntent + "Show the create customer form.");

            // The flag is set before StateHasChanged so that the requested render sees the form as
            // visible.
            ShowCreateCustomer = true;
            StateHasChanged();
        }

        /// <summary>
        /// Validates the selection and stores the first selected customer for the edit form. With
        /// several rows selected, only the first is used.
        /// </summary>
        private void BeginEditSelectedCustomer()
        {
            // Check if any rows are selected
            if (SelectedCustomerItems == null || SelectedCustomerItems.Count == 0)
            {
                // An empty or null selection shows the error popup and returns, leaving
                // SelectedCustomerToEdit and ShowEditCustomer unchanged.
                ErrorMessage = GetLocalizedText("QlmEditOrder_RowSelectionNone","No selection was made");
                ShowErrorPopup = true;
                StateHasChanged();
                LogEvent(kQlmPortalSourceId, 28, EventType.Error,kQlmPortalSourceName, "",kIntent + "No rows are selected");
                return;
            }

            // Get the first selected customer
            var selectedItem = SelectedCustomerItems.FirstOrDefault() as CustomerService.CustomerRecord;
            // The "as" cast yields null when the first selected item is not a CustomerRecord, so a
            // row of another type ends up here rather than throwing.
            if (selectedItem == null)
            {
                ErrorMessage = GetLocalizedText("QlmEditOrder_InvalidRowSelection", "Invalid row selection");
                ShowErrorPopup = true;
                StateHasChanged();
                LogEvent(kQlmPortalSourceId, 29, EventType.Error,kQlmPortalSourceName, "",kIntent + "Invalid row selection");
                return;
            }

            // Update tracking variable
            _lastSelectedCustomerId = selectedItem.CustomerID;

            // The record is stored before ShowEditCustomer is set, so the edit form has a customer
            // by the time it is shown.
            SelectedCustomerToEdit=selectedItem;

            // Force change tracking
            StateHasChanged();
            // The log entry records the customer's Email and CustomerID, taken from
            // _lastSelectedCustomerId.
            LogEvent(kQlmPortalSourceId, 30, EventType.Information, kQlmPortalSourceName, "",$"{kIntent}Force change tracking on {selectedItem.Email} with CustomerID={_lastSelectedCustomerId}");
            ShowEditCustomer=true;
        }

        /// <summary>
        /// Same selection checks as the edit path. The record is stored in
        /// SelectedCustomerToDelete, and _lastSelectedCustomerId is not updated here.
        /// </summary>
        private void BeginDeleteSelectedCustomer()
        {
            // Check if any rows are selected
            if (SelectedCustomerItems == null || SelectedCustomerItems.Count == 0)
            {
                ErrorMessage = GetLocalizedText("QlmEditOrder_RowSelectionNone", "No selection was made");
                StateHasChanged();
                ShowErrorPopup = true;
                LogEvent(kQlmPortalSourceId, 31, EventType.Error, kQlmPortalSourceName, "", kIntent + "No rows are selected");
                return;
            }

            // Get the first selected customer
            var selectedItem = SelectedCustomerItems.FirstOrDefault() as CustomerService.CustomerRecord;
            // Non-CustomerRecord selections are rejected with the same error message as the edit
            // path but logged under a different event id.
            if (selectedItem == null)
            {
                ErrorMessage = GetLocalizedText("QlmEditOrder_InvalidRowSelection", "Invalid row selection");
                ShowErrorPopup = true;
                StateHasChanged();
                LogEvent(kQlmPortalSourceId, 32, EventType.Error, kQlmPortalSourceName, "",$"{kIntent}Selected row is invalid");
                return;
            }

            // Track row selected
            SelectedCustomerToDelete = selectedItem;

            // Force change tracking
            StateHasChanged();
            LogEvent(kQlmPortalSourceId, 33, EventType.Information, kQlmPortalSourceName, "",$"{kIntent}Force change tracking on selected row: {selectedItem.Email}");
            // The delete popup is only flagged after SelectedCustomerToDelete holds the chosen
            // record.
            ShowDeleteCustomer = true;
        }
    }
}
