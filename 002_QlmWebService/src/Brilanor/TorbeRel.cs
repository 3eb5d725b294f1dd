/*
 * Adapts the provider contract to one integration. It turns license rows into a JSON card of
 * results with typed properties and iframe actions. It checks webhook signatures under three
 * schemes chosen by header, and turns a validated JSON webhook body into one WebHookAction. Server
 * and front-office links start from server property values and are replaced by a path derived from
 * the current request when the property is set, a request exists and its URL contains the expected
 * folder. Keys written during generation build up in the inherited m_strKeys and are sent by
 * WriteKeyEnd only when an HttpContext exists. Order, receipt, customer and quantity values are
 * read on demand from the request, and some of them are cached in inherited fields after the first
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

using System.IO;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using QlmServerHelper;
using QlmLicenseLib;
using CalneLio;
using QlmPublic;
using QlmServerUtils;

namespace Brilanor
{
    /// <summary>
    /// Both constructors set the same provider name and call Init, so the product identity and the
    /// server property manager are set whether or not an HttpContext is supplied.
    /// </summary>
    public class TorbeRel: ECommerceProvider
    {
        /// <summary>
        /// These two constants hold DateTime format patterns, not epoch values: the first uses
        /// 12-hour hh with no AM/PM designator, and the second uses 24-hour HH with milliseconds
        /// and an offset or zone marker.
        /// </summary>
        const string UnixMilliseconds = "yyyy-MM-ddThh:mm:ss";
        const string UnixSeconds = "yyyy-MM-ddTHH:mm:ss.fffK";

        /// <summary>
        /// Created in Init from qlmContext. GetLicenseData calls InitServerProperties on it before
        /// the URL helpers and the per-row window-size lookups read properties through it.
        /// </summary>
        QlmServerPropertyMgr svrMgr;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="qlmContext">QLM context</param>
        public TorbeRel(QlmContext qlmContext)
            : base(qlmContext)
        {
            Name = "TorbeRel";
            Init();            
        }
        /// <summary>
        /// Overload that also receives the HttpContext. The members below that read the request,
        /// write responses or derive URLs from it check m_context for null and take a fallback path
        /// when it is absent.
        /// </summary>
        public TorbeRel(QlmContext qlmContext, HttpContext m_context)
            : base(qlmContext, m_context)
        {
            Name = "TorbeRel";
            Init();
        }

        /// <summary>
        /// Assigns a fixed product ID of 15, version 20.0, the public key and the license
        /// requirement to inherited properties, then creates the server property manager bound to
        /// the same qlmContext.
        /// </summary>
        void Init()
        {
            QlmProductID = 15;
            QlmPublicKey = "57dd6877b539560aa4560210fb27dc62ffe7ae64aa82c1499e3bb39bf0f3a89c2ff8afd519d2935ce79529e474bf8a9e";
            QlmMajorVersion = 20;
            QlmMinorVersion = 0;
            QlmRequiresLicense = true;
            svrMgr = new QlmServerPropertyMgr(qlmContext);
        }

        /// <summary>
        /// Parse Url input parameters
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="hashArguments">Hashtable object containing arguments</param>
        /// <param name="errorMessage">Output error message</param>
        public override void ParseUrl(HttpContext context, Hashtable hashArguments, ref string errorMessage)
        {
            try
            {
                // The form is read only when the caller has not already put a referrer entry in
                // hashArguments. A non-empty form value is stored under is_avkey, so the referrer
                // field is treated as the activation key, and no referrer entry is added to the
                // table.
                if (!hashArguments.Contains("referrer"))
                {
                    string activationKey = RequestForm(context.Request, "referrer");

                    if (!String.IsNullOrEmpty(activationKey))
                        hashArguments["is_avkey"] = activationKey;
                }
            }
            catch (Exception e)
            {
                // A failure reading the form is reported through errorMessage rather than thrown,
                // and hashArguments is left as it was.
                errorMessage = "Error extracting referrer. " + e.Message;
            }
        }

        /// <summary>
        /// Writes the key start
        /// </summary>
        /// <param name="nProductID">new productid</param>
        /// <param name="nMajorVersion">new major version</param>
        /// <param name="nMinorVersion">new minor version</param>
        public override void WriteKeyStart(int nProductID, int nMajorVersion, int nMinorVersion)
        {
            // no-op
        }

        /// <summary>
        /// Writes a key string
        /// </summary>
        /// <param name="strKey">new key</param>
        public override void WriteKey(string strKey)
        {
            // Keys build up in the inherited m_strKeys. The first key becomes the whole string,
            // and each later key replaces every '>' in the current string. Example: first key "A>"
            // then "B" gives "AB", while first "A" then "B" leaves "A", because there is no '>' to
            // replace.
            if (m_strKeys.Length > 0)
            {
                m_strKeys = m_strKeys.Replace(">", strKey);
            }
            else 
            {
                m_strKeys = strKey;
            }
        }

        /// <summary>
        /// Called at end of key generation
        /// </summary>
        /// <returns>string</returns>
        public override string WriteKeyEnd()
        {
            // Without a request context nothing is written and an empty string is returned, even
            // if keys were collected. With a context, the collected keys are both written to the
            // response and returned.
            string activationKey = String.Empty;
            
            if (m_context is not null)
            {
                activationKey = m_strKeys;
                WriteTheResponse(m_strKeys);
            }

            return activationKey;
        }

        /// <summary>
        /// Called at end of analytics 
        /// </summary>
        public override void WriteEnd()
        {
            // no-op
        }

        /// <summary>
        /// Writes the response to a http maintenance/renewal request
        /// </summary>
        /// <param name="activationKey">the activation key</param>
        /// <param name="msg">the response string</param>
        public override void WriteMaintenanceRenewalResponse(string activationKey, string msg)
        {
            // Only msg is written, through the same response helper that WriteKeyEnd uses.
            WriteTheResponse(msg);
        }

        /// <summary>
        /// Constructs an error response object
        /// </summary>
        /// <param name="title">title</param>
        /// <param name="status">status</param>
        /// <param name="errorMessage">error message</param>
        /// <returns>Json object</returns>
        public override string ConstructErrorResponse(string title, string status, string errorMessage)
        {
            // Builds a card with a single result. A fixed objectId of 99999 and type "Error" mark
            // it as an error entry, and both timestamps are the current UTC time. The STATUS-typed
            // message property is added only when errorMessage is non-empty. The return value is
            // serialized JSON, not an exception, so callers hand it back as a response body.
            TorbeRelLicenseCard card = new TorbeRelLicenseCard();

            TorbeRelResult result = new TorbeRelResult();
            result.objectId = 99999;    
            result.ticket_ype = "Error";    
            result.title = title;
            result.created = DateTime.UtcNow;
            result.updated = DateTime.UtcNow;
            result.Status = status;
            if (!String.IsNullOrEmpty(errorMessage))
                result.AddProperty("Error Message", "STATUS", errorMessage);

            card.results.Add(result);

            return JsonConvert.SerializeObject(card);
        }

        /// <summary>
        /// Get company, product and licensing information in JSON
        /// </summary>
        /// <param name="dt">License info data table</param>
        /// <returns>Json object</returns>
        public override string GetLicenseData(LicenseInfoDs.qryLicenseInfoDataTable dt, out string errorMessage)
        {
            errorMessage = String.Empty;

            // A null or empty table yields an error card with status NoLicense instead of a card
            // with an empty results list.
            if ((dt == null) || (dt.Rows.Count == 0))
            {
                return ConstructErrorResponse(String.Empty, "NoLicense", String.Empty);
            }

            TorbeRelLicenseCard card = new TorbeRelLicenseCard();
            // Properties must be loaded before getQlmLicenseServerUrl, getFrontOfficeApp and the
            // window-size lookups read them.
            svrMgr.InitServerProperties();

            string host = getQlmLicenseServerUrl();
            // Defaults to the .NET Core page layout when there is no request to inspect. With a
            // request, the layout is detected from its path and the returned URL string is
            // discarded.
            bool netCoreVersion = true;
            if (m_context is not null)
                getRequestUrl(out netCoreVersion);
            string frontOfficeUrl = getFrontOfficeApp();

            // Each row becomes one result. If a row throws, its message is appended to
            // errorMessage and only that row is skipped, so the card can be partial while
            // errorMessage is non-empty.
            foreach (LicenseInfoDs.qryLicenseInfoRow row in dt.Rows)
            {
                try
                {        
                    TorbeRelResult result = new TorbeRelResult();
                    result.objectId = row.LicenseID;
                    result.ticket_ype = "License";
                    // Example: product "Editor" with major 3 and minor 1 gives the title "Editor
                    // 3.1".
                    result.title = String.Format("{0} {1}.{2}", row.ProductName, row.MajorVersion, row.MinorVersion);
                    result.created = row.OrderDate;
                    result.updated = row.LastAccessedDate;

                    string lisenseInfoUrl, releaseLicenseUrl, webactivationUrl, licensingUrl;
                    // The two layouts differ only by the .aspx suffix on the server pages. The
                    // front-office link is built the same way in both, and each link carries the
                    // row's activation key as is_avkey.
                    if (netCoreVersion)
                    {
                        lisenseInfoUrl = String.Format("{0}/qlmlicenseinfo?is_avkey={1}", host, row.ActivationKey);
                        releaseLicenseUrl = String.Format("{0}/qlmreleaselicense?is_avkey={1}", host, row.ActivationKey);
                        webactivationUrl = String.Format("{0}/qlmwebactivation?is_avkey={1}", host, row.ActivationKey);
                        licensingUrl = String.Format("{0}?is_avkey={1}", frontOfficeUrl, row.ActivationKey);
                    }
                    else
                    {
                        lisenseInfoUrl = String.Format("{0}/qlmlicenseinfo.aspx?is_avkey={1}", host, row.ActivationKey);
                        releaseLicenseUrl = String.Format("{0}/qlmreleaselicense.aspx?is_avkey={1}", host, row.ActivationKey);
                        webactivationUrl = String.Format("{0}/qlmwebactivation.aspx?is_avkey={1}", host, row.ActivationKey);
                        licensingUrl = String.Format("{0}?is_avkey={1}", frontOfficeUrl, row.ActivationKey);
                    }

                    result.link = licensingUrl;

                    // Status is chosen from the disabled flag, expiry date and license model
                    // before any properties are added.
                    SetStatus(row, result);
                    result.AddProperty("License Model", "STRING", row.LicenseModel);
                    result.AddProperty("Total Seats", "NUMERIC", row.NumLicenses.ToString());
                    result.AddProperty("Available Seats", "NUMERIC", row.AvailableLicenses.ToString());
                    // Floating seats are shown only when the column is set and positive, so a
                    // value of zero is omitted.
                    if (!row.IsFloatingSeatsNull()  && (row.FloatingSeats > 0))
                        result.AddProperty("Floating Seats", "NUMERIC", row.FloatingSeats.ToString());

                    if (!row.IsSubscriptionExpiryDateNull())
                    {
                        // Dates become milliseconds since the Unix epoch through
                        // getUnixTimeFromUtcDateTime and are written as decimal text under the
                        // DATETIME type.
                        result.AddProperty("Expiry Date", "DATETIME",  getUnixTimeFromUtcDateTime(row.SubscriptionExpiryDate).ToString());
                    }

                    if (!row.IsMaintenanceRenewalDateNull())
                    {
                        result.AddProperty("Maintenance Plan", "DATETIME", getUnixTimeFromUtcDateTime(row.MaintenanceRenewalDate).ToString());
                    }

                    // Client version is shown only for single-seat licenses that have a non-empty
                    // value.
                    if ((row.NumLicenses == 1) && (!row.IsClientVersionNull()) && (!String.IsNullOrEmpty(row.ClientVersion)))
                        result.AddProperty("Client Version", "STRING", row.ClientVersion);

                    result.AddProperty("Activation Key", "STRING", row.ActivationKey);

                    // Errors from the feature lookup are appended to the same errorMessage through
                    // the ref argument. An empty result adds no Features property.
                    string features = QlmDbUtils.GetEnabledFeatures(qlmContext, row, "ProductID", "MajorVersion", "MinorVersion", ref errorMessage);
                    if (!String.IsNullOrEmpty(features))
                        result.AddProperty("Features", "STRING", features);

                    // Iframe size comes from the torberel server properties, defaulting to 610 by
                    // 600, and is read again for every row.
                    int ActionWindowWidth = svrMgr.GetServerProperty(m_context, "torberel", "actionWindowWidth", 610); 
                    int ActionWindowHeight = svrMgr.GetServerProperty(m_context, "torberel", "actionWindowHeight", 600); 

                    // Three iframe actions are added in this order: info, release and web
                    // activation pages, all for the row's activation key and all with the same
                    // size.
                    result.AddActionIframe(lisenseInfoUrl, "Details", ActionWindowWidth, ActionWindowHeight);
                    result.AddActionIframe(releaseLicenseUrl, "Deactivate", ActionWindowWidth, ActionWindowHeight);
                    result.AddActionIframe(webactivationUrl, "Activate", ActionWindowWidth, ActionWindowHeight);

                    card.results.Add(result);
                }
                catch (Exception e)
                {
                    errorMessage = errorMessage + e.Message;
                }
            }

            // The card is serialized even when some rows failed and were left out.
            return JsonConvert.SerializeObject(card);
        }

        /// <summary>
        /// Rebuilds the request URL from scheme, host, path base and path, without the query, in
        /// lower case. Any URL containing /qlmlicenseserver is treated as the legacy layout
        /// (netCoreVersion false). Every other URL, including one under /qlmnetcore, counts as .NET
        /// Core. Callers check m_context for null first, because it is dereferenced here.
        /// </summary>
        string getRequestUrl(out bool netCoreVersion)
        {
            string url = String.Format("{0}://{1}{2}{3}", m_context.Request.Scheme, m_context.Request.Host, m_context.Request.PathBase, m_context.Request.Path).ToLower();

            if (url.Contains("/qlmlicenseserver", StringComparison.OrdinalIgnoreCase))
                netCoreVersion = false;
            else
                netCoreVersion = true;

            return url;
        }

        string getQlmLicenseServerUrl()
        {
            int idx = 0;
            string vConnect = svrMgr.GetServerProperty(m_context, "common", "vconnect", "");
            try
            {
                if (!String.IsNullOrEmpty(vConnect))
                {
                    if (m_context is not null)
                    {
                        bool netCoreVersion = false;
                        string url = getRequestUrl(out netCoreVersion);

                        string suffix = netCoreVersion ? "/api/v1" : "/api.asmx";
                        string prefix = netCoreVersion ? "/qlmnetcore" : "/qlmlicenseserver";

                        // Find the path before the license server folder
                        idx = url.IndexOf(prefix);

                        // The prefixes are lower case, like the URL getRequestUrl returns, so a
                        // match in any letter case of the original request is still found.
                        if (idx != -1)
                        {
                            vConnect = url.Substring(0, idx);
                            vConnect = vConnect + suffix;
                        }
                    }
                }
            }
            catch {  }
            
            return vConnect;
        }

        string getFrontOfficeApp()
        {
            int idx = 0;
            string frontOfficeUrl = svrMgr.GetServerProperty(m_context, "common", "frontofficeurl", "");
            try
            {
                if (!String.IsNullOrEmpty(frontOfficeUrl))
                {
                    if (m_context is not null)
                    {
                        bool netCoreVersion = false;
                        string url = getRequestUrl(out netCoreVersion);

                        string suffix = netCoreVersion ? "/front-office-app" : "/qlmcustomersite";
                        string prefix = netCoreVersion ? "/qlmnetcore" : "/qlmlicenseserver";

                        // Find the path before the license server folder
                        idx = url.IndexOf(prefix);

                        if (idx != -1)
                        {
                            frontOfficeUrl = url.Substring(0, idx);
                            frontOfficeUrl = frontOfficeUrl + suffix;
                        }
                    }
                }
            }
            catch { }

            return frontOfficeUrl;
        }

        /// <summary>
        /// The checks run in priority order. A disabled license is Revoked whatever its dates. No
        /// expiry date means Valid. An expiry before UTC now means Expired. Only an unexpired
        /// license with the exact lower-case model "trial" is Trial. Example: a disabled trial that
        /// has also expired still reports Revoked.
        /// </summary>
        void SetStatus(LicenseInfoDs.qryLicenseInfoRow row, TorbeRelResult result)
        {
            if (row.Disabled)
            {
                result.Status = "Revoked";
            }
            else if (row.IsSubscriptionExpiryDateNull())
            {
                result.Status = "Valid";
            }
            else if (row.SubscriptionExpiryDate < DateTime.UtcNow)
            {
                result.Status = "Expired";
            }
            else if (row.LicenseModel == "trial")
            {
                result.Status = "Trial";
            }
            else
            {
                result.Status = "Valid";
            }
        }

        /// <summary>
        /// The epoch is built with unspecified kind and no conversion is done, so the input is
        /// taken as already UTC. The cast drops any fraction of a millisecond. Example: 1970-01-02
        /// 00:00 gives 86400000, and dates before 1970 give negative values.
        /// </summary>
        long getUnixTimeFromUtcDateTime(DateTime dt)
        {
            TimeSpan ts = dt.Subtract(new DateTime(1970, 1, 1));
            return (long)ts.TotalMilliseconds;
        }

        /// <summary>
        /// Between the first '?' and the first '#' after it, replaces every '&amp;' except the last
        /// with '_' when there are two or more. Example: "u?a=1&amp;b=2&amp;c=3#" becomes
        /// "u?a=1_b=2&amp;c=3#". With no '#' after the query, IndexOf returns -1, neither loop runs
        /// and the input comes back unchanged. An exception also returns the string as it stood.
        /// </summary>
        public static string FixQueryString(string _queryString)
        {
            string queryString = _queryString;

            try
            {
                // With no '?', IndexOf gives -1, so adding the length of "?" makes the scan start
                // at index 0.
                int iIdxStart = queryString.IndexOf("?") + "?".Length;
                int iIdxEnd = queryString.IndexOf("#", iIdxStart);
                int iNumAmpersands = 0;
                int k = 0;

                for (int i = iIdxStart; i < iIdxEnd; i++)
                {
                    if (queryString[i] == '&')
                        iNumAmpersands += 1;
                }

                if (iNumAmpersands > 1)
                {
                    k = 0;
                    for (int i = iIdxStart; i < iIdxEnd; i++)
                    {
                        // Stops once the count of replacements reaches one less than the
                        // ampersands counted, which leaves the last '&' in place.
                        if (k >= iNumAmpersands - 1)
                            break;
                        if (queryString[i] == '&')
                        {
                            // Remove followed by Insert of one character keeps the string length,
                            // so i and iIdxEnd stay valid.
                            queryString = queryString.Remove(i, 1);
                            queryString = queryString.Insert(i, "_");
                            k++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
           
            return queryString;
        }

        /// <summary>
        /// Validate the TorbeRel webhook request signature.
        /// Delegates to v1, v2, or v3 based on presence of version-specific headers.
        /// </summary>
        public bool ValidateHash(HttpContext context, ref System.Text.StringBuilder sbLog)
        {
            // The headers are tested in the order v3, v2, v1. A non-empty v3 signature header wins
            // even if the version header says v2, and any request with neither header falls back
            // to v1. A null context or an exception is logged and returns false.
            try
            {
                if (context is null)
                {
                    sbLog.AppendFormat("ValidateHash: Context is null.");
                    return false;
                }

                // v3: has X-TorbeRel-Signature-v3 header (HMAC-SHA256 with timestamp)
                if (!String.IsNullOrEmpty(context.Request.Headers["X-TorbeRel-Signature-v3"]))
                {
                    sbLog.AppendFormat("ValidateHash: Using signature version v3.{0}", Environment.NewLine);
                    return ValidateHashV3(context, ref sbLog);
                }

                // v2: has X-TorbeRel-Signature-Version: v2 header
                if (string.Equals(context.Request.Headers["X-TorbeRel-Signature-Version"], "v2", StringComparison.OrdinalIgnoreCase))
                {
                    sbLog.AppendFormat("ValidateHash: Using signature version v2.{0}", Environment.NewLine);
                    return ValidateHashV2(context, ref sbLog);
                }

                // v1: legacy fallback
                sbLog.AppendFormat("ValidateHash: Using signature version v1.{0}", Environment.NewLine);
                return ValidateHashV1(context, ref sbLog);
            }
            catch (Exception e)
            {
                sbLog.AppendFormat("Exception: {0}", e.Message);
            }

            return false;
        }

        private static string BuildSignedRequestUrl(HttpContext context)
        {
            // Drop anything from a second '?' on.
            string requestPath = (context.Request.PathBase.Value ?? string.Empty) + (context.Request.Path.Value ?? string.Empty) + (context.Request.QueryString.Value ?? string.Empty);
            int queryIndex = requestPath.IndexOf('?');
            if (queryIndex >= 0)
            {
                int secondQuestion = requestPath.IndexOf('?', queryIndex + 1);
                if (secondQuestion >= 0)
                {
                    requestPath = requestPath.Substring(0, secondQuestion);
                }
            }

            // Scheme, host, path and query string.
            return $"{context.Request.Scheme}://{context.Request.Host}{requestPath}";
        }

        // =====================================================================
        // v1: Legacy signature.
        // Signature = CalcHMACSHA256Hash(shared key + "GET" + request url)
        // =====================================================================
        private bool ValidateHashV1(HttpContext context, ref StringBuilder sbLog)
        {
            // Hashes the shared key, the literal GET and the URL joined together, whatever the
            // actual request method, and leaves out the body. The hash must equal the
            // X-TorbeRel-Signature header as an exact, case-sensitive string, so a missing header
            // yields false.
            bool result = false;

            try
            {
                if (context is not null)
                {
                    string signature = (string)context.Request.Headers["X-TorbeRel-Signature"];
                    string signedRequestUrl = BuildSignedRequestUrl(context);
                    signedRequestUrl = FixQueryString(signedRequestUrl);
                    string toSign = ProviderSharedKey + "GET" + signedRequestUrl;
                    string calculatedSignature = ECommerceProvider.CalcHMACSHA256Hash(toSign);
                    sbLog.AppendFormat(
                        "Signature: {0}, SignedUrl: {1}, CalculatedSignature: {2}",
                        signature,
                        signedRequestUrl,
                        calculatedSignature);

                    if (calculatedSignature == signature)
                    {
                        return true;
                    }
                }
                else
                {
                    sbLog.AppendFormat("ValidateHash: Context is null.");
                }
            }
            catch (Exception e)
            {
                sbLog.AppendFormat("Exception: {0}", e.Message);
            }

            return result;
        }

        // =====================================================================
        // v2: no timestamp.
        // Signature = CalcHMACSHA256Hash(shared key + http_method + request url + http_body)
        // =====================================================================
        private bool ValidateHashV2(HttpContext context, ref StringBuilder sbLog)
        {
            // Like v1, but it signs the actual request method and appends the request body. The
            // same URL with a different method or body therefore gives a different hash.
            bool result = false;

            try
            {
                if (context is not null)
                {
                    string signature = (string)context.Request.Headers["X-TorbeRel-Signature"];
                    string httpMethod = context.Request.Method;
                    string signedRequestUrl = BuildSignedRequestUrl(context);
                    signedRequestUrl = FixQueryString(signedRequestUrl);
                    // The body is read for every method here, unlike v3, which skips it for GET,
                    // HEAD and DELETE.
                    string httpBody = ReadBodyFromRequest(context.Request);

                    string toSign = ProviderSharedKey + httpMethod + signedRequestUrl + httpBody;
                    string calculatedSignature = ECommerceProvider.CalcHMACSHA256Hash(toSign);
                    sbLog.AppendFormat(
                        "Signature: {0}, SignedUrl: {1}, CalculatedSignature: {2}",
                        signature,
                        signedRequestUrl,
                        calculatedSignature);

                    if (calculatedSignature == signature)
                    {
                        return true;
                    }
                }
                else
                {
                    sbLog.AppendFormat("ValidateHash: Context is null.");
                }
            }
            catch (Exception e)
            {
                sbLog.AppendFormat("Exception: {0}", e.Message);
            }

            return result;
        }

        // =====================================================================
        // v3: HMAC-SHA256 with timestamp and replay protection.
        // Signature = Base64 HMAC-SHA256(http_method + request url + http_body + timestamp), keyed with the shared key
        // =====================================================================
        private bool ValidateHashV3(HttpContext context, ref StringBuilder sbLog)
        {
            // A numeric timestamp header is required before any hashing. The shared key is used as
            // the HMAC key instead of a string prefix, and the result is compared as Base64 text.
            bool result = false;

            try
            {
                if (context is not null)
                {
                    string signature = (string)context.Request.Headers["X-TorbeRel-Signature-v3"];
                    string timestamp = (string)context.Request.Headers["X-TorbeRel-Request-Timestamp"];

                    // Replay protection: reject requests older than 5 minutes
                    if (String.IsNullOrEmpty(timestamp))
                    {
                        sbLog.AppendFormat("ValidateHashV3: Missing X-TorbeRel-Request-Timestamp header.");
                        return false;
                    }

                    long requestTimestamp;
                    // Only the age is bounded: rejection happens when now minus the timestamp
                    // exceeds 300000 ms. Example: now 1000000 with header 600000 gives 400000,
                    // which is rejected. A timestamp ahead of now gives a negative difference and
                    // passes this check.
                    if (long.TryParse(timestamp, out requestTimestamp))
                    {
                        long nowMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                        long maxAgeMs = 300000; // 5 minutes
                        if ((nowMs - requestTimestamp) > maxAgeMs)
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

                    string httpMethod = context.Request.Method;
                    // Unlike v1 and v2, the URL is not passed through FixQueryString before
                    // signing.
                    string signedRequestUrl = BuildSignedRequestUrl(context);
                    string httpBody = string.Empty;
                    // The body is read only for methods other than GET, HEAD and DELETE. For those
                    // three it is signed as an empty string.
                    if (!string.Equals(httpMethod, "GET", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(httpMethod, "HEAD", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(httpMethod, "DELETE", StringComparison.OrdinalIgnoreCase))
                    {
                        httpBody = ReadBodyFromRequest(context.Request);
                    }

                    // The order is method, URL, body, then the timestamp header text exactly as
                    // received, with no separators between the parts.
                    string toSign = httpMethod + signedRequestUrl + httpBody + timestamp;
                    string calculatedSignature = ECommerceProvider.CalcHMACSHA256HashBase64(toSign, ProviderSharedKey);
                    sbLog.AppendFormat(
                        "Signature: {0}, ToSign: {1}, CalculatedSignature: {2}",
                        signature,
                        toSign,
                        calculatedSignature);

                    if (calculatedSignature == signature)
                    {
                        return true;
                    }
                }
                else
                {
                    sbLog.AppendFormat("ValidateHash: Context is null.");
                }
            }
            catch (Exception e)
            {
                sbLog.AppendFormat("Exception: {0}", e.Message);
            }

            return result;
        }
        
        /// <summary>
        /// Gets the license info
        /// </summary>
        /// <param name="coll">name value collection</param>
        /// <param name="licenseType">license type</param>
        /// <param name="quantity">seats</param>
        /// <param name="features">output features</param>
        /// <param name="sbLog">log</param>
        void GetLicenseInfo(NameValueCollection coll, string licenseType, ref int quantity, 
            ref string features, ref StringBuilder sbLog)
        {
            // Sets features to empty and quantity to 1, whatever collection or license type is
            // passed in.
            features = String.Empty;
            quantity = 1; // TorbeRel does not support seats
        }

        /// <summary>
        /// Builds a receipts WebHookAction for a subscription
        /// </summary>
        /// <param name="coll">name-value pairs</param>
        /// <param name="subscriptionID">subscription id</param>
        /// <param name="sbLog">log</param>
        /// <returns></returns>
        WebHookAction GetReceiptAction(NameValueCollection coll, string subscriptionID, ref StringBuilder sbLog)
        {
            NameValueCollection nvc;

            // Both the inherited orderID and receiptID fields are overwritten with the
            // subscription ID. The OrderID and ReceiptID getters then return it instead of reading
            // the query. The keys are added exactly as written, trailing spaces included, along
            // with provider TorbeRel.
            WebHookAction wha = new WebHookAction();

            try
            {
                wha.name = "receipts";

                nvc = new NameValueCollection();
                receiptID = subscriptionID;
                orderID = subscriptionID;
                nvc.Add("price_id ", orderID);   
                nvc.Add("quantity ", receiptID);
                nvc.Add("provider", "TorbeRel");
                wha.nvc = nvc;

                // The log entry records only the subscription ID. If anything fails, the exception
                // message is appended instead and the partly filled action is still returned.
                sbLog.AppendFormat("w/subscriptionID: {0};", subscriptionID);
            }
            catch (Exception e)
            {
                sbLog.Append(e.Message);
            }
            return wha;
        }

        /// <summary>
        /// Gets a field from a post back
        /// </summary>
        /// <param name="coll">Name value collection</param>
        /// <param name="fieldName">key to search for</param>
        /// <param name="sbLog">log</param>
        /// <returns>value</returns>
        string GetField(NameValueCollection coll, string fieldName, StringBuilder sbLog)
        {
            // NameValueCollection returns null for a missing key and joins values of repeated keys
            // with commas. Found values are logged with their name, missing or empty ones get a
            // not-found note, and any exception leaves the value as it was.
            string value = String.Empty;

            try
            {
                
                value = coll[fieldName];
                if (!String.IsNullOrEmpty(value))
                {
                    sbLog.AppendFormat("{0}: {1};", fieldName, value);
                    sbLog.AppendLine();
                }
                else
                {
                    sbLog.AppendFormat("{0}: not found in posted back.", fieldName);
                    sbLog.AppendLine();
                }
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Handles web hook response
        /// </summary>
        /// <param name="json">json input object</param>
        /// <param name="qlmLicense">license</param>
        /// <param name="errorMessage">output error message</param>
        /// <param name="logMessage">output log message</param>
        /// <returns>List of actions to take</returns>
        public override List<WebHookAction> WebHookHandler(string json, QlmLicense qlmLicense, out string errorMessage, out string logMessage)
        {
            // The signature is checked first against m_context. On failure errorMessage receives a
            // serialized error card and the method returns null rather than an empty list. The
            // finally block still fills logMessage with the signature log.
            errorMessage = String.Empty;
            logMessage = String.Empty;
            StringBuilder errorLog = new StringBuilder();
            StringBuilder sbLog = new StringBuilder();
            List<WebHookAction> actions = new List<WebHookAction>();

            try
            {
                if (!ValidateHash(m_context, ref sbLog))
                {
                    errorMessage = ConstructErrorResponse("Bad Request", "Bad Request", "Authentication OAuth 1.0 HMAC-SHA256 failed.");
                    return null;
                }

                // The JSON body must be a single object. Each value is turned into text with
                // ToString, so nested values become their Json.NET text, and null values are added
                // as null.
                Dictionary<string, object> fields = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                NameValueCollection coll = new NameValueCollection();
                foreach (KeyValuePair<string, object> field in fields)
                    coll.Add(field.Key, field.Value?.ToString());
                WebHookAction wha = new WebHookAction();

                // The action name is a fixed string, and every field of the body travels along in
                // nvc.
                wha.name = "teams/4365506/receipts";
                wha.nvc = coll;

                // hub_domain and portal_name fill email and company. Missing fields leave those
                // null or empty and are noted in the log.
                wha.email = GetField(coll, "hub_domain", sbLog);
                wha.company = GetField(coll, "portal_name", sbLog);

                actions.Add(wha);

                sbLog.AppendFormat("actions: {0};", actions.Count);
                sbLog.AppendLine();
            }
            catch (Exception e)
            {
                // Parsing errors are added to errorMessage, and the actions list, possibly empty,
                // is still returned.
                errorLog.Append(e.Message);
            }
            finally
            {
                logMessage = sbLog.ToString();
                errorMessage = errorMessage + errorLog.ToString();
            }

            return actions;
        }

        /// <summary>
        /// Reads web hook input and returns
        /// </summary>
        /// <returns>query string</returns>
        public override string ReadWebHookInput()
        {
            // ASP.NET Core's QueryString text includes the leading '?' when there is a query and
            // is empty when there is not. A missing context also gives an empty string.
            if (m_context is not null)
            {
                return m_context.Request.QueryString.ToString();
            }
            return string.Empty;
        }

        public override string OrderID
        {
            get
            {
                // Fills the inherited orderID from the portal_id query parameter only while it is
                // empty. A value set elsewhere, such as by GetReceiptAction, takes priority over
                // the request.
                if (String.IsNullOrEmpty(orderID))
                {
                    if (m_context is not null)
                    {
                        orderID = RequestQueryString(m_context.Request, "portal_id");
                    }
                }
                return orderID;
            }
        }

        public override string ReceiptID
        {
            get
            {
                // Same lazy pattern as OrderID, using the app_id query parameter.
                if (String.IsNullOrEmpty(receiptID))
                {
                    if (m_context is not null)
                    {
                        receiptID = RequestQueryString(m_context.Request, "app_id");
                    }
                }
                return receiptID;
            }
        }

        public override string CustomerEmail
        {
            get
            {
                // Caches the email query value in customerEmail, so later reads do not touch the
                // request again.
                if (String.IsNullOrEmpty(customerEmail))
                {
                    if (m_context is not null)
                    {
                        customerEmail = RequestQueryString(m_context.Request, "email");
                    }
                }
                return customerEmail;
            }
        }
        public override string CustomerName
        {
            get
            {
                // Unlike the email getter, this and the address getters below return the query
                // value without storing it. Each read goes back to the request while the field
                // stays empty, and without a context the field is returned as it is.
                if (String.IsNullOrEmpty(customerName))
                {
                    if (m_context is not null)
                    {
                        return RequestQueryString(m_context.Request, "first_name");
                    }
                }
                return customerName;
            }
        }
        public override string CustomerCompany
        {
            get
            {
                if (String.IsNullOrEmpty(customerCompany))
                {
                    if (m_context is not null)
                    {
                        return RequestQueryString(m_context.Request, "company");
                    }
                }
                return customerCompany;
            }
        }
        public override string CustomerAddress1
        {
            get
            {
                if (String.IsNullOrEmpty(customerAddress1))
                {
                    if (m_context is not null)
                    {
                        return RequestQueryString(m_context.Request, "address1");
                    }
                }
                return customerAddress1;
            }
        }
        public override string CustomerAddress2
        {
            get
            {
                if (String.IsNullOrEmpty(customerAddress2))
                {
                    if (m_context is not null)
                    {
                        return RequestQueryString(m_context.Request, "address2");
                    }
                }
                return customerAddress2;
            }
        }
        public override string CustomerCity
        {
            get
            {
                if (String.IsNullOrEmpty(customerCity))
                {
                    if (m_context is not null)
                    {
                        return RequestQueryString(m_context.Request, "city");
                    }
                }
                return customerCity;
            }
        }
        public override string CustomerState
        {
            get
            {
                if (String.IsNullOrEmpty(customerState))
                {
                    if (m_context is not null)
                    {
                        return RequestQueryString(m_context.Request, "state");
                    }
                }
                return customerState;
            }
        }
        public override string CustomerZip
        {
            get
            {
                if (String.IsNullOrEmpty(customerZip))
                {
                    if (m_context is not null)
                    {
                        return RequestQueryString(m_context.Request, "zip");
                    }
                }
                return customerZip;
            }
        }
        public override string CustomerCountry
        {
            get
            {
                if (String.IsNullOrEmpty(customerCountry))
                {
                    if (m_context is not null)
                    {
                        return RequestQueryString(m_context.Request, "country");
                    }
                }
                return customerCountry;
            }
        }
        public override string CustomerPhone
        {
            get
            {
                if (String.IsNullOrEmpty(customerPhone))
                {
                    if (m_context is not null)
                    {
                        return RequestQueryString(m_context.Request, "phone");
                    }
                }
                return customerPhone;
            }
        }
        /// <summary>
        /// The IP and notes are always empty for this provider.
        /// </summary>
        public override string CustomerIP
        {
            get
            {
                return "";
            }
        }
        public override string CustomerNotes
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Turns the -1 "not yet known" value from RawQuantity into 1. Any other value, including 0
        /// or a negative parse result, is returned as it is.
        /// </summary>
        public override int Quantity
        {
            get
            {
                quantity = RawQuantity;
                if (quantity == -1)
                {
                    return 1;
                }
                return quantity;
            }
        }

        /// <summary>
        /// Any value other than -1 is treated as cached and returned. Otherwise Ag_Quantity is read
        /// from the form, then from the query string if the form gave nothing. A missing or
        /// non-numeric value leaves -1, which is stored, so a later call repeats the lookup.
        /// Example: a query of Ag_Quantity=3 caches 3.
        /// </summary>
        public override int RawQuantity
        {
            get
            {
                if (quantity != -1)
                {
                    return quantity; // return cached value
                }

                if (m_context is not null)
                {
                    int nQuantity = quantity;
                    string strQuantity = String.Empty;
                    try
                    {
                        // A failure reading the form is swallowed, so the query string is still
                        // tried.
                        strQuantity = RequestForm(m_context.Request, "Ag_Quantity");
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (String.IsNullOrEmpty(strQuantity))
                        {
                            strQuantity = RequestQueryString(m_context.Request, "Ag_Quantity");
                        }

                        if (!String.IsNullOrEmpty(strQuantity))
                        {
                            nQuantity = Int32.Parse(strQuantity);
                        }
                    }
                    catch
                    {
                    }
                    quantity = nQuantity;   // setup cache field
                    return quantity;
                }
                return quantity;
            }
        }


        /// <summary>
        /// Reads portal_settings from the form, then from the query. When it is present, it is
        /// split on '=' with empty pieces dropped, which shifts later pairs, and read as
        /// alternating name and value, matched case-insensitively. Example: "app_id=7=plan=2" gives
        /// 7 for app_id. An odd trailing piece is never matched. When portal_settings is absent,
        /// the property is read straight from the query string.
        /// </summary>
        string getValue(string property)
        {
            if (m_context is not null)
            {
                string s = RequestForm(m_context.Request, "portal_settings");

                if (String.IsNullOrEmpty(s))
                    s = RequestQueryString(m_context.Request, "portal_settings");

                if (!String.IsNullOrEmpty(s))
                {
                    string[] values = s.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    int i = 0;

                    while (i + 1 < values.Length)
                    {
                        if (String.Compare(values[i], property, true) == 0)
                            return values[i + 1];

                        i = i + 2;
                    }
                }
                else
                    return RequestQueryString(m_context.Request, property);

            }

            return string.Empty;
        }
        /// <summary>
        /// Recomputed on every read when a request exists: the app_id setting parsed as an integer,
        /// or 0 when it is empty or not a valid integer. Without a request, the inherited
        /// maintenancePlan is returned as last set.
        /// </summary>
        public override int MaintenancePlan
        {
            get
            {
                if (m_context is not null)
                {
                   string value = getValue("app_id");

                    try
                    {
                        if (String.IsNullOrEmpty(value))
                        {
                            maintenancePlan = 0;
                        }
                        else
                        {
                            maintenancePlan = Int32.Parse(value);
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
}
