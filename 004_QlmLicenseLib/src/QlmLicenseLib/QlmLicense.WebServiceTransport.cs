/*
 * Sends a licensing web-service call and returns the raw response text. InvokeAsync picks the
 * operation identifier and InvokeTransportAsync chooses a transport: a REST/JSON transport when a
 * base URL is given, otherwise a SOAP transport. The REST transport normalises the URL, builds one
 * or two candidate endpoints and tries them in order. It uses either a GET helper or a POST
 * helper, and both run a blocking HttpWebRequest on the thread pool with the same timeout, proxy,
 * credential and header settings taken from the QlmLicense owner.
 */
using System.Text;
using System.Threading;
using System.Threading.Tasks;
namespace QlmLicenseLib
{
    internal static partial class WebServiceTransport
    {
        internal sealed partial class RestJsonTransport : IWebServiceTransport
        {
            /// <summary>
            /// Tries each candidate URL in turn and returns the first non-empty response. An
            /// exception or an empty body moves on to the next candidate. If every candidate fails,
            /// the last exception is rethrown; if none threw and all returned empty, a generic
            /// WebException is thrown instead.
            /// </summary>
            public async Task<string> CallAsync(QlmLicense owner, string baseUrl, string operationTokenOrName, IDictionary<string, object> inParameters, CancellationToken cancellationToken)
            {
                // A blank baseUrl falls back to the owner's default URL before trimming, so only a
                // blank default still produces the ArgumentException below.
                string effective = string.IsNullOrWhiteSpace(baseUrl) ? owner.DefaultWebServiceUrl : baseUrl;
                effective = effective?.Trim();
                if (string.IsNullOrWhiteSpace(effective))
                {
                    throw new ArgumentException("Web service URL is missing.");
                }
                // Any failure in the communication initialisation is ignored, and the trimmed URL
                // is kept as it was.
                try
                {
                    effective = owner.WebServiceUtils.InitializeCommunicationNetCore(effective, owner.GUID);
                }
                catch
                {
                }
                if (!effective.EndsWith("/"))
                {
                    effective += "/";
                }
                var candidateUrls = new List<string>();
                if (effective.IndexOf("/api/", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    candidateUrls.Add(effective + operationTokenOrName);
                }
                else
                {
                    candidateUrls.Add(effective);
                    candidateUrls.Add(effective + operationTokenOrName);
                }
                var headers = BuildRestHeaders(owner);
                bool useGet = UseHttpGet(operationTokenOrName);
                Exception last = null;
                foreach (var url in candidateUrls)
                {
                    // This check sits outside the try blocks, so cancellation escapes as
                    // OperationCanceledException instead of being recorded as the last error.
                    if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();
                    if (useGet)
                    {
                        try
                        {
                            string queryParams = BuildQueryString(inParameters);
                            var result = await PerformGetWebRequestAsync(url + (string.IsNullOrEmpty(queryParams) ? "" : "?" + queryParams), headers, owner, cancellationToken).ConfigureAwait(false);
                            if (!string.IsNullOrEmpty(result)) return result;
                        }
                        catch (Exception ex)
                        {
                            last = ex;
                        }
                        // The GET branch never falls through to the POST attempt for the same URL.
                        continue;
                    }
                    try
                    {
                        string body = BuildJsonObject(inParameters);
                        var result = await PerformPostWebRequestAsync(url, body, "application/json", headers, owner, cancellationToken).ConfigureAwait(false);
                        if (!string.IsNullOrEmpty(result)) return result;
                    }
                    catch (Exception ex)
                    {
                        last = ex;
                    }
                }
                throw last ?? new System.Net.WebException("Json web service call failed.");
            }
        }

