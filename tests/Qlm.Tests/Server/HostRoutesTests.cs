using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Qlm.Tests.Server
{
    // The licence server's routes through the host (part 002 WebServiceController's HTTP routes).
    [Collection("ZallaTraEngine")]
    public class HostRoutesTests
    {
        // PingHttp answers with the server's ping result (an XML document naming the service URL).
        [Fact]
        public async Task PingHttpAnswers()
        {
            using var factory = ServerHost.Create();
            using var client = factory.CreateClient();

            var response = await client.GetAsync("/PingHttp");

            Assert.Equal(200, (int)response.StatusCode);
            Assert.Contains("<?xml", await response.Content.ReadAsStringAsync());
            // A page of another origin may read it (the AllowedOrigins policy, "*" unless set; it was never used)
            client.DefaultRequestHeaders.Add("Origin", "http://shop.example");
            Assert.Equal("*", (await client.GetAsync("/PingHttp")).Headers.GetValues("Access-Control-Allow-Origin").Single());
            // The IPN's health route answers healthy
            Assert.Contains("\"healthy\"", await client.GetStringAsync("/api/PayPalIpn/health"));
        }

        // A reply whose root element (the first after the XML declaration) is closed at its end.
        private const string RootClosed = @"\?>\s*<(\w+)>[\s\S]*</\1>\s*$";

        // ValidateLicenseHttp is guarded by the server's check of its own licence (CheckLicense, cached in
        // Global.licenseValid): while the licence is not valid the route answers with the refusal; once it is
        // (set here by the test, as a passed check leaves it) the request gets past the check to its own arguments.
        [Fact]
        public async Task GuardedRouteRefusesUntilTheServerLicenceIsValid()
        {
            using var licence = ServerHost.KeepLicence();
            using var factory = ServerHost.Create();
            using var client = factory.CreateClient();

            ServerHost.RefuseLicence();
            string refused = await client.GetStringAsync("/ValidateLicenseHttp?is_avkey=NOKEY&is_pcid=PC1");
            Assert.Contains("<error>The license of the license server is not valid (test).</error>", refused);
            // The refusal closes its root, as does its twin GetLicenseFileHttp's (both left open: no document)
            Assert.Matches(RootClosed, refused);
            Assert.Matches(RootClosed, await client.GetStringAsync("/GetLicenseFileHttp?is_avkey=NOKEY&is_pcid=PC1"));
            // The twin's refusal with its text
            Assert.Contains("<error>The license of the license server is not valid (test).</error>", await client.GetStringAsync("/GetLicenseFileHttp?is_avkey=NOKEY&is_pcid=PC1"));

            QlmWebService.Global.licenseValid = true;
            string passed = await client.GetStringAsync("/ValidateLicenseHttp?is_avkey=NOKEY&is_pcid=PC1");
            Assert.DoesNotContain("license of the license server", passed);
            Assert.NotEqual(refused, passed);
            // The request names no key (its names are hidden), and the parse's error reaches the reply.
            Assert.Contains("<error", passed);
            // so do the parse's refusals
            Assert.Matches(RootClosed, passed);
            Assert.Matches(RootClosed, await client.GetStringAsync("/GetLicenseFileHttp?is_avkey=NOKEY&is_pcid=PC1"));
        }
    }
}
