// Written for part 009: the customer site's licence-server jobs against the licence server of part 002, both in
// this process, behind the server's own licence check (Global.licenseValid, set by the test as the portal API's tests do).
// The arguments go plain on both sides (the server's encryptArgs setting; the licence object the site's own code makes,
// through the library's WebServiceUtils.EncryptArgs): their encryption rests on a protected value of the library that does
// not decrypt here. The site makes its licence objects as locals, so the test calls the site's code from the point that
// takes the licence object.
extern alias customersite;

using System;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;
using QlmUserRegistration = customersite::QlmCustomerSite.QlmUserRegistration;

namespace Qlm.Tests.Part009
{
    public sealed class SiteAndServer : IDisposable
    {
        public readonly WebApplicationFactory<Program> Server;
        public readonly WebApplicationFactory<customersite::Program> Site;
        private readonly IDisposable licence = ServerHost.KeepLicence(true);

        public SiteAndServer()
        {
            Server = ServerHost.Listening(0, "encryptArgs", "false");
            string url = Server.ClientOptions.BaseAddress.ToString().TrimEnd('/');
            Site = new CustomerSite().WithWebHostBuilder(b => b.UseSetting("AppSettings:webServiceUrl", url)
                .ConfigureTestServices(s => s.AddSingleton<IStartupFilter>(new InRequest())));
        }

        private static Func<HttpContext, string> job;

        /// <summary>Runs a job of the site inside one of its requests (the site keeps the request's context in statics),
        /// after the site's own per-request start-up, and answers its result.</summary>
        public async Task<string> Run(Func<HttpContext, string> siteJob)
        {
            job = siteJob;
            using var client = Site.CreateClient();
            return await client.GetStringAsync("/part009-test");
        }

        private class InRequest : IStartupFilter
        {
            public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
            {
                app.Use(async (context, following) =>
                {
                    if (context.Request.Path != "/part009-test") { await following(); return; }
                    customersite::QlmCustomerSite.QlmCustomerSiteApp.Initialize(context.Request, null, context);
                    await context.Response.WriteAsync(job(context));
                });
                next(app);
            };
        }

        /// <summary>Sends a licence object the site made with plain arguments.</summary>
        public static QlmLicense Plain(QlmLicense license)
        {
            ((QlmWebServiceUtils)typeof(QlmLicense).GetProperty("WebServiceUtils", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(license)).EncryptArgs = false;
            return license;
        }

        public void Dispose()
        {
            Site.Dispose();
            Server.Dispose();
            licence.Dispose();
        }
    }

    [Collection("ZallaTraEngine")]
    public class SiteLicenceServerTests : IClassFixture<SiteAndServer>
    {
        private readonly SiteAndServer hosts;
        public SiteLicenceServerTests(SiteAndServer hosts) => this.hosts = hosts;

