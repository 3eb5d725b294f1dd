// Missing class of the project's own, written from its callers in IsUtils/IsUtils.IsSetupUpgrade.cs:
// small XML and exception helpers of the setup code.
using System;
using System.Text;
using System.Xml;

namespace Qlm4UpdateService
{
    public static class IsSetup
    {
        /// <summary>
        /// The value of a settings node: its value attribute (&lt;add key=".." value=".."/&gt;), else the text of
        /// its value element (&lt;setting name=".."&gt;&lt;value&gt;..&lt;/value&gt;&lt;/setting&gt;), else empty.
        /// </summary>
        public static string XmlGetAttributeValue(XmlNode node)
        {
            XmlAttribute attribute = node.Attributes?["value"];
            if (attribute != null)
                return attribute.Value;
            XmlNode valueNode = node.SelectSingleNode("value");
            return valueNode != null ? valueNode.InnerText : string.Empty;
        }

        public static void XmlSetAttributeValue(XmlDocument doc, XmlNode node, string name, string value)
        {
            XmlAttribute attribute = node.Attributes[name];
            if (attribute == null)
            {
                attribute = doc.CreateAttribute(name);
                node.Attributes.Append(attribute);
            }
            attribute.Value = value;
        }

        /// <summary>
        /// The message of the exception and of each inner exception, joined by " - ".
        /// </summary>
        public static string GetExceptionMessages(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (sb.Length > 0)
                    sb.Append(" - ");
                sb.Append(e.Message);
            }
            return sb.ToString();
        }
    }
}
