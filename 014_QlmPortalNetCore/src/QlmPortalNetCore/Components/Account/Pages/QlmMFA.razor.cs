/*
 * Renders the account-area multi-factor authentication page and drives the sending of a
 * verification code. On initialization it looks up the query-string activation key in the
 * AuthTempCodes table to decide whether email is enabled, and records the resulting method in the
 * portal session. On a plain GET it then asks MFACodeService to send a code right away. Three
 * posted forms come back to this same page: two store their method in the session and call
 * SendCode, and Cancel clears the session and reloads the login page. SendCode copies the
 * service's message and error flag into fields the page shows as an alert, and forces a reload of
 * the login page when the service asks for it.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using QlmLicenseLib;
using QlmPortalNetCore.Components.Account.Shared;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Services;
using QlmServerHelper.Data;
using CalneLio;
using QlmUtils;

namespace QlmPortalNetCore.Components.Account.Pages
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    [Layout(typeof(AccountLayout))]
    [Route("/Account/QlmMFA")]
    public class QlmMFA : ComponentBase
    {
        private const string APPCLASSNAME = "QlmMFA";
        /// <summary>
        /// Attribute name added to each rendered element so that the page's isolated stylesheet
        /// rules, which are scoped by this attribute, apply to it; the span markup written out in
        /// BuildRenderTree repeats the same value, so both must change together.
        /// </summary>
        private const string CSS_SCOPE = "b-t3en2nojog";

        [Inject] SignInManager<ApplicationUser> SignInManager { get; set; }
        [Inject] IConfiguration Configuration { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }
        [Inject] private MFACodeService MFACodeService { get; set; }
        /// <summary>
        /// Used only as the instance for StoreInSession; reading and clearing the session go
        /// through static QlmPortalSession members.
        /// </summary>
        [Inject] private QlmPortalSession PortalSession { get; set; }
        [Inject] private QlmPortalApp PortalApp { get; set; }

        QlmPortalApp GetPortalApp()
        {
            return (PortalApp);
        }

        /// <summary>
        /// Read for the request method and for every session access, so the page relies on being
        /// rendered with an HTTP context available.
        /// </summary>
        [CascadingParameter] HttpContext HttpContext { get; set; } = default!;
        [SupplyParameterFromQuery] private string? ReturnUrl { get; set; }
        /// <summary>
        /// Bound from the is_avkey query value; when it is present it is the key looked up in
        /// AuthTempCodes, passed under the parameter name email.
        /// </summary>
        [SupplyParameterFromQuery(Name = "is_avkey")] private string? ActivationKey { get; set; }

        [SupplyParameterFromForm]
        private QlmMFA.SendCodeFormModel SendCodeInput { get; set; } = new QlmMFA.SendCodeFormModel();

        /// <summary>
        /// Posted integer backing SelectedAuthMethod, where 0 stands for no selection; this integer
        /// is the value written into the session.
        /// </summary>
        [SupplyParameterFromForm] private int SelectedAuthMethodValue { get; set; } = 0;

        private bool ShowEmailOrSmsButton { get; set; } = true;
        private bool ShowMicrosoftAuthenticatorButton { get; set; } = true;
        private bool IsEmailEnabled { get; set; } = false;
        private bool IsSmsEnabled { get; set; } = false;
        private string? ResultMessage { get; set; }
        private bool IsError { get; set; } = false;
        /// <summary>
        /// Maps between the stored integer and the enum: setting AuthMethod.Email stores its
        /// integer value, setting null stores 0, and reading 0 gives null.
        /// </summary>
        private AuthMethod? SelectedAuthMethod
        {
            get { return (SelectedAuthMethodValue == 0 ? null : (AuthMethod?)SelectedAuthMethodValue); }
            set { SelectedAuthMethodValue = (value.HasValue ? (int)value.Value : 0); }
        }

        protected override async Task OnInitializedAsync()
        {
            // A posted form binds its model from its fields, and this one has none: it was bound null, and the Cancel post threw.
            SendCodeInput ??= new QlmMFA.SendCodeFormModel();
            QlmPortal.LogEvent(APPCLASSNAME, 64, QlmPortalApp.EventType.Information, "Loading MFA page",
                "", "");
            // Without an activation key no method is chosen, so SelectedAuthMethodValue stays 0
            // and 0 is what gets stored in the session.
            if (!string.IsNullOrEmpty(ActivationKey))
            {
                // Check if the email is enabled
                IsEmailEnabled = this.IsEmailAuthEnabled(ActivationKey!, Configuration.GetConnectionString("QlmPortalDB"));
                
                // Check if SMS is enabled
                IsSmsEnabled = false;

                // Picks the broadest enabled method: both flags give EmailOrSms, otherwise
                // whichever single one is enabled, otherwise the selection is left unchanged.
                if (IsEmailEnabled && IsSmsEnabled)
                {
                    SelectedAuthMethod = AuthMethod.EmailOrSms;
                }
                else if (IsEmailEnabled)
                {
                    SelectedAuthMethod = AuthMethod.Email;
                }
                else if (IsSmsEnabled)
                {
                    SelectedAuthMethod = AuthMethod.Sms;
                }
            }
            
            // The selection is written into the session before any code is sent, so it is already
            // stored when SendCodeAsync is handed the same HttpContext.
            var session = QlmPortalSession.RetrieveFromSession(HttpContext);
            if (session != null)
            {
                session.SelectedAuthMethodValue = SelectedAuthMethodValue;
                PortalSession.StoreInSession(HttpContext, session);
            }
            // Only a GET sends a code automatically; on a POST this is skipped, and the submitted
            // form's handler does its own SendCode call after setting its method.
            if (HttpMethods.IsGet(HttpContext.Request.Method))
            {
                await SendCode(false);
            }
        }

        /// <summary>
        /// Returns true only when a row matching the key is found and its AuthMethod passes
        /// CompareFlag against 8; a missing key, a missing row, or any exception gives false.
        /// </summary>
        private bool IsEmailAuthEnabled(string email, string connectionString)
        {
            try
            {
                if (string.IsNullOrEmpty(email))
                {
                    return false;
                }
                
                // The adapter keeps its own default connection unless a non-empty connection
                // string is given, in which case the QlmPortalDB string replaces it.
                CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter authTempCodesTableAdapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
                if (!string.IsNullOrEmpty(connectionString))
                {
                    authTempCodesTableAdapter.Connection.ConnectionString = connectionString;
                }
                
                global::System.Data.DataTable dataTable = authTempCodesTableAdapter.GetDataByActivationKey(email);
                // The fetched rows are filtered again by exact key equality, and only the first
                // match is used when several rows share the key.
                DataRow? dataRow = dataTable.AsEnumerable().FirstOrDefault(row => row.Field<string>("ActivationKey") == email);

                // Stays 0 when no row matches, and 0 then fails the flag check, so a missing row
                // ends in the false branch.
                int authMethod = 0;
                if (dataRow != null)
                {
                    // A database null in this column makes the cast throw; the catch below logs
                    // the error and returns false.
                    authMethod = (int)dataRow["AuthMethod"];
                }
                
                if (IsUtils.IsMiscPT.CompareFlag(authMethod, 8))
                {
                    QlmPortal.LogEvent(APPCLASSNAME, 137, QlmPortalApp.EventType.Information, "SendCode",
                        "", $"Ignored Email {email}, AuthMethod Flags={authMethod}");
                    return true;
                }
                
                QlmPortal.LogEvent(APPCLASSNAME, 148, QlmPortalApp.EventType.Information, "SendCode",
                    "", $"No AuthTempCode found for email {email}");
                return false;
            }
            catch (Exception ex)
            {
                // Every failure is turned into false, so the page goes on with email disabled
                // instead of failing to load.
                QlmPortal.LogEvent(APPCLASSNAME, 156, QlmPortalApp.EventType.Error, "SendCode",
                    "", $"SendCode failed for {email}: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Text follows the same precedence as the method choice: with both flags set it offers
        /// email or SMS, with neither it falls back to a generic label.
        /// </summary>
        private string GetEmailOrSmsButtonText()
        {
            if (IsEmailEnabled && IsSmsEnabled)
            {
                return "Send Email or SMS Code";
            }
            else if (IsEmailEnabled)
            {
                return "Send Email Code";
            }
            else if (IsSmsEnabled)
            {
                return "Send SMS Code";
            }
            else
            {
                return "Send Code";
            }
        }

        private string GetMicrosoftAuthenticatorButtonText()
        {
            return "Send Microsoft Authenticator QR Code";
        }

        /// <summary>
        /// Handler for the sendEmailSms form: it chooses the method from the enabled flags, stores
        /// it in the session, then sends a non-QR code.
        /// </summary>
        private async Task SendEmailOrSmsCode()
        {
            if (IsEmailEnabled && IsSmsEnabled)
            {
                SelectedAuthMethod = AuthMethod.EmailOrSms;
            }
            else if (IsEmailEnabled)
            {
                SelectedAuthMethod = AuthMethod.Email;
            }
            else if (IsSmsEnabled)
            {
                SelectedAuthMethod = AuthMethod.Sms;
            }

            var session = QlmPortalSession.RetrieveFromSession(HttpContext);
            if (session != null)
            {
                session.SelectedAuthMethodValue = SelectedAuthMethodValue;
                PortalSession.StoreInSession(HttpContext, session);
            }
            await SendCode(false);
        }

        /// <summary>
        /// Handler for the sendAuthenticator form: it always selects Authenticator and asks
        /// SendCode for the QR variant.
        /// </summary>
        private async Task SendAuthenticatorCode()
        {
            SelectedAuthMethod = AuthMethod.Authenticator;

            var session = QlmPortalSession.RetrieveFromSession(HttpContext);
            if (session != null)
            {
                session.SelectedAuthMethodValue = SelectedAuthMethodValue;
                PortalSession.StoreInSession(HttpContext, session);
            }
            await SendCode(true);
        }

        /// <summary>
        /// Handler for the cancelInitial form: it drops the session state and does a full reload of
        /// the login page.
        /// </summary>
        private void Cancel()
        {
            string str = null;
            QlmPortal.LogEvent(APPCLASSNAME, 230, QlmPortalApp.EventType.Information, "SendCode",
                    "", "Press Cancel");
            QlmPortalSession.ClearFromSession(HttpContext);
            // BaseUri ends with a slash, so the relative path is added below the application base
            // and does not replace its last segment.
            str = new Uri(new Uri(NavigationManager.BaseUri), "Account/Login").ToString();
            NavigationManager.NavigateTo(str, true);
        }

        private string GetLogoUrl()
        {
            return (QlmPortal.GetLogoPath(HttpContext, Configuration));
        }

        /// <summary>
        /// The flag is passed to SendCodeAsync as is: true asks for the authenticator QR code,
        /// false for the email or SMS code.
        /// </summary>
        private async Task SendCode(bool sendQRCode)
        {
            string redirectUrl = null;
            QlmPortal.LogEvent(APPCLASSNAME, 259, QlmPortalApp.EventType.Information, 
                    "SendCode", "", $"pressed button {sendQRCode}");
            try
            {
                var result = await MFACodeService.SendCodeAsync(sendQRCode, HttpContext);
                IsError = result.IsError;
                ResultMessage = result.Message;

                if(result.IsError)
                {
                    QlmPortal.LogEvent(APPCLASSNAME, 262, QlmPortalApp.EventType.Error, 
                        "SendCode", "", "error exception: " + result.Message);
                }
                else
                {
                    QlmPortal.LogEvent(APPCLASSNAME, 263, QlmPortalApp.EventType.Information, 
                        "SendCode", "", $"result.Message: {sendQRCode}");
                }

                // An empty message leaves the message and error flag already in the session
                // untouched, so an earlier alert is not wiped out.
                if(!string.IsNullOrEmpty(result.Message))
                {
                    // Update session with result message
                    var session = QlmPortalSession.RetrieveFromSession(HttpContext);
                    if (session != null)
                    {
                        session.ResultMessage = result.Message;
                        session.IsError = result.IsError;
                        PortalSession.StoreInSession(HttpContext, session);
                    }
                }
                // Only the address is recorded here; the navigation itself happens in the finally
                // block, after the session has been updated.
                if (result.ShouldRedirectToLogin)
                {
                    QlmPortal.LogEvent(APPCLASSNAME, 281, QlmPortalApp.EventType.Warning, 
                        "SendCode", "", "Redirecting to Login page");
                    redirectUrl = new Uri(new Uri(NavigationManager.BaseUri), "Account/Login").ToString();
                }
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent(APPCLASSNAME, 287, QlmPortalApp.EventType.Error, "SendCode", "", "error exception: " + ex.Message);
                // The exception is logged and rethrown unchanged, and the finally block still
                // runs, with redirectUrl null unless it was set before the failure.
                throw;
            }
            finally
            {
                if (!string.IsNullOrEmpty(redirectUrl))
                {
                    // forceLoad true makes the browser do a full request for the login page
                    // instead of an in-app navigation.
                    NavigationManager.NavigateTo(redirectUrl, true);
                }
            }
        }

        /// <summary>
        /// Builds the markup by hand, and each sequence number must stay constant and unique for
        /// its position, because Blazor diffs renders by these numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "Multi-Factor Authentication");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "login-page");
            builder.AddAttribute(6, CSS_SCOPE);

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "login-card mfa-card");
            builder.AddAttribute(9, CSS_SCOPE);

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "login-header");
            builder.AddAttribute(12, CSS_SCOPE);
            builder.OpenElement(13, "img");
            builder.AddAttribute(14, "src", GetLogoUrl());
            builder.AddAttribute(15, "alt", "QLM");
            builder.AddAttribute(16, "class", "login-logo");
            builder.AddAttribute(17, CSS_SCOPE);
            builder.CloseElement();
            builder.AddMarkupContent(18, "\n            ");
            builder.AddMarkupContent(19, "<span class=\"login-title\" b-t3en2nojog>QLM Portal</span>");
            builder.CloseElement();
            builder.AddMarkupContent(20, "\n        ");

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "mfa-body");
            builder.AddAttribute(23, CSS_SCOPE);

            // The alert only appears once SendCode or a service message has set ResultMessage;
            // IsError chooses the danger or success style.
            if (!string.IsNullOrEmpty(ResultMessage))
            {
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", IsError ? "alert alert-danger" : "alert alert-success");
                builder.AddAttribute(26, "role", "alert");
                builder.AddAttribute(27, CSS_SCOPE);
                builder.AddContent(28, ResultMessage);
                builder.CloseElement();
            }

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "mfa-buttons-container");
            builder.AddAttribute(31, CSS_SCOPE);
            // Each send button sits inside its own EditForm, so the row holds separate forms and
            // not one shared form.
            if (ShowEmailOrSmsButton || ShowMicrosoftAuthenticatorButton)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "mfa-buttons-row");
                builder.AddAttribute(34, CSS_SCOPE);

                if (ShowEmailOrSmsButton)
                {
                    // All three forms share the empty SendCodeInput model, so validation never
                    // fails and each submit reaches its OnValidSubmit handler.
                    builder.OpenComponent<EditForm>(35);
                    builder.AddComponentParameter(36, "Model", SendCodeInput);
                    builder.AddComponentParameter(37, "method", "post");
                    builder.AddComponentParameter(38, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SendEmailOrSmsCode));
                    // On a post, FormName tells the framework which form's handler to run, so the
                    // three names must stay distinct.
                    builder.AddComponentParameter(39, "FormName", "sendEmailSms");
                    builder.AddAttribute(40, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                    {
                        formBuilder.OpenComponent<DxButton>(41);
                        formBuilder.AddComponentParameter(42, "CssClass", "mfa-auth-button");
                        formBuilder.AddComponentParameter(43, "Text", GetEmailOrSmsButtonText());
                        formBuilder.AddComponentParameter(44, "SubmitFormOnClick", true);
                        formBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }

                if (ShowMicrosoftAuthenticatorButton)
                {
                    builder.OpenComponent<EditForm>(45);
                    builder.AddComponentParameter(46, "Model", SendCodeInput);
                    builder.AddComponentParameter(47, "method", "post");
                    builder.AddComponentParameter(48, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SendAuthenticatorCode));
                    builder.AddComponentParameter(49, "FormName", "sendAuthenticator");
                    builder.AddAttribute(50, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                    {
                        formBuilder.OpenComponent<DxButton>(51);
                        formBuilder.AddComponentParameter(52, "CssClass", "mfa-auth-button");
                        formBuilder.AddComponentParameter(53, "Text", GetMicrosoftAuthenticatorButtonText());
                        formBuilder.AddComponentParameter(54, "SubmitFormOnClick", true);
                        formBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(55, "\n            \n            ");

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "mfa-footer");
            builder.AddAttribute(58, CSS_SCOPE);
            // Cancel is also a posted form, which means the page goes through OnInitializedAsync
            // again before Cancel runs; that run skips sending because the request is not a GET.
            builder.OpenComponent<EditForm>(59);
            builder.AddComponentParameter(60, "Model", SendCodeInput);
            builder.AddComponentParameter(61, "method", "post");
            builder.AddComponentParameter(62, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Cancel));
            builder.AddComponentParameter(63, "FormName", "cancelInitial");
            builder.AddAttribute(64, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DxButton>(65);
                formBuilder.AddComponentParameter(66, "CssClass", "mfa-cancel-button");
                formBuilder.AddComponentParameter(67, "Text", "Cancel");
                formBuilder.AddComponentParameter(68, "SubmitFormOnClick", true);
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Has no fields because the forms only need something to bind and post; the submit itself
        /// is the whole input.
        /// </summary>
        private sealed class SendCodeFormModel
        {
        }
    }
}
