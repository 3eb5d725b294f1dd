using System;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace Qlm.Tests.Server
{
    // The licence server's SOAP endpoint (part 002 WebServiceController.OperationSelector.cs, the operation selector): envelopes posted
    // to the service URL, each operation answered by its controller piece through the service layer.
    [Collection("ZallaTraEngine")]
    public class SoapSelectorTests
    {
        private const string Ns = "http://www.licensing-vendor.example/qlmweb";

        private static WebApplicationFactory<Program> Host() => ServerHost.Create("encryptArgs", "false");

        internal static async Task<string> Post(HttpClient client, string operation, int expectedStatus = 200)
        {
            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + operation + "</soap:Body></soap:Envelope>";
            var response = await client.PostAsync("/", new StringContent(envelope, Encoding.UTF8, "text/xml"));
            Assert.Equal(expectedStatus, (int)response.StatusCode);
            return System.Net.WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync());
        }

        /// <summary>The schema, the legacy endpoint switched on and generic keys allowed; a product with its own key pair.</summary>
        internal static int PrepareServer()
        {
            ServerDb.LoadSchema();
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            ServerDb.SetProperty("key_activation_service", "enable_generic_keys_features", "true");
            // A two-digit product id, unused so far where one is left (keys of products with a three-digit id are not
            // validated by the library's key engine as it stands); else a leftover of an earlier run is taken over.
            int id, tries = 0;
            do id = 10 + Random.Shared.Next(90);
            while (Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Products WHERE ID=@id", ("@id", id))) > 0 && ++tries < 200);
            RemoveProduct(id);
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string prk, out string puk);
            ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor, `Key`, GUID, ReleaseDate, PuK, PrK, Enabled) " +
                "VALUES (@id, @name, '1', '0', @key, @guid, '2026-01-01', @puk, @prk, 1)",
                ("@id", id), ("@name", "Soap demo " + id), ("@key", "{" + Guid.NewGuid() + "}"), ("@guid", Guid.NewGuid().ToString()),
                ("@puk", puk), ("@prk", prk));
            QlmWebService.Global.RefreshProducts = true; // the row is the database's own: the server reads its products again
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

        /// <summary>Runs the body against the server with a prepared product (removed after it) and the server's licence state kept.</summary>
        private static async Task WithProduct(Func<HttpClient, int, Task> body)
        {
            int productId = PrepareServer();
            using var licence = ServerHost.KeepLicence();
            try
            {
                using var factory = Host();
                using var client = factory.CreateClient();
                await body(client, productId);
            }
            finally
            {
                RemoveProduct(productId);
            }
        }

        // Job 18 through SOAP: with the legacy endpoint switched on (server property security/enableLegacyWebService), a
        // Ping envelope posted to the service URL gets its PingResponse, and a body naming no operation a SOAP fault.
        [Fact]
        public async Task SelectorAnswersPingAndFaultsAnUnknownOperation()
        {
            ServerDb.LoadSchema();
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            using var factory = Host();
            using var client = factory.CreateClient();

            string reply = await Post(client, $"<Ping xmlns=\"{Ns}\" />");
            Assert.Contains("<PingResponse", reply);
            Assert.Contains("<ServiceUrl>", reply);
            // Answered 500, as SOAP faults are (at 400 the library's WCF client threw a protocol error, the fault lost)
            Assert.Contains("<faultcode>", await Post(client, $"<NoSuchOperation xmlns=\"{Ns}\" />", 500));
        }

        // Jobs 1 and 2 through SOAP, behind the server's own licence check: IssueActivationKey is refused while the
        // check refuses; once the test sets the state a passed check leaves, a key is issued and stored, and
        // ActivateKeyEx activates it on a computer (a computer key comes back and the row records the computer).
        [Fact]
        public async Task KeyIsIssuedAndActivatedBehindTheServerLicenceCheck() => await WithProduct(async (client, productId) =>
        {
            ServerHost.RefuseLicence();
            string refused = await Post(client, IssueKey(productId));
            Assert.Contains("The license of the license server is not valid (test).", refused);

            QlmWebService.Global.licenseValid = true;
            string key = KeyOf(await Post(client, IssueKey(productId)));
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ActivationKey=@k AND ProductID=@p",
                ("@k", key), ("@p", productId))));

            string activated = await Post(client, Activate(key, productId, "PC-SOAP-1"));
            Assert.True(Regex.IsMatch(activated, "<pckey>[A-Z0-9]+</pckey>"), activated);
            Assert.DoesNotContain("<error>", activated);
            Assert.Equal("PC-SOAP-1", ServerDb.Scalar("SELECT ComputerID FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));

            // ActivateKeyForUserEx2 stores the privacy consent it sends on the computer's row of a key of three
            // seats, as its REST route does (the SOAP form passed it on as not set).
            string seats = KeyOf(await Post(client, IssueKey(productId).Replace("<quantity>1", "<quantity>3").Replace("Key>false", "Key>true")));
            await Post(client, $"<ActivateKeyForUserEx2 xmlns=\"{Ns}\"><eActivationKey>{seats}</eActivationKey><pcid>PC-SOAP-2</pcid><productID>{productId}" +
                "</productID><majorVersion>1</majorVersion><minorVersion>0</minorVersion><privacyConsent>true</privacyConsent></ActivateKeyForUserEx2>");
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT PrivacyConsent FROM ActivationLog WHERE ActivationKey=@k", ("@k", seats))));
        });

        // The activation reads the key's subscription expiry date (the LicenseKeys column SubscriptionExpiryDate): a key
        // whose subscription ended yesterday is refused with the expiry, while a key without one (above) activates.
        [Fact]
        public async Task KeyWhoseSubscriptionExpiredIsNotActivated() => await WithProduct(async (client, productId) =>
        {
            QlmWebService.Global.licenseValid = true;
            string key = KeyOf(await Post(client, IssueKey(productId)));
            ServerDb.Scalar("UPDATE LicenseKeys SET SubscriptionExpiryDate=@d WHERE ActivationKey=@k", ("@d", DateTime.Today.AddDays(-1)), ("@k", key));

            string refused = await Post(client, Activate(key, productId, "PC-SOAP-2"));
            Assert.Contains("KEY_CODE_LICENSE_EXPIRED", refused);
            Assert.DoesNotContain("<pckey>", refused);
        });

        // Job 5 through SOAP: ReleaseKeyEx releases an activated key by the field the clients send ("ActivationKey"):
        // the computer is cleared from the licence and its seat given back.
        [Fact]
        public async Task ActivatedKeyIsReleased() => await WithProduct(async (client, productId) =>
        {
            QlmWebService.Global.licenseValid = true;
            string key = KeyOf(await Post(client, IssueKey(productId)));
            string computerKey = Regex.Match(await Post(client, Activate(key, productId, "PC-SOAP-3")), "<pckey>([A-Z0-9]+)</pckey>").Groups[1].Value;

            string released = await Post(client, $"<ReleaseKeyEx xmlns=\"{Ns}\"><fieldName>ActivationKey</fieldName><eFieldValue>{key}</eFieldValue>" +
                $"<computerID>PC-SOAP-3</computerID><computerKey>{computerKey}</computerKey></ReleaseKeyEx>");

            Assert.Contains("<result_code>0</result_code>", released);
            Assert.IsType<DBNull>(ServerDb.Scalar("SELECT ComputerID FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT ReleaseCount FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key))));
        });

        // Job 8 through SOAP: AddUserEx3 adds a customer with the number after the last one (the 'None' customer the
        // schema holds is number 0), and a second add of the same e-mail is refused while updateIfExists is false.
        [Fact]
        public async Task CustomerIsAddedOnceByEmail()
        {
            ServerDb.LoadSchema();
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            using var licence = ServerHost.KeepLicence();
            string email = "soap" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.test", other = "o@" + email.Replace("@example", "");
            string add = $"<AddUserEx3 xmlns=\"{Ns}\"><customerName>Ada Buyer</customerName><eCustomerEmail>{email}</eCustomerEmail>" +
                "<customerCompany>Acme</customerCompany><customerCountry>FR</customerCountry><includeInMailList>false</includeInMailList>" +
                "<privacyConsent>true</privacyConsent><updateIfExists>false</updateIfExists><organizationID>0</organizationID></AddUserEx3>";
            try
            {
                using var factory = Host();
                using var client = factory.CreateClient();
                QlmWebService.Global.licenseValid = true;

                string added = await Post(client, add);
                string again = await Post(client, add);

                long number = Convert.ToInt64(ServerDb.Scalar("SELECT CustomerID FROM Customers WHERE Email=@e", ("@e", email)));
                Assert.Contains($"<userID>{number}</userID>", added);
                Assert.True(number > 0);
                Assert.Contains("<errorCode>1901</errorCode>", again);
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Customers WHERE Email=@e", ("@e", email))));
                // The customer asked to stay off the mailing list (the field forms stored every customer on it).
                Assert.False(Convert.ToBoolean(ServerDb.Scalar("SELECT IncludeInMailList FROM Customers WHERE Email=@e", ("@e", email))));
                // A customer of a lower number stored after it (a backup appended) does not give its number again
                ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID) VALUES ('Old', @o, @n)", ("@o", "old" + email), ("@n", number - 1));
                await Post(client, add.Replace(email, "new" + email));
                Assert.True(Convert.ToInt64(ServerDb.Scalar("SELECT CustomerID FROM Customers WHERE Email=@e", ("@e", "new" + email))) > number);

                // An organisation made for a new customer (-2) names it as primary contact (it named -2, the
                // number the customer had before the insert gave it one).
                await Post(client, add.Replace(email, other).Replace(">0<", ">-2<").Replace("Acme", other));
                Assert.Equal(ServerDb.Scalar("SELECT CustomerID FROM Customers WHERE Email=@e", ("@e", other)),
                    ServerDb.Scalar("SELECT PrimaryContactID FROM CustomerOrganizations WHERE OrganizationName=@o", ("@o", other)));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM Customers WHERE Email IN (@e, @o) OR Email LIKE @l", ("@e", email), ("@o", other), ("@l", "%" + email));
                ServerDb.Scalar("DELETE FROM CustomerOrganizations WHERE OrganizationName=@o", ("@o", other));
            }
        }

        // Job 14: an order posted to QlmWebHookHandler as part 008 posts it (is_vendor=fenrivex, JSON body) reaches the
        // FenriVex provider only behind the server licence check: refused, nothing is written; passed, the provider
        // (loaded from CommerceProviders, the server's default vendor since the vendor argument's key is a hidden string)
        // parses the order and answers with its response element.
        [Fact]
        public async Task WebHookOrderReachesTheProviderBehindTheServerLicenceCheck()
        {
            ServerDb.LoadSchema();
            string vendor = "fenrivex" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, Url, ApiKey, PwdEncrypted) VALUES (@n, 1, 'http://127.0.0.1:9/fv', 'fv', 0)", ("@n", vendor));
            using var licence = ServerHost.KeepLicence();
            const string order = "{\"Orders\":[{\"OrderStatus\":\"Paid\",\"OrderNumber\":\"FV-1\",\"OrderDetails\":[{\"Name\":\"Demo\",\"Quantity\":\"1.00\",\"Sku\":\"DEMO-SKU\"}]}]}";
            object level = ServerDb.Scalar("SELECT LoggingLevel FROM DbInfo WHERE ID = 0");
            try
            {
                using var factory = Host().WithWebHostBuilder(b => b.UseSetting("defaultVendor", vendor));
                using var client = factory.CreateClient();

                ServerHost.RefuseLicence();
                var refused = await client.PostAsync("/QlmWebHookHandler?is_vendor=fenrivex", new StringContent(order, Encoding.UTF8, "application/json"));
                Assert.Equal(string.Empty, await refused.Content.ReadAsStringAsync());

                QlmWebService.Global.licenseValid = true;
                var passed = await client.PostAsync("/QlmWebHookHandler?is_vendor=fenrivex", new StringContent(order, Encoding.UTF8, "application/json"));
                Assert.Contains("QlmWebHookHandlerResponse", await passed.Content.ReadAsStringAsync());
                // With information logged, the order is logged as read (40,000 non-ASCII characters: past a TEXT's 64 KB)
                ServerDb.Scalar("UPDATE DbInfo SET LoggingLevel = 15 WHERE ID = 0");
                QlmWebService.Global.RefreshLoggingLevel = true;
                string named = order.Replace("Demo", new string('ö', 40000));
                await client.PostAsync("/QlmWebHookHandler?is_vendor=fenrivex", new StringContent(named, Encoding.UTF8, "application/json"));
                Assert.NotNull(ServerDb.Scalar("SELECT ID FROM EventLog WHERE EventID = 4097 AND Details = @d", ("@d", named)));
                // so is an order posted as a form (the handler's form read had left the provider an empty body)
                await client.PostAsync("/QlmWebHookHandler?is_vendor=fenrivex", new StringContent("order=" + vendor, Encoding.UTF8, "application/x-www-form-urlencoded"));
                Assert.NotNull(ServerDb.Scalar("SELECT ID FROM EventLog WHERE EventID = 4097 AND Details = @d", ("@d", "order=" + vendor)));
            }
            finally
            {
                ServerDb.Scalar("UPDATE DbInfo SET LoggingLevel = @l WHERE ID = 0", ("@l", level));
                QlmWebService.Global.RefreshLoggingLevel = true;
                ServerDb.Scalar("DELETE FROM CommerceProviders WHERE Name=@n", ("@n", vendor));
            }
        }

        // Job 12 through SOAP: AnalyticsAddInstall records the install of a computer and answers with its install id
        // (the list of computer ids the analytics calls check is empty: none is configured).
        [Fact]
        public async Task InstallIsRecordedByAnalytics()
        {
            ServerDb.LoadSchema();
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            using var licence = ServerHost.KeepLicence();
            string computer = "PC-AN-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                using var factory = Host();
                using var client = factory.CreateClient();
                QlmWebService.Global.licenseValid = true;

                string reply = await Post(client, $"<AnalyticsAddInstall xmlns=\"{Ns}\"><eSoftwareVersion>1.0</eSoftwareVersion><osVersion>Linux</osVersion>" +
                    $"<computerName>H</computerName><computerID>{computer}</computerID><activationKey>KEY-{computer}</activationKey><computerKey />" +
                    "<trial>false</trial><productName>Demo</productName><majorVersion>1</majorVersion><minorVersion>0</minorVersion></AnalyticsAddInstall>");

                string installId = Regex.Match(reply, "<installid>([^<]+)</installid>").Groups[1].Value;
                Assert.False(string.IsNullOrEmpty(installId), reply);
                Assert.Equal(computer, ServerDb.Scalar("SELECT ComputerID FROM AnalyticsInstalls WHERE InstallID=@i", ("@i", installId)));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM AnalyticsInstalls WHERE ComputerID=@c", ("@c", computer));
            }
        }

        // IsIllegalComputer through SOAP: a computer asking for a key bound to another is listed as illegal for it, and
        // the key's own computer is not, though its ID differs only by an accent (the list compared
        // computer IDs without accents, and Jürgen-PC was refused its own key once Jurgen-PC had asked for it).
        [Fact]
        public async Task OnlyTheComputerAskingForAnotherComputersKeyIsListedIllegal() => await WithProduct(async (client, productId) =>
        {
            QlmWebService.Global.licenseValid = true;
            string key = KeyOf(await Post(client, IssueKey(productId)));
            await Post(client, Activate(key, productId, "Jürgen-PC"));
            string Ask(string computerID) => $"<IsIllegalComputer xmlns=\"{Ns}\"><eActivationKey>{key}</eActivationKey><computerKey />" +
                $"<computerID>{computerID}</computerID><computerName>box</computerName><qlmVersion>6.0.00</qlmVersion></IsIllegalComputer>";

            Assert.Contains("<error>RegisteredComputer</error>", await Post(client, Ask("Jurgen-PC")));
            Assert.Contains("is listed as illegal", await Post(client, Ask("Jurgen-PC")));
            Assert.DoesNotContain("is listed as illegal", await Post(client, Ask("Jürgen-PC")));
        });
    }
}
