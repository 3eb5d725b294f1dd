/*
 * Builds the customer grid area of the portal page as render-tree instructions. Six ribbon button
 * templates each emit a ContentTemplate element holding an icon image from ResolveImagePath and a
 * caption from GetResourceString, and a seventh emits a lone funnel image. RenderCustomerGrid
 * writes a horizontally scrollable DxGrid bound to customerRecords, then a filter bar below it.
 * The grid's paging, selection, layout and filter events go to methods of this partial class. Page
 * index and selection are two-way bound through SetCustomerPageIndex and SetSelectedCustomerItems,
 * which store the grid's new values in fields that the next render passes back in.
 */
#pragma warning disable 1591

namespace QlmPortalNetCore.Components.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using DevExpress.Blazor;
    using DevExpress.Data.Filtering;
    using static QlmPortalNetCore.Services.CustomerService;

    public partial class QlmPortal : Microsoft.AspNetCore.Components.ComponentBase, IAsyncDisposable
    {
    /// <summary>
    /// Casts the captured component to DxGrid and stores it in grid2; if a component of another
    /// type is passed, the cast throws InvalidCastException.
    /// </summary>
    void SetCustomerGridReference(object __value) => grid2 = (DevExpress.Blazor.DxGrid)__value;

        /// <summary>
        /// Returns a fragment holding one 20×20 funnel image with alt text "Filter". Its
        /// RenderFragment-to-RenderFragment shape is what lets it be used wherever a
        /// RenderFragment&lt;RenderFragment&gt; template is expected.
        /// </summary>
        RenderFragment CreateFilterIconTemplate (RenderFragment context) => new RenderFragment(__builder4 =>
        {
        // Every OpenElement must be matched by a CloseElement in nesting order. The img closes
        // first and then this outer ContentTemplate element, so dropping or reordering a close
        // corrupts the tree.
        __builder4.OpenElement(809, "ContentTemplate");
        // A name-only AddAttribute adds a valueless attribute. This one is the scope marker that
        // component-scoped CSS selectors match, so an element without it loses those style rules.
        __builder4.AddAttribute(810, "b-jw8ss7ice5");
            __builder4.OpenElement(811, "img");
            // TypeCheck<string> only pins the argument's type and passes the value through, so the
            // src is exactly what ResolveImagePath returns for the funnel path.
            __builder4.AddAttribute(812, "src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(ResolveImagePath("/images/funnel.png")));
            __builder4.AddAttribute(813, "alt", "Filter");
            __builder4.AddAttribute(814, "style", "width: 20px; height: 20px;");
            __builder4.AddAttribute(815, "b-jw8ss7ice5");
            __builder4.CloseElement();

        __builder4.CloseElement();
        });
        /// <summary>
        /// Shared layout of the six ribbon button templates: a div.ribbon-btn-content containing an
        /// img.ribbon-icon and a span caption. Only the image path and the resource key differ
        /// between them; here they are plus.png and RibbonButtonItemResource8.Text.
        /// </summary>
        RenderFragment CreateAddButtonTemplate (RenderFragment context) => new RenderFragment(__builder3 =>
        {
        __builder3.OpenElement(845, "ContentTemplate");
        __builder3.AddAttribute(846, "b-jw8ss7ice5");
            __builder3.OpenElement(847, "div");
            __builder3.AddAttribute(848, "class", "ribbon-btn-content");
            __builder3.AddAttribute(849, "b-jw8ss7ice5");
                __builder3.OpenElement(850, "img");
                __builder3.AddAttribute(851, "src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(ResolveImagePath("/images/plus.png")));
                // The alt attribute is added with no value, so the icon carries no alternate text
                // of its own, and the span next to it supplies the visible label.
                __builder3.AddAttribute(852, "alt");
                __builder3.AddAttribute(853, "class", "ribbon-icon");
                __builder3.AddAttribute(854, "b-jw8ss7ice5");
                __builder3.CloseElement();
            // Literal whitespace between the img and the span; inline layout can turn it into a
            // visible gap, so removing it can change the spacing between icon and caption.
            __builder3.AddMarkupContent(855, "\r\n                                    ");
                __builder3.OpenElement(856, "span");
                __builder3.AddAttribute(857, "b-jw8ss7ice5");
                // The caption is looked up each time the fragment renders rather than being
                // stored, so the text reflects whatever GetResourceString returns at that render.
                __builder3.AddContent(858,
GetResourceString("RibbonButtonItemResource8.Text")
                );
                __builder3.CloseElement();

            __builder3.CloseElement();

        __builder3.CloseElement();
        });
        /// <summary>
        /// Same layout as the add button, with edit.png and the RibbonButtonItemEditCustomer.Text
        /// caption.
        /// </summary>
        RenderFragment CreateEditButtonTemplate (RenderFragment context) => new RenderFragment(__builder3 =>
        {
        __builder3.OpenElement(865, "ContentTemplate");
        __builder3.AddAttribute(866, "b-jw8ss7ice5");
            __builder3.OpenElement(867, "div");
            __builder3.AddAttribute(868, "class", "ribbon-btn-content");
            __builder3.AddAttribute(869, "b-jw8ss7ice5");
                __builder3.OpenElement(870, "img");
                __builder3.AddAttribute(871, "src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(ResolveImagePath("/images/edit.png")));
                __builder3.AddAttribute(872, "alt");
                __builder3.AddAttribute(873, "class", "ribbon-icon");
                __builder3.AddAttribute(874, "b-jw8ss7ice5");
                __builder3.CloseElement();
            __builder3.AddMarkupContent(875, "\r\n                                    ");
                __builder3.OpenElement(876, "span");
                __builder3.AddAttribute(877, "b-jw8ss7ice5");
                __builder3.AddContent(878,
GetResourceString("RibbonButtonItemEditCustomer.Text")
                );
                __builder3.CloseElement();

            __builder3.CloseElement();

        __builder3.CloseElement();
        });
        /// <summary>
        /// Same layout, with delete.png and the RibbonButtonItemResource9.Text caption.
        /// </summary>
        RenderFragment CreateDeleteButtonTemplate (RenderFragment context) => new RenderFragment(__builder3 =>
        {
        __builder3.OpenElement(885, "ContentTemplate");
        __builder3.AddAttribute(886, "b-jw8ss7ice5");
            __builder3.OpenElement(887, "div");
            __builder3.AddAttribute(888, "class", "ribbon-btn-content");
            __builder3.AddAttribute(889, "b-jw8ss7ice5");
                __builder3.OpenElement(890, "img");
                __builder3.AddAttribute(891, "src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(ResolveImagePath("/images/delete.png")));
                __builder3.AddAttribute(892, "alt");
                __builder3.AddAttribute(893, "class", "ribbon-icon");
                __builder3.AddAttribute(894, "b-jw8ss7ice5");
                __builder3.CloseElement();
            __builder3.AddMarkupContent(895, "\r\n                                    ");
                __builder3.OpenElement(896, "span");
                __builder3.AddAttribute(897, "b-jw8ss7ice5");
                __builder3.AddContent(898,
GetResourceString("RibbonButtonItemResource9.Text")
                );
                __builder3.CloseElement();

            __builder3.CloseElement();

        __builder3.CloseElement();
        });
        /// <summary>
        /// Same layout, with users_relation.png and the RibbonButtonOrganizations.Text caption.
        /// </summary>
        RenderFragment CreateOrganizationsButtonTemplate (RenderFragment context) => new RenderFragment(__builder3 =>
        {
        __builder3.OpenElement(906, "ContentTemplate");
        __builder3.AddAttribute(907, "b-jw8ss7ice5");
            __builder3.OpenElement(908, "div");
            __builder3.AddAttribute(909, "class", "ribbon-btn-content");
            __builder3.AddAttribute(910, "b-jw8ss7ice5");
                __builder3.OpenElement(911, "img");
                __builder3.AddAttribute(912, "src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(ResolveImagePath("/images/users_relation.png")));
                __builder3.AddAttribute(913, "alt");
                __builder3.AddAttribute(914, "class", "ribbon-icon");
                __builder3.AddAttribute(915, "b-jw8ss7ice5");
                __builder3.CloseElement();
            __builder3.AddMarkupContent(916, "\r\n                                ");
                __builder3.OpenElement(917, "span");
                __builder3.AddAttribute(918, "b-jw8ss7ice5");
                __builder3.AddContent(919,
GetResourceString("RibbonButtonOrganizations.Text")
                );
                __builder3.CloseElement();

            __builder3.CloseElement();

        __builder3.CloseElement();
        });
        /// <summary>
        /// Same layout, with arrow_circle2.png and the RibbonButtonItemResource10.Text caption.
        /// </summary>
        RenderFragment CreateArrowCircleButtonTemplate (RenderFragment context) => new RenderFragment(__builder3 =>
        {
        __builder3.OpenElement(927, "ContentTemplate");
        __builder3.AddAttribute(928, "b-jw8ss7ice5");
            __builder3.OpenElement(929, "div");
            __builder3.AddAttribute(930, "class", "ribbon-btn-content");
            __builder3.AddAttribute(931, "b-jw8ss7ice5");
                __builder3.OpenElement(932, "img");
                __builder3.AddAttribute(933, "src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(ResolveImagePath("/images/arrow_circle2.png")));
                __builder3.AddAttribute(934, "alt");
                __builder3.AddAttribute(935, "class", "ribbon-icon");
                __builder3.AddAttribute(936, "b-jw8ss7ice5");
                __builder3.CloseElement();
            __builder3.AddMarkupContent(937, "\r\n                                ");
                __builder3.OpenElement(938, "span");
                __builder3.AddAttribute(939, "b-jw8ss7ice5");
                __builder3.AddContent(940,
GetResourceString("RibbonButtonItemResource10.Text")
                );
                __builder3.CloseElement();

            __builder3.CloseElement();

        __builder3.CloseElement();
        });
        /// <summary>
        /// Same layout, with window_gear.png and the RibbonButtonItemCustomerCustomize.Text
        /// caption.
        /// </summary>
        RenderFragment CreateCustomizeButtonTemplate (RenderFragment context) => new RenderFragment(__builder3 =>
        {
        __builder3.OpenElement(948, "ContentTemplate");
        __builder3.AddAttribute(949, "b-jw8ss7ice5");
            __builder3.OpenElement(950, "div");
            __builder3.AddAttribute(951, "class", "ribbon-btn-content");
            __builder3.AddAttribute(952, "b-jw8ss7ice5");
                __builder3.OpenElement(953, "img");
                __builder3.AddAttribute(954, "src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(ResolveImagePath("/images/window_gear.png")));
                __builder3.AddAttribute(955, "alt");
                __builder3.AddAttribute(956, "class", "ribbon-icon");
                __builder3.AddAttribute(957, "b-jw8ss7ice5");
                __builder3.CloseElement();
            __builder3.AddMarkupContent(958, "\r\n                                ");
                __builder3.OpenElement(959, "span");
                __builder3.AddAttribute(960, "b-jw8ss7ice5");
                __builder3.AddContent(961,
GetResourceString("RibbonButtonItemCustomerCustomize.Text")
                );
                __builder3.CloseElement();

            __builder3.CloseElement();

        __builder3.CloseElement();
        });
        /// <summary>
        /// Same layout, with layout.png and the RibbonButtonItemRestoreCustLayout.Text caption.
        /// </summary>
        RenderFragment CreateRestoreLayoutButtonTemplate (RenderFragment context) => new RenderFragment(__builder3 =>
        {
        __builder3.OpenElement(969, "ContentTemplate");
        __builder3.AddAttribute(970, "b-jw8ss7ice5");
            __builder3.OpenElement(971, "div");
            __builder3.AddAttribute(972, "class", "ribbon-btn-content");
            __builder3.AddAttribute(973, "b-jw8ss7ice5");
                __builder3.OpenElement(974, "img");
                __builder3.AddAttribute(975, "src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(ResolveImagePath("/images/layout.png")));
                __builder3.AddAttribute(976, "alt");
                __builder3.AddAttribute(977, "class", "ribbon-icon");
                __builder3.AddAttribute(978, "b-jw8ss7ice5");
                __builder3.CloseElement();
            __builder3.AddMarkupContent(979, "\r\n                                ");
                __builder3.OpenElement(980, "span");
                __builder3.AddAttribute(981, "b-jw8ss7ice5");
                __builder3.AddContent(982,
GetResourceString("RibbonButtonItemRestoreCustLayout.Text")
                );
                __builder3.CloseElement();

            __builder3.CloseElement();

        __builder3.CloseElement();
        });

        /// <summary>
        /// Writes the grid and then the filter bar into the caller's builder. The sequence numbers
        /// must stay the same from render to render, because the diff pairs old and new frames by
        /// them.
        /// </summary>
        private void RenderCustomerGrid(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
        {
            // The wrapper scrolls horizontally, so a grid wider than its container scrolls inside
            // the wrapper instead of widening the page.
            __builder3.OpenElement(995, "div");
            __builder3.AddAttribute(996, "style", "width: 100%; overflow-x: auto;");
            __builder3.AddAttribute(997, "b-jw8ss7ice5");
            __builder3.OpenComponent<DevExpress.Blazor.DxGrid>(998);
            // The grid gets the current customerRecords reference as object on each render, so
            // replacing that field and re-rendering is what hands the grid new rows.
            __builder3.AddComponentParameter(999, "Data", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(customerRecords));
            __builder3.AddComponentParameter(1000, "CssClass", "licenses-datagrid");
            // Enabled and ShowFilterRow both read IsCustomerGridEnabled, so disabling the grid
            // also hides its filter row.
            __builder3.AddComponentParameter(1001, "Enabled", IsCustomerGridEnabled);
            __builder3.AddComponentParameter(1002, "ShowFilterRow", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsCustomerGridEnabled));
            __builder3.AddComponentParameter(1003, "ShowGroupPanel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder3.AddComponentParameter(1004, "ShowColumnChooser", "true");
            __builder3.AddComponentParameter(1005, "ColumnResizeMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.GridColumnResizeMode>(GridColumnResizeMode.NextColumn));
            __builder3.AddComponentParameter(1006, "AllowColumnReorder", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder3.AddComponentParameter(1007, "AllowColumnResize", "true");
            __builder3.AddComponentParameter(1008, "PagerVisible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder3.AddComponentParameter(1009, "PageSizeSelectorVisible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            // The page-size choices come from cnt and the active size from CurrentPageSize.
            // PageSize is passed in on each render, so if ChangePageSizeAsync leaves
            // CurrentPageSize unchanged, the next render hands the grid the old size again.
            __builder3.AddComponentParameter(1010, "PageSizeSelectorItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<IReadOnlyList<int>>(cnt));
            __builder3.AddComponentParameter(1011, "PageSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(CurrentPageSize));
            // Creating the callback with this as receiver makes this component re-render after
            // ChangePageSizeAsync completes.
            __builder3.AddComponentParameter(1012, "PageSizeChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<int>>(EventCallback.Factory.Create<int>(this, new Func<int, Task>(ChangePageSizeAsync))));
            // Layout loading and saving are wired as plain Func delegates, not EventCallbacks, so
            // no automatic re-render of this component follows them. ParseLayoutJsonAsync and
            // OnGridPersistentLayoutAsync receive the grid's GridPersistentLayoutEventArgs.
            __builder3.AddComponentParameter(1013, "LayoutAutoLoading", new Func<GridPersistentLayoutEventArgs, Task>(ParseLayoutJsonAsync));
            __builder3.AddComponentParameter(1014, "LayoutAutoSaving", new Func<GridPersistentLayoutEventArgs, Task>(OnGridPersistentLayoutAsync));
            // Multiple selection combined with click selection lets a plain row click add rows to
            // SelectedCustomerItems through the selection callback below.
            __builder3.AddComponentParameter(1015, "SelectionMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.GridSelectionMode>(GridSelectionMode.Multiple));
            __builder3.AddComponentParameter(1016, "AllowSelectRowByClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            // Each change to the grid's filter criteria is passed to ApplyFilterAsync, and this
            // component then re-renders.
            __builder3.AddComponentParameter(1017, "FilterCriteriaChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<GridFilterCriteriaChangedEventArgs>>(EventCallback.Factory.Create<GridFilterCriteriaChangedEventArgs>(this, new Func<GridFilterCriteriaChangedEventArgs, Task>(ApplyFilterAsync))));
            __builder3.AddComponentParameter(1018, "PageIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(CurrentCustomerPageIndex));
            // Two-way binding of the page index: the grid reports a new index,
            // SetCustomerPageIndex stores it, and the re-render passes it back through PageIndex.
            // The current value given to CreateInferredEventCallback only fixes the callback's
            // type as int.
            __builder3.AddComponentParameter(1019, "PageIndexChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<int>>(EventCallback.Factory.Create<int>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>(this, new Action<int>(SetCustomerPageIndex), CurrentCustomerPageIndex))));
            __builder3.AddComponentParameter(1020, "SelectedDataItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<IReadOnlyList<object>>(SelectedCustomerItems));
            // Two-way binding of the selection, with the same round trip through
            // SetSelectedCustomerItems and SelectedDataItems.
            __builder3.AddComponentParameter(1021, "SelectedDataItemsChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<IReadOnlyList<object>>>(EventCallback.Factory.Create<IReadOnlyList<object>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<IReadOnlyList<object>>(this, new Action<IReadOnlyList<object>>(SetSelectedCustomerItems), SelectedCustomerItems))));
            // The total and group summary fragments are read from the DelegateCache.Instance
            // members BuildEmailSummary and BuildEmailCountSummary rather than built here.
            __builder3.AddAttribute(1022, "TotalSummary", (RenderFragment)DelegateCache.Instance.BuildEmailSummary);
            __builder3.AddAttribute(1026, "GroupSummary", (RenderFragment)DelegateCache.Instance.BuildEmailCountSummary);
            // The column definitions are produced by BuildColumns as the grid's Columns content.
            __builder3.AddAttribute(1030, "Columns", new RenderFragment(BuildColumns));
            // The grid instance is captured through SetGridReference during rendering, so it is
            // not yet available to code that runs before the first render.
            __builder3.AddComponentReferenceCapture(1167, SetGridReference);
            __builder3.CloseComponent();
            __builder3.CloseElement();
            __builder3.AddMarkupContent(1168, "\r\n\r\n                        \r\n                        ");
            // The filter bar is a flex row with space-between: the left group holds the filter
            // button and description, and the optional Clear button sits at the right edge.
            __builder3.OpenElement(1169, "div");
            __builder3.AddAttribute(1170, "style", "padding: 10px; margin-top: 8px; border-top: 1px solid rgba(255,255,255,0.06); background: transparent; display: flex; align-items: center; gap: 10px; justify-content: space-between;");
            __builder3.AddAttribute(1171, "b-jw8ss7ice5");
            __builder3.OpenElement(1172, "div");
            // min-width 0 together with flex 1 lets the left group shrink, so a long filter
            // description is cut off with an ellipsis instead of pushing the Clear button out of
            // the row.
            __builder3.AddAttribute(1173, "style", "display: flex; align-items: center; gap: 10px; min-width: 0; flex: 1;");
            __builder3.AddAttribute(1174, "b-jw8ss7ice5");
            // The primary button opens the advanced filter through ApplyFilter, a synchronous
            // Action; the component re-renders once that Action returns.
            __builder3.OpenComponent<DevExpress.Blazor.DxButton>(1175);
            __builder3.AddComponentParameter(1176, "RenderStyle", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(ButtonRenderStyle.Primary));
            __builder3.AddComponentParameter(1177, "Click", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(ApplyFilter))));
            __builder3.AddComponentParameter(1178, "Title", "Advanced Filter");
            __builder3.AddComponentParameter(1179, "style", "min-width: 40px; padding: 8px; background: transparent; border: none; flex-shrink: 0;");
            // The button's content comes from CreateFilterTemplate, passed as a
            // RenderFragment<RenderFragment> method group.
            __builder3.AddAttribute(1180, "ChildContent", new RenderFragment<RenderFragment>(CreateFilterTemplate));
            __builder3.CloseComponent();
            // The description is shown only while filterCriteria is non-null. Clicking the text
            // calls the same ApplyFilter as the button, so the text works as a second way into the
            // filter editor.
            if (filterCriteria != null)
            {
                __builder3.OpenElement(1188, "span");
                __builder3.AddAttribute<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(1189, "onclick", EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(ApplyFilter)));
                __builder3.AddAttribute(1190, "class", "filter-description-text");
                __builder3.AddAttribute(1191, "style", "white-space: nowrap; overflow: hidden; text-overflow: ellipsis; min-width: 0; text-decoration: none; cursor: pointer;");
                // GetFilterText is called twice per render: once for the title, so the full text
                // shows on hover even when the span truncates it, and once for the visible text.
                __builder3.AddAttribute(1192, "title", GetFilterText());
                __builder3.AddAttribute(1193, "b-jw8ss7ice5");
                __builder3.AddContent(1194, GetFilterText());
                __builder3.CloseElement();
            }
            // Closes the left flex group before the Clear button, so the button becomes its
            // sibling and space-between places it at the right.
            __builder3.CloseElement();
            // Uses the same null test as the description, so the Clear button and the description
            // appear together. The button's click runs ResetFiltersAsync.
            if (filterCriteria != null)
            {
                __builder3.OpenComponent<DevExpress.Blazor.DxButton>(1195);
                __builder3.AddComponentParameter(1196, "Text", "Clear");
                __builder3.AddComponentParameter(1197, "RenderStyle", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(ButtonRenderStyle.Secondary));
                __builder3.AddComponentParameter(1198, "Click", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Func<Task>(ResetFiltersAsync))));
                __builder3.AddComponentParameter(1199, "IconCssClass", "dx-icon-clear");
                __builder3.AddComponentParameter(1200, "CssClass", "filter-clear-btn");
                __builder3.AddComponentParameter(1201, "style", "flex-shrink: 0;");
                __builder3.CloseComponent();
            }
            // Closes the filter bar div that was opened after the grid wrapper.
            __builder3.CloseElement();
        }

        /// <summary>
        /// Stores the page index the grid reports. Without this write, the next render passes the
        /// old CurrentCustomerPageIndex back and the grid returns to the previous page.
        /// </summary>
        private void SetCustomerPageIndex(int __value)
        {
            CurrentCustomerPageIndex = __value;
        }

        /// <summary>
        /// Stores the selection the grid reports, so the next render passes the same list back
        /// through SelectedDataItems and the selection the user made is kept.
        /// </summary>
        private void SetSelectedCustomerItems(IReadOnlyList<object> __value)
        {
            SelectedCustomerItems = __value;
        }
    }
}
#pragma warning restore 1591
