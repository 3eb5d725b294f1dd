/*
 * Keeps an ordered list of name/value arguments and moves it between XML through XmlSerializer,
 * URL query strings through HttpUtility, and typed values looked up by name. Parsing a query
 * string appends to the list instead of replacing it, and lookups take the first case-insensitive
 * match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.IO;
using System.Collections.Specialized;
using System.Globalization;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// Helper class to simplify argument handling
    /// </summary>
    [Serializable]
    public class QlmArguments : IQlmArguments
    {
        public List<QlmArgument> ArgumentList { get; set; }

        public QlmArguments()
        {
            ArgumentList = new List<QlmArgument>();
        }

        public string SerializeArguments()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(QlmArguments));

            using (StringWriter textWriter = new StringWriter())
            {
                serializer.Serialize(textWriter, this);
                return textWriter.ToString();
            }
        }

        public static QlmArguments DeserializeArguments(string xmlString)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(QlmArguments));
            using (StringReader textReader = new StringReader(xmlString))
            {
                return (QlmArguments)serializer.Deserialize(textReader);
            }
        }

        /// <summary>
        /// The list may hold duplicates, so only the first match counts; a found value that cannot
        /// convert throws rather than falling back to defaultValue, for example "abc" read as int.
        /// </summary>
        public T GetArgumentValue<T>(string argumentName, T defaultValue)
        {
            var arg = ArgumentList.Find(a => string.Equals(a.Name, argumentName, StringComparison.OrdinalIgnoreCase));
            if (arg == null)
                return defaultValue;

            // Enum names are matched ignoring case, so "red" matches Red, and a numeric string
            // such as "2" also parses.
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), arg.Value, true);

            // The invariant culture keeps "1.5" meaning one and a half whatever the machine's
            // locale.
            return (T)Convert.ChangeType(arg.Value, typeof(T), CultureInfo.InvariantCulture);
        }

        public void DeserializeQueryString(string urlArgs)
        {
            if (string.IsNullOrEmpty(urlArgs))
                return;

            // Remove leading '?' if present
            if (urlArgs.StartsWith("?"))
                urlArgs = urlArgs.Substring(1);

            // ParseQueryString URL-decodes values and merges repeated keys, so "a=1&a=2" becomes
            // one argument a with the value "1,2".
            NameValueCollection queryParams = HttpUtility.ParseQueryString(urlArgs);

            foreach (string key in queryParams.AllKeys)
            {
                // An item with no '=' such as "flag" comes back under a null key and is dropped.
                if (!string.IsNullOrEmpty(key))
                {
                    ArgumentList.Add(new QlmArgument(key, queryParams[key]));
                }
            }
        }

        public string ToQueryString()
        {
            if (ArgumentList == null || ArgumentList.Count == 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            bool first = true;

            foreach (QlmArgument arg in ArgumentList)
            {
                // Unnamed arguments are skipped, and a null value is written as empty, so (x,
                // null) yields "x="; spaces are encoded as '+'.
                if (!string.IsNullOrEmpty(arg.Name))
                {
                    if (!first)
                        sb.Append("&");

                    sb.Append(HttpUtility.UrlEncode(arg.Name));
                    sb.Append("=");
                    sb.Append(HttpUtility.UrlEncode(arg.Value ?? string.Empty));
                    first = false;
                }
            }

            return sb.ToString();
        }
    }
}
