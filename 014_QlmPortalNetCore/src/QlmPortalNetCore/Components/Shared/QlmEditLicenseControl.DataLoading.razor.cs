/*
 * Builds the custom Value column templates for the property grid, routes keyboard and process
 * actions to async loaders, and manages the edit panel's visibility and loading. The filter-row
 * template draws a text box, a funnel icon and, when IsFilterDropdownOpen("Value") is true, a menu
 * of match modes. The display template renders bool rows as plain text and other rows as clickable
 * cells that call SelectProductProperty. LoadData fills the lookup lists once per opening,
 * refreshes data on every call while visible, and clears the edit state when hidden.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;
using static QlmPortalNetCore.Components.Pages.QlmPortal;
using static QlmServerUtils.QlmApp;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmEditLicenseControl : ComponentBase
    {
        // Scope attribute of the component's isolated styles

        // ========== GRID TEMPLATES ==========

        private RenderFragment<GridDataColumnFilterRowCellTemplateContext> ValueFilterRowCellTemplate => context => builder =>
        {
            // Uses sequence through sequence+7, so callers space items ten apart: the item at 20
            // takes 20–27 and the next starts at 30, keeping sequence numbers unique within the
            // fragment.
            void AddMenuItem(RenderTreeBuilder menuBuilder, int sequence, Action onClick, string text)
            {
                menuBuilder.OpenElement(sequence, "div");
                menuBuilder.AddAttribute(sequence + 1, "class", "filter-menu-item");
                menuBuilder.AddAttribute(sequence + 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
                menuBuilder.AddAttribute(sequence + 3, CssScope);
                menuBuilder.OpenElement(sequence + 4, "span");
                menuBuilder.AddAttribute(sequence + 5, "class", "filter-menu-text");
                menuBuilder.AddAttribute(sequence + 6, CssScope);
                menuBuilder.AddContent(sequence + 7, text);
                menuBuilder.CloseElement();
                menuBuilder.CloseElement();
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "filter-cell-with-icon");
            builder.AddAttribute(2, CssScope);

            builder.OpenComponent<DxTextBox>(3);
            // A null filter value passes as null, but any non-string value would make this cast
            // throw.
            builder.AddComponentParameter(4, "Text", (string)context.FilterRowValue);
            builder.AddComponentParameter(5, "TextChanged", EventCallback.Factory.Create<string>(this, newValue =>
            {
                // Writes the typed text back into the grid's filter context rather than into
                // component state.
                context.FilterRowValue = newValue;
            }));
            builder.AddComponentParameter(6, "CssClass", "filter-textbox");
            builder.CloseComponent();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "filter-icon-wrapper");
            builder.AddAttribute(9, CssScope);

            builder.OpenElement(10, "img");
            builder.AddAttribute(11, "src", GetImagePath("/images/funnel.png", Configuration));
            builder.AddAttribute(12, "alt", "Filter");
            builder.AddAttribute(13, "class", "filter-icon");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RunOperation15));
            builder.AddAttribute(15, CssScope);
            builder.CloseElement();

            // The menu is nested inside the icon wrapper, so the two closes at the end shut the
            // wrapper and then the outer div.
            if (IsFilterDropdownOpen("Value"))
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "filter-dropdown-menu");
                // Stops clicks on the menu from bubbling up to ancestor elements' click handlers.
                builder.AddEventStopPropagationAttribute(18, "onclick", true);
                builder.AddAttribute(19, CssScope);

                AddMenuItem(builder, 20, RunOperation16, "Begins with");
                AddMenuItem(builder, 30, RunOperation17, "Contains");
                AddMenuItem(builder, 40, RunOperation18, "Ends with");
                AddMenuItem(builder, 50, RunOperation19, "Equals");
                AddMenuItem(builder, 60, RunOperation20, "Doesn't equal");

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        };

        private RenderFragment<GridDataColumnCellDisplayTemplateContext> ValueCellDisplayTemplate => context => builder =>
        {
            var item = (ProductPropertyItem)context.DataItem;

            // Bool rows get their own sequence range (0–8) and no click handler, so clicking them
            // never selects the property.
            if (item.IsBoolValue)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "qlm-cell-display");
                builder.AddAttribute(2, "data-qlm-row", item.PropertyId);
                builder.AddAttribute(3, "data-qlm-col", "Value");
                builder.AddAttribute(4, CssScope);
                builder.OpenElement(5, "span");
                builder.AddAttribute(6, "class", "bool-display-text");
                builder.AddAttribute(7, CssScope);
                builder.AddContent(8, item.BoolValue ? "True" : "False");
                builder.CloseElement();
                builder.CloseElement();
                return;
            }

            // Starting at 10 keeps this branch's sequence numbers distinct from the bool branch,
            // so the renderer does not match the two layouts when a row changes type.
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "qlm-cell-display");
            builder.AddAttribute(12, "data-qlm-row", item.PropertyId);
            builder.AddAttribute(13, "data-qlm-col", "Value");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectProductProperty(item)));
            builder.AddAttribute(15, CssScope);
            builder.AddContent(16, item.Value);
            builder.CloseElement();
        };

        // ========== UI EVENT HANDLERS ==========

        private async Task OnListboxKeyDown(KeyboardEventArgs e)
        {
            // Only these two keys act; every other key is ignored.
            if (e.Key == "UNREADABLE_KEY_1")
            {
                await InitializeAsync();
            }
            else if (e.Key == "UNREADABLE_KEY_2")
            {
                await InitializeAsync2();
            }
        }

        private async Task ProcessLicenseToEditAsync()
        {
            // If LicenseToEdit is null, the null-conditional yields null and the message is logged
            // without a key.
            LogEvent("UNREADABLE_SOURCE_1", BlobArrayReader.GetInt32(485), EventType.Info, "UNREADABLE_CATEGORY_1", "", "UNREADABLE_MESSAGE_1" + LicenseToEdit?.ActivationKey);
            await ProcessLicenseAsync();
        }

        // ========== VISIBILITY METHODS ==========

        public async Task HideAsync()
        {
            // Set before invoking so the callback receives false and a two-way bound parent stays
            // in sync.
            IsVisible = false;
            await IsVisibleChanged.InvokeAsync(IsVisible);
        }

        public async Task LoadData()
        {
            if (IsVisible && LicenseToEdit != null)
            {
                // The flag is set before the loaders run, so later calls while visible skip them
                // and only refresh.
                if (!isLoaded)
                {
                    isLoaded = true;

                    LogEvent("UNREADABLE_SOURCE_2", BlobArrayReader.GetInt32(243), EventType.Info, "UNREADABLE_CATEGORY_2", "", "UNREADABLE_MESSAGE_2");

                    // Each lookup list is loaded only when empty, so the lists kept from an
                    // earlier opening are reused.
                    if (UserGroups.Count == 0)
                    {
                        LoadUserGroups();
                    }

                    if (Organizations.Count == 0)
                    {
                        LoadOrganizations();
                    }

                    if (Emails.Count == 0)
                    {
                        LoadEmails();
                    }

                    if (LicenseModels.Count == 0)
                    {
                        RefreshLicenseModels();
                    }
                }

                // Runs on every call while visible with a license, not just the first.
                await RefreshDataAsync();
            }
            else
            {
                // Visible with a null LicenseToEdit changes nothing; only hiding resets state, so
                // the next opening reloads from a fresh model.
                if (!IsVisible)
                {
                    isLoaded = false;
                    // Replacing the model and clearing features drops the previous license's edits
                    // before the next load.
                    Model = new EditLicenseModel();
                    FeaturesList.Clear();
                }
            }
        }
    }
}
