/*
 * Builds SOAP 1.1 request envelopes and offers synchronous entry points that run an asynchronous
 * license call to completion. A fetcher built with a license uses it in the short Invoke overload.
 * One built without a license makes that overload throw, so callers must use the overload that
 * takes a license. BuildRequestXml wraps the method element, in the tempuri.org namespace, around
 * one child element per parameter, turning each value into text by its type. Every name and value
 * passes through EscapeXml.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

namespace QlmLicenseLib
{
    internal static partial class Conversions
    {
        internal sealed partial class LicenseFetcher
            : ConverterBase
        {
            /// <summary>
            /// Set only by the one-argument constructor and null after the parameterless one.
            /// </summary>
            private readonly QlmLicense license;

            public LicenseFetcher() { }
            public LicenseFetcher(QlmLicense license) => this.license = license;

            public string Invoke(
                string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs)
            {
                // Guards fetchers created without a license, since the short overload has nothing
                // else to pass on.
                if (this.license == null)
                    throw new InvalidOperationException(string.Empty);

                return this.Invoke(this.license, webServiceUrl, methodName, parameters, timeoutMs);
            }

            /// <summary>
            /// Blocks the calling thread with GetAwaiter().GetResult(), so a failure surfaces as
            /// the task's own exception rather than an AggregateException. CancellationToken.None
            /// means the wait cannot be cancelled.
            /// </summary>
            public string Invoke(
                QlmLicense license,
                string webServiceUrl,
                string methodName,
                IDictionary<string, object> parameters,
                int timeoutMs)
                => this.InvokeAsync(license, webServiceUrl, methodName, parameters, CancellationToken.None)
                    .GetAwaiter()
                    .GetResult();

            private static string BuildRequestXml(string methodName, IDictionary<string, object> parameters)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                builder.Append("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                builder.Append("<soap:Body>");
                builder.AppendFormat("<{0} xmlns=\"http://tempuri.org/\">", EscapeXml(methodName));
                if (parameters != null)
                {
                    using (IEnumerator<KeyValuePair<string, object>> enumerator = parameters.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            KeyValuePair<string, object> keyValuePair = enumerator.Current;
                            // A null key is written as an empty element name.
                            string key = keyValuePair.Key ?? string.Empty;
                            string name = EscapeXml(key);
                            if (keyValuePair.Value == null)
                            {
                                // A null value becomes a self-closing element marked xsi:nil,
                                // which depends on the xsi prefix declared on the envelope.
                                builder.AppendFormat("<{0} xsi:nil=\"true\" />", name);
                                continue;
                            }
                            if (keyValuePair.Value is string text)
                            {
                                builder.AppendFormat("<{0}>{1}</{0}>", name, EscapeXml(text));
                                continue;
                            }
                            if (keyValuePair.Value is DateTime date)
                            {
                                // The "s" format with the invariant culture gives
                                // yyyy-MM-ddTHH:mm:ss, with no fractional seconds and no offset.
                                builder.AppendFormat(
                                    "<{0}>{1}</{0}>",
                                    name,
                                    EscapeXml(date.ToString("s", CultureInfo.InvariantCulture)));
                                continue;
                            }
                            // Integer arrays are joined with commas, so new[] {1, 2, 3} becomes
                            // "1,2,3".
                            if (keyValuePair.Value is int[] array)
                            {
                                builder.AppendFormat(
                                    "<{0}>{1}</{0}>", name, EscapeXml(string.Join<int>(",", array)));
                                continue;
                            }
                            // Other collections are joined the same way, with null items written
                            // as empty text, so { "a", null, "b" } becomes "a,,b".
                            if (keyValuePair.Value is IEnumerable enumerable && !(keyValuePair.Value is string))
                            {
                                List<string> list = new List<string>();
                                foreach (object item in enumerable)
                                {
                                    list.Add(item?.ToString() ?? string.Empty);
                                }
                                builder.AppendFormat(
                                    "<{0}>{1}</{0}>", name, EscapeXml(string.Join(",", list)));
                                continue;
                            }
                            // Any other value uses its own ToString, so numbers such as doubles
                            // follow the current culture's formatting.
                            builder.AppendFormat(
                                "<{0}>{1}</{0}>", name, EscapeXml(keyValuePair.Value.ToString()));
                        }
                    }
                }
                // The closing tag uses the same escaped name as the opening tag so the two match.
                builder.AppendFormat("</{0}>", EscapeXml(methodName));
                builder.Append("</soap:Body>");
                builder.Append("</soap:Envelope>");
                return builder.ToString();
            }

            private static string EscapeXml(string s)
            {
                string text = s ?? string.Empty;
                // SecurityElement.Escape replaces <, >, &, " and ' with entities, so "a<b" becomes
                // "a&lt;b". Null input has already become empty text.
                return System.Security.SecurityElement.Escape(text);
            }
        }
    }
}
