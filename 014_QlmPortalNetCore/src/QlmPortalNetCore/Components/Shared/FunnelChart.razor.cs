/*
 * Blazor component that draws a funnel chart from a list of labelled values. Each time parameters
 * are set, the data is reversed, each value is scaled against the largest into a width percentage,
 * and the top and bottom insets of each trapezoid are derived and cached in _funnelSegments.
 * BuildRenderTree reads only that cache, emitting one row per segment with the geometry passed as
 * CSS custom properties, or an empty-state message when the cache is null.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using static QlmPortalNetCore.Components.Pages.QlmPortal;


namespace QlmPortalNetCore.Components.Shared
{
    public class FunnelChart : ComponentBase
    {
        /// <summary>
        /// Attribute added to every element, including those in raw markup strings, so the
        /// component's scoped styles match them.
        /// </summary>
        private const string ScopeId = "b-lp8ompjdgy";

        /// <summary>
        /// Null means there is nothing to draw; it is rebuilt on every parameter set.
        /// </summary>
        private List<FunnelSegment>? _funnelSegments;

        [Parameter]
        public List<ChartDataPoint>? Data { get; set; }

        [Parameter]
        public bool ShowPercentages { get; set; } = true;

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Rendering reads only the cached segments, so they must be recomputed whenever Data
            // changes.
            CalculateFunnelSegments();
        }

        private void CalculateFunnelSegments()
        {
            if (Data == null || !Data.Any())
            {
                _funnelSegments = null;
                return;
            }

            // ToList copies first, so reversing leaves the caller's list untouched; segments
            // appear in the opposite order to Data.
            var reversedData = Data.ToList();
            reversedData.Reverse();

            int maxValue = reversedData.Max(d => d.Value);

            var colors = new[] { "#4472C4", "#70AD47", "#FFC000", "#ED7D31", "#7030A0" };
            _funnelSegments = new List<FunnelSegment>();

            for (int i = 0; i < reversedData.Count; i++)
            {
                var item = reversedData[i];
                // The maxValue > 0 guard avoids dividing by zero, so an all-zero list gives 0 for
                // every width. Example: reversed values 200 and 50 give widths 100 and 25.
                double widthPercent = maxValue > 0
                    ? (double)item.Value / maxValue * 100
                    : 0;

                // Colors repeat after five segments.
                string color = colors[i % colors.Length];

                double minWidth = 5.0;
                // Each segment's top edge uses the previous segment's clamped width, so adjacent
                // shapes meet exactly; the first starts at full width. Both widths are clamped to
                // 5 so a zero value still shows a sliver.
                double previousWidth = i == 0 ? 100.0
                    : Math.Max(maxValue > 0 ? (double)reversedData[i - 1].Value / maxValue * 100 : 0, minWidth);
                double currentWidth = Math.Max(widthPercent, minWidth);

                // The label uses the unclamped width, so a zero value reads "0%" even though it is
                // drawn 5% wide.
                string label = $"{widthPercent:F0}%";

                // Each inset is half the missing width on either side. With previous 100 and
                // current 25, the top inset is 0 and the bottom inset is 37.5.
                double topInset = (100.0 - previousWidth) / 2.0;
                double bottomInset = (100.0 - currentWidth) / 2.0;
                // Zero-value rows get a fixed line end of 72 and no base offset; other rows end
                // the line at their top inset, 26px down.
                double lineEndInset = item.Value == 0 ? 72.0 : topInset;
                int lineBaseOffsetPx = item.Value == 0 ? 0 : 26;

                _funnelSegments.Add(new FunnelSegment
                {
                    Label = item.Label,
                    Value = item.Value,
                    Percentage = widthPercent,
                    PercentageDisplay = label,
                    Color = color,
                    TopInset = topInset,
                    BottomInset = bottomInset,
                    LineEndInset = lineEndInset,
                    LineBaseOffset = lineBaseOffsetPx
                });
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "funnel-chart-container");
            builder.AddAttribute(2, ScopeId);

            if (_funnelSegments != null && _funnelSegments.Any())
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "funnel-chart");
                builder.AddAttribute(5, ScopeId);
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "funnel-content");
                builder.AddAttribute(8, ScopeId);

                foreach (var segment in _funnelSegments)
                {
                    // InvariantCulture keeps a dot as the decimal separator, which CSS requires
                    // whatever the server culture is. --line-end carries no unit, unlike the
                    // insets.
                    string lineStyle = $"--line-end: {segment.LineEndInset.ToString(CultureInfo.InvariantCulture)}; --line-base: {segment.LineBaseOffset}px;";
                    string segmentStyle = $"--top-inset: {segment.TopInset.ToString(CultureInfo.InvariantCulture)}%; " +
                                          $"--bottom-inset: {segment.BottomInset.ToString(CultureInfo.InvariantCulture)}%; " +
                                          $"--color: {segment.Color};";

                    builder.OpenElement(9, "div");
                    builder.AddAttribute(10, "class", "funnel-row");
                    builder.AddAttribute(11, ScopeId);

                    builder.OpenElement(12, "div");
                    builder.AddAttribute(13, "class", "funnel-label");
                    builder.AddAttribute(14, ScopeId);
                    builder.OpenElement(15, "span");
                    builder.AddAttribute(16, "class", "funnel-label-text");
                    builder.AddAttribute(17, ScopeId);
                    builder.AddContent(18, segment.Label);
                    builder.CloseElement();
                    builder.AddMarkupContent(19, "\r\n                            ");
                    builder.OpenElement(20, "span");
                    builder.AddAttribute(21, "class", "funnel-value-text");
                    builder.AddAttribute(22, ScopeId);
                    builder.AddContent(23, segment.PercentageDisplay);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(24, "\r\n\r\n                        ");

                    builder.OpenElement(25, "div");
                    builder.AddAttribute(26, "class", "funnel-segment-container");
                    builder.AddAttribute(27, ScopeId);

                    builder.OpenElement(28, "div");
                    builder.AddAttribute(29, "class", "funnel-line-wrapper");
                    builder.AddAttribute(30, "style", lineStyle);
                    builder.AddAttribute(31, ScopeId);
                    // AddMarkupContent inserts the string verbatim, so the scope attribute has to
                    // be written into the markup by hand.
                    builder.AddMarkupContent(32,
                        "<svg class=\"funnel-line\" preserveAspectRatio=\"none\" " + ScopeId + ">" +
                        "<line x1=\"0\" y1=\"50%\" x2=\"100%\" y2=\"50%\" stroke=\"var(--bs-body-color, currentColor)\" " +
                        "stroke-width=\"2\" vector-effect=\"non-scaling-stroke\" opacity=\"0.6\" " + ScopeId + "></line></svg>");
                    builder.CloseElement();
                    builder.AddMarkupContent(33, "\r\n\r\n                            ");

                    builder.OpenElement(34, "div");
                    builder.AddAttribute(35, "class", "funnel-segment");
                    builder.AddAttribute(36, "style", segmentStyle);
                    // The tooltip shows the raw value alongside the rounded percentage.
                    builder.AddAttribute(37, "title", $"{segment.Label}: {segment.Value} ({segment.PercentageDisplay})");
                    builder.AddAttribute(38, ScopeId);
                    builder.AddMarkupContent(39, "<div class=\"funnel-segment-inner\" " + ScopeId + "></div>");
                    builder.CloseElement();

                    // These close the segment container and then the row opened for this segment.
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // These close funnel-content and funnel-chart, in reverse order of opening.
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Reached when Data is null or empty, because CalculateFunnelSegments set the
                // cache to null.
                builder.AddMarkupContent(40, "<div class=\"funnel-chart-empty\" " + ScopeId + "><p " + ScopeId + ">No data available</p></div>");
            }

            // Closes the outer container, which is emitted in both branches.
            builder.CloseElement();
        }

        /// <summary>
        /// Holds the precomputed values for one segment. Percentage is the unclamped width, the
        /// insets are percentages of the row width, and LineBaseOffset is in pixels.
        /// </summary>
        public class FunnelSegment
        {
            public string Label { get; set; } = string.Empty;
            public int Value { get; set; }
            public double Percentage { get; set; }
            public string PercentageDisplay { get; set; } = string.Empty;
            public string Color { get; set; } = string.Empty;
            public double TopInset { get; set; }
            public double BottomInset { get; set; }
            public double LineEndInset { get; set; }
            public int LineBaseOffset { get; set; }
        }
    }
}
