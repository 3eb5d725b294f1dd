extern alias portal;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Qlm.Tests.Server;
using Xunit;
using ApplicationUser = QlmServerHelper.Data.ApplicationUser;
using PortalProgram = portal::QlmPortalNetCore.Program;

namespace Qlm.Tests.Part014
{
    /// <summary>The admin portal (part 014 Program.cs) in a test server on the MariaDB database; the licence server's URL
    /// points at a port of this machine where nothing listens.</summary>
    public sealed class Portal : WebApplicationFactory<PortalProgram>
    {
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                .UseSetting("ConnectionStrings:QlmLicenseConnection", ServerDb.OdbcConnectionString)
                .UseSetting("AppSettings:webServiceUrl", "http://127.0.0.1:9/qlmservice.asmx")
                .UseSetting("AppSettings:PathBase", "");
        }

        public HttpClient Browser() => CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
    }

    [Collection("ZallaTraEngine")]
    public class PortalTests : IClassFixture<Portal>
    {
        private readonly Portal portal;

        public PortalTests(Portal portal) => this.portal = portal;

        // Start: the log-in page renders its form; the portal page is behind the sign-in.
        [Fact]
        public async Task LogInPageRendersAndThePortalPageAsksForASignIn()
        {
            using HttpClient client = portal.Browser();
            HttpResponseMessage login = await client.GetAsync("/Account/Login");
            string html = await login.Content.ReadAsStringAsync();
            Assert.Equal(HttpStatusCode.OK, login.StatusCode);
            Assert.Contains("name=\"Input.Username\"", html);
            Assert.Contains("name=\"Input.Password\"", html);

            HttpResponseMessage page = await client.GetAsync("/QlmPortal");
            Assert.Equal(HttpStatusCode.Redirect, page.StatusCode);
            Assert.StartsWith("/Account/Login", page.Headers.Location.PathAndQuery);
        }

        // Job 1: a known user with the right password is stopped by the portal's own licence check
        // (QlmPortalApp.CheckLicense): no licence is to be had here, so no sign-in cookie is issued.
        [Fact]
        public async Task LogOnIsRefusedByThePortalLicenceCheck()
        {
            string name = "portaltest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (IServiceScope scope = portal.Services.CreateScope())
            {
                var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
                IdentityResult created = await users.CreateAsync(new ApplicationUser { UserName = name, Email = name + "@example.test" }, "Passw0rd!x");
                Assert.True(created.Succeeded, string.Join(";", created.Errors.Select(e => e.Description)));
            }

            using HttpClient client = portal.Browser();
            string form = await client.GetStringAsync("/Account/Login");
            string token = Regex.Match(form, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value;
            var fields = new Dictionary<string, string>
            {
                ["_handler"] = "login",
                ["Input.Username"] = name,
                ["Input.Password"] = "Passw0rd!x",
                ["Input.RememberMe"] = "false",
                ["__RequestVerificationToken"] = token,
            };
            HttpResponseMessage posted = await client.PostAsync("/Account/Login", new FormUrlEncodedContent(fields));

            // The page comes back with the check's refusal shown and no sign-in cookie.
            string page = await posted.Content.ReadAsStringAsync();
            Assert.Equal(HttpStatusCode.OK, posted.StatusCode);
            Assert.Contains("alert alert-", page);
            // The refusal is the licence check's: the user group's check, which comes after it, is not reached.
            Assert.DoesNotContain("GroupValidationFailure", page);
            Assert.Contains("name=\"Input.Username\"", page);
            Assert.DoesNotContain(posted.Headers.TryGetValues("Set-Cookie", out var cookies) ? cookies : Array.Empty<string>(),
                c => c.StartsWith(".AspNetCore.Identity.Application="));
        }

        // Fault guarded: the start selected no database engine (its settings' AppSettings:dbEngine, Odbc, was read by nothing), so
        // in a new process the licence database was reached through OleDb, which has no connection off Windows: a refused
        // log-on (wrong password) was not written to the licence database's event log.
        [Fact]
        public async Task WrongPasswordIsWrittenToTheEventLogOfTheLicenceDatabase()
        {
            string name = "portalengine" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ZallaTra.ZallaTraFactory.Initialize(string.Empty); // a new process's engine
            try
            {
                using var host = new Portal();
                using (IServiceScope scope = host.Services.CreateScope())
                    await scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>()
                        .CreateAsync(new ApplicationUser { UserName = name, Email = name + "@example.test" }, "Passw0rd!x");
                using HttpClient client = host.Browser();
                string form = await client.GetStringAsync("/Account/Login");
                await client.PostAsync("/Account/Login", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["_handler"] = "login",
                    ["Input.Username"] = name,
                    ["Input.Password"] = "Wrong0ne!x",
                    ["__RequestVerificationToken"] = Regex.Match(form, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value,
                }));
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM EventLog WHERE Details LIKE @d", ("@d", "%username=" + name + "%"))));
            }
            finally
            {
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                ServerDb.Scalar("DELETE FROM AspNetUsers WHERE UserName = @n", ("@n", name));
            }
        }

        // Job 7: the culture controller sets the culture cookie and goes back to the local page.
        [Fact]
        public async Task CultureIsSetByItsCookie()
        {
            using HttpClient client = portal.Browser();
            HttpResponseMessage response = await client.GetAsync("/Culture/Set?culture=fr-FR&redirectUri=%2FAccount%2FLogin");
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("/Account/Login", response.Headers.Location.OriginalString);
            Assert.Contains(response.Headers.GetValues("Set-Cookie"), c => c.Contains("c%3Dfr-FR%7Cuic%3Dfr-FR") && c.Contains("expires="));
            // No culture given: the cookie is deleted (the default culture again); an address of another site is not followed.
            response = await client.GetAsync("/Culture/Set?culture=&redirectUri=%2F");
            Assert.Contains(response.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Culture=;"));
            Assert.DoesNotContain("example.test", (await client.GetAsync("/Culture/Set?culture=fr-FR&redirectUri=https%3A%2F%2Fexample.test%2F")).Headers.Location.OriginalString);
        }

        // Fault guarded: the portal did not serve the scripts its document links: the framework's blazor.web.js (the SDK adds it only
        // for .razor content items, which the build lists none of) and js/file-download.js (the part held no wwwroot), whose
        // downloadBase64File the data view's export hands its file to (PortalPageHandlersTests.DataViewListsTheInstallsAndExportsThemToCsv).
        // In a browser the portal page started no circuit; with one, the export showed its error popup ("Could not find
        // 'downloadBase64File'") and saved no file.
        [Fact]
        public async Task PageServesTheScriptsTheExportRunsOn()
        {
            using HttpClient client = portal.Browser();
            string document = await client.GetStringAsync("/Account/Login");
            var served = new Dictionary<string, string>();
            foreach (Match link in Regex.Matches(document, "<script src=\"([^\"]+)\""))
            {
                HttpResponseMessage script = await client.GetAsync("/" + link.Groups[1].Value);
                if (script.IsSuccessStatusCode) served[link.Groups[1].Value] = await script.Content.ReadAsStringAsync();
            }
            Assert.Contains("_framework/blazor.web.js", served.Keys);
            Assert.Contains(served.Values, script => script.Contains("window.downloadBase64File = function ("));
        }

        // Fault guarded: at the site's root the session middleware sent a failed page to "//Account/Login", another host.
        [Fact]
        public async Task FailedAccountPageGoesBackToTheLocalLogInPage()
        {
            using HttpClient client = portal.Browser();
            HttpResponseMessage response = await client.GetAsync("/Account/LoginWith2fa");
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.StartsWith("/Account/Login?", response.Headers.Location.OriginalString);
        }

        // Fault guarded: a product name with a digit run longer than a long (twenty digits) made the sort throw.
        [Fact]
        public void ProductNamesWithLongNumbersSort()
        {
            var names = new List<string> { "Pro 100000000000000000000", "Pro 99", "Pro 7" };
            names.Sort(portal::QlmPortalNetCore.Helpers.NaturalStringComparer.Instance);
            Assert.Equal(new[] { "Pro 7", "Pro 99", "Pro 100000000000000000000" }, names);
        }
    }
}
