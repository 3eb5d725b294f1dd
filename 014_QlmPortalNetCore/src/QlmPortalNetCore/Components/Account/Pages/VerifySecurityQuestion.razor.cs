/*
 * Lets a person who gives a user name or email answer their stored security question and, on a
 * correct answer, emails them a password reset link. OnInitializedAsync resolves the user from the
 * query string, keeps it in the user field and shows the question. VerifyAnswerAsync runs on a
 * valid form submit. It reloads that user, refuses locked-out accounts and checks the answer
 * against one of two hash formats. A wrong answer counts as a failed access; a right one leads to
 * a reset token link, which SendPasswordToEmail fills into the template from GetEmailTemplate and
 * sends using the portal's mail settings. BuildRenderTree draws the card and swaps the form for a
 * success banner once the email has gone out.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using QlmPortalNetCore.Components.Account.Shared;
using QlmPortalNetCore.Components.Pages;
using QlmServerHelper;
using QlmServerHelper.Data;
using QlmServerUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Account.Pages;
using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

/// <summary>
/// The nested attribute makes the page run interactively on the server, so the fields keep their
/// values between the first load and the form submit within one circuit.
/// </summary>
[Layout(typeof(AccountLayout))]
[Route("/Account/VerifySecurityQuestion")]
[VerifySecurityQuestion.InteractiveServerRenderMode]
public class VerifySecurityQuestion : ComponentBase
{
    /// <summary>
    /// Added as a value-less attribute on every element this page renders, so the page's scoped
    /// styles match them; it has to stay equal to the scope those styles target.
    /// </summary>
    private const string CssScope = "b-qdw2vl3459";

    private IdentityRedirectManager redirectManager;
    private QlmPortalApp portalApp;
    private string username;
    private bool success;
    private string securityQuestion;
    private string errorMessage;
    private bool showSuccessMessage;
    /// <summary>
    /// Set by OnInitializedAsync and reused by VerifyAnswerAsync; stays null when initialization
    /// redirected away, which VerifyAnswerAsync checks before anything else.
    /// </summary>
    private ApplicationUser user;
    private const string PageName = "VerifySecurityQuestion";

    [Inject]
    private UserManager<ApplicationUser> UserManager { get; set; }

    // The circuit's context, which keeps the user read when the page opened (the store's own).
    [Inject]
    private ApplicationDbContext DbContext { get; set; }

    [Inject]
    private IEmailSender<ApplicationUser> EmailSender { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IdentityRedirectManager RedirectManager { get => redirectManager; set => redirectManager = value; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    [Inject]
    private IHttpContextAccessor HttpContextAccessor { get; set; }

    [Inject]
    private IWebHostEnvironment WebHostEnvironment { get; set; }

    [Inject]
    private QlmPortalApp PortalApp { get => portalApp; set => portalApp = value; }

    private QlmPortalApp GetPortalApp()
    {
        return PortalApp;
    }

    /// <summary>
    /// Taken from the query string; it may hold a user name or an email address, since
    /// OnInitializedAsync tries both lookups.
    /// </summary>
    [SupplyParameterFromQuery]
    private string Username { get => username; set => username = value; }

    /// <summary>
    /// True in the address VerifyAnswerAsync navigates to after a sent email; OnInitializedAsync
    /// turns it into the success banner.
    /// </summary>
    [SupplyParameterFromQuery]
    private bool Success { get => success; set => success = value; }

    /// <summary>
    /// Bound from the posted form named verify-security; the text box's name Input.Answer matches
    /// this property, so a posted answer lands in Input.Answer.
    /// </summary>
    [SupplyParameterFromForm]
    private InputModel Input { get => input; set => input = value; }

    private string SecurityQuestion { get => securityQuestion; set => securityQuestion = value; }
    
    private string ErrorMessage { get => errorMessage; set => errorMessage = value; }
    
    public VerifySecurityQuestion()
    {

    }

    private bool ShowSuccessMessage { get => showSuccessMessage; set => showSuccessMessage = value; }

    /// <summary>
    /// Starts non-null so the EditForm has a model on its first render.
    /// </summary>
    private InputModel input = new InputModel();

    protected override async Task OnInitializedAsync()
    {
        // Without a name there is nothing to look up, so the visit is logged and redirected,
        // returning before any lookup.
        if (string.IsNullOrEmpty(Username))
        {
            QlmPortal.LogEvent(ResourceStrings.GetString(87392), BlobArrayReader.GetInt32(641), QlmPortalApp.EventType.Warning, ResourceStrings.GetString(85063), "", ResourceStrings.GetString(85422));
            RedirectManager.RedirectTo(ResourceStrings.GetString(82703));
            return;
        }

        QlmPortal.LogEvent(ResourceStrings.GetString(87392), BlobArrayReader.GetInt32(50), QlmPortalApp.EventType.Debug, ResourceStrings.GetString(85063), "", $"Loading security question for user: {Username}");

        // Find user by username
        user = await UserManager.FindByNameAsync(Username);
        // The email lookup is the fallback, so either a user name or an email reaches the account;
        // a name match is used when both could match.
        if (user == null)
        {
            user = await UserManager.FindByEmailAsync(Username);
        }

        // A missing user and a user without a question are handled alike, so the page never shows
        // an empty question.
        if (user == null || string.IsNullOrEmpty(user.SecurityQuestion))
        {
            QlmPortal.LogEvent(ResourceStrings.GetString(87392), BlobArrayReader.GetInt32(640), QlmPortalApp.EventType.Warning, ResourceStrings.GetString(85063), "", $"User not found or no security question: {Username}");
            RedirectManager.RedirectTo(ResourceStrings.GetString(96894));
            return;
        }

        SecurityQuestion = user.SecurityQuestion;
        
        QlmPortal.LogEvent(ResourceStrings.GetString(87392), BlobArrayReader.GetInt32(658), QlmPortalApp.EventType.Information, ResourceStrings.GetString(85063), "", $"Loaded security question for user: {Username}");
        
        // Only reached once the user and question are loaded, so the banner appears above that
        // user's details.
        if (Success)
        {
            ShowSuccessMessage = true;
        }
    }
    
    private async Task VerifyAnswerAsync()
    {
        // user is null when OnInitializedAsync redirected before finding one, leaving nothing to
        // check.
        if (user == null)
        {
            QlmPortal.LogEvent(ResourceStrings.GetString(93554), BlobArrayReader.GetInt32(55), QlmPortalApp.EventType.Warning, ResourceStrings.GetString(93900), "", ResourceStrings.GetString(90275));
            RedirectManager.RedirectTo(ResourceStrings.GetString(90263));
            return;
        }

        QlmPortal.LogEvent(ResourceStrings.GetString(93554), BlobArrayReader.GetInt32(56), QlmPortalApp.EventType.Debug, ResourceStrings.GetString(93900), "", ResourceStrings.GetString(90350) + Username);

        // The user as stored now: the circuit kept it as read when the page opened, so a lockout set
        // since let the right answer through and wrong answers went uncounted.
        await DbContext.Entry(user).ReloadAsync();
        // A locked-out account gets no answer check at all: a right answer does not pass and a
        // wrong one is not counted again.
        if (await UserManager.IsLockedOutAsync(user))
        {
            ErrorMessage = "Too many failed attempts. Please try again later.";
            QlmPortal.LogEvent(ResourceStrings.GetString(93554), BlobArrayReader.GetInt32(57), QlmPortalApp.EventType.Warning, ResourceStrings.GetString(93900), "", $"Account locked out, security answer not checked for user: {Username}");
            return;
        }

        // Check security answer
        var answerValid = false;
        // Empty input or no stored answer leaves answerValid false, which takes the failure path
        // below and counts an access failure.
        if (!string.IsNullOrWhiteSpace(Input.Answer) && !string.IsNullOrEmpty(user.SecurityAnswer))
        {
            var answer = Input.Answer.Trim();
            // The answers' test (the passwords' one took an old membership answer for Identity's hash, whose check threw).
            if (!QlmServerUtils.MembershipPasswordHasher<ApplicationUser>.IsHashedSecurityAnswer(user.SecurityAnswer))
            {
                // The candidate is trimmed and lowercased before the Identity hash check, so '
                // Paris ' is compared as 'paris'; it matches only if the stored hash was made from
                // lowercased text.
                var verification = UserManager.PasswordHasher.VerifyHashedPassword(user, user.SecurityAnswer, answer.ToLowerInvariant());
                // SuccessRehashNeeded still means the answer matched, so it is accepted; no rehash
                // is stored here.
                answerValid = verification == PasswordVerificationResult.Success || verification == PasswordVerificationResult.SuccessRehashNeeded;
            }
            else
            {
                // Membership-format answers get the trimmed text without lowercasing; any case
                // handling is up to VerifySecurityAnswer.
                answerValid = QlmServerUtils.MembershipPasswordHasher<ApplicationUser>.VerifySecurityAnswer(user.SecurityAnswer, answer);
            }
        }

        // AccessFailedAsync raises the failure count and, when lockout is enabled and the count
        // reaches the configured maximum, locks the account, which the check above enforces on the
        // next submit.
        if (!answerValid)
        {
            await UserManager.AccessFailedAsync(user);
            ErrorMessage = "Security answer is incorrect. Please try again.";
            QlmPortal.LogEvent(ResourceStrings.GetString(93554), BlobArrayReader.GetInt32(57), QlmPortalApp.EventType.Warning, ResourceStrings.GetString(93900), "", $"Incorrect security answer for user: {Username}");
            return;
        }

        QlmPortal.LogEvent(ResourceStrings.GetString(93554), BlobArrayReader.GetInt32(51), QlmPortalApp.EventType.Information, ResourceStrings.GetString(93900), "", $"Security answer verified successfully for user: {Username}");

        // Clears the failure count after a right answer, so earlier misses don't carry over toward
        // a later lockout.
        await UserManager.ResetAccessFailedCountAsync(user);
        
        // A failure in token creation or sending lands in the catch, so ShowSuccessMessage is set
        // only after the email went out.
        try
        {
            // The token is Base64Url-encoded from its UTF-8 bytes so it travels as URL-safe
            // characters; the link carries it as code together with the user's email.
            QlmPortal.LogEvent(ResourceStrings.GetString(93554), BlobArrayReader.GetInt32(52), QlmPortalApp.EventType.Debug, ResourceStrings.GetString(93900), "", $"Generating password reset token for user: {Username}");
        
            // Generate password reset token
            var code = await UserManager.GeneratePasswordResetTokenAsync(user);

            // Encode token for URL
            code = WebEncoders.Base64UrlEncode(Encoding.UTF8.GetBytes(code));

            // Create reset link
            var resetLink = NavigationManager.GetUriWithQueryParameters(
                NavigationManager.ToAbsoluteUri("Account/ResetPassword").AbsoluteUri, 
                new Dictionary<string, object?> { ["code"] = code, ["email"] = user.Email });

            QlmPortal.LogEvent(ResourceStrings.GetString(93554), BlobArrayReader.GetInt32(54), QlmPortalApp.EventType.Debug, ResourceStrings.GetString(93900), "", ResourceStrings.GetString(171799) + user.Email);

            // Send email
            SendPasswordToEmail(user.Email, resetLink);

            QlmPortal.LogEvent(ResourceStrings.GetString(93554), BlobArrayReader.GetInt32(702), QlmPortalApp.EventType.Information, ResourceStrings.GetString(93900), "", $"{ResourceStrings.GetString(170227)}{Username}{ResourceStrings.GetString(170090)}{user.Email}{ResourceStrings.GetString(171465)}");

            // Set success message and stay on same page
            ShowSuccessMessage = true;

            // Clear error message
            ErrorMessage = null;
        }
        catch (Exception ex)
        {
            // Only the log gets the exception text; the user sees a generic message.
            // ShowSuccessMessage is not set, so the form stays for another try.
            QlmPortal.LogEvent(ResourceStrings.GetString(93554), BlobArrayReader.GetInt32(656), QlmPortalApp.EventType.Error, ResourceStrings.GetString(93900), "", $"Error sending password to email for user {Username}: {ex.Message}");
            ErrorMessage = "An error occurred while sending the password to your email. Please try again later.";
        }

        // If success message is being shown, reload the page in its success state
        if (ShowSuccessMessage)
        {
            // Points at this page with success=true and the escaped name (for example 'a b'
            // becomes 'a%20b'), so loading that address again shows the success state through
            // OnInitializedAsync; forceLoad false keeps it a client-side navigation.
            NavigationManager.NavigateTo($"Account/VerifySecurityQuestion?success=true&username={Uri.EscapeDataString(Username)}{ResourceStrings.GetString(168061)}", forceLoad: false);
        }
    }

    /// <summary>
    /// Reads the logo address from configuration, using a default when the key is absent or reading
    /// throws; BuildRenderTree calls it on each render, so its log lines repeat per render.
    /// </summary>
    private string GetLogoUrl()
    {
        string logoUrl = default;
        try
        {
            QlmPortal.LogEvent(ResourceStrings.GetString(84482), BlobArrayReader.GetInt32(1093), QlmPortalApp.EventType.Debug, ResourceStrings.GetString(84788), "", ResourceStrings.GetString(82550));

            logoUrl = Configuration[ResourceStrings.GetString(82523)] ?? ResourceStrings.GetString(82875);

            QlmPortal.LogEvent(ResourceStrings.GetString(84482), BlobArrayReader.GetInt32(661), QlmPortalApp.EventType.Debug, ResourceStrings.GetString(84788), "", ResourceStrings.GetString(82929) + logoUrl);
        }
        catch (Exception ex)
        {
            QlmPortal.LogEvent(ResourceStrings.GetString(84482), BlobArrayReader.GetInt32(145), QlmPortalApp.EventType.Warning, ResourceStrings.GetString(84788), "", ResourceStrings.GetString(96626) + ex.Message);
            logoUrl = ResourceStrings.GetString(82875);
        }

        return logoUrl;
    }

    /// <summary>
    /// Sends the reset link to toEmail with the sender address and settings from the portal's
    /// server properties; any failure, a false send result included, is logged and rethrown so
    /// VerifyAnswerAsync's catch reports it.
    /// </summary>
    private void SendPasswordToEmail(string toEmail, string resetLink)
    {
        try
        {
            QlmPortal.LogEvent(ResourceStrings.GetString(94623), BlobArrayReader.GetInt32(58), QlmPortalApp.EventType.Information, ResourceStrings.GetString(94656), "", "Starting SendPasswordToEmail");

            // A new data context on the portal's connection string is created on each call, for
            // the mail utilities.
            QlmContext context = new(GetPortalApp().connectionString);
            QlmSendMailUtils mailUtils = new(context);
            var serverProperties = GetPortalApp().spMgr;
            HttpContext httpContext = HttpContextAccessor?.HttpContext;

            var mailFrom = serverProperties.GetServerPropertyNow(httpContext, ResourceStrings.GetString(93476), ResourceStrings.GetString(93487), ResourceStrings.GetString(93509));
            QlmPortal.LogEvent(ResourceStrings.GetString(94623), BlobArrayReader.GetInt32(59), QlmPortalApp.EventType.Debug, ResourceStrings.GetString(94656), "", $"Mail from: {mailFrom}");

            // Create email template
            var body = GetEmailTemplate();
            // The link markup replaces two placeholders in the template; the second gets a prefix
            // in front of the same link.
            var link = $"<a href='{resetLink}{ResourceStrings.GetString(93621)}";
            body = body.Replace(ResourceStrings.GetString(91450), link);
            body = body.Replace(ResourceStrings.GetString(93597), ResourceStrings.GetString(93690) + link);

            // A body that doesn't contain the marker string, compared ignoring case, is wrapped in
            // html and body tags.
            if (!body.Contains(ResourceStrings.GetString(91443), StringComparison.OrdinalIgnoreCase))
            {
                body = $"<html><body>{body}</body></html>";
            }

            var sendResult = mailUtils.SendMail(serverProperties, httpContext, 
                "",
                "", 
                toEmail, 
                string.Empty, 
                string.Empty,
                mailFrom, 
                body, 
                null);

            // A false result becomes an exception carrying the sender's error text; it is logged
            // here and again by the catch below before being rethrown.
            if (!sendResult.result)
            {
                QlmPortal.LogEvent(ResourceStrings.GetString(94623), BlobArrayReader.GetInt32(637), QlmPortalApp.EventType.Error, ResourceStrings.GetString(94656), "", ResourceStrings.GetString(91464) + sendResult.errorMessage);
                throw new Exception(sendResult.errorMessage);
            }

            QlmPortal.LogEvent(ResourceStrings.GetString(94623), BlobArrayReader.GetInt32(639), QlmPortalApp.EventType.Information, ResourceStrings.GetString(94656), "", "Email sent successfully");
        }
        catch (Exception ex)
        {
            QlmPortal.LogEvent(ResourceStrings.GetString(94623), BlobArrayReader.GetInt32(672), QlmPortalApp.EventType.Error, ResourceStrings.GetString(94656), "", ex.Message);
            throw;
        }
    }

    /// <summary>
    /// Returns the text of a template file in a folder under the content root. A null host
    /// environment, a missing file or a read error all return the built-in template instead; only
    /// the missing-file and error cases write a log entry.
    /// </summary>
    private string GetEmailTemplate()
    {
        try
        {
            if (WebHostEnvironment != null)
            {
                string templatePath = System.IO.Path.Combine(WebHostEnvironment.ContentRootPath, ResourceStrings.GetString(92144), ResourceStrings.GetString(91926));

                if (System.IO.File.Exists(templatePath))
                {
                    return System.IO.File.ReadAllText(templatePath);
                }

                QlmPortal.LogEvent(ResourceStrings.GetString(168296), BlobArrayReader.GetInt32(60), QlmPortalApp.EventType.Warning, ResourceStrings.GetString(168259), "", $"Email template file not found at: {templatePath}, using fallback template");
            }
        }
        catch (Exception ex)
        {
            QlmPortal.LogEvent(ResourceStrings.GetString(168296), BlobArrayReader.GetInt32(61), QlmPortalApp.EventType.Error, ResourceStrings.GetString(168259), "", $"Error reading email template file: {ex.Message}");
        }

        // Fallback template if file doesn't exist or error occurs
        return ResourceStrings.GetString(165977);
    }

    /// <summary>
    /// The sequence numbers are literals that stay fixed across renders so the renderer can match
    /// frames; a new element needs numbers not used elsewhere here, including inside the
    /// conditional blocks.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Identity Confirmation")));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "security-page");
        builder.AddAttribute(5, CssScope);

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "security-card");
        builder.AddAttribute(8, CssScope);

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "security-header");
        builder.AddAttribute(11, CssScope);
        builder.OpenElement(12, "img");
        builder.AddAttribute(13, "src", GetLogoUrl());
        builder.AddAttribute(14, "alt", "QLM");
        builder.AddAttribute(15, "class", "security-logo");
        builder.AddAttribute(16, CssScope);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "security-body");
        builder.AddAttribute(19, CssScope);
        builder.AddMarkupContent(20, $"<h2 class=\"security-title\" {CssScope}>Identity Confirmation</h2>");
        builder.AddMarkupContent(21, $"<p class=\"security-subtitle\" {CssScope}>Answer the following question to receive your password.</p>");

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "security-info");
        builder.AddAttribute(24, CssScope);

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "info-row");
        builder.AddAttribute(27, CssScope);
        builder.AddMarkupContent(28, $"<span class=\"info-label\" {CssScope}>User Name:</span>");
        builder.OpenElement(29, "span");
        builder.AddAttribute(30, "class", "info-value");
        builder.AddAttribute(31, CssScope);
        builder.AddContent(32, Username);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "info-row");
        builder.AddAttribute(35, CssScope);
        builder.AddMarkupContent(36, $"<span class=\"info-label\" {CssScope}>Question:</span>");
        builder.OpenElement(37, "span");
        builder.AddAttribute(38, "class", "info-value");
        builder.AddAttribute(39, CssScope);
        builder.AddContent(40, SecurityQuestion);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        // Once a reset email went out, this banner replaces the form below, so the answer can't be
        // sent again from this render.
        if (ShowSuccessMessage)
        {
            builder.AddMarkupContent(41, $"<div class=\"success-message\" {CssScope}>Your password has been sent to your email address.</div>");
        }

        if (!string.IsNullOrEmpty(ErrorMessage))
        {
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "error-message");
            builder.AddAttribute(44, CssScope);
            builder.AddContent(45, ErrorMessage);
            builder.CloseElement();
        }

        if (!ShowSuccessMessage)
        {
            // OnValidSubmit runs VerifyAnswerAsync only after the data-annotation validator
            // accepts the model, so the Required rule on Answer stops empty submissions before
            // they reach it.
            builder.OpenComponent<EditForm>(46);
            builder.AddComponentParameter(47, "Model", Input);
            builder.AddComponentParameter(48, "FormName", "verify-security");
            builder.AddComponentParameter(49, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, VerifyAnswerAsync));
            builder.AddAttribute(50, "ChildContent", (RenderFragment<EditContext>)(editContext => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(51);
                form.CloseComponent();

                form.OpenElement(52, "div");
                form.AddAttribute(53, "class", "form-group");
                form.AddAttribute(54, CssScope);
                form.AddMarkupContent(55, $"<label class=\"form-label\" {CssScope}>Answer:</label>");
                form.OpenComponent<DxTextBox>(56);
                // The name lets a plain form post fill Input.Answer; Text and TextChanged keep
                // Input.Answer in step with the box, and TextExpression tells validation which
                // field this is.
                form.AddComponentParameter(57, "name", "Input.Answer");
                form.AddComponentParameter(58, "CssClass", "security-input");
                form.AddComponentParameter(59, "Text", Input.Answer);
                form.AddComponentParameter(60, "TextChanged", EventCallback.Factory.Create<string>(this, value => Input.Answer = value));
                form.AddComponentParameter(61, "TextExpression", (Expression<Func<string>>)(() => Input.Answer));
                form.CloseComponent();
                form.CloseElement();

                form.OpenComponent<DxButton>(62);
                form.AddComponentParameter(63, "CssClass", "submit-button");
                // Submits the enclosing EditForm, which validates and then calls
                // VerifyAnswerAsync.
                form.AddComponentParameter(64, "SubmitFormOnClick", true);
                form.AddComponentParameter(65, "Text", "Submit");
                form.AddComponentParameter(66, "RenderStyle", ButtonRenderStyle.Primary);
                form.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.AddMarkupContent(67, $"<div class=\"back-link\" {CssScope}><a href=\"Account/Login\" {CssScope}>Back to Login</a></div>");

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Answer starts as an empty string; the Required rule rejects empty or whitespace-only text
    /// during validation.
    /// </summary>
    private sealed class InputModel
    {
        [Required]
        public string Answer { get; set; } = "";
    }

    /// <summary>
    /// Gives the page the interactive server render mode, which is why its fields and the injected
    /// DbContext last across the circuit between load and submit.
    /// </summary>
    private sealed class InteractiveServerRenderModeAttribute : RenderModeAttribute
    {
        private static IComponentRenderMode ModeImpl => Microsoft.AspNetCore.Components.Web.RenderMode.InteractiveServer;

        public override IComponentRenderMode Mode => ModeImpl;
    }
}
