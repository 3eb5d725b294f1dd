/*
 * Sends a named method call to a license web service and returns the response text.
 * CallMethodAsync chooses a FormEncoder when a service URL is supplied and an AsyncSoapCaller
 * otherwise, then calls InvokeAsync on it. FormEncoder.InvokeAsync resolves the URL, builds one or
 * two candidate endpoints, and tries them in order, returning the first non-empty response.
 * HttpPostRequest and HttpGetRequest are filled in field by field, and then Execute runs one
 * synchronous HttpWebRequest using the license's timeout, proxy, credentials and headers. When the
 * server sends an error response, Execute throws an exception whose message carries the status and
 * the response body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class FormEncoding
    {
        internal sealed partial class FormEncoder : SoapClientBase
        {
            /// <summary>
            /// Returns the first non-empty response from the candidate endpoints, tried in list
            /// order. If every endpoint fails or returns empty, it throws the last error seen, or a
            /// generic exception when every attempt returned empty without throwing.
            /// </summary>
            public async Task<string> InvokeAsync(QlmLicense license, string webServiceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken cancellationToken)
            {
                // A null, empty or whitespace-only argument falls back to the license's default
                // URL, so both sources pass through the same trim and check below.
                var url = string.IsNullOrWhiteSpace(webServiceUrl) ? license.DefaultWebServiceUrl : webServiceUrl;
                url = url?.Trim();
                // The check runs after trimming, so a default URL made only of spaces is rejected
                // here rather than sent.
                if (string.IsNullOrWhiteSpace(url))
                {
                    throw new InvalidOperationException(StringTable.GetResourceString(79251));
                }

                try
                {
                    // If this step throws, the trimmed URL from above is kept unchanged and the
                    // call still proceeds.
                    url = license.WebServiceUtils.InitializeCommunicationNetCore(url, license.GUID);
                }
                catch
                {
                }

                // The suffix is appended only when it is missing, so calling this again with an
                // already-suffixed URL does not double it.
                if (!url.EndsWith(StringTable.GetResourceString(78924)))
                {
                    url = url + StringTable.GetResourceString(78924);
                }

                var webServiceUrls = new List<string>();

                // When the URL contains this marker, only the URL with the method name appended is
                // tried. Otherwise the bare URL is tried first and URL plus method name second.
                // For example, "base" without the marker yields ["base", "base" + methodName].
                if (url.IndexOf(StringTable.GetResourceString(80466), StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    webServiceUrls.Add(url + methodName);
                }
                else
                {
                    webServiceUrls.Add(url);
                    webServiceUrls.Add(url + methodName);
                }

                var headers = BuildHeaders(license);
                // The request style is decided once from the method name and then applies to every
                // endpoint in the list.
                var useGet = IsKnownMethod(methodName);

                Exception lastEx = null;
                foreach (var endpoint in webServiceUrls)
                {
                    // Cancellation is checked before each endpoint, so a cancelled token stops
                    // further fallbacks but does not interrupt a request already running.
                    cancellationToken.ThrowIfCancellationRequested();

                    // The query-string style returns on a non-empty result. An empty result or an
                    // exception moves on to the next endpoint and never falls through to the JSON
                    // attempt below.
                    if (useGet)
                    {
                        try
                        {
                            var query = BuildQueryString(parameters);
                            // The separator and query are appended only when the query string is
                            // non-empty. With no parameters, the endpoint is requested as it
                            // stands.
                            var getResult = await InvokeStringAsync(endpoint + (string.IsNullOrEmpty(query) ? "" : StringTable.GetResourceString(81656) + query), license, headers, cancellationToken).ConfigureAwait(false);
                            if (!string.IsNullOrEmpty(getResult))
                            {
                                return getResult;
                            }
                        }
                        catch (Exception ex)
                        {
                            lastEx = ex;
                        }

                        continue;
                    }

                    try
                    {
                        var json = BuildJsonObject(parameters);
                        // The parameters are serialized into a JSON body and sent with a
                        // content-type value from the string table.
                        var postResult = await InvokeWithSettingsAsync(endpoint, StringTable.GetResourceString(81623), license, headers, json, cancellationToken).ConfigureAwait(false);
                        if (!string.IsNullOrEmpty(postResult))
                        {
                            return postResult;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the most recent failure is kept. An earlier endpoint's error is
                        // replaced if a later endpoint also throws.
                        lastEx = ex;
                    }
                }

                if (lastEx is null)
                {
                    throw new Exception(StringTable.GetResourceString(81371));
                }

                throw lastEx;
            }
        }

        /// <summary>
        /// Holds the inputs for one request with a body. Callers set the fields and then call
        /// Execute. Settings must be non-null, because Execute reads it without a check.
        /// </summary>
        private sealed class HttpPostRequest
        {
            public CancellationToken CancellationToken;
            public string Url;
            public string SoapAction;
            public QlmLicense Settings;
            public IDictionary<string, string> Headers;
            public string Body;

            internal string Execute()
            {
                CancellationToken.ThrowIfCancellationRequested();

                var request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = StringTable.GetResourceString(74368);
                // The SoapAction field supplies the Content-Type header, not a separate action
                // header.
                request.ContentType = SoapAction;
                // A timeout of zero or less means 100000 ms. For example, Timeout = 30000 gives
                // 30000 for both the connect and read/write limits, and Timeout = 0 gives 100000
                // for both.
                request.Timeout = Settings.Timeout > 0 ? Settings.Timeout : 100000;
                request.ReadWriteTimeout = request.Timeout;

                try
                {
                    // A proxy is set only when the proxy flag is on and a host is given. If
                    // building it throws, the proxy is cleared to null instead of being left half
                    // set.
                    if (Settings.UseProxyServer && !string.IsNullOrEmpty(Settings.ProxyHost))
                    {
                        var proxy = new WebProxy(Settings.ProxyHost, Settings.ProxyPort);
                        if (!string.IsNullOrEmpty(Settings.ProxyUser))
                        {
                            proxy.Credentials = new NetworkCredential(Settings.ProxyUser, Settings.ProxyPassword ?? string.Empty, Settings.ProxyDomain ?? string.Empty);
                        }
                        request.Proxy = proxy;
                    }
                }
                catch
                {
                    request.Proxy = null;
                }

                try
                {
                    // Service credentials are attached only when a user name is present. A null
                    // password or domain becomes an empty string.
                    if (Settings.WSCredentials != null && !string.IsNullOrEmpty(Settings.WSCredentials.User))
                    {
                        request.Credentials = new NetworkCredential(Settings.WSCredentials.User, Settings.WSCredentials.Password ?? string.Empty, Settings.WSCredentials.Domain ?? string.Empty);
                    }
                }
                catch
                {
                }

                if (Headers != null)
                {
                    foreach (var header in Headers)
                    {
                        try
                        {
                            // Each header is set on its own, so one header the request rejects is
                            // skipped without dropping the others.
                            request.Headers[header.Key] = header.Value;
                        }
                        catch
                        {
                        }
                    }
                }

                // A null body is sent as zero bytes, and ContentLength must match the byte count
                // written to the stream.
                var data = Encoding.UTF8.GetBytes(Body ?? string.Empty);
                request.ContentLength = data.Length;
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                    requestStream.Flush();
                }

                try
                {
                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var responseStream = response.GetResponseStream())
                    using (var reader = new StreamReader(responseStream ?? Stream.Null, Encoding.UTF8))
                    {
                        return reader.ReadToEnd() ?? string.Empty;
                    }
                }
                catch (WebException ex)
                {
                    // HTTP error statuses reach this point as a WebException that carries a
                    // response. Any other failure, such as a timeout or DNS error, has no response
                    // and is rethrown unchanged.
                    if (ex.Response != null)
                    {
                        using (var errorResponse = (HttpWebResponse)ex.Response)
                        using (var errorStream = errorResponse.GetResponseStream())
                        using (var reader = new StreamReader(errorStream ?? Stream.Null, Encoding.UTF8))
                        {
                            var responseText = reader.ReadToEnd();
                            var body = Body ?? string.Empty;
                            // The message includes at most 1024 characters of the request body. A
                            // 3000-character body contributes its first 1024 characters plus a
                            // string-table suffix, while a body of 1024 characters or fewer is
                            // included whole.
                            var requestText = body.Length <= 1024 ? body : body.Substring(0, 1024) + StringTable.GetResourceString(74177);
                            var message = $"{StringTable.GetResourceString(74153)}{Url}{StringTable.GetResourceString(74147)}{(int)errorResponse.StatusCode}{StringTable.GetResourceString(74124)}{errorResponse.StatusDescription}{StringTable.GetResourceString(74122)}{responseText}{StringTable.GetResourceString(73839)}{requestText}";
                            throw new Exception(message, ex);
                        }
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Mirrors HttpPostRequest with no body and no content type, using a different method
        /// string from the string table. It follows the same timeout, proxy, credential and header
        /// rules.
        /// </summary>
        private sealed class HttpGetRequest
        {
            public CancellationToken CancellationToken;
            public string Url;
            public QlmLicense Settings;
            public IDictionary<string, string> Headers;

            internal string Execute()
            {
                // The token is checked only once, before the request starts. The blocking
                // GetResponse call below does not observe cancellation.
                CancellationToken.ThrowIfCancellationRequested();

                var request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = StringTable.GetResourceString(76344);
                request.Timeout = Settings.Timeout > 0 ? Settings.Timeout : 100000;
                request.ReadWriteTimeout = request.Timeout;

                try
                {
                    if (Settings.UseProxyServer && !string.IsNullOrEmpty(Settings.ProxyHost))
                    {
                        var proxy = new WebProxy(Settings.ProxyHost, Settings.ProxyPort);
                        if (!string.IsNullOrEmpty(Settings.ProxyUser))
                        {
                            proxy.Credentials = new NetworkCredential(Settings.ProxyUser, Settings.ProxyPassword ?? string.Empty, Settings.ProxyDomain ?? string.Empty);
                        }
                        request.Proxy = proxy;
                    }
                }
                catch
                {
                    request.Proxy = null;
                }

                try
                {
                    if (Settings.WSCredentials != null && !string.IsNullOrEmpty(Settings.WSCredentials.User))
                    {
                        request.Credentials = new NetworkCredential(Settings.WSCredentials.User, Settings.WSCredentials.Password ?? string.Empty, Settings.WSCredentials.Domain ?? string.Empty);
                    }
                }
                catch
                {
                }

                if (Headers != null)
                {
                    foreach (var header in Headers)
                    {
                        try
                        {
                            request.Headers[header.Key] = header.Value;
                        }
                        catch
                        {
                        }
                    }
                }

                try
                {
                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var responseStream = response.GetResponseStream())
                    using (var reader = new StreamReader(responseStream ?? Stream.Null, Encoding.UTF8))
                    {
                        return reader.ReadToEnd() ?? string.Empty;
                    }
                }
                catch (WebException ex)
                {
                    // The error message carries the URL, numeric status, status description and
                    // response body. Unlike the body-sending version, it includes no request text.
                    if (ex.Response != null)
                    {
                        using (var errorResponse = (HttpWebResponse)ex.Response)
                        using (var errorStream = errorResponse.GetResponseStream())
                        using (var reader = new StreamReader(errorStream ?? Stream.Null, Encoding.UTF8))
                        {
                            var responseText = reader.ReadToEnd();
                            var message = $"{StringTable.GetResourceString(77099)}{Url}{StringTable.GetResourceString(86043)}{(int)errorResponse.StatusCode}{StringTable.GetResourceString(87913)}{errorResponse.StatusDescription}{StringTable.GetResourceString(87911)}{responseText}";
                            throw new Exception(message, ex);
                        }
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// A null or whitespace-only method name is replaced by the default name before dispatch.
        /// </summary>
        internal static async Task<string> InvokeMethodAsync(QlmLicense license, string webServiceUrl, string methodName, string defaultMethodName, IDictionary<string, object> parameters, CancellationToken cancellationToken)
        {
            var method = string.IsNullOrWhiteSpace(methodName) ? defaultMethodName : methodName;
            return await CallMethodAsync(license, webServiceUrl, method, parameters, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Picks the client by whether a service URL argument was given, then delegates the whole
        /// call to it.
        /// </summary>
        internal static async Task<string> CallMethodAsync(QlmLicense license, string webServiceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken cancellationToken)
        {
            var useFormEncoder = false;
            try
            {
                // Only null or empty counts as no URL here. A whitespace-only URL still selects
                // FormEncoder, whose InvokeAsync then falls back to the license's default URL.
                if (!string.IsNullOrEmpty(webServiceUrl))
                {
                    useFormEncoder = true;
                }
            }
            catch
            {
            }

            SoapClientBase client;
            if (!useFormEncoder)
            {
                client = new AsyncSoapCaller();
            }
            else
            {
                client = new FormEncoder();
            }

            return await client.InvokeAsync(license, webServiceUrl, methodName, parameters, cancellationToken).ConfigureAwait(false);
        }
    }
}
