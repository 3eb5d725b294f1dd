using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Qlm.Tests.Server;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests.Part012
{
    // Part 012, the network tester's ping of the part 002 licence server on this machine through its REST address
    // (QlmLicense.Ping hands a ".../api/..." address to the REST transport). The server routes Ping as GET only; the
    // transport sent every call as POST (405) until it took the REST transport's list of GET operations.
    [Collection("ZallaTraEngine")]
    public class NetworkTesterServerTests
    {
        [Fact]
        public void PingReachesTheLicenceServersRestRoute()
        {
            int port = OnThisMachine.FreePort();

            using var factory = ServerHost.Listening(port);

            string url = "http://127.0.0.1:" + port + "/api/v1/QlmApi";
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);

            string response = QlmLicenseWebServiceExtensions.Ping(license, url);

            // The server's ping document names the address it answered on.
            Assert.Contains("<ServiceUrl>" + url + "</ServiceUrl>", response);
        }
    }
}
