/*
 * Sends license-related requests to a server and returns the response text. FetchAsync resolves a
 * base address from its argument or the license, expands it into candidate endpoints and takes the
 * client name from the scope or one recognised parameter. It then tries each candidate, first with
 * a direct post and then with a header-bearing post, and returns the first non-blank response.
 * ActivateAsync packs its arguments into a RequestContext and runs ResolveValue on the thread
 * pool. DefaultJsonSerializer optionally binds a license, and its synchronous SendRequest blocks
 * on the asynchronous overload that takes a license.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

internal static partial class ConversionHelpers
{
    internal sealed partial class LicenseFetcher : IJsonSerializer
    {
        private async Task<string> FetchAsync(
            QlmLicenseLib.QlmLicense license,
            string serverUrl,
            string scope,
            IDictionary<string, object> parameters,
            CancellationToken cancellationToken)
        {
            // A null or empty serverUrl falls back to the license's address; a null source skips
            // normalization, so the check below throws ArgumentException.
            var source = string.IsNullOrEmpty(serverUrl) ? GetServerUrl(license) : serverUrl;
            var endpoint = source == null ? null : NormalizeUrl(source);
            if (string.IsNullOrEmpty(endpoint))
                throw new ArgumentException(StringTable.Lookup(110328));

            var endpoints = new List<string>();
            // An address already ending with this suffix becomes the only endpoint; otherwise a
            // separator suffix is ensured and four paths are appended, which are tried in list
            // order.
            if (endpoint.EndsWith(StringTable.Lookup(110301), StringComparison.OrdinalIgnoreCase))
                endpoints.Add(endpoint);
            else
            {
                if (!endpoint.EndsWith(StringTable.Lookup(110218)))
                    endpoint = endpoint + StringTable.Lookup(110218);
                endpoints.Add(endpoint + StringTable.Lookup(110216));
                endpoints.Add(endpoint + StringTable.Lookup(110232));
                endpoints.Add(endpoint + StringTable.Lookup(106867));
                endpoints.Add(endpoint + StringTable.Lookup(110216));
            }

            // The trimmed scope, or empty when null, is the default client name.
            var clientName = (scope ?? string.Empty).Trim();
            if (parameters != null)
            {
                // The first key matching case-insensitively overrides the client name when its
                // value is non-null. It is then removed from a case-insensitive copy, leaving the
                // caller's dictionary unchanged, though keys differing only by case make that copy
                // throw ArgumentException.
                foreach (var key in parameters.Keys.ToList())
                {
                    if (string.Equals(key, StringTable.Lookup(106841), StringComparison.OrdinalIgnoreCase))
                    {
                        var value = parameters[key];
                        if (value != null)
                            clientName = value.ToString().Trim();
                        var remaining = new Dictionary<string, object>(parameters, StringComparer.OrdinalIgnoreCase);
                        remaining.Remove(key);
                        parameters = remaining;
                        break;
                    }
                }
            }

            // TrimEnd strips every trailing '.', so once this check passes "app.." becomes "app".
            if (clientName.EndsWith(StringTable.Lookup(106794)))
                clientName = clientName.TrimEnd('.');

            // The target and headers are built once and reused for every candidate.
            var requestTarget = BuildRequestTarget(clientName, parameters);
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { StringTable.Lookup(106792), StringTable.Lookup(106808) + clientName + StringTable.Lookup(106771) }
            };
            if (!string.IsNullOrWhiteSpace(GetLicenseHeader(license)))
                headers[StringTable.Lookup(106781)] = GetLicenseHeader(license);

            // Only the most recent exception is kept and rethrown if no candidate succeeds.
            Exception failure = null;
            foreach (var candidate in endpoints)
            {
                // Cancellation is checked before each candidate, so a cancelled token stops the
                // loop with OperationCanceledException instead of recording a failure.
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    try
                    {
                        // A MissingMethodException from the direct path is swallowed so the
                        // generic post still runs. Any other exception skips to the next
                        // candidate, and a blank response from either post also falls through.
                        var direct = await PostDirectAsync(license, candidate, clientName, parameters, cancellationToken).ConfigureAwait(false);
                        if (!string.IsNullOrWhiteSpace(direct))
                            return direct;
                    }
                    catch (MissingMethodException)
                    {
                    }

                    var result = await PostAsync(candidate, requestTarget, StringTable.Lookup(106989), headers, license, cancellationToken).ConfigureAwait(false);
                    if (!string.IsNullOrWhiteSpace(result))
                        return result;
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            }

            // When every candidate returned blank without throwing, failure is null and a generic
            // exception is raised.
            throw failure ?? new Exception(StringTable.Lookup(106959));
        }

        private static async Task<string> ActivateAsync(
            QlmLicenseLib.QlmLicense license,
            string productId,
            string locale,
            IDictionary<string, object> parameters,
            CancellationToken cancellationToken)
        {
            var context = new RequestContext();
            context.Token = cancellationToken;
            context.Label = locale;
            context.License = license;
            context.Properties = parameters;
            context.Tag = productId;
            // Task.Run receives the token, so a token cancelled before the work starts yields a
            // cancelled task and ResolveValue never runs.
            return await Task.Run(new Func<string>(context.ResolveValue), context.Token).ConfigureAwait(false);
        }
    }

    internal sealed partial class DefaultJsonSerializer : IJsonSerializer
    {
        private readonly QlmLicenseLib.QlmLicense License;
        private static readonly HashSet<string> AllowedNames;

        /// <summary>
        /// License stays null here, so the license-less SendRequest throws; such instances must use
        /// the overload taking a license.
        /// </summary>
        public DefaultJsonSerializer()
        {
        }

        public DefaultJsonSerializer(QlmLicenseLib.QlmLicense license)
        {
            this.License = license;
        }

        /// <summary>
        /// Null, empty or whitespace names return false without consulting the set.
        /// </summary>
        private static bool IsAllowedName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && AllowedNames.Contains(name);
        }

        public string SendRequest(
            string url,
            string method,
            IDictionary<string, object> parameters,
            int timeout)
        {
            if (License == null)
            {
                throw new InvalidOperationException(StringTable.Lookup(105057));
            }

            return SendRequest(License, url, method, parameters, timeout);
        }

        public Task<string> SendRequestAsync(
            string url,
            string method,
            IDictionary<string, object> parameters,
            CancellationToken cancellationToken)
        {
            // The machine starts in state -1, keeps this instance as Owner, and Builder.Start runs
            // it synchronously until its first incomplete await. The returned task completes with
            // its result.
            var machine = new AsyncExecuteStateMachine();
            machine.Builder = AsyncTaskMethodBuilder<string>.Create();
            machine.Url = url;
            machine.Method = method;
            machine.Parameters = parameters;
            machine.Token = cancellationToken;
            machine.Owner = this;
            machine.State = -1;
            machine.Builder.Start(ref machine);
            return machine.Builder.Task;
        }

        public string SendRequest(
            QlmLicenseLib.QlmLicense license,
            string url,
            string method,
            IDictionary<string, object> parameters,
            int timeout)
        {
            // This blocks the calling thread without cancellation, and GetResult rethrows the
            // task's own exception rather than an AggregateException.
            var awaiter = SendRequestAsync(license, url, method, parameters, CancellationToken.None).GetAwaiter();
            var result = awaiter.GetResult();
            return result;
        }
    }
}
