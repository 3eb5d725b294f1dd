namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Declares an empty XmlResult subclass and an empty class with no explicit base.
    /// </summary>
    public class GetLatestVersionResponse : XmlResult
    {
    }

    public class GetLatestVersionHttpResponse
    {
    }
}
