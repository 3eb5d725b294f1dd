namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Inherits from XmlResponse and declares no additional members or state.
    /// </summary>
    public class CreateActivationKeyResponse : XmlResponse
    {
    }
}
