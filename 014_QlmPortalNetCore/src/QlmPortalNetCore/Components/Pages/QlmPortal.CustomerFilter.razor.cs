/*
 * Supplies the QlmPortal page's grid cell templates, chart tooltip templates and the handlers for
 * the customer filter builder and saved-query search. The cell templates show a key as clickable
 * text that opens the license info dialog. OnCustomerFilterChanged takes a criteria from the
 * filter builder, pushes it into grid and ApplyFilterAsync, then closes the builder.
 * OnCustomerSearch clears the current filters and selection, picks the named query if QueryExists
 * accepts it, and then calls LoadStateAsync and AuthenticateAsync in that order. Both handlers log
 * each step through LogEvent and share the page's filter fields and GetPortalApp state.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using DevExpress.Blazor;
using QlmLicenseLib;
using DevExpress.Blazor.RichEdit;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using Newtonsoft.Json;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        #region Templates

        /// <summary>
        /// Shows the cell value as plain-looking text (inherited color, no underline) with a
        /// pointer cursor; a click opens the license info dialog for this row with false as the
        /// second argument.
        /// </summary>
        RenderFragment<GridDataColumnCellDisplayTemplateContext> ActivationKeyCellTemplate => context => __builder =>
        {
            // Sequence numbers are literals that rise within the fragment so the renderer can
            // match frames between renders; keep each number tied to its line when editing.
            __builder.OpenElement(0, "span");
            __builder.AddAttribute(1, "style", "cursor: pointer; color: inherit; text-decoration: none;");
            // Creating the callback with this as receiver makes the page re-render after
            // ShowLicenseInfoDialog returns, so the dialog appears without a separate
            // StateHasChanged.
            __builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowLicenseInfoDialog(context, false)));
            __builder.AddContent(3, context.Value);
            __builder.CloseElement();
        };

        /// <summary>
        /// Same markup as ActivationKeyCellTemplate; the only difference is that true is passed to
        /// ShowLicenseInfoDialog.
        /// </summary>
        RenderFragment<GridDataColumnCellDisplayTemplateContext> ComputerKeyCellTemplate => context => __builder =>
        {
            __builder.OpenElement(0, "span");
            __builder.AddAttribute(1, "style", "cursor: pointer; color: inherit; text-decoration: none;");
            __builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowLicenseInfoDialog(context, true)));
            __builder.AddContent(3, context.Value);
            __builder.CloseElement();
        };

        /// <summary>
        /// Tooltip with the point's argument in bold above its value followed by " installs".
        /// </summary>
        RenderFragment<ChartTooltipData> InstallsTooltip2 => data => __builder =>
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", "padding: 8px;");
            __builder.OpenElement(2, "div");
            __builder.OpenElement(3, "strong");
            __builder.AddContent(4, data.Point.Argument);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.OpenElement(5, "div");
            __builder.AddContent(6, data.Point.Value);
            __builder.AddContent(7, " installs");
            __builder.CloseElement();
            __builder.CloseElement();
        };

        /// <summary>
        /// Same text as InstallsTooltip2, but the value is bold instead of the argument.
        /// </summary>
        RenderFragment<ChartTooltipData> InstallsTooltipAlt => data => __builder =>
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", "padding: 8px;");
            __builder.OpenElement(2, "div");
            __builder.AddContent(3, data.Point.Argument);
            __builder.CloseElement();
            __builder.OpenElement(4, "div");
            __builder.OpenElement(5, "strong");
            __builder.AddContent(6, data.Point.Value);
            __builder.CloseElement();
            __builder.AddContent(7, " installs");
            __builder.CloseElement();
            __builder.CloseElement();
        };

        /// <summary>
        /// Shows the argument after "Day ", so an argument of 5 with value 12 reads "Day 5" over
        /// "12 customers".
        /// </summary>
        RenderFragment<ChartTooltipData> DayCustomersTooltip => data => __builder =>
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", "padding: 8px;");
            __builder.OpenElement(2, "div");
            __builder.AddContent(3, "Day ");
            __builder.AddContent(4, data.Point.Argument);
            __builder.CloseElement();
            __builder.OpenElement(5, "div");
            __builder.OpenElement(6, "strong");
            __builder.AddContent(7, data.Point.Value);
            __builder.CloseElement();
            __builder.AddContent(8, " customers");
            __builder.CloseElement();
            __builder.CloseElement();
        };

        RenderFragment<ChartTooltipData> CustomersTooltip => data => __builder =>
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", "padding: 8px;");
            __builder.OpenElement(2, "div");
            __builder.AddContent(3, data.Point.Argument);
            __builder.CloseElement();
            __builder.OpenElement(4, "div");
            __builder.OpenElement(5, "strong");
            __builder.AddContent(6, data.Point.Value);
            __builder.CloseElement();
            __builder.AddContent(7, " customers");
            __builder.CloseElement();
            __builder.CloseElement();
        };

        /// <summary>
        /// Uses the series name as the label, so a chart with several series shows which one the
        /// day count belongs to, e.g. "Trial: 30 days".
        /// </summary>
        RenderFragment<ChartTooltipData> DaysInstalledTooltip => data => __builder =>
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", "padding: 8px;");
            __builder.OpenElement(2, "div");
            __builder.AddContent(3, data.Point.Argument);
            __builder.CloseElement();
            __builder.OpenElement(4, "div");
            __builder.OpenElement(5, "strong");
            __builder.AddContent(6, data.Point.SeriesName);
            __builder.AddContent(7, ":");
            __builder.CloseElement();
            __builder.AddContent(8, " ");
            __builder.AddContent(9, data.Point.Value);
            __builder.AddContent(10, " days");
            __builder.CloseElement();
            __builder.CloseElement();
        };

        #endregion

        #region Query

        /// <summary>
        /// Called with the filter builder's result; value may be null or a non-criteria object, in
        /// which case CustomerFilterCriteria is used instead.
        /// </summary>
        async Task OnCustomerFilterChanged(Object value)
        {
            try
            {
                // Logs the incoming value and the current CustomerFilterCriteria with their type
                // names before anything changes; nulls are written as the text "null".
                LogEvent("QlmPortal", 749, QlmServerUtils.QlmApp.EventType.etInformation, "OnCustomerFilterChanged",
                    "", $"Value: {value?.ToString() ?? "null"}, Type: {value?.GetType().Name ?? "null"}, CustomerFilter: {CustomerFilterCriteria?.ToString() ?? "null"}, FilterType: {CustomerFilterCriteria?.GetType().Name ?? "null"}");

                // A value that is not a CriteriaOperator (null, a string) makes the cast give
                // null, so the bound CustomerFilterCriteria is kept.
                this.filterCriteria = (value as DevExpress.Data.Filtering.CriteriaOperator) ?? CustomerFilterCriteria;
                // The grid may not exist yet; the call is skipped then, but ApplyFilterAsync still
                // runs with the same criteria.
                grid?.SetFilterCriteria(this.filterCriteria);
                await ApplyFilterAsync("CustomerFilter", this.filterCriteria);
                // The builder closes only after the filter was applied; if anything above throws,
                // the catch leaves ShowCustomerFilterBuilder unchanged.
                ShowCustomerFilterBuilder = false;
                LogEvent("QlmPortal", 760, QlmServerUtils.QlmApp.EventType.etInformation, "OnCustomerFilterChanged",
                    "", $"OnCustomerFilterChanged -> CustomerFilter: {filterCriteria?.ToString() ?? "null"}, Type: {filterCriteria?.GetType().Name ?? "null"}");

                // InvokeAsync runs the re-render on the component's dispatcher, which the awaits
                // above may have left.
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                LogEvent("QlmPortal", 761, QlmServerUtils.QlmApp.EventType.etError, "OnCustomerFilterChanged",
                    "", $"Error: {ex.Message}");
                // The exception message is shown to the user in the error popup and written to the
                // log.
                ErrorMessage = $"Error: {ex.Message}";
                ShowErrorPopup = true;
                StateHasChanged();
            }
        }

        #region Customer Filter Logic

        /// <summary>
        /// queryName may be null or unknown; then the search runs with no current query.
        /// </summary>
        async Task OnCustomerSearch(string? queryName)
        {
            // Drops the selected activation log detail so no detail from the previous search stays
            // shown.
            _selectedActivationLogInDetail = null;

            LogEvent("QlmPortal", 308, QlmServerUtils.QlmApp.EventType.etInformation, "OnCustomerSearch",
                "", $"queryName: {queryName}");

            NormalizeNavigationUri();

            if (!string.IsNullOrEmpty(CurrentUserName))
            {
                LogEvent("QlmPortal", 311, QlmServerUtils.QlmApp.EventType.etInformation, "OnCustomerSearch",
                    "", $"Reset CurrentUserName from: {CurrentUserName}");
                this.CurrentUserName = string.Empty;
            }

            // When a refresh is pending, the current query, CustomerCity, CustomerCountry and
            // CacheExpiry are cleared and the flag is reset, so this happens once per pending
            // refresh.
            if (IsRefreshPending)
            {
                GetPortalApp().CurrentQuery = null;
                this.CustomerCity = null;
                this.CustomerCountry = null;
                this.CacheExpiry = null;
                IsRefreshPending = false;
                LogEvent("QlmPortal", 336, QlmServerUtils.QlmApp.EventType.etInformation, "OnCustomerSearch",
                    "", "Clearing Filter");
            }

            // Filter panel criteria, sort criteria and the grid2 filter are cleared, and
            // ApplyFilterAsync gets null, so every search starts unfiltered.
            this.FilterPanelCriteria = null;
            this.FilterPanelSortCriteria = null;
            grid2?.ClearFilter();
            await ApplyFilterAsync("CustomerSearch", null);

            LogEvent("QlmPortal", 314, QlmServerUtils.QlmApp.EventType.etInformation, "OnCustomerSearch",
                "", "UpdateFilterFromQuery");

            // CustomerCountry takes queryName even when no such query exists, while CustomerCity
            // is set only in the branch below.
            this.CustomerCountry = queryName;

            if (QueryExists(queryName))
            {
                this.CustomerCity = queryName;
                IsQuery? query = GetPortalApp().GetQueriesMgr().GetQuery(queryName);
                if (query != null)
                {
                    GetPortalApp().CurrentQuery = query;
                    // The default search is stored only when useProfileQuery is set; a failure is
                    // logged as a warning and the search still goes on.
                    if (GetPortalApp().useProfileQuery)
                    {
                        try
                        {
                            // Without a session or user profile the assignment is skipped.
                            if (this.PortalSession?.UserProfile != null)
                                this.PortalSession.UserProfile.DefaultSearch = queryName;
                            LogEvent("QlmPortal", 323, QlmServerUtils.QlmApp.EventType.etInformation, "OnCustomerSearch",
                                "", $"Saved DefaultSearch: {queryName}");
                        }
                        catch (Exception ex)
                        {
                            LogEvent("QlmPortal", 326, QlmServerUtils.QlmApp.EventType.etWarning, "OnCustomerSearch",
                                "", $"Failed to save DefaultSearch: {ex.Message}");
                        }
                    }
                }
            }
            else
            {
                // An unknown name leaves no current query, so the data loads without one.
                this.CustomerCity = null;
                GetPortalApp().CurrentQuery = null;
            }

            // Runs after all fields above are set, so LoadStateAsync and then AuthenticateAsync
            // see the new query and a zero slot count.
            this.ActivationSlotsUsed = 0;
            await LoadStateAsync();
            await AuthenticateAsync();
        }

        #endregion
        #endregion
    }
}
