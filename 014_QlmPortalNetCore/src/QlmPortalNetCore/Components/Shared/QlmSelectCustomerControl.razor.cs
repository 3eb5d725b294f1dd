/*
 * Shows a popup for picking a customer that belongs to the session's affiliate, then passes the
 * chosen customer's email back to the parent. When the parent makes it visible and nothing is
 * loaded yet, it fetches that affiliate's customers into a master list and copies the list into
 * the grid's filtered view. Typing runs a text search in the service and keeps only the hits whose
 * IDs are in the master list. Confirming raises OnCustomerSelected with the focused row's email,
 * then hides the popup, which clears the focus, the search text and the filter.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using QlmPortalNetCore.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static QlmPortalNetCore.Components.Pages.QlmPortal;

namespace QlmPortalNetCore.Components.Shared
{
    // ─── Select Customer Popup ───
    public partial class QlmSelectCustomerControl: ComponentBase
    {
        [Inject] private CustomerService CustomerService { get; set; }
        /// <summary>
        /// The cascaded session supplies AffiliateId, which is the code LoadCustomers filters by;
        /// if the session or the id is missing, loading logs a critical event and leaves both lists
        /// empty.
        /// </summary>
        [CascadingParameter(Name = "PortalSession")]
        public QlmPortalSession? PortalSession { get; set; }
        /// <summary>
        /// IsVisible and IsVisibleChanged form a two-way binding pair: HidePopup sets the local
        /// value and raises the callback so the parent's bound value also turns false.
        /// </summary>
        [Parameter] public bool IsVisible { get; set; }
        [Parameter] public EventCallback<bool> IsVisibleChanged { get; set; }
        [Parameter] public EventCallback<string> OnCustomerSelected { get; set; }

        private string SearchText { get; set; } = string.Empty;
        /// <summary>
        /// Master list for the affiliate. An empty list doubles as the "not loaded" signal, so an
        /// affiliate with no customers is fetched again on every parameter set while the popup is
        /// visible.
        /// </summary>
        private List<CustomerItem> Customers { get; set; } = new();
        /// <summary>
        /// The list the grid shows. It is always replaced with a new list, never changed in place.
        /// </summary>
        private List<CustomerItem> FilteredCustomers { get; set; } = new();
        private CustomerItem? SelectedCustomer { get; set; }
        private bool IsLoading { get; set; }
        private const string SrcName = "QlmSelectCustomerControl";

        protected override async Task OnParametersSetAsync()
        {
            // Loading happens only while the popup is shown and the master list is empty, so
            // hiding and reopening reuses the list fetched earlier.
            if (this.IsVisible && this.Customers.Count == 0)
            {
                await LoadCustomers();
            }
        }

        private async Task LoadCustomers()
        {
            IsLoading = true;
            try
            {
                this.LogEvent(SrcName, 469, QlmPortalApp.EventType.eInformation, Constants.sSESSION, "", $"Begin load customer list to search.");
                var crmCode = PortalSession?.AffiliateId;
                if (string.IsNullOrWhiteSpace(crmCode))
                {
                    this.LogEvent(SrcName, 470, QlmPortalApp.EventType.eCritical, Constants.sSESSION, "", $"Load customer list by current user failed because crm_code is invalid.");
                    this.Customers = new List<CustomerItem>();
                    this.FilteredCustomers = new List<CustomerItem>();
                    // The early return still runs the finally block below, so IsLoading is
                    // cleared.
                    return;
                }

                var items = await CustomerService.GetAllCustomersAsync(crmCode);
                this.Customers = items.Select(x => new CustomerItem
                {
                    FullName = x.FullName,
                    Email = x.Email,
                    Company = x.Company,
                    Address1 = x.Address1,
                    Address2 = x.Address2,
                    City = x.City,
                    State = x.State,
                    Zip = x.Zip,
                    Country = x.Country,
                    Phone = x.Phone,
                    Mobile = x.Mobile,
                    CustomerID = x.CustomerID
                }).ToList();
                // A separate copy, so the filtered view starts with every affiliate customer
                // without sharing the master list object.
                this.FilteredCustomers = new List<CustomerItem>(this.Customers);
                this.LogEvent(SrcName, 464, QlmPortalApp.EventType.eInformation, Constants.sSESSION, "", $"Done load {this.Customers.Count} customer to search.");
            }
            catch (Exception ex)
            {
                // On failure the lists keep their earlier contents; if the master list is still
                // empty, the next visible parameter set retries the load.
                this.LogEvent(SrcName, 375, QlmPortalApp.EventType.eCritical, Constants.sSESSION, "", $"Error retrieve customer list: " + ex.Message);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task SetSearchText(string value)
        {
            // Null becomes empty so that SearchCustomers takes its reset branch.
            this.SearchText = value ?? string.Empty;
            await SearchCustomers();
        }

        private async Task SearchCustomers()
        {
            try
            {
                // Blank or whitespace-only text restores the full master list without calling the
                // service.
                if (string.IsNullOrWhiteSpace(this.SearchText))
                {
                    this.LogEvent(SrcName, 626, QlmPortalApp.EventType.eInformation, Constants.sSESSION, "", $"Search text is null reset.");
                    this.FilteredCustomers = new List<CustomerItem>(this.Customers);
                    return;
                }

                IsLoading = true;
                
                // The inner finally clears IsLoading before the outer catch logs any search error.
                try
                {
                    this.LogEvent(SrcName, 491, QlmPortalApp.EventType.eInformation, Constants.sSESSION, "", "Search customer using text: " + this.SearchText);
                    var items = await CustomerService.SearchCustomersAsync(this.SearchText);
                    // The service search is not scoped to the affiliate, so the hits are filtered
                    // by the master list's IDs; for example, hits with IDs 5, 9 and 12 against a
                    // master list holding 5 and 12 leave two rows.
                    var affiliateCustomerIds = new HashSet<int>(this.Customers.Select(c => c.CustomerID));
                    this.FilteredCustomers = items.Where(x => affiliateCustomerIds.Contains(x.CustomerID)).Select(x => new CustomerItem
                    {
                        FullName = x.FullName,
                        Email = x.Email,
                        Company = x.Company,
                        Address1 = x.Address1,
                        Address2 = x.Address2,
                        City = x.City,
                        State = x.State,
                        Zip = x.Zip,
                        Country = x.Country,
                        Phone = x.Phone,
                        Mobile = x.Mobile,
                        CustomerID = x.CustomerID
                    }).ToList();
                    this.LogEvent(SrcName, 627, QlmPortalApp.EventType.eInformation, Constants.sSESSION, "", $"Done search, found: {this.FilteredCustomers.Count}");
                }
                finally
                {
                    IsLoading = false;
                }
            }
            catch (Exception ex)
            {
                this.LogEvent(SrcName, 305, QlmPortalApp.EventType.eCritical, Constants.sSESSION, "", $"Error search customer: " + ex.Message);
            }
            finally
            {
                // Runs after a reset, a success or an error, so the grid always re-renders with
                // the current FilteredCustomers and loading state.
                StateHasChanged();
            }
        }

        private void OnFocusedRowChanged(object dataItem)
        {
            // The as cast gives null for a null row or a non-CustomerItem row, and SelectCustomer
            // treats null as no selection.
            this.SelectedCustomer = dataItem as CustomerItem;
        }

        private async Task SelectCustomer()
        {
            try
            {
                // The email is the value handed to the parent, so a focused row with a blank email
                // counts as no selection.
                if (this.SelectedCustomer != null && !string.IsNullOrWhiteSpace(this.SelectedCustomer.Email))
                {
                    this.LogEvent(SrcName, 308, QlmPortalApp.EventType.eInformation, Constants.sSESSION, "", "Select: " + this.SelectedCustomer.Email);
                    // The parent's callback runs before the popup hides; if it throws, the popup
                    // stays open and the error is logged.
                    await OnCustomerSelected.InvokeAsync(this.SelectedCustomer.Email);
                    await HidePopup();
                }
                else
                {
                    this.LogEvent(SrcName, 261, QlmPortalApp.EventType.eWarning, Constants.sSESSION, "", $"Select customer not found!");
                }
            }
            catch (Exception ex)
            {
                this.LogEvent(SrcName, 630, QlmPortalApp.EventType.eCritical, Constants.sSESSION, "", $"Error select customer: " + ex.Message);
            }
        }

        private async Task ClosePopup()
        {
            try
            {
                this.LogEvent(SrcName, 628, QlmPortalApp.EventType.eInformation, Constants.sSESSION, "", "Close select customer popup.");
                await HidePopup();
            }
            catch (Exception ex)
            {
                this.LogEvent(SrcName, 629, QlmPortalApp.EventType.eCritical, Constants.sSESSION, "", $"Error close select customer popup: " + ex.Message);
            }
        }

        private async Task HidePopup()
        {
            // The parent is told first, then the local state is cleared so the next opening starts
            // with the full list and no focused row; the master list is kept, so no reload is
            // needed.
            this.IsVisible = false;
            await IsVisibleChanged.InvokeAsync(this.IsVisible);
            this.SelectedCustomer = null;
            this.FilteredCustomers = new List<CustomerItem>(this.Customers);
            this.SearchText = string.Empty;
        }

        /// <summary>
        /// Wraps the page's static logger and swallows its exceptions so a logging failure never
        /// interrupts loading, searching or closing.
        /// </summary>
        private void LogEvent(string source, int eventID, QlmPortalApp.EventType eventType, string category, string user, string details)
        {
            try
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(source, eventID, eventType, category, user, details);
            }
            catch
            {
            }
        }

        /// <summary>
        /// A flat copy of the service's customer record used as the grid row; its strings start
        /// empty rather than null.
        /// </summary>
        public class CustomerItem
        {
            public string FullName { get; set; } = string.Empty;
            public string Email { get; set; } = string.Empty;
            public string Company { get; set; } = string.Empty;
            public string Address1 { get; set; } = string.Empty;
            public string Address2 { get; set; } = string.Empty;
            public string City { get; set; } = string.Empty;
            public string State { get; set; } = string.Empty;
            public string Zip { get; set; } = string.Empty;
            public string Country { get; set; } = string.Empty;
            public string Phone { get; set; } = string.Empty;
            public string Mobile { get; set; } = string.Empty;
            public int CustomerID { get; set; }
        }
    }
}
