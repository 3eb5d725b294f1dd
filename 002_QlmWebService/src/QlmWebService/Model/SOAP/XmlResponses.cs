// The three bases of the SOAP operation responses, named by the response classes of part 002 and stood nowhere:
// each carries the XML that the licence service writes, under the element name the operation answers with.
namespace QlmWebService.Model.SOAP
{
    public class XmlResult
    {
        public string result { get; set; }
    }

    public class XmlResponse
    {
        public string response { get; set; }
    }

    public class XmlResults
    {
        public string results { get; set; }
    }
}
