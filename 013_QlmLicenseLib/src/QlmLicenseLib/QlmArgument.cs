/*
 * A serializable name/value pair with an optional type string, used as one entry in an argument
 * list.
 */
using System;

namespace QlmLicenseLib
{
  [Serializable]
  public class QlmArgument : IQlmArgument
  {
    public QlmArgument()
    {
    }

    public QlmArgument(string name, string value)
    {
      Name = name;
      Value = value;
    }

    /// <summary>
    /// Chains to the two-argument constructor, then sets Type.
    /// </summary>
    public QlmArgument(string name, string value, string _type) :
      this(name, value)
    {
      Type = _type;
    }

    public string Name { get; set; }
    public string Type { get; set; }
    public string Value { get; set; }
  }
}
