/*
 * Subclass of XmlResult that declares no members of its own.
 */
namespace QlmWebService.Model.SOAP
{
    public class ArchiveLicensesResponse : XmlResult
    {
    }
}
