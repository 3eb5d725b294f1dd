using System.Threading.Tasks;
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
            using var factory = ServerHost.Listening(0);
            var client = ServerHost.SoapClient(factory);
            var response = await client.GetBannedEmailProvidersAsync(new QlmAspService.GetBannedEmailProvidersRequest(new QlmAspService.QlmSoapHeader(), null));

            Assert.Contains("<GetBannedEmailProviders>", response.result);
        }
    }
}
