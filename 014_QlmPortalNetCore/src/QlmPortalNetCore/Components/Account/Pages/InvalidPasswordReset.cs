/*
 * Renders a fixed page at /Account/InvalidPasswordReset inside AccountLayout that sets the browser
 * title and reports that the password reset link is invalid.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmPortalNetCore.Components.Account.Shared;

namespace QlmPortalNetCore.Components.Account.Pages
{
    [Layout(typeof(AccountLayout))]
    [Route("/Account/InvalidPasswordReset")]
    public class InvalidPasswordReset : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Invalid password reset")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");
            // AddMarkupContent inserts the string as raw HTML rather than encoded text, so the
            // divs and their classes render as markup, and the whole block is one frame when
            // diffing.
            builder.AddMarkupContent(4,
                "<div class=\"main-content\"><div class=\"block-content\"><div class=\"title\">" +
                "<div class=\"title-header-text\">Invalid password reset</div>\r\n            " +
                "<div class=\"title-content-text\">The password reset link is invalid.</div>" +
                "</div></div></div>");
        }
    }
}
