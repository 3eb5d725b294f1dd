// Part 015: part 015's SOAP message types that the library builds (DeleteLicense, UploadVendors...) against
// the licence server's SOAP endpoint (its host in the test process, on a port of this machine): the request's wrapper
// element is in the namespace the server reads, so the operation is found and reads the request (they named another
// namespace and got a 400 fault). The server checks the key it is given with the hidden secret of the argument
// encryption, so a plain key is refused there.
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part015
{
	[Collection("ZallaTraEngine")]
	public class SoapWireTests
	{
		[Fact]
		public async Task TheDeleteLicenseRequestReachesTheServersOperation()
		{
			using var factory = ServerHost.Listening(0);
			var client = ServerHost.SoapClient(factory);
			var response = await ((QlmAspService.QlmServiceSoap)client).DeleteLicenseAsync(new QlmAspService.DeleteLicenseRequest(new QlmAspService.QlmSoapHeader(), "ActivationKey", "TEST-KEY", false));

			// the operation reads the key it was given: a plain one is refused by the request's check (the hidden secret)
			Assert.Contains("ERROR READING POST", response.result);
			Assert.Contains("x=TEST-KEY", response.result);
		}
	}
}