        // Registration (the API's Register, from the licence object it makes): the customer is added on the licence server
        // (AddUserEx), the eligibility query is asked (GetDataSetEx; the server's query is a hidden string and fails) and a
        // key is made for the product for that customer. (Where the generic e-mail providers were set nowhere, the
        // eligibility check threw before asking.)
        [Fact]
        public async Task RegistrationAddsTheUserAndMakesAKeyOnTheLicenceServer()
        {
            int productId = SoapSelectorTests.PrepareServer();
            string email = $"r{Guid.NewGuid():N}@example.org";
            try
            {
                long keysBefore = Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ProductID = @p", ("@p", productId)));
                string reply = await hosts.Run(context =>
                {
                    context.Request.QueryString = new QueryString($"?is_productid={productId}&is_majorversion=1&is_minorversion=0&is_email={email}&is_fullname=Reg");
                    var reg = new QlmUserRegistration();
                    reg.InitializeValues(context.Request, true);
                    var license = SiteAndServer.Plain((QlmLicense)typeof(QlmUserRegistration).GetMethod("CreateLicense", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(reg, null));
                    bool ok = reg.Register(license, out ILicenseInfo info, out string message);
                    return ok + " " + message + " " + reg.ActivationKey;
                });

                // The server's reply names the key under a hidden reply name, which the library's parse does not read: the
                // site reports no key (reply False) though the server made it.
                Assert.Equal(keysBefore + 1, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ProductID = @p", ("@p", productId))));
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Customers WHERE Email = @e", ("@e", email))));
                // With 30 days between trials, a Thai visitor's eligibility filter dates its cut-off in the year
                // MariaDB reads (th-TH wrote 2569: this trial fell outside it; fi-FI's "08.42.09" threw, no filter asked)
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES ('options', 'minimumDaysBetweenTrials', '30', 'int')");
                string filter = await hosts.Run(context =>
                {
                    CultureInfo.CurrentCulture = new CultureInfo("th-TH");
                    var queries = new QlmServerUtils.IsQueriesMgr(); queries.InitializeSqlSettings("MySql");
                    return new QlmUserRegistration { Email = email }.CreateSqlFilter(queries, true, "");
                });
                Assert.Contains("(OrderDate > '" + DateTime.UtcNow.AddDays(-30).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), filter);
                Assert.Contains("(SubscriptionExpiryDate > '" + DateTime.UtcNow.AddDays(-30).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), filter);
                // An uncapped trial (maxTrialDuration -1) asked for 45 days by an Arabic visitor keeps its 45 (it was capped at
                // 30: the setting's "-1" did not parse in ar-SA, whose minus is "\u061C-", and the settings' default was taken)
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES ('options', 'maxTrialDuration', '-1', 'int')");
                Assert.Equal("45", await hosts.Run(context =>
                {
                    context.Request.QueryString = new QueryString($"?is_language=ar-SA&is_productid={productId}&is_majorversion=1&is_minorversion=0&is_email={email}&is_expduration=45");
                    customersite::QlmCustomerSite.QlmCustomerSiteApp.InitializeCulture(context.Request, null);
                    var reg = new QlmUserRegistration(); reg.InitializeValues(context.Request, true);
                    return reg.ExpDuration.ToString(CultureInfo.InvariantCulture);
                }));
                // A Turkish visitor's address in capitals at the banned and the generic providers is refused as in en-US (it
                // passed both: the domain was lowered by the culture, "MAILINATOR" became "maılınator")
                ServerDb.SetProperty("", "bannedEmailProviders", "@mailinator.com");
                ServerDb.SetProperty("", "genericEmailProviders", "@gmail.com");
                ServerDb.SetProperty("customerSite", "allowGenericEmailProviders", "false");
                Func<string, Task<string>> registerInTurkish = domain => hosts.Run(context =>
                {
                    context.Request.QueryString = new QueryString($"?is_language=tr&is_productid={productId}&is_majorversion=1&is_minorversion=0&is_email=R{domain}");
                    customersite::QlmCustomerSite.QlmCustomerSiteApp.InitializeCulture(context.Request, null);
                    var reg = new QlmUserRegistration(); reg.InitializeValues(context.Request, true);
                    reg.Register(SiteAndServer.Plain((QlmLicense)typeof(QlmUserRegistration).GetMethod("CreateLicense", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(reg, null)), out _, out string message);
                    return message;
                });
                Assert.Contains("does not permit free email addresses", await registerInTurkish("@MAILINATOR.COM"));
                Assert.Contains("forbidden to perform the requested action", await registerInTurkish("@GMAIL.COM"));
                // verifymail.io is asked about R#x@example.net with the key (it was asked about "R" with no key: the address
                // went unescaped into its path)
                using var api = new System.Net.HttpListener(); int port = OnThisMachine.FreePort(); api.Prefixes.Add($"http://127.0.0.1:{port}/"); api.Start();
                _ = Task.Run(() => { while (true) { var c = api.GetContext(); c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(
                    "{\"disposable\":" + c.Request.RawUrl.Contains("example.net?key=K").ToString().ToLower() + "}")); c.Response.Close(); } });
                ServerDb.SetProperty("customerSite", "disposableEmailDetectorUrl", $"http://127.0.0.1:{port}/verifymail.io");
                ServerDb.SetProperty("customerSite", "disposableEmailDetectorApiKey", "K");
                Assert.Contains("does not permit free email addresses", await registerInTurkish("%23x@example.net"));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE PropertyName IN ('bannedEmailProviders', 'genericEmailProviders', 'allowGenericEmailProviders', 'disposableEmailDetectorUrl', 'disposableEmailDetectorApiKey')");
                ServerDb.Scalar("DELETE FROM Customers WHERE Email IN ('R@MAILINATOR.COM', 'R@GMAIL.COM', 'R#x@example.net')");
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category = 'options' AND PropertyName IN ('minimumDaysBetweenTrials', 'maxTrialDuration')");
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID = @p", ("@p", productId));
                ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", email));
                SoapSelectorTests.RemoveProduct(productId);
            }
        }
    }
}
