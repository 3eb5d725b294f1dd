/*
 * Handles several service requests: reading and logging the JSON body an eCommerce provider sends
 * to a webhook, consuming an input stream, merging a Hashtable into a NameValueCollection with
 * dates formatted by a server property, reading a date-format value from the database, and
 * answering admin and analytics queries. The query methods share one pattern: a Brilanor.IsResult
 * is opened with WriteStartElement, a license check gates the work, and the encrypted-filter
 * variants also call ValidateRequest. Errors are written into the result and logged, and a finally
 * block closes the element and copies GetResult into the out response, so the caller always
 * receives a result string. Database access goes through QlmLicenseServiceRest.GetConnection and
 * the ZallaTra factory, or through typed table adapters given qlmContext.ConnectionString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text.Json;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Net.Http;
using QlmLicenseLib;
using QlmServerHelper;
using System.Timers;
using System.ServiceModel;
using QRCoder;
using System.Net.Mail;

using System.Data.OleDb;
using System.Threading.Channels;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region ECommerce_WebHook
        /// <summary>
        /// Pulls the raw webhook body from the provider and logs it. Because an exception from the
        /// provider is logged and swallowed, the method returns an empty string on failure, so
        /// callers must test for empty rather than catch.
        /// </summary>
        static private string ReadWebHookRequest(QlmContext qlmContext, Brilanor.ECommerceProvider prov)
        {
            // Starts empty so that a failed read in the try block falls through to the "no info"
            // branch below.
            string json = string.Empty;
            try
            {
                LogEvent(qlmContext, stringResources.CS_QlmLicenseService_15, 4080, QlmEventType.Information,  //QlmLicenseService
                    stringResources.CS_QlmLicenseService_17, string.Empty, stringResources.CS_QlmLicenseService_481); // Check for information coming from an eCommerce provider

                json = prov.ReadWebHookInput();
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, stringResources.CS_QlmLicenseService_15, 4085, QlmEventType.Error,  //QlmLicenseService
                    stringResources.CS_QlmLicenseService_493, string.Empty, ex.Message); // error
            }

            // An empty or null body, whether caused by a thrown exception or returned by the
            // provider, is only logged as an error; the empty string is still returned.
            if (string.IsNullOrEmpty(json))
            {
                LogEvent(qlmContext, stringResources.CS_QlmLicenseService_15, 4090, QlmEventType.Error, //QlmLicenseService
                    stringResources.CS_QlmLicenseService_493, string.Empty, //error
                    stringResources.CS_QlmLicenseService_485);  //-NO INFO FROM WEBHOOK YET.
            }
            else
            {
                LogEvent(qlmContext, stringResources.CS_QlmLicenseService_15, 4094, QlmEventType.Information, //QlmLicenseService
                    stringResources.CS_QlmLicenseService_17, string.Empty,  //Check for information coming from an eCommerce provider
                    stringResources.CS_QlmLicenseService_497 + json.Length.ToString());

                // The logged body is truncated only when a valid connection string exists. For
                // example, a 70000-character payload logs its first 63999 characters, while
                // without a connection string the whole payload is logged.
                if (HasValidConnectionString())
                {
                    if (json.Length > 63999)
                    {
                        LogEvent(qlmContext, stringResources.CS_QlmLicenseService_15, 4095, QlmEventType.Information, //QlmLicenseService
                            stringResources.CS_QlmLicenseService_17, string.Empty, json.Substring(0, 63999));  //Check for information coming from an eCommerce provider
                    }
                    else
                    {
                        LogEvent(qlmContext, stringResources.CS_QlmLicenseService_15, 4096, QlmEventType.Information, //QlmLicenseService
                            stringResources.CS_QlmLicenseService_17, string.Empty, json); //Check for information coming from an eCommerce provider
                    }
                }
                else
                {
                    LogEvent(qlmContext, stringResources.CS_QlmLicenseService_15, 4097, QlmEventType.Information, //QlmLicenseService
                        stringResources.CS_QlmLicenseService_17, string.Empty, json); //Check for information coming from an eCommerce provider
                }
            }
            // The returned value is always the full payload; truncation applies only to the logged
            // copy.
            return json;
        }
        #endregion ECommerce
        

        /// <summary>
        /// Reads the stream in 64000-byte blocks into one reused buffer until a read returns fewer
        /// than 64000 bytes, so the stream is consumed without its contents being returned. Any
        /// read exception is swallowed.
        /// </summary>
        private static void ProcessInputStream(QlmContext qlmContext, System.IO.Stream input)
        {
            try
            {
                // The initial value only sizes the buffer; each Read call overwrites it with the
                // count actually read.
                int read = 64000;
                byte[] buffer = new byte[read];
                bool readteraz = true;
                while (readteraz)
                {

                    read = input.Read(buffer, 0, 64000);
                    // Example: a 150000-byte stream gives reads of 64000, 64000 and then 22000,
                    // and the third read ends the loop. A 128000-byte stream needs a third read
                    // that returns 0.
                    if (read < 64000)
                    {
                        readteraz = false;
                    }

                }
            }
            catch
            { }
        }


        /// <summary>
        /// Copies every entry of ht into nvc, so after the merge each key holds only the value from
        /// ht. DateTime values are formatted with the INSTALLS_PORTAL_DATE_FORMAT server property,
        /// falling back to the configured dateFormat setting, and other values use ToString. A null
        /// ht leaves nvc unchanged. Any exception, including one from a null entry value, stops the
        /// merge silently and leaves the entries already copied in place.
        /// </summary>
        public static void MergeToNameValueCollection(QlmContext qlmContext, Hashtable ht, NameValueCollection nvc)
        {
            try
            {
                string dateFormat;
                if (ht != null)
                {
                    // The format is fetched once per call, before the loop, and only when there is
                    // something to merge.
                    dateFormat = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "INSTALLS_PORTAL_DATE_FORMAT", QlmWebService.Properties.Settings.Default.dateFormat);

                    foreach (DictionaryEntry de in ht)
                    {
                        string key = de.Key.ToString();
                        string value;
                        if (de.Value is DateTime)
                        {
                            DateTime dt = (DateTime)de.Value;
                            value = dt.ToString(dateFormat);
                            QlmRestService.QlmLicenseServiceRest.LogEvent(qlmContext, "MergeToNameValueCollection", 5424, QlmEventType.Verbose, "INSTALLS_PORTAL_SERVICE", string.Empty, string.Format("nvc.Key={0} nvc.Value={1}", key, value));
                        }
                        else
                        {
                            value = de.Value.ToString();
                            QlmRestService.QlmLicenseServiceRest.LogEvent(qlmContext, "MergeToNameValueCollection", 5425, QlmEventType.Verbose, "INSTALLS_PORTAL_SERVICE", string.Empty, string.Format("nvc.Key={0} nvc.Value={1}", key, value));
                        }
                        // An existing key is logged with its current value before removal, giving
                        // a verbose trace of what the merge overwrote.
                        if (nvc[key] != null)
                        {
                            QlmRestService.QlmLicenseServiceRest.LogEvent(qlmContext, "MergeToNameValueCollection", 5426, QlmEventType.Verbose, "INSTALLS_PORTAL_SERVICE", string.Empty, string.Format("Found Key {0} Attempting to remove entry < {0},{1} >", key, nvc[key]));
                            nvc.Remove(key);
                        }
                        nvc[key] = value;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Reads the PropertyValue column for the LocalReportDB_InstallsDateFormat lookup key and
        /// returns it. An empty string is returned when the connection or query fails or when no
        /// rows come back. Errors are written to scd when one is supplied and are also sent to the
        /// event log.
        /// </summary>
        private static string QueryFilteredValue(QlmContext qlmContext, string filter, Brilanor.IsResult scd)
        {
            DbCommand cmd = null;
            DbDataAdapter dd = null;
            DataSet ds = null;
            string dateFormat = string.Empty;
            string sql1 = string.Format("SELECT PropertyValue FROM LocalReportDB_Analytics_Properties WHERE LookupKey='LocalReportDB_InstallsDateFormat'", filter);

            DbConnection cn = null;
            string msg;
            try
            {
                cn = QlmRestService.QlmLicenseServiceRest.GetConnection(qlmContext);

                cmd = ZallaTra.ZallaTraFactory.CreateCommand(cn);
                cmd.CommandText = sql1;
                dd = ZallaTra.ZallaTraFactory.CreateDataAdapter();
                dd.SelectCommand = cmd;
                ds = new DataSet();
                ZallaTra.ZallaTraFactory.Fill(dd, ds);
                // Only the first readable row matters: the break stops at the first successful
                // read. A row whose read throws is logged, and the loop moves on to the next row.
                if (ds.Tables.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        try
                        {
                            dateFormat = dr["PropertyValue"].ToString();
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (scd != null)
                            {
                                scd.WriteError(ex.Message, 3000);
                            }
                            LogEvent(qlmContext, "GetValueFromLocalReportDB", 5105, QlmEventType.Error, stringResources.CS_QlmLicenseService_13, string.Empty, ex.Message); //'Msg'
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error text combines the failing SQL statement and the exception message
                // through the CS_QlmLicenseService_14 resource format.
                msg = string.Format(
                QlmRestService.QlmLicenseServiceRest.GetResource("CS_QlmLicenseService_14"),  // '{0}' Exception: {1}')
                sql1, ex.Message);
                if (scd != null)
                {
                    scd.WriteError(msg, 3000);
                }
                LogEvent(qlmContext, "GetValueFromLocalReportDB", 5110, QlmEventType.Error, stringResources.CS_QlmLicenseService_13, string.Empty, msg); //'Msg'})
            }
            return dateFormat;
        }



        /// <summary>
        /// Asks the typed LicenseKeys adapter for the count of non-installed orders between minDate
        /// and maxDate for the given license model. The count is written as a "result" entry in the
        /// response.
        /// </summary>
        public static void GetNonInstalledOrdersCount(QlmContext qlmContext, ELicenseModel licenseModel, DateTime minDate, DateTime maxDate, out string response)
        {
            int? count = null;
            Brilanor.IsResult scd = new Brilanor.IsResult();
            try
            {
                LogEvent(qlmContext, "GetNonInstalledOrdersCount", 5985, QlmEventType.Information, "Admin Portal", string.Empty, "Start");
                LogEvent(qlmContext, "GetNonInstalledOrdersCount", 5986, QlmEventType.Information, "Admin Portal", string.Empty,
                    string.Format("licenseModel={0}, min={1} max={2}", 
                    licenseModel.ToString(),
                    minDate.ToIsUtcDateString(), maxDate.ToIsUtcDateString()));
                // A default minimum date (DateTime.MinValue) is replaced with
                // IsUtils.IsDate.MinSqlValue before it reaches the query; maxDate gets no such
                // substitution.
                if (minDate == DateTime.MinValue) minDate = IsUtils.IsDate.MinSqlValue;
                scd.WriteStartElement("GetNonInstalledOrdersCount");
                string msg = string.Empty;
                // If the server license check fails, the method returns with the element still
                // open. The finally block then closes it and sets response, so the caller gets a
                // result with neither a count nor an error entry.
                if (!(QlmRestService.QlmLicenseServiceRest.CheckLicense(null, out msg)))
                {
                    return;
                }
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                // The adapter's connection string is replaced with the per-request one, so the
                // query runs against the database of this context.
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                count = adapter.GetNonInstalledOrdersCount(minDate, maxDate, (int)licenseModel);
                scd.WriteResultEx("result", count.ToString());
            }
            catch (Exception ex)
            {
                scd.WriteError(ex, "GetNonInstalledOrdersCount", 3000);
                LogEvent(qlmContext, "GetNonInstalledOrdersCount", 5990, QlmEventType.Error, "Admin Portal", string.Empty, ex.Message);
            }
            finally
            {
                // Runs on every path, including early returns and exceptions, so the element is
                // always closed and the out parameter is always assigned.
                scd.WriteFullEndElement();
                response = scd.GetResult();
            }
        }

        /// <summary>
        /// Counts LicenseKeys rows directly with SQL instead of using the typed adapter. The
        /// caller's eFilter is first passed through ValidateRequest with the admin encryption key
        /// to obtain filter. A validation failure writes invalidData with its error code and
        /// returns before the start element is written.
        /// </summary>
        public static void GetNonInstalledOrdersCountEx(QlmContext qlmContext, string eFilter, out string response)
        {
            Brilanor.IsResult scd = new Brilanor.IsResult();
            DbConnection cn = null;
            try
            {
                LogEvent(qlmContext, "AdminGetNonInstalledOrdersCountEx", 6050, QlmEventType.Information, "Admin Portal", string.Empty, "Start");

                QlmLicenseLib.EServerErrorCode retCode;
                string filter = string.Empty;
                string invalidData = string.Empty;
                if (!(QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "AdminGetNonInstalledOrdersCountEx", ref filter, ref invalidData, out retCode)))
                {
                    scd.WriteError(invalidData, (int)retCode);
                    return;
                }
                LogEvent(qlmContext, "AdminGetNonInstalledOrdersCountEx", 6055, QlmEventType.Information, "Admin Portal", string.Empty, string.Format("filter={0}", filter));
                scd.WriteStartElement("GetNonInstalledOrdersCount");
                string msg = string.Empty;
                if (!(QlmRestService.QlmLicenseServiceRest.CheckLicense(null, out msg)))
                {
                    return;
                }

                // The base query counts only keys flagged NotInstalled=1 and
                // EnableAutoAssignment=1. A non-empty filter is appended with AND as SQL text; for
                // example, filter "ProductID=5" gives "... AND EnableAutoAssignment=1 AND
                // ProductID=5".
                string sql = "SELECT COUNT(*) FROM LicenseKeys WHERE NotInstalled=1 AND EnableAutoAssignment=1";
                if (!(string.IsNullOrEmpty(filter)))
                {
                    sql = string.Format("{0} AND {1}", sql, filter);
                }
                cn = QlmRestService.QlmLicenseServiceRest.GetConnection(qlmContext);
                DbCommand cmd = null;
                cmd = ZallaTra.ZallaTraFactory.CreateCommand(cn);
                cmd.CommandText = sql;
                int count = 0;
                // A failing count query is only logged, together with its SQL text. No Count entry
                // is written, so the response carries neither a result nor an error.
                try
                {
                    count = (int)ZallaTra.ZallaTraFactory.ExecuteScalar( cmd);
                    scd.WriteResultEx("Count", count.ToString());
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, "AdminGetNonInstalledOrdersCountEx", 6060, QlmEventType.Error, "Admin Portal", string.Empty, string.Format("sql={0} Exception={1}", sql, ex.Message));
                }
            }
            catch (Exception ex)
            {
                scd.WriteError(ex, "AdminGetNonInstalledOrdersCountEx", 3000);
                LogEvent(qlmContext, "AdminGetNonInstalledOrdersCountEx", 6065, QlmEventType.Error, "Admin Portal", string.Empty, ex.Message);
            }
            finally
            {
                // The connection is closed in finally before the element is ended, so it is
                // released on both success and error paths.
                ZallaTra.ZallaTraFactory.CloseConnection(cn);
                scd.WriteFullEndElement();
                response = scd.GetResult();
            }
        }

        /// <summary>
        /// Returns AnalyticsInstalls rows, including calculated fields, serialized into dataSet and
        /// optionally narrowed by a row filter, while response carries the status result. The
        /// license check runs before request validation. Validation uses the communication
        /// encryption key unless the server property
        /// INSTALLS_PORTAL_USE_AE_TITLE_IF_ACTIVATION_TAG_MISSING is true, in which case it uses
        /// the admin key.
        /// </summary>
        public static void AnalyticsGetAllInstalls(QlmContext qlmContext, string eFilter, out string dataSet, out string response)
        {
            // Starts empty so that every early return and caught error still leaves dataSet
            // defined.
            dataSet = string.Empty;
            Brilanor.IsResult rs = new Brilanor.IsResult();
            try
            {
                LogEvent(qlmContext, "QlmLicenseService.AnalyticsGetAllInstalls", 5555, QlmEventType.Information, "AddInMonitor", string.Empty, "Start");  

                string msg = string.Empty;
                // The outer element is opened before the license check, so a license failure is
                // written inside it by WriteError.
                rs.WriteStartElement("ZenvoTor");
                if (!(QlmRestService.QlmLicenseServiceRest.CheckLicense(null, out msg)))
                {
                    rs.WriteError(msg);
                    return;
                };
                msg = string.Empty;
                string filter = string.Empty;
                string invalidData = string.Empty;
                string key = QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey();
                bool useAdminKey = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "INSTALLS_PORTAL_USE_AE_TITLE_IF_ACTIVATION_TAG_MISSING", "false", false);
                if (useAdminKey)
                {
                    key = QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey();
                }
                QlmLicenseLib.EServerErrorCode retCode;
                if (!(QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter, key, "AddInMonitor", ref filter, ref invalidData, out retCode)))
                {
                    rs.WriteError(invalidData, (int)retCode);
                    return;
                }
                LogEvent(qlmContext, "QlmLicenseService.AnalyticsGetAllInstalls", 5560, QlmEventType.Information, "AddInMonitor", string.Empty, string.Format("filter={0}", filter));

                CalneLio.AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter ta = new CalneLio.AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter();
                ta.Connection.ConnectionString = qlmContext.ConnectionString;
                // The whole table is loaded no matter what the filter is; narrowing happens
                // afterwards in memory.
                CalneLio.AnalyticsInstallsDs.AnalyticsInstallsDataTable dt = ta.GetDataWithCalculatedFields();
                
                // Both branches log the incoming eFilter rather than the validated filter.
                if (string.IsNullOrEmpty(filter))
                {
                    LogEvent(qlmContext, "QlmLicenseService.AnalyticsGetAllInstalls", 5565, QlmEventType.Information, "AddInMonitor", string.Empty, string.Format("{0}", eFilter));  
                    try
                    {
                        DataSet ds1 = new DataSet();
                        ds1.Tables.Add(dt);
                        // The processDateInGetDataSet setting is passed through to control how
                        // ConvertDataSetToString handles date values.
                        dataSet = QlmRestService.QlmLicenseServiceRest.ConvertDataSetToString(qlmContext, ds1, QlmWebService.Properties.Settings.Default.processDateInGetDataSet);
                    }
                    catch (Exception ex)
                    {
                        LogEvent(qlmContext, "QlmLicenseService.AnalyticsGetAllInstalls", 5575, QlmEventType.Error, "AddInMonitor", string.Empty, ex.Message);  
                    }
                }
                else
                {
                    LogEvent(qlmContext, "QlmLicenseService.AnalyticsGetAllInstalls", 5570, QlmEventType.Information, "AddInMonitor", string.Empty, string.Format("{0}", eFilter));  
                    try
                    {
                        DataView dv = dt.DefaultView;
                        // RowFilter takes a DataColumn expression rather than SQL; for example,
                        // "ProductID = 5" keeps only matching rows. ToTable copies those rows into
                        // a new table, which is what gets serialized. An expression that does not
                        // parse throws here and is only logged, leaving dataSet empty.
                        dv.RowFilter = filter;
                        DataTable dt1 = dv.ToTable();
                        DataSet ds1 = new DataSet();
                        ds1.Tables.Add(dt1);
                        dataSet = QlmRestService.QlmLicenseServiceRest.ConvertDataSetToString(qlmContext, ds1, QlmWebService.Properties.Settings.Default.processDateInGetDataSet);
                    }
                    catch (Exception ex)
                    {
                        LogEvent(qlmContext, "QlmLicenseService.AnalyticsGetAllInstalls", 5580, QlmEventType.Error, "AddInMonitor", string.Empty, ex.Message);  
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from the license check, validation or table load land here and are
                // written to the result with code 3000. dataSet keeps whatever value it had.
                rs.WriteError(ex, "AnalyticsGetAllInstalls", 3000);
                LogEvent(qlmContext, "QlmLicenseService.AnalyticsGetAllInstalls", 1753, QlmEventType.Error, "AddInMonitor", string.Empty, ex.Message);  
            }
            finally
            {
                // Closes the element and assigns response on every path, including the early
                // returns above.
                rs.WriteFullEndElement();
                response = rs.GetResult();
            }
        }
    }
}
