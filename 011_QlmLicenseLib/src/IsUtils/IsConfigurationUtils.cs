// Missing class of the project's own, written from its callers in IsUtils.IsSetupUpgrade.cs: reads and edits
// the nodes of a web.config.
using System.Xml;

namespace IsUtils
{
    public static class IsConfigurationUtils
    {
        /// <summary>The connectionString attribute of &lt;add name=".." connectionString=".."/&gt;, else empty.</summary>
        public static string XmlGetConnectionStringValue(XmlNode node)
        {
            return node.Attributes?["connectionString"]?.Value ?? string.Empty;
        }

        /// <summary>The value attribute of &lt;add key=".." value=".."/&gt;, else empty.</summary>
        public static string XmlGetSimpleConnectionStringValue(XmlNode node)
        {
            return node.Attributes?["value"]?.Value ?? string.Empty;
        }

        /// <summary>Whether the profile node holds &lt;properties&gt;&lt;add name="propertyName"/&gt;.</summary>
        public static bool XmlHasPropertyName(XmlNode profileNode, string propertyName)
        {
            foreach (XmlNode node in profileNode.SelectNodes(".//add"))
            {
                if (node.Attributes?["name"]?.Value == propertyName)
                    return true;
            }
            return false;
        }

        /// <summary>Appends a new element to the profile's properties element (or the profile itself when it has none).</summary>
        public static XmlNode XmlAppendProfileAddNode(XmlDocument doc, XmlNode profileNode, string elementName)
        {
            XmlNode parent = profileNode.SelectSingleNode("properties") ?? profileNode;
            XmlNode node = doc.CreateElement(elementName);
            parent.AppendChild(node);
            return node;
        }

        public static void XmlSaveDoc(XmlDocument doc, string fileName)
        {
            doc.Save(fileName);
        }
    }
}
