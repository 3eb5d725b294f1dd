extern alias server;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using MySqlConnector;
using QlmLicenseLib;
using Xunit;

namespace Qlm.PortalApi.Tests
{
    /// <summary>
    /// The portal API's licence jobs against the licence server of part 002, both in this process: the server on a
    /// real port (its own licence taken as valid by the test, Global.licenseValid), the API's webServiceUrl pointed at
    /// it. The arguments go unencrypted on both sides (the server's encryptArgs setting; the licence objects the
    /// controllers make, through a test filter): their encryption rests on a protected value of the library that
    /// does not decrypt here.
    /// </summary>
    public class PortalServerJobsTests : IClassFixture<PortalServerJobsTests.Hosts>
    {
        public class Hosts : IDisposable
        {
            public readonly WebApplicationFactory<server::Program> Server;
            public readonly Portal Api;
            private readonly bool savedValid;

            public Hosts()
            {
                savedValid = QlmWebService.Global.licenseValid;
                QlmWebService.Global.licenseValid = true;
                // The server's SOAP endpoint, which the API's licence objects call, answers only when switched on.
                Insert("DELETE FROM ServerProperties WHERE Category='security' AND PropertyName='enableLegacyWebService' AND PropertyValue<>'true'");
                Insert("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) SELECT 'security', 'enableLegacyWebService', 'true', 'bool' " +
                    "FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM ServerProperties WHERE Category='security' AND PropertyName='enableLegacyWebService')");
                Server = new WebApplicationFactory<server::Program>().WithWebHostBuilder(b => b
                    .UseUrls("http://127.0.0.1:0")
                    .UseSetting("ConnectionStrings:DefaultConnection", PortalApiTests.Api.Db)
                    .UseSetting("QlmWebServiceSettings:DbEngine", "Odbc")
                    .UseSetting("QlmWebServiceSettings:ConnectionString", Odbc)
                    .UseSetting("encryptArgs", "false")
                    .ConfigureTestServices(s => s.RemoveAll<IHostedService>()));
                Server.UseKestrel(0);
                Server.StartServer();
                string url = Server.ClientOptions.BaseAddress.ToString().TrimEnd('/');
                Api = new Portal(url);
            }

            public static string Odbc => Environment.GetEnvironmentVariable("QLM_TEST_ODBC") ?? "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=qlm;User=qlm;Password=qlm;Option=2";

            public HttpClient ClientFor(string email, string userName = null)
            {
                var client = Api.CreateClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Api.TokenFor(email, userName));
                return client;
            }

            public void Dispose()
            {
                Api.Dispose();
                Server.Dispose();
                QlmWebService.Global.licenseValid = savedValid;
            }
        }

        /// <summary>The portal API with its webServiceUrl at the licence server.</summary>
        public class Portal : PortalApiTests.Api
        {
            private readonly string url;
            public Portal(string url) { this.url = url; }

            protected override void ConfigureWebHost(IWebHostBuilder builder)
            {
                base.ConfigureWebHost(builder);
                builder.UseSetting("APPSettings:webServiceUrl", url);
                builder.ConfigureTestServices(s => s.Configure<MvcOptions>(o => o.Filters.Add(new PlainArguments())));
            }
        }

