using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;
using QLMPortal.API;
using Xunit;

// The portal's settings are one static (QLMPortal.API.Helpers.Settings) that each host's start sets (webServiceUrl
// too): the classes, each with a host of its own, run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Qlm.PortalApi.Tests
{
    /// <summary>
    /// The portal API from its start, on the MariaDB database that .ci/run prepares (server and portal schemas;
    /// QLM_TEST_DB overrides the connection). The licence server it asks (webServiceUrl) is not running here, so the
    /// portal's licence check refuses every log-in; the tests of what it guards begin behind it, with a token made
    /// by the API's own token service and key.
    /// </summary>
    public class PortalApiTests : IClassFixture<PortalApiTests.Api>
    {
        public class Api : WebApplicationFactory<Program>
        {
            public static string Db => Environment.GetEnvironmentVariable("QLM_TEST_DB") ?? "Server=127.0.0.1;Port=3306;Database=qlm;User=qlm;Password=qlm";

            protected override void ConfigureWebHost(IWebHostBuilder builder)
            {
                builder.UseSetting("ConnectionStrings:DefaultConnection", Db);
                builder.UseSetting("APPSettings:adminEncryptionKey", "portal-test-admin-key");
                // Nothing listens here: the licence server cannot be reached.
                builder.UseSetting("APPSettings:webServiceUrl", "http://127.0.0.1:9/qlmservice.asmx");
            }

            /// <summary>A bearer token from the API's own token service, signed with the key the API resolves.</summary>
            public string TokenFor(string email, string userName = null)
            {
                var key = StartupExtensions.ResolveJwtSecretKey(Services.GetRequiredService<IConfiguration>());
                return new JwtTokenService(key).GenerateToken(userName ?? email, email, "logo.png", "Portal");
            }
        }

        private readonly Api api;
        public PortalApiTests(Api api) { this.api = api; }

        private static void Sql(string sql, params (string, object)[] args)
        {
            using var c = new MySqlConnection(Api.Db);
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = sql;
            foreach (var (n, v) in args) cmd.Parameters.AddWithValue(n, v);
            cmd.ExecuteNonQuery();
        }

        // Job 1, log-in: the password is checked against the identity store, and a right one still gets no token
        // while the portal's licence cannot be validated; a token that the API issues is what opens its jobs.
        [Fact]
        public async Task LoginIsRefusedByThePortalLicenceAndItsTokenOpensTheApi()
        {
            string name = "login" + Guid.NewGuid().ToString("N")[..8];
            using (var scope = api.Services.CreateScope())
            {
                var users = scope.ServiceProvider.GetRequiredService<UserManager<IdentityUser>>();
                var created = await users.CreateAsync(new IdentityUser { UserName = name, Email = name + "@example.test" }, "Secret123");
                Assert.True(created.Succeeded);
            }
            var client = api.CreateClient();

            var wrong = await client.PostAsync("/token", new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = name, ["password"] = "Wrong123" }));
            var right = await client.PostAsync("/token", new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = name, ["password"] = "Secret123" }));

            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
            Assert.Contains("Invalid user name or password", await wrong.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.BadRequest, right.StatusCode);
            Assert.Contains("No portal license was found", await right.Content.ReadAsStringAsync());

            var anonymous = await client.GetAsync("/api/Licenses/LicenseDetails?activationKey=none");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", api.TokenFor(name + "@example.test"));
            var signedIn = await client.GetAsync("/api/Licenses/LicenseDetails?activationKey=none");
            Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);
            Assert.Equal(HttpStatusCode.OK, signedIn.StatusCode);
        }

        // Job 2, activate: the licence object the activation makes takes the API's qlmVersion setting as its engine
        // version (a default of "Full" is no version, and the Version setter threw for every activation); a key that
        // no product matches is then answered as failed.
        [Fact]
        public async Task ActivateLicenseAnswersAKeyOfNoProductAsFailed()
        {
            var client = api.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", api.TokenFor("activate@example.test"));

            var response = await client.PostAsync("/api/Licenses/ActivateLicense",
                new StringContent("{\"ActivationKey\":\"NOPRODUCT-KEY\",\"ComputerID\":\"PC-1\"}", System.Text.Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            Assert.Equal("Failed", json.RootElement.GetProperty("Result").GetString());
            // A request with no key at all is refused as one with an empty key (it threw, answering 500)
            var noKey = await client.PostAsync("/api/Licenses/ActivateLicense",
                new StringContent("{\"ComputerID\":\"PC-1\"}", System.Text.Encoding.UTF8, "application/json"));
            Assert.Contains("Please fill in the required fields.", await noKey.Content.ReadAsStringAsync());
        }

        // Job 2, licence details: the activations of a key (typed with or without dashes) come from the
        // qryActivationLog view, filtered, sorted and paged as the grid asks.
        [Fact]
        public async Task LicenseDetailsListsTheActivationsOfAKey()
        {
            string key = "PT" + Guid.NewGuid().ToString("N")[..12].ToUpperInvariant();
            foreach (var (computer, date) in new[] { ("PC-A", "2025-01-01"), ("PC-B", "2025-03-01"), ("PC-C", "2025-02-01") })
                Sql("INSERT INTO ActivationLog (ActivationKey, ComputerID, ActivationDate) VALUES (@k, @c, @d)", ("@k", key), ("@c", computer), ("@d", date));
            var client = api.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", api.TokenFor("details@example.test"));

            string dashed = key.Insert(6, "-").Insert(2, "-");
            string query = "sort=" + Uri.EscapeDataString("[{\"selector\":\"ActivationDate\",\"desc\":true}]")
                + "&filter=" + Uri.EscapeDataString("[\"ComputerID\",\"<>\",\"PC-C\"]") + "&requireTotalCount=true&take=1";
            var response = await client.GetAsync($"/api/Licenses/LicenseDetails?activationKey={dashed}&{query}");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            Assert.Equal(2, json.RootElement.GetProperty("totalCount").GetInt32());
            var rows = json.RootElement.GetProperty("data");
            Assert.Equal(1, rows.GetArrayLength());
            Assert.Equal("PC-B", rows[0].GetProperty("ComputerID").GetString());
        }

        // Job 2, products: the products the customer site shows (IncludeOnCustomerSite) come from the database, each
        // under its id.major.minor key, narrowed to the ids the caller lists.
        [Fact]
        public async Task ProductsListsTheCustomerSiteProductsAsked()
        {
            int shown = 5000 + Random.Shared.Next(40000), hidden = shown + 1, other = shown + 2;
            foreach (var (id, onSite) in new[] { (shown, 1), (hidden, 0), (other, 1) })
            {
                Sql("DELETE FROM Products WHERE ID = @id", ("@id", id));
                Sql("INSERT INTO Products (ID, ProductName, Major, Minor, IncludeOnCustomerSite) VALUES (@id, @n, '2', '1', @s)",
                    ("@id", id), ("@n", "Portal product " + id), ("@s", onSite));
            }
            var client = api.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", api.TokenFor("products@example.test"));

            var response = await client.GetAsync($"/api/Licenses/Products?prods={shown},{hidden}");

            string body = await response.Content.ReadAsStringAsync();
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            using var json = JsonDocument.Parse(body);
            var products = json.RootElement;
            Assert.Equal(1, products.GetArrayLength());
            Assert.Equal($"{shown}.2.1", products[0].GetProperty("ProductID").GetString());
        }
    }
}
