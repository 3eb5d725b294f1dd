extern alias portal;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Qlm.Tests.Part011;
using Qlm.Tests.Server;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;
using AffiliateService = portal::QlmPortalNetCore.Services.AffiliateService;
using ForgotPassword = portal::QlmPortalNetCore.Components.Account.Pages.ForgotPassword;
using ManageNavMenu = portal::QlmPortalNetCore.Components.Account.Shared.ManageNavMenu;
using QlmOrganizationsControl = portal::QlmPortalNetCore.Components.Shared.QlmOrganizationsControl;
using ResetPassword = portal::QlmPortalNetCore.Components.Account.Pages.ResetPassword;
using QlmChangePassword = portal::QlmPortalNetCore.Components.Shared.QlmChangePassword;
using ApplicationUser = QlmServerHelper.Data.ApplicationUser;
using BlazorWebProfile = portal::QlmPortalNetCore.Services.BlazorWebProfile;
using GridExportService = portal::QlmPortalNetCore.Services.GridExportService;
using PortalLicenseRecord = portal::QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord;
using MigrationController = portal::QlmPortalNetCore.Controllers.MigrationController;
using MembershipMigrationOptions = portal::QlmServerUtils.MembershipMigrationOptions;
using MembershipMigrationResult = portal::QlmServerUtils.MembershipMigrationResult;
using PortalProgram = portal::QlmPortalNetCore.Program;
using QlmPortalApp = portal::QlmPortalNetCore.QlmPortalApp;
using QlmPortalSession = portal::QlmPortalNetCore.Services.QlmPortalSession;

namespace Qlm.Tests.Part014
{
    /// <summary>The portal as <see cref="Portal"/> has it, in its own host: the tests behind the log-on set the state that a
    /// passed licence check leaves in this host's QlmPortalApp, so the refusal tests of the other host are untouched.</summary>
    public sealed class PortalBehindTheCheck : WebApplicationFactory<PortalProgram>
    {
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                .UseSetting("ConnectionStrings:QlmLicenseConnection", ServerDb.OdbcConnectionString)
                .UseSetting("AppSettings:webServiceUrl", "http://127.0.0.1:9/qlmservice.asmx")
                .UseSetting("AppSettings:PathBase", "")
                .ConfigureLogging(logging => logging.AddProvider(Log))
                .ConfigureTestServices(services =>
                {
                    // Each QlmPortalApp the portal makes, with the lifetime its start gives it, takes what the tests set.
                    ServiceDescriptor made = services.Last(d => d.ServiceType == typeof(QlmPortalApp));
                    services.Add(ServiceDescriptor.Describe(typeof(QlmPortalApp), sp => Prepared((QlmPortalApp)made.ImplementationFactory(sp)), made.Lifetime));
                });
        }

        private bool checkPassed;

        /// <summary>Set on each QlmPortalApp the portal makes (the licence server's address of a fixture).</summary>
        public Action<QlmPortalApp> EachApp;

        private QlmPortalApp Prepared(QlmPortalApp app)
        {
            app.PortalLicenseValid = app.LicenseValidated = checkPassed;
            EachApp?.Invoke(app);
            return app;
        }

        public HttpClient Browser() => CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

        /// <summary>The errors the portal logs, by category.</summary>
        public readonly ErrorLog Log = new ErrorLog();

        /// <summary>What QlmPortalApp.CheckLicense leaves when the portal's licence is valid (it then checks nothing more).</summary>
        public QlmPortalApp LicenceCheckPassed(IServiceProvider host = null)
        {
            checkPassed = true;
            QlmPortalApp app = (host ?? Services.CreateScope().ServiceProvider).GetRequiredService<QlmPortalApp>();
            app.PortalLicenseValid = true;
            app.LicenseValidated = true;
            app.ResetAffiliateGroup();
            return app;
        }

        /// <summary>A user group (affiliate) in the licence database and a portal user of it; no e-mail unless given.</summary>
        public async Task<ApplicationUser> UserOfANewGroup(string password, Action<QlmUserGroup> setGroup = null, Action<ApplicationUser> setUser = null)
        {
            ServerDb.LoadSchema(odbc: true);
            var context = new QlmContext(ServerDb.OdbcConnectionString);
            string group = "pg" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var userGroup = new QlmUserGroup(context, group, group, -1, -1, 100, 0, string.Empty);
            setGroup?.Invoke(userGroup);
            Assert.Equal(1, new QlmUserGroupMgr(context).DbAddUserGroup(userGroup));

            using IServiceScope scope = Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            var user = new ApplicationUser { UserName = "pu" + Guid.NewGuid().ToString("N").Substring(0, 8), AffiliateID = group };
            setUser?.Invoke(user);
            IdentityResult created = await users.CreateAsync(user, password);
            Assert.True(created.Succeeded, string.Join(";", created.Errors.Select(e => e.Description)));
            return user;
        }

        /// <summary>Posts the log-in form as a browser does (with "remember me" ticked: the form's fields of it in their order;
        /// with a return address: the log-in page as the portal's sign-in redirect names it).</summary>
        public async Task<HttpResponseMessage> LogOn(HttpClient client, string userName, string password, bool rememberMe = false, Uri referer = null, string returnUrl = null, string page = "/Account/Login")
        {
            page += returnUrl == null ? "" : "?ReturnUrl=" + Uri.EscapeDataString(returnUrl);
            string form = await client.GetStringAsync(page);
            string token = Regex.Match(form, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value;
            var fields = new List<KeyValuePair<string, string>>
            {
                new("_handler", "login"),
                new("Input.Username", userName),
                new("Input.Password", password),
                new("__RequestVerificationToken", token),
            };
            foreach (Match box in Regex.Matches(form, "<input type=\"(\\w+)\" name=\"Input.RememberMe\"[^>]* value=\"(\\w+)\""))
                if (rememberMe || box.Groups[1].Value == "hidden") fields.Add(new("Input.RememberMe", box.Groups[2].Value));
            var post = new HttpRequestMessage(HttpMethod.Post, page) { Content = new FormUrlEncodedContent(fields) };
            post.Headers.Referrer = referer;
            return await client.SendAsync(post);
        }
    }

    /// <summary>Keeps the exceptions that the portal logs as errors, with their category.</summary>
    public sealed class ErrorLog : ILoggerProvider
    {
        public readonly ConcurrentQueue<(string Category, Exception Error)> Errors = new ConcurrentQueue<(string, Exception)>();
        public ILogger CreateLogger(string category) => new Logger(this, category);
        public void Dispose() { }

        private sealed class Logger : ILogger
        {
            private readonly ErrorLog log;
            private readonly string category;
            public Logger(ErrorLog log, string category) { this.log = log; this.category = category; }
            public IDisposable BeginScope<TState>(TState state) => null;
            public bool IsEnabled(LogLevel level) => level >= LogLevel.Error;
            public void Log<TState>(LogLevel level, EventId id, TState state, Exception error, Func<TState, Exception, string> format)
            {
                if (error != null) log.Errors.Enqueue((category, error));
            }
        }
    }

    [Collection("ZallaTraEngine")]
    public class PortalJobsTests : IClassFixture<PortalBehindTheCheck>
    {
        private const string Password = "Passw0rd!x";
        private readonly PortalBehindTheCheck portal;

        public PortalJobsTests(PortalBehindTheCheck portal) => this.portal = portal;

        // Job 1 behind the licence check: the user of a group of the licence database is signed in and sent on to the
        // portal; the session information page then shows the signed-in user and the group's claim.
        [Fact]
        public async Task LogOnBehindTheLicenceCheckSignsInAndShowsTheSession()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password);
            using HttpClient client = portal.Browser();

            HttpResponseMessage posted = await portal.LogOn(client, user.UserName, Password);
            string body = await posted.Content.ReadAsStringAsync();
            Assert.True(posted.StatusCode == HttpStatusCode.Redirect, posted.StatusCode + " " + Regex.Match(body, "alert[^<]*<[^<]*").Value);
            Assert.EndsWith("/Home", posted.Headers.Location.AbsolutePath);
            Assert.Contains(posted.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application="));
            // The page log-on goes to answers: the portal page (no page served /Home).
            HttpResponseMessage home = await client.GetAsync(posted.Headers.Location);
            Assert.Equal(HttpStatusCode.OK, home.StatusCode);
            Assert.Contains("licenses-datagrid", await home.Content.ReadAsStringAsync());

            HttpResponseMessage info = await client.GetAsync("/session-info");
            string page = await info.Content.ReadAsStringAsync();
            Assert.Equal(HttpStatusCode.OK, info.StatusCode);
            Assert.Contains(user.UserName, page);
            Assert.Contains(user.AffiliateID, page);
            // The session token handed on with the portal's address is the sign-in's session token (the claim was named
            // as the user id, and the page showed "NOT FOUND").
            string token = System.Web.HttpUtility.ParseQueryString(posted.Headers.Location.Query)["QlmSessionToken"];
            Assert.Matches("Session Token \\(from Cookie\\):</td>\\s*<td[^>]*>" + token + "<", page);
        }

