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
        public SOAPControllerAttribute(SOAPVersion soapVersion) : base(StringTable.GetResourceString(33600))
        {
            this.soapVersion = soapVersion;
        }
    }


}
