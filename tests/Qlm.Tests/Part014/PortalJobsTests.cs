extern alias portal;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Qlm.Tests.Server;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;
using ZallaTra;
using AffiliateService = portal::QlmPortalNetCore.Services.AffiliateService;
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
                .UseSetting("AppSettings:PathBase", "");
        }

        /// <summary>What QlmPortalApp.CheckLicense leaves when the portal's licence is valid (it then checks nothing more).</summary>
        public QlmPortalApp LicenceCheckPassed()
        {
            QlmPortalApp app = Services.GetRequiredService<QlmPortalApp>();
            app.PortalLicenseValid = true;
            app.LicenseValidated = true;
            app.ResetAffiliateGroup();
            return app;
        }

        /// <summary>A user group (affiliate) in the licence database and a portal user of it; no e-mail unless given.</summary>
        public async Task<ApplicationUser> UserOfANewGroup(string password, Action<QlmUserGroup> setGroup = null)
        {
            ServerDb.RunScript("002_QlmWebService/src/QlmWebService/QlmServerSchema.mariadb.sql");
            ZallaTraFactory.Initialize("odbc");
            var context = new QlmContext(ServerDb.OdbcConnectionString);
            string group = "pg" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var userGroup = new QlmUserGroup(context, group, group, -1, -1, 100, 0, string.Empty);
            setGroup?.Invoke(userGroup);
            Assert.Equal(1, new QlmUserGroupMgr(context).DbAddUserGroup(userGroup));

            using IServiceScope scope = Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            var user = new ApplicationUser { UserName = "pu" + Guid.NewGuid().ToString("N").Substring(0, 8), AffiliateID = group };
            IdentityResult created = await users.CreateAsync(user, password);
            Assert.True(created.Succeeded, string.Join(";", created.Errors.Select(e => e.Description)));
            return user;
        }

        /// <summary>Posts the log-in form as a browser does.</summary>
        public async Task<HttpResponseMessage> LogOn(HttpClient client, string userName, string password)
        {
            string form = await client.GetStringAsync("/Account/Login");
            string token = Regex.Match(form, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value;
            var fields = new Dictionary<string, string>
            {
                ["_handler"] = "login",
                ["Input.Username"] = userName,
                ["Input.Password"] = password,
                ["Input.RememberMe"] = "false",
                ["__RequestVerificationToken"] = token,
            };
            return await client.PostAsync("/Account/Login", new FormUrlEncodedContent(fields));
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
            using HttpClient client = portal.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

            HttpResponseMessage posted = await portal.LogOn(client, user.UserName, Password);
            string body = await posted.Content.ReadAsStringAsync();
            Assert.True(posted.StatusCode == HttpStatusCode.Redirect, posted.StatusCode + " " + Regex.Match(body, "alert[^<]*<[^<]*").Value);
            Assert.EndsWith("/Home", posted.Headers.Location.AbsolutePath);
            Assert.Contains(posted.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application="));

            HttpResponseMessage info = await client.GetAsync("/session-info");
            string page = await info.Content.ReadAsStringAsync();
            Assert.Equal(HttpStatusCode.OK, info.StatusCode);
            Assert.Contains(user.UserName, page);
            Assert.Contains(user.AffiliateID, page);
        }

        // Job 2 as far as it goes here: the portal page renders its licence grid, with its export menu, for the signed-in
        // user (the rows come from LicenseInfoService's SQL Server connection, which this machine lacks: none).
        [Fact]
        public async Task PortalPageRendersItsLicenceGridForTheSignedInUser()
        {
            portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password);
            using HttpClient client = portal.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            Assert.Equal(HttpStatusCode.Redirect, (await portal.LogOn(client, user.UserName, Password)).StatusCode);

            HttpResponseMessage response = await client.GetAsync("/QlmPortal");
            string page = await response.Content.ReadAsStringAsync();
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("licenses-datagrid", page);
            Assert.Contains("dxbl-dropdown-items", page);
            Assert.Contains(user.UserName, page, StringComparison.OrdinalIgnoreCase);
        }

        // Affiliates: what a portal user may do is read from the user group of the licence database that the user belongs to.
        [Fact]
        public async Task AffiliatePermissionsComeFromTheUsersGroup()
        {
            QlmPortalApp app = portal.LicenceCheckPassed();
            ApplicationUser user = await portal.UserOfANewGroup(Password, g => { g.CanCreateKeys = true; g.CanExportKeys = false; });

            using IServiceScope scope = portal.Services.CreateScope();
            IServiceProvider services = scope.ServiceProvider;
            var users = services.GetRequiredService<UserManager<ApplicationUser>>();
            var session = new QlmPortalSession(services.GetRequiredService<IHttpContextAccessor>(),
                services.GetRequiredService<IServiceScopeFactory>(), users, app);
            var affiliates = new AffiliateService(services.GetRequiredService<IHttpContextAccessor>(), app);
            Assert.False(affiliates.CanCreateKeys(session));

            session.UserProfile = new BlazorWebProfile(user.Id, services.GetRequiredService<IServiceScopeFactory>(), users);
            Assert.True(affiliates.CanCreateKeys(session));
            Assert.False(affiliates.CanExportKeys(session));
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
            Assert.Equal("\"one@example.test\",\"AK-ONE\",\"\t2027/03/04\"", csv[1]);
            Assert.Equal("\"two@example.test\",\"AK-TWO\",\"\"", csv[2]);

            using (var book = new XLWorkbook(new MemoryStream(export.ExportToXlsx(rows, columns, "yyyy-MM-dd"))))
            {
                IXLWorksheet sheet = book.Worksheet(1);
                Assert.Equal("AK-TWO", sheet.Cell(3, 2).GetString());
                Assert.Equal("two@example.test", sheet.Cell(3, 1).GetString());
            }

            byte[] pdf = export.ExportToPdf(rows, columns, "yyyy-MM-dd");
            Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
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
            var controller = ActivatorUtilities.CreateInstance<MigrationController>(services);

            var dryRun = (OkObjectResult)await controller.PerformDryRun(new MembershipMigrationOptions { DryRun = true });
            Assert.Contains(user.UserName, ((MembershipMigrationResult)dryRun.Value).MigratedUsernames);
            var db = services.GetRequiredService<QlmIdentityDbContext>();
            Assert.DoesNotContain(db.QlmProfiles.Select(p => p.UserId).ToList(), id => id == user.Id);

            var executed = await controller.ExecuteMigration(new MembershipMigrationOptions { DryRun = false });
            Assert.IsType<OkObjectResult>(executed);
            Assert.Contains(db.QlmProfiles.Select(p => p.UserId).ToList(), id => id == user.Id);
        }
    }
}
