/*
 * Builds a request body from a method name and a dictionary of values, and sends license requests
 * through a fetcher that may hold a license. The instance SendRequest overload checks the stored
 * license, then forwards to the overload that takes a license explicitly, which blocks on
 * SendRequestAsync. BuildFormBody places fixed leading and trailing pieces, each with the escaped
 * method name, around one entry per dictionary pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using System.Threading;
using QlmLicenseLib;

internal static partial class ConversionHelpers
{
    internal sealed partial class LicenseFetcher : IJsonSerializer
    {
        /// <summary>
        /// Set only by the one-argument constructor; after the parameterless constructor it stays
        /// null and the four-argument SendRequest throws.
        /// </summary>
        private readonly QlmLicense license;

        public LicenseFetcher()
        {
        }

        public LicenseFetcher(QlmLicense license)
        {
            this.license = license;
        }

        public string SendRequest(string domain, string userName, IDictionary<string, object> arguments, int timeout)
        {
            if (license == null)
            {
                throw ExceptionFactory.Create(StringTable.Lookup(109754));
            }

            return SendRequest(license, domain, userName, arguments, timeout);
        }

        public string SendRequest(QlmLicense license, string productCode, string scopeName, IDictionary<string, object> parameters, int timeout)
        {
            // GetAwaiter().GetResult() blocks the caller until the task finishes, and
            // CancellationToken.None means the wait cannot be cancelled here.
            return SendRequestAsync(license, productCode, scopeName, parameters, CancellationToken.None).GetAwaiter().GetResult();
        }

        private static string BuildFormBody(string methodName, IDictionary<string, object> values)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(StringTable.Lookup(107424));
            builder.Append(StringTable.Lookup(106625));
            builder.Append(StringTable.Lookup(107401));
            builder.Append(StringTable.Lookup(106697));
            builder.Append(StringTable.Lookup(107269));
            builder.AppendFormat(StringTable.Lookup(107348), EncodeFormValue(methodName));

            if (values != null)
            {
                foreach (KeyValuePair<string, object> pair in values)
                {
                    string name = EncodeFormValue(pair.Key ?? string.Empty);

                    // A null value still produces an entry, written from the name alone.
                    if (pair.Value == null)
                    {
                        builder.AppendFormat(StringTable.Lookup(107131), name);
                        continue;
                    }

                    if (pair.Value is string text)
                    {
                        builder.AppendFormat(StringTable.Lookup(107093), name, EncodeFormValue(text));
                        continue;
                    }

                    // Invariant culture keeps the date text the same whatever the current thread
                    // culture is.
                    if (pair.Value is DateTime date)
                    {
                        builder.AppendFormat(StringTable.Lookup(107093), name, EncodeFormValue(date.ToString(StringTable.Lookup(107046), CultureInfo.InvariantCulture)));
                        continue;
                    }

                    // Checked before the general IEnumerable branch, so an int[] such as {1, 2, 3}
                    // is joined by string.Join<int> with the table separator.
                    if (pair.Value is int[] numbers)
                    {
                        builder.AppendFormat(StringTable.Lookup(107093), name, EncodeFormValue(string.Join<int>(StringTable.Lookup(107044), numbers)));
                        continue;
                    }

                    // Each item goes through ToString, a null item becomes an empty string, and
                    // the joined text uses a different format from single values.
                    if (pair.Value is IEnumerable items && !(pair.Value is string))
                    {
                        List<string> parts = new List<string>();
                        foreach (object item in items)
                        {
                            parts.Add(item?.ToString() ?? string.Empty);
                        }

                        builder.AppendFormat(StringTable.Lookup(107042), name, EncodeFormValue(string.Join(StringTable.Lookup(107044), parts)));
                    }
                    else
                    {
                        // Any other value, such as a bool or double, is written with its own
                        // ToString.
                        builder.AppendFormat(StringTable.Lookup(107093), name, EncodeFormValue(pair.Value.ToString()));
                    }
                }
            }

            builder.AppendFormat(StringTable.Lookup(107535), EncodeFormValue(methodName));
            builder.Append(StringTable.Lookup(107544));
            return builder.ToString();
        }

        private static string EncodeFormValue(string value)
        {
            // SecurityElement.Escape turns &, <, >, quotes and apostrophes into XML entities, and
            // null becomes an empty string before escaping.
            return SecurityElement.Escape(value ?? string.Empty);
        }
    }
}
