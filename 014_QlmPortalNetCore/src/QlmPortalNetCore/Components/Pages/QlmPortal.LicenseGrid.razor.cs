/*
 * Renders the license grid section of the portal page by hand-building its render tree: a
 * horizontally scrollable DevExpress grid, then a footer bar with an advanced-filter button, a
 * filter summary and a clear button. The grid reads its rows, page size, page index and selection
 * from fields of this partial class. It writes changes back through callbacks, so those fields and
 * the grid stay in two-way sync. The summary and the clear button appear only while
 * FilterPanelCriteria is non-null. Sequence numbers passed to the builder must stay fixed literals
 * so Blazor's diffing can match frames between renders.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using QlmPortalNetCore.Services;
using Microsoft.AspNetCore.Http;
using System.Security.Claims;
using Microsoft.Extensions.Logging;
using Microsoft.Data.SqlClient;
using ClosedXML.Excel;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Linq;
using DevExpress.Data.Filtering;
using iTextSharp.text;
using iTextSharp.text.pdf;
using CsvHelper;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Emits the grid and footer markup into the caller's builder. Each Open call must be
        /// paired with the matching Close call in this order, or the render tree becomes
        /// unbalanced.
        /// </summary>
        private void BuildLicenseGrid(RenderTreeBuilder builder)
        {
            builder.OpenElement(397, "div");
            builder.AddAttribute(398, "style", "width: 100%; overflow-x: auto;");
            builder.AddAttribute(399, "b-jw8ss7ice5");

            builder.OpenComponent<DxGrid>(400);
            builder.AddComponentParameter(401, "Data", (object)LicenseData);
            builder.AddComponentParameter(402, "CssClass", "licenses-datagrid");
            // The same flag also controls the filter row, so disabling the grid hides filter
            // editing too.
            builder.AddComponentParameter(403, "Enabled", IsLicenseGridEnabled);
            builder.AddComponentParameter(404, "ShowFilterRow", IsLicenseGridEnabled);
            builder.AddComponentParameter(405, "FilterMenuButtonDisplayMode", GridFilterMenuButtonDisplayMode.Always);
            builder.AddComponentParameter(406, "ShowGroupPanel", true);
            builder.AddComponentParameter(407, "ShowColumnChooser", "true");
            builder.AddComponentParameter(408, "ColumnResizeMode", GridColumnResizeMode.ColumnsContainer);
            builder.AddComponentParameter(409, "AllowColumnReorder", true);
            builder.AddComponentParameter(410, "AllowColumnResize", "true");
            builder.AddComponentParameter(411, "PagerVisible", true);
            builder.AddComponentParameter(412, "PageSizeSelectorVisible", true);
            // The cast exposes cnt as the list of choices offered in the page-size dropdown.
            builder.AddComponentParameter(413, "PageSizeSelectorItems", (IReadOnlyList<int>)cnt);
            builder.AddComponentParameter(414, "PageSize", CurrentPageSize);
            builder.AddComponentParameter(415, "PageSizeChanged", EventCallback.Factory.Create<int>(this, ChangePageSizeAsync));
            builder.AddComponentParameter(416, "CustomizeElement", new Action<GridCustomizeElementEventArgs>(CustomizeGridElement));
            // The grid calls ParseLayoutJsonAsync when it restores a persisted layout and
            // OnGridPersistentLayoutAsync when it saves one, so both must agree on the stored
            // format.
            builder.AddComponentParameter(417, "LayoutAutoLoading", new Func<GridPersistentLayoutEventArgs, Task>(ParseLayoutJsonAsync));
            builder.AddComponentParameter(418, "LayoutAutoSaving", new Func<GridPersistentLayoutEventArgs, Task>(OnGridPersistentLayoutAsync));
            builder.AddComponentParameter(419, "GroupSummaryDisplayText", new Action<GridCustomizeSummaryDisplayTextEventArgs>(FormatSummaryDisplayText));
            builder.AddComponentParameter(420, "CustomizeCellDisplayText", new Action<GridCustomizeCellDisplayTextEventArgs>(FormatCellDisplayText));
            builder.AddComponentParameter(421, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(422, "AllowSelectRowByClick", true);
            builder.AddComponentParameter(423, "DetailRowTemplate", DetailRowTemplate);
            builder.AddComponentParameter(424, "FilterCriteriaChanged", EventCallback.Factory.Create<GridFilterCriteriaChangedEventArgs>(this, OnFilterCriteriaChanged));
            // PageIndex and PageIndexChanged form a two-way binding. The grid reports page moves
            // through SetPageIndex, which stores them in ActivationSlotsUsed, and the next render
            // feeds that value back.
            builder.AddComponentParameter(425, "PageIndex", ActivationSlotsUsed);
            builder.AddComponentParameter(426, "PageIndexChanged", EventCallback.Factory.Create<int>(this, SetPageIndex));
            // Selection is bound the same way through SetSelectedDataItems. With single selection
            // mode, the list holds at most the one row the user clicked.
            builder.AddComponentParameter(427, "SelectedDataItems", SelectedDataItems);
            builder.AddComponentParameter(428, "SelectedDataItemsChanged", EventCallback.Factory.Create<IReadOnlyList<object>>(this, SetSelectedDataItems));

            // The fragment is created on first render only and then reused from DelegateCache, so
            // later renders pass the same delegate instead of allocating a new one.
            DelegateCache.ChartTooltipFragment01 ??= new RenderFragment(DelegateCache.Instance.RenderSummaryItem);
            builder.AddAttribute(429, "TotalSummary", DelegateCache.ChartTooltipFragment01);

            DelegateCache.ChartTooltipFragment02 ??= new RenderFragment(DelegateCache.Instance.BuildActivationKeySummary);
            builder.AddAttribute(433, "GroupSummary", DelegateCache.ChartTooltipFragment02);

            builder.AddAttribute(437, "Columns", new RenderFragment(BuildGridColumns));
            // After rendering, SetCustomerGridReference receives the live DxGrid instance, so
            // other code can call methods on the grid directly.
            builder.AddComponentReferenceCapture(795, SetCustomerGridReference);
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(796, "\r\n\r\n                        \r\n                        ");

            builder.OpenElement(797, "div");
            builder.AddAttribute(798, "style", "padding: 10px; margin-top: 8px; border-top: 1px solid rgba(255,255,255,0.06); background: transparent; display: flex; align-items: center; gap: 10px; justify-content: space-between;");
            builder.AddAttribute(799, "b-jw8ss7ice5");

            builder.OpenElement(800, "div");
            builder.AddAttribute(801, "style", "display: flex; align-items: center; gap: 10px; min-width: 0; flex: 1;");
            builder.AddAttribute(802, "b-jw8ss7ice5");

            builder.OpenComponent<DxButton>(803);
            builder.AddComponentParameter(804, "RenderStyle", ButtonRenderStyle.Primary);
            builder.AddComponentParameter(805, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OpenLicenseFilterBuilder));
            builder.AddComponentParameter(806, "Title", "Advanced Filter");
            builder.AddComponentParameter(807, "style", "min-width: 40px; padding: 8px; background: transparent; border: none; flex-shrink: 0;");
            // The button's content comes from CreateFilterIconTemplate rather than the Text
            // parameter, so it shows an icon only and relies on Title for its tooltip.
            builder.AddAttribute(808, "ChildContent", new RenderFragment<RenderFragment>(CreateFilterIconTemplate));
            builder.CloseComponent();

            // The description is shown only while a filter is active. Clicking it opens the same
            // filter builder as the icon button.
            if (FilterPanelCriteria != null)
            {
                builder.OpenElement(816, "span");
                builder.AddAttribute(817, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenLicenseFilterBuilder));
                builder.AddAttribute(818, "class", "filter-description-text");
                builder.AddAttribute(819, "style", "white-space: nowrap; overflow: hidden; text-overflow: ellipsis; min-width: 0; text-decoration: none; cursor: pointer;");
                // The visible text is cut off with an ellipsis when it is too long, so the full
                // description is repeated in the title tooltip. GetFilterDescription is therefore
                // evaluated twice per render.
                builder.AddAttribute(820, "title", GetFilterDescription());
                builder.AddAttribute(821, "b-jw8ss7ice5");
                builder.AddContent(822, GetFilterDescription());
                builder.CloseElement();
            }

            builder.CloseElement();

            // This check is repeated outside the left-hand div so the clear button sits at the far
            // end of the space-between flex row, not next to the description.
            if (FilterPanelCriteria != null)
            {
                builder.OpenComponent<DxButton>(823);
                builder.AddComponentParameter(824, "Text", "Clear");
                builder.AddComponentParameter(825, "RenderStyle", ButtonRenderStyle.Secondary);
                builder.AddComponentParameter(826, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFilterSetting));
                builder.AddComponentParameter(827, "IconCssClass", "dx-icon-clear");
                builder.AddComponentParameter(828, "CssClass", "filter-clear-btn");
                builder.AddComponentParameter(829, "style", "flex-shrink: 0;");
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Stores the page index reported by the grid. This does not trigger a new query; the value
        /// only needs to be passed back on the next render.
        /// </summary>
        private void SetPageIndex(int value)
        {
            ActivationSlotsUsed = value;
        }

        /// <summary>
        /// Keeps the grid's current selection so other handlers can read the selected license row.
        /// </summary>
        private void SetSelectedDataItems(IReadOnlyList<object> value)
        {
            SelectedDataItems = value;
        }
    }
}
