/*
 * Renders a popup with a change-password form for the signed-in user, building the DevExpress
 * popup, the EditForm and the inputs by hand in render-tree code instead of markup.
 * OnParametersSetAsync looks up the ASP.NET Identity user once and keeps it in _user. A valid form
 * submit reaches OnSubmit, which reloads that user from DbContext and then calls
 * UserManager.ChangePasswordAsync. Success, cancel and the popup's own close each reset the input
 * model, the error text and the reveal flags, and report visibility false through
 * IsVisibleChanged. Success also raises OnSuccess with localized text, and an exception raises
 * OnError. Each step logs through QlmPortal.LogEvent.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Identity;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Resources;
using QlmServerHelper.Data;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Security.Claims;

namespace QlmPortalNetCore.Components.Shared
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    public class QlmChangePassword : ComponentBase
    {
        // Localization is handled via Resources.QlmPortalResources and Resources.QlmChangePasswordResources

        private const string App_name = "QlmChangePassword";

        [Inject]
        private UserManager<ApplicationUser> UserManager { get; set; } = default!;

        // The circuit's context, which keeps the user read at the popup's first opening (the store's own).
        [Inject]
        private ApplicationDbContext DbContext { get; set; } = default!;

        [Inject]
        private SignInManager<ApplicationUser> SignInManager { get; set; } = default!;

        [Inject]
        private Microsoft.AspNetCore.Components.Authorization.AuthenticationStateProvider AuthenticationStateProvider { get; set; } = default!;

        /// <summary>
        /// Pairs with IsVisibleChanged for two-way binding. The component also writes its own copy
        /// before raising the callback, so it renders hidden without waiting for the parent.
        /// </summary>
        [Parameter]
        public bool IsVisible { get; set; }

        [Parameter]
        public EventCallback<bool> IsVisibleChanged { get; set; }

        /// <summary>
        /// Receives the localized success text after the popup has been hidden. Failures with no
        /// user, no password or Identity errors stay inside the popup and do not raise either
        /// callback.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnSuccess { get; set; }

        /// <summary>
        /// Raised only from the exception path in OnSubmit, with the same "Error: ..." text shown
        /// in the popup.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnError { get; set; }

        [CascadingParameter]
        private Task<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>? AuthenticationState { get; set; }

        /// <summary>
        /// Replaced rather than cleared on reset. EditForm builds a new EditContext when its Model
        /// instance changes, so old validation messages go with the old model.
        /// </summary>
        private ChangePasswordModel Input { get; set; } = new ChangePasswordModel();
        /// <summary>
        /// Shown in a red alert above the form only when non-empty. Setting it to null hides the
        /// alert.
        /// </summary>
        private string? _errorMessage;
        /// <summary>
        /// Looked up lazily and then kept for the component's lifetime. The later reload refreshes
        /// its values in place.
        /// </summary>
        private ApplicationUser? _user;
        /// <summary>
        /// Each reveal flag picks a text or password input for one field in RenderPasswordInput.
        /// Every close path sets all three back to false.
        /// </summary>
        private bool _passwordRevealed;
        private bool _oldPasswordRevealed;
        private bool _confirmPasswordRevealed;

        /// <summary>
        /// Runs on every parameter set, including each IsVisible change, but only queries while
        /// _user is null. An unauthenticated or unmatched principal leaves it null, so the lookup
        /// is tried again next time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (_user == null)
            {
                var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
                var user = authState.User;

                if (user != null && user.Identity != null && user.Identity.IsAuthenticated)
                {
                    // GetUserAsync finds the account from the principal's user id claim and
                    // returns null when no stored user matches.
                    _user = await UserManager.GetUserAsync(user);
                }
            }
        }

        /// <summary>
        /// Called only through EditForm's OnValidSubmit, so the model attributes have already
        /// passed: all fields present, new password 6 to 100 characters, and confirmation equal to
        /// it.
        /// </summary>
        private async Task OnSubmit()
        {
            try
            {
                QlmPortal.LogEvent(App_name, BlobArrayReader.GetInt32(202), QlmServerUtils.QlmApp.EventType.Success, "OnSubmit", "", "Start OnSubmit");
                // Repeats the lookup so a submit can still work when OnParametersSetAsync left
                // _user null.
                if (_user == null)
                {
                    var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
                    var user = authState.User;

                    if (user != null && user.Identity != null && user.Identity.IsAuthenticated)
                    {
                        _user = await UserManager.GetUserAsync(user);
                    }
                }

                if (_user == null)
                {
                    _errorMessage = "Error: No authenticated user";
                    QlmPortal.LogEvent(App_name, BlobArrayReader.GetInt32(203), QlmServerUtils.QlmApp.EventType.Warning, "OnSubmit", "", "No User found");
                    return;
                }

                // ChangePasswordAsync must verify an old password. An account with no stored
                // password hash is stopped here with a message in the popup.
                var hasPassword = await UserManager.HasPasswordAsync(_user);
                if (!hasPassword)
                {
                    _errorMessage = "Error: User has no password";
                    QlmPortal.LogEvent(App_name, BlobArrayReader.GetInt32(204), QlmServerUtils.QlmApp.EventType.Warning, "OnSubmit", "", "No password found for: " + (_user.Email == null ? _user.UserName : _user.Email) + ".");
                    return;
                }

                // Written before the reload and the change. The outcome is logged separately
                // below.
                QlmPortal.LogEvent(App_name, BlobArrayReader.GetInt32(205), QlmServerUtils.QlmApp.EventType.Debug, "OnSubmit", "", "User changed password for: " + (_user.Email == null ? _user.UserName : _user.Email));

                // The user as stored now: the circuit kept it as first read, so after a change elsewhere the
                // current password was refused.
                await DbContext.Entry(_user).ReloadAsync();
                // Verifies the old password, runs the configured password validators and stores
                // the new hash. Rejections come back in result.Errors and are not thrown.
                var result = await UserManager.ChangePasswordAsync(_user, Input.OldPassword, Input.NewPassword);
                if (!result.Succeeded)
                {
                    // Descriptions are joined with ", ". For example, errors "A" and "B" give
                    // "Error changing password: A, B".
                    _errorMessage = $"Error changing password: {string.Join(", ", result.Errors.Select(error => error.Description))}";
                    QlmPortal.LogEvent(App_name, BlobArrayReader.GetInt32(206), QlmServerUtils.QlmApp.EventType.Error, "OnSubmit", "", "Fail - User changed password for: " + (_user.Email == null ? _user.UserName : _user.Email) + ", " + _errorMessage);

                    return;
                }
                // State is cleared before the parent is told the popup is hidden. The next open
                // then starts with empty fields, no alert and masked inputs.
                Input = new ChangePasswordModel();
                _errorMessage = null;
                _oldPasswordRevealed = false;
                _passwordRevealed = false;
                _confirmPasswordRevealed = false;
                IsVisible = false;
                await IsVisibleChanged.InvokeAsync(false);

                QlmPortal.LogEvent(App_name, BlobArrayReader.GetInt32(207), QlmServerUtils.QlmApp.EventType.Success, "OnSubmit", "", "Success -  User changed password for:" + (_user.Email == null ? _user.UserName : _user.Email));
                await OnSuccess.InvokeAsync(QlmChangePasswordResources.GetString("ChangePasswordStatusResource1.Text"));
            }
            catch (Exception ex)
            {
                // Catches exceptions from the lookup, the reload, the user manager or the
                // callbacks. The message is both shown in the popup and passed to OnError.
                _errorMessage = "Error: " + ex.Message;
                QlmPortal.LogEvent(App_name, BlobArrayReader.GetInt32(208), QlmServerUtils.QlmApp.EventType.Error, "OnSubmit", "", "Fail - Error: " + ex.Message);
                await OnError.InvokeAsync(_errorMessage);
            }
        }

        /// <summary>
        /// Bound to the Cancel button's Click, not to form submit, so validation does not block
        /// closing with empty or invalid fields.
        /// </summary>
        private async Task OnCancel()
        {
            // Email is preferred, then UserName, and "unknown user" when _user was never resolved.
            QlmPortal.LogEvent(App_name, BlobArrayReader.GetInt32(195), QlmServerUtils.QlmApp.EventType.Success, "OnCancel", "", "Success - User cancelled password change for: " + (_user?.Email ?? _user?.UserName ?? "unknown user"));
            _errorMessage = null;
            Input = new ChangePasswordModel();
            _oldPasswordRevealed = false;
            _passwordRevealed = false;
            _confirmPasswordRevealed = false;
            IsVisible = false;
            await IsVisibleChanged.InvokeAsync(false);
        }

        /// <summary>
        /// Wired to DxPopup's Closed event. It leaves IsVisible alone, because the VisibleChanged
        /// callback in BuildRenderTree keeps the local copy in step.
        /// </summary>
        private async Task OnPopupClosed()
        {
            QlmPortal.LogEvent(App_name, BlobArrayReader.GetInt32(201), QlmServerUtils.QlmApp.EventType.Success, "OnPopupClosed", "", "Password change popup closed for: " + (_user?.Email ?? _user?.UserName ?? "unknown user"));
            _errorMessage = null;
            Input = new ChangePasswordModel();
            _oldPasswordRevealed = false;
            _passwordRevealed = false;
            _confirmPasswordRevealed = false;
            await IsVisibleChanged.InvokeAsync(false);
        }

        /// <summary>
        /// Sequence numbers are literals and must stay the same between renders for the diff to
        /// match frames. They only need to be ordered within one builder region, which is why
        /// RenderPasswordInput can start again at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxPopup>(0);
            builder.AddComponentParameter(1, "HeaderText", QlmPortalResources.GetString("changePasswordMenuItem.Text"));
            builder.AddComponentParameter(2, "Width", "500px");
            builder.AddComponentParameter(3, "CloseOnEscape", true);
            builder.AddComponentParameter(4, "ShowCloseButton", true);
            builder.AddComponentParameter(5, "AllowDrag", true);
            builder.AddComponentParameter(6, "Closed", EventCallback.Factory.Create<PopupClosedEventArgs>(this, OnPopupClosed));
            builder.AddComponentParameter(7, "BodyCssClass", "change-password-popup-body");
            builder.AddComponentParameter(8, "Visible", IsVisible);
            // Updates only the local field when the popup changes its own visibility, for example
            // through the close button or Escape. The parent hears of the close through
            // OnPopupClosed.
            builder.AddComponentParameter(9, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
            // The popup element info is ignored. RenderBody is a method group that reads the
            // current fields on each render, so error and input changes show up without rebuilding
            // the popup.
            builder.AddAttribute(10, "BodyContentTemplate", (RenderFragment<IPopupElementInfo>)(_ => RenderBody));
            builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "change-password-content");
            builder.AddAttribute(13, "style", "padding: 20px;");
            if (!string.IsNullOrEmpty(_errorMessage))
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "alert alert-danger");
                builder.AddAttribute(16, "style", "margin-bottom: 15px;");
                builder.AddContent(17, _errorMessage);
                builder.CloseElement();
            }
            // The EditContext argument of OnValidSubmit is dropped, because OnSubmit takes no
            // parameters and reads Input directly.
            builder.OpenComponent<EditForm>(18);
            builder.AddComponentParameter(19, "Model", Input);
            builder.AddComponentParameter(20, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSubmit));
            builder.AddAttribute(21, "ChildContent", (RenderFragment<EditContext>)(_ => RenderForm));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderForm(RenderTreeBuilder builder)
        {
            // Links the data-annotation attributes of ChangePasswordModel to the EditContext. It
            // has to sit inside the EditForm's child content to find that context.
            builder.OpenComponent<DataAnnotationsValidator>(22);
            builder.CloseComponent();

            builder.OpenComponent<DxFormLayout>(24);
            builder.AddComponentParameter(25, "CaptionPosition", CaptionPosition.Vertical);
            builder.AddAttribute(26, "ChildContent", (RenderFragment)RenderFormItems);
            builder.CloseComponent();

            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", "change-password-buttons");
            builder.AddAttribute(98, "style", "display: flex; gap: 10px; justify-content: center; margin-top: 20px; border-top: 1px solid rgba(255,255,255,0.06); padding-top: 15px;");

            builder.OpenComponent<DxButton>(99);
            builder.AddComponentParameter(100, "Text", QlmChangePasswordResources.GetString("ChangePasswordPushButtonResource1.Text"));
            builder.AddComponentParameter(101, "RenderStyle", ButtonRenderStyle.Primary);
            // Submits the enclosing EditForm, which runs validation and then OnValidSubmit. No
            // Click handler is needed.
            builder.AddComponentParameter(102, "SubmitFormOnClick", true);
            builder.AddComponentParameter(103, "CssClass", "change-password-ok-btn");
            builder.AddComponentParameter(104, "style", "min-width: 80px;");
            builder.CloseComponent();

            builder.OpenComponent<DxButton>(106);
            builder.AddComponentParameter(107, "Text", QlmChangePasswordResources.GetString("CancelPushButtonResource1.Text"));
            builder.AddComponentParameter(108, "RenderStyle", ButtonRenderStyle.Secondary);
            builder.AddComponentParameter(109, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
            builder.AddComponentParameter(110, "CssClass", "change-password-cancel-btn");
            builder.AddComponentParameter(111, "style", "min-width: 80px;");
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxFormLayoutItem>(27);
            builder.AddComponentParameter(28, "Caption", QlmChangePasswordResources.GetString("CurrentPasswordLabelResource1.Text"));
            builder.AddComponentParameter(29, "ColSpanMd", 12);
            builder.AddComponentParameter(30, "BeginRow", true);
            // Each template passes the field's reveal flag, its current value, a setter, and an
            // expression that ValidationMessage uses to find that field's messages. The setter and
            // the expression read Input when they run, so after Input is replaced they act on the
            // new model.
            builder.AddAttribute(31, "Template", (RenderFragment<object>)(_ => item => RenderPasswordInput(item, _oldPasswordRevealed, Input.OldPassword, value => Input.OldPassword = value, () => Input.OldPassword)));
            builder.CloseComponent();

            builder.OpenComponent<DxFormLayoutItem>(50);
            builder.AddComponentParameter(51, "Caption", QlmChangePasswordResources.GetString("NewPasswordLabelResource1.Text"));
            builder.AddComponentParameter(52, "ColSpanMd", 12);
            builder.AddComponentParameter(53, "BeginRow", true);
            builder.AddAttribute(54, "Template", (RenderFragment<object>)(_ => item => RenderPasswordInput(item, _passwordRevealed, Input.NewPassword, value => Input.NewPassword = value, () => Input.NewPassword)));
            builder.CloseComponent();

            builder.OpenComponent<DxFormLayoutItem>(73);
            builder.AddComponentParameter(74, "Caption", QlmChangePasswordResources.GetString("ConfirmNewPasswordLabelResource1.Text"));
            builder.AddComponentParameter(75, "ColSpanMd", 12);
            builder.AddComponentParameter(76, "BeginRow", true);
            builder.AddAttribute(77, "Template", (RenderFragment<object>)(_ => item => RenderPasswordInput(item, _confirmPasswordRevealed, Input.ConfirmPassword, value => Input.ConfirmPassword = value, () => Input.ConfirmPassword)));
            builder.CloseComponent();
        }

        private void RenderPasswordInput(RenderTreeBuilder builder, bool revealed, string value, Action<string> setValue, Expression<Func<string>> field)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: flex; gap: 5px; align-items: center; position: relative;");

            // Revealed and hidden inputs use separate sequence ranges so the element is replaced when toggled
            int sequence = revealed ? 2 : 8;
            builder.OpenElement(sequence, "input");
            builder.AddAttribute(sequence + 1, "type", revealed ? "text" : "password");
            builder.AddAttribute(sequence + 2, "class", "form-control dx-textbox dx-texteditor dx-editor-outlined");
            builder.AddAttribute(sequence + 3, "style", "flex-grow: 1;");
            builder.AddAttribute(sequence + 4, "value", BindConverter.FormatValue(value));
            // The binder turns the change event's value into a string and hands it to the setter
            // lambda from RenderFormItems.
            builder.AddAttribute(sequence + 5, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            // Tells the renderer the browser can change "value" by itself, so the diff does not
            // assume the element still holds the last value it rendered.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.CloseElement();

            // Lists the EditContext messages for the field named by the expression, for example
            // "Old password is required" after submitting an empty form.
            builder.OpenComponent<ValidationMessage<string>>(14);
            builder.AddComponentParameter(15, "For", field);
            builder.CloseComponent();
        }

        /// <summary>
        /// View model for change-password form.
        /// </summary>
        private sealed class ChangePasswordModel
        {
            [Required(ErrorMessage = "Old password is required")]
            [DataType(DataType.Password)]
            public string OldPassword { get; set; } = "";

            /// <summary>
            /// StringLength fills {0} with the display name, {1} with 100 and {2} with 6. A
            /// 5-character value fails with "The NewPassword must be at least 6 and at max 100
            /// characters long."
            /// </summary>
            [Required(ErrorMessage = "New password is required")]
            [StringLength(100, ErrorMessage = "The {0} must be at least {2} and at max {1} characters long.", MinimumLength = 6)]
            [DataType(DataType.Password)]
            public string NewPassword { get; set; } = "";

            /// <summary>
            /// Required rejects the default empty string, and Compare fails unless this value
            /// equals NewPassword exactly.
            /// </summary>
            [Required(ErrorMessage = "Confirm password is required")]
            [DataType(DataType.Password)]
            [Compare("NewPassword", ErrorMessage = "The new password and confirmation password do not match.")]
            public string ConfirmPassword { get; set; } = "";
        }
    }
}
