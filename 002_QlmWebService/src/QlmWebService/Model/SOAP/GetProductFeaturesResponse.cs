namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Subclass of XmlResult with an empty body and no added members.
    /// </summary>
    public class GetProductFeaturesResponse : XmlResult
    {
    }
}
