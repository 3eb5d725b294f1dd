using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
	/// <summary>
	/// The collection of arguments.
	/// </summary>
	[Serializable]
	public class QlmArguments : IQlmArguments
	{
		/// <summary>
		/// The list of custom arguments.
		/// </summary>
		public List<QlmArgument> ArgumentList { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmArguments"/> class.
		/// </summary>
		public QlmArguments()
		{
			ArgumentList = new List<QlmArgument>();
		}

		/// <summary>
		/// Serializes the Arguments.
		/// </summary>
		/// <returns></returns>
		public string SerializeArguments()
		{
			var serializer = new XmlSerializer(typeof(QlmArguments));
			using (var sw = new StringWriter())
			{
				serializer.Serialize(sw, this);
				return sw.ToString();
			}
		}

		/// <summary>
		/// De-serialize the arguments.
		/// </summary>
		/// <param name="xmlString">The XML string.</param>
		/// <returns></returns>
		public static QlmArguments DeserializeArguments(string xmlString)
		{
			var serializer = new XmlSerializer(typeof(QlmArguments));
			using (var sr = new StringReader(xmlString))
			{
				return (QlmArguments)serializer.Deserialize(sr);
			}
		}

		/// <summary>
		/// Gets the argument value.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="argumentName">Name of the argument.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		public T GetArgumentValue<T>(string argumentName, T defaultValue)
		{
			T value;
			// Names match case-insensitively and the first match wins, so a later entry with the
			// same name in any casing is never read.
			var qa = ArgumentList.FirstOrDefault(a => string.Equals(a.Name, argumentName, StringComparison.OrdinalIgnoreCase));

			var isDefault = qa == null;

			// The default is used only when no entry matches; an entry that exists but cannot be
			// converted throws instead of falling back.
			if (!isDefault)
			{
				var valueType = typeof(T);
				var isEnum = valueType.IsEnum;

				if (isEnum)
				{
					// Enum names match case-insensitively, so "red" and "Red" both parse.
					value = (T)Enum.Parse(typeof(T), qa.Value, true);
				}
				else
				{
					// This uses the current culture, so text such as "1,5" can read differently
					// from one machine to another.
					value = (T)Convert.ChangeType(qa.Value, typeof(T));
				}
			}
			else
			{
				value = defaultValue;
			}

			return value;
		}

		/// <summary>
		/// Deserializes the query string.
		/// </summary>
		/// <param name="urlArgs">The URL arguments.</param>
		public void DeserializeQueryString(string urlArgs)
		{
			if (string.IsNullOrEmpty(urlArgs))
			{
				return;
			}

			// Without this, the first key would keep the "?" and not match its name.
			if (urlArgs.StartsWith("?"))
			{
				urlArgs = urlArgs.Substring(1);
			}

			// Repeated keys come back as one entry whose values are joined by commas.
			var queryString = HttpUtility.ParseQueryString(urlArgs);
			var keys = queryString.AllKeys;

			for (var i = 0; i < keys.Length; i++)
			{
				var name = keys[i];
				// A bare segment with no "=" gives a null key and is skipped.
				var add = !string.IsNullOrEmpty(name);

				if (add)
				{
					var arg = new QlmArgument
					{
						Name = name,
						Value = queryString[name]
					};

					// Entries are appended to any that are already present, so calling this twice
					// repeats names.
					ArgumentList.Add(arg);
				}
			}
		}

		/// <summary>
		/// Converts the arguments to a query string.
		/// </summary>
		/// <returns></returns>
		public string ToQueryString()
		{
			if (ArgumentList == null || ArgumentList.Count == 0)
			{
				return string.Empty;
			}

			var sb = new StringBuilder();
			var isFirst = true;

			foreach (var argument in ArgumentList)
			{
				// Entries with no name are skipped and never produce a separator.
				var add = string.IsNullOrEmpty(argument.Name);

				if (add)
				{
					continue;
				}

				if (!isFirst)
				{
					sb.Append("&");
				}

				sb.Append(HttpUtility.UrlEncode(argument.Name));
				sb.Append("=");

				// Type is not written, so a round trip through a query string loses it.
				var qs = argument.Value ?? string.Empty;

				sb.Append(HttpUtility.UrlEncode(qs));

				isFirst = false;
			}

			return sb.ToString();
		}
	}
}
