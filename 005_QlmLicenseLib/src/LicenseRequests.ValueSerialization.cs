/*
 * Builds JSON text by hand from arbitrary .NET values, testing the value's type in a fixed order:
 * null, string, bool, numbers, DateTime, enums, byte arrays, then dictionaries, other sequences,
 * remaining value types, and finally objects read through their public readable properties. Two
 * entry points share this order. SerializeValueAlternate drops the int[] branch and does not
 * filter properties by indexer or XmlIgnore. Both pass nested values to SerializeValue, so the
 * alternate rules only affect the top-level value. Strings and keys are quoted through JsonStr,
 * and string-keyed dictionaries are delegated to BuildJsonDict.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

internal static partial class LicenseRequests
{
    internal sealed partial class IdentifierFormatter : FormatterBase
    {
        /// <summary>
        /// The order of checks decides the output. Byte arrays and dictionaries also implement
        /// IEnumerable, so they must be tested before the general sequence branch, or they would
        /// come out as plain arrays.
        /// </summary>
        private static string SerializeValue(object? value)
        {
            if (value == null)
            {
                return "null";
            }

            if (value is string s)
            {
                return JsonStr(s);
            }

            if (value is bool b)
            {
                return b ? "true" : "false";
            }

            // Invariant culture keeps 1.5 as "1.5" on machines whose culture uses a comma for
            // decimals. The numbers are written bare, without quotes.
            if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is decimal || value is double || value is float)
            {
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? "0";
            }

            if (value is DateTime dt)
            {
                // Round-trip style with seven fractional digits. K adds "Z" for UTC values, a
                // numeric offset for Local values and nothing for Unspecified ones.
                return "\"" + dt.ToString("yyyy-MM-ddTHH:mm:ss.fffffffK", System.Globalization.CultureInfo.InvariantCulture) + "\"";
            }

            if (value.GetType().IsEnum)
            {
                // Enums are written as their underlying number, not their name. A member whose
                // value is 3 becomes 3.
                return Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (value is byte[] bytes)
            {
                // Handled before the sequence branch, so the bytes {1,2,3} become the single
                // string "AQID" rather than [1,2,3].
                return "\"" + Convert.ToBase64String(bytes) + "\"";
            }

            // Fast path for int arrays that writes, for example, [1,-2,3] without recursing per
            // element. An empty array gives [].
            if (value is int[] ints)
            {
                if (ints.Length == 0)
                {
                    return "[]";
                }
                var sb = new StringBuilder();
                sb.Append('[');
                for (int i = 0; i < ints.Length; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(',');
                    }
                    sb.Append(ints[i]);
                }
                sb.Append(']');
                return sb.ToString();
            }

            // Checked before the non-generic IDictionary branch because Dictionary<string,
            // object?> implements both interfaces, and this branch hands it to BuildJsonDict.
            if (value is IDictionary<string, object?> dict)
            {
                return BuildJsonDict(dict);
            }

            // Other dictionaries use each key's ToString as the JSON name, with an empty name when
            // the key is null. Each value is serialized recursively, and the first1 flag keeps the
            // separating commas correct.
            if (value is System.Collections.IDictionary idict)
            {
                var sb = new StringBuilder();
                sb.Append('{');
                bool first1 = true;
                foreach (System.Collections.DictionaryEntry de in idict)
                {
                    if (!first1)
                    {
                        sb.Append(',');
                    }
                    first1 = false;
                    sb.Append(JsonStr(de.Key?.ToString() ?? ""));
                    sb.Append(':');
                    sb.Append(SerializeValue(de.Value));
                }
                sb.Append('}');
                return sb.ToString();
            }

            // Any remaining sequence, such as a list or set, becomes a JSON array of recursively
            // serialized items. An empty sequence gives [].
            if (value is System.Collections.IEnumerable enumerable && !(value is string))
            {
                var sb = new StringBuilder();
                sb.Append('[');
                bool first2 = true;
                foreach (var item in enumerable)
                {
                    if (!first2)
                    {
                        sb.Append(',');
                    }
                    first2 = false;
                    sb.Append(SerializeValue(item));
                }
                sb.Append(']');
                return sb.ToString();
            }

            // Value types that reached this point, such as char, Guid or custom structs, are
            // written as their quoted ToString text, so 'a' becomes "a".
            Type vt = value.GetType();
            if (vt.IsValueType || vt == typeof(string))
            {
                return JsonStr(value?.ToString() ?? "");
            }

            // Reference types become objects built from public instance properties. Only readable,
            // non-indexed properties without XmlIgnore (including inherited attributes) are
            // written.
            PropertyInfo[] propsAll = vt.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (propsAll.Length > 0)
            {
                var sb = new StringBuilder();
                sb.Append('{');
                PropertyInfo[] props = propsAll;
                int writtenAll = 0;
                foreach (var pInfo in props)
                {
                    if (pInfo.CanRead && pInfo.GetIndexParameters().Length == 0 && pInfo.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length == 0)
                    {
                        object? left = null;
                        // If a getter throws, the property is left out entirely, including its
                        // name. Because writtenAll counts only properties actually written, the
                        // commas stay correct.
                        try
                        {
                            left = pInfo.GetValue(value);
                        }
                        catch
                        {
                            continue;
                        }
                        if (writtenAll > 0)
                        {
                            sb.Append(',');
                        }
                        writtenAll++;
                        sb.Append(JsonStr(pInfo.Name));
                        sb.Append(':');
                        sb.Append(SerializeValue(left));
                    }
                }
                sb.Append('}');
                return sb.ToString();
            }

            // A class with no public instance properties falls back to its quoted ToString text,
            // so a plain object gives "System.Object".
            return JsonStr(value.ToString() ?? "");
        }

        /// <summary>
        /// Follows the same type order as SerializeValue but has no int[] fast path, so int arrays
        /// go through the sequence branch element by element.
        /// </summary>
        private static string SerializeValueAlternate(object? value)
        {
            if (value == null)
            {
                return "null";
            }

            if (value is string s)
            {
                return JsonStr(s);
            }

            if (value is bool b)
            {
                return b ? "true" : "false";
            }

            if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is decimal || value is double || value is float)
            {
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? "0";
            }

            if (value is DateTime dt)
            {
                return "\"" + dt.ToString("yyyy-MM-ddTHH:mm:ss.fffffffK", System.Globalization.CultureInfo.InvariantCulture) + "\"";
            }

            if (value.GetType().IsEnum)
            {
                return Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (value is byte[] bytes)
            {
                return "\"" + Convert.ToBase64String(bytes) + "\"";
            }

            if (value is IDictionary<string, object?> dict)
            {
                return BuildJsonDict(dict);
            }

            if (value is System.Collections.IDictionary idict)
            {
                var sb = new StringBuilder();
                sb.Append('{');
                bool first1 = true;
                foreach (System.Collections.DictionaryEntry de in idict)
                {
                    if (!first1)
                    {
                        sb.Append(',');
                    }
                    first1 = false;
                    sb.Append(JsonStr(de.Key?.ToString() ?? ""));
                    sb.Append(':');
                    // Nested values go through SerializeValue rather than this method, so the
                    // stricter property rules apply again below the top level.
                    sb.Append(SerializeValue(de.Value));
                }
                sb.Append('}');
                return sb.ToString();
            }

            if (value is System.Collections.IEnumerable enumerable && !(value is string))
            {
                var sb = new StringBuilder();
                sb.Append('[');
                bool first2 = true;
                foreach (var item in enumerable)
                {
                    if (!first2)
                    {
                        sb.Append(',');
                    }
                    first2 = false;
                    sb.Append(SerializeValue(item));
                }
                sb.Append(']');
                return sb.ToString();
            }

            Type vt = value.GetType();
            if (vt.IsValueType || vt == typeof(string))
            {
                return JsonStr(value?.ToString() ?? "");
            }

            PropertyInfo[] propsAll = vt.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (propsAll.Length > 0)
            {
                var sb = new StringBuilder();
                sb.Append('{');
                PropertyInfo[] props = propsAll;
                int writtenAll = 0;
                foreach (var pInfo in props)
                {
                    // Only CanRead is checked here. An indexer's GetValue without index arguments
                    // throws, and the catch below skips it, while XmlIgnore-marked properties are
                    // written.
                    if (pInfo.CanRead)
                    {
                        object? left = null;
                        try
                        {
                            left = pInfo.GetValue(value);
                        }
                        catch
                        {
                            continue;
                        }
                        if (writtenAll > 0)
                        {
                            sb.Append(',');
                        }
                        writtenAll++;
                        sb.Append(JsonStr(pInfo.Name));
                        sb.Append(':');
                        // Each property value is serialized with SerializeValue, so only the
                        // outermost object's property list follows the looser rules.
                        sb.Append(SerializeValue(left));
                    }
                }
                sb.Append('}');
                return sb.ToString();
            }

            return JsonStr(value.ToString() ?? "");
        }
    }
}
