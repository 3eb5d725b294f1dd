// Stand-in for DevExpress Blazor (not served by NuGet): the common base of the stand-in components. Attributes a
// component does not name (style, id, name, autofocus...) are passed on to the HTML element it renders.
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor
{
    public abstract class DxComponentBase : ComponentBase
    {
        [Parameter] public string CssClass { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool ReadOnly { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public string Style { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object> Attributes { get; set; }

        /// <summary>Writes the class, style, id and unnamed attributes onto the element just opened.</summary>
        protected int AddCommonAttributes(RenderTreeBuilder b, int seq, string baseClass)
        {
            b.AddMultipleAttributes(seq++, Attributes);
            b.AddAttribute(seq++, "class", string.IsNullOrEmpty(CssClass) ? baseClass : baseClass + " " + CssClass);
            if (!string.IsNullOrEmpty(Style)) b.AddAttribute(seq++, "style", Style);
            if (!string.IsNullOrEmpty(Id)) b.AddAttribute(seq++, "id", Id);
            if (!Enabled) b.AddAttribute(seq++, "disabled", true);
            if (ReadOnly) b.AddAttribute(seq++, "readonly", true);
            return seq;
        }
    }
}
