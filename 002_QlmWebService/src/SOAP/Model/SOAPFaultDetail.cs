/*
 * Defines the XML-serializable detail body of a SOAP fault, which carries an array of Error
 * objects and an array of message strings.
 */
using System.Xml.Serialization;
using QlmWebService.Model;

namespace SOAP.Model
{
    [XmlType(Namespace = "")]
    public class SOAPFaultDetail
    {
        [XmlNamespaceDeclarations]
        public XmlSerializerNamespaces XmlNamespaces;

        private Error[] errorsField;

        private string[] messagesField;

        public Error[] errors
        {
            get
            {
                return errorsField;
            }
            set
            {
                errorsField = value;
            }
        }
        /// <summary>
        /// Each string is serialized as a message element inside the messages array element.
        /// </summary>
        [XmlArrayItem("message")]
        public string[] messages
        {
            get
            {
                return messagesField;
            }
            set
            {
                messagesField = value;
            }
        }
    }
}