        // Job 1 past the account pages for a user with an e-mail address (the session middleware checks these): log-on
        // hands its session token on with the page it goes to, the middleware keeps it as its cookie after finding it in
        // the user's profile (the given SQL's dbo.Profiles, with the customer of the user's e-mail), and the portal page
        // then renders its licence grid. Before, such a user was signed out and sent to the log-in page: the profile
        // query met no table, and no token was ever handed to the browser.
        [Fact]
        public async Task UserWithAnEmailAddressStaysSignedInPastTheAccountPages()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID, CreationDate) VALUES (@n, @e, @c, NOW())", ("@n", user.UserName), ("@e", user.Email), ("@c", 914_500_000 + Random.Shared.Next(100_000)));
            try
            {
                using HttpClient client = portal.Browser();
                Uri home = (await portal.LogOn(client, user.UserName, Password)).Headers.Location;
                Assert.Contains("QlmSessionToken=", home.Query);

                HttpResponseMessage kept = await client.GetAsync(home);
                Assert.Equal("/Home", kept.Headers.Location?.OriginalString);
                Assert.Contains(kept.Headers.GetValues("Set-Cookie"), c => c.StartsWith("QlmSessionToken="));

                HttpResponseMessage page = await client.GetAsync("/QlmPortal");
                Assert.Equal(HttpStatusCode.OK, page.StatusCode);
                Assert.Contains("licenses-datagrid", await page.Content.ReadAsStringAsync());

                // An address with another (stale) token keeps the checked cookie: the middleware stored the address's token,
                // and the next page signed the user out.
                Assert.Equal("/QlmPortal", (await client.GetAsync("/QlmPortal?QlmSessionToken=" + Guid.NewGuid())).Headers.Location?.OriginalString);
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/QlmPortal")).StatusCode);

                // A log-on that goes back to an account page (the change-password page asked for while logged off): the token is kept
                // there too (the middleware checks no account page: none was kept, and the next page signed the user out).
                await client.GetAsync("/Account/Logout");
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync((await portal.LogOn(client, user.UserName, Password, returnUrl: "/Account/Manage/ChangePassword")).Headers.Location)).StatusCode);
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/QlmPortal")).StatusCode);
                // and a stale token on such a page keeps the cookie too (it was stored, and the next page signed the user out).
                await client.GetAsync("/Account/Manage/ChangePassword?QlmSessionToken=" + Guid.NewGuid());
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/QlmPortal")).StatusCode);
                // A log-on back to such a page whose address holds an earlier log-on's token (reloaded after a log-out) keeps its own.
                await client.GetAsync("/Account/Logout");
                Uri stale = (await client.GetAsync("/Account/Manage/ChangePassword?QlmSessionToken=" + Guid.NewGuid())).Headers.Location;
                await client.GetAsync((await portal.LogOn(client, user.UserName, Password, page: stale.PathAndQuery)).Headers.Location);
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/QlmPortal")).StatusCode);
                // The same back to a page the middleware checks: the address's two tokens were read joined ("old,new"), signed out.
                await client.GetAsync("/Account/Logout");
                stale = (await client.GetAsync("/QlmPortal?QlmSessionToken=" + Guid.NewGuid())).Headers.Location;
                Assert.Equal("/QlmPortal", (await client.GetAsync((await portal.LogOn(client, user.UserName, Password, page: stale.PathAndQuery)).Headers.Location)).Headers.Location?.OriginalString);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", user.Email));
                ServerDb.Scalar("DELETE FROM AspNetUsers WHERE Id = @id", ("@id", user.Id));
                ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = @g", ("@g", user.AffiliateID));
            }
        }

        /// <summary>The portal page of a circuit whose request is the signed-in user with the log-on's session token.</summary>
        private static portal::QlmPortalNetCore.Components.Pages.QlmPortal SignedInPage(IServiceScope scope, string userId, string token, NavigationManager navigation)
        {
            var signedIn = new System.Security.Claims.ClaimsIdentity(new[] { new System.Security.Claims.Claim(System.Security.Claims.ClaimTypes.NameIdentifier, userId), new System.Security.Claims.Claim("SessionToken", token) }, "Identity.Application");
            scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = new System.Security.Claims.ClaimsPrincipal(signedIn), RequestServices = scope.ServiceProvider };
            var page = new portal::QlmPortalNetCore.Components.Pages.QlmPortal();
            foreach (PropertyInfo injected in page.GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic).Where(p => p.IsDefined(typeof(InjectAttribute))))
                injected.SetValue(page, injected.PropertyType == typeof(NavigationManager) ? navigation : scope.ServiceProvider.GetService(injected.PropertyType));
            return page;
        }

        // The same under a path base (the setting AppSettings:PathBase): the middleware keeps the token as a cookie of the base and
        // sends the browser on to the clean address under it. Before, both were "//base" (the clean address another host). The
        // start serves the portal under the base (it did not: that address answered 404), and the page's language change and
        // log-out stay under it (they went to the host root, without the base's sign-in cookie: back to the log-in page, and
        // no sign-out).
        [Fact]
        public async Task SessionTokenIsKeptUnderThePathBase()
        {
            using WebApplicationFactory<PortalProgram> host = portal.WithWebHostBuilder(b => b.UseSetting("AppSettings:PathBase", "qlm"));
            portal.LicenceCheckPassed(host.Services.CreateScope().ServiceProvider);
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID, CreationDate) VALUES (@n, @e, @c, NOW())", ("@n", user.UserName), ("@e", user.Email), ("@c", 914_700_000 + Random.Shared.Next(100_000)));
            try
            {
                using HttpClient client = host.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
                HttpResponseMessage kept = await client.GetAsync((await portal.LogOn(client, user.UserName, Password, page: "/qlm/Account/Login")).Headers.Location);
                Assert.Equal("/qlm/Home", kept.Headers.Location?.OriginalString);
                Assert.Contains(kept.Headers.GetValues("Set-Cookie"), c => c.StartsWith("QlmSessionToken=") && c.Contains("path=/qlm;"));
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/qlm/Home")).StatusCode);
                // The base's own address (no slash after it) is sent the cookie too: the user stays signed in. Its path was "/qlm/",
                // which the browser does not send there: the middleware signed the user out.
                await client.GetAsync("/qlm");
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/qlm/Home")).StatusCode);

                // The page's language change, then its log-out (the sign-in cookie is the base's).
                string token = (string)ServerDb.Scalar("SELECT SessionToken FROM AspNet_QlmProfile WHERE UserId = @id", ("@id", user.Id));
                foreach (string handler in new[] { "ChangeLanguage", "LogoutAsync2" })
                {
                    var navigation = new PortalMfaTests.RecordingNavigation("http://localhost/qlm/", "http://localhost/qlm/QlmPortal");
                    using (IServiceScope scope = host.Services.CreateScope())
                    {
                        var page = SignedInPage(scope, user.Id, token, navigation);
                        MethodInfo method = page.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
                        await (method.Invoke(page, method.GetParameters().Length == 0 ? null : new object[] { "fr-FR" }) as Task ?? Task.CompletedTask);
                    }
                    Assert.Equal("/qlm/" + (handler == "LogoutAsync2" ? "Account/Login" : "QlmPortal"), (await client.GetAsync(navigation.Uri)).Headers.Location?.OriginalString);
                }
                Assert.StartsWith("/qlm/Account/Login", (await client.GetAsync("/qlm/QlmPortal")).Headers.Location?.AbsolutePath);
                // Signed in without the session's token cookie: the log-on the middleware sends the browser to returns under the base.
                await portal.LogOn(client, user.UserName, Password, page: "/qlm/Account/Login");
                string signedOut = (await client.GetAsync("/qlm/QlmPortal?ctx=1")).Headers.Location.OriginalString;
                Assert.StartsWith("/qlm/QlmPortal?ctx=1&", (await portal.LogOn(client, user.UserName, Password, page: signedOut)).Headers.Location.PathAndQuery);
                // A page's and a popup's images as their circuit renders them (no HTTP context: the setting's base) stay under the base:
                // the forgot-password page's logo and the organisations toolbar's icons were "qlm/images/...", which the base element
                // sends to "/qlm/qlm/images/..." (404).
                using (IServiceScope scope = host.Services.CreateScope())
                {
                    ((Microsoft.AspNetCore.Components.Routing.IHostEnvironmentNavigationManager)scope.ServiceProvider.GetRequiredService<NavigationManager>())
                        .Initialize("http://localhost/qlm/", "http://localhost/qlm/Account/ForgotPassword");
                    var page = new ForgotPassword();
                    foreach (PropertyInfo injected in typeof(ForgotPassword).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic).Where(p => p.IsDefined(typeof(InjectAttribute))))
                        injected.SetValue(page, scope.ServiceProvider.GetService(injected.PropertyType));
                    RenderFragment images = b =>
                    {
                        typeof(ForgotPassword).GetMethod("BuildRenderTree", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { b });
                        b.OpenComponent<QlmOrganizationsControl>(0);
                        b.AddComponentParameter(1, "IsVisible", true);
                        b.CloseComponent();
                    };
                    await using var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(scope.ServiceProvider, Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
                    string html = await renderer.Dispatcher.InvokeAsync(async () => (await renderer.RenderComponentAsync<CascadingValue<int>>(
                        ParameterView.FromDictionary(new Dictionary<string, object> { ["Value"] = 0, ["ChildContent"] = images }))).ToHtmlString());
                    Assert.Contains("src=\"/qlm/images/qlmportal.png\"", html);
                    Assert.Contains("src=\"/qlm/images/plus.png\"", html);
                }
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", user.Email));
            }
        }

        // Change password: on the change-password page the account menu marks its Password tab, which leads there (the tab
        // that led there was labelled Email, and the one labelled Password led to the other page).
        [Fact]
        public async Task AccountMenuMarksThePasswordTabOnTheChangePasswordPage()
        {
            using IServiceScope scope = portal.Services.CreateScope();
            ((Microsoft.AspNetCore.Components.Routing.IHostEnvironmentNavigationManager)scope.ServiceProvider.GetRequiredService<NavigationManager>())
                .Initialize("http://localhost/", "http://localhost/Account/ChangePasswordPortal");
            var menu = new ManageNavMenu();
            foreach (PropertyInfo injected in typeof(ManageNavMenu).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic).Where(p => p.IsDefined(typeof(InjectAttribute))))
                injected.SetValue(menu, scope.ServiceProvider.GetService(injected.PropertyType));
            await (Task)typeof(ManageNavMenu).GetMethod("OnInitializedAsync", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, null);
            RenderFragment tabs = b => typeof(ManageNavMenu).GetMethod("BuildRenderTree", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { b });
            await using var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(scope.ServiceProvider, Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
            string html = await renderer.Dispatcher.InvokeAsync(async () => (await renderer.RenderComponentAsync<CascadingValue<int>>(
                ParameterView.FromDictionary(new Dictionary<string, object> { ["Value"] = 0, ["ChildContent"] = tabs }))).ToHtmlString());
            Assert.Matches("dxbl-active[^>]*>Password<", html);
        }

        // Job 1, multi-factor sign-in by e-mail: the password step sends a user with two-factor sign-in on to the second
        // step's page (log-on sent the browser to "loginWith2fa" at the site's root, where no page stands); the MFA page mails a code with the template and SMTP server that the server's properties name (an SMTP
        // server on this machine), and the code from the mail signs the user in, once: its row is removed. Before, an e-mail
        // with a dash was refused (the code is kept under the e-mail without dashes), and a used code signed in again.
        [Fact]
        public async Task MultiFactorSignInMailsACodeThatSignsTheUserIn()
        {
            portal.LicenceCheckPassed();
            var smtp = new SmtpOnThisMachine();
            string template = "MfaCode" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO EmailTemplates (TemplateName, EmailSubject, EmailBody) VALUES (@t, 'Your code', 'Code: %AuthorizationCode%')", ("@t", template));
            var properties = new[] { ("smtp", "smtpServer", "127.0.0.1"), ("smtp", "smtpPort", smtp.Port.ToString()), ("smtp", "smtpFrom", "portal@localhost"), ("Gateway", "SendEmailFormat", template) };
            foreach (var (category, name, value) in properties)
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES (@c, @n, @v, 'string')", ("@c", category), ("@n", name), ("@v", value));
            }
            try
            {
                ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => { u.Email = u.UserName + "-mfa@example.test"; u.EmailConfirmed = true; u.TwoFactorEnabled = true; });
                using HttpClient client = portal.Browser();
                Uri secondStep = (await portal.LogOn(client, user.UserName, Password)).Headers.Location;
                Assert.Equal("/Account/LoginWith2fa", secondStep.AbsolutePath);
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(secondStep)).StatusCode);

                // Another browser of the user asking for a code at the same instant: one code is stored (each stored its own)
                using HttpClient other = portal.Browser();
                await other.GetAsync((await portal.LogOn(other, user.UserName, Password)).Headers.Location);
                string mfaPage = (await ServerDb.AtOnce("AuthTempCodes", () => Task.WhenAll(client.GetStringAsync("/Account/QlmMFA"), other.GetStringAsync("/Account/QlmMFA")))).Result[0];
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM AuthTempCodes WHERE ActivationKey = @e", ("@e", user.Email.Replace("-", "")))));
                Assert.True(smtp.Mail == await Task.WhenAny(smtp.Mail, Task.Delay(10000)), Regex.Match(mfaPage, "alert[^<]*<[^<]*").Value);
                Assert.Contains("RCPT TO:<" + user.Email + ">", smtp.Mail.Result);
                string code = Regex.Match(smtp.Mail.Result, @"Code: (\d+)").Groups[1].Value;
                Assert.NotEmpty(code);

                string form = await client.GetStringAsync("/Account/QlmMFACodeInput");
                var fields = new Dictionary<string, string>
                {
                    ["_handler"] = "mfaCodeInput",
                    ["Input.Code"] = code,
                    ["__RequestVerificationToken"] = Regex.Match(form, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value,
                };
                // A code of another e-mail is refused with the page's text (it showed the whole XML reply: it sought `Text`, not `error`).
                ServerDb.Scalar("INSERT INTO AuthTempCodes (ActivationKey, AuthCode, ExpiryDate, FailedAttempts) VALUES ('other@example.test', @c, UTC_TIMESTAMP() + INTERVAL 1 HOUR, 0)", ("@c", "x" + code));
                fields["Input.Code"] = "x" + code;
                string refused = await (await client.PostAsync("/Account/QlmMFACodeInput", new FormUrlEncodedContent(fields))).Content.ReadAsStringAsync();
                ServerDb.Scalar("DELETE FROM AuthTempCodes WHERE AuthCode = @c", ("@c", "x" + code));
                Assert.Matches("role=\"alert\"[^>]*>mfamismatch[^<]*<", refused);
                // One code posted at once from two browsers of the user signs one in (both were signed in)
                ServerDb.Scalar("INSERT INTO AuthTempCodes (ActivationKey, AuthCode, ExpiryDate, FailedAttempts) VALUES (@e, @c, UTC_TIMESTAMP() + INTERVAL 1 HOUR, 0)", ("@e", user.Email.Replace("-", "")), ("@c", "y" + code));
                using HttpClient third = portal.Browser();
                await portal.LogOn(third, user.UserName, Password);
                var posts = new List<Func<Task<HttpResponseMessage>>>();
                foreach (HttpClient b in new[] { other, third })
                {
                    var post = new FormUrlEncodedContent(new Dictionary<string, string>(fields) { ["Input.Code"] = "y" + code, ["__RequestVerificationToken"] =
                        Regex.Match(await b.GetStringAsync("/Account/QlmMFACodeInput"), "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value });
                    posts.Add(() => b.PostAsync("/Account/QlmMFACodeInput", post));
                }
                Assert.Single((await ServerDb.AtOnce("AuthTempCodes", () => Task.WhenAll(posts.Select(post => post())))).Result, r => r.Headers.TryGetValues("Set-Cookie", out var c) && c.Any(v => v.StartsWith(".AspNetCore.Identity.Application=")));
                fields["Input.Code"] = code;
                HttpResponseMessage signedIn = await client.PostAsync("/Account/QlmMFACodeInput", new FormUrlEncodedContent(fields));
                Assert.Contains(signedIn.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application="));
                // The session token is handed on with the page it goes to, as after the password log-on (the session middleware's cookie).
                string token = (string)ServerDb.Scalar("SELECT SessionToken FROM AspNet_QlmProfile WHERE UserId = @id", ("@id", user.Id));
                Assert.Equal(token, System.Web.HttpUtility.ParseQueryString(signedIn.Headers.Location.Query)["QlmSessionToken"]);
                Assert.Null(ServerDb.Scalar("SELECT ActivationKey FROM AuthTempCodes WHERE AuthCode = @c", ("@c", code)));
            }
            finally
            {
                foreach (var (category, name, _) in properties)
                    ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
            }
        }

        // Job 1, log-out (the portal page's handler, as its circuit calls it): the log-on's session ends, the browser sent to
        // the log-out page is signed out, and the user's next log-on signs in. Before, the handler ended the session named
        // by the user's name (the live sessions are kept by session token), so every later log-on of the user was held as a
        // concurrent one and not signed in; and no page served /Account/Logout (the browser stayed signed in).
        [Fact]
        public async Task LogOutEndsTheSessionAndTheUserLogsOnAgain()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID, CreationDate) VALUES (@n, @e, @c, NOW())", ("@n", user.UserName), ("@e", user.Email), ("@c", 914_900_000 + Random.Shared.Next(100_000)));
            using HttpClient client = portal.Browser();
            Uri home = (await portal.LogOn(client, user.UserName, Password)).Headers.Location;
            string token = System.Web.HttpUtility.ParseQueryString(home.Query)["QlmSessionToken"];
            await client.GetAsync(home);

            var navigation = new PortalMfaTests.RecordingNavigation();
            using (IServiceScope scope = portal.Services.CreateScope())
            {
                var page = SignedInPage(scope, user.Id, token, navigation);
                await (Task)page.GetType().GetMethod("LogoutAsync2", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);
            }
            Assert.Equal("/Account/Login", (await client.GetAsync(navigation.Uri)).Headers.Location?.OriginalString);
            Assert.Equal("/Account/Login", (await client.GetAsync("/QlmPortal")).Headers.Location?.AbsolutePath);

            // The next log-on in the same browser reaches the portal (the log-out left the old token's cookie, which the session
            // middleware read before the new token and signed the user out).
            portal.LicenceCheckPassed();
            Assert.Equal("/Home", (await client.GetAsync((await portal.LogOn(client, user.UserName, Password)).Headers.Location)).Headers.Location?.OriginalString);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/QlmPortal")).StatusCode);

            // The session timeout sends the browser to the log-out page straight: the session ends there too. Before, it stayed
            // live, and the user's next log-on was held as a concurrent one (not signed in) until the portal restarted.
            await client.GetAsync("/Account/Logout");
            portal.LicenceCheckPassed();
            Assert.Equal("/Home", (await client.GetAsync((await portal.LogOn(client, user.UserName, Password)).Headers.Location)).Headers.Location?.OriginalString);

            // A page that throws under the session middleware (the culture controller with no return address): the middleware
            // signs the user out, and the session ends with it. Before, it stayed live and the next log-on was held as concurrent;
            // and its token's cookie stayed, which the middleware read before the new log-on's token and signed that out too.
            Assert.StartsWith("/Account/Login?", (await client.GetAsync("/Culture/Set?culture=fr-FR")).Headers.Location?.OriginalString);
            portal.LicenceCheckPassed();
            Uri again = (await portal.LogOn(client, user.UserName, Password)).Headers.Location;
            Assert.Contains("QlmSessionToken=", again.OriginalString);
            Assert.Equal("/Home", (await client.GetAsync(again)).Headers.Location?.OriginalString);

            // A browser that kept the sign-in but not the session's token cookie (a session cookie, gone with the closed browser,
            // while a remembered sign-in stays): the middleware signs the user out, and the session ends with it (it stayed live).
            await client.GetAsync("/Account/Logout");
            portal.LicenceCheckPassed();
            await portal.LogOn(client, user.UserName, Password);
            Uri signedOut = (await client.GetAsync("/QlmPortal?ctx=1")).Headers.Location;
            Assert.StartsWith("/Account/Login?", signedOut?.OriginalString);
            portal.LicenceCheckPassed();
            // The log-on there goes back to the page asked for (it was handed as an empty RequestedUrl, read by nothing: /Home).
            Uri last = (await portal.LogOn(client, user.UserName, Password, page: signedOut.OriginalString)).Headers.Location;
            Assert.StartsWith("/QlmPortal?ctx=1&QlmSessionToken=", last.PathAndQuery);

            // The signed-in user's customer deleted, then (back, signed in again) the user: the next page signs the user out and
            // the session ends; the next log-on in the browser (the user's own, another user's) reaches the portal. Before, those
            // sign-outs left the token's cookie (read first: the new log-on was signed out too), and the first left the session live
            // (the user's next log-on was held as concurrent).
            string customer = "INSERT INTO Customers (FullName, Email, CustomerID, CreationDate) VALUES (@e, @e, @c, NOW())";
            await client.GetAsync(last);
            ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", user.Email));
            Assert.StartsWith("/Account/Login", (await client.GetAsync("/QlmPortal")).Headers.Location?.OriginalString);
            ServerDb.Scalar(customer, ("@e", user.Email), ("@c", 914_990_000 + Random.Shared.Next(10_000)));
            portal.LicenceCheckPassed();
            Assert.Equal("/Home", (await client.GetAsync((await portal.LogOn(client, user.UserName, Password)).Headers.Location)).Headers.Location?.OriginalString);
            ServerDb.Scalar("DELETE FROM AspNetUsers WHERE Id = @id", ("@id", user.Id));
            Assert.Equal("/Account/Login", (await client.GetAsync("/QlmPortal")).Headers.Location?.OriginalString);
            ApplicationUser other = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
            ServerDb.Scalar(customer, ("@e", other.Email), ("@c", 914_980_000 + Random.Shared.Next(10_000)));
            portal.LicenceCheckPassed();
            Assert.Equal("/Home", (await client.GetAsync((await portal.LogOn(client, other.UserName, Password)).Headers.Location)).Headers.Location?.OriginalString);

            // Another user's log-on in that browser, with no log-off: it reaches the portal, and the session it replaces ends (its user
            // logs on from another browser). Before, the old token's cookie (read first) signed the new log-on out at its first page,
            // and the old session stayed live: its user's log-ons were held as concurrent until a restart.
            ApplicationUser third = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
            ServerDb.Scalar(customer, ("@e", third.Email), ("@c", 914_970_000 + Random.Shared.Next(10_000)));
            portal.LicenceCheckPassed();
            Assert.Equal("/Home", (await client.GetAsync((await portal.LogOn(client, third.UserName, Password)).Headers.Location)).Headers.Location?.OriginalString);
            portal.LicenceCheckPassed();
            Assert.Contains("QlmSessionToken=", (await portal.LogOn(portal.Browser(), other.UserName, Password)).Headers.Location.Query);

            // A token cookie that is not the session's (damaged): the user is signed out, and the session ends with it. Before, it
            // stayed live: the user's next log-on was held as concurrent until a restart.
            await client.GetAsync("/Account/Logout");
            var jar = new CookieContainer();
            using HttpClient damaged = portal.CreateDefaultClient(new Uri("http://localhost"), new CookieContainerHandler(jar));
            portal.LicenceCheckPassed();
            await damaged.GetAsync((await portal.LogOn(damaged, third.UserName, Password)).Headers.Location);
            jar.Add(new Uri("http://localhost"), new Cookie("QlmSessionToken", Guid.NewGuid().ToString()));
            Assert.StartsWith("/Account/Login?", (await damaged.GetAsync("/QlmPortal")).Headers.Location?.OriginalString);
            portal.LicenceCheckPassed();
            Assert.Contains("QlmSessionToken=", (await portal.LogOn(damaged, third.UserName, Password)).Headers.Location.Query);

            // The signed-in user's e-mail changed by the licence server's account update (its UpdateUserAccount): the
            // next page signs the user out, and the session ends with it. Before, it stayed live: the next log-on was held as concurrent.
            await damaged.GetAsync("/Account/Logout");
            portal.LicenceCheckPassed();
            await damaged.GetAsync((await portal.LogOn(damaged, third.UserName, Password)).Headers.Location);
            Assert.Equal(HttpStatusCode.OK, (await damaged.GetAsync("/QlmPortal")).StatusCode);
            using (IServiceScope scope = portal.Services.CreateScope())
            {
                string message = string.Empty;
                var accounts = new QlmUserAccountsMgr(new QlmContext(ServerDb.OdbcConnectionString), -1, 3, new QlmIdentityUserManager(scope.ServiceProvider.GetRequiredService<UserManager<QlmIdentityUser>>(),
                    scope.ServiceProvider.GetRequiredService<SignInManager<QlmIdentityUser>>(), scope.ServiceProvider));
                Assert.True(accounts.UpdateAspUserAccount(new QlmUserAccount { UserName = third.UserName, Email = "n" + third.Email, AffiliateID = third.AffiliateID }, ref message), message);
            }
            Assert.Equal("/Account/Login", (await damaged.GetAsync("/QlmPortal")).Headers.Location?.OriginalString);
            portal.LicenceCheckPassed();
            Assert.Contains("QlmSessionToken=", (await portal.LogOn(portal.Browser(), third.UserName, Password)).Headers.Location.Query);
            ServerDb.Scalar("DELETE FROM Customers WHERE Email IN (@e, @o, @t)", ("@e", user.Email), ("@o", other.Email), ("@t", third.Email));
        }

        // Job 1, log-off after Identity renewed the signed-in principal (every 30 minutes; here at each request): the session
        // ends, and the user's next log-on signs in (a user with an e-mail address, whose token the session middleware checks). Before, the renewal dropped the sign-in's session token claim, so the
        // log-off ended no session and the next log-on was held as a concurrent one (not signed in).
        [Fact]
        public async Task LogOffAfterTheSignInWasRenewedEndsTheSession()
        {
            using WebApplicationFactory<PortalProgram> host = portal.WithWebHostBuilder(b => b.ConfigureServices(s => s.Configure<SecurityStampValidatorOptions>(o => o.ValidationInterval = TimeSpan.Zero)));
            portal.LicenceCheckPassed(host.Services.CreateScope().ServiceProvider);
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID, CreationDate) VALUES (@e, @e, @c, NOW())", ("@e", user.Email), ("@c", 914_700_000 + Random.Shared.Next(100_000)));
            using HttpClient client = host.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            await client.GetAsync((await portal.LogOn(client, user.UserName, Password)).Headers.Location);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/QlmPortal")).StatusCode);

            await client.GetAsync("/Account/Logout");
            Uri again = (await portal.LogOn(client, user.UserName, Password)).Headers.Location;
            Assert.Contains("QlmSessionToken=", again.OriginalString);

            // A password change: the renewal signs the user out, the session ends and its token cookie goes, and the new password logs
            // on. Before, the session stayed live (the log-on was held as concurrent) and the cookie signed the next log-on out.
            await client.GetAsync(again);
            using (IServiceScope scope = host.Services.CreateScope())
            {
                var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
                await users.ChangePasswordAsync(await users.FindByIdAsync(user.Id), Password, "N3w-Passw0rd");
            }
            Assert.Equal("/Account/Login", (await client.GetAsync("/QlmPortal")).Headers.Location?.AbsolutePath);
            Assert.Equal("/Home", (await client.GetAsync((await portal.LogOn(client, user.UserName, "N3w-Passw0rd")).Headers.Location)).Headers.Location?.OriginalString);
            ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", user.Email));
        }

        // Job 1 across a restart of the portal (a host made again on the same database and key ring; the live sessions are kept
        // in memory): the browser signed in before stays signed in, another browser's log-on then takes the session over and logs
        // off, and the first browser's user logs on again. Before, the session middleware signed it out for the old token but kept
        // that token's cookie, which it reads before a new log-on's token: each log-on in that browser was signed out at its first
        // page (and its session left live, so the user's log-ons from anywhere were then held as concurrent).
        [Fact]
        public async Task BrowserWhoseSessionWasTakenOverAfterARestartLogsOnAgain()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID, CreationDate) VALUES (@n, @e, @c, NOW())", ("@n", user.UserName), ("@e", user.Email), ("@c", 914_800_000 + Random.Shared.Next(100_000)));
            var cookies = new CookieContainer();
            using HttpClient before = portal.CreateDefaultClient(new Uri("http://localhost"), new CookieContainerHandler(cookies));
            await before.GetAsync((await portal.LogOn(before, user.UserName, Password)).Headers.Location);

            using WebApplicationFactory<PortalProgram> restarted = portal.WithWebHostBuilder(_ => { });
            portal.LicenceCheckPassed(restarted.Services.CreateScope().ServiceProvider);
            using HttpClient first = restarted.CreateDefaultClient(new Uri("http://localhost"), new CookieContainerHandler(cookies));
            using HttpClient second = restarted.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            Assert.Equal(HttpStatusCode.OK, (await first.GetAsync("/QlmPortal")).StatusCode);
            await second.GetAsync((await portal.LogOn(second, user.UserName, Password)).Headers.Location);
            // Its page as a browser reaches it from the log-in page (RequestedUrl from the Referer) is checked too (it was shown).
            Assert.StartsWith("/Account/Login?", (await first.GetAsync("/QlmPortal?RequestedUrl=%2FAccount%2FLogin")).Headers.Location?.OriginalString);
            await second.GetAsync("/Account/Logout");

            portal.LicenceCheckPassed(restarted.Services.CreateScope().ServiceProvider);
            await first.GetAsync((await portal.LogOn(first, user.UserName, Password)).Headers.Location);
            Assert.Equal(HttpStatusCode.OK, (await first.GetAsync("/QlmPortal")).StatusCode);
            ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", user.Email));
        }

        // Job 1, a log-on while another browser holds the user's session: the audit row of the blocked client names the page
        // it came from (the referer's last part). Before, it took the referer's first part, the scheme ("PreviousPage=http:").
        [Fact]
        public async Task ConcurrentLogOnIsAuditedWithThePageItCameFrom()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID, CreationDate) VALUES (@n, @e, @c, NOW())", ("@n", user.UserName), ("@e", user.Email), ("@c", 914_600_000 + Random.Shared.Next(100_000)));
            using HttpClient first = portal.Browser(), second = portal.Browser();
            await first.GetAsync((await portal.LogOn(first, user.UserName, Password)).Headers.Location);
            portal.LicenceCheckPassed();
            // By e-mail too, the log-on is held (sent on without a session token) while the user's own session stands.
            Assert.EndsWith("/Home", (await portal.LogOn(second, user.Email, Password, referer: new Uri("http://localhost/Account/Login"))).Headers.Location.OriginalString);
            Assert.Contains("PreviousPage=Login", Convert.ToString(ServerDb.Scalar("SELECT EventDescription FROM AuditTrail WHERE EventDescription LIKE @u", ("@u", "Login blocked from client username=" + user.UserName + ",%"))));
            // From a Chromebook the row names its system as its agent's platform gives it (before, the rest of the
            // agent after the platform's ')' too, as the platform has no ';' after "CrOS").
            second.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "Mozilla/5.0 (X11; CrOS x86_64 14541.0.0) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0.0.0 Safari/537.36");
            await portal.LogOn(second, user.UserName, Password);
            Assert.NotNull(ServerDb.Scalar("SELECT ID FROM AuditTrail WHERE EventDescription LIKE @u", ("@u", "Login blocked from client username=" + user.UserName + ",%(ChromeOS x86_64 14541.0.0 | Chrome 120)%")));
            // The blocked log-on's pending sign-in (kept for the MFA code pages) ends with the next log-on there: after it and a
            // log-out the MFA page sends no code for it (it did, and that code alone signed the user in).
            await first.GetAsync("/Account/Logout");
            portal.LicenceCheckPassed();
            await portal.LogOn(second, user.UserName, Password);
            await second.GetAsync("/Account/Logout");
            Assert.Equal("/Account/Login", (await second.GetAsync("/Account/QlmMFA")).Headers.Location?.AbsolutePath);
            ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", user.Email));
        }

        // Job 1, a wrong password posted from the log-in page as a browser posts it (with the page as Referer): the page
        // answers with its refusal. Before, the session middleware answered the post with a redirect to its own address with
        // a RequestedUrl from the Referer, which the browser follows as a GET: the refusal was never shown.
        [Fact]
        public async Task WrongPasswordPostedFromTheLogInPageShowsTheRefusal()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password);
            using HttpClient client = portal.Browser();

            HttpResponseMessage answer = await portal.LogOn(client, user.UserName, "Wrong0ne!x", referer: new Uri(client.BaseAddress, "/Account/Login"));

            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            Assert.Contains("LoginFailureResource", await answer.Content.ReadAsStringAsync());
        }

        // Job 1, lockout: a locked-out user who gives the right password, by user name or by e-mail, is sent to the lockout
        // page, which answers (log-on sent the browser to "lockout" at the site's root, where no page stands). Before, a log-on
        // by e-mail was signed in: the sign-in looked the user up by name only, failed, and the page's fallback signed in.
        [Fact]
        public async Task LockedOutUserIsSentToTheLockoutPage()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => { u.Email = u.UserName + "@example.test"; u.LockoutEnabled = true; u.LockoutEnd = DateTimeOffset.UtcNow.AddHours(1); });
            using HttpClient client = portal.Browser();

            foreach (string name in new[] { user.UserName, user.Email })
            {
                Uri lockout = (await portal.LogOn(client, name, Password)).Headers.Location;
                Assert.Equal("/Account/Lockout", lockout.AbsolutePath);
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(lockout)).StatusCode);
            }

            // Wrong passwords up to Identity's count (5) lock the user out: the right one is then sent there too.
            ApplicationUser guessed = await portal.UserOfANewGroup(Password);
            for (int i = 0; i < 5; i++) await portal.LogOn(client, guessed.UserName, "Wrong0ne!x");
            Assert.Equal("/Account/Lockout", (await portal.LogOn(client, guessed.UserName, Password)).Headers.Location.AbsolutePath);
            // Wrong passwords while locked out are not counted: the lockout ends when it was set to (it was set again at each fifth).
            object lockoutEnd = ServerDb.Scalar("SELECT LockoutEnd FROM AspNetUsers WHERE Id = @id", ("@id", guessed.Id));
            for (int i = 0; i < 5; i++) await portal.LogOn(client, guessed.UserName, "Wrong0ne!x");
            Assert.Equal(lockoutEnd, ServerDb.Scalar("SELECT LockoutEnd FROM AspNetUsers WHERE Id = @id", ("@id", guessed.Id)));

            // A user locked out while signed in elsewhere: also sent there (it was held as concurrent, with its session data kept,
            // and the mailed MFA code signed the locked-out user in).
            using HttpClient elsewhere = portal.Browser();
            ApplicationUser live = await portal.UserOfANewGroup(Password, setUser: u => u.LockoutEnabled = true);
            await portal.LogOn(elsewhere, live.UserName, Password);
            ServerDb.Scalar("UPDATE AspNetUsers SET LockoutEnd = UTC_TIMESTAMP() + INTERVAL 1 HOUR WHERE Id = @id", ("@id", live.Id));
            Assert.Equal("/Account/Lockout", (await portal.LogOn(client, live.UserName, Password)).Headers.Location.AbsolutePath);
        }

        // Job 1, forgot password (an interactive page: its form handler is called as its circuit calls it): a user without a
        // security question is mailed the reset link (the SMTP server the server's properties name, here on this machine),
        // whose page renders the reset form, and is sent on to the page that says the link was mailed; a user with one goes
        // to the page that asks it; both pages answer (they were named "ResetLinkSent" and "SecurityQuestionReset", where no
        // page stands). A mail that can't be sent (nothing listens at the port) is reported on the page, which stays; before,
        // the mail sender dropped the failure and the page said the link was mailed.
        [Fact]
        public async Task ForgotPasswordSendsTheUserOnToAPageThatAnswers()
        {
            async Task<(string Error, string Page)> Submit(string userName)
            {
                using IServiceScope scope = portal.Services.CreateScope();
                var page = new ForgotPassword();
                var navigation = new RecordingNavigation();
                foreach (PropertyInfo injected in typeof(ForgotPassword).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic).Where(p => p.IsDefined(typeof(InjectAttribute))))
                    injected.SetValue(page, injected.PropertyType == typeof(NavigationManager) ? navigation : scope.ServiceProvider.GetRequiredService(injected.PropertyType));
                const BindingFlags member = BindingFlags.Instance | BindingFlags.NonPublic;
                typeof(ForgotPassword).GetMethod("OnInitialized", member).Invoke(page, null);
                object input = typeof(ForgotPassword).GetProperty("Input", member).GetValue(page);
                input.GetType().GetProperty("Username").SetValue(input, userName);
                input.GetType().GetProperty("CaptchaCode").SetValue(input, typeof(ForgotPassword).GetField("_captchaCode", member).GetValue(page));
                await (Task)typeof(ForgotPassword).GetMethod("OnValidSubmit", member).Invoke(page, null);
                return ((string)input.GetType().GetProperty("ErrorMessage").GetValue(input), navigation.Uri);
            }
            void SmtpAt(int port)
            {
                foreach (var (name, value) in new[] { ("smtpServer", "127.0.0.1"), ("smtpPort", port.ToString()), ("smtpFrom", "portal@localhost") })
                {
                    ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='smtp' AND PropertyName=@n", ("@n", name));
                    ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES ('smtp', @n, @v, 'string')", ("@n", name), ("@v", value));
                }
            }
            using HttpClient client = portal.Browser();
            var smtp = new SmtpOnThisMachine();
            try
            {
                ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
                SmtpAt(OnThisMachine.FreePort());
                Assert.Equal(("Unable to send password reset email. Please try again later.", "http://localhost/Account/ForgotPassword"), await Submit(user.UserName));

                SmtpAt(smtp.Port);
                var (error, page) = await Submit(user.UserName);
                Assert.Null(error);
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(page)).StatusCode);
                Assert.True(smtp.Mail == await Task.WhenAny(smtp.Mail, Task.Delay(10000)));
                Assert.Contains("RCPT TO:<" + user.Email + ">", smtp.Mail.Result);
                var link = new Uri(WebUtility.HtmlDecode(Regex.Match(smtp.Mail.Result, "href='([^']+)'").Groups[1].Value));
                Assert.Contains("name=\"Input.Code\"", await client.GetStringAsync(link.PathAndQuery));
                // The link's code is the user's reset token: it sets the user's password.
                using (IServiceScope scope = portal.Services.CreateScope())
                {
                    var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
                    string token = Encoding.UTF8.GetString(Microsoft.AspNetCore.WebUtilities.WebEncoders.Base64UrlDecode(System.Web.HttpUtility.ParseQueryString(link.Query)["code"]));
                    Assert.True((await users.ResetPasswordAsync(await users.FindByIdAsync(user.Id), token, "R3set-Passw0rd")).Succeeded);
                }

                ApplicationUser asked = await portal.UserOfANewGroup(Password, setUser: u => { u.Email = u.UserName + "@example.test"; u.SecurityQuestion = "First pet?"; u.SecurityAnswer = "Rex"; });
                (error, page) = await Submit(asked.UserName);
                Assert.Null(error);
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(page)).StatusCode);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='smtp' AND PropertyName IN ('smtpServer', 'smtpPort', 'smtpFrom')");
            }
        }

        // Job 1, "remember me": a log-on with the box ticked keeps the sign-in past the browser session (its cookie has an
        // expiry). Before, the form posted its hidden "false" before the box, the form binding took the first value, and
        // every sign-in ended with the browser session.
        [Fact]
        public async Task RememberMeTickedKeepsTheSignInPastTheBrowserSession()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password);
            using HttpClient client = portal.Browser();
            HttpResponseMessage posted = await portal.LogOn(client, user.UserName, Password, rememberMe: true);
            Assert.Contains("expires=", posted.Headers.GetValues("Set-Cookie").Last(c => c.StartsWith(".AspNetCore.Identity.Application=")));
        }

        // Job 1, reset password: the page of the mailed link renders its form (its markup is the part's one Razor file),
        // and its handler, called as its circuit calls it, sets the new password and goes on to a page that answers.
        [Fact]
        public async Task ResetPasswordSetsTheNewPasswordFromTheMailedCode()
        {
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
            using IServiceScope scope = portal.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            string code = Microsoft.AspNetCore.WebUtilities.WebEncoders.Base64UrlEncode(Encoding.UTF8.GetBytes(
                await users.GeneratePasswordResetTokenAsync(await users.FindByIdAsync(user.Id))));
            using HttpClient client = portal.Browser();
            string form = await client.GetStringAsync("/Account/ResetPassword?code=" + code);
            Assert.Contains("name=\"Input.Code\"", form);

            var page = new ResetPassword();
            var navigation = new RecordingNavigation();
            const BindingFlags member = BindingFlags.Instance | BindingFlags.NonPublic;
            foreach (PropertyInfo injected in typeof(ResetPassword).GetProperties(member).Where(p => p.IsDefined(typeof(InjectAttribute))))
                injected.SetValue(page, injected.PropertyType == typeof(NavigationManager) ? navigation : scope.ServiceProvider.GetRequiredService(injected.PropertyType));
            typeof(ResetPassword).GetProperty("Code", member).SetValue(page, code);
            typeof(ResetPassword).GetMethod("OnInitialized", member).Invoke(page, null);
            object input = typeof(ResetPassword).GetProperty("Input", member).GetValue(page);
            input.GetType().GetProperty("Email").SetValue(input, user.Email);
            input.GetType().GetProperty("Password").SetValue(input, "weakpassword");
            await (Task)typeof(ResetPassword).GetMethod("ResetPasswordAsync", member).Invoke(page, null);
            // Refused; then a wrong log-on in another tab changes the user, and the page's circuit resets with a good password
            // (it failed on "Optimistic concurrency failure": the circuit kept the user as first read).
            using (IServiceScope other = portal.Services.CreateScope())
            {
                var others = other.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
                await others.AccessFailedAsync(await others.FindByIdAsync(user.Id));
            }
            input.GetType().GetProperty("Password").SetValue(input, "R3set-Passw0rd");

            await (Task)typeof(ResetPassword).GetMethod("ResetPasswordAsync", member).Invoke(page, null);
            Assert.True(await users.CheckPasswordAsync(await users.FindByIdAsync(user.Id), "R3set-Passw0rd"));
            Assert.EndsWith("ResetPasswordConfirmation", navigation.Uri);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(navigation.Uri)).StatusCode);
        }

        private sealed class RecordingNavigation : NavigationManager
        {
            public RecordingNavigation() => Initialize("http://localhost/", "http://localhost/Account/ForgotPassword");
            protected override void NavigateToCore(string uri, NavigationOptions options) => Uri = ToAbsoluteUri(uri).ToString();
        }

        // Job 1, change password: the signed-in user's form changes the password.
        [Fact]
        public async Task ChangePasswordChangesTheSignedInUsersPassword()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password);
            using HttpClient client = portal.Browser();
            Assert.Equal(HttpStatusCode.Redirect, (await portal.LogOn(client, user.UserName, Password)).StatusCode);

            string form = await client.GetStringAsync("/Account/Manage/ChangePassword");
            // The page holds the kick-out watcher of the portal's pages (its circuit as /session-info has it), which sends
            // a browser whose session another log-on took to the log-in page (it stayed on this page, seen in a browser).
            Assert.Contains("\"locationHash\":\"" + Regex.Match(await client.GetStringAsync("/session-info"), "\"locationHash\":\"(\\w+:\\d+)\"").Groups[1].Value + "\"", form);
            var fields = new Dictionary<string, string>
            {
                ["_handler"] = "change-password",
                ["Input.OldPassword"] = Password,
                ["Input.NewPassword"] = "N3w-Passw0rd",
                ["Input.ConfirmPassword"] = "N3w-Passw0rd",
                ["__RequestVerificationToken"] = Regex.Match(form, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value,
            };
            await client.PostAsync("/Account/Manage/ChangePassword", new FormUrlEncodedContent(new Dictionary<string, string>(fields) { ["Input.OldPassword"] = "Wr0ng-Passw0rd" }));
            using (IServiceScope before = portal.Services.CreateScope()) // a wrong current password changes nothing
            {
                var unchanged = before.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
                Assert.True(await unchanged.CheckPasswordAsync(await unchanged.FindByIdAsync(user.Id), Password));
            }
            // The portal page's popup, in a circuit that read the user before (opened once), changes it with the current password.
            using IServiceScope circuit = portal.Services.CreateScope();
            ((IHostEnvironmentAuthenticationStateProvider)circuit.ServiceProvider.GetRequiredService<AuthenticationStateProvider>()).SetAuthenticationState(
                Task.FromResult(new AuthenticationState(await circuit.ServiceProvider.GetRequiredService<SignInManager<ApplicationUser>>().CreateUserPrincipalAsync(user))));
            string told = null;
            async Task<string> Popup(string current)
            {
                var popup = new QlmChangePassword { OnSuccess = new EventCallback<string>(null, (Action<string>)(m => told = m)) };
                foreach (PropertyInfo injected in typeof(QlmChangePassword).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic).Where(p => p.IsDefined(typeof(InjectAttribute))))
                    injected.SetValue(popup, circuit.ServiceProvider.GetRequiredService(injected.PropertyType));
                await (Task)typeof(QlmChangePassword).GetMethod("OnParametersSetAsync", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup, null);
                if (current == null) return null;
                object input = typeof(QlmChangePassword).GetProperty("Input", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup);
                input.GetType().GetProperty("OldPassword").SetValue(input, current);
                input.GetType().GetProperty("NewPassword").SetValue(input, "P0pup-Passw0rd");
                await (Task)typeof(QlmChangePassword).GetMethod("OnSubmit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup, null);
                return (string)typeof(QlmChangePassword).GetField("_errorMessage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup);
            }
            await Popup(null);
            HttpResponseMessage posted = await client.PostAsync("/Account/Manage/ChangePassword", new FormUrlEncodedContent(fields));

            using IServiceScope scope = portal.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            Assert.True(await users.CheckPasswordAsync(await users.FindByIdAsync(user.Id), "N3w-Passw0rd"));
            // It was refused ("Incorrect password": checked against the password the circuit first read).
            Assert.Null(await Popup("N3w-Passw0rd"));
            using IServiceScope after = portal.Services.CreateScope();
            var changed = after.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            Assert.True(await changed.CheckPasswordAsync(await changed.FindByIdAsync(user.Id), "P0pup-Passw0rd"));
            Assert.NotNull(told); // the page is told, for its notice
            // A user deleted while signed in is sent to the log-in page (it went to Account/InvalidUser: no page, 404)
            ServerDb.Scalar("DELETE FROM AspNetUsers WHERE Id = @id", ("@id", user.Id));
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync((await client.GetAsync("/Account/Manage/ChangePassword")).Headers.Location)).StatusCode);
        }

        // Job 1, recovery codes: a signed-in user with two-factor sign-in gets ten new recovery codes.
        [Fact]
        public async Task RecoveryCodesAreGeneratedForTheSignedInUser()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => u.TwoFactorEnabled = true);
            using HttpClient client = portal.Browser();
            Assert.Equal(HttpStatusCode.Redirect, (await portal.LogOn(client, user.UserName, Password)).StatusCode);

            string form = await client.GetStringAsync("/Account/Manage/GenerateRecoveryCodes");
            var fields = new Dictionary<string, string>
            {
                ["_handler"] = "generate-recovery-codes",
                ["__RequestVerificationToken"] = Regex.Match(form, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value,
            };
            HttpResponseMessage posted = await client.PostAsync("/Account/Manage/GenerateRecoveryCodes", new FormUrlEncodedContent(fields));
            Assert.Contains("You generated new recovery codes.", await posted.Content.ReadAsStringAsync());

            using IServiceScope scope = portal.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            Assert.Equal(10, await users.CountRecoveryCodesAsync(await users.FindByIdAsync(user.Id)));
        }

        // Job 2 as far as it goes here: the portal page renders its licence grid, with its export menu, for the signed-in
        // user (the rows come from LicenseInfoService's SQL Server connection, which this machine lacks: none), with the ribbon
        // buttons its group allows. Before, the page's start ran only for addresses under /QlmPortals (no page's): the
        // user had no profile, so create was hidden from a group that may create, and delete shown to one that may not.
        [Fact]
        public async Task PortalPageRendersItsLicenceGridForTheSignedInUser()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password, g => { g.CanCreateKeys = true; g.CanDeleteKeys = false; });
            using HttpClient client = portal.Browser();
            Assert.Equal(HttpStatusCode.Redirect, (await portal.LogOn(client, user.UserName, Password)).StatusCode);

            HttpResponseMessage response = await client.GetAsync("/QlmPortal");
            string page = await response.Content.ReadAsStringAsync();
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("licenses-datagrid", page);
            Assert.Contains("dxbl-dropdown-items", page);
            Assert.Contains(user.UserName, page, StringComparison.OrdinalIgnoreCase);
            Assert.Contains("RibbonButtonItemResource1.Text", page);
            Assert.DoesNotContain("RibbonButtonItemResource5.Text", page);
        }

        // Affiliates: what a portal user may do is read from the user group of the licence database that the user belongs to
        // (nothing before the profile is known), for each of two users at once, one of a group that may create keys and one
        // of a group that may not. Before, the start kept one QlmPortalApp for all users, and its cached group (the first
        // one found) was every later user's: the second user had the first one's rights.
        [Fact]
        public async Task TwoUsersAtOnceEachHaveTheirOwnGroupsRights()
        {
            portal.LicenceCheckPassed();
            ApplicationUser admin = await portal.UserOfANewGroup(Password, g => { g.CanCreateKeys = true; g.CanExportKeys = false; });
            ApplicationUser clerk = await portal.UserOfANewGroup(Password, g => g.CanCreateKeys = false);
            (bool, bool) rights(ApplicationUser user, IServiceScope scope)
            {
                var session = scope.ServiceProvider.GetRequiredService<QlmPortalSession>();
                var affiliates = scope.ServiceProvider.GetRequiredService<AffiliateService>();
                Assert.False(affiliates.CanCreateKeys(session));
                session.UserProfile = new BlazorWebProfile(user.Id, scope.ServiceProvider.GetRequiredService<IServiceScopeFactory>(),
                    scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>());
                return (affiliates.CanCreateKeys(session), affiliates.CanExportKeys(session));
            }

            using IServiceScope first = portal.Services.CreateScope(), second = portal.Services.CreateScope();
            Assert.Equal((true, false), rights(admin, first));
            Assert.False(rights(clerk, second).Item1);
        }

        // Grid export: the licences shown are written to Excel, CSV and PDF with the visible columns in their order.
        [Fact]
        public void LicencesAreExportedToExcelCsvAndPdf()
        {
            var export = new GridExportService();
            var rows = new List<PortalLicenseRecord>
            {
                new PortalLicenseRecord { ActivationKey = "AK-ONE", Email = "one@example.test", SubscriptionExpiryDate = new DateTime(2027, 3, 4, 5, 6, 0) },
                new PortalLicenseRecord { ActivationKey = "AK-TWO", Email = "two@example.test" },
            };
            var columns = new List<string> { "Email", "ActivationKey", "SubscriptionExpiryDate" };

            string[] csv = Encoding.UTF8.GetString(export.ExportToCsv(rows, columns, "yyyy-MM-dd")).TrimStart('\uFEFF')
                .Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(3, csv.Length);
            Assert.Equal("\"Email\",\"Activation Key\",\"Subscription Expiry Date\"", csv[0]);
            Assert.Equal("\"one@example.test\",\"AK-ONE\",\"\t2027/03/04\"", csv[1]);
            Assert.Equal("\"two@example.test\",\"AK-TWO\",\"\"", csv[2]);

            using (var book = new XLWorkbook(new MemoryStream(export.ExportToXlsx(rows, columns, "yyyy-MM-dd"))))
            {
                IXLWorksheet sheet = book.Worksheet(1);
                Assert.Equal(("Activation Key", "AK-ONE"), (sheet.Cell(1, 2).GetString(), sheet.Cell(2, 2).GetString()));
                Assert.Equal("AK-TWO", sheet.Cell(3, 2).GetString());
                Assert.Equal("two@example.test", sheet.Cell(3, 1).GetString());
            }

            byte[] pdf = export.ExportToPdf(rows, columns, "yyyy-MM-dd");
            Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
            string page = Encoding.ASCII.GetString(new iTextSharp.text.pdf.PdfReader(pdf).GetPageContent(1));
            Assert.All(new[] { "(Activation Key)", "(AK-ONE)", "(two@example.test)" }, text => Assert.Contains(text, page));
            // Rows past 50 and columns past the page's width go on pages of their own: rows 1-50 on pages 1 and 2, row 51 on 3 and 4.
            rows.AddRange(Enumerable.Range(3, 49).Select(i => new PortalLicenseRecord { ActivationKey = "AK-" + i, Notes = "N-" + i }));
            var reader = new iTextSharp.text.pdf.PdfReader(export.ExportToPdf(rows, new List<string> { "Email", "ActivationKey", "ComputerKey", "Comment", "Notes" }, "yyyy-MM-dd"));
            string[] pages = Enumerable.Range(1, reader.NumberOfPages).Select(p => Encoding.ASCII.GetString(reader.GetPageContent(p))).ToArray();
            Assert.Equal(4, pages.Length);
            Assert.Contains("(N-50)", pages[1]); Assert.DoesNotContain("(AK-50)", pages[1]);
            Assert.Contains("(AK-51)", pages[2]); Assert.DoesNotContain("(AK-50)", pages[2]);
        }

        // Job 6: the migration controller reports the licence server's users without a profile, and the migration
        // gives each of them one (dry run first: nothing is written).
        [Fact]
        public async Task MigrationGivesEachServerUserAProfile()
        {
            using IServiceScope scope = portal.Services.CreateScope();
            IServiceProvider services = scope.ServiceProvider;
            var serverUsers = services.GetRequiredService<UserManager<QlmIdentityUser>>();
            var user = new QlmIdentityUser { UserName = "mu" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            Assert.True((await serverUsers.CreateAsync(user, Password)).Succeeded);
            await services.GetRequiredService<RoleManager<IdentityRole>>().CreateAsync(new IdentityRole("Role" + user.UserName));
            await serverUsers.AddToRoleAsync(user, "Role" + user.UserName);
            var controller = ActivatorUtilities.CreateInstance<MigrationController>(services);
            // The preview lists the user, with its role, as one the migration gives a profile (the flag was never set: each counted as having one).
            var preview = (portal::QlmServerUtils.MembershipUserPreview)((OkObjectResult)await controller.GetUserMigrationStatus(user.UserName)).Value;
            Assert.Equal((true, "Role" + user.UserName), (preview.WillBeMigrated, Assert.Single(preview.Roles)));
            // It shows the user's e-mail as not confirmed (before, every user was shown confirmed).
            Assert.False(preview.EmailConfirmed);

            // The status counts the users without a profile (this one among them), the preview lists as many as asked (one of two).
            Assert.True((await serverUsers.CreateAsync(new QlmIdentityUser { UserName = "mu" + Guid.NewGuid().ToString("N").Substring(0, 8) }, Password)).Succeeded);
            Func<Task<string>> status = async () => System.Text.Json.JsonSerializer.Serialize(((OkObjectResult)await controller.GetMigrationStatus()).Value);
            Assert.Contains("\"MigrationRequired\":true", await status());
            Assert.Contains("\"PreviewCount\":1,", System.Text.Json.JsonSerializer.Serialize(((OkObjectResult)await controller.GetMigrationPreview(1)).Value));
            // Each endpoint runs in its own mode whatever the body asks (dry run posted false, execute posted true).
            var dryRun = (OkObjectResult)await controller.PerformDryRun(new MembershipMigrationOptions { DryRun = false });
            Assert.Contains(user.UserName, ((MembershipMigrationResult)dryRun.Value).MigratedUsernames);
            var db = services.GetRequiredService<QlmIdentityDbContext>();
            Assert.DoesNotContain(db.QlmProfiles.Select(p => p.UserId).ToList(), id => id == user.Id);

            IActionResult executed; // a request of its own, as over HTTP (its own database context)
            using (IServiceScope request = portal.Services.CreateScope())
                executed = await ActivatorUtilities.CreateInstance<MigrationController>(request.ServiceProvider).ExecuteMigration(new MembershipMigrationOptions { DryRun = true, DefaultVendorId = "V-MU", DefaultUserType = 2 });
            Assert.IsType<OkObjectResult>(executed);
            Assert.Equal(("V-MU", 2), db.QlmProfiles.Where(p => p.UserId == user.Id).AsEnumerable().Select(p => (p.VendorID, p.UserType.Value)).Single());
            Assert.Contains("\"UsersWithoutProfile\":0,\"MigrationRequired\":false", await status());
            // The user, now with a profile, is still listed, as one not to migrate (before, the preview left such users out:
            // "not found", and the preview's count of users with a profile was always 0).
            Assert.False(((portal::QlmServerUtils.MembershipUserPreview)((OkObjectResult)await controller.GetUserMigrationStatus(user.UserName)).Value).WillBeMigrated);
        }

        // Job 6, a membership user's password: the controller converts the old membership hash (SHA1 of salt and password,
        // format 1) into the user's store, and the user then logs on with the old password. Before, the part's membership
        // hasher was registered nowhere: the log-on's check went to Identity's default hasher, which can't read the
        // converted hash, so a migrated user could never log on.
        [Fact]
        public async Task ConvertedMembershipPasswordLogsTheUserOn()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password);
            const string oldPassword = "Membership1!";
            byte[] salt = Guid.NewGuid().ToByteArray();
            byte[] hash = System.Security.Cryptography.SHA1.HashData(salt.Concat(Encoding.Unicode.GetBytes(oldPassword)).ToArray());
            using (IServiceScope scope = portal.Services.CreateScope())
            {
                var controller = ActivatorUtilities.CreateInstance<MigrationController>(scope.ServiceProvider);
                var request = new portal::QlmPortalNetCore.Controllers.PasswordConversionRequest
                    { UserId = user.Id, MembershipPasswordHash = Convert.ToBase64String(hash), MembershipPasswordSalt = Convert.ToBase64String(salt), PasswordFormat = 1 };
                Assert.IsType<OkObjectResult>(await controller.ConvertUserPassword(request));
            }
            using HttpClient client = portal.Browser();
            Assert.Contains("QlmSessionToken=", (await portal.LogOn(client, user.UserName, oldPassword)).Headers.Location.OriginalString);
            // A clear-text membership password (format 0) is converted too: the user's password is then that one.
            using IServiceScope again = portal.Services.CreateScope();
            var clear = new portal::QlmPortalNetCore.Controllers.PasswordConversionRequest { UserId = user.Id, MembershipPasswordHash = "Clear1!x", PasswordFormat = 0 };
            Assert.IsType<OkObjectResult>(await ActivatorUtilities.CreateInstance<MigrationController>(again.ServiceProvider).ConvertUserPassword(clear));
            var users = again.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            Assert.True(await users.CheckPasswordAsync(await users.FindByIdAsync(user.Id), "Clear1!x"));
        }
    }
}
