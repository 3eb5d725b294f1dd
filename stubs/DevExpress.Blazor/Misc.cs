// Stand-in for DevExpress Blazor (not served by NuGet): the resource manager that writes the theme and script
// links, the filter builder and the charts of part 014's pages (charts render their points as a plain list).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor
{
    public static class DxResourceManager
    {
        /// <summary>The link element of a theme's stylesheet (served by the portal under css/themes/).</summary>
        public static RenderFragment RegisterTheme(object theme) => b =>
        {
            b.OpenElement(0, "link");
            b.AddAttribute(1, "rel", "stylesheet");
            b.AddAttribute(2, "href", "css/themes/" + Convert.ToString(theme, CultureInfo.InvariantCulture) + ".css");
            b.CloseElement();
        };

        /// <summary>The components' scripts: the stand-ins need none.</summary>
        public static RenderFragment RegisterScripts(Action<object> configure = null) => b => { };
    }

    public class DxFilterBuilder : DxComponentBase
    {
        [Parameter] public CriteriaOperator FilterCriteria { get; set; }
        [Parameter] public EventCallback<CriteriaOperator> FilterCriteriaChanged { get; set; }
        [Parameter] public RenderFragment Fields { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            int s = AddCommonAttributes(b, 1, "dxbl-filter-builder");
            b.OpenElement(20, "input");
            b.AddAttribute(21, "type", "text");
            b.AddAttribute(22, "value", FilterCriteria?.ToString());
            b.AddAttribute(23, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                FilterCriteria = CriteriaOperator.Parse(e.Value?.ToString());
                return FilterCriteriaChanged.InvokeAsync(FilterCriteria);
            }));
            b.CloseElement();
            b.AddContent(24, Fields);
            b.CloseElement();
        }
    }

    public class DxFilterBuilderField : ComponentBase
    {
        [Parameter] public string FieldName { get; set; }
        [Parameter] public string Caption { get; set; }
        [Parameter] public Type Type { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object> Attributes { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) { }
    }
}
