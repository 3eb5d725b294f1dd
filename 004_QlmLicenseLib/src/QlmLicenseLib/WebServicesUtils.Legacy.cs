/*
 * Synchronously checks whether a base URL is reachable by sending a GET and then a POST to each of
 * three candidate addresses, blocking on each async HttpClient call. Any success status counts as
 * alive, and a failed POST still counts when its body looks like a SOAP or XML reply; every
 * exception moves on to the next address or yields false.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    public static partial class WebServicesUtils
    {
        /// <summary>
        /// Fast timeout ping for sync path.
        /// DOES NOT use QlmLicense.Timeout (30s default).
        /// Uses 5s or a non-zero QlmLicense.Timeout.
        /// Returns false on any failure.
        /// </summary>
        private static bool PingServerFast(string webServicesUrl, QlmLicense qlmLicense)
        {
            if (string.IsNullOrWhiteSpace(webServicesUrl))
                return false;

            try
            {
                // Falls back to ServerPingTimeoutMs when there is no license or its Timeout is 0
                // or less.
                int timeoutMs = (qlmLicense != null && qlmLicense.Timeout > 0)
                    ? qlmLicense.Timeout
                    : ServerPingTimeoutMs;

                var baseUrl = webServicesUrl.TrimEnd('/');

                var endpoints = new[]
                {
                    baseUrl + "/QlmServices/GetVersion",
                    baseUrl + "/WSGetVersion.asmx/GetVersion",
                    baseUrl
                };

                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromMilliseconds(timeoutMs);

                    for (int i = 0; i < endpoints.Length; i++)
                    {
                        var url = endpoints[i];

                        try
                        {
                            // GetAwaiter().GetResult() blocks until the request finishes or
                            // HttpClient.Timeout elapses, and rethrows the original exception
                            // rather than an AggregateException.
                            var response = httpClient.GetAsync(url).ConfigureAwait(false).GetAwaiter().GetResult();

                            // Unlike the async probe, any 2xx status returns true here without the
                            // body being read.
                            if (response.IsSuccessStatusCode)
                                return true;

                            // Some WCF/ASMX stacks reply better to POST
                            var postContent = new StringContent("", System.Text.Encoding.UTF8, "text/xml");
                            var postResp = httpClient.PostAsync(url, postContent).ConfigureAwait(false).GetAwaiter().GetResult();
                            if (postResp.IsSuccessStatusCode)
                                return true;

                            // SOAP fault counts as alive
                            var body = postResp.Content != null
                                ? postResp.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult()
                                : null;

                            // Only the failed POST's body is inspected; for example, a 500 reply
                            // holding a soap:Envelope fault still returns true.
                            if (!string.IsNullOrEmpty(body))
                            {
                                var b = body.ToLowerInvariant();
                                if (b.Contains("soap:envelope") || b.Contains("faultstring") || b.Contains("text/xml"))
                                    return true;
                            }
                        }
                        catch
                        {
                            // Keep trying remaining endpoints
                        }
                    }

                    // Reached when all three addresses failed or threw.
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
