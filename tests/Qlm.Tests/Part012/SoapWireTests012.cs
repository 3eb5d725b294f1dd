using System;
using System.Threading.Tasks;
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
            using var factory = ServerHost.Listening(0);
            var client = ServerHost.SoapClient(factory);
            var reply = await ((QlmAspService.QlmServiceSoap)client).CreateActivationKeyWithExpiryDateAsync(
                new QlmAspService.CreateActivationKeyWithExpiryDateRequest(new QlmAspService.QlmSoapHeader(), "", 12, 1, 0,
                    new int[0], 1, false, "6.0.00", "", "", "", DateTime.UtcNow.AddDays(30), 30));

            // The server's own operation answered (here its licence check's refusal): a result document, no fault.
            Assert.False(string.IsNullOrEmpty(reply.response));
            Assert.Contains("error", reply.response, StringComparison.OrdinalIgnoreCase);
        }
    }
}
