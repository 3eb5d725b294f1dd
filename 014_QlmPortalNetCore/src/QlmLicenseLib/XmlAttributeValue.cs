/*
 * Holds a tag name, one attribute name and its value in three public fields set by the
 * constructor.
 */
namespace QlmLicenseLib
{
    class XmlAttributeValue
    {
        public string Tag;
        public string AttributeName;
        public string AttributeValue;

        public XmlAttributeValue(string tag, string attribute, string value)
        {
            Tag = tag;
            AttributeName = attribute;
            AttributeValue = value;
        }
    }
}
