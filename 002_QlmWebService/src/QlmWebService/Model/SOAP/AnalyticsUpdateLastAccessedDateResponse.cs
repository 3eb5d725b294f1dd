/*
 * Declares an empty XmlResponse subclass next to an empty class with no explicit base.
 */
namespace QlmWebService.Model.SOAP
{
    public class AnalyticsUpdateLastAccessedDateResponse : XmlResponse
    {
    }

    public class AnalyticsUpdateLastAccessedDateHttpResponse
    {
    }
}
