/*
 * Builds a text request body for a named method and its parameters, and runs the call
 * synchronously through InvokeAsync. The body is put together from fixed fragments looked up in
 * StringTable by number. The method name and every parameter key and value are XML-escaped before
 * they are inserted. Each value type gets its own formatting branch, and the order of those checks
 * matters. Both Invoke overloads end in InvokeAsync, which is not part of this class's shown code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class FormEncoding
    {
        internal sealed partial class AsyncSoapCaller : SoapClientBase
        {
            /// <summary>
            /// Used only by the Invoke overload that takes no license. It stays null when the
            /// parameterless constructor is used.
            /// </summary>
            private readonly QlmLicense license;

            public AsyncSoapCaller()
            {
            }

            public AsyncSoapCaller(QlmLicense license)
            {
                this.license = license;
            }

            public string Invoke(string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs)
            {
                // An instance built without a license can use only the overload that takes one
                // explicitly; this overload throws for it.
                if (license == null)
                {
                    throw new InvalidOperationException(StringTable.GetResourceString(17837));
                }

                return Invoke(license, webServiceUrl, methodName, parameters, timeoutMs);
            }

            public string Invoke(QlmLicense license, string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs)
            {
                // Blocks until InvokeAsync finishes. GetResult rethrows the task's own exception
                // instead of wrapping it in an AggregateException. CancellationToken.None means
                // the call cannot be cancelled from here.
                return InvokeAsync(license, webServiceUrl, methodName, parameters, CancellationToken.None).GetAwaiter().GetResult();
            }

            private static string BuildRequestBody(string methodName, IDictionary<string, object> parameters)
            {
                // The builder starts with room for 8192 characters; a longer body simply grows it.
                var sb = new StringBuilder(8192);

                // The fixed opening fragments go first; the escaped method name is then inserted
                // through a format string.
                sb.Append(StringTable.GetResourceString(17463));
                sb.Append(StringTable.GetResourceString(17544));
                sb.Append(StringTable.GetResourceString(17624));
                sb.Append(StringTable.GetResourceString(17424));
                sb.Append(StringTable.GetResourceString(19266));
                sb.AppendFormat(StringTable.GetResourceString(17578), EncodeParameter(methodName));

                if (parameters != null)
                {
                    foreach (var kv in parameters)
                    {
                        // A null key becomes an empty key instead of failing.
                        var key = kv.Key ?? string.Empty;
                        var escKey = EncodeParameter(key);

                        // A null value uses a separate format that takes only the key.
                        if (kv.Value == null)
                        {
                            sb.AppendFormat(StringTable.GetResourceString(19230), escKey);
                            continue;
                        }

                        // Strings are tested before the IEnumerable branch because a string is
                        // itself enumerable and would otherwise be joined character by character.
                        var asString = kv.Value as string;
                        if (asString != null)
                        {
                            sb.AppendFormat(StringTable.GetResourceString(19406), escKey, EncodeParameter(asString));
                            continue;
                        }

                        if (kv.Value is DateTime)
                        {
                            var dt = (DateTime)kv.Value;
                            // The invariant culture keeps the date text the same whatever the
                            // thread's culture is.
                            sb.AppendFormat(StringTable.GetResourceString(19406), escKey, EncodeParameter(dt.ToString(StringTable.GetResourceString(19391), CultureInfo.InvariantCulture)));
                            continue;
                        }

                        var intArr = kv.Value as int[];
                        if (intArr != null)
                        {
                            // An int[] is handled before the general IEnumerable branch and uses a
                            // different format; for example {1,2,3} becomes 1, 2 and 3 joined by
                            // the separator fragment.
                            sb.AppendFormat(StringTable.GetResourceString(19406), escKey, EncodeParameter(string.Join(StringTable.GetResourceString(19389), intArr)));
                            continue;
                        }

                        var enumerable = kv.Value as IEnumerable;
                        if (enumerable != null && !(kv.Value is string))
                        {
                            var parts = new List<string>();
                            foreach (var item in enumerable)
                            {
                                // A null item becomes an empty string, so the item count stays the
                                // same: [a, null, b] joins as a, an empty entry, then b.
                                parts.Add((item == null ? null : item.ToString()) ?? string.Empty);
                            }
                            sb.AppendFormat(StringTable.GetResourceString(19377), escKey, EncodeParameter(string.Join(StringTable.GetResourceString(19389), parts)));
                            continue;
                        }

                        // Any other value uses its own ToString with no culture argument.
                        sb.AppendFormat(StringTable.GetResourceString(19406), escKey, EncodeParameter(kv.Value.ToString()));
                    }
                }

                // The closing fragment repeats the escaped method name.
                sb.AppendFormat(StringTable.GetResourceString(30025), EncodeParameter(methodName));
                sb.Append(StringTable.GetResourceString(30081));

                return sb.ToString();
            }

            private static string EncodeParameter(string s)
            {
                // A null input becomes empty. Escape turns <, >, &, " and ' into entities; for
                // example a<b becomes a&lt;b.
                var v = s ?? string.Empty;
                return SecurityElement.Escape(v);
            }
        }
    }
}
