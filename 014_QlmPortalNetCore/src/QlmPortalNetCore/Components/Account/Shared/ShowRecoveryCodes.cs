// Written for part 014: the component that GenerateRecoveryCodes shows after new recovery codes are made (the
// Identity pages' ShowRecoveryCodes, which no part holds): the status message, then the codes, one per line.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace QlmPortalNetCore.Components.Account.Shared
{
    public class ShowRecoveryCodes : ComponentBase
    {
        [Parameter] public string[] RecoveryCodes { get; set; } = Array.Empty<string>();
        [Parameter] public string StatusMessage { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<StatusMessage>(0);
            builder.AddComponentParameter(1, "Message", StatusMessage);
            builder.CloseComponent();
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "recovery-codes");
            foreach (string code in RecoveryCodes)
            {
                builder.OpenElement(4, "code");
                builder.AddContent(5, code);
                builder.CloseElement();
                builder.AddMarkupContent(6, "<br />");
            }
            builder.CloseElement();
        }
    }
}
