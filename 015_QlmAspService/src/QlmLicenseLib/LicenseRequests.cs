/*
 * Builds and sends license requests for a QlmLicense. The request body is made of fixed
 * resource-string fragments around the escaped method name and one escaped entry per argument.
 * Sending blocks on the asynchronous path until its string result is ready. An instance made with
 * the parameterless constructor has no stored license, so only the overload that takes a license
 * explicitly works on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using System.Threading;

namespace QlmLicenseLib
{
    internal static partial class LicenseRequests
    {
        internal sealed partial class LicenseFetcher : JsonWriterBase
        {
            /// <summary>
            /// Set only by the one-argument constructor; it stays null otherwise.
            /// </summary>
            private readonly QlmLicense qlmLicense;

            public LicenseFetcher()
            {
            }

            public LicenseFetcher(QlmLicense qlmLicense)
            {
                this.qlmLicense = qlmLicense;
            }

            public string SendLicenseRequest(string url, string methodName, IDictionary<string, object> arguments, int timeout)
            {
                // Guards the convenience overload, which relies on the stored license.
                if (qlmLicense == null)
                    throw new InvalidOperationException(ResourceStrings.GetMessage(341509));
                return SendLicenseRequest(qlmLicense, url, methodName, arguments, timeout);
            }

            public string SendLicenseRequest(QlmLicense license, string url, string methodName, IDictionary<string, object> arguments, int timeout)
            {
                // Waits synchronously with no cancellation; GetResult rethrows the task's
                // exception directly, not wrapped in an AggregateException.
                var taskAwaiter = SendLicenseRequestAsync(license, url, methodName, arguments, CancellationToken.None).GetAwaiter();
                return taskAwaiter.GetResult();
            }

            private static string BuildRequestBody(string methodName, IDictionary<string, object> arguments)
            {
                var sb = new StringBuilder();
                sb.Append(ResourceStrings.GetMessage(342370));
                sb.Append(ResourceStrings.GetMessage(342291));
                sb.Append(ResourceStrings.GetMessage(342546));
                sb.Append(ResourceStrings.GetMessage(342490));
                sb.Append(ResourceStrings.GetMessage(342660));
                // The method name is written here before the arguments and again after them.
                sb.AppendFormat(ResourceStrings.GetMessage(342634), EncodeParameter(methodName));

                if (arguments != null)
                {
                    foreach (var pair in arguments)
                    {
                        // A null key becomes an empty name rather than failing.
                        var name = EncodeParameter(pair.Key ?? string.Empty);
                        var value = pair.Value;

                        if (value == null)
                        {
                            // Null values use a format that takes only the name.
                            sb.AppendFormat(ResourceStrings.GetMessage(342696), name);
                        }
                        else if (value is string text)
                        {
                            sb.AppendFormat(ResourceStrings.GetMessage(342695), name, EncodeParameter(text));
                        }
                        else if (value is DateTime date)
                        {
                            // Invariant culture keeps the date text independent of the thread's
                            // culture.
                            sb.AppendFormat(ResourceStrings.GetMessage(342695), name, EncodeParameter(date.ToString(ResourceStrings.GetMessage(342710), CultureInfo.InvariantCulture)));
                        }
                        else if (value is int[] numbers)
                        {
                            // Both int[] and string implement IEnumerable, so their branches must
                            // come before the general one. Int arrays reuse the scalar format,
                            // while other sequences use a separate one.
                            sb.AppendFormat(ResourceStrings.GetMessage(342695), name, EncodeParameter(string.Join<int>(ResourceStrings.GetMessage(342748), numbers)));
                        }
                        else if (value is IEnumerable items)
                        {
                            var values = new List<string>();
                            foreach (var item in items)
                                values.Add(item?.ToString() ?? string.Empty);
                            sb.AppendFormat(ResourceStrings.GetMessage(342750), name, EncodeParameter(string.Join(ResourceStrings.GetMessage(342748), values)));
                        }
                        else
                        {
                            // ToString uses the current culture for formattable types such as
                            // double.
                            sb.AppendFormat(ResourceStrings.GetMessage(342695), name, EncodeParameter(value.ToString()));
                        }
                    }
                }

                sb.AppendFormat(ResourceStrings.GetMessage(342752), EncodeParameter(methodName));
                sb.Append(ResourceStrings.GetMessage(342772));
                return sb.ToString();
            }

            private static string EncodeParameter(string value)
            {
                var s = value;
                if (s == null)
                    s = string.Empty;
                // SecurityElement.Escape replaces <, >, &, " and ' with XML entities.
                return SecurityElement.Escape(s);
            }
        }
    }
}
