/*
 * Sends license requests to a server address, taken from the given product id or read from the
 * license, and also turns strings into escaped literals. SendLicenseRequestAsync builds one or two
 * candidate endpoints and tries them in order. It uses either a GET with a query string or a
 * form-urlencoded POST, chosen from the suffix, and returns the first non-empty response.
 * QueryProviderAsync needs the License property set before it hands the work to ProviderRequests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class LicenseRequests
{
    internal sealed partial class IdentifierFormatter : FormatterBase
    {
        private static String EscapeLiteral(String input)
        {
            if (String.IsNullOrEmpty(input)) return String.Empty;
            StringBuilder sb = new StringBuilder();
            Int32 i_in;
            for (i_in = 0; i_in < input.Length; i_in++)
            {
                Char c_in = input[i_in];
                switch (c_in)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c_in >= 32 && c_in <= 126)
                            sb.Append(c_in);
                        else
                            sb.AppendFormat("\\u{0:X4}", (Int32)c_in);
                        break;
                }
            }
            return sb.ToString();
        }

        internal async Task<string> QueryProviderAsync(
            String providerName, String providerType,
            IDictionary<string, Object> parameters, CancellationToken cancellationToken)
        {
            // Fails here rather than passing a null license on to ProviderRequests.
            if (License == null)
                throw new InvalidOperationException("The license is not set.");

            return await ProviderRequests.QueryAsync(this, License, providerName, providerType, parameters, cancellationToken).ConfigureAwait(false);
        }

        internal async Task<string> SendLicenseRequestAsync(
            QlmLicense license, String productId, String suffix,
            IDictionary<string, Object> parameters, CancellationToken cancellationToken)
        {
            // A blank productId falls back to the id read from the license; trimming comes after,
            // so a whitespace-only result from either source is rejected below.
            String activationKey = String.IsNullOrWhiteSpace(productId) ? LicenseIdReader.Read(license) : productId;
            activationKey = activationKey?.Trim();
            if (String.IsNullOrWhiteSpace(activationKey))
                throw new ArgumentException("No server address is available.");

            try
            {
                // If formatting throws, the trimmed value is kept unchanged.
                activationKey = KeyFormatting.Format(LicenseProducts.Get(license), activationKey, LicenseVersions.Get(license));
            }
            catch
            {
            }

            // Adds a slash so the suffix can be appended; for example "host" becomes "host/".
            if (!activationKey.Contains("/"))
                activationKey = activationKey + "/";

            List<string> candidateKeys = new List<string>();
            // An address that already names an .asmx service is tried only with the suffix; any
            // other address is tried bare first, then with the suffix, e.g. "host/" and then
            // "host/x".
            if (activationKey.IndexOf(".asmx", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                candidateKeys.Add(activationKey + suffix);
            }
            else
            {
                candidateKeys.Add(activationKey);
                candidateKeys.Add(activationKey + suffix);
            }

            Dictionary<string, string> headers = HeaderBuilder.Build(this, license);
            // Chooses GET or POST once, and that choice applies to every candidate.
            bool useSuffix = SuffixFlags.IsGet(suffix);
            // Holds the error from the latest failed attempt; it is rethrown only if no candidate
            // returns a non-empty response.
            Exception firstError = null;

            foreach (String endpoint in candidateKeys)
            {
                // Checked before each attempt, so a cancel stops the loop between endpoints.
                cancellationToken.ThrowIfCancellationRequested();

                if (useSuffix)
                {
                    try
                    {
                        String tenant = ParameterLookup.BuildQuery(parameters);
                        String requestUrl = endpoint + (String.IsNullOrEmpty(tenant) ? "" : "?" + tenant);
                        String responseValue = await RequestBuilder2.GetAsync(requestUrl, headers, license, cancellationToken).ConfigureAwait(false);
                        // An empty response does not count as success; the loop moves on to the
                        // next candidate.
                        if (!String.IsNullOrEmpty(responseValue))
                            return responseValue;
                    }
                    catch (Exception caughtError)
                    {
                        firstError = caughtError;
                    }
                }
                else
                {
                    try
                    {
                        String keyName = DictionaryFormatter.Format(parameters);
                        String keyValue = await RequestSender.PostAsync(endpoint, keyName, "application/x-www-form-urlencoded", headers, license, cancellationToken).ConfigureAwait(false);
                        if (!String.IsNullOrEmpty(keyValue))
                            return keyValue;
                    }
                    catch (Exception lastError)
                    {
                        firstError = lastError;
                    }
                }
            }

            // When no exception was caught because every candidate answered empty, a generic
            // failure is thrown instead.
            throw firstError ?? new InvalidOperationException("The license request failed.");
        }
    }

    internal sealed partial class PostRequestState
    {
        /// <summary>
        /// Carries the token, target, content type, license, headers and body for one POST as
        /// public fields with no checks.
        /// </summary>
        public CancellationToken Token;
        public string Url;
        public string ContentType;
        public QlmLicense License;
        public IDictionary<string, string> Headers;
        public string Body;
    }
}
