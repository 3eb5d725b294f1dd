/*
 * Declares two empty types: one derives from XmlResponse, the other has no explicit base.
 */
namespace QlmWebService.Model.SOAP
{
    public class AnalyticsRemoveInstallResponse : XmlResponse
    {
    }

    public class AnalyticsRemoveInstallHttpResponse
    {
    }
}
