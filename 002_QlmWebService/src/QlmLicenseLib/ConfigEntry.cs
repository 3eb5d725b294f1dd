/*
 * Holds one configuration setting as a tag, an attribute and a value, set together by the
 * constructor.
 */
namespace QlmLicenseLib
{
  internal class ConfigEntry
  {
    public ConfigEntry(string tag, string attribute, string value)
    {
      this.Tag = tag;
      this.Attribute = attribute;
      this.Value = value;
    }

    public string Tag;
    public string Attribute;
    public string Value;
  }
}
