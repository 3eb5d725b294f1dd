/*
 * Wraps a DevExpress masked input so it runs with interactive server rendering, set both by the
 * class attribute and by the render mode added to the inner component. BuildRenderTree forwards
 * the parameters to the inner editor and wires its ValueChanged back into this component's Value,
 * so typed text survives re-renders until a parent supplies a new Value.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;

namespace QlmPortalNetCore.Components.Account.Shared
{
    // 사용자 입력과 InteractiveServer 사용 여부 확인을 위한 입력 컨트롤
    [InteractiveServerMaskedInputRenderMode]
    public class InteractiveServerMaskedInput : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxMaskedInput<string>>(0);
            builder.AddComponentParameter(1, "name", Name);
            builder.AddComponentParameter(3, "CssClass", CssClass);
            builder.AddComponentParameter(4, "Mask", Mask);
            builder.AddComponentParameter(5, "Value", Value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
            // The expression points at this component's Value, which lets an enclosing form's
            // validation identify the bound field.
            builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<string>>)(() => Value));
            builder.AddComponentRenderMode(RenderMode.InteractiveServer);
            builder.CloseComponent();
        }

        [Parameter]
        public string? Name { get; set; }

        [Parameter]
        public string? Mask { get; set; }

        [Parameter]
        public string? Value { get; set; }

        [Parameter]
        public string? CssClass { get; set; }

        [Parameter]
        public bool Password { get; set; } = false;

        private void OnValueChanged(string value) => Value = value;

        /// <summary>
        /// Nested attribute that fixes this component's render mode to InteractiveServer.
        /// </summary>
        private sealed class InteractiveServerMaskedInputRenderMode : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
        }
    }
}
