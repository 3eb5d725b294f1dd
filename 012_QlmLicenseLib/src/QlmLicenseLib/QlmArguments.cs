using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace QlmLicenseLib;

/// <summary>
/// Arguments for RunApp (xml serializable)
/// </summary>
[Serializable]
public class QlmArguments : IQlmArguments
{
    /// <summary>
    /// Constructor
    /// </summary>
    public QlmArguments()
    {
        ArgumentList = new List<QlmArgument>();
    }

    /// <summary>
    /// Parameter list
    /// </summary>
    public List<QlmArgument> ArgumentList { get; set; }

    /// <summary>
    /// Serialize the object to an XML string
    /// </summary>
    /// <returns></returns>
    public string SerializeArguments()
    {
        // The XML carries ArgumentList, so DeserializeArguments with the same type reads it back.
        var a = new XmlSerializer(typeof(QlmArguments));
        using var b = new StringWriter();
        a.Serialize(b, this);
        var result = b.ToString();
        return result;
    }

    /// <summary>
    /// Deserialize an XML string to object
    /// </summary>
    /// <returns></returns>
    public static QlmArguments DeserializeArguments(string xmlString)
    {
        var a = new XmlSerializer(typeof(QlmArguments));
        using var b = new StringReader(xmlString);
        return (QlmArguments)a.Deserialize(b);
    }

    /// <summary>
    /// Reads the specified argument
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="argumentName">Name of the parameter.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <returns></returns>
    public T GetArgumentValue<T>(string argumentName, T defaultValue)
    {
        T result;
        // Names match without regard to case and the first match wins, so a later duplicate is
        // never read.
        var c = ArgumentList?.FirstOrDefault(a => string.Equals(a.Name, argumentName, StringComparison.OrdinalIgnoreCase));
        if (c == null) result = defaultValue;
        else
            if (typeof(T).IsEnum) result = (T)Enum.Parse(typeof(T), c.Value, true);
            else result = (T)Convert.ChangeType(c.Value, typeof(T));
        return result;
    }

    /// <summary>
    /// Deserializes a QueryString
    /// </summary>
    /// <param name="urlArgs">The URL arguments.</param>
    public void DeserializeQueryString(string urlArgs)
    {
        if (string.IsNullOrEmpty(urlArgs)) return;

        // Only a leading '?' is dropped; a '?' found later is left in place.
        if (urlArgs.StartsWith('?')) urlArgs = urlArgs[1..];

        // Names and values come back URL-decoded; a repeated name yields one entry whose values
        // are joined with commas.
        var c = System.Web.HttpUtility.ParseQueryString(urlArgs);
        var e = c.AllKeys;

        for (var i = 0; i < e.Length; ++i)
        {
            var d = e[i];

            // A value with no '=' before it parses under a null key, which is skipped here.
            if (!string.IsNullOrEmpty(d))
            {
                var a = c[d];
                // Parsed pairs are appended, so calling this twice or on a filled list can leave
                // duplicate names.
                ArgumentList.Add(new QlmArgument(d, a));
            }
        }
    }

    /// <summary>
    /// Retrieves the object as a QueryString
    /// </summary>
    /// <returns></returns>
    public string ToQueryString()
    {
        string result;
        if (ArgumentList == null || ArgumentList.Count == 0)
            result = string.Empty;
        else
        {
            var a = new StringBuilder();
            var e = true;
            // Entries with an empty name are skipped, and the separator flag keeps a leading '&'
            // out when the first entries are skipped.
            using var i = ArgumentList.GetEnumerator();
            
            while (i.MoveNext())
            {
                var b = i.Current;
                var f = !string.IsNullOrEmpty(b.Name);
                if (f)
                {
                    if (!e) a.Append("&");
                    a.Append(System.Web.HttpUtility.UrlEncode(b.Name));
                    a.Append("=");
                    // A null value is written as "name=" so the pair still round-trips through
                    // DeserializeQueryString.
                    a.Append(System.Web.HttpUtility.UrlEncode(b.Value ?? string.Empty));
                    e = false;
                }
            }
            result = a.ToString();
        }
        return result;
    }
}

/// <summary>
/// Argument class
/// </summary>
[Serializable]
public class QlmArgument : IQlmArgument
{
    /// <summary>
    /// Constructor
    /// </summary>
    public QlmArgument()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="value">The value.</param>
    public QlmArgument(string name, string value)
    {
        Name = name;
        Value = value;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="value">The value.</param>
    /// <param name="_type">The _type.</param>
    public QlmArgument(string name, string value, string _type)
    {
        Name = name;
        Value = value;
        Type = _type;
    }

    /// <summary>
    /// Gets/sets the name of the argument
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets/sets the type of the argument
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// Gets/sets the current value of the argument (as a string)
    /// </summary>
    public string Value { get; set; }
}
