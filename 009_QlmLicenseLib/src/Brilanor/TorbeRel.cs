/*
 * Serves license data to TorbeRel as a JSON card and checks the signatures on TorbeRel's webhook
 * requests. GetLicenseData turns each license row into a TorbeRelResult with a status, typed
 * properties and three iframe actions. The links in each row come from configured or
 * request-derived site and portal URLs, read through the shared m_sp. WebHookHandler calls
 * ValidateHash first, which picks the v3, v2 or v1 check from request headers; all three build the
 * URI through BuildCanonicalRequest and compare results through SignaturesMatch. Only after a
 * match is the query string turned into a single GetLicenseInfo action. The order, receipt, email
 * and quantity getters read the current request and store what they find in base fields, so later
 * reads return the stored value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using Newtonsoft.Json;
using ActLib = QlmLicenseLib.QlmActivation;
using QlmLicenseLib;
using CalneLio;
using QlmUtility;
using System.Text;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;

namespace Brilanor
{
    using System.Reflection.PortableExecutable;
    using TorbeRelProd = QlmTorbeRel.QlmTorbeRelDeal;
    /// <summary>
    /// Provider that feeds license cards to TorbeRel customer records and checks the signatures on
    /// TorbeRel's requests. Order, receipt, customer and quantity values are read lazily from the
    /// request and cached in the base fields.
    /// </summary>
    public class TorbeRel : ECommerceProvider
    {
        const string dateFormatString = "yyyy-MM-ddThh:mm:ss";
        /// <summary>
        /// 24-hour time with milliseconds and a UTC offset marker, for example
        /// 2024-01-31T17:05:09.123Z for a UTC value.
        /// </summary>
        const string hubDateFormatString = "yyyy-MM-ddTHH:mm:ss.fffK";
        /// <summary>
        /// Upper bound on the age of a v3 request, compared against the X-TorbeRel-Request-Timestamp
        /// header.
        /// </summary>
        const int maxRequestAgeMinutes = 5;
        /// <summary>
        /// Created in Init from the same qlmContext. Read for the customer site URL, the portal URL
        /// and the iframe sizes; GetLicenseData calls InitServerProperties on it before any of
        /// these reads.
        /// </summary>
        QlmServerUtils.QlmServerPropertyMgr m_sp;

        /// <summary>
        /// Both constructors set the same Name and run Init. This one passes no HttpContext, so the
        /// members that test m_context for null skip their request reads.
        /// </summary>
        public TorbeRel(QlmServerHelper.QlmContext qlmContext) : base(qlmContext)
        {
            Name = "TorbeRel";
            Init();
        }
        public TorbeRel(QlmServerHelper.QlmContext qlmContext, HttpContext m_context) : base(qlmContext, m_context)
        {
            Name = "TorbeRel";
            Init();
        }
        /// <summary>
        /// Fixes the product identity (id 15, version 20.0), the public key and the license
        /// requirement that the provider reports, then builds m_sp. It runs once per constructor
        /// call.
        /// </summary>
        void Init()
        {
            QlmProductID = 15;   
            QlmMajorVersion = 20; 
            QlmMinorVersion = 0;   
            QlmPublicKey = "Bj5NrLhG4UDH6Q==";
            QlmRequiresLicense = true;
            m_sp = new QlmServerUtils.QlmServerPropertyMgr(qlmContext);
        }
        /// <summary>
        /// Copies the form field "referrer" into is_avkey only when the arguments have no
        /// "referrer" entry and the form value is non-empty. A failure is reported through
        /// errorMessage and is not rethrown.
        /// </summary>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                if (!hashArguments.Contains("referrer"))
                {
                    // Get the referrer field and put it in the is_avkey querystring
                    var referrer = RequestForm(context.Request, "referrer");
                    if (!string.IsNullOrEmpty(referrer))
                    {
                        hashArguments["is_avkey"] = referrer;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Error extracting referrer. " + ex.Message;
            }
        }
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
        }
        /// <summary>
        /// Accumulates keys separated by CRLF, with no separator before the first key: writing "A"
        /// and then "B" leaves "A\r\nB". m_strKeys must be non-null before the first call, because
        /// its Length is read.
        /// </summary>
        public override void WriteKey(string strKey)
        {
            if (m_strKeys.Length > 0)
            {
                m_strKeys = m_strKeys + "\r\n" + strKey;
            }
            else
            {
                m_strKeys = strKey;
            }
        }
        /// <summary>
        /// The response is written, and the keys are returned, only when a request context exists.
        /// Without one the keys stay in m_strKeys and the method returns an empty string.
        /// </summary>
        public override string WriteKeyEnd()
        {
            var keys = string.Empty;
            if (m_context != null)
            {
                keys = m_strKeys;
                WriteTheResponse(m_strKeys);
            }
            return keys;
        }
        public override void WriteEnd()
        {
        }
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            WriteTheResponse(msg);
        }
        /// <summary>
        /// Builds a single-result card so TorbeRel still shows a status row. 99999 is used as the
        /// object id in place of a real license id, and the message property is added only when
        /// there is text.
        /// </summary>
        public override string ConstructErrorResponse(string title, string status, string errorMessage)
        {
            TorbeRelLicenseCard card = new TorbeRelLicenseCard();

            TorbeRelResult result = new TorbeRelResult();
            result.objectId = 99999;
            result.ticket_ype = "License";
            result.title = title;
            result.created = System.DateTime.UtcNow;
            result.updated = DateTime.UtcNow;
            result.Status = status;
            if (!string.IsNullOrEmpty(errorMessage))
            {
                result.AddProperty("Message", "STRING", errorMessage);
            }

            card.results.Add(result);

            // Default Newtonsoft settings use the public field names as the JSON keys (objectId,
            // ticket_ype, Status and so on). The properties and actions lists stay null when
            // nothing was added, and they serialize as null.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(card);

            return json;
        }
        /// <summary>
        /// A null or empty table gives a one-row NoLicense card rather than an empty list.
        /// Otherwise each row becomes one result. When a row throws, its message is appended to
        /// errorMessage and that row is left out, while the other rows are still serialized.
        /// </summary>
        public override string GetLicenseData(LicenseInfoDs.qryLicenseInfoDataTable dt, out string errorMessage)
        {
            errorMessage = string.Empty;

            string json;
            if (dt == null || dt.Rows.Count == 0)
            {
                json = ConstructErrorResponse("", "NoLicense", string.Empty);
                return json;
            }

            TorbeRelLicenseCard card = new TorbeRelLicenseCard();

            m_sp.InitServerProperties();
            string site = GetQlmCustomerSite();
            // Defaults to true when there is no request context, so the extensionless endpoint
            // paths are used in that case.
            bool isdotnet = true;
            if (m_context != null)
            {
                GetComparableHost(out isdotnet);
            }
            string portal = GetQlmPortalUrl();

            foreach (LicenseInfoDs.qryLicenseInfoRow row in dt.Rows)
            {
                try
                {
                    TorbeRelResult result = new TorbeRelResult();
                    result.objectId = row.LicenseID;
                    result.ticket_ype = "License";
                    // For example, ProductName X with MajorVersion 3 and MinorVersion 1 gives the
                    // title "X 3.1".
                    result.title = string.Format("{0} {1}.{2}", row.ProductName, row.MajorVersion, row.MinorVersion);
                    result.created = row.OrderDate;
                    result.updated = row.LastAccessedDate;
                    string licenseUrl;
                    string releaseLicenseJs;
                    string webActivationJs;
                    // The host style picks extensionless endpoints or .aspx pages. The portal link
                    // is built the same way in both branches.
                    if (isdotnet)
                    {
                        licenseUrl = string.Format("{0}/qlmlicenseinfo?is_avkey={1}", site, row.ActivationKey);
                        releaseLicenseJs = string.Format("{0}/qlmreleaselicense?is_avkey={1}", site, row.ActivationKey);
                        webActivationJs = string.Format("{0}/qlmwebactivation?is_avkey={1}", site, row.ActivationKey);
                        result.link = string.Format("{0}?is_avkey={1}", portal, row.ActivationKey);
                    }
                    else
                    {
                        licenseUrl = string.Format("{0}/qlmlicenseinfo.aspx?is_avkey={1}", site, row.ActivationKey);
                        releaseLicenseJs = string.Format("{0}/qlmreleaselicense.aspx?is_avkey={1}", site, row.ActivationKey);
                        webActivationJs = string.Format("{0}/qlmwebactivation.aspx?is_avkey={1}", site, row.ActivationKey);
                        result.link = string.Format("{0}?is_avkey={1}", portal, row.ActivationKey);
                    }

                    // Status is set before the properties are added. The checks it makes are
                    // described on SetStatus.
                    SetStatus(row, result);

                    result.AddProperty("License Model", "STRING", row.LicenseModel);
                    result.AddProperty("Total Seats", "NUMERIC", row.NumLicenses.ToString());
                    result.AddProperty("Available Seats", "NUMERIC", row.AvailableLicenses.ToString());
                    // Floating seats are listed only when the column is non-null and greater than
                    // zero, so a value of 0 adds no row.
                    if (!row.IsFloatingSeatsNull() && row.FloatingSeats > 0)
                    {
                        result.AddProperty("Floating Seats", "NUMERIC", row.FloatingSeats.ToString());
                    }

                    if (!row.IsSubscriptionExpiryDateNull())
                    {
                        // TorbeRel DATETIME values are sent as epoch milliseconds, not as formatted
                        // dates.
                        result.AddProperty("Expiry Date", "DATETIME", ToTimestamp(row.SubscriptionExpiryDate).ToString());
                    }
                    if (!row.IsMaintenanceRenewalDateNull())
                    {
                        result.AddProperty("Maintenance Plan", "DATETIME", ToTimestamp(row.MaintenanceRenewalDate).ToString());
                    }
                    // Client Version is shown only for single-seat licenses that carry a non-empty
                    // version.
                    if (row.NumLicenses == 1 && !row.IsClientVersionNull() && !string.IsNullOrEmpty(row.ClientVersion))
                    {
                        result.AddProperty("Client Version", "STRING", row.ClientVersion);
                    }
                    result.AddProperty("Activation Key", "STRING", row.ActivationKey);
                    // errorMessage is passed by reference, so a feature lookup error is added to
                    // the same message the caller gets back. No Features row is added when the
                    // string is empty.
                    string features = QlmServerUtils.QlmDbUtils.GetEnabledFeatures(qlmContext, row, "ProductID", "MajorVersion", "MinorVersion", ref errorMessage);
                    if (!string.IsNullOrEmpty(features))
                    {
                        result.AddProperty("Features", "STRING", features);
                    }

                    // Add iframes for more info, deactivate and activate
                    int actionWidth = m_sp.GetServerProperty(m_context, "torberel", "actionWindowWidth", 610);
                    int actionHeight = m_sp.GetServerProperty(m_context, "torberel", "actionWindowHeight", 600);
                    result.AddActionIframe(licenseUrl, "Details", actionWidth, actionHeight);
                    result.AddActionIframe(releaseLicenseJs, "Deactivate", actionWidth, actionHeight);
                    result.AddActionIframe(webActivationJs, "Activate", actionWidth, actionHeight);
                    card.results.Add(result);

                }
                catch (Exception ex)
                {
                    errorMessage = errorMessage + ex.Message;
                }
            }

            json = Newtonsoft.Json.JsonConvert.SerializeObject(card);
            return json;
        }

        /// <summary>
        /// Builds the full lowercased request URL from scheme, host, base path and path, without
        /// the query string. isDotNet is false only when that URL contains "qlmservice.asmx"; for
        /// example, .../qlmservice.asmx/getlicense gives false.
        /// </summary>
        private string GetComparableHost(out bool isDotNet)
        {
            string hubUrl = string.Format("{0}://{1}{2}{3}", m_context.Request.Scheme, m_context.Request.Host, m_context.Request.PathBase, m_context.Request.Path);
            hubUrl = hubUrl.ToLower();
            isDotNet = hubUrl.Contains("qlmservice.asmx") == false;

            return hubUrl;
        }

        private string GetQlmCustomerSite()
        {
            string site = m_sp.GetServerProperty(m_context, "server configuration", "customerSiteUrl", "");
            try
            {
                if (string.IsNullOrEmpty(site) && m_context != null)
                {
                    // Figure out the url from the requesting URL.
                    bool isDotNet;
                    string hubUrl = GetComparableHost(out isDotNet);
                    string customerSite = isDotNet ? "/TelbeDex" : "/QlmCustomerSite";
                    string requestingSvc = isDotNet ? "qlmlicenseServerNetCore" : "qlmlicenseserver";

                    int indx = hubUrl.IndexOf(requestingSvc, StringComparison.OrdinalIgnoreCase);
                    if (indx != -1)
                    {
                        site = hubUrl.Substring(0, indx - 1);
                        site += customerSite;
                    }
                }
            }
            catch
            {
            }

            return site;
        }
        private string GetQlmPortalUrl()
        {
            string portal = m_sp.GetServerProperty(m_context, "server configuration", "portalUrl", "");
            try
            {
                if (string.IsNullOrEmpty(portal) && m_context != null)
                {
                    // Figure out the url from the requesting URL.
                    bool isDotNet;
                    string hubUrl = GetComparableHost(out isDotNet);
                    string customerSite = isDotNet ? "/QlmPortalNetCore/QlmPortal" : "/QlmPortal/QlmPortal.aspx";
                    string requestingSvc = isDotNet ? "qlmlicenseServerNetCore" : "qlmlicenseserver";

                    int indx = hubUrl.IndexOf(requestingSvc, StringComparison.OrdinalIgnoreCase);
                    if (indx != -1)
                    {
                        portal = hubUrl.Substring(0, indx - 1);
                        portal += customerSite;
                    }
                }
            }
            catch
            {
            }

            return portal;
        }

        /// <summary>
        /// Convert a date time to a unix epoch timestamp.
        /// </summary>
        /// <param name="eventDate">The date time.</param>
        /// <returns>A timestamp.</returns>
        private long ToTimestamp(DateTime eventDate)
        {
            // Works in milliseconds since 1970-01-01, and the Kind of eventDate is not considered:
            // 1970-01-02 00:00 gives 86400000.
            return (long)(eventDate.Subtract(new DateTime(1970, 1, 1))).TotalMilliseconds;
        }




        /// <summary>
        /// The checks run in a fixed order. Disabled gives Revoked. A subscription expiry before
        /// UtcNow gives Expired. The "trial" model gives Trial, but only when an expiry date is
        /// set. Everything else is Valid, including trial rows that have no expiry date.
        /// </summary>
        private void SetStatus(LicenseInfoDs.qryLicenseInfoRow row, TorbeRelResult result)
        {
            if (row.Disabled)
            {
                result.Status = "Revoked";
                return;
            }
            if (!row.IsSubscriptionExpiryDateNull())
            {
                if (row.SubscriptionExpiryDate < DateTime.UtcNow)
                {
                    result.Status = "Expired";
                    return;
                }

                if (row.LicenseModel == "trial")
                {
                    result.Status = "Trial";
                    return;
                }
                result.Status = "Valid";
            }
            else
            {
                result.Status = "Valid";
            }
        }
        /// <summary>
        /// Percent-encodes stray ampersands inside the company value so that the value stays one
        /// parameter. The scan runs from just after "&amp;company=" to the next '='. In that span
        /// every '&amp;' except the last is replaced, because the last one starts the next
        /// parameter. For example, "&amp;company=A&amp;B&amp;email=x" has two ampersands in the
        /// span and becomes "&amp;company=A%26B&amp;email=x". With one or no ampersand the string
        /// is unchanged. On an exception, the string is returned as changed so far.
        /// </summary>
        public static string FixQueryString(string _queryString)
        {
            string s = _queryString;
            try
            {
                int metadata = s.IndexOf("&company=") + "&company=".Length;
                int endOfCompanyName = s.IndexOf("=", metadata);
                int numAmpersands = 0;
                for (int i = metadata; i < endOfCompanyName; ++i)
                {
                    if (s[i] == '&')
                    {
                        numAmpersands++;
                    }
                }

                if (numAmpersands > 1)
                {
                    int numReplaced = 0;
                    for (int i = metadata; i < endOfCompanyName; ++i)
                    {
                        if (numReplaced == numAmpersands - 1)
                        {
                            break;
                        }
                        if (s[i] == '&')
                        {
                            s = s.Remove(i, 1);
                            s = s.Insert(i, "%26");
                            ++numReplaced;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return s;
        }
        /// <summary>
        /// Called when a webhook comes back.
        /// </summary>
        /// <param name="context">The http context.</param>
        /// <param name="sbLog">A log we can write messages to.</param>
        /// <returns>Whether the signature of the webhook could be verified.</returns>
        public bool ValidateHash(HttpContext context, ref StringBuilder sbLog)
        {
            try
            {
                if (context == null)
                {
                    sbLog.AppendFormat("ValidateHash: Context is null.");
                    return false;
                }

                // TorbeRel v3 signature takes precedence over v2
                if (!string.IsNullOrEmpty(context.Request.Headers["X-TorbeRel-Signature-v3"]))
                {
                    sbLog.AppendFormat("ValidateHash: Using signature version v3.{0}", Environment.NewLine);
                    return ValidateHashV3(context, ref sbLog);
                }

                var signatureVersion = context.Request.Headers["X-TorbeRel-Signature-Version"];
                if (string.Equals(signatureVersion, "v2", StringComparison.OrdinalIgnoreCase))
                {
                    sbLog.AppendFormat("ValidateHash: Using signature version v2.{0}", Environment.NewLine);
                    return ValidateHashV2(context, ref sbLog);
                }

                // Default to v1 when no version or unknown version is provided
                sbLog.AppendFormat("ValidateHash: Using signature version v1.{0}", Environment.NewLine);
                return ValidateHashV1(context, ref sbLog);
            }
            catch (Exception ex)
            {
                sbLog.AppendFormat("Exception: {0}", ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Builds the full request uri (scheme + host + path + query string) used by the TorbeRel signatures.
        /// </summary>
        private static string BuildCanonicalRequest(HttpContext context)
        {
            // Use the raw path and the query string as it was sent.
            string rawUri = (context.Request.PathBase.Value ?? string.Empty)
                           + (context.Request.Path.Value ?? string.Empty)
                           + (context.Request.QueryString.Value ?? string.Empty);

            // Cut the uri off at a second '?'.
            int unexpectedJunk = rawUri.IndexOf('?');
            if (unexpectedJunk >= 0)
            {
                int realQueryDelimiter = rawUri.IndexOf('?', unexpectedJunk + 1);
                if (realQueryDelimiter >= 0)
                {
                    rawUri = rawUri.Substring(0, realQueryDelimiter);
                }
            }

            return string.Format("{0}://{1}{2}", context.Request.Scheme, context.Request.Host, rawUri);
        }

        /// <summary>
        /// Either side being null gives false. The UTF-8 bytes are compared with FixedTimeEquals,
        /// which returns false on a length difference and otherwise checks every byte without
        /// stopping at the first mismatch. The comparison is exact and case-sensitive.
        /// </summary>
        private static bool SignaturesMatch(string computed, string incoming)
        {
            if (computed == null || incoming == null)
            {
                return false;
            }
            byte[] computedBytes = Encoding.UTF8.GetBytes(computed);
            byte[] incomingBytes = Encoding.UTF8.GetBytes(incoming);
            return CryptographicOperations.FixedTimeEquals(computedBytes, incomingBytes);
        }

        /// <summary>
        /// v1 always signs the literal "GET" whatever the request method is. It signs the URI after
        /// FixQueryString and puts ProviderSharedKey in front of the text passed to the
        /// single-argument CalcHMACSHA256Hash. The logged ToSign leaves the key out. Any mismatch
        /// or exception returns false.
        /// </summary>
        private bool ValidateHashV1(HttpContext context, ref StringBuilder sbLog)
        {
            bool match = false;
            try
            {
                if (context != null)
                {
                    // v1 signature is concatenations of: sharedSecret + requestMethod + fullURI
                    string incomingHashString = context.Request.Headers["X-TorbeRel-Signature"];
                    string uri = BuildCanonicalRequest(context);
                    uri = FixQueryString(uri);
                    string toSign = ProviderSharedKey + "GET" + uri;
                    string providerComputed = ECommerceProvider.CalcHMACSHA256Hash(toSign);
                    sbLog.AppendFormat("Signature: {0}, ToSign: {1}, CalculatedSignature: {2}",
                        incomingHashString,
                        "GET" + uri,
                        providerComputed);

                    if (SignaturesMatch(providerComputed, incomingHashString))
                    {
                        return true;
                    }
                }
                else
                {
                    sbLog.AppendFormat("ValidateHash: Context is null.");
                }

            }
            catch (Exception ex)
            {
                sbLog.AppendFormat("Exception: {0}", ex.Message);
            }
            return match;
        }
        /// <summary>
        /// Same steps as v1, but with the real request method and the request body appended for
        /// methods other than GET, HEAD and DELETE. ProviderSharedKey is still prefixed to the
        /// signed text, and the logged ToSign leaves it out.
        /// </summary>
        private bool ValidateHashV2(HttpContext context, ref StringBuilder sbLog)
        {
            bool match = false;
            try
            {
                if (context != null)
                {
                    string incomingHashString = context.Request.Headers["X-TorbeRel-Signature"];
                    string requestMethod = context.Request.Method;
                    string uri = BuildCanonicalRequest(context);
                    uri = FixQueryString(uri);

                    // Get the requestBody. It is left empty for GET, HEAD and DELETE requests.
                    string requestBody = string.Empty;
                    if (!string.Equals(requestMethod, "GET", StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(requestMethod, "HEAD", StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(requestMethod, "DELETE", StringComparison.OrdinalIgnoreCase))
                    {
                        requestBody = ReadBodyFromRequest(context.Request);
                    }

                    // Formula: requestMethod + requestUri + requestBody
                    string toSign = ProviderSharedKey+ requestMethod +  uri + requestBody;
                    string providerComputed = ECommerceProvider.CalcHMACSHA256Hash(toSign);
                    sbLog.AppendFormat("Signature: {0}, ToSign: {1}, CalculatedSignature: {2}",
                        incomingHashString,
                        requestMethod + uri + requestBody,
                        providerComputed);

                    if (SignaturesMatch(providerComputed, incomingHashString))
                    {
                        return true;
                    }
                }
                else
                {
                    sbLog.AppendFormat("ValidateHash: Context is null.");
                }

            }
            catch (Exception ex)
            {
                sbLog.AppendFormat("Exception: {0}", ex.Message);
            }
            return match;
        }

        /// <summary>
        /// Validates TorbeRel signature v3 as documented at:
        /// https://developers.torberel.com/docs/api/webhooks/validating-requests
        ///
        /// Formula: HMAC-SHA256(clientSecret, method + uri + requestBody + timestamp)
        /// - method + uri have no separator
        /// - timestamp must be in milliseconds
        /// - signature is Base64-encoded
        /// - requests older than 5 minutes should be rejected to prevent replay attacks
        /// </summary>
        private bool ValidateHashV3(HttpContext context, ref StringBuilder sbLog)
        {
            try
            {
                if (context == null)
                {
                    sbLog.AppendFormat("ValidateHash: Context is null.");
                    return false;
                }

                string incomingSignature = context.Request.Headers["X-TorbeRel-Signature-v3"];
                string timestamp = context.Request.Headers["X-TorbeRel-Request-Timestamp"];

                if (string.IsNullOrEmpty(timestamp))
                {
                    sbLog.AppendFormat("ValidateHashV3: Missing X-TorbeRel-Request-Timestamp header.");
                    return false;
                }

                // Reject stale requests (> 5 minutes). Timestamps are in milliseconds.
                if (long.TryParse(timestamp, out long timestampMs))
                {
                    // With maxRequestAgeMinutes at 5 the limit is 300000 ms: a timestamp 299999 ms
                    // old passes, and one 300001 ms old is rejected. A timestamp that does not
                    // parse as a long is rejected in the else branch below.
                    long nowMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    if (nowMs - timestampMs > (long)TimeSpan.FromMinutes(maxRequestAgeMinutes).TotalMilliseconds)
                    {
                        sbLog.AppendFormat("ValidateHashV3: Timestamp is older than 5 minutes. Rejecting request.");
                        return false;
                    }
                }
                else
                {
                    sbLog.AppendFormat("ValidateHashV3: Invalid timestamp format: {0}", timestamp);
                    return false;
                }

                string requestMethod = context.Request.Method;

                // Build the full request URL (scheme + host + path + query). TorbeRel's example:
                // POST https://api.hubapi.com/events/v3/events
                string uri = BuildCanonicalRequest(context);

                // The body is left empty for GET, HEAD and DELETE requests.
                string requestBody = string.Empty;
                if (!string.Equals(requestMethod, "GET", StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(requestMethod, "HEAD", StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(requestMethod, "DELETE", StringComparison.OrdinalIgnoreCase))
                {
                    requestBody = ReadBodyFromRequest(context.Request);
                }

                // Formula: method + uri + requestBody + timestamp (no separators)
                string toSign = requestMethod + uri + requestBody + timestamp;
                string providerComputed = ECommerceProvider.CalcHMACSHA256HashBase64(toSign, ProviderSharedKey);
                sbLog.AppendFormat("Signature: {0}, ToSign: {1}, CalculatedSignature: {2}",
                    incomingSignature,
                    toSign,
                    providerComputed);

                if (SignaturesMatch(providerComputed, incomingSignature))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                sbLog.AppendFormat("Exception: {0}", ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Does not read webHookInput or arrayName. It clears message and sets processed to 1.
        /// </summary>
        void AppendArray(NameValueCollection webHookInput, string arrayName, ref int processed, ref string message, ref StringBuilder logData)
        {
            message = string.Empty;
            processed = 1;
        }
        /// <summary>
        /// Builds a RevokeLicense action. The whole argument string, unsplit, serves as both the
        /// order id and the subscription id. Storing it in orderID and receiptID means the OrderID
        /// and ReceiptID getters later return it without reading the request.
        /// </summary>
        WebHookAction GetCreateOrderAction(NameValueCollection inWebHookInput, string strArguments, ref StringBuilder logData)
        {
            WebHookAction wha = new WebHookAction();
            try
            {
                wha.name = "RevokeLicense";

                // The operation is Revoke
                NameValueCollection nvc = new NameValueCollection();

                // Arguments are passed in as orderId:prodId
                receiptID = strArguments;
                orderID = strArguments;
                nvc.Add("orderid", orderID);
                nvc.Add("subscriptionid", receiptID);
                nvc.Add("is_revoke", "true");

                wha.nvc = nvc;

                logData.AppendFormat("Revoke request: subscriptionID: {0}", strArguments);
            }
            catch (Exception ex)
            {
                logData.Append(ex.Message);
            }

            return wha;
        }
        /// <summary>
        /// Returns query[key], which is null when the key is absent, and logs the value or a
        /// missing-value line. The missing-value text reads "No Email specified." for any key,
        /// including "company". Exceptions are swallowed and give an empty string.
        /// </summary>
        string GetUserEmail(NameValueCollection query, string key, StringBuilder logData)
        {
            string email = string.Empty;
            try
            {
                email = query[key];
                if (string.IsNullOrEmpty(email))
                {
                    logData.Append("No Email specified.");
                    logData.AppendLine();
                }
                else
                {
                    logData.AppendFormat("{0}: {1}", key, email);
                    logData.AppendLine();
                }
            }
            catch
            {
            }

            return email;
        }
        /// <summary>
        /// This routine parses the webhook request from TorbeRel.
        /// </summary>
        public override List<WebHookAction> WebHookHandler(
            string json, 
            QlmLicense qlmLicense, 
            out string errorMessage, 
            out string logMessage)
        {
            errorMessage = string.Empty;
            logMessage = string.Empty;

            StringBuilder logData = new StringBuilder();
            StringBuilder hashLog = new StringBuilder();
            List<WebHookAction> actions = new List<WebHookAction>();

            try
            {
                if(ValidateHash(m_context, ref hashLog) == false)
                {
                    errorMessage = ConstructErrorResponse("Error", 
                                            "Error", 
                                            "The signature of the payload could not be verified. You must configure the TorbeRel SharedKey in QLM.");
                    return null;
                }
                
                // Parse the webhook params into a name value collection.
                NameValueCollection nvc = HttpUtility.ParseQueryString(json);

                // Let the logic in ServerEvent process the request
                var getLicenseInfo = new WebHookAction();

                getLicenseInfo.nvc = nvc; // TorbeRel is passing us the query string
                getLicenseInfo.name = "GetLicenseInfo";
                getLicenseInfo.email = GetUserEmail(nvc, "email", hashLog);
                getLicenseInfo.company = GetUserEmail(nvc, "company", hashLog);
                actions.Add(getLicenseInfo);

                hashLog.AppendFormat("Created {0} webhook actions.", actions.Count);
                hashLog.AppendLine();
            }
            catch (Exception)
            {
            }
            finally
            {
                logMessage = hashLog.ToString();
                errorMessage = errorMessage + logData.ToString();
            }
            return actions;
        }
        /// <summary>
        /// Returns the request's query string text, including its leading '?' when it is non-empty,
        /// or an empty string when there is no context.
        /// </summary>
        public override string ReadWebHookInput()
        {
            if(m_context != null)
            {
                return m_context.Request.QueryString.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// A null or whitespace-only stored value counts as missing, so the getter reads "orderid"
        /// from the query string and stores the result, even when that result is empty.
        /// </summary>
        public override string OrderID 
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(orderID))
                {
                    return orderID;
                }

                if (m_context != null)
                {
                    orderID = RequestQueryString(m_context.Request, "orderid");
                }
                return orderID;
            }
        }
        /// <summary>
        /// Same pattern as OrderID, with the "subscriptionid" parameter feeding receiptID.
        /// </summary>
        public override string ReceiptID 
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(receiptID))
                {
                    return receiptID;
                }
                if (m_context != null)
                {
                    receiptID = RequestQueryString(m_context.Request, "subscriptionid");
                }
                return receiptID;
            }
        }
        /// <summary>
        /// Uses IsNullOrEmpty, unlike the neighbouring getters, so a whitespace-only stored email
        /// is returned as it is.
        /// </summary>
        public override string CustomerEmail 
        { 
            get
            {
                if (!string.IsNullOrEmpty(customerEmail))
                {
                    return customerEmail;
                }
                if (m_context != null)
                {
                    customerEmail = RequestQueryString(m_context.Request, "Email");
                }
                return customerEmail;
            }
        }
        /// <summary>
        /// Reads "FullName" from the request on each call while the field is blank, and does not
        /// store the result in customerName. The address, city, state, zip, country and phone
        /// getters below follow the same pattern.
        /// </summary>
        public override string CustomerName 
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(customerName))
                {
                    return customerName;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "FullName");
                }
                return customerName;
            }
        }
        public override string CustomerCompany 
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCompany))
                {
                    return customerCompany;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Company");
                }
                return customerCompany;
            }
        }
        public override string CustomerAddress1 
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress1))
                {
                    return customerAddress1;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Address1");
                }
                return customerAddress1;
            }
        }
        public override string CustomerAddress2 
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(customerAddress2))
                {
                    return customerAddress2;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Address2");
                }
                return customerAddress2;
            }
        }
        public override string CustomerCity 
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCity))
                {
                    return customerCity;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "City");
                }
                return customerCity;
            }
        }
        public override string CustomerState 
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(customerState))
                {
                    return customerState;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "State");
                }
                return customerState;
            }
        }
        public override string CustomerZip
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(customerZip))
                {
                    return customerZip;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Zip");
                }
                return customerZip;
            }
        }
        public override string CustomerCountry 
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(customerCountry))
                {
                    return customerCountry;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Country");
                }
                return customerCountry;
            }
        }
        public override string CustomerPhone 
        { 
            get
            {
                if (!string.IsNullOrWhiteSpace(customerPhone))
                {
                    return customerPhone;
                }
                if (m_context != null)
                {
                    return RequestQueryString(m_context.Request, "Phone");
                }
                return customerPhone;
            }
        }
        /// <summary>
        /// The client IP and notes are always reported as empty strings.
        /// </summary>
        public override string CustomerIP {
            get{ return ""; }
        }
        public override string CustomerNotes 
        {
            get{ return ""; }
        }
        /// <summary>
        /// RawQuantity's -1 ("not found") becomes 1. Because the result is written back to
        /// quantity, later RawQuantity reads also return 1 rather than reading the request again.
        /// </summary>
        public override int Quantity 
        { 
            get
            {
                quantity = RawQuantity;
                if (quantity == -1)
                {
                    // We enforce 1.
                    quantity = 1;
                }
                return quantity;
            }
        }
        /// <summary>
        /// -1 means not read or not found, and any other value is returned as stored. The form
        /// field is tried first, then the query string. A missing value leaves -1, so the next call
        /// reads again. "3" gives 3, while "abc" makes Convert.ToInt32 throw, which is caught, so
        /// the value stays -1.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                {
                    return quantity;
                }
                if (m_context != null)
                {
                    quantity = -1;
                    string qty = string.Empty;
                    // First try a form variable. If torberel is posting to us this will be a form post.
                    try
                    {
                        qty = RequestForm(m_context.Request, "quantity");
                    }
                    catch
                    {

                    }
                    try
                    {
                        if (string.IsNullOrEmpty(qty))
                        {
                            qty = RequestQueryString(m_context.Request, "quantity");
                        }
                         if(!string.IsNullOrEmpty(qty))
                        {
                            quantity = Convert.ToInt32(qty);
                        }
                    }
                    catch
                    {
                    }
                }
                return quantity;
            }
        }
        
        /// <summary>
        /// tagValues is taken from the form, or else from the query string. It is split on '=' with
        /// empty entries dropped, and read as name and value at even and odd positions, with names
        /// matched case-insensitively. For example, "a=1=b=2" gives ["a","1","b","2"], so looking
        /// up "B" returns "2". When there is no tagValues, the query parameter named valueName is
        /// returned instead. An unmatched name gives an empty string.
        /// </summary>
        string GetTagValue(string valueName)
        {
            if (m_context != null)
            {
                string vals = RequestForm(m_context.Request, "tagValues");
                if (string.IsNullOrEmpty(vals))
                {
                    vals = RequestQueryString(m_context.Request, "tagValues");
                }
                if (!string.IsNullOrEmpty(vals))
                {
                    char[] splitter = { '=' };
                    string[] splitVals = vals.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                    // They come in as pairs of name value
                    for (int i = 0; i < splitVals.Length; i += 2)
                    {
                        if (string.Compare(splitVals[i], valueName, true) == 0)
                        {
                            return splitVals[i + 1];
                        }
                    }
                }
                else
                {
                    // If there is no tags then check for the value in a query argument
                    return RequestQueryString(m_context.Request, valueName);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// With a context this is recomputed from the tag values on every read. A missing value
        /// gives 0, and a value that does not parse as an integer also gives 0. Without a context
        /// the stored maintenancePlan is returned unchanged.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context != null)
                {
                    string mmp = GetTagValue("is_maintenance_plan");
                    try
                    {
                        if (string.IsNullOrEmpty(mmp))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Convert.ToInt32(mmp);
                        }
                    }
                    catch
                    {
                        maintenancePlan = 0;
                    }
                }
                return maintenancePlan;
            }
        }
    }

    /// <summary>
    /// The root JSON object. results starts as an empty list, so a card with no rows serializes as
    /// "results": [].
    /// </summary>
    public class TorbeRelLicenseCard
    {
        public List<TorbeRelResult> results = new List<TorbeRelResult>();
    }
    public class TorbeRelResults
    {
        List<TorbeRelResult> results;
    }
    /// <summary>
    /// One row of the card. properties and actions stay null until the first Add call on each.
    /// </summary>
    public class TorbeRelResult
    {
        public int objectId;
        public string title;
        public string link;
        public string ticket_ype;
        public DateTime created;
        public string Status;
        public DateTime updated;
        public List<TorbeRelProperty> properties;
        public List<TorbeRelAction> actions;

        /// <summary>
        /// Properties are kept in the order they are added. Callers pass STRING, NUMERIC or
        /// DATETIME as dataType, and NUMERIC and DATETIME values are passed as text as well.
        /// </summary>
        public void AddProperty(string label, string dataType, string value)
        {
            if (properties == null)
            {
                properties = new List<TorbeRelProperty>();
            }

            TorbeRelProperty prop = new TorbeRelProperty();
            prop.label = label;
            prop.dataType = dataType;
            prop.value = value;

            properties.Add(prop);
        }
        /// <summary>
        /// Each call appends one action of type "IFRAME" with its own width and height, so calling
        /// this three times gives three buttons in that order.
        /// </summary>
        public void AddActionIframe(string uri, string label, int width, int height)
        {
            if (actions == null)
            {
                actions = new List<TorbeRelAction>();
            }

            TorbeRelActionIframe act = new TorbeRelActionIframe();
            act.uri = uri;
            act.type = "IFRAME";
            act.label = label;
            act.width = width;
            act.height = height;

            actions.Add(act);
        }
        /// <summary>
        /// Appends a confirmation action carrying the dialog texts and the HTTP method for the
        /// hook's uri.
        /// </summary>
        public void AddActionHook(
            string uri,
            string label,
            string confirmationMessage,
            string confirmButtonText,
            string cancelButtonText,
            string httpMethod)
        {
            if (actions == null)
            {
                actions = new List<TorbeRelAction>();
            }

            var act = new TorbeRelActionHook();
            act.type = "CONFIRMATION_ACTION_HOOK"; // Could be USER_CARD_LINK
            act.label = label;
            act.uri = uri;
            act.confirmationMessage = confirmationMessage;
            act.confirmButtonText = confirmButtonText;
            act.cancelButtonText = cancelButtonText;
            act.httpMethod = httpMethod;

            actions.Add(act);
        }
    }
    public class TorbeRelProperty
    {
        public string label;
        public string dataType;
        public string value;
    }
    /// <summary>
    /// The actions list is typed as this base class. Newtonsoft serializes each element by its
    /// runtime type, so the fields of the subclasses are still written out.
    /// </summary>
    public class TorbeRelAction
    {
        public string type;
        public string uri;
        public string label;
    }

    public class TorbeRelActionIframe : TorbeRelAction
    {
        public int width;
        public int height;
    }
    public class TorbeRelActionHook : TorbeRelAction
    {
        public int width;
        public int height;
        public string confirmationMessage;
        public string confirmButtonText;
        public string cancelButtonText;
        public string httpMethod;
        /// <summary>
        /// Starts as an empty list, so it serializes as [] when nothing is added.
        /// </summary>
        public List<TorbeRelSssociatedObjectProperty> associatedObjectProperties = new List<TorbeRelSssociatedObjectProperty>();
    }
    public class TorbeRelSssociatedObjectProperty
    {
        string name;

    }
}
