/*
 * Sends a named request for a license and returns the response text, and builds a request body
 * from a method name and its parameters. The blocking Execute waits on PostAsync, and the
 * one-argument-less overload uses the license given to the constructor. FormatParameters writes
 * fixed header fragments, then the method name, then each parameter in the dictionary's
 * enumeration order, then the method name again and a trailer. Each parameter value is converted
 * to text by its runtime type, and every piece goes through EscapeValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using QlmLicenseLib;

internal static partial class JsonSerialization
{
    internal sealed partial class AsyncLicenseClient : ApiRequestBase
    {
        /// <summary>
        /// Null when the parameterless constructor was used, in which case the overload of Execute
        /// without a license throws instead of posting.
        /// </summary>
        private readonly QlmLicense license;

        public AsyncLicenseClient()
        {
        }

        public AsyncLicenseClient(QlmLicense license)
        {
            this.license = license;
        }

        public string Execute(string methodName, string endpoint, IDictionary<string, object> arguments, int timeout)
        {
            // Fails before any request is sent, using an exception built by ErrorFactory.ndp.
            if (license == null)
            {
                throw ErrorFactory.ndp(StringTable.jkz(29415));
            }

            return Execute(license, methodName, endpoint, arguments, timeout);
        }

        public string Execute(QlmLicense license, string methodName, string endpoint, IDictionary<string, object> arguments, int timeout)
        {
            // Blocks the calling thread until PostAsync finishes, and CancellationToken.None means
            // the wait cannot be cancelled.
            return PostAsync(license, methodName, endpoint, arguments, CancellationToken.None).GetAwaiter().GetResult();
        }

        private static string FormatParameters(string methodName, IDictionary<string, object> parameters)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(StringTable.jkz(29617));
            builder.Append(StringTable.jkz(28924));
            builder.Append(StringTable.jkz(29478));
            builder.Append(StringTable.jkz(29682));
            builder.Append(StringTable.jkz(29448));
            builder.AppendFormat(StringTable.jkz(29550), EscapeValue(methodName));

            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    // A null key is written as an empty name rather than failing.
                    string name = EscapeValue(parameter.Key ?? string.Empty);

                    // A null value gets its own format with the name only, so ToString is never
                    // called on null.
                    if (parameter.Value == null)
                    {
                        builder.AppendFormat(StringTable.jkz(28858), name);
                        continue;
                    }

                    string text = parameter.Value as string;
                    if (text != null)
                    {
                        builder.AppendFormat(StringTable.jkz(27304), name, EscapeValue(text));
                        continue;
                    }

                    if (parameter.Value is DateTime date)
                    {
                        // Invariant culture keeps the date text independent of the current
                        // thread's culture settings.
                        builder.AppendFormat(StringTable.jkz(27304), name, EscapeValue(date.ToString(StringTable.jkz(27035), CultureInfo.InvariantCulture)));
                        continue;
                    }

                    // This check comes before the general IEnumerable branch, so an int array uses
                    // the 27304 format, while other collections use 25071.
                    int[] numbers = parameter.Value as int[];
                    if (numbers != null)
                    {
                        builder.AppendFormat(StringTable.jkz(27304), name, EscapeValue(string.Join<int>(StringTable.jkz(25069), numbers)));
                        continue;
                    }

                    IEnumerable items = parameter.Value as IEnumerable;
                    if (items != null && !(parameter.Value is string))
                    {
                        List<string> values = new List<string>();
                        foreach (object item in items)
                        {
                            // Null items become empty strings, so a list of two items with one
                            // null still yields two joined entries.
                            values.Add(item?.ToString() ?? string.Empty);
                        }

                        builder.AppendFormat(StringTable.jkz(25071), name, EscapeValue(string.Join(StringTable.jkz(25069), values)));
                    }
                    else
                    {
                        builder.AppendFormat(StringTable.jkz(27304), name, EscapeValue(parameter.Value.ToString()));
                    }
                }
            }

            builder.AppendFormat(StringTable.jkz(24975), EscapeValue(methodName));
            builder.Append(StringTable.jkz(39862));
            return builder.ToString();
        }

        private static string EscapeValue(string value)
        {
            string text = value;
            // Null is replaced with an empty string, so wse never receives null.
            if (value == null)
            {
                text = string.Empty;
            }

            return SingletonHolder218.wse(text);
        }
    }
}
