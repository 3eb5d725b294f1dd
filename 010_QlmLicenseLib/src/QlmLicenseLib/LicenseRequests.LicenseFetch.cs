/*
 * Lets async callers run license-server requests and checks whether a server answers as expected.
 * The two fetch methods copy their arguments onto a request object. They then run that object's
 * blocking read on the thread pool, so the caller can await instead of blocking.
 * CheckServerReachableAsync uses one HttpClient to walk a fixed list of candidate URLs, trying GET
 * and then POST on each. It reports true at the first reply that matches an expected value. The
 * nested interface only declares request signatures, and nothing here implements it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class LicenseRequests
    {
        /// <summary>
        /// Each operation has an async form that takes a CancellationToken and a sync form that
        /// takes an int timeout. The License variants also take a QlmLicense.
        /// </summary>
        internal interface JsonSerializerBase
        {
            Task<string> RequestLicenseAsync
                (QlmLicense license,
                 string url,
                 string payload,
                 IDictionary<string, object> parameters,
                 CancellationToken cancellationToken);
            string RequestLicense
                (QlmLicense license,
                 string url,
                 string payload,
                 IDictionary<string, object> parameters,
                 int timeout);
            Task<string> RequestAsync
                (string url,
                 string payload,
                 IDictionary<string, object> parameters,
                 CancellationToken cancellationToken);
            string Request
                (string url,
                 string payload,
                 IDictionary<string, object> parameters,
                 int timeout);
        }

        /// <summary>
        /// The productKey argument becomes the request URL. The token goes to Task.Run, which only
        /// stops a task that has not yet started. It is also stored on the request for
        /// GetAndReadResponse to use.
        /// </summary>
        internal static async Task<string> FetchLicenseValueAsync(string productKey, QlmLicense license, IDictionary<string, string> properties, CancellationToken token)
        {
            GetRequest2 request = new GetRequest2();
            request.CancelToken = token;
            request.Url = productKey;
            request.License = license;
            request.Headers = properties;
            return await Task.Run<string>(new Func<string>(request.GetAndReadResponse), request.CancelToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Follows the same pattern as FetchLicenseValueAsync but posts. productName is used as the
        /// URL, productVersion as the content type and payload as the body.
        /// </summary>
        internal static async Task<string> FetchLicenseKeyAsync(string productName, string productVersion, QlmLicense license, IDictionary<string, string> properties, string payload, CancellationToken token)
        {
            LicenseKeyFetchContext request = new LicenseKeyFetchContext();
            request.CancelToken = token;
            request.Url = productName;
            request.ContentType = productVersion;
            request.License = license;
            request.Headers = properties;
            request.Body = payload;
            return await Task.Run<string>(new Func<string>(request.PostAndReadResponse), request.CancelToken).ConfigureAwait(false);
        }

        internal static async Task<bool> CheckServerReachableAsync(string address, QlmLicense license)
        {
            // Returns false, with no network traffic, when StringChecker.wfc flags the address.
            if (StringChecker.wfc(address))
            {
                return false;
            }
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    // A positive value from abjm wins. Zero, a negative value or a null license
                    // gives 5000 ms, so an abjm of 3000 yields a 3 s timeout and 0 yields 5 s. The
                    // limit applies to each request, not to the whole probe.
                    int timeout = license != null && LicenseTimeoutReader.abjm(license) > 0 ? LicenseTimeoutReader.abjm(license) : 5000;
                    httpClient.Timeout = TimeSpan.FromMilliseconds(timeout);
                    string baseUrl = PathSplitter.wps(address, new char[] { '/' });
                    // The five suffixed candidates are tried before the bare base, in this order.
                    // The first match ends the loop, so later URLs are never contacted.
                    string[] urls = new string[]
                    {
                        baseUrl + StringResources.GetString(29130),
                        baseUrl + StringResources.GetString(29179),
                        baseUrl + StringResources.GetString(29175),
                        baseUrl + StringResources.GetString(29075),
                        baseUrl + StringResources.GetString(28985),
                        baseUrl
                    };
                    foreach (string url in urls)
                    {
                        // Errors on one URL, including timeouts, are swallowed so the loop moves
                        // on to the next candidate.
                        try
                        {
                            HttpResponseMessage response = await httpClient.GetAsync(url).ConfigureAwait(false);
                            // A failed GET is retried as a POST to the same URL before that URL is
                            // given up.
                            if (!response.IsSuccessStatusCode)
                            {
                                StringContent content = new StringContent(StringResources.GetString(25613), EncodingProvider4.vbs(), StringResources.GetString(25663));
                                response = await httpClient.PostAsync(url, content).ConfigureAwait(false);
                            }
                            if (response.IsSuccessStatusCode)
                            {
                                string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                                // Bodies that uyw flags are skipped, and the next URL is tried.
                                if (!StringEmptyChecker.uyw(text))
                                {
                                    string reply = ResponseTextParser.aexa(text);
                                    // Any one of the four expected values is enough. The last one
                                    // is the same resource string used as the POST media type.
                                    if (MessageWriter2.vng(reply, StringResources.GetString(25632))
                                        || MessageWriter2.vng(reply, StringResources.GetString(26506))
                                        || MessageWriter2.vng(reply, StringResources.GetString(26545))
                                        || MessageWriter2.vng(reply, StringResources.GetString(25663)))
                                    {
                                        return true;
                                    }
                                }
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
            // Reached when no candidate matched or when setup threw. The HttpClient has already
            // been disposed by then.
            return false;
        }
    }
}
