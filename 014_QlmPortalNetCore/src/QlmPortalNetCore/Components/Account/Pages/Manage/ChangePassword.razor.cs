/*
 * Renders and handles the page where a signed-in user changes their password. OnInitializedAsync
 * loads the current user from the HttpContext and redirects to Account/Manage if that user has no
 * password. BuildRenderTree builds the markup by hand: a title, a status message, and a posted
 * EditForm bound to Input that holds three password fields from AddPasswordItem and a submit
 * button. After data-annotation validation passes, OnValidSubmitAsync asks UserManager to change
 * the password and shows either the joined error texts or a localized success text. On success it
 * also logs an event.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using QlmServerHelper.Data;
using QlmPortalNetCore.Components;
using QlmPortalNetCore.Components.Account.Shared;
using DevExpress.Blazor;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Resources;

namespace QlmPortalNetCore.Components.Account.Pages.Manage;
using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;


[Authorize]
[Layout(typeof(ManageLayout))]
[Route("/Account/Manage/ChangePassword")]
public class ChangePassword : ComponentBase
{
    private const string PageItem = "ChangePassword";

    /// <summary>
    /// Null until a submit sets it. It is passed to StatusMessage on every render, and failures
    /// carry an "Error: " prefix.
    /// </summary>
    private string? statusMessage;
    /// <summary>
    /// Set in OnInitializedAsync and reused by OnValidSubmitAsync, so initialization must finish
    /// before a submit can use it.
    /// </summary>
    private ApplicationUser user = default!;
    private bool hasPassword;

    [CascadingParameter]
    private HttpContext HttpContext { get; set; } = default!;

    /// <summary>
    /// On a post of the form named "change-password", this is filled from fields whose names match
    /// the Input property paths given in AddPasswordItem.
    /// </summary>
    [SupplyParameterFromForm]
    private InputModel Input { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the renderer can diff the tree across renders.
        // Each number must stay unique within its builder.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            title.AddContent(2, GetString("ChangePassword1Resource1.ChangePasswordTitleText"))));
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "block-content");

        builder.OpenComponent<StatusMessage>(6);
        builder.AddComponentParameter(7, "Message", statusMessage);
        builder.CloseComponent();

        builder.OpenComponent<EditForm>(9);
        builder.AddComponentParameter(10, "Model", Input);
        builder.AddComponentParameter(11, "FormName", "change-password");
        // Invoked only when the DataAnnotationsValidator below finds no errors, so the model rules
        // in InputModel are checked first.
        builder.AddComponentParameter(12, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmitAsync));
        builder.AddComponentParameter(13, "method", "post");
        builder.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(editContext => form =>
        {
            form.OpenComponent<DataAnnotationsValidator>(15);
            form.CloseComponent();

            form.OpenComponent<ValidationSummary>(17);
            form.AddComponentParameter(18, "class", "text-danger");
            form.AddComponentParameter(19, "role", "alert");
            form.CloseComponent();

            form.OpenComponent<DxFormLayout>(21);
            form.AddComponentParameter(22, "CaptionPosition", CaptionPosition.Vertical);
            form.AddAttribute(23, "ChildContent", (RenderFragment)(layout =>
            {
                // Each call uses nine sequence numbers, from sequence to sequence+8. For example,
                // 24 uses 24–32, 34 uses 34–42 and 44 uses 44–52, which leaves 54 free for the
                // button item.
                AddPasswordItem(layout, 24, "CurrentPasswordLabelResource1.Text", "Input.OldPassword", Input.OldPassword);
                AddPasswordItem(layout, 34, "NewPasswordLabelResource1.Text", "Input.NewPassword", Input.NewPassword);
                AddPasswordItem(layout, 44, "ConfirmNewPasswordLabelResource1.Text", "Input.ConfirmPassword", Input.ConfirmPassword);

                layout.OpenComponent<DxFormLayoutItem>(54);
                layout.AddComponentParameter(55, "ColSpanMd", 12);
                layout.AddComponentParameter(56, "BeginRow", true);
                layout.AddAttribute(57, "ChildContent", (RenderFragment<object>)(context => item =>
                {
                    item.OpenComponent<DxButton>(58);
                    item.AddComponentParameter(59, "CssClass", "w-100");
                    item.AddComponentParameter(60, "SubmitFormOnClick", true);
                    item.AddComponentParameter(61, "Text", GetString("ChangePasswordPushButtonResource1.Text"));
                    item.CloseComponent();
                }));
                layout.CloseComponent();
            }));
            form.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Adds one full-width labelled password row. The value is the current Input value, and the
    /// name is the "Input.X" path used when the form is posted.
    /// </summary>
    private void AddPasswordItem(RenderTreeBuilder builder, int sequence, string captionKey, string name, string value)
    {
        builder.OpenComponent<DxFormLayoutItem>(sequence);
        builder.AddComponentParameter(sequence + 1, "Caption", GetString(captionKey));
        builder.AddComponentParameter(sequence + 2, "ColSpanMd", 12);
        builder.AddComponentParameter(sequence + 3, "BeginRow", true);
        // The item template ignores its context object and only renders the text box.
        builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment<object>)(context => item =>
        {
            item.OpenComponent<InteractiveServerTextBox>(sequence + 5);
            item.AddComponentParameter(sequence + 6, "Name", name);
            item.AddComponentParameter(sequence + 7, "Value", value);
            item.AddComponentParameter(sequence + 8, "Password", true);
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Resolves the signed-in user from the cascaded HttpContext.
        user = await UserAccessor.GetRequiredUserAsync(HttpContext);
        hasPassword = await UserManager.HasPasswordAsync(user);

        // Users without a local password are sent back to the manage page instead of seeing this
        // form.
        if (! hasPassword)
        {
            RedirectManager.RedirectTo("Account/Manage");
        }
    }

    private async Task OnValidSubmitAsync()
    {
        // The old password is checked as part of this call, so a wrong current password comes back
        // as a failed result rather than an exception.
        var changePasswordResult = await UserManager.ChangePasswordAsync(user, Input.OldPassword, Input.NewPassword);
        var result = changePasswordResult;
        if (! result.Succeeded)
        {
            // Joins every error description. For example, errors "A" and "B" produce "Error: A,
            // B". The early return skips logging and the success message.
            statusMessage = "Error: " + string.Join(", ", result.Errors.Select(error => error.Description));
            return;
        }

        // Reached only after a successful change.
        QlmPortal.LogEvent("Password changed", "Portal_Changepassword.aspx", QlmPortalNetCore.QlmPortalApp.EventType.Login, user.UserName, "", "Profile section");

        statusMessage = GetString("PasswordChangedSuccess");
    }

    /// <summary>
    /// All three fields start as empty strings, which fail Required. NewPassword must be 6 to 100
    /// characters long, and ConfirmPassword must equal NewPassword.
    /// </summary>
    private sealed class InputModel
    {
        [Required]
        [DataType(DataType.Password)]
        public string OldPassword { get; set; } = "";

        [Required]
        [StringLength(100, MinimumLength = 6)]
        [DataType(DataType.Password)]
        public string NewPassword { get; set; } = "";

        [Required]
        [DataType(DataType.Password)]
        [Compare("NewPassword")]
        public string ConfirmPassword { get; set; } = "";
    }

	/// <summary>
	/// Looks up localized text by key for the title, captions, button text and success message.
	/// </summary>
	private string GetString(string key)
	{
		return QlmChangePasswordResources.GetString(key);
    }

    [Inject]
    private IdentityRedirectManager RedirectManager { get; set; } = default!;

    [Inject]
    private IdentityUserAccessor UserAccessor { get; set; } = default!;

	[Inject]
	private SignInManager<ApplicationUser> SignInManager { get; set; } = default!;

	[Inject]
	private UserManager<ApplicationUser> UserManager { get; set; } = default!;

}
