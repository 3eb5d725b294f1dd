using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Web;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides a way to pass arguments to a QLM license or online file.
    /// Usage:
    /// """"""
    /// // Create an instance of QlmArguments
    /// var args = new QlmArguments();
    /// // Add an argument name-value pair.
    /// args.Add("ArgumentName", "ArgumentValue");
    /// // Get the Arguments string for use
    /// string argStr = args.SerializeArguments();
    /// """"""
    /// </summary>
    [Serializable]
    public class QlmArguments : IQlmArguments
    {
        /// <summary>
        /// Gets or sets the list of arguments.
        /// </summary>
        public List<QlmArgument> ArgumentList { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmArguments"/> class.
        /// </summary>
        public QlmArguments()
        {
            // Starts empty rather than null, so Add, Find and the query-string methods work on a
            // fresh instance; XmlSerializer also needs this public parameterless constructor.
            ArgumentList = new List<QlmArgument>();
        }

        #region Serialize

        /// <summary>
        /// Serializes the arguments.
        /// </summary>
        /// <returns></returns>
        public string SerializeArguments()
        {
            string ret = null;
            // The serializer is built for QlmArguments, so the XML root is that type and only its
            // public read/write members, here ArgumentList, are written.
            var serializer = new XmlSerializer(typeof(QlmArguments));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, this);
                ret = writer.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Deserializes the arguments.
        /// </summary>
        /// <param name="xmlString">The XML string.</param>
        /// <returns></returns>
        public static QlmArguments DeserializeArguments(string xmlString)
        {
            var serializer = new XmlSerializer(typeof(QlmArguments));
            using (var reader = new StringReader(xmlString))
            {
                // The "as" cast yields null rather than throwing if the root does not deserialize
                // to QlmArguments; malformed XML still throws from Deserialize.
                return serializer.Deserialize(reader) as QlmArguments;
            }
        }

        #endregion

        /// <summary>
        /// Gets the argument value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public T GetArgumentValue<T>(string argumentName, T defaultValue)
        {
            // The lookup ignores case and returns the first match, so with duplicate names such as
            // "Mode" and "mode" only the earlier entry is ever read. An entry with a null Name
            // throws here.
            var arg = ArgumentList.Find(a => a.Name.Equals(argumentName, StringComparison.OrdinalIgnoreCase));
            var ret = defaultValue;
            if (arg != null)
            {

                if (typeof(T).IsEnum)
                {
                    // Enum parsing ignores case and also accepts numeric text, so "2" maps to the
                    // member with value 2. An unknown name throws instead of falling back to the
                    // default.
                    ret = (T)Enum.Parse(typeof(T), arg.Value, ignoreCase: true);
                }
                else
                {
                    // Uses the current culture, so "1.5" may fail or read differently under a
                    // comma-decimal culture. A non-numeric value throws FormatException rather
                    // than returning defaultValue.
                    ret = (T)Convert.ChangeType(arg.Value, typeof(T));
                }
            }

            return ret;
        }

        /// <summary>
        /// Initializes this object using the provided UrlQueryString.
        /// </summary>
        /// <param name="urlArgs"></param>
        public void DeserializeQueryString(string urlArgs)
        {
            if (string.IsNullOrEmpty(urlArgs))
                return;

            // A leading "?" is removed so the first key is not read as "?name".
            if (urlArgs.StartsWith("?"))
            {
                urlArgs = urlArgs.Substring(1);
            }

            // ParseQueryString URL-decodes keys and values; a repeated key comes back once with
            // its values joined by commas.
            var pairs = HttpUtility.ParseQueryString(urlArgs);

            var argnames = pairs.AllKeys;
            for (int i = 0; i < argnames.Length; i++)
            {
                var name = argnames[i];
                // Pieces without "=" yield a null key and are skipped, so "a=1&flag" adds only
                // "a".
                if (!string.IsNullOrEmpty(name))
                {
                    // Entries are appended, not merged, so calling this twice or on a filled list
                    // can leave duplicate names for GetArgumentValue to pick the first of.
                    ArgumentList.Add(new QlmArgument() { Name = name, Value = pairs[name] });
                }
            }
        }

        /// <summary>
        /// Serializes this object into a provided UrlQueryString.
        /// </summary>
        /// <returns></returns>
        public string ToQueryString()
        {
            if (ArgumentList is null || ArgumentList.Count == 0)
                return string.Empty;

            var sb = new System.Text.StringBuilder();
            bool first = true;
            foreach (var arg in ArgumentList)
            {
                // Unnamed entries are left out; the first flag keeps "&" only between written
                // pairs, so skipping one never leaves a leading or doubled separator.
                if (!string.IsNullOrEmpty(arg.Name))
                {
                    if (!first)
                        sb.Append("&");
                    sb.Append(System.Uri.EscapeDataString(arg.Name));
                    sb.Append("=");
                    // A null Value is written as an empty value, so it reads back as "" rather
                    // than null.
                    sb.Append(System.Uri.EscapeDataString(arg.Value ?? string.Empty));
                    first = false;
                }
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Provides a way to pass name value pair arguments to a QLM file.
    /// </summary>
    [Serializable]
    public class QlmArgument : IQlmArgument
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QlmArgument"/> class.
        /// Initializes a new instance of the <see cref="QlmArgument"/> class.
        /// </summary>
        public QlmArgument()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmArgument"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public QlmArgument(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmArgument"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="_type">The type.</param>
        public QlmArgument(string name, string value, string _type)
        {
            this.Name = name;
            this.Value = value;
            this.Type = _type;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public string Type { get; set; }

    }

}
