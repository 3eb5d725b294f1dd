/*
 * Sends license-server requests and probes whether a server answers. The two send methods fill a
 * request object with URL, headers, license and token, then run its blocking SendRequest on the
 * thread pool and hand back its string result. CheckServerAsync builds several candidate addresses
 * from one server URL and tries them in turn. It returns true at the first address whose
 * successful reply passes the content and media-type checks. IJsonSerializer declares request
 * signatures in sync and async forms, each with or without a license.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class ConversionHelpers
{
    private static async Task<string> UploadComputerPropertiesAsync(string url, IDictionary<string, string> headers, QlmLicense license, CancellationToken cancelToken)
    {
        ComputerPropertiesUploadRequest request = new ComputerPropertiesUploadRequest();
        request.CancelToken = cancelToken;
        request.Url = url;
        request.License = license;
        request.Headers = headers;
        // The token passed to Task.Run only stops a task that has not yet started, so cancelling a
        // call already in progress depends on SendRequest honouring request.CancelToken.
        return await Task.Run(new Func<string>(request.SendRequest), request.CancelToken).ConfigureAwait(false);
    }

    private static async Task<string> SendActivationRequestAsync(string url, string body, string path, IDictionary<string, string> headers, QlmLicense license, CancellationToken cancelToken)
    {
        ActivationRequest request = new ActivationRequest();
        request.CancelToken = cancelToken;
        request.Url = url;
        request.Path = path;
        request.License = license;
        request.Headers = headers;
        request.Body = body;
        // Same pattern as the upload; Path and Body are extra fields this request type carries.
        return await Task.Run(new Func<string>(request.SendRequest), request.CancelToken).ConfigureAwait(false);
    }

    private static async Task<bool> CheckServerAsync(string serverUrl, QlmLicense license)
    {
        // A URL for which EmptyStringCheck.agxv is true is reported as unreachable without any
        // network call.
        if (EmptyStringCheck.agxv(serverUrl))
        {
            return false;
        }
        try
        {
            using (HttpClient client = HttpClientFactory.altd())
            {
                // A license with a positive Holder340.afvd value sets the timeout, for example
                // 8000 gives 8000 ms. A null license or a value of 0 or less falls back to 5000
                // ms.
                int timeoutMs = (license != null && Holder340.afvd(license) > 0) ? Holder340.afvd(license) : 5000;
                client.Timeout = TimeSpan.FromMilliseconds(timeoutMs);
                string baseUrl = LastSegmentSplitter.alkp(serverUrl, '/');
                // Five derived paths come first and the bare baseUrl is tried last.
                string[] candidatePaths = new string[]
                {
                    Holder242.afnp(baseUrl, StringTable.Lookup(104351)),
                    Holder242.afnp(baseUrl, StringTable.Lookup(102168)),
                    Holder242.afnp(baseUrl, StringTable.Lookup(102391)),
                    Holder242.afnp(baseUrl, StringTable.Lookup(102338)),
                    Holder242.afnp(baseUrl, StringTable.Lookup(102141)),
                    baseUrl
                };
                // Candidates are probed in array order, and the first match returns at once, so
                // later paths are never contacted.
                foreach (string currentPath in candidatePaths)
                {
                    try
                    {
                        // A GET is tried first, and only a non-success status triggers a POST with
                        // a fixed body to the same path.
                        HttpResponseMessage response = await client.GetAsync(currentPath).ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            StringContent requestContent = new StringContent(StringTable.Lookup(102103), Holder375.afxv(), StringTable.Lookup(102043));
                            response = await client.PostAsync(currentPath, requestContent).ConfigureAwait(false);
                        }
                        if (response.IsSuccessStatusCode)
                        {
                            string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // Only content for which StringChecks.aelr is false goes on to the
                            // media-type test. Any other successful reply moves on to the next
                            // candidate.
                            if (!StringChecks.aelr(content))
                            {
                                string mediaType = InstanceHolder507.ajrz(content);
                                // The value from InstanceHolder507.ajrz must equal one of four
                                // looked-up strings. The last of these is the same lookup used as
                                // the POST content's media type.
                                if (Holder581.agnr(mediaType, StringTable.Lookup(98798)) || Holder581.agnr(mediaType, StringTable.Lookup(98781)) || Holder581.agnr(mediaType, StringTable.Lookup(98735)) || Holder581.agnr(mediaType, StringTable.Lookup(102043)))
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
        // Reached when every candidate fails or throws, or when creating the client throws; the
        // inner catch keeps one failing path from ending the probe.
        return false;
    }

    internal interface IJsonSerializer
    {
        /// <summary>
        /// Overloads taking a license pair an async form with a CancellationToken and a sync form
        /// with a timeout in milliseconds.
        /// </summary>
        Task<string> SendRequestAsync(QlmLicense license, string url, string methodName, IDictionary<string, object> parameters, CancellationToken cancellationToken);
        string SendRequest(QlmLicense license, string url, string methodName, IDictionary<string, object> parameters, int timeoutMs);
        Task<string> SendRequestAsync(string url, string methodName, IDictionary<string, object> parameters, CancellationToken cancellationToken);
        string SendRequest(string url, string methodName, IDictionary<string, object> parameters, int timeoutMs);
    }
}
