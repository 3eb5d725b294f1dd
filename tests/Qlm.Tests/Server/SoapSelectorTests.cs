using System;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Qlm.Tests.Server
{
    // The licence server's SOAP endpoint (part 002 WebServiceController.2.cs, the operation selector): envelopes posted
    // to the service URL, each operation answered by its controller piece through the service layer.
    [Collection("ZallaTraEngine")]
    public class SoapSelectorTests
    {
        private const string Ns = "http://www.licensing-vendor.example/qlmweb";

        private static WebApplicationFactory<Program> Host() =>
            new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
                .UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                .UseSetting("QlmWebServiceSettings:DbEngine", "Odbc")
                .UseSetting("QlmWebServiceSettings:ConnectionString", ServerDb.OdbcConnectionString)
                .UseSetting("encryptArgs", "false")
                .ConfigureTestServices(s => s.RemoveAll<IHostedService>()));

        internal static async Task<string> Post(HttpClient client, string operation, int expectedStatus = 200)
        {
            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + operation + "</soap:Body></soap:Envelope>";
            var response = await client.PostAsync("/", new StringContent(envelope, Encoding.UTF8, "text/xml"));
            Assert.Equal(expectedStatus, (int)response.StatusCode);
            return System.Net.WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync());
        }

        private static void SetProperty(string category, string name, string value)
        {
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
            if (value != null)
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES (@c, @n, @v, 'bool')",
                    ("@c", category), ("@n", name), ("@v", value));
        }

        /// <summary>The schema, the legacy endpoint switched on and generic keys allowed; a product with its own key pair.</summary>
        internal static int PrepareServer()
        {
            ServerDb.RunScript("002_QlmWebService/src/QlmWebService/QlmServerSchema.mariadb.sql");
            SetProperty("security", "enableLegacyWebService", "true");
            SetProperty("key_activation_service", "enable_generic_keys_features", "true");
            // A two-digit product id, unused so far (the tests remove their product again; keys of products with a
            // three-digit id are not validated by the library's key engine as it stands).
            int id;
            do id = 10 + Random.Shared.Next(90);
            while (Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Products WHERE ID=@id", ("@id", id))) > 0);
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string prk, out string puk);
            ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor, `Key`, GUID, ReleaseDate, PuK, PrK, Enabled) " +
                "VALUES (@id, @name, '1', '0', @key, @guid, '2026-01-01', @puk, @prk, 1)",
                ("@id", id), ("@name", "Soap demo " + id), ("@key", "{" + Guid.NewGuid() + "}"), ("@guid", Guid.NewGuid().ToString()),
                ("@puk", puk), ("@prk", prk));
            return id;
        }

        internal static void RemoveProduct(int id) => ServerDb.Scalar("DELETE FROM Products WHERE ID=@id", ("@id", id));

        internal static string IssueKey(int productId) =>
            $"<IssueActivationKey xmlns=\"{Ns}\"><eEmail>buyer@example.test</eEmail><productId>{productId}</productId><majorVersion>1</majorVersion>" +
            "<minorVersion>0</minorVersion><quantity>1</quantity><maintenance>false</maintenance><generic>true</generic>" +
            "<multipleActivationsKey>false</multipleActivationsKey><qlmVersion>6.0.00</qlmVersion><features><int>0</int></features>" +
            "<userData1 /><affiliateID /><expiryDate>0001-01-01T00:00:00</expiryDate><expiryDuration>-1</expiryDuration></IssueActivationKey>";

        internal static string Activate(string key, int productId, string pcid) =>
            $"<ActivateKeyEx xmlns=\"{Ns}\"><eActivationKey>{key}</eActivationKey><pcid>{pcid}</pcid><computerName>HOST-{pcid}</computerName>" +
            $"<productID>{productId}</productID><majorVersion>1</majorVersion><minorVersion>0</minorVersion><qlmVersion>6.0.00</qlmVersion>" +
            "<userData1 /><affiliateID /></ActivateKeyEx>";

        internal static string KeyOf(string reply)
        {
            var m = Regex.Match(reply, "<writeKeyStartString>([A-Z0-9]+)</writeKeyStartString>");
            Assert.True(m.Success, reply);
            return m.Groups[1].Value;
        }

        // Job 18 through SOAP: the selector answers nothing (403) until the server property switches the legacy
        // endpoint on; then a Ping envelope gets its PingResponse.
        [Fact]
        public async Task SelectorIsOffUntilEnabledThenAnswersPing()
        {
            ServerDb.RunScript("002_QlmWebService/src/QlmWebService/QlmServerSchema.mariadb.sql");
            using var factory = Host();
            using var client = factory.CreateClient();
            try
            {
                SetProperty("security", "enableLegacyWebService", null);
                await Post(client, $"<Ping xmlns=\"{Ns}\" />", 403);

                SetProperty("security", "enableLegacyWebService", "true");
                string reply = await Post(client, $"<Ping xmlns=\"{Ns}\" />");
                Assert.Contains("<PingResponse", reply);
                Assert.Contains("<ServiceUrl>", reply);
                await Post(client, $"<NoSuchOperation xmlns=\"{Ns}\" />", 400);
            }
            finally
            {
                SetProperty("security", "enableLegacyWebService", "true");
            }
        }

        // Jobs 1 and 2 through SOAP, behind the server's own licence check: IssueActivationKey is refused while the
        // check refuses; once the test sets the state a passed check leaves, a key is issued and stored, and
        // ActivateKeyEx activates it on a computer (a computer key comes back and the row records the computer).
        [Fact]
        public async Task KeyIsIssuedAndActivatedBehindTheServerLicenceCheck()
        {
            int productId = PrepareServer();
            bool savedValid = QlmWebService.Global.licenseValid;
            string savedMessage = QlmWebService.Global.licenseMessage;
            try
            {
                using var factory = Host();
                using var client = factory.CreateClient();

                QlmWebService.Global.licenseValid = false;
                QlmWebService.Global.licenseMessage = "The license of the license server is not valid (test).";
                string refused = await Post(client, IssueKey(productId));
                Assert.Contains("The license of the license server is not valid (test).", refused);

                QlmWebService.Global.licenseValid = true;
                string key = KeyOf(await Post(client, IssueKey(productId)));
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ActivationKey=@k AND ProductID=@p",
                    ("@k", key), ("@p", productId))));

                string activated = await Post(client, Activate(key, productId, "PC-SOAP-1"));
                Assert.True(Regex.IsMatch(activated, "<COMPUTERKEY>[A-Z0-9]+</COMPUTERKEY>"), activated);
                Assert.DoesNotContain("<error>", activated);
                Assert.Equal("PC-SOAP-1", ServerDb.Scalar("SELECT ComputerID FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
            }
            finally
            {
                QlmWebService.Global.licenseValid = savedValid;
                QlmWebService.Global.licenseMessage = savedMessage;
                RemoveProduct(productId);
            }
        }

        // The activation reads the key's subscription expiry date (the LicenseKeys column SubscriptionExpiryDate): a key
        // whose subscription ended yesterday is refused with the expiry, while a key without one (above) activates.
        [Fact]
        public async Task KeyWhoseSubscriptionExpiredIsNotActivated()
        {
            int productId = PrepareServer();
            bool savedValid = QlmWebService.Global.licenseValid;
            try
            {
                using var factory = Host();
                using var client = factory.CreateClient();
                QlmWebService.Global.licenseValid = true;
                string key = KeyOf(await Post(client, IssueKey(productId)));
                ServerDb.Scalar("UPDATE LicenseKeys SET SubscriptionExpiryDate=@d WHERE ActivationKey=@k", ("@d", DateTime.Today.AddDays(-1)), ("@k", key));

                string refused = await Post(client, Activate(key, productId, "PC-SOAP-2"));
                Assert.Contains("KEY_CODE_LICENSE_EXPIRED", refused);
                Assert.DoesNotContain("<COMPUTERKEY>", refused);
            }
            finally
            {
                QlmWebService.Global.licenseValid = savedValid;
                RemoveProduct(productId);
            }
        }
    }
}
