// Stand-in for DevExpress Blazor charts (not served by NuGet): a chart renders its series as a plain list of
// argument/value pairs, read from Data through the series' ArgumentField and ValueField.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor
{
    public enum ChartAxisDataType { Auto, String, Numeric, DateTime }

    public class ChartElementFormat
    {
        public string Pattern { get; private set; }
        public static ChartElementFormat Percent() => new ChartElementFormat { Pattern = "P" };
        public static ChartElementFormat FromLdmlString(string pattern) => new ChartElementFormat { Pattern = pattern };
    }

    /// <summary>The point a tooltip is shown for.</summary>
    public class ChartTooltipData
    {
        public ChartSeriesPoint Point { get; set; }
    }

    public class ChartSeriesPoint
    {
        public object Argument { get; set; }
        public object Value { get; set; }
        public string SeriesName { get; set; }
        public IEnumerable<object> DataItems { get; set; }
    }

    public class ChartSeriesPointCustomizationSettings
    {
        public object Argument { get; set; }
        public object Value { get; set; }
        public object DataItem { get; set; }
        public ChartSeriesPoint Point { get; set; }
        public string PointColor { get; set; }
        public ChartSeriesPointCustomizationSettings PointAppearance => this;
        public System.Drawing.Color Color { get => System.Drawing.ColorTranslator.FromHtml(PointColor ?? string.Empty); set => PointColor = System.Drawing.ColorTranslator.ToHtml(value); }
    }

    /// <summary>The chart that holds series; the series render against the chart's Data.</summary>
    public class DxChart<T> : DxComponentBase
    {
        [Parameter] public IEnumerable<T> Data { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public Action<ChartSeriesPointCustomizationSettings> CustomizeSeriesPoint { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            int s = AddCommonAttributes(b, 1, "dxbl-chart");
            b.AddAttribute(s++, "style", "width:" + Width + ";height:" + Height);
            b.OpenComponent<CascadingValue<DxChart<T>>>(20);
            b.AddComponentParameter(21, "Value", this);
            b.AddComponentParameter(22, "IsFixed", true);
            b.AddComponentParameter(23, "ChildContent", ChildContent);
            b.CloseComponent();
            b.CloseElement();
        }
    }

    public class DxPieChart<T> : DxChart<T>
    {
        [Parameter] public double InnerRadius { get; set; }
    }

    public class DxChartSeries<T, TArgument, TValue> : ComponentBase
    {
        [CascadingParameter] public DxChart<T> Chart { get; set; }
        [Parameter] public Expression<Func<T, TArgument>> ArgumentField { get; set; }
        [Parameter] public Expression<Func<T, TValue>> ValueField { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object> Attributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (Chart?.Data == null || ArgumentField == null || ValueField == null) return;
            Func<T, TArgument> arg = ArgumentField.Compile();
            Func<T, TValue> val = ValueField.Compile();
            b.OpenElement(0, "ul");
            b.AddAttribute(1, "class", "dxbl-chart-series");
            b.AddAttribute(2, "title", Name);
            foreach (T item in Chart.Data)
            {
                var point = new ChartSeriesPointCustomizationSettings { Argument = arg(item), Value = val(item), DataItem = item };
                point.Point = new ChartSeriesPoint { Argument = point.Argument, Value = point.Value, SeriesName = Name, DataItems = new object[] { item } };
                Chart.CustomizeSeriesPoint?.Invoke(point);
                b.OpenElement(3, "li");
                if (!string.IsNullOrEmpty(point.PointColor)) b.AddAttribute(4, "style", "color:" + point.PointColor);
                b.AddContent(5, Convert.ToString(point.Argument, CultureInfo.CurrentCulture) + ": " + Convert.ToString(point.Value, CultureInfo.CurrentCulture));
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class DxPieChartSeries<T, TArgument, TValue> : DxChartSeries<T, TArgument, TValue> { }
    public class DxChartBarSeries<T, TArgument, TValue> : DxChartSeries<T, TArgument, TValue>
    {
        [Parameter] public int? MaxPointWidth { get; set; }
    }

    /// <summary>Chart parts that only set how the chart looks: they render nothing of their own.</summary>
    public abstract class DxChartElement : ComponentBase
    {
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object> Attributes { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) { }
    }

    public class DxChartLegend : DxChartElement
    {
        [Parameter] public Orientation Orientation { get; set; }
        [Parameter] public HorizontalAlignment HorizontalAlignment { get; set; }
        [Parameter] public VerticalEdge VerticalAlignment { get; set; }
        [Parameter] public RelativePosition Position { get; set; }
    }

    public class DxChartSeriesLabel : DxChartElement
    {
        [Parameter] public RelativePosition Position { get; set; }
        [Parameter] public ChartElementFormat ValueFormat { get; set; }
    }

    public class DxChartSeriesLabelConnector : DxChartElement
    {
        [Parameter] public int Width { get; set; }
    }

    public class DxChartArgumentAxis : DxChartElement
    {
        [Parameter] public ChartAxisDataType ArgumentType { get; set; }
        [Parameter] public ChartAxisType Type { get; set; }
    }

    public class DxChartValueAxis : DxChartElement { }

    public class DxChartAxisTitle : DxChartElement
    {
        [Parameter] public string Text { get; set; }
    }

    public class DxChartAxisLabel : DxChartElement
    {
        [Parameter] public ChartElementFormat Format { get; set; }
        [Parameter] public double RotationAngle { get; set; }
    }

    public class DxChartTooltip : ComponentBase
    {
        [Parameter] public bool Enabled { get; set; }
        [Parameter] public RenderFragment<ChartTooltipData> ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) { }
    }
}
