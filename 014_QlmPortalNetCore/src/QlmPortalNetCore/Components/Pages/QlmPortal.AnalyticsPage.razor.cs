/*
 * Builds the analytics page as a hand-written Blazor render tree. The page has a filter bar with a
 * license model multi-select dropdown, an installation date combo box and a refresh button, then a
 * row of tabs, then the content of the active tab. SelectedYear holds the active tab index: it is
 * passed to the tabs, and the branches below test it to choose summary boxes, chart rows or the
 * data grid. Each chart reads a prepared list on the component and shows a placeholder when that
 * list is null or empty. Local functions at the end hold the repeated markup, and event callbacks
 * send user actions back to component methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmPortalNetCore.Components.Shared;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        /// <summary>
        /// Called during rendering with the component's builder, and it must leave the tree
        /// balanced: every OpenElement or OpenComponent here is matched by a Close in the same
        /// branch. Sequence numbers are fixed literals, so the same source position gets the same
        /// number on every render. Blazor's diff relies on that to match frames between the old and
        /// new tree. The local functions declared after the main body can be called before their
        /// declaration and read this component's members directly.
        /// </summary>
        private void RenderAnalyticsPage(RenderTreeBuilder builder)
        {
            // Outer column container for the filter bar, the tabs, the summary boxes and the tab
            // content. It is closed by the last Close call of the main body; the call just before
            // that closes the analytics-content div.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width: 100%; display: flex; flex-direction: column; gap: 15px;");

            // Filter and refresh controls
            builder.OpenElement(2, "div");
            // Filter bar with three filter-group cells: license model, installation date and
            // refresh. It closes right after the refresh button's group.
            builder.AddAttribute(3, "class", "analytics-filters");

            // License model filter
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "filter-group");
            builder.AddMarkupContent(6, "<label class=\"filter-label\">License Model</label>");
            // The wrapper div, not the text box, carries the click handler and the id. The
            // dropdown below finds this element through the "#license-model-target" selector, so
            // the id and that selector must be changed together.
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleExpanded));
            builder.AddAttribute(9, "id", "license-model-target");
            builder.AddAttribute(10, "style", "cursor: pointer;");
            builder.OpenComponent<DxTextBox>(11);
            // The read-only text box only shows the summary returned by GetSelectedModelsText.
            // That text is re-evaluated on each render, and the selection itself is changed in the
            // dropdown.
            builder.AddComponentParameter(12, "Text", GetSelectedModelsText());
            builder.AddComponentParameter(13, "ReadOnly", true);
            builder.AddComponentParameter(14, "CssClass", "filter-dropdown");
            builder.AddComponentParameter(15, "Style", "width: 500px; cursor: pointer;");
            builder.AddAttribute(16, "Buttons", (RenderFragment)(buttons =>
            {
                buttons.OpenElement(0, "DxTextBoxButton");
                buttons.AddAttribute(1, "IconCssClass", "dx-icon-spindown");
                buttons.AddAttribute(2, "Position", "EditBoxButtonPosition.Right");
                buttons.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // The checkbox dropdown opens below the target div and closes on an outside click.
            // Before it opens, Opening calls ResetCheckedModels, and IsOpenChanged reports each
            // open or close to SetExpanded. The IsOpen value handed to the component is read from
            // IsExporting on every render.
            builder.OpenComponent<DxDropDown>(17);
            builder.AddComponentParameter(18, "PositionTarget", "#license-model-target");
            builder.AddComponentParameter(19, "PositionMode", DropDownPositionMode.Bottom);
            builder.AddComponentParameter(20, "CloseMode", DropDownCloseMode.OutsideClick);
            builder.AddComponentParameter(21, "Opening", new Action(ResetCheckedModels));
            builder.AddComponentParameter(22, "CssClass", "license-model-dropdown");
            builder.AddComponentParameter(23, "IsOpen", IsExporting);
            builder.AddComponentParameter(24, "IsOpenChanged", EventCallback.Factory.Create<bool>(this, SetExpanded));
            // The body template runs each time the popup content renders. It lists every entry of
            // LicenseModelOptions with a checkbox and a clickable label, then a footer with Ok and
            // Cancel buttons.
            builder.AddAttribute(25, "BodyTemplate", (RenderFragment<IPopupElementInfo>)(popup => body =>
            {
                body.OpenElement(0, "div");
                body.AddAttribute(1, "style", "padding: 10px; min-width: 500px;");
                foreach (var option in LicenseModelOptions)
                {
                    // A new handler object is built for each option and holds that option's value.
                    // Both the checkbox change and a click on the label text then act on this one
                    // option.
                    var toggle = new FilterToggleHandler { Owner = this, FilterValue = option };
                    // The same sequence numbers repeat on each pass of the loop. That is the usual
                    // Blazor pattern for loops: siblings produced by one source position are told
                    // apart by their order.
                    body.OpenElement(2, "div");
                    body.AddAttribute(3, "style", "padding: 4px 0; display: flex; align-items: center;");
                    body.OpenComponent<DxCheckBox<bool>>(4);
                    // The checked state is worked out from CheckedModels on every render rather
                    // than bound two-way. A change only shows once the handler has updated
                    // CheckedModels and the popup re-renders.
                    body.AddComponentParameter(5, "Checked", CheckedModels.Contains(option));
                    body.AddComponentParameter(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, toggle.SetSelected));
                    body.AddComponentParameter(7, "Style", "margin-right: 8px;");
                    body.CloseComponent();
                    body.OpenElement(8, "span");
                    body.AddAttribute(9, "style", "cursor: pointer; user-select: none;");
                    // Clicking the option text calls ToggleSelected on the same handler, so the
                    // label acts as a second toggle next to the checkbox. user-select: none keeps
                    // repeated clicks from highlighting the text.
                    body.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, toggle.ToggleSelected));
                    body.AddContent(11, option);
                    body.CloseElement();
                    body.CloseElement();
                }
                body.OpenElement(12, "div");
                body.AddAttribute(13, "style", "border-top: 1px solid rgba(255,255,255,0.1); margin-top: 10px; padding-top: 10px; display: flex; gap: 10px; justify-content: flex-end;");
                body.OpenComponent<DxButton>(14);
                body.AddComponentParameter(15, "Text", "Ok");
                body.AddComponentParameter(16, "RenderStyle", ButtonRenderStyle.Primary);
                // Ok calls SaveAsync and Cancel calls ResetSelection. Neither button sets the
                // dropdown's open state here.
                body.AddComponentParameter(17, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
                body.AddComponentParameter(18, "style", "min-width: 60px;");
                body.CloseComponent();
                body.OpenComponent<DxButton>(19);
                body.AddComponentParameter(20, "Text", "Cancel");
                body.AddComponentParameter(21, "RenderStyle", ButtonRenderStyle.Secondary);
                body.AddComponentParameter(22, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, ResetSelection));
                body.AddComponentParameter(23, "style", "min-width: 60px;");
                body.CloseComponent();
                body.CloseElement();
                body.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Installation date filter
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "filter-group");
            builder.AddMarkupContent(28, "<label class=\"filter-label\">Installation Date</label>");
            // The combo box lists InstallationDateOptions, and both its items and its value are
            // strings. The value shown is read back from DefaultFilter on each render, and a new
            // choice is passed to ApplyTextAsync.
            builder.OpenComponent<DxComboBox<string, string>>(29);
            builder.AddComponentParameter(30, "Data", InstallationDateOptions);
            builder.AddComponentParameter(31, "Value", DefaultFilter);
            builder.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<string>(this, ApplyTextAsync));
            builder.AddComponentParameter(33, "CssClass", "filter-dropdown");
            builder.AddComponentParameter(34, "Style", "width: 250px;");
            builder.CloseComponent();
            builder.CloseElement();

            // Refresh icon button
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "filter-group");
            builder.AddAttribute(37, "style", "align-self: flex-end;");
            // The label holds only a non-breaking space, so it takes up the same height as the
            // real labels beside it. Together with align-self: flex-end, this lines the refresh
            // button up with the two filter controls.
            builder.AddMarkupContent(38, "<label class=\"filter-label\">&nbsp;</label>");
            builder.OpenComponent<DxButton>(39);
            // Refresh runs LoadAsync. The button's title and the caption under its icon both come
            // from the same resource key, so they always show the same text.
            builder.AddComponentParameter(40, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
            builder.AddComponentParameter(41, "RenderStyle", ButtonRenderStyle.None);
            builder.AddComponentParameter(42, "CssClass", "analytics-refresh-icon-btn");
            builder.AddComponentParameter(43, "Title", GetResourceString("RibbonButtonItemResource10.Text"));
            builder.AddAttribute(44, "ChildContent", (RenderFragment<RenderFragment>)(context => content =>
            {
                content.OpenElement(0, "ContentTemplate");
                content.OpenElement(1, "div");
                content.AddAttribute(2, "style", "display: flex; flex-direction: column; align-items: center; gap: 4px; cursor: pointer;");
                content.OpenElement(3, "img");
                // The icon path goes through ResolveImagePath, as does every image on this page,
                // rather than being used as a literal site path.
                content.AddAttribute(4, "src", ResolveImagePath("/images/arrow_circle2.png"));
                content.AddAttribute(5, "alt", "Refresh");
                content.AddAttribute(6, "style", "width: 28px; height: 28px;");
                content.CloseElement();
                content.OpenElement(7, "span");
                content.AddAttribute(8, "style", "font-size: 12px;");
                content.AddContent(9, GetResourceString("RibbonButtonItemResource10.Text"));
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Sub-tabs
            builder.OpenComponent<DxTabs>(45);
            builder.AddComponentParameter(46, "CssClass", "analytics-tabs");
            builder.AddComponentParameter(47, "ActiveTabIndex", SelectedYear);
            builder.AddComponentParameter(48, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, SwitchTabAsync));
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(tabs =>
            {
                tabs.OpenElement(0, "Tabs");
                // One DxTab is added per name, each under the same sequence number inside the
                // loop; only the Text parameter differs.
                foreach (var tabName in AnalyticsTabs)
                {
                    tabs.OpenComponent<DxTab>(1);
                    tabs.AddComponentParameter(2, "Text", tabName);
                    tabs.CloseComponent();
                }
                tabs.CloseElement();
            }));
            builder.CloseComponent();

            // Summary boxes appear only on the first tab. Each box gets a title, an icon path and
            // a value typed as object, which AddContent renders as its text form. The property
            // behind each box is fixed by the argument passed here, so changing what a box shows
            // means changing that argument.
            if (SelectedYear == 0)
            {
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "analytics-summary-boxes");
                SummaryBox(builder, "All Orders", "/images/table.png", TotalRecords);
                SummaryBox(builder, "All Customers", "/images/users.png", FilteredRecords);
                SummaryBox(builder, "Today's Orders", "/images/calendar_1.png", PageIndex);
                SummaryBox(builder, "Yesterday's Orders", "/images/calendar_1.png", ExpiredCount);
                SummaryBox(builder, "Upcoming Renewals", "/images/users.png", TrialCount);
                builder.CloseElement();
            }

            // Analytics content
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "analytics-content");
            if (SelectedYear == 0)
            {
                // Conversion tab
                builder.OpenElement(54, "div");
                builder.AddAttribute(55, "class", "analytics-charts-row");
                // The conversion card shows a FunnelChart of ChartLicensesByProduct with
                // percentages, and a hand-built legend beside it. The flex body style puts the two
                // side by side; the funnel takes the remaining width and the legend keeps at least
                // 200px.
                ChartContainer(builder, "Conversion Flow", "display: flex; align-items: center;", body =>
                {
                    if (ChartLicensesByProduct != null && ChartLicensesByProduct.Any())
                    {
                        body.OpenElement(20, "div");
                        body.AddAttribute(21, "style", "flex: 1; min-width: 0;");
                        body.OpenComponent<FunnelChart>(22);
                        body.AddComponentParameter(23, "Data", ChartLicensesByProduct);
                        body.AddComponentParameter(24, "ShowPercentages", true);
                        body.CloseComponent();
                        body.CloseElement();
                        body.OpenElement(25, "div");
                        body.AddAttribute(26, "style", "margin-left: 20px; padding: 10px; border: 1px solid rgba(255,255,255,0.1); border-radius: 4px; background: rgba(255,255,255,0.02); min-width: 200px;");
                        body.AddMarkupContent(27, "<div style=\"font-weight: bold; margin-bottom: 8px; font-size: 12px; color: rgba(255,255,255,0.7);\">Legend</div>");
                        // Legend colors are five fixed hex strings picked by position, with the
                        // index taken modulo five. With seven points, the sixth and seventh reuse
                        // the first and second colors.
                        string[] conversionColors = { "#3B82F6", "#8B5CF6", "#14B8A6", "#F59E0B", "#EC4899" };
                        var conversionIndex = 0;
                        // ToList makes a new list, so Reverse reorders only this copy and leaves
                        // ChartLicensesByProduct unchanged for the funnel. The legend therefore
                        // lists points from last to first: points A, B, C appear as C, B, A,
                        // colored with the first, second and third entries.
                        var conversionReversed = ChartLicensesByProduct.ToList();
                        conversionReversed.Reverse();
                        foreach (var point in conversionReversed)
                        {
                            body.OpenElement(28, "div");
                            body.AddAttribute(29, "style", "display: flex; align-items: center; gap: 8px; margin-bottom: 4px;");
                            body.OpenElement(30, "div");
                            body.AddAttribute(31, "style", "width: 16px; height: 16px; background: " + conversionColors[conversionIndex % conversionColors.Length] + "; border: 1px solid rgba(128, 128, 128, 0.3); border-radius: 2px; flex-shrink: 0;");
                            body.CloseElement();
                            body.OpenElement(32, "span");
                            body.AddAttribute(33, "style", "font-size: 13px; white-space: nowrap;");
                            body.AddContent(34, point.Label);
                            body.AddContent(35, ": ");
                            // The value follows the label and a colon, giving text such as "Label:
                            // 42".
                            body.AddContent(36, point.Value);
                            body.CloseElement();
                            body.CloseElement();
                            conversionIndex++;
                        }
                        body.CloseElement();
                    }
                    else
                    {
                        // This text is shown whenever the list is null or empty.
                        Placeholder(body, "This view cannot display negative values. All values must be greater than or equal to zero.");
                    }
                }, "Funnel view of the conversion from downloads to active usage, based on the current filter.");

                // Donut chart - license model
                ChartContainer(builder, "License Model", null, body =>
                {
                    if (ChartDataPrevious != null && ChartDataPrevious.Any())
                        PieChart(body, ChartDataPrevious, "900px", "350px", 0.6, "License Model",
                            InstallsTooltip2);
                    else
                        Placeholder(body, "No license model data available for the selected filter.");
                }, "Products installed by license model, based on the current filter.");
                builder.CloseElement();
            }
            else if (SelectedYear == 1)
            {
                // Installs tab
                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "analytics-charts-row");
                builder.AddAttribute(58, "style", "grid-template-columns: repeat(3, 1fr);");

                ChartContainer(builder, "Installs per Day", "display: flex; align-items: center; justify-content: center;", body =>
                {
                    if (ChartLicensesByRegion != null && ChartLicensesByRegion.Any())
                    {
                        body.OpenElement(20, "div");
                        body.AddAttribute(21, "style", "flex: 0 0 auto;");
                        // Each bar chart gets a fragment that adds, in order, the series, the
                        // legend, the axes and the tooltip. The local helpers use rising sequence
                        // numbers in that same order: 0-5, 6-9, 10-13, 14-15, 20-22.
                        BarChart(body, ChartLicensesByRegion, "100%", chart =>
                        {
                            // Bars plot ChartDataPoint.Value against Label, with the maximum point
                            // width set to 5. The side legend is shown because the series is named
                            // "Installs".
                            BarSeries(chart, v => v.Value, "Installs", 5);
                            SideLegend(chart);
                            // String arguments are passed with a label component that has the
                            // yyyy-MM-dd format and rotation angle 0.
                            ArgumentAxis(chart, ChartAxisDataType.String, null, "Installation Date", true, true);
                            ValueAxis(chart, "Customers");
                            Tooltip(chart, InstallsTooltipAlt);
                        });
                        body.CloseElement();
                    }
                    else
                    {
                        Placeholder(body, "No installation data available for the selected filter.");
                    }
                }, "Number of customer installs/uninstalls per day, based on the current filter.");

                ChartContainer(builder, "Days Installed", null, body =>
                {
                    if (ChartLicensesByMonth != null && ChartLicensesByMonth.Any())
                        BarChart(body, ChartLicensesByMonth, "100%", chart =>
                        {
                            BarSeries(chart, v => v.Value, "Installations", 10);
                            HiddenLegend(chart);
                            // A numeric, discrete argument axis makes each days-installed count
                            // its own category. The label component is added without a format or
                            // rotation, so it keeps its defaults.
                            ArgumentAxis(chart, ChartAxisDataType.Numeric, ChartAxisType.Discrete, "Number of Days Installed", true, false);
                            ValueAxis(chart, "Customers");
                            Tooltip(chart, DayCustomersTooltip);
                        });
                    else
                        Placeholder(body, "This view cannot display negative values. All values must be greater than or equal to zero.");
                }, "Number of customer installations per days installed, based on the current filter.");

                ChartContainer(builder, "Last Accessed per Day", null, body =>
                {
                    if (ChartActivationsByMonth != null && ChartActivationsByMonth.Any())
                        BarChart(body, ChartActivationsByMonth, "100%", chart =>
                        {
                            BarSeries(chart, v => v.Value, "Last Accessed", 5);
                            HiddenLegend(chart);
                            // Same axis setup as the installs-per-day chart: string arguments with
                            // the date-format label and no rotation.
                            ArgumentAxis(chart, ChartAxisDataType.String, null, "Last Accessed Date", true, true);
                            ValueAxis(chart, "Customers");
                            Tooltip(chart, CustomersTooltip);
                        });
                    else
                        Placeholder(body, "No last accessed data available for the selected filter.");
                }, "Number of customers who last accessed your products, based on the current filter.");
                builder.CloseElement();
            }
            else if (SelectedYear == 2)
            {
                // Usage tab
                builder.OpenElement(59, "div");
                builder.AddAttribute(60, "class", "analytics-charts-row");

                // The usage tab draws two bar series over the same Label argument, one from
                // DaysInstalled and one from DaysUsed, in a chart fixed at 900px. The shared
                // legend tells them apart.
                ChartContainer(builder, "Actual Usage Per Customer", "display: flex; align-items: center; justify-content: center;", body =>
                {
                    if (ChartActivationsByDay != null && ChartActivationsByDay.Any())
                    {
                        body.OpenElement(20, "div");
                        body.AddAttribute(21, "style", "flex: 0 0 auto;");
                        BarChart(body, ChartActivationsByDay, "900px", chart =>
                        {
                            // BarSeries infers TValue from each lambda, so the two fields need not
                            // share a numeric type with Value or DoubleValue.
                            BarSeries(chart, v => v.DaysInstalled, "Days Installed", 50);
                            BarSeries(chart, v => v.DaysUsed, "Days Used", 50);
                            SideLegend(chart);
                            // Here the argument axis gets neither a type nor a label component,
                            // only the "Customer" title.
                            ArgumentAxis(chart, null, null, "Customer", false, false);
                            ValueAxis(chart, "Days Installed");
                            Tooltip(chart, DaysInstalledTooltip);
                        });
                        body.CloseElement();
                    }
                    else
                    {
                        Placeholder(body, "No usage data available for the selected filter.");
                    }
                }, "Number of days your products were used by each customer since they were installed, based on the current filter.");

                ChartContainer(builder, "Average Usage By All Customers", null, body =>
                {
                    if (ChartRevenueByMonth != null && ChartRevenueByMonth.Any())
                        BarChart(body, ChartRevenueByMonth, "900px", chart =>
                        {
                            // Averages come from DoubleValue, and the argument axis is typed
                            // DateTime with the date-format label.
                            BarSeries(chart, v => v.DoubleValue, "Days Used", 15);
                            HiddenLegend(chart);
                            ArgumentAxis(chart, ChartAxisDataType.DateTime, null, "Date", true, true);
                            ValueAxis(chart, "Avg Days Used");
                            // Each tooltip render creates a new AverageDaysTooltip that holds the
                            // hovered point's data, and its build method becomes the tooltip
                            // fragment. The other pie tooltips below follow the same pattern.
                            Tooltip(chart, tooltip => new AverageDaysTooltip { Data = tooltip }.BuildAverageDaysTooltip);
                        });
                    else
                        Placeholder(body, "No usage data available for the selected filter.");
                }, "Average number of days your products were used by all customers, based on the current filter.");
                builder.CloseElement();
            }
            else if (SelectedYear == 3)
            {
                // Products tab
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "analytics-charts-row");

                ChartContainer(builder, "Products", null, body =>
                {
                    if (ChartRevenueByQuarter != null && ChartRevenueByQuarter.Any())
                        PieChart(body, ChartRevenueByQuarter, "900px", "300px", 0.6, "Products",
                            tooltip => new ArgumentInstallsTooltip { Data = tooltip }.BuildArgumentInstallsTooltip);
                    else
                        Placeholder(body, "No product data available for the selected filter.");
                }, "Products installed, based on the current filter.");

                ChartContainer(builder, "Product Versions", null, body =>
                {
                    if (ChartCustomersByCountry != null && ChartCustomersByCountry.Any())
                        PieChart(body, ChartCustomersByCountry, "900px", "300px", 0.6, "Product Versions",
                            tooltip => new InstallsTooltip { Data = tooltip }.BuildInstallsTooltip);
                    else
                        Placeholder(body, "No product version data available for the selected filter.");
                }, "Product versions installed, based on the current filter.");
                builder.CloseElement();

                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "analytics-charts-row");

                ChartContainer(builder, "Maintenance Plan", null, body =>
                {
                    if (ChartCustomersByType != null && ChartCustomersByType.Any())
                        PieChart(body, ChartCustomersByType, "900px", "300px", 0.6, "Maintenance Plan",
                            tooltip => new LicensesTooltip { Data = tooltip }.BuildLicensesTooltip);
                    else
                        Placeholder(body, "No maintenance plan data available for the selected filter.");
                }, "Products with a maintenance plan, based on the current filter.");

                ChartContainer(builder, "Features", null, body =>
                {
                    if (ChartTrialsByMonth != null && ChartTrialsByMonth.Any())
                        PieChart(body, ChartTrialsByMonth, "900px", "300px", null, "Features",
                            tooltip => new FeaturesTooltipContext { Data = tooltip }.BuildPlainLicensesTooltip);
                    else
                        Placeholder(body, "No feature data available for the selected filter.");
                }, "Features, based on the current filter.");
                builder.CloseElement();
            }
            else if (SelectedYear == 4)
            {
                // System tab
                builder.OpenElement(65, "div");
                builder.AddAttribute(66, "class", "analytics-charts-row");
                builder.AddAttribute(67, "style", "grid-template-columns: 1fr;");

                ChartContainer(builder, "Operating Systems", null, body =>
                {
                    if (ChartDataFiltered != null && ChartDataFiltered.Any())
                        PieChart(body, ChartDataFiltered, "100%", "400px", null, "Operating Systems",
                            tooltip => new OperatingSystemsTooltipContext { Data = tooltip }.BuildPlainInstallsTooltip);
                    else
                        Placeholder(body, "No operating system data available for the selected filter.");
                }, "Operating systems distribution, based on the current filter.");
                builder.CloseElement();
            }
            else if (SelectedYear == 5)
            {
                // Customers tab
                builder.OpenElement(68, "div");
                builder.AddAttribute(69, "class", "analytics-charts-row");

                ChartContainer(builder, SearchText, null, body =>
                {
                    if (ChartRenewalsByMonth != null && ChartRenewalsByMonth.Any())
                        PieChart(body, ChartRenewalsByMonth, "900px", "300px", null, SearchText,
                            tooltip => new ArgumentOnlyInstallsTooltip { Data = tooltip }.BuildArgumentOnlyInstallsTooltip);
                    else
                        Placeholder(body, "No " + SearchText.ToLower() + " available for the selected filter.");
                }, SearchText + ", based on the current filter.");

                ChartContainer(builder, SelectedRegion, null, body =>
                {
                    if (ChartChurnByMonth != null && ChartChurnByMonth.Any())
                        PieChart(body, ChartChurnByMonth, "900px", "300px", null, SelectedRegion,
                            tooltip => new CompactInstallsTooltip { Data = tooltip }.BuildCompactInstallsTooltip);
                    else
                        Placeholder(body, "No " + SelectedRegion.ToLower() + " available for the selected filter.");
                }, SelectedRegion + ", based on the current filter.");
                builder.CloseElement();

                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "class", "analytics-charts-row");

                ChartContainer(builder, FilterText, null, body =>
                {
                    if (ChartUsageByMonth != null && ChartUsageByMonth.Any())
                        PieChart(body, ChartUsageByMonth, "900px", "300px", null, FilterText,
                            tooltip => new CompactInstallsTooltipAlt { Data = tooltip }.BuildCompactInstallsTooltipAlt);
                    else
                        Placeholder(body, "No " + FilterText.ToLower() + " available for the selected filter.");
                }, FilterText + ", based on the current filter.");

                // Blank
                builder.AddMarkupContent(72, "<div class=\"analytics-chart-container\" style=\"visibility: hidden;\"></div>");
                builder.CloseElement();
            }
            else if (SelectedYear == 6)
            {
                // Data view tab
                builder.OpenElement(73, "div");
                builder.AddAttribute(74, "class", "data-view-container");

                builder.OpenElement(75, "div");
                builder.AddAttribute(76, "class", "data-view-toolbar-horizontal");

                builder.OpenComponent<DxButton>(77);
                builder.AddComponentParameter(78, "Text", "Delete");
                builder.AddComponentParameter(79, "RenderStyle", ButtonRenderStyle.Secondary);
                builder.AddComponentParameter(80, "IconCssClass", "dx-icon-clear");
                // The Delete button's click runs LoadDataAsync2.
                builder.AddComponentParameter(81, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDataAsync2));
                builder.AddComponentParameter(82, "CssClass", "data-view-btn");
                // Whether the icon and text are wrapped in a ContentTemplate element depends on
                // the flag: the Delete and Customize buttons pass true, the export dropdown passes
                // false.
                builder.AddAttribute(83, "ChildContent", ToolbarButtonContent("/images/delete.png", "Delete", true));
                builder.CloseComponent();

                builder.OpenComponent<DxDropDownButton>(84);
                builder.AddComponentParameter(85, "Text", "Export to");
                builder.AddComponentParameter(86, "RenderStyle", ButtonRenderStyle.Secondary);
                builder.AddComponentParameter(87, "IconCssClass", "dx-icon-export");
                builder.AddComponentParameter(88, "CssClass", "data-view-btn");
                // Each of the six menu entries calls Export with its file extension, for example
                // XLSX calls Export(".xlsx").
                builder.AddAttribute(89, "Items", (RenderFragment)(items =>
                {
                    ExportItem(items, "PDF", () => Export(".pdf"));
                    ExportItem(items, "XLS", () => Export(".xls"));
                    ExportItem(items, "XLSX", () => Export(".xlsx"));
                    ExportItem(items, "RTF", () => Export(".rtf"));
                    ExportItem(items, "CSV", () => Export(".csv"));
                    ExportItem(items, "DOCX", () => Export(".docx"));
                }));
                builder.AddAttribute(90, "ChildContent", ToolbarButtonContent("/images/floppy_drive.png", "Export to", false));
                builder.CloseComponent();

                builder.OpenComponent<DxButton>(91);
                builder.AddComponentParameter(92, "Text", "Customize");
                builder.AddComponentParameter(93, "RenderStyle", ButtonRenderStyle.Secondary);
                builder.AddComponentParameter(94, "IconCssClass", "dx-icon-preferences");
                // Customize calls ToggleColumnChooser.
                builder.AddComponentParameter(95, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleColumnChooser));
                builder.AddComponentParameter(96, "CssClass", "data-view-btn");
                builder.AddAttribute(97, "ChildContent", ToolbarButtonContent("/images/notebook3.png", "Customize", true));
                builder.CloseComponent();
                builder.CloseElement();

                // Data view grid
                builder.OpenElement(98, "div");
                builder.AddAttribute(99, "class", "data-view-grid-container");
                // The loading panel is visible while IsActivationPending is true. Its child
                // content is still built underneath it.
                builder.OpenComponent<DxLoadingPanel>(100);
                builder.AddComponentParameter(101, "Visible", IsActivationPending);
                builder.AddAttribute(102, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenElement(0, "div");
                    panel.AddAttribute(1, "style", "width: 100%; overflow-x: auto;");
                    // The grid renders only when DataViewSource has at least one table and
                    // DataViewRecords is not null. Columns come from the first table and rows from
                    // DataViewRecords, so the two must describe the same fields.
                    if (DataViewSource != null && DataViewSource.Tables.Count > 0 && DataViewRecords != null)
                    {
                        panel.OpenComponent<DxGrid>(2);
                        panel.AddComponentParameter(3, "Data", DataViewRecords);
                        panel.AddComponentParameter(4, "CssClass", "data-view-datagrid");
                        panel.AddComponentParameter(5, "ShowFilterRow", true);
                        panel.AddComponentParameter(6, "ShowGroupPanel", true);
                        panel.AddComponentParameter(7, "ShowColumnChooser", "true");
                        panel.AddComponentParameter(8, "ColumnResizeMode", GridColumnResizeMode.ColumnsContainer);
                        panel.AddComponentParameter(9, "AllowColumnReorder", true);
                        panel.AddComponentParameter(10, "AllowColumnResize", "true");
                        panel.AddComponentParameter(11, "PagerVisible", true);
                        panel.AddComponentParameter(12, "PageSizeSelectorVisible", true);
                        // Page size choices come from PageSizeOptions, the current size from
                        // CurrentPageSize, and changes go to ChangePageSizeAsync.
                        panel.AddComponentParameter(13, "PageSizeSelectorItems", PageSizeOptions);
                        panel.AddComponentParameter(14, "PageSize", CurrentPageSize);
                        panel.AddComponentParameter(15, "PageSizeChanged", EventCallback.Factory.Create<int>(this, ChangePageSizeAsync));
                        // Multiple rows can be selected, including by clicking a row. The
                        // selection is read from SelectedDataViewItems and changes are reported to
                        // SetSelectedDataViewItems.
                        panel.AddComponentParameter(16, "SelectionMode", GridSelectionMode.Multiple);
                        panel.AddComponentParameter(17, "AllowSelectRowByClick", true);
                        // The grid calls these two delegates to save and restore its layout
                        // automatically.
                        panel.AddComponentParameter(18, "LayoutAutoSaving", new Func<GridPersistentLayoutEventArgs, System.Threading.Tasks.Task>(SaveGridLayoutAsync));
                        panel.AddComponentParameter(19, "LayoutAutoLoading", new Func<GridPersistentLayoutEventArgs, System.Threading.Tasks.Task>(RestoreGridLayout));
                        panel.AddComponentParameter(20, "SelectedDataItems", SelectedDataViewItems);
                        panel.AddComponentParameter(21, "SelectedDataItemsChanged", EventCallback.Factory.Create<IReadOnlyList<object>>(this, SetSelectedDataViewItems));
                        // Total and group summaries both use CountSummary, which counts over the
                        // field named InstallID.
                        panel.AddAttribute(22, "TotalSummary", (RenderFragment)(summary => CountSummary(summary)));
                        panel.AddAttribute(23, "GroupSummary", (RenderFragment)(summary => CountSummary(summary)));
                        panel.AddAttribute(24, "Columns", (RenderFragment)(columns =>
                        {
                            // A 40px selection checkbox column comes first, followed by one data
                            // column per DataColumn in table order.
                            columns.OpenComponent<DxGridSelectionColumn>(0);
                            columns.AddComponentParameter(1, "Width", "40px");
                            columns.CloseComponent();
                            foreach (DataColumn col in DataViewSource.Tables[0].Columns)
                            {
                                var colName = col.ColumnName;
                                // DateTime columns get the .NET "g" format, a short date followed
                                // by a short time in the current culture. Every other column
                                // passes null and keeps the grid's default display.
                                string displayFormat = col.DataType == typeof(DateTime) ? "g" : null;
                                columns.OpenComponent<DxGridDataColumn>(2);
                                columns.AddComponentParameter(3, "FieldName", colName);
                                // Caption, minimum width and width are each looked up from the
                                // column name through a helper method.
                                columns.AddComponentParameter(4, "Caption", GetColumnHeaderText(colName));
                                columns.AddComponentParameter(5, "DisplayFormat", displayFormat);
                                columns.AddComponentParameter(6, "MinWidth", GetColumnWidth(colName));
                                columns.AddComponentParameter(7, "Width", GetColumnDisplayText(colName));
                                columns.CloseComponent();
                            }
                        }));
                        // Passes the rendered DxGrid instance to SetDataGrid. This only happens
                        // while the grid branch is rendered.
                        panel.AddComponentReferenceCapture(25, SetDataGrid);
                        panel.CloseComponent();
                    }
                    else if (!IsActivationPending)
                    {
                        panel.AddMarkupContent(26, "<div style=\"padding: 20px; text-align: center; color: rgba(255,255,255,0.6);\">\r\n    No data available. Please adjust your filters and try again.\r\n</div>");
                    }
                    panel.CloseElement();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // Emits one balanced summary-box div: a header with title and icon, then the value.
            // Like the other helpers, it restarts its own small sequence numbers, so each call
            // site produces the same numbers on every render.
            void SummaryBox(RenderTreeBuilder b, string title, string icon, object value)
            {
                b.OpenElement(0, "div");
                b.AddAttribute(1, "class", "summary-box");
                b.OpenElement(2, "div");
                b.AddAttribute(3, "class", "summary-box-header");
                b.OpenElement(4, "span");
                b.AddAttribute(5, "class", "summary-box-title");
                b.AddContent(6, title);
                b.CloseElement();
                b.OpenElement(7, "img");
                b.AddAttribute(8, "src", ResolveImagePath(icon));
                // AddAttribute with only a name adds an alt attribute with no value.
                b.AddAttribute(9, "alt");
                b.AddAttribute(10, "class", "summary-box-icon");
                b.CloseElement();
                b.CloseElement();
                b.OpenElement(11, "div");
                b.AddAttribute(12, "class", "summary-box-value");
                b.AddContent(13, value);
                b.CloseElement();
                b.CloseElement();
            }

            // Builds a chart card: a header with the title, a body div with an optional inline
            // style, then a centered description line. renderBody writes into the same builder
            // inside the body div, so it must close everything it opens.
            void ChartContainer(RenderTreeBuilder b, string title, string bodyStyle, Action<RenderTreeBuilder> renderBody, string description)
            {
                b.OpenElement(0, "div");
                b.AddAttribute(1, "class", "analytics-chart-container");
                b.OpenElement(2, "div");
                b.AddAttribute(3, "class", "chart-header");
                b.OpenElement(4, "h3");
                b.AddAttribute(5, "class", "chart-title");
                b.AddContent(6, title);
                b.CloseElement();
                b.CloseElement();
                b.OpenElement(7, "div");
                b.AddAttribute(8, "class", "chart-body");
                // A null bodyStyle leaves the style attribute off entirely.
                if (bodyStyle != null)
                    b.AddAttribute(9, "style", bodyStyle);
                renderBody(b);
                b.CloseElement();
                b.OpenElement(10, "div");
                b.AddAttribute(11, "style", "margin-top: 10px; text-align: center; font-size: 12px; color: rgba(255,255,255,0.6);");
                b.AddContent(12, description);
                b.CloseElement();
                b.CloseElement();
            }

            // Uses sequence numbers 40 to 43, above the 20 to 36 used by the funnel legend and the
            // bar chart wrappers that share the chart body.
            void Placeholder(RenderTreeBuilder b, string text)
            {
                b.OpenElement(40, "div");
                b.AddAttribute(41, "class", "chart-placeholder");
                b.OpenElement(42, "p");
                b.AddContent(43, text);
                b.CloseElement();
                b.CloseElement();
            }

            // Builds a pie chart over LegendLabel as the argument and DisplayValue as a nullable
            // double value. A null innerRadius skips that parameter, so the component's default
            // applies, while 0.6 gives a ring. Every point passes through ApplyPointColor. Labels
            // sit outside with percent values and 2-wide connector lines, the legend is vertical
            // at the top right inside the chart, and the tooltip is added last.
            void PieChart(RenderTreeBuilder b, List<ChartDataPoint> data, string width, string height, double? innerRadius, string seriesName, RenderFragment<ChartTooltipData> tooltip)
            {
                // The expressions are built once per call and captured by the ChildContent
                // fragment, which passes them as the series fields.
                Expression<Func<ChartDataPoint, string>> argumentField = v => v.LegendLabel;
                Expression<Func<ChartDataPoint, double?>> valueField = v => v.DisplayValue;
                b.OpenComponent<DxPieChart<ChartDataPoint>>(50);
                b.AddComponentParameter(51, "Data", data);
                b.AddComponentParameter(52, "Width", width);
                b.AddComponentParameter(53, "Height", height);
                if (innerRadius.HasValue)
                    b.AddComponentParameter(54, "InnerRadius", innerRadius.Value);
                b.AddComponentParameter(55, "CustomizeSeriesPoint", new Action<ChartSeriesPointCustomizationSettings>(ApplyPointColor));
                b.AddComponentParameter(56, "ChildContent", (RenderFragment)(chart =>
                {
                    chart.OpenComponent<DxPieChartSeries<ChartDataPoint, string, double?>>(0);
                    chart.AddComponentParameter(1, "ArgumentField", argumentField);
                    chart.AddComponentParameter(2, "ValueField", valueField);
                    chart.AddComponentParameter(3, "Name", seriesName);
                    chart.AddComponentParameter(4, "ChildContent", (RenderFragment)(series =>
                    {
                        series.OpenComponent<DxChartSeriesLabel>(0);
                        series.AddComponentParameter(1, "Visible", true);
                        series.AddComponentParameter(2, "Position", RelativePosition.Outside);
                        series.AddComponentParameter(3, "ValueFormat", ChartElementFormat.Percent());
                        series.AddAttribute(4, "ChildContent", (RenderFragment)(label =>
                        {
                            label.OpenComponent<DxChartSeriesLabelConnector>(0);
                            label.AddComponentParameter(1, "Visible", true);
                            label.AddComponentParameter(2, "Width", 2);
                            label.CloseComponent();
                        }));
                        series.CloseComponent();
                    }));
                    chart.CloseComponent();
                    chart.OpenComponent<DxChartLegend>(5);
                    chart.AddComponentParameter(6, "Orientation", Orientation.Vertical);
                    chart.AddComponentParameter(7, "HorizontalAlignment", HorizontalAlignment.Right);
                    chart.AddComponentParameter(8, "VerticalAlignment", VerticalEdge.Top);
                    chart.AddComponentParameter(9, "Position", RelativePosition.Inside);
                    chart.CloseComponent();
                    Tooltip(chart, tooltip);
                }));
                b.CloseComponent();
            }

            // Bar chart shell with a fixed 350px height and the caller's width. The content
            // fragment supplies everything inside the chart.
            void BarChart(RenderTreeBuilder b, List<ChartDataPoint> data, string width, RenderFragment content)
            {
                b.OpenComponent<DxChart<ChartDataPoint>>(60);
                b.AddComponentParameter(61, "Data", data);
                b.AddComponentParameter(62, "Width", width);
                b.AddComponentParameter(63, "Height", "350px");
                b.AddComponentParameter(64, "ChildContent", content);
                b.CloseComponent();
            }

            // Adds one bar series whose argument is always Label and whose value field the caller
            // picks, with the value type TValue inferred from that lambda. Series labels are
            // hidden, and maxPointWidth is passed as a nullable int.
            void BarSeries<TValue>(RenderTreeBuilder b, Expression<Func<ChartDataPoint, TValue>> valueField, string name, int maxPointWidth)
            {
                Expression<Func<ChartDataPoint, string>> argumentField = v => v.Label;
                b.OpenComponent<DxChartBarSeries<ChartDataPoint, string, TValue>>(0);
                b.AddComponentParameter(1, "ArgumentField", argumentField);
                b.AddComponentParameter(2, "ValueField", valueField);
                b.AddComponentParameter(3, "Name", name);
                b.AddComponentParameter(4, "MaxPointWidth", (int?)maxPointWidth);
                b.AddComponentParameter(5, "ChildContent", (RenderFragment)(series =>
                {
                    series.OpenComponent<DxChartSeriesLabel>(0);
                    series.AddComponentParameter(1, "Visible", false);
                    series.CloseComponent();
                }));
                b.CloseComponent();
            }

            // Vertical legend placed outside the plot on the right; the installs and usage charts
            // use it.
            void SideLegend(RenderTreeBuilder b)
            {
                b.OpenComponent<DxChartLegend>(6);
                b.AddComponentParameter(7, "Orientation", Orientation.Vertical);
                b.AddComponentParameter(8, "HorizontalAlignment", HorizontalAlignment.Right);
                b.AddComponentParameter(9, "Position", RelativePosition.Outside);
                b.CloseComponent();
            }

            // Adds a legend that is turned off, for single-series charts whose series name would
            // add nothing.
            void HiddenLegend(RenderTreeBuilder b)
            {
                b.OpenComponent<DxChartLegend>(6);
                b.AddComponentParameter(7, "Visible", false);
                b.CloseComponent();
            }

            // The argument and axis types are set only when given, and the title is always added.
            // A label component is added only when addLabel is true, and the date format and zero
            // rotation only when dateLabel is also true. For installs per day, (String, null,
            // "Installation Date", true, true) sets ArgumentType to String with no Type, adds the
            // title, then a label with yyyy-MM-dd at angle 0.
            void ArgumentAxis(RenderTreeBuilder b, ChartAxisDataType? argumentType, ChartAxisType? axisType, string title, bool addLabel, bool dateLabel)
            {
                b.OpenComponent<DxChartArgumentAxis>(10);
                if (argumentType.HasValue)
                    b.AddComponentParameter(11, "ArgumentType", argumentType.Value);
                if (axisType.HasValue)
                    b.AddComponentParameter(12, "Type", axisType.Value);
                b.AddAttribute(13, "ChildContent", (RenderFragment)(axis =>
                {
                    AxisTitle(axis, title);
                    if (addLabel)
                    {
                        axis.OpenComponent<DxChartAxisLabel>(3);
                        if (dateLabel)
                        {
                            axis.AddComponentParameter(4, "Format", ChartElementFormat.FromLdmlString("yyyy-MM-dd"));
                            axis.AddComponentParameter(5, "RotationAngle", 0d);
                        }
                        axis.CloseComponent();
                    }
                }));
                b.CloseComponent();
            }

            // Value axis that only carries a title.
            void ValueAxis(RenderTreeBuilder b, string title)
            {
                b.OpenComponent<DxChartValueAxis>(14);
                b.AddAttribute(15, "ChildContent", (RenderFragment)(axis => AxisTitle(axis, title)));
                b.CloseComponent();
            }

            void AxisTitle(RenderTreeBuilder b, string text)
            {
                b.OpenComponent<DxChartAxisTitle>(0);
                b.AddComponentParameter(1, "Text", text);
                b.CloseComponent();
            }

            // Enables the tooltip and uses the given fragment as its content.
            void Tooltip(RenderTreeBuilder b, RenderFragment<ChartTooltipData> content)
            {
                b.OpenComponent<DxChartTooltip>(20);
                b.AddComponentParameter(21, "Enabled", true);
                b.AddAttribute(22, "ChildContent", content);
                b.CloseComponent();
            }

            // Wraps the Func<Task> as an EventCallback<MouseEventArgs> on this component, so the
            // click arguments are ignored. Blazor re-renders the component once the task
            // completes.
            void ExportItem(RenderTreeBuilder b, string text, Func<System.Threading.Tasks.Task> click)
            {
                b.OpenComponent<DxDropDownButtonItem>(0);
                b.AddComponentParameter(1, "Text", text);
                b.AddComponentParameter(2, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, click));
                b.CloseComponent();
            }

            // Returns a fragment for a button's ChildContent: a 20px icon and the text. When
            // useContentTemplate is true, that pair is wrapped in a ContentTemplate element. The
            // same flag guards both the open and the close, which keeps the tree balanced.
            RenderFragment<RenderFragment> ToolbarButtonContent(string image, string text, bool useContentTemplate)
            {
                return context => content =>
                {
                    if (useContentTemplate)
                        content.OpenElement(0, "ContentTemplate");
                    content.OpenElement(1, "div");
                    content.AddAttribute(2, "style", "display: flex; align-items: center; gap: 6px;");
                    content.OpenElement(3, "img");
                    content.AddAttribute(4, "src", ResolveImagePath(image));
                    content.AddAttribute(5, "alt");
                    content.AddAttribute(6, "style", "width: 20px; height: 20px;");
                    content.CloseElement();
                    content.OpenElement(7, "span");
                    content.AddContent(8, text);
                    content.CloseElement();
                    content.CloseElement();
                    if (useContentTemplate)
                        content.CloseElement();
                };
            }

            // Adds a count summary over the InstallID field; it serves as both the total summary
            // and the group summary.
            void CountSummary(RenderTreeBuilder b)
            {
                b.OpenComponent<DxGridSummaryItem>(0);
                b.AddComponentParameter(1, "SummaryType", GridSummaryItemType.Count);
                b.AddComponentParameter(2, "FieldName", "InstallID");
                b.CloseComponent();
            }
        }
    }
}
