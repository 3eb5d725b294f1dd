// Written for part 014: the page of LoginWith2fa's "log in with a recovery code" link (it names
// "Account/LoginWithRecoveryCode?ReturnUrl=..." and no part holds it), in the form of LoginWith2fa: the user of the
// two-factor step signs in with one of the recovery codes that /Account/Manage/GenerateRecoveryCodes makes, and then
// gets the session token and redirect that LoginWith2fa gives after its own sign-in.
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QlmPortalNetCore.Components.Account.Shared;
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Components.Account.Pages
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

    [Route("/Account/LoginWithRecoveryCode")]
    [Layout(typeof(AccountLayout))]
    public class LoginWithRecoveryCode : ComponentBase
    {
        private string message;
        private ApplicationUser user;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Recovery code verification")));
            builder.CloseComponent();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "main-content");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "block-content");
            builder.AddMarkupContent(7, "<div class=\"title\"><div class=\"title-header-text\">Recovery code verification</div>" +
                "<div class=\"title-content-text-secondary\">You have requested to log in with a recovery code. This login will not be remembered until you provide an authenticator app code at log in or disable 2FA and log in again.</div></div>");
            builder.OpenComponent<StatusMessage>(8);
            builder.AddComponentParameter(9, "Message", message);
            builder.CloseComponent();
            builder.OpenComponent<EditForm>(10);
            builder.AddComponentParameter(11, "Model", Input);
            builder.AddComponentParameter(12, "FormName", "login-with-recovery-code");
            builder.AddComponentParameter(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmitAsync));
            builder.AddComponentParameter(14, "method", "post");
            builder.AddAttribute(15, "ChildContent", (RenderFragment<EditContext>)(editContext => RenderFormContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderFormContent(RenderTreeBuilder form)
        {
            form.OpenComponent<DataAnnotationsValidator>(0);
            form.CloseComponent();
            form.OpenComponent<ValidationSummary>(1);
            form.AddComponentParameter(2, "class", "text-danger");
            form.AddComponentParameter(3, "role", "alert");
            form.CloseComponent();
            form.OpenComponent<DevExpress.Blazor.DxFormLayout>(4);
            form.AddComponentParameter(5, "CaptionPosition", DevExpress.Blazor.CaptionPosition.Vertical);
            form.AddAttribute(6, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(7);
                layout.AddComponentParameter(8, "Caption", "Recovery code");
                layout.AddComponentParameter(9, "ColSpanMd", 12);
                layout.AddComponentParameter(10, "BeginRow", true);
                layout.AddAttribute(11, "ChildContent", (RenderFragment<object>)(context => item =>
                {
                    // "Input." binds the posted code to Input.RecoveryCode, as on LoginWith2fa.
                    item.OpenComponent<InteractiveServerTextBox>(12);
                    item.AddComponentParameter(13, "Name", "Input.RecoveryCode");
                    item.AddComponentParameter(14, "CssClass", "large-input");
                    item.AddComponentParameter(15, "Value", Input.RecoveryCode);
                    item.CloseComponent();
                }));
                layout.CloseComponent();
                layout.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(16);
                layout.AddComponentParameter(17, "ColSpanMd", 12);
                layout.AddComponentParameter(18, "BeginRow", true);
                layout.AddAttribute(19, "ChildContent", (RenderFragment<object>)(context => item =>
                {
                    item.OpenComponent<DevExpress.Blazor.DxButton>(20);
                    item.AddComponentParameter(21, "CssClass", "w-100");
                    item.AddComponentParameter(22, "SubmitFormOnClick", true);
                    item.AddComponentParameter(23, "Text", "Log in");
                    item.CloseComponent();
                }));
                layout.CloseComponent();
            }));
            form.CloseComponent();
        }

        [SupplyParameterFromForm]
        private InputModel Input { get; set; } = new InputModel();

        [SupplyParameterFromQuery]
        private string ReturnUrl { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // As on LoginWith2fa: the page needs the two-factor user cookie of the password step.
            user = await SignInManager.GetTwoFactorAuthenticationUserAsync() ?? throw new InvalidOperationException(@"Unable to load two-factor authentication user.");
        }

        private async Task OnValidSubmitAsync()
        {
            string recoveryCode = Input.RecoveryCode.Replace(@" ", string.Empty);
            string userId = await UserManager.GetUserIdAsync(user);
            Microsoft.AspNetCore.Identity.SignInResult result = await SignInManager.TwoFactorRecoveryCodeSignInAsync(recoveryCode);
            if (result.Succeeded)
            {
                // What LoginWith2fa does after its sign-in: the cookie issued anew with the session's token as the claim
                // "SessionToken", the same token kept on the user's profile and registered as the live session.
                string sessionId = Guid.NewGuid().ToString();
                await SignInManager.SignOutAsync();
                await SignInManager.SignInWithClaimsAsync(user, false, new List<Claim> { new Claim(@"SessionToken", sessionId) });
                QlmPortalNetCore.Services.QlmPortalSession.ClearFromSession(SignInManager.Context);
                using (IServiceScope scope = ScopeFactory.CreateScope())
                {
                    ApplicationDbContext db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                    QlmProfile profile = await db.QlmProfiles.FirstOrDefaultAsync(p => p.UserId == userId);
                    if (profile != null)
                        profile.SessionToken = sessionId;
                    else
                        await db.QlmProfiles.AddAsync(new QlmProfile { UserId = userId, SessionToken = sessionId });
                    await db.SaveChangesAsync();
                }
                ConcurrentSession.RegisterSession(sessionId);
                QlmPortal.LogEvent(@"QlmPortal", 72, QlmPortalApp.EventType.Info, @"Login", @"", @"User '" + userId + @"' logged in with a recovery code");
                // The session token goes with it, as after the password log-on: the session middleware keeps it as its QlmSessionToken cookie.
                RedirectManager.RedirectTo(ReturnUrl + (ReturnUrl?.Contains('?') == true ? @"&" : @"?") + @"QlmSessionToken=" + Uri.EscapeDataString(sessionId));
            }
            else if (result.IsLockedOut)
            {
                QlmPortal.LogEvent(@"QlmPortal", 70, QlmPortalApp.EventType.Error, @"Login", @"", @"User '" + userId + @"' account locked out");
                RedirectManager.RedirectTo(@"Account/Lockout");
            }
            else
            {
                QlmPortal.LogEvent(@"QlmPortal", 71, QlmPortalApp.EventType.Error, @"Login", @"", @"User '" + userId + @"' entered an invalid recovery code");
                message = @"Error: Invalid recovery code entered.";
            }
        }

        [Inject]
        private IServiceScopeFactory ScopeFactory { get; set; } = default!;

        [Inject]
        private QlmPortalNetCore.Services.ConcurrentSessionService ConcurrentSession { get; set; } = default!;

        [Inject]
        private IdentityRedirectManager RedirectManager { get; set; } = default!;

        [Inject]
        private UserManager<ApplicationUser> UserManager { get; set; } = default!;

        [Inject]
        private SignInManager<ApplicationUser> SignInManager { get; set; } = default!;

        private sealed class InputModel
        {
            [Required]
            [DataType(DataType.Text)]
            [Display(Name = @"Recovery code")]
            public string RecoveryCode { get; set; } = "";
        }
    }
}
