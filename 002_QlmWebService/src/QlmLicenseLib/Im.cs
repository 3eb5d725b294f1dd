/*
 * Sends license-related HTTP requests and probes whether a service endpoint answers. The two
 * invoke methods fill a request object with the license, the cancellation token and the caller's
 * values. They then run the request's synchronous Execute on the thread pool so that callers can
 * await it. CheckEndpointAsync tries URLs built from one base in a fixed order and reports true on
 * the first reply whose body contains any of several markers. Any failure during the probe is
 * swallowed and turns into false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Xml.Serialization;
using System.Xml.Schema;
using QlmLicenseLib.QlmWebService;
using QRCoder;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace QlmLicenseLib
{
    internal static partial class FormEncoding
    {
        internal static async Task<string> InvokeStringAsync(string endpoint, QlmLicense license, IDictionary<string, string> parameters, CancellationToken cancellationToken)
        {
            HttpGetRequest request = new HttpGetRequest();
            request.CancellationToken = cancellationToken;
            request.Settings = license;
            request.Url = endpoint;
            request.Headers = parameters;
            // Task.Run gets the same token as the request, so a token cancelled before the task
            // starts means Execute never runs. ConfigureAwait(false) keeps the continuation off
            // the caller's synchronization context.
            return await Task.Run<string>(request.Execute, request.CancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Wraps a POST request the same way InvokeStringAsync wraps a GET, and it returns whatever
        /// string Execute produces.
        /// </summary>
        internal static async Task<string> InvokeWithSettingsAsync(string methodName, string webServiceUrl, QlmLicense license, IDictionary<string, string> parameters, string serviceAlias, CancellationToken cancellationToken)
        {
            HttpPostRequest request = new HttpPostRequest();
            request.CancellationToken = cancellationToken;
            request.Settings = license;
            request.SoapAction = webServiceUrl;
            request.Body = serviceAlias;
            request.Headers = parameters;
            request.Url = methodName;
            return await Task.Run<string>(request.Execute, request.CancellationToken).ConfigureAwait(false);
        }

        internal static async Task<bool> CheckEndpointAsync(string endpointUrl, QlmLicense license)
        {
            // A null, empty or whitespace URL returns false without any network call.
            if (string.IsNullOrWhiteSpace(endpointUrl))
            {
                return false;
            }

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    // The license timeout is used only when it is positive; otherwise the limit is
                    // 5000 ms. For example, a null license or a Timeout of 0 gives five seconds
                    // for each GET or POST.
                    int timeout = license != null && license.Timeout > 0 ? license.Timeout : 5000;
                    httpClient.Timeout = TimeSpan.FromMilliseconds(timeout);

                    // Trailing slashes are removed before the suffixes are appended, and the bare
                    // base is tried last.
                    string baseUrl = endpointUrl.TrimEnd('/');
                    string[] candidateUrls = new string[]
                    {
                        baseUrl + StringTable.GetResourceString(88025),
                        baseUrl + StringTable.GetResourceString(87360),
                        baseUrl + StringTable.GetResourceString(87528),
                        baseUrl + StringTable.GetResourceString(87459),
                        baseUrl + StringTable.GetResourceString(87147),
                        baseUrl
                    };

                    foreach (string currentUrl in candidateUrls)
                    {
                        try
                        {
                            HttpResponseMessage response = await httpClient.GetAsync(currentUrl).ConfigureAwait(false);
                            // When the GET does not succeed, the same URL is tried again as a POST
                            // with a fixed body and content type. An endpoint that accepts only
                            // one of the two methods can still pass.
                            if (!response.IsSuccessStatusCode)
                            {
                                StringContent content = new StringContent(StringTable.GetResourceString(87141), Encoding.UTF8, StringTable.GetResourceString(88213));
                                response = await httpClient.PostAsync(currentUrl, content).ConfigureAwait(false);
                            }

                            // A non-success status after both attempts moves on to the next
                            // candidate, and so does an empty body.
                            if (!response.IsSuccessStatusCode)
                            {
                                continue;
                            }

                            string responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            if (StringChecks.IsNullOrEmpty(responseText))
                            {
                                continue;
                            }

                            // The markers are matched against the lowercased body, and the first
                            // candidate that contains any marker ends the probe.
                            string normalized = responseText.ToLowerInvariant();
                            if (normalized.Contains(StringTable.GetResourceString(88196))
                                || normalized.Contains(StringTable.GetResourceString(89906))
                                || normalized.Contains(StringTable.GetResourceString(89440))
                                || normalized.Contains(StringTable.GetResourceString(88213)))
                            {
                                return true;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached when no candidate matched, or when an exception escaped outside the per-URL
            // try, which the outer catch silences.
            return false;
        }

        /// <summary>
        /// Declares four string-returning invocation methods. Each takes a service URL, a method
        /// name and a parameter map. The overloads differ in whether they take a license first and
        /// whether they are async with a token or synchronous with a timeout in milliseconds.
        /// </summary>
        internal interface SoapClientBase
        {
            System.Threading.Tasks.Task<string> InvokeAsync(QlmLicense p0, string webServiceUrl, string methodName, System.Collections.Generic.IDictionary<string, object> parameters, System.Threading.CancellationToken ct);
            string Invoke(QlmLicense p0, string webServiceUrl, string methodName, System.Collections.Generic.IDictionary<string, object> parameters, int timeoutMs);
            System.Threading.Tasks.Task<string> InvokeAsync(string webServiceUrl, string methodName, System.Collections.Generic.IDictionary<string, object> parameters, System.Threading.CancellationToken ct);
            string Invoke(string webServiceUrl, string methodName, System.Collections.Generic.IDictionary<string, object> parameters, int timeoutMs);
        }
    }
}
