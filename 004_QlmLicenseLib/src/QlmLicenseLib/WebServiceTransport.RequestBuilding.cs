/*
 * Turns a dictionary of named request parameters into the text forms that the REST/JSON transport
 * sends: a URL query string, a form-encoded body and a JSON object, plus a step that renames keys
 * before encoding. The query and form builders share the same rules for each value. Strings are
 * URI-escaped. DateTime becomes invariant "yyyy-MM-ddTHH:mm:ss". Booleans become lowercase
 * literals. Non-string sequences are comma-joined. An int[] becomes one pair per element. The
 * query builder also flattens complex objects into dotted keys by reflection over public
 * properties, and it shares a ref "first" flag with that flattening so that '&' separators stay
 * correct across both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    #region Web Service Transport
    internal static partial class WebServiceTransport
    {
        internal sealed partial class RestJsonTransport : IWebServiceTransport
        {
            /// <summary>
            /// Builds "k=v&amp;k=v" text without a leading '?'. Pairs appear in the dictionary's
            /// enumeration order, and every key and value is escaped with Uri.EscapeDataString.
            /// </summary>
            private static string BuildQueryString(IDictionary<string, object> parameters)
            {
                string s;
                // Null or empty input gives an empty string, so callers can append the result
                // unconditionally.
                if (parameters == null || parameters.Count == 0) return string.Empty;
                StringBuilder sb = new StringBuilder();
                bool first = true;
                foreach (KeyValuePair<string, object> kv in parameters)
                {
                    // A null value still emits its key with nothing after the equals sign, for
                    // example "mid=", so the server sees the parameter as present but empty.
                    if (kv.Value == null)
                    {
                        if (!first) sb.Append('&');
                        first = false;
                        sb.Append(Uri.EscapeDataString(kv.Key ?? string.Empty)).Append('=');
                        continue;
                    }
                    if (kv.Value is int[])
                    {
                        int[] arr = (int[])kv.Value;
                        // An empty int[] is dropped completely, with no key at all. BuildFormBody
                        // instead writes "key=" in this case.
                        if (arr.Length == 0) continue;
                        // Each element repeats the key: { "ids", new[] { 3, 5 } } gives
                        // "ids=3&ids=5". Numbers are appended unescaped because they contain only
                        // digits and a minus sign.
                        foreach (int item in arr)
                        {
                            if (!first) sb.Append('&');
                            first = false;
                            sb.Append(Uri.EscapeDataString(kv.Key ?? string.Empty)).Append('=').Append(item);
                        }
                        continue;
                    }
                    // Complex objects do not emit their own key. Each readable public property
                    // becomes "key.Property=value" instead, and the shared first flag keeps the
                    // separators right.
                    if (IsAppendableQueryPrimitive(kv.Value))
                    {
                        string pn = kv.Key ?? string.Empty;
                        AppendQueryForPublicPrimitiveProperties(sb, pn, kv.Value, ref first);
                        continue;
                    }
                    // The separator is written before every pair except the first, so the result
                    // never starts or ends with '&'.
                    if (!first) sb.Append('&');
                    first = false;
                    sb.Append(Uri.EscapeDataString(kv.Key ?? string.Empty)).Append('=');
                    if (kv.Value is string)
                    {
                        s = (string)kv.Value;
                        sb.Append(Uri.EscapeDataString(s));
                    }
                    else if (kv.Value is DateTime)
                    {
                        DateTime dt = (DateTime)kv.Value;
                        // The format has no fractional seconds and no offset, and DateTimeKind is
                        // ignored, so local and UTC values with the same clock time encode
                        // identically.
                        sb.Append(Uri.EscapeDataString(dt.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture)));
                    }
                    else if (kv.Value is bool)
                    {
                        bool b = (bool)kv.Value;
                        sb.Append(b ? "true" : "false");
                    }
                    else if (kv.Value is IEnumerable)
                    {
                        // Elements use their own ToString, with null giving an empty part, and are
                        // joined by commas before escaping. That means { "a", "b" } becomes
                        // "a%2Cb". An empty sequence leaves just "key=". Other values fall through
                        // to Convert.ToString with the invariant culture, so 1.5m is sent as "1.5"
                        // in every locale.
                        if (!(kv.Value is string))
                        {
                            List<string> parts = new List<string>();
                            IEnumerable seq = (IEnumerable)kv.Value;
                            foreach (object o in seq)
                                parts.Add(o == null ? string.Empty : o.ToString());
                            if (parts.Count > 0)
                                sb.Append(Uri.EscapeDataString(string.Join(",", parts)));
                        }
                        else
                            sb.Append(Uri.EscapeDataString(kv.Value.ToString()));
                    }
                    else
                        sb.Append(Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
                }
                return sb.ToString();
            }

            /// <summary>
            /// Writes one pair per readable, non-null public instance property of obj, naming it
            /// prefix.Name. For a key "info" whose value has Name = "a b" and Count = 3, this
            /// appends "info.Name=a%20b&amp;info.Count=3".
            /// </summary>
            private static void AppendQueryForPublicPrimitiveProperties(StringBuilder sb, string prefix, object obj, ref bool first)
            {
                if (obj == null) return;
                PropertyInfo[] props = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
                for (int i = 0; i < props.Length; i++)
                {
                    PropertyInfo pi = props[i];
                    if (!pi.CanRead) continue;
                    object v;
                    // A getter that throws, or an indexer property that needs arguments, makes
                    // GetValue throw, and that property is skipped rather than failing the whole
                    // request.
                    try { v = pi.GetValue(obj, null); }
                    catch { continue; }
                    if (v == null) continue;
                    // An empty prefix gives the bare property name. Otherwise names chain with
                    // dots at each nesting level, for example "info.Owner.Name".
                    string key = string.IsNullOrEmpty(prefix) ? pi.Name : (prefix + "." + pi.Name);
                    if (IsAppendableQueryPrimitive(v))
                    {
                        // Nested complex values recurse with the longer key. The ref flag carries
                        // separator state through every level.
                        AppendQueryForPublicPrimitiveProperties(sb, key, v, ref first);
                    }
                    else
                    {
                        if (!first) sb.Append('&');
                        first = false;
                        sb.Append(Uri.EscapeDataString(key)).Append('=');
                        if (v is string)
                        {
                            string s = (string)v;
                            sb.Append(Uri.EscapeDataString(s));
                        }
                        else if (v is DateTime)
                        {
                            DateTime dt = (DateTime)v;
                            sb.Append(Uri.EscapeDataString(dt.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture)));
                        }
                        else if (v is bool)
                        {
                            bool b = (bool)v;
                            sb.Append(b ? "true" : "false");
                        }
                        else
                            sb.Append(Uri.EscapeDataString(Convert.ToString(v, CultureInfo.InvariantCulture)));
                    }
                }
            }

            /// <summary>
            /// Despite its name, this returns true only for complex reference objects, meaning the
            /// ones that get flattened. It returns false for null, primitives, enums, string,
            /// DateTime, decimal, Guid and any IEnumerable, which are written as single values
            /// instead.
            /// </summary>
            private static bool IsAppendableQueryPrimitive(object value)
            {
                if (value == null) return false;
                Type t = value.GetType();
                if (t.IsPrimitive || t.IsEnum) return false;
                if (t == typeof(string) || t == typeof(DateTime) || t == typeof(decimal) || t == typeof(Guid)) return false;
                if (typeof(IEnumerable).IsAssignableFrom(t) && t != typeof(string)) return false;
                // Structs other than those listed fail IsClass, so they are written as one value
                // through Convert.ToString. A class with no public instance properties is treated
                // the same way.
                return t.IsClass && t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Length > 0;
            }

            /// <summary>
            /// Uses the same per-value encoding as BuildQueryString, with two differences. An empty
            /// int[] writes "key=" instead of being skipped, and complex objects are not flattened
            /// but go through Convert.ToString as a single value.
            /// </summary>
            private static string BuildFormBody(IDictionary<string, object> parameters)
            {
                string s;
                if (parameters == null || parameters.Count == 0) return string.Empty;
                StringBuilder sb = new StringBuilder();
                bool first = true;
                foreach (KeyValuePair<string, object> kv in parameters)
                {
                    if (kv.Value != null)
                    {
                        if (kv.Value is int[])
                        {
                            int[] arr = (int[])kv.Value;
                            // Keeps the key present with an empty value so the form always carries
                            // the field, even with no elements.
                            if (arr.Length == 0)
                            {
                                if (!first) sb.Append('&');
                                first = false;
                                sb.Append(Uri.EscapeDataString(kv.Key ?? string.Empty)).Append('=');
                            }
                            else
                            {
                                foreach (int item in arr)
                                {
                                    if (!first) sb.Append('&');
                                    first = false;
                                    sb.Append(Uri.EscapeDataString(kv.Key ?? string.Empty)).Append('=').Append(item);
                                }
                            }
                        }
                        else
                        {
                            if (!first) sb.Append('&');
                            first = false;
                            sb.Append(Uri.EscapeDataString(kv.Key ?? string.Empty));
                            sb.Append('=');
                            if (kv.Value is string)
                            {
                                s = (string)kv.Value;
                                sb.Append(Uri.EscapeDataString(s));
                            }
                            else if (kv.Value is DateTime)
                            {
                                DateTime dt = (DateTime)kv.Value;
                                sb.Append(Uri.EscapeDataString(dt.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture)));
                            }
                            else if (kv.Value is bool)
                            {
                                bool b = (bool)kv.Value;
                                sb.Append(b ? "true" : "false");
                            }
                            else if (kv.Value is IEnumerable)
                            {
                                if (!(kv.Value is string))
                                {
                                    List<string> parts = new List<string>();
                                    IEnumerable seq = (IEnumerable)kv.Value;
                                    foreach (object o in seq)
                                        parts.Add(o == null ? string.Empty : o.ToString());
                                    if (parts.Count > 0)
                                        sb.Append(Uri.EscapeDataString(string.Join(",", parts)));
                                }
                                else
                                    sb.Append(Uri.EscapeDataString(kv.Value.ToString()));
                            }
                            else
                                sb.Append(Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
                        }
                    }
                    else
                    {
                        if (!first) sb.Append('&');
                        first = false;
                        sb.Append(Uri.EscapeDataString(kv.Key ?? string.Empty));
                        sb.Append('=');
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Copies the parameters under the server's expected names, using the alias table
            /// below, matched case-insensitively; unknown keys keep their name. Null or empty input
            /// is returned as the same instance, not a copy.
            /// </summary>
            private static IDictionary<string, object> NormalizeParamsForMethod(IDictionary<string, object> parameters, string methodName)
            {
                string s, alias;
                if (parameters == null || parameters.Count == 0) return parameters;
                Dictionary<string, string> aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "SN", "data" },
                    { "ProductID", "ID" },
                    { "ProductVersion", "versionID" },
                    { "ProductSerial", "psn" },
                    { "Email", "name" },
                    { "AuthorizationCode", "authCode" },
                    { "activationKey", "actKey" }
                };
                // The result is also case-insensitive, so an alias and its target, such as "SN"
                // and "data", or keys differing only by case, land in one slot. The one enumerated
                // last overwrites the others.
                Dictionary<string, object> result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, object> kv in parameters)
                {
                    s = (aliases.TryGetValue(kv.Key, out alias)) ? alias : kv.Key;
                    // For "mid", an empty int[] is turned into null. The query builder would drop
                    // an empty array entirely, whereas a null makes it emit "mid=" so the key
                    // still reaches the server.
                    if (string.Equals(kv.Key, "mid", StringComparison.OrdinalIgnoreCase))
                    {
                        if ((kv.Value == null) || (kv.Value is int[] && ((int[])kv.Value).Length == 0))
                        {
                            result[s] = null;
                            continue;
                        }
                    }
                    result[s] = kv.Value;
                }
                return result;
            }

            /// <summary>
            /// Writes the keys in enumeration order as escaped JSON strings. Value encoding,
            /// including nesting, is left entirely to ToJson.
            /// </summary>
            private static string BuildJsonObject(IDictionary<string, object> parameters)
            {
                bool firstKey;
                string s;
                // A null dictionary gives "{}", the same output as an empty one, so the body is
                // always a valid JSON object.
                if (parameters == null) return "{}";
                StringBuilder sb = new StringBuilder();
                firstKey = true;
                sb.Append('{');
                foreach (KeyValuePair<string, object> kv in parameters)
                {
                    if (!firstKey) sb.Append(',');
                    firstKey = false;
                    sb.Append('"').Append(EscapeJson(kv.Key ?? string.Empty)).Append('"').Append(':');
                    sb.Append(ToJson(kv.Value));
                }
                sb.Append('}');
                return sb.ToString();
            }
        }
    }
    #endregion
}
