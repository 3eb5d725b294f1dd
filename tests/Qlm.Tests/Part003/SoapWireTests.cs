using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part003
{
    // The library's SOAP client (part 003's message types, as the customer site's registration sends them) against the
    // licence server's SOAP endpoint on a port of this machine: the request's wrapper element is in the namespace the
    // server reads, so the operation is found and answered (it named another namespace and got a SOAP fault).
    [Collection("ZallaTraEngine")]
    public class SoapWireTests
    {
        [Fact]
        public async Task TheClientsBannedProvidersRequestIsAnsweredByTheServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='security' AND PropertyName='enableLegacyWebService'");
            ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES ('security', 'enableLegacyWebService', 'true', 'bool')");
            using var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
                .UseUrls("http://127.0.0.1:" + port)
                .UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                .UseSetting("QlmWebServiceSettings:DbEngine", "Odbc")
                .UseSetting("QlmWebServiceSettings:ConnectionString", ServerDb.OdbcConnectionString)
                .ConfigureTestServices(s => s.RemoveAll<IHostedService>()));
            factory.UseKestrel(port);
            factory.StartServer();

            var client = new QlmLicenseLib.QlmWebService.QlmService(new BasicHttpBinding(), new EndpointAddress(factory.CreateClient().BaseAddress));
            var response = await client.GetBannedEmailProvidersAsync(new QlmAspService.GetBannedEmailProvidersRequest(new QlmAspService.QlmSoapHeader(), null));

            Assert.Contains("<GetBannedEmailProviders>", response.result);
        }
    }
}
