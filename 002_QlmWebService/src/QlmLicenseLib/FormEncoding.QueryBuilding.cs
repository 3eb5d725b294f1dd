/*
 * Turns a name-to-value parameter dictionary into request text: two percent-encoded query-string
 * builders, a key-renaming step and a JSON object writer. BuildQueryString and BuildEncodedQuery
 * walk the dictionary in its enumeration order and write key=value pairs joined by '&'. A local
 * first flag decides when a separator is needed. BuildQueryString also flattens objects that
 * IsNestedObject accepts through AppendObjectProperties, which recurses and shares the same flag
 * by reference. RemapParameterNames makes a renamed, case-insensitive copy of a dictionary and
 * turns an empty int array under one key into null, which the two builders treat differently; date
 * formats, boolean spellings and separators come from StringTable entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace QlmLicenseLib
{
    internal static partial class FormEncoding
    {
        internal sealed partial class FormEncoder : SoapClientBase
        {
            /// <summary>
            /// A null value still writes a bare "key=", an int[] repeats its key once per element,
            /// and a nested object becomes prefixed keys. Anything else becomes one escaped pair.
            /// Example: {"a": null, "ids": [1, 2]} yields "a=&amp;ids=1&amp;ids=2". Null or empty
            /// input returns an empty string.
            /// </summary>
            private static string BuildQueryString(IDictionary<string, object> parameters)
            {
                if (parameters == null || parameters.Count == 0)
                {
                    return string.Empty;
                }

                var builder = new StringBuilder();
                // Stays true until some pair is actually written, so the output never starts with
                // '&' even when early entries write nothing, such as an empty int[] or an object
                // with no non-null properties.
                bool first = true;

                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    if (pair.Value == null)
                    {
                        if (!first)
                        {
                            builder.Append('&');
                        }

                        first = false;
                        builder.Append(Uri.EscapeDataString(pair.Key ?? string.Empty));
                        builder.Append('=');
                        continue;
                    }

                    // Checked before the general IEnumerable branch so int arrays become repeated
                    // keys rather than one joined value; an empty array writes nothing, not even
                    // the key.
                    if (pair.Value is int[] numbers)
                    {
                        foreach (int number in numbers)
                        {
                            if (!first)
                            {
                                builder.Append('&');
                            }

                            first = false;
                            builder.Append(Uri.EscapeDataString(pair.Key ?? string.Empty));
                            builder.Append('=');
                            builder.Append(number.ToString());
                        }

                        continue;
                    }

                    // The dictionary key becomes the prefix for the object's properties, and first
                    // is passed by ref so pairs written after the object still get their '&'.
                    if (IsNestedObject(pair.Value))
                    {
                        string prefix = pair.Key ?? string.Empty;
                        AppendObjectProperties(builder, prefix, pair.Value, ref first);
                        continue;
                    }

                    if (!first)
                    {
                        builder.Append('&');
                    }

                    first = false;
                    builder.Append(Uri.EscapeDataString(pair.Key ?? string.Empty));
                    builder.Append('=');

                    if (pair.Value is string text)
                    {
                        builder.Append(Uri.EscapeDataString(text));
                    }
                    else if (pair.Value is DateTime date)
                    {
                        // Formatting with the invariant culture keeps the date text independent of
                        // the machine's locale.
                        builder.Append(Uri.EscapeDataString(date.ToString(StringTable.GetResourceString(105012), CultureInfo.InvariantCulture)));
                    }
                    else if (pair.Value is bool flag)
                    {
                        // Booleans are written as one of two StringTable strings without escaping.
                        builder.Append(flag ? StringTable.GetResourceString(104964) : StringTable.GetResourceString(105010));
                    }
                    else if (pair.Value is IEnumerable items)
                    {
                        var values = new List<string>();
                        foreach (object item in items)
                        {
                            // Null items become empty strings so they keep their position: [x,
                            // null, y] joins into three parts with an empty middle.
                            values.Add((item != null ? item.ToString() : null) ?? string.Empty);
                        }

                        // An empty sequence leaves the pair as a bare "key=".
                        if (values.Count > 0)
                        {
                            // The joined text is escaped as a whole, so the separator is
                            // percent-encoded too if it is not an unreserved character.
                            builder.Append(Uri.EscapeDataString(string.Join(StringTable.GetResourceString(104783), values)));
                        }
                    }
                    else
                    {
                        // Remaining values, such as decimals, Guids, enums and structs, go through
                        // Convert.ToString with the invariant culture.
                        builder.Append(Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
                    }
                }

                return builder.ToString();
            }

            /// <summary>
            /// Only a non-null reference type with at least one public instance property that is
            /// neither a string nor a sequence counts as nested. Primitives, enums, DateTime,
            /// decimal, Guid and other structs stay scalar.
            /// </summary>
            private static bool IsNestedObject(object value)
            {
                if (value == null)
                {
                    return false;
                }

                Type type = value.GetType();
                if (type.IsPrimitive || type.IsEnum)
                {
                    return false;
                }

                if (type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal) || type == typeof(Guid))
                {
                    return false;
                }

                // Arrays and collections stay on the callers' sequence branches instead of having
                // properties like Length or Count flattened.
                if (typeof(IEnumerable).IsAssignableFrom(type) && type != typeof(string))
                {
                    return false;
                }

                return type.IsClass && type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Length != 0;
            }

            /// <summary>
            /// Property order follows reflection order, which the runtime does not guarantee.
            /// Sequence-valued properties are joined as in BuildQueryString.
            /// </summary>
            private static void AppendObjectProperties(StringBuilder sb, string prefix, object obj, ref bool first)
            {
                if (obj == null)
                {
                    return;
                }

                // Only public instance properties are read; fields are never included.
                PropertyInfo[] properties = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                for (int index = 0; index < properties.Length; index++)
                {
                    PropertyInfo property = properties[index];
                    if (!property.CanRead)
                    {
                        continue;
                    }

                    object value;
                    // A getter that throws, or an indexer read with no index arguments, is skipped
                    // rather than failing the whole query.
                    try
                    {
                        value = property.GetValue(obj);
                    }
                    catch
                    {
                        continue;
                    }

                    // Null properties are left out entirely, unlike null top-level values in
                    // BuildQueryString, which still write "key=".
                    if (value == null)
                    {
                        continue;
                    }

                    // Nested names join the parent prefix, a StringTable separator and the
                    // property name. Property Name under key p gives p, separator, Name. An empty
                    // prefix uses the bare name.
                    string name = string.IsNullOrEmpty(prefix)
                        ? property.Name
                        : string.Concat(prefix, StringTable.GetResourceString(106119), property.Name);

                    // The extended name is carried into the recursion, so each level of nesting
                    // adds one more prefix segment.
                    if (IsNestedObject(value))
                    {
                        AppendObjectProperties(sb, name, value, ref first);
                        continue;
                    }

                    if (!first)
                    {
                        sb.Append('&');
                    }

                    first = false;
                    sb.Append(Uri.EscapeDataString(name));
                    sb.Append('=');

                    // There is no int[] branch here, so an int[] property is joined into one value
                    // by the IEnumerable branch below.
                    if (value is string text)
                    {
                        sb.Append(Uri.EscapeDataString(text));
                    }
                    else if (value is DateTime date)
                    {
                        // The date format and boolean strings here use different StringTable
                        // entries from those in BuildQueryString.
                        sb.Append(Uri.EscapeDataString(date.ToString(StringTable.GetResourceString(106117), CultureInfo.InvariantCulture)));
                    }
                    else if (value is bool flag)
                    {
                        sb.Append(flag ? StringTable.GetResourceString(105772) : StringTable.GetResourceString(105848));
                    }
                    else if (value is IEnumerable items)
                    {
                        var values = new List<string>();
                        foreach (object item in items)
                        {
                            values.Add((item != null ? item.ToString() : null) ?? string.Empty);
                        }

                        if (values.Count > 0)
                        {
                            sb.Append(Uri.EscapeDataString(string.Join(StringTable.GetResourceString(104783), values)));
                        }
                    }
                    else
                    {
                        sb.Append(Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture)));
                    }
                }
            }

            /// <summary>
            /// Flat variant of BuildQueryString with two edge cases reversed: null values are
            /// skipped, and an empty int[] still writes "key=". Objects are not flattened, so a
            /// complex object goes to Convert.ToString as a whole. Example: {"a": null, "ids": []}
            /// yields "ids=".
            /// </summary>
            private static string BuildEncodedQuery(IDictionary<string, object> parameters)
            {
                if (parameters == null || parameters.Count == 0)
                {
                    return string.Empty;
                }

                var builder = new StringBuilder();
                bool first = true;

                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    if (pair.Value == null)
                    {
                        continue;
                    }

                    if (pair.Value is int[] numbers)
                    {
                        // An empty array keeps its key present as "key=", while a non-empty one
                        // repeats the key per element.
                        if (numbers.Length == 0)
                        {
                            if (!first)
                            {
                                builder.Append('&');
                            }

                            first = false;
                            builder.Append(Uri.EscapeDataString(pair.Key ?? string.Empty));
                            builder.Append('=');
                        }
                        else
                        {
                            foreach (int number in numbers)
                            {
                                if (!first)
                                {
                                    builder.Append('&');
                                }

                                first = false;
                                builder.Append(Uri.EscapeDataString(pair.Key ?? string.Empty));
                                builder.Append('=');
                                builder.Append(number.ToString());
                            }
                        }

                        continue;
                    }

                    if (!first)
                    {
                        builder.Append('&');
                    }

                    first = false;
                    builder.Append(Uri.EscapeDataString(pair.Key ?? string.Empty));
                    builder.Append('=');

                    if (pair.Value is string text)
                    {
                        builder.Append(Uri.EscapeDataString(text));
                    }
                    else if (pair.Value is DateTime date)
                    {
                        // The date format, boolean strings and sequence separator each come from
                        // their own StringTable entries.
                        builder.Append(Uri.EscapeDataString(date.ToString(StringTable.GetResourceString(99801), CultureInfo.InvariantCulture)));
                    }
                    else if (pair.Value is bool flag)
                    {
                        builder.Append(flag ? StringTable.GetResourceString(102008) : StringTable.GetResourceString(102014));
                    }
                    else if (pair.Value is IEnumerable items)
                    {
                        var values = new List<string>();
                        foreach (object item in items)
                        {
                            values.Add((item != null ? item.ToString() : null) ?? string.Empty);
                        }

                        if (values.Count > 0)
                        {
                            builder.Append(Uri.EscapeDataString(string.Join(StringTable.GetResourceString(101913), values)));
                        }
                    }
                    else
                    {
                        builder.Append(Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
                    }
                }

                return builder.ToString();
            }

            /// <summary>
            /// Keys found in a fixed table are renamed and all others are kept as given. Null or
            /// empty input comes back as the same reference, not a copy.
            /// </summary>
            private static IDictionary<string, object> RemapParameterNames(IDictionary<string, object> parameters, string methodName)
            {
                if (parameters == null || parameters.Count == 0)
                {
                    return parameters;
                }

                // The lookup ignores case, so a key matches its table entry whatever its
                // capitalisation.
                var nameMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // Two source names map to the same target here. If both are present, the later one
                // in enumeration order replaces the earlier in the result.
                nameMap.Add(StringTable.GetResourceString(111300), StringTable.GetResourceString(111247));
                nameMap.Add(StringTable.GetResourceString(111240), StringTable.GetResourceString(111247));
                nameMap.Add(StringTable.GetResourceString(111234), StringTable.GetResourceString(111003));
                nameMap.Add(StringTable.GetResourceString(110616), StringTable.GetResourceString(110806));
                nameMap.Add(StringTable.GetResourceString(112344), StringTable.GetResourceString(112333));
                nameMap.Add(StringTable.GetResourceString(112321), StringTable.GetResourceString(112311));
                nameMap.Add(StringTable.GetResourceString(112293), StringTable.GetResourceString(112265));
                nameMap.Add(StringTable.GetResourceString(112256), StringTable.GetResourceString(111982));
                nameMap.Add(StringTable.GetResourceString(112115), StringTable.GetResourceString(112107));

                // The result is case-insensitive too, so input keys that differ only in case
                // collapse into one entry holding the last value.
                var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    string mappedName;
                    string name = nameMap.TryGetValue(pair.Key, out mappedName) ? mappedName : pair.Key;

                    // The special key is matched by its original name, not the renamed one. An
                    // empty int[] under it becomes null, so BuildQueryString then writes "key="
                    // while BuildEncodedQuery leaves it out.
                    if (string.Equals(pair.Key, StringTable.GetResourceString(112098), StringComparison.OrdinalIgnoreCase))
                    {
                        int[] numbers = pair.Value as int[];
                        if (pair.Value == null || (numbers != null && numbers.Length == 0))
                        {
                            result[name] = null;
                            continue;
                        }
                    }

                    // Indexer assignment instead of Add means a duplicate target name overwrites
                    // the earlier value rather than throwing.
                    result[name] = pair.Value;
                }

                return result;
            }

            /// <summary>
            /// Each dictionary entry becomes one member in enumeration order, with the key passed
            /// through EscapeString and the value through SerializeValue. A null dictionary returns
            /// a fixed StringTable string, and an empty one yields {}.
            /// </summary>
            private static string BuildJsonObject(IDictionary<string, object> parameters)
            {
                if (parameters == null)
                {
                    return StringTable.GetResourceString(111734);
                }

                var builder = new StringBuilder();
                builder.Append('{');
                bool first = true;

                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    // The comma goes before every member except the first, so no trailing comma is
                    // written.
                    if (!first)
                    {
                        builder.Append(',');
                    }

                    first = false;
                    builder.Append('"');
                    // A null key is written as an empty member name.
                    builder.Append(EscapeString(pair.Key ?? string.Empty));
                    builder.Append('"');
                    // The text between the quoted key and its value is a StringTable entry.
                    builder.Append(StringTable.GetResourceString(111720));
                    builder.Append(SerializeValue(pair.Value));
                }

                builder.Append('}');
                return builder.ToString();
            }
        }
    }
}
