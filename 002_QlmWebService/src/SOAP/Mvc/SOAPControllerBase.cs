// Written for part 002: the base of WebServiceController (the legacy SOAP endpoint), which no file holds. It makes
// the response envelope of the SOAP version its [SOAPController] attribute names and answers an operation it does
// not know with a Client fault; members are those the controller calls.
using System.Reflection;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using QlmWebService;
using SOAP.Model;

namespace SOAP.Mvc
{
    public abstract class SOAPControllerBase : ControllerBase
    {
        protected readonly IOptions<QlmWebServiceSettings> settings;
        protected readonly IWebHostEnvironment environment;

        protected SOAPControllerBase(IOptions<QlmWebServiceSettings> settings, IWebHostEnvironment environment)
        {
            this.settings = settings;
            this.environment = environment;
        }

        /// <summary>The SOAP version of the controller's [SOAPController] attribute (1.1 when it has none).</summary>
        protected SOAPVersion SOAPVersion
        {
            get
            {
                // Read from the attribute's data, without creating the attribute.
                foreach (CustomAttributeData a in GetType().GetCustomAttributesData())
                    if (a.AttributeType == typeof(QlmWebService.SOAPControllerAttribute))
                        return (SOAPVersion)a.ConstructorArguments[0].Value;
                return SOAPVersion.v1_1;
            }
        }

        protected SOAPResponseEnvelope CreateSOAPResponseEnvelope()
        {
            if (SOAPVersion == SOAPVersion.v1_2)
                return new SOAP1_2ResponseEnvelope();
            return new SOAP1_1ResponseEnvelope();
        }

        /// <summary>A request whose body names no operation the controller answers: a Client (Sender) fault.</summary>
        protected IActionResult SOAPOperationNotFound()
        {
            const string message = "The SOAP body names no operation of this service.";
            SOAPResponseEnvelope envelope = CreateSOAPResponseEnvelope();
            if (envelope.Body is SOAP1_1ResponseBody body11)
                body11.CreateFault(SOAP1_1Fault.SOAP1_1FaultCodes.Client, message);
            else if (envelope.Body is SOAP1_2ResponseBody body12)
                body12.CreateFault(SOAP1_2Fault.SOAP1_2FaultCodes.Sender, new Reason(message));
            return StatusCode(500, envelope); // SOAP over HTTP answers a fault 500, as SOAPEnvelopeResponses does
        }
    }
}
