/*
 * SOAP 1.1 response envelope root: exposes the base body as a typed Body element and binds the
 * default envelope prefix to the 1.1 namespace at construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace SOAP.Model
{
    [XmlRoot("Envelope", Namespace = SOAPConstants.Envelope11Namespace)]
    public class SOAP1_1ResponseEnvelope : SOAPResponseEnvelope
    {
        [XmlElement("Body")]
        public SOAP1_1ResponseBody Body_Typed {
            [return: NotNull] 
            get
            {
                // Lazy creation; base CreateBody returns a SOAP1_1ResponseBody for this type,
                // which the cast below needs.
                if (_body == null)
                {
                    _body = CreateBody();
                }

                return (SOAP1_1ResponseBody)_body;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }

        public SOAP1_1ResponseEnvelope()
        {
            // Annotate the document to specify the designated prefix for the envelope namespace as we choose.. 
            namespaces.Add(SOAPConstants.DefaultSOAPEnvelopeNamespacePrefix, SOAPConstants.Envelope11Namespace);
        }
    }
}
