/*
 * Renders the account login page and handles its posted form, signing a user in with ASP.NET Core
 * Identity and tying each sign-in to a fresh session token. A valid submit calls LoginUser, which
 * checks the user, the password, the license and the user group in turn. Any of those failures
 * sets errorMessage and returns, and the page then shows the message through StatusMessage. On
 * success the token is stored as a NameIdentifier user claim, written to the user's QlmProfiles
 * row by SwitchToSpidAsync and carried in the cookie's SessionToken claim, and the browser is
 * force-loaded to its next page. If the user already has an active session, the attempt is logged
 * and audited, and the grace period is waited out before the new token takes over.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using QlmServerHelper;
using QlmServerHelper.Data;
using QlmPortalNetCore.Components.Account.Shared;
using QlmPortalNetCore.Resources;
using QlmPortalNetCore.Services;
using QlmServerUtils;

namespace QlmPortalNetCore.Components.Account.Pages
{
    [Layout(typeof(AccountLayout))]
    [Route("/Account/Login")]
    public partial class Login : ComponentBase
    {
		/// <summary>
		/// Passed as the module name to every LogEvent call in this component.
		/// </summary>
		private const string QlmPortalModuleName = "Login";

		/// <summary>
		/// CSS isolation attribute added to every element so the page's scoped styles match. The
		/// same value is written literally into the raw markup strings near the end of
		/// BuildRenderTree, so both must change together.
		/// </summary>
		private const string ScopeAttribute = "b-e02xvlf6zy";

		/// <summary>
		/// Null hides the StatusMessage text. It is set by OnParametersSet and by the failure paths
		/// of LoginUser.
		/// </summary>
		private string? errorMessage;

		[Inject]
		private SignInManager<ApplicationUser> SignInManager { get; set; } = default!;

		[Inject]
		private UserManager<ApplicationUser> UserManager { get; set; } = default!;

		[Inject]
		private NavigationManager NavigationManager { get; set; } = default!;

		[Inject]
		private IConfiguration Configuration { get; set; } = default!;

		[Inject]
		private QlmPortalSession PortalSession { get; set; } = default!;

		[Inject]
		private IServiceScopeFactory ServiceScopeFactory { get; set; } = default!;

		/// <summary>
		/// Supplies the request headers, the connection address and the HTTP session that the
		/// pending and two-factor paths use to store SessionData.
		/// </summary>
		[CascadingParameter]
		private HttpContext HttpContext { get; set; } = default!;

		/// <summary>
		/// Filled from posted fields named Input.Username, Input.Password and Input.RememberMe,
		/// which are the name attributes written in BuildRenderTree.
		/// </summary>
		[SupplyParameterFromForm]
        private InputModel Input { get; set; } = new();

        /// <summary>
        /// Read back as the target after sign-in only when IsLocalReturnUrl accepts it. On the
        /// pending and two-factor paths it is passed on as a query value instead.
        /// </summary>
        [SupplyParameterFromQuery]
        private string? ReturnUrl { get; set; }

		/// <summary>
		/// Carried forward as is_avkey onto every redirect target built in LoginUser.
		/// </summary>
		[SupplyParameterFromQuery(Name = "is_avkey")]
		private string? ActivationKey { get; set; } = null;

		/// <summary>
		/// Passed to UrlGenerator so the forgot-password link keeps the same sidebar state.
		/// </summary>
		[SupplyParameterFromQuery(Name = "toggledSidebar")]
		public bool ToggledSidebar { get; set; } = false;

		// Preserved across PRG redirect when concurrent login is detected
		[SupplyParameterFromQuery(Name = "concurrentLogin")]
		public bool ConcurrentLoginDetected { get; set; } = false;

		/// <summary>
		/// Handed to QlmIdentityUserManager for the license check.
		/// </summary>
		[Inject]
        private IServiceProvider ServiceProvider { get; set; } = default!;

		/// <summary>
		/// A second Identity stack keyed on QlmIdentityUser. It is used only to build the managers
		/// for CheckLicense, while sign-in itself runs on the ApplicationUser managers.
		/// </summary>
		[Inject]
		private UserManager<QlmIdentityUser> QlmUserManager { get; set; } = default!;

        [Inject]
        private SignInManager<QlmIdentityUser> QlmSignInManager { get; set; } = default!;
		
		[Inject]
		private QlmPortalApp PortalApp { get; set; } = default!;

		/// <summary>
		/// Holds the grace period, which LoginUser sets from configuration each time it detects a
		/// concurrent session.
		/// </summary>
		[Inject]
		private ConcurrentSessionService ConcurrentSession { get; set; } = default!;

		/// <summary>
		/// Every use of the injected QlmPortalApp in this component goes through this accessor.
		/// </summary>
		private QlmPortalApp QlmPortal()
		{
			return PortalApp;
		}

		/// <summary>
		/// The Required attributes are checked by the DataAnnotationsValidator in the form, so
		/// OnValidSubmit, and with it LoginUser, never runs with an empty username or password.
		/// </summary>
		private sealed class InputModel
        {
			[Required]
			public string Username { get; set; } = "";

			[Required]
            [DataType(DataType.Password)]
            public string Password { get; set; } = "";

            [Display(Name = "Remember me?")]
            public bool RememberMe { get; set; } = false;
        }

        /// <summary>
        /// Runs on every parameter set, including a form post, before rendering.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // Guarantees a non-null model before BuildRenderTree reads Input.Username and
            // Input.Password.
            Input ??= new();

			// Show error message on page refresh (triggered by concurrent login redirect)
			if (ConcurrentLoginDetected)
				errorMessage = QlmLogonResources.GetString("ConcurrentLoginResource");
		}

		// Delay (in ms) per retry attempt when storing the session token.
		private const int ConcurrentLoginGracePeriodMs = 3000;

		/// <summary>
		/// Order matters: the password and lockout checks come before any profile, claim or session
		/// change, and the new session token is made only after the active-session check has read
		/// the stored one. All failure exits leave the user signed out, with errorMessage set or
		/// the browser redirected.
		/// </summary>
		public async Task LoginUser()
		{
			// Clears a message left by an earlier attempt or by the concurrentLogin query flag.
			errorMessage = null;

			// Tries the entry as a user name first, then as an e-mail. Both an unknown user and a
			// wrong password show the same LoginFailureResource text; only the log event id (1049
			// or 1063) tells them apart.
			ApplicationUser? user = await UserManager.FindByNameAsync(Input.Username);
			if (user == null)
				user = await UserManager.FindByEmailAsync(Input.Username);

			if (user == null)
			{
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1049, (QlmPortalApp.EventType)QlmPortalApp.MSG_ERROR, QlmLogonResources.GetLogonMsg(), "", "LoginUser: Unknown username=" + Input.Username + ".");
				errorMessage = QlmLogonResources.GetString("LoginFailureResource");
				return;
			}

			// Check if password is Membership Format
			bool isMembershipPasswdFormat = MembershipPasswordHasher<ApplicationUser>.IsMembershipFormat(user.PasswordHash ?? string.Empty);

			// Checks the password without signing in. PasswordSignInAsync below repeats the check
			// with lockout enabled.
			bool passwordValid = await UserManager.CheckPasswordAsync(user, Input.Password);
			if (!passwordValid)
			{
				// Counted, as the sign-in below (lockoutOnFailure) means: this return came first, so no failure locked out. As there,
				// not while the user is locked out (each fifth one locked the user out again: the lockout never ended under tries).
				if (!await UserManager.IsLockedOutAsync(user))
					await UserManager.AccessFailedAsync(user);
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1063, (QlmPortalApp.EventType)QlmPortalApp.MSG_ERROR, QlmLogonResources.GetLogonMsg(), "", "LoginUser: Invalid password for username=" + user.UserName + ".");
				errorMessage = QlmLogonResources.GetString("LoginFailureResource");
				return;
			}

			// The profile is kept in PortalSession and reused on later calls. Its AffiliateID
			// feeds the group check, and its AffiliateID, VendorID and UserType feed the sign-in
			// claims.
			if (PortalSession.UserProfile == null)
			{
				PortalSession.UserProfile = new BlazorWebProfile(user.Id, ServiceScopeFactory, UserManager);
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1064, (QlmPortalApp.EventType)QlmPortalApp.MSG_INFO, QlmLogonResources.GetLogonMsg(), "", "LoginUser: Created user profile for username=" + user.UserName + ".");
			}

			// These managers are built per call, only for the license check, against the
			// configured connection string and the current request.
			string connectionString = QlmPortalApp.GetConnectionString();
			QlmContext context = new QlmContext(connectionString, HttpContext);
			QlmIdentityUserManager identityUserManager = new QlmIdentityUserManager(QlmUserManager, QlmSignInManager, ServiceProvider);
			QlmUserAccountsMgr userAccountsMgr = new QlmUserAccountsMgr(context, 0, 3, identityUserManager);

			var (licenseValid, licenseMessage) = await QlmPortal().CheckLicense(PortalSession, userAccountsMgr, identityUserManager);
			// A failed license marks the shared QlmPortalApp as not validated and shows the
			// returned message. Nothing has been signed in or stored yet.
			if (!licenseValid)
			{
				QlmPortal().LicenseValidated = false;
				errorMessage = licenseMessage;
				return;
			}

			// Check the user group
			var profile = PortalSession.UserProfile;
			// An absent profile or AffiliateID gives an empty string here, not null.
			string userId = (profile != null ? profile.AffiliateID : null) ?? string.Empty;
			string logEvent = "";
			// On failure, logEvent is filled by ref with the error text that is logged below.
			QlmUserGroup ugrp = QlmPortal().FindAffiliateUserGroup(userId, PortalSession, ref logEvent);
			if (ugrp == null)
			{
				const int LogonError = 1;
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1065, (QlmPortalApp.EventType)LogonError, QlmLogonResources.GetLogonMsg(), "",
                    $"LogonUser: Failed to get user group for username={user.UserName}, userId={userId}, error={logEvent}");
				errorMessage = QlmLogonResources.GetLogMsgRes("GroupValidationFailure");
				return;
			}

			// The scope lives until LoginUser returns, so its DbContext is separate from those
			// that SwitchToSpidAsync opens per attempt.
			using var scope = ServiceScopeFactory.CreateScope();

			var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
			// A read-only snapshot of the token stored by the previous login, read before any new
			// token is written.
			var existingProfile = await dbContext.QlmProfiles
				.AsNoTracking()
				.FirstOrDefaultAsync(p => p.UserId == user.Id);

			// Check for concurrent login
			bool hasActiveSession = ConcurrentSession.HasActiveSession(existingProfile != null ? existingProfile.SessionToken : null);
			// Detection does not block the login. It records the kick-out for this user, logs and
			// audits the attempt, and the flow continues to the grace wait below.
			if (hasActiveSession)
			{
				// Reads the key ConcurrentLoginGracePeriodSeconds, defaulting to 3 when it is
				// absent, and sets it on the shared service before RecordKickOut.
				int gracePeriodSeconds = Configuration.GetValue("ConcurrentLoginGracePeriodSeconds", 3);
				ConcurrentSession.GracePeriodSeconds = gracePeriodSeconds;
				ConcurrentSession.RecordKickOut(user.Id);

				// Takes the first X-Forwarded-For header value as sent (which may itself be a
				// comma list), then the connection's remote address, then "unknown".
				string clientIp = HttpContext.Request.Headers["X-Forwarded-For"].FirstOrDefault()
					?? HttpContext.Connection.RemoteIpAddress?.ToString()
					?? "unknown";
				string userAgent = HttpContext.Request.Headers["User-Agent"].FirstOrDefault() ?? "unknown";
				string deviceInfo = ParseDeviceFromUserAgent(userAgent);
                string acceptLanguage = HttpContext.Request.Headers["Accept-Language"].FirstOrDefault() ?? string.Empty;
				string referer = HttpContext.Request.Headers["Referer"].FirstOrDefault() ?? string.Empty;
				// Keeps the last path segment of Referer, for example "Users?tab=2" from a referer
				// ending in "/portal/Users?tab=2". An absent referer, or one ending in '/', gives
				// an empty string.
				string currentPage = referer.Split('/').LastOrDefault()?.Trim() ?? "unknown";

				string logDetails = $"DeniedClient={clientIp} ({deviceInfo}), PreviousPage={currentPage}";
				if (!string.IsNullOrEmpty(acceptLanguage))
					logDetails += $", Locale={acceptLanguage}";

                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1066, (QlmPortalApp.EventType)QlmPortalApp.MSG_ERROR, QlmLogonResources.GetLogonMsg(), "",
                    $"LoginUser: Concurrent login for username={user.UserName}, GracePeriodSeconds={gracePeriodSeconds}, {logDetails}.");

                // Audit trail for login blocked by another client already logged in
                try
                {
                    QlmAuditTrailMgr auditTrailMgr = QlmPortal().AuditTrailMgr;
                    if (auditTrailMgr != null)
                        auditTrailMgr.AddAuditTrailRecord(1067, QlmLogonResources.GetLogonErrorMsg(), $"Login blocked from client username={user.UserName}, details={logDetails}.", user.UserName);
                }
                catch (Exception auditEx)
                {
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1068, (QlmPortalApp.EventType)QlmPortalApp.MSG_ERROR, QlmLogonResources.GetLogonMsg(), "", $"Audit trail error downloading file: {auditEx.Message}");
                }
            }

            // Assign session ID AFTER the check so the former session still matches
            string sessionId = Guid.NewGuid().ToString();

			// Grace period wait before taking over the session
			if (hasActiveSession)
				await ConcurrentSession.WaitForGracePeriodAsync(user.Id);

			// Replaces every stored NameIdentifier claim on the user with one that holds the new
			// sessionId. Removing them first leaves exactly one such claim.
			var claims = (await UserManager.GetClaimsAsync(user))
				.Where(c => c.Type == ClaimTypes.NameIdentifier)
				.ToList();
			foreach (var claim in claims)
				await UserManager.RemoveClaimAsync(user, claim);

			await UserManager.AddClaimAsync(user, new Claim(ClaimTypes.NameIdentifier, sessionId));

			// When this returns true the sign-in is deferred. The pending SessionData goes into
			// the HTTP session and the browser loads Home, with no password sign-in and no profile
			// write on this path.
			if (await CheckConcurrentLoginAsync())
			{
				var pendingSessionData = new QlmPortalSession.SessionData
				{
					UserId = user.Id,
					SessionToken = sessionId,
					RememberMe = Input.RememberMe,
					ReturnUrl = ReturnUrl
				};
				PortalSession.StoreInSession(HttpContext, pendingSessionData);

				string returnUrlActUser = "Home";
				if (!string.IsNullOrEmpty(ReturnUrl))
					returnUrlActUser += "?ReturnUrl=" + Uri.EscapeDataString(ReturnUrl);

				if (!string.IsNullOrEmpty(ActivationKey))
				{
					// Uses "&" when ReturnUrl already added the query, otherwise "?".
					string urlConnectStringActUser = returnUrlActUser.Contains('?') ? "&" : "?";
					returnUrlActUser += urlConnectStringActUser + "is_avkey=" + Uri.EscapeDataString(ActivationKey);
				}

				string reDirectedUrlActUser = new Uri(new Uri(NavigationManager.BaseUri), returnUrlActUser).ToString();
				NavigationManager.NavigateTo(reDirectedUrlActUser, forceLoad: true);
				return;
			}

			// The session token under the claim name the session reads (QlmPortalSession, /session-info; the MFA sign-in's).
			var claimsForSignIn = new List<Claim> { new Claim("SessionToken", sessionId) };

			// AffiliateID and VendorID claims are added only when non-empty. UserType is added
			// whenever a profile exists.
			if (PortalSession.UserProfile != null)
			{
				if (!string.IsNullOrEmpty(PortalSession.UserProfile.AffiliateID))
					claimsForSignIn.Add(new Claim("AffiliateID", PortalSession.UserProfile.AffiliateID));
				if (!string.IsNullOrEmpty(PortalSession.UserProfile.VendorID))
					claimsForSignIn.Add(new Claim("VendorID", PortalSession.UserProfile.VendorID));
				claimsForSignIn.Add(new Claim("UserType", PortalSession.UserProfile.UserType.ToString()));
			}

			// The user found above (by name or e-mail): the name form looks up the name only, so a log-on by e-mail failed here and
			// went to the fallback below, past the second step and the lockout.
			var result = await SignInManager.PasswordSignInAsync(user, Input.Password, Input.RememberMe, lockoutOnFailure: true);

			// On success the cookie issued by PasswordSignInAsync lacks the custom claims. It is
			// signed out and re-issued by SignInWithClaimsAsync with claimsForSignIn.
			if (result.Succeeded)
			{
				// Uses the flag captured before the password checks ran.
				if (isMembershipPasswdFormat)
					await MembershipPasswordHasher<ApplicationUser>.InvalidateOldMembershipPasswordAsync(connectionString, user.UserName ?? string.Empty);

				// Writes sessionId to the profile before the cookie is re-issued. The second call
				// after the sign-in writes it again, so the stored token matches the new cookie
				// even if another write landed in between.
				await SwitchToSpidAsync(user.Id, sessionId, 3);

				await SignInManager.SignOutAsync();

				await SignInManager.SignInWithClaimsAsync(user, Input.RememberMe, claimsForSignIn);
				// A pending sign-in left by an earlier log-on (held as concurrent) is not this one's: else a mailed code alone signed in.
				QlmPortalSession.ClearFromSession(HttpContext);

				await SwitchToSpidAsync(user.Id, sessionId, 3);

				// Registered after the session token is committed.
				ConcurrentSession.RegisterSession(sessionId);

                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1069, (QlmPortalApp.EventType)QlmPortalApp.MSG_INFO, QlmLogonResources.GetLogonMsg(), "", "username=" + user.UserName + " logged in successfully.");

                // Audit trail logon success
                try
                {
                    QlmAuditTrailMgr auditTrailMgr = QlmPortal().AuditTrailMgr;
                    if (auditTrailMgr != null)
                        auditTrailMgr.AddAuditTrailRecord(637, QlmLogonResources.GetLogMsgRes("LoginAuditEventRes"), QlmLogonResources.GetLogMsgRes("LoginAuditTrailSuccessRes"), user.UserName);
                }
                catch (Exception auditEx)
                {
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1070, (QlmPortalApp.EventType)QlmPortalApp.MSG_ERROR, QlmLogonResources.GetLogonMsg(), "", "Audit trail error, login success: " + auditEx.Message);
                }

                // Falls back to "Home" when ReturnUrl is empty or points outside this site's base
                // path.
                string returnUrl = IsLocalReturnUrl(ReturnUrl) ? ReturnUrl! : "Home";
                if (!string.IsNullOrEmpty(ActivationKey))
                {
                    string urlConnectString = returnUrl.Contains('?') ? "&" : "?";
                    returnUrl += urlConnectString + "is_avkey=" + Uri.EscapeDataString(ActivationKey);
                }
                // The session token goes with it: the session middleware keeps it as its QlmSessionToken cookie.
                returnUrl += (returnUrl.Contains('?') ? "&" : "?") + "QlmSessionToken=" + Uri.EscapeDataString(sessionId);
                string reDirectedUrl = new Uri(new Uri(NavigationManager.BaseUri), returnUrl).ToString();
				NavigationManager.NavigateTo(reDirectedUrl, forceLoad: true);
			}
			else if (result.RequiresTwoFactor)
			{
				// The LoginWith2fa page receives the user, token and flags through the HTTP
				// session, since no sign-in cookie with the session claims exists yet.
				var sessionData = new QlmPortalSession.SessionData
				{
					UserId = user.Id,
					SessionToken = sessionId,
					RememberMe = Input.RememberMe,
					ReturnUrl = ReturnUrl
				};
				PortalSession.StoreInSession(HttpContext, sessionData);

				// GetUriWithQueryParameters drops a parameter whose value is null, so a missing
				// ReturnUrl adds nothing to the query. RememberMe is always added as true or
				// false.
				var routeValues = new Dictionary<string, object?>
				{
					["ReturnUrl"] = ReturnUrl,
					["RememberMe"] = Input.RememberMe
				};
				if (!string.IsNullOrEmpty(ActivationKey))
					routeValues["is_avkey"] = ActivationKey;
				string navigate = NavigationManager.GetUriWithQueryParameters("Account/LoginWith2fa", routeValues);
				string reDirectedUtl = new Uri(new Uri(NavigationManager.BaseUri), navigate).ToString();
				NavigationManager.NavigateTo(reDirectedUtl, forceLoad: true);
			}
			else if (result.IsLockedOut)
			{
                // lockoutOnFailure means this sign-in's own failure also counts toward the
                // lockout. No token is written before the redirect.
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1071, (QlmPortalApp.EventType)QlmPortalApp.MSG_ERROR, QlmLogonResources.GetLogonMsg(), "", "username=" + user.UserName + " is locked out.");
				string reDirectedUrl = new Uri(new Uri(NavigationManager.BaseUri), "Account/Lockout").ToString();
				NavigationManager.NavigateTo(reDirectedUrl, forceLoad: true);
			}
			else
			{
				// Fallback: sign in with the session claims
				await SwitchToSpidAsync(user.Id, sessionId, 3);

				// No SignOutAsync is needed here, because a result that is neither success,
				// two-factor nor lockout leaves no cookie from PasswordSignInAsync. The same token
				// write, registration and redirect follow as on success.
				await SignInManager.SignInWithClaimsAsync(user, Input.RememberMe, claimsForSignIn);

				await SwitchToSpidAsync(user.Id, sessionId, 3);

				ConcurrentSession.RegisterSession(sessionId);

                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1069, (QlmPortalApp.EventType)QlmPortalApp.MSG_INFO, QlmLogonResources.GetLogonMsg(), "", "username=" + user.UserName + " logged in successfully.");

                string returnUrl = IsLocalReturnUrl(ReturnUrl) ? ReturnUrl! : "Home";
                if (!string.IsNullOrEmpty(ActivationKey))
                {
                    string urlConnectString = returnUrl.Contains('?') ? "&" : "?";
                    returnUrl += urlConnectString + "is_avkey=" + Uri.EscapeDataString(ActivationKey);
                }
                // The session token goes with it: the session middleware keeps it as its QlmSessionToken cookie.
                returnUrl += (returnUrl.Contains('?') ? "&" : "?") + "QlmSessionToken=" + Uri.EscapeDataString(sessionId);
                string reDirectedUrl = new Uri(new Uri(NavigationManager.BaseUri), returnUrl).ToString();
				NavigationManager.NavigateTo(reDirectedUrl, forceLoad: true);
			}
		}

		/// <summary>
		/// Resolved per render from the request and configuration.
		/// </summary>
		private string LogoPath()
		{
			return QlmPortalNetCore.Components.Pages.QlmPortal.GetLogoPath(HttpContext, Configuration);
		}

		private bool IsLocalReturnUrl(string? url)
		{
			if (string.IsNullOrEmpty(url))
				return false;

			Uri baseUri = new Uri(NavigationManager.BaseUri);
			return Uri.TryCreate(baseUri, url, out Uri? target)
				&& string.Equals(target.GetLeftPart(UriPartial.Authority), baseUri.GetLeftPart(UriPartial.Authority), StringComparison.OrdinalIgnoreCase)
				&& target.AbsolutePath.StartsWith(baseUri.AbsolutePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Upserts the user's QlmProfiles row with sessionToken, saves, then rereads it without
		/// tracking to confirm the stored value. Each attempt opens its own scope, so a context
		/// that failed is never reused. After a failed attempt it waits 3000 ms × attempt, so with
		/// three attempts the waits are 3 s and then 6 s. It returns true on the first confirmed
		/// write and false after the last failure. Only the first 8 characters of the token are
		/// logged.
		/// </summary>
		private async Task<bool> SwitchToSpidAsync(string userId, string sessionToken, int maxAttempts = 3)
		{
			for (int attempt = 1; attempt <= maxAttempts; attempt++)
			{
				try
				{
					using var scope = ServiceScopeFactory.CreateScope();

					var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
					var existingProfile = await dbContext.QlmProfiles
						.FirstOrDefaultAsync(p => p.UserId == userId);

					// The first login for a user creates the row; later logins overwrite
					// SessionToken.
					if (existingProfile == null)
					{
						var profile = new QlmProfile
						{
							UserId = userId,
							SessionToken = sessionToken
						};
						await dbContext.QlmProfiles.AddAsync(profile);
					}
					else
						existingProfile.SessionToken = sessionToken;

					await dbContext.SaveChangesAsync();

					var selectedProfile = await dbContext.QlmProfiles
						.AsNoTracking()
						.FirstOrDefaultAsync(p => p.UserId == userId);

					// A missing row or a different stored token counts as an incomplete attempt
					// and is retried.
					if (selectedProfile?.SessionToken == sessionToken)
					{
                        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1072, (QlmPortalApp.EventType)QlmPortalApp.MSG_INFO, QlmLogonResources.GetLogonMsg(), "", $"SwitchToSpidAsync: Completed SPID switch for userId={userId} on attempt {attempt}, token={sessionToken.Substring(0, 8)}");
						return true; // Token confirmed
					}

                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1073, (QlmPortalApp.EventType)QlmPortalApp.MSG_ERROR, QlmLogonResources.GetLogonMsg(), "", $"SwitchToSpidAsync: Incomplete SPID switch on attempt {attempt} for userId={userId}. Token={sessionToken.Substring(0, 8)}..., selected SessionToken={(string.IsNullOrEmpty(selectedProfile?.SessionToken) ? "NULL" : selectedProfile.SessionToken.Substring(0, 8))}...");
					if (attempt < maxAttempts)
						await Task.Delay(ConcurrentLoginGracePeriodMs * attempt);
				}
				catch (Exception ex)
				{
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1075, (QlmPortalApp.EventType)QlmPortalApp.MSG_ERROR, QlmLogonResources.GetLogonMsg(), "" , $"SwitchToSpidAsync: Exception on attempt {attempt} for userId={userId}, error={ex.Message}");
					if (attempt < maxAttempts)
						await Task.Delay(ConcurrentLoginGracePeriodMs * attempt);
				}
			}
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1075, (QlmPortalApp.EventType)QlmPortalApp.MSG_ERROR, QlmLogonResources.GetLogonMsg(), "", $"SwitchToSpidAsync: Failed to switch userId={userId} after {maxAttempts} attempts.");
			return false;
		}

		/// <summary>
		/// Parse User Agent string to extract device and operating system information
		/// </summary>
		private static string ParseDeviceFromUserAgent(string userAgent)
		{
			// "unknown" is the value the caller passes when the User-Agent header is absent.
			if (string.IsNullOrWhiteSpace(userAgent) || userAgent == "unknown")
				return "unknown";

			// The OS tests run in a fixed order and the first match wins. Android comes before the
			// Linux test because Android agents also contain "Linux". An iPhone agent's "like Mac
			// OS X" is followed by ")", not digits, so it falls through to the iOS pattern.
			string os = "unknown";
			var match = Regex.Match(userAgent, @"Windows NT ([\d\.]+)");
			if (match.Success)
				os = "Windows " + match.Groups[1].Value;
			else
			{
				// Versions keep their underscores, for example "macOS 10_15_7".
				match = Regex.Match(userAgent, @"Mac OS X ([\d_\.]+)");
				if (match.Success)
					os = "macOS " + match.Groups[1].Value;
				else
				{
					match = Regex.Match(userAgent, @"Android ([\d\.]+)");
					if (match.Success)
						os = "Android " + match.Groups[1].Value;
					else
					{
						match = Regex.Match(userAgent, @"CPU(?: iPhone)? OS ([\d_]+)");
						if (match.Success)
							os = "iOS " + match.Groups[1].Value;
						else
						{
							match = Regex.Match(userAgent, @"Ubuntu[/ ]([\d\.]+)");
							if (match.Success)
								os = "Ubuntu " + match.Groups[1].Value;
							else
							{
								// A ChromeOS agent contains both "X11" and "CrOS". Example: "CrOS
								// x86_64 14541.0.0" gives "ChromeOS x86_64 14541.0.0", and Trim
								// removes the trailing space when no CrOS version matches.
								match = Regex.Match(userAgent, @"X11");
								if (match.Success && userAgent.Contains("CrOS"))
								{
									var crosMatch = Regex.Match(userAgent, @"CrOS ([^;)]+)");
									os = ("ChromeOS " + (crosMatch.Success ? crosMatch.Groups[1].Value : "")).Trim();
								}
								else if (userAgent.Contains("Linux") || userAgent.Contains("X11"))
									os = "Linux";
							}
						}
					}
				}
			}

			// The order matters because Edge, Opera, Vivaldi and Samsung agents also contain
			// "Chrome" and "Safari/". The specific names are tested before Chrome, and Chrome is
			// tested before Safari.
			string browser = "unknown";
			if (userAgent.Contains("Edg/"))
			{
				browser = "Edge";
			}
			else if (userAgent.Contains("Firefox/"))
			{
				browser = "Firefox";
			}
			else if (userAgent.Contains("OPR/"))
			{
				browser = "Opera";
			}
			else if (userAgent.Contains("Vivaldi"))
			{
				browser = "Vivaldi";
			}
			else if (userAgent.Contains("SamsungBrowser"))
			{
				browser = "SamsungBrowser";
			}
			else if (userAgent.Contains("Chromium"))
			{
				browser = "Chromium";
			}
			else if (userAgent.Contains("Chrome"))
			{
				// Only Chrome gets a version, the major number alone, for example "Chrome 120".
				var versionMatch = Regex.Match(userAgent, @"Chrome/(\d+)");
				browser = versionMatch.Success ? "Chrome " + versionMatch.Groups[1].Value : "Chrome";
			}
			else if (userAgent.Contains("Safari/"))
			{
				browser = "Safari";
			}
			else if (userAgent.Contains("MSIE"))
			{
				browser = "MSIE";
			}

			// Example: a Windows Edge agent gives "Windows 10.0 | Edge".
			return $"{os} | {browser}";
		}

		/// <summary>
		/// Takes the configured "LogName" key, or the resource text when that key is absent, as the
		/// default for the "portal" LogName server property. Any exception falls back to the
		/// resource text alone.
		/// </summary>
		private string LogName()
		{
			try
			{
				string? strLogName = Configuration["LogName"];
				if (strLogName == null)
					strLogName = QlmLogonResources.GetString("LogonLogNameResource");

				QlmPortalApp portalApp = QlmPortal();
				return portalApp.spMgr.GetServerPropertyNow(HttpContext, "portal", "LogName", strLogName);
			}
			catch (Exception ex)
			{
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(QlmPortalModuleName, 1060, (QlmPortalApp.EventType)QlmPortalApp.MSG_ERROR, QlmLogonResources.GetLogonMsg(), "", $"LogName error: Exception occurred while retrieving log name from configuration or resources: {ex.Message}.");
				return QlmLogonResources.GetString("LogonLogNameResource");
			}

		}

		/// <summary>
		/// Builds the page by hand. The sequence numbers are fixed constants that Blazor's diffing
		/// relies on, so each must stay unique and tied to its position.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PageTitle>(0);
			builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
			{
				titleBuilder.AddContent(2, QlmLogonResources.GetString("PageResource1.Title"));
			}));
			builder.CloseComponent();
			builder.AddMarkupContent(3, "\n\n");
			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "login-page");
			builder.AddAttribute(6, ScopeAttribute);
			builder.OpenElement(7, "div");
			builder.AddAttribute(8, "class", "login-card");
			builder.AddAttribute(9, ScopeAttribute);
			builder.OpenElement(10, "div");
			builder.AddAttribute(11, "class", "login-header");
			builder.AddAttribute(12, ScopeAttribute);
			builder.OpenElement(13, "img");
			builder.AddAttribute(14, "src", LogoPath());
			builder.AddAttribute(15, "alt", "QLM");
			builder.AddAttribute(16, "class", "login-logo");
			builder.AddAttribute(17, ScopeAttribute);
			builder.CloseElement();
			builder.AddMarkupContent(18, "\n            ");
			builder.OpenElement(19, "span");
			builder.AddAttribute(20, "class", "login-title");
			builder.AddAttribute(21, ScopeAttribute);
			builder.AddContent(22, LogName());
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(23, "\n        ");
			builder.OpenElement(24, "div");
			builder.AddAttribute(25, "class", "login-body");
			builder.AddAttribute(26, ScopeAttribute);
			builder.OpenComponent<StatusMessage>(27);
			// errorMessage from LoginUser or OnParametersSet is shown as a danger message.
			builder.AddComponentParameter(28, "Message", errorMessage);
			builder.AddComponentParameter(29, "MessageType", "danger");
			builder.CloseComponent();
			builder.AddMarkupContent(30, "\n            ");
			builder.OpenComponent<EditForm>(31);
			builder.AddComponentParameter(32, "Model", Input);
			// A posted form named "login" is what fills the SupplyParameterFromForm Input
			// property; then, if the model validates, LoginUser runs.
			builder.AddComponentParameter(33, "method", "post");
			builder.AddComponentParameter(34, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, LoginUser));
			builder.AddComponentParameter(35, "FormName", "login");
			builder.AddComponentParameter(36, "id", "loginForm");
			builder.AddAttribute(37, "ChildContent", (RenderFragment<EditContext>)(editContext => formBuilder =>
			{
				formBuilder.OpenComponent<DataAnnotationsValidator>(38);
				formBuilder.CloseComponent();
				formBuilder.AddMarkupContent(39, "\n                ");
				formBuilder.OpenComponent<ValidationSummary>(40);
				formBuilder.AddComponentParameter(41, "class", "text-danger");
				formBuilder.AddComponentParameter(42, "role", "alert");
				formBuilder.CloseComponent();
				formBuilder.AddMarkupContent(43, "\n                ");
				formBuilder.OpenElement(44, "div");
				formBuilder.AddAttribute(45, "class", "form-group");
				formBuilder.AddAttribute(46, ScopeAttribute);
				formBuilder.OpenElement(47, "input");
				formBuilder.AddAttribute(48, "type", "text");
				// The name must stay "Input.Username" to bind to Input. The value echoes the
				// posted entry, so it survives a failed attempt.
				formBuilder.AddAttribute(49, "name", "Input.Username");
				formBuilder.AddAttribute(50, "id", "usernameInput");
				formBuilder.AddAttribute(51, "value", Input.Username);
				formBuilder.AddAttribute(52, "placeholder", QlmLogonResources.GetString("UserNameResourcePlaceHolder"));
				formBuilder.AddAttribute(53, "class", "login-input form-control");
				formBuilder.AddAttribute(54, "autocomplete", "username");
				formBuilder.AddAttribute(55, ScopeAttribute);
				formBuilder.CloseElement();
				formBuilder.CloseElement();
				formBuilder.AddMarkupContent(56, "\n                ");
				formBuilder.OpenElement(57, "div");
				formBuilder.AddAttribute(58, "class", "form-group");
				formBuilder.AddAttribute(59, ScopeAttribute);
				formBuilder.OpenElement(60, "input");
				formBuilder.AddAttribute(61, "type", "password");
				// The password value is echoed back on re-render in the same way.
				formBuilder.AddAttribute(62, "name", "Input.Password");
				formBuilder.AddAttribute(63, "id", "passwordInput");
				formBuilder.AddAttribute(64, "value", Input.Password);
				formBuilder.AddAttribute(65, "placeholder", QlmLogonResources.GetString("PasswordResourcePlaceHolder"));
				formBuilder.AddAttribute(66, "class", "login-input form-control");
				formBuilder.AddAttribute(67, "autocomplete", "current-password");
				formBuilder.AddAttribute(68, ScopeAttribute);
				formBuilder.CloseElement();
				formBuilder.CloseElement();
				formBuilder.AddMarkupContent(69, "\n                ");
				formBuilder.OpenElement(70, "div");
				formBuilder.AddAttribute(71, "class", "forgot-row");
				formBuilder.AddAttribute(72, ScopeAttribute);
				formBuilder.OpenElement(73, "a");
				formBuilder.AddAttribute(74, "class", "forgot-link");
				formBuilder.AddAttribute(75, "href", UrlGenerator.GetUrl("Account/ForgotPassword", ToggledSidebar));
				formBuilder.AddAttribute(76, ScopeAttribute);
				formBuilder.AddContent(77, "Forgot password?");
				formBuilder.CloseElement();
				formBuilder.CloseElement();
				formBuilder.AddMarkupContent(78, "\n                ");
				formBuilder.OpenElement(79, "div");
				formBuilder.AddAttribute(80, "class", "login-footer");
				formBuilder.AddAttribute(81, ScopeAttribute);
				formBuilder.OpenElement(82, "label");
				formBuilder.AddAttribute(83, "class", "remember-me");
				formBuilder.AddAttribute(84, ScopeAttribute);
				// The box before its hidden "false": the form binding takes the first value posted, so a ticked box is read as true.
				formBuilder.AddMarkupContent(85, "<input type=\"checkbox\" name=\"Input.RememberMe\" id=\"rememberMeCheckbox\" value=\"true\" @(Input.RememberMe ? \"checked\" : \"\") b-e02xvlf6zy>\n                        \n                        <input type=\"hidden\" name=\"Input.RememberMe\" value=\"false\" b-e02xvlf6zy>\n                        ");
				formBuilder.OpenElement(86, "span");
				formBuilder.AddAttribute(87, ScopeAttribute);
				formBuilder.AddContent(88, QlmLogonResources.GetString("Login1Resource1.RememberMeText"));
				formBuilder.CloseElement();
				formBuilder.CloseElement();
				formBuilder.AddMarkupContent(89, "\n                    ");
				formBuilder.OpenElement(90, "button");
				formBuilder.AddAttribute(91, "type", "submit");
				formBuilder.AddAttribute(92, "class", "login-button dxbl-btn");
				formBuilder.AddAttribute(93, "id", "loginButton");
				formBuilder.AddAttribute(94, ScopeAttribute);
				formBuilder.OpenElement(95, "span");
				formBuilder.AddAttribute(96, "id", "loginButtonText");
				formBuilder.AddAttribute(97, ScopeAttribute);
				formBuilder.AddContent(98, QlmLogonResources.GetString("Login1Resource1.LoginButtonText"));
				formBuilder.CloseElement();
				formBuilder.AddMarkupContent(99, "\n                        ");
				// The spinner starts hidden. The script below shows it, and hides the button text,
				// on submit.
				formBuilder.AddMarkupContent(100, "<span id=\"loginButtonSpinner\" class=\"login-spinner\" style=\"display: none;\" b-e02xvlf6zy><svg class=\"spinner-icon\" viewBox=\"0 0 24 24\" xmlns=\"http://www.w3.org/2000/svg\" b-e02xvlf6zy><circle class=\"spinner-circle\" cx=\"12\" cy=\"12\" r=\"10\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"3\" b-e02xvlf6zy></circle></svg>\n                            Signing in...\n                        </span>");
				formBuilder.CloseElement();
				formBuilder.CloseElement();
			}));
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(101, "\n\n");
			// Client-side only: localStorage keys qlm_remembered_username and qlm_remember_me
			// restore the username on load when the remember flag was "true". On submit the script
			// saves or clears them, then disables the button. A full page load after the redirect
			// renders the button enabled again.
			builder.AddMarkupContent(102, "<script b-e02xvlf6zy>\n    document.addEventListener('DOMContentLoaded', function() {\n        var form = document.getElementById('loginForm');\n        var button = document.getElementById('loginButton');\n        var buttonText = document.getElementById('loginButtonText');\n        var buttonSpinner = document.getElementById('loginButtonSpinner');\n        var usernameInput = document.getElementById('usernameInput');\n        var rememberMeCheckbox = document.getElementById('rememberMeCheckbox');\n        \n        // Restore saved username on page load\n        var savedUsername = localStorage.getItem('qlm_remembered_username');\n        var wasRemembered = localStorage.getItem('qlm_remember_me') === 'true';\n        \n        if (savedUsername && wasRemembered && usernameInput) {\n            usernameInput.value = savedUsername;\n        }\n        \n        if (wasRemembered && rememberMeCheckbox) {\n            rememberMeCheckbox.checked = true;\n        }\n        \n        if (form && button) {\n            form.addEventListener('submit', function(e) {\n                // Save or clear username based on Remember Me checkbox\n                if (rememberMeCheckbox && rememberMeCheckbox.checked) {\n                    localStorage.setItem('qlm_remembered_username', usernameInput ? usernameInput.value : '');\n                    localStorage.setItem('qlm_remember_me', 'true');\n                } else {\n                    localStorage.removeItem('qlm_remembered_username');\n                    localStorage.setItem('qlm_remember_me', 'false');\n                }\n                \n                // Show loading state\n                button.disabled = true;\n                if (buttonText) buttonText.style.display = 'none';\n                if (buttonSpinner) buttonSpinner.style.display = 'inline-flex';\n            });\n        }\n    });\n</script>");
		}

    }
}
