/*
 * Two encoders turn an arbitrary object into JSON-style text by testing the value against a fixed
 * order of type checks and returning at the first match. Scalars such as null, strings, booleans,
 * numbers, dates, enums and byte arrays are formatted inline. Dictionaries, sequences and objects
 * with public properties are built in a StringBuilder, and their nested values go to
 * SingletonHolder305.Serialize. SerializeObject and SerializeObjectAll use the same order of
 * checks, but SerializeObjectAll has no int[] branch, keeps properties that SerializeObject
 * filters out, and reads its delimiters and date format from different string-table entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

internal static partial class JsonSerialization
{
    internal sealed partial class FormEncoder : ApiRequestBase
    {
        /// <summary>
        /// Encodes one value; the order of the checks below matters, because several input types
        /// match more than one branch.
        /// </summary>
        private static string SerializeObject(object value)
        {
            if (value == null)
            {
                return StringTable.Get(42392);
            }

            // A string must be caught here, ahead of the IEnumerable branch, because string
            // implements IEnumerable<char> and would otherwise be written as a list of characters.
            if (value is string text)
            {
                return StringTable.Get(42408) + SingletonHolder304.Escape(text) + StringTable.Get(42408);
            }

            if (value is bool flag)
            {
                return flag ? StringTable.Get(42400) : StringTable.Get(42410);
            }

            // The invariant culture keeps the decimal separator fixed, so 1.5 becomes 1.5 and not
            // 1,5 under a comma-decimal culture. A boxed enum fails these type tests and reaches
            // the enum branch.
            if (value is int || value is long || value is short || value is byte || value is uint
                || value is ulong || value is decimal || value is double || value is float)
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            if (value is DateTime date)
            {
                return StringTable.Get(42408) + date.ToString(StringTable.Get(42431), CultureInfo.InvariantCulture) + StringTable.Get(42408);
            }

            // An enum is written as its number, so a member whose value is 2 becomes 2. If the
            // underlying value lies outside the Int32 range, Convert.ToInt32 throws
            // OverflowException.
            if (value.GetType().IsEnum)
            {
                return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
            }

            // A byte array is handled before the IEnumerable branch so that it becomes one Base64
            // string, not an array of numbers; the bytes 1, 2, 3 become AQID between the quoting
            // entries.
            if (value is byte[] bytes)
            {
                return StringTable.Get(42408) + Convert.ToBase64String(bytes) + StringTable.Get(42408);
            }

            // The elements of an int[] are appended directly, without a recursive call, so {3,1,4}
            // becomes [3,1,4]. An empty array returns a string-table entry instead.
            if (value is int[] numbers)
            {
                if (numbers.Length == 0)
                {
                    return StringTable.Get(41920);
                }

                StringBuilder numberBuilder = new StringBuilder();
                numberBuilder.Append('[');
                for (int index = 0; index < numbers.Length; index++)
                {
                    if (index > 0)
                    {
                        numberBuilder.Append(',');
                    }
                    numberBuilder.Append(numbers[index]);
                }
                numberBuilder.Append(']');
                return numberBuilder.ToString();
            }

            // The generic dictionary test comes first, so a Dictionary<string, object> goes to
            // SerializeDictionary. Both dictionary tests must come before IEnumerable, because
            // dictionaries also enumerate.
            if (value is IDictionary<string, object> map)
            {
                return SingletonHolder309.SerializeDictionary(map);
            }

            if (value is IDictionary dictionary)
            {
                StringBuilder dictionaryBuilder = new StringBuilder();
                dictionaryBuilder.Append('{');
                bool firstEntry = true;
                // A comma goes before every entry except the first. Each key is turned into text
                // with Convert.ToString, escaped and quoted, then followed by the separator entry
                // and the recursively encoded value.
                foreach (DictionaryEntry entry in dictionary)
                {
                    if (!firstEntry)
                    {
                        dictionaryBuilder.Append(',');
                    }
                    firstEntry = false;
                    dictionaryBuilder.Append('"').Append(SingletonHolder304.Escape(Convert.ToString(entry.Key))).Append(StringTable.Get(41949));
                    dictionaryBuilder.Append(SingletonHolder305.Serialize(entry.Value));
                }
                dictionaryBuilder.Append('}');
                return dictionaryBuilder.ToString();
            }

            // Any other sequence becomes a bracketed list, with each item passed back through
            // SingletonHolder305.Serialize.
            if (value is IEnumerable items && !(value is string))
            {
                StringBuilder listBuilder = new StringBuilder();
                listBuilder.Append('[');
                bool firstItem = true;
                foreach (object item in items)
                {
                    if (!firstItem)
                    {
                        listBuilder.Append(',');
                    }
                    firstItem = false;
                    listBuilder.Append(SingletonHolder305.Serialize(item));
                }
                listBuilder.Append(']');
                return listBuilder.ToString();
            }

            Type type = value.GetType();
            // Property reflection is used only for types that pass IsClassType and fail
            // IsExcludedType.
            if (SingletonHolder300.IsClassType(type) && !SingletonHolder298.IsExcludedType(type) && type != typeof(string))
            {
                PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                // A type with no public instance properties skips this block and falls through to
                // the ToString fallback.
                if (properties.Length != 0)
                {
                    StringBuilder objectBuilder = new StringBuilder();
                    objectBuilder.Append('{');
                    bool firstProperty = true;
                    foreach (PropertyInfo property in properties)
                    {
                        if (!property.CanRead)
                        {
                            continue;
                        }
                        // A property is dropped if SingletonHolder311.IsSkipped rejects its
                        // accessor or if it carries XmlIgnoreAttribute, inherited attributes
                        // included.
                        if (SingletonHolder311.IsSkipped(SingletonHolder310.GetAccessor(property)))
                        {
                            continue;
                        }
                        if (property.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length != 0)
                        {
                            continue;
                        }

                        object propertyValue;
                        // If a getter throws, the property is silently omitted. An indexer also
                        // lands here, because GetValue without index arguments throws.
                        // firstProperty stays unchanged, so no stray comma is written.
                        try
                        {
                            propertyValue = property.GetValue(value);
                        }
                        catch
                        {
                            continue;
                        }

                        if (!firstProperty)
                        {
                            objectBuilder.Append(',');
                        }
                        firstProperty = false;
                        objectBuilder.Append('"').Append(SingletonHolder304.Escape(property.Name)).Append(StringTable.Get(41949));
                        objectBuilder.Append(SingletonHolder305.Serialize(propertyValue));
                    }
                    objectBuilder.Append('}');
                    return objectBuilder.ToString();
                }
            }

            // For anything unmatched, its ToString text is escaped and wrapped in the quoting
            // entry.
            return StringTable.Get(42408) + SingletonHolder304.Escape(value.ToString()) + StringTable.Get(42408);
        }

        /// <summary>
        /// Follows the same order of checks as SerializeObject, but looks up its null, quote,
        /// boolean, date-format and separator texts under its own string-table keys.
        /// </summary>
        private static string SerializeObjectAll(object value)
        {
            if (value == null)
            {
                return StringTable.Get(55334);
            }

            // A string is tested before IEnumerable for the same reason as in SerializeObject.
            if (value is string text)
            {
                return StringTable.Get(55359) + SingletonHolder304.Escape(text) + StringTable.Get(55359);
            }

            if (value is bool flag)
            {
                return flag ? StringTable.Get(55684) : StringTable.Get(55786);
            }

            if (value is int || value is long || value is short || value is byte || value is uint
                || value is ulong || value is decimal || value is double || value is float)
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            if (value is DateTime date)
            {
                return StringTable.Get(55359) + date.ToString(StringTable.Get(54541), CultureInfo.InvariantCulture) + StringTable.Get(55359);
            }

            // An enum is written as its Int32 value, and the same overflow rule applies.
            if (value.GetType().IsEnum)
            {
                return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
            }

            // As in SerializeObject, a byte array becomes a single Base64 string rather than a
            // numeric list.
            if (value is byte[] bytes)
            {
                return StringTable.Get(55359) + Convert.ToBase64String(bytes) + StringTable.Get(55359);
            }

            // An int[] has no branch of its own here, so it falls to the IEnumerable branch, which
            // encodes each element through SingletonHolder305.Serialize, and an empty array yields
            // brackets built by the loop.
            if (value is IDictionary<string, object> map)
            {
                return SingletonHolder309.SerializeDictionary(map);
            }

            if (value is IDictionary dictionary)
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
                    // Keys are written with this method's separator entry, while the values still
                    // pass through the shared SingletonHolder305.Serialize.
                    dictionaryBuilder.Append('"').Append(SingletonHolder304.Escape(Convert.ToString(entry.Key))).Append(StringTable.Get(54543));
                    dictionaryBuilder.Append(SingletonHolder305.Serialize(entry.Value));
                }
                dictionaryBuilder.Append('}');
                return dictionaryBuilder.ToString();
            }

            if (value is IEnumerable items && !(value is string))
            {
                StringBuilder listBuilder = new StringBuilder();
                listBuilder.Append('[');
                bool firstItem = true;
                foreach (object item in items)
                {
                    if (!firstItem)
                    {
                        listBuilder.Append(',');
                    }
                    firstItem = false;
                    listBuilder.Append(SingletonHolder305.Serialize(item));
                }
                listBuilder.Append(']');
                return listBuilder.ToString();
            }

            Type type = value.GetType();
            if (SingletonHolder300.IsClassType(type) && !SingletonHolder298.IsExcludedType(type) && type != typeof(string))
            {
                PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                if (properties.Length != 0)
                {
                    StringBuilder objectBuilder = new StringBuilder();
                    objectBuilder.Append('{');
                    bool firstProperty = true;
                    // Every readable public property is included, with neither the IsSkipped nor
                    // the XmlIgnoreAttribute filter applied.
                    foreach (PropertyInfo property in properties)
                    {
                        if (!property.CanRead)
                        {
                            continue;
                        }

                        object propertyValue;
                        try
                        {
                            // A getter that throws, including an indexer called without arguments,
                            // leaves its property out of the output.
                            propertyValue = property.GetValue(value);
                        }
                        catch
                        {
                            continue;
                        }

                        if (!firstProperty)
                        {
                            objectBuilder.Append(',');
                        }
                        firstProperty = false;
                        objectBuilder.Append('"').Append(SingletonHolder304.Escape(property.Name)).Append(StringTable.Get(54543));
                        objectBuilder.Append(SingletonHolder305.Serialize(propertyValue));
                    }
                    objectBuilder.Append('}');
                    return objectBuilder.ToString();
                }
            }

            // Unmatched values, including class types that have no public properties, end up as
            // their escaped ToString text.
            return StringTable.Get(55359) + SingletonHolder304.Escape(value.ToString()) + StringTable.Get(55359);
        }
    }
}
