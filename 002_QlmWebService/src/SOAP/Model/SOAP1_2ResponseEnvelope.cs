/*
 * SOAP 1.2 counterpart of the 1.1 envelope: serializes as Envelope in the 1.2 namespace, exposes
 * the typed body and binds the default envelope prefix to that namespace.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace SOAP.Model
{
    [XmlRoot("Envelope", Namespace = SOAPConstants.Envelope12Namespace)]
    public class SOAP1_2ResponseEnvelope : SOAPResponseEnvelope
    {

        [XmlElement("Body")]
        public SOAP1_2ResponseBody Body_Typed
        {
            [return: NotNull]
            get
            {
                // Base CreateBody returns a SOAP1_2ResponseBody for any envelope that is not SOAP
                // 1.1, so the cast below holds for a lazily created body.
                if (_body == null)
                {
                    _body = CreateBody();
                }

                return (SOAP1_2ResponseBody)_body;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public SOAP1_2ResponseEnvelope()
        {            
            // Annotate the document to specify the designated prefix for the envelope namespace as we choose.. 
            namespaces.Add(SOAPConstants.DefaultSOAPEnvelopeNamespacePrefix, SOAPConstants.Envelope12Namespace);
        }        
    }
}
