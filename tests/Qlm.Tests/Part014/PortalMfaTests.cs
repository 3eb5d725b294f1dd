// Written for part 014: job 1's multi-factor paths (authenticator app, SMS) and the security question's
// verification, behind the licence check as PortalJobsTests drives them (its host, fixture and licence state).
extern alias portal;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Qlm.Tests.Server;
using QlmServerHelper.Data;
using Xunit;

namespace Qlm.Tests.Part014
{
    [Collection("ZallaTraEngine")]
    public class PortalMfaTests : IClassFixture<PortalBehindTheCheck>
    {
        private const string Password = "Passw0rd!x";
        private readonly PortalBehindTheCheck portal;

        public PortalMfaTests(PortalBehindTheCheck portal) => this.portal = portal;

        private static async Task<HttpResponseMessage> PostForm(HttpClient client, string page, string handler, Dictionary<string, string> fields)
        {
            string form = await client.GetStringAsync(page);
            fields["_handler"] = handler;
            fields["__RequestVerificationToken"] = Regex.Match(form, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value;
            return await client.PostAsync(page, new FormUrlEncodedContent(fields));
        }

        /// <summary>Removes the user, its group, profile and MFA codes (a code is the key of its table: none is left to collide).</summary>
        private static void Remove(ApplicationUser user)
        {
            if (user == null) return;
            ServerDb.Scalar("DELETE FROM AuthTempCodes WHERE ActivationKey = @e", ("@e", user.Email ?? user.Id));
            if (user.Email != null) ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", user.Email));
            ServerDb.Scalar("DELETE FROM AspNet_QlmProfile WHERE UserId = @id", ("@id", user.Id));
            ServerDb.Scalar("DELETE FROM AspNetUsers WHERE Id = @id", ("@id", user.Id));
            ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = @g", ("@g", user.AffiliateID));
        }

        // Job 1, authenticator app: a user with two-factor sign-in and an authenticator key is sent from the password step
        // to the second step, and the code an authenticator app computes from the key (TOTP, Otp.NET) signs the user in.
        // The user (with an e-mail address and its customer, whom the session middleware checks) then stays signed in past
        // the account pages: the sign-in hands its session token on with the page it goes to, as the password log-on does
        // (before, it handed none, and the middleware signed the user out at the first page). As a browser takes it: the
        // log-on form is posted from its page (the Referer), the second step is reached with that page as RequestedUrl (the
        // session middleware adds it), and the step's form posts to its own address; before, the middleware set the path of
        // any request whose RequestedUrl names the log-in page to the log-in page, so the step's form posted there (400); and it
        // dropped that request's whole query, so the step lost the page asked for and "remember me" (it signed in to "/", 404).
        [Fact]
        public async Task AuthenticatorCodeFromTheUsersKeySignsTheUserIn()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => { u.TwoFactorEnabled = true; u.Email = u.UserName + "@example.test"; });
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID, CreationDate) VALUES (@n, @e, @c, NOW())", ("@n", user.UserName), ("@e", user.Email), ("@c", 914_600_000 + Random.Shared.Next(100_000)));
            try
            {
                string key;
                using (IServiceScope scope = portal.Services.CreateScope())
                {
                    var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
                    ApplicationUser stored = await users.FindByIdAsync(user.Id);
                    await users.ResetAuthenticatorKeyAsync(stored);
                    key = await users.GetAuthenticatorKeyAsync(stored);
                }
                using HttpClient client = portal.Browser();
                var logInPage = new Uri(client.BaseAddress, "/Account/Login");
                Uri secondStep = (await portal.LogOn(client, user.UserName, Password, true, logInPage, "/QlmPortal?filter=x")).Headers.Location;
                Assert.Equal("/Account/LoginWith2fa", secondStep.AbsolutePath);
                string step = await client.GetStringAsync(secondStep.PathAndQuery + "&RequestedUrl=" + Uri.EscapeDataString(logInPage.ToString()));

                string code = new OtpNet.Totp(OtpNet.Base32Encoding.ToBytes(key)).ComputeTotp();
                string action = WebUtility.HtmlDecode(Regex.Match(step, "<form[^>]* action=\"([^\"]*)\"").Groups[1].Value);
                Task<HttpResponseMessage> Post(string twoFactorCode) => client.PostAsync(action, new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["_handler"] = "login-with-2fa",
                    ["Input.TwoFactorCode"] = twoFactorCode,
                    ["__RequestVerificationToken"] = Regex.Match(step, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value,
                }));
                // A wrong code is refused on the step's page.
                Assert.Contains("Error: Invalid authenticator code.", await (await Post(((int.Parse(code) + 500_000) % 1_000_000).ToString("D6"))).Content.ReadAsStringAsync());
                HttpResponseMessage signedIn = await Post(code.Substring(0, 3) + " " + code.Substring(3));
                Assert.Equal(HttpStatusCode.Redirect, signedIn.StatusCode);
                Assert.StartsWith("/QlmPortal?filter=x&QlmSessionToken=", signedIn.Headers.Location.PathAndQuery);
                Assert.Contains(signedIn.Headers.GetValues("Set-Cookie"), c => Regex.IsMatch(c, "^.AspNetCore.Identity.Application=[^;]+; expires="));
                await client.GetAsync(signedIn.Headers.Location);
                HttpResponseMessage portalPage = await client.GetAsync("/QlmPortal");
                Assert.Equal(HttpStatusCode.OK, portalPage.StatusCode);
                Assert.Contains("licenses-datagrid", await portalPage.Content.ReadAsStringAsync());
                // The sign-in's session token is the session's (the claim was written as "SessionID", which nothing reads).
                string page = await client.GetStringAsync("/session-info");
                Assert.Contains(user.UserName, page);
                Assert.DoesNotMatch("Session Token \\(from Cookie\\):</td>\\s*<td[^>]*>NOT FOUND<", page);
                // The sign-in used the password step's pending sign-in: after log-out the MFA page mails no code for it (it did, and
                // that code alone signed the user in again).
                await client.GetAsync("/Account/Logout");
                Assert.Equal("/Account/Login", (await client.GetAsync("/Account/QlmMFA")).Headers.Location?.AbsolutePath);
                // Cancel on either MFA page ends a password step's pending sign-in (each Cancel post threw: the page still mailed its code).
                foreach (var (mfaPage, cancel) in new[] { ("/Account/QlmMFA", "cancelInitial"), ("/Account/QlmMFACodeInput", "cancelForm") })
                {
                    await portal.LogOn(client, user.UserName, Password);
                    Assert.EndsWith("/Account/Login", (await PostForm(client, mfaPage, cancel, new Dictionary<string, string>())).Headers.Location?.OriginalString);
                    Assert.Equal("/Account/Login", (await client.GetAsync("/Account/QlmMFA")).Headers.Location?.AbsolutePath);
                }
            }
            finally
            {
                Remove(user);
            }
        }

        // Job 1, recovery code: after the password step, LoginWith2fa's "log in with a recovery code"
        // link leads to a page (before, none stood) where one of the user's recovery codes signs the user in, with the
        // session token the other sign-ins give, and sends the user on to the page asked for (its address with a space, a
        // letter outside ASCII and an '&'); the same code is refused the second time. Before, the link carried that address
        // unescaped, so it was cut at its '&', and the account pages' redirect threw on an address that is not a
        // well-formed relative one (a space, 'ë'): the session middleware signed the user out.
        [Fact]
        public async Task RecoveryCodeSignsTheUserInOnce()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password, setUser: u => u.TwoFactorEnabled = true);
            try
            {
                string[] codes;
                using (IServiceScope scope = portal.Services.CreateScope())
                {
                    var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
                    ApplicationUser stored = await users.FindByIdAsync(user.Id);
                    await users.ResetAuthenticatorKeyAsync(stored);
                    codes = (await users.GenerateNewTwoFactorRecoveryCodesAsync(stored, 10)).ToArray();
                }
                string code = codes[0];
                foreach (bool firstUse in new[] { true, false })
                {
                    using HttpClient client = portal.Browser();
                    Uri secondStep = (await portal.LogOn(client, user.UserName, Password, returnUrl: "/QlmPortal?x=Zoë O'Brien&y=a%2Bb")).Headers.Location;
                    Assert.Equal("/Account/LoginWith2fa", secondStep.AbsolutePath);
                    string link = Regex.Match(await client.GetStringAsync(secondStep.PathAndQuery), "href=\"(Account/LoginWithRecoveryCode[^\"]*)\"").Groups[1].Value;
                    Assert.NotEmpty(link);

                    HttpResponseMessage posted = await PostForm(client, "/" + WebUtility.HtmlDecode(link), "login-with-recovery-code",
                        new Dictionary<string, string> { ["Input.RecoveryCode"] = code });
                    if (firstUse)
                    {
                        Assert.Equal(HttpStatusCode.Redirect, posted.StatusCode);
                        var asked = System.Web.HttpUtility.ParseQueryString(posted.Headers.Location.Query);
                        Assert.Equal(("/QlmPortal", "Zoë O'Brien", "a+b"), (posted.Headers.Location.AbsolutePath, asked["x"], asked["y"]));
                        // The session's token is the one kept on the profile and registered as the live session.
                        string token = (string)ServerDb.Scalar("SELECT SessionToken FROM AspNet_QlmProfile WHERE UserId = @id", ("@id", user.Id));
                        Assert.Equal(token, System.Web.HttpUtility.ParseQueryString(posted.Headers.Location.Query)["QlmSessionToken"]);
                        string page = await client.GetStringAsync("/session-info");
                        Assert.Contains(user.UserName, page);
                        Assert.Matches("Session Token \\(from Cookie\\):</td>\\s*<td[^>]*>" + token + "<", page);
                        // The session ends (else the next log-on is held as a concurrent one and skips the second step).
                        var sessions = portal.Services.GetRequiredService<portal::QlmPortalNetCore.Services.ConcurrentSessionService>();
                        Assert.True(sessions.HasActiveSession(token));
                        sessions.UnregisterSession(token);
                        // The password step's pending sign-in is used: the MFA page sends no code for it.
                        Assert.Equal("/Account/Login", (await client.GetAsync("/Account/QlmMFA")).Headers.Location?.AbsolutePath);
                    }
                    else
                    {
                        Assert.Contains("Error: Invalid recovery code entered.", await posted.Content.ReadAsStringAsync());
                        Assert.False(posted.Headers.TryGetValues("Set-Cookie", out var cookies) && cookies.Any(c => c.StartsWith(".AspNetCore.Identity.Application=")));
                    }
                }
                // A return address that is not well-formed and leaves the host ('/\/' is read as '//') is not followed there.
                using (HttpClient client = portal.Browser())
                {
                    Uri secondStep = (await portal.LogOn(client, user.UserName, Password, returnUrl: "/\\/evil.example/a b")).Headers.Location;
                    string link = Regex.Match(await client.GetStringAsync(secondStep.PathAndQuery), "href=\"(Account/LoginWithRecoveryCode[^\"]*)\"").Groups[1].Value;
                    HttpResponseMessage posted = await PostForm(client, "/" + WebUtility.HtmlDecode(link), "login-with-recovery-code",
                        new Dictionary<string, string> { ["Input.RecoveryCode"] = codes[1] });
                    Assert.Equal("localhost", new Uri(new Uri("http://localhost/"), posted.Headers.Location).Host);
                }
            }
            finally
            {
                Remove(user);
            }
        }

        /// <summary>A stand-in of the SMS service's REST API on this machine: keeps the first message posted to it.</summary>
        private sealed class SmsServiceOnThisMachine : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly Task<string> Message;
            public readonly Uri Address;

            public SmsServiceOnThisMachine()
            {
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Address = new Uri($"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/");
                free.Stop();
                listener.Prefixes.Add(Address.ToString());
                listener.Start();
                Message = Take();
            }

            private async Task<string> Take()
            {
                HttpListenerContext context = await listener.GetContextAsync();
                string form = await new System.IO.StreamReader(context.Request.InputStream).ReadToEndAsync();
                byte[] reply = System.Text.Encoding.UTF8.GetBytes("{\"sid\":\"SM" + Guid.NewGuid().ToString("N") + "\",\"status\":\"queued\"}");
                context.Response.StatusCode = 201;
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(reply);
                context.Response.Close();
                return context.Request.Url.AbsolutePath + "?" + WebUtility.UrlDecode(form);
            }

            public void Dispose() => listener.Close();
        }

        /// <summary>The SMS library's HTTP client sent to the stand-in instead of the service's address.</summary>
        private sealed class ToThisMachine : DelegatingHandler
        {
            private readonly Uri address;
            public ToThisMachine(Uri address) : base(new HttpClientHandler()) => this.address = address;
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                request.RequestUri = new Uri(address, request.RequestUri.PathAndQuery);
                return base.SendAsync(request, cancellationToken);
            }
        }

        // Job 1, SMS: with the server's MFA code type set to texting (flag 4) and the SMS account's properties, the MFA page
        // texts the code to the user's mobile (the SMS service's API here a listener on this machine), and the texted code
        // signs the user in. Before, the user's profile (its mobile) was never loaded, so no code was ever texted; and east of
        // UTC+3 the code was refused as expired.
        [Fact]
        public async Task MultiFactorSignInTextsACodeThatSignsTheUserIn()
        {
            var app = portal.LicenceCheckPassed();
            string sid = "AC" + Guid.NewGuid().ToString("N");
            var properties = new[] { ("Gateway", "MFACodeType", "4"), ("ServerPropertyName", "Twilio_AccountSID", sid),
                ("ServerPropertyName", "Twilio_AccountAuthToken", "token"), ("ServerPropertyName", "Twilio_Phone", "+15550000001") };
            foreach (var (category, name, value) in properties)
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES (@c, @n, @v, 'string')", ("@c", category), ("@n", name), ("@v", value));
            }
            // The SMS account's properties are read from the manager's cache: it reloads them as after a change of them.
            Assert.True(app.spMgr.InitServerProperties(true, out string reload), reload);
            using var sms = new SmsServiceOnThisMachine();
            Twilio.TwilioClient.Init(sid, "token");
            Twilio.TwilioClient.SetRestClient(new Twilio.Clients.TwilioRestClient(sid, "token",
                httpClient: new Twilio.Http.SystemNetHttpClient(new HttpClient(new ToThisMachine(sms.Address)))));
            ApplicationUser user = null, noMail = null;
            try
            {
                // A user with no e-mail address is told so by name (before, by the address it lacks: "user Unknown").
                noMail = await portal.UserOfANewGroup(Password, setUser: u => (u.TwoFactorEnabled, u.PhoneNumber, u.PhoneNumberConfirmed) = (true, "+15550000003", true));
                using (HttpClient other = portal.Browser())
                {
                    await portal.LogOn(other, noMail.UserName, Password);
                    Assert.Contains("associated to user " + noMail.UserName, await other.GetStringAsync("/Account/QlmMFA"));
                }
                user = await portal.UserOfANewGroup(Password, setUser: u =>
                {
                    u.Email = u.UserName + "@example.test";
                    u.EmailConfirmed = true;
                    u.TwoFactorEnabled = true;
                    u.Profile = new QlmProfile { Mobile = "+15550000002" };
                });
                using HttpClient client = portal.Browser();
                Assert.Equal("/Account/LoginWith2fa", (await portal.LogOn(client, user.UserName, Password)).Headers.Location.AbsolutePath);

                string mfaPage = await client.GetStringAsync("/Account/QlmMFA");
                // The page offers its send buttons (before, neither was ever shown).
                Assert.Contains("Send Microsoft Authenticator QR Code</button>", mfaPage);
                Assert.True(sms.Message == await Task.WhenAny(sms.Message, Task.Delay(10000)), Regex.Match(mfaPage, "alert[^<]*<[^<]*").Value);
                Assert.Contains("/Accounts/" + sid + "/Messages.json", sms.Message.Result);
                Assert.Contains("To=+15550000002", sms.Message.Result);
                string code = Regex.Match(sms.Message.Result, @"Your authorization code is: (\d+)").Groups[1].Value;
                Assert.NotEmpty(code);

                // On a machine four hours east of UTC: the code's expiry is kept in UTC, and was compared with local time.
                object zones = typeof(TimeZoneInfo).GetField("s_cachedData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                zones.GetType().GetField("_localTimeZone", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(zones, TimeZoneInfo.CreateCustomTimeZone("UTC+4", TimeSpan.FromHours(4), "UTC+4", "UTC+4"));
                HttpResponseMessage signedIn = await PostForm(client, "/Account/QlmMFACodeInput", "mfaCodeInput", new Dictionary<string, string> { ["Input.Code"] = code });
                Assert.Contains(signedIn.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application="));
            }
            finally
            {
                TimeZoneInfo.ClearCachedData();
                Twilio.TwilioClient.Invalidate();
                foreach (var (category, name, _) in properties)
                    ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
                app.spMgr.InitServerProperties(true, out _);
                Remove(user);
                Remove(noMail);
            }
        }

        // Job 1, a code sent by e-mail: the MFA sender logs at the portal's logging level (read from the server's settings).
        // Before, it got a number read from another setting (a URL), which fell back to 7: with the portal logging errors
        // alone, the mailer still wrote its information events.
        [Fact]
        public async Task CodeMailLogsAtThePortalsLoggingLevel()
        {
            using IServiceScope scope = portal.Services.CreateScope();
            var app = portal.LicenceCheckPassed(scope.ServiceProvider);
            string template = "MfaLevel" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='Gateway' AND PropertyName='SendEmailFormat'");
            ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES ('Gateway', 'SendEmailFormat', @t, 'string')", ("@t", template));
            int level = app.spMgr.LoggingLevel;
            ApplicationUser user = null;
            try
            {
                user = await portal.UserOfANewGroup(Password, setUser: u => u.Email = u.UserName + "@example.test");
                app.spMgr.LoggingLevel = 1;
                await scope.ServiceProvider.GetRequiredService<portal::QlmPortalNetCore.Services.MFACodeService>()
                    .SendCodeForUserAsync(false, user, new Microsoft.AspNetCore.Http.DefaultHttpContext());
                Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM EventLog WHERE Details LIKE @d", ("@d", "Email Template: " + template + ",%"))));
            }
            finally
            {
                app.spMgr.LoggingLevel = level;
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='Gateway' AND PropertyName='SendEmailFormat'");
                Remove(user);
            }
        }

        internal sealed class RecordingNavigation : NavigationManager
        {
            public RecordingNavigation(string baseUri = "http://localhost/", string uri = "http://localhost/Account/VerifySecurityQuestion") => Initialize(baseUri, uri);
            public int Count;
            protected override void NavigateToCore(string uri, NavigationOptions options) { Uri = ToAbsoluteUri(uri).ToString(); Count++; }
        }

        // Job 1, security question (an interactive page: its form handler is called as its circuit calls it): a wrong
        // answer counts as a failed attempt and is refused; the right one (kept hashed, as the page checks it) is accepted,
        // clears the failed attempts and mails the user through the SMTP server the server's properties name (its
        // template, subject and link placeholders are hidden strings: the mail carries their keys).
        [Fact]
        public async Task SecurityQuestionAnsweredRightIsAcceptedAndWrongIsRefused()
        {
            var smtp = new Part011.SmtpOnThisMachine();
            var properties = new[] { ("smtp", "smtpServer", "127.0.0.1"), ("smtp", "smtpPort", smtp.Port.ToString()), ("smtp", "smtpFrom", "portal@localhost") };
            foreach (var (category, name, value) in properties)
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES (@c, @n, @v, 'string')", ("@c", category), ("@n", name), ("@v", value));
            }
            ApplicationUser user = null;
            try
            {
                user = await portal.UserOfANewGroup(Password, setUser: u =>
                {
                    u.Email = u.UserName + "@example.test";
                    u.SecurityQuestion = "First pet?";
                    u.SecurityAnswer = new PasswordHasher<ApplicationUser>().HashPassword(u, "rex");
                });
                using IServiceScope scope = portal.Services.CreateScope();
                var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
                const BindingFlags member = BindingFlags.Instance | BindingFlags.NonPublic;
                Type type = typeof(portal::QlmPortalNetCore.Components.Account.Pages.VerifySecurityQuestion);
                foreach (string answer in new[] { "Cat", " Rex ", "cat", "REX", "rex" })
                {
                    if (answer == "cat")
                    {
                        // A migrated membership user's answer (the hasher's "$MIGRATED$" form): before, the page gave it to Identity's
                        // hasher, which threw. (The second right answer's mail fails: the SMTP stand-in took one.)
                        ApplicationUser old = await users.FindByIdAsync(user.Id);
                        old.SecurityAnswer = "$MIGRATED$rex";
                        await users.UpdateAsync(old);
                    }
                    if (answer == "rex")
                    {
                        // A locked-out user's right answer is refused, locked by another request (it went through: the page's
                        // circuit kept the user as it had read it).
                        using IServiceScope other = portal.Services.CreateScope();
                        var others = other.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
                        ApplicationUser locked = await others.FindByIdAsync(user.Id);
                        (locked.LockoutEnabled, locked.LockoutEnd) = (true, DateTimeOffset.UtcNow.AddHours(1));
                        await others.UpdateAsync(locked);
                    }
                    object page = Activator.CreateInstance(type);
                    foreach (PropertyInfo injected in type.GetProperties(member).Where(p => p.IsDefined(typeof(InjectAttribute))))
                        injected.SetValue(page, injected.PropertyType == typeof(NavigationManager) ? new RecordingNavigation() : scope.ServiceProvider.GetRequiredService(injected.PropertyType));
                    type.GetProperty("Username", member).SetValue(page, user.UserName);
                    await (Task)type.GetMethod("OnInitializedAsync", member).Invoke(page, null);
                    object input = type.GetProperty("Input", member).GetValue(page);
                    input.GetType().GetProperty("Answer").SetValue(input, answer);

                    await (Task)type.GetMethod("VerifyAnswerAsync", member).Invoke(page, null);
                    string error = (string)type.GetProperty("ErrorMessage", member).GetValue(page);
                    int failed = (await users.FindByIdAsync(user.Id)).AccessFailedCount;
                    if (answer.ToLower() == "cat")
                        Assert.Equal(("Security answer is incorrect. Please try again.", 1), (error, failed));
                    else if (answer == "rex")
                        Assert.Equal("Too many failed attempts. Please try again later.", error);
                    else
                        Assert.Equal((answer == "REX" ? error : null, 0), (error, failed));
                }
                Assert.True(smtp.Mail == await Task.WhenAny(smtp.Mail, Task.Delay(10000)));
                Assert.Contains("RCPT TO:<" + user.Email + ">", smtp.Mail.Result);
            }
            finally
            {
                foreach (var (category, name, _) in properties)
                    ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
                Remove(user);
            }
        }
    }
}
