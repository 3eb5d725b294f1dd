namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// An XmlResponse subclass whose body declares no members at all.
    /// </summary>
    public class CreateComputerBoundTrialKeyExResponse : XmlResponse
    {
    }
}
