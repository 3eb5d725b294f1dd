/*
 * Sends license web requests and probes a service address for a usable reply. The GET and POST
 * helpers copy their arguments into a per-request state object and run its synchronous Get or Post
 * method on the thread pool. IsJsonSuccessAsync tries a fixed list of addresses built from one
 * base URL. It tries a GET and then a POST for each, and returns true at the first reply whose
 * parsed media type matches one of four resource strings. The nested interface declares licensed
 * and unlicensed execution calls, each in a synchronous and an asynchronous form.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

internal static partial class LicenseRequests
{
    internal static async System.Threading.Tasks.Task<string> GetWebServiceAsync(string url, System.Collections.Generic.IDictionary<string, string> requestHeaders, QlmLicenseLib.QlmLicense license, System.Threading.CancellationToken cancellationToken)
    {
        var context = new GetRequestState();
        context.Token = cancellationToken;
        context.Url = url;
        context.License = license;
        context.Headers = requestHeaders;
        // The token goes to Task.Run and to the state object: Task.Run only uses it to skip
        // starting if it is already cancelled, so stopping a running Get depends on Get reading
        // context.Token.
        return await System.Threading.Tasks.Task.Run(new Func<string>(context.Get), context.Token).ConfigureAwait(false);
    }

    internal static async System.Threading.Tasks.Task<string> PostWebServiceAsync(string url, string body, string contentType, System.Collections.Generic.IDictionary<string, string> requestHeaders, QlmLicenseLib.QlmLicense license, System.Threading.CancellationToken cancellationToken)
    {
        var context = new PostRequestState();
        context.Token = cancellationToken;
        context.Url = url;
        context.ContentType = contentType;
        context.License = license;
        context.Headers = requestHeaders;
        context.Body = body;
        return await System.Threading.Tasks.Task.Run(new Func<string>(context.Post), context.Token).ConfigureAwait(false);
    }

    internal static async System.Threading.Tasks.Task<bool> IsJsonSuccessAsync(string url, QlmLicenseLib.QlmLicense license)
    {
        if (string.IsNullOrWhiteSpace(url))
            return false;

        try
        {
            using (var httpClient = HttpClientFactory.Create())
            {
                // A null license, or a MailTimeout of zero or less, falls back to 5000 ms; a
                // license returning 8000 gives an 8-second client timeout.
                int timeoutMs = (license != null && LicenseTimeouts.MailTimeout(license) > 0) ? LicenseTimeouts.MailTimeout(license) : 5000;
                httpClient.Timeout = TimeSpan.FromMilliseconds(timeoutMs);
                // Trimming trailing slashes turns "svc/" into "svc" so each suffix below joins
                // with exactly one slash.
                var endpoint = url.TrimEnd('/');
                // The array order is the probe order, and the bare base address is tried last.
                var endpoints = new[] { endpoint + "/getemailprovider", endpoint + "/getgenericemailproviders", endpoint + "/releaseportalcal", endpoint + "/connecttoportalex", endpoint + "/pingportal", endpoint };
                foreach (var ep in endpoints)
                {
                    try
                    {
                        HttpResponseMessage response = await httpClient.GetAsync(ep).ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            // Any non-success GET gets one retry as a POST with a fixed
                            // resource-string body; that content type's string is also one of the
                            // accepted media types below.
                            var content = new StringContent(ResourceStrings.GetString(45582), DefaultPathProvider.GetEncoding(), ResourceStrings.GetString(45600));
                            response = await httpClient.PostAsync(ep, content).ConfigureAwait(false);
                        }

                        // A failed POST, or a blank body below, moves on to the next address
                        // rather than ending the probe.
                        if (!response.IsSuccessStatusCode)
                            continue;

                        string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        if (string.IsNullOrWhiteSpace(body))
                            continue;

                        // The media type is parsed from the response body, not from the response
                        // headers.
                        string mediaType = ContentTypeParser.Parse(body);
                        if (SingletonHolder024.Matches(mediaType, ResourceStrings.GetString(45622))
                            || SingletonHolder024.Matches(mediaType, ResourceStrings.GetString(35886))
                            || SingletonHolder024.Matches(mediaType, ResourceStrings.GetString(36674))
                            || SingletonHolder024.Matches(mediaType, ResourceStrings.GetString(45600)))
                            return true;
                    }
                    catch
                    {
                        // A timeout or network error on one address is swallowed so the remaining
                        // addresses are still tried.
                        continue;
                    }
                }
            }
        }
        catch
        {
        }

        // Reached when no address gives a matching reply, or when creating or configuring the
        // client throws.
        return false;
    }

    internal interface FormatterBase
    {
        /// <summary>
        /// The async members take a cancellation token, while the synchronous ones take an int mode
        /// instead.
        /// </summary>
        System.Threading.Tasks.Task<string> ExecuteLicensedAsync(QlmLicenseLib.QlmLicense license, string api, string data, System.Collections.Generic.IDictionary<string, object> requestHeaders, System.Threading.CancellationToken cancellationToken);
        string Execute(QlmLicenseLib.QlmLicense license, string api, string data, System.Collections.Generic.IDictionary<string, object> requestHeaders, int mode);
        System.Threading.Tasks.Task<string> ExecuteAsync(string api, string data, System.Collections.Generic.IDictionary<string, object> requestHeaders, System.Threading.CancellationToken cancellationToken);
        string Execute(string api, string data, System.Collections.Generic.IDictionary<string, object> requestHeaders, int mode);
    }
}
