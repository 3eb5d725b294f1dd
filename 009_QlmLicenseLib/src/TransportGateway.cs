/*
 * Sends license-service calls over SOAP or plain HTTP and returns the raw response text.
 * InvokeServiceAsync settles the method name, and SendViaTransportAsync picks a transport from
 * whether a URL was passed. Each transport then walks a list of candidate endpoints, returns the
 * first non-empty reply, and rethrows the last error if none gives one. The SOAP path first calls
 * a matching method on an ASMX service proxy from the license by reflection, mapping dictionary
 * entries onto parameters, and only then posts a hand-built envelope. The REST path sends a GET
 * with a query string for names in a fixed set and a JSON POST for all others; both paths share
 * the private HTTP helpers, which take timeout, proxy and credentials from the QlmLicense.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Collections;
using System.Reflection;
using QlmLicenseLib;
using QlmLicenseLib.QlmWebService;

internal static class TransportGateway {
    /// <summary>
    /// Common shape of both transports. Send and SendAsync take the license on each call. SendBound
    /// and SendBoundAsync use the license given to the transport's constructor and throw
    /// InvalidOperationException when the parameterless constructor was used.
    /// </summary>
    internal interface ITransport {
        Task<string> SendAsync(QlmLicense license, string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, CancellationToken cancellationToken);
        string Send(QlmLicense license, string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, int timeoutMs);
        Task<string> SendBoundAsync(string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, CancellationToken cancellationToken);
        string SendBound(string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, int timeoutMs);
    }

    /// <summary>
    /// Entry point that settles the method name before sending. A null, empty or whitespace-only
    /// serverMethod is replaced by fallbackServerMethod, so passing "  " with a fallback of "Ping"
    /// sends "Ping". The result is whatever the chosen transport returns.
    /// </summary>
    internal static async Task<string> InvokeServiceAsync(QlmLicense license, string webServiceUrl, string fallbackServerMethod, string serverMethod, IDictionary<string, object> parameters, CancellationToken cancellationToken) {
        string method = string.IsNullOrWhiteSpace(serverMethod) ? fallbackServerMethod : serverMethod;
        return await SendViaTransportAsync(license, webServiceUrl, method, parameters, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Builds a fresh, unbound transport for each call, so only the forms that take the license as
    /// an argument are used here. The choice rests only on the URL: null or empty selects
    /// SoapTransport, which then falls back to license.DefaultWebServiceUrl, while any non-empty
    /// URL selects RestTransport.
    /// </summary>
    internal static async Task<string> SendViaTransportAsync(QlmLicense license, string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, CancellationToken cancellationToken) {
        bool useRest = !string.IsNullOrEmpty(webServiceUrl);
        ITransport transport;
        if (!useRest) {
            transport = new SoapTransport();
        } else {
            transport = new RestTransport();
        }

        return await transport.SendAsync(license, webServiceUrl, serverMethod, parameters, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Performs a blocking HttpWebRequest POST on a thread-pool thread and returns the response
    /// body decoded as UTF-8. The token is checked once before the request starts and is also
    /// handed to Task.Run; an already cancelled token cancels the task before it runs. Once the
    /// request is under way it cannot be cancelled, only timed out.
    /// </summary>
    private static async Task<string> HttpPostAsync(string serviceUrl, string payload, string contentType, IDictionary<string, string> headers, QlmLicense license, CancellationToken cancellationToken) {
        return await Task.Run(() => {
            if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serviceUrl);
            request.Method = "POST";
            request.ContentType = contentType;
            // A Timeout of zero or less falls back to 100000 ms. The same value also bounds each
            // read and write on the streams, so a slow body transfer is cut off after the same
            // time as the connect.
            request.Timeout = (license.Timeout > 0 ? license.Timeout : 100000);
            request.ReadWriteTimeout = request.Timeout;

            try {
                // The proxy is used only when UseProxyServer is set and a host is given.
                // Credentials are attached only when a proxy user is present, with a null password
                // or domain sent as empty.
                if (license.UseProxyServer && !string.IsNullOrEmpty(license.ProxyHost)) {
                    WebProxy proxy = new WebProxy(license.ProxyHost, license.ProxyPort);
                    if (!string.IsNullOrEmpty(license.ProxyUser))
                        proxy.Credentials = new NetworkCredential(license.ProxyUser, license.ProxyPassword ?? string.Empty, license.ProxyDomain ?? string.Empty);
                    request.Proxy = proxy;
                }
            } catch {
                request.Proxy = null;
            }

            try {
                // Web-service credentials are attached only when a user name is set. Any error
                // while building them is swallowed and the request is sent without credentials.
                if (license.WSCredentials != null && !string.IsNullOrEmpty(license.WSCredentials.User)) {
                    request.Credentials = new NetworkCredential(
                        license.WSCredentials.User,
                        license.WSCredentials.Password ?? string.Empty,
                        license.WSCredentials.Domain ?? string.Empty);
                }
            } catch {}

            if (headers != null) {
                foreach (var kv in headers) {
                    // Headers the framework does not allow to be set through the collection throw
                    // here. Each such header is skipped on its own so the rest are still sent.
                    try { request.Headers[kv.Key] = kv.Value; } catch { }
                }
            }

            // ContentLength must be the UTF-8 byte count, not the character count. For example,
            // "é" is one character but two bytes. A null payload is sent as an empty body with
            // length 0.
            byte[] bodyBytes = Encoding.UTF8.GetBytes(payload ?? string.Empty);
            request.ContentLength = bodyBytes.Length;
            using (Stream reqStream = request.GetRequestStream()) {
                reqStream.Write(bodyBytes, 0, bodyBytes.Length);
                reqStream.Flush();
            }

            try {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
                    using (Stream stream = response.GetResponseStream()) {
                        using (StreamReader sr = new StreamReader(stream ?? Stream.Null, Encoding.UTF8)) {
                            return sr.ReadToEnd() ?? string.Empty;
                        }
                    }
                }
            } catch (WebException ex) {
                if (ex.Response != null) {
                    using (HttpWebResponse httpResp = (HttpWebResponse)ex.Response) {
                        using (Stream stream = httpResp.GetResponseStream()) {
                            using (StreamReader sr = new StreamReader(stream ?? Stream.Null, Encoding.UTF8)) {
                                string respBody = sr.ReadToEnd();
                                // The echoed request body is capped at 1024 characters. A
                                // 1500-character payload, for instance, appears as its first 1024
                                // characters followed by "...".
                                string snippet = (payload ?? string.Empty).Length <= 1024 ? (payload ?? string.Empty) : (payload ?? string.Empty).Substring(0, 1024) + "...";
                                // The new exception carries the numeric status, its description,
                                // the full response body and the request snippet in one message.
                                // The original exception is kept as the inner exception.
                                throw new WebException($"POST {serviceUrl}: HTTP {(int)httpResp.StatusCode} {httpResp.StatusDescription}: {respBody}\nRequestBody:{snippet}", ex);
                            }
                        }
                    }
                }
                throw;
            }
        }, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// GET counterpart of HttpPostAsync with the same thread-pool, timeout, proxy, credential and
    /// header handling. No body is written, and the rewritten error message holds the URL, status
    /// and response body but no request body.
    /// </summary>
    private static async Task<string> HttpGetAsync(string serviceUrl, IDictionary<string, string> headers, QlmLicense license, CancellationToken cancellationToken) {
        return await Task.Run(() => {
            if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serviceUrl);
            request.Method = "GET";
            // As in the POST helper, a non-positive Timeout falls back to 100000 ms, and the same
            // limit is applied to stream reads.
            request.Timeout = (license.Timeout > 0 ? license.Timeout : 100000);
            request.ReadWriteTimeout = request.Timeout;

            try {
                if (license.UseProxyServer && !string.IsNullOrEmpty(license.ProxyHost)) {
                    WebProxy proxy = new WebProxy(license.ProxyHost, license.ProxyPort);
                    if (!string.IsNullOrEmpty(license.ProxyUser))
                        proxy.Credentials = new NetworkCredential(license.ProxyUser, license.ProxyPassword ?? string.Empty, license.ProxyDomain ?? string.Empty);
                    request.Proxy = proxy;
                }
            } catch {
                request.Proxy = null;
            }

            try {
                if (license.WSCredentials != null && !string.IsNullOrEmpty(license.WSCredentials.User)) {
                    request.Credentials = new NetworkCredential(
                        license.WSCredentials.User,
                        license.WSCredentials.Password ?? string.Empty,
                        license.WSCredentials.Domain ?? string.Empty);
                }
            } catch {}

            if (headers != null) {
                foreach (var kv in headers) {
                    try { request.Headers[kv.Key] = kv.Value; } catch { }
                }
            }

            // The response is read fully as UTF-8. A missing stream is read as Stream.Null and
            // yields an empty string.
            try {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
                    using (Stream stream = response.GetResponseStream()) {
                        using (StreamReader sr = new StreamReader(stream ?? Stream.Null, Encoding.UTF8)) {
                            return sr.ReadToEnd() ?? string.Empty;
                        }
                    }
                }
            } catch (WebException ex) {
                if (ex.Response != null) {
                    using (HttpWebResponse httpResp = (HttpWebResponse)ex.Response) {
                        using (Stream stream = httpResp.GetResponseStream()) {
                            using (StreamReader sr = new StreamReader(stream ?? Stream.Null, Encoding.UTF8)) {
                                string respBody = sr.ReadToEnd();
                                throw new WebException($"GET {serviceUrl}: HTTP {(int)httpResp.StatusCode} {httpResp.StatusDescription}: {respBody}", ex);
                            }
                        }
                    }
                }
                throw;
            }
        }, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// SOAP transport. It tries reflection on a service proxy first, then a raw envelope POST,
    /// across several endpoint guesses derived from one base URL.
    /// </summary>
    internal sealed class SoapTransport : ITransport {
        /// <summary>
        /// Stays null when the parameterless constructor is used. In that case only Send and
        /// SendAsync work, and the Bound methods throw.
        /// </summary>
        private readonly QlmLicense _licenseInstance;

        public SoapTransport() {}
        public SoapTransport(QlmLicense license) { _licenseInstance = license; }

        public string SendBound(string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, int timeoutMs) {
            if (_licenseInstance == null) {
                throw new InvalidOperationException("Transport not bound to a QlmLicense instance.");
            }

            return Send(_licenseInstance, webServiceUrl, serverMethod, parameters, timeoutMs);
        }

        public async Task<string> SendBoundAsync(string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, CancellationToken cancellationToken) {
            if (_licenseInstance == null) {
                throw new InvalidOperationException("Transport not bound to a QlmLicense instance.");
            }

            return await SendAsync(_licenseInstance, webServiceUrl, serverMethod, parameters, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Synchronous wrapper that blocks on SendAsync with no cancellation. The request timeout
        /// comes from license.Timeout inside the HTTP helpers.
        /// </summary>
        public string Send(QlmLicense license, string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, int timeoutMs) {
            return SendAsync(license, webServiceUrl, serverMethod, parameters, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Resolves the URL, works out the SOAP method name, builds the envelope and headers once,
        /// then tries each endpoint candidate in order until one yields a non-empty result.
        /// </summary>
        public async Task<string> SendAsync(QlmLicense license, string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, CancellationToken cancellationToken) {
            // A blank argument falls back to license.DefaultWebServiceUrl. The trimmed result must
            // be non-blank or an ArgumentException is thrown before any network call.
            string url = string.IsNullOrWhiteSpace(webServiceUrl) ? license.DefaultWebServiceUrl : webServiceUrl;
            url = url?.Trim();
            if (string.IsNullOrWhiteSpace(url)) throw new System.ArgumentException("webServiceUrl not provided");

            List<string> endpointCandidates = new List<string>();
            // A URL already ending in .asmx, in any case, is used as the only endpoint. Otherwise
            // a trailing slash is ensured and the service file names are appended in the listed
            // order. For example, a base of "x/svc" yields "x/svc/qlmservice.asmx" first.
            if (url.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase)) {
                endpointCandidates.Add(url);
            } else {
                if (!url.EndsWith("/")) url += "/";
                endpointCandidates.Add(url + "qlmservice.asmx");
                endpointCandidates.Add(url + "QlmService.asmx");
                endpointCandidates.Add(url + "qlm/qlmservice.asmx");
                endpointCandidates.Add(url + "qlmservice.asmx");
            }

            // A "__serverMethod" entry, matched case-insensitively, overrides the method argument
            // when its value is non-null. The entry is removed from a new case-insensitive copy of
            // the dictionary, so the caller's dictionary is left unchanged and the key never
            // reaches the proxy or the envelope.
            string soapMethodName = (serverMethod ?? string.Empty).Trim();
            if (parameters != null) {
                IDictionary<string, object> genericParameters = parameters;
                foreach (string key in new List<string>(genericParameters.Keys)) {
                    if (string.Equals(key, "__serverMethod", StringComparison.OrdinalIgnoreCase)) {
                        object value = genericParameters[key];
                        if (value != null) soapMethodName = value.ToString().Trim();
                        var newDict = new Dictionary<string, object>(genericParameters, StringComparer.OrdinalIgnoreCase);
                        newDict.Remove(key);
                        parameters = newDict;
                        break;
                    }
                }
            }

            // Trailing dots are dropped from the name, so "Ping.." becomes "Ping". This happens
            // before the name goes into the envelope, the SOAPAction header and the reflection
            // lookup.
            if (soapMethodName.EndsWith(".")) {
                soapMethodName = soapMethodName.TrimEnd('.');
            }

            string soapBody = BuildSoapEnvelope(soapMethodName, parameters);

            // SOAPAction is the quoted method name in the tempuri.org namespace, matching the
            // namespace BuildSoapEnvelope puts on the method element.
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
                { "SOAPAction", "\"http://tempuri.org/" + soapMethodName + "\"" }
            };
            if (!string.IsNullOrEmpty(license.ClientIpAddress)) {
                headers["X-QLM-Client-IP"] = license.ClientIpAddress;
            }

            Exception lastEx = null;
            foreach (var ep in endpointCandidates) {
                // This check sits outside the try, so cancellation between endpoints propagates
                // instead of being recorded. A cancellation raised inside a helper is caught as
                // lastEx first and then surfaces here on the next pass.
                if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();

                try {
                    try {
                        // A MissingMethodException from the reflection path is swallowed and leads
                        // to the raw POST. Any other exception goes to the outer catch, which
                        // skips the POST for this endpoint and moves on to the next candidate.
                        string direct = await TryProxyGetServiceResultsAsync(license, ep, soapMethodName, parameters, cancellationToken).ConfigureAwait(false);
                        if (!string.IsNullOrEmpty(direct)) return direct;
                    } catch (MissingMethodException) {
                    }

                    string response = await HttpPostAsync(ep, soapBody, "text/xml; charset=utf-8", headers, license, cancellationToken).ConfigureAwait(false);
                    // An empty reply is not treated as success. The loop continues, and if every
                    // endpoint answers empty without throwing, the generic WebException below is
                    // thrown.
                    if (!string.IsNullOrEmpty(response)) return response;
                } catch (Exception ex) {
                    lastEx = ex;
                }
            }

            throw lastEx ?? new WebException("SOAP transport could not reach any endpoint.");
        }

        /// <summary>
        /// Serializes the call as a SOAP 1.1 envelope: one element named after the method in the
        /// tempuri.org namespace, with one child element per parameter in dictionary order. Values
        /// are XML-escaped, while element names are only passed through SecurityElement.Escape.
        /// </summary>
        private static string BuildSoapEnvelope(string serverMethod, IDictionary<string, object> parameters) {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ");
            sb.Append("xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" ");
            sb.Append("xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">");
            sb.Append("<soap:Body>");
            sb.AppendFormat("<{0} xmlns=\"http://tempuri.org/\">", EscapeXml(serverMethod));
            if (parameters != null) {
                foreach (KeyValuePair<string, object> kv in parameters) {
                    string key = EscapeXml(kv.Key ?? string.Empty);
                    // The type checks run from most specific to least. Null becomes an empty
                    // self-closing element; strings are checked before IEnumerable so they are not
                    // split into characters. DateTime uses the round-trip "o" format in the
                    // invariant culture.
                    if (kv.Value == null) {
                        sb.AppendFormat("<{0} />", key);
                        continue;
                    }

                    string sv = kv.Value as string;
                    if (sv != null) {
                        sb.AppendFormat("<{0}>{1}</{0}>", key, EscapeXml(sv));
                        continue;
                    }

                    if (kv.Value is DateTime) {
                        var dt = (DateTime)kv.Value;
                        sb.AppendFormat("<{0}>{1}</{0}>", key, EscapeXml(dt.ToString("o", CultureInfo.InvariantCulture)));
                        continue;
                    }

                    // Integer arrays and other sequences become a comma-joined string. For
                    // example, new[] {1, 2, 3} is written as "1,2,3", and null items in a general
                    // sequence become empty entries.
                    if (kv.Value is int[] iarr) {
                        sb.AppendFormat("<{0}>{1}</{0}>", key, EscapeXml(string.Join(",", iarr)));
                        continue;
                    }

                    if (kv.Value is IEnumerable ie && !(kv.Value is string)) {
                        var items = new List<string>();
                        foreach (var it in ie) items.Add(it?.ToString() ?? string.Empty);
                        sb.AppendFormat("<{0}>{1}</{0}>", key, EscapeXml(string.Join(",", items)));
                        continue;
                    }

                    sb.AppendFormat("<{0}>{1}</{0}>", key, EscapeXml(kv.Value.ToString()));
                }
            }
            sb.AppendFormat("</{0}>", EscapeXml(serverMethod));
            sb.Append("</soap:Body></soap:Envelope>");
            return sb.ToString();
        }

        /// <summary>
        /// SecurityElement.Escape replaces the five XML special characters with entities. Null is
        /// escaped as the empty string.
        /// </summary>
        private static string EscapeXml(string value) {
            return System.Security.SecurityElement.Escape(value ?? string.Empty);
        }

        /// <summary>
        /// Calls serverMethod on an in-process target by reflection instead of building a request
        /// by hand, returning the string result or an empty string. An empty return makes the
        /// caller fall back to the raw POST. Runs on a thread-pool thread because the proxy calls
        /// block.
        /// </summary>
        private static async Task<string> TryProxyGetServiceResultsAsync(
            QlmLicense license,
            string serviceUrl,
            string serverMethod,
            IDictionary<string, object> parameters,
            CancellationToken cancellationToken) {

            return await Task.Run(() => {
                if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();

                try {
                    // For these three names, compared case-insensitively, the method
                    // CreateActivationKeyWithExpiryDateEx9_Old on the license object is tried
                    // before the service proxy. It is looked up case-insensitively, public or not.
                    var legacyNames = new[] { "IssueActivationKeyEx5", "IssueActivationKeyEx5Async", "CreateActivationKeyWithExpiryDateEx9" };
                    if (legacyNames.Any(name => string.Equals(name, serverMethod, StringComparison.OrdinalIgnoreCase))) {
                        MethodInfo legacyMethod = license.GetType().GetMethod("CreateActivationKeyWithExpiryDateEx9_Old", BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (legacyMethod != null) {
                            var legacyParams = legacyMethod.GetParameters();
                            object[] legacyArgs = new object[legacyParams.Length];
                            for (int i = 0; i < legacyParams.Length; i++) {
                                var pi = legacyParams[i];
                                // Out and by-ref slots are not matched against the supplied
                                // parameters. They get a placeholder and are read back after the
                                // call.
                                if (pi.IsOut || pi.ParameterType.IsByRef) {
                                    legacyArgs[i] = pi.ParameterType.IsValueType ? Activator.CreateInstance(pi.ParameterType.GetElementType() ?? typeof(object)) : null;
                                    continue;
                                }

                                object provided = null;
                                // Each parameter is matched by its own name plus a few alternate
                                // keys, all case-insensitively. For example, a parameter named
                                // email also accepts "eEmail", and numKeysToCreate also accepts
                                // "numKeysToIssue". The first dictionary entry whose key is in the
                                // set wins.
                                var aliases = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { pi.Name };
                                if (string.Equals(pi.Name, "webServiceUrl", StringComparison.OrdinalIgnoreCase)) {
                                    aliases.Add("endpoint");
                                }
                                if (string.Equals(pi.Name, "email", StringComparison.OrdinalIgnoreCase)) {
                                    aliases.Add("eEmail");
                                    aliases.Add("eMail");
                                }
                                if (string.Equals(pi.Name, "features", StringComparison.OrdinalIgnoreCase)) {
                                    aliases.Add("features");
                                    aliases.Add("featureList");
                                }
                                if (string.Equals(pi.Name, "numKeysToCreate", StringComparison.OrdinalIgnoreCase)) {
                                    aliases.Add("numKeysToIssue");
                                }
                                if (string.Equals(pi.Name, "generic", StringComparison.OrdinalIgnoreCase)) {
                                    aliases.Add("genericLicense");
                                }
                                if (string.Equals(pi.Name, "useMultipleActivationsKey", StringComparison.OrdinalIgnoreCase)) {
                                    aliases.Add("useMultipleActivationsKey");
                                }
                                if (string.Equals(pi.Name, "userData1", StringComparison.OrdinalIgnoreCase)) {
                                    aliases.Add("userData1");
                                }
                                if (string.Equals(pi.Name, "orderID", StringComparison.OrdinalIgnoreCase)) {
                                    aliases.Add("orderID");
                                }
                                if (string.Equals(pi.Name, "orderStatus", StringComparison.OrdinalIgnoreCase)) {
                                    aliases.Add("orderStatus");
                                }
                                if (string.Equals(pi.Name, "productProperties", StringComparison.OrdinalIgnoreCase)) {
                                    aliases.Add("productProperties");
                                }

                                if (parameters != null) {
                                    foreach (var kv in parameters) {
                                        if (aliases.Contains(kv.Key)) {
                                            provided = kv.Value;
                                            break;
                                        }
                                    }
                                }
                                // A webServiceUrl parameter with no matching entry receives the
                                // endpoint currently being tried.
                                if (provided == null && string.Equals(pi.Name, "webServiceUrl", StringComparison.OrdinalIgnoreCase)) {
                                    provided = serviceUrl;
                                }

                                // Unmatched parameters take their declared default if they have
                                // one, otherwise a zeroed value type or null. Supplied values are
                                // converted to the parameter type by ConvertToTargetType.
                                if (provided == null) {
                                    if (pi.HasDefaultValue) legacyArgs[i] = pi.DefaultValue;
                                    else legacyArgs[i] = pi.ParameterType.IsValueType ? Activator.CreateInstance(pi.ParameterType) : null;
                                } else {
                                    legacyArgs[i] = ConvertToTargetType(provided, pi.ParameterType);
                                }
                            }

                            object legacyResult = legacyMethod.Invoke(license, legacyArgs);
                            for (int i = 0; i < legacyParams.Length; i++) {
                                var pi = legacyParams[i];
                                // After the call, the first out or by-ref slot that holds a string
                                // is returned in preference to the return value. Only when none
                                // does is a string return value used, and anything else yields an
                                // empty string.
                                if ((pi.IsOut || pi.ParameterType.IsByRef) && legacyArgs[i] is string outValue) {
                                    return outValue;
                                }
                            }
                            if (legacyResult is string legacyString) return legacyString;
                            return string.Empty;
                        }
                    }
                } catch {
                }

                QlmService service = null;
                try {
                    // CreateConfiguredService is tried first. Only a MissingMethodException falls back to
                    // CreateService; other errors propagate.
                    service = license.CreateConfiguredService(serviceUrl, license.GUID, license.EnableSoapExtension);
                } catch (MissingMethodException) {
                    service = license.CreateService(serviceUrl, license.GUID);
                }

                // Neither factory returning an object is an error. The InvalidOperationException
                // goes to SendAsync's outer catch and is recorded for that endpoint.
                if (service == null) throw new InvalidOperationException("Could not obtain ASMX service proxy via GetServiceObject.");

                object svc = service;
                var svcType = svc.GetType();

                // Find methods matching serverMethod (prefer sync over async variants)
                var candidateNames = new[] { serverMethod, serverMethod + "Async" };
                List<MethodInfo> methods = new List<MethodInfo>();
                foreach (var name in candidateNames) {
                    methods.AddRange(svcType.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                        .Where(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)));
                    if (methods.Count > 0) break;
                }

                // This MissingMethodException is the one SendAsync catches to fall back to the raw
                // envelope POST for the same endpoint.
                if (methods.Count == 0) throw new MissingMethodException($"Service proxy does not contain a method named '{serverMethod}' or '{serverMethod}Async'.");

                Exception lastInner = null;
                // Overloads are tried in reflection order. The first one that returns without
                // throwing decides the result, even when that result is an empty string.
                foreach (var mi in methods) {
                    try {
                        var pinfo = mi.GetParameters();
                        object[] args = new object[pinfo.Length];
                        for (int i = 0; i < pinfo.Length; i++) {
                            var pi = pinfo[i];
                            object provided = null;
                            if (parameters != null && parameters.Count > 0) {
                                // FirstOrDefault on key/value pairs yields a pair with a null key
                                // when nothing matches, which is why the key is tested instead of
                                // the pair.
                                var match = parameters.FirstOrDefault(kv => string.Equals(kv.Key, pi.Name, StringComparison.OrdinalIgnoreCase));
                                if (!string.IsNullOrEmpty(match.Key)) provided = match.Value;
                            }
                            // A parameter named soapExtension with no supplied value gets the
                            // shared extension object from QlmWebServiceUtils.
                            if (provided == null && string.Equals(pi.Name, "soapExtension", StringComparison.OrdinalIgnoreCase)) {
                                provided = QlmLicenseLib.QlmWebServiceUtils.soapExtension;
                            }
                            // Positional fallback applies only when the dictionary has exactly as
                            // many entries as the method has parameters. An unmatched parameter at
                            // position i then takes the i-th entry in enumeration order; with
                            // three entries and three parameters, an unmatched second parameter
                            // gets the second entry's value.
                            if (provided == null && parameters != null && parameters.Count == pinfo.Length) {
                                try { provided = parameters.ElementAt(i).Value; } catch { provided = null; }
                            }

                            if (provided == null) {
                                if (pi.HasDefaultValue) args[i] = pi.DefaultValue;
                                else args[i] = pi.ParameterType.IsValueType ? Activator.CreateInstance(pi.ParameterType) : null;
                            } else {
                                // For by-ref parameters the value is converted to the element
                                // type, since the argument array holds the value itself and not a
                                // reference.
                                args[i] = ConvertToTargetType(provided, pi.ParameterType.IsByRef ? pi.ParameterType.GetElementType() : pi.ParameterType);
                            }
                        }

                        object res = mi.Invoke(svc, args);

                        // If the method returns a Task (async), await and get result
                        if (res is Task t) {
                            t.GetAwaiter().GetResult();
                            var resProp = t.GetType().GetProperty("Result");
                            res = resProp != null ? resProp.GetValue(t) : null;
                        }

                        // If the service returned a single value (string) then prefer it
                        if (res is string sres) return sres ?? string.Empty;

                        if (res != null) {
                            // Try to find a results or response property
                            var rp = res.GetType().GetProperty("results") ?? res.GetType().GetProperty("response");
                            if (rp != null) {
                                var val = rp.GetValue(res);
                                return val?.ToString() ?? string.Empty;
                            }
                            return res.ToString();
                        }

                        // If method had an out parameter named 'response', try to find it
                        for (int i = 0; i < pinfo.Length; i++) {
                            var pi = pinfo[i];
                            if (pi.IsOut && string.Equals(pi.Name, "response", StringComparison.OrdinalIgnoreCase)) {
                                return args[i]?.ToString() ?? string.Empty;
                            }
                            if (pi.IsOut && pi.ParameterType == typeof(string).MakeByRefType()) {
                                return args[i]?.ToString() ?? string.Empty;
                            }
                        }

                        return string.Empty;
                    } catch (System.Reflection.TargetInvocationException tie) {
                        lastInner = tie.InnerException ?? tie;
                    } catch (Exception ex) {
                        lastInner = ex;
                    }
                }

                throw lastInner ?? new MissingMethodException("Could not invoke any overload of '" + serverMethod + "' on service proxy.");
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Converts a supplied argument to a parameter type and recurses for array elements. Null
        /// becomes a zeroed value type or null, and values already assignable to the target are
        /// returned as they are.
        /// </summary>
        private static object ConvertToTargetType(object value, Type targetType) {
            if (value == null) {
                return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
            }

            Type valueType = value.GetType();
            if (targetType.IsAssignableFrom(valueType)) return value;

            // Nullable targets are converted through their underlying type, so a target of int? is
            // handled exactly like int.
            Type underlying = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (underlying.IsArray) {
                Type elementType = underlying.GetElementType() ?? typeof(object);
                // A string bound for an array is split on commas, empty pieces are dropped and
                // each piece is trimmed before element conversion. For example, "1, 2,,3" for
                // int[] becomes {1, 2, 3}.
                if (value is string str) {
                    var parts = str.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
                    Array arr = Array.CreateInstance(elementType, parts.Length);
                    for (int i = 0; i < parts.Length; i++) {
                        arr.SetValue(ConvertToTargetType(parts[i], elementType), i);
                    }
                    return arr;
                }

                // Other sequences are converted element by element. A single non-sequence value is
                // wrapped in a one-element array.
                if (value is IEnumerable ie && !(value is string)) {
                    var list = new List<object>();
                    foreach (var it in ie) list.Add(ConvertToTargetType(it, elementType));
                    Array arr = Array.CreateInstance(elementType, list.Count);
                    for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
                    return arr;
                }

                Array single = Array.CreateInstance(elementType, 1);
                single.SetValue(ConvertToTargetType(value, elementType), 0);
                return single;
            }

            // Enums accept a member name, matched case-insensitively, or a number converted first
            // to the enum's underlying integer type. An unknown name throws ArgumentException.
            if (underlying.IsEnum) {
                if (value is string sEnum) {
                    return Enum.Parse(underlying, sEnum, ignoreCase: true);
                }
                return Enum.ToObject(underlying, Convert.ChangeType(value, Enum.GetUnderlyingType(underlying), CultureInfo.InvariantCulture));
            }

            // Only a string is parsed as a Guid. Any other value falls through to the general
            // conversion below.
            if (underlying == typeof(Guid)) {
                if (value is string sg) return Guid.Parse(sg);
            }

            // Convert.ChangeType handles the IConvertible cases in the invariant culture. If it
            // throws, a TypeConverter that accepts the source type is used, and as a last step the
            // value's ToString text is converted, which throws if that also fails.
            try {
                return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
            } catch {
                TypeConverter tc = TypeDescriptor.GetConverter(underlying);
                if (tc != null && tc.CanConvertFrom(valueType)) return tc.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                return Convert.ChangeType(value.ToString(), underlying, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// HTTP transport. The method name picks between a GET with a query string and a JSON POST, and
    /// the same header set is sent to each endpoint candidate.
    /// </summary>
    internal sealed class RestTransport : ITransport {
        private readonly QlmLicense _licenseInstance;

        /// <summary>
        /// Static field initializers run before a static constructor body, so SupportedMethods
        /// already exists here even though it is declared further down. The set compares
        /// case-insensitively, so "ping" also matches.
        /// </summary>
        static RestTransport() {
            SupportedMethods.Add("AnalyticsAddInstallHttp");
            SupportedMethods.Add("AnalyticsRemoveInstallHttp");
            SupportedMethods.Add("AnalyticsUpdateInstallHttp");
            SupportedMethods.Add("AnalyticsUpdateLastAccessedDateHttp");
            SupportedMethods.Add("EnableMaintenancePlan");
            SupportedMethods.Add("DisableMaintenancePlanNotificationHttp");
            SupportedMethods.Add("RenewMaintenancePlan");
            SupportedMethods.Add("GetLatestVersionHttp");
            SupportedMethods.Add("GetLicenseFileHttp");
            SupportedMethods.Add("ValidateLicenseHttp");
            SupportedMethods.Add("ValidateLicense");
            SupportedMethods.Add("ActivateKey");
            SupportedMethods.Add("ActivateKeyByAuthorizationCodeHttp");
            SupportedMethods.Add("RequestAuthorizationCodeForActivationHttp");
            SupportedMethods.Add("ReleaseLicenseHttp");
            SupportedMethods.Add("RevokeLicenseHttp");
            SupportedMethods.Add("RenewSubscriptionHttp");
            SupportedMethods.Add("RetrieveActivationKeyHttp");
            SupportedMethods.Add("QlmWebHookHandler");
            SupportedMethods.Add("GetActivationLogHttp");
            SupportedMethods.Add("GetAnalyticsInstallsHttp");
            SupportedMethods.Add("GetLicensesHttp");
            SupportedMethods.Add("GetRecentOrdersHttp");
            SupportedMethods.Add("PingHttp");
            SupportedMethods.Add("Ping");
            SupportedMethods.Add("SubscribeToMailListHttp");
            SupportedMethods.Add("UpdateLicenseHttp");
            SupportedMethods.Add("UpdatePrivacyConsentHttp");
            SupportedMethods.Add("UpdateUserInformation");
            SupportedMethods.Add("UpgradeLicense");
            SupportedMethods.Add("GetActivationKey");
            SupportedMethods.Add("GetActivationKeyWithExpiryDate");
        }

        public RestTransport() {}
        public RestTransport(QlmLicense license) { _licenseInstance = license; }

        /// <summary>
        /// True only for a non-empty name in SupportedMethods. Such names are sent by GET, and all
        /// others by POST.
        /// </summary>
        internal static bool IsHttpMethod(string serverMethod) {
            return !string.IsNullOrEmpty(serverMethod) && SupportedMethods.Contains(serverMethod);
        }

        public string SendBound(string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, int timeoutMs) {
            if (_licenseInstance == null) {
                throw new InvalidOperationException("Transport not bound to a QlmLicense instance.");
            }

            return Send(_licenseInstance, webServiceUrl, serverMethod, parameters, timeoutMs);
        }

        public async Task<string> SendBoundAsync(string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, CancellationToken cancellationToken) {
            if (_licenseInstance == null) {
                throw new InvalidOperationException("Transport not bound to a QlmLicense instance.");
            }

            return await SendAsync(_licenseInstance, webServiceUrl, serverMethod, parameters, cancellationToken).ConfigureAwait(false);
        }

        private static readonly HashSet<string> SupportedMethods = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Synchronous wrapper that blocks on SendAsync with no cancellation. The request timeout
        /// comes from license.Timeout in the HTTP helpers.
        /// </summary>
        public string Send(QlmLicense license, string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, int timeoutMs) {
            return SendAsync(license, webServiceUrl, serverMethod, parameters, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Builds the headers sent with every REST request. Each header is added only when its
        /// source value is non-empty.
        /// </summary>
        private Dictionary<string, string> BuildHeaders(QlmLicense license) {
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(license.Version))
                headers["X-QLM-Client-Version"] = license.Version;
            if (!string.IsNullOrEmpty(license.CultureName))
                headers["X-QLM-Culture"] = license.CultureName;
            if (license.WSCredentials != null) {
                if (!string.IsNullOrEmpty(license.WSCredentials.User))
                    headers["X-QLM-User"] = license.WSCredentials.User;
                if (!string.IsNullOrEmpty(license.WSCredentials.Password))
                    headers["X-QLM-Password"] = license.WSCredentials.Password;
            }
            // The local UTC offset is sent in whole minutes and left out when it is zero. For
            // example, +05:30 is sent as "330" and -05:00 as "-300".
            var utcOffset = System.DateTimeOffset.Now.Offset.TotalMinutes;
            if (utcOffset != 0)
                headers["X-QLM-UtcOffset"] = utcOffset.ToString("0");
            if (!string.IsNullOrEmpty(license.ClientIpAddress))
                headers["X-QLM-Client-IP"] = license.ClientIpAddress;
            return headers;
        }

        /// <summary>
        /// Resolves and normalizes the base URL, derives the endpoint candidates, and tries each in
        /// order with GET or POST. It returns the first non-empty body and otherwise throws the
        /// last error or a generic WebException.
        /// </summary>
        public async Task<string> SendAsync(QlmLicense license, string webServiceUrl, string serverMethod, IDictionary<string, object> parameters, CancellationToken cancellationToken) {
            string restBase = string.IsNullOrWhiteSpace(webServiceUrl) ? license.DefaultWebServiceUrl : webServiceUrl;
            restBase = restBase?.Trim();
            if (string.IsNullOrWhiteSpace(restBase)) throw new System.ArgumentException("webServiceUrl not provided");

            try {
                // InitializeCommunicationNetCore may rewrite the base URL. If it throws, the
                // trimmed URL from above is kept.
                restBase = license.WebServiceUtils.InitializeCommunicationNetCore(restBase, license.GUID);
            } catch {}

            if (!restBase.EndsWith("/")) restBase += "/";

            List<string> endpointCandidates = new List<string>();
            // A base that already contains "/api/" gets only the method appended. Any other base
            // is tried bare first and then with the method name; for a base ending "/svc/" and
            // method Ping, "/svc/" is requested before "/svc/Ping".
            if (restBase.IndexOf("/api/", StringComparison.OrdinalIgnoreCase) >= 0) {
                endpointCandidates.Add(restBase + serverMethod);
            } else {
                endpointCandidates.Add(restBase);
                endpointCandidates.Add(restBase + serverMethod);
            }

            var headersPrep = BuildHeaders(license);
            bool isHttp = IsHttpMethod(serverMethod);

            Exception lastEx = null;
            foreach (var ep in endpointCandidates) {
                if (cancellationToken.IsCancellationRequested) cancellationToken.ThrowIfCancellationRequested();
                if (isHttp) {
                    try {
                        // The query string is rebuilt for each candidate from the same parameters
                        // and is omitted entirely, without a "?", when it comes out empty.
                        string qs = BuildQueryString(parameters);
                        string getResp = await HttpGetAsync(ep + (string.IsNullOrEmpty(qs) ? "" : ("?" + qs)), headersPrep, license, cancellationToken).ConfigureAwait(false);
                        if (!string.IsNullOrEmpty(getResp)) return getResp;
                    } catch (Exception ex) {
                        lastEx = ex;
                    }
                    // A GET method never falls back to POST. A failed or empty GET simply moves on
                    // to the next candidate.
                    continue;
                }

                try {
                    // prepare JSON payload
                    string payload = SerializeParametersToJson(parameters);
                    string response = await HttpPostAsync(ep, payload, "application/json; charset=utf-8", headersPrep, license, cancellationToken).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(response)) return response;
                } catch (Exception ex) {
                    lastEx = ex;
                }
            }

            throw lastEx ?? new WebException("REST transport could not reach any endpoint.");
        }

        /// <summary>
        /// Hand-rolled JSON object writer. Keys are escaped and written in dictionary order, values
        /// go through ValueToJsonLiteral, and null parameters produce "{}".
        /// </summary>
        private static string SerializeParametersToJson(IDictionary<string, object> parameters) {
            if (parameters == null) return "{}";
            var sb = new StringBuilder();
            sb.Append('{');
            bool first = true;
            foreach (var kv in parameters) {
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"');
                sb.Append(JsonEscape(kv.Key ?? string.Empty));
                sb.Append('"');
                sb.Append(':');
                sb.Append(ValueToJsonLiteral(kv.Value));
            }
            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>
        /// Maps a value to a JSON literal, checking types in a fixed order. Null is written as an
        /// empty string, not as null. Strings, byte arrays and dictionaries are tested before the
        /// general IEnumerable case so that they are not written as plain arrays.
        /// </summary>
        private static string ValueToJsonLiteral(object value) {
            if (value == null) return "\"\"";
            string s = value as string;
            if (s != null) return "\"" + JsonEscape(s) + "\"";
            if (value is bool b) return b ? "true" : "false";
            if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is decimal || value is double || value is float)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (value is DateTime dt) return "\"" + dt.ToString("o", CultureInfo.InvariantCulture) + "\"";
            // Enums are written as their numeric value through Convert.ToInt32. A byte array
            // becomes a quoted Base64 string.
            if (value.GetType().IsEnum) return Convert.ToString(Convert.ToInt32(value), CultureInfo.InvariantCulture);
            if (value is byte[] bv) return "\"" + Convert.ToBase64String(bv) + "\"";
            // Integer arrays are written as JSON number arrays. For example, {1, 2} becomes [1,2],
            // and an empty array becomes [].
            if (value is int[] iarr) {
                if (iarr.Length == 0) return "[]";
                var sb = new StringBuilder();
                sb.Append('[');
                for (int i = 0; i < iarr.Length; i++) {
                    if (i > 0) sb.Append(',');
                    sb.Append(iarr[i]);
                }
                sb.Append(']');
                return sb.ToString();
            }
            // Generic string-keyed dictionaries reuse the top-level object writer. Non-generic
            // dictionaries write each key through Convert.ToString.
            if (value is IDictionary<string, object> idict) return SerializeParametersToJson(idict);
            if (value is IDictionary nd) {
                var sbd = new StringBuilder();
                sbd.Append('{');
                bool firstd = true;
                foreach (DictionaryEntry de in nd) {
                    if (!firstd) sbd.Append(',');
                    firstd = false;
                    sbd.Append('"').Append(JsonEscape(Convert.ToString(de.Key))).Append("\":");
                    sbd.Append(ValueToJsonLiteral(de.Value));
                }
                sbd.Append('}');
                return sbd.ToString();
            }
            if (value is IEnumerable en && !(value is string)) {
                var sbe = new StringBuilder();
                sbe.Append('[');
                bool firste = true;
                foreach (var it in en) {
                    if (!firste) sbe.Append(',');
                    firste = false;
                    sbe.Append(ValueToJsonLiteral(it));
                }
                sbe.Append(']');
                return sbe.ToString();
            }
            // Remaining classes with public properties become nested objects. Properties that are
            // unreadable, typed as an interface, marked XmlIgnore or whose getter throws are
            // skipped. Structs such as Guid, and classes with no public properties, fall to a
            // quoted ToString.
            Type t = value.GetType();
            if (t.IsClass && !t.IsPrimitive && t != typeof(string)) {
                var props = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                if (props.Length > 0) {
                    var sb2 = new StringBuilder();
                    sb2.Append('{');
                    bool firstp = true;
                    foreach (var pi in props) {
                        if (!pi.CanRead || pi.PropertyType.IsInterface) continue;
                        if (pi.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), true).Length > 0) continue;
                        object pv;
                        try { pv = pi.GetValue(value); } catch { continue; }
                        if (!firstp) sb2.Append(',');
                        firstp = false;
                        sb2.Append('"').Append(JsonEscape(pi.Name)).Append("\":");
                        sb2.Append(ValueToJsonLiteral(pv));
                    }
                    sb2.Append('}');
                    return sb2.ToString();
                }
            }
            return "\"" + JsonEscape(value.ToString()) + "\"";
        }

        private static string JsonEscape(string s) {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            var sb = new StringBuilder();
            foreach (char c in s) {
                switch (c) {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 32 || c > 126) sb.Append("\\u" + ((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds an escaped query string from the parameters in dictionary order. The shared first
        /// flag puts '&amp;' only between pairs, including pairs added by the nested-object helper.
        /// </summary>
        private static string BuildQueryString(IDictionary<string, object> parameters) {
            if (parameters == null || parameters.Count == 0) return string.Empty;

            var sb = new StringBuilder();
            bool first = true;
            foreach (var kv in parameters) {
                // A null value still sends its key, as "key=" with nothing after the equals sign.
                if (kv.Value == null) {
                    if (!first) sb.Append('&');
                    first = false;
                    sb.Append(Uri.EscapeDataString(kv.Key ?? string.Empty));
                    sb.Append('=');
                    continue;
                }

                // handle integer arrays specially
                if (kv.Value is int[] iarr) {
                    if (iarr.Length == 0) continue;
                    foreach (var item in iarr) {
                        if (!first) sb.Append('&');
                        first = false;
                        sb.Append(Uri.EscapeDataString(kv.Key ?? string.Empty));
                        sb.Append('=');
                        sb.Append(item.ToString());
                    }
                    continue;
                }

                // Objects with public properties are flattened into dotted keys. For example, a
                // key "user" whose value has a Name property yields "user.Name=...".
                if (IsComplexQueryObject(kv.Value)) {
                    string prefix = kv.Key ?? string.Empty;
                    AppendComplexQueryValues(sb, prefix, kv.Value, ref first);
                    continue;
                }

                if (!first) sb.Append('&');
                first = false;
                sb.Append(Uri.EscapeDataString(kv.Key ?? string.Empty));
                sb.Append('=');

                string sv = kv.Value as string;
                if (sv != null) {
                    sb.Append(Uri.EscapeDataString(sv));
                } else if (kv.Value is DateTime) {
                    var dt = (DateTime)kv.Value;
                    sb.Append(Uri.EscapeDataString(dt.ToString("o", CultureInfo.InvariantCulture)));
                } else if (kv.Value is bool) {
                    var b = (bool)kv.Value;
                    sb.Append(b ? "true" : "false");
                } else if (kv.Value is IEnumerable ie && !(kv.Value is string)) {
                    var items = new List<string>();
                    foreach (var it in ie) items.Add(it?.ToString() ?? string.Empty);
                    if (items.Count > 0) sb.Append(Uri.EscapeDataString(string.Join(",", items)));
                } else {
                    sb.Append(Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Decides whether a value is flattened into dotted keys. Primitives, enums, strings,
        /// DateTime, decimal, Guid and any sequence are sent as scalars; only a class with at least
        /// one public instance property counts as complex.
        /// </summary>
        private static bool IsComplexQueryObject(object value) {
            if (value == null) return false;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return false;
            if (t == typeof(string) || t == typeof(DateTime) || t == typeof(decimal) || t == typeof(Guid)) return false;
            if (typeof(IEnumerable).IsAssignableFrom(t) && t != typeof(string)) return false;
            return t.IsClass && t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Length > 0;
        }

        /// <summary>
        /// Recursively writes one pair per readable, non-null property, with the path built from
        /// the prefix and property names. Properties whose getter throws are skipped, and the
        /// caller's first flag is passed by reference so separators stay correct across nesting
        /// levels.
        /// </summary>
        private static void AppendComplexQueryValues(StringBuilder sb, string prefix, object value, ref bool first) {
            if (value == null) return;
            var props = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var p in props) {
                if (!p.CanRead) continue;
                object v;
                try { v = p.GetValue(value); } catch { continue; }
                if (v == null) continue;

                string path = string.IsNullOrEmpty(prefix) ? p.Name : prefix + "." + p.Name;
                if (IsComplexQueryObject(v)) {
                    AppendComplexQueryValues(sb, path, v, ref first);
                    continue;
                }

                if (!first) sb.Append('&');
                first = false;
                // The whole dotted path is escaped as one unit. The dot is an unreserved character
                // and stays as is, so "user.Name" is sent unchanged.
                sb.Append(Uri.EscapeDataString(path));
                sb.Append('=');
                string sv = v as string;
                if (sv != null) {
                    sb.Append(Uri.EscapeDataString(sv));
                } else if (v is DateTime) {
                    var dt = (DateTime)v;
                    sb.Append(Uri.EscapeDataString(dt.ToString("o", CultureInfo.InvariantCulture)));
                } else if (v is bool) {
                    var bv = (bool)v;
                    sb.Append(bv ? "true" : "false");
                } else {
                    sb.Append(Uri.EscapeDataString(Convert.ToString(v, CultureInfo.InvariantCulture)));
                }
            }
        }
    }
}
