/*
 * Handles the customer toolbar actions of the portal page. Each handler sets a visibility flag or
 * the shared ActiveTabIndex, calls StateHasChanged so Blazor re-renders, and logs events under
 * numeric IDs. GetCustomerFilterFields builds filter builder fields at render time. It matches the
 * grid's column names against the public properties of CustomerService.CustomerRecord and keeps
 * only columns whose property type is filterable.
 */
using static QlmPortalNetCore.QlmPortalApp;
using QlmPortalNetCore.Services;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        // Closes the delete customer dialog and clears the selected customer
        private void ResetDeleteCustomer()
        {
            ShowDeleteCustomer = false;
            // The dialog flag and the selection are reset together, so a closed dialog never holds
            // a selected customer.
            SelectedCustomerToDelete = null;
            StateHasChanged();
            LogEvent("Customers", 50039, EventType.Information, "Delete Customer Dialog", "", "Customer deletion dialog closed");
        }

        // Handler for Organization Management
        private void ToggleOrganizations()
        {
            LogEvent("General", 50042, EventType.Information, "Organizations Panel", "", "Organizations panel opened");
            ShowOrganizations = true;
            StateHasChanged();
            // Logged after the assignment, so this always reports true.
            LogEvent("General", 50043, EventType.Information, "Organizations Panel", "",
                $"ShowOrganizations variable set to: {ShowOrganizations}");
        }

        // Opens the column chooser of the grid
        private void OpenColumnChooser()
        {
            try
            {
                // A null grid does nothing and logs nothing.
                if (grid != null)
                {
                    grid.ShowColumnChooser();
                    // The tab index only advances if ShowColumnChooser returned without throwing.
                    // An exception skips the increment and logs at error level instead.
                    ActiveTabIndex += 1;
                    StateHasChanged();
                    LogEvent("General", 50056, EventType.Information, "Column Chooser", "", "Column chooser opened");
                }
            }
            catch (Exception ex)
            {
                LogEvent("General", 50057, EventType.Error, "Column Chooser", "", "Error opening column chooser: " + ex.Message);
            }
        }

        // Applies the customer filter criteria
        private void ApplyFilter()
        {
            ActiveTabIndex += 1;
            // A null filterCriteria is copied as is and logged as "All records".
            CustomerFilterCriteria = filterCriteria;
            ShowCustomerFilterBuilder = true;
            StateHasChanged();
            LogEvent("General", 50049, EventType.Information, "Customer Filter Builder", "",
                "Customer filter criteria changed: " + (filterCriteria?.ToString() ?? "All records"));
        }

        // Handler for Restore Customers
        private void HideRestoreCustomers()
        {
            // Sets the flag to true, which shows the restore customers layout.
            ShowRestoreCustomersLayout = true;
            StateHasChanged();
            LogEvent("General", 50045, EventType.Information, "Restore Customers", "", "Restore customers layout opened");
        }

        // Builds the filter builder fields from the visible grid columns
        private RenderFragment GetCustomerFilterFields()
        {
            return (RenderTreeBuilder builder) =>
            {
                // Nothing is rendered until the grid exists and at least one customer record is
                // loaded.
                if (grid == null || customerRecords == null || customerRecords.Count == 0)
                {
                    return;
                }

                List<string> columnNames = GetGridColumnNames();
                // Columns are matched to record properties by exact name through reflection, each
                // time the fragment renders.
                Dictionary<string, Type> propertyTypes = typeof(CustomerService.CustomerRecord)
                    .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .ToDictionary(p => p.Name, p => p.PropertyType);

                int sequence = 0;
                foreach (string columnName in columnNames)
                {
                    if (columnName == "SelectionColumn" || !propertyTypes.ContainsKey(columnName))
                    {
                        continue;
                    }

                    Type propertyType = propertyTypes[columnName];
                    if (IsFilterableType(propertyType))
                    {
                        // Each field uses three sequence numbers, one for the component and one
                        // for each of its two attributes. For example, the second filterable
                        // column starts at 3.
                        builder.OpenComponent<DxFilterBuilderField>(sequence++);
                        builder.AddAttribute(sequence++, "FieldName", columnName);
                        // Nullable types are unwrapped, so an int? property is passed as int.
                        builder.AddAttribute(sequence++, "Type", Nullable.GetUnderlyingType(propertyType) ?? propertyType);
                        builder.CloseComponent();
                    }
                }
            };
        }
    }
}
