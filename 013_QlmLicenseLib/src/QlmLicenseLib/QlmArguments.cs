/*
 * Keeps a list of name/value arguments and converts it between XML, URL query-string text and
 * typed values. SerializeArguments and DeserializeArguments round-trip the whole object through
 * XmlSerializer. DeserializeQueryString adds parsed pairs to the current list without clearing it.
 * ToQueryString writes the list back with names and values URL-encoded. GetArgumentValue reads
 * whatever the list holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
  [Serializable]
  public class QlmArguments : IQlmArguments
  {
    public QlmArguments()
    {
      ArgumentList = new List<QlmArgument>();
    }

    public List<QlmArgument> ArgumentList { get; set; }

    public string SerializeArguments()
    {
      var xs = new XmlSerializer(typeof(QlmArguments));
      using (var sw = new StringWriter())
      {
        xs.Serialize(sw, this);
        return sw.ToString();
      }
    }

    public static QlmArguments DeserializeArguments(string xmlString)
    {
      var xs = new XmlSerializer(typeof(QlmArguments));
      using (var sr = new StringReader(xmlString))
        return (QlmArguments)xs.Deserialize(sr);
    }

    public T GetArgumentValue<T>(string argumentName, T defaultValue)
    {
      // Names match ignoring case and the first match wins, so entries "Key" then "key" yield the
      // first one's value.
      var argValue = ArgumentList.Find(a => string.Equals(a.Name, argumentName, StringComparison.OrdinalIgnoreCase));
      if (argValue == null) // argument not found, return default
        return defaultValue;

      // Enums parse by member name ignoring case; other types go through Convert.ChangeType, which
      // throws on text it cannot convert.
      return typeof(T).IsEnum
        ? (T)Enum.Parse(typeof(T), argValue.Value, true)
        : (T)Convert.ChangeType(argValue.Value, typeof(T));
    }

    public void DeserializeQueryString(string urlArgs)
    {
      if (string.IsNullOrEmpty(urlArgs))
        return;

      if (urlArgs.StartsWith("?"))
        urlArgs = urlArgs.Substring(1);
      var nc = System.Web.HttpUtility.ParseQueryString(urlArgs);
      var pn = nc.AllKeys;
      for (var i = 0; i < pn.Length; i++)
      {
        var pName = pn[i];
        if (!string.IsNullOrEmpty(pName))
        {
          // A repeated key arrives once with its values comma-joined, so "a=1&a=2" adds one
          // argument with Value "1,2".
          ArgumentList.Add(new QlmArgument(pName, nc[pName]));
        }
      }
    }

    public string ToQueryString()
    {
      if (ArgumentList == null || ArgumentList.Count == 0) return string.Empty;

      var querystring = new StringBuilder();
      var isFirst = true;
      foreach (var item in ArgumentList)
      {
        if (!string.IsNullOrEmpty(item.Name))
        {
          if (!isFirst)
          {
            querystring.Append('&');
          }
          querystring.Append(System.Web.HttpUtility.UrlEncode(item.Name));
          querystring.Append('=');
          querystring.Append(System.Web.HttpUtility.UrlEncode(item.Value ?? string.Empty));

          isFirst = false;
        }
      }
      return querystring.ToString();
    }
  }

}
