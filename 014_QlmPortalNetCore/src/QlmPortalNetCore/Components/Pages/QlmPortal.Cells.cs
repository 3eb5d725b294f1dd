// Written for part 014: the small holders that the page's render code creates per cell, row, menu item or chart
// tooltip (no piece holds them). Each keeps the fields its creator sets and renders, or runs, what the creator
// hands it to: a link that opens the record, a radio that selects the row, the tooltip's argument and value.
using System.Data;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmLicenseLib;
using QlmPortalNetCore.Services;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        private sealed class ActivationLogRadio
        {
            public QlmPortal Page;
            public ActivationLog Log;
            public bool IsSelected;

            public void BuildRadio(RenderTreeBuilder b)
            {
                b.OpenElement(0, "input");
                b.AddAttribute(1, "type", "radio");
                b.AddAttribute(2, "checked", IsSelected);
                b.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(Page, () => Page.SelectLicenseRecord(Log)));
                b.CloseElement();
            }
        }

        private sealed class ActivationIndexCellContext
        {
            public QlmPortal Page;
            public ActivationLog Log;

            public void BuildEditLink(RenderTreeBuilder b)
            {
                b.OpenElement(0, "a");
                b.AddAttribute(1, "href", "javascript:void(0)");
                b.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(Page, () => Page.BeginEditLicense(Log)));
                b.AddContent(3, "Edit");
                b.CloseElement();
            }
        }

        private sealed class OfflineExpiryCell
        {
            public ActivationLog Log;

            public void BuildOfflineExpiryCell(RenderTreeBuilder b) => QlmPortal.BuildOfflineExpiryCell(Log)(b);
        }

        private sealed class DetailRowContext
        {
            public QlmPortal Page;
            public LicenseInfoService.LicenseRecord license;

            public void BuildDetailRow(RenderTreeBuilder b) => Page.BuildDetailRow(license)(b);
        }

        private sealed class FilterApplier
        {
            public QlmPortal Page;
            public CollapsibleItem Filter;

            public void ApplyFilter()
            {
                Filter.Collapsed = !Filter.Collapsed;
                Page.StateHasChanged();
            }
        }

        private sealed class FilterKeyLoader
        {
            public FilterApplier Owner;
            public NavItem Filter;

            public Task LoadByFilterKeyAsync() => Owner.Page.OnCustomerSearch(Filter.FilterKey);
        }

        private sealed class FilterToggleHandler
        {
            public QlmPortal Owner;
            public string FilterValue;

            public void SetSelected(bool selected) => Owner.SetModelChecked(FilterValue, selected);
            public void ToggleSelected() => Owner.SetModelChecked(FilterValue, !Owner.CheckedModels.Contains(FilterValue));
        }

        private sealed class ActivationKeyMatcher
        {
            public string Key;

            public bool MatchesKeyFilter(LicenseInfoService.LicenseRecord record) => string.Equals(record?.ActivationKey, Key, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The state of one load of the data view (LoadForm): the installs asked of the licence server.</summary>
        private sealed class DataLoadContext
        {
            public QlmPortal Page;
            public QlmServerHelper.QlmContext Context;
            public QlmAnalytics Analytics;
            public string InstallFilter;
            public string ErrorMessage2;
            public DataSet Installs;

            public void FetchInstalls()
            {
                Installs = Analytics.GetInstalls(InstallFilter, out string error);
                ErrorMessage2 = error;
            }

            public void PopulateEnabledFeatures2() => PopulateInstallFeatures(Context, Installs);
        }

        private sealed class DataTableContext
        {
            public DataLoadContext LoadContext;
            public List<DataViewRecord> DataViewRecords;

            public void LoadDataView() => DataViewRecords = LoadContext.Page.MapDataSetToRecords(LoadContext.Installs);
        }

        /// <summary>A chart tooltip: the point's argument and value.</summary>
        private abstract class ChartTooltipContext
        {
            public ChartTooltipData Data;
            public ChartTooltipData Tooltip { get => Data; set => Data = value; }

            protected void Render(RenderTreeBuilder b, string label)
            {
                b.OpenElement(0, "div");
                b.AddAttribute(1, "class", "chart-tooltip");
                b.AddContent(2, $"{Data?.Point?.Argument}: {Data?.Point?.Value} {label}");
                b.CloseElement();
            }
        }

        private sealed class AverageDaysTooltip : ChartTooltipContext { public void BuildAverageDaysTooltip(RenderTreeBuilder b) => Render(b, "days"); }
        private sealed class ArgumentInstallsTooltip : ChartTooltipContext { public void BuildArgumentInstallsTooltip(RenderTreeBuilder b) => Render(b, "installs"); }
        private sealed class InstallsTooltip : ChartTooltipContext { public void BuildInstallsTooltip(RenderTreeBuilder b) => Render(b, "installs"); }
        private sealed class LicensesTooltip : ChartTooltipContext { public void BuildLicensesTooltip(RenderTreeBuilder b) => Render(b, "licenses"); }
        private sealed class FeaturesTooltipContext : ChartTooltipContext { public void BuildPlainLicensesTooltip(RenderTreeBuilder b) => Render(b, "licenses"); }
        private sealed class OperatingSystemsTooltipContext : ChartTooltipContext { public void BuildPlainInstallsTooltip(RenderTreeBuilder b) => Render(b, "installs"); }
        private sealed class ArgumentOnlyInstallsTooltip : ChartTooltipContext { public void BuildArgumentOnlyInstallsTooltip(RenderTreeBuilder b) => Render(b, string.Empty); }
        private sealed class CompactInstallsTooltip : ChartTooltipContext { public void BuildCompactInstallsTooltip(RenderTreeBuilder b) => Render(b, string.Empty); }
        private sealed class CompactInstallsTooltipAlt : ChartTooltipContext { public void BuildCompactInstallsTooltipAlt(RenderTreeBuilder b) => Render(b, string.Empty); }
    }
}
