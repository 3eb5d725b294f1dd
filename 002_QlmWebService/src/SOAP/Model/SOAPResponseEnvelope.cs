using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace SOAP.Model
{
    /// <summary>
    /// Represents a SOAP Response envelope, whose payload is marked up by the application in the form of elements
    /// in a custom non-SOAP namespace
    /// </summary>
    public abstract class SOAPResponseEnvelope
    {
        protected SOAPResponseBody _body;

        /// <summary>
        /// Chooses by runtime type, so anything that is not a 1.1 envelope gets a 1.2 body.
        /// </summary>
        protected virtual SOAPResponseBody CreateBody()
        {
            if (this is SOAP1_1ResponseEnvelope)
            {
                return new SOAP1_1ResponseBody();
            }

            return new SOAP1_2ResponseBody();
        }

        /// <summary>
        /// Ignored so that only each subclass's Body_Typed is serialized, avoiding a duplicate Body
        /// element.
        /// </summary>
        [XmlIgnore]
        public SOAPResponseBody Body
        {
            [return: NotNull]
            get
            {
                if (_body == null)
                {
                    _body = CreateBody();
                }

                return _body;
            }

            set
            {
                _body = value;
            }
        }

        /// <summary>
        /// Prefixes added here become xmlns declarations on the root, which lets the fault QNames
        /// resolve.
        /// </summary>
        [XmlNamespaceDeclarations]
        public XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();



    }
}
