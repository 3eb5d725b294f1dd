/*
 * Builds the cell templates of the license control's DevExpress grid by hand with
 * RenderTreeBuilder. Filter-row cells get a text or date editor plus a funnel icon with an
 * operation menu, display cells select their row's property item on click, and edit cells choose
 * an editor from the item's value kind. The nested template classes are not components: each holds
 * a grid context and the owning control, and each event callback is created with the owning
 * control as its receiver so that control handles the event. Filter cells write each edit straight
 * back into the context's FilterRowValue. The two shared helpers open their own regions, so a
 * caller spends one sequence number on each.
 */
using System;
using System.Linq.Expressions;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmPortalNetCore.Components.Pages;

namespace QlmPortalNetCore.Components.Shared;
using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

public partial class QlmEditLicenseControl : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute on every element these templates emit, so style rules selected by
    /// this attribute name also reach this hand-built markup.
    /// </summary>
    private const string ScopeAttribute = "b-22z10ndf5j";

    /// <summary>
    /// Emits a DxTextBox bound to the current filter value; setFilterValue receives each text
    /// change, and the owning control is the receiver of that callback.
    /// </summary>
    private void AddFilterTextBox(RenderTreeBuilder builder, int sequence, object filterRowValue, Action<string> setFilterValue)
    {
        // The region gives the inner sequence numbers their own space, so they restart at 0
        // without clashing with the caller's numbers, such as the 3 that a filter cell passes.
        builder.OpenRegion(sequence);
        builder.OpenComponent<DxTextBox>(0);
        // A hard cast: a null filter value gives a null Text, while a non-string value would throw
        // here.
        builder.AddComponentParameter(1, "Text", (string)filterRowValue);
        builder.AddComponentParameter(2, "TextChanged", EventCallback.Factory.Create<string>(this, setFilterValue));
        builder.AddComponentParameter(3, "CssClass", "filter-textbox");
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Emits the funnel icon and, only while the named field's dropdown is open, a menu with one
    /// clickable item per (Text, OnClick) pair in the order given. onIconClick runs when the icon
    /// is clicked, and the control is the receiver of every callback.
    /// </summary>
    private void AddFilterIconWrapper(RenderTreeBuilder builder, int sequence, string fieldName, Action onIconClick, params (string Text, Action OnClick)[] menuItems)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "filter-icon-wrapper");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenElement(3, "img");
        builder.AddAttribute(4, "src", QlmPortal.GetImagePath("/images/funnel.png", Configuration));
        builder.AddAttribute(5, "alt", "Filter");
        builder.AddAttribute(6, "class", "filter-icon");
        builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onIconClick));
        builder.AddAttribute(8, ScopeAttribute);
        builder.CloseElement();
        // fieldName is the only link to the open-dropdown state, so it has to match the name that
        // the icon's click handler uses for the same column.
        if (IsFilterDropdownOpen(fieldName))
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "filter-dropdown-menu");
            // Stops clicks inside the menu from bubbling to ancestor elements, so choosing an item
            // reaches only that item's handler.
            builder.AddEventStopPropagationAttribute(11, "onclick", true);
            builder.AddAttribute(12, ScopeAttribute);
            // Every pass reuses sequence numbers 13 to 20, as loops in a render tree do. Items are
            // matched by position, so with six pairs six identical div/span blocks are emitted in
            // a row.
            foreach (var (text, onClick) in menuItems)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "filter-menu-item");
                builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
                builder.AddAttribute(16, ScopeAttribute);
                builder.OpenElement(17, "span");
                builder.AddAttribute(18, "class", "filter-menu-text");
                builder.AddAttribute(19, ScopeAttribute);
                builder.AddContent(20, text);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    private sealed partial class CategoryFilterCellTemplate
    {
        /// <summary>
        /// Wraps the shared text box and the icon wrapper in one div. The helpers get sequence
        /// numbers 3 and 4 and number their contents inside their own regions.
        /// </summary>
        internal void RenderFilterCell(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "filter-cell-with-icon");
            builder.AddAttribute(2, ScopeAttribute);
            Owner.AddFilterTextBox(builder, 3, FilterContext.FilterRowValue, SetFilterValue);
            // The icon click runs RunOperation1, and the six menu entries map in order to
            // RunOperation2 through RunOperation7.
            Owner.AddFilterIconWrapper(builder, 4, "Category", Owner.RunOperation1,
                ("Begins with", Owner.RunOperation2),
                ("Contains", Owner.RunOperation3),
                ("Doesn't contain", Owner.RunOperation4),
                ("Ends with", Owner.RunOperation5),
                ("Equals", Owner.RunOperation6),
                ("Doesn't equal", Owner.RunOperation7));
            builder.CloseElement();
        }

        /// <summary>
        /// Storing into FilterRowValue is the only action taken, so it is the grid that reacts to
        /// the new filter value.
        /// </summary>
        internal void SetFilterValue(string newValue)
        {
            FilterContext.FilterRowValue = newValue;
        }
    }

    /// <summary>
    /// Edit template for the Value column. One editor is emitted per row, its type picked from the
    /// row item's flags.
    /// </summary>
    private sealed class PropertyEditCellTemplate
    {
        public GridDataColumnCellEditTemplateContext EditContext;
        public QlmEditLicenseControl Owner;

        internal void RenderEditCell(RenderTreeBuilder builder)
        {
            var item = (ProductPropertyItem)EditContext.DataItem;
            // The checks run in order: when IsBoolValue is true a checkbox is emitted and
            // IsIntValue is never looked at. A row with neither flag falls through to a text box.
            if (item.IsBoolValue)
            {
                builder.OpenComponent<DxCheckBox<bool>>(0);
                builder.AddComponentParameter(1, "Checked", item.BoolValue);
                builder.AddComponentParameter(2, "CheckedChanged", EventCallback.Factory.Create<bool>(Owner, value => item.BoolValue = value));
                // The expression tells the editor which model property it is bound to. The lambda
                // captures the same item that the change callback writes to, so display and
                // updates stay on one object.
                builder.AddComponentParameter(3, "CheckedExpression", (Expression<Func<bool>>)(() => item.BoolValue));
                builder.CloseComponent();
                return;
            }
            if (item.IsIntValue)
            {
                builder.OpenComponent<DxSpinEdit<int>>(4);
                // The check box gets no InputAttributes, while the spin editor and the text box
                // both take the result of BuildColumnData for the "Value" column.
                builder.AddComponentParameter(5, "InputAttributes", Owner.BuildColumnData(item, "Value"));
                builder.AddComponentParameter(6, "Value", item.IntValue);
                builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(Owner, value => item.IntValue = value));
                builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<int>>)(() => item.IntValue));
                builder.CloseComponent();
                return;
            }
            // Fallback for every item that is neither bool nor int: the raw string Value is edited
            // as text.
            builder.OpenComponent<DxTextBox>(9);
            builder.AddComponentParameter(10, "InputAttributes", Owner.BuildColumnData(item, "Value"));
            builder.AddComponentParameter(11, "Text", item.Value);
            builder.AddComponentParameter(12, "TextChanged", EventCallback.Factory.Create<string>(Owner, value => item.Value = value));
            builder.AddComponentParameter(13, "TextExpression", (Expression<Func<string>>)(() => item.Value));
            builder.CloseComponent();
        }
    }

    private sealed class ExpiryDateFilterCellTemplate
    {
        public GridDataColumnFilterRowCellTemplateContext FilterContext;
        public QlmEditLicenseControl Owner;

        internal void RenderFilterCell(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "filter-cell-with-icon");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenComponent<DxDateEdit<DateTime?>>(3);
            // Unboxing cast: a null filter value gives a null Date, and a boxed DateTime passes
            // through. A boxed value of any other type would throw here.
            builder.AddComponentParameter(4, "Date", (DateTime?)FilterContext.FilterRowValue);
            builder.AddComponentParameter(5, "DateChanged", EventCallback.Factory.Create<DateTime?>(Owner, SetFilterValue));
            // With this custom format the month and day have no leading zero, the year has four
            // digits, and '/' is replaced by the current culture's date separator.
            builder.AddComponentParameter(6, "DisplayFormat", "M/d/yyyy");
            builder.AddComponentParameter(7, "CssClass", "filter-dateedit");
            builder.CloseComponent();
            // Only two operations are offered here: the icon runs RunOperation21, and the "Equals"
            // and "Doesn't equal" entries run RunOperation22 and RunOperation23.
            Owner.AddFilterIconWrapper(builder, 8, "ExpiryDate", Owner.RunOperation21,
                ("Equals", Owner.RunOperation22),
                ("Doesn't equal", Owner.RunOperation23));
            builder.CloseElement();
        }

        internal void SetFilterValue(DateTime? newValue)
        {
            FilterContext.FilterRowValue = newValue;
        }
    }

    private sealed class ExpiryCellScope
    {
        public GridDataColumnCellDisplayTemplateContext DisplayContext;
        public QlmEditLicenseControl Owner;

        internal void RenderDisplayCell(RenderTreeBuilder builder)
        {
            var item = (ProductPropertyItem)DisplayContext.DataItem;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "qlm-cell-display");
            // The row's PropertyId and the fixed column name are exposed as data attributes on the
            // display div.
            builder.AddAttribute(2, "data-qlm-row", item.PropertyId);
            builder.AddAttribute(3, "data-qlm-col", "ExpiryDate");
            // The lambda captures this row's item, so a click hands exactly that item to
            // SelectProductProperty.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(Owner, () => Owner.SelectProductProperty(item)));
            builder.AddAttribute(5, ScopeAttribute);
            // An item without an expiry date renders an empty but still clickable div.
            if (item.ExpiryDate.HasValue)
            {
                builder.AddContent(6, item.ExpiryDate.Value.ToString("M/d/yyyy"));
            }
            builder.CloseElement();
        }
    }

    private sealed class ExpiryDateEditCellTemplate
    {
        public GridDataColumnCellEditTemplateContext EditContext;
        public QlmEditLicenseControl Owner;

        internal void RenderEditCell(RenderTreeBuilder builder)
        {
            var item = (ProductPropertyItem)EditContext.DataItem;
            builder.OpenComponent<DxDateEdit<DateTime?>>(0);
            builder.AddComponentParameter(1, "DisplayFormat", "M/d/yyyy");
            // The clear button lets the user set the date back to null, and that null is then
            // written to ExpiryDate through DateChanged.
            builder.AddComponentParameter(2, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            builder.AddComponentParameter(3, "Date", item.ExpiryDate);
            builder.AddComponentParameter(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(Owner, value => item.ExpiryDate = value));
            builder.AddComponentParameter(5, "DateExpression", (Expression<Func<DateTime?>>)(() => item.ExpiryDate));
            builder.CloseComponent();
        }
    }

    private sealed class CategoryCellScope
    {
        public GridDataColumnCellDisplayTemplateContext DisplayContext;
        public QlmEditLicenseControl Owner;

        internal void RenderDisplayCell(RenderTreeBuilder builder)
        {
            // Assumes the grid rows are ProductPropertyItem instances; a row of another type would
            // make this cast throw.
            var item = (ProductPropertyItem)DisplayContext.DataItem;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "qlm-cell-display");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(Owner, () => Owner.SelectProductProperty(item)));
            builder.AddAttribute(3, ScopeAttribute);
            builder.AddContent(4, item.Category);
            builder.CloseElement();
        }
    }

    private sealed class NameFilterCellTemplate
    {
        public GridDataColumnFilterRowCellTemplateContext FilterContext;
        public QlmEditLicenseControl Owner;

        internal void RenderFilterCell(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "filter-cell-with-icon");
            builder.AddAttribute(2, ScopeAttribute);
            Owner.AddFilterTextBox(builder, 3, FilterContext.FilterRowValue, SetFilterValue);
            // Same layout as the category filter. The icon runs RunOperation8, and the six menu
            // entries map in order to RunOperation9 through RunOperation14.
            Owner.AddFilterIconWrapper(builder, 4, "Name", Owner.RunOperation8,
                ("Begins with", Owner.RunOperation9),
                ("Contains", Owner.RunOperation10),
                ("Doesn't contain", Owner.RunOperation11),
                ("Ends with", Owner.RunOperation12),
                ("Equals", Owner.RunOperation13),
                ("Doesn't equal", Owner.RunOperation14));
            builder.CloseElement();
        }

        internal void SetFilterValue(string newValue)
        {
            FilterContext.FilterRowValue = newValue;
        }
    }

    private sealed class NameCellScope
    {
        public GridDataColumnCellDisplayTemplateContext DisplayContext;
        public QlmEditLicenseControl Owner;

        internal void RenderDisplayCell(RenderTreeBuilder builder)
        {
            var item = (ProductPropertyItem)DisplayContext.DataItem;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "qlm-cell-display");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(Owner, () => Owner.SelectProductProperty(item)));
            builder.AddAttribute(3, ScopeAttribute);
            // Unlike the expiry cell, this div carries no data-qlm-row or data-qlm-col attributes,
            // only the name text.
            builder.AddContent(4, item.Name);
            builder.CloseElement();
        }
    }

    private sealed partial class FilterCellTemplate
    {
        public GridDataColumnFilterRowCellTemplateContext FilterContext;
        public QlmEditLicenseControl Owner;
    }
}
