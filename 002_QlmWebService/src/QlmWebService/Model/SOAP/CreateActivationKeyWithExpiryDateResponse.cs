namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Inherits from XmlResponse and adds nothing beyond what that base declares.
    /// </summary>
    public class CreateActivationKeyWithExpiryDateResponse : XmlResponse
    {
    }
}
