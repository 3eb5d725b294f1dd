// 사용자 입력과 InteractiveServer 사용 여부 확인을 위한 입력 컨트롤
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;

namespace QlmPortalNetCore.Components.Account.Shared
{
    /// <summary>
    /// The nested attribute below makes this component render in interactive server mode wherever
    /// it is placed.
    /// </summary>
    [InteractiveServerTextBoxRenderMode]
    public class InteractiveServerTextBox : ComponentBase
    {
        /// <summary>
        /// Passes the parameters to the inner DevExpress text box: Text carries Value in and
        /// TextChanged carries edits back, so the box stays two-way bound to this component's own
        /// Value.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxTextBox>(0);
            builder.AddComponentParameter(1, "name", Name);
            builder.AddComponentParameter(2, "Password", Password);
            builder.AddComponentParameter(3, "CssClass", CssClass);
            builder.AddComponentParameter(4, "Enabled", Enabled);
            builder.AddComponentParameter(5, "Placeholder", Placeholder);
            builder.AddComponentParameter(6, "Text", Value);
            builder.AddComponentParameter(7, "TextChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
            // Names Value as the bound field so an enclosing form's validation can attach its
            // messages to this input.
            builder.AddComponentParameter(8, "TextExpression", (Expression<Func<string>>)(() => Value));
            builder.CloseComponent();
        }

        [Parameter]
        public string? Name { get; set; }

        [Parameter]
        public string? Value { get; set; }

        [Parameter]
        public bool Password { get; set; }

        [Parameter]
        public string? CssClass { get; set; }

        /// <summary>
        /// Defaults to true, so the box is editable unless a caller passes Enabled as false.
        /// </summary>
        [Parameter]
        public bool Enabled { get; set; } = true;

        [Parameter]
        public string? Placeholder { get; set; }

        /// <summary>
        /// Edits are stored only here, and a later parent render that supplies Value replaces them.
        /// </summary>
        private void OnValueChanged(string value) => Value = value;

        private sealed class InteractiveServerTextBoxRenderMode : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
        }
    }
}
