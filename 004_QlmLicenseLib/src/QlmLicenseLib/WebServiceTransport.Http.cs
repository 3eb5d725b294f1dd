/*
 * Probes whether a base URL answers like the license SOAP service by trying three candidate
 * addresses over HTTP, and reports true only when a reply body carries SOAP or XML markers. Every
 * failure, including cancellation, is absorbed and leads to the next address or to false.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class WebServiceTransport
    {
        private static async Task<bool> TryPingHttpFastAsync(string webServiceUrl, QlmLicense qlmLicense, CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(webServiceUrl))
                return false;

            try
            {
                // A license Timeout above zero wins; a null license or a Timeout of 0 or less
                // falls back to 5000 ms.
                int timeoutMs = (qlmLicense != null && qlmLicense.Timeout > 0)
                    ? qlmLicense.Timeout
                    : 5000;

                var baseUrl = webServiceUrl.TrimEnd('/');

                var endpoints = new[]
                {
                    baseUrl + "/QlmServices/GetVersion",
                    baseUrl + "/WSGetVersion.asmx/GetVersion",
                    baseUrl
                };

                // The token is passed to GetAsync and PostAsync; the per-request timeout
                // also bounds each attempt.
                using (var httpClient = new HttpClient())
                {
                    // HttpClient.Timeout bounds each GET and POST separately, so three addresses
                    // with both verbs can take up to six times timeoutMs.
                    httpClient.Timeout = TimeSpan.FromMilliseconds(timeoutMs);

                    for (int i = 0; i < endpoints.Length; i++)
                    {
                        var url = endpoints[i];

                        try
                        {
                            // 1) Try GET
                            var response = await httpClient.GetAsync(url, ct).ConfigureAwait(false);

                            // 2) Try POST
                            if (!response.IsSuccessStatusCode)
                            {
                                // The POST carries an empty text/xml body and is only tried when
                                // the GET returned a non-success status.
                                var postContent = new StringContent("", Encoding.UTF8, "text/xml");
                                response = await httpClient.PostAsync(url, postContent, ct).ConfigureAwait(false);
                            }

                            if (!response.IsSuccessStatusCode)
                                continue;

                            // 3) Only a recognizable service reply counts as alive server
                            var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                            // A success status alone is not enough: the body must contain one of
                            // the markers, so a plain HTML page at an address does not count and
                            // the loop moves on.
                            if (!string.IsNullOrEmpty(body))
                            {
                                var b = body.ToLowerInvariant();

                                if (b.Contains("soap:envelope") || b.Contains("faultstring") || b.Contains("text/xml"))
                                    return true;
                            }
                        }
                        catch
                        {
                            // try next endpoint
                        }
                    }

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
