/*
 * Renders a fixed page at /Account/ForgotPasswordConfirmation inside AccountLayout that sets the
 * browser title and tells the user to check their email to reset their password.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmPortalNetCore.Components.Account.Shared;

namespace QlmPortalNetCore.Components.Account.Pages
{
    [Layout(typeof(AccountLayout))]
    [Route("/Account/ForgotPasswordConfirmation")]
    public class ForgotPasswordConfirmation : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 4 identify each frame for Blazor's render diffing, so they
            // must stay constant literals. The ChildContent fragment uses 2 inside its own nested
            // builder.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Forgot password confirmation")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");
            builder.AddMarkupContent(4,
                "<div class=\"main-content\"><div class=\"block-content\"><div class=\"title\">" +
                "<div class=\"title-header-text\">Forgot password confirmation</div>\r\n            " +
                "<div class=\"title-content-text\">Please check your email to reset your password.</div>" +
                "</div></div></div>");
        }
    }
}
