using System.Xml.XPath;

namespace QlmLicenseLib;

public partial class QlmFloatingLicenseMgr : QlmFloatingBase
{
    /// <summary>
    /// Gets an attribute value of the current node from the XML string stored in the license file.
    /// </summary>
    /// <param name="nav">XPath navigator positioned on the node to be read.</param>
    /// <param name="nodePath">Name of the attribute to retrieve.</param>
    /// <param name="defaultValue">Not used; a missing attribute yields an empty string.</param>
    /// <param name="decryptValue">Whether the value is to be decrypted.</param>
    /// <returns>
    /// Node value (<see cref="string" />), decrypted when required
    /// </returns>
    private string ReadXmlValue(XPathNavigator nav, string nodePath, string defaultValue, bool decryptValue)
    {
        // GetAttribute returns an empty string when the attribute is missing, so callers never
        // receive null here.
        var result = nav.GetAttribute(nodePath, string.Empty);
        // Empty values skip decryption and are returned as they are.
        var mustDecrypt = decryptValue && !string.IsNullOrEmpty(result);
        if (mustDecrypt)
        {
            // Any decryption failure is swallowed and the raw attribute text is returned. With any
            // algorithm other than AES, the value is also returned undecrypted.
            try
            {
                if (EncryptionAlgorigthm == QlmEncryptionAlgorigthm.Aes)
                    result = DecryptAes(result);
            }
            catch
            {
                //do nothing
            }
        }
        return result;
    }

    /// <summary>
    /// Holds a name and its value
    /// </summary>
    internal class NameValuePair
    {
        public string Name;
        public string Value;

        public NameValuePair(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
