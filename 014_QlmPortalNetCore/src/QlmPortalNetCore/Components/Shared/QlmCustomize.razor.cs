/*
 * Renders a popup column chooser for a grid of columns described by ColumnInfo objects, with
 * two-way bound visibility for the popup and for the column list. The parent passes a list by
 * reference, and checkbox toggles and the Show All and Hide All buttons change the IsVisible flag
 * on those same objects in place. A search box narrows the listed columns through FilteredColumns,
 * which is re-evaluated on every render. Closing the popup by its own close button or by the Close
 * button goes through SetVisibility, which also clears the search text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using DevExpress.Blazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using QlmPortalNetCore.Components.Pages;
namespace QlmPortalNetCore.Components.Shared
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    public class QlmCustomize : ComponentBase
    {
        private const string CN = "QlmCustomize";
        /// <summary>
        /// Added as a valueless attribute to each element this component opens, so that stylesheet
        /// rules keyed on that attribute apply to them.
        /// </summary>
        private const string ScopeAttribute = "b-pb0y4k43iw";

        private bool isVisible;
        private List<ColumnInfo> columns = new List<ColumnInfo>();
        private string searchText = string.Empty;

        [Parameter]
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        [Parameter]
        public EventCallback<bool> IsVisibleChanged { get; set; }

        [Parameter]
        public List<ColumnInfo> Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        [Parameter]
        public EventCallback<List<ColumnInfo>> ColumnsChanged { get; set; }

        /// <summary>
        /// Does a case-insensitive substring match against Caption or FieldName. For example, the
        /// text "name" keeps a column captioned "Customer Name". Empty or whitespace-only text
        /// returns the whole list.
        /// </summary>
        private IEnumerable<ColumnInfo> FilteredColumns
        {
            get
            {
                if (string.IsNullOrWhiteSpace(searchText))
                {
                    return Columns;
                }
                return Columns.Where(column =>
                    column.Caption.Contains(searchText, StringComparison.OrdinalIgnoreCase)
                    || column.FieldName.Contains(searchText, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Stores the value, then raises IsVisibleChanged so a two-way binding in the parent stays
        /// in step. Clearing the search on hide means the next opening lists every column again.
        /// </summary>
        private async Task SetVisibility(bool isVisible)
        {
            IsVisible = isVisible;
            await IsVisibleChanged.InvokeAsync(isVisible);
            if (!isVisible)
            {
                searchText = string.Empty;
            }
        }

        /// <summary>
        /// Sets each column visible on the shared objects, notifies the parent through
        /// ColumnsChanged and re-renders. Any exception is logged with its message appended and is
        /// not rethrown, so the button click never faults the component.
        /// </summary>
        private async Task ShowAllColumns()
        {
            try
            {
                foreach (ColumnInfo column in Columns)
                {
                    column.IsVisible = true;
                }
                await ColumnsChanged.InvokeAsync(Columns);
                StateHasChanged();
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent(ResourceStrings.GetString(5509), BlobArrayReader.GetInt32(427), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(5611), "", ResourceStrings.GetString(5585) + ex.Message);
            }
        }

        /// <summary>
        /// Mirrors ShowAllColumns with every flag set to false, including the same log-and-swallow
        /// handling of exceptions.
        /// </summary>
        private async Task HideAllColumns()
        {
            try
            {
                foreach (ColumnInfo column in Columns)
                {
                    column.IsVisible = false;
                }
                await ColumnsChanged.InvokeAsync(Columns);
                StateHasChanged();
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent(ResourceStrings.GetString(1191), BlobArrayReader.GetInt32(426), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(1250), "", ResourceStrings.GetString(1737) + ex.Message);
            }
        }

        /// <summary>
        /// Routes the footer Close button through SetVisibility so it gets the same parent
        /// notification and search reset as the popup's own close button.
        /// </summary>
        private async Task CloseAsync()
        {
            await SetVisibility(false);
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<DxPopup>(0);
            __builder.AddComponentParameter(1, "Visible", IsVisible);
            // The popup's visibility changes flow back through SetVisibility, which keeps
            // IsVisible and the parent binding consistent.
            __builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, SetVisibility));
            __builder.AddComponentParameter(3, "HeaderText", "Column Chooser");
            __builder.AddComponentParameter(4, "Width", "400px");
            __builder.AddComponentParameter(5, "MinWidth", "200px");
            __builder.AddComponentParameter(6, "MaxHeight", "600px");
            // Clicking outside does not dismiss the popup, so it closes only through the close
            // button or the footer Close button.
            __builder.AddComponentParameter(7, "CloseOnOutsideClick", false);
            __builder.AddComponentParameter(8, "ShowCloseButton", true);
            __builder.AddComponentParameter(9, "AllowResize", true);
            // The element info argument is ignored, and the body is always drawn by RenderBody.
            __builder.AddAttribute(10, "BodyTemplate", (RenderFragment<IPopupElementInfo>)(info => RenderBody));
            __builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder __builder2)
        {
            __builder2.OpenElement(11, "div");
            __builder2.AddAttribute(12, "class", "column-chooser-content");
            __builder2.AddAttribute(13, ScopeAttribute);
            __builder2.OpenElement(14, "div");
            __builder2.AddAttribute(15, "class", "search-box");
            __builder2.AddAttribute(16, ScopeAttribute);
            __builder2.OpenComponent<DxTextBox>(17);
            __builder2.AddComponentParameter(18, "Placeholder", "Search columns...");
            __builder2.AddComponentParameter(19, "CssClass", "search-input");
            __builder2.AddComponentParameter(20, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            __builder2.AddComponentParameter(21, "Text", searchText);
            // Because the callback targets this component, each text change re-renders it, and
            // FilteredColumns then re-filters the list with the new text.
            __builder2.AddComponentParameter(22, "TextChanged", EventCallback.Factory.Create<string>(this, (string value) => searchText = value));
            __builder2.AddComponentParameter(23, "TextExpression", (Expression<Func<string>>)(() => searchText));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(24, "\r\n\r\n            \r\n            ");
            __builder2.OpenElement(25, "div");
            __builder2.AddAttribute(26, "class", "column-list");
            __builder2.AddAttribute(27, ScopeAttribute);
            // Sequence numbers inside the loop are the same for every item. The render diff
            // matches items by position in the sequence, so these numbers must stay fixed
            // constants.
            foreach (ColumnInfo column in FilteredColumns)
            {
                __builder2.OpenElement(28, "div");
                __builder2.AddAttribute(29, "class", "column-item");
                __builder2.AddAttribute(30, ScopeAttribute);
                __builder2.OpenComponent<DxCheckBox<bool>>(31);
                __builder2.AddComponentParameter(32, "CssClass", "column-checkbox");
                __builder2.AddComponentParameter(33, "Checked", column.IsVisible);
                // Each iteration captures its own column variable, so every checkbox writes only
                // its own ColumnInfo. Single toggles change the shared object in place but do not
                // raise ColumnsChanged, which only the Show All and Hide All buttons do.
                __builder2.AddComponentParameter(34, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => column.IsVisible = value));
                __builder2.AddComponentParameter(35, "CheckedExpression", (Expression<Func<bool>>)(() => column.IsVisible));
                __builder2.AddComponentParameter(36, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(37, column.Caption)));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            // FilteredColumns is evaluated a second time here. The message also appears when
            // Columns itself is empty.
            if (!FilteredColumns.Any())
            {
                __builder2.AddMarkupContent(38, "<div class=\"no-results\" " + ScopeAttribute + ">\r\n                        No columns match your search.\r\n                    </div>");
            }
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(39, "\r\n\r\n        \r\n        ");
            __builder2.OpenElement(40, "div");
            __builder2.AddAttribute(41, "class", "popup-footer");
            __builder2.AddAttribute(42, ScopeAttribute);
            __builder2.OpenComponent<DxButton>(43);
            __builder2.AddComponentParameter(44, "Text", "Show All");
            __builder2.AddComponentParameter(45, "RenderStyle", ButtonRenderStyle.Link);
            // Clicks are wrapped in EventCallback with this component as receiver, so the
            // component re-renders after the handler completes.
            __builder2.AddComponentParameter(46, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, ShowAllColumns));
            __builder2.AddComponentParameter(47, "CssClass", "footer-btn action-btn");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(48, "\r\n            ");
            __builder2.OpenComponent<DxButton>(49);
            __builder2.AddComponentParameter(50, "Text", "Hide All");
            __builder2.AddComponentParameter(51, "RenderStyle", ButtonRenderStyle.Link);
            __builder2.AddComponentParameter(52, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, HideAllColumns));
            __builder2.AddComponentParameter(53, "CssClass", "footer-btn action-btn");
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(54, "\r\n            ");
            __builder2.OpenComponent<DxButton>(55);
            __builder2.AddComponentParameter(56, "Text", "Close");
            __builder2.AddComponentParameter(57, "RenderStyle", ButtonRenderStyle.Link);
            __builder2.AddComponentParameter(58, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
            __builder2.AddComponentParameter(59, "CssClass", "footer-btn close-btn");
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }

        /// <summary>
        /// Describes one grid column. IsVisible defaults to true, so a column created without
        /// setting it is listed as checked.
        /// </summary>
        public class ColumnInfo
        {
            public string FieldName { get; set; } = string.Empty;

            public string Caption { get; set; } = string.Empty;

            public bool IsVisible { get; set; } = true;

            public int DisplayOrder { get; set; }
        }
    }
}
