/*
 * Serializes a string-keyed dictionary of request values in two text forms: key=value pairs joined
 * by '&', or a brace-wrapped object of quoted keys and serialized values. A third method copies
 * the dictionary with keys renamed through a fixed alias table, storing a null for one specific
 * key when its value is null or an empty int array. Keys and most values pass through helper
 * encoders before being appended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal static partial class LicenseRequests
{
    internal sealed partial class DictionarySerializer : ActivatorBase
    {
        private static string ToUrlEncodedString(IDictionary<string, object> values)
        {
            // A dictionary whose values are all null also yields an empty string, since every pair
            // is skipped below.
            if ((values == null) || (values.Count == 0)) return String.Empty;

            var builder = new StringBuilder();

            var isFirst = true;

            foreach (var entry in values)
            {
                // Null values drop the whole pair, key included, and leave isFirst unchanged so no
                // stray '&' appears.
                if (entry.Value == null) continue;

                if (entry.Value is int[] numbers)
                {
                    // An empty int array still emits its key with an empty value, "key=", so the
                    // key stays present.
                    if (numbers.Length == 0)
                    {
                        if ((isFirst == false)) builder.Append('&');

                        isFirst = false;

                        builder.Append(StringEncoder.wqk(entry.Key ?? String.Empty));
                        builder.Append('=');
                        continue;
                    }

                    // Each element repeats the key, so a value of {3, 7} under key k yields
                    // k=3&k=7, with k passed through wqk.
                    foreach (var number in numbers)
                    {
                        if ((isFirst == false)) builder.Append('&');

                        isFirst = false;

                        builder.Append(StringEncoder.wqk(entry.Key ?? String.Empty));
                        builder.Append('=');
                        builder.Append(number.ToString());
                    }

                    continue;
                }

                // Every emitted pair except the first is preceded by '&'.
                if ((isFirst == false)) builder.Append('&');

                isFirst = false;

                builder.Append(StringEncoder.wqk(entry.Key ?? String.Empty));
                builder.Append('=');

                switch (entry.Value)
                {
                    case string text:
                        builder.Append(StringEncoder.wqk(text));
                        break;
                    case DateTime value:
                        // Dates use a fixed format string and the provider from
                        // CultureProvider.wak(), then go through wqk.
                        builder.Append(StringEncoder.wqk(value.ToString(StringTable.uza(57743), CultureProvider.wak())));
                        break;
                    case bool flag:
                        // Booleans emit one of two table strings directly, without going through
                        // wqk.
                        builder.Append(flag ? StringTable.uza(57463) : StringTable.uza(57741));
                        break;
                    // Strings and int arrays are matched earlier, so this case handles other
                    // collections; items are joined with a table separator, null items become
                    // empty strings, and an empty collection leaves just "key=".
                    case IEnumerable list:
                        var listItems = new List<string>();

                        foreach (var listItem in list)
                        {
                            listItems.Add(listItem?.ToString() ?? String.Empty);
                        }

                        if (listItems.Count > 0)
                        {
                            builder.Append(StringEncoder.wqk(String.Join(StringTable.uza(57454), listItems)));
                        }
                        break;
                    default:
                        builder.Append(StringEncoder.wqk(entry.Value.ToString()));
                        break;
                }
            }

            return builder.ToString();
        }

        private static IDictionary<string, object> ApplyKeyAliases(IDictionary<string, object> values, string action)
        {
            // Null or empty input is returned as the same instance; otherwise a new dictionary is
            // built.
            if ((values == null) || (values.Count == 0)) return values;

            // Two source keys map to the same target, so if both are present the one enumerated
            // later overwrites the earlier value.
            var normalizedKeys = new Dictionary<string, string>(ContextProvider.xtm());

            normalizedKeys[StringTable.uza(58772)] = StringTable.uza(58486);
            normalizedKeys[StringTable.uza(58392)] = StringTable.uza(58486);
            normalizedKeys[StringTable.uza(58614)] = StringTable.uza(58534);
            normalizedKeys[StringTable.uza(58519)] = StringTable.uza(59233);
            normalizedKeys[StringTable.uza(59223)] = StringTable.uza(59379);
            normalizedKeys[StringTable.uza(59391)] = StringTable.uza(59365);
            normalizedKeys[StringTable.uza(59736)] = StringTable.uza(60438);
            normalizedKeys[StringTable.uza(70362)] = StringTable.uza(70344);
            normalizedKeys[StringTable.uza(71007)] = StringTable.uza(70967);

            var normalizedPayload = new Dictionary<string, object>(ContextProvider.xtm());

            foreach (var entry in values)
            {
                // Keys without an alias are kept unchanged.
                var key = normalizedKeys.TryGetValue(entry.Key, out var normalizedKey) ? normalizedKey : entry.Key;

                // This check uses the original key, not the renamed one; a null or empty int array
                // here is stored as null, which ToUrlEncodedString then omits.
                if (String.Equals(entry.Key, StringTable.uza(71462), StringComparison.OrdinalIgnoreCase))
                {
                    bool emptyList;

                    if (entry.Value == null)
                    {
                        emptyList = true;
                    }
                    else
                    {
                        var numbers = entry.Value as int[];

                        emptyList = (numbers != null) && (numbers.Length == 0);
                    }

                    if ((emptyList == true))
                    {
                        normalizedPayload[key] = null;
                        continue;
                    }
                }

                // Values are copied by reference, not cloned.
                normalizedPayload[key] = entry.Value;
            }

            return normalizedPayload;
        }

        private static string ToJsonString(IDictionary<string, object> values)
        {
            // A null dictionary returns a fixed table string instead of an empty object.
            if (values == null) return StringTable.uza(71769);

            var builder = new StringBuilder();

            builder.Append('{');

            var isFirst = true;

            foreach (var entry in values)
            {
                // Unlike the URL form, null values are not skipped here; they are passed to ajxj
                // like any other value.
                if ((isFirst == false)) builder.Append(',');

                isFirst = false;

                builder.Append('"');
                builder.Append(InstanceHolder291.ajxh(entry.Key ?? String.Empty));
                builder.Append('"');
                // The key, after ajxh and wrapped in quotes, is followed by a table separator and
                // then the value written by ajxj.
                builder.Append(StringTable.uza(71732));
                builder.Append(InstanceHolder292.ajxj(entry.Value));
            }

            builder.Append('}');

            return builder.ToString();
        }
    }
}
