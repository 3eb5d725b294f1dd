// Written for part 002: the member of IsUtils.IsXmlUtils that QlmLicenseService.UserAccounts.cs calls and no copy holds (a piece
// of the library's IsXmlUtils, 006's copy).
using System.Xml;

namespace IsUtils
{
    public partial class IsXmlUtils
    {
        public static XmlNodeList SelectNodes(XmlDocument doc, string xpath) => doc?.SelectNodes(xpath);
    }
}