        /// <summary>Sends the licence objects of the controller about to run their arguments unencrypted.</summary>
        private class PlainArguments : IActionFilter
        {
            public void OnActionExecuting(ActionExecutingContext context)
            {
                foreach (var field in context.Controller.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                    if (field.GetValue(context.Controller) is QlmLicense license)
                        ((QlmWebServiceUtils)typeof(QlmLicense).GetProperty("WebServiceUtils", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                            .GetValue(license)).EncryptArgs = false;
            }
            public void OnActionExecuted(ActionExecutedContext context) { }
        }

        private readonly Hosts hosts;
        public PortalServerJobsTests(Hosts hosts) { this.hosts = hosts; }

        private static long Insert(string sql, params (string, object)[] args)
        {
            using var c = new MySqlConnection(PortalApiTests.Api.Db);
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = sql;
            foreach (var (n, v) in args) cmd.Parameters.AddWithValue(n, v);
            cmd.ExecuteNonQuery();
            return cmd.LastInsertedId;
        }

        // Job 4, a user's permissions: the signed-in customer is looked up on the licence server by e-mail (SOAP
        // GetCustomersInfo), and the answer is read: a customer of no organisation may manage no users. (With the
        // server out of reach the lookup throws and the API answers 500.)
        [Fact]
        public async Task UserPermissionsAreAskedOfTheLicenceServer()
        {
            string email = "loner" + Guid.NewGuid().ToString("N")[..8] + "@example.test";
            // The customer takes the number after the last one, as the server gives it (its next customer is numbered from the last row).
            Insert("INSERT INTO Customers (FullName, Email, OrganizationID, CustomerID) SELECT @n, @e, -1, COALESCE(MAX(CustomerID), 0) + 1 FROM Customers", ("@n", "Loner"), ("@e", email));

            var response = await hosts.ClientFor(email).GetAsync("/api/Users/GetUserPermissions?username=x");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("{\"Message\":\"Success\",\"Value\":false,\"IsOrgContact\":false}", await response.Content.ReadAsStringAsync());
        }

        // Job 3, update my organisation: the caller is looked up on the licence server first; one it does not find
        // is refused. (With the server out of reach the call fails and the API answers "An error occured".)
        [Fact]
        public async Task OrganisationUpdateOfACustomerTheServerDoesNotKnowIsRefused()
        {
            var response = await hosts.ClientFor("nobody" + Guid.NewGuid().ToString("N")[..8] + "@example.test").PostAsync("/api/Organization/Update",
                new StringContent("{\"PrimaryContactID\":1}", System.Text.Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            Assert.Equal("Failed", json.RootElement.GetProperty("status").GetString());
            Assert.Equal("The logged in user does not exist.", json.RootElement.GetProperty("data").GetString());
        }

        // Job 2, list my licences: one who signed in by user name (the token's name, with the account's e-mail beside it,
        // as AuthenticateAsync issues it) is looked up on the licence server by that e-mail, as the users and
        // organisation jobs look them up. (The server's customer query is hidden and fails: it logs the filter asked.)
        [Fact]
        public async Task LicenceListLooksTheSignedInCustomerUpByTheirEmail()
        {
            string name = "lic" + Guid.NewGuid().ToString("N")[..8], email = name + "@example.test";

            var response = await hosts.ClientFor(email, name).GetAsync("/api/Licenses/List");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            using var c = new MySqlConnection(PortalApiTests.Api.Db);
            c.Open();
            var cmd = new MySqlCommand("SELECT COUNT(*) FROM EventLog WHERE Details LIKE @f", c);
            cmd.Parameters.AddWithValue("@f", $"%QU_EMAIL='{email}'%");
            Assert.NotEqual(0L, Convert.ToInt64(cmd.ExecuteScalar()));
        }

        // Job 2, download: the latest version a licence may have is asked of the licence server (GetLatestEligibleVersion
        // by its activation key, whose maintenance runs past the release), and the API answers its download address
        // (reason) and notes (lastdate). (With the server out of reach, or the reply unread, both stay empty.)
        [Fact]
        public async Task DownloadAnswersTheLatestVersionTheLicenceMayHave()
        {
            string email = "dl" + Guid.NewGuid().ToString("N")[..8] + "@example.test", key = "DL" + Guid.NewGuid().ToString("N")[..18].ToUpper();
            int id = 700000 + Random.Shared.Next(90000);
            Insert("INSERT INTO Customers (FullName, Email, OrganizationID, CustomerID) SELECT @n, @e, -1, COALESCE(MAX(CustomerID), 0) + 1 FROM Customers", ("@n", "Dl"), ("@e", email));
            Insert("INSERT INTO Products (ID, ProductName, Major, Minor, GUID, ReleaseDate, LatestVersion, LatestVersionUrl, LatestVersionNotes) " +
                "VALUES (@id, 'Dl', '2', '0', @g, '2024-06-01', '2.3', 'http://127.0.0.1/dl/2.3', 'fixes')", ("@id", id), ("@g", Guid.NewGuid().ToString()));
            Insert("INSERT INTO LicenseKeys (ActivationKey, ComputerKey, ProductID, MajorVersion, MinorVersion, UserID, MaintenanceRenewalDate) " +
                "SELECT @k, 'PC1', @id, '2', '0', CustomerID, '2025-01-01' FROM Customers WHERE Email=@e", ("@k", key), ("@id", id), ("@e", email));

            var response = await hosts.ClientFor(email).GetAsync($"/api/Licenses/DownloadLicense?activationKey={key}&computerKey=PC1&productID={id}&majorVersion=2&minorVersion=0");

            using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            Assert.Equal("http://127.0.0.1/dl/2.3", json.RootElement.GetProperty("reason").GetString());
            Assert.Equal("fixes", json.RootElement.GetProperty("lastdate").GetString());
        }
            // A product of the test with its own key pair (a two-digit id, as the key engine reads it: a free
        // one, else a leftover is taken over after 200 tries), a customer and a key of it made by the library's own
        // generator; the test's rows are removed by the returned action.
        private static (int id, string key, string email, Action remove) LicenceOfANewProduct(string prefix)
        {
            string email = prefix + Guid.NewGuid().ToString("N")[..8] + "@example.test";
            int id, tries = 0;
            using (var c = new MySqlConnection(PortalApiTests.Api.Db))
            {
                c.Open();
                do id = 10 + Random.Shared.Next(90);
                while (Convert.ToInt64(new MySqlCommand("SELECT COUNT(*) FROM Products WHERE ID=" + id, c).ExecuteScalar()) > 0 && ++tries < 200);
            }
            Insert("DELETE FROM Products WHERE ID=@id", ("@id", id));
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string prk, out string puk);
            string productKey = "{" + Guid.NewGuid() + "}";
            Insert("INSERT INTO Products (ID, ProductName, Major, Minor, `Key`, GUID, ReleaseDate, PuK, PrK, Enabled) VALUES (@id, @n, '1', '0', @k, @g, '2026-01-01', @puk, @prk, 1)",
                ("@id", id), ("@n", prefix + id), ("@k", productKey), ("@g", Guid.NewGuid().ToString()), ("@puk", puk), ("@prk", prk));
            var product = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            product.DefineProduct(id, prefix + id, 1, 0, productKey, string.Empty);
            product.PrivateKey = prk;
            product.PublicKey = puk;
            string key = product.CreateLicenseKeyEx4(DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, new[] { 0, 0, 0, 0 });
            Insert("INSERT INTO Customers (FullName, Email, OrganizationID, CustomerID) SELECT @n, @e, -1, COALESCE(MAX(CustomerID), 0) + 1 FROM Customers", ("@n", prefix), ("@e", email));
            Insert("INSERT INTO LicenseKeys (ActivationKey, ProductID, MajorVersion, MinorVersion, UserID) SELECT @k, @id, '1', '0', CustomerID FROM Customers WHERE Email=@e", ("@k", key), ("@id", id), ("@e", email));
            return (id, key, email, () =>
            {
                Insert("DELETE FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key));
                Insert("DELETE FROM Customers WHERE Email=@e", ("@e", email));
                Insert("DELETE FROM Products WHERE ID=@id", ("@id", id));
                Insert("DELETE FROM EventLog WHERE Details LIKE @k", ("@k", "%" + key + "%"));
            });
        }

        // Job 2, activate: a key of a product the server holds is found with its product (by the
        // "id.major.minor" the form sends), validated by the library against the product's keys, and handed to the
        // licence server's activation; that call encrypts its arguments with the library's protected value, which
        // does not decrypt here (the licence object is the action's own, out of the test filter's reach), and the API
        // logs the failure as an exception of the activation (event 35), not as a key not found (80) or not valid (30).
        [Fact]
        public async Task ActivationOfAValidKeyReachesTheLicenceServerCall()
        {
            var (id, key, email, remove) = LicenceOfANewProduct("act");
            try
            {
                var response = await hosts.ClientFor(email).PostAsync("/api/Licenses/ActivateLicense",
                    new StringContent("{\"ActivationKey\":\"" + key + "\",\"ComputerID\":\"PC1\",\"Product\":\"" + id + ".1.0\"}", System.Text.Encoding.UTF8, "application/json"));

                using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
                Assert.Equal("Failed", json.RootElement.GetProperty("Message").GetString());
                using var c = new MySqlConnection(PortalApiTests.Api.Db);
                c.Open();
                var cmd = new MySqlCommand("SELECT GROUP_CONCAT(EventID) FROM EventLog WHERE Source='LicensesController' AND Details LIKE @k", c);
                cmd.Parameters.AddWithValue("@k", "%" + key + "%");
                Assert.Equal("35", Convert.ToString(cmd.ExecuteScalar()));
            }
            finally { remove(); }
        }

        // Job 2, deactivate: the key's product is found from the key itself, the key validated, and the
        // release asked of the licence server; that call stops at the library's protected value (as activation), and
        // the API answers the error with the key, the computer and the reason (its text, written for the part, had
        // dropped all three).
        [Fact]
        public async Task DeactivationOfAValidKeyReachesTheReleaseAndTellsWhyItFailed()
        {
            var (_, key, email, remove) = LicenceOfANewProduct("deact");
            try
            {
                var response = await hosts.ClientFor(email).PostAsync("/api/Licenses/DeActivateLicense",
                    new StringContent("{\"ActivationKey\":\"" + key + "\",\"ComputerID\":\"PC1\"}", System.Text.Encoding.UTF8, "application/json"));

                var other = await hosts.ClientFor(email).PostAsync("/api/Licenses/DeActivateLicense",
                    new StringContent("{\"ActivationKey\":\"NOSUCHKEY\",\"ComputerID\":\"PC1\"}", System.Text.Encoding.UTF8, "application/json"));
                Assert.Contains("No product was found for the activation key NOSUCHKEY.", await other.Content.ReadAsStringAsync());
                using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
                Assert.Equal("Failed", json.RootElement.GetProperty("Message").GetString());
                Assert.StartsWith($"Error deactivating the license key {key} on computer PC1: ", json.RootElement.GetProperty("Result").GetString());
            }
            finally { remove(); }
        }
    }
}
