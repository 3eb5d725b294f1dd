// Part 015 (issue 16): part 015's SOAP message types that the library builds (DeleteLicense, UploadVendors...) against
// the licence server's SOAP endpoint (its host in the test process): the request's wrapper element is in the namespace
// the server reads, so the operation is found and reads the request (they named another namespace and got a 400
// fault). The server checks the key it is given with the hidden secret of the argument encryption, so a plain key is
// refused there.
using System;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part015
{
	[Collection("ZallaTraEngine")]
	public class SoapWireTests
	{
		// the WCF client sends through the test server's handler (no port)
		sealed class InProcessHandler : IEndpointBehavior
		{
			readonly HttpMessageHandler m_handler;
			public InProcessHandler(HttpMessageHandler handler) { m_handler = handler; }
			public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection parameters) =>
				parameters.Add(new Func<HttpClientHandler, HttpMessageHandler>(_ => m_handler));
			public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }
			public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }
			public void Validate(ServiceEndpoint endpoint) { }
		}

		[Fact]
		public async Task TheDeleteLicenseRequestReachesTheServersOperation()
		{
			ServerDb.SetProperty("security", "enableLegacyWebService", "true");
			using var factory = ServerHost.Create();
			var client = new QlmLicenseLib.QlmWebService.QlmService(new BasicHttpBinding(), new EndpointAddress(factory.ClientOptions.BaseAddress));
			client.Endpoint.EndpointBehaviors.Add(new InProcessHandler(factory.Server.CreateHandler()));
			var response = await ((QlmAspService.QlmServiceSoap)client).DeleteLicenseAsync(new QlmAspService.DeleteLicenseRequest(new QlmAspService.QlmSoapHeader(), "ActivationKey", "TEST-KEY", false));

			// the operation reads the key it was given: a plain one is refused by the request's check (the hidden secret)
			Assert.Contains("ERROR READING POST", response.result);
			Assert.Contains("x=TEST-KEY", response.result);
		}
	}
}
