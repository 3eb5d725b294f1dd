using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// Represents a collection of custom arguments that can be serialized to/from XML
    /// and embedded in or extracted from a URL query string.
    /// </summary>
    [Serializable]
    public class QlmArguments : IQlmArguments
    {
        /// <summary>
        /// Gets or sets the list of arguments contained in this collection.
        /// </summary>
        public List<QlmArgument> ArgumentList { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmArguments"/> class.
        /// </summary>
        public QlmArguments()
        {
            // The list starts out empty and non-null. ToQueryString still checks for null because
            // the public setter can replace it.
            this.ArgumentList = new List<QlmArgument>();
        }

        /// <summary>
        /// Serializes the argument list to an XML string.
        /// </summary>
        /// <returns>An XML string representation of all arguments.</returns>
        public string SerializeArguments()
        {
            // The whole object is serialized through its public ArgumentList, so only public
            // read/write members reach the XML.
            XmlSerializer x = new XmlSerializer(typeof(QlmArguments));

            using (var stringWriter = new StringWriter())
            {
                x.Serialize(stringWriter, this);
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Deserializes arguments from an XML string.
        /// </summary>
        /// <param name="xmlString">XML string previously produced by <see cref="SerializeArguments"/>.</param>
        /// <returns>A new <see cref="QlmArguments"/> instance populated from the XML.</returns>
        public static QlmArguments DeserializeArguments(string xmlString)
        {
            var x = new XmlSerializer(typeof(QlmArguments));
            using (var stringReader = new StringReader(xmlString))
            {
                // A malformed string throws InvalidOperationException. A null xmlString makes the
                // StringReader constructor throw.
                return (QlmArguments)x.Deserialize(stringReader);
            }
        }

        /// <summary>
        /// Gets the value of an argument by name, cast to the specified type.
        /// </summary>
        /// <typeparam name="T">The desired return type.</typeparam>
        /// <param name="argumentName">Name of the argument to look up.</param>
        /// <param name="defaultValue">Value returned if the argument is not found.</param>
        /// <returns>The argument's value as type <typeparamref name="T"/>, or <paramref name="defaultValue"/>.</returns>
        public T GetArgumentValue<T>(string argumentName, T defaultValue)
        {
            // The first match wins, ignoring case, so for duplicate names the earlier entry is
            // returned.
            QlmArgument argument = ArgumentList.Find(a => string.Equals(a.Name, argumentName, StringComparison.OrdinalIgnoreCase));
            if (argument == null)
                return defaultValue;

            // Enum names parse ignoring case. An unknown name or an unconvertible value throws
            // instead of returning defaultValue, which is used only when the name is absent.
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), argument.Value, true);
            else
                return (T)Convert.ChangeType(argument.Value, typeof(T));
        }

        /// <summary>
        /// Populates the argument list from a URL query string,
        /// adding an entry for each named parameter.
        /// </summary>
        /// <param name="urlArgs">The URL query string to parse.</param>
        public void DeserializeQueryString(string urlArgs)
        {
            if (string.IsNullOrEmpty(urlArgs))
                return;

            // A single leading '?' is removed so the first key does not start with it.
            if (urlArgs.StartsWith("?"))
                urlArgs = urlArgs.Substring(1);

            NameValueCollection nameValuePairs = System.Web.HttpUtility.ParseQueryString(urlArgs);

            string[] args = nameValuePairs.AllKeys;

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                // Pairs with no name, such as "=x" or a bare "x", are skipped.
                if (string.IsNullOrEmpty(arg))
                    continue;

                // Get joins the values of a repeated key with commas, so "a=1&a=2" gives one
                // argument with value "1,2".
                string value = nameValuePairs.Get(arg);

                // Arguments are appended, so calling this twice, or on a filled list, can create
                // duplicate names.
                this.ArgumentList.Add(new QlmArgument(arg, value));
            }
        }

        /// <summary>
        /// Serializes the argument list to a URL query string.
        /// </summary>
        /// <returns>A URL-encoded query string of all name/value pairs separated by ampersand.</returns>
        public string ToQueryString()
        {
            if (this.ArgumentList == null || this.ArgumentList.Count == 0)
                return string.Empty;

            var sb = new System.Text.StringBuilder();

            bool first = true;
            foreach (QlmArgument argument in this.ArgumentList)
            {
                // Unnamed entries are left out, and first stays true, so no leading '&' appears.
                if (string.IsNullOrEmpty(argument.Name))
                    continue;

                if (!first)
                    sb.Append("&");

                sb.Append(argument.Name.UrlEncode());
                sb.Append("=");
                // A null value is written as an empty value, for example "name=".
                sb.Append((argument.Value ?? string.Empty).UrlEncode());

                first = false;
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Represents a single named argument with a string value and an optional type hint.
    /// </summary>
    [Serializable]
    public class QlmArgument : IQlmArgument
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QlmArgument"/> class.
        /// </summary>
        public QlmArgument()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmArgument"/> class with a name and value.
        /// </summary>
        /// <param name="name">Argument name.</param>
        /// <param name="value">Argument string value.</param>
        public QlmArgument(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmArgument"/> class with a name, value, and type.
        /// </summary>
        /// <param name="name">Argument name.</param>
        /// <param name="value">Argument string value.</param>
        /// <param name="_type">Optional type hint (e.g. "string", "int", "bool").</param>
        public QlmArgument(string name, string value, string _type)
        {
            this.Name = name;
            this.Value = value;
            this.Type = _type;
        }

        /// <summary>
        /// Gets or sets the argument name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the optional type hint of the argument value.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the argument value.
        /// </summary>
        public string Value { get; set; }
    }
}
