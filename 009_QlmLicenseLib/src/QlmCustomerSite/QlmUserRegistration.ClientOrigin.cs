/*
 * Decides whether a request should be rejected by matching its Origin or Referer host against a
 * configured list of allowed hosts, and reads the caller's name and IP from the current HTTP
 * context. IsRefererNotAllowed loads the list from a server property and skips the check for
 * loopback callers and license-version requests. Otherwise it takes the host from Origin, falls
 * back to Referer, and passes it to IsHostAllowed; ExtractHostFromUrl turns both sides into
 * lowercase host names. PostEmailLicense runs CreateTorbeRelDeal on the shared backgroundWorker,
 * with the avj flag marking a run in progress, and GetProductMgr lazily creates the product
 * manager and loads it from the database.
 */
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using System;
using System.ComponentModel;
using System.Linq;

namespace QlmCustomerSite
{
    public partial class QlmUserRegistration
    {
        /// <summary>
        /// Returns true (reject) only when a list is configured, the caller is neither loopback nor
        /// a license-version request, a context exists, and the request has no usable host or a
        /// host outside the list. In those cases responseMessage holds the reason. Every other path
        /// returns false, including an exception caught below.
        /// </summary>
        private static bool IsRefererNotAllowed(string clientIP, string userHostAddress, string allowedReferrerKey, out string responseMessage, bool isLicenseVersion)
        {
            // Assigned first so the out parameter is set on every path, including the exception
            // path.
            responseMessage = string.Empty;
            try
            {
                // The empty default makes an unconfigured property fall into the permit-all branch
                // below.
                string allowedHosts = QlmCustomerSiteApp.GetServerProperty(userHostAddress, allowedReferrerKey, string.Empty);
                if (string.IsNullOrEmpty(allowedHosts))
                {
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 385, QlmApp.EventType.Verbose, "IsRefererNotAllowed", string.Empty, "There are no Referer/Origin hosts configured to be allowed. All requests are permitted.");
                    return false;
                }
                //
                // SECURITY
                // Allow calls from localhost. This is to support legacy product deployments (sample code, etc.) that do not contain
                // a properly configured AllowedReferrer.
                //
                if ((clientIP == "127.0.0.1" || clientIP == "::1") || isLicenseVersion)
                {
                    // 
                    // For local activation http requests cannot be checked so we assume they are OK
                    // 
                    // For license version requests (e.g. IncreaseLicense, GetLicenseInfo, EmailLicense, ReleaseLicense etc.) we also assume they are OK
                    //
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 386, QlmApp.EventType.Verbose, "IsRefererNotAllowed", string.Empty, $"Requesting IP is internal or whitelisted - Referer/Origin check will be skipped. IP: {clientIP}");
                    return false;
                }
                //
                // SECURITY (CWE-346, CWE-593)
                // Check Referer, if present
                //
                var httpContext = GetHttpContext();
                // With no context there are no headers to inspect, so the request is allowed
                // rather than rejected.
                if (httpContext == null || httpContext.Request == null)
                {
                    return false;
                }
                //
                // We attempt to initially validate the request using the 'Origin' header, and support fallback to 'Referer'.
                // Despite the name not all browsers set the 'Referer' header, hence the use of the 'Origin' header as a first step.
                //
                string referer = httpContext.Request.Headers["Referer"];
                string origin = httpContext.Request.Headers["Origin"];
                string secFetchDest = httpContext.Request.Headers["Sec-Fetch-Dest"];
                string secFetchSite = httpContext.Request.Headers["Sec-Fetch-Site"];
                // Note: at this stage we know that the Request is not from localhost as this would have been whitelisted already
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 387, QlmApp.EventType.Verbose, "IsRefererNotAllowed", string.Empty, $"Checking request origin. Referer: '{referer}', Origin: '{origin}', Sec-Fetch-Dest: '{secFetchDest}', Sec-Fetch-Site: '{secFetchSite}', AllowedHosts: '{allowedHosts}'");
                // Origin is preferred. A missing or non-absolute Origin value such as "null"
                // yields an empty host, which triggers the Referer fallback.
                string originHost = ExtractHostFromUrl(origin);
                if (string.IsNullOrEmpty(originHost))
                {
                    originHost = ExtractHostFromUrl(referer);
                }
                // Reached when both headers are absent or neither parses as an absolute URL.
                if (string.IsNullOrEmpty(originHost))
                {
                    responseMessage = "Request was rejected because it does not contain a Referer/Origin header.";
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 388, QlmApp.EventType.Error, "IsRefererNotAllowed", string.Empty, responseMessage);
                    return true;
                }
                if (!IsHostAllowed(allowedHosts, originHost))
                {
                    responseMessage = string.Format("Request from host '{0}' is not allowed to register.", originHost);
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 389, QlmApp.EventType.Error, "IsRefererNotAllowed", string.Empty, responseMessage);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged. Control falls through to the "allowed" log and
                // returns false.
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 390, QlmApp.EventType.Error, "IsRefererNotAllowed", string.Empty, ex.Message);
            }
            QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 391, QlmApp.EventType.Verbose, "IsRefererNotAllowed", string.Empty, "Request origin is allowed.");
            return false;
        }

        private static string ExtractHostFromUrl(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            Uri uri;
            if (Uri.TryCreate(value.Trim(), UriKind.Absolute, out uri))
            {
                return uri.Host.ToLowerInvariant();
            }
            return string.Empty;
        }

        private static bool IsHostAllowed(string allowedHosts, string host)
        {
            if (string.IsNullOrEmpty(allowedHosts) || string.IsNullOrEmpty(host))
            {
                return false;
            }
            host = host.ToLowerInvariant();
            string[] hosts = allowedHosts.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string allowedHost in hosts)
            {
                string normalizedAllowedHost = allowedHost.Trim().ToLowerInvariant();
                if (string.IsNullOrEmpty(normalizedAllowedHost))
                {
                    continue;
                }
                // A bare entry such as "example.com" does not parse as an absolute URI, so it is
                // compared as written.
                string parsedAllowedHost = ExtractHostFromUrl(normalizedAllowedHost);
                if (!string.IsNullOrEmpty(parsedAllowedHost))
                {
                    normalizedAllowedHost = parsedAllowedHost;
                }
                // An ordinal comparison is enough because both sides were lowercased with the
                // invariant culture.
                if (host == normalizedAllowedHost || host.EndsWith("." + normalizedAllowedHost, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the authenticated user name, falling back to the remote IP text. It returns
        /// empty when there is no context or neither value is available.
        /// </summary>
        private static string GetHttpUser()
        {
            string httpUser = string.Empty;
            if (GetHttpContext() != null)
            {
                httpUser = GetHttpContext().User.Identity.Name;
                if (string.IsNullOrEmpty(httpUser))
                {
                    httpUser = GetHttpContext().Connection?.RemoteIpAddress?.ToString() ?? string.Empty;
                }
            }
            return httpUser;
        }

        /// <summary>
        /// Any exception while reading the remote address is swallowed, so callers always get a
        /// string, possibly empty.
        /// </summary>
        private static string GetClientIPAddress()
        {
            string clientIP = string.Empty;
            if (GetHttpContext() != null)
            {
                try
                {
                    clientIP = GetHttpContext().Connection?.RemoteIpAddress?.ToString() ?? string.Empty;
                }
                catch
                {
                }
            }
            return clientIP;
        }

        /// <summary>
        /// Starts a background email run only when no run is flagged and the worker is idle;
        /// otherwise the call does nothing. Each handler is removed before it is added, so repeated
        /// calls keep exactly one subscription and CreateTorbeRelDeal runs once per run.
        /// </summary>
        private void PostEmailLicense(ILicenseInfo license)
        {
            if (!avj && !backgroundWorker.IsBusy)
            {
                backgroundWorker.DoWork -= BgWorker_DoWorkEmailLicense;
                backgroundWorker.DoWork += BgWorker_DoWorkEmailLicense;
                backgroundWorker.RunWorkerCompleted -= BgWorker_RunWorkerCompletedEmailLicense;
                backgroundWorker.RunWorkerCompleted += BgWorker_RunWorkerCompletedEmailLicense;
                //
                // Perform email license using a background thread
                //
                backgroundWorker.RunWorkerAsync(license);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It sets avj so that new posts are refused until completion,
        /// then packs the success flag and message into e.Result for the completed handler.
        /// </summary>
        private void BgWorker_DoWorkEmailLicense(object sender, DoWorkEventArgs e)
        {
            if (avj) return;
            avj = true;
            ILicenseInfo license = (ILicenseInfo)e.Argument;
            string responseMessage;
            bool statusOk = CreateTorbeRelDeal(license, out responseMessage);
            e.Result = new Tuple<bool, string>(statusOk, responseMessage);
        }

        private void BgWorker_RunWorkerCompletedEmailLicense(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cleared before the error and cancel check, so a failed or cancelled run does not
            // block later posts.
            avj = false;
            if (e.Error != null || e.Cancelled) return;
            Tuple<bool, string> result = (Tuple<bool, string>)e.Result;
            bool statusOk = result.Item1;
            string responseMessage = result.Item2;
            avj = false;
        }

        /// <summary>
        /// Creates the manager on the first call. Products are loaded from the database whenever
        /// the manager holds none, so an empty product table causes a load on every call.
        /// </summary>
        public QlmProductMgr GetProductMgr(QlmContext qlmContext)
        {
            if (productManager == null)
            {
                productManager = new QlmProductMgr();
            }
            //
            // Check if application has configured products in the database
            //
            if (productManager.Products.Count == 0)
            {
                string productDataXml;
                QlmDbUtils.LoadProductsFromDB(QlmCustomerSiteApp.GetContext(), productManager, out productDataXml);
            }
            return productManager;
        }

        private static object syncLock = new object();
        /// <summary>
        /// Set at the start of an email run and cleared on completion. It is checked by
        /// PostEmailLicense and the DoWork handler.
        /// </summary>
        private bool avj = false;
    }
}
