// Members of IsUtils.IsSetupUpgrade that its built pieces call and no built piece holds, written from their
// callers in IsUtils.IsSetupUpgrade.cs of this part. StripConnectionStringEntry, called by part 002.s
// IsSetupUpgrade.AppSettings.cs, is the member of part 002's IsSetupUpgrade.cs, which stays out (parts/002.props).
using System;
using System.Text.RegularExpressions;
using System.Xml;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        private static XmlAttribute XmlCreateAttribute(XmlDocument doc, string name, string value)
        {
            XmlAttribute attribute = doc.CreateAttribute(name);
            attribute.Value = value;
            return attribute;
        }

        /// <summary>Sets the attribute when it is missing or differs; true when the node changed.</summary>
        private static bool XmlUpdateAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute attribute = node.Attributes[name];
            if (attribute == null)
            {
                node.Attributes.Append(XmlCreateAttribute(node.OwnerDocument, name, value));
                return true;
            }
            if (attribute.Value == value)
                return false;
            attribute.Value = value;
            return true;
        }

        /// <summary>Raises a version attribute to the given version; a newer or equal version stays.</summary>
        private static bool XmlUpdateVersionAttribute(XmlNode node, string name, Version version)
        {
            XmlAttribute attribute = node.Attributes[name];
            if (attribute != null && Version.TryParse(attribute.Value, out Version current) && current >= version)
                return false;
            return XmlUpdateAttribute(node, name, version.ToString());
        }

        /// <summary>Replaces the default secret key of the web.config's appSettings with a new random one.</summary>
        private static bool Update_SecretKey(XmlDocument doc, string defaultSecretKey, ref string message)
        {
            XmlNode node = doc.SelectSingleNode("//appSettings/add[@key='SecretKey']");
            if (node == null || node.Attributes["value"]?.Value != defaultSecretKey)
                return false;
            node.Attributes["value"].Value = GenerateEncryptionKey();
            message += "SecretKey updated. ";
            return true;
        }

        /// <summary>Removes "; Integrated Security=SSPI" (any case) from a connection string.</summary>
        private static string StripConnectionStringEntry(string connectionString)
        {
            if (connectionString.IndexOf("; Integrated Security=SSPI", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                connectionString = Regex.Replace(connectionString, "; Integrated Security=SSPI", "", RegexOptions.IgnoreCase);
            }
            return connectionString;
        }
    }
}
