/*
 * Abstract base for SOAP fault models, declaring which party caused the fault.
 */
using System.Xml;
using System.Xml.Serialization;

namespace SOAP.Model
{
    [System.Xml.Serialization.XmlType(Namespace="")]
    public abstract class SOAPFault
    {
        public enum PartyAtFault
        {
            Client,
            Server
        }
    }
}
