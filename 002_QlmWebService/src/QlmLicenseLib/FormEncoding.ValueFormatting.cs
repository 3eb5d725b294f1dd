/*
 * Turns arbitrary .NET values into text fragments built from braces, brackets, commas and
 * resource-table strings, escaping string content one character at a time. FormatValue and
 * FormatValueCompact test a value against an ordered chain of type checks and return at the first
 * match. Nested dictionary values, list items and property values go to SerializeValue,
 * string-keyed dictionaries go to BuildJsonObject, and every key, string and fallback text passes
 * through EscapeString. The two formatters differ only in which resource strings they use and in
 * FormatValue's extra reflection branch for plain objects. The static constructor fills
 * KnownMethods, and InvokeAsync refuses to run until License is set.
 */
namespace QlmLicenseLib {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    internal static partial class FormEncoding {
        internal sealed partial class FormEncoder : SoapClientBase {
            /// <summary>
            /// The order of checks matters. A Dictionary&lt;string, object&gt; matches both
            /// dictionary tests and takes the first, and every dictionary is also IEnumerable, so
            /// the map branches must come before the list branch. Types not in the numeric list,
            /// such as sbyte, ushort or char, are value types and fall through to the final
            /// ToString branch, so the char 'A' comes out as A between two copies of the wrapping
            /// string.
            /// </summary>
            private static string FormatValue(object? value) {
                if (value == null) {
                    // Null is checked first because every later branch calls members on value; it
                    // maps to a fixed resource string with no wrapping.
                    return StringTable.GetResourceString(127957);
                }
                if (value is string s) {
                    // The same resource string goes on both sides of the escaped text, so an empty
                    // string still yields the two wrappers with nothing between them.
                    return StringTable.GetResourceString(127952) + EscapeString(s) + StringTable.GetResourceString(127952);
                }
                if (value is bool b) {
                    return b ? StringTable.GetResourceString(127887) : StringTable.GetResourceString(127907);
                }
                if (value is int or long or short or byte or uint or ulong or decimal or double or float) {
                    // The invariant culture keeps the decimal separator independent of the thread
                    // culture, so 1.5 stays 1.5 rather than 1,5; numbers are not wrapped.
                    return Convert.ToString(value, CultureInfo.InvariantCulture)!;
                }
                if (value is DateTime dt) {
                    // The date pattern is itself a resource string; it is applied with the
                    // invariant culture and the result is wrapped like a string.
                    return StringTable.GetResourceString(127952) + dt.ToString(StringTable.GetResourceString(127882), CultureInfo.InvariantCulture) + StringTable.GetResourceString(127952);
                }
                if (value is IDictionary<string, object> dict) {
                    return BuildJsonObject(dict);
                }

                // Non-generic dictionaries such as Hashtable, or a Dictionary<int, string>, land
                // here; each key is converted with Convert.ToString and escaped, then followed by
                // a separator resource string.
                if (value is IDictionary idRelay) {
                    StringBuilder sbMapRelay = new();
                    bool firstRelay = true;
                    sbMapRelay.Append('{');
                    foreach (DictionaryEntry entryRelay in idRelay) {
                        // The flag suppresses the comma before the first entry, so an empty
                        // dictionary gives just the opening and closing brace.
                        if (!firstRelay) {
                            sbMapRelay.Append(',');
                        }
                        firstRelay = false;
                        sbMapRelay.Append('"')
                            .Append(EscapeString(Convert.ToString(entryRelay.Key)!))
                            .Append(StringTable.GetResourceString(127610));
                        sbMapRelay.Append(SerializeValue(entryRelay.Value));
                    }
                    sbMapRelay.Append('}');
                    return sbMapRelay.ToString();
                }

                // Strings have already returned above, so this reaches arrays, lists and other
                // sequences; an empty sequence gives the two brackets alone.
                if (value is IEnumerable enRelay && value is not string) {
                    StringBuilder sbArrRelay = new();
                    bool firstRelayArr = true;
                    sbArrRelay.Append('[');
                    foreach (object? itemRelay in enRelay) {
                        if (!firstRelayArr) {
                            sbArrRelay.Append(',');
                        }
                        firstRelayArr = false;
                        sbArrRelay.Append(SerializeValue(itemRelay));
                    }
                    sbArrRelay.Append(']');
                    return sbArrRelay.ToString();
                }

                Type relayType = value.GetType();
                // Only reference types other than string reach reflection; structs such as Guid
                // skip it and use ToString.
                if (!relayType.IsPrimitive && !relayType.IsValueType && relayType != typeof(string)) {
                    PropertyInfo[] relayProps = relayType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    // A class with no public instance properties falls through to the ToString
                    // branch instead of producing an empty object.
                    if (relayProps.Length > 0) {
                        StringBuilder sbObjRelay = new();
                        bool firstRelayProp = true;
                        sbObjRelay.Append('{');
                        foreach (PropertyInfo propRelay in relayProps) {
                            // Write-only properties have no getter and are skipped.
                            if (!propRelay.CanRead) {
                                continue;
                            }

                            object? valRelay;
                            // A getter that throws, or an indexer, which GetValue rejects without
                            // index arguments, is skipped rather than failing the whole value. The
                            // comma is added only after a successful read, so skipped properties
                            // leave no stray separators; if every property is skipped, the result
                            // is just the two braces.
                            try {
                                valRelay = propRelay.GetValue(value);
                            } catch {
                                continue;
                            }
                            if (!firstRelayProp) {
                                sbObjRelay.Append(',');
                            }
                            firstRelayProp = false;
                            // Property names are escaped and separated exactly as dictionary keys
                            // are.
                            sbObjRelay.Append('"').Append(EscapeString(propRelay.Name)).Append(StringTable.GetResourceString(127610));
                            sbObjRelay.Append(SerializeValue(valRelay));
                        }
                        sbObjRelay.Append('}');
                        return sbObjRelay.ToString();
                    }
                }

                // Fallback for everything unmatched: the ToString text, escaped and wrapped.
                return StringTable.GetResourceString(127952) + EscapeString(value.ToString()!) + StringTable.GetResourceString(127952);
            }

