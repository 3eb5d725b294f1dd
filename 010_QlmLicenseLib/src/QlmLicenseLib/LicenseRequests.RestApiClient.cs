/*
 * Turns a dictionary of named parameters into request text for an HTTP client, and starts an
 * asynchronous license request through a hand-built state machine. ToFormEncoded and ToQueryString
 * emit "key=value" pairs joined by '&', with keys and most values escaped by Uri.EscapeDataString.
 * Only the form encoder flattens complex objects, using IsComplexObject and
 * AppendObjectProperties. NormalizeParameters renames keys through a case-insensitive alias table
 * before serialization, and ToJson writes a flat JSON object. The encoders keep no shared state;
 * each call builds its own StringBuilder and takes every date, boolean and separator format from
 * StringResources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class LicenseRequests {
        internal sealed partial class JsonSerializer2 : LicenseRequests.JsonSerializerBase {
            /// <summary>
            /// Packs the arguments and this instance into an ActivateStateMachine struct and hands
            /// it to an AsyncTaskMethodBuilder, so the caller gets a Task&lt;string&gt; that
            /// completes when the machine finishes. AsyncTaskMethodBuilder.Start calls the
            /// machine's MoveNext on the calling thread at once, so any synchronous part of the
            /// request runs before this method returns.
            /// </summary>
            public Task<string> RequestLicenseAsync(QlmLicense license, string inputKey, string suffix, IDictionary<string, object> parameters, CancellationToken cancellationToken) {
                ActivateStateMachine machine = default(ActivateStateMachine);
                machine.Builder = AsyncTaskMethodBuilder<string>.Create();
                machine.License = license;
                machine.InputKey = inputKey;
                machine.Suffix = suffix;
                machine.Parameters = parameters;
                machine.CancelToken = cancellationToken;
                machine.Owner = this;
                // Every field, including State at -1, must be set before Start, because Start runs
                // MoveNext right away on this struct passed by ref.
                machine.State = -1;
                machine.Builder.Start(ref machine);
                return machine.Builder.Task;
            }
            /// <summary>
            /// Form-encodes the parameters in the dictionary's enumeration order, flattening
            /// complex values into prefixed keys. For example, {"a": null, "b": new[]{1, 2}, "c":
            /// "x y"} gives "a=&amp;b=1&amp;b=2&amp;c=x%20y". A null or empty dictionary gives an
            /// empty string.
            /// </summary>
            private static string ToFormEncoded(IDictionary<string, object> parameters) {
                if ((parameters == null) || (parameters.Count == 0)) {
                    return string.Empty;
                }
                StringBuilder builder = new StringBuilder();
                // True until the first pair is written; it decides whether an '&' goes before a
                // pair, and it is passed by ref into AppendObjectProperties so nested pairs follow
                // the same rule.
                bool flag = true;
                using (IEnumerator<KeyValuePair<string, object>> enumerator = parameters.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        KeyValuePair<string, object> current = enumerator.Current;
                        // A null value still sends its key with an empty value, as "key=".
                        if (current.Value == null) {
                            if (!flag) {
                                builder.Append('&');
                            }
                            flag = false;
                            builder.Append(Uri.EscapeDataString(current.Key ?? string.Empty));
                            builder.Append('=');
                            continue;
                        }
                        // An int[] repeats the key once per element, so an empty array writes
                        // nothing at all for that key.
                        int[] numArray = current.Value as int[];
                        if (numArray != null) {
                            foreach (int num in numArray) {
                                if (!flag) {
                                    builder.Append('&');
                                }
                                flag = false;
                                builder.Append(Uri.EscapeDataString(current.Key ?? string.Empty));
                                builder.Append('=');
                                builder.Append(num.ToString());
                            }
                            continue;
                        }
                        // Objects with public readable properties are expanded by
                        // AppendObjectProperties rather than written through ToString.
                        if (IsComplexObject(current.Value)) {
                            AppendObjectProperties(builder, current.Key ?? string.Empty, current.Value, ref flag);
                            continue;
                        }
                        if (!flag) {
                            builder.Append('&');
                        }
                        flag = false;
                        builder.Append(Uri.EscapeDataString(current.Key ?? string.Empty));
                        builder.Append('=');
                        // The '&', key and '=' are already written at this point, so each branch
                        // below only appends the value.
                        string str = current.Value as string;
                        if (str != null) {
                            builder.Append(Uri.EscapeDataString(str));
                            continue;
                        }
                        // Dates use a format string from StringResources with the invariant
                        // culture, so the output does not depend on the machine's regional
                        // settings.
                        if (current.Value is DateTime) {
                            DateTime time = (DateTime)current.Value;
                            builder.Append(Uri.EscapeDataString(time.ToString(StringResources.GetString(26495), CultureInfo.InvariantCulture)));
                            continue;
                        }
                        // Booleans append one of two resource strings directly, without escaping.
                        if (current.Value is bool) {
                            bool flag3 = (bool)current.Value;
                            builder.Append(flag3 ? StringResources.GetString(26373) : StringResources.GetString(26466));
                            continue;
                        }
                        // Any other sequence is sent as a single value: each item's ToString, with
                        // null items as empty strings, joined by a resource separator and then
                        // escaped once as a whole.
                        IEnumerable enumerable = current.Value as IEnumerable;
                        if (enumerable != null) {
                            List<string> list = new List<string>();
                            foreach (object obj3 in enumerable) {
                                string item = (obj3 != null) ? obj3.ToString() : null;
                                list.Add(item ?? string.Empty);
                            }
                            // An empty sequence leaves the value empty, giving "key=".
                            if (list.Count > 0) {
                                builder.Append(Uri.EscapeDataString(string.Join(StringResources.GetString(26405), list)));
                            }
                            continue;
                        }
                        // Numbers and other scalars are formatted with the invariant culture, so
                        // 1.5 stays "1.5" instead of a locale-specific form such as "1,5".
                        builder.Append(Uri.EscapeDataString(Convert.ToString(current.Value, CultureInfo.InvariantCulture)));
                    }
                }
                return builder.ToString();
            }
            /// <summary>
            /// Decides whether a value should be flattened into separate fields. Null, arrays,
            /// primitives, string, DateTime, decimal, Guid and every IEnumerable are treated as
            /// scalar. Any other non-abstract type is complex only when it has at least one public
            /// instance property.
            /// </summary>
            private static bool IsComplexObject(object value) {
                if (value == null) {
                    return false;
                }
                Type type = value.GetType();
                if (type.IsArray || type.IsPrimitive) {
                    return false;
                }
                if (type.Equals(typeof(string)) || type.Equals(typeof(DateTime)) || type.Equals(typeof(decimal)) || type.Equals(typeof(Guid))) {
                    return false;
                }
                if (typeof(IEnumerable).IsAssignableFrom(type) && (type != typeof(string))) {
                    return false;
                }
                // A type with no public instance properties would flatten to nothing, so it is
                // treated as a scalar and written through Convert.ToString.
                return !type.IsAbstract && (type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Length != 0);
            }
            /// <summary>
            /// Writes one pair per readable public property of value, naming each pair prefix, a
            /// resource separator, then the property name. Nested complex values recurse with the
            /// longer prefix, so a property Y of a property X under key "p" is named p, separator,
            /// X, separator, Y. The shared first flag continues the caller's '&amp;' placement.
            /// </summary>
            private static void AppendObjectProperties(StringBuilder builder, string prefix, object value, ref bool first) {
                if (value == null) {
                    return;
                }
                PropertyInfo[] infoArray = value.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                for (int index = 0; index < infoArray.Length; index++) {
                    PropertyInfo info = infoArray[index];
                    // Write-only properties and indexers are skipped, since neither can be read
                    // without extra arguments.
                    if (!info.CanRead || (info.GetIndexParameters().Length != 0)) {
                        continue;
                    }
                    object obj2 = null;
                    // A getter that throws only drops that property; the rest of the object is
                    // still written.
                    try {
                        obj2 = info.GetValue(value, null);
                    }
                    catch {
                        continue;
                    }
                    // Null properties are left out entirely, unlike top-level null values, which
                    // still produce "key=".
                    if (obj2 == null) {
                        continue;
                    }
                    // A blank prefix uses the bare property name, so top-level objects stored
                    // under an empty key are not given a leading separator.
                    string str = (string.IsNullOrWhiteSpace(prefix) ? info.Name : (prefix + StringResources.GetString(40364) + info.Name));
                    if (IsComplexObject(obj2)) {
                        AppendObjectProperties(builder, str, obj2, ref first);
                        continue;
                    }
                    if (!first) {
                        builder.Append('&');
                    }
                    first = false;
                    builder.Append(Uri.EscapeDataString(str));
                    builder.Append('=');
                    string text = obj2 as string;
                    if (text != null) {
                        builder.Append(Uri.EscapeDataString(text));
                    }
                    else if (obj2 is DateTime) {
                        DateTime time = (DateTime)obj2;
                        builder.Append(Uri.EscapeDataString(time.ToString(StringResources.GetString(40211), CultureInfo.InvariantCulture)));
                    }
                    else if (obj2 is bool) {
                        bool flag = (bool)obj2;
                        builder.Append(flag ? StringResources.GetString(49090) : StringResources.GetString(49100));
                    }
                    else {
                        builder.Append(Uri.EscapeDataString(Convert.ToString(obj2, CultureInfo.InvariantCulture)));
                    }
                }
            }
            /// <summary>
            /// Builds a query string like ToFormEncoded but without flattening objects, so a
            /// complex value is written through Convert.ToString. One difference: an empty int[]
            /// still writes "key=" here, while ToFormEncoded writes nothing for it.
            /// </summary>
            private static string ToQueryString(IDictionary<string, object> parameters) {
                if ((parameters == null) || (parameters.Count == 0)) {
                    return string.Empty;
                }
                StringBuilder builder = new StringBuilder();
                bool flag = true;
                using (IEnumerator<KeyValuePair<string, object>> enumerator = parameters.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        KeyValuePair<string, object> current = enumerator.Current;
                        if (current.Value != null) {
                            int[] numArray = current.Value as int[];
                            // Only a non-empty int[] repeats the key; an empty one falls through
                            // so that the key alone is written below.
                            if ((numArray != null) && (numArray.Length > 0)) {
                                foreach (int num in numArray) {
                                    if (!flag) {
                                        builder.Append('&');
                                    }
                                    flag = false;
                                    builder.Append(Uri.EscapeDataString(current.Key ?? string.Empty));
                                    builder.Append('=');
                                    builder.Append(num.ToString());
                                }
                                continue;
                            }
                            if (!flag) {
                                builder.Append('&');
                            }
                            flag = false;
                            builder.Append(Uri.EscapeDataString(current.Key ?? string.Empty));
                            builder.Append('=');
                            // Reaching this line with an array means it was an empty int[]; the
                            // value stays empty.
                            if (numArray != null) {
                                continue;
                            }
                            string str = current.Value as string;
                            if (str != null) {
                                builder.Append(Uri.EscapeDataString(str));
                                continue;
                            }
                            object obj3 = current.Value;
                            if (obj3 is DateTime) {
                                DateTime time2 = (DateTime)obj3;
                                builder.Append(Uri.EscapeDataString(time2.ToString(StringResources.GetString(47189), CultureInfo.InvariantCulture)));
                                continue;
                            }
                            if (obj3 is bool) {
                                bool flag3 = (bool)obj3;
                                builder.Append(flag3 ? StringResources.GetString(47221) : StringResources.GetString(47229));
                                continue;
                            }
                            IEnumerable enumerable = current.Value as IEnumerable;
                            if (enumerable != null) {
                                List<string> list = new List<string>();
                                foreach (object item in enumerable) {
                                    string text = (item != null) ? item.ToString() : null;
                                    list.Add(text ?? string.Empty);
                                }
                                if (list.Count > 0) {
                                    builder.Append(Uri.EscapeDataString(string.Join(StringResources.GetString(47118), list)));
                                }
                                continue;
                            }
                            builder.Append(Uri.EscapeDataString(Convert.ToString(current.Value, CultureInfo.InvariantCulture)));
                            continue;
                        }
                        // Null values write "key=" with no value, matching the form encoder.
                        if (!flag) {
                            builder.Append('&');
                        }
                        flag = false;
                        builder.Append(Uri.EscapeDataString(current.Key ?? string.Empty));
                        builder.Append('=');
                    }
                }
                return builder.ToString();
            }
            /// <summary>
            /// Returns a new case-insensitive dictionary in which keys found in the alias table are
            /// renamed and all other keys are kept. A null or empty input is returned as the same
            /// instance rather than copied.
            /// </summary>
            private static IDictionary<string, object> NormalizeParameters(IDictionary<string, object> parameters, string name) {
                if ((parameters == null) || (parameters.Count == 0)) {
                    return parameters;
                }
                // The alias table is case-insensitive, so a key matches whatever its casing. Two
                // different aliases map to the same target name.
                Dictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                dictionary.Add(StringResources.GetString(46134), StringResources.GetString(45414));
                dictionary.Add(StringResources.GetString(45329), StringResources.GetString(45414));
                dictionary.Add(StringResources.GetString(45322), StringResources.GetString(45368));
                dictionary.Add(StringResources.GetString(46068), StringResources.GetString(45913));
                dictionary.Add(StringResources.GetString(45752), StringResources.GetString(45685));
                dictionary.Add(StringResources.GetString(45590), StringResources.GetString(45568));
                dictionary.Add(StringResources.GetString(45627), StringResources.GetString(45619));
                dictionary.Add(StringResources.GetString(45612), StringResources.GetString(49585));
                dictionary.Add(StringResources.GetString(49572), StringResources.GetString(65460));
                Dictionary<string, string> dictionary2 = dictionary;
                Dictionary<string, object> dictionary3 = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                using (IEnumerator<KeyValuePair<string, object>> enumerator = parameters.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        KeyValuePair<string, object> current = enumerator.Current;
                        string j;
                        // Because the result dictionary is also case-insensitive, two input keys
                        // that end up with the same name, by alias or by casing, collapse into one
                        // entry. The one enumerated last wins.
                        string str = (dictionary2.TryGetValue(current.Key, out j) ? j : current.Key);
                        // For this one key, a null value or an empty int[] is stored as null. Both
                        // then serialize as "key=" in ToQueryString and ToFormEncoded, where an
                        // empty array would otherwise be handled differently.
                        if (string.Equals(current.Key, StringResources.GetString(65407), StringComparison.OrdinalIgnoreCase)) {
                            if (current.Value != null) {
                                int[] source = current.Value as int[];
                                if ((source == null) || (source.Length != 0)) {
                                    dictionary3[str] = current.Value;
                                    continue;
                                }
                            }
                            dictionary3[str] = null;
                            continue;
                        }
                        dictionary3[str] = current.Value;
                    }
                }
                return dictionary3;
            }
            /// <summary>
            /// Writes a flat JSON object. Each key is escaped by StringEscaper and quoted, each
            /// value comes from ValueSerializer, and pairs are separated by commas. An empty
            /// dictionary gives "{}".
            /// </summary>
            private static string ToJson(IDictionary<string, object> parameters) {
                if (parameters == null) {
                    // A null dictionary returns a fixed resource string rather than an empty
                    // object.
                    return StringResources.GetString(63966);
                }
                StringBuilder builder = new StringBuilder();
                bool flag = true;
                builder.Append('{');
                using (IEnumerator<KeyValuePair<string, object>> enumerator = parameters.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        KeyValuePair<string, object> current = enumerator.Current;
                        if (!flag) {
                            builder.Append(',');
                        }
                        flag = false;
                        builder.Append('"');
                        builder.Append(StringEscaper.Escape(current.Key ?? string.Empty));
                        builder.Append('"');
                        // The text placed between each quoted key and its serialized value comes
                        // from StringResources.
                        builder.Append(StringResources.GetString(63899));
                        builder.Append(ValueSerializer.Serialize(current.Value));
                    }
                }
                builder.Append('}');
                return builder.ToString();
            }
        }
    }
}
