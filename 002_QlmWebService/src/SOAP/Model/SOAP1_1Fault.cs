using System;
using System.Xml.Serialization;

namespace SOAP.Model
{
    [XmlType(Namespace = "")]
    public class SOAP1_1Fault : SOAPFault
    {
        public enum SOAP1_1FaultCodes
        {
            Client,
            Server
        }        

        [XmlIgnore]
        public SOAP1_1FaultCodes faultcode { get; set; }

        /// <summary>
        /// Written as a QName with the envelope prefix, e.g. Server becomes
        /// "&lt;prefix&gt;:Server". The setter throws, so reading this element back with
        /// XmlSerializer fails.
        /// </summary>
        [XmlElement("faultcode")]
        public string faultcodestring {
            get
            {
                string qname = SOAPConstants.DefaultSOAPEnvelopeNamespacePrefix + ":" + faultcode.ToString();
                
                return qname;
            }
            set
            {
                throw new NotSupportedException();                
            }
        }

        public string faultstring { get; set; }

        public SOAPFaultDetail detail { get; set; }


        // Default ctor is protected, so that it can be replaced by something more appropriate
        // if needed. Best permits internal access should XmlSerializer need to create us
        protected SOAP1_1Fault()
        {            
            // Keeps faultstring non-null when no text is supplied.
            faultstring = "Undefined";
        }
        public SOAP1_1Fault(SOAP1_1FaultCodes faultcode, string faultstring) : this()
        {
            this.faultcode = faultcode;
            this.faultstring = faultstring;
            
        }
    }
}
