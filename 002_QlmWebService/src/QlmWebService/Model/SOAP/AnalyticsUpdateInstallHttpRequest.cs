/*
 * Declares an empty request class with no fields, properties or behaviour.
 */
using System.Xml.Serialization;

namespace QlmWebService.Model.SOAP
{
    public class AnalyticsUpdateInstallHttpRequest
    {

    }
}
