namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Declares an empty XmlResponse subclass paired with an empty standalone class.
    /// </summary>
    public class GetLicenseFileResponse : XmlResponse
    {
    }

    public class GetLicenseFileHttpResponse
    {
    }
}
