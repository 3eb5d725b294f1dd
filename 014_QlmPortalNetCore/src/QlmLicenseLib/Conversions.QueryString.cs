/*
 * Turns a string-keyed parameter dictionary into text in three ways: two escaped query-string
 * builders, a key-renaming step, and a keyed object writer that hands each value to
 * SerializeValue2. BuildQueryString and BuildQueryStringLegacy walk the dictionary in its
 * enumeration order and keep a first-pair flag, so the separator goes only between pairs.
 * BuildQueryString also flattens class objects into prefixed property keys through IsSimpleValue
 * and AppendProperties, which receive that flag by reference. Separators, formats and literals all
 * come from ValueLookup and StringLookup, so changing an index changes the output text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace QlmLicenseLib;

internal static partial class Conversions
{
    internal sealed partial class JsonSerializer2 : ConverterBase
    {
        /// <summary>
        /// Appends one key, the looked-up key/value character E and a value for each entry, with
        /// the looked-up separator S between pairs. For example, {ids: [3, 7], q: "a b"} gives ids
        /// E 3 S ids E 7 S q E a%20b, because Uri.EscapeDataString encodes the space.
        /// </summary>
        private static string BuildQueryString(IDictionary<string, object> parameters)
        {
            // A null or empty dictionary yields an empty string, never null.
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }
            var stringBuilder = new StringBuilder();
            // The flag stays true until the first pair is written, and every pair checks it first,
            // so S is never written before the first pair.
            var flag = true;
            foreach (var keyValuePair in parameters)
            {
                if (keyValuePair.Value != null)
                {
                    // Each element of an int array becomes its own pair that repeats the key; the
                    // digits are appended without escaping.
                    if (keyValuePair.Value is int[] array)
                    {
                        if (array.Length != 0)
                        {
                            foreach (var num in array)
                            {
                                if (!flag)
                                {
                                    stringBuilder.Append((char)ValueLookup.GetInt32(14));
                                }
                                flag = false;
                                stringBuilder.Append(Uri.EscapeDataString(keyValuePair.Key ?? string.Empty));
                                stringBuilder.Append((char)ValueLookup.GetInt32(64));
                                stringBuilder.Append(num.ToString());
                            }
                        }
                        // An empty int array writes nothing at all here, whereas
                        // BuildQueryStringLegacy writes the key with an empty value.
                        continue;
                    }
                    else if (IsSimpleValue(keyValuePair.Value))
                    {
                        // Objects that IsSimpleValue accepts are not written as one value: each
                        // readable, non-null property becomes its own pair under this key as
                        // prefix, and the shared flag passes by ref so separators stay correct
                        // across both methods.
                        var prefix = keyValuePair.Key ?? string.Empty;
                        AppendProperties(stringBuilder, prefix, keyValuePair.Value, ref flag);
                        continue;
                    }
                    if (!flag)
                    {
                        stringBuilder.Append((char)ValueLookup.GetInt32(14));
                    }
                    flag = false;
                    stringBuilder.Append(Uri.EscapeDataString(keyValuePair.Key ?? string.Empty));
                    stringBuilder.Append((char)ValueLookup.GetInt32(64));
                    // Strings are handled before the switch, so they are only escaped and never
                    // reach the enumerable branch, even though string implements IEnumerable.
                    var text = keyValuePair.Value as string;
                    if (text != null)
                    {
                        stringBuilder.Append(Uri.EscapeDataString(text));
                    }
                    else
                    {
                        switch (keyValuePair.Value)
                        {
                            case DateTime dateTime:
                                // DateTime uses a looked-up format under the invariant culture, so
                                // the text does not depend on the thread culture; the result is
                                // then escaped.
                                stringBuilder.Append(Uri.EscapeDataString(dateTime.ToString(StringLookup.GetString(182370), CultureInfo.InvariantCulture)));
                                break;
                            case bool flag2:
                                // Booleans are written as one of two looked-up literals instead of
                                // bool.ToString(), and these literals are not escaped.
                                stringBuilder.Append(flag2 ? StringLookup.GetString(182387) : StringLookup.GetString(182368));
                                break;
                            default:
                                {
                                    // Any other non-enumerable value goes through Convert.ToString
                                    // with the invariant culture; for example, decimal 1.5 is
                                    // written as 1.5 under every culture.
                                    if (keyValuePair.Value is not IEnumerable enumerable || keyValuePair.Value is string)
                                    {
                                        stringBuilder.Append(Uri.EscapeDataString(Convert.ToString(keyValuePair.Value, CultureInfo.InvariantCulture)));
                                        continue;
                                    }
                                    // The remaining enumerables become a single value. Each item's
                                    // ToString() is used, with null items as empty strings; the
                                    // items are joined with a looked-up separator and escaped as a
                                    // whole. An empty enumerable leaves the key and E with no
                                    // value.
                                    var values = new List<string>();
                                    foreach (var item in enumerable)
                                    {
                                        values.Add(item?.ToString() ?? string.Empty);
                                    }
                                    if (values.Count > 0)
                                    {
                                        stringBuilder.Append(Uri.EscapeDataString(string.Join(StringLookup.GetString(182706), values)));
                                    }
                                    continue;
                                }
                        }
                    }
                }
                else
                {
                    // A null value still writes its key and E, so the key is present with an empty
                    // value.
                    if (!flag)
                    {
                        stringBuilder.Append((char)ValueLookup.GetInt32(14));
                    }
                    flag = false;
                    stringBuilder.Append(Uri.EscapeDataString(keyValuePair.Key ?? string.Empty));
                    stringBuilder.Append((char)ValueLookup.GetInt32(64));
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns true only for class instances that have at least one property under the
        /// looked-up binding flags and are not primitive, enum, string, DateTime, decimal, Guid or
        /// IEnumerable. Null returns false. These are the values that the callers expand property
        /// by property instead of writing as one value.
        /// </summary>
        private static bool IsSimpleValue(object value)
        {
            if (value == null)
            {
                return false;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return false;
            }
            if (type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal) || type == typeof(Guid))
            {
                return false;
            }
            if (typeof(IEnumerable).IsAssignableFrom(type) && type != typeof(string))
            {
                return false;
            }
            // IsClass rules out structs, so a custom struct that has properties falls through to
            // Convert.ToString in the callers.
            return type.IsClass && type.GetProperties((BindingFlags)ValueLookup.GetInt32(148)).Length != 0;
        }

        /// <summary>
        /// Writes each readable property as a pair whose key is the prefix, a looked-up joiner J
        /// and the property name, recursing into nested objects. For example, prefix "user" with
        /// property Name = "Ann" gives user J Name E Ann. An empty prefix uses the bare property
        /// name. The caller's flag is shared, so the separator rule covers the whole query string.
        /// </summary>
        private static void AppendProperties(StringBuilder sb, string prefix, object obj, ref bool first)
        {
            if (obj == null)
            {
                return;
            }
            var properties = obj.GetType().GetProperties((BindingFlags)ValueLookup.GetInt32(148));
            for (var i = 0; i < properties.Length; i++)
            {
                var propertyInfo = properties[i];
                if (propertyInfo.CanRead)
                {
                    object arg;
                    // A getter that throws, or an indexed property that cannot be read without
                    // index arguments, is skipped so that one bad property does not abort the
                    // whole string.
                    try
                    {
                        arg = propertyInfo.GetValue(obj);
                    }
                    catch
                    {
                        continue;
                    }
                    // Null property values are left out entirely, whereas a null top-level value
                    // still writes its key.
                    if (arg != null)
                    {
                        var text = string.IsNullOrEmpty(prefix) ? propertyInfo.Name : (prefix + StringLookup.GetString(183646) + propertyInfo.Name);
                        if (IsSimpleValue(arg))
                        {
                            // For a nested object, the built key becomes the next prefix, so each
                            // level of depth adds another joiner and name.
                            AppendProperties(sb, text, arg, ref first);
                        }
                        else
                        {
                            if (!first)
                            {
                                sb.Append((char)ValueLookup.GetInt32(14));
                            }
                            first = false;
                            sb.Append(Uri.EscapeDataString(text));
                            sb.Append((char)ValueLookup.GetInt32(64));
                            var text2 = arg as string;
                            if (text2 != null)
                            {
                                sb.Append(Uri.EscapeDataString(text2));
                            }
                            else
                            {
                                switch (arg)
                                {
                                    case DateTime dateTime:
                                        // The format, the boolean literals and the other look-ups
                                        // here use different indices than the top-level branch, so
                                        // nested and top-level values can be written differently.
                                        sb.Append(Uri.EscapeDataString(dateTime.ToString(StringLookup.GetString(183976), CultureInfo.InvariantCulture)));
                                        break;
                                    case bool flag:
                                        sb.Append(flag ? StringLookup.GetString(181221) : StringLookup.GetString(181219));
                                        break;
                                    case IEnumerable enumerable:
                                        {
                                            // Enumerable property values are joined as at the top
                                            // level.
                                            var values = new List<string>();
                                            foreach (var item in enumerable)
                                            {
                                                values.Add(item?.ToString() ?? string.Empty);
                                            }
                                            if (values.Count > 0)
                                            {
                                                // The join separator is the same lookup that
                                                // BuildQueryString uses for top-level enumerables.
                                                sb.Append(Uri.EscapeDataString(string.Join(StringLookup.GetString(182706), values)));
                                            }
                                            break;
                                        }
                                    default:
                                        // All other property values, including structs, are
                                        // converted with the invariant culture and escaped.
                                        sb.Append(Uri.EscapeDataString(Convert.ToString(arg, CultureInfo.InvariantCulture)));
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like BuildQueryString but never flattens objects: a class instance with properties
        /// goes to the Convert.ToString default branch. It also has its own lookup indices for the
        /// DateTime format, the boolean literals and the join separator.
        /// </summary>
        private static string BuildQueryStringLegacy(IDictionary<string, object> parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }
            var stringBuilder = new StringBuilder();
            var flag = true;
            foreach (var keyValuePair in parameters)
            {
                // Entries with a null value write nothing at all here, with no key and no
                // separator, unlike BuildQueryString.
                if (keyValuePair.Value != null)
                {
                    if (keyValuePair.Value is int[] array)
                    {
                        // An empty int array still writes its key followed by E, so the key
                        // appears with an empty value.
                        if (array.Length == 0)
                        {
                            if (!flag)
                            {
                                stringBuilder.Append((char)ValueLookup.GetInt32(14));
                            }
                            flag = false;
                            stringBuilder.Append(Uri.EscapeDataString(keyValuePair.Key ?? string.Empty));
                            stringBuilder.Append((char)ValueLookup.GetInt32(64));
                        }
                        else
                        {
                            // Each element of a non-empty array gets its own pair with the key
                            // repeated, just as in BuildQueryString.
                            foreach (var t in array)
                            {
                                if (!flag)
                                {
                                    stringBuilder.Append((char)ValueLookup.GetInt32(14));
                                }
                                flag = false;
                                stringBuilder.Append(Uri.EscapeDataString(keyValuePair.Key ?? string.Empty));
                                stringBuilder.Append((char)ValueLookup.GetInt32(64));
                                stringBuilder.Append(t.ToString());
                            }
                        }
                    }
                    else
                    {
                        if (!flag)
                        {
                            stringBuilder.Append((char)ValueLookup.GetInt32(14));
                        }
                        flag = false;
                        stringBuilder.Append(Uri.EscapeDataString(keyValuePair.Key ?? string.Empty));
                        // Reading the string before writing E does not change the output; E still
                        // comes between the escaped key and the value.
                        var text = keyValuePair.Value as string;
                        stringBuilder.Append((char)ValueLookup.GetInt32(64));
                        if (text != null)
                        {
                            stringBuilder.Append(Uri.EscapeDataString(text));
                        }
                        else
                        {
                            switch (keyValuePair.Value)
                            {
                                case DateTime dateTime:
                                    stringBuilder.Append(Uri.EscapeDataString(dateTime.ToString(StringLookup.GetString(181405), CultureInfo.InvariantCulture)));
                                    break;
                                case bool flag2:
                                    stringBuilder.Append(flag2 ? StringLookup.GetString(181289) : StringLookup.GetString(181460));
                                    break;
                                default:
                                    {
                                        // The string test cannot match here because strings were
                                        // handled above, so only non-enumerables take this branch.
                                        if (keyValuePair.Value is not IEnumerable enumerable || keyValuePair.Value is string)
                                        {
                                            stringBuilder.Append(Uri.EscapeDataString(Convert.ToString(keyValuePair.Value, CultureInfo.InvariantCulture)));
                                            continue;
                                        }
                                        var values = new List<string>();
                                        foreach (var item in enumerable)
                                        {
                                            values.Add(item?.ToString() ?? string.Empty);
                                        }
                                        if (values.Count > 0)
                                        {
                                            // Null items become empty strings, and an empty
                                            // sequence writes no value after E.
                                            stringBuilder.Append(Uri.EscapeDataString(string.Join(StringLookup.GetString(181254), values)));
                                        }
                                        continue;
                                    }
                            }
                        }
                    }
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns a new case-insensitive dictionary whose keys are renamed through the alias
        /// table, while unmapped keys keep their given spelling. A null or empty input is returned
        /// as the same reference, and it may be null.
        /// </summary>
        private static IDictionary<string, object> NormalizeParameters(IDictionary<string, object> parameters, string methodName)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return parameters!;
            }
            // Alias lookup ignores case. The first two aliases share one target name, so both
            // spellings end up under the same key.
            var dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { StringLookup.GetString(195175), StringLookup.GetString(195507) },
                { StringLookup.GetString(195576), StringLookup.GetString(195507) },
                { StringLookup.GetString(195522), StringLookup.GetString(195532) },
                { StringLookup.GetString(195356), StringLookup.GetString(195392) },
                { StringLookup.GetString(195405), StringLookup.GetString(195416) },
                { StringLookup.GetString(195748), StringLookup.GetString(195719) },
                { StringLookup.GetString(195730), StringLookup.GetString(195738) },
                { StringLookup.GetString(195811), StringLookup.GetString(195825) },
                { StringLookup.GetString(195780), StringLookup.GetString(195788) }
            };
            // The output is case-insensitive too, so keys that map to the same name or differ only
            // in case collapse into one, and the later entry in enumeration order overwrites the
            // earlier one.
            var dictionary2 = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var keyValuePair in parameters)
            {
                // For example, an input key that matches an alias in any casing is stored under
                // the alias's target, and any other key is copied through unchanged.
                var text = dictionary.TryGetValue(keyValuePair.Key, out var mappedName) ? mappedName : keyValuePair.Key;
                // This check compares the original key, not the mapped name, using the
                // StringComparison from ValueLookup. For that key only, an empty int array is
                // stored as null, while null stays null.
                if (string.Equals(keyValuePair.Key, StringLookup.GetString(195797), (StringComparison)ValueLookup.GetInt32(6)))
                {
                    if (keyValuePair.Value == null || (keyValuePair.Value is int[] array && array.Length == 0))
                    {
                        dictionary2[text] = null!;
                        continue;
                    }
                }
                // Every other value, including empty arrays under other keys, is stored unchanged.
                dictionary2[text] = keyValuePair.Value;
            }
            return dictionary2;
        }

        /// <summary>
        /// Writes an opening character; then, for each entry, the key escaped by EscapeJsonString
        /// with the same looked-up character on both sides, a looked-up string, and the value from
        /// SerializeValue2; then a closing character. A null dictionary returns a fixed looked-up
        /// string, and an empty one gives just the opening and closing characters.
        /// </summary>
        private static string BuildUrlParameters(IDictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                return StringLookup.GetString(195618);
            }
            var stringbuilder = new StringBuilder();
            // The flag starts false and becomes true after the first entry, so the separator is
            // written only before the second and later entries.
            bool flag = default;
            stringbuilder.Append((char)ValueLookup.GetInt32(644));
            foreach (var keyValuePair in parameters)
            {
                if (flag)
                {
                    stringbuilder.Append((char)ValueLookup.GetInt32(47));
                }
                flag = true;
                stringbuilder.Append((char)ValueLookup.GetInt32(502));
                var stringbuilder2 = stringbuilder;
                var key = keyValuePair.Key;
                // A null key is written as an empty string inside the wrapping characters.
                stringbuilder2.Append(EscapeJsonString(key ?? string.Empty));
                stringbuilder.Append((char)ValueLookup.GetInt32(502));
                stringbuilder.Append(StringLookup.GetString(193481));
                // SerializeValue2 decides how each value is written, whatever its type, so nested
                // values follow its rules, not the query-string rules above.
                stringbuilder.Append(SerializeValue2(keyValuePair.Value));
            }
            stringbuilder.Append((char)ValueLookup.GetInt32(49));
            return stringbuilder.ToString();
        }
    }
}
