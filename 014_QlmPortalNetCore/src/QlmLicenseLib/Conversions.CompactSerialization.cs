/*
 * Turns an arbitrary object into JSON-style text by checking its runtime type and recursing into
 * nested values. The three variants share one shape: null, string, bool, numeric, DateTime and
 * enum values come first, then dictionaries and other enumerables, then the readable properties of
 * a class, and finally a quoted ToString. Every literal piece comes from StringLookup or
 * ValueLookup rather than being written inline: quotes, tokens, the date format, punctuation
 * characters and binding flags. The string keys differ per variant, while the single-character
 * keys are shared by all three. Nested values in every variant go back through SerializeValue2, so
 * the Compact and Fallback rules apply only to the outermost value. Dictionaries typed
 * IDictionary<string, object> are handed to BuildUrlParameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace QlmLicenseLib
{
    internal static partial class Conversions
    {
        internal sealed partial class JsonSerializer2 : ConverterBase
        {
            /// <summary>
            /// The first matching branch returns, so the order of checks matters. Strings, int
            /// arrays and byte arrays must come before the IEnumerable branch, and
            /// IDictionary&lt;string, object&gt; must come before IDictionary.
            /// </summary>
            private static string SerializeValue2(object value)
            {
                // Null is handled first because later code calls value.GetType(), which would
                // throw on null.
                if (value == null)
                    return StringLookup.GetString(193743);

                // Tested before the enumerable branch because string implements IEnumerable<char>
                // and would otherwise be split into characters. The text passes through
                // EscapeJsonString between two copies of the same lookup string.
                if (value is string str)
                    return StringLookup.GetString(194197) +
                           EscapeJsonString(str) +
                           StringLookup.GetString(194197);

                if (value is bool b)
                    return (b ? StringLookup.GetString(194153) :
                                StringLookup.GetString(194203));

                // Only these nine boxed types match; a boxed enum does not match "is int", and
                // char is not listed. InvariantCulture keeps output culture-independent: 1.5 gives
                // 1.5 even where the decimal separator is a comma, and 2.50m gives 2.50, unquoted.
                if (value is int || value is long ||
                    value is short || value is byte ||
                    value is uint || value is ulong ||
                    value is decimal || value is double ||
                    value is float)
                    return Convert.ToString(
                        value,
                        CultureInfo.InvariantCulture);

                // DateTimeOffset is not matched here; as a struct it reaches the quoted ToString
                // at the end.
                if (value is DateTime dt)
                    return StringLookup.GetString(194197) +
                           dt.ToString(
                               StringLookup.GetString(194162),
                               CultureInfo.InvariantCulture) +
                           StringLookup.GetString(194197);

                // Enums are written as their numeric value, not their name. Convert.ToInt32 throws
                // OverflowException for a long-backed member outside the int range, such as
                // 5000000000.
                if (value.GetType().IsEnum)
                    return Convert.ToString(
                        Convert.ToInt32(value),
                        CultureInfo.InvariantCulture);

                // Must precede the enumerable branch, or each byte would be written separately.
                // The bytes 1, 2, 3 become AQID.
                if (value is byte[] bytes)
                    return StringLookup.GetString(194197) +
                           Convert.ToBase64String(bytes) +
                           StringLookup.GetString(194197);

                // Int arrays are written directly with StringBuilder.Append instead of recursing
                // per element.
                if (value is int[] ints)
                {
                    // An empty array returns one lookup string rather than the opener and closer
                    // built below, which is what an empty list produces.
                    if (ints.Length == 0)
                        return StringLookup.GetString(194493);

                    StringBuilder sb =
                        new StringBuilder();

                    // The opener and the closer appended after the loop use the same character
                    // keys as the general enumerable branch.
                    sb.Append((char)ValueLookup.GetInt32(745));

                    for (int i = ValueLookup.GetInt32(0);
                         i < ints.Length;
                         i += ValueLookup.GetInt32(1))
                    {
                        // The index starts at the same lookup value that this condition compares
                        // against, so the test is false only on the first pass. Three elements {4,
                        // 5, 6} therefore get two separators.
                        if (i > ValueLookup.GetInt32(0))
                            sb.Append((char)ValueLookup.GetInt32(47));

                        sb.Append(ints[i]);
                    }

                    sb.Append((char)ValueLookup.GetInt32(678));

                    return sb.ToString();
                }

                // Dictionary<string, object> also implements IDictionary, so this check must stay
                // ahead of the next branch to reach BuildUrlParameters.
                if (value is IDictionary<string, object> genDict)
                    return BuildUrlParameters(genDict);

                if (value is IDictionary dict)
                {
                    StringBuilder sb =
                        new StringBuilder();

                    sb.Append((char)ValueLookup.GetInt32(644));

                    // A separator is appended only while first2 is false; after each entry first2
                    // is reassigned from a different lookup, which controls whether later entries
                    // get one.
                    bool first2 = (byte)ValueLookup.GetInt32(1) != 0;

                    foreach (DictionaryEntry e in dict)
                    {
                        if (!first2)
                            sb.Append((char)ValueLookup.GetInt32(47));

                        first2 = (byte)ValueLookup.GetInt32(0) != 0;

                        sb.Append((char)ValueLookup.GetInt32(502));

                        // Convert.ToString lets non-string keys through as text, so the int key 7
                        // becomes 7 before escaping.
                        sb.Append(EscapeJsonString(Convert.ToString(e.Key)));

                        sb.Append(StringLookup.GetString(194449));

                        // Values recurse, so nested dictionaries, lists and objects are written by
                        // the same rules.
                        sb.Append(SerializeValue2(e.Value));
                    }

                    sb.Append((char)ValueLookup.GetInt32(49));

                    return sb.ToString();
                }

                // Catches lists, sets and arrays other than int[] and byte[]. An empty collection
                // yields just the opener and the closer.
                if (value is IEnumerable enumerable && !(value is string))
                {
                    StringBuilder sb =
                        new StringBuilder();

                    sb.Append((char)ValueLookup.GetInt32(745));

                    bool first2 = (byte)ValueLookup.GetInt32(1) != 0;

                    // Elements follow the collection's own enumeration order, which for a HashSet
                    // is not defined.
                    foreach (object o in enumerable)
                    {
                        if (!first2)
                            sb.Append((char)ValueLookup.GetInt32(47));
                        first2 = (byte)ValueLookup.GetInt32(0) != 0;
                        sb.Append(SerializeValue2(o));
                    }

                    sb.Append((char)ValueLookup.GetInt32(678));

                    return sb.ToString();
                }

                // Reached only by values no earlier branch matched: structs such as Guid or
                // TimeSpan, char, and classes.
                Type t =
                    value.GetType();

                // Only reference types are reflected over; every struct falls through to the
                // quoted ToString.
                if (t.IsClass &&
                    !t.IsPrimitive &&
                    t != typeof(string))
                {
                    // The binding flags come from a lookup. .NET does not guarantee GetProperties
                    // order, so key order in the output may vary.
                    PropertyInfo[] props =
                        t.GetProperties(
                            (BindingFlags)ValueLookup.GetInt32(148));

                    // A class with no matching properties falls through too; a plain object
                    // instance yields its quoted type name.
                    if (props.Length > 0)
                    {
                        StringBuilder sb =
                            new StringBuilder();

                        sb.Append((char)ValueLookup.GetInt32(644));

                        bool first2 = (byte)ValueLookup.GetInt32(1) != 0;

                        for (int i = ValueLookup.GetInt32(0); i < props.Length; i += ValueLookup.GetInt32(1))
                        {
                            PropertyInfo p =
                                props[i];

                            if (!p.CanRead)
                                continue;

                            // Interface-typed properties are left out even when they hold a value.
                            if (p.PropertyType.IsInterface)
                                continue;

                            // Properties marked XmlIgnore are omitted; the inherit flag comes from
                            // a lookup.
                            if (p.GetCustomAttributes(
                                    typeof(System.Xml.Serialization.XmlIgnoreAttribute),
                                    ValueLookup.GetInt32(1) != 0).Length > 0)
                                continue;

                            object pv;

                            // Getter exceptions are swallowed and the property is dropped.
                            // Indexers land here too, because GetValue without index arguments
                            // throws TargetParameterCountException.
                            try
                            {
                                pv = p.GetValue(value);
                            }
                            catch
                            {
                                continue;
                            }

                            // The separator and the flag change only after a value was read, so a
                            // skipped property leaves no stray separator.
                            if (!first2)
                                sb.Append((char)ValueLookup.GetInt32(47));

                            first2 = (byte)ValueLookup.GetInt32(0) != 0;

                            sb.Append((char)ValueLookup.GetInt32(502));

                            sb.Append(EscapeJsonString(p.Name));

                            sb.Append(StringLookup.GetString(194449));

                            // Recursion keeps no visited set and no depth limit, so the object
                            // graph passed in must be acyclic.
                            sb.Append(SerializeValue2(pv));
                        }

                        sb.Append((char)ValueLookup.GetInt32(49));

                        return sb.ToString();
                    }
                }

                // Last resort: a Guid, a char such as 'A', or a DateTimeOffset becomes its escaped
                // ToString text between quote strings.
                return StringLookup.GetString(194197) +
                       EscapeJsonString(value.ToString()) +
                       StringLookup.GetString(194197);
            }

            /// <summary>
            /// Same dispatch as SerializeValue2, with its own lookup keys for null, quotes, bools,
            /// the date format and the key/value separator. It has no int[] branch, and reflected
            /// objects keep interface-typed and XmlIgnore properties. Because nested values go
            /// through SerializeValue2, these differences affect only the top level.
            /// </summary>
            private static string SerializeValueCompact(object value)
            {
                if (value == null)
                    return StringLookup.GetString(192503);

                // The quote string here is this variant's own, while the opener, closer and
                // separator characters are shared with SerializeValue2.
                if (value is string)
                    return StringLookup.GetString(192473) + EscapeJsonString((string)value) + StringLookup.GetString(192473);

                if (value is bool)
                {
                    bool x = (bool)value;
                    return x ? StringLookup.GetString(192328) : StringLookup.GetString(192310);
                }

                if (value is int || value is long || value is short || value is byte ||
                    value is uint || value is ulong || value is decimal || value is double || value is float)
                    return Convert.ToString(value,
                        CultureInfo.InvariantCulture);

                if (value is DateTime)
                {
                    DateTime d = (DateTime)value;
                    // The date format string comes from this variant's own key, so output can
                    // differ from SerializeValue2 for the same DateTime.
                    return StringLookup.GetString(192473) + d.ToString(StringLookup.GetString(192333), CultureInfo.InvariantCulture) + StringLookup.GetString(192473);
                }

                if (value.GetType().IsEnum)
                    return Convert.ToString(
                        Convert.ToInt32(value),
                        CultureInfo.InvariantCulture);

                if (value is byte[])
                    return StringLookup.GetString(192473) + Convert.ToBase64String((byte[])value) + StringLookup.GetString(192473);

                // Kept ahead of the IDictionary branch for the same reason as in SerializeValue2.
                if (value is IDictionary<string, object>)
                    return BuildUrlParameters((IDictionary<string, object>)value);

                if (value is IDictionary dict)
                {
                    StringBuilder sb =
                        new StringBuilder();

                    sb.Append((char)ValueLookup.GetInt32(644));

                    bool first2 = (byte)ValueLookup.GetInt32(1) != 0;

                    foreach (DictionaryEntry e in dict)
                    {
                        if (!first2)
                            sb.Append((char)ValueLookup.GetInt32(47));

                        first2 = (byte)ValueLookup.GetInt32(0) != 0;

                        sb.Append((char)ValueLookup.GetInt32(502));

                        sb.Append(EscapeJsonString(Convert.ToString(e.Key)));

                        // This key/value separator is the variant's own, but the value itself is
                        // written by SerializeValue2.
                        sb.Append(StringLookup.GetString(188592));

                        sb.Append(SerializeValue2(e.Value));
                    }

                    sb.Append((char)ValueLookup.GetInt32(49));

                    return sb.ToString();
                }

                // Int arrays land here, so an empty int array yields the opener and the closer
                // rather than SerializeValue2's special token.
                if (value is IEnumerable enumerable &&
                    !(value is string))
                {
                    StringBuilder sb =
                        new StringBuilder();

                    sb.Append((char)ValueLookup.GetInt32(745));

                    bool first2 = (byte)ValueLookup.GetInt32(1) != 0;

                    foreach (object o in enumerable)
                    {
                        if (!first2)
                            sb.Append((char)ValueLookup.GetInt32(47));

                        first2 = (byte)ValueLookup.GetInt32(0) != 0;

                        // Elements use SerializeValue2, so an int array nested inside a list still
                        // takes that method's int[] path.
                        sb.Append(SerializeValue2(o));
                    }

                    sb.Append((char)ValueLookup.GetInt32(678));

                    return sb.ToString();
                }

                Type t =
                    value.GetType();

                if (t.IsClass &&
                    !t.IsPrimitive &&
                    t != typeof(string))
                {
                    PropertyInfo[] props =
                        t.GetProperties(
                            (BindingFlags)ValueLookup.GetInt32(148));

                    if (props.Length > 0)
                    {
                        StringBuilder sb =
                            new StringBuilder();

                        sb.Append((char)ValueLookup.GetInt32(644));

                        bool first2 = (byte)ValueLookup.GetInt32(1) != 0;

                        for (int i = ValueLookup.GetInt32(0); i < props.Length; i += ValueLookup.GetInt32(1))
                        {
                            PropertyInfo p =
                                props[i];

                            // Unreadable properties are the only ones filtered before reading;
                            // interface-typed and XmlIgnore properties are included.
                            if (!p.CanRead)
                                continue;

                            object pv;

                            // A failing getter or an indexer drops only that property; the flag is
                            // untouched, so no separator is added.
                            try
                            {
                                pv = p.GetValue(value);
                            }
                            catch
                            {
                                continue;
                            }

                            if (!first2)
                                sb.Append((char)ValueLookup.GetInt32(47));

                            first2 = (byte)ValueLookup.GetInt32(0) != 0;

                            sb.Append((char)ValueLookup.GetInt32(502));

                            sb.Append(EscapeJsonString(p.Name));

                            sb.Append(StringLookup.GetString(188592));

                            // The property value goes through SerializeValue2 with its filters,
                            // unlike this top-level object.
                            sb.Append(SerializeValue2(pv));
                        }

                        sb.Append((char)ValueLookup.GetInt32(49));

                        return sb.ToString();
                    }
                }

                // Structs, chars and property-less classes end up here as quoted ToString text.
                return StringLookup.GetString(192473) +
                       EscapeJsonString(value.ToString()) +
                       StringLookup.GetString(192473);
            }

            /// <summary>
            /// Same shape again with its own lookup keys, but with neither an int[] nor a byte[]
            /// branch. A byte array therefore goes through the enumerable branch and each byte is
            /// written as a number: {1, 2, 3} becomes three numeric elements rather than Base64.
            /// </summary>
            private static string SerializeValueFallback(object value)
            {
                if (value == null)
                    return StringLookup.GetString(190149);

                if (value is string)
                    return StringLookup.GetString(190003) + EscapeJsonString((string)value) + StringLookup.GetString(190003);

                if (value is bool)
                {
                    bool x = (bool)value;
                    return x ? StringLookup.GetString(189983) : StringLookup.GetString(189973);
                }

                if (value is int || value is long || value is short || value is byte ||
                    value is uint || value is ulong || value is decimal || value is double || value is float)
                    return Convert.ToString(value,
                        CultureInfo.InvariantCulture);

                if (value is DateTime)
                {
                    DateTime d = (DateTime)value;
                    // The date format uses this variant's own key.
                    return StringLookup.GetString(190003) + d.ToString(StringLookup.GetString(190048), CultureInfo.InvariantCulture) + StringLookup.GetString(190003);
                }

                if (value.GetType().IsEnum)
                    return Convert.ToString(
                        Convert.ToInt32(value),
                        CultureInfo.InvariantCulture);

                // Must stay ahead of the IDictionary branch so generic string-object dictionaries
                // reach BuildUrlParameters.
                if (value is IDictionary<string, object> idict1)
                    return BuildUrlParameters(idict1);

                if (value is IDictionary dict)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append((char)ValueLookup.GetInt32(644));
                    bool first2 = (byte)ValueLookup.GetInt32(1) != 0;

                    foreach (DictionaryEntry e in dict)
                    {
                        if (!first2)
                            sb.Append((char)ValueLookup.GetInt32(47));

                        first2 = (byte)ValueLookup.GetInt32(0) != 0;

                        sb.Append((char)ValueLookup.GetInt32(502));

                        sb.Append(EscapeJsonString(Convert.ToString(e.Key)));

                        // This variant's key/value separator; the nested value is still written by
                        // SerializeValue2.
                        sb.Append(StringLookup.GetString(138122));

                        sb.Append(SerializeValue2(e.Value));
                    }

                    sb.Append((char)ValueLookup.GetInt32(49));

                    return sb.ToString();
                }

                // Byte arrays and int arrays both reach this branch here.
                if (value is IEnumerable enumerable &&
                    !(value is string))
                {
                    StringBuilder sb =
                        new StringBuilder();

                    sb.Append((char)ValueLookup.GetInt32(745));

                    bool first2 = (byte)ValueLookup.GetInt32(1) != 0;

                    foreach (object o in enumerable)
                    {
                        if (!first2)
                            sb.Append((char)ValueLookup.GetInt32(47));

                        first2 = (byte)ValueLookup.GetInt32(0) != 0;

                        // Each byte or int is passed to SerializeValue2, which writes it as an
                        // unquoted invariant-culture number.
                        sb.Append(SerializeValue2(o));
                    }

                    sb.Append((char)ValueLookup.GetInt32(678));

                    return sb.ToString();
                }

                Type t =
                    value.GetType();

                if (t.IsClass &&
                    !t.IsPrimitive &&
                    t != typeof(string))
                {
                    PropertyInfo[] props =
                        t.GetProperties(
                            (BindingFlags)ValueLookup.GetInt32(148));

                    if (props.Length > 0)
                    {
                        StringBuilder sb =
                            new StringBuilder();

                        sb.Append((char)ValueLookup.GetInt32(644));

                        bool first2 = (byte)ValueLookup.GetInt32(1) != 0;

                        for (int i = ValueLookup.GetInt32(0); i < props.Length; i += ValueLookup.GetInt32(1))
                        {
                            PropertyInfo p =
                                props[i];

                            // As in the Compact variant, only unreadable properties are filtered;
                            // interface-typed and XmlIgnore properties stay in the output.
                            if (!p.CanRead)
                                continue;

                            object pv;

                            // A getter that throws, or an indexer, is skipped without writing a
                            // separator.
                            try
                            {
                                pv = p.GetValue(value);
                            }
                            catch
                            {
                                continue;
                            }

                            if (!first2)
                                sb.Append((char)ValueLookup.GetInt32(47));

                            first2 = (byte)ValueLookup.GetInt32(0) != 0;

                            sb.Append((char)ValueLookup.GetInt32(502));

                            sb.Append(EscapeJsonString(p.Name));

                            sb.Append(StringLookup.GetString(138122));

                            // Nested values use SerializeValue2's rules, including its interface
                            // and XmlIgnore filtering.
                            sb.Append(SerializeValue2(pv));
                        }

                        sb.Append((char)ValueLookup.GetInt32(49));

                        return sb.ToString();
                    }
                }

                // Final fallback: quoted, escaped ToString text using this variant's quote string.
                return StringLookup.GetString(190003) +
                       EscapeJsonString(value.ToString()) +
                       StringLookup.GetString(190003);
            }
        }
    }
}
