/*
 * Implements server operations that each build an XML result document. Each opens a root element,
 * validates and decrypts an encrypted request argument, does its database work, writes result or
 * error entries, and closes the root in a finally block so the out string is produced on every
 * exit path. The two public lookup and update methods also check the web service licence before
 * touching the request. The download paths serialize DataSets with their schema through
 * DataSetToXml and refresh a server-info timestamp through _GetServerInfoEx2. Unexpected failures
 * are written with code 3000 and logged under a numeric event id.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Xml;

using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using QlmRestService;
using Brilanor;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {

        /// <summary>
        /// Clears the maintenance plan of each subscription matched by an admin-encrypted filter.
        /// The decrypted filter is spliced into a statement over subscriptions joined to products,
        /// customers and publishers. Every row that Fill returns is passed by Id to
        /// ClearMaintenancePlan. One result or error entry is written per row, so a filter matching
        /// three rows yields three entries. result is set in finally on every path.
        /// </summary>
        public static void CancelMaintenancePlanByFilter(QlmContext qlmContext, string eFilter, out string result)
        {
            // slot names this operation for ValidateRequest and for every logged event.
            string slot = "CancelMaintenancePlanByFilter";
            string filter = string.Empty;
            DataSet dsLicense = null;
            string query = string.Empty;
            DbConnection conn = null;
            DbCommand comm = null;
            DbDataAdapter da = null;

            // Collects the root element, results and errors; GetResult in finally turns it into
            // the out string.
            IsResult qlmResult = new IsResult();

            result = string.Empty;

            try
            {
                qlmResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // Check if web service is licensed

                string wsLicenseInfo = string.Empty;

                // The licence is checked before the request is decrypted, so an unlicensed service
                // reports only the licence message.
                if (QlmLicenseServiceRest.CheckLicense(qlmResult, out wsLicenseInfo) == false)
                {
                    qlmResult.WriteError(wsLicenseInfo);
                    return;
                }

                // End of checking if web service is licensed

                // Validate request

                string errMsg = string.Empty;

                // Decrypts eFilter with the admin key into filter; on failure, errMsg and errCode
                // carry the reason into the result.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), slot, ref filter, ref errMsg, out QlmLicenseLib.EServerErrorCode errCode) == false)
                {
                    qlmResult.WriteError(errMsg, (int)errCode);
                    return;
                }

                // conn is closed in finally, so an exception anywhere after this still releases
                // it.
                conn = QlmRestService.QlmLicenseServiceRest.GetConnection(qlmContext);

                // filter is inserted as-is into the WHERE clause, so it must be a valid condition
                // over the aliases vLicenses_Subscriptions, vLicenses_Products,
                // vLicenses_Customers and vLicenses_Publishers.
                query = "UPDATE (SELECT vLicenses_Subscriptions.* FROM qlm_subscriptions vLicenses_Subscriptions INNER JOIN qlm_products vLicenses_Products on  vLicenses_Products.Code = vLicenses_Subscriptions.ProductCode INNER JOIN qlm_customers vLicenses_Customers on  vLicenses_Customers.Code = vLicenses_Subscriptions.CustomerCode INNER JOIN qlm_publishers vLicenses_Publishers on  vLicenses_Publishers.Code = vLicenses_Customers.PublisherCode WHERE " + filter + ") SET LicenseManteinanceExpiryDate = NULL";

                comm = (DbCommand)ZallaTra.ZallaTraFactory.CreateCommand(conn);
                comm.CommandText = query;
                // The statement runs as the adapter's SelectCommand, so Fill both executes it and
                // loads any rows it returns into dsLicense.
                da = ZallaTra.ZallaTraFactory.CreateDataAdapter();
                da.SelectCommand = comm;

                dsLicense = new DataSet();

                try
                {
                    da.Fill(dsLicense);
                }
                catch (Exception ex)
                {
                    // 3000 -> unhandled error

                    string em1 = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_CancelSubscriptions_ExUpd2"), query, QlmLicenseLib.QlmUtility.ExceptionMsg(ex));
                    // The error is written and logged here and then rethrown, so the outer catch
                    // also writes and logs its own entry under event 280; a failure here leaves
                    // two error entries in the result.
                    qlmResult.WriteError(em1, 3000);
                    LogEvent(qlmContext, "QlmLicenseService", 270, QlmEventType.Error, slot, string.Empty, em1);

                    throw;
                }

                // Only the first table is read; if Fill produced no tables, nothing is cleared and
                // the result holds only the root element.
                if (dsLicense.Tables.Count > 0)
                {
                    string sId = string.Empty;

                    foreach (DataRow dr in dsLicense.Tables[0].Rows)
                    {
                        // Each row has its own try, so a failure on one Id is reported and the
                        // loop continues with the next row.
                        try
                        {
                            // sId is declared outside the loop so the catch below can name the Id
                            // in its message.
                            sId = Convert.ToString(dr["Id"]); ;

                            // A new adapter is created per row and pointed at this request's
                            // connection string instead of its default.
                            CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter obj = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                            obj.Connection.ConnectionString = qlmContext.ConnectionString;

                            // ClearMaintenancePlan returns the affected row count; only exactly 1
                            // counts as success, and any other count writes the failure message
                            // for that Id. DateTime.Now is local server time.
                            if (obj.ClearMaintenancePlan(DateTime.Now, sId) == 1)
                            {
                                qlmResult.WriteResult(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_CancelSubscriptions_ResOk"), sId));
                            }
                            else
                            {
                                qlmResult.WriteResult(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_CancelSubscriptions_ResFail"), sId));
                            }
                        }
                        catch (Exception ex)
                        {
                            // 3000 -> unhandled error

                            string em1 = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_CancelSubscriptions_Ex"), sId, QlmLicenseLib.QlmUtility.ExceptionMsg(ex));
                            qlmResult.WriteError(em1, 3000);
                            LogEvent(qlmContext, "QlmLicenseService", 275, QlmEventType.Error, slot, string.Empty, em1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // 3000 -> unhandled error

                string em1 = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_CancelSubscriptions_Ex3"), QlmLicenseLib.QlmUtility.ExceptionMsg(ex));
                qlmResult.WriteError(em1, 3000);
                LogEvent(qlmContext, "QlmLicenseService", 280, QlmEventType.Error, slot, string.Empty, em1);
                // Returning from the catch still runs finally, so the root is closed and result is
                // assigned.
                return;
            }
            finally
            {
                // Closing the root here means the early returns after a licence or validation
                // failure also yield a complete document.
                qlmResult.WriteFullEndElement();
                result = qlmResult.GetResult();

                if (conn != null)
                {
                    ZallaTra.ZallaTraFactory.CloseConnection(conn);
                }
            }
        }

        /// <summary>
        /// Looks up a license's subscription expiry date: by activation key when one is given,
        /// otherwise by computer key. Both arguments are decrypted with the communication key. The
        /// date is returned both as the out value and, formatted by FormatSqlDate, as a result
        /// entry in response.
        /// </summary>
        public static void GetSubscriptionExpiryDate(QlmContext qlmContext, string eActivationKey, string eComputerKey, out DateTime subscriptionExpiryDate, out string response)
        {
            string slot = "GetSubscriptionExpiryDate";
            string computerKey = string.Empty;
            string activationKey = string.Empty;

            // Stays DateTime.MinValue when no row matches, the column is null, or an error occurs.
            subscriptionExpiryDate = DateTime.MinValue;
            IsResult qlmResult = new IsResult();

            string errMsg = string.Empty;

            try
            {               
                qlmResult.WriteStartElement("QlmResult");

                // Check if web service is licensed

                string wsLicenseInfo = string.Empty;

                if (QlmLicenseServiceRest.CheckLicense(qlmResult, out wsLicenseInfo) == false)
                {
                    qlmResult.WriteError(wsLicenseInfo);
                    return;
                }

                // End of checking if web service is licensed

                // Validate request

                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eComputerKey, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), slot, ref computerKey, ref errMsg, out QlmLicenseLib.EServerErrorCode errCode) == false)
                {                    
                    qlmResult.WriteError(errMsg, (int)errCode);
                    return;
                }

                // The activation key is decrypted second, reusing errMsg and errCode from the
                // computer-key check.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), slot, ref activationKey, ref errMsg, out errCode) == false)
                {
                    qlmResult.WriteError(errMsg, (int)errCode);
                    return;
                }

                // Spaces and dashes are removed so grouped input matches stored keys; for example,
                // "AB12-CD34 EF56" becomes "AB12CD34EF56".
                computerKey = computerKey.Replace(" ", "").Replace("-", "");
                computerKey = computerKey.Trim();
                // The null-conditional calls let a null activation key reach the IsNullOrEmpty
                // check below.
                activationKey = activationKey?.Replace(" ", "").Replace("-", "");
                activationKey = activationKey?.Trim();

                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter obj = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                obj.Connection.ConnectionString = qlmContext.ConnectionString;
                CalneLio.LicenseKeysDs.LicenseKeysDataTable dt = null;

                // An activation key that is empty after cleaning, such as input made only of
                // dashes, also falls back to the computer key.
                if (string.IsNullOrEmpty(activationKey))
                {
                    dt = obj.GetSubscriptionExpiryDateByComputerKey(computerKey);
                }
                else
                {
                    dt = obj.GetSubscriptionExpiryDate(activationKey);
                }

                // When no row matches, no result entry is written, so response holds only the
                // empty root and the out date stays MinValue.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row is used when several rows match.
                    CalneLio.LicenseKeysDs.LicenseKeysRow dr = (CalneLio.LicenseKeysDs.LicenseKeysRow)dt.Rows[0];

                    if (dr.IsSubscriptionExpiryDateNull() == false)
                    {
                        subscriptionExpiryDate = dr.SubscriptionExpiryDate;

                        string dummyResult = QlmRestService.QlmLicenseServiceRest.FormatSqlDate(qlmContext, subscriptionExpiryDate);
                        qlmResult.WriteResult(dummyResult);
                    }
                    else
                    {
                        // A null expiry column is reported as the formatted MinValue, matching the
                        // out date, which also stays MinValue.
                        string dummyResult = QlmRestService.QlmLicenseServiceRest.FormatSqlDate(qlmContext, DateTime.MinValue);
                        qlmResult.WriteResult(dummyResult);
                    }
                }
            }
            catch (Exception ex)
            {
                // 3000 -> unhandled error

                string em1 = string.Format("GetSubscriptionExpiryDate error: '{0}' - '{1}' >>> {2}", activationKey, computerKey, QlmLicenseLib.QlmUtility.ExceptionMsg(ex));
                // The message carries the decrypted keys, which are still empty if the failure
                // came before decryption.
                qlmResult.WriteError(em1, 3000);
                LogEvent(qlmContext, "QlmLicenseService", 1805, QlmEventType.Error, slot, string.Empty, em1);

                return;
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                response = qlmResult.GetResult();
            }
        }
        
        #region Private methods

        #region ConvertDateColumnsToUtc

        /// <summary>
        /// Marks every DateTime column in each table as UTC so that WriteXml serializes those
        /// values in UTC. DateTimeMode can only be switched this way while a table has no rows, so
        /// the call must come before rows are loaded. Any exception is swallowed, leaving the
        /// remaining columns unchanged.
        /// </summary>
        private static void ConvertDateColumnsToUtc(DataSet ds)
        {
            try
            {
                foreach (DataTable dt in ds.Tables)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dc.DataType == typeof(DateTime))
                        {
                            dc.DateTimeMode = DataSetDateTime.Utc;
                        }
                    }
                }
                return;
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Serializes a DataSet with its inline schema, so a receiver can rebuild tables and column
        /// types from the text alone. Returns an empty string for null input or on error, and logs
        /// errors as event 2065.
        /// </summary>
        internal static string DataSetToXml(QlmContext qlmContext, DataSet ds)
        {
            try
            {
                if (ds != null)
                {
                    MemoryStream ms = new MemoryStream();
                    // UTF8Encoding(false) writes no byte-order mark, so the decoded string does
                    // not start with U+FEFF.
                    Encoding enc = new UTF8Encoding(false);
                    XmlTextWriter xtw = new XmlTextWriter(ms, enc);

                    ds.WriteXml(xtw, XmlWriteMode.WriteSchema);
                    xtw.Flush();

                    // Decodes the whole stream buffer; ms.Length is cast to int for the count.
                    return Encoding.UTF8.GetString(ms.ToArray(), 0, (int)ms.Length);
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 2065, QlmEventType.Error, "DataSet to xml conversion", string.Empty, QlmUtility.ExceptionMsg(ex));
            }
            return string.Empty;
        }

        /// <summary>
        /// Validates an admin-encrypted request and runs a statement that sets CID to newid() on
        /// the target that ApplyAuthenticationFilter returns. Any rows returned are loaded into a
        /// DataSet with UTC date columns, and that DataSet is handed back as schema-bearing XML in
        /// eDataSet, without encryption. Schema and fill errors are written to the result, but
        /// processing continues. Events 690 and 695 mark the start and end of the call.
        /// </summary>
        private static void ProcessServerInfoRequest(QlmContext qlmContext, string eRequest, ref System.DateTime lastProductUpdate, ref string eDataSet, out string result)
        {
            string request = string.Empty;
            // The ref and out values are cleared first, so an early return leaves them empty.
            eDataSet = string.Empty;
            result = string.Empty;
            string dsCSS = string.Empty;
            IsResult qlmResult = new IsResult();
            DataSet ds;
            string query = string.Empty;
            DbConnection conn = null;

            try
            {
                LogEvent(qlmContext, "QlmLicenseService", 690, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty, "_DownloadProductCSS");
                qlmResult.WriteStartElement("QlmResult");

                string errMsg = string.Empty;

                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eRequest, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "_DownloadProductCSS", ref request, ref errMsg, out QlmLicenseLib.EServerErrorCode errCode) == false)
                {
                    qlmResult.WriteError(errMsg, (int)errCode);
                    return;
                }

                conn = QlmRestService.QlmLicenseServiceRest.GetConnection(qlmContext);


                // The filter is applied to an empty string and its result is used directly as the
                // update target in the statement below.
                string filter = QlmRestService.QlmLicenseServiceRest.ApplyAuthenticationFilter(string.Empty);
                query = string.Format("update {0} set CID = newid()", filter);

                DbCommand comm = (DbCommand)ZallaTra.ZallaTraFactory.CreateCommand(conn);
                comm.CommandText = query;

                DbDataAdapter da = ZallaTra.ZallaTraFactory.CreateDataAdapter();
                da.SelectCommand = comm;

                ds = new DataSet();

                try
                {
                    // FillSchema creates the tables and columns without rows, which is when
                    // ConvertDateColumnsToUtc can still change DateTimeMode.
                    da.FillSchema(ds, SchemaType.Mapped);
                    ConvertDateColumnsToUtc(ds);
                }
                catch (Exception ex)
                {
                    // 3000 -> unhandled error
                    string errMsg1 = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_DownloadProductCSS_ExUpd"), query, QlmLicenseLib.QlmUtility.ExceptionMsg(ex));
                    LogEvent(qlmContext, "QlmLicenseService", 335, QlmEventType.Error, "QlmLicenseServiceRest", string.Empty, errMsg1);
                    qlmResult.WriteError(errMsg1, 3000);
                }

                // queryResult stays 0 when Fill throws, and that 0 is what the next log entry
                // records.
                int queryResult = 0;

                try
                {
                    // Fill returns the number of rows added to ds.
                    queryResult = da.Fill(ds);
                }
                catch (Exception ex)
                {
                    // 3000 -> unhandled error
                    string errMsg1 = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_DownloadProductCSS_ExUpd"), query, QlmLicenseLib.QlmUtility.ExceptionMsg(ex));
                    LogEvent(qlmContext, "QlmLicenseService", 335, QlmEventType.Error, "QlmLicenseServiceRest", string.Empty, errMsg1);
                    qlmResult.WriteError(errMsg1, 3000);
                }

                LogEvent(qlmContext, "QlmLicenseService", 1605, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty, "_DownloadProductCSS - result: " + queryResult);

                try
                {
                    // DataSetToXml catches its own errors and returns an empty string, so this
                    // catch mainly covers the logging call.
                    dsCSS = DataSetToXml(qlmContext, ds);
                    LogEvent(qlmContext, "QlmLicenseService", 1620, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty, "_DownloadProductCSS - sCSS= " + dsCSS);
                }
                catch (Exception ex1)
                {
                    LogEvent(qlmContext, "QlmLicenseService", 1615, QlmEventType.Error, "QlmLicenseServiceRest", string.Empty, "_DownloadProductCSS temp error: " + QlmUtility.ExceptionMsg(ex1));
                }

                eDataSet = dsCSS;
                string strVersion = string.Empty;
                string codeBehind = string.Empty;
                string serverMessages = string.Empty;
                string newWebServiceUrl = string.Empty;
                string appFile = string.Empty;
                string serverInfo = string.Empty;
                DateTime dtDateTime = DateTime.MinValue;

                // lastProductUpdate fills the product-update slot of _GetServerInfoEx2; the other
                // values it returns are discarded.
                QlmRestService.QlmLicenseServiceRest._GetServerInfoEx2(qlmContext, string.Empty, ref strVersion, ref codeBehind, ref lastProductUpdate, ref dtDateTime, ref serverMessages, ref newWebServiceUrl, ref appFile, ref serverInfo);
                qlmResult.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_DownloadProducts_ResOk"));
                return;
            }
            catch (Exception ex)
            {
                // 3000 -> unhandled error
                LogEvent(qlmContext, "QlmLicenseService", 340, QlmEventType.Error, "QlmLicenseServiceRest", string.Empty, QlmLicenseLib.QlmUtility.ExceptionMsg(ex));
                qlmResult.WriteError(ex, QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_DownloadProductCSS_ExGen"), 3000);
                return;
            }
            finally
            {
                // The connection is closed before the root element is finished and the result
                // string is taken.
                if (conn != null)
                {
                    ZallaTra.ZallaTraFactory.CloseConnection(conn);
                }
                qlmResult.WriteFullEndElement();
                result = qlmResult.ToString();
                LogEvent(qlmContext, "QlmLicenseService", 695, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty, "_DownloadProductCSS - end");
            }
        }

        /// <summary>
        /// Returns all affiliates as schema-bearing XML in eDataSet, encrypted with the admin key
        /// when the encryptArgs setting is on, and refreshes lastAffiliateUpdate through
        /// _GetServerInfoEx2. Unlike the methods above, it does not check the web service licence
        /// first.
        /// </summary>
        public static void DownloadAffiliates(QlmContext qlmContext, string eRequest, ref System.DateTime lastAffiliateUpdate, ref string eDataSet, out string result)
        {
            string request = string.Empty;
            eDataSet = string.Empty;
            result = string.Empty;

            IsResult qlmResult = new IsResult();

            try
            {
                qlmResult.WriteStartElement("QlmResult");

                string errMsg = string.Empty;

                // Validation only decrypts and checks eRequest; the decrypted request text is not
                // used afterwards.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eRequest, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "DownloadAffiliates", ref request, ref errMsg, out QlmLicenseLib.EServerErrorCode errCode) == false)
                {
                    qlmResult.WriteError(errMsg, (int)errCode);
                    return;
                }

                QlmServerUtils.QlmUserGroupMgr objQlmMgr = new QlmServerUtils.QlmUserGroupMgr(qlmContext);

                DataSet ds = objQlmMgr.DbGetAllAfilliates();

                // If the DataSet is null or serialization fails, dsAffiliate is empty, and that
                // empty string is encrypted or passed on.
                string dsAffiliate = DataSetToXml(qlmContext, ds);

                if (QlmWebService.Properties.Settings.Default.encryptArgs)
                {
                    // GetUseNewEncryption selects the encryption scheme for this context.
                    eDataSet = QlmApp.EncryptData(dsAffiliate, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmRestService.QlmLicenseServiceRest.GetUseNewEncryption(qlmContext));
                }
                else
                {
                    eDataSet = dsAffiliate;
                }

                string strVersion = string.Empty;
                string codeBehind = string.Empty;
                string serverMessages = string.Empty;
                string newWebServiceUrl = string.Empty;
                string appFile = string.Empty;
                string serverInfo = string.Empty;
                DateTime dtDateTime = DateTime.MinValue;

                // lastAffiliateUpdate sits one date slot after the one ProcessServerInfoRequest
                // uses for lastProductUpdate, so each caller receives its own timestamp.
                QlmRestService.QlmLicenseServiceRest._GetServerInfoEx2(qlmContext, string.Empty, ref strVersion, ref codeBehind, ref dtDateTime, ref lastAffiliateUpdate, ref serverMessages, ref newWebServiceUrl, ref appFile, ref serverInfo);
                qlmResult.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_DownloadAffiliates_ResOk"));
                return;
            }
            catch (Exception ex)
            {
                // 3000 -> unhandled error

                LogEvent(qlmContext, "QlmLicenseService", 346, QlmEventType.Error, "DownloadAffiliates", string.Empty, QlmLicenseLib.QlmUtility.ExceptionMsg(ex));
                // The exception is passed to WriteError along with the resource message and code
                // 3000.
                qlmResult.WriteError(ex, QlmRestService.QlmLicenseServiceRest.GetResource("QlmLicenseServiceRest_DownloadAffiliates_ExGen"), 3000);
                return;
            }
            finally
            {
                // finally closes the root, so validation failures and exceptions also yield a
                // complete result string.
                qlmResult.WriteFullEndElement();
                result = qlmResult.ToString();
            }
        }
                
        #endregion

    }
}
