namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Empty XmlResponse subclass; all of its members come from that base.
    /// </summary>
    public class CreateActivationKeyWithExpiryDateEx2Response : XmlResponse
    {
    }
}
