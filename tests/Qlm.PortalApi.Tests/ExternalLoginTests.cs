using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using MySqlConnector;
using Xunit;

namespace Qlm.PortalApi.Tests
{
    /// <summary>
    /// Job 1, external log-in: the portal API validates a Microsoft or Google token against the sign-in services'
    /// stand-in on this machine (stubs/ExternalSignIn, its addresses set in APPSettings), with the client ids the
    /// server properties hold.
    /// </summary>
    public class ExternalLoginTests : IDisposable
    {
        private readonly WebApplicationFactory<ExternalSignIn.Program> signIn = new WebApplicationFactory<ExternalSignIn.Program>().WithWebHostBuilder(b => b.UseUrls("http://127.0.0.1:0"));
        private readonly string signInUrl;
        private readonly string clientId = "portal-client-" + Guid.NewGuid().ToString("N")[..8];

        private class Portal : PortalApiTests.Api
        {
            private readonly string signInUrl;
            public Portal(string signInUrl) { this.signInUrl = signInUrl; }

            protected override void ConfigureWebHost(IWebHostBuilder builder)
            {
                base.ConfigureWebHost(builder);
                builder.UseSetting("APPSettings:microsoftDiscoveryUrl", signInUrl + "/microsoft/.well-known/openid-configuration");
                builder.UseSetting("APPSettings:googleTokenInfoUrl", signInUrl + "/google/tokeninfo");
            }
        }

        public ExternalLoginTests()
        {
            signIn.UseKestrel(0);
            signIn.StartServer();
            signInUrl = signIn.ClientOptions.BaseAddress.ToString().TrimEnd('/');
            using var c = new MySqlConnection(PortalApiTests.Api.Db);
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = "DELETE FROM ServerProperties WHERE Category = 'serverConnection' AND PropertyName IN ('azureClientId', 'googleClientId', 'googleWebClientId');" +
                "INSERT INTO ServerProperties (Category, PropertyName, PropertyValue) VALUES ('serverConnection', 'azureClientId', @id), " +
                "('serverConnection', 'googleClientId', @id), ('serverConnection', 'googleWebClientId', 'portal-web-client')";
            cmd.Parameters.AddWithValue("@id", clientId);
            cmd.ExecuteNonQuery();
            // The API keeps the server properties it read; it reads them again on its next use.
            typeof(QLMPortal.API.Helpers.QlmCustomerSiteApp).GetField("propertyMgr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose() => signIn.Dispose();

        private async Task<string> SignIn(string provider, string audience)
        {
            using var http = new HttpClient();
            var reply = await http.PostAsync($"{signInUrl}/{provider}/token", new FormUrlEncodedContent(new Dictionary<string, string> { ["email"] = "ext@example.test", ["aud"] = audience }));
            using var json = JsonDocument.Parse(await reply.Content.ReadAsStringAsync());
            return json.RootElement.GetProperty("id_token").GetString();
        }

        private static async Task<string> ExternalLogin(HttpClient client, string provider, string token)
        {
            var reply = await client.PostAsync("/api/Account/ExternalLogin", new StringContent(JsonSerializer.Serialize(new { Provider = provider, Token = token }), Encoding.UTF8, "application/json"));
            using var json = JsonDocument.Parse(await reply.Content.ReadAsStringAsync());
            Assert.Equal("Error", json.RootElement.GetProperty("code").GetString());
            return json.RootElement.GetProperty("message").GetString();
        }

        // A token issued for the portal's client id passes the provider check and the log-in goes on to the customer
        // lookup on the licence server (it stops there: "Authentication service error", the lookup's arguments are
        // encrypted with the library's protected value); one issued for another client is refused.
        [Fact]
        public async Task ExternalTokensAreCheckedAgainstTheProviderAndTheClientId()
        {
            using var portal = new Portal(signInUrl);
            var client = portal.CreateClient();

            string microsoft = await ExternalLogin(client, "microsoft", await SignIn("microsoft", clientId));
            string google = await ExternalLogin(client, "google", await SignIn("google", clientId));
            string otherClient = await ExternalLogin(client, "microsoft", await SignIn("microsoft", "another-client"));

            Assert.DoesNotContain("External", microsoft);
            Assert.DoesNotContain("Google", google);
            Assert.StartsWith("External token validation failed", otherClient);
            Assert.Contains("audience", otherClient, StringComparison.OrdinalIgnoreCase);
        }
    }
}
