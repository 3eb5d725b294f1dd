/*
 * Sends licensing requests to an online service over HTTP and returns the response text. A static
 * entry point picks a request algorithm by whether an activation key is present. The
 * JsonSerializer2 variant resolves an endpoint from the license or a given key, builds one or two
 * candidate URLs, and tries each with GET or a JSON POST, depending on the transport's configured
 * method, until one returns a non-empty reply. LicenseKeyFetchContext and GetRequest2 carry a URL,
 * license, headers and cancel token as public fields. Callers fill these fields in before calling
 * their blocking POST or GET method. That method applies the license's timeout, proxy and
 * credential settings and turns HTTP error responses into exceptions carrying the server's text.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DorveTo {

    internal static partial class LicenseRequests {
        internal sealed partial class JsonSerializer2 : LicenseRequests.JsonSerializerBase {
            /// <summary>
            /// A non-blank inputKey replaces license.SecurityEndpoint. The result is trimmed, and a
            /// blank result throws before any network work. The method returns the first non-empty
            /// reply across the candidates. Otherwise it throws the last caught error, or, if every
            /// attempt came back empty without an error, an InvalidOperationException naming the
            /// suffix.
            /// </summary>
            async System.Threading.Tasks.Task<string> GetOnlineValueAsyncCore(LordenexLicense license, string inputKey, string suffix, IDictionary<string, object> parameters, System.Threading.CancellationToken cancelToken) {
                string endpoint = string.IsNullOrWhiteSpace(inputKey) ? license.SecurityEndpoint : inputKey;
                endpoint = endpoint?.Trim();
                if (string.IsNullOrWhiteSpace(endpoint)) {
                    throw new InvalidOperationException("Security endpoint is not configured.");
                }
                // If UnprotectEndpoint throws, the exception is discarded and the trimmed endpoint
                // is kept as it was.
                try {
                    endpoint = DorveTo.OnlineLicenseSecurity.UnprotectEndpoint(license, endpoint);
                } catch {
                }
                // The resource string is appended only when the endpoint does not already end with
                // it, compared case-insensitively, so running this on an endpoint that has it
                // leaves it unchanged.
                if (!endpoint.EndsWith(StringResources.GetString(31656), StringComparison.OrdinalIgnoreCase)) {
                    endpoint = endpoint + StringResources.GetString(31656);
                }
                // Candidate order matters. An endpoint that already contains '?' gets only
                // endpoint+suffix. Otherwise the bare endpoint is tried first and endpoint+suffix
                // second, so at most two requests are made.
                List<string> candidates = new List<string>();
                if (endpoint.IndexOf("?", StringComparison.OrdinalIgnoreCase) >= 0) {
                    candidates.Add(endpoint + suffix);
                } else {
                    candidates.Add(endpoint);
                    candidates.Add(endpoint + suffix);
                }
                // The fingerprint and the GET/POST choice are computed once and reused for every
                // candidate URL.
                Dictionary<string, string> fingerprint = OnlineLicenseRequestContract.GetSoftwareFingerprint(license);
                bool useGet = string.Equals(OnlineLicenseTransport.RequestMethod, "GET", StringComparison.OrdinalIgnoreCase);
                Exception lastError = null;
                foreach (string currentUrl in candidates) {
                    // Cancellation is checked before each candidate, so a cancelled token stops
                    // further fallbacks with OperationCanceledException instead of trying the next
                    // URL.
                    if (cancelToken.IsCancellationRequested) {
                        cancelToken.ThrowIfCancellationRequested();
                    }
                    // On the GET path the parameters go into a query string, which is appended
                    // after the resource separator only when it is non-empty. Any exception from
                    // the fetch, a cancellation included, is stored rather than thrown. An empty
                    // reply also falls through to the next candidate.
                    if (useGet) {
                        try {
                            string query = BuildQueryString(parameters);
                            string rawValue = await FetchStringAsyncCore(currentUrl + (string.IsNullOrEmpty(query) ? "" : StringResources.GetString(31451) + query), fingerprint, license, cancelToken).ConfigureAwait(false);
                            if (!string.IsNullOrEmpty(rawValue)) {
                                return rawValue;
                            }
                        } catch (Exception ex) {
                            lastError = ex;
                        }
                        // This skips the POST branch below, so each candidate is sent with exactly
                        // one method.
                        continue;
                    }
                    // On the POST path the parameters are serialized to JSON and posted with a
                    // content type taken from the resource string. Errors and empty replies are
                    // handled the same way as on the GET path.
                    try {
                        string json = SerializeParameters(parameters);
                        string value = await PostJsonAsyncCore(currentUrl, json, StringResources.GetString(31461), fingerprint, license, cancelToken).ConfigureAwait(false);
                        if (!string.IsNullOrEmpty(value)) {
                            return value;
                        }
                    } catch (Exception ex) {
                        lastError = ex;
                    }
                }
                // Only the most recently stored error is thrown, so errors from earlier candidates
                // are not reported to the caller.
                if (lastError != null) {
                    throw lastError;
                }
                // This is reached only when every candidate returned null or an empty string
                // without throwing.
                throw new InvalidOperationException(string.Format("Online licensing value request for '{0}' returned an empty or unsupported response.", suffix));
            }
        }

        /// <summary>
        /// Holds the inputs for one synchronous POST; callers set the public fields and then call
        /// PostAndReadResponse. License must not be null, because its timeout is read outside any
        /// try block.
        /// </summary>
        internal sealed class LicenseKeyFetchContext {
            /// <summary>
            /// The token is checked once before the request starts and is not passed to the
            /// blocking network calls.
            /// </summary>
            public CancellationToken CancelToken;
            public string Url;
            public string ContentType;
            public LordenexLicense License;
            public IDictionary<string, string> Headers;
            public string Body;
            public LicenseKeyFetchContext() {
            }
            internal string PostAndReadResponse() {
                // After this check, only the request Timeout bounds how long the call can block.
                if(CancelToken.IsCancellationRequested) {
                    CancelToken.ThrowIfCancellationRequested();
                }
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Url);
                // The HTTP method comes from the resource string table, like the other fixed
                // strings in this class.
                request.Method = StringResources.GetString(30615);
                request.ContentType = ContentType;
                // The license's ActivationTimeoutMilliseconds is used when positive; otherwise the
                // timeout is 100000 ms. For example, a value of 0 or -1 gives 100000, and 5000
                // gives 5000.
                request.Timeout = ((License.ActivationTimeoutMilliseconds > 0) ? License.ActivationTimeoutMilliseconds : 100000);
                request.UserAgent = OnlineLicenseTransport.UserAgent;
                // A proxy is set only when UseHttpProxy is on and a host is given. A proxy user
                // name adds credentials built from HttpProxyUserPasswordHash, with a null password
                // or domain turned into empty strings. If building the proxy throws, the request
                // is sent with no proxy instead of failing.
                try {
                    if(License.UseHttpProxy) {
                        if(!string.IsNullOrEmpty(License.HttpProxyHost)) {
                            System.Net.WebProxy proxy = new System.Net.WebProxy(License.HttpProxyHost, License.HttpProxyPort);
                            if(!string.IsNullOrEmpty(License.HttpProxyUserName)) {
                                proxy.Credentials = new System.Net.NetworkCredential(License.HttpProxyUserName, (License.HttpProxyUserPasswordHash ?? string.Empty), (License.HttpProxyDomain ?? string.Empty));
                            }
                            request.Proxy = proxy;
                        }
                    }
                } catch {
                    request.Proxy = null;
                }
                try {
                    // Server credentials are added only when License.Credentials has a non-empty
                    // user name. Any exception here is ignored, and the request proceeds without
                    // credentials.
                    if(License.Credentials != null) {
                        if(!string.IsNullOrEmpty(License.Credentials.UserName)) {
                            request.Credentials = new System.Net.NetworkCredential(License.Credentials.UserName, (License.Credentials.Password ?? string.Empty), (License.Credentials.Domain ?? string.Empty));
                        }
                    }
                } catch {
                }
                // Each header is added in its own try, so a header that HttpWebRequest rejects,
                // such as a restricted name, is skipped without losing the others.
                if(Headers != null) {
                    foreach(KeyValuePair<string, string> item in Headers) {
                        try {
                            request.Headers.Add(item.Key, item.Value);
                        } catch {
                        }
                    }
                }
                // The body is sent as UTF-8, and a null Body is sent as empty with ContentLength
                // 0. ContentLength is set before GetRequestStream opens the upload.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes((Body ?? string.Empty));
                request.ContentLength = bytes.Length;
                // The request stream is disposed in the finally block before GetResponse is called
                // below.
                System.IO.Stream requestStream = request.GetRequestStream();
                try {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Flush();
                } finally {
                    if(requestStream != null) {
                        requestStream.Dispose();
                    }
                }
                try {
                    // The whole reply is read as UTF-8. A null response stream is read through
                    // Stream.Null, which gives "" instead of an exception. The nested finally
                    // blocks dispose the reader, the stream and then the response.
                    System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                    try {
                        System.IO.Stream stream = response.GetResponseStream();
                        try {
                            System.IO.StreamReader reader = new System.IO.StreamReader(((stream == null) ? System.IO.Stream.Null : stream), System.Text.Encoding.UTF8);
                            try {
                                string result = reader.ReadToEnd();
                                return ((result == null) ? string.Empty : result);
                            } finally {
                                if(reader != null) {
                                    reader.Dispose();
                                }
                            }
                        } finally {
                            if(stream != null) {
                                stream.Dispose();
                            }
                        }
                    } finally {
                        if(response != null) {
                            response.Dispose();
                        }
                    }
                } catch(System.Net.WebException ex) {
                    // HttpWebRequest raises WebException for non-success status codes. When a
                    // response is attached, its body is read and rethrown as
                    // InvalidOperationException with the URL, numeric status, description, server
                    // text and request body, and the WebException is kept as the inner exception.
                    if(ex.Response != null) {
                        System.Net.HttpWebResponse errorResponse = (System.Net.HttpWebResponse)ex.Response;
                        try {
                            System.IO.Stream errorStream = errorResponse.GetResponseStream();
                            try {
                                System.IO.StreamReader errorReader = new System.IO.StreamReader(((errorStream == null) ? System.IO.Stream.Null : errorStream), System.Text.Encoding.UTF8);
                                try {
                                    string errorText = errorReader.ReadToEnd();
                                    string body = (Body ?? string.Empty);
                                    // The request body in the message is capped. A 1500-character
                                    // body shows its first 1024 characters plus "...", and a body
                                    // of 1024 characters or fewer is shown whole.
                                    string requestBody = ((body.Length > 1024) ? (body.Substring(0, 1024) + "...") : (Body ?? string.Empty));
                                    throw new System.InvalidOperationException(string.Format("Request '{0}' returned {1} {2}: {3} | RequestBody: {4}", Url, (int)errorResponse.StatusCode, errorResponse.StatusDescription, errorText, requestBody), ex);
                                } finally {
                                    if(errorReader != null) {
                                        errorReader.Dispose();
                                    }
                                }
                            } finally {
                                if(errorStream != null) {
                                    errorStream.Dispose();
                                }
                            }
                        } finally {
                            if(errorResponse != null) {
                                errorResponse.Dispose();
                            }
                        }
                    }
                    // This is reached only when no response was attached, as with a timeout or a
                    // failed connection, because the branch above always throws. The rethrow keeps
                    // the original WebException and its stack.
                    throw;
                }
            }
        }

        /// <summary>
        /// Follows the same field-then-call pattern as LicenseKeyFetchContext, but sends a GET with
        /// no body or content type.
        /// </summary>
        internal sealed class GetRequest2 {
            public CancellationToken CancelToken;
            public string Url;
            public LordenexLicense License;
            public IDictionary<string, string> Headers;
            public GetRequest2() {
            }
            internal string GetAndReadResponse() {
                if(CancelToken.IsCancellationRequested) {
                    CancelToken.ThrowIfCancellationRequested();
                }
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Url);
                // No body is written, so there is no ContentLength or upload step and the response
                // is requested directly.
                request.Method = "GET";
                request.Timeout = ((License.ActivationTimeoutMilliseconds > 0) ? License.ActivationTimeoutMilliseconds : 100000);
                request.UserAgent = OnlineLicenseTransport.UserAgent;
                try {
                    if(License.UseHttpProxy) {
                        if(!string.IsNullOrEmpty(License.HttpProxyHost)) {
                            System.Net.WebProxy proxy = new System.Net.WebProxy(License.HttpProxyHost, License.HttpProxyPort);
                            if(!string.IsNullOrEmpty(License.HttpProxyUserName)) {
                                proxy.Credentials = new System.Net.NetworkCredential(License.HttpProxyUserName, (License.HttpProxyUserPasswordHash ?? string.Empty), (License.HttpProxyDomain ?? string.Empty));
                            }
                            request.Proxy = proxy;
                        }
                    }
                } catch {
                    request.Proxy = null;
                }
                try {
                    if(License.Credentials != null) {
                        if(!string.IsNullOrEmpty(License.Credentials.UserName)) {
                            request.Credentials = new System.Net.NetworkCredential(License.Credentials.UserName, (License.Credentials.Password ?? string.Empty), (License.Credentials.Domain ?? string.Empty));
                        }
                    }
                } catch {
                }
                if(Headers != null) {
                    foreach(KeyValuePair<string, string> item in Headers) {
                        try {
                            request.Headers.Add(item.Key, item.Value);
                        } catch {
                        }
                    }
                }
                try {
                    System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                    try {
                        System.IO.Stream stream = response.GetResponseStream();
                        try {
                            System.IO.StreamReader reader = new System.IO.StreamReader(((stream == null) ? System.IO.Stream.Null : stream), System.Text.Encoding.UTF8);
                            try {
                                string result = reader.ReadToEnd();
                                return ((result == null) ? string.Empty : result);
                            } finally {
                                if(reader != null) {
                                    reader.Dispose();
                                }
                            }
                        } finally {
                            if(stream != null) {
                                stream.Dispose();
                            }
                        }
                    } finally {
                        if(response != null) {
                            response.Dispose();
                        }
                    }
                } catch(System.Net.WebException ex) {
                    if(ex.Response != null) {
                        System.Net.HttpWebResponse errorResponse = (System.Net.HttpWebResponse)ex.Response;
                        try {
                            System.IO.Stream errorStream = errorResponse.GetResponseStream();
                            try {
                                System.IO.StreamReader errorReader = new System.IO.StreamReader(((errorStream == null) ? System.IO.Stream.Null : errorStream), System.Text.Encoding.UTF8);
                                try {
                                    string errorText = errorReader.ReadToEnd();
                                    // The message omits a request body, because a GET sends none.
                                    // The WebException is still kept as the inner exception.
                                    throw new System.InvalidOperationException(string.Format("Request '{0}' returned {1} {2}: {3}", Url, (int)errorResponse.StatusCode, errorResponse.StatusDescription, errorText), ex);
                                } finally {
                                    if(errorReader != null) {
                                        errorReader.Dispose();
                                    }
                                }
                            } finally {
                                if(errorStream != null) {
                                    errorStream.Dispose();
                                }
                            }
                        } finally {
                            if(errorResponse != null) {
                                errorResponse.Dispose();
                            }
                        }
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// primaryValue is used unless it is blank, in which case fallbackValue is used. For
        /// example, "  " with a fallback of "X" gives "X". The chosen value is passed as the
        /// identifier, and productCode fills the activationKey argument.
        /// </summary>
        private static async System.Threading.Tasks.Task<string> GetOnlineValueAsyncCore(string primaryValue, string fallbackValue, LordenexLicense license, string productCode, IDictionary<string, object> parameters, CancellationToken cancelToken) {
            string value = string.IsNullOrWhiteSpace(primaryValue) ? fallbackValue : primaryValue;
            string result = await GetOnlineValueAsyncByCurrentMethodName(license, productCode, value, parameters, cancelToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// The algorithm is chosen only by whether activationKey is non-empty. A null or empty key
        /// uses CreateSignedRequestAlgorithm, and any other key uses CreateKeyedRequestAlgorithm.
        /// </summary>
        private static async System.Threading.Tasks.Task<string> GetOnlineValueAsyncByCurrentMethodName(LordenexLicense license, string activationKey, string identifier, IDictionary<string, object> parameters, CancellationToken cancelToken) {
            bool hasActivationKey = false;
            try {
                if(!string.IsNullOrEmpty(activationKey)) {
                    hasActivationKey = true;
                }
            } catch { }

            JsonSerializerBase currentAlgorithm;
            if(!hasActivationKey) {
                currentAlgorithm = CreateSignedRequestAlgorithm();
            } else {
                currentAlgorithm = CreateKeyedRequestAlgorithm();
            }

            // Both algorithms are driven through the same call with the same arguments, so only
            // the JsonSerializerBase subtype differs between the two paths.
            string result = await currentAlgorithm.GetOnlineValueByAlgorithmAsync(
                license,
                activationKey,
                identifier,
                parameters,
                cancelToken
            ).ConfigureAwait(false);
            return result;
        }
    }
}
