/*
 * Renders a fixed page at /Account/Lockout inside AccountLayout that sets the browser title and
 * tells the user the account is locked out and to try again later.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmPortalNetCore.Components.Account.Shared;

namespace QlmPortalNetCore.Components.Account.Pages
{
    [Layout(typeof(AccountLayout))]
    [Route("/Account/Lockout")]
    public class Lockout : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // PageTitle takes its text through a ChildContent render fragment, so the lambda
            // writes the title into the fragment's own builder instead of passing a plain string.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Locked out")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");
            builder.AddMarkupContent(4,
                "<div class=\"main-content\"><div class=\"block-content\"><div class=\"title\">" +
                "<div class=\"title-header-text\">Locked out</div>\r\n            " +
                "<div class=\"title-content-text\">This account has been locked out, please try again later.</div>" +
                "</div></div></div>");
        }
    }
}
