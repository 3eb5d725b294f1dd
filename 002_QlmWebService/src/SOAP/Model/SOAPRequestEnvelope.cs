namespace SOAP.Model
{
    /// <summary>
    /// Represents a SOAP request envelope, whose payload is marked up by the application in the form of elements
    /// in a custom non-SOAP namespace
    /// </summary>
    public class SOAPRequestEnvelope
    {

        private SOAPHeader _soapHeader;
        private SOAPRequestBody _soapBody;


        /// <summary>
        /// Unlike the response envelope, neither part is created on demand, so both stay null until
        /// assigned.
        /// </summary>
        public SOAPHeader Header
        {
            get { return _soapHeader; }
            set { _soapHeader = value; }
        }

        public SOAPRequestBody Body
        {
            get { return _soapBody; }
            set { _soapBody = value; }
        }

    }
}
