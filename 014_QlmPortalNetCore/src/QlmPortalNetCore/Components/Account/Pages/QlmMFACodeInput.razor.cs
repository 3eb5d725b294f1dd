/*
 * Renders the multi-factor sign-in step as a set of separately posted forms and handles each post:
 * checking a typed code, resending a code, switching the delivery method, and cancelling. The user
 * id, session token, remember-me flag and return URL come from session data stored earlier and
 * read through QlmPortalSession. A verified code leads to a cookie sign-in with extra claims, a
 * stored session token, an audit record, clearing of that session data and a full-page redirect.
 * The chosen method travels between posts as a hidden integer field. Codes are checked either by
 * an authenticator verifier or by an authorization-code store, the store under one process-wide
 * lock.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using QlmPortalNetCore.Services;
using M = QlmPortalNetCore.Components.Pages.QlmPortal;

namespace QlmPortalNetCore.Components.Account.Pages
{
    /// <summary>
    /// Each button sits in its own EditForm with a distinct FormName, so a post reaches only the
    /// handler of the form it came from. All the forms share the Input model. Between posts the
    /// page keeps only what the forms post back and what the stored session data holds.
    /// </summary>
    [Layout(typeof(Account.Shared.AccountLayout))]
    [Route("/Account/QlmMFACodeInput")]
    public class QlmMFACodeInput : ComponentBase
    {
        /// <summary>
        /// Passed as both the source and the component name to every M.LogEvent call here, each
        /// call followed by its own event number.
        /// </summary>
        private const string _CName = "QlmMFACodeInput";
        /// <summary>
        /// Added as a bare attribute to each element built below so the page's scoped styles match.
        /// The same literal is also written inside the raw markup strings, so both places must
        /// change together.
        /// </summary>
        private const string CssScope = "b-1xjphmljue";
        /// <summary>
        /// Static, so one lock is shared by every instance of this page in the process.
        /// Authorization-code checks from all users run one at a time, while authenticator checks
        /// never take it.
        /// </summary>
        private static readonly object CodeLock = new object();

        private Microsoft.AspNetCore.Identity.SignInManager<QlmServerHelper.Data.ApplicationUser> _signInManager;
        /// <summary>
        /// Its UserManager finds the user by the stored id before verification, and
        /// SignInWithClaimsAsync issues the sign-in after it.
        /// </summary>
        [Inject]
        private Microsoft.AspNetCore.Identity.SignInManager<QlmServerHelper.Data.ApplicationUser> SignInManager
        {
            get => _signInManager;
            set => _signInManager = value;
        }

        private Microsoft.Extensions.Configuration.IConfiguration _configuration;
        /// <summary>
        /// Read only to resolve the logo path through M.GetLogoPath.
        /// </summary>
        [Inject]
        private Microsoft.Extensions.Configuration.IConfiguration Configuration
        {
            get => _configuration;
            set => _configuration = value;
        }

        /// <summary>
        /// Supplies BaseUri, from which every absolute redirect here is built, and performs the
        /// full-page navigations.
        /// </summary>
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        private MFACodeService _mfaCodeService;
        /// <summary>
        /// DoLoginAgain hands it each resend request and reads back a message, an error flag and
        /// whether to go back to the login page.
        /// </summary>
        [Inject]
        private MFACodeService MFACodeService
        {
            get => _mfaCodeService;
            set => _mfaCodeService = value;
        }

        private QlmPortalSession _portalSession;
        /// <summary>
        /// Used to write an updated method choice back into the stored session data. Reading and
        /// clearing go through static QlmPortalSession members that take the HttpContext.
        /// </summary>
        [Inject]
        private QlmPortalSession PortalSession
        {
            get => _portalSession;
            set => _portalSession = value;
        }

        private Microsoft.Extensions.DependencyInjection.IServiceScopeFactory _serviceScopeFactory;
        /// <summary>
        /// OnValidSubmit makes a fresh scope for each database step, so the ApplicationDbContext it
        /// yields is disposed when that step's using block ends.
        /// </summary>
        [Inject]
        private Microsoft.Extensions.DependencyInjection.IServiceScopeFactory ServiceScopeFactory
        {
            get => _serviceScopeFactory;
            set => _serviceScopeFactory = value;
        }

        private QlmPortalApp _portalApp;

        /// <summary>
        /// Supplies the connection string and data key for code checks, and the audit trail manager
        /// after sign-in.
        /// </summary>
        [Inject]
        private QlmPortalApp PortalApp
        {
            get => _portalApp;
            set => _portalApp = value;
        }

        /// <summary>
        /// CodeGeneralizations and the audit step reach PortalApp through this accessor.
        /// </summary>
        private QlmPortalApp GetPortalApp()
        {
            return PortalApp;
        }

        private ConcurrentSessionService _concurrentSession;
        /// <summary>
        /// Given the session token once the sign-in has gone through.
        /// </summary>
        [Inject]
        private ConcurrentSessionService ConcurrentSession
        {
            get => _concurrentSession;
            set => _concurrentSession = value;
        }

        /// <summary>
        /// Every session read, write and clear, the sign-in and the resend call take this context,
        /// so the page depends on it being cascaded for the request.
        /// </summary>
        [CascadingParameter]
        private Microsoft.AspNetCore.Http.HttpContext HttpContext { get; set; }

        private string _returnUrl;
        /// <summary>
        /// Used as the redirect target only when the stored session data holds no return URL, and
        /// even then it must pass IsLocalRedirect.
        /// </summary>
        [SupplyParameterFromQuery]
        private string ReturnUrl
        {
            get => _returnUrl;
            set => _returnUrl = value;
        }

        private string _activationKey;
        /// <summary>
        /// Bound from the is_avkey query value and appended, escaped, to the redirect after a
        /// successful sign-in, so the value survives the MFA step.
        /// </summary>
        [SupplyParameterFromQuery(Name = "is_avkey")]
        private string ActivationKey
        {
            get => _activationKey;
            set => _activationKey = value;
        }

        /// <summary>
        /// Shared by all the forms. The code field posts only from the main form and, through its
        /// hidden copy, from the Ok form.
        /// </summary>
        [SupplyParameterFromForm]
        private CodeInputModel Input { get; set; } = new CodeInputModel();

        // A posted form without the code field (Cancel) binds no model, which each form needs: the Cancel post threw.
        protected override void OnParametersSet()
        {
            Input ??= new CodeInputModel();
        }
        
        /// <summary>
        /// Carries the chosen method across posts through the hidden inputs in the code and Ok
        /// forms. A post without that field binds 0, which SelectedAuthMethod reads as no choice.
        /// </summary>
        [SupplyParameterFromForm]
        private int SelectedAuthMethodValue { get; set; }
        
        /// <summary>
        /// A resend button renders only when its flag is true and its method is the one selected. A
        /// switch button needs both flags.
        /// </summary>
        private bool ShowEmailOrSmsButton { get; set; }
        private bool ShowMicrosoftAuthenticatorButton { get; set; }
        /// <summary>
        /// Together with _isSmsEnabled, this picks the wording of the resend, instruction and
        /// switch texts, and which method SwitchToEmailSms selects.
        /// </summary>
        private bool _isEmailEnabled;
        private bool IsEmailEnabled
        {
            get => _isEmailEnabled;
            set => _isEmailEnabled = value;
        }
        
        private bool _isSmsEnabled;
        private bool IsSmsEnabled
        {
            get => _isSmsEnabled;
            set => _isSmsEnabled = value;
        }
        
        /// <summary>
        /// Shown above the instructions when not empty. IsError picks the danger or the success
        /// alert style.
        /// </summary>
        private string _resultMessage;
        private string ResultMessage
        {
            get => _resultMessage;
            set => _resultMessage = value;
        }
        
        private bool _isError;
        private bool IsError
        {
            get => _isError;
            set => _isError = value;
        }
        
        // Getter and setter for SelectedAuthMethod
        private QlmLicenseLib.AuthMethod? SelectedAuthMethod
        {
            // 0 stands for no choice in both directions: a stored 0 reads as null, and setting
            // null stores 0. Flag values combine, so Email | SMS is stored as the combination's
            // integer and reads back as the same combination.
            get => SelectedAuthMethodValue != 0 ? (QlmLicenseLib.AuthMethod)SelectedAuthMethodValue : (QlmLicenseLib.AuthMethod?)null;
            set => SelectedAuthMethodValue = value.HasValue ? (int)value.Value : 0;
        }
        
        // Button text - changes based on what's actually available
        private string GetResendButtonText()
        {
            // The both-enabled case is tested first because either single test would also be true
            // then. With neither flag set, a generic label is used.
            if (IsEmailEnabled && IsSmsEnabled)
                return "Resend New Email or SMS Code";
            else if (IsEmailEnabled)
                return "Resend New Email Code";
            else if (IsSmsEnabled)
                return "Resend New SMS Code";
            else
                return "Resend New Code";
        }
        
        // Microsoft Authenticator button text - always resend QR code
        private string GetMicrosoftAuthenticatorButtonText()
        {
            // Needs no flag tests, because this button only renders while the authenticator method
            // is selected.
            return "Resend Microsoft Authenticator QR Code";
        }
        
        // Instruction text based on selected method
        private string GetInstructionText()
        {
            // The authenticator choice wins over the email and SMS flags. The fallback for no
            // flags uses the same key as the authenticator case.
            if (SelectedAuthMethod == QlmLicenseLib.AuthMethod.Microsoft_Authenticator)
                return I.L("mfastate_mfa/mfacodeinput.razor?state=0");
            
            if (IsEmailEnabled && IsSmsEnabled)
                return I.L("mfastate_mfa/mfacodeinput.razor?state=1");
            if (IsEmailEnabled)
                return I.L("mfastate_mfa/mfacodeinput.razor?state=2");
            if (IsSmsEnabled)
                return I.L("mfastate_mfa/mfacodeinput.razor?state=3");
            
            return I.L("mfastate_mfa/mfacodeinput.razor?state=0");
        }
        
        private string BackButtonText
        {
            // Label of the switch button shown while the authenticator is selected. It names the
            // method SwitchToEmailSms will pick, using the same order of tests.
            get
            {
                if (IsEmailEnabled && IsSmsEnabled)
                    return "Send Email or SMS OTP";
                if (IsEmailEnabled)
                    return "Send Email OTP";
                if (IsSmsEnabled)
                    return "Send SMS OTP";
                
                return "Auth Type";
            }
        }
        
        private async Task ResendEmailSms()
        {
            // Asks for a new email or SMS code by passing false for the QR code, then re-renders
            // to show the service's message.
            M.LogEvent(_CName, 413, QlmPortalApp.EventType.Debug, _CName, string.Empty, 
                "User clicked 'Resend Email/SMS' button.");
            
            await DoLoginAgain(false);
            StateHasChanged();
        }
        
        private async Task ResendAuthenticator()
        {
            // Same as ResendEmailSms, but passes true so the service sends the QR code.
            M.LogEvent(_CName, 414, QlmPortalApp.EventType.Debug, _CName, string.Empty, 
                "User clicked 'Resend Microsoft Authenticator QR Code' button.");
            
            await DoLoginAgain(true);
            StateHasChanged();
        }
        
        private async Task SwitchToEmailSms()
        {
            M.LogEvent(_CName, 415, QlmPortalApp.EventType.Debug, _CName, string.Empty, 
                "User clicked 'Email/SMS Code' button to switch from Microsoft Authenticator.");
            // Picks the combined flag when both channels are on. When neither is on, the selection
            // is left as it was.
            if (IsEmailEnabled && IsSmsEnabled)
            {
                SelectedAuthMethod = QlmLicenseLib.AuthMethod.Email | QlmLicenseLib.AuthMethod.SMS;
            }
            else if (IsEmailEnabled)
            {
                SelectedAuthMethod = QlmLicenseLib.AuthMethod.Email;
            }
            else if (IsSmsEnabled)
            {
                SelectedAuthMethod = QlmLicenseLib.AuthMethod.SMS;
            }
            
            // The new choice goes into the stored session data before the resend, so the saved
            // value matches what the hidden field posts next. Without session data, only the
            // page's own copy changes.
            var sessionData = QlmPortalSession.RetrieveFromSession(HttpContext);
            if (sessionData is not null)
            {
                sessionData.SelectedAuthMethodValue = SelectedAuthMethodValue;
                PortalSession.StoreInSession(HttpContext, sessionData);
            }
            
            await DoLoginAgain(false);
            StateHasChanged();
        }
        
        private async Task SwitchToAuthenticator()
        {
            M.LogEvent(_CName, 416, QlmPortalApp.EventType.Debug, _CName, string.Empty, 
                "User clicked 'Microsoft Authenticator Code' button to switch from Email/SMS.");
            SelectedAuthMethod = QlmLicenseLib.AuthMethod.Microsoft_Authenticator;
            
            // Same storing step as in SwitchToEmailSms, followed by a resend that asks for the QR
            // code.
            var sessionData = QlmPortalSession.RetrieveFromSession(HttpContext);
            if (sessionData is not null)
            {
                sessionData.SelectedAuthMethodValue = SelectedAuthMethodValue;
                PortalSession.StoreInSession(HttpContext, sessionData);
            }
            
            await DoLoginAgain(true);
            StateHasChanged();
        }
        
        private Task Cancel()
        {
            // Clears the stored MFA session data first, then leaves for the login page with a full
            // page load.
            M.LogEvent(_CName, 417, QlmPortalApp.EventType.Info, _CName, string.Empty, 
                "User clicked 'Cancel' button on MFA Code Input page.");
            QlmPortalSession.ClearFromSession(HttpContext);
            
            // An absolute path replaces the base's path: with a base URI whose path is /app/, the
            // result's path is /Account/Login, not /app/Account/Login.
            var returnUrl = new Uri(new Uri(NavigationManager.BaseUri), "/Account/Login").ToString();
            NavigationManager.NavigateTo(returnUrl, forceLoad: true);
            return Task.CompletedTask;
        }

        private string GetLogoPath()
        {
            return M.GetLogoPath(HttpContext, Configuration);
        }

        private async Task DoLoginAgain(bool sendQRCode)
        {
            // sendQRCode chooses the authenticator QR code over an email or SMS code. The
            // service's message and error flag are kept for the alert.
            var result = await MFACodeService.SendCodeAsync(sendQRCode, HttpContext);
            
            ResultMessage = result.Message;
            IsError = result.IsError;
            
            // Leaves with a full load. The callers still call StateHasChanged after this returns.
            if (result.ShouldRedirectToLogin)
            {
                var loginUrl = new Uri(new Uri(NavigationManager.BaseUri), "/Account/Login").ToString();
                NavigationManager.NavigateTo(loginUrl, forceLoad: true);
            }
        }
        
        /// <summary>
        /// Binds only the code. The chosen method posts separately as SelectedAuthMethodValue.
        /// </summary>
        private sealed class CodeInputModel
        {
            public string Code { get; set; } = string.Empty;
        }

        /// <summary>
        /// Handles both the main code form and the Ok form. Early failures set the alert and
        /// return. The finally block navigates only when redirectUrl was set, which happens for a
        /// missing session or user and after a successful sign-in. A wrong code therefore keeps the
        /// page with its message.
        /// </summary>
        private async Task OnValidSubmit()
        {
            M.LogEvent(_CName, 400, QlmPortalApp.EventType.Debug, _CName, string.Empty, 
                $"OnValidSubmit triggered. Input.Code length: {Input.Code?.Length ?? 0}");
            
            // Stays empty on every path that should remain on the page. The finally block reads
            // it.
            var redirectUrl = string.Empty;
            
            try
            {
                // Clears any message left from an earlier post so only this attempt's outcome
                // shows.
                ResultMessage = null;
                IsError = false;

                // Whitespace-only codes are rejected here, before any session or database access.
                if (string.IsNullOrWhiteSpace(Input.Code))
                {
                    M.LogEvent(_CName, 401, QlmPortalApp.EventType.Warning, _CName, string.Empty, "MFA code is empty");
                    ResultMessage = I.L("mfaupdate_mfa/mfacodeinput.razor?port=0");
                    IsError = true;
                    StateHasChanged();
                    return;
                }

                var sessionData = QlmPortalSession.RetrieveFromSession(HttpContext);
                // Without a user id nothing can be signed in. redirectUrl is set so the finally
                // block still navigates after this return.
                if (sessionData is null || string.IsNullOrEmpty(sessionData.UserId))
                {
                    M.LogEvent(_CName, 402, QlmPortalApp.EventType.Error, _CName, string.Empty, "Session data missing.");
                    ResultMessage = I.L("mfaupdate_mfa/mfacodeinput.razor?port=1");
                    IsError = true;
                    StateHasChanged();
                    redirectUrl = new Uri(new Uri(NavigationManager.BaseUri), I.L("mfaupdate_mfa/mfacodeinput.razor?port=2")).ToString();
                    return;
                }

                // The user is looked up by the id stored in the session data, not by anything the
                // form posted.
                var user = await SignInManager.UserManager.FindByIdAsync(sessionData.UserId);
                if (user is null)
                {
                    M.LogEvent(_CName, 403, QlmPortalApp.EventType.Error, _CName, string.Empty, $"User not found for ID: {sessionData.UserId}");
                    ResultMessage = I.L("mfaupdate_mfa/mfacodeinput.razor?port=3");
                    IsError = true;
                    StateHasChanged();
                    redirectUrl = new Uri(new Uri(NavigationManager.BaseUri), I.L("mfaupdate_mfa/mfacodeinput.razor?port=4")).ToString();
                    return;
                }

                M.LogEvent(_CName, 404, QlmPortalApp.EventType.Info, _CName, string.Empty, $"user found. Email: {user.Email}");
                
                // Validate the MFA code
                var isResult = new Brilanor.IsResult();
                // CodeGeneralizations reports failure both through its return value and by writing
                // the reason into isResult. isResult is read only when the call returns false.
                var success = CodeGeneralizations(Input.Code, user.Email, isResult);
                
                if (!success)
                {
                    // Validation failed, show error message
                    var errorText = isResult.GetResult();
                    M.LogEvent(_CName, 405, QlmPortalApp.EventType.Warning, _CName, string.Empty,
                        $"MFA validation failed for user {user.UserName}: {errorText}");
                    
                    // Extract text from XML error response if present
                    if (!string.IsNullOrEmpty(errorText) && errorText.TrimStart().StartsWith("<"))
                    {
                        try
                        {
                            var xmlDoc = new System.Xml.XmlDocument();
                            xmlDoc.XmlResolver = null; // Prevent XXE attacks
                            xmlDoc.LoadXml(errorText);
                            var textElement = xmlDoc.SelectSingleNode("//error");
                            if (textElement is not null)
                            {
                                errorText = textElement.InnerText;
                            }
                        }
                        catch (Exception ex)
                        {
                            M.LogEvent(_CName, 1080, QlmPortalApp.EventType.Warning, _CName, string.Empty,
                                $"Error parsing XML response: {ex.Message}");
                        }
                    }
                    
                    // An empty reason falls back to a fixed message, so the alert never shows
                    // blank.
                    ResultMessage = !string.IsNullOrEmpty(errorText) ? errorText : I.L("mfaupdate_mfa/mfacodeinput.razor?port=5");
                    IsError = true;
                    StateHasChanged();
                    return;
                }

                M.LogEvent(_CName, 406, QlmPortalApp.EventType.Info, _CName, string.Empty,
                    $"MFA Verification successful for user {user.UserName}. Logging in...");

                // Both values are copied out here because the session data is cleared further
                // down.
                var sessionToken = sessionData.SessionToken;
                var rememberMe = sessionData.RememberMe;

                // Build claims list - include AffiliateID and VendorID for user context
                var claims = new List<System.Security.Claims.Claim>();
                // Each claim is added only when its value is present, so a user without a token or
                // affiliate id gets no empty claim.
                if (!string.IsNullOrEmpty(sessionToken))
                {
                    claims.Add(new System.Security.Claims.Claim("SessionToken", sessionToken));
                }
                // Add AffiliateID and VendorID claims from user profile
                if (!string.IsNullOrEmpty(user.AffiliateID))
                {
                    claims.Add(new System.Security.Claims.Claim("AffiliateID", user.AffiliateID));
                }
                
                // Get VendorID and UserType from QlmProfile by UserId
                try
                {
                    // A read-only, untracked query in its own scope. A failure is only logged, and
                    // the sign-in goes ahead without the VendorID and UserType claims.
                    using var initScope = ServiceScopeFactory.CreateScope();
                    var initDbContext = initScope.ServiceProvider.GetRequiredService<QlmServerHelper.Data.ApplicationDbContext>();
                    var qlmProfile = initDbContext.QlmProfiles
                        .AsNoTracking()
                        .FirstOrDefault(p => p.UserId == user.Id);
                    // UserType is added whenever a profile exists, even when VendorID is empty.
                    // With no profile, neither claim is added.
                    if (qlmProfile != null)
                    {
                        if (!string.IsNullOrEmpty(qlmProfile.VendorID))
                        {
                            claims.Add(new System.Security.Claims.Claim("VendorID", qlmProfile.VendorID));
                        }
                        // Add UserType claim for proper authorization checks
                        claims.Add(new System.Security.Claims.Claim("UserType", qlmProfile.UserType.ToString()));
                    }
                }
                catch (Exception ex)
                {
                    M.LogEvent(_CName, 1081, QlmPortalApp.EventType.Warning, _CName, string.Empty,
                        $"Error querying QlmProfile for VendorID: {ex.Message}");
                }
                
                // Sign in with claims included (so they're in the cookie principal)
                // This signs the user in AND persists claims to the cookie in one operation
                await SignInManager.SignInWithClaimsAsync(user, rememberMe, claims);

                // Persist the session token when one is present
                if (!string.IsNullOrEmpty(sessionToken))
                {
                    // Runs after the sign-in, so a failure here is only logged and the user stays
                    // signed in without the stored token. The query is tracked so that changing an
                    // existing profile's token is saved.
                    try
                    {
                        using var initScope = ServiceScopeFactory.CreateScope();
                        var initDbContext = initScope.ServiceProvider.GetRequiredService<QlmServerHelper.Data.ApplicationDbContext>();
                        // Check if QlmProfile exists for this user
                        var existingProfile = await initDbContext.QlmProfiles
                            .FirstOrDefaultAsync(p => p.UserId == user.Id);
                        // A user with no profile row gets a new one holding only the user id and
                        // the token.
                        if (existingProfile == null)
                        {
                            // Create a minimal QlmProfile entry to track session
                            existingProfile = new QlmServerHelper.Data.QlmProfile { UserId = user.Id, SessionToken = sessionToken };
                            await initDbContext.QlmProfiles.AddAsync(existingProfile);
                        }
                        else
                        {
                            existingProfile.SessionToken = sessionToken;
                        }
                        await initDbContext.SaveChangesAsync();
                        M.LogEvent(_CName, 424, QlmPortalApp.EventType.Info, _CName, string.Empty,
                            $"Persisted session record for user {user.Id}.");
                    }
                    catch (Exception ex)
                    {
                        M.LogEvent(_CName, 1082, QlmPortalApp.EventType.Warning, _CName, string.Empty,
                            $"Error persisting session: {ex.Message}");
                    }
                }

                // Register session for concurrent session control
                ConcurrentSession.RegisterSession(sessionToken);
                M.LogEvent(_CName, 408, QlmPortalApp.EventType.Info, _CName, string.Empty,
                    $"User {user.UserName} successfully logged in via MFA.");

                // Log login event to audit trail
                try
                {
                    // Audit failures are logged and do not stop the login. A null manager skips
                    // the record.
                    var auditMgr = GetPortalApp().AuditTrailMgr;
                    if (auditMgr != null)
                    {
                        auditMgr.AddAuditTrailRecord((int)Qlmslw.EAuditEventTrailLogCode.AuditTrail, I.L("mfaauditlog_mfa/mfacodeinput.razor?port=1"), I.L("mfaauditlog_mfa/mfacodeinput.razor?port=2"), user.UserName);
                    }
                }
                catch (Exception ex)
                {
                    M.LogEvent(_CName, 1084, QlmPortalApp.EventType.Warning, _CName, string.Empty,
                        $"Error logging login to audit trail: {ex.Message}");
                }

                // Clear the MFA session data
                QlmPortalSession.ClearFromSession(HttpContext);

                // Determine redirect URL
                var storedReturnUrl = sessionData.ReturnUrl;
                string redirectUrlPath;
                // Precedence is the return URL stored in the session data, then the ReturnUrl
                // query value, then a fixed default. For example, a stored /Orders wins over a
                // query value of /Home.
                if (!string.IsNullOrEmpty(storedReturnUrl))
                {
                    redirectUrlPath = storedReturnUrl;
                }
                else if (!string.IsNullOrEmpty(ReturnUrl))
                {
                    redirectUrlPath = ReturnUrl;
                }
                else
                {
                    redirectUrlPath = I.L("redirectUrl_mfa/mfacodeinput.razor");
                }

                // Any target must resolve to the base's scheme, host and port. Otherwise the
                // default replaces it without a second check.
                if (!IsLocalRedirect(redirectUrlPath))
                {
                    M.LogEvent(_CName, 409, QlmPortalApp.EventType.Warning, _CName, string.Empty,
                        "Return URL does not point to this site; using the default page.");
                    redirectUrlPath = I.L("redirectUrl_mfa/mfacodeinput.razor");
                }

                if (!string.IsNullOrEmpty(ActivationKey))
                {
                    // Uses & when the path already has a query. For example, /Home with key "a b"
                    // becomes /Home?is_avkey=a%20b, and a token t then follows as
                    // &QlmSessionToken=t.
                    var separator = redirectUrlPath.Contains('?') ? "&" : "?";
                    redirectUrlPath += $"{separator}is_avkey={Uri.EscapeDataString(ActivationKey)}";
                }

                // The session token goes with it, as after the password log-on: the session middleware keeps it as its QlmSessionToken cookie.
                if (!string.IsNullOrEmpty(sessionToken))
                    redirectUrlPath += (redirectUrlPath.Contains('?') ? "&" : "?") + "QlmSessionToken=" + Uri.EscapeDataString(sessionToken);

                // Relative paths resolve against BaseUri. An absolute path has already passed
                // IsLocalRedirect.
                redirectUrl = new Uri(new Uri(NavigationManager.BaseUri), redirectUrlPath).ToString();
                M.LogEvent(_CName, 399, QlmPortalApp.EventType.Debug, _CName, string.Empty,
                    $"Redirecting to {redirectUrl}");

                // Clean up sensitive data from memory
                user = null;
                sessionData = null;
                sessionToken = null;
            }
            catch (Exception ex)
            {
                // Any exception above lands here and keeps the page with a generic error.
                // redirectUrl stays empty unless the failure came after it was set.
                M.LogEvent(_CName, 400, QlmPortalApp.EventType.Error, _CName, string.Empty,
                    $"Error during MFA validation: {ex.Message}");
                ResultMessage = I.L("accountupdate_mfa/mfacodeinput.razor?port=6");
                IsError = true;
                StateHasChanged();
            }
            finally
            {
                // Runs on every exit, including the early returns, after the alert state is set.
                // forceLoad asks for a full page load rather than in-app navigation.
                if (!string.IsNullOrEmpty(redirectUrl))
                {
                    NavigationManager.NavigateTo(redirectUrl, forceLoad: true);
                }
            }
        }
        
        private bool IsLocalRedirect(string path)
        {
            // Resolves path against BaseUri, so a plain relative path passes. An absolute path, or
            // one starting with // that names another host, passes only with the same scheme, host
            // and port, compared ignoring case. A string Uri cannot build fails.
            var baseUri = new Uri(NavigationManager.BaseUri);
            return Uri.TryCreate(baseUri, path, out var target)
                && Uri.Compare(target, baseUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Returns true only for a verified code; otherwise it writes one message into isResult.
        /// The authenticator method checks the code against the user's email using the app's
        /// connection string and data key. Every other selection, including none, goes to the
        /// authorization-code store.
        /// </summary>
        private bool CodeGeneralizations(string authCode, string email, Brilanor.IsResult isResult)
        {
            var result = false;
            string errorMsg = null;
            
            var app = GetPortalApp();
            var authMethod = SelectedAuthMethod;

            if (authMethod == QlmLicenseLib.AuthMethod.Microsoft_Authenticator)
            {
                var verified = QlmServerUtils.QlmMFAUtils.VerifyMicrosoftAuthCode(email, authCode, app.connectionString, app.dataEncryptionKey);
                if (verified)
                {
                    result = true;
                }
                else
                {
                    // A failed authenticator check reuses the not-found message.
                    errorMsg = string.Format(QlmASPClientResources.Res_MFA_AuthCodeNoUserAccountFound, authCode);
                    isResult.WriteError(errorMsg);
                }
            }
            else lock (CodeLock) // a code is looked up and taken at one time: one code posted from two browsers at once signed both in
            {
                // A new context and code manager are made for each check, inside the lock.
                var context = new QlmServerHelper.QlmContext(app.connectionString);
                var authCodeMgr = new QlmServerUtils.QlmAuthorizationCodeMgr(context, 3, 3);
                // Looks the code up and returns the email it was issued to. errorMsg is also
                // filled in, for the catch-all branch below.
                var codeResult = authCodeMgr.GetActivationKey(authCode, out var codeOwnerEmail, out errorMsg);

                // Only Success reaches the email check. A typed email whose local part is a-b is
                // compared as ab against the stored owner, and a null email never matches a stored
                // one.
                if (codeResult == QlmServerUtils.QlmAuthorizationCodeMgr.EAuthorizationCodeResult.Success)
                {
                    // A code that exists but was issued to a different email is rejected. The
                    // email comparison ignores case; the code is kept under the email without its dashes (as the sender keys it).
                    if (string.Compare(email?.Replace("-", ""), codeOwnerEmail, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        // A code issued to a different email is not deleted here; only a matching
                        // code is removed.
                        errorMsg = I.L("mfamismatch_mfa/mfacodeinput.razor?port=0");
                        isResult.WriteError(errorMsg);
                    }
                    else
                    {
                        result = true;
                        // A code signs in once (as the server's REST sign-in removes it after its use).
                        authCodeMgr.DeleteAuthorizationCode(authCode, codeOwnerEmail, out _);
                    }
                }
                else
                {
                    // Known failure results each get their own message with the typed code
                    // inserted. Any other result also includes the manager's own error text.
                    if (codeResult == QlmServerUtils.QlmAuthorizationCodeMgr.EAuthorizationCodeResult.NotFound)
                    {
                        errorMsg = string.Format(QlmASPClientResources.Res_MFA_AuthCodeNoUserAccountFound, authCode);
                    }
                    else if (codeResult == QlmServerUtils.QlmAuthorizationCodeMgr.EAuthorizationCodeResult.Expired)
                    {
                        errorMsg = string.Format(QlmASPClientResources.Res_MFA_AuthCodeExpired, authCode);
                    }
                    else if (codeResult == QlmServerUtils.QlmAuthorizationCodeMgr.EAuthorizationCodeResult.TooManyFailedAttempts)
                    {
                        errorMsg = string.Format(QlmASPClientResources.Res_MFA_AuthCodeTooManyFailedAttempts, authCode);
                    }
                    else
                    {
                        errorMsg = string.Format(QlmASPClientResources.Res_MFA_AuthCodeError, authCode, errorMsg);
                    }

                    isResult.WriteError(errorMsg);
                }
            }
            return result;
        }

        /// <summary>
        /// Hand-built render tree whose sequence numbers are literals. They must stay unique and
        /// increase in source order so Blazor can diff renders, and a new element needs its own
        /// number rather than a reused one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // No selection becomes the enum's default value. The two tests are computed once and
            // used for all the buttons below; Email, SMS and their combination all count as email
            // or SMS.
            var selectedMethod = SelectedAuthMethod.GetValueOrDefault();
            var isEmailOrSmsSelected = selectedMethod == QlmLicenseLib.AuthMethod.Email
                || selectedMethod == QlmLicenseLib.AuthMethod.SMS
                || selectedMethod == (QlmLicenseLib.AuthMethod.Email | QlmLicenseLib.AuthMethod.SMS);
            var isAuthenticatorSelected = selectedMethod == QlmLicenseLib.AuthMethod.Microsoft_Authenticator;

            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "Multi-Factor Authentication");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n\n");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "login-page");
            builder.AddAttribute(6, CssScope);
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "login-card mfa-card");
            builder.AddAttribute(9, CssScope);
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "login-header");
            builder.AddAttribute(12, CssScope);
            builder.OpenElement(13, "img");
            // The logo path is resolved on each render from the request and the configuration.
            builder.AddAttribute(14, "src", GetLogoPath());
            builder.AddAttribute(15, "alt", "QLM");
            builder.AddAttribute(16, "class", "login-logo");
            builder.AddAttribute(17, CssScope);
            builder.CloseElement();
            builder.AddMarkupContent(18, "\n            ");
            builder.AddMarkupContent(19, "<span class=\"login-title\" b-1xjphmljue>QLM Portal</span>");
            builder.CloseElement();
            builder.AddMarkupContent(20, "\n        ");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "mfa-body");
            builder.AddAttribute(23, CssScope);
            // The alert element is left out entirely when there is no message.
            if (!string.IsNullOrEmpty(ResultMessage))
            {
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", IsError ? "alert alert-danger" : "alert alert-success");
                builder.AddAttribute(26, "role", "alert");
                builder.AddAttribute(27, CssScope);
                builder.AddContent(28, ResultMessage);
                builder.CloseElement();
            }
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "mfa-instruction");
            builder.AddAttribute(31, CssScope);
            builder.AddContent(32, GetInstructionText());
            builder.CloseElement();
            builder.AddMarkupContent(33, "\n            \n            ");

            // Main form: the text box posts as Input.Code, and the hidden field below posts the
            // current method so the next request still knows it.
            builder.OpenComponent<EditForm>(34);
            builder.AddComponentParameter(35, "Model", Input);
            builder.AddComponentParameter(36, "FormName", "mfaCodeInput");
            // Creating the callback with this component as receiver makes the component re-render
            // after the handler runs.
            builder.AddComponentParameter(37, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(OnValidSubmit)));
            builder.AddComponentParameter(38, "method", "post");
            builder.AddAttribute(39, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(40);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(41, "\n                \n                ");
                formBuilder.OpenElement(42, "div");
                formBuilder.AddAttribute(43, "class", "mfa-code-input");
                formBuilder.AddAttribute(44, CssScope);
                formBuilder.OpenComponent<InputText>(45);
                formBuilder.AddComponentParameter(46, "id", "mfaCode");
                // The name must stay Input.Code for the post to bind to the Input property.
                formBuilder.AddComponentParameter(47, "name", "Input.Code");
                formBuilder.AddComponentParameter(48, "class", "form-control mfa-code-textbox");
                formBuilder.AddComponentParameter(49, "placeholder", "Enter code");
                formBuilder.AddComponentParameter(50, "style", "width: 100%; height: 44px; background: #2b3036; background-color: #2b3036; border: 1px solid #3d4a55; border-radius: 6px; color: #e6e8ea; font-size: 16px; padding: 0 16px; text-align: center; letter-spacing: 2px; box-sizing: border-box;");
                formBuilder.AddComponentParameter(51, "Value", Input.Code);
                formBuilder.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Input.Code = value));
                formBuilder.AddComponentParameter(53, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => Input.Code));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(54, "\n                \n                ");
                formBuilder.OpenElement(55, "input");
                formBuilder.AddAttribute(56, "type", "hidden");
                formBuilder.AddAttribute(57, "name", "SelectedAuthMethodValue");
                // Posts 0 when no method is chosen, which binds back as no selection.
                formBuilder.AddAttribute(58, "value", SelectedAuthMethodValue);
                formBuilder.AddAttribute(59, CssScope);
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(60, "\n            \n            ");

            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "mfa-buttons-container");
            builder.AddAttribute(63, CssScope);
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "mfa-buttons-row");
            builder.AddAttribute(66, CssScope);

            // A resend button shows only for the method currently selected, and each posts its own
            // named form carrying no code.
            if (ShowEmailOrSmsButton && isEmailOrSmsSelected)
            {
                builder.OpenComponent<EditForm>(67);
                builder.AddComponentParameter(68, "Model", Input);
                builder.AddComponentParameter(69, "method", "post");
                builder.AddComponentParameter(70, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(ResendEmailSms)));
                builder.AddComponentParameter(71, "FormName", "resendEmailSms");
                builder.AddAttribute(72, "ChildContent", (RenderFragment<EditContext>)(resendEmailSmsContext => buttonBuilder =>
                {
                    buttonBuilder.OpenComponent<DevExpress.Blazor.DxButton>(73);
                    buttonBuilder.AddComponentParameter(74, "CssClass", "mfa-auth-button");
                    buttonBuilder.AddComponentParameter(75, "Text", GetResendButtonText());
                    buttonBuilder.AddComponentParameter(76, "SubmitFormOnClick", true);
                    buttonBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            if (ShowMicrosoftAuthenticatorButton && isAuthenticatorSelected)
            {
                builder.OpenComponent<EditForm>(77);
                builder.AddComponentParameter(78, "Model", Input);
                builder.AddComponentParameter(79, "method", "post");
                builder.AddComponentParameter(80, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(ResendAuthenticator)));
                builder.AddComponentParameter(81, "FormName", "resendAuthenticator");
                builder.AddAttribute(82, "ChildContent", (RenderFragment<EditContext>)(resendAuthContext => buttonBuilder =>
                {
                    buttonBuilder.OpenComponent<DevExpress.Blazor.DxButton>(83);
                    buttonBuilder.AddComponentParameter(84, "CssClass", "mfa-auth-button");
                    buttonBuilder.AddComponentParameter(85, "Text", GetMicrosoftAuthenticatorButtonText());
                    buttonBuilder.AddComponentParameter(86, "SubmitFormOnClick", true);
                    buttonBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // A switch button needs both channels shown and offers the method not currently
            // selected. With no method selected, neither switch appears.
            if (ShowEmailOrSmsButton && ShowMicrosoftAuthenticatorButton)
            {
                if (isAuthenticatorSelected)
                {
                    builder.OpenComponent<EditForm>(87);
                    builder.AddComponentParameter(88, "Model", Input);
                    builder.AddComponentParameter(89, "method", "post");
                    builder.AddComponentParameter(90, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(SwitchToEmailSms)));
                    builder.AddComponentParameter(91, "FormName", "switchToEmailSms");
                    builder.AddAttribute(92, "ChildContent", (RenderFragment<EditContext>)(switchToEmailSmsContext => buttonBuilder =>
                    {
                        buttonBuilder.OpenComponent<DevExpress.Blazor.DxButton>(93);
                        buttonBuilder.AddComponentParameter(94, "CssClass", "mfa-auth-button");
                        buttonBuilder.AddComponentParameter(95, "Text", BackButtonText);
                        buttonBuilder.AddComponentParameter(96, "SubmitFormOnClick", true);
                        buttonBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                else if (isEmailOrSmsSelected)
                {
                    builder.OpenComponent<EditForm>(97);
                    builder.AddComponentParameter(98, "Model", Input);
                    builder.AddComponentParameter(99, "method", "post");
                    builder.AddComponentParameter(100, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(SwitchToAuthenticator)));
                    builder.AddComponentParameter(101, "FormName", "switchToAuthenticator");
                    builder.AddAttribute(102, "ChildContent", (RenderFragment<EditContext>)(switchToAuthContext => buttonBuilder =>
                    {
                        buttonBuilder.OpenComponent<DevExpress.Blazor.DxButton>(103);
                        buttonBuilder.AddComponentParameter(104, "CssClass", "mfa-auth-button");
                        buttonBuilder.AddComponentParameter(105, "Text", "Send Microsoft Authenticator QR Code");
                        buttonBuilder.AddComponentParameter(106, "SubmitFormOnClick", true);
                        buttonBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(107, "\n            \n            ");

            builder.OpenElement(108, "div");
            builder.AddAttribute(109, "class", "mfa-footer");
            builder.AddAttribute(110, CssScope);
            // Ok form: posts to OnValidSubmit like the main form, but its code comes from the
            // hidden okCodeValue field that the script below fills.
            builder.OpenComponent<EditForm>(111);
            builder.AddComponentParameter(112, "Model", Input);
            builder.AddComponentParameter(113, "method", "post");
            builder.AddComponentParameter(114, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(OnValidSubmit)));
            builder.AddComponentParameter(115, "FormName", "okForm");
            builder.AddAttribute(116, "ChildContent", (RenderFragment<EditContext>)(okContext => okBuilder =>
            {
                // The script finds this field by the id okCodeValue, so renaming either side stops
                // the Ok button from sending the code.
                okBuilder.AddMarkupContent(117, "<input type=\"hidden\" name=\"Input.Code\" id=\"okCodeValue\" b-1xjphmljue>\n                    ");
                okBuilder.OpenElement(118, "input");
                okBuilder.AddAttribute(119, "type", "hidden");
                okBuilder.AddAttribute(120, "name", "SelectedAuthMethodValue");
                okBuilder.AddAttribute(121, "value", SelectedAuthMethodValue);
                okBuilder.AddAttribute(122, CssScope);
                okBuilder.CloseElement();
                okBuilder.AddMarkupContent(123, "\n                    \n                    ");
                okBuilder.OpenComponent<DevExpress.Blazor.DxButton>(124);
                okBuilder.AddComponentParameter(125, "CssClass", "mfa-ok-button");
                okBuilder.AddComponentParameter(126, "Text", "Ok");
                okBuilder.AddComponentParameter(127, "SubmitFormOnClick", true);
                okBuilder.AddComponentParameter(128, "RenderStyle", DevExpress.Blazor.ButtonRenderStyle.Primary);
                okBuilder.AddComponentParameter(129, "RenderStyleMode", DevExpress.Blazor.ButtonRenderStyleMode.Contained);
                okBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(130, "\n                \n                ");
            // The Cancel form posts only its form name, and Cancel does not read the model.
            builder.OpenComponent<EditForm>(131);
            builder.AddComponentParameter(132, "Model", Input);
            builder.AddComponentParameter(133, "method", "post");
            builder.AddComponentParameter(134, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(Cancel)));
            builder.AddComponentParameter(135, "FormName", "cancelForm");
            builder.AddAttribute(136, "ChildContent", (RenderFragment<EditContext>)(cancelContext => cancelBuilder =>
            {
                cancelBuilder.OpenComponent<DevExpress.Blazor.DxButton>(137);
                cancelBuilder.AddComponentParameter(138, "CssClass", "mfa-cancel-button");
                cancelBuilder.AddComponentParameter(139, "Text", "Cancel");
                cancelBuilder.AddComponentParameter(140, "SubmitFormOnClick", true);
                cancelBuilder.AddComponentParameter(141, "RenderStyle", DevExpress.Blazor.ButtonRenderStyle.Secondary);
                cancelBuilder.AddComponentParameter(142, "RenderStyleMode", DevExpress.Blazor.ButtonRenderStyleMode.Contained);
                cancelBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(143, "\n            \n            ");
            // Copies the code box into the Ok form's hidden field on each input, on blur, when the
            // Ok form submits and once at load, so pressing Ok sends what was typed. Both fields
            // are found by id.
            builder.AddMarkupContent(144, "<script b-1xjphmljue>\n                // Sync the MFA code input to the OK form's hidden field\n                (function() {\n                    const codeInput = document.getElementById('mfaCode');\n                    const okCodeHidden = document.getElementById('okCodeValue');\n                    \n                    if (codeInput && okCodeHidden) {\n                        // Sync on every input change\n                        codeInput.addEventListener('input', function() {\n                            okCodeHidden.value = codeInput.value;\n                        });\n                        \n                        // Sync on blur\n                        codeInput.addEventListener('blur', function() {\n                            okCodeHidden.value = codeInput.value;\n                        });\n                        \n                        // Sync on form submission\n                        const okForm = okCodeHidden.closest('form');\n                        if (okForm) {\n                            okForm.addEventListener('submit', function() {\n                                okCodeHidden.value = codeInput.value;\n                            });\n                        }\n                        \n                        // Initial sync\n                        okCodeHidden.value = codeInput.value;\n                    }\n                })();\n            </script>");
            // Closes mfa-body, then the card, then the login-page div, matching the three that
            // were still open.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
