// Members of IsUtils.IsXmlUtils that the server's QlmProductMgr calls and no copy of the class holds; written from
// their callers: a text read back from XML carries bare line feeds, which the products' notes turn back into
// carriage return + line feed.
namespace IsUtils
{
    public partial class IsXmlUtils
    {
        public const string XML_LINEFEED = "\n";
        public const string XML_RETURN = "\r\n";
    }
}
