using System;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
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
            bool savedValid = QlmWebService.Global.licenseValid;
            string savedMessage = QlmWebService.Global.licenseMessage;
            try
            {
                QlmWebService.Global.licenseValid = false;
                QlmWebService.Global.licenseMessage = "The license server has no license key.";
                using var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
                    .UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                    .UseSetting("QlmWebServiceSettings:DbEngine", "Odbc")
                    .UseSetting("QlmWebServiceSettings:ConnectionString", ServerDb.OdbcConnectionString)
                    .ConfigureTestServices(s => s.RemoveAll<IHostedService>()));
                factory.UseKestrel(0);
                factory.StartServer();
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
            }
            finally
            {
                QlmWebService.Global.licenseValid = savedValid;
                QlmWebService.Global.licenseMessage = savedMessage;
            }
        }
    }
}
