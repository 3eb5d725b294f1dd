/*
 * Resolves a license service endpoint, expands it into candidate URLs and asks each in turn for an
 * answer. For each candidate, FetchAsync first runs ExecuteLicenseCallAsync on a worker thread; a
 * blank result or a MissingMethodException falls back to a POST through InstanceHolder276 with a
 * prebuilt address and headers. Any other failure is stored and the next candidate is tried.
 * DictionarySerializer's Fetch overloads block on a FetchAsync call without cancellation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class LicenseRequests
{
    internal sealed partial class LicenseClient : ActivatorBase
    {
        // Tries each candidate endpoint in turn and returns the first non-empty answer.
        public async Task<string> FetchAsync(QlmLicense license, string key, string product, IDictionary<string, object> parameters, CancellationToken cancellation)
        {
            // An explicit key wins as the endpoint, and the license is consulted only when the key
            // is null or empty; a null or whitespace-only result then fails the check below.
            string source = string.IsNullOrEmpty(key) ? ServiceUrlResolver.Resolve(license) : key;
            string endpoint = source?.Trim();
            if (string.IsNullOrEmpty(endpoint))
                throw new InvalidOperationException(StringTable.Get(43624));

            List<string> candidates = new List<string>();
            // An endpoint already ending with this suffix is the only candidate; otherwise the
            // separator is appended at most once and four suffixed URLs are tried in list order.
            if (endpoint.EndsWith(StringTable.Get(43754), StringComparison.OrdinalIgnoreCase))
            {
                candidates.Add(endpoint);
            }
            else
            {
                if (!endpoint.EndsWith(StringTable.Get(43710)))
                    endpoint = endpoint + StringTable.Get(43710);
                candidates.Add(endpoint + StringTable.Get(53553));
                candidates.Add(endpoint + StringTable.Get(55263));
                candidates.Add(endpoint + StringTable.Get(53546));
                candidates.Add(endpoint + StringTable.Get(53553));
            }

            string path = CaptionNormalizer.Normalize(product ?? string.Empty);
            if (parameters != null)
            {
                // A parameter with the reserved name overrides the path and is not sent on.
                foreach (string currentKey in new List<string>(parameters.Keys))
                {
                    if (string.Equals(currentKey, StringTable.Get(54897), StringComparison.OrdinalIgnoreCase))
                    {
                        object currentValue = parameters[currentKey];
                        if (currentValue != null)
                            path = CaptionNormalizer.Normalize(Convert.ToString(currentValue));
                        Dictionary<string, object> copy = new Dictionary<string, object>(parameters, StringComparer.OrdinalIgnoreCase);
                        copy.Remove(currentKey);
                        parameters = copy;
                        break;
                    }
                }
            }

            // The trailing-period strip runs only when the path ends with this table suffix, and
            // then removes every trailing '.', so "abc.." becomes "abc".
            if (path.EndsWith(StringTable.Get(54882)))
                path = path.TrimEnd('.');
            // The address is built after the override so that it carries the final path and the
            // filtered parameters.
            string address = FormatParameters(path, parameters);

            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            headers.Add(StringTable.Get(54880), string.Concat(StringTable.Get(54829), path, StringTable.Get(56578)));
            // InstanceHolder274 is read twice: once to test for a non-blank value, then again to
            // add it.
            if (!string.IsNullOrWhiteSpace(InstanceHolder274.GetValue(license)))
                headers.Add(StringTable.Get(56823), InstanceHolder274.GetValue(license));

            Exception error = null;
            foreach (string candidate in candidates)
            {
                // This check sits outside the try, so cancellation ends the loop at once instead
                // of being stored as the error.
                cancellation.ThrowIfCancellationRequested();
                try
                {
                    try
                    {
                        string firstResult = await ExecuteLicenseCallAsync(license, candidate, path, parameters, cancellation).ConfigureAwait(false);
                        if (!string.IsNullOrWhiteSpace(firstResult))
                            return firstResult;
                    }
                    catch (MissingMethodException)
                    {
                    }

                    // An exception from either call skips the rest of this candidate and goes to
                    // the outer catch.
                    string secondResult = await InstanceHolder276.PostAsync(candidate, address, StringTable.Get(56432), headers, license, cancellation).ConfigureAwait(false);
                    if (!string.IsNullOrWhiteSpace(secondResult))
                        return secondResult;
                }
                catch (Exception ex)
                {
                    // Only the latest failure is kept. If every candidate answers blank without
                    // throwing, error stays null and the generic exception is thrown.
                    error = ex;
                }
            }

            throw error ?? new InvalidOperationException(StringTable.Get(56387));
        }

        // Runs the license call on a worker thread.
        private static async Task<string> ExecuteLicenseCallAsync(QlmLicense license, string product, string key, IDictionary<string, object> parameters, CancellationToken cancellation)
        {
            // Comment receives the candidate URL and Identifier the path, because FetchAsync
            // passes them into the product and key parameters.
            RequestState context = new RequestState();
            context.Token = cancellation;
            context.Identifier = key;
            context.Options = parameters;
            context.License = license;
            context.Comment = product;
            // The token given to Task.Run only stops a task that has not started yet; once
            // running, Invoke sees it through context.Token.
            return await Task.Run<string>(new Func<string>(context.Invoke), context.Token).ConfigureAwait(false);
        }
    }

    internal sealed partial class DictionarySerializer : ActivatorBase
    {
        private readonly QlmLicense license;
        private static readonly HashSet<string> allowedNames;

        public DictionarySerializer()
        {
        }

        public DictionarySerializer(QlmLicense license)
        {
            this.license = license;
        }

        private static bool IsAllowedValue(string value)
        {
            return !string.IsNullOrWhiteSpace(value) && allowedNames.Contains(value);
        }

        public string Fetch(string baseUrl, string operation, IDictionary<string, object> parameters, int timeout)
        {
            // An instance built with the parameterless constructor has a null license, so this
            // overload always throws for it.
            if (license == null)
                throw new InvalidOperationException(StringTable.Get(51297));
            return Fetch(license, baseUrl, operation, parameters, timeout);
        }

        public string Fetch(QlmLicense license, string baseUrl, string operation, IDictionary<string, object> parameters, int timeout)
        {
            return FetchAsync(license, baseUrl, operation, parameters, CancellationToken.None).GetAwaiter().GetResult();
        }
    }
}
