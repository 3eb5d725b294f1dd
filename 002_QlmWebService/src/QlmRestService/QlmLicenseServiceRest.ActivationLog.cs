/*
 * Serves the activation log over HTTP, updates customer records and fills license-info objects,
 * with helpers that turn DataTables into JSON. GetActivationLogHttp checks that the endpoint is
 * enabled, parses the URL and resolves an e-commerce provider. It then authenticates the caller,
 * optionally checks an HMAC signature, requires a filter and hands off to the XML or JSON
 * processor according to the "format" query value. UpdateUserEx and UpdateUserEx3 only repackage
 * their arguments and funnel into UpdateUserEx4. UpdateUserEx4 validates the request and checks
 * the old and new email against existing customers. It then builds and runs an UPDATE on Customers
 * and fires post-update hooks. Every public entry point logs start and failure through LogEvent
 * and reports errors in its response text rather than throwing to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QlmLicenseLib.Cancellations;
using QlmLicenseLib.ECommerce;
using QlmLicenseLib.MarketingStats;
using QlmLicenseLib.MyBusiness;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using Brilanor;
using Newtonsoft.Json;
using QlmWebService;
using QlmWebService.Model.SOAP;
using QlmWebService.Utilities;
using QRCoder;
using Features;



namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        #region private methods
        /// <summary>
        /// Builds a JSON array with one object per row of dt, holding only the columns named in the
        /// sharedFields setting plus an EnabledFeatures entry. It returns "" when dt is null or has
        /// no rows. There is no try/catch here, so exceptions from ToTable or feature lookup reach
        /// the caller.
        /// </summary>
        private static string BuildLicenseListJson(QlmContext qlmContext, DataTable dt)
        {
            string[] fieldNames = null;
            DataTable sharedTable;
            JsonSerializerSettings serializerSettings;
            List<Dictionary<string, object>> resultList;
            LogEvent(qlmContext, "QlmRestApi", 5005, QlmEventType.Information, "GetDataSetJson", string.Empty, "recordCount: " + (dt == null ? 0 : dt.Rows.Count));
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }
            // The distinct projection built from this view is used only for its column set; its
            // rows are never read, so duplicates it removes do not reduce the output.
            DataView dv = dt.AsDataView();
            // Every name in sharedFields must be a column of dt, otherwise ToTable throws.
            fieldNames = new string[QlmWebService.Properties.Settings.Default.sharedFields.Count];
            QlmWebService.Properties.Settings.Default.sharedFields.CopyTo(fieldNames, 0);
            sharedTable = dv.ToTable(true, fieldNames);
            serializerSettings = new JsonSerializerSettings();
            serializerSettings.MaxDepth = 2147483644;
            resultList = new List<Dictionary<string, object>>();
            // Iterates the original rows rather than the distinct table, so every row of dt yields
            // one object even when shared-field values repeat.
            foreach (DataRow row in dt.Rows)
            {
                var transaction = new Dictionary<string, object>();
                foreach (DataColumn col in sharedTable.Columns)
                {
                    transaction[col.ColumnName] = row[col.ColumnName];
                }
                transaction["EnabledFeatures"] = row[QlmPublicConstantsWeb.COL_FeaturesJson];
                string enabledFeatures = string.Empty;
                var results = QlmDbUtils.GetEnabledFeatures(qlmContext, row, QlmPublicConstantsWeb.COL_FeaturesJson, QlmPublicConstantsWeb.COL_FEATURES, QlmPublicConstantsWeb.COL_ProductID, ref enabledFeatures);
                // The entry ends up holding what GetEnabledFeatures computes from the row's
                // features JSON, features and product ID columns, replacing the raw column value
                // set just above.
                transaction["EnabledFeatures"] = results;
                resultList.Add(transaction);
            }
            return JsonConvert.SerializeObject(resultList, serializerSettings);
        }


        /// <summary>
        /// Serializes a whole DataTable with indented formatting, which Json.NET renders as an
        /// array of row objects keyed by column name. Null, empty or failing input all yield "",
        /// and a failure is logged with its message.
        /// </summary>
        private static string SerializeDataTable(QlmContext qlmContext, DataTable dt)
        {

            LogEvent(qlmContext, "QlmRestApi", 10075, QlmEventType.Information, "GetDataSetJson2", string.Empty, "recordCount: " + (dt == null ? 0 : dt.Rows.Count));
            try
            {
                if (dt == null || dt.Rows.Count == 0)
                {
                    return "";
                }
                return JsonConvert.SerializeObject(dt, Newtonsoft.Json.Formatting.Indented);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmRestApi", 10080, QlmEventType.Error, "GetDataSetJson2", string.Empty, ex.Message);
            }
            return "";
        }
        #endregion private methods


        /// <summary>
        /// Handles the HTTP activation-log request end to end and returns the response text. Every
        /// failure, including the deliberate throws below, lands in the catch. There it is logged,
        /// added as an "Error" header and written to the response as a JSON error with code -1. The
        /// finally block logs "Completed" on every path, including the early return from the catch.
        /// </summary>
        public static string GetActivationLogHttp(QlmContext qlmContext)
        {
            var context = qlmContext.HttpContext;
            var response = string.Empty;

            try
            {
                LogEvent(qlmContext, "QlmRestApi", 9475, QlmEventType.Information, "GetActivationLogHttp", string.Empty, "");
                LogContextData(qlmContext);
                // PARAMETERS
                if (!GetServerProperty(qlmContext, "getActivationLogHttpEnabled", true))
                {
                    // The setting defaults to true, so the endpoint is open unless a server
                    // property turns it off.
                    throw new Exception("getActivationLogHttp not enabled on the web server.");
                }

                string urlData = string.Empty;
                string errorMsg;

                // Format
                string format = GetServerProperty(qlmContext, "dateFormat", QlmWebService.Properties.Settings.Default.dateFormat);

                // ParseUrl fills urlData and returns the query parameters; the dateFormat setting
                // is passed so dates in the URL are read with the server's configured format.
                Hashtable urlParameters = QlmServerUtils.QlmProvider.ParseUrl(context, format, ref urlData);
                var providerName = urlParameters.ContainsKey("endPoint") ? Convert.ToString(urlParameters["endPoint"]) : string.Empty;
                if (string.IsNullOrEmpty(providerName))
                {
                    // With no endPoint parameter the request falls back to the server's default
                    // commerce provider.
                    providerName = GetDefaultCommerceProvider(qlmContext);
                }
                var provider = new QlmServerUtils.QlmProviderCreator();
                var ecommerce = provider.GetECommerceProvider(qlmContext, context, providerName, QlmWebService.Global.RefreshExtensions);
                ecommerce.HttpApiVersion = GetHttpApiVersion(qlmContext);

                // AuthenticateUser writes its message into response; on failure the provider
                // writes the error and the throw then routes through the catch, which writes a
                // second JSON error.
                if (!ecommerce.AuthenticateUser(ref response))
                {
                    ecommerce.WriteError(response, (int)QlmLicenseLib.EServerErrorCode.Unexpected);
                    LogEvent(qlmContext, "QlmRestApi", 9485, QlmEventType.Error, "GetActivationLogHttp", string.Empty, response);
                    throw new Exception(response);
                }

                // Security conditional:
                if (QlmWebService.Properties.Settings.Default.getActivationLogHttpRequiresStrictAuthentication || IsMethodListed(qlmContext, "GetActivationLogHttp"))
                {
                    if (!ValidateHmacRequest(qlmContext, ecommerce, out errorMsg))
                    {
                        ecommerce.WriteError(errorMsg, (int)QlmLicenseLib.EServerErrorCode.Unexpected);
                        LogEvent(qlmContext, "QlmRestApi", 9489, QlmEventType.Error, "GetActivationLogHttp", string.Empty, errorMsg);
                        throw new Exception(errorMsg);
                    }
                }

                // FILTER
                var filter = RequestQueryString(context.Request, "filter");
                // A request without a filter is rejected with its own error code, so the log is
                // never returned unfiltered.
                if (string.IsNullOrEmpty(filter))
                {
                    response = "qlmSecurityFilterRequired";
                    ecommerce.WriteError(response, (int)QlmLicenseLib.EServerErrorCode.QlmSecurityFilterRequired);
                    LogEvent(qlmContext, "QlmRestApi", 9490, QlmEventType.Error, "GetActivationLogHttp", string.Empty, response);
                    throw new Exception(response);
                }

                var extendedData = RequestQueryString(context.Request, "extendedData");
                // Boolean.Parse accepts only "true" or "false" in any case; any other value throws
                // and becomes a JSON error through the catch.
                bool includeExtendedFields = (!string.IsNullOrEmpty(extendedData) && Boolean.Parse(extendedData));

                var dataFormat = RequestQueryString(context.Request, "format");
                if (string.IsNullOrEmpty(dataFormat))
                {
                    // With no format given the response is XML.
                    dataFormat = "application/xml";
                }
                // The filter text is passed through unchanged as the query condition.
                var sql = filter;


                // FORMAT        
                if (string.Compare(dataFormat, "application/xml", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // includeExtendedFields is passed as the writeResponseToContext argument. When
                    // it is true the processor writes the body to the HTTP response and this
                    // method returns "". When it is false the body is only returned.
                    response = ProcessGetActivationLogXmlResponse(qlmContext, context, sql, includeExtendedFields);
                }
                else if (string.Compare(dataFormat, "application/json", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // A format matching neither type leaves response holding whatever
                    // AuthenticateUser put there, and that is what gets returned.
                    response = ProcessGetActivationLogJsonResponse(qlmContext, context, sql, includeExtendedFields);
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmRestApi", 9505, QlmEventType.Error, "GetActivationLogHttp", string.Empty, ex.Message);
                if (context != null)
                {
                    HttpContextAddHeader(context, "Error", ex.Message); // a text Kestrel refuses as a header (line breaks) is left out
                }
                response = QlmResponseBuilder.BuildJsonErrorResponse(ex.Message, -1);
                if (context != null)
                {
                    HttpContextWrite(context, response);
                    HttpContextFlush(context);
                }
                return response;
            }
            finally
            {
                LogEvent(qlmContext, "QlmRestApi", 9510, QlmEventType.Information, "GetActivationLogHttp", string.Empty, "Completed");
            }
            return response;
        }


        /// <summary>
        /// Loads the activation log through GetDataSetEx and wraps the dataset text and record
        /// count in an XML envelope. The constant "ActivationLog" is encrypted with the admin key
        /// and passed as the first query argument alongside the caller's filter.
        /// </summary>
        private static string ProcessGetActivationLogXmlResponse(QlmContext qlmContext, HttpContext context, string filter, bool writeResponseToContext)
        {
            context.Response.ContentType = "application/xml";
            string userData = "ActivationLog";
            string encryptedFilter = QlmApp.EncryptData(userData, GetAdminEncryptionKey());
            string ds = string.Empty;
            int recordCount;
            string errorMessage;
            recordCount = GetDataSetEx(qlmContext, encryptedFilter, filter, -1, string.Empty, string.Empty, ref ds, out errorMessage);
            // Failure is detected by an "<error>" tag inside the returned message, not by the
            // record count; the throw reaches GetActivationLogHttp's catch.
            if (errorMessage.Contains("<error>"))
                throw new Exception(errorMessage);
            var metadata = QlmResponseBuilder.CreateMetadata(recordCount, -1, 0L);
            var xml = QlmResponseBuilder.BuildXmlResponse(metadata, ds);
            // When writing to the context, buffering is switched off after the write and "" is
            // returned, so the caller does not send the body twice.
            if (writeResponseToContext)
            {
                HttpContextWrite(context, xml);
                HttpContextBuffer(context, false);
                return string.Empty;
            }
            return xml;
        }
        /// <summary>
        /// Runs the filter against the qryActivationLog query and returns a JSON envelope of
        /// metadata plus one object per row. With no dataset, no table or no rows it produces the
        /// empty JSON response with code -1 instead.
        /// </summary>
        private static string ProcessGetActivationLogJsonResponse(QlmContext qlmContext, HttpContext context, string filter, bool writeResponseToContext)
        {
            context.Response.ContentType = "application/json";

            var ds = GetFilteredDataSet(qlmContext, "qryActivationLog", filter, -1, string.Empty, string.Empty, null);

            // Each null or empty case is checked in turn so that no index or Rows access runs on a
            // missing table.
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0] == null || ds.Tables[0].Rows.Count == 0)
            {
                LogEvent(qlmContext, "QlmRestApi", 9500, QlmEventType.Information, "GetActivationLogHttp", string.Empty, "No records found.");
                var json = QlmResponseBuilder.BuildEmptyJsonResponse(-1);
                if (writeResponseToContext)
                {
                    HttpContextWrite(context, json);
                    HttpContextBuffer(context, false);
                    return string.Empty;
                }
                return json;
            }

            var dt = ds.Tables[0];
            var recordCount = dt.Rows.Count;
            LogEvent(qlmContext, "QlmRestApi", 5005, QlmEventType.Information, "GetActivationLogHttp", string.Empty, $"Found {recordCount} records");
            
            var metadata = QlmResponseBuilder.CreateMetadata(recordCount, -1, 0L);

            // Rows are copied into dictionaries keyed by column name so the response builder
            // serializes plain name/value pairs.
            var dtConverted = new List<Dictionary<string, object>>();
            foreach (DataRow row in dt.Rows)
            {
                var item = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    // DBNull values are turned into null before serialization.
                    item[col.ColumnName] = row[col] == DBNull.Value ? null : row[col];
                }
                dtConverted.Add(item);
            }
            var json2 = QlmResponseBuilder.BuildJsonResponse(metadata, dtConverted);

            // Write to response context
            if (writeResponseToContext)
            {
                HttpContextWrite(context, json2);
                HttpContextBuffer(context, false);
            }
            LogEvent(qlmContext, "QlmRestApi", 9495, QlmEventType.Information, "GetActivationLogHttp", string.Empty, $"Successfully wrote json to response.");
            // As with XML, the body is either written to the context, returning "", or returned to
            // the caller, never both.
            if (!writeResponseToContext)
            {
                return json2;
            }
            return string.Empty;
        }


        /// <summary>
        /// Keeps the older signature by passing privacyConsent false and organization ID -1, which
        /// UpdateUserEx4 treats as "detect the organization from the email domain".
        /// </summary>
        public static void UpdateUserEx(QlmContext qlmContext, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile,
            string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes,
            bool includeInMailList, string affiliateID, out string response)
        {
            UpdateUserEx3(qlmContext, ePreviousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, false, -1, out response);
        }
        public static void UpdateUserEx3(QlmContext qlmContext, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile,
            string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes,
            bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID, out string response)
        {
            // Arguments go to the QlmCustomerInfo constructor by position, and the order here
            // differs from this method's parameter list. It runs state, country, IP, zip, city,
            // then notes, affiliate ID, an empty string, mailing-list flag, consent and
            // organization. Any change must keep this order matched to the constructor.
            QlmCustomerInfo customerInfo = new QlmCustomerInfo(customerName, customerEmail,
            customerPhone, customerFax, customerMobile, customerCompany,
            customerAddress1, customerAddress2,
            customerState, customerCountry, customerIP, customerZip, customerCity,
            customerNotes,
            affiliateID, string.Empty, includeInMailList, privacyConsent, organizationID);
            UpdateUserEx4(qlmContext, ePreviousEmail, customerInfo, out response);
        }

        /// <summary>
        /// Updates the customer identified by the email recovered from ePreviousEmail, allowing the
        /// email itself to be changed. response is assigned only in the finally block. Every path,
        /// including the early returns and the catch, therefore closes the connection, ends the
        /// result element and sets response.
        /// </summary>
        public static void UpdateUserEx4(QlmContext qlmContext, string ePreviousEmail, IQlmCustomerInfo customerInfo, out string response)
        {
            DbConnection connection = null;
            string sql = string.Empty;
            IsResult result = new IsResult();
            try
            {
                result.WriteStartElement("ZenvoTor");
                LogEvent(qlmContext, "QlmRestApi", 9340, QlmEventType.Information, "UpdateUserEx4", string.Empty, string.Format("Updating user. Email={0}, FullName={1}, Company: {2}", customerInfo.Email, customerInfo.FullName, customerInfo.Company));
                string sCurrentEmail = string.Empty;
                string errorMsg = string.Empty;
                EServerErrorCode errCode;


                // Validate request with centralized method
                if (!ValidateRequest(qlmContext, ePreviousEmail, GetCommunicationEncryptionKey(), "UpdateUserEx4", ref sCurrentEmail, ref errorMsg, out errCode))
                {
                    result.WriteError(errorMsg, (int)errCode);
                    return;
                }


                connection = GetConnection(qlmContext);

                if (string.IsNullOrEmpty(customerInfo.Email))
                {
                    result.WriteError(
                        GetResource("Res_CustomerNoEmail"),
                        (int)EServerErrorCode.QlmCustomerexistsAlready);
                    return;
                }
                bool isRename = false;
                if (string.Compare(sCurrentEmail, customerInfo.Email, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    isRename = true;
                }

                CalneLio.CustomersDs.CustomersRow row = null;
                // Both lookups share row, so after a rename row reflects the lookup under the old
                // email.
                int nDbResult = FindUserByEmail(customerInfo.Email, ref row, result);
                int nDbResult2 = -1;
                // If sCurrentEmail is empty, nDbResult2 stays -1, so the rename checks below rest
                // on the new-email lookup alone.
                if (isRename && !string.IsNullOrEmpty(sCurrentEmail))
                {
                    nDbResult2 = FindUserByEmail(sCurrentEmail, ref row, result);
                }

                if (nDbResult == -1)
                {
                    result.WriteError(
                        GetResource("Res_CustomerCannotUpdateNoneUser"),
                        (int)EServerErrorCode.QlmCustomerexistsAlready);
                    return;
                }

                // -2 is the code treated as "customer does not exist". Without a rename the new
                // email must exist; with a rename the old one must.
                if ((!isRename && nDbResult == -2) || (isRename && nDbResult2 == -2))
                {
                    result.WriteError(
                     GetResource("Res_CustomerDoesNotExist"),
                                (int)EServerErrorCode.QlmCustomerexistsAlready);
                    return;
                }

                // A rename to an email that is already taken is refused. For example, renaming a@x
                // to b@x when b@x is found gives nDbResult other than -2, so the error is written
                // and nothing is updated.
                if (isRename && nDbResult != -2)
                {
                    result.WriteError(
                        string.Format(GetResource("Res_CustomerExistsAlready"), customerInfo.Email),
                                (int)EServerErrorCode.QlmCustomerexistsAlready);
                    return;
                }

                DbCommand comm = ZallaTra.ZallaTraFactory.CreateCommand(connection);
                ZallaTra.ZallaTraFactory.SqlSyntax syntax = ZallaTra.ZallaTraFactory.SqlSyntax.Sql;
                // The builder emits MS Access syntax only when the sqlSyntax property is
                // "msaccess"; any other value uses the standard SQL dialect.
                if (GetServerProperty(qlmContext, "sqlSyntax", QlmWebService.Properties.Settings.Default.sqlSyntax) == "msaccess")
                {
                    syntax = ZallaTra.ZallaTraFactory.SqlSyntax.MsAccess;
                }
                ZallaTra.WelteVik build = new ZallaTra.WelteVik(syntax);
                build.DoNotSet = "<NotSet>";
                build.AddEntry("Email", customerInfo.Email, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("FullName", customerInfo.FullName, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("Phone", customerInfo.Phone, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("Fax", customerInfo.Fax, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("Mobile", customerInfo.Mobile, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("Company", customerInfo.Company, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("Address1", customerInfo.Address1, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("Address2", customerInfo.Address2, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("City", customerInfo.City, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("State", customerInfo.State, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("Zip", customerInfo.Zip, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("Country", customerInfo.Country, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("IPAddress", customerInfo.IpAddress, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("Notes", customerInfo.Notes, ZallaTra.WelteVik.SqlType.SqlNVarChar, false, 255);
                // The mailing-list flag is written as "1" or "0" for the bit column.
                build.AddEntry("IncludeInMailList", Convert.ToInt32(customerInfo.IncludeInMailList).ToString(), ZallaTra.WelteVik.SqlType.SqlBit, false);
                build.AddEntry("CreatedByAffiliate", customerInfo.CreatedByAffiliate, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                // PrivacyConsentLastUpdate equal to DateTime.MaxValue leaves both consent columns
                // untouched. MinValue stamps the current UTC time. Any other date is stored as
                // given.
                if (customerInfo.PrivacyConsentLastUpdate != DateTime.MaxValue)
                {
                    build.AddEntry("PrivacyConsent", Convert.ToInt32(customerInfo.PrivacyConsent).ToString(), ZallaTra.WelteVik.SqlType.SqlBit, false);
                    if (customerInfo.PrivacyConsentLastUpdate == DateTime.MinValue)
                    {
                        build.AddEntry("PrivacyConsentLastUpdate", FormatSqlDateTime(qlmContext, DateTime.UtcNow), ZallaTra.WelteVik.SqlType.SqlDate, false);
                    }
                    else
                    {
                        build.AddEntry("PrivacyConsentLastUpdate", FormatSqlDateTime(qlmContext, customerInfo.PrivacyConsentLastUpdate), ZallaTra.WelteVik.SqlType.SqlDate, false);
                    }
                }

                // Organization ID -1 means auto-detect from the email's domain, and the column is
                // written only if a match is found. -3 stores NULL, and any other value is stored
                // as is.
                if (customerInfo.OrganizationInfo.OrganizationID == -1)
                {
                    // auto detect
                    QlmOrganization organization = MatchOrganizationByDomain(string.Empty, customerInfo.Email, true, false);
                    if (organization != null)
                    {
                        customerInfo.OrganizationInfo.OrganizationID = organization.OrganizationID;
                        build.AddEntry("OrganizationID", customerInfo.OrganizationInfo.OrganizationID.ToString(), ZallaTra.WelteVik.SqlType.SqlInt, true);
                    }
                }
                else if (customerInfo.OrganizationInfo.OrganizationID == -3)
                {
                    // not set
                    build.AddEntry("OrganizationID", "NULL", ZallaTra.WelteVik.SqlType.SqlNull, true);
                }
                else
                {
                    build.AddEntry("OrganizationID", customerInfo.OrganizationInfo.OrganizationID.ToString(), ZallaTra.WelteVik.SqlType.SqlInt, true);
                }
                // The row is selected by the current email, so a rename updates that row and sets
                // its Email column to the new address.
                build.AddWhereEntry("Email", sCurrentEmail, string.Empty, ZallaTra.WelteVik.SqlType.SqlNVarChar, false, "=");
                build.AddEntry("ModifiedDate", FormatSqlDateTime(qlmContext, DateTime.UtcNow), ZallaTra.WelteVik.SqlType.SqlDate, false);

                build.AddEntry("LoginName", customerInfo.LoginName, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("UserData1", customerInfo.UserData1, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("ExternalID", customerInfo.ExternalID, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
                build.AddEntry("EmailDistributionList", customerInfo.EmailDistributionList, ZallaTra.WelteVik.SqlType.SqlNVarChar, false);


                sql = build.GetUpdateSql("Customers");
                comm.CommandText = sql;
                ReportInfo("About to insert user:" + comm.CommandText);
                int rows = comm.ExecuteNonQuery();
                ReportInfo("inserted user");
                result.WriteResult(string.Format(GetResource("Res_CustomerUpdated"), customerInfo.Email));
                // The refresh and the customer_modified hooks run only when the update touched at
                // least one row. The success message above is written even when no row matched.
                if (rows > 0)
                {
                    RefreshCustomersLastUpdate(qlmContext);
                    PostCustomerOperationHooks(qlmContext, customerInfo, ECustomerEvent.customer_modified, "customer_modified", result);
                }

                // Log privacy consent
                QlmAuditTrailMgr.LogPrivacyConsent(qlmContext, customerInfo.Email, customerInfo.PrivacyConsent, GetServerProperty(qlmContext, "loggingLevel", (int)QlmAuditTrailType.AuditStandard), GetCallingUser(qlmContext));
            }
            catch (Exception ex)
            {
                // The error text embeds the SQL built so far, or "" if the failure came before the
                // statement was built.
                string outErr = string.Format(GetResource("Res_ErrorUpdatingCustomer"), sql);
                result.WriteError(ex, outErr);
                LogEvent(qlmContext, "QlmRestApi", 210, QlmEventType.Error, "UpdateUserEx4", string.Empty, outErr + ex.Message);
            }
            finally
            {

                if (connection != null)
                {
                    connection.Close();
                }

                result.WriteFullEndElement();
                response = result.GetResult();
            }

        }

        /// <summary>
        /// Copies the arguments one to one into a new LicenseInfo. subscriptionID fills both
        /// ReceiptID and SubscriptionID, and the maintenance renewal date is set only when a value
        /// is supplied. An exception from any setter is logged, and the partly filled object is
        /// still returned.
        /// </summary>
        private static ILicenseInfo InitLicenseInfo(QlmContext qlmContext, ELicenseEvent licenseEvent, string activationKey, int subscriptionDuration, DateTime subscriptionExpiryDate, Nullable<DateTime> maintenanceRenewalDate, string features, ELicenseModel licenseModel, int majorVersion, int minorVersion, string orderID, int productID, string subscriptionID, string affiliateID, int numLicenses, int floatingSeats, string userData, string productName, string computerID, string computerKey, string computerName, int availableLicenses, int activationCount, string productProperties, string fullName, string email, string company)
        {
            LicenseInfo licenseInfo = new LicenseInfo();
            try
            {
                licenseInfo.LicenseEvent = licenseEvent;
                licenseInfo.ActivationKey = activationKey;
                licenseInfo.Duration = subscriptionDuration;
                licenseInfo.ExpiryDate = subscriptionExpiryDate;
                if (maintenanceRenewalDate.HasValue == true)
                {
                    licenseInfo.MaintenanceRenewalDate = maintenanceRenewalDate.Value;
                }
                licenseInfo.Features = features;
                licenseInfo.LicenseModel = licenseModel;
                licenseInfo.MajorVersion = majorVersion;
                licenseInfo.MinorVersion = minorVersion;
                licenseInfo.OrderID = orderID;
                licenseInfo.ProductID = productID;
                licenseInfo.ReceiptID = subscriptionID;
                licenseInfo.SubscriptionID = subscriptionID;
                licenseInfo.AffiliateID = affiliateID;
                licenseInfo.NumLicenses = numLicenses;
                licenseInfo.FloatingSeats = floatingSeats;
                licenseInfo.UserData = userData;
                licenseInfo.ProductName = productName;
                licenseInfo.ComputerID = computerID;
                licenseInfo.ComputerKey = computerKey;
                licenseInfo.ComputerName = computerName;
                licenseInfo.NumLicenses = numLicenses;
                licenseInfo.AvailableLicenses = availableLicenses;
                licenseInfo.ActivationCount = activationCount;
                licenseInfo.ProductProperties = productProperties;
                licenseInfo.Company = company;
                licenseInfo.Email = email;
                licenseInfo.FullName = fullName;
            }
            catch (Exception ex)
            {

                LogEvent(qlmContext, "QlmRestApi", 9795, QlmEventType.Error, "InitLicenseInfo", string.Empty, ex.Message);
            }
            return licenseInfo;
        }
    }
}
