// Written for part 002: the two helpers of the QlmCommonLib namespace that Brilanor/Salesforce.cs calls (an order
// line's node text and its quantity) and no file holds; members are those it calls.
using System.Xml;

namespace QlmCommonLib
{
    public static class XmlUtils
    {
        /// <summary>The text of a node; empty for a missing node.</summary>
        public static string GetXmlNodeText(XmlNode node) => node?.InnerText ?? string.Empty;
    }

    public static class ConvertUtils
    {
        /// <summary>The number a text holds; 0 when it holds none.</summary>
        public static int ToInt32(string value) => int.TryParse(value, out int n) ? n : 0;
    }
}
