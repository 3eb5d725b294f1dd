/*
 * Turns an arbitrary object into JSON text through a first-match chain of type checks: null,
 * string, bool, the listed numeric types, DateTime, types accepted by TypeChecks.zry, byte arrays,
 * int arrays, dictionaries, other sequences, and then public readable properties through
 * reflection, with a quoted ToString fallback. The three private static methods follow the same
 * chain but read their literal pieces (null text, quote, true/false, date format, key separator)
 * from different StringResources ids, and they do not all include the same branches. None of them
 * keeps state or calls another directly. Nested values such as dictionary values, sequence items
 * and property values are handed to ValueSerializer.agga instead of being formatted here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    internal static partial class LicenseRequests
    {
        internal sealed partial class JsonSerializer2 : JsonSerializerBase
        {
            /// <summary>
            /// Converts an object to a JSON string.
            /// </summary>
            /// <param name="value">The object to convert.</param>
            /// <returns>Converted JSON string.</returns>
            private static string SerializeToJson(object value)
            {
                // Null is handled first because every later branch casts the value or calls
                // value.GetType(). It returns the resource string with id 64438 without reaching
                // any helper.
                if (value == null)
                {
                    return StringResources.GetString(64438);
                }

                // Strings must be matched before the IEnumerable branch, because string implements
                // IEnumerable and would otherwise be written as a sequence of chars. The text
                // passes through StringEscaper.agfy and is wrapped on both sides by resource
                // 62983, the same wrapper used for dates, byte arrays and the fallback.
                if (value is string)
                {
                    return string.Concat(StringResources.GetString(62983), StringEscaper.agfy((string)value), StringResources.GetString(62983));
                }

                bool flag;
                // A bool becomes one of two fixed resource strings, 61915 for true and 63019 for
                // false, with no culture applied.
                if (value is bool)
                {
                    flag = (bool)value;
                    return flag ? StringResources.GetString(61915) : StringResources.GetString(63019);
                }

                // On a boxed value, "is" matches only the exact type, so only these nine types
                // take this path; sbyte, ushort and char fall through to the later checks. The
                // result of NumberFormatter.aggc is returned without the quote wrapper.
                if ((value is int)
                    || (value is long)
                    || (value is short)
                    || (value is byte)
                    || (value is uint)
                    || (value is ulong)
                    || (value is decimal)
                    || (value is double)
                    || (value is float))
                {
                    return NumberFormatter.aggc(value, CultureProvider.zjw());
                }

                if (value is DateTime)
                {
                    // The DateTime is copied into a local because DateFormatter.zjy takes it by
                    // ref. Resource 61849 is passed as its format argument along with the culture
                    // from CultureProvider.zjw.
                    DateTime date = (DateTime)value;
                    return string.Concat(StringResources.GetString(62983), DateFormatter.zjy(ref date, StringResources.GetString(61849), CultureProvider.zjw()), StringResources.GetString(62983));
                }

                // Types accepted by TypeChecks.zry go through ByteConverter.agge and then
                // ObjectFormatter.aggg, and the result is returned unwrapped.
                if (TypeChecks.zry(value.GetType()))
                {
                    return ObjectFormatter.aggg(ByteConverter.agge(value), CultureProvider.zjw());
                }

                byte[] bytes;
                // byte[] is tested before the IEnumerable branch, which would otherwise write each
                // byte as its own element. Here the whole array goes to Base64Encoder.vzu and
                // comes back as one quoted string.
                if ((bytes = (value as byte[])) != null)
                {
                    return string.Concat(StringResources.GetString(62983), Base64Encoder.vzu(bytes), StringResources.GetString(62983));
                }

                int[] numbers;
                if ((numbers = (value as int[])) != null)
                {
                    // An empty int array returns resource 59382 directly and never creates a
                    // builder.
                    if (numbers.Length == 0)
                    {
                        return StringResources.GetString(59382);
                    }

                    // For {3, 7} the builder receives '[', then what IntAppender.aggi appends for
                    // 3, then ',', then what it appends for 7, and finally ']'.
                    StringBuilder builder = new StringBuilder();
                    builder.Append('[');
                    for (int index = 0; index < numbers.Length; index++)
                    {
                        if (index > 0)
                        {
                            builder.Append(',');
                        }

                        // IntAppender.aggi writes straight into the shared builder, so no separate
                        // string is built for each element.
                        IntAppender.aggi(builder, numbers[index]);
                    }

                    builder.Append(']');
                    return builder.ToString();
                }

                // A Dictionary<string, object> also implements the non-generic IDictionary, so
                // this check must come first. The order decides that such a dictionary goes whole
                // to DictionarySerializer.aggk instead of the entry loop below.
                if ((value is IDictionary<string, object>))
                {
                    return DictionarySerializer.aggk((IDictionary<string, object>)value);
                }

                IDictionary dictionary;
                // IDictionary extends IEnumerable, so dictionaries must be caught before the
                // sequence branch. Otherwise their entries would come out as an array of
                // DictionaryEntry values.
                if ((dictionary = (value as IDictionary)) != null)
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Append('{');
                    // The first flag places a comma only between entries. An empty dictionary
                    // therefore produces '{' followed directly by '}'.
                    bool first = true;
                    IDictionaryEnumerator enumerator = dictionary.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                            if (!first)
                            {
                                builder.Append(',');
                            }

                            first = false;
                            // The key is read through EntryKeyExtractor.agei and
                            // EntryKeyReader.agek, escaped, wrapped in literal double quotes, and
                            // followed by the separator resource 59281.
                            builder.Append('"').Append(StringEscaper.agfy(EntryKeyReader.agek(EntryKeyExtractor.agei(ref entry)))).Append(StringResources.GetString(59281));
                            // The value is not formatted here. ValueSerializer.agga produces its
                            // text, so how nested values come out depends on that helper.
                            builder.Append(ValueSerializer.agga(EntryValueReader.aela(ref entry)));
                        }
                    }
                    finally
                    {
                        // The non-generic enumerator interfaces do not include IDisposable, so the
                        // runtime object is tested. As in foreach, the finally block disposes it
                        // even when ValueSerializer.agga throws partway through.
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    builder.Append('}');
                    return builder.ToString();
                }

                IEnumerable sequence;
                // Any remaining sequence, such as a list, is written as an array in enumeration
                // order, with each item passed to ValueSerializer.agga. An empty sequence yields
                // '[' followed directly by ']'.
                if ((sequence = (value as IEnumerable)) != null && (!(value is string)))
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Append('[');
                    bool first = true;
                    IEnumerator enumerator = sequence.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            object item = enumerator.Current;
                            if (!first)
                            {
                                builder.Append(',');
                            }

                            first = false;
                            builder.Append(ValueSerializer.agga(item));
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    builder.Append(']');
                    return builder.ToString();
                }

                Type type;
                type = value.GetType();
                // Property-based output requires all three checks: TypePredicates.agfq must accept
                // the type, ArrayTypeChecks.agfm must reject it, and TypeAssignability.agfo must
                // accept it against string. If any check fails, the value drops to the quoted
                // ToString fallback at the end.
                if (TypePredicates.agfq(type))
                {
                    if (!ArrayTypeChecks.agfm(type))
                    {
                        if (TypeAssignability.agfo(type, typeof(string)))
                        {
                            // Only public instance properties are considered, so static or
                            // non-public state is never written. A type with none of these also
                            // ends in the ToString fallback.
                            PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                            if (properties.Length != 0)
                            {
                                StringBuilder builder = new StringBuilder();
                                builder.Append('{');
                                PropertyInfo property = null;
                                bool first = true;
                                for (int index = 0; index < properties.Length; index++)
                                {
                                    property = properties[index];
                                    // A property is left out if it has no getter, if
                                    // PropertyNameFilter.aggo accepts its name from
                                    // PropertyNameReader.aggm, or if it carries
                                    // XmlIgnoreAttribute. The attribute lookup also searches
                                    // inherited declarations.
                                    if (!property.CanRead)
                                    {
                                        continue;
                                    }

                                    if (PropertyNameFilter.aggo(PropertyNameReader.aggm(property)))
                                    {
                                        continue;
                                    }

                                    if (property.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length != 0)
                                    {
                                        continue;
                                    }

                                    object propertyValue;
                                    // GetValue throws for indexers (a parameter count mismatch)
                                    // and when a getter throws. The bare catch skips such a
                                    // property before anything is appended, so no stray comma is
                                    // left behind.
                                    try
                                    {
                                        propertyValue = property.GetValue(value);
                                    }
                                    catch
                                    {
                                        continue;
                                    }

                                    // The first flag changes only after a property is actually
                                    // written. If every property is skipped, the result is '{'
                                    // followed by '}' rather than the fallback.
                                    if (!first)
                                    {
                                        builder.Append(',');
                                    }

                                    first = false;
                                    // Property names are written like dictionary keys: escaped,
                                    // wrapped in literal double quotes, and followed by separator
                                    // resource 59281.
                                    builder.Append('"').Append(StringEscaper.agfy(property.Name)).Append(StringResources.GetString(59281));
                                    builder.Append(ValueSerializer.agga(propertyValue));
                                }

                                builder.Append('}');
                                return builder.ToString();
                            }
                        }
                    }
                }

                // This is reached by any value not matched above, including types rejected by the
                // reflection checks. Its ToString result is escaped and wrapped in quote resource
                // 62983.
                return string.Concat(StringResources.GetString(62983), StringEscaper.agfy(value.ToString()), StringResources.GetString(62983));
            }

            /// <summary>
            /// Converts an object to a JSON string.
            /// </summary>
            /// <param name="value">The object to convert.</param>
            /// <returns>Converted JSON string.</returns>
            private static string SerializeToJsonAlternate(object value)
            {
                // This method follows the same chain as SerializeToJson, but with null text from
                // resource 57979, the quote wrapper from 57974, true/false from 73540/73034, the
                // date format from 70828, and the key separator from 70750.
                if (value == null)
                {
                    return StringResources.GetString(57979);
                }

                // This is matched ahead of the sequence branch for the same reason: a string would
                // otherwise be enumerated char by char.
                if (value is string)
                {
                    return string.Concat(StringResources.GetString(57974), StringEscaper.agfy((string)value), StringResources.GetString(57974));
                }

                bool flag;
                if (value is bool)
                {
                    flag = (bool)value;
                    return flag ? StringResources.GetString(73540) : StringResources.GetString(73034);
                }

                // Only the exact boxed types listed here match. Other integral types continue to
                // the later checks.
                if ((value is int)
                    || (value is long)
                    || (value is short)
                    || (value is byte)
                    || (value is uint)
                    || (value is ulong)
                    || (value is decimal)
                    || (value is double)
                    || (value is float))
                {
                    return NumberFormatter.aggc(value, CultureProvider.zjw());
                }

                if (value is DateTime)
                {
                    // The local copy exists because DateFormatter.zjy takes the date by ref.
                    DateTime date = (DateTime)value;
                    return string.Concat(StringResources.GetString(57974), DateFormatter.zjy(ref date, StringResources.GetString(70828), CultureProvider.zjw()), StringResources.GetString(57974));
                }

                if (TypeChecks.zry(value.GetType()))
                {
                    return ObjectFormatter.aggg(ByteConverter.agge(value), CultureProvider.zjw());
                }

                byte[] bytes;
                // Byte arrays still come out as one quoted string from Base64Encoder.vzu here,
                // ahead of the sequence branch.
                if ((bytes = (value as byte[])) != null)
                {
                    return string.Concat(StringResources.GetString(57974), Base64Encoder.vzu(bytes), StringResources.GetString(57974));
                }

                // This method has no int[] branch. An int array is not IDictionary, so it reaches
                // the sequence loop, which writes '[', each element through ValueSerializer.agga
                // separated by commas, and then ']'; an empty int array gives '[' followed
                // directly by ']'.
                if ((value is IDictionary<string, object>))
                {
                    return DictionarySerializer.aggk((IDictionary<string, object>)value);
                }

                IDictionary dictionary;
                // Non-generic dictionaries are caught before IEnumerable so that their entries
                // become object members rather than array items.
                if ((dictionary = (value as IDictionary)) != null)
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Append('{');
                    bool first = true;
                    IDictionaryEnumerator enumerator = dictionary.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                            if (!first)
                            {
                                builder.Append(',');
                            }

                            first = false;
                            // Keys follow the same extraction and escaping path as in
                            // SerializeToJson, but end with separator resource 70750.
                            builder.Append('"').Append(StringEscaper.agfy(EntryKeyReader.agek(EntryKeyExtractor.agei(ref entry)))).Append(StringResources.GetString(70750));
                            builder.Append(ValueSerializer.agga(EntryValueReader.aela(ref entry)));
                        }
                    }
                    finally
                    {
                        // The enumerator is disposed in finally whenever its runtime type
                        // implements IDisposable, including when the loop throws.
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    builder.Append('}');
                    return builder.ToString();
                }

                IEnumerable sequence;
                // Remaining sequences become arrays with commas only between items.
                if ((sequence = (value as IEnumerable)) != null && (!(value is string)))
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Append('[');
                    bool first = true;
                    IEnumerator enumerator = sequence.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            object item = enumerator.Current;
                            if (!first)
                            {
                                builder.Append(',');
                            }

                            first = false;
                            builder.Append(ValueSerializer.agga(item));
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    builder.Append(']');
                    return builder.ToString();
                }

                Type type;
                type = value.GetType();
                // The same three type checks gate the property branch. Failing any of them leads
                // to the fallback.
                if (TypePredicates.agfq(type))
                {
                    if (!ArrayTypeChecks.agfm(type))
                    {
                        if (TypeAssignability.agfo(type, typeof(string)))
                        {
                            PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                            if (properties.Length != 0)
                            {
                                StringBuilder builder = new StringBuilder();
                                builder.Append('{');
                                PropertyInfo property = null;
                                bool first = true;
                                for (int index = 0; index < properties.Length; index++)
                                {
                                    property = properties[index];
                                    // Unlike SerializeToJson, this loop applies no name filter and
                                    // no XmlIgnoreAttribute check. Every readable property whose
                                    // getter does not throw is written.
                                    if (!property.CanRead)
                                    {
                                        continue;
                                    }

                                    object propertyValue;
                                    try
                                    {
                                        // Indexers and throwing getters are skipped by the bare
                                        // catch before any comma is appended.
                                        propertyValue = property.GetValue(value);
                                    }
                                    catch
                                    {
                                        continue;
                                    }

                                    if (!first)
                                    {
                                        builder.Append(',');
                                    }

                                    first = false;
                                    // Property names are quoted and escaped, and separator
                                    // resource 70750 follows each name.
                                    builder.Append('"').Append(StringEscaper.agfy(property.Name)).Append(StringResources.GetString(70750));
                                    builder.Append(ValueSerializer.agga(propertyValue));
                                }

                                builder.Append('}');
                                return builder.ToString();
                            }
                        }
                    }
                }

                // As the fallback, ToString output is escaped and wrapped in quote resource 57974.
                return string.Concat(StringResources.GetString(57974), StringEscaper.agfy(value.ToString()), StringResources.GetString(57974));
            }

            /// <summary>
            /// Converts an object to a JSON string.
            /// </summary>
            /// <param name="value">The object to convert.</param>
            /// <returns>Converted JSON string.</returns>
            private static string SerializeToJsonCompact(object value)
            {
                // This method follows the same chain with its own resources: null from 70375,
                // quotes from 69100, true/false from 69092/69102, the date format from 69017, and
                // the key separator from 69001. It has neither a byte[] nor an int[] branch.
                if (value == null)
                {
                    return StringResources.GetString(70375);
                }

                if (value is string)
                {
                    return string.Concat(StringResources.GetString(69100), StringEscaper.agfy((string)value), StringResources.GetString(69100));
                }

                bool flag;
                if (value is bool)
                {
                    flag = (bool)value;
                    // Booleans map to fixed resource strings with no culture involved.
                    return flag ? StringResources.GetString(69092) : StringResources.GetString(69102);
                }

                if ((value is int)
                    || (value is long)
                    || (value is short)
                    || (value is byte)
                    || (value is uint)
                    || (value is ulong)
                    || (value is decimal)
                    || (value is double)
                    || (value is float))
                {
                    // Numbers are returned bare, without the quote wrapper from resource 69100.
                    return NumberFormatter.aggc(value, CultureProvider.zjw());
                }

                if (value is DateTime)
                {
                    DateTime date = (DateTime)value;
                    // The date is copied to a local so it can be passed by ref to
                    // DateFormatter.zjy.
                    return string.Concat(StringResources.GetString(69100), DateFormatter.zjy(ref date, StringResources.GetString(69017), CultureProvider.zjw()), StringResources.GetString(69100));
                }

                if (TypeChecks.zry(value.GetType()))
                {
                    // Values accepted by TypeChecks.zry are converted by ByteConverter.agge and
                    // formatted unquoted.
                    return ObjectFormatter.aggg(ByteConverter.agge(value), CultureProvider.zjw());
                }

                // Because this method has no byte[] branch, a byte array reaches the sequence loop
                // instead of Base64Encoder.vzu. For {1, 2} the output is '[',
                // ValueSerializer.agga's text for 1, ',', its text for 2, and then ']'.
                if ((value is IDictionary<string, object>))
                {
                    return DictionarySerializer.aggk((IDictionary<string, object>)value);
                }

                IDictionary dictionary;
                if ((dictionary = (value as IDictionary)) != null)
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Append('{');
                    bool first = true;
                    IDictionaryEnumerator enumerator = dictionary.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                            if (!first)
                            {
                                builder.Append(',');
                            }

                            first = false;
                            // Dictionary keys use the separator from resource 69001. Values are
                            // left to ValueSerializer.agga.
                            builder.Append('"').Append(StringEscaper.agfy(EntryKeyReader.agek(EntryKeyExtractor.agei(ref entry)))).Append(StringResources.GetString(69001));
                            builder.Append(ValueSerializer.agga(EntryValueReader.aela(ref entry)));
                        }
                    }
                    finally
                    {
                        // Disposal mirrors foreach, so an enumerator that implements IDisposable
                        // is released even on failure.
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    builder.Append('}');
                    return builder.ToString();
                }

                IEnumerable sequence;
                // Both int and byte arrays end up in this branch, along with any other enumerable
                // that is not a dictionary.
                if ((sequence = (value as IEnumerable)) != null && (!(value is string)))
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Append('[');
                    bool first = true;
                    IEnumerator enumerator = sequence.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            object item = enumerator.Current;
                            if (!first)
                            {
                                builder.Append(',');
                            }

                            first = false;
                            builder.Append(ValueSerializer.agga(item));
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    builder.Append(']');
                    return builder.ToString();
                }

                Type type;
                type = value.GetType();
                // Property output still requires all three type checks to pass and at least one
                // public instance property to exist.
                if (TypePredicates.agfq(type))
                {
                    if (!ArrayTypeChecks.agfm(type))
                    {
                        if (TypeAssignability.agfo(type, typeof(string)))
                        {
                            PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                            if (properties.Length != 0)
                            {
                                StringBuilder builder = new StringBuilder();
                                builder.Append('{');
                                PropertyInfo property = null;
                                bool first = true;
                                for (int index = 0; index < properties.Length; index++)
                                {
                                    property = properties[index];
                                    // As in SerializeToJsonAlternate, only unreadable properties
                                    // and getters that throw are skipped. No name or
                                    // XmlIgnoreAttribute filtering is applied.
                                    if (!property.CanRead)
                                    {
                                        continue;
                                    }

                                    object propertyValue;
                                    try
                                    {
                                        propertyValue = property.GetValue(value);
                                    }
                                    catch
                                    {
                                        continue;
                                    }

                                    // If every property is skipped, the result is an empty object,
                                    // '{' followed by '}'.
                                    if (!first)
                                    {
                                        builder.Append(',');
                                    }

                                    first = false;
                                    builder.Append('"').Append(StringEscaper.agfy(property.Name)).Append(StringResources.GetString(69001));
                                    builder.Append(ValueSerializer.agga(propertyValue));
                                }

                                builder.Append('}');
                                return builder.ToString();
                            }
                        }
                    }
                }

                // Unmatched values are written as their escaped ToString text between two copies
                // of resource 69100.
                return string.Concat(StringResources.GetString(69100), StringEscaper.agfy(value.ToString()), StringResources.GetString(69100));
            }
        }
    }
}
