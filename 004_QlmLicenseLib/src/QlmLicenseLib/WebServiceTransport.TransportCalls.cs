/*
 * Sends license-service calls over SOAP or REST/JSON. The SOAP transport picks a base URL, expands
 * it into candidate endpoints and tries each in turn. For every endpoint it tries a core SOAP call
 * first and a raw deferred call second, returning the first non-empty reply. The REST transport
 * can hold a license context, so overloads without a license delegate to the ones that take it.
 * The sync path blocks on the async one, and a helper builds request headers from license fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class WebServiceTransport
    {
        internal sealed partial class SoapTransport : IWebServiceTransport
        {
            public async Task<string> CallAsync(QlmLicense a, string webServiceUrl, string methodName,
                IDictionary<string, object> parameters, CancellationToken ct)
            {
                // A blank or whitespace URL falls back to the license default. A null default
                // becomes empty on the next line and then raises the ArgumentException.
                string baseUrl = string.IsNullOrWhiteSpace(webServiceUrl) ? a.DefaultWebServiceUrl : webServiceUrl;
                baseUrl = (baseUrl ?? string.Empty).Trim();
                if (string.IsNullOrWhiteSpace(baseUrl)) throw new ArgumentException("未设置目标Web服务地址");

                
                var candidates = new List<string>();
                if (baseUrl.EndsWith(".svc", StringComparison.OrdinalIgnoreCase))
                {
                    candidates.Add(baseUrl);
                }
                else
                {
                    if (!baseUrl.EndsWith("/")) baseUrl += "/";
                    candidates.Add(baseUrl + "NetService.svc");
                    candidates.Add(baseUrl + "NetServiceSoap.svc");
                    candidates.Add(baseUrl + "AuthorizationService.svc");
                    candidates.Add(baseUrl + "NetService");
                }

                string effectiveMethod = (methodName ?? string.Empty).Trim();
                // Only trailing dots are removed, so "GetInfo.." becomes "GetInfo".
                if (effectiveMethod.EndsWith(".")) effectiveMethod = effectiveMethod.TrimEnd('.');
                string action = ResolveSoapAction(effectiveMethod, parameters);

                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // The action value is sent wrapped in double quotes.
                headers["SOAPAction"] = "\"" + action + "\"";
                if (!string.IsNullOrEmpty(a.ClientIpAddress)) headers["X-Forwarded-For"] = a.ClientIpAddress;

                Exception last = null;
                foreach (string url in candidates)
                {
                    // Cancellation is checked before each candidate, so a cancel between attempts
                    // stops the loop instead of moving on to the next URL.
                    ct.ThrowIfCancellationRequested();
                    try
                    {
                        try
                        {
                            // A MissingMethodException or an empty reply from the core call falls
                            // through to the deferred call on the same URL.
                            var soapResp = await TryCallSoapCoreAsync(a, url, effectiveMethod, parameters, ct).ConfigureAwait(false);
                            if (!string.IsNullOrEmpty(soapResp)) return soapResp;
                        }
                        catch (MissingMethodException) { }

                        string raw = await TryCallDeferredSoapAsync(url, action, effectiveMethod, headers, a, ct).ConfigureAwait(false);
                        if (!string.IsNullOrEmpty(raw)) return raw;
                    }
                    catch (Exception ex)
                    {
                        // Any other failure is kept, and only the last one is rethrown once all
                        // candidates are tried. If every candidate replied empty without throwing,
                        // a WebException is thrown instead.
                        last = ex;
                    }
                }
                throw last ?? new WebException("未能通过任何已配置地址调用服务端");
            }
        }

        internal sealed partial class RestJsonTransport : IWebServiceTransport
        {
            private readonly QlmLicense license;

            /// <summary>
            /// This leaves the license null. The license-less CallSync then throws, while the
            /// license-less CallAsync passes the null on.
            /// </summary>
            public RestJsonTransport()
            {
            }

            public RestJsonTransport(QlmLicense license)
            {
                this.license = license;
            }

            private static bool IsEmptyResultMethod(string methodName)
            {
                // Null or empty names are reported as not in the set.
                if (string.IsNullOrEmpty(methodName)) return false;
                return sj.Contains(methodName);
            }
            public string CallSync(string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs)
            {
                if (license == null) throw new InvalidOperationException("[JSON] Missing QlmLicense context");
                return CallSync(license, webServiceUrl, methodName, parameters, timeoutMs);
            }

            public Task<string> CallAsync(string webServiceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken ct)
            {
                return CallAsync(license, webServiceUrl, methodName, parameters, ct);
            }

            public string CallSync(QlmLicense a, string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs)
            {
                // This waits synchronously on the async call with no cancellation token.
                return CallAsync(a, webServiceUrl, methodName, parameters, CancellationToken.None)
                    .GetAwaiter().GetResult();
            }

            private Dictionary<string, string> BuildRestHeaders(QlmLicense a)
            {
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (!string.IsNullOrEmpty(a.Version)) headers["X-QLM-Version"] = a.Version;
                if (!string.IsNullOrEmpty(a.CultureName)) headers["X-QLM-Culture"] = a.CultureName;
                // Each credential header is added only when its value is non-empty.
                if (a.WSCredentials != null)
                {
                    if (!string.IsNullOrEmpty(a.WSCredentials.User)) headers["X-QLM-User"] = a.WSCredentials.User;
                    if (!string.IsNullOrEmpty(a.WSCredentials.Password)) headers["X-QLM-Password"] = a.WSCredentials.Password;
                }
                var now = DateTimeOffset.Now;
                // Holds the local UTC offset in minutes, so +08:00 gives 480. The header is added
                // only when the offset is non-zero, so hosts on UTC send none.
                var epochMinutes = now.Offset.TotalMinutes;
                if (epochMinutes != 0)
                {
                    headers["X-QLM-DATETIME"] = epochMinutes.ToString("11451419261981");
                }
                // The client IP header is added only when the address is set.
                if (!string.IsNullOrEmpty(a.ClientIpAddress)) headers["X-QLM-Client-IP"] = a.ClientIpAddress;
                return headers;
            }
        }
    }
}
