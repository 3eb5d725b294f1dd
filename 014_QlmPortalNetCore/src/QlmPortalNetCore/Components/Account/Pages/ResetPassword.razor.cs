/*
 * Blazor page that sets a new password for a user, given a code from the query string.
 * OnInitialized either redirects to ForgotPassword when no code is given or decodes the code into
 * Input.Code, so the code is ready before the form is submitted. ResetPasswordAsync finds the user
 * by the submitted email, reloads the stored entity and records whether its hash is in membership
 * format. It then calls UserManager.ResetPasswordAsync and, on success, navigates to the
 * confirmation page. Failures are stored in identityErrors, which Message joins for display, and
 * each step is logged through QlmPortal.LogEvent.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.WebUtilities;
using QlmPortalNetCore.Components.Account.Shared;
using QlmPortalNetCore.Components.Pages;
using QlmServerHelper.Data;
using QlmServerUtils;
using System.Text;
using System.Linq;

namespace QlmPortalNetCore.Components.Account.Pages;
using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

[Layout(typeof(AccountLayout))]
[Route("/Account/ResetPassword")]
public partial class ResetPassword : ComponentBase
{
    private const string MODULE_NAME = "ResetPassword";

    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private UserManager<ApplicationUser> UserManager { get; set; } = default!;
    // The circuit's context, which keeps the user read at the first submit (the store's own).
    [Inject] private ApplicationDbContext DbContext { get; set; } = default!;
    [Inject] private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; } = default!;

    [SupplyParameterFromForm]
    private InputModel Input { get; set; } = new();

    [SupplyParameterFromQuery]
    private string? Code { get; set; }

    private IEnumerable<IdentityError>? identityErrors;

    /// <summary>
    /// Null until a submit fails; errors with descriptions "A" and "B" give "Error: A, B".
    /// </summary>
    private string? Message => identityErrors is null ? null : $"Error: {string.Join(", ", identityErrors.Select(error => error.Description))}";

    protected override void OnInitialized()
    {
        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("RESET_PASSWORD", 110, QlmPortalApp.EventType.Information, QlmPortal.SOURCE, "", "Reset password dialog loaded");

        if (Code is null)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("RESET_PASSWORD", 210, QlmPortalApp.EventType.Error, QlmPortal.SOURCE, "", "Reset password attempt with no code. Redirect to ForgotPassword");

            var homeUrl = new Uri(new Uri(NavigationManager.BaseUri), "Account/ForgotPassword").ToString();
            NavigationManager.NavigateTo(homeUrl);
        }
        else
        {
            // The query value is base64url of UTF-8 text; decoding turns it back into the token
            // passed to UserManager.
            Input.Code = Encoding.UTF8.GetString(WebEncoders.Base64UrlDecode(Code));
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("RESET_PASSWORD", 250, QlmPortalApp.EventType.Trace, QlmPortal.SOURCE, "", "Code is OK");
        }
        
    }

    private async Task ResetPasswordAsync()
    {
        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("RESET_PASSWORD", 270, QlmPortalApp.EventType.Information, QlmPortal.SOURCE, "", "Reset password user: " + Input.Email);

        var user = await UserManager.FindByEmailAsync(Input.Email);
        if (user is null)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("RESET_PASSWORD", 300, QlmPortalApp.EventType.Error, QlmPortal.SOURCE, "", "Reset password user: " + Input.Email + " - User not found");
            // Setting identityErrors makes Message non-null, so the page shows this text; the
            // email is left out of it.
            this.identityErrors = new[] { new IdentityError { Description = "Reset password user: - User not found" } };
        }
        else
        {
            // The user as stored now: the circuit kept it as first read, so after a change elsewhere
            // a reset after a refused one failed on a concurrency error.
            await DbContext.Entry(user).ReloadAsync();
            // A null hash becomes an empty string so the format check always receives a string.
            var userPasswordHash = user.PasswordHash ?? string.Empty;
            // Checked before the reset, because the reset replaces the stored hash and the
            // original format would be lost.
            var isMembershipUser = MembershipPasswordHasher<ApplicationUser>.IsMembershipFormat(userPasswordHash);

            // Uses Input.Code as decoded in OnInitialized together with the new password from the
            // form.
            var result = await UserManager.ResetPasswordAsync(user, Input.Code, Input.Password);
            if (result.Succeeded)
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("RESET_PASSWORD", 400, QlmPortalApp.EventType.Information, QlmPortal.SOURCE, "", "Reset password, user: " + Input.Email + " - OK");

                if (isMembershipUser)
                {
                    var connectionString = QlmPortalApp.GetConnectionString();
                    var userName = user.UserName ?? string.Empty;
                    // Runs only when the hash was in membership format before the reset, keyed by
                    // the user's name.
                    await MembershipPasswordHasher<ApplicationUser>.InvalidateOldMembershipPasswordAsync(connectionString, userName);
                }

                var homeUrl = new Uri(new Uri(NavigationManager.BaseUri), "Account/ResetPasswordConfirmation").ToString();
                NavigationManager.NavigateTo(homeUrl);
            }
            else
            {
                // Keeping the result's errors makes Message list every description on the page.
                this.identityErrors = result.Errors;
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("RESET_PASSWORD", 400, QlmPortalApp.EventType.Error, QlmPortal.SOURCE, "", "Reset password, user: " + Input.Email + " - ERROR: " + string.Join(", ", result.Errors.Select(e => e.Description)));
            }
        }
    }

    /// <summary>
    /// Form fields: Password must be 6 to 100 characters, and ConfirmPassword must equal Password;
    /// {0}, {1} and {2} in the length message become the field name, the maximum and the minimum.
    /// </summary>
    private sealed class InputModel
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; } = "";

        [Required]
        [StringLength(100, ErrorMessage = "The {0} must be at least {2} and at max {1} characters long.", MinimumLength = 6)]
        [DataType(DataType.Password)]
        public string Password { get; set; } = "";

        [DataType(DataType.Password)]
        [Display(Name = "Confirm password")]
        [Compare(nameof(Password), ErrorMessage = "The password and confirmation password do not match.")]
        public string ConfirmPassword { get; set; } = "";

        [Required] public string Code { get; set; } = "";
    }

    private string GetLogoPath()
    {
        try
        {
            // Falls back to the bundled logo when the configuration key is absent.
            return Configuration["QlmSystemInfo:Logo"] ?? "img/QlmLogo.png";
        }
        catch (Exception ex)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("GET_LOGO_PATH", 100, QlmPortalApp.EventType.Error, QlmPortal.SOURCE, "", "Error getting logo path: " + ex.Message);
            return "img/QlmLogo.png";
        }
    }
}
