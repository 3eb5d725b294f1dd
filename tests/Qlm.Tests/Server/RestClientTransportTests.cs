using System;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests.Server
{
    // The client library's REST transport (QlmLicenseLib, which QlmCli's activation and deactivation use) against
    // the licence server's REST routes on this machine: the release call reaches QlmApiController (ReleaseKeyEx4) and
    // comes back with the server's own licence refusal.
    [Collection("ZallaTraEngine")]
    public class RestClientTransportTests
    {
        [Fact]
        public void LibraryReleaseReachesTheRestRouteAndGetsTheServersRefusal()
        {
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence("The license server has no license key.");
            using var factory = ServerHost.Listening(0);
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";

            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.DefineProduct(1, "TestProduct", 1, 0, "test-product-key", "{4F8D2D52-6F0C-4C62-9C2B-1E2A3B4C5D6E}");
            license.WebServiceUtils.EncryptArgs = false;
            license.ReleaseLicense(url, "TEST-KEY", "PC1", out string response);

            Assert.Contains("<error>The license server has no license key.</error>", response);
            ILicenseInfo info = new LicenseInfo();
            string message = string.Empty;
            Assert.False(license.ParseResults(response, ref info, ref message));
            Assert.Contains("no license key", message);
            // A proxy host set alone (UseProxyHost, as the wizard's stored proxy settings leave it with the
            // proxy box unticked) carries the call as it carries the redirect probe before it (the call went direct)
            license.UseProxyHost = true; license.ProxyHost = "127.0.0.1"; license.ProxyPort = new Uri(url).Port;
            license.ReleaseLicense(url.Replace("127.0.0.1", "licence.server.test"), "TEST-KEY", "PC1", out response);
            Assert.Contains("<error>The license server has no license key.</error>", response);
            license.UseProxyHost = false;

            // The server moved into a folder whose name starts with "Ping" (the old address answers 301 there):
            // the library's redirect probe takes the new address whole (it cut every "/Ping": "...:port/PingLicensing/api"
            // became "...:portLicensing/api", an invalid URL, and the release threw). The front answers the path it got.
            int port = OnThisMachine.FreePort();
            using var front = new System.Net.HttpListener();
            front.Prefixes.Add($"http://127.0.0.1:{port}/");
            front.Start();
            _ = System.Threading.Tasks.Task.Run(() => { while (true) { var c = front.GetContext(); if (!c.Request.RawUrl.StartsWith("/PingLicensing/")) {
                c.Response.StatusCode = 301; c.Response.RedirectLocation = $"http://127.0.0.1:{port}/PingLicensing{c.Request.RawUrl}"; }
                c.Response.Close(System.Text.Encoding.UTF8.GetBytes(c.Request.RawUrl), false); } });
            license.ReleaseLicense($"http://127.0.0.1:{port}/api/v1/QlmApi", "TEST-KEY", "PC1", out response);
            Assert.Equal("/PingLicensing/api/v1/QlmApi/ReleaseKeyEx4", response);
        }

        // QlmCli's activation at library level: the library activates a key the server issued and gets its computer
        // key back through the REST route (ActivateKeyEx), with the server's licence taken as valid.
        [Fact]
        public async System.Threading.Tasks.Task LibraryActivationThroughRestGetsTheComputerKey()
        {
            ServerDb.LoadSchema();
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            int product = RestRoutesTests.NewProduct();
            using var http = new System.Net.Http.HttpClient();
            var issued = await http.PostAsync(url + "/IssueActivationKey", new System.Net.Http.StringContent(
                RestRoutesTests.IssueJson(product), System.Text.Encoding.UTF8, "application/json"));
            string key = System.Xml.Linq.XDocument.Parse(await issued.Content.ReadAsStringAsync()).Root.Value.Trim();

            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.DefineProduct(product, "Rest " + product, 1, 0, "{B6163D99-F46A-4580-BB42-BF276A507A14}", Guid.NewGuid().ToString());
            license.WebServiceUtils.EncryptArgs = false;
            license.ClientIpAddress = "203.0.113.7";
            license.ActivateLicense(url, key, "PC-LIB" + product, "box", "6.0.00", string.Empty, out string response);

            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", response);
            // The client's address the caller hands on (as the customer site does) is the one the key records
            Assert.Equal("203.0.113.7", ServerDb.Scalar("SELECT IP_Address FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
            // and releases it for that computer named in other case under Turkish rules (I is no capital of i)
            license.CultureName = "tr-TR";
            license.ReleaseLicense(url, key, "pc-lib" + product, out response);
            Assert.Equal(1, Convert.ToInt32(ServerDb.Scalar("SELECT AvailableLicenses FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key))));
        }
    }
}
