namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Inherits everything from XmlResults and declares nothing of its own.
    /// </summary>
    public class IsIllegalComputerResponse : XmlResults
    {
    }
}
