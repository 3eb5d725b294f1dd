/*
 * Renders and handles an interactive server page where a user asks for a password reset. On
 * initialization it generates a six-character captcha, keeps the expected text in a private field,
 * and shows it as an inline SVG image; a link lets the user ask for another code. After the form
 * validates, OnValidSubmit checks the typed code and looks the user up by username, then by email.
 * It then either navigates to a security-question page, or generates an Identity reset token,
 * emails it as a link and navigates to a confirmation page. Each failure in OnValidSubmit sets an
 * error message on the form model and generates a fresh captcha, so the next attempt needs the new
 * code.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using static QlmPortalNetCore.QlmPortalApp;
using QlmPortalNetCore.Components.Account.Shared;
using QlmPortalNetCore.Components.Pages;
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Components.Account.Pages;
using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

/// <summary>
/// The [InteractiveServerRenderMode] attribute resolves to the nested attribute class below, so the
/// refresh link and form submit run as server-side event handlers. The captcha fields live only as
/// long as this component instance.
/// </summary>
[Layout(typeof(AccountLayout))]
[Route("/Account/ForgotPassword")]
[InteractiveServerRenderMode]
public class ForgotPassword : ComponentBase
{
    /// <summary>
    /// Scope attribute added to each element and also written literally inside the raw markup
    /// strings, so styles isolated to this component match both; changing it means changing every
    /// markup string too.
    /// </summary>
    private const string CssScope = "b-qw62ckk22v";

    #region Injectable properties
    [Inject]
    private UserManager<ApplicationUser> UserManager { get; set; } = default!;

    [Inject]
    private IEmailSender<ApplicationUser> EmailSender { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private IdentityRedirectManager RedirectManager { get; set; } = default!;

    [Inject]
    private IConfiguration Configuration { get; set; } = default!;

    /// <summary>
    /// Only used to hand to QlmPortal.GetLogoPath when the logo URL is rendered.
    /// </summary>
    [CascadingParameter]
    private HttpContext HttpContext { get; set; } = default!;
    #endregion

    /// <summary>
    /// Bound as the EditForm model; besides the two typed fields it carries ErrorMessage back to
    /// the render.
    /// </summary>
    private ForgotPasswordInput Input { get; set; } = new();
    /// <summary>
    /// Expected captcha text, replaced on each GenerateCaptcha call and compared case-insensitively
    /// in OnValidSubmit; while it is empty no non-blank input can match it.
    /// </summary>
    private string _captchaCode = string.Empty;
    /// <summary>
    /// Raw SVG markup rendered as a MarkupString; when empty, the image div is left out of the
    /// render.
    /// </summary>
    private string _captchaImgData = string.Empty;

    /// <summary>
    /// The first captcha is created here so it is present on the first render; failures are logged
    /// rather than thrown, so the page still renders, possibly without an image.
    /// </summary>
    protected override void OnInitialized()
    {
        try
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 90, EventType.Verbose, "Forgot Password page initialized",
                "", "ForgotPassword page has been initialized and is ready for use");
            GenerateCaptcha();
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 91, EventType.Debug, "Forgot Password page initialized",
                "", "Initial captcha generated for ForgotPassword page");
        }
        catch (Exception ex)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 82, EventType.Error, "Failed to initialize Forgot Password page",
                "", $"Error during ForgotPassword page initialization: {ex.Message}");
        }
    }

    private void GenerateCaptcha()
    {
        try
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 111, EventType.Verbose, "Generating captcha",
                "", "Generating a new captcha code");

            // A 30-character alphabet of 22 letters and the digits 2 to 9; B, I, L, O, 0 and 1 are
            // absent.
            const string chars = "ACDEFGHJKMNPQRSTUVWXYZ23456789";
            // Repeating the alphabet six times gives one pick per position, each a uniform index 0
            // to 29 from the cryptographic generator, so there are 30^6 = 729,000,000 possible
            // codes.
            _captchaCode = new string(Enumerable.Repeat(chars, 6)
                .Select(s => s[RandomNumberGenerator.GetInt32(s.Length)]).ToArray());

            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 112, EventType.Verbose, "Generating captcha",
                "", "Captcha code generated, building captcha image");

            // If building the image fails, _captchaCode already holds the new code while
            // _captchaImgData becomes empty, so the image is hidden but the check still expects
            // the new text.
            _captchaImgData = BuildCaptchaSvg(_captchaCode);
        }
        catch (Exception ex)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 113, EventType.Error, "Error generating captcha",
                "", $"Exception: {ex.Message}");
        }
    }

    /// <summary>
    /// Draws each character as its own rotated, shifted text element on a fixed 160 by 50 canvas;
    /// any exception yields an empty string instead of markup.
    /// </summary>
    private string BuildCaptchaSvg(string code)
    {
        string svg;
        try
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 114, EventType.Verbose, "Building captcha image",
                "", $"Building captcha image for a code of {(code != null ? code.Length : 0)} characters");

            var sb = new StringBuilder();
            // System.Random only jitters the look of the glyphs; the code itself was chosen in
            // GenerateCaptcha.
            var random = new Random();
            sb.Append("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"160\" height=\"50\" viewBox=\"0 0 160 50\">");
            sb.Append("<rect width=\"100%\" height=\"100%\" fill=\"whitesmoke\"/>");

            // Glyphs start at x = 12 and step 24, so six characters sit at 12, 36, 60, 84, 108 and
            // 132, all inside the 160-wide view box.
            var x = 12;
            for (var i = 0; i < code.Length; i++)
            {
                var ch = code[i];
                // Next has an exclusive upper bound, so the baseline shift is -5 to 5 (y from 27
                // to 37) and the angle -25 to 25 degrees; font size falls in [20, 26) because
                // NextDouble is below 1.
                var yOffset = random.Next(-5, 6);
                var angle = random.Next(-25, 26);
                var fontSize = 20 + random.NextDouble() * 6;
                // InvariantCulture keeps the F1 font size as 23.4 rather than 23,4 under a
                // comma-decimal culture, which SVG would not parse. The rotation centre is the
                // glyph's own anchor, so each character turns in place.
                sb.Append(CultureInfo.InvariantCulture,
                    $"<text x=\"{x}\" y=\"{32 + yOffset}\" transform=\"rotate({angle} {x} {32 + yOffset})\" font-family=\"Verdana\" font-weight=\"bold\" fill=\"#3b82f6\" font-size=\"{fontSize:F1}\">{ch}</text>");
                x += 24;
            }

            sb.Append("</svg>");

            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 115, EventType.Verbose, "Building captcha image",
                "", "Captcha image built successfully");
            svg = sb.ToString();
        }
        catch (Exception ex)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 116, EventType.Error, "Building captcha image",
                "", $"Error building captcha image: {ex.Message}");
            // An empty result makes the render skip the captcha-image div.
            svg = string.Empty;
        }
        return svg;
    }

    /// <summary>
    /// Handler for the "Show another code" link; it replaces both the expected code and the image,
    /// and the re-render after the event shows the new image. Whatever the user already typed is
    /// kept.
    /// </summary>
    private void RefreshCaptcha()
    {
        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
            "QlmForgotPassword", 33, EventType.Verbose, "Captcha refresh requested",
            "", "User requested another captcha code");
        GenerateCaptcha();
        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
            "QlmForgotPassword", 34, EventType.Verbose, "Captcha refresh requested",
            "", "A new captcha code has been generated");
    }

    /// <summary>
    /// Runs only after DataAnnotationsValidator accepts the model, so both [Required] fields hold
    /// non-blank text here. Each early exit leaves the user on this page with a message and a new
    /// captcha.
    /// </summary>
    private async Task OnValidSubmit()
    {
        // OrdinalIgnoreCase lets "ab3xyz" match "AB3XYZ"; any other difference, including extra
        // spaces, fails the check.
        if (string.IsNullOrWhiteSpace(Input.CaptchaCode) || !Input.CaptchaCode.Equals(_captchaCode, StringComparison.OrdinalIgnoreCase))
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 437, EventType.Warning, "Invalid captcha code",
                "", $"User entered incorrect captcha for username: {Input.Username}");
            Input.ErrorMessage = "Invalid captcha code. Please try again.";
            GenerateCaptcha(); // Refresh captcha
            return;
        }

        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
            "QlmForgotPassword", 165, EventType.Verbose, "Password reset requested",
            "", $"Password reset requested for username: {Input.Username}");

        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
            "QlmForgotPassword", 251, EventType.Verbose, "Looking up user by username",
            "", $"Looking up user by username: {Input.Username}");

        // The same typed text serves as username or email: the name lookup comes first, and only a
        // null result falls through to the email lookup below.
        var user = await UserManager.FindByNameAsync(Input.Username);

        if (user is null)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 252, EventType.Verbose, "Username not found, trying email lookup",
                "", $"Username '{Input.Username}' not found, trying email lookup");
            
            // Try to find user by email
            user = await UserManager.FindByEmailAsync(Input.Username);
        }

        if (user is null)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 13, EventType.Warning, "Username/Email not found",
                "", $"Neither username nor email '{Input.Username}' found in database");
            Input.ErrorMessage = "No user or email found with that information.";
            GenerateCaptcha(); // Refresh captcha
            return;
        }

        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
            "QlmForgotPassword", 38, EventType.Debug, "User found for password reset",
            "", $"User found - Username: {user.UserName}, Email: {user.Email}");
        
        // Users with both a question and an answer stored go to the security-question flow
        // instead, and no email is sent. The text is passed exactly as typed, which may be an
        // email address.
        if (!string.IsNullOrEmpty(user.SecurityQuestion) && !string.IsNullOrEmpty(user.SecurityAnswer))
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 40, EventType.Debug, "Redirecting to security question page",
                "", $"User '{Input.Username}' has security question set, redirecting");
            // Redirect to security question page instead
            NavigationManager.NavigateTo(NavigationManager.GetUriWithQueryParameters(
                "Account/VerifySecurityQuestion",
                new Dictionary<string, object?> { ["username"] = Input.Username }));
            // Returning here skips token generation entirely for the security-question path.
            return;
        }

        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
            "QlmForgotPassword", 39, EventType.Debug, "Sending password reset link",
            "", $"User '{Input.Username}' has no security question set, sending reset link");

        string code;

        try
        {
            // Any exception from token generation, link building or sending lands in the catch
            // below.
            code = await UserManager.GeneratePasswordResetTokenAsync(user);
            
            // The token is turned into UTF-8 bytes and then Base64Url text, so it fits in a query
            // string without escaping. Getting the original token back means reversing both steps.
            code = WebEncoders.Base64UrlEncode(Encoding.UTF8.GetBytes(code));

            // Joins the app's base URI with Account/ResetPassword and adds the encoded token as
            // the code query parameter, giving an absolute link usable from an email.
            var callbackUrl = NavigationManager.GetUriWithQueryParameters(
                NavigationManager.ToAbsoluteUri("Account/ResetPassword").AbsoluteUri,
                new Dictionary<string, object?> { ["code"] = code });
            // HTML-encoding turns characters such as & between query parameters into entities
            // before the link goes to the sender.
            var linkPageString = HtmlEncoder.Default.Encode(callbackUrl);

            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 28, EventType.Verbose, "Sending password reset email",
                "", $"Sending password reset email to: {user.Email}");
            
            await EmailSender.SendPasswordResetLinkAsync(user, user.Email, linkPageString);
            
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 29, EventType.Debug, "Password reset email sent successfully",
                "", $"Password reset email has been sent to: {user.Email}");

            // Redirect to reset link sent confirmation page
            NavigationManager.NavigateTo("Account/ForgotPasswordConfirmation");
        }
        catch (Exception ex)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(
                "QlmForgotPassword", 37, EventType.Error, "Error sending password reset email",
                "", $"Error sending password reset email: {ex.Message}");
            // Any failure gives the same generic message, and a new captcha is required before the
            // next attempt.
            Input.ErrorMessage = "Unable to send password reset email. Please try again later.";
            GenerateCaptcha(); // Refresh captcha
            return;
        }
    }
    /// <summary>
    /// Delegates to QlmPortal.GetLogoPath with the cascaded HttpContext and configuration.
    /// </summary>
    private string GetLogoPath()
    {
        return QlmPortal.GetLogoPath(HttpContext, Configuration);
    }

    /// <summary>
    /// TextChanged callback for the username box; together with the Text parameter it gives two-way
    /// binding to Input.
    /// </summary>
    private void SetUsername(string value)
    {
        Input.Username = value;
    }

    /// <summary>
    /// TextChanged callback for the captcha box, binding typed text into Input.CaptchaCode the same
    /// way.
    /// </summary>
    private void SetCaptchaCode(string value)
    {
        Input.CaptchaCode = value;
    }

    /// <summary>
    /// Hand-written render tree. Sequence numbers are fixed constants that Blazor uses to diff
    /// renders, so they must stay unique and unchanged between renders, including in conditional
    /// branches.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "Forgot your password?");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "login-page");
        builder.AddAttribute(6, CssScope);
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "login-card");
        builder.AddAttribute(9, CssScope);
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "login-header");
        builder.AddAttribute(12, CssScope);
        builder.OpenElement(13, "img");
        builder.AddAttribute(14, "src", GetLogoPath());
        builder.AddAttribute(15, "alt", "QLM");
        builder.AddAttribute(16, "class", "login-logo");
        builder.AddAttribute(17, CssScope);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(18, "\n        ");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "forgot-body");
        builder.AddAttribute(21, CssScope);
        builder.AddMarkupContent(22, "<div class=\"instruction-text\" b-qw62ckk22v>\n                Please enter your username and code below. We will send you a new password by email.\n            </div>");
        // The error div appears only while a message is set. The message stays until a later
        // failure replaces it or the page navigates away.
        if (!string.IsNullOrEmpty(Input.ErrorMessage))
        {
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "error-message");
            builder.AddAttribute(25, CssScope);
            builder.AddContent(26, Input.ErrorMessage);
            builder.CloseElement();
        }
        // EditForm uses Input as its model and the named form "forgot-password", and calls
        // OnValidSubmit only after validation passes.
        builder.OpenComponent<EditForm>(27);
        builder.AddComponentParameter(28, "Model", Input);
        builder.AddComponentParameter(29, "FormName", "forgot-password");
        builder.AddComponentParameter(30, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
        builder.AddComponentParameter(31, "method", "post");
        // The validator comes first inside the form so the [Required] rules on Input are checked
        // on submit.
        builder.AddAttribute(32, "ChildContent", (RenderFragment<EditContext>)(editContext => formBuilder =>
        {
            formBuilder.OpenComponent<DataAnnotationsValidator>(33);
            formBuilder.CloseComponent();
            formBuilder.AddMarkupContent(34, "\n                \n                ");
            formBuilder.OpenElement(35, "div");
            formBuilder.AddAttribute(36, "class", "form-group");
            formBuilder.AddAttribute(37, CssScope);
            formBuilder.AddMarkupContent(38, "<label class=\"form-label\" b-qw62ckk22v>Username:</label>\n                    ");
            formBuilder.OpenComponent<DevExpress.Blazor.DxTextBox>(39);
            formBuilder.AddComponentParameter(40, "name", "Input.Username");
            formBuilder.AddComponentParameter(41, "CssClass", "forgot-input");
            formBuilder.AddComponentParameter(42, "Text", Input.Username);
            formBuilder.AddComponentParameter(43, "TextChanged", EventCallback.Factory.Create<string>(this, SetUsername));
            // TextExpression identifies the bound field, so validation can tie messages and state
            // to Input.Username.
            formBuilder.AddComponentParameter(44, "TextExpression", (Expression<Func<string>>)(() => Input.Username));
            formBuilder.CloseComponent();
            formBuilder.CloseElement();
            formBuilder.AddMarkupContent(45, "\n\n                ");
            formBuilder.OpenElement(46, "div");
            formBuilder.AddAttribute(47, "class", "form-group");
            formBuilder.AddAttribute(48, CssScope);
            formBuilder.AddMarkupContent(49, "<label class=\"form-label\" b-qw62ckk22v>Type the code shown:</label>\n                    ");
            formBuilder.OpenElement(50, "div");
            formBuilder.AddAttribute(51, "class", "captcha-container");
            formBuilder.AddAttribute(52, CssScope);
            formBuilder.OpenElement(53, "div");
            formBuilder.AddAttribute(54, "class", "captcha-input-wrapper");
            formBuilder.AddAttribute(55, CssScope);
            formBuilder.OpenComponent<DevExpress.Blazor.DxTextBox>(56);
            formBuilder.AddComponentParameter(57, "name", "Input.CaptchaCode");
            formBuilder.AddComponentParameter(58, "CssClass", "forgot-input");
            formBuilder.AddComponentParameter(59, "Text", Input.CaptchaCode);
            formBuilder.AddComponentParameter(60, "TextChanged", EventCallback.Factory.Create<string>(this, SetCaptchaCode));
            formBuilder.AddComponentParameter(61, "TextExpression", (Expression<Func<string>>)(() => Input.CaptchaCode));
            formBuilder.CloseComponent();
            formBuilder.CloseElement();
            // The image is inserted as raw markup; its content is built only from the fixed
            // alphabet and numeric attributes produced in BuildCaptchaSvg.
            if (!string.IsNullOrEmpty(_captchaImgData))
            {
                formBuilder.OpenElement(62, "div");
                formBuilder.AddAttribute(63, "class", "captcha-image");
                formBuilder.AddAttribute(64, CssScope);
                formBuilder.AddContent(65, (MarkupString)_captchaImgData);
                formBuilder.CloseElement();
            }
            formBuilder.CloseElement();
            formBuilder.CloseElement();
            formBuilder.AddMarkupContent(66, "\n\n                ");
            formBuilder.OpenElement(67, "div");
            formBuilder.AddAttribute(68, "class", "captcha-refresh");
            formBuilder.AddAttribute(69, CssScope);
            formBuilder.AddMarkupContent(70, "<svg class=\"captcha-refresh-icon\" viewBox=\"0 0 16 16\" fill=\"currentColor\" b-qw62ckk22v><path d=\"M8 3a5 5 0 1 0 4.546 2.914.5.5 0 0 1 .908-.417A6 6 0 1 1 8 2v1z\" b-qw62ckk22v></path>\n                        <path d=\"M8 4.466V.534a.25.25 0 0 1 .41-.192l2.36 1.966c.12.1.12.284 0 .384L8.41 4.658A.25.25 0 0 1 8 4.466z\" b-qw62ckk22v></path></svg>\n                    ");
            formBuilder.OpenElement(71, "a");
            formBuilder.AddAttribute(72, "class", "captcha-refresh-link");
            // The click calls RefreshCaptcha, and preventDefault stops the anchor from acting as a
            // link, so only the captcha changes.
            formBuilder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshCaptcha));
            formBuilder.AddEventPreventDefaultAttribute(74, "onclick", true);
            formBuilder.AddAttribute(75, CssScope);
            formBuilder.AddContent(76, "Show another code");
            formBuilder.CloseElement();
            formBuilder.CloseElement();
            formBuilder.AddMarkupContent(77, "\n\n                ");
            formBuilder.OpenComponent<DevExpress.Blazor.DxButton>(78);
            formBuilder.AddComponentParameter(79, "CssClass", "send-button");
            // SubmitFormOnClick makes the button submit the surrounding EditForm, which runs
            // validation and then OnValidSubmit.
            formBuilder.AddComponentParameter(80, "SubmitFormOnClick", true);
            formBuilder.AddComponentParameter(81, "Text", "Send Mail");
            formBuilder.AddComponentParameter(82, "RenderStyle", DevExpress.Blazor.ButtonRenderStyle.Primary);
            formBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(83, "\n\n            ");
        builder.AddMarkupContent(84, "<div class=\"back-link\" b-qw62ckk22v><a href=\"Account/Login\" b-qw62ckk22v>Back to Login</a></div>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Form model; only Username and CaptchaCode are validated, while ErrorMessage is set by code
    /// and displayed above the form.
    /// </summary>
    private sealed class ForgotPasswordInput
    {
        [Required]
        public string Username { get; set; } = "";

        [Required]
        public string CaptchaCode { get; set; } = "";

        public string? ErrorMessage { get; set; }
    }

    /// <summary>
    /// Backs the [InteractiveServerRenderMode] attribute on the page by returning
    /// RenderMode.InteractiveServer.
    /// </summary>
    private sealed class InteractiveServerRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
    }
}
