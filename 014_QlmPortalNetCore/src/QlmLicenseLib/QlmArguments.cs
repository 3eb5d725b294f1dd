using QlmUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// Collection of arguments sent as part of a web service or server communication
    /// </summary>
    [Serializable]
    public class QlmArguments : IQlmArguments
    {
        /// <summary>
        /// List of arguments
        /// </summary>
        public List<QlmArgument> ArgumentList { get; set; }

        /// <summary>
        /// Constructor for QlmArguments
        /// </summary>
        public QlmArguments()
        {
            // The list starts empty, but the public setter and XmlSerializer can replace it.
            ArgumentList = new List<QlmArgument>();
        }

        /// <summary>
        /// Serializes the arguments to XML string
        /// </summary>
        /// <returns>XML string representation</returns>
        public string SerializeArguments()
        {
            // Each argument's Name, Type and Value are written as XML.
            var xmlArgs = new XmlSerializer(typeof(QlmArguments));
            using (var stringWriter = new StringWriter())
            {
                xmlArgs.Serialize(stringWriter, this);
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Deserializes the arguments from XML string
        /// </summary>
        public static QlmArguments DeserializeArguments(string xmlString)
        {
            var xmlArgs = new XmlSerializer(typeof(QlmArguments));
            using (var stringReader = new StringReader(xmlString))
            {
                // Malformed XML throws InvalidOperationException from XmlSerializer.
                return (QlmArguments)xmlArgs.Deserialize(stringReader);
            }
        }

        /// <summary>
        /// Gets the value for the specified argument
        /// </summary>
        /// <param name="argumentName">Argument name</param>
        /// <param name="defaultValue">Default value</param>
        public T GetArgumentValue<T>(string argumentName, T defaultValue)
        {
            // Lookup ignores case, and the first match wins when a name appears more than once.
            QlmArgument arg = ArgumentList.Find(a => string.Equals(a.Name, argumentName, StringComparison.OrdinalIgnoreCase));
            if (arg == null)
            {
                return defaultValue;
            }

            if (typeof(T).IsEnum)
            {
                // Enum names match ignoring case. An unknown name throws instead of returning
                // defaultValue.
                return (T)Enum.Parse(typeof(T), arg.Value, true);
            }
            else
            {
                // defaultValue covers only a missing name. A value that cannot be converted
                // throws, and number parsing follows the current culture.
                return (T)Convert.ChangeType(arg.Value, typeof(T));
            }
        }

        /// <summary>
        /// Deserializes a query string into Arguments
        /// </summary>
        public void DeserializeQueryString(string urlArgs)
        {
            if (string.IsNullOrEmpty(urlArgs))
                return;

            if (urlArgs.StartsWith("?"))
                urlArgs = urlArgs.Substring(1);

            // ParseQueryString decodes the values. A key repeated in the string gives one
            // comma-joined value, e.g. "a=1&a=2" reads as "1,2".
            var qs = System.Web.HttpUtility.ParseQueryString(urlArgs);
            string[] allKeys = qs.AllKeys;
            for (int i = 0; i < allKeys.Length; i++)
            {
                string k = allKeys[i];
                // A part without '=' comes back under a null key and is dropped here.
                if (!string.IsNullOrEmpty(k))
                    ArgumentList.Add(new QlmArgument(k, qs[k]));
            }
        }

        /// <summary>
        /// Serializes a QlmArguments object into a query string
        /// </summary>
        public string ToQueryString()
        {
            // Null and empty lists both give an empty string.
            if (ArgumentList == null || ArgumentList.Count == 0)
                return string.Empty;

            var sb = new System.Text.StringBuilder();
            bool first = true;

            foreach (var arg in ArgumentList)
            {
                // Unnamed arguments are skipped, and the first flag keeps a leading '&' out of the
                // result.
                if (!string.IsNullOrEmpty(arg.Name))
                {
                    if (!first) sb.Append("&");
                    // Type is not carried in the query string, so a round trip loses it.
                    sb.Append(System.Web.HttpUtility.UrlEncode(arg.Name));
                    sb.Append("=");
                    // A null value is written as "name=". UrlEncode turns spaces into '+'.
                    sb.Append(System.Web.HttpUtility.UrlEncode(arg.Value ?? string.Empty));
                    first = false;
                }
            }

            return sb.ToString();
        }

    }

    /// <summary>
    /// An argument to be sent as part of a web service or server communication
    /// </summary>
    [Serializable]
    public class QlmArgument : IQlmArgument
    {
        /// <summary>
        /// Name of the argument
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Type of the argument
        /// </summary>
        public string Type { get; set; }
        
        /// <summary>
        /// Value of the argument
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Constructor for QlmArgument
        /// </summary>
        public QlmArgument() { }

        /// <summary>
        /// Constructor for QlmArgument with name and value
        /// </summary>
        public QlmArgument(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Constructor for QlmArgument with name, value, and type
        /// </summary>
        public QlmArgument(string name, string value, string _type)
        {
            Name = name;
            Type = _type;
            Value = value;
        }


    }


}
