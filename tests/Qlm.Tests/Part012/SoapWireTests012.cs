using System;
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

namespace Qlm.Tests.Part012
{
    // The SOAP message types the library builds from parts 012/013 (here 012's CreateActivationKeyWithExpiryDate)
    // against the licence server's SOAP endpoint on a port of this machine: they named other wire namespaces, so the
    // server found no operation in the body and answered with a SOAP fault.
    [Collection("ZallaTraEngine")]
    public class SoapWireTests012
    {
        [Fact]
        public async Task TheLibrarysCreateKeyRequestReachesTheServersOperation()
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
            var reply = await ((QlmAspService.QlmServiceSoap)client).CreateActivationKeyWithExpiryDateAsync(
                new QlmAspService.CreateActivationKeyWithExpiryDateRequest(new QlmAspService.QlmSoapHeader(), "", 12, 1, 0,
                    new int[0], 1, false, "6.0.00", "", "", "", DateTime.UtcNow.AddDays(30), 30));

            // The server's own operation answered (here its licence check's refusal): a result document, no fault.
            Assert.False(string.IsNullOrEmpty(reply.response));
            Assert.Contains("error", reply.response, StringComparison.OrdinalIgnoreCase);
        }
    }
}
