namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// XmlResponse subclass that declares no fields, properties or methods.
    /// </summary>
    public class IsLicenseKeyValidResponse : XmlResponse
    {
    }
}
