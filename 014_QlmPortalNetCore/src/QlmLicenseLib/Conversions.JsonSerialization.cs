/*
 * Turns .NET values into JSON-style text for the converter by checking the runtime type in a fixed
 * order and writing each kind in its own form. SerializeValue and SerializeValueLegacy share most
 * of their steps, but only SerializeValue walks a plain object's properties by reflection. Both
 * hand nested dictionary values and list items to SerializeValue2, send string-keyed generic
 * dictionaries to BuildUrlParameters, and pass string content through EscapeJsonString.
 * InvokeAsync needs the license field set first and otherwise forwards to the overload that takes
 * the license.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    static partial class Conversions
    {
        internal sealed partial class JsonSerializer2 : ConverterBase
        {
            /// <summary>
            /// Type checks run top to bottom and the first match wins: null, string, bool, listed
            /// numeric types, DateTime, string-keyed generic dictionary, non-generic dictionary,
            /// other enumerables, class instances with properties, then a quoted ToString fallback.
            /// </summary>
            private static string SerializeValue(object value)
            {
                if (value == null)
                {
                    // Null is checked first because every later branch reads the value or calls
                    // GetType on it.
                    return StringLookup.GetString(133476);
                }
                // Strings must be caught before the IEnumerable branch, since string implements
                // IEnumerable and would otherwise be written as a list of its characters.
                string text = value as string;
                if (text != null)
                {
                    return StringLookup.GetString(133481) + EscapeJsonString(text) + StringLookup.GetString(133481);
                }
                // A bool is written as one of two lookup strings, with no surrounding delimiter.
                if (value is bool)
                {
                    bool flag = (bool)value;
                    if (!flag)
                    {
                        return StringLookup.GetString(133465);
                    }
                    return StringLookup.GetString(133772);
                }
                // Only these nine types are written bare, formatted with the invariant culture so
                // the decimal separator does not change with the thread culture. Types outside the
                // list, such as char, sbyte, ushort or an enum, are value types and fail the
                // IsClass test below, so they end up in the quoted ToString fallback.
                if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is decimal || value is double || value is float)
                {
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                if (value is DateTime)
                {
                    DateTime date = (DateTime)value;
                    // The date is formatted with a lookup format string under the invariant
                    // culture and wrapped in the same delimiter used for strings.
                    return StringLookup.GetString(133481) + date.ToString(StringLookup.GetString(133864), CultureInfo.InvariantCulture) + StringLookup.GetString(133481);
                }
                // Any IDictionary<string, object> goes to BuildUrlParameters, and its result is
                // returned unchanged. A Dictionary<string, object> implements both dictionary
                // interfaces, so this check has to come before the non-generic one.
                IDictionary<string, object> genericDictionary = value as IDictionary<string, object>;
                if (genericDictionary != null)
                {
                    return BuildUrlParameters(genericDictionary);
                }
                // Non-generic dictionaries must be handled before the IEnumerable branch, because
                // they are enumerable too and would otherwise lose their keys.
                IDictionary dictionary = value as IDictionary;
                if (dictionary != null)
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Append((char)ValueLookup.GetInt32(644));
                    // The flag controls the separator: it is written before every entry except
                    // while the flag still has its starting value, and the flag is reset after
                    // each entry.
                    bool first = ValueLookup.GetInt32(1) != 0;
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        if (!first)
                        {
                            builder.Append((char)ValueLookup.GetInt32(47));
                        }
                        first = ValueLookup.GetInt32(0) != 0;
                        // Each key is converted with Convert.ToString and escaped. The value is
                        // written by SerializeValue2, not by this method.
                        builder.Append((char)ValueLookup.GetInt32(502)).Append(EscapeJsonString(Convert.ToString(entry.Key))).Append(StringLookup.GetString(133870));
                        builder.Append(SerializeValue2(entry.Value));
                    }
                    builder.Append((char)ValueLookup.GetInt32(49));
                    return builder.ToString();
                }
                IEnumerable enumerable = value as IEnumerable;
                if (enumerable != null)
                {
                    // This string test cannot be true here, because strings already returned
                    // above.
                    if (!(value is string))
                    {
                        StringBuilder builder = new StringBuilder();
                        builder.Append((char)ValueLookup.GetInt32(745));
                        bool first = ValueLookup.GetInt32(1) != 0;
                        foreach (object item in enumerable)
                        {
                            if (!first)
                            {
                                builder.Append((char)ValueLookup.GetInt32(47));
                            }
                            first = ValueLookup.GetInt32(0) != 0;
                            // Items are written in enumeration order, each through
                            // SerializeValue2, with the separator logic used for dictionaries.
                            builder.Append(SerializeValue2(item));
                        }
                        builder.Append((char)ValueLookup.GetInt32(678));
                        return builder.ToString();
                    }
                }
                // Only reference types reach the property walk. Structs other than the handled
                // numerics and DateTime skip it and fall through to the quoted ToString form.
                Type type = value.GetType();
                if (type.IsClass)
                {
                    if (!type.IsPrimitive)
                    {
                        if (type != typeof(string))
                        {
                            // The BindingFlags combination comes from the lookup, so which
                            // properties are listed depends on that value.
                            PropertyInfo[] properties = type.GetProperties((BindingFlags)ValueLookup.GetInt32(148));
                            // A class that yields no properties is not written as an empty object.
                            // It falls through to the ToString fallback.
                            if (properties.Length != 0)
                            {
                                StringBuilder builder = new StringBuilder();
                                builder.Append((char)ValueLookup.GetInt32(644));
                                bool first = ValueLookup.GetInt32(1) != 0;
                                for (int index = ValueLookup.GetInt32(0); index < properties.Length; index += ValueLookup.GetInt32(1))
                                {
                                    PropertyInfo property = properties[index];
                                    // Write-only properties are skipped silently.
                                    if (property.CanRead)
                                    {
                                        object propertyValue;
                                        // If a getter throws, that property is left out and
                                        // writing carries on. Because the separator is written
                                        // only after a successful read, a skipped property leaves
                                        // no extra separator.
                                        try
                                        {
                                            propertyValue = property.GetValue(value);
                                        }
                                        catch
                                        {
                                            continue;
                                        }
                                        if (!first)
                                        {
                                            builder.Append((char)ValueLookup.GetInt32(47));
                                        }
                                        first = ValueLookup.GetInt32(0) != 0;
                                        // Property names are escaped just like dictionary keys.
                                        // Their values go through SerializeValue2.
                                        builder.Append((char)ValueLookup.GetInt32(502)).Append(EscapeJsonString(property.Name)).Append(StringLookup.GetString(133870));
                                        builder.Append(SerializeValue2(propertyValue));
                                    }
                                }
                                builder.Append((char)ValueLookup.GetInt32(49));
                                return builder.ToString();
                            }
                        }
                    }
                }
                // Fallback for anything not matched above: ToString output, escaped and wrapped in
                // the string delimiter.
                return StringLookup.GetString(133481) + EscapeJsonString(value.ToString()) + StringLookup.GetString(133481);
            }

            /// <summary>
            /// Follows the same order as SerializeValue but has no reflection branch, so a class
            /// instance that is not a dictionary or enumerable is always written as its quoted
            /// ToString. Null, booleans, the string delimiter, the date format and the key
            /// separator all use different lookup keys from SerializeValue.
            /// </summary>
            private static string SerializeValueLegacy(object value)
            {
                if (value == null)
                {
                    return StringLookup.GetString(134959);
                }
                string text = value as string;
                if (text != null)
                {
                    return StringLookup.GetString(131308) + EscapeJsonString(text) + StringLookup.GetString(131308);
                }
                if (value is bool)
                {
                    bool flag = (bool)value;
                    if (!flag)
                    {
                        return StringLookup.GetString(131273);
                    }
                    return StringLookup.GetString(132165);
                }
                if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is decimal || value is double || value is float)
                {
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                if (value is DateTime)
                {
                    DateTime date = (DateTime)value;
                    return StringLookup.GetString(131308) + date.ToString(StringLookup.GetString(132494), CultureInfo.InvariantCulture) + StringLookup.GetString(131308);
                }
                // String-keyed generic dictionaries go to BuildUrlParameters here as well, before
                // the non-generic dictionary check.
                IDictionary<string, object> genericDictionary = value as IDictionary<string, object>;
                if (genericDictionary != null)
                {
                    return BuildUrlParameters(genericDictionary);
                }
                IDictionary dictionary = value as IDictionary;
                if (dictionary != null)
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Append((char)ValueLookup.GetInt32(644));
                    bool first = ValueLookup.GetInt32(1) != 0;
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        if (!first)
                        {
                            builder.Append((char)ValueLookup.GetInt32(47));
                        }
                        first = ValueLookup.GetInt32(0) != 0;
                        // This differs from SerializeValue only in the lookup key of the text
                        // written between key and value. Nested values still go through
                        // SerializeValue2.
                        builder.Append((char)ValueLookup.GetInt32(502)).Append(EscapeJsonString(Convert.ToString(entry.Key))).Append(StringLookup.GetString(132503));
                        builder.Append(SerializeValue2(entry.Value));
                    }
                    builder.Append((char)ValueLookup.GetInt32(49));
                    return builder.ToString();
                }
                IEnumerable enumerable = value as IEnumerable;
                if (enumerable != null)
                {
                    if (!(value is string))
                    {
                        StringBuilder builder = new StringBuilder();
                        builder.Append((char)ValueLookup.GetInt32(745));
                        bool first = ValueLookup.GetInt32(1) != 0;
                        foreach (object item in enumerable)
                        {
                            if (!first)
                            {
                                builder.Append((char)ValueLookup.GetInt32(47));
                            }
                            first = ValueLookup.GetInt32(0) != 0;
                            builder.Append(SerializeValue2(item));
                        }
                        builder.Append((char)ValueLookup.GetInt32(678));
                        return builder.ToString();
                    }
                }
                return StringLookup.GetString(131308) + EscapeJsonString(value.ToString()) + StringLookup.GetString(131308);
            }

            /// <summary>
            /// Null and empty input both return an empty string, so callers get a pair of
            /// delimiters with nothing between them.
            /// </summary>
            private static string EscapeJsonString(string s)
            {
                if (string.IsNullOrEmpty(s))
                {
                    return string.Empty;
                }
                StringBuilder builder = new StringBuilder();
                for (int index = ValueLookup.GetInt32(0); index < s.Length; index += ValueLookup.GetInt32(1))
                {
                    char current = s[index];
                    // The character compared here is the same lookup value that the serializers
                    // write around keys, so that character inside a key or value is replaced with
                    // a lookup string and does not end the token early.
                    if (current == ValueLookup.GetInt32(502))
                    {
                        builder.Append(StringLookup.GetString(133065));
                        continue;
                    }
                    if (current == ValueLookup.GetInt32(310))
                    {
                        builder.Append(StringLookup.GetString(133108));
                        continue;
                    }
                    // The switch works on the offset from a lookup base value. Offsets 0, 1, 2, 4
                    // and 5 each have their own replacement. Offset 3 has no case, so it falls to
                    // the range test in default.
                    switch (current - ValueLookup.GetInt32(26))
                    {
                        case 0:
                            builder.Append(StringLookup.GetString(133068));
                            break;
                        case 1:
                            builder.Append(StringLookup.GetString(143535));
                            break;
                        case 2:
                            builder.Append(StringLookup.GetString(146770));
                            break;
                        case 4:
                            builder.Append(StringLookup.GetString(132956));
                            break;
                        case 5:
                            builder.Append(StringLookup.GetString(143528));
                            break;
                        default:
                            // A character outside the lookup range is written as a lookup prefix
                            // followed by its numeric code, formatted with a lookup format string.
                            // Characters inside the range are copied as they are.
                            if (current < ValueLookup.GetInt32(29) || current > ValueLookup.GetInt32(1198))
                            {
                                builder.Append(StringLookup.GetString(143538) + ((int)current).ToString(StringLookup.GetString(143537)));
                            }
                            else
                            {
                                builder.Append(current);
                            }
                            break;
                    }
                }
                return builder.ToString();
            }

            /// <summary>
            /// Ordinal ignore-case comparison means a lookup that differs from an entry only in
            /// letter case still matches. The initializer has 32 entries, but the set holds fewer
            /// if any of them are equal ignoring case.
            /// </summary>
            private static readonly HashSet<string> ReservedWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                StringLookup.GetString(143414),
                StringLookup.GetString(143374),
                StringLookup.GetString(143704),
                StringLookup.GetString(144125),
                StringLookup.GetString(144899),
                StringLookup.GetString(144917),
                StringLookup.GetString(144967),
                StringLookup.GetString(145331),
                StringLookup.GetString(145298),
                StringLookup.GetString(145344),
                StringLookup.GetString(145364),
                StringLookup.GetString(145188),
                StringLookup.GetString(145200),
                StringLookup.GetString(145175),
                StringLookup.GetString(142056),
                StringLookup.GetString(141847),
                StringLookup.GetString(141925),
                StringLookup.GetString(141951),
                StringLookup.GetString(143217),
                StringLookup.GetString(139515),
                StringLookup.GetString(139468),
                StringLookup.GetString(139264),
                StringLookup.GetString(139662),
                StringLookup.GetString(139746),
                StringLookup.GetString(139755),
                StringLookup.GetString(139631),
                StringLookup.GetString(139597),
                StringLookup.GetString(139915),
                StringLookup.GetString(140027),
                StringLookup.GetString(139985),
                StringLookup.GetString(139845),
                StringLookup.GetString(139866)
            };

            /// <summary>
            /// Requires the license field to be set before the call, and fails fast instead of
            /// passing null on to the overload.
            /// </summary>
            public override async Task<string> InvokeAsync(string endpoint, string payload, IDictionary<string, object> headers, CancellationToken cancellationToken)
            {
                if (this.license == null)
                {
                    // Throws InvalidOperationException rather than ArgumentException, because the
                    // missing value is object state and not an argument.
                    throw new InvalidOperationException(StringLookup.GetString(140501));
                }
                // Forwards every argument unchanged together with the license. The
                // continueOnCapturedContext argument comes from the lookup value.
                return await this.InvokeAsync(this.license, endpoint, payload, headers, cancellationToken).ConfigureAwait(ValueLookup.GetInt32(0) != 0);
            }
        }
    }
}