            /// <summary>
            /// Mirrors FormatValue's chain with a second set of resource strings for null,
            /// booleans, wrapping, the date pattern and the key separator. It has no reflection
            /// branch, so a plain class instance goes straight to its ToString text.
            /// </summary>
            private static string FormatValueCompact(object? value) {
                if (value == null) {
                    return StringTable.GetResourceString(128504);
                }
                if (value is string s) {
                    return StringTable.GetResourceString(122930) + EscapeString(s) + StringTable.GetResourceString(122930);
                }
                if (value is bool b) {
                    return b ? StringTable.GetResourceString(123907) : StringTable.GetResourceString(123086);
                }
                if (value is int or long or short or byte or uint or ulong or decimal or double or float) {
                    return Convert.ToString(value, CultureInfo.InvariantCulture)!;
                }
                if (value is DateTime dt) {
                    return StringTable.GetResourceString(122930) + dt.ToString(StringTable.GetResourceString(124032), CultureInfo.InvariantCulture) + StringTable.GetResourceString(122930);
                }
                if (value is IDictionary<string, object> dict) {
                    return BuildJsonObject(dict);
                }

                if (value is IDictionary idRelay) {
                    StringBuilder sbMapRelay = new();
                    bool firstRelay = true;
                    sbMapRelay.Append('{');
                    foreach (DictionaryEntry entryRelay in idRelay) {
                        if (!firstRelay) {
                            sbMapRelay.Append(',');
                        }
                        firstRelay = false;
                        sbMapRelay.Append('"')
                            .Append(EscapeString(Convert.ToString(entryRelay.Key)!))
                            .Append(StringTable.GetResourceString(125822));
                        sbMapRelay.Append(SerializeValue(entryRelay.Value));
                    }
                    sbMapRelay.Append('}');
                    return sbMapRelay.ToString();
                }

                if (value is IEnumerable enRelay && value is not string) {
                    StringBuilder sbArrRelay = new();
                    bool firstRelayArr = true;
                    sbArrRelay.Append('[');
                    foreach (object? itemRelay in enRelay) {
                        if (!firstRelayArr) {
                            sbArrRelay.Append(',');
                        }
                        firstRelayArr = false;
                        sbArrRelay.Append(SerializeValue(itemRelay));
                    }
                    sbArrRelay.Append(']');
                    return sbArrRelay.ToString();
                }

                // Any value not matched above ends here, class instances included.
                return StringTable.GetResourceString(122930) + EscapeString(value.ToString()!) + StringTable.GetResourceString(122930);
            }

