/*
 * Handles the second step of a password login for accounts that use an authenticator app: it
 * renders a form for the app's code and, on a valid post, checks that code through ASP.NET Core
 * Identity's SignInManager. OnInitializedAsync loads the pending two-factor user and fails without
 * one, so the page works only after the password step; the submit handler reuses that user. On
 * success the handler issues the cookie again with a fresh session token, stores the same token on
 * the user's QlmProfile row, registers it with the concurrent-session service, writes log and
 * audit entries, and redirects to the return URL with the token appended. A rejected code keeps
 * the user on the page with an error message, and a lockout redirects to the lockout page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QlmPortalNetCore.Components.Account.Shared;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Services;
using QlmServerHelper.Data;
namespace QlmPortalNetCore.Components.Account.Pages
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    [Microsoft.AspNetCore.Components.Route("/Account/LoginWith2fa")]
    [Microsoft.AspNetCore.Components.Layout(typeof(QlmPortalNetCore.Components.Account.Shared.AccountLayout))]
    public class LoginWith2fa : ComponentBase
    {
        private const string PageName = "LoginWith2fa";
        /// <summary>
        /// Null until a code is rejected; the StatusMessage component receives it on the next
        /// render.
        /// </summary>
        private string message;
        /// <summary>
        /// Set once in OnInitializedAsync and read by the submit handler for the user id, the
        /// claims sign-in and the audit record.
        /// </summary>
        private ApplicationUser user;

        /// <summary>
        /// Markup is built by hand, so each sequence number is a fixed literal per call site.
        /// Blazor's diffing matches nodes by these numbers, so they must stay constant across
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Two-factor authentication")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "main-content");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "block-content");
            builder.AddMarkupContent(8, "<div class=\"title\"><div class=\"title-header-text\">Two-factor authentication</div>\n            <div class=\"title-content-text-secondary\">Your login is protected with an authenticator app. Enter your authenticator code below.</div></div>\n        ");
            builder.OpenComponent<StatusMessage>(9);
            builder.AddComponentParameter(10, "Message", message);
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\n        ");
            builder.OpenComponent<EditForm>(12);
            builder.AddComponentParameter(13, "Model", Input);
            builder.AddComponentParameter(14, "FormName", "login-with-2fa");
            // Because of the DataAnnotationsValidator inside the form, this callback runs only
            // after InputModel's rules pass, so the handler always gets a non-empty code of six or
            // seven characters.
            builder.AddComponentParameter(15, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmitAsync));
            builder.AddComponentParameter(16, "method", "post");
            // The edit context is ignored; the form body is the same fragment on every render.
            builder.AddAttribute(17, "ChildContent", (RenderFragment<EditContext>)(editContext => RenderFormContent));
            builder.CloseComponent();
            builder.AddMarkupContent(18, "\n        ");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "links-container");
            builder.AddMarkupContent(21, "<span>Having problems?</span>");
            builder.OpenElement(22, "span");
            builder.AddContent(23, "You can ");
            builder.OpenElement(24, "a");
            // The return URL is passed on (escaped as the query value the page reads) so that the
            // recovery-code login sends the user back to the same place.
            builder.AddAttribute(25, "href", "Account/LoginWithRecoveryCode?ReturnUrl=" + Uri.EscapeDataString(ReturnUrl ?? ""));
            builder.AddContent(26, "log in with a recovery code");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(27, ".\n        ");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The two hidden inputs post the query-supplied ReturnUrl and RememberMe values back with
        /// the form fields.
        /// </summary>
        private void RenderFormContent(RenderTreeBuilder form)
        {
            form.OpenElement(0, "input");
            form.AddAttribute(1, "type", "hidden");
            form.AddAttribute(2, "name", "ReturnUrl");
            form.AddAttribute(3, "value", ReturnUrl);
            form.CloseElement();
            form.AddMarkupContent(4, "\n            ");
            form.OpenElement(5, "input");
            form.AddAttribute(6, "type", "hidden");
            form.AddAttribute(7, "name", "RememberMe");
            form.AddAttribute(8, "value", RememberMe);
            form.CloseElement();
            form.AddMarkupContent(9, "\n            ");
            form.OpenComponent<DataAnnotationsValidator>(10);
            form.CloseComponent();
            form.AddMarkupContent(11, "\n            ");
            form.OpenComponent<ValidationSummary>(12);
            form.AddComponentParameter(13, "class", "text-danger");
            form.AddComponentParameter(14, "role", "alert");
            form.CloseComponent();
            form.AddMarkupContent(15, "\n            ");
            form.OpenComponent<DevExpress.Blazor.DxFormLayout>(16);
            form.AddComponentParameter(17, "CaptionPosition", DevExpress.Blazor.CaptionPosition.Vertical);
            form.AddAttribute(18, "ChildContent", (RenderFragment)RenderLayoutItems);
            form.CloseComponent();
        }

        /// <summary>
        /// Each of the three items spans the full medium-width grid (ColSpanMd 12) and starts its
        /// own row, so the fields stack vertically.
        /// </summary>
        private void RenderLayoutItems(RenderTreeBuilder layout)
        {
            layout.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(0);
            layout.AddComponentParameter(1, "Caption", "Authenticator code");
            layout.AddComponentParameter(2, "ColSpanMd", 12);
            layout.AddComponentParameter(3, "BeginRow", true);
            layout.AddAttribute(4, "ChildContent", (RenderFragment<object>)(context => RenderCodeInput));
            layout.CloseComponent();
            layout.AddMarkupContent(5, "\n                ");
            layout.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(6);
            layout.AddComponentParameter(7, "ColSpanMd", 12);
            layout.AddComponentParameter(8, "BeginRow", true);
            layout.AddAttribute(9, "ChildContent", (RenderFragment<object>)(context => RenderRememberMachine));
            layout.CloseComponent();
            layout.AddMarkupContent(10, "\n                ");
            layout.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(11);
            layout.AddComponentParameter(12, "ColSpanMd", 12);
            layout.AddComponentParameter(13, "BeginRow", true);
            layout.AddAttribute(14, "ChildContent", (RenderFragment<object>)(context => RenderSubmitButton));
            layout.CloseComponent();
        }

        private void RenderCodeInput(RenderTreeBuilder item)
        {
            item.OpenComponent<InteractiveServerMaskedInput>(0);
            // The "Input." prefix must match the form-bound Input property, or the posted code
            // would not reach InputModel.TwoFactorCode.
            item.AddComponentParameter(1, "Name", "Input.TwoFactorCode");
            item.AddComponentParameter(2, "CssClass", "large-input");
            item.AddComponentParameter(3, "Value", Input.TwoFactorCode);
            // A value shaped like this mask, such as "123 456", is seven characters long. That is
            // the StringLength maximum, and the space is removed again before the code is checked.
            item.AddComponentParameter(4, "Mask", "000 000");
            item.CloseComponent();
        }

        private void RenderRememberMachine(RenderTreeBuilder item)
        {
            item.OpenComponent<InteractiveServerCheckbox>(0);
            item.AddComponentParameter(1, "Name", "Input.RememberMachine");
            item.AddComponentParameter(2, "InputId", "rememberme");
            item.AddComponentParameter(3, "Value", Input.RememberMachine);
            item.AddComponentParameter(4, "LabelText", "Remember this machine");
            item.CloseComponent();
        }

        private void RenderSubmitButton(RenderTreeBuilder item)
        {
            item.OpenComponent<DevExpress.Blazor.DxButton>(0);
            item.AddComponentParameter(1, "CssClass", "w-100");
            item.AddComponentParameter(2, "SubmitFormOnClick", true);
            item.AddComponentParameter(3, "Text", "Log in");
            item.CloseComponent();
        }

        /// <summary>
        /// Form binding replaces the model on a post. Before any post, the getter returns the empty
        /// model from the backing field, so rendering can read its properties.
        /// </summary>
        [SupplyParameterFromForm]
        private InputModel Input
        {
            get
            {
                return input;
            }

            set
            {
                input = value;
            }
        }

        [SupplyParameterFromQuery]
        private string ReturnUrl { get; set; }

        [SupplyParameterFromQuery]
        private bool RememberMe { get; set; }

        /// <summary>
        /// Used only to carry the key forward onto the return URL after a successful login.
        /// </summary>
        [SupplyParameterFromQuery(Name = "is_avkey")]
        private string ActivationKey { get; set; }

        [SupplyParameterFromQuery(Name = "sessionToken")]
        private string SessionToken { get; set; }

        /// <summary>
        /// GetTwoFactorAuthenticationUserAsync resolves the user from the two-factor cookie set by
        /// the password step. Without that cookie there is no user, and the page throws instead of
        /// rendering.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            ApplicationUser twoFactorUser = await SignInManager.GetTwoFactorAuthenticationUserAsync();
            if (twoFactorUser == null)
            {
                throw new InvalidOperationException(@"Unable to load two-factor authentication user.");
            }

            user = twoFactorUser;
        }

        private async Task OnValidSubmitAsync()
        {
            // Spaces and dashes are stripped after validation. For example, "123 456" or "123-456"
            // becomes "123456".
            string authenticatorCode = Input.TwoFactorCode.Replace(@" ", string.Empty).Replace(@"-", string.Empty);
            // One GUID serves as the claim value, the stored profile token, the registered session
            // and the token in the redirect URL, so all four agree.
            string sessionId = Guid.NewGuid().ToString();

            // The id is read before the sign-in attempt so that the failure branches can also name
            // the user in their log lines.
            string userId = await UserManager.GetUserIdAsync(user);
            // RememberMe makes the cookie persistent. RememberMachine asks Identity to remember
            // this browser so later logins can skip the code.
            Microsoft.AspNetCore.Identity.SignInResult result = await SignInManager.TwoFactorAuthenticatorSignInAsync(authenticatorCode, RememberMe, Input.RememberMachine);
            if (result.Succeeded)
            {
                // Two-factor sign-in has already issued a cookie. It is cleared and a new one
                // issued so that the principal carries a SessionToken claim equal to the token stored
                // on the profile below.
                await SignInManager.SignOutAsync();
                await SignInManager.SignInWithClaimsAsync(user, RememberMe, new List<Claim> { new Claim(@"SessionToken", sessionId) });
                // The password step's pending sign-in is used (as the MFA code page clears it): else it signed in again with a mailed code alone.
                QlmPortalSession.ClearFromSession(SignInManager.Context);
                // A separate scope supplies its own ApplicationDbContext, which is disposed when
                // the using block ends.
                using (IServiceScope scope = ScopeFactory.CreateScope())
                {
                    ApplicationDbContext db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                    // This is an upsert on UserId: an existing profile gets the new token,
                    // otherwise a profile is created holding only the user id and token. If
                    // several rows share the id, only the first one found is updated.
                    QlmProfile profile = await db.QlmProfiles.FirstOrDefaultAsync(p => p.UserId == userId);
                    if (profile != null)
                    {
                        profile.SessionToken = sessionId;
                    }
                    else
                    {
                        await db.QlmProfiles.AddAsync(new QlmProfile { UserId = userId, SessionToken = sessionId });
                    }

                    // One save covers either the update or the insert.
                    await db.SaveChangesAsync();
                    // Only the first eight characters of the 36-character GUID string are written
                    // to the log.
                    QlmPortal.LogEvent(@"QlmPortal", 68, QlmPortalApp.EventType.Info, @"Login", @"", $"User '{userId}' logged in with session '{sessionId.Substring(0, 8)}...'");
                    ConcurrentSession.RegisterSession(sessionId);
                    QlmPortal.LogEvent(@"QlmPortal", 72, QlmPortalApp.EventType.Info, @"Login", @"", @"User '" + userId + @"' completed two-factor login");

                    // Audit failures are caught and logged by message, so they never stop the
                    // session registration already done or the redirect that follows.
                    try
                    {
                        QlmServerUtils.QlmAuditTrailMgr auditTrailMgr = PortalApp.AuditTrailMgr;
                        if (auditTrailMgr != null)
                        {
                            auditTrailMgr.AddAuditTrailRecord(1, @"Login", @"User used 2-factor authentication to login", user.UserName);
                        }
                    }
                    catch (Exception ex)
                    {
                        QlmPortal.LogEvent(@"QlmPortal", 69, QlmPortalApp.EventType.Error, @"Login", @"", @"Error in AddAuditTrailRecord: " + ex.Message);
                    }

                    string returnUrlWithAvKey = ReturnUrl;
                    // The key is appended only when a return URL exists. For example, ReturnUrl
                    // "/portal?x=1" with key "AB" becomes "/portal?x=1&is_avkey=AB", using "&"
                    // because a "?" is already present.
                    if (!string.IsNullOrEmpty(ActivationKey))
                    {
                        if (!string.IsNullOrEmpty(returnUrlWithAvKey))
                        {
                            string separator = returnUrlWithAvKey.Contains('?') ? @"&" : @"?";
                            returnUrlWithAvKey = returnUrlWithAvKey + separator + @"is_avkey=" + Uri.EscapeDataString(ActivationKey);
                        }
                    }

                    // The session token goes with it, as after the password log-on: the session middleware keeps it as its QlmSessionToken cookie.
                    returnUrlWithAvKey += (returnUrlWithAvKey?.Contains('?') == true ? @"&" : @"?") + @"QlmSessionToken=" + Uri.EscapeDataString(sessionId);
                    // Continuing that example gives
                    // "/portal?x=1&is_avkey=AB&QlmSessionToken=<guid>". With a null ReturnUrl, the
                    // null-conditional check is not true, so "?" is chosen and the target is just
                    // "?QlmSessionToken=<guid>".
                    RedirectManager.RedirectTo(returnUrlWithAvKey);
                }
            }
            else
            {
                // A lockout result goes to the lockout page without setting a message.
                if (result.IsLockedOut)
                {
                    QlmPortal.LogEvent(@"QlmPortal", 70, QlmPortalApp.EventType.Error, @"Login", @"", @"User '" + userId + @"' account locked out");
                    RedirectManager.RedirectTo(@"Account/Lockout");
                }
                else
                {
                    // Any other unsuccessful result is reported as an invalid code, and the page
                    // re-renders with the message.
                    QlmPortal.LogEvent(@"QlmPortal", 71, QlmPortalApp.EventType.Error, @"Login", @"", @"User '" + userId + @"' provided an invalid authenticator code");
                    message = @"Error: Invalid authenticator code.";
                }
            }
        }

        [Inject]
        private IServiceScopeFactory ScopeFactory { get; set; }= default!;

        [Inject]
        private QlmPortalNetCore.Services.ConcurrentSessionService ConcurrentSession { get; set; }= default!;

        [Inject]
        private QlmPortalApp PortalApp { get; set; }= default!;

        [Inject]
        private IdentityRedirectManager RedirectManager { get; set; }= default!;

        [Inject]
        private Microsoft.AspNetCore.Identity.UserManager<QlmServerHelper.Data.ApplicationUser> UserManager { get; set; }= default!;

        [Inject]
        private Microsoft.AspNetCore.Identity.SignInManager<QlmServerHelper.Data.ApplicationUser> SignInManager { get; set; }= default!;

        /// <summary>
        /// Starts as an empty model so the first GET render has values to read.
        /// </summary>
        private InputModel input = new InputModel();
        private sealed class InputModel
        {

            /// <summary>
            /// The length rule is checked on the raw input before separators are stripped: "123456"
            /// and "123 456" pass, but "12 34 56" (eight characters) fails.
            /// </summary>
            [Required]
            [StringLength(7, ErrorMessage = @"The {0} must be at least {2} and at max {1} characters long.", MinimumLength = 6)]
            [DataType(DataType.Text)]
            [Display(Name = @"Authenticator code")]
            public string TwoFactorCode
            {
                get;
                set;
            }

            /// <summary>
            /// Passed to Identity as the remember-client flag on sign-in.
            /// </summary>
            [Display(Name = @"Remember this machine")]
            public bool RememberMachine
            {
                get;
                set;
            }
        }
    }
}