        /// <summary>
        /// A non-blank operationToken takes precedence, and operationName is used only when the
        /// token is null or whitespace.
        /// </summary>
        internal static async Task<string> InvokeAsync(QlmLicense owner, string baseUrl, string operationToken, string operationName, IDictionary<string, object> inParameters, CancellationToken cancellationToken)
        {
            string operationTokenOrName = string.IsNullOrWhiteSpace(operationToken) ? operationName : operationToken;
            return await InvokeTransportAsync(owner, baseUrl, operationTokenOrName, inParameters, cancellationToken).ConfigureAwait(false);
        }

        private static async Task<string> InvokeTransportAsync(QlmLicense owner, string baseUrl, string operationTokenOrName, IDictionary<string, object> inParameters, CancellationToken cancellationToken)
        {
            bool useRestJson = false;
            try
            {
                // Only a null or empty baseUrl selects SOAP. A whitespace-only baseUrl still
                // selects REST, which then substitutes the owner's default URL.
                if (!string.IsNullOrEmpty(baseUrl)) useRestJson = true;
            }
            catch { }
            IWebServiceTransport transport = !useRestJson ? (IWebServiceTransport)new SoapTransport() : new RestJsonTransport();
            return await transport.CallAsync(owner, baseUrl, operationTokenOrName, inParameters, cancellationToken).ConfigureAwait(false);
        }
        private static async Task<string> PerformGetWebRequestAsync(string url, IDictionary<string, string> headers, QlmLicense owner, CancellationToken cancellationToken)
        {
            // The synchronous request runs inside Task.Run. The token is checked only before the
            // request starts and cannot interrupt GetResponse once it is blocking.
            return await Task.Run(() =>
            {
                if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();
                System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                req.Method = "GET";
                // HttpWebRequest timeouts are in milliseconds, so a zero or negative owner Timeout
                // becomes 100000 ms (100 s). The same value also bounds stream reads and writes.
                req.Timeout = owner.Timeout > 0 ? owner.Timeout : 100000;
                req.ReadWriteTimeout = req.Timeout;
                try
                {
                    // A proxy is used when either proxy flag is set and a host is present. If
                    // building it throws, Proxy is set to null and the request goes out with no
                    // proxy at all.
                    if ((owner.UseProxyServer || owner.UseProxyHost) && !string.IsNullOrEmpty(owner.ProxyHost))
                    {
                        var wp = new System.Net.WebProxy(owner.ProxyHost, owner.ProxyPort);
                        if (!string.IsNullOrEmpty(owner.ProxyUser)) wp.Credentials = new System.Net.NetworkCredential(owner.ProxyUser, owner.ProxyPassword ?? string.Empty, owner.ProxyDomain ?? string.Empty);
                        req.Proxy = wp;
                    }
                }
                catch { req.Proxy = null; }
                // Web-service credentials are attached only when a user name is present, with a
                // null password or domain passed as empty strings.
                try { if (owner.WSCredentials != null && !string.IsNullOrEmpty(owner.WSCredentials.User)) req.Credentials = new System.Net.NetworkCredential(owner.WSCredentials.User, owner.WSCredentials.Password ?? string.Empty, owner.WSCredentials.Domain ?? string.Empty); } catch { }
                // Each header is set on its own, so one the header collection rejects (such as a
                // restricted header) is skipped while the rest still apply.
                if (headers != null) foreach (var kvp in headers) { try { req.Headers[kvp.Key] = kvp.Value; } catch { } }
                try
                {
                    using (var resp = (System.Net.HttpWebResponse)req.GetResponse())
                    using (var stream = resp.GetResponseStream())
                    using (var reader = new System.IO.StreamReader(stream ?? System.IO.Stream.Null, System.Text.Encoding.UTF8))
                    {
                        return reader.ReadToEnd() ?? string.Empty;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    // An HTTP error status arrives as a WebException that carries a response. Its
                    // body is read and wrapped in a new WebException with the numeric status and
                    // description, keeping the original as the inner exception.
                    if (webEx.Response != null)
                    {
                        using (var errResp = (System.Net.HttpWebResponse)webEx.Response)
                        using (var stream = errResp.GetResponseStream())
                        using (var reader = new System.IO.StreamReader(stream ?? System.IO.Stream.Null, System.Text.Encoding.UTF8))
                        {
                            string body = reader.ReadToEnd();
                            throw new System.Net.WebException($"Web request to '{url}' failed with status {(int)errResp.StatusCode} {errResp.StatusDescription}. Response: {body}", webEx);
                        }
                    }
                    // Failures without a response, such as a timeout or a name-resolution error,
                    // are rethrown unchanged so the original stack is kept.
                    throw;
                }
            }, cancellationToken).ConfigureAwait(false);
        }

        private static async Task<string> PerformPostWebRequestAsync(string url, string data, string contentType, IDictionary<string, string> headers, QlmLicense owner, CancellationToken cancellationToken)
        {
            // Same execution model as the GET helper: the token is honoured only before the
            // request begins.
            return await Task.Run(() =>
            {
                if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();
                System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = contentType;
                req.Timeout = owner.Timeout > 0 ? owner.Timeout : 100000;
                req.ReadWriteTimeout = req.Timeout;
                try
                {
                    if ((owner.UseProxyServer || owner.UseProxyHost) && !string.IsNullOrEmpty(owner.ProxyHost))
                    {
                        var wp = new System.Net.WebProxy(owner.ProxyHost, owner.ProxyPort);
                        if (!string.IsNullOrEmpty(owner.ProxyUser)) wp.Credentials = new System.Net.NetworkCredential(owner.ProxyUser, owner.ProxyPassword ?? string.Empty, owner.ProxyDomain ?? string.Empty);
                        req.Proxy = wp;
                    }
                }
                catch { req.Proxy = null; }
                try { if (owner.WSCredentials != null && !string.IsNullOrEmpty(owner.WSCredentials.User)) req.Credentials = new System.Net.NetworkCredential(owner.WSCredentials.User, owner.WSCredentials.Password ?? string.Empty, owner.WSCredentials.Domain ?? string.Empty); } catch { }
                if (headers != null) foreach (var kvp in headers) { try { req.Headers[kvp.Key] = kvp.Value; } catch { } }
                // A null body is sent as zero bytes. ContentLength must be set from the encoded
                // byte count, not the character count, before the request stream is opened.
                var bytes = Encoding.UTF8.GetBytes(data ?? string.Empty);
                req.ContentLength = bytes.Length;
                // The body is written and the stream closed before GetResponse, which is when the
                // request is actually completed.
                using (var reqStream = req.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                    reqStream.Flush();
                }
                try
                {
                    using (var resp = (System.Net.HttpWebResponse)req.GetResponse())
                    using (var stream = resp.GetResponseStream())
                    using (var reader = new System.IO.StreamReader(stream ?? System.IO.Stream.Null, System.Text.Encoding.UTF8))
                    {
                        return reader.ReadToEnd() ?? string.Empty;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    if (webEx.Response != null)
                    {
                        using (var errResp = (System.Net.HttpWebResponse)webEx.Response)
                        using (var stream = errResp.GetResponseStream())
                        using (var reader = new System.IO.StreamReader(stream ?? System.IO.Stream.Null, System.Text.Encoding.UTF8))
                        {
                            string body = reader.ReadToEnd();
                            // The request body is echoed into the error message capped at 1024
                            // characters. For example, a 3000-character body shows its first 1024
                            // characters followed by "...".
                            string requestPreview = (data ?? string.Empty).Length <= 1024 ? (data ?? string.Empty) : (data ?? string.Empty).Substring(0, 1024) + "...";
                            throw new System.Net.WebException($"Web request to '{url}' failed with status {(int)errResp.StatusCode} {errResp.StatusDescription}. Response: {body}. Request preview: {requestPreview}", webEx);
                        }
                    }
                    // Transport-level failures keep their original exception and carry no request
                    // preview.
                    throw;
                }
            }, cancellationToken).ConfigureAwait(false);
        }
    }
}
