/*
 * Typed SOAP 1.1 response body that holds one Fault, serialized in the SOAP 1.1 envelope
 * namespace.
 */
using System.Xml.Serialization;

namespace SOAP.Model
{
    public class SOAP1_1ResponseBody : SOAPResponseBody
    {
        private SOAP1_1Fault _fault;

        [XmlElement(Namespace = SOAPConstants.Envelope11Namespace)]
        public SOAP1_1Fault Fault
        {
            get { return _fault; }
            set
            {                
                _fault = value;
            }
        }

        /// <summary>
        /// Overwrites any earlier fault and returns the new one so callers can set further fields.
        /// </summary>
        public SOAP1_1Fault CreateFault(SOAP1_1Fault.SOAP1_1FaultCodes code, string faultstring)
        {
            Fault = new SOAP1_1Fault(code, faultstring);
            return this.Fault;
        }
    }
}
