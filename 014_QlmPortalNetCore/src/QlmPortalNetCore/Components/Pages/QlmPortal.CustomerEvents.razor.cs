/*
 * Handles the portal's customer UI events: filter criteria, filter-builder visibility, grid filter
 * changes, a finished customer save and page-size choice. Each handler updates page state and logs
 * through LogEvent; three end by requesting a re-render.
 */
using System.Linq;
using System.Threading.Tasks;

using DevExpress.Blazor;
using DevExpress.Data.Filtering;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        async Task OnCustomerFilterCriteriaChanged(object criteria)
        {
            // Any argument that is not a CriteriaOperator, including null, leaves
            // CustomerFilterCriteria null.
            CustomerFilterCriteria = criteria as CriteriaOperator;

            LogEvent("CustomerFilter", 949, QlmPortalApp.EventType.Information, "Filter event", "", $"Critères du filtre : {criteria}");

            await InvokeAsync(StateHasChanged);
        }

        async Task OnShowCustomerFilterBuilderChanged(bool visible)
        {
            ShowCustomerFilterBuilder = visible;

            await InvokeAsync(StateHasChanged);
        }

        private async Task OnCustomerListFilterChanged(object? criteria)
        {
            // The grid may pass its event args or a bare CriteriaOperator; anything else sets
            // filterCriteria to null, which is logged as "(aucun)" and still passed to
            // ApplyFilterAsync.
            if (criteria is GridFilterCriteriaChangedEventArgs args)
                filterCriteria = args.FilterCriteria;
            else
                filterCriteria = criteria as CriteriaOperator;

            LogEvent("CustomerFilter", 950, QlmPortalApp.EventType.Information, "Filter event", "", $"Critères du filtre modifiés : {filterCriteria?.ToString() ?? "(aucun)"}");

            await ApplyFilterAsync(nameof(OnCustomerListFilterChanged), filterCriteria);

            await InvokeAsync(StateHasChanged);
        }

        async Task OnCustomerSaved()
        {
            ShowEditCustomer = false;
            SelectedCustomerToEdit = null;

            // The template's {0} gets the saved customer's email, or an empty string when no
            // selected customer is found in customerRecords.
            string message = GetLocalizedText("StrCustomerSuccessSaveGenerique", "Le client {0} a été enregistré.");
            string email = string.Empty;
            int? customerId = _lastSelectedCustomerId;
            if (customerId.HasValue && customerRecords != null)
            {
                var customer = customerRecords.FirstOrDefault(IsSelectedCustomer);
                if (customer != null)
                    email = customer.Email ?? string.Empty;
            }

            SuccessMessage = string.Format(message, email);
            ShowSuccessPopup = true;

            await ShowCreateCustomerAsync();

            // The stored id is passed here and only cleared afterwards, so the reload still
            // receives it.
            await LoadCustomerAsync(_lastSelectedCustomerId);

            _lastSelectedCustomerId = null;

            LogEvent("CustomerSave", 952, QlmPortalApp.EventType.Information, "Events", "", "Client enregistré.");
        }

        async Task CustomerSelectPageSize(int pageSize)
        {
            CurrentCustomerPageSize = pageSize;

            // The new size is stored before the reload, and the log entry is written only after
            // LoadDataAsync completes.
            await LoadDataAsync();

            LogEvent("CustomersPagination", 951, QlmPortalApp.EventType.Information, "Events", "", $"Taille pour la pagination : {pageSize}");
        }
    }
}
