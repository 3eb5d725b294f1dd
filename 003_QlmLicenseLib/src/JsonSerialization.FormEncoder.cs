/*
 * Builds URL-encoded form bodies for requests and collects optional license details into a string
 * dictionary. EncodeParameters walks a dictionary and writes key=value pairs joined by '&'. A
 * single `first` flag is passed by ref into AppendObject, so flattened nested objects continue the
 * same separator sequence without a leading or doubled '&'. IsComplexObject decides which values
 * AppendObject expands into dotted keys and which are written as one scalar. BuildLicenseFields
 * works on its own: it starts from a dictionary returned by a helper and adds only the license
 * values that are non-empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Web;
using QlmLicenseLib;

internal static partial class JsonSerialization
{
    internal sealed partial class FormEncoder : ApiRequestBase
    {
        /// <summary>
        /// Each field is added only when it has a value, so absent data leaves its key out. Indexer
        /// assignment replaces any entry with the same key already in the starting dictionary.
        /// </summary>
        private Dictionary<string, string> BuildLicenseFields(QlmLicense license)
        {
            // Build extra information
            Dictionary<string, string> fields = SingletonHolder129.wli(ContextProvider.nvd());
            if (!string.IsNullOrEmpty(license.HardwareId))
                fields[StringTable.jkz(37689)] = license.HardwareId;
            if (!string.IsNullOrEmpty(license.EmailAddress))
                fields[StringTable.jkz(37021)] = license.EmailAddress;
            if (license.OrganizationInfo != null)
            {
                if (!string.IsNullOrEmpty(license.OrganizationInfo.OrderNo))
                    fields[StringTable.jkz(36927)] = license.OrganizationInfo.OrderNo;

                // The helper is called twice, once to test the value and once to store it.
                if (!string.IsNullOrEmpty(PasswordCopier.vnc(license.OrganizationInfo)))
                    fields[StringTable.jkz(36758)] = PasswordCopier.vnc(license.OrganizationInfo);
            }

            // The span is computed from this DateTimeOffset, and its whole-day count is sent. The
            // "0" format rounds, so 2.6 days becomes "3". A span of exactly zero days leaves the
            // field out.
            DateTimeOffset now = SingletonHolder131.wlm();
            TimeSpan span = SingletonHolder132.wlo(ref now);
            double days = span.TotalDays;
            if (days != 0)
            {
                fields[StringTable.jkz(36678)] = days.ToString("0");
            }

            // This top-level order number is stored under a different key from
            // OrganizationInfo.OrderNo, so both can be sent.
            if (!string.IsNullOrEmpty(license.OrderNumber))
                fields[StringTable.jkz(36688)] = license.OrderNumber;

            return fields;
        }

        private static string EncodeParameters(IDictionary<string, object> requestDict)
        {
            string result;
            // A null or empty dictionary yields an empty string, not null.
            if (requestDict == null || requestDict.Count == 0)
            {
                result = string.Empty;
            }
            else
            {
                StringBuilder str = new StringBuilder();
                bool first = true;
                foreach (var kvp in requestDict)
                {
                    // A null value still sends its key with an empty value, for example "key=".
                    if (kvp.Value == null)
                    {
                        if (!first)
                            str.Append('&');
                        first = false;
                        str.Append(HttpUtility.UrlEncode(kvp.Key ?? string.Empty));
                        str.Append('=');
                        continue;
                    }

                    // An int array repeats its key once per element, so ids = [1, 2] becomes
                    // "ids=1&ids=2". An empty array drops the key entirely.
                    if (kvp.Value is int[] val)
                    {
                        if (val.Length == 0)
                        {
                            // URL encoding doesn't work with zero length
                            continue;
                        }

                        // Create a key-value pair for each array item.
                        foreach (int item in val)
                        {
                            if (!first)
                                str.Append('&');
                            first = false;
                            str.Append(HttpUtility.UrlEncode(kvp.Key ?? string.Empty));
                            str.Append('=');
                            str.Append(item.ToString());
                        }
                        continue;
                    }

                    // Complex values are flattened with the key as a prefix, so a property Name
                    // under key "org" becomes "org.Name=...".
                    if (IsComplexObject(kvp.Value))
                    {
                        string prefix = kvp.Key ?? string.Empty;
                        AppendObject(str, prefix, kvp.Value, ref first);
                        continue;
                    }

                    // This branch handles scalars and collections other than int arrays, and each
                    // writes exactly one pair.
                    if (!first)
                        str.Append('&');
                    first = false;
                    str.Append(HttpUtility.UrlEncode(kvp.Key ?? string.Empty));
                    str.Append('=');

                    string text = kvp.Value as string;
                    if (text != null)
                    {
                        str.Append(HttpUtility.UrlEncode(text));
                        continue;
                    }
                    object obj = kvp.Value;
                    // The round-trip "o" format with the invariant culture keeps dates the same on
                    // every machine locale.
                    if (obj is DateTime)
                    {
                        DateTime dateValue = (DateTime)obj;
                        str.Append(HttpUtility.UrlEncode(dateValue.ToString("o", CultureInfo.InvariantCulture)));
                        continue;
                    }
                    if (obj is bool)
                    {
                        bool flag = (bool)obj;
                        // Booleans are sent as Y or N, which need no encoding.
                        str.Append(flag ? "Y" : "N");
                        continue;
                    }
                    // Other collections are joined with newlines before encoding, so ["a","b"]
                    // becomes "a%0ab". An empty collection sends "key=" with no value.
                    if (obj is IEnumerable items && !(obj is string))
                    {
                        List<string> list = new List<string>();
                        foreach (object item in items)
                        {
                            list.Add(item?.ToString() ?? string.Empty);
                        }
                        if (list.Count > 0)
                            str.Append(HttpUtility.UrlEncode(string.Join("\n", list)));
                        continue;
                    }
                    // The invariant culture keeps numbers locale-neutral, so decimal 1.5 is always
                    // written "1.5".
                    str.Append(HttpUtility.UrlEncode(Convert.ToString(obj, CultureInfo.InvariantCulture)));
                }
                result = str.ToString();
            }
            return result;
        }

        /// <summary>
        /// Returns false for null, for types matched by either helper check, for string, DateTime,
        /// decimal and Guid, and for any IEnumerable. Otherwise it returns true only when the third
        /// helper check passes and the type has at least one public instance property.
        /// </summary>
        private static bool IsComplexObject(object rawValue)
        {
            bool result;
            if (rawValue == null)
            {
                result = false;
            }
            else
            {
                Type rawType = rawValue.GetType();
                if (SingletonHolder298.wyi(rawType) || NullableTypeChecker.puu(rawType))
                {
                    result = false;
                }
                else if (rawType == typeof(string) || rawType == typeof(DateTime) || rawType == typeof(decimal) || rawType == typeof(Guid))
                {
                    result = false;
                }
                else if (typeof(IEnumerable).IsAssignableFrom(rawType) && rawType != typeof(string))
                {
                    result = false;
                }
                else
                {
                    result = SingletonHolder300.wym(rawType) && rawType.GetProperties(BindingFlags.Instance | BindingFlags.Public).Length != 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Recursively writes each readable public instance property that is not null. Keys are
        /// joined with dots, as in "a.b.c", and an empty key uses the bare property name.
        /// </summary>
        private static void AppendObject(StringBuilder result, string key, object rawValue, ref bool first)
        {
            if (rawValue == null)
                return;
            Type type = rawValue.GetType();
            var props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < props.Length; i++)
            {
                var prop = props[i];
                if (!prop.CanRead)
                    continue;

                object val;
                try
                {
                    // A getter that throws, including an indexer called without arguments, is
                    // skipped silently.
                    val = prop.GetValue(rawValue, null);
                }
                catch
                {
                    continue;
                }
                if (val == null)
                    continue;

                string finalKey = string.IsNullOrEmpty(key) ? prop.Name : $"{key}.{prop.Name}";
                if (IsComplexObject(val))
                {
                    AppendObject(result, finalKey, val, ref first);
                }
                else
                {
                    if (!first)
                        result.Append('&');
                    first = false;
                    result.Append(HttpUtility.UrlEncode(finalKey));
                    result.Append('=');
                    // Uses the same scalar formatting as EncodeParameters. Collections and int
                    // arrays reach the final Convert.ToString branch here instead of being
                    // expanded.
                    if (val is string str)
                        result.Append(HttpUtility.UrlEncode(str));
                    else if (val is DateTime dateTime)
                        result.Append(HttpUtility.UrlEncode(dateTime.ToString("o", CultureInfo.InvariantCulture)));
                    else if (val is bool boolVal)
                        result.Append(boolVal ? "Y" : "N");
                    else
                        result.Append(HttpUtility.UrlEncode(Convert.ToString(val, CultureInfo.InvariantCulture)));
                }
            }
        }
    }
}
