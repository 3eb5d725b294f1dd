/*
 * Sends license-related requests to a web service over HTTP. WebServiceCommandAsync picks one URL
 * and hands off to QLM.SendRequestAsync. ExecuteWebServiceCommandAsync picks an IJsonSerializer
 * implementation and delegates to it. UploadComputerPropertiesAsync fills a
 * ComputerPropertiesUploadRequest and runs its blocking SendRequest on the thread pool. Both
 * SendRequest methods build a POST HttpWebRequest in the same order (cancellation check, timeouts,
 * optional proxy and credentials, caller headers) and return the response text. When a
 * WebException carries a response, its status and error text are wrapped in a new Exception.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using QlmLicenseLib;
using QlmPublisher;

// ******************************************

internal static partial class ConversionHelpers
{
    // **************************************
    // ASYNC APIS TO COMMUNICATE WITH THE WEB SERVICE
    // **************************************

    internal static async Task<string> WebServiceCommandAsync(
        QlmLicense license,
        string endpoint,
        string primaryUrl,
        string fallbackUrl,
        IDictionary<string, object> headers = null,
        CancellationToken cancelToken = default)
    {
        // A fallbackUrl that is not blank wins over primaryUrl; a whitespace-only fallback such as
        // "  " counts as blank, so primaryUrl is used instead.
        string resolvedUrl = string.IsNullOrWhiteSpace(fallbackUrl) ? primaryUrl : fallbackUrl;

        // ConfigureAwait(false) resumes without the captured synchronization context, so a caller
        // blocking on the result from a UI thread does not deadlock on this continuation.
        return await QLM.SendRequestAsync(license, endpoint, resolvedUrl, headers, cancelToken).ConfigureAwait(false);
    }

    internal static async Task<string> ExecuteWebServiceCommandAsync(
        QlmLicense license,
        string primaryUrl,
        string fallbackUrl,
        IDictionary<string, object> headers = null,
        CancellationToken cancelToken = default)
    {
        bool useFallback = false;

        try
        {
            // useFallback ends up true exactly when primaryUrl is non-null and non-empty;
            // fallbackUrl plays no part in the choice.
            if (!string.IsNullOrEmpty(primaryUrl))
            {
                useFallback = true;
            }
        }
        catch
        {
        }

        IJsonSerializer proxy;

        // LicenseFetcher is chosen when useFallback is true, otherwise DefaultJsonSerializer;
        // either one receives the same arguments through IJsonSerializer.ExecuteAsync.
        if (useFallback)
        {
            proxy = new LicenseFetcher();
        }
        else
        {
            proxy = new DefaultJsonSerializer();
        }

        return await proxy.ExecuteAsync(license, primaryUrl, fallbackUrl, headers, cancelToken).ConfigureAwait(false);
    }

    internal static async Task<string> UploadComputerPropertiesAsync(
        string identifier,
        IDictionary<string, string> headers,
        QlmLicense license,
        CancellationToken cancelToken = default)
    {
        // The identifier argument becomes the request URL.
        ComputerPropertiesUploadRequest proxy = new ComputerPropertiesUploadRequest
        {
            CancelToken = cancelToken,
            Url = identifier,
            License = license,
            Headers = headers
        };

        // Task.Run moves the synchronous SendRequest onto the thread pool; a token already
        // canceled here stops the task from starting, and SendRequest checks the token again
        // itself.
        return await Task.Run<string>(proxy.SendRequest, cancelToken).ConfigureAwait(false);
    }

    internal sealed partial class ActivationRequest
    {
        internal string SendRequest()
        {
            // The token is only checked before the request is built; once sending begins,
            // cancellation is not observed.
            if (CancelToken.IsCancellationRequested)
            {
                CancelToken.ThrowIfCancellationRequested();
            }

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(Url);

            httpWebRequest.Method = "POST";
            // Whatever Path holds is sent as the Content-Type header.
            httpWebRequest.ContentType = Path;
            // Timeouts are in milliseconds; a zero or negative license value falls back to 100000
            // (100 seconds), and ReadWriteTimeout gets the same value so stream reads and writes
            // are bounded too.
            httpWebRequest.Timeout = ((License.Timeout > 0) ? License.Timeout : 100000);
            httpWebRequest.ReadWriteTimeout = httpWebRequest.Timeout;

            try
            {
                // A proxy is applied only when it is enabled and its URL is non-empty; if building
                // it throws, Proxy is set to null, which makes the request connect directly rather
                // than use the system default proxy.
                if (License.UseProxyServerSettings && !string.IsNullOrEmpty(License.ProxyServerUrl))
                {
                    WebProxy webProxy = new WebProxy(License.ProxyServerUrl, License.BypassProxyOnLocal);

                    bool needToSetCredentials = !string.IsNullOrEmpty(License.ProxyUserId);

                    if (needToSetCredentials)
                    {
                        // A null password or domain is turned into an empty string so
                        // NetworkCredential receives no nulls.
                        webProxy.Credentials = new NetworkCredential(
                            License.ProxyUserId,
                            ((License.ProxyPassword == null) ? string.Empty : License.ProxyPassword),
                            ((License.ProxyDomain == null) ? string.Empty : License.ProxyDomain));
                    }

                    httpWebRequest.Proxy = webProxy;
                }
            }
            catch
            {
                httpWebRequest.Proxy = null;
            }

            try
            {
                // Server credentials are attached only when a user name exists; any exception here
                // is swallowed and the request goes out without them.
                if (License.Credentials != null && !string.IsNullOrEmpty(License.Credentials.UserName))
                {
                    httpWebRequest.Credentials = new NetworkCredential(
                        License.Credentials.UserName,
                        ((License.Credentials.Password == null) ? string.Empty : License.Credentials.Password),
                        ((License.Credentials.Domain == null) ? string.Empty : License.Credentials.Domain));
                }
            }
            catch
            {
            }

            if (Headers != null)
            {
                foreach (KeyValuePair<string, string> item in Headers)
                {
                    try
                    {
                        // Headers.Add throws for restricted names such as Content-Type or for
                        // invalid names; such entries are skipped and the remaining headers are
                        // still added.
                        httpWebRequest.Headers.Add(item.Key, item.Value);
                    }
                    catch
                    {
                        // do not stop because of malformed property bag
                    }
                }
            }

            // A null Body sends an empty payload; ContentLength is the UTF-8 byte count, not the
            // character count, so "é" counts as 2 bytes.
            byte[] bytes = Encoding.UTF8.GetBytes(Body ?? string.Empty);

            httpWebRequest.ContentLength = bytes.Length;

            // The request stream has to be written and disposed before GetResponse is called,
            // otherwise the declared ContentLength is not satisfied.
            using (Stream requestStream = httpWebRequest.GetRequestStream())
            {
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Flush();
            }

            try
            {
                // A null response stream is replaced by Stream.Null, so the result is an empty
                // string rather than an exception.
                using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
                using (Stream resultStream = response.GetResponseStream())
                using (StreamReader reader = new StreamReader(resultStream ?? Stream.Null, Encoding.UTF8))
                {
                    string result = reader.ReadToEnd() ?? string.Empty;
                    return result;
                }
            }
            catch (WebException ex)
            {
                // A WebException without a response, such as from a DNS failure or timeout, is
                // rethrown unchanged by the bare throw below, keeping its stack trace.
                if (ex.Response != null)
                {
                    using (HttpWebResponse errresp = (HttpWebResponse)ex.Response)
                    using (Stream err = errresp.GetResponseStream())
                    using (StreamReader readerr = new StreamReader(err ?? Stream.Null, Encoding.UTF8))
                    {
                        string errtext = readerr.ReadToEnd();

                        // The request body is cut to 1024 characters plus "...", so a
                        // 5000-character body appears as 1027 characters in the message.
                        string truncBodyStr = Body ?? string.Empty;

                        if (truncBodyStr.Length > 1024)
                        {
                            truncBodyStr = truncBodyStr.Substring(0, 1024) + "...";
                        }

                        // The new exception keeps the WebException as InnerException; its message
                        // carries the URL, the numeric status and description (for example "404
                        // Not Found"), the server's error text and the truncated request.
                        throw new Exception("exception: reading from web service url: " + Url + ", status: " + (int)errresp.StatusCode + " " + errresp.StatusDescription + ", errtext: " + errtext + ", request: " + truncBodyStr, ex);
                    }
                }

                throw;
            }
        }
    }

    /// <summary>
    /// Mirrors ActivationRequest.SendRequest but sets no Content-Type and writes no body;
    /// UploadComputerPropertiesAsync fills these public fields before running SendRequest.
    /// </summary>
    internal sealed class ComputerPropertiesUploadRequest
    {
        public CancellationToken CancelToken;
        public string Url;
        public QlmLicense License;
        public IDictionary<string, string> Headers;

        internal string SendRequest()
        {
            if (CancelToken.IsCancellationRequested)
            {
                CancelToken.ThrowIfCancellationRequested();
            }

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(Url);

            httpWebRequest.Method = "POST";
            // Same rule as in ActivationRequest: a timeout of zero or less falls back to 100000
            // ms, and the read/write timeout follows it.
            httpWebRequest.Timeout = ((License.Timeout > 0) ? License.Timeout : 100000);
            httpWebRequest.ReadWriteTimeout = httpWebRequest.Timeout;

            try
            {
                // If proxy construction throws, the request falls back to a direct connection by
                // clearing Proxy.
                if (License.UseProxyServerSettings && !string.IsNullOrEmpty(License.ProxyServerUrl))
                {
                    WebProxy webProxy = new WebProxy(License.ProxyServerUrl, License.BypassProxyOnLocal);

                    bool needToSetCredentials = !string.IsNullOrEmpty(License.ProxyUserId);

                    if (needToSetCredentials)
                    {
                        webProxy.Credentials = new NetworkCredential(
                            License.ProxyUserId,
                            ((License.ProxyPassword == null) ? string.Empty : License.ProxyPassword),
                            ((License.ProxyDomain == null) ? string.Empty : License.ProxyDomain));
                    }

                    httpWebRequest.Proxy = webProxy;
                }
            }
            catch
            {
                httpWebRequest.Proxy = null;
            }

            try
            {
                if (License.Credentials != null && !string.IsNullOrEmpty(License.Credentials.UserName))
                {
                    httpWebRequest.Credentials = new NetworkCredential(
                        License.Credentials.UserName,
                        ((License.Credentials.Password == null) ? string.Empty : License.Credentials.Password),
                        ((License.Credentials.Domain == null) ? string.Empty : License.Credentials.Domain));
                }
            }
            catch
            {
            }

            // Bad or restricted header entries are skipped one by one, so one malformed entry does
            // not block the upload.
            if (Headers != null)
            {
                foreach (KeyValuePair<string, string> item in Headers)
                {
                    try
                    {
                        httpWebRequest.Headers.Add(item.Key, item.Value);
                    }
                    catch
                    {
                        // do not stop because of malformed property bag
                    }
                }
            }

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
                using (Stream resultStream = response.GetResponseStream())
                using (StreamReader reader = new StreamReader(resultStream ?? Stream.Null, Encoding.UTF8))
                {
                    // A null response stream yields an empty string, via Stream.Null, instead of
                    // an exception.
                    string result = reader.ReadToEnd() ?? string.Empty;
                    return result;
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    using (HttpWebResponse errresp = (HttpWebResponse)ex.Response)
                    using (Stream err = errresp.GetResponseStream())
                    using (StreamReader readerr = new StreamReader(err ?? Stream.Null, Encoding.UTF8))
                    {
                        string errtext = readerr.ReadToEnd();

                        // Unlike the activation path, this message has no request text, because no
                        // body is sent; the original WebException stays as InnerException.
                        throw new Exception("exception: reading from web service url: " + Url + ", status: " + (int)errresp.StatusCode + " " + errresp.StatusDescription + ", errtext: " + errtext, ex);
                    }
                }

                // A WebException without a response is rethrown as-is.
                throw;
            }
        }
    }
}
