/*
 * Turns a string-keyed request dictionary into URL-encoded form text, query-string text or JSON
 * object text, and can rename alternate key names before that. The two URL encoders walk the
 * entries in dictionary order with a "first" flag, so '&' goes only between pairs. Integer arrays
 * become one pair per element with the same key. Strings, dates and bools each get their own
 * formatting, and other collections are joined with commas. Only form encoding flattens objects
 * with public properties into dotted names through reflection; the two encoders also treat null
 * values and empty integer arrays differently.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    internal static partial class LicenseRequests
    {
        internal sealed partial class JsonValueWriter : JsonWriterBase
        {
            /// <summary>
            /// Example: {"ids": new[]{3,4}, "name": "a b"} gives "ids=3&amp;ids=4&amp;name=a%20b".
            /// </summary>
            private static string EncodeFormParameters(IDictionary<string, object> req)
            {
                // Null or empty input gives an empty string, not a lone separator.
                if (req == null || req.Count == 0) return string.Empty;
                var sb = new StringBuilder();
                bool first = true;
                foreach (var kvp in req)
                {
                    // A null value still writes "key=" with nothing after it, whereas query
                    // encoding drops the key.
                    if (kvp.Value == null)
                    {
                        if (!first) sb.Append('&');
                        first = false;
                        sb.Append(Uri.EscapeDataString(kvp.Key ?? string.Empty));
                        sb.Append('=');
                        continue;
                    }
                    if (kvp.Value is int[] intArray)
                    {
                        // An empty integer array writes nothing, so the key is missing from the
                        // form body.
                        if (intArray.Length == 0) continue;
                        foreach (var intValue in intArray)
                        {
                            if (!first) sb.Append('&');
                            first = false;
                            sb.Append(Uri.EscapeDataString(kvp.Key ?? string.Empty));
                            sb.Append('=');
                            sb.Append(intValue);
                        }
                        continue;
                    }
                    // Objects with properties become several pairs named under this key; the first
                    // flag is passed by ref so nested writes keep the separators right.
                    if (IsFlatValueType(kvp.Value))
                    {
                        string listKey = kvp.Key ?? string.Empty;
                        AppendObjectProperties(sb, listKey, kvp.Value, ref first);
                        continue;
                    }
                    if (!first) sb.Append('&');
                    first = false;
                    sb.Append(Uri.EscapeDataString(kvp.Key ?? string.Empty));
                    sb.Append('=');
                    // Strings are tested before the collection branch so that a string is not
                    // split into characters and comma-joined.
                    string? str = kvp.Value as string;
                    if (str != null) sb.Append(Uri.EscapeDataString(str));
                    else if (kvp.Value is DateTime dt) sb.Append(Uri.EscapeDataString(QlmLicense.GMDateToString(dt)));
                    else if (kvp.Value is bool b) sb.Append(b ? "true" : "false");
                    else if (kvp.Value is System.Collections.IEnumerable enumerable && kvp.Value is not string)
                    {
                        // Items are joined before escaping, so the commas become %2C: a List of 1
                        // and 2 gives "key=1%2C2". An empty collection leaves just "key=".
                        var items = new List<string>();
                        foreach (var item in enumerable) items.Add(item?.ToString() ?? string.Empty);
                        if (items.Count > 0) sb.Append(Uri.EscapeDataString(string.Join(",", items)));
                    }
                    else sb.Append(Uri.EscapeDataString(Convert.ToString(kvp.Value, System.Globalization.CultureInfo.InvariantCulture)));
                }
                return sb.ToString();
            }

            /// <summary>
            /// Only reference types or interfaces pass, and only if they are not string, not a
            /// collection or array, and have at least one public instance property.
            /// </summary>
            private static bool IsFlatValueType(object? value)
            {
                if (value == null) return false;
                var type = value.GetType();
                // Value types such as int, bool or other structs fail here and are written as
                // single scalar values.
                if (!type.IsClass && !type.IsInterface) return false;
                if (type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal) || type == typeof(Guid)) return false;
                // Collections are excluded so they reach the comma-join branch instead of being
                // flattened.
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type) && type != typeof(string)) return false;
                return !type.IsArray && type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Length > 0;
            }

            /// <summary>
            /// Writes one "prefix.Name=value" pair per readable public property and recurses into
            /// nested objects. Example: prefix "user" with Name="x" and Home.City="y" gives
            /// "user.Name=x&amp;user.Home.City=y".
            /// </summary>
            private static void AppendObjectProperties(StringBuilder sb, string prefix, object? value, ref bool isFirst)
            {
                if (value == null) return;
                var type = value.GetType();
                foreach (var prop in type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                {
                    // Indexers need arguments to read, so they are skipped.
                    if (prop.GetIndexParameters().Length != 0) continue;
                    object? propValue;
                    // A getter that throws drops only that property; the others are still written.
                    try
                    {
                        propValue = prop.GetValue(value, null);
                    }
                    catch { continue; }
                    // Null properties are left out entirely, unlike null top-level form entries.
                    if (propValue == null) continue;
                    // An empty prefix, which comes from a null top-level key, gives bare property
                    // names.
                    string fieldName = string.IsNullOrEmpty(prefix) ? prop.Name : prefix + "." + prop.Name;
                    if (IsFlatValueType(propValue)) AppendObjectProperties(sb, fieldName, propValue, ref isFirst);
                    else
                    {
                        if (!isFirst) sb.Append('&');
                        isFirst = false;
                        sb.Append(Uri.EscapeDataString(fieldName));
                        sb.Append('=');
                        string? str = propValue as string;
                        if (str != null) sb.Append(Uri.EscapeDataString(str));
                        else if (propValue is DateTime dt) sb.Append(Uri.EscapeDataString(QlmLicense.GMDateToString(dt)));
                        else if (propValue is bool b) sb.Append(b ? "true" : "false");
                        else sb.Append(Uri.EscapeDataString(Convert.ToString(propValue, System.Globalization.CultureInfo.InvariantCulture)));
                    }
                }
            }

            /// <summary>
            /// Unlike form encoding, null values are dropped, an empty integer array writes "key=",
            /// and objects are not flattened, so they go through Convert.ToString.
            /// </summary>
            private static string EncodeQueryParameters(IDictionary<string, object> req)
            {
                if (req == null || req.Count == 0) return string.Empty;
                var sb = new StringBuilder();
                bool first = true;
                foreach (var kvp in req)
                {
                    if (kvp.Value == null) continue;
                    if (kvp.Value is int[] intArray)
                    {
                        // Keeps the key with an empty value, so the parameter is still present in
                        // the query.
                        if (intArray.Length == 0) { if (!first) sb.Append('&'); first = false; sb.Append(Uri.EscapeDataString(kvp.Key ?? string.Empty)); sb.Append('='); continue; }
                        foreach (var intValue in intArray)
                        {
                            if (!first) sb.Append('&');
                            first = false;
                            sb.Append(Uri.EscapeDataString(kvp.Key ?? string.Empty));
                            sb.Append('=');
                            sb.Append(intValue);
                        }
                        continue;
                    }
                    if (!first) sb.Append('&');
                    first = false;
                    sb.Append(Uri.EscapeDataString(kvp.Key ?? string.Empty));
                    sb.Append('=');
                    string? str = kvp.Value as string;
                    if (str != null) sb.Append(Uri.EscapeDataString(str));
                    else if (kvp.Value is DateTime dt) sb.Append(Uri.EscapeDataString(QlmLicense.GMDateToString(dt)));
                    else if (kvp.Value is bool b) sb.Append(b ? "true" : "false");
                    else if (kvp.Value is System.Collections.IEnumerable enumerable)
                    {
                        var items = new List<string>();
                        foreach (var item in enumerable) items.Add(item?.ToString() ?? string.Empty);
                        if (items.Count > 0) sb.Append(Uri.EscapeDataString(string.Join(",", items)));
                    }
                    else sb.Append(Uri.EscapeDataString(Convert.ToString(kvp.Value, System.Globalization.CultureInfo.InvariantCulture)));
                }
                return sb.ToString();
            }

            /// <summary>
            /// Rewrites known alternate header names to their target names and copies other keys
            /// unchanged into a new case-insensitive dictionary. Two names map to "x-qlm5", so if
            /// both exist the later one in enumeration order wins.
            /// </summary>
            private static IDictionary<string, object> RenameLicenseKeys(IDictionary<string, object> req, string key)
            {
                // Null or empty input is returned as the same instance, not copied.
                if (req == null || req.Count == 0) return req;

                var mismatchedMappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    ["x-qlm5-string"] = "x-qlm5",
                    ["x-qlm-string"] = "x-qlm5",
                    ["x-qlm5-serverid"] = "x-qlm5-server-id",
                    ["x-qlm5-sessionid"] = "x-qlm5-session-id",
                    ["x-qlm5-clientid"] = "x-qlm5-device-id",
                    ["x-qlm5-wapurl"] = "x-qlm5-web-url",
                    ["x-qlm5-portalurl"] = "x-qlm5-phone-home-url",
                    ["x-qlm5-helpurl"] = "x-qlm5-license-file-url",
                    ["x-qlm5-subscriptionurl"] = "x-qlm5-license-file-restore-url"
                };

                // Because lookups ignore case, keys that differ only in case collapse into one
                // entry, and the last one wins.
                var normalized = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var kvp in req)
                {
                    string name = kvp.Key ?? string.Empty;
                    // Only an original key spelled "x-qlm5" (any case) with an empty integer array
                    // becomes null. Form encoding then writes "x-qlm5=" and query encoding leaves
                    // it out. Keys renamed to "x-qlm5" keep their value.
                    normalized[mismatchedMappings.TryGetValue(name, out var mappedKey) ? mappedKey : name] =
                        string.Equals(name, "x-qlm5", StringComparison.OrdinalIgnoreCase) && kvp.Value is int[] { Length: 0 } ? null : kvp.Value;
                }

                return normalized;
            }

            /// <summary>
            /// Keys are escaped by QlmLicense.JsonStringEncode and values rendered by
            /// QlmDataFormat.JsonValue, in dictionary order. Both a null and an empty dictionary
            /// give "{}".
            /// </summary>
            private static string ToJsonObject(IDictionary<string, object> req)
            {
                if (req == null) return "{}";
                var sb = new StringBuilder();
                sb.Append('{');
                bool first = true;
                foreach (var kvp in req)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    sb.Append('"');
                    sb.Append(QlmLicense.JsonStringEncode(kvp.Key ?? string.Empty));
                    sb.Append("\":");
                    sb.Append(QlmDataFormat.JsonValue(kvp.Value));
                }
                sb.Append('}');
                return sb.ToString();
            }
        }
    }
}
