using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Specialized;
using System.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// A list of named string arguments that round-trips through XML and URL query strings.
    /// </summary>
    [Serializable]
    public class QlmArguments : IQlmArguments
    {
        public List<QlmArgument> ArgumentList { get; set; }

        public QlmArguments() { ArgumentList = new List<QlmArgument>(); }

        /// <summary>
        /// This method serializes this object to xml.
        /// </summary>
        public string SerializeArguments()
        {
            // Builds a new serializer on each call; the output can be read back only by
            // DeserializeArguments.
            XmlSerializer xml = new XmlSerializer(typeof(QlmArguments));

            StringWriter writer = new StringWriter();

            try
            {
                xml.Serialize(writer, this);
                return writer.ToString();
            }
            finally { writer.Dispose(); }
        }

        /// <summary>
        /// This method deserializes an xml string created with the SerializeArguments function
        /// </summary>
        public static QlmArguments DeserializeArguments(string xmlString)
        {
            XmlSerializer xml = new XmlSerializer(typeof(QlmArguments));
            StringReader reader = new StringReader(xmlString);

            try
            {
                return (QlmArguments)xml.Deserialize(reader);
            }
            finally { reader.Dispose(); }
        }

        /// <summary>
        /// This gets the value for the specific argument name and returns it
        /// with the correct type
        /// </summary>
        public T GetArgumentValue<T>(string argumentName, T defaultValue)
        {
            // Names match ignoring case and the first match wins, so duplicate names hide later
            // entries.
            QlmArgument arg = ArgumentList.Find(o => string.Equals(o.Name, argumentName, StringComparison.OrdinalIgnoreCase));
            if (arg == null)
                return defaultValue;
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), arg.Value, true);
            // Conversion uses the current culture, and a value that cannot convert throws instead
            // of returning defaultValue.
            return (T)Convert.ChangeType(arg.Value, typeof(T));
        }

        /// <summary>
        /// This populates the argument list based on the supplied query string
        /// </summary>
        /// <param name="urlArgs">The arguments that get sent to this activation. You do not need to 
        /// include the name of the web page.</param>
        public void DeserializeQueryString(string urlArgs)
        {
            if (string.IsNullOrEmpty(urlArgs))
                return;
            // Drops one leading "?" so a full query part like "?a=1&b=2" can be passed.
            if (urlArgs.IndexOf('?') == 0)
                urlArgs = urlArgs.Substring(1);
            // A key given several times comes back as one comma-joined value, such as "a=1&a=2"
            // giving "1,2".
            NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(urlArgs);
            string[] keys = parameters.AllKeys;
            for (int n = 0; n < keys.Length; n++)
            {
                string key = keys[n];
                // Pairs with no key, such as a bare "x" with no "=", are skipped.
                if (!string.IsNullOrEmpty(key))
                    ArgumentList.Add(new QlmArgument(key, parameters.Get(key)));
            }
        }

        /// <summary>
        /// Creates a query string out of the arguments specified using the argument names and values.
        /// </summary>
        public string ToQueryString()
        {
            if ((ArgumentList == null) || (ArgumentList.Count == 0))
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            bool bFirst = true;
            foreach (QlmArgument arg in ArgumentList)
            {
                // Unnamed arguments are left out, and the separator is written only between
                // emitted pairs.
                if (!string.IsNullOrEmpty(arg.Name))
                {
                    if (!bFirst)
                        sb.Append('&');
                    sb.Append(System.Web.HttpUtility.UrlEncode(arg.Name));
                    sb.Append('=');
                    string s = arg.Value;
                    if (s == null)
                        s = string.Empty;
                    sb.Append(System.Web.HttpUtility.UrlEncode(s));
                    bFirst = false;
                }
            }
            return sb.ToString();
        }
    }
}
