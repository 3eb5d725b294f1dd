/*
 * Blazor page that lets a signed-in user who has two-factor authentication enabled replace their
 * recovery codes. On initialization it loads the current user and throws if 2FA is off. The render
 * tree otherwise shows a POST form bound to the named handler "generate-recovery-codes". Its
 * submit handler asks UserManager for ten new codes, logs the event and stores the codes. Once the
 * codes are stored, the next render swaps the form for ShowRecoveryCodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using QlmPortalNetCore.Components.Account.Shared;
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Components.Account.Pages.Manage;

[Authorize]
[Route("/Account/Manage/GenerateRecoveryCodes")]
[Layout(typeof(Components.Account.Shared.ManageLayout))]
public class GenerateRecoveryCodes : ComponentBase
{
    private const string PageName = "GenerateRecoveryCodes";
    string statusMessage = "";
    /// <summary>
    /// Set in OnInitializedAsync and reused by OnSubmitAsync, so submission depends on
    /// initialization having loaded the user first.
    /// </summary>
    private ApplicationUser user = default!;
    /// <summary>
    /// Stays null until a submission succeeds; BuildRenderTree uses it to choose between the form
    /// and the generated codes.
    /// </summary>
    private IEnumerable<string>? recoveryCodes;

    [Inject] private IdentityRedirectManager RedirectManager { get; set; } = null!;
    [Inject] private IdentityUserAccessor UserAccessor { get; set; } = null!;
    [Inject] private UserManager<ApplicationUser> UserManager { get; set; } = null!;
    /// <summary>
    /// GetRequiredUserAsync reads the signed-in user from this cascading HttpContext.
    /// </summary>
    [CascadingParameter]
    private HttpContext HttpContext { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            titleBuilder.AddContent(2, "Generate two-factor authentication (2FA) recovery codes")));
        builder.CloseComponent();

        if (recoveryCodes != null)
        {
            builder.OpenComponent<ShowRecoveryCodes>(3);
            // ToArray materializes the sequence into a concrete array for the child component.
            builder.AddComponentParameter(4, "RecoveryCodes", recoveryCodes.ToArray());
            builder.AddComponentParameter(5, "StatusMessage", statusMessage);
            builder.CloseComponent();
            // Returning here leaves out the explanation and form, so the codes replace them
            // entirely.
            return;
        }

        builder.AddMarkupContent(6, "<div class=\"title title-secondary\"><div class=\"title-content-text-secondary\">Generate two-factor authentication (2FA) recovery codes</div></div>\r\n    ");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "manage-content");
        builder.AddMarkupContent(9, "<div>Put these codes in a safe place.</div>\r\n        ");
        builder.AddMarkupContent(10, "<div>If you lose your device and don't have the recovery codes you will lose access to your account.</div>\r\n        ");
        builder.AddMarkupContent(11, "<div>\r\n            Generating new recovery codes does not change the keys used in authenticator apps. If you wish to change the key\r\n            used in an authenticator app you should <a href=\"Account/Manage/ResetAuthenticator\">reset your authenticator keys.</a></div>\r\n        ");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "block-content");
        builder.OpenElement(14, "form");
        builder.AddAttribute<EventArgs>(15, "onsubmit", EventCallback.Factory.Create<EventArgs>(this, OnSubmitAsync));
        builder.AddAttribute(16, "method", "post");
        // Registers the form under this handler name, so a POST carrying that name and the
        // antiforgery token is dispatched to OnSubmitAsync.
        builder.AddNamedEvent("onsubmit", "generate-recovery-codes");
        builder.OpenComponent<AntiforgeryToken>(17);
        builder.CloseComponent();
        builder.AddMarkupContent(18, "\r\n                ");
        builder.OpenComponent<DxButton>(19);
        builder.AddComponentParameter(20, "SubmitFormOnClick", true);
        builder.AddComponentParameter(21, "Text", "Generate Recovery Codes");
        builder.AddComponentParameter(22, "CssClass", "w-100");
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        user = await UserAccessor.GetRequiredUserAsync(HttpContext);

        // Without 2FA the codes would have no use, so the page refuses to load rather than
        // offering the form.
        if (!await UserManager.GetTwoFactorEnabledAsync(user))
        {
            throw new InvalidOperationException($"Cannot generate recovery codes for user because they do not have 2FA enabled.");
        }
    }

    private async Task OnSubmitAsync()
    {
        var userId = await UserManager.GetUserIdAsync(user);
        // ASP.NET Core Identity invalidates any earlier recovery codes when it generates new ones,
        // so old codes stop working here.
        var codes = await UserManager.GenerateNewTwoFactorRecoveryCodesAsync(user, 10);
        statusMessage = "You generated new recovery codes.";
        // Records the regeneration as a warning-level event tagged with the page name and the
        // user's id.
        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(statusMessage, PageName, QlmPortalApp.EventType.Warning, "", "", $"UserId:{userId}");
        // Assigned last, so the render after the handler sees both the status message and the
        // codes.
        recoveryCodes = codes;
    }
}
