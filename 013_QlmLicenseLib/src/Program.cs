/*
 * Sends license-server HTTP requests and checks whether a server is reachable.
 * GetLicenseResponseAsync and PostLicenseRequestAsync each fill a new GetRequest or PostRequest
 * with the URL, headers, license and token, then run its blocking read on the thread pool.
 * CheckServerAsync tries a base URL and paths derived from it, and treats the server as up when a
 * response body contains one of a set of markers. None of these methods share state between calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class LicenseRequests {

    /// <summary>
    /// The token is given both to the request and to Task.Run, so a token that is already cancelled
    /// stops the work before it is scheduled.
    /// </summary>
    internal static async Task<string> GetLicenseResponseAsync(string url, IDictionary<string, string> headers, QlmLicense license, CancellationToken token) {
        var request = new GetRequest();
        request.CancellationToken = token;
        request.Uri = url;
        request.License = license;
        request.Headers = headers;

        // ConfigureAwait(false) lets the continuation resume on any thread rather than the
        // caller's captured context.
        return await Task.Run<string>(request.GetAndReadResponse, request.CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

    internal static async Task<string> PostLicenseRequestAsync(string url, string body, string contentType, IDictionary<string, string> headers, QlmLicense license, CancellationToken token) {
        var request = new PostRequest();
        request.CancellationToken = token;
        request.Uri = url;
        request.ContentType = contentType;
        request.License = license;
        request.Headers = headers;
        request.Body = body;

        return await Task.Run<string>(request.PostAndReadResponse, request.CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// Returns true at the first candidate URL whose response passes the marker test. It returns
    /// false for a blank base URL, when every candidate fails, or when any outer exception occurs.
    /// </summary>
    internal static async Task<bool> CheckServerAsync(string baseUrl, QlmLicense lic) {
        if (string.IsNullOrWhiteSpace(baseUrl)) {
            return false;
        }

        try {
            using (var login = new HttpClient()) {
                // Uses the license's timeout only when the license is non-null and the value is
                // positive; otherwise it uses 5000 ms. For example, GetTimeout returning 0 gives a
                // 5-second limit.
                int timeoutMs = lic != null && QlmWebApi.GetTimeout(lic) > 0 ? QlmWebApi.GetTimeout(lic) : 5000;
                login.Timeout = TimeSpan.FromMilliseconds(timeoutMs);

                var urlData = baseUrl.TrimEnd('/');

                // Candidates are tried in this order, with the bare base URL last.
                var urls = new[] {
                    urlData + StringTable.uza(105244),
                    urlData + StringTable.uza(105060),
                    urlData + StringTable.uza(105040),
                    urlData + StringTable.uza(101266),
                    urlData + StringTable.uza(101099),
                    urlData
                };

                foreach (var post in urls) {
                    // Any failure on one candidate is swallowed, so the loop moves on to the next
                    // URL.
                    try {
                        HttpResponseMessage response = await login.GetAsync(post).ConfigureAwait(continueOnCapturedContext: false);

                        // A GET that does not succeed is retried as a POST with a fixed body to
                        // the same URL.
                        if (!response.IsSuccessStatusCode) {
                            var content = new StringContent(StringTable.uza(101079), Encoding.UTF8, StringTable.uza(101721));
                            response = await login.PostAsync(post, content).ConfigureAwait(continueOnCapturedContext: false);
                        }

                        if (!response.IsSuccessStatusCode) continue;

                        var result = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);

                        if (string.IsNullOrEmpty(result)) continue;

                        // The markers are matched against an upper-cased copy of the body.
                        var first = result.ToUpper();

                        if (first.Contains(StringTable.uza(101704))
                            || first.Contains(StringTable.uza(101691))
                            || first.Contains(StringTable.uza(101669))
                            || first.Contains(StringTable.uza(101721))) {
                            return true;
                        }
                    } catch { }
                }
            }
        } catch { }

        return false;
    }

    /// <summary>
    /// These fetch methods come in pairs: async with a cancellation token or synchronous with a
    /// timeout, each with or without a license.
    /// </summary>
    internal interface ActivatorBase {
        Task<string> FetchAsync(QlmLicense license, string url, string data, IDictionary<string, object> parameters, CancellationToken token);

        string Fetch(QlmLicense license, string url, string data, IDictionary<string, object> parameters, int timeout);

        Task<string> FetchAsync(string url, string data, IDictionary<string, object> parameters, CancellationToken token);

        string Fetch(string url, string data, IDictionary<string, object> parameters, int timeout);
    }
}
