/*
 * Serves two signed HTTP endpoints: one writes recently placed orders as JSON, and the other
 * returns licenses as XML or JSON. Both follow the same order before doing any work: log entry,
 * require the UseSsl server property, parse the URL, pick the commerce provider named in the query
 * or the default one, and authenticate the user through that provider. Each then runs
 * ValidateHmacRequest only when its own gate allows it. That method rebuilds the signed string
 * from the URL and the request headers, computes an HMAC-SHA256 of it keyed by the provider's
 * ProviderApiKey, compares the result with the hash the client sent, and then checks the age of
 * the time stamp. Failures are written through the provider, logged, and turned into exceptions,
 * so one catch block per endpoint shapes the error response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Primitives;
using Brilanor;
using QlmLicenseLib;
using QlmServerUtils;

using PT = IsUtils.PT;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        #region members - web-methods

        /// <summary>
        /// Writes the orders placed within a recent time window to the response as JSON.
        /// </summary>
        public static void GetRecentOrdersHttp(QlmServerHelper.QlmContext qlmContext)
        {
            DataView licenseInfoDataView = null;
            string[] sharedColumnArrays;
            DataTable licenseInfoDataTable;
            // Stays null unless the query returns rows, because only that branch builds the list.
            List<Dictionary<string, object>> licenseInfoDictionaryList = null;
            byte[] responseBytes;

            // The same HttpContext is used for query parsing, signature checks and writing the
            // response, in both the success path and the error path.
            var httpContext = qlmContext.HttpContext;
            string responseText = String.Empty;
            string analyticsSource = String.Empty, currentSessionId = String.Empty, message = String.Empty;
            ECommerceProvider provider = null;

            try
            {
                // Entry and exit are both logged, and the finally block ensures the exit entry is
                // written even when an exception ends the request.
                LogEvent(qlmContext, QlmOpType.GetRecentOrders5, (int)QlmOpErrors.ElEntry5, QlmEventType.Information, EventProvider, String.Empty, "Entry");
                LogContextData(qlmContext);

                // The property defaults to false, so a server that never sets UseSsl rejects this
                // operation every time.
                if (!GetServerProperty(qlmContext, "UseSsl", false))
                    throw new TsLicenseServerException("This operation requires ssl.");

                // The caller is checked by remote IP address before the URL is parsed or any
                // provider is created, and a refusal message from the check becomes the exception
                // text.
                if (IsCallerAllowed(qlmContext, GetRemoteIpAddress(qlmContext), EventProvider, "Trial_SvcNotActiv", "Service not active.", out message) != true)
                    throw new TsLicenseServerException(message);

                string parsedUrl = String.Empty;
                string dateFormat = GetServerProperty(qlmContext, "GetLicensesHttpDateFormat", QlmWebService.Properties.Settings.Default.dateFormat);
                // The configured date format is passed so that date values in the URL are parsed
                // consistently; parsedUrl receives the parser's rewritten form of the URL and is
                // not used later in this method.
                Hashtable urlValues = QlmProvider.ParseUrl(httpContext, dateFormat, ref parsedUrl);

                string sUrlCommerceProvider = String.Empty;
                if (urlValues.ContainsKey(QlmRequestTags.Commerce))
                {
                    sUrlCommerceProvider = Convert.ToString(urlValues[QlmRequestTags.Commerce]);
                }
                // A commerce tag that is missing or empty falls back to the server's default
                // provider, so a provider is always named before creation.
                if (String.IsNullOrEmpty(sUrlCommerceProvider))
                {
                    sUrlCommerceProvider = GetDefaultCommerceProvider(qlmContext);
                }

                //note: parameters in url query are used to override defaults
                QlmProviderCreator providerCreator = new QlmProviderCreator();
                // Creates the provider chosen above; it supplies the credentials check, the
                // signing key and the error writer used by every later step.
                provider = providerCreator.GetECommerceProvider(qlmContext, httpContext, sUrlCommerceProvider, QlmWebService.Global.RefreshExtensions);
                provider.HttpApiVersion = GetHttpApiVersion(qlmContext);

                // AuthenticateUser fills responseText with the reason on failure, and the same
                // text is written to the client, logged and thrown.
                if (!provider.AuthenticateUser(ref responseText))
                {
                    provider.WriteError(responseText, (int)QlmResponseTypes.Error);
                    LogEvent(qlmContext, QlmOpType.GetRecentOrders5, (int)QlmOpErrors.EmAuthenticate, QlmEventType.Error, EventProvider, string.Empty, responseText);
                    throw new TsLicenseServerException(responseText);
                }

                // The signature check runs only when this method is listed for the event provider;
                // otherwise an authenticated user is enough.
                if (IsMethodListed(qlmContext, EventProvider))
                {
                    // On failure, analyticsSource carries the text that ValidateHmacRequest
                    // produced, and that text becomes both the error body and the exception
                    // message.
                    if (!ValidateHmacRequest(qlmContext, provider, out analyticsSource))
                    {
                        provider.WriteError(analyticsSource, (int)QlmResponseTypes.Error);
                        LogEvent(qlmContext, QlmOpType.GetRecentOrders5, (int)QlmOpErrors.EmValidateRequest, QlmEventType.Error, EventProvider, String.Empty, analyticsSource);
                        throw new TsLicenseServerException(analyticsSource);
                    }
                }

                // The window defaults to 15. A value that Convert.ToInt32 rejects (for example
                // "abc" or an overflowing number) is swallowed, and the default stays in place.
                string sDays = RequestQueryString(httpContext.Request, QlmRequestTags.Days);
                int iDays = 15;
                if (!String.IsNullOrEmpty(sDays))
                {
                    try
                    {
                        iDays = Convert.ToInt32(sDays);
                    }
                    catch { }
                }

                CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter adapter
                    = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
                // The adapter's connection string is replaced with the server's configured one
                // before any query runs.
                adapter.Connection.ConnectionString = GetConnectionString();

                TimeSpan recentOrders = new TimeSpan(0, iDays, 0);

                // The cutoff is computed in UTC by subtracting the span from the current time, and
                // the adapter returns the orders after that point.
                CalneLio.LicenseInfoDs.qryLicenseInfoDataTable queryTable
                    = adapter.GetRecentOrders(DateTime.UtcNow.Subtract(recentOrders));

                // A null table and an empty table are treated the same way and lead to the no-rows
                // response below.
                if ((queryTable != null) && (queryTable.Rows.Count > 0))
                {
                    LogEvent(qlmContext, QlmOpType.GetRecentOrders5, (int)QlmOpErrors.EmAppendLicenses, QlmEventType.Information,
                        EventProvider, string.Empty, String.Format("Adding {0} items.", queryTable.Rows.Count));

                    licenseInfoDataView = queryTable.DefaultView;
                    // The sharedFields setting lists the columns exposed to the client. It is
                    // copied into an array because DataView.ToTable takes the column names as a
                    // string array.
                    sharedColumnArrays = new string[QlmWebService.Properties.Settings.Default.sharedFields.Count];
                    QlmWebService.Properties.Settings.Default.sharedFields.CopyTo(sharedColumnArrays, 0);
                    // ToTable with distinct set to true keeps only the shared columns. Only its
                    // Columns collection is read below, so it serves as the schema of each output
                    // object.
                    licenseInfoDataTable = licenseInfoDataView.ToTable(true, sharedColumnArrays);
                    
                    licenseInfoDictionaryList = new List<Dictionary<string, object>>();
                    // Values come from the original query rows and not from the distinct table, so
                    // the output has one entry per returned row even when rows repeat in the
                    // shared columns.
                    foreach (DataRow licenseInfoDataRow in queryTable.Rows)
                    {
                        Dictionary<string, object> licenseInfo = new Dictionary<string, object>();
                        foreach (DataColumn licenseInfoColumn in licenseInfoDataTable.Columns)
                        {
                            licenseInfo.Add
                                (licenseInfoColumn.ColumnName, licenseInfoDataRow[licenseInfoColumn.ColumnName]);
                        }
                        // Products is added after the shared columns; if sharedFields also named
                        // Products, Dictionary.Add would throw and the request would end in the
                        // catch block.
                        licenseInfo.Add("Products", licenseInfoDataRow["Products"]);

                        // For example, with sharedFields {Email, OrderId} each row becomes an
                        // object with keys Email, OrderId and Products, and the list serializes to
                        // a JSON array of these objects.
                        licenseInfoDictionaryList.Add(licenseInfo);
                    }

                    //serialize for transmission
                    responseText = Newtonsoft.Json.JsonConvert.SerializeObject(licenseInfoDictionaryList);

                    // The header below carries the UTF-8 byte count, which can differ from the
                    // character count when values hold non-ASCII text.
                    responseBytes = Encoding.UTF8.GetBytes(responseText);

                    LogEvent(qlmContext, QlmOpType.GetRecentOrders5, (int)QlmOpErrors.EmBeforeSend, QlmEventType.Information,
                        EventProvider, string.Empty, responseText);

                    // The content type and header are set before the body is written, because
                    // headers cannot change once the response has started.
                    httpContext.Response.ContentType = StringTable.GetResourceString(27419);
                    HttpContextAddHeader(httpContext, PT.Headers.XEmptyResult, responseBytes.Length.ToString());
                    HttpContextBinaryWrite(httpContext, responseBytes);
                    HttpContextFlush(httpContext);

                    LogEvent(qlmContext, QlmOpType.GetRecentOrders5, (int)QlmOpErrors.EmAfterSend, QlmEventType.Information,
                        EventProvider, string.Empty, StringTable.GetResourceString(26926));
                }
                else
                {
                    // With no rows, a fixed text from the string table is sent, and the header
                    // carries its character length.
                    LogEvent(qlmContext, QlmOpType.GetRecentOrders5, (int)QlmOpErrors.ElGetQueryNoRows5, QlmEventType.Information,
                        EventProvider, string.Empty, "QueryTable had no rows.");
                    responseText = StringTable.GetResourceString(27067);
                    HttpContextAddHeader(httpContext, PT.Headers.XEmptyResult, responseText.Length.ToString());
                    HttpContextFlush(httpContext);
                    HttpContextWrite(httpContext, responseText);
                }
                // The return is inside the try block, so the finally block still logs the exit
                // entry.
                return;
            }
            catch (Exception ex)
            {
                // Every earlier failure ends here, including the exceptions thrown after
                // provider.WriteError. The error body has already been written in those cases, so
                // this block only sets the content type and a header from the string table.
                LogEvent(qlmContext, QlmOpType.GetRecentOrders5, (int)QlmOpErrors.ElEx5, QlmEventType.Error, EventProvider, String.Empty, GetBriefestSimplestExceptionMessage(ex));
                httpContext.Response.ContentType = StringTable.GetResourceString(27419);
                HttpContextAddHeader(httpContext, PT.Headers.XEmptyResult, StringTable.GetResourceString(27064));
                HttpContextFlush(httpContext);
            }
            finally
            {
                // Runs on success, on failure and on the early return, so each entry log line gets
                // a matching exit line.
                LogEvent(qlmContext, QlmOpType.GetRecentOrders5, (int)QlmOpErrors.ElExit5, QlmEventType.Information, EventProvider, String.Empty, "Exit");
            }
        }

        #endregion members - web-methods

        #region  ----------http only methods----------

        /// <summary>
        /// Performs validation of the signed request is signed with the provider's key.
        /// </summary>
        /// <returns>True if authentication succeeded; otherwise, false.</returns>
        static bool ValidateHmacRequest(QlmServerHelper.QlmContext qlmContext, ECommerceProvider authenticatedProvider, out string response)
        {
            // The out value starts empty, so an exception caught by the outer handler returns
            // false with whatever message was set before the exception.
            response = String.Empty;

            var httpContext = qlmContext.HttpContext;

            try
            {
                // A null provider is rejected before any member is read. This is the only failure
                // here that is logged but not written to the client, since there is no provider to
                // write through.
                if (authenticatedProvider == null)
                {
                    response = "Internal Error: Provider not available for validation";
                    LogEvent(qlmContext, QlmOpType.ValidateRequestSignature4, (int)QlmOpErrors.LkFailedInternal4, QlmEventType.Error, EventHandler, String.Empty, response);
                    return false;
                }
                               
                // ProviderApiKey is the HMAC key used below, so a provider without one cannot
                // validate any signature.
                if (String.IsNullOrEmpty(authenticatedProvider.ProviderApiKey))
                {
                    response = String.Format("Malformed entry in {0} or {1}, issuer not recognized: ECommerceProvider={2}.", QlmHttpHeaders.ActorIdFormsAndParams, QlmHttpHeaders.ActorIdHeader, authenticatedProvider.GetType().ToString());
                    authenticatedProvider.WriteError(response, (int)QlmResponseTypes.Error);
                    LogEvent(qlmContext, QlmOpType.ValidateRequestSignature4, (int)QlmOpErrors.LkFailedProvider, QlmEventType.Error, EventHandler, String.Empty, response);
                    return false;
                }

                // The hash is looked up under the forms-and-params name first, then under the
                // header name; the first non-empty value wins.
                string qsAuthHash = IsUtils.IsMiscPT.GetHeaderValue(httpContext, QlmHttpHeaders.AuthHashFormsAndParams);
                if (String.IsNullOrEmpty(qsAuthHash))
                {
                    qsAuthHash = IsUtils.IsMiscPT.GetHeaderValue(httpContext, QlmHttpHeaders.AuthHashHeader);
                    if (String.IsNullOrEmpty(qsAuthHash))
                    {
                        response = String.Format("Must specify a security hash as a query string parameter with name={0}.", QlmHttpHeaders.AuthHashHeader);
                        authenticatedProvider.WriteError(response, (int)QlmResponseTypes.Error);
                        LogEvent(qlmContext, QlmOpType.ValidateRequestSignature4, (int)QlmOpErrors.LkFailedParameter, QlmEventType.Error, EventHandler, String.Empty, response);
                        return false;
                    }
                }

                // The time stamp follows the same two-name lookup. Because a missing stamp returns
                // false here, qsTime is never empty further down.
                string qsTime = IsUtils.IsMiscPT.GetHeaderValue(httpContext, QlmHttpHeaders.TimeStampFormsAndParams);
                if (String.IsNullOrEmpty(qsTime))
                {
                    qsTime = IsUtils.IsMiscPT.GetHeaderValue(httpContext, QlmHttpHeaders.TimeStampHeader);
                    if (String.IsNullOrEmpty(qsTime))
                    {
                        response = String.Format("Must specify a time stamp as a header with name={0}.", QlmHttpHeaders.TimeStampHeader);
                        authenticatedProvider.WriteError(response, (int)QlmResponseTypes.Error);
                        LogEvent(qlmContext, QlmOpType.ValidateRequestSignature4, (int)QlmOpErrors.LkFailedParameter, QlmEventType.Error, EventHandler, String.Empty, response);
                        return false;
                    }
                }

                // The grace value decides which headers are hashed: 1 selects the older convention
                // that includes the actor, time and grace headers.
                int gracePeriod = 1;
                string sGracePeriod = IsUtils.IsMiscPT.GetHeaderValue(httpContext, QlmHttpHeaders.TimeGracePeriod);
                if (!String.IsNullOrEmpty(sGracePeriod))
                {
                    try
                    {
                        // A grace header that does not parse as an integer is ignored, and the
                        // starting value of 1 stays.
                        gracePeriod = Int32.Parse(sGracePeriod);
                    }
                    catch { }
                }
                // The server setting acts as a floor. A client value below it is raised, so the
                // client can only raise the value, never lower it.
                int defaultGracePeriod = GetServerProperty(qlmContext, QlmServerProperties.SignedRequestGracePeriod, QlmServerProperties.DefaultSignedRequestGracePeriod, 2);
                // For example, with a server value of 2, a header of 1 becomes 2 and a header of 5
                // stays 5; the value-1 convention applies only when the resolved value is still 1.
                if (gracePeriod < defaultGracePeriod)
                    gracePeriod = defaultGracePeriod;

                // The variable named fullUrl holds the provider's ProviderApiKey, which is the
                // HMAC key passed to CalcHMACSHA256Hash below.
                string fullUrl = authenticatedProvider.ProviderApiKey;
                // The URL the server received is the default start of the signed string.
                string incomingUrl = QlmServerHelper.QlmContext.HttpContextGetUrl(httpContext);

                // When an original-URL header is present, it replaces the received URL. If it is
                // present but empty, the signed string starts from an empty URL.
                if (httpContext.Request.Headers.ContainsKey(QlmHttpHeaders.OriginalUrlHeader))
                {
                    //note: ignores the protocol of the Origianl-URL header, since it seems always http
                    StringValues originalHeader = httpContext.Request.Headers[QlmHttpHeaders.OriginalUrlHeader];
                    incomingUrl = originalHeader.ToString();
                    if (!String.IsNullOrEmpty(incomingUrl))
                    {
                        // Only the path and query of the header value are kept. The scheme and
                        // host are then taken from the current request, joined by a separator from
                        // the string table.
                        incomingUrl = IsUtils.UrlUtilities.GetPathAndQuery(incomingUrl);
                        incomingUrl = $"{httpContext.Request.Scheme}{StringTable.GetResourceString(102674)}{httpContext.Request.Host}{incomingUrl}";
                    }
                }
                
                //build the normalized string that was hashed with the key
                int headersIndex;
                // The signed string is the URL followed by one delimited key and value pair per
                // included header, in the order of the request's header collection.
                string fullRequestHashed = incomingUrl;
                for (headersIndex = 0; headersIndex < httpContext.Request.Headers.Count; headersIndex++)
                {
                    string headerKey = QlmServerHelper.QlmContext.HttpContextGetKeys(httpContext, headersIndex);
                    // The hash header, the original-URL header and the Host header are never part
                    // of the signed string, since the hash cannot cover itself and the URL part
                    // already stands for the other two.
                    if ((IsUtils.StringUtilities.AreDifferent(headerKey, QlmHttpHeaders.AuthHashHeader))
                        && (IsUtils.StringUtilities.AreDifferent(headerKey, QlmHttpHeaders.OriginalUrlHeader))
                        && (IsUtils.StringUtilities.AreDifferent(headerKey, QlmHttpHeaders.HostHeader))
                        )
                    {
                        // With a resolved grace value of 1 every remaining header is included.
                        // With any other value, the actor id, time stamp and grace headers are
                        // left out of the signed string.
                        if ((gracePeriod == 1) //version 0 convention
                            || !(IsUtils.StringUtilities.AreEqual(headerKey, QlmHttpHeaders.ActorIdHeader)
                              || IsUtils.StringUtilities.AreEqual(headerKey, QlmHttpHeaders.TimeStampHeader)
                              || IsUtils.StringUtilities.AreEqual(headerKey, QlmHttpHeaders.TimeGracePeriod)
                              )
                           )
                        {
                            string headerValue = QlmServerHelper.QlmContext.HttpContextGet(httpContext, headersIndex);
                            // For example, URL U with one included header X-A: 1 gives U, the
                            // Ampersand delimiter, X-A, the Equals delimiter and 1. The client
                            // must build exactly the same string, in the same header order, for
                            // the hashes to match.
                            fullRequestHashed += PT.Delimiters.Ampersand + headerKey + PT.Delimiters.Equals + headerValue;
                        }
                    }
                }

                // The signed string is hashed with HMAC-SHA256 keyed by ProviderApiKey, and the
                // result is compared as text with the client's value.
                string authHashed = ECommerceProvider.CalcHMACSHA256Hash(fullRequestHashed, fullUrl);

                // FixedTimeEquals takes time that does not depend on where the bytes first differ,
                // and it returns false when the lengths differ. A null computed hash is compared
                // as an empty string, which does not match the non-empty client value.
                if (!System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(
                        Encoding.UTF8.GetBytes(authHashed ?? String.Empty),
                        Encoding.UTF8.GetBytes(qsAuthHash)))
                {
                    // Only the first four characters of the computed hash appear in the error
                    // text, so a failed request does not receive the full expected signature.
                    string maskedHash = MaskHash(authHashed);

                    // The echoed request goes through CanonicalizeRequest, so date-time values in
                    // it are replaced before the text is written and logged.
                    response = String.Format("Validation error for request={0}; not matching the passed hash={1}; computed hash={2}.",
                        CanonicalizeRequest(fullRequestHashed),
                        qsAuthHash,
                        maskedHash
                        );

                    authenticatedProvider.WriteError(response, (int)QlmResponseTypes.Error);
                    LogEvent(qlmContext, QlmOpType.ValidateRequestSignature4, (int)QlmOpErrors.LkFailedValidation, QlmEventType.Error, EventProvider, String.Empty, response);

                    return false;
                }

                // The time stamp is checked only after the signature matches, so a wrongly signed
                // request is reported as a hash mismatch and never as an age problem.
                if (!String.IsNullOrEmpty(qsTime))
                {
                    int maximumAge
                        = GetServerProperty(qlmContext, QlmServerProperties.SignedRequestGracePeriod, QlmServerProperties.DefaultSignedRequestMaximumAge, 60);

                    try
                    {
                        // The stamp is parsed with the invariant culture, so its format does not
                        // depend on the server's regional settings.
                        DateTime requestTime = DateTime.Parse(qsTime, System.Globalization.CultureInfo.InvariantCulture);
                        TimeSpan requestAge = DateTime.UtcNow.Subtract(requestTime);
                        // Age is the current UTC time minus the parsed time, in seconds. For
                        // example, with a maximum of 60, a stamp 90 seconds old is rejected and 90
                        // is reported.
                        if (requestAge.TotalSeconds > maximumAge)
                        {
                            response = String.Format("Validation error for request identified by its time stamp={0} being older that the maximum age={1} seconds.",
                                Convert.ToInt64(requestAge.TotalSeconds).ToString(),
                                maximumAge);
                            authenticatedProvider.WriteError(response, (int)QlmResponseTypes.Error);
                            LogEvent(qlmContext, QlmOpType.ValidateRequestSignature4, (int)QlmOpErrors.LkFailedValidation, QlmEventType.Error, EventProvider, String.Empty, response);
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A stamp that cannot be parsed fails validation, and the base exception
                        // message is included in the text.
                        response = String.Format("Validation error parsing the provided time stamp={0}, {1}.", qsTime, ex.GetBaseException().Message);
                        authenticatedProvider.WriteError(response, (int)QlmResponseTypes.Error);
                        LogEvent(qlmContext, QlmOpType.ValidateRequestSignature4, (int)QlmOpErrors.LkFailedValidation, QlmEventType.Error, EventProvider, String.Empty, response);
                        return false;
                    }
                }

                // Reaching this point means the key exists, the hash matched and the stamp parsed
                // within the allowed age.
                return true;
            }
            catch (Exception ex)
            {
                // An unexpected exception is only logged. The method then falls through to return
                // false, without writing to the client through the provider.
                LogEvent(qlmContext, QlmOpType.ValidateRequestSignature4, (int)QlmOpErrors.LkFailedException, QlmEventType.Error, EventHandler, String.Empty, GetBriefestSimplestExceptionMessage(ex));
            }

            return false;
        }

        /// <summary>
        /// Prepares a signed-request string for use in an error message.
        /// </summary>
        static string CanonicalizeRequest(string data)
        {
            if (String.IsNullOrEmpty(data))
                return data;

            // Every case-insensitive match of the full date-time pattern is replaced with a fixed
            // text from the string table. Null or empty input is returned unchanged.
            data = Regex.Replace(data, QlmServerHelper.DecoderUtilities.FullDateTimeRegex, StringTable.GetResourceString(100037), RegexOptions.IgnoreCase);
            return data;
        }

        /// <summary>
        /// Shows only a short prefix of a hash in error text.
        /// </summary>
        static string MaskHash(string hash)
        {
            if (String.IsNullOrEmpty(hash))
                return hash;

            // Hashes of four characters or fewer are masked completely; for example, "ab1" becomes
            // "***".
            if (hash.Length <= 4)
                return new string('*', hash.Length);

            // Longer hashes keep their first four characters, and every other character becomes an
            // asterisk; for example, "9f3ac1d0" becomes "9f3a****".
            return hash[..4] + new string('*', hash.Length - 4);
        }

        /// <summary>
        /// Returns the text that was produced, or the error text when any step fails.
        /// writeResponseToContext is passed on to the XML or JSON builder and can be overridden by
        /// the query.
        /// </summary>
        public static string GetLicensesHttp(QlmServerHelper.QlmContext qlmContext, bool writeResponseToContext)
        {
            string responseText = string.Empty;
            string analyticsSource = string.Empty;

            var httpContext = qlmContext.HttpContext;
            httpContext.Request.EnableBuffering(); // the form read below leaves the body for the TorbeRel signature to read again

            // The version query value picks the response format. A missing value is replaced with
            // a sentinel string that later selects XML.
            string sVersion = RequestQueryString(httpContext.Request, QlmRequestTags.Version);
            if (String.IsNullOrEmpty(sVersion))
                sVersion = "(not specified)";

            try
            {
                LogEvent(qlmContext, QlmOpType.GetLicenses4, (int)QlmOpErrors.GlEntry4, QlmEventType.Information, EventProvider, String.Empty, "Entry");
                LogContextData(qlmContext);

                // The SSL requirement is checked inside the try block, so a rejection is sent back
                // in the chosen error format.
                if (!GetServerProperty(qlmContext, "UseSsl", false))
                    throw new TsLicenseServerException("This operation requires ssl.");

                string parsedUrl = String.Empty;
                string dateFormat = GetServerProperty(qlmContext, QlmServerProperties.GetLicensesHttpDateFormat, QlmWebService.Properties.Settings.Default.dateFormat);
                Hashtable urlValues = QlmProvider.ParseUrl(httpContext, dateFormat, ref parsedUrl);

                // Same provider selection as the recent-orders endpoint: the URL's commerce tag,
                // or the server default when that tag is absent or empty.
                string sUrlCommerceProvider = urlValues.ContainsKey(QlmRequestTags.Commerce) ? Convert.ToString(urlValues[QlmRequestTags.Commerce]) : string.Empty;
                if (String.IsNullOrEmpty(sUrlCommerceProvider))
                {
                    sUrlCommerceProvider = GetDefaultCommerceProvider(qlmContext);
                }

                //note: parameters in url query are used to override defaults
                QlmProviderCreator providerCreator = new QlmProviderCreator();
                ECommerceProvider provider = providerCreator.GetECommerceProvider(qlmContext, httpContext, sUrlCommerceProvider, QlmWebService.Global.RefreshExtensions);
                provider.HttpApiVersion = GetHttpApiVersion(qlmContext);

                bool skipSignedRequest;
                string signMsg;
                // AuthorizeRequest runs before the provider's credentials are checked. Its
                // skipSignedRequest output later decides whether the HMAC check can be bypassed.
                if (AuthorizeRequest(qlmContext, out skipSignedRequest, out signMsg) != true)
                {
                    provider.WriteError(signMsg, (int)QlmResponseTypes.Error);
                    LogEvent(qlmContext, QlmOpType.GetLicenses4, (int)QlmOpErrors.GlSignRequestNotConfig4, QlmEventType.Error, EventProvider, string.Empty, signMsg);
                    throw new TsLicenseServerException(signMsg);
                }

                // The password check comes before AuthenticateUser, so a provider with no password
                // fails with this fixed message and not with an authentication reason.
                if (String.IsNullOrEmpty(provider.Password))
                {
                    string configMsg = "Password is required but missing";
                    provider.WriteError(configMsg, (int)QlmResponseTypes.Error);
                    LogEvent(qlmContext, QlmOpType.GetLicenses4, (int)QlmOpErrors.GlMissingPassword, QlmEventType.Error, EventProvider, string.Empty, configMsg);
                    throw new TsLicenseServerException(configMsg);
                }

                if (!provider.AuthenticateUser(ref responseText))
                {
                    provider.WriteError(responseText, (int)QlmResponseTypes.Error);
                    LogEvent(qlmContext, QlmOpType.GetLicenses4, (int)QlmOpErrors.GlAuthenticate4, QlmEventType.Error, EventProvider, string.Empty, responseText);
                    throw new TsLicenseServerException(responseText);
                }

                // The signature check runs when signing is not skipped and either the
                // strict-authentication setting is on or the method is listed.
                if (skipSignedRequest == false)
                {
                    if ((QlmWebService.Properties.Settings.Default.getLicensesHttpRequiresStrictAuthentication == true)
                        || IsMethodListed(qlmContext, EventProvider))
                    {
                        if (!ValidateHmacRequest(qlmContext, provider, out analyticsSource))
                        {                            
                            provider.WriteError(analyticsSource, (int)QlmResponseTypes.Error);
                            LogEvent(qlmContext, QlmOpType.GetLicenses4, (int)QlmOpErrors.GlAuthenticationFailed, QlmEventType.Error, EventProvider, string.Empty, analyticsSource);
                            throw new TsLicenseServerException(analyticsSource);
                        }
                    }
                }

                // The recent-orders query value overrides the writeResponseToContext argument when
                // it parses as a Boolean ("true" or "false", in any letter case). Any other value
                // leaves the argument unchanged.
                string sRecent = RequestQueryString(httpContext.Request, QlmRequestTags.RecentOrders);
                if (!String.IsNullOrEmpty(sRecent))
                {
                    try
                    {
                        writeResponseToContext = bool.Parse(sRecent);
                    }
                    catch { }
                }

                string selectFieldName = RequestQueryString(httpContext.Request, QlmRequestTags.OrderSelectFieldName);
                string maximumRecords = RequestQueryString(httpContext.Request, QlmRequestTags.MaximumRecords);
                string timeStampForQuery = RequestQueryString(httpContext.Request, QlmRequestTags.OrderConvertedToUtcTimeFilter);

                // A missing maximum gives -1 and a missing time stamp gives 0. Text that Convert
                // rejects raises an exception, which sends the request to the error response.
                int maxRecsVal = (String.IsNullOrEmpty(maximumRecords)) ? -1 : Convert.ToInt32(maximumRecords);
                Int64 timeStampVal = (String.IsNullOrEmpty(timeStampForQuery)) ? 0 : Convert.ToInt64(timeStampForQuery);

                // The WHERE clause for the Licenses data is built from the requested field, the
                // record limit and the time stamp, and the same limit and time stamp are also
                // passed to the response builder.
                string sqlWhereClause = QlmServerHelper.QlmResponseBuilder.BuildFilter(selectFieldName, maxRecsVal, timeStampVal, @"Licenses");

                // Only the sentinel and the exact, case-sensitive value "json" produce a response.
                // Any other version string skips both branches, and responseText stays empty.
                if (String.Equals(sVersion, "(not specified)"))
                {
                    responseText = ProcessGetLicensesXmlResponse(qlmContext, httpContext, QlmRequestTypes.GetLicenses, sqlWhereClause, maxRecsVal, timeStampVal, writeResponseToContext);
                }
                else if (String.Equals(sVersion, "json"))
                {
                    responseText = ProcessGetLicensesJsonResponse(qlmContext, httpContext, QlmRequestTypes.GetLicenses, sqlWhereClause, maxRecsVal, timeStampVal, writeResponseToContext);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including those thrown after provider.WriteError, is logged and
                // then answered with an error document whose format follows the version value.
                LogEvent(qlmContext, QlmOpType.GetLicenses4, (int)QlmOpErrors.GlEx4, QlmEventType.Error, EventProvider, String.Empty, GetBriefestSimplestExceptionMessage(ex));

                string resultText;
                // Here any version other than the sentinel gets a JSON error, even a value that
                // would not have produced a JSON response.
                if (String.Equals(sVersion, "(not specified)"))
                {
                    httpContext.Response.ContentType = StringTable.GetResourceString(111953);
                    // Both builders receive the shortest exception message and -1 as the code.
                    resultText = QlmServerHelper.QlmResponseBuilder.BuildXmlErrorResponse(GetBriefestSimplestExceptionMessage(ex), -1);
                }
                else
                {
                    httpContext.Response.ContentType = StringTable.GetResourceString(111932);
                    resultText = QlmServerHelper.QlmResponseBuilder.BuildJsonErrorResponse(GetBriefestSimplestExceptionMessage(ex), -1);
                }
                if (httpContext != null)
                {
                    // The error text is written and flushed on the current context, and it is also
                    // returned so the caller gets the same text.
                    HttpContextWrite(httpContext, resultText);
                    HttpContextFlush(httpContext);
                }
                responseText = resultText;
            }
            finally
            {
                LogEvent(qlmContext, QlmOpType.GetLicenses4, (int)QlmOpErrors.GlExit4, QlmEventType.Information, EventProvider, String.Empty, "Exit");
            }
            // The finally block has logged the exit by the time this value is returned.
            return responseText;
        }
        #endregion  ----------http only methods----------

    }
}
