namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Derives from the plural XmlResults base and adds no further members.
    /// </summary>
    public class IsIllegalComputerEx3Response : XmlResults
    {
    }
}
