// Written for part 014: the page a successful password reset goes to (ResetPassword names "Account/ResetPasswordConfirmation"
// and no part holds it), in the form of its neighbour ForgotPasswordConfirmation.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmPortalNetCore.Components.Account.Shared;

namespace QlmPortalNetCore.Components.Account.Pages
{
    [Layout(typeof(AccountLayout))]
    [Route("/Account/ResetPasswordConfirmation")]
    public class ResetPasswordConfirmation : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Reset password confirmation")));
            builder.CloseComponent();
            builder.AddMarkupContent(3,
                "<div class=\"main-content\"><div class=\"block-content\"><div class=\"title\">" +
                "<div class=\"title-header-text\">Reset password confirmation</div>" +
                "<div class=\"title-content-text\">Your password has been reset. <a href=\"Account/Login\">Log in</a>.</div>" +
                "</div></div></div>");
        }
    }
}
