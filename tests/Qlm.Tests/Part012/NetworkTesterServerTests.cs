using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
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
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
                .UseUrls("http://127.0.0.1:" + port)
                .UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                .UseSetting("QlmWebServiceSettings:DbEngine", "Odbc")
                .UseSetting("QlmWebServiceSettings:ConnectionString", ServerDb.OdbcConnectionString)
                .ConfigureTestServices(s => s.RemoveAll<IHostedService>()));
            factory.UseKestrel();
            factory.StartServer();

            string url = "http://127.0.0.1:" + port + "/api/v1/QlmApi";
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);

            string response = QlmLicenseWebServiceExtensions.Ping(license, url);

            // The server's ping document names the address it answered on.
            Assert.Contains("<ServiceUrl>" + url + "</ServiceUrl>", response);
        }
    }
}
