/*
 * Declares two empty types; only the first inherits anything, from XmlResponse.
 */
namespace QlmWebService.Model.SOAP
{
    public class AnalyticsUpdateInstallExResponse : XmlResponse
    {
    }

    public class AnalyticsUpdateInstallHttpResponse
    {
    }
}
