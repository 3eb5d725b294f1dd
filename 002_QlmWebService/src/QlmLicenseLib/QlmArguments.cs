/*
 * Holds a list of name/value arguments and moves it between three forms: XML through
 * XmlSerializer, query strings parsed and built by hand, and typed values looked up by name.
 * DeserializeQueryString appends to ArgumentList without clearing it. Calling it twice, or after
 * deserializing XML, accumulates entries.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;

namespace QlmLicenseLib
{
	[Serializable]
	public class QlmArguments : IQlmArguments
	{
		public List<QlmArgument> ArgumentList { get; set; }

		public QlmArguments()
		{
			// The constructor creates the list so the methods below can use it directly.
			// ToQueryString still checks for null because the setter is public.
			this.ArgumentList = new List<QlmArgument>();
		}

		public string SerializeArguments()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(QlmArguments));
			using (var sw = new System.IO.StringWriter())
			{
				serializer.Serialize(sw, this);
				return sw.ToString();
			}
		}

		public static QlmArguments DeserializeArguments(string xmlString)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(QlmArguments));
			using (var sr = new System.IO.StringReader(xmlString))
			{
				return (QlmArguments)serializer.Deserialize(sr);
			}
		}

		public T GetArgumentValue<T>(string argumentName, T defaultValue)
		{
			// Names match regardless of case, and Find returns the first hit, so with both "Key"
			// and "key" present only the earlier entry is read. The default is returned only when
			// no name matches; text that cannot convert, such as "abc" for an int, throws instead.
			var match = this.ArgumentList.Find(a => String.Equals(a.Name, argumentName, StringComparison.OrdinalIgnoreCase));
			bool found = match != null;
			if (!found)
				return defaultValue;

			if (typeof(T).IsEnum)
				return (T)Enum.Parse(typeof(T), match.Value, true /*ignoreCase*/);
			else
				return (T)System.Convert.ChangeType(match.Value, typeof(T));
		}

		/// <summary>
		/// Deserializes a query string (e.g. a=b&c=d) into Argument List.
		/// </summary>
		/// <param name="urlArgs">query string</param>
		public void DeserializeQueryString(string urlArgs)
		{
			if (String.IsNullOrEmpty(urlArgs))
				return;

			// Only a leading "?" is dropped. A "?" elsewhere, as in "a=1?b", stays part of the
			// value.
			if (urlArgs.StartsWith("?", StringComparison.Ordinal))
			{
				urlArgs = urlArgs.Substring(1);
			}
			// ParseQueryString URL-decodes names and values and joins repeated keys, so "a=1&a=2"
			// becomes one argument a with value "1,2".
			System.Collections.Specialized.NameValueCollection queryArgs = System.Web.HttpUtility.ParseQueryString(urlArgs);
			string[] argNames = queryArgs.AllKeys;
			int n = argNames.Length;
			string key = null;
			for (int i = 0; i < n; ++i)
			{
				key = argNames[i];
				// A segment without "=", such as "flag" in "x=1&flag", is stored under a null key
				// and is skipped here.
				if (!String.IsNullOrEmpty(key))
					this.ArgumentList.Add(new QlmArgument { Name = key, Value = queryArgs[key] });
			}
		}

		public string ToQueryString()
		{
			if (this.ArgumentList == null || this.ArgumentList.Count == 0)
				return String.Empty;

			StringBuilder sb = new StringBuilder();
			bool firstArg = true;
			foreach (var arg in this.ArgumentList)
			{
				// Unnamed entries are dropped, and a null value is written as empty. For example,
				// a=1, an unnamed entry and b=null give "a=1&b=". firstArg puts "&" only between
				// entries that are kept.
				if (!String.IsNullOrEmpty(arg.Name))
				{
					if (!firstArg)
						sb.Append("&");
					sb.Append(StringUtils.UrlEncode(arg.Name));
					sb.Append("=");
					sb.Append(StringUtils.UrlEncode(arg.Value ?? string.Empty));
					firstArg = false;
				}
			}
			return sb.ToString();
		}
	}

	[Serializable]
	public class QlmArgument : IQlmArgument
	{
		public QlmArgument()
		{ }

		public QlmArgument(string name, string value)
		{
			this.Name = name;
			this.Value = value;
		}

		public QlmArgument(string name, string value, string _type)
		{
			this.Name = name;
			this.Value = value;
			this.Type = _type;
		}

		public string Name { get; set; }
		public string Type { get; set; }
		public string Value { get; set; }
	}
}
