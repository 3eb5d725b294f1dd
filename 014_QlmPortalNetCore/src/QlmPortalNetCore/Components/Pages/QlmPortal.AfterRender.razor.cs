/*
 * Applies saved grid filters after render and handles customer selection and page-size changes for
 * the portal page. OnAfterRenderAsync parses the saved initial and regular filter texts into
 * criteria, pushes them into grid2 and grid, and keeps copies in the page's criteria fields, using
 * savedFiltersApplied so this succeeds only once. SelectedCustomerNameChanged selects the first
 * license row whose FullName matches, and SelectedCustomerChanged stores the choice as a layout
 * entry. OnRowPerPageSelectChange updates the export row limit and saves the page size to the
 * user's profile row.
 */
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QlmServerHelper.Data;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, global::System.IAsyncDisposable
    {
        /// <summary>
        /// Stays false until each non-empty filter text has found its grid; a thrown exception also
        /// sets it.
        /// </summary>
        private bool savedFiltersApplied;

        /// <summary>
        /// Runs after every render, but applies the saved filters only once, after the needed grid
        /// references are available; the grid is reset each time.
        /// </summary>
        protected override async global::System.Threading.Tasks.Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                if (!savedFiltersApplied && !string.IsNullOrEmpty(initialFilterText))
                {
                    if (grid2 != null)
                    {
                        // The same parsed criteria is kept in both panel fields so they match what
                        // grid2 shows.
                        CriteriaOperator initialCriteria = CriteriaOperator.Parse(initialFilterText);
                        grid2.SetFilterCriteria(initialCriteria);
                        FilterPanelCriteria = initialCriteria;
                        FilterPanelSortCriteria = initialCriteria;
                        LogEvent("OnAfterRenderAsync", 1027, QlmPortalApp.EventType.Event, "QlmPortal", "", "Initial filter applied for page: " + initialFilterText);
                    }
                }
                if (!savedFiltersApplied && !string.IsNullOrEmpty(regularFilterText))
                {
                    if (grid != null)
                    {
                        CriteriaOperator regularCriteria = CriteriaOperator.Parse(regularFilterText);
                        grid.SetFilterCriteria(regularCriteria);
                        filterCriteria = regularCriteria;
                        CustomerFilterCriteria = regularCriteria;
                        LogEvent("OnAfterRenderAsync", 1028, QlmPortalApp.EventType.Event, "QlmPortal", "", "Regular filter applied for page: " + regularFilterText);
                    }
                }

                // Becomes true only when every non-empty text had its grid. Example:
                // initialFilterText is set but grid2 is still null, so this stays false and the
                // next render tries again; if both texts are empty it becomes true on the first
                // render. The |= keeps it true once set.
                savedFiltersApplied |= (string.IsNullOrEmpty(initialFilterText) || grid2 != null) && (string.IsNullOrEmpty(regularFilterText) || grid != null);
                // Runs on every render, whether or not filters were applied this time.
                await ResetGridAsync();
            }
            catch (Exception ex) { savedFiltersApplied = true; LogEvent("OnAfterRenderAsync", 1029, QlmPortalApp.EventType.Error, "QlmPortal", "", "Error: " + ex.Message); }
        }

        public async global::System.Threading.Tasks.Task SelectedCustomerNameChanged(string customerName)
        {
            // A null or empty name, or no loaded data, leaves the current selection unchanged.
            if (string.IsNullOrEmpty(customerName) || LicenseData == null)
            {
                return;
            }

            try
            {
                // If several rows share the name, only the first is selected.
                var record = LicenseData.FirstOrDefault(license => license.FullName == customerName);
                if (record != null)
                {
                    SelectedDataItems = new[] { record };
                    // Asks for a re-render so the grid shows the new selection.
                    StateHasChanged();

                    LogEvent("SelectedCustomerNameChanged", 605, QlmServerUtils.QlmApp.EventType.Event, "QlmPortal", "", "Customer changed to: " + customerName);
                }
                else
                {
                    LogEvent("SelectedCustomerNameChanged", 1030, QlmServerUtils.QlmApp.EventType.Warning, "QlmPortal", "", "Customer not found: " + customerName);
                }
            }
            catch (Exception ex)
            {
                LogEvent("SelectedCustomerNameChanged", 1031, QlmServerUtils.QlmApp.EventType.Error, "QlmPortal", "", "Error: " + ex.Message);
            }

            // Nothing above awaits, so the method completes synchronously.
            await Task.CompletedTask;
        }

        public async global::System.Threading.Tasks.Task SelectedCustomerChanged(string customer)
        {
            try
            {
                await StoreLayoutAsync("cmz", customer);
                LogEvent("SelectedCustomerChanged", 809, QlmPortalApp.EventType.Event, "QlmPortal", "", "");
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent("SelectedCustomerChanged", 926, QlmPortalApp.EventType.Error, "QlmPortal", "", "Error: " + ex.Message);
            }
        }

        public async global::System.Threading.Tasks.Task OnRowPerPageSelectChange(int pageSize)
        {
            try
            {
                // Returns before ExportRowLimit changes, so an anonymous user's limit stays as it
                // was.
                if (string.IsNullOrEmpty(userId))
                {
                    LogEvent("OnRowPerPageSelectChange", 947, QlmPortalApp.EventType.Warning, "QlmPortal", "", "Cannot save page size - user not authenticated");
                    return;
                }

                // Set before the save, so it stays changed even if the database write below
                // throws.
                ExportRowLimit = pageSize;

                // A fresh scope gives a DbContext that is disposed when this method returns.
                using var scope = ServiceScopeFactory.CreateScope();
                var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

                var profile = await dbContext.QlmProfiles.FirstOrDefaultAsync(p => p.UserId == userId);
                // Upsert: creates the user's profile on first use, otherwise updates the first
                // matching one.
                if (profile == null)
                {
                    profile = new QlmProfile() { UserId = userId, PageSize = pageSize, LastModified = DateTime.UtcNow };
                    await dbContext.QlmProfiles.AddAsync(profile);
                }
                else
                {
                    profile.PageSize = pageSize; profile.LastModified = DateTime.UtcNow;
                }

                await dbContext.SaveChangesAsync();
                LogEvent("OnRowPerPageSelectChange", 1032, QlmPortalApp.EventType.Event, "QlmPortal", "", $"Saved page size to profile: {pageSize}");
            }
            catch (Exception ex) { LogEvent("OnRowPerPageSelectChange", 1033, QlmPortalApp.EventType.Error, "QlmPortal", "", "Error: " + ex.Message); }
        }
    }
}
