/*
 * Handles REST request authorization and three data endpoints: license lists in XML or JSON,
 * analytics install records, and activation key lookup. AuthorizeRequest inspects request headers
 * to decide whether a request may proceed and whether strict authentication can be skipped, and
 * hands torberel-style user agents to ProcessTorbeRelRequest for signature and provider-license
 * checks. The two HTTP endpoints follow the same sequence: check a server feature property, parse
 * URL parameters, create the e-commerce provider, require a password, authenticate, run HMAC
 * validation when the method is listed, build a filter, query the data, then write the result to
 * the HttpContext. Failures inside the endpoints are thrown as exceptions, so the catch block logs
 * them and writes a fallback response. The list helpers either write their output to the context
 * or return it as a string, depending on their flag.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using System.ServiceModel;
using QlmLicenseLib;
using IsUtils;
using QlmWebService;
using QlmServerHelper;
using QlmServerUtils;
using Brilanor;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using System.Text.Json;

namespace QlmRestService
{
	public partial class QlmLicenseServiceRest
	{
        /// <summary>
        /// Decides from the request headers whether a request may proceed, returning true for three
        /// cases: a missing HttpContext, a request carrying CF-Connecting-IP (which also sets
        /// skipStrictAuthentication), and any other ordinary request. For the torberel or
        /// HS-HTML-Crawler user agents, the result comes from ProcessTorbeRelRequest instead. Any
        /// exception returns false, with errorMessage holding the formatted exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        static private bool AuthorizeRequest(QlmContext qlmContext, out bool skipStrictAuthentication, out string errorMessage)
		{
			// Both out values are assigned before the try block so they are defined on every exit
			// path, including the early return and the catch; skipStrictAuthentication stays false
			// except in the Cloudflare branch.
			bool bSuccess = false;
			errorMessage = string.Empty;
			skipStrictAuthentication = false;

			try
			{
                var restContext = qlmContext?.HttpContext;                

                // Validate restContext is not null
                if (restContext == null)
                {
                    // With no HttpContext there are no headers to inspect, so the request is
                    // logged and allowed, with skipStrictAuthentication left false.
                    LogEvent(qlmContext, "QlmRestApi", 1170, QlmEventType.Information, ComServerMethod.AuthorizeRequest, string.Empty, "HttpContext is null");
                    return true;
                }

                // The source address is taken from CF-Connecting-IP first, then X-Forwarded-For,
                // then a Remote_Addr header, and the first non-empty value wins. An absent header
                // converts to a null or empty string, which IsNullOrEmpty treats the same way.
                string sourceIpAddress = restContext.Request.Headers["CF-Connecting-IP"];

                if (string.IsNullOrEmpty(sourceIpAddress))
                    sourceIpAddress = restContext.Request.Headers["X-Forwarded-For"];

                if (string.IsNullOrEmpty(sourceIpAddress))
                    sourceIpAddress = restContext.Request.Headers["Remote_Addr"];

                // Builds one "Key: Value" line per header, starting with a newline so the block
                // begins below the log message text; a multi-valued header prints as its
                // StringValues text, with the values comma-joined.
                string headers = Environment.NewLine + string.Join(Environment.NewLine, restContext.Request.Headers.Select(h => $"{h.Key}: {h.Value}"));
    
				// The information entry is written only when one of the three address headers
				// produced a value; the fallback branch below still logs the headers at debug
				// level.
				if (!string.IsNullOrEmpty(sourceIpAddress))
					LogEvent(qlmContext, "QlmRestApi", 11265, QlmEventType.Information, ComServerMethod.AuthorizeRequest, string.Empty, $"Authorizing request from sourceIpAddress: [{sourceIpAddress}] {Environment.NewLine} headers: {headers}");

                // "torberel" is matched ignoring case, while "HS-HTML-Crawler" uses the default
                // ordinal, case-sensitive Contains. This branch is tested before the Cloudflare
                // one, so a matching user agent that also carries CF-Connecting-IP still goes
                // through signature validation and never sets the skip flag.
                if (restContext.Request.Headers.ContainsKey("User-Agent") &&
                   (restContext.Request.Headers["User-Agent"].ToString().Contains("torberel", StringComparison.OrdinalIgnoreCase) ||
                   restContext.Request.Headers["User-Agent"].ToString().Contains("HS-HTML-Crawler")))
                {
                    // Handle TorbeRel user-agent specifically
                    bSuccess = ProcessTorbeRelRequest(qlmContext, restContext, out errorMessage);
                }
                else if (restContext.Request.Headers.ContainsKey("CF-Connecting-IP"))
                {                    
                    // ⚠️ IMPORTANT: Cloudflare is the primary reason SkipStrictAuthorizationCheck exists
                    // Cloudflare forwards webhooks with different headers compared to direct API calls
                    // but they need the same credential-based authentication as standard API requests
                    LogEvent(qlmContext, "QlmRestApi", 11266, QlmEventType.Debug, ComServerMethod.AuthorizeRequest, string.Empty, "Cloudflare-originated request detected - enabling credential-based authentication bypass");
                    // This is the only place that sets skipStrictAuthentication to true.
                    skipStrictAuthentication = true;
                    bSuccess = true;
                }
                else
                {
					// Any request that is neither a torberel-style agent nor Cloudflare-forwarded
					// is allowed, with its address and headers logged at debug level.
					LogEvent(qlmContext, "QlmRestApi", 11267, QlmEventType.Debug, ComServerMethod.AuthorizeRequest, string.Empty, $"sourceIpAddress: [{sourceIpAddress}] {Environment.NewLine} headers: {headers}");
                    bSuccess = true;
                }
 			}
			catch (System.Exception ex)
			{
				// Failure is reported through both the return value and errorMessage, using the
				// full formatted exception.
				errorMessage = string.Format("Error: {0}", LOG.FormatException(ex));
                LogEvent(qlmContext, "QlmRestApi", 11268, QlmEventType.Error, ComServerMethod.AuthorizeRequest, string.Empty, errorMessage);
                bSuccess = false;
			}

			return bSuccess;
		}
        
        /// <summary>
        /// Returns true only when all three checks succeed: the "torberel" provider can be created
        /// as Brilanor.TorbeRel, its hash check accepts the request, and ValidateProviderLicense
        /// accepts the provider. Each failure sets errorMessage and returns false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        private static bool ProcessTorbeRelRequest(QlmContext qlmContext, HttpContext httpContext, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                // Validate the torberel signature
                StringBuilder sb = new StringBuilder();

                // The "as" cast yields null when the provider resolved for "torberel" is not a
                // Brilanor.TorbeRel, and the null check that follows handles that case.
                QlmProviderCreator ecommerceUtils = new QlmProviderCreator();
                Brilanor.TorbeRel torbeRelProvider = ecommerceUtils.GetECommerceProvider(qlmContext, httpContext, "torberel", QlmWebService.Global.RefreshExtensions) as Brilanor.TorbeRel;
                if (torbeRelProvider == null)
                {
                    errorMessage = "Failed to create TorbeRel provider instance";
                    LogEvent(qlmContext, "QlmRestApi", 10, QlmEventType.Error, "ProcessTorbeRelRequest", string.Empty, errorMessage);
                    return false;
                }

                // ValidateHash appends its details to sb, and those details are added to the error
                // message when validation fails.
                bool isValid = torbeRelProvider.ValidateHash(httpContext, ref sb);

                if (!isValid)
                {
                    errorMessage = $"TorbeRel signature validation failed. {sb}";
                    LogEvent(qlmContext, "QlmRestApi", 11, QlmEventType.Error, "ProcessTorbeRelRequest", string.Empty, errorMessage);
                    return false;
                }

                // Validate the provider license for TorbeRel
                if (!ValidateProviderLicense(qlmContext, torbeRelProvider, "torberel", out errorMessage))
                {
                    return false;
                }
                // Bypass strict credential validation for TorbeRel's dynamic requests
               return true;

            }
            catch (Exception ex)
            {
                // Only ex.Message is kept here, whereas AuthorizeRequest formats the whole
                // exception through LOG.FormatException.
                errorMessage = "Exception in ProcessTorbeRelRequest: " + ex.Message;
                LogEvent(qlmContext, "QlmRestApi", 13, QlmEventType.Error, "ProcessTorbeRelRequest", string.Empty, errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Sets the XML content type, then passes the table name to GetDataSetEx encrypted with the
        /// admin key; GetDataSetEx fills results by ref and returns the row count. The rows are
        /// wrapped with metadata from QlmResponseBuilder. When writeResponseToContext is true the
        /// text is written to the context and an empty string is returned; otherwise the text
        /// itself is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        private static string ProcessGetLicensesXmlResponse(QlmContext qlmContext, HttpContext context, string table, string filter, int batchSize, long offset, bool writeResponseToContext)
        {
            context.Response.ContentType = "application/xml";

            string encryption = QlmServerUtils.QlmApp.EncryptData(table, GetAdminEncryptionKey());
            string results = string.Empty;
            int numRetrieved = GetDataSetEx(qlmContext, encryption, filter, batchSize, string.Empty, string.Empty, ref results, out string errorMessage);
            // GetDataSetEx reports failure as text containing "<error>". Throwing hands that text
            // to the caller's exception handling before any body is written.
            if (errorMessage.Contains("<error>"))
                throw new Exception(errorMessage);

            // Create response using helper class
            var metadata = QlmResponseBuilder.CreateMetadata(numRetrieved, batchSize, offset);
            string response = QlmResponseBuilder.BuildXmlResponse(metadata, results);

            if (writeResponseToContext)
            {
                HttpContextWrite(context, response);
                HttpContextBuffer(context, false);
                return string.Empty;
            }
            else
            {
                return response;
            }
        }

        /// <summary>
        /// Queries through GetFilteredDataSet using the plain table name and turns the first table
        /// into JSON text with BuildLicenseListJson. That text is parsed back into an object so
        /// BuildJsonResponse can embed it as structured data alongside the metadata. The
        /// write-or-return rule is the same as in the XML version.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        private static string ProcessGetLicensesJsonResponse(QlmContext qlmContext, HttpContext context, string table, string filter, int batchSize, long offset, bool writeResponseToContext)
        {
            context.Response.ContentType = "application/json";

            DataSet result = GetFilteredDataSet(qlmContext, table, filter, batchSize, string.Empty, string.Empty, null);

            // Initialize variables at the top
            DataTable dataTable;
            int numRetrieved;
            LicenseResponseMetadata metadata;
            string xmlString;
            object jsonData;
            string response;

            // Check if result is null or contains no data
            if (result == null || result.Tables.Count == 0 || result.Tables[0] == null || result.Tables[0].Rows.Count == 0)
            {
                // Return empty JSON response
                LogEvent(qlmContext, "QlmRestApi", 9500, QlmEventType.Information, "GetLicensesHttp", string.Empty, "No records found.");
                // This path covers a null dataset, no tables, a null first table, or zero rows;
                // the empty response is built from batchSize alone, and offset is not used.
                string emptyResponse = QlmResponseBuilder.BuildEmptyJsonResponse(batchSize);
                if (writeResponseToContext)
                {
                    HttpContextWrite(context, emptyResponse);
                    HttpContextBuffer(context, false);
                    return string.Empty;
                }
                else
                {
                    return emptyResponse;
                }
            }

            // Only the first table of the dataset is used; any further tables are ignored.
            dataTable = result.Tables[0];
            numRetrieved = dataTable.Rows.Count;
            metadata = QlmResponseBuilder.CreateMetadata(numRetrieved, batchSize, offset);
            xmlString = BuildLicenseListJson(qlmContext, dataTable);
            // Despite its name, xmlString holds JSON text here. Deserializing to object gives a
            // JsonElement, and text that is not valid JSON throws a JsonException to the caller.
            jsonData = JsonSerializer.Deserialize<object>(xmlString);
            response = QlmResponseBuilder.BuildJsonResponse(metadata, jsonData);

            if (writeResponseToContext)
            {                
                HttpContextWrite(context, response);
                HttpContextBuffer(context, false);
            }

            // The whole response body is logged under event 2545, and the success message is
            // logged even when the response was only returned and not written.
            LogEvent(qlmContext, "QlmRestApi", 2545, QlmEventType.Information, "GetLicensesHttp", string.Empty, response);
            LogEvent(qlmContext, "QlmRestApi", 9495, QlmEventType.Information, "GetLicensesHttp", string.Empty, "Successfully wrote json to response.");

            if (!writeResponseToContext)
                return response;

            return string.Empty;
        }

        /// <summary>
        /// Always answers through the HttpContext and returns nothing. A disabled feature, a
        /// missing password, failed authentication or HMAC, or bad numeric parameters all throw
        /// into the catch, which sends an empty JSON reply with X-Total-Count 0. qlmContext must be
        /// non-null, because its HttpContext is read before the try block.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public static void GetAnalyticsInstallsHttp(QlmContext qlmContext)
        {            
            var context = qlmContext.HttpContext;
            string errorMessage = string.Empty;
            string dataErrorMessage = string.Empty;
            ECommerceProvider eCommerceProvider = null;

            try
            {
                LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 10030, QlmEventType.Information, nameof(GetAnalyticsInstallsHttp), string.Empty, "Processing Analytics Installs request");

                LogContextData(qlmContext);

                // Validate the API allows analytics call
                if (!GetServerProperty(qlmContext, CFG.Server.AllowAnalyticsApi, nameof(QlmWebService.Properties.Settings.Default.allowAnalyticsApi), false))
                {
                    throw new Exception("AllowAnalyticsApi server property not enabled");
                }

                string strPostData = string.Empty;
                // The server's date format is passed to ParseUrl, which returns the URL parameters
                // as a Hashtable and fills strPostData by ref.
                string dateFormat = GetServerProperty(qlmContext, CFG.Server.DateFormat, QlmWebService.Properties.Settings.Default.dateFormat);

                // parse the url parameters
                Hashtable htURLParams = QlmServerUtils.QlmProvider.ParseUrl(context, dateFormat, ref strPostData);

                // Get the desired commerce provider, this is the reference to the commerce website being used
                string strProvider = string.Empty;
                // The provider named in the URL wins; when it is absent or empty, the server's
                // default commerce provider is used.
                if (htURLParams.ContainsKey(CFG.PostFormat.Provider))
                    strProvider = Convert.ToString(htURLParams[CFG.PostFormat.Provider]);

                if (string.IsNullOrEmpty(strProvider))
                    strProvider = GetDefaultCommerceProvider(qlmContext); 

                // Create an instance of the provider
                QlmProviderCreator ecommerceUtils = new QlmProviderCreator();
                eCommerceProvider = ecommerceUtils.GetECommerceProvider(qlmContext, context, strProvider, QlmWebService.Global.RefreshExtensions);
                eCommerceProvider.HttpApiVersion = GetHttpApiVersion(qlmContext);

                // An empty provider password makes the provider write an Unauthorized error. The
                // throw that follows moves control to the catch, which logs again and adds the
                // empty-result headers.
                if (string.IsNullOrEmpty(eCommerceProvider.Password))
                {
                    errorMessage = "AnalyticsInstalls feature key not enabled on APIUser";
                    eCommerceProvider.WriteError(errorMessage, (int)QlmHttpStatusCode.Unauthorized);
                    LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 10035, QlmEventType.Error, nameof(GetAnalyticsInstallsHttp), string.Empty, errorMessage);
                    throw new Exception(errorMessage);
                }

                // Authenticate the user context prior to executing data request operations
                if (!eCommerceProvider.AuthenticateUser(ref errorMessage))
                {
                    eCommerceProvider.WriteError(errorMessage, (int)QlmHttpStatusCode.Unauthorized);
                    LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 10040, QlmEventType.Error, nameof(GetAnalyticsInstallsHttp), string.Empty, errorMessage);
                    throw new Exception(errorMessage);
                }

                // Validate the request when the method is listed
                if (IsMethodListed(qlmContext, nameof(GetAnalyticsInstallsHttp)))
                {
                    if (!ValidateHmacRequest(qlmContext, eCommerceProvider, out errorMessage))
                    {
                        eCommerceProvider.WriteError(errorMessage, (int)QlmHttpStatusCode.Unauthorized);
                        LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 10095, QlmEventType.Error, nameof(GetAnalyticsInstallsHttp), string.Empty, errorMessage);
                        throw new Exception(errorMessage);
                    }
                }

                // The Table URL parameter is used as filter text, not as the table to query, and
                // the batch size is read from the Filter parameter. A non-numeric value makes
                // Convert.ToInt32 throw into the catch; -1 means no batch limit.
                string table = RequestQueryString(context.Request, CFG.UrlParam.Table);
                string filter = RequestQueryString(context.Request, CFG.UrlParam.Filter);
                int batchSize = -1;
                if (!string.IsNullOrEmpty(filter))
                {
                    batchSize = Convert.ToInt32(filter);
                }

                string strOffset = RequestQueryString(context.Request, CFG.UrlParam.Offset);
                long offset = 0;
                if (!string.IsNullOrEmpty(strOffset))
                {                    
                    // The offset is parsed as an int and then widened to long, so a value outside
                    // the int range throws rather than being accepted as a long.
                    offset = Convert.ToInt32(strOffset);
                }

                string strFormat = RequestQueryString(context.Request, CFG.UrlParam.Format);
                if (string.IsNullOrEmpty(strFormat))
                {
                    // When no format is given, JSON is used; this endpoint's default is the
                    // opposite of RetrieveActivationKeyHttp's.
                    strFormat = CFG.UrlParam.JSON;  // set default to JSON
                }

                // format the filter
                if (!string.IsNullOrEmpty(table))
                {
                    // For example, a Table parameter of abc becomes StrFilter=abc.
                    table = string.Format("StrFilter={0}", table);
                }

                // add the batch parameter to the filter string
                if (batchSize != -1)
                {
                    // Appends CFG.BusinessRules.And, a space, and then offset=batchSize. For
                    // example, offset 20 and batch 10 turn StrFilter=abc into StrFilter=abc
                    // followed by that And text and " 20=10".
                    table = string.Concat(table, string.Format("{0} {1}={2}", CFG.BusinessRules.And, offset.ToString(), batchSize));
                }

                // Always use AnalyticsInstalls table for this endpoint
                string databaseTable = CFG.SQL.SQL_TABLE_ANALYTICSINSTALLS;
                string xmlResponse = string.Empty;

                // The format is compared ignoring case. A value other than XML or JSON matches
                // neither branch, so nothing is written apart from the final log entry.
                if (string.Equals(strFormat, CFG.UrlParam.XML, StringComparison.OrdinalIgnoreCase))
                {
                    string encryption = QlmServerUtils.QlmApp.EncryptData(databaseTable, GetAdminEncryptionKey());
                    int numRetrieved = GetDataSetEx(qlmContext, encryption, table, batchSize, string.Empty, string.Empty, ref xmlResponse, out dataErrorMessage);

                    context.Response.ContentType = "application/xml";

                    // X-Total-Count is sent only when a batch size was given. It is offset plus
                    // rows when the batch came back full, otherwise 0; with offset 20 and batch
                    // 10, 10 rows give 30 and 7 rows give 0.
                    if (batchSize != -1)
                    {
                        long totalCount = 0;
                        if (numRetrieved == batchSize)
                            totalCount = offset + numRetrieved;

                        HttpContextAddHeader(context, "X-Total-Count", totalCount.ToString());
                    }

                    HttpContextWrite(context, xmlResponse);
                    HttpContextBuffer(context, false);
                }
                else if (string.Equals(strFormat, CFG.UrlParam.JSON, StringComparison.OrdinalIgnoreCase))
                {
                    DataSet result = GetFilteredDataSet(qlmContext, databaseTable, table, batchSize, string.Empty, string.Empty, null);

                    // If the query returns no dataset or no tables, the JSON branch writes nothing
                    // at all.
                    if (result != null && result.Tables.Count > 0)
                    {
                        DataTable dataTable = result.Tables[0];

                        if (dataTable != null && dataTable.Rows.Count > 0)
                        {
                            // SerializeDataTable produces the body here, not BuildLicenseListJson,
                            // and no metadata wrapper is added.
                            string response = SerializeDataTable(qlmContext, dataTable);
                            context.Response.ContentType = "application/json";

                            if (batchSize != -1)
                            {
                                long totalCount = 0;
                                if (dataTable.Rows.Count == batchSize)
                                    totalCount = offset + dataTable.Rows.Count;

                                HttpContextAddHeader(context, "X-Total-Count", totalCount.ToString());
                            }

                            // The logged size is the string's character count, passed through
                            // ConvertBytesToReadableFormat.
                            LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 10050, QlmEventType.Information, nameof(GetAnalyticsInstallsHttp), string.Empty, string.Format("Response size: {0}", IsMiscPT.ConvertBytesToReadableFormat(response.Length)));

                            HttpContextWrite(context, response);
                            HttpContextBuffer(context, false);

                            LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 10055, QlmEventType.Information, nameof(GetAnalyticsInstallsHttp), string.Empty, "Analytics Installs query processed successfully");
                        }
                        else  // just return response with no content
                        {
                            // No rows gives a zero-length JSON reply with X-Total-Count 0 and no
                            // body.
                            LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 10060, QlmEventType.Information, nameof(GetAnalyticsInstallsHttp), string.Empty, "No records found");

                            context.Response.ContentType = "application/json";
                            HttpContextAddHeader(context, "content-length", "0");
                            HttpContextAddHeader(context, "X-Total-Count", "0");
                            HttpContextFlush(context);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure ends in the same empty JSON reply as the no-records case, and only
                // the log holds the formatted exception.
                LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 10065, QlmEventType.Error, nameof(GetAnalyticsInstallsHttp), string.Empty, LOG.FormatException(ex));

                context.Response.ContentType = "application/json";
                HttpContextAddHeader(context, "content-length", "0");
                HttpContextAddHeader(context, "X-Total-Count", "0");
                HttpContextFlush(context);
            }
            finally
            {                
                // Runs on every path, after both success and error handling.
                LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 10070, QlmEventType.Information, nameof(GetAnalyticsInstallsHttp), string.Empty, "Finished processing Analytics Installs request");
            }
        }

        /// <summary>
        /// Retrieves an activation key from the server using the data specified in the HttpContext RESTful request. <br></br>
        /// This method is designed to operate solely within an HttpContext and not with COM/SOAP calls.
        /// </summary>
        /// <param name="qlmContext">The QLM context</param>
        /// <returns>Activation key is written to HttpResponse</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public static void RetrieveActivationKeyHttp(QlmContext qlmContext)
        {
            // qlmContext must be non-null, because its HttpContext is read before the try block.
            var context = qlmContext.HttpContext;
            string errorMessage = string.Empty;
            string dataErrorMessage = string.Empty;
            ECommerceProvider eCommerceProvider = null;
            // strFormat is declared before the try block so the catch can build its error body in
            // the caller's format; if the failure comes before the format is read, XML is used.
            string strFormat = CFG.UrlParam.XML;  // default to XML

            try
            {
                LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 9625, QlmEventType.Information, nameof(RetrieveActivationKeyHttp), string.Empty, "Processing RetrieveActivationKey request");

                LogContextData(qlmContext);

                // The format is read before any gate check, so even a disabled-feature error is
                // answered in the requested format.
                strFormat = RequestQueryString(context.Request, CFG.UrlParam.Format);
                if (string.IsNullOrEmpty(strFormat))
                {
                    strFormat = CFG.UrlParam.XML;  // set default to XML
                }

                // Validate the API Server object can be executed
                if (!GetServerProperty(qlmContext, CFG.Server.AllowRetrieveActivationKeyApi, false))
                {
                    throw new Exception("RetrieveActivationKey method or AllowRetrieveActivationKeyApi server property no enabled");
                }

                // Check the IP address rules to determine if this method is allowed to be executed
                if (!IsCallerAllowed(qlmContext, GetRemoteIpAddress(qlmContext), nameof(RetrieveActivationKeyHttp), CFG.Server.IpAddressesAllowedToGetActivationKey, CFG.Server.IpAddressesAllowedToGetActivationKeyExceptions, out string errorMessage2))
                {
                    throw new Exception(errorMessage2);
                }

                string strPostData = string.Empty;
                string dateFormat = GetServerProperty(qlmContext, CFG.Server.DateFormat, QlmWebService.Properties.Settings.Default.dateFormat);

                // parse the url  parameters
                Hashtable htURLParams =  QlmServerUtils.QlmProvider.ParseUrl(context, dateFormat, ref strPostData);

                // Get the desired commerce provider, this is the reference to the commerce website being used
                string strProvider = string.Empty;
                if (htURLParams.ContainsKey(CFG.PostFormat.Provider))
                    strProvider = Convert.ToString(htURLParams[CFG.PostFormat.Provider]);

                if (string.IsNullOrEmpty(strProvider))
                    strProvider = GetDefaultCommerceProvider(qlmContext);  

                // Create an instance of the provider
                QlmProviderCreator ecommerceUtils = new QlmProviderCreator();
                eCommerceProvider = ecommerceUtils.GetECommerceProvider(qlmContext, context, strProvider, QlmWebService.Global.RefreshExtensions);
                eCommerceProvider.HttpApiVersion = GetHttpApiVersion(qlmContext);

                // A User URL parameter overrides the provider's user after the provider is
                // created, and before the password and authentication checks.
                if (htURLParams.ContainsKey(CFG.PostFormat.User))
                    eCommerceProvider.User = Convert.ToString(htURLParams[CFG.PostFormat.User]);

                if (string.IsNullOrEmpty(eCommerceProvider.Password))
                {
                    errorMessage = "Password credential was not specified";
                    eCommerceProvider.WriteError(errorMessage, (int)QlmHttpStatusCode.Unauthorized);
                    LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 9630, QlmEventType.Error, nameof(RetrieveActivationKeyHttp), string.Empty, errorMessage);
                    throw new Exception(errorMessage);
                }

                // Authenticate the user context prior to executing data request operations
                if (!eCommerceProvider.AuthenticateUser(ref errorMessage))
                {
                    eCommerceProvider.WriteError(errorMessage, (int)QlmHttpStatusCode.Unauthorized);
                    LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 9635, QlmEventType.Error, nameof(RetrieveActivationKeyHttp), string.Empty, errorMessage);
                    throw new Exception(errorMessage);
                }

                // Validate the request when the method is listed
                if (IsMethodListed(qlmContext, nameof(RetrieveActivationKeyHttp)))
                {
                    if (!ValidateHmacRequest(qlmContext, eCommerceProvider, out errorMessage))
                    {
                        eCommerceProvider.WriteError(errorMessage, (int)QlmHttpStatusCode.Unauthorized);
                        LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 9640, QlmEventType.Error, nameof(RetrieveActivationKeyHttp), string.Empty, errorMessage);
                        throw new Exception(errorMessage);
                    }
                }

                string guid = RequestQueryString(context.Request, CFG.UrlParam.GUID);
                string licenseId = RequestQueryString(context.Request, CFG.UrlParam.LicenseID);

                // GUID and/or LicenseID are required to retrieve the activation key
                if (string.IsNullOrEmpty(guid) && string.IsNullOrEmpty(licenseId))
                {
                    string userMsg = "Required parameters are missing, GUID and/or LicenseID are required";
                    eCommerceProvider.WriteError(userMsg, (int)QlmHttpStatusCode.BadRequest);
                    LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 9670, QlmEventType.Error, nameof(RetrieveActivationKeyHttp), string.Empty, userMsg);
                    throw new Exception(userMsg);
                }

                // LicenseID must parse as a long before it is formatted into the filter; the
                // parsed value itself is discarded.
                if (!string.IsNullOrEmpty(licenseId) && !long.TryParse(licenseId, out _))
                {
                    string invalidMsg = "LicenseID must be numeric";
                    eCommerceProvider.WriteError(invalidMsg, (int)QlmHttpStatusCode.BadRequest);
                    throw new Exception(invalidMsg);
                }

                // Build WHERE filter from id and guid
                string qlmFilter = string.Empty;
                if (!string.IsNullOrEmpty(guid))
                {
                    // Single quotes in the GUID are doubled before formatting, as a SQL string
                    // literal requires; for example a'b becomes a''b.
                    qlmFilter = string.Concat(qlmFilter, string.Format(QlmSQL.QlmFilter.Guid, guid.Replace("'", "''")));
                }

                if (!string.IsNullOrEmpty(licenseId))
                {
                    // The OR separator is added only when both values are present, so the filter
                    // becomes the Where prefix, the GUID clause, OR, and then the Id clause,
                    // always in that order.
                    if (!string.IsNullOrEmpty(guid))
                        qlmFilter = string.Concat(qlmFilter, StringHelper.OR);

                    qlmFilter = string.Concat(qlmFilter, string.Format(QlmSQL.QlmFilter.Id, licenseId));
                }

                if (!string.IsNullOrEmpty(qlmFilter))
                {
                    qlmFilter = string.Concat(StringHelper.Where, qlmFilter);
                }

                // Activation keys are read from the licenses view, and a batch size of -1 applies
                // no row limit.
                string table = QlmSQL.Tables.LicensesView;  // default
                string xmlString = string.Empty;
                int batchSize = -1;

                if (string.Equals(strFormat, CFG.UrlParam.XML, StringComparison.OrdinalIgnoreCase))
                {
                    string encryption = QlmServerUtils.QlmApp.EncryptData(table, GetAdminEncryptionKey());
                    // The returned row count is not used here; only the "<error>" marker in
                    // dataErrorMessage stops the request.
                    GetDataSetEx(qlmContext, encryption, qlmFilter, batchSize, string.Empty, string.Empty, ref xmlString, out dataErrorMessage);
                    if (dataErrorMessage.Contains("<error>"))
                        throw new Exception(dataErrorMessage);

                    // IMPORTANT: Set response properties AFTER calling GetDataSetEx to ensure they're not overridden
                    context.Response.ContentType = "application/xml";
                    // X-Total-Count carries the character length of the XML text, not a row count;
                    // for example, a 1500-character body sends 1500. The headers are flushed
                    // before the body is written.
                    HttpContextAddHeader(context, "X-Total-Count", xmlString.Length.ToString());
                    HttpContextFlush(context);
                    HttpContextWrite(context, xmlString);
                }
                else if (string.Equals(strFormat, CFG.UrlParam.JSON, StringComparison.OrdinalIgnoreCase))
                {
                    // JSON format
                    DataSet result = GetFilteredDataSet(qlmContext, table, qlmFilter, batchSize, string.Empty, string.Empty, null);

                    if (result != null && result.Tables.Count > 0)
                    {
                        if (result.Tables[0] != null && result.Tables[0].Rows.Count > 0)
                        {
                            // The JSON from BuildLicenseListJson is written as it is, without the
                            // metadata wrapper that ProcessGetLicensesJsonResponse adds.
                            xmlString = BuildLicenseListJson(qlmContext, result.Tables[0]);

                            LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 2545, QlmEventType.Information, nameof(RetrieveActivationKeyHttp), string.Empty, xmlString);

                            context.Response.ContentType = "application/json";
                            HttpContextAddHeader(context, "X-Total-Count", xmlString.Length.ToString());
                            HttpContextFlush(context);
                            HttpContextWrite(context, xmlString);

                            LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 9650, QlmEventType.Information, nameof(RetrieveActivationKeyHttp), string.Empty, "Activation key written to response");
                        }
                        else
                        {
                            // When there are no rows, only the content type and X-Total-Count 0
                            // are sent, with no body.
                            LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 9655, QlmEventType.Information, nameof(RetrieveActivationKeyHttp), string.Empty, "No records found");

                            // Set empty response headers
                            context.Response.ContentType = "application/json";
                            HttpContextAddHeader(context, "X-Total-Count", "0");
                            HttpContextFlush(context);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error body is built by BuildErrorResponse in the format in effect when the
                // failure happened, and it contains the formatted exception.
                LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 9660, QlmEventType.Error, nameof(RetrieveActivationKeyHttp), string.Empty, LOG.FormatException(ex));
                HttpContextWrite(context, IsMiscPT.BuildErrorResponse("InternalServerError", LOG.FormatException(ex), strFormat));
                HttpContextFlush(context);
            }
            finally
            {
                // Logged on every path, whether the key was written, no records were found, or an
                // error occurred.
                LogEvent(qlmContext, nameof(QlmLicenseServiceRest), 9665, QlmEventType.Information, nameof(RetrieveActivationKeyHttp), string.Empty, "Finished retrieving the activation key");
            }
        }
    }
}
