/*
 * Sends license web-service calls over HTTP and returns the raw response text. WebServicePost
 * chooses a converter from the URL: JsonSerializer2 when a URL is given, LicenseFetcher otherwise.
 * JsonSerializer2.InvokeAsync normalizes the URL, builds one or two candidate endpoints, and tries
 * each by GET or POST until one returns a non-empty body. WS_HttpPost and WS_HttpGet share the
 * same request setup, reading the timeout, proxy and credentials from the QlmLicense instance. On
 * an HTTP error response they rethrow with the status and body attached.
 */
namespace QlmLicenseLib
{
    using QlmUtils;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    internal static partial class Conversions
    {
        internal sealed partial class JsonSerializer2 : ConverterBase
        {
            /// <summary>
            /// Returns the first non-empty response from the candidate endpoints, trying them in
            /// order; if none succeeds it throws the last exception caught.
            /// </summary>
            public override async Task<string> InvokeAsync(QlmLicense sender, string WS_URL, string headerName, IDictionary<string, object> headerValues, CancellationToken cancellationToken)
            {
                // A whitespace-only URL can reach here, since WebServicePost only checks for null
                // or empty, so it is replaced by the license's default URL.
                if (string.IsNullOrWhiteSpace(WS_URL)) WS_URL = sender.DefaultWebServiceUrl;
                WS_URL = WS_URL?.Trim();
                if (string.IsNullOrWhiteSpace(WS_URL)) throw new ArgumentException(StringLookup.GetString(154535));

                try
                {
                    // If initialization throws, the exception is swallowed and the trimmed URL is
                    // kept, so the request still proceeds.
                    WS_URL = sender.WSUtils.InitializeCommunicationNetCore(WS_URL, sender.GUID);
                }
                catch { }

                // The suffix is appended only when missing, so calling this again on an already
                // normalized URL does not double it.
                if (!WS_URL.EndsWith(StringLookup.GetString(154500))) WS_URL += StringLookup.GetString(154500);

                List<string> events = new List<string>();
                // When the URL contains the marker text, only the method-qualified endpoint is
                // tried. Otherwise the bare URL is tried first, then the URL plus headerName.
                if (WS_URL.IndexOf(StringLookup.GetString(154512), StringComparison.OrdinalIgnoreCase) >= 0)
                    events.Add(WS_URL + headerName);
                else
                {
                    events.Add(WS_URL);
                    events.Add(WS_URL + headerName);
                }

                Dictionary<string, string> headerValuesStrings = BuildHeaders(sender);
                // The GET or POST choice is made once from the method name and applies to every
                // candidate endpoint.
                bool useGet = IsKnownMethod(headerName);

                Exception caughtException = null;
                foreach (string s in events)
                {
                    // Cancellation is checked only before each attempt. A cancellation raised
                    // during a request is caught below as an ordinary failure and then thrown here
                    // on the next pass.
                    if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();
                    if (useGet)
                    {
                        try
                        {
                            string query = BuildQueryString(headerValues);
                            // The query string is appended only when parameters produced one, so a
                            // parameterless call hits the bare endpoint. An empty body counts as
                            // failure and the loop moves to the next candidate.
                            string jolt = await WS_HttpGetAsync(s + (string.IsNullOrEmpty(query) ? "" : StringLookup.GetString(154598) + query), headerValuesStrings, sender, cancellationToken).ConfigureAwait(false);
                            if (!string.IsNullOrEmpty(jolt)) return jolt;
                        }
                        catch (Exception quest) { caughtException = quest; }
                        // Skips the POST branch so that each endpoint gets exactly one attempt.
                        continue;
                    }

                    try
                    {
                        string postData = BuildUrlParameters(headerValues);
                        string result = await WS_HttpPostAsync(s, postData, StringLookup.GetString(154591), headerValuesStrings, sender, cancellationToken).ConfigureAwait(false);
                        if (!string.IsNullOrEmpty(result)) return result;
                    }
                    catch (Exception exc) { caughtException = exc; }
                }
                // Only the most recent failure is rethrown, since each catch overwrites the
                // previous one. If every endpoint returned empty without throwing, a new
                // WebException is raised instead.
                throw caughtException ?? new System.Net.WebException(StringLookup.GetString(154386));
            }
        }

        /// <summary>
        /// Blocking POST that returns the UTF-8 response body, or an empty string.
        /// </summary>
        internal static string WS_HttpPost(string WS_URL, string xmlContent, string contentType, IDictionary<string, string> headerValues, QlmLicense sender, CancellationToken ct)
        {
            if (ct.IsCancellationRequested) ct.ThrowIfCancellationRequested();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(WS_URL);
            request.Method = StringLookup.GetString(149595);
            request.ContentType = contentType;
            // A timeout of zero or less on the license falls back to a default. The same value
            // bounds stream reads and writes, so a stalled transfer also times out.
            request.Timeout = sender.Timeout <= 0 ? ValueLookup.GetInt32(1199) : sender.Timeout;
            request.ReadWriteTimeout = request.Timeout;

            try
            {
                // A proxy is set only when enabled and a host is given. If building it throws,
                // Proxy is set to null, which makes the request connect directly.
                if (sender.UseProxyServer == true && !string.IsNullOrEmpty(sender.ProxyHost))
                {
                    WebProxy proxy = new WebProxy(sender.ProxyHost, sender.ProxyPort);
                    if (!string.IsNullOrEmpty(sender.ProxyUser)) proxy.Credentials = new NetworkCredential(sender.ProxyUser, sender.ProxyPassword ?? string.Empty, sender.ProxyDomain ?? string.Empty);
                    request.Proxy = proxy;
                }
            }
            catch
            {
                request.Proxy = null;
            }

            try
            {
                if (sender.WSCredentials != null && !string.IsNullOrEmpty(sender.WSCredentials.User))
                    request.Credentials = new NetworkCredential(sender.WSCredentials.User, sender.WSCredentials.Password ?? string.Empty, sender.WSCredentials.Domain ?? string.Empty);
            }
            catch { }

            if (headerValues != null)
            {
                foreach (var header in headerValues)
                {
                    // Headers are set one at a time so that a name HttpWebRequest refuses, such as
                    // a restricted header, is skipped without dropping the rest.
                    try { request.Headers[header.Key] = header.Value; } catch { }
                }
            }

            byte[] data = Encoding.UTF8.GetBytes(xmlContent ?? string.Empty);
            // ContentLength must be set before GetRequestStream is opened. A null body is sent as
            // zero bytes.
            request.ContentLength = data.Length;
            using (Stream writerStream = request.GetRequestStream())
            {
                writerStream.Write(data, 0, data.Length);
                writerStream.Flush();
            }

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream responseStream = response.GetResponseStream())
                using (StreamReader reader = new StreamReader(responseStream ?? Stream.Null, Encoding.UTF8))
                {
                    string result2 = reader.ReadToEnd();
                    return result2 ?? string.Empty;
                }
            }
            catch (WebException webEx)
            {
                // Only errors that carry a server response are rewrapped. Timeouts and connection
                // failures have no response and are rethrown unchanged.
                if (webEx.Response != null)
                {
                    using (HttpWebResponse httpResponse = (HttpWebResponse)webEx.Response)
                    using (Stream responseStream = httpResponse.GetResponseStream())
                    using (StreamReader reader = new StreamReader(responseStream ?? Stream.Null, Encoding.UTF8))
                    {
                        string responseText = reader.ReadToEnd();
                        int maxBodyLength = ValueLookup.GetInt32(1120);
                        // The echoed request body is cut to the configured limit plus a suffix.
                        // With a 10-character limit, a 25-character body becomes its first 10
                        // characters followed by the suffix.
                        string requestBody = (xmlContent ?? string.Empty).Length <= maxBodyLength
                            ? xmlContent ?? string.Empty
                            : (xmlContent ?? string.Empty).Substring(0, maxBodyLength) + StringLookup.GetString(149947);
                        // The new message combines URL, numeric status, status text, server body
                        // and truncated request body, and keeps the original exception as the
                        // inner exception.
                        throw new WebException($"{StringLookup.GetString(149908)}{WS_URL}{StringLookup.GetString(150412)}{(int)httpResponse.StatusCode}{StringLookup.GetString(150507)}{httpResponse.StatusDescription}{StringLookup.GetString(150964)}{responseText}{StringLookup.GetString(147913)}{requestBody}", webEx);
                    }
                }
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// GET counterpart of WS_HttpPost, with the same timeout, proxy, credential and header
        /// handling but no request body.
        /// </summary>
        internal static string WS_HttpGet(string WS_URL, IDictionary<string, string> headerValues, QlmLicense sender, CancellationToken ct)
        {
            if (ct.IsCancellationRequested) ct.ThrowIfCancellationRequested();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(WS_URL);
            request.Method = StringLookup.GetString(148222);
            request.Timeout = sender.Timeout <= 0 ? ValueLookup.GetInt32(1199) : sender.Timeout;
            request.ReadWriteTimeout = request.Timeout;

            try
            {
                if (sender.UseProxyServer == true && !string.IsNullOrEmpty(sender.ProxyHost))
                {
                    WebProxy proxy = new WebProxy(sender.ProxyHost, sender.ProxyPort);
                    if (!string.IsNullOrEmpty(sender.ProxyUser)) proxy.Credentials = new NetworkCredential(sender.ProxyUser, sender.ProxyPassword ?? string.Empty, sender.ProxyDomain ?? string.Empty);
                    request.Proxy = proxy;
                }
            }
            catch
            {
                request.Proxy = null;
            }

            try
            {
                if (sender.WSCredentials != null && !string.IsNullOrEmpty(sender.WSCredentials.User))
                    request.Credentials = new NetworkCredential(sender.WSCredentials.User, sender.WSCredentials.Password ?? string.Empty, sender.WSCredentials.Domain ?? string.Empty);
            }
            catch { }

            if (headerValues != null)
            {
                foreach (var header in headerValues)
                {
                    try { request.Headers[header.Key] = header.Value; } catch { }
                }
            }

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream responseStream = response.GetResponseStream())
                using (StreamReader reader = new StreamReader(responseStream ?? Stream.Null, Encoding.UTF8))
                {
                    string result2 = reader.ReadToEnd();
                    return result2 ?? string.Empty;
                }
            }
            catch (WebException webEx)
            {
                if (webEx.Response != null)
                {
                    using (HttpWebResponse httpResponse = (HttpWebResponse)webEx.Response)
                    using (Stream responseStream = httpResponse.GetResponseStream())
                    using (StreamReader reader = new StreamReader(responseStream ?? Stream.Null, Encoding.UTF8))
                    {
                        string responseText = reader.ReadToEnd();
                        // The error message omits the request body because a GET sends none.
                        throw new WebException($"{StringLookup.GetString(161811)}{WS_URL}{StringLookup.GetString(161903)}{(int)httpResponse.StatusCode}{StringLookup.GetString(161911)}{httpResponse.StatusDescription}{StringLookup.GetString(162079)}{responseText}", webEx);
                    }
                }
                throw;
            }
        }

        internal static async Task<string> WS_HttpGetAsync(string WS_URL, IDictionary<string, string> headerValues, QlmLicense sender, CancellationToken ct)
        {
            // Runs the blocking GET on the thread pool. The token only prevents the task from
            // starting; once running, the request is bounded by the timeout rather than by
            // cancellation.
            return await Task.Run(() => WS_HttpGet(WS_URL, headerValues, sender, ct), ct).ConfigureAwait(false);
        }

        internal static async Task<string> WebServicePostWithFallback(QlmLicense sender, string WsUrl, string methodName, string defaultMethodName, IDictionary<string, object> headerValues, CancellationToken cancellationToken)
        {
            // A null or whitespace method name falls back to the default one.
            string name = string.IsNullOrWhiteSpace(methodName) ? defaultMethodName : methodName;
            return await WebServicePost(sender, WsUrl, name, headerValues, cancellationToken).ConfigureAwait(false);
        }

        internal static async Task<string> WebServicePost(QlmLicense sender, string WsUrl, string headerName, IDictionary<string, object> headerValues, CancellationToken cancellationToken)
        {
            bool useJson = false;
            try
            {
                // Any non-empty URL selects the JSON path, including whitespace, which
                // JsonSerializer2 then swaps for the default URL. A null or empty URL selects
                // LicenseFetcher.
                if (!string.IsNullOrEmpty(WsUrl)) useJson = true;
            }
            catch { }

            ConverterBase worker = useJson ? new JsonSerializer2() : new LicenseFetcher();
            return await worker.InvokeAsync(sender, WsUrl, headerName, headerValues, cancellationToken).ConfigureAwait(false);
        }
    }
}
