/*
 * Sends license requests to a web service over HTTP and returns the reply body as text.
 * SendAndRetrieveAnswerAsync picks a base URL, passes it through QlmSecurity.DecryptHidden and
 * environment substitution, and builds one or two candidate URLs. It tries each candidate in turn
 * with a GET or a form POST, chosen from the suffix, and returns the first non-empty reply.
 * PostLicenseRequest and GetLicenseRequest are filled in field by field and then sent
 * synchronously. They apply the license's timeout, proxy and credentials plus any caller headers,
 * and turn HTTP error responses into a QlmException that carries the server's body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace QlmLicenseLib
{
    internal static partial class LicenseRequests
    {
        internal sealed partial class JsonValueWriter : JsonWriterBase
        {
            /// <summary>
            /// Resolves the endpoint and tries the candidate URLs in order. If every attempt fails,
            /// it rethrows the last exception caught, or throws a QlmException when every attempt
            /// only returned an empty reply.
            /// </summary>
            public async Task<string> SendAndRetrieveAnswerAsync(
                string url,
                QlmLicense license,
                string urlSuffix,
                CancellationToken cancellationToken,
                IDictionary<string, object> aditionalParameters)
            {
                string sLocalUrl = url;
                // An explicit url takes precedence. The license's DefaultWebServiceUrl is used
                // only when Utilities.HaveValue rejects url.
                if (!Utilities.HaveValue(url))
                    sLocalUrl = license.DefaultWebServiceUrl;
                // The null guard keeps a null URL away from DecryptHidden, so the HaveValue check
                // below reports it instead.
                if (sLocalUrl != null)
                    sLocalUrl = QlmLicenseLib.QlmSecurity.DecryptHidden(sLocalUrl);
                if (!Utilities.HaveValue(sLocalUrl))
                    throw new InvalidOperationException("This server environment belongs to deactivated trial, missing base url in package configuration data [479800]");
                try
                {
                    // If substitution throws, the catch leaves sLocalUrl as it was before this
                    // call, so the request still goes out with the unsubstituted URL.
                    sLocalUrl = QlmLicenseLib.Environment.ReplaceEnvironmentParameters(license.SerialNumber, sLocalUrl, license.HardwareId);
                }
                catch
                {
                }
                if (!sLocalUrl.EndsWith("/"))
                    sLocalUrl += "/";

                List<string> alternateUrls = new List<string>();
                // The match is case-insensitive. A URL containing "QuickCall" gets only base plus
                // suffix; any other URL tries the bare base first and then base plus suffix.
                if (sLocalUrl.IndexOf("QuickCall", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    alternateUrls.Add(sLocalUrl + urlSuffix);
                }
                else
                {
                    alternateUrls.Add(sLocalUrl);
                    alternateUrls.Add(sLocalUrl + urlSuffix);
                }

                // Headers and the GET-or-POST choice are computed once and shared by every
                // candidate URL.
                Dictionary<string, string> headers = BuildHeaders(license);
                Exception lastError = null;
                bool useGetRequest = UseGetRequest(urlSuffix);
                foreach (string finalUrl in alternateUrls)
                {
                    // Checked before each attempt, so cancellation stops the loop from moving on
                    // to the next URL.
                    if (cancellationToken.IsCancellationRequested)
                        cancellationToken.ThrowIfCancellationRequested();

                    if (useGetRequest)
                    {
                        try
                        {
                            // An empty encoded query adds no "?" to the URL.
                            string query = EncodeQueryString(aditionalParameters);
                            string reply = await GetMessageAsync(
                                finalUrl + (string.IsNullOrEmpty(query) ? "" : "?" + query),
                                headers, license, cancellationToken).ConfigureAwait(false);
                            // An empty reply falls through to the next URL without recording an
                            // error, so lastError keeps whatever an earlier attempt stored.
                            if (!string.IsNullOrEmpty(reply))
                                return reply;
                        }
                        catch (Exception ex)
                        {
                            lastError = ex;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Parameters travel in the request body, form-encoded by
                            // SerializeParameters.
                            string body = SerializeParameters(aditionalParameters);
                            string reply = await PostMessageAsync(
                                finalUrl, body, "application/x-www-form-urlencoded",
                                headers, license, cancellationToken).ConfigureAwait(false);
                            if (!string.IsNullOrEmpty(reply))
                                return reply;
                        }
                        catch (Exception ex)
                        {
                            lastError = ex;
                        }
                    }
                }

                if (lastError != null)
                    throw lastError;
                // Reached only when no attempt threw and every reply was null or empty.
                throw new QlmException("Activation Server refused to recognize the request [158391]");
            }
        }

        /// <summary>
        /// Holds the settings for one POST. A caller sets the public fields and then calls
        /// SendPostRequest, which blocks until the response is read.
        /// </summary>
        internal sealed class PostLicenseRequest
        {
            /// <summary>
            /// This token is checked once, before the request is built; it is not passed to the
            /// network calls.
            /// </summary>
            public CancellationToken cancellationToken;
            public string url;
            public string contentType;
            public QlmLicense license;
            public IDictionary<string, string> headers;
            /// <summary>
            /// A null value is sent as an empty body.
            /// </summary>
            public string requestData;

            internal string SendPostRequest()
            {
                if (cancellationToken.IsCancellationRequested)
                    cancellationToken.ThrowIfCancellationRequested();

                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = contentType;
                // The timeout is in milliseconds. Zero or a negative value falls back to 100000 ms
                // (100 seconds).
                request.Timeout = license.WebRequestTimeOut > 0 ? license.WebRequestTimeOut : 100000;
                // Default headers go on first; proxy, credentials and the caller's headers are
                // applied after them.
                ApplyHeaders(request, GetDefaultHeaders(request));

                // Proxy
                try
                {
                    // A proxy is set only when HasProxy is true and an address is present. Any
                    // exception while configuring it sets Proxy to null, which makes the request
                    // connect directly.
                    if (license.HasProxy)
                    {
                        if (!string.IsNullOrEmpty(license.ProxyAddress))
                        {
                            var proxy = new System.Net.WebProxy(license.ProxyAddress, license.ProxyPort);
                            if (!string.IsNullOrEmpty(license.ProxyUser))
                            {
                                proxy.Credentials = new NetworkCredential(
                                    license.ProxyUser,
                                    license.ProxyPassword ?? string.Empty,
                                    license.ProxyDomain ?? string.Empty);
                            }
                            request.Proxy = proxy;
                        }
                    }
                }
                catch
                {
                    request.Proxy = null;
                }

                // Optional credentials
                try
                {
                    // A failure here is swallowed, so the request goes out without credentials.
                    if (license.Credentials != null)
                    {
                        if (!string.IsNullOrEmpty(license.Credentials.UserName))
                        {
                            request.Credentials = new NetworkCredential(
                                license.Credentials.UserName,
                                license.Credentials.Password ?? string.Empty,
                                license.Credentials.DomainName ?? string.Empty);
                        }
                    }
                }
                catch { }

                // Optional headers
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        // Each header is added separately, so a header that Headers.Add rejects
                        // (for example, a restricted one) is skipped without affecting the rest.
                        try { request.Headers.Add(header.Key, header.Value); }
                        catch { }
                    }
                }

                // ContentLength counts UTF-8 bytes, not characters; "é" counts as 2. It must be
                // set before GetRequestStream is called.
                var bytes = Encoding.UTF8.GetBytes(requestData ?? string.Empty);
                request.ContentLength = bytes.Length;

                // The body has to be written and the stream closed before GetResponse sends the
                // request.
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Flush();
                }

                try
                {
                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var stream = response.GetResponseStream())
                    using (var reader = new StreamReader(stream ?? Stream.Null, Encoding.UTF8))
                    {
                        // A null response stream is read as Stream.Null, which yields an empty
                        // string.
                        return reader.ReadToEnd() ?? string.Empty;
                    }
                }
                catch (WebException wex)
                {
                    // HTTP error statuses arrive as a WebException with a Response, whose body is
                    // read into the message. Failures without a response, such as timeouts or
                    // connection errors, are rethrown unchanged.
                    if (wex.Response != null)
                    {
                        using (var errorResponse = (HttpWebResponse)wex.Response)
                        using (var errorStream = errorResponse.GetResponseStream())
                        using (var errorReader = new StreamReader(errorStream ?? Stream.Null, Encoding.UTF8))
                        {
                            string err = errorReader.ReadToEnd();
                            string data = requestData ?? string.Empty;
                            // Limits the echoed request data: a 3000-character body appears as its
                            // first 1024 characters followed by " ...".
                            string shownData = data.Length <= 1024 ? data : data.Substring(0, 1024) + " ...";
                            throw new QlmException($"QuickCall WebException. url {url}, status {(int)errorResponse.StatusCode} {errorResponse.StatusDescription}, WebResponse: [{err}], RequestData: {shownData}", wex);
                        }
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// The GET counterpart of PostLicenseRequest: it sends no body or content type, and its
        /// error message omits request data because the parameters are part of url.
        /// </summary>
        internal sealed class GetLicenseRequest
        {
            public CancellationToken cancellationToken;
            public string url;
            public QlmLicense license;
            public IDictionary<string, string> headers;

            internal string SendGetRequest()
            {
                // This is the only cancellation check; once the request is sent it cannot be
                // cancelled.
                if (cancellationToken.IsCancellationRequested)
                    cancellationToken.ThrowIfCancellationRequested();

                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                // Uses the same timeout rule as the POST: non-positive values mean 100000 ms.
                request.Timeout = license.WebRequestTimeOut > 0 ? license.WebRequestTimeOut : 100000;
                ApplyHeaders(request, GetDefaultHeaders(request));

                // Proxy
                try
                {
                    // A proxy is used only when HasProxy is true and an address is set. Any setup
                    // exception makes the request connect directly.
                    if (license.HasProxy)
                    {
                        if (!string.IsNullOrEmpty(license.ProxyAddress))
                        {
                            var proxy = new System.Net.WebProxy(license.ProxyAddress, license.ProxyPort);
                            if (!string.IsNullOrEmpty(license.ProxyUser))
                            {
                                proxy.Credentials = new NetworkCredential(
                                    license.ProxyUser,
                                    license.ProxyPassword ?? string.Empty,
                                    license.ProxyDomain ?? string.Empty);
                            }
                            request.Proxy = proxy;
                        }
                    }
                }
                catch
                {
                    request.Proxy = null;
                }

                // Optional credentials
                try
                {
                    // Credentials are attached only when a user name is present, and setup errors
                    // are ignored.
                    if (license.Credentials != null)
                    {
                        if (!string.IsNullOrEmpty(license.Credentials.UserName))
                        {
                            request.Credentials = new NetworkCredential(
                                license.Credentials.UserName,
                                license.Credentials.Password ?? string.Empty,
                                license.Credentials.DomainName ?? string.Empty);
                        }
                    }
                }
                catch { }

                // Optional headers
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        // A rejected header is skipped so that it does not stop the request.
                        try { request.Headers.Add(header.Key, header.Value); }
                        catch { }
                    }
                }

                try
                {
                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var stream = response.GetResponseStream())
                    using (var reader = new StreamReader(stream ?? Stream.Null, Encoding.UTF8))
                    {
                        // GetResponse sends the request here; a null stream produces an empty
                        // string.
                        return reader.ReadToEnd() ?? string.Empty;
                    }
                }
                catch (WebException wex)
                {
                    // An HTTP error with a response body becomes a QlmException carrying the
                    // status and body. Other WebExceptions propagate as they are.
                    if (wex.Response != null)
                    {
                        using (var errorResponse = (HttpWebResponse)wex.Response)
                        using (var errorStream = errorResponse.GetResponseStream())
                        using (var errorReader = new StreamReader(errorStream ?? Stream.Null, Encoding.UTF8))
                        {
                            string err = errorReader.ReadToEnd();
                            throw new QlmException($"QuickCall WebException. url {url}, status {(int)errorResponse.StatusCode} {errorResponse.StatusDescription}, WebResponse: {err}", wex);
                        }
                    }
                    throw;
                }
            }
        }
    }
} // namespace QlmLicenseLib
