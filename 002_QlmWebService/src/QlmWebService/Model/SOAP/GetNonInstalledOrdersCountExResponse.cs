namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Derives from XmlResponse and declares no members of its own.
    /// </summary>
    public class GetNonInstalledOrdersCountExResponse : XmlResponse
    {
    }
}
