using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Web;

namespace QlmLicenseLib
{
    /// <summary>
    /// Collection of named arguments.
    /// </summary>
    [Serializable]
    public class QlmArguments : IQlmArguments
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public QlmArguments()
        {
            // The list starts empty, so the methods below can add to it or read it without a null
            // check. The public setter can still replace it with null.
            ArgumentList = new List<QlmArgument>();
        }

        /// <summary>
        /// Serializes this instance of <see cref="QlmArguments"/> in xml format.
        /// </summary>
        public string SerializeArguments()
        {
            // XmlSerializer writes only public read/write properties. ArgumentList and each
            // argument's Name, Type and Value are what go into the XML.
            var xmlSerializer = new XmlSerializer(typeof(QlmArguments));
            using (var writer = new StringWriter())
            {
                xmlSerializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Deserializes an XML string into a QlmArguments instance
        /// </summary>
        public static QlmArguments DeserializeArguments(string xmlString)
        {
            var xmlSerializer = new XmlSerializer(typeof(QlmArguments));
            using (var reader = new StringReader(xmlString))
            {
                return (QlmArguments)xmlSerializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Gets a strongly typed QlmArgument value from a list
        /// </summary>
        /// <typeparam name="T">Destination type</typeparam>
        public T GetArgumentValue<T>(string argumentName, T defaultValue)
        {
            // The name match ignores case, and if a name appears more than once the first match
            // wins.
            QlmArgument arg = this.ArgumentList.Find(a => string.Equals(a.Name, argumentName, StringComparison.OrdinalIgnoreCase));
            if (arg == null)
            {
                return defaultValue;
            }
            else
            {
                // Enum names are matched ignoring case. Text that is not a valid name throws
                // instead of returning defaultValue, which is used only when the name is absent.
                if (typeof(T).IsEnum)
                {
                    return (T)Enum.Parse(typeof(T), arg.Value, ignoreCase: true);
                }
                else
                {
                    // Uses the current culture for numbers and dates. Text that cannot convert
                    // throws.
                    return (T)Convert.ChangeType(arg.Value, typeof(T));
                }
            }
        }

        /// <summary>
        /// Deserializes URL route arguments
        /// </summary>
        public void DeserializeQueryString(string urlArgs)
        {
            if (string.IsNullOrEmpty(urlArgs))
            {
                return;
            }
            // Accepts the query with or without a leading "?".
            if (urlArgs.StartsWith("?"))
            {
                urlArgs = urlArgs.Substring(1);
            }
            // Values are URL-decoded. A key given several times comes back as a single
            // comma-joined value, for example "a=1&a=2" gives "1,2".
            NameValueCollection qscoll = HttpUtility.ParseQueryString(urlArgs);
            string[] argList = qscoll.AllKeys;
            for (int i = 0; i < argList.Length; i++)
            {
                var name = argList[i];
                // Keyless parts such as a bare "x" in "x&y=1" have a null key and are skipped.
                if (!string.IsNullOrEmpty(name))
                {
                    // This appends to any arguments already present, so names can end up repeated.
                    ArgumentList.Add(new QlmArgument(name, qscoll[name]));
                }
            }
        }

        /// <summary>
        /// Serializes QlmArguments to url route arguments
        /// </summary>
        public string ToQueryString()
        {
            // Returns an empty string with no "?" when there is nothing to write. The result never
            // starts with "?".
            if (this.ArgumentList == null || this.ArgumentList.Count == 0)
            {
                return string.Empty;
            }
            var urlArgs = new StringBuilder();
            bool p1 = true;
            foreach (var arg in this.ArgumentList)
            {
                // Arguments without a name are dropped. Type is never written, so it does not
                // survive a round trip through the query string.
                if (!string.IsNullOrEmpty(arg.Name))
                {
                    if (!p1)
                    {
                        urlArgs.Append("&");
                    }
                    urlArgs.Append(HttpUtility.UrlEncode(arg.Name));
                    urlArgs.Append("=");
                    // A null value is written as "name=", so it comes back as an empty string, not
                    // null.
                    urlArgs.Append(HttpUtility.UrlEncode(arg.Value ?? string.Empty));
                    p1 = false;
                }
            }
            return urlArgs.ToString();
        }

        public List<QlmArgument> ArgumentList { get; set; }
    }

    /// <summary>
    /// A named argument.
    /// </summary>
    [Serializable]
    public class QlmArgument : IQlmArgument
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public QlmArgument() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Argument name</param>
        /// <param name="value">Argument value</param>
        public QlmArgument(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Argument name</param>
        /// <param name="value">Argument value</param>
        /// <param name="_type">Argument type</param>
        public QlmArgument(string name, string value, string _type)
        {
            this.Name = name;
            this.Value = value;
            this.Type = _type;
        }

        /// <summary>
        /// Argument name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Argument type
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Argument value
        /// </summary>
        public string Value { get; set; }
    }
}
