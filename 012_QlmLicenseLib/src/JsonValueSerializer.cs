/*
 * Turns a parameter dictionary into one of two text forms: a URL query string or JSON object text.
 * NormalizeParameters renames keys through a fixed case-insensitive alias table and stores null
 * for one particular key when its value is null or an empty int array. ToQueryString writes
 * key=value pairs joined by '&' and repeats the key for each int array element. ToJsonObject
 * writes each escaped key and hands the value to FormatValue, which recurses through dictionaries,
 * collections and public properties. Every method is static and builds its output in a local
 * StringBuilder, so no state is shared between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml.Serialization;

internal static partial class LicenseRequests
{
    internal sealed partial class JsonValueSerializer : LicenseRequestBase
    {
        /// <summary>
        /// Entries with a null value are dropped, and no key is written for them. For example,
        /// {"ids": new[]{3,5}} becomes "ids=3&amp;ids=5".
        /// </summary>
        private static string ToQueryString(IDictionary<string, object> a)
        {
            if (a == null || a.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            // Null entries are skipped, so this flag decides where '&' goes, not the loop
            // position: '&' only goes between written pairs, never at the start.
            bool first = true;
            foreach (KeyValuePair<string, object> kvp in a)
            {
                if (kvp.Value == null)
                {
                    continue;
                }

                // This check must come before the IEnumerable branch, because int[] is also
                // IEnumerable and would otherwise be joined into a single value.
                if (kvp.Value is int[] arr)
                {
                    if (arr.Length == 0)
                    {
                        // An empty array still writes its key with no value, as "ids=".
                        if (!first)
                        {
                            builder.Append('&');
                        }
                        first = false;
                        // A null key is written as an empty name.
                        builder.Append(Uri.EscapeDataString(kvp.Key ?? string.Empty));
                        builder.Append('=');
                    }
                    else
                    {
                        for (int i = 0; i < arr.Length; i++)
                        {
                            int item = arr[i];
                            if (!first)
                            {
                                builder.Append('&');
                            }
                            first = false;
                            builder.Append(Uri.EscapeDataString(kvp.Key ?? string.Empty));
                            builder.Append('=');
                            // The element is appended unescaped. Only the key goes through
                            // EscapeDataString.
                            builder.Append(item.ToString());
                        }
                    }
                    continue;
                }

                if (!first)
                {
                    builder.Append('&');
                }
                first = false;
                builder.Append(Uri.EscapeDataString(kvp.Key ?? string.Empty));
                builder.Append('=');

                if (kvp.Value is string text)
                {
                    builder.Append(Uri.EscapeDataString(text));
                }
                else if (kvp.Value is DateTime date)
                {
                    // The invariant culture with the resolved format keeps the date text the same
                    // on every machine. The text is escaped like any other value.
                    builder.Append(Uri.EscapeDataString(date.ToString(StringTable.Resolve(22427), CultureInfo.InvariantCulture)));
                }
                else if (kvp.Value is bool flag)
                {
                    // Booleans are written from the string table without escaping.
                    builder.Append(flag ? StringTable.Resolve(22474) : StringTable.Resolve(22511));
                }
                else if (kvp.Value is IEnumerable collection)
                {
                    // Each item goes through ToString, and null items become empty strings. The
                    // items are joined with the resolved separator and escaped as one value, so
                    // {1,null,2} produces three parts with an empty middle. An empty collection
                    // leaves "key=" with no value.
                    List<string> items = new List<string>();
                    foreach (object x in collection)
                    {
                        items.Add(x?.ToString() ?? string.Empty);
                    }
                    if (items.Count > 0)
                    {
                        builder.Append(Uri.EscapeDataString(string.Join(StringTable.Resolve(22027), items)));
                    }
                }
                else
                {
                    // Numbers and other values use the invariant culture. Enums come out as their
                    // names here, while FormatValue writes their numeric value.
                    builder.Append(Uri.EscapeDataString(Convert.ToString(kvp.Value, CultureInfo.InvariantCulture)));
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// A null or empty input is returned as the same instance, not a copy. In every other case
        /// a new case-insensitive dictionary is built.
        /// </summary>
        private static IDictionary<string, object> NormalizeParameters(IDictionary<string, object> a, string b)
        {
            if (a == null || a.Count == 0)
            {
                return a;
            }

            // Keys are matched ignoring case. Keys not in the table keep their original spelling.
            // Two aliases resolve to the same target name.
            Dictionary<string, string> keyMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { StringTable.Resolve(21301), StringTable.Resolve(21280) },
                { StringTable.Resolve(21273), StringTable.Resolve(21280) },
                { StringTable.Resolve(21253), StringTable.Resolve(21367) },
                { StringTable.Resolve(21344), StringTable.Resolve(21340) },
                { StringTable.Resolve(21327), StringTable.Resolve(21316) },
                { StringTable.Resolve(21424), StringTable.Resolve(21422) },
                { StringTable.Resolve(21400), StringTable.Resolve(21397) },
                { StringTable.Resolve(21381), StringTable.Resolve(21483) },
                { StringTable.Resolve(21464), StringTable.Resolve(21456) },
            };

            Dictionary<string, object> result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> kvp in a)
            {
                // When two input keys map to the same target, the one enumerated later wins,
                // because the indexer below overwrites the earlier entry.
                string key = keyMap.TryGetValue(kvp.Key, out string mapped) ? mapped : kvp.Key;
                // The special key is tested against the original key, not the mapped one. A null
                // value or an empty int[] becomes null. Any other value, including a non-int[]
                // object, is kept as it is.
                if (string.Equals(kvp.Key, StringTable.Resolve(21106), StringComparison.OrdinalIgnoreCase))
                {
                    bool empty;
                    if (kvp.Value != null)
                    {
                        int[] values = kvp.Value as int[];
                        empty = values != null && values.Length == 0;
                    }
                    else
                    {
                        empty = true;
                    }
                    if (empty)
                    {
                        // Storing null means ToQueryString later skips this entry entirely, and
                        // FormatValue writes its null literal for it.
                        result[key] = null;
                        continue;
                    }
                }
                result[key] = kvp.Value;
            }
            return result;
        }

        /// <summary>
        /// A null dictionary yields a resolved literal, and an empty one yields "{}".
        /// JavaScriptStringEncode does not add surrounding quote marks, so the delimiters are
        /// appended explicitly around each key. FormatValue also calls this for nested string-keyed
        /// dictionaries.
        /// </summary>
        private static string ToJsonObject(IDictionary<string, object> a)
        {
            if (a == null)
            {
                return StringTable.Resolve(28022);
            }
            StringBuilder builder = new StringBuilder();
            builder.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, object> kvp in a)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                builder.Append('"');
                builder.Append(HttpUtility.JavaScriptStringEncode(kvp.Key ?? string.Empty));
                builder.Append('"');
                builder.Append(StringTable.Resolve(26669));
                builder.Append(FormatValue(kvp.Value));
            }
            builder.Append('}');
            return builder.ToString();
        }

        /// <summary>
        /// The type checks go from specific to general, and their order matters. string comes
        /// before IEnumerable, since string enumerates chars. byte[] and int[] also precede
        /// IEnumerable. IDictionary&lt;string, object&gt; comes before the non-generic IDictionary.
        /// </summary>
        private static string FormatValue(object a)
        {
            if (a == null)
            {
                return StringTable.Resolve(26709);
            }
            if (a is string text)
            {
                return string.Concat(StringTable.Resolve(26702), HttpUtility.JavaScriptStringEncode(text), StringTable.Resolve(26702));
            }
            if (a is bool flag)
            {
                return flag ? StringTable.Resolve(25678) : StringTable.Resolve(25684);
            }
            if (a is int || a is long || a is short || a is byte || a is uint || a is ulong || a is decimal || a is double || a is float)
            {
                // The invariant culture makes the decimal separator independent of the machine
                // settings.
                return Convert.ToString(a, CultureInfo.InvariantCulture);
            }
            if (a is DateTime date)
            {
                return string.Concat(StringTable.Resolve(26702), date.ToString(StringTable.Resolve(25665), CultureInfo.InvariantCulture), StringTable.Resolve(26702));
            }
            if (a.GetType().IsEnum)
            {
                // An enum is written as its underlying integer. A ulong-based enum value above
                // long.MaxValue makes Convert.ToInt64 throw an OverflowException.
                return Convert.ToString(Convert.ToInt64(a), CultureInfo.InvariantCulture);
            }
            if (a is byte[] bytes)
            {
                // Bytes become one Base64 string between the resolved delimiters, instead of a
                // list of numbers.
                return string.Concat(StringTable.Resolve(26702), Convert.ToBase64String(bytes), StringTable.Resolve(26702));
            }
            if (a is int[] numbers)
            {
                // An empty array returns a fixed resolved literal rather than going through the
                // builder.
                if (numbers.Length == 0)
                {
                    return StringTable.Resolve(25754);
                }
                StringBuilder arrayBuilder = new StringBuilder();
                arrayBuilder.Append('[');
                for (int i = 0; i < numbers.Length; i++)
                {
                    if (i > 0)
                    {
                        arrayBuilder.Append(',');
                    }
                    arrayBuilder.Append(numbers[i]);
                }
                arrayBuilder.Append(']');
                return arrayBuilder.ToString();
            }
            if (a is IDictionary<string, object> genericDictionary)
            {
                return ToJsonObject(genericDictionary);
            }
            // Keys are converted with Convert.ToString and then escaped. Values recurse through
            // FormatValue, so nesting has no fixed depth.
            if (a is IDictionary dictionary)
            {
                StringBuilder dictionaryBuilder = new StringBuilder();
                dictionaryBuilder.Append('{');
                bool firstEntry = true;
                foreach (DictionaryEntry entry in dictionary)
                {
                    if (!firstEntry)
                    {
                        dictionaryBuilder.Append(',');
                    }
                    firstEntry = false;
                    dictionaryBuilder.Append('"').Append(HttpUtility.JavaScriptStringEncode(Convert.ToString(entry.Key))).Append(StringTable.Resolve(25822));
                    dictionaryBuilder.Append(FormatValue(entry.Value));
                }
                dictionaryBuilder.Append('}');
                return dictionaryBuilder.ToString();
            }
            // Every other enumerable, such as a List<object> or an array of another element type,
            // becomes a JSON array. Each item is formatted recursively, so a null item becomes the
            // null literal.
            if (a is IEnumerable collection)
            {
                StringBuilder listBuilder = new StringBuilder();
                listBuilder.Append('[');
                bool firstItem = true;
                foreach (object item in collection)
                {
                    if (!firstItem)
                    {
                        listBuilder.Append(',');
                    }
                    firstItem = false;
                    listBuilder.Append(FormatValue(item));
                }
                listBuilder.Append(']');
                return listBuilder.ToString();
            }

            Type type = a.GetType();
            // The reflection fallback writes public instance properties that are readable, not
            // indexers, and not marked XmlIgnore. They appear in the order GetProperties returns
            // them, which .NET does not guarantee to be stable.
            if (type.IsClass && !type.IsArray && type != typeof(string))
            {
                PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                // A class with no public properties falls through to the ToString branch. If every
                // property is skipped, the result is "{}".
                if (properties.Length != 0)
                {
                    StringBuilder objectBuilder = new StringBuilder();
                    objectBuilder.Append('{');
                    bool firstProperty = true;
                    for (int i = 0; i < properties.Length; i++)
                    {
                        PropertyInfo property = properties[i];
                        if (!property.CanRead)
                        {
                            continue;
                        }
                        if (property.GetIndexParameters().Any())
                        {
                            continue;
                        }
                        if (property.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length != 0)
                        {
                            continue;
                        }
                        object propertyValue;
                        try
                        {
                            propertyValue = property.GetValue(a);
                        }
                        catch
                        {
                            // A getter that throws is skipped quietly, and the rest of the object
                            // is still written.
                            continue;
                        }
                        if (!firstProperty)
                        {
                            objectBuilder.Append(',');
                        }
                        firstProperty = false;
                        objectBuilder.Append('"').Append(HttpUtility.JavaScriptStringEncode(property.Name)).Append(StringTable.Resolve(25822));
                        objectBuilder.Append(FormatValue(propertyValue));
                    }
                    objectBuilder.Append('}');
                    return objectBuilder.ToString();
                }
            }
            // This is the last resort for value types not handled above, such as Guid or TimeSpan,
            // and for classes with no public properties. It writes their escaped ToString text
            // between the resolved delimiters.
            return string.Concat(StringTable.Resolve(26702), HttpUtility.JavaScriptStringEncode(a.ToString()), StringTable.Resolve(26702));
        }
    }
}
