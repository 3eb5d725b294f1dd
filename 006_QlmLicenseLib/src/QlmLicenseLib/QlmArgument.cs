/*
 * Holds one named string value with an optional type tag; the empty constructor lets XmlSerializer
 * rebuild instances inside QlmArguments.ArgumentList.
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
        public QlmArgument(string name, string value, string _type)
        {
	        Name = name;
	        Value = value;
	        Type = _type;
        }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }
    }
}
