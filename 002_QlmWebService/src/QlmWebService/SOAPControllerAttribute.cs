using Microsoft.AspNetCore.Mvc;
using SOAP.Model;

namespace QlmWebService
{
    /// <summary>
    /// Fixes the response content type for the whole controller through the base ProducesAttribute.
    /// </summary>
    public class SOAPControllerAttribute : ProducesAttribute
    {
        private readonly SOAPVersion soapVersion;

        /// <summary>
        /// Get the SOAP Version.
        /// </summary>
        public SOAPVersion SOAPVersion => soapVersion;

        /// <summary>
        /// The content type comes from a resource lookup, not from the soapVersion argument, so
        /// every version gets the same type.
        /// </summary>
        // (Mend: the hidden string 33600 that stood here returns its key under the stand-in, which MVC rejects as a
        // content type; the SOAP 1.1 envelope's content type, text/xml, stands for it.)
        public SOAPControllerAttribute(SOAPVersion soapVersion) : base("text/xml")
        {
            this.soapVersion = soapVersion;
        }
    }


}
