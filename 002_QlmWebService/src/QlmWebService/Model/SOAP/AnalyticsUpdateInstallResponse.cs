/*
 * Declares an XmlResponse subclass that adds no members of its own.
 */
namespace QlmWebService.Model.SOAP
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    public class AnalyticsUpdateInstallResponse : XmlResponse
    {
    }
}
