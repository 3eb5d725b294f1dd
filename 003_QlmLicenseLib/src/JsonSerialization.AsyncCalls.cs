/*
 * Wraps calls to a license server. Two methods send requests through blocking sender objects run
 * on the thread pool, and one probes a list of URLs to see whether a server answers with an
 * accepted status. FetchAsync and CallLicenseStringAsync set every field of a sender object before
 * Task.Run starts its method, so the sender finds its inputs in place when it runs. In
 * CheckActivationAsync, failures inside the probing code end in false rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

internal static partial class JsonSerialization {
    internal static async Task<string> FetchAsync(string Url, IDictionary<string, string> Headers, QlmLicenseLib.QlmLicense License, CancellationToken Token) {
        BlockingGetSender context = SingletonHolder337.xbi();
        context.Token = Token;
        context.Url = Url;
        context.License = License;
        context.Headers = Headers;
        // The token given to Task.Run only cancels the task if it fires before Fetch starts. After
        // that, stopping depends on Fetch reading context.Token.
        return await Task.Run<string>(new Func<string>(context.Fetch), context.Token).ConfigureAwait(false);
    }

    internal static async Task<string> CallLicenseStringAsync(string firstArgument, string secondArgument, string thirdArgument, IDictionary<string, string> headers, QlmLicenseLib.QlmLicense license, CancellationToken cancellation) {
        BlockingPostSender context = SingletonHolder338.xbk();
        context.CancelToken = cancellation;
        // The arguments map out of order: the first is the endpoint, the second is the body and
        // the third is the action.
        context.Endpoint = firstArgument;
        context.Action = thirdArgument;
        context.License = license;
        context.Headers = headers;
        context.Body = secondArgument;
        return await Task.Run<string>(new Func<string>(context.Send), context.CancelToken).ConfigureAwait(false);
    }

    internal static async Task<bool> CheckActivationAsync(string licenseUrl, QlmLicenseLib.QlmLicense license) {
        // When this check on the URL holds, the method returns false without making any network
        // call.
        if (KeyValidityChecker.nky(licenseUrl)) {
            return false;
        }
        try {
            // The client is disposed whenever control leaves this block, including the early
            // return true.
            using (HttpClient client = SingletonHolder339.xbm()) {
                // The license's own value is used when it is positive. Otherwise the timeout is
                // 5000 ms, for example when license is null or the value is 0.
                int timeoutMs = license != null && Holder179.rmg(license) > 0 ? Holder179.rmg(license) : 5000;
                SingletonHolder340.xbo(client, dzt.tes(timeoutMs));
                string baseUrl = SingletonHolder134.wls(licenseUrl, '/');
                // Five suffixed URLs are tried in order, then the base URL itself. The first
                // candidate that passes every check decides the result.
                string[] candidatePaths = new string[] {
                    StringJoiner.jtx(baseUrl, StringTable.jkz(39261)),
                    StringJoiner.jtx(baseUrl, StringTable.jkz(37646)),
                    StringJoiner.jtx(baseUrl, StringTable.jkz(37634)),
                    StringJoiner.jtx(baseUrl, StringTable.jkz(37673)),
                    StringJoiner.jtx(baseUrl, StringTable.jkz(37060)),
                    baseUrl
                };
                foreach (string currentUrl in candidatePaths) {
                    try {
                        HttpResponseMessage response = await SingletonHolder341.xbq(client, currentUrl).ConfigureAwait(false);
                        // If the first response fails this check, a second request to the same URL
                        // is sent, this time carrying string content.
                        if (!SingletonHolder346.xca(response)) {
                            StringContent content = SingletonHolder347.xcc(StringTable.jkz(37076), AppPathProvider.lof(), StringTable.jkz(37106));
                            response = await SingletonHolder348.xce(client, currentUrl, content).ConfigureAwait(false);
                        }
                        if (!SingletonHolder346.xca(response)) {
                            continue;
                        }
                        string body = await SingletonHolder350.xci(SingletonHolder349.xcg(response)).ConfigureAwait(false);
                        // A body that meets this check gives no status to compare, so the next
                        // candidate is tried.
                        if (StringChecks.kqi(body)) {
                            continue;
                        }
                        string status = KeyNameReader.vpo(body);
                        // A match against any one of the four table strings counts as activated.
                        if (HostedServerMatcher.nrv(status, StringTable.jkz(36937))
                            || HostedServerMatcher.nrv(status, StringTable.jkz(36912))
                            || HostedServerMatcher.nrv(status, StringTable.jkz(37318))
                            || HostedServerMatcher.nrv(status, StringTable.jkz(37106))) {
                            return true;
                        }
                    } catch {
                        // An exception for one candidate only skips to the next URL.
                        continue;
                    }
                }
            }
        } catch {
        }
        // Reached when no candidate matched or when setup before the loop threw.
        return false;
    }

    /// <summary>
    /// Each operation has an overload with a license and one without. The async forms take a
    /// cancellation token, and the blocking forms take an int timeout.
    /// </summary>
    internal interface ApiRequestBase {
        Task<string> PostAsync(QlmLicenseLib.QlmLicense license, string url, string body, IDictionary<string, object> headers, CancellationToken cancellationToken);

        string Execute(QlmLicenseLib.QlmLicense license, string url, string body, IDictionary<string, object> headers, int timeout);

        Task<string> PostAsync(string url, string body, IDictionary<string, object> headers, CancellationToken cancellationToken);

        string Execute(string url, string body, IDictionary<string, object> headers, int timeout);
    }
}
