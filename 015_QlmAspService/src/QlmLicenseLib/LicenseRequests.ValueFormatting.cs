/*
 * Turns .NET values into JSON text for JsonValueWriter, using three near-identical private
 * formatters that test the value's runtime type in a fixed order and return at the first match.
 * Scalars become literals, strings and dates become quoted text, dictionaries become objects,
 * other enumerables become arrays, and remaining classes become objects built from their readable
 * public properties by reflection. Nested values in all three are formatted by recursing into
 * FormatValue, and IDictionary<string, object> is handed to SjOb. The variants differ in how they
 * treat a top-level null, byte arrays, int arrays, and properties named Item or marked XmlIgnore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
// ReSharper disable CheckNamespace

namespace QlmLicenseLib
{
    #region JSON Serialization

    internal static partial class LicenseRequests
    {
        #region Conversions

        internal sealed partial class JsonValueWriter : JsonWriterBase
        {
            /// <summary>
            /// Converts a C# object into a JSON string
            /// </summary>
            /// <param name="a">A C# object</param>
            /// <returns>JSON string</returns>
            private static string FormatValue(Object a)
            {
                // A null value yields the JSON literal null, so a null dictionary entry or
                // property produces "key":null.
                if (a == null) return "null";
                // The builder is used only by the array, dictionary and property branches below;
                // the scalar branches return before touching it.
                var sb = new StringBuilder();
                // Check object type
                // ReSharper disable once UsePatternMatching
                var s = a as string;
                // Strings are tested before IEnumerable because a string is also an enumerable of
                // char and would otherwise be written as an array of characters.
                if (s != null)
                    return '\"' + s.EscapeString() + '\"';
                if (a is bool)
                    return (bool)a ? "true" : "false";
                // Invariant culture keeps the decimal separator a dot whatever the machine's
                // settings, so 1.5 is written 1.5 rather than 1,5.
                if (a is int or long or short or byte or uint or ulong or decimal or double or float)
                    return Convert.ToString(a, CultureInfo.InvariantCulture);
                // The "s" format gives yyyy-MM-ddTHH:mm:ss with no fractional seconds and no
                // offset, so the DateTime's Kind is not carried into the output.
                if (a is DateTime)
                    return '\"' + ((DateTime)a).ToString("s", CultureInfo.InvariantCulture) + '\"';
                // Enums are written as their numeric value through Convert.ToInt32, so a member
                // whose value is 2 becomes 2, not its name; byte arrays, checked next, become a
                // quoted base64 string.
                if (a.GetType().IsEnum)
                    return Convert.ToInt32(a).ToString(CultureInfo.InvariantCulture);
                // byte[]
                if (a is byte[])
                    return '\"' + Convert.ToBase64String((byte[])a) + '\"';
                // int[]
                var ar = a as int[];
                if (ar != null)
                {
                    // The empty case must return early because the loop below reads ar[0] before
                    // checking the length; for {3, 4} the loop runs twice and the result is [3,4].
                    if (ar.Length == 0) return "[]";
                    sb.Append('[');
                    var i = 0;
                    while (true)
                    {
                        // A comma goes before every element except the first, so the array never
                        // ends with a trailing comma.
                        if (i > 0) sb.Append(',');
                        sb.Append(ar[i]);
                        ++i;
                        if (i >= ar.Length)
                            break;
                    }
                    sb.Append(']');
                    return sb.ToString();
                }
                // IDictionary<string, object>
                var asd = a as IDictionary<string, object>;
                // A Dictionary<string, object> matches here and is formatted by SjOb; the generic
                // test runs first so such dictionaries never reach the non-generic loop below.
                if (asd != null) return SjOb(asd);
                // IDictionary
                var asid = a as IDictionary;
                // Dictionaries that are not IDictionary<string, object>, such as
                // Dictionary<string, int> or Hashtable, land here; this branch must come before
                // the IEnumerable one, or the entries would be written as an array of
                // DictionaryEntry objects.
                if (asid != null)
                {
                    var first = true;
                    sb.Append('{');
                    foreach (DictionaryEntry entry in asid)
                    {
                        if (!first)
                            sb.Append(',');
                        first = false;
                        // Keys are turned into names with ToString and escaped, so an int key 7
                        // becomes "7", and two distinct keys with the same string form give
                        // repeated names in the object.
                        sb.Append('\"' + entry.Key.ToString().EscapeString() + "\":");
                        sb.Append(FormatValue(entry.Value));
                    }
                    sb.Append('}');
                    return sb.ToString();
                }

                // Any other enumerable, such as a List or an array other than int[] and byte[],
                // becomes a JSON array; each element goes through FormatValue, so a null element
                // is written as null.
                var ase = a as IEnumerable;
                if (ase != null && !(a is string))
                {
                    var first = true;
                    sb.Append('[');
                    foreach (var v in ase)
                    {
                        if (!first)
                        {
                            sb.Append(',');
                        }

                        first = false;
                        sb.Append(FormatValue(v));
                    }
                    sb.Append(']');
                    return sb.ToString();
                }
                // Structs such as Guid or TimeSpan fail the IsClass test and fall through to the
                // quoted ToString form at the end.
                Type type = a.GetType();
                // If it's a custom object, serialize its public properties
                if (type.IsClass && !type.IsPrimitive && type != typeof(string))
                {
                    // Reflection does not promise any property order, so key order in the output
                    // follows whatever GetProperties returns.
                    PropertyInfo[] props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    // A class with no public instance properties also falls through to its quoted
                    // ToString form.
                    if (props.Length > 0)
                    {
                        // A first flag is used rather than i > 0 because skipped properties at the
                        // start would otherwise leave a leading comma.
                        var first = true;
                        sb.Append('{');
                        for (var i = 0; i < props.Length; i++)
                        {
                            // Write-only properties are skipped; the name test below also drops
                            // indexers, which C# names Item by default, along with any ordinary
                            // property that is called Item.
                            if (!props[i].CanRead)
                                continue;
                            //Ignoring any property named Item
                            if (props[i].Name == "Item")
                                continue;
                            //If the property has the XmlIgnore attribute, skip it.
                            if (props[i].GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length != 0)
                                continue;
                            // GetValue with no index arguments throws for indexers and passes on
                            // exceptions raised inside getters; the catch drops just that property
                            // instead of failing the whole object.
                            object value;
                            try
                            {
                                value = props[i].GetValue(a);
                            }
                            catch
                            {
                                continue;
                            }
                            if (!first)
                                sb.Append(',');
                            first = false;
                            sb.Append('\"' + props[i].Name.EscapeString() + "\":");
                            // Property values recurse through FormatValue, so a nested object is
                            // written as a nested JSON object and a null property as null.
                            sb.Append(FormatValue(value));
                        }
                        sb.Append('}');
                        return sb.ToString();
                    }
                }
                // Else write its string form
                return '\"' + a.ToString().EscapeString() + '\"';
            }

            /// <summary>
            /// Converts a C# object into a JSON string
            /// </summary>
            /// <param name="a">A C# object</param>
            /// <returns>JSON string</returns>
            private static string FormatValueAlt(Object a)
            {
                // Unlike FormatValue, a null at the top level gives an empty string, not null;
                // nested nulls still come out as null because inner values are formatted by
                // FormatValue.
                if (a is null) return string.Empty;
                var sb = new StringBuilder();
                // ReSharper disable once UsePatternMatching
                var s = a as string;
                if (s != null)
                    return '\"' + s.EscapeString() + '\"';
                if (a is bool)
                    return (bool)a ? "true" : "false";
                if (a is int or long or short or byte or uint or ulong or decimal or double or float)
                    return Convert.ToString(a, CultureInfo.InvariantCulture);
                if (a is DateTime)
                    return '\"' + ((DateTime)a).ToString("s", CultureInfo.InvariantCulture) + '\"';
                // For a non-null object, a is Enum selects the same values as GetType().IsEnum in
                // the other two methods.
                if (a is Enum)
                    return Convert.ToInt32(a).ToString(CultureInfo.InvariantCulture);
                // byte[]
                if (a is byte[])
                    return '\"' + Convert.ToBase64String((byte[])a) + '\"';
                // IDictionary<string, object>
                var asd = a as IDictionary<string, object>;
                if (asd != null) return SjOb(asd);
                // IDictionary
                var asid = a as IDictionary;
                if (asid != null)
                {
                    var first = true;
                    sb.Append('{');
                    foreach (DictionaryEntry entry in asid)
                    {
                        if (!first)
                            sb.Append(',');
                        first = false;
                        sb.Append('\"' + entry.Key.ToString().EscapeString() + "\":");
                        // Entry values recurse into FormatValue, not into this method, so
                        // FormatValue's null and property rules apply from the second level down.
                        sb.Append(FormatValue(entry.Value));
                    }
                    sb.Append('}');
                    return sb.ToString();
                }

                // With no int[] branch here, an int array falls into this branch and yields the
                // same text, such as [3,4], as FormatValue's dedicated loop.
                var ase = a as IEnumerable;
                if (ase != null && !(a is string))
                {
                    var first = true;
                    sb.Append('[');
                    foreach (var v in ase)
                    {
                        if (!first)
                        {
                            sb.Append(',');
                        }

                        first = false;
                        sb.Append(FormatValue(v));
                    }
                    sb.Append(']');
                    return sb.ToString();
                }
                Type type = a.GetType();
                // If it's a custom object, serialize its public properties
                if (type.IsClass && !type.IsPrimitive && type != typeof(string))
                {
                    PropertyInfo[] props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    if (props.Length > 0)
                    {
                        var first = true;
                        sb.Append('{');
                        for (var i = 0; i < props.Length; i++)
                        {
                            // There is no Item or XmlIgnore filter at this level, so an XmlIgnore
                            // property of the top object is written; properties of nested objects
                            // go through FormatValue and are filtered there. Indexers are still
                            // left out because GetValue throws and the catch skips them.
                            if (!props[i].CanRead)
                                continue;
                            object value;
                            try
                            {
                                value = props[i].GetValue(a);
                            }
                            catch
                            {
                                continue;
                            }
                            if (!first)
                                sb.Append(',');
                            first = false;
                            sb.Append('\"' + props[i].Name.EscapeString() + "\":");
                            sb.Append(FormatValue(value));
                        }
                        sb.Append('}');
                        return sb.ToString();
                    }
                }
                // Else write its string form
                return '\"' + a.ToString().EscapeString() + '\"';
            }

            /// <summary>
            /// Converts a C# object into a JSON string
            /// </summary>
            /// <param name="a">A C# object</param>
            /// <returns>JSON string</returns>
            private static string FormatValueOther(Object a)
            {
                // A top-level null gives an empty string here as in FormatValueAlt.
                if (a == null) return string.Empty;
                var sb = new StringBuilder();
                // Check object type
                // ReSharper disable once UsePatternMatching
                var s = a as string;
                if (s != null)
                    return '\"' + s.EscapeString() + '\"';
                if (a is bool)
                    return (bool)a ? "true" : "false";
                if (a is int or long or short or byte or uint or ulong or decimal or double or float)
                    return Convert.ToString(a, CultureInfo.InvariantCulture);
                if (a is DateTime)
                    return '\"' + ((DateTime)a).ToString("s", CultureInfo.InvariantCulture) + '\"';
                // No byte[] branch follows, so a top-level byte array reaches the IEnumerable
                // branch and is written as a number array such as [1,2,3] rather than base64; byte
                // arrays nested inside it go through FormatValue and stay base64.
                if (a.GetType().IsEnum)
                    return Convert.ToInt32(a).ToString(CultureInfo.InvariantCulture);
                // IDictionary<string, object>
                var asd = a as IDictionary<string, object>;
                if (asd != null) return SjOb(asd);
                // IDictionary
                var asid = a as IDictionary;
                if (asid != null)
                {
                    var first = true;
                    sb.Append('{');
                    foreach (DictionaryEntry entry in asid)
                    {
                        if (!first)
                            sb.Append(',');
                        first = false;
                        sb.Append('\"' + entry.Key.ToString().EscapeString() + "\":");
                        // Entry values recurse into FormatValue, so nested values get the null
                        // literal and base64 handling that this method lacks.
                        sb.Append(FormatValue(entry.Value));
                    }
                    sb.Append('}');
                    return sb.ToString();
                }

                var ase = a as IEnumerable;
                if (ase != null && !(a is string))
                {
                    var first = true;
                    sb.Append('[');
                    foreach (var v in ase)
                    {
                        if (!first)
                        {
                            sb.Append(',');
                        }

                        first = false;
                        // Elements are formatted by FormatValue, so an element that is itself a
                        // byte array becomes a base64 string.
                        sb.Append(FormatValue(v));
                    }
                    sb.Append(']');
                    return sb.ToString();
                }
                Type type = a.GetType();
                // If it's a custom object, serialize its public properties
                if (type.IsClass && !type.IsPrimitive && type != typeof(string))
                {
                    PropertyInfo[] props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    if (props.Length > 0)
                    {
                        var first = true;
                        sb.Append('{');
                        for (var i = 0; i < props.Length; i++)
                        {
                            // As in FormatValueAlt, only unreadable properties and those whose
                            // getters throw are skipped; XmlIgnore and the name Item are not
                            // checked here.
                            if (!props[i].CanRead)
                                continue;
                            object value;
                            try
                            {
                                value = props[i].GetValue(a);
                            }
                            catch
                            {
                                continue;
                            }
                            if (!first)
                                sb.Append(',');
                            first = false;
                            sb.Append('\"' + props[i].Name.EscapeString() + "\":");
                            // Each property value is written by FormatValue, so its nested
                            // properties are filtered by FormatValue's Item and XmlIgnore rules.
                            sb.Append(FormatValue(value));
                        }
                        sb.Append('}');
                        return sb.ToString();
                    }
                }
                // Else write its string form
                return '\"' + a.ToString().EscapeString() + '\"';
            }
        }
        #endregion
    }
    #endregion
}
