/*
 * Turns an arbitrary .NET value into JSON text by testing its runtime type in a fixed order and
 * emitting the first form that matches: literals, invariant-culture numbers, quoted timestamps,
 * enum numbers, Base64 bytes, objects for dictionaries, arrays for other sequences and reflected
 * public properties for classes, with a quoted ToString result as the last resort. The three
 * static methods keep no state and share that order but differ at the top level:
 * SerializeValueLegacy has no int[] case and no indexer or XmlIgnore filter, and
 * SerializeValueAlternate also drops the byte[] case. Every nested element, entry value or
 * property value goes through SerializeValue, so only the outermost value sees those differences.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QlmLicenseLib;

internal static partial class FormEncoding
{
    internal sealed partial class FormEncoder : SoapClientBase
    {
        /// <summary>
        /// Main serializer; the order of the type tests matters, because later branches such as
        /// IEnumerable and the reflection branch would also accept values caught earlier.
        /// </summary>
        private static string SerializeValue(object value)
        {
            // Null yields the bare JSON literal, so a null nested value becomes null rather than
            // being dropped.
            if (value == null)
            {
                return "null";
            }

            // String must be tested before IEnumerable, since a string also enumerates its chars
            // and would otherwise come out as an array.
            if (value is string)
            {
                return "\"" + EscapeString((string)value) + "\"";
            }

            if (value is bool)
            {
                if ((bool)value) return "true";
                return "false";
            }

            // Only these nine numeric types are written bare; sbyte, ushort and char match no
            // branch and fall through to the quoted fallback, so a ushort 5 is written as "5" with
            // quotes.
            if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value
                is decimal || value is double || value is float)
            {
                // Invariant culture keeps '.' as the decimal separator, so 1.5 is written as 1.5
                // whatever the thread culture is.
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            // Written with second precision and no offset or zone suffix, so fractional seconds
            // and the DateTime Kind are not kept in the text.
            if (value is DateTime)
            {
                var d = (DateTime)value;
                return "\"" + d.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss",
                           System.Globalization.CultureInfo.InvariantCulture) + "\"";
            }

            // Enums are written as their numeric value, not their name, so a member with value 3
            // is written as 3.
            if (value is Enum)
            {
                return Convert.ToString(Convert.ToInt64(value), System.Globalization.CultureInfo.InvariantCulture);
            }

            // Byte arrays become one Base64 string rather than a JSON array of numbers.
            if (value is byte[])
            {
                var b = (byte[])value;
                return "\"" + Convert.ToBase64String(b) + "\"";
            }

            // Written element by element with a comma before every element but the first, so
            // {1,2,3} gives [1,2,3].
            if (value is int[])
            {
                var o = (int[])value;
                if (o.Length == 0)
                    return "[]";
                var b = new System.Text.StringBuilder();
                b.Append('[');
                for (var i = 0; i < o.Length; ++i)
                {
                    if (i > 0) b.Append(',');
                    b.Append(o[i]);
                }

                b.Append(']');
                return b.ToString();
            }

            // Tested before the non-generic IDictionary branch, which such a dictionary may also
            // match.
            if (value is IDictionary<string, object>)
            {
                var o = (IDictionary<string, object>)value;
                return BuildJsonObject(o);
            }

            // Dictionaries are also IEnumerable, so this branch must come before the sequence
            // branch or the entries would be written as an array; a Dictionary<string,int> lands
            // here because it is not an IDictionary<string,object>.
            if (value is System.Collections.IDictionary)
            {
                var o = (System.Collections.IDictionary)value;
                var b = new System.Text.StringBuilder();
                b.Append('{');
                var delimiter = false;
                foreach (System.Collections.DictionaryEntry e in o)
                {
                    if (delimiter) b.Append(',');
                    delimiter = true;
                    // Keys of any type are turned into strings and quoted, so an int key 7 becomes
                    // "7".
                    b.Append('"').Append(EscapeString(Convert.ToString(e.Key))).Append(
                        "\":");
                    b.Append(SerializeValue(e.Value));
                }

                b.Append('}');
                return b.ToString();
            }

            // Any other sequence, including List<T> and arrays not handled above, becomes a JSON
            // array; an empty sequence gives [].
            if (value is System.Collections.IEnumerable)
            {
                var o = (System.Collections.IEnumerable)value;
                var b = new System.Text.StringBuilder();
                b.Append('[');
                var delimiter = false;
                foreach (var e in o)
                {
                    if (delimiter) b.Append(',');
                    delimiter = true;
                    b.Append(SerializeValue(e));
                }

                b.Append(']');
                return b.ToString();
            }

            // Reached only by values that matched nothing above, such as user classes, structs and
            // Guid; structs fail IsClass and go to the quoted fallback.
            var vType = value.GetType();
            if (vType.IsClass && !vType.IsArray)
            {
                if (vType != typeof(string))
                {
                    // Properties are written in the order reflection returns them; the code does
                    // not sort them.
                    var props = vType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    // A class with no public instance properties skips this block and is written
                    // as its quoted ToString result instead of {}.
                    if (props.Length > 0)
                    {
                        var b = new StringBuilder();
                        b.Append('{');
                        var delimiter = false;
                        foreach (var p in props)
                        {
                            if (!p.CanRead) continue;
                            // Indexers cannot be read without arguments, so they are skipped here.
                            if (p.GetIndexParameters().Length > 0) continue;
                            // Properties marked XmlIgnore, directly or through inheritance, are
                            // left out of the JSON as well.
                            if (p.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), true).Length > 0) continue;
                            object o;
                            // A getter that throws leaves its property out entirely; the delimiter
                            // flag is untouched, so no stray comma appears and an object whose
                            // every property is skipped gives {}.
                            try
                            {
                                o = p.GetValue(value, null);
                            }
                            catch
                            {
                                continue;
                            }

                            if (delimiter) b.Append(',');
                            delimiter = true;
                            b.Append('"').Append(EscapeString(p.Name)).Append("\":");
                            b.Append(SerializeValue(o));
                        }

                        b.Append('}');
                        return b.ToString();
                    }
                }
            }

            // Last resort: the value's string form is escaped and quoted.
            return "\"" + EscapeString(Convert.ToString(value)) + "\"";
        }

        /// <summary>
        /// Same ladder as SerializeValue minus the int[] case and the indexer and XmlIgnore
        /// filters; nested values still go through SerializeValue and therefore get those filters.
        /// </summary>
        private static string SerializeValueLegacy(object value)
        {
            if (value == null)
            {
                return "null";
            }

            if (value is string)
            {
                return "\"" + EscapeString((string)value) + "\"";
            }

            if (value is bool)
            {
                if ((bool)value) return "true";
                return "false";
            }

            // Same invariant-culture rule as in SerializeValue, and the same nine types only.
            if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value
                is decimal || value is double || value is float)
            {
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (value is DateTime)
            {
                var d = (DateTime)value;
                return "\"" + d.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss",
                           System.Globalization.CultureInfo.InvariantCulture) + "\"";
            }

            if (value is Enum)
            {
                return Convert.ToString(Convert.ToInt64(value), System.Globalization.CultureInfo.InvariantCulture);
            }

            if (value is byte[])
            {
                var b = (byte[])value;
                return "\"" + Convert.ToBase64String(b) + "\"";
            }

            if (value is IDictionary<string, object>)
            {
                var o = (IDictionary<string, object>)value;
                return BuildJsonObject(o);
            }

            if (value is System.Collections.IDictionary)
            {
                var o = (System.Collections.IDictionary)value;
                var b = new System.Text.StringBuilder();
                b.Append('{');
                var delimiter = false;
                foreach (System.Collections.DictionaryEntry e in o)
                {
                    if (delimiter) b.Append(',');
                    delimiter = true;
                    b.Append('"').Append(EscapeString(Convert.ToString(e.Key))).Append("\":");
                    b.Append(SerializeValue(e.Value));
                }

                b.Append('}');
                return b.ToString();
            }

            // An int[] at the top level lands here and is written as a JSON array, each element
            // going through SerializeValue.
            if (value is System.Collections.IEnumerable)
            {
                var o = (System.Collections.IEnumerable)value;
                var b = new System.Text.StringBuilder();
                b.Append('[');
                var delimiter = false;
                foreach (var e in o)
                {
                    if (delimiter) b.Append(',');
                    delimiter = true;
                    b.Append(SerializeValue(e));
                }

                b.Append(']');
                return b.ToString();
            }

            var vType = value.GetType();
            if (vType.IsClass && !vType.IsArray)
            {
                if (vType != typeof(string))
                {
                    var props = vType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    if (props.Length > 0)
                    {
                        var b = new StringBuilder();
                        b.Append('{');
                        var delimiter = false;
                        foreach (var p in props)
                        {
                            // Without the indexer check, reading an indexer with a null index
                            // array throws, so the catch below skips it; XmlIgnore properties are
                            // written here.
                            if (!p.CanRead) continue;
                            object o;
                            try
                            {
                                o = p.GetValue(value, null);
                            }
                            catch
                            {
                                continue;
                            }

                            if (delimiter) b.Append(',');
                            delimiter = true;
                            b.Append('"').Append(EscapeString(p.Name)).Append("\":");
                            b.Append(SerializeValue(o));
                        }

                        b.Append('}');
                        return b.ToString();
                    }
                }
            }

            return "\"" + EscapeString(Convert.ToString(value)) + "\"";
        }

        /// <summary>
        /// Like SerializeValueLegacy but with no byte[] case, so a top-level byte array reaches the
        /// IEnumerable branch and is written as an array of numbers, while a nested one still gets
        /// Base64 through SerializeValue.
        /// </summary>
        private static string SerializeValueAlternate(object value)
        {
            if (value == null)
            {
                return "null";
            }

            if (value is string)
            {
                return "\"" + EscapeString((string)value) + "\"";
            }

            if (value is bool)
            {
                if ((bool)value) return "true";
                return "false";
            }

            if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value
                is decimal || value is double || value is float)
            {
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (value is DateTime)
            {
                var d = (DateTime)value;
                return "\"" + d.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss",
                           System.Globalization.CultureInfo.InvariantCulture) + "\"";
            }

            if (value is Enum)
            {
                return Convert.ToString(Convert.ToInt64(value), System.Globalization.CultureInfo.InvariantCulture);
            }

            if (value is IDictionary<string, object>)
            {
                var o = (IDictionary<string, object>)value;
                return BuildJsonObject(o);
            }

            if (value is System.Collections.IDictionary)
            {
                var o = (System.Collections.IDictionary)value;
                var b = new System.Text.StringBuilder();
                b.Append('{');
                var delimiter = false;
                foreach (System.Collections.DictionaryEntry e in o)
                {
                    if (delimiter) b.Append(',');
                    delimiter = true;
                    b.Append('"').Append(EscapeString(Convert.ToString(e.Key))).Append("\":");
                    b.Append(SerializeValue(e.Value));
                }

                b.Append('}');
                return b.ToString();
            }

            // Catches byte[] and int[] alike, since this method has no special case for either.
            if (value is System.Collections.IEnumerable)
            {
                var o = (System.Collections.IEnumerable)value;
                var b = new System.Text.StringBuilder();
                b.Append('[');
                var delimiter = false;
                foreach (var e in o)
                {
                    if (delimiter) b.Append(',');
                    delimiter = true;
                    b.Append(SerializeValue(e));
                }

                b.Append(']');
                return b.ToString();
            }

            var vType = value.GetType();
            if (vType.IsClass && !vType.IsArray)
            {
                if (vType != typeof(string))
                {
                    var props = vType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    if (props.Length > 0)
                    {
                        var b = new StringBuilder();
                        b.Append('{');
                        var delimiter = false;
                        foreach (var p in props)
                        {
                            // As in the legacy variant, indexers and XmlIgnore properties are not
                            // filtered; indexers drop out only through the catch below.
                            if (!p.CanRead) continue;
                            object o;
                            try
                            {
                                o = p.GetValue(value, null);
                            }
                            catch
                            {
                                continue;
                            }

                            if (delimiter) b.Append(',');
                            delimiter = true;
                            b.Append('"').Append(EscapeString(p.Name)).Append("\":");
                            b.Append(SerializeValue(o));
                        }

                        b.Append('}');
                        return b.ToString();
                    }
                }
            }

            // Same quoted ToString fallback as the other two methods.
            return "\"" + EscapeString(Convert.ToString(value)) + "\"";
        }
    }
}