            /// <summary>
            /// Returns an empty string for both null and empty input, so callers can pass
            /// Convert.ToString or ToString results straight in.
            /// </summary>
            private static string EscapeString(string? s) {
                if (string.IsNullOrEmpty(s)) {
                    return string.Empty;
                }

                StringBuilder sb = new();
                // The loop walks UTF-16 code units, so a character outside the Basic Multilingual
                // Plane is handled as two separate surrogate units, each taking the numeric
                // branch.
                for (int i = 0; i < s.Length; i++) {
                    char c = s[i];
                    switch (c) {
                        // Seven characters have dedicated replacement strings; every other
                        // character goes to the default branch.
                        case '"':
                            sb.Append(StringTable.GetResourceString(125326));
                            break;
                        case '\\':
                            sb.Append(StringTable.GetResourceString(125255));
                            break;
                        case '\b':
                            sb.Append(StringTable.GetResourceString(70257));
                            break;
                        case '\f':
                            sb.Append(StringTable.GetResourceString(71344));
                            break;
                        case '\n':
                            sb.Append(StringTable.GetResourceString(70982));
                            break;
                        case '\r':
                            sb.Append(StringTable.GetResourceString(73492));
                            break;
                        case '\t':
                            sb.Append(StringTable.GetResourceString(73448));
                            break;
                        default:
                            // Anything below space (0x20) or above '~' (0x7E) is written as a
                            // resource prefix followed by its code, formatted with a resource
                            // format string. For example, 'é' has code 233 and DEL has 127, so
                            // both take this path, while printable ASCII is copied unchanged.
                            if (c < ' ' || c > '~') {
                                int cv = c;
                                sb.Append(StringTable.GetResourceString(73445) + cv.ToString(StringTable.GetResourceString(73442)));
                            } else {
                                sb.Append(c);
                            }

                            break;
                    }
                }

                return sb.ToString();
            }

            /// <summary>
            /// Builds the set of known method names once per type, before the first use. The
            /// comparer comes from KnownMethodNameComparer.Get(), and it decides whether lookups ignore case and
            /// how duplicate entries collapse.
            /// </summary>
            static FormEncoder() {
                // The collection initializer calls Add for each of the 32 entries. HashSet.Add
                // returns false rather than throwing on a duplicate, so the set ends up smaller if
                // the comparer treats two names as equal.
                HashSet<string> b = new(KnownMethodNameComparer.Get()) {
                    StringTable.GetResourceString(73367),
                    StringTable.GetResourceString(73070),
                    StringTable.GetResourceString(73043),
                    StringTable.GetResourceString(73016),
                    StringTable.GetResourceString(72980),
                    StringTable.GetResourceString(73214),
                    StringTable.GetResourceString(73175),
                    StringTable.GetResourceString(73154),
                    StringTable.GetResourceString(73133),
                    StringTable.GetResourceString(73104),
                    StringTable.GetResourceString(66492),
                    StringTable.GetResourceString(66476),
                    StringTable.GetResourceString(66464),
                    StringTable.GetResourceString(66128),
                    StringTable.GetResourceString(66225),
                    StringTable.GetResourceString(65941),
                    StringTable.GetResourceString(65923),
                    StringTable.GetResourceString(65628),
                    StringTable.GetResourceString(66702),
                    StringTable.GetResourceString(68624),
                    StringTable.GetResourceString(68851),
                    StringTable.GetResourceString(79839),
                    StringTable.GetResourceString(79770),
                    StringTable.GetResourceString(79474),
                    StringTable.GetResourceString(79403),
                    StringTable.GetResourceString(79398),
                    StringTable.GetResourceString(79374),
                    StringTable.GetResourceString(79612),
                    StringTable.GetResourceString(79587),
                    StringTable.GetResourceString(79565),
                    StringTable.GetResourceString(79550),
                    StringTable.GetResourceString(79533),
                };
                // The set is assigned only after it is fully populated, and the runtime runs a
                // static constructor once, before the type is first used.
                KnownMethods = b;
            }

            /// <summary>
            /// Convenience overload that passes the current License to the overload that takes it
            /// explicitly.
            /// </summary>
            public async Task<string> InvokeAsync(string product, string version, IDictionary<string, object> payload, CancellationToken cancellationToken) {
                // Fails fast with InvalidOperationException when no License is set, before any
                // request work starts.
                if (License == null) {
                    throw new InvalidOperationException(StringTable.GetResourceString(79198));
                }

                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                return await InvokeAsync(License, product, version, payload, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
