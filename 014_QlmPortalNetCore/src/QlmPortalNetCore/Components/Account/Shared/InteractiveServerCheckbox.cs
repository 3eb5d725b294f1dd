// Written for the build (LoginWith2fa renders it; the part holds its text box and masked input siblings, not it):
// a check box posted with the form under Name (value "true" when checked), with its label.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace QlmPortalNetCore.Components.Account.Shared
{
    public class InteractiveServerCheckbox : ComponentBase
    {
        [Parameter] public string Name { get; set; }
        [Parameter] public string InputId { get; set; }
        [Parameter] public bool Value { get; set; }
        [Parameter] public string LabelText { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "checkbox");
            builder.AddAttribute(2, "id", InputId);
            builder.AddAttribute(3, "name", Name);
            builder.AddAttribute(4, "value", "true");
            builder.AddAttribute(5, "checked", Value);
            builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Value = e.Value is bool b && b));
            builder.CloseElement();
            builder.OpenElement(7, "label");
            builder.AddAttribute(8, "for", InputId);
            builder.AddContent(9, LabelText);
            builder.CloseElement();
        }
    }
}
