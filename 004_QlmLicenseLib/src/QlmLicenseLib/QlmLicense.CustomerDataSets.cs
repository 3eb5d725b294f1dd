/*
 * Fetches, merges and uploads DataSets through the license web service, choosing for each call
 * between a .NET Core server endpoint and a SOAP service proxy. GetDataSetBatched first asks
 * GetBatchedDataSetLastId for a boundary key, then requests pages filtered on the primary key
 * column, merges them and serializes the merged result back to XML text. The customer methods
 * encrypt their table or field argument with the admin key, load the returned XML into a DataSet
 * and try to make the customer ID column its primary key. GetCustomersInfoEx then turns each row
 * of that DataSet into a customer object. Network failures mostly become log events, error strings
 * or empty results rather than thrown exceptions.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using System.Data;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region DataSets

        /// <summary>
        /// Sends a request built from the key column name and -1, with a batch size of 1, and
        /// returns the key value of the first row in the reply as a long. Returns -1 when the
        /// status text does not parse as success, when the reply has no table or no rows, or when
        /// anything throws. Exceptions are logged together with the request text and not rethrown,
        /// so a -1 reaches the caller as an ordinary value.
        /// </summary>
        private long GetBatchedDataSetLastId(string webServiceUrl, string table, string key)
        {
            string Response = string.Empty;
            string Result = string.Empty;
            string ErrorMessage = string.Empty;
            ILicenseInfo LicInfo = new LicenseInfo();
            // -1 is both the value formatted into the request and the result returned on every
            // failure path.
            long LastId = -1;
            string Request = string.Format(Keys.QLM_DATASETREQUEST_GETALLIDS_QUERY, key, LastId);

            try
            {
                GetCompressedDataSetEx(webServiceUrl, table, Request, 1, ref Response, out Result);

                // ParseResults judges success from the status text in Result; only then is the XML
                // in Response read.
                if (ParseResults(Result, ref LicInfo, ref ErrorMessage))
                {
                    DataSet tempDataSet = QlmXmlUtils.LoadDataSetFromXml(Response);

                    if (tempDataSet is not null && tempDataSet.Tables.Count > 0)
                    {
                        DataTable tempDataTable = tempDataSet.Tables[0];

                        if (tempDataTable is not null && tempDataTable.Rows.Count > 0)
                        {
                            // Convert.ToInt64 handles int, long and numeric-string keys; a DBNull
                            // or non-numeric value throws, is logged below and leaves -1.
                            LastId = Convert.ToInt64(tempDataSet.Tables[0].Rows[0][key]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string sMyEvent = string.Format(Resources.Res_RetriveGetDataSetLastIdFail, Request, e.Message);

                //send the event
                LogEvent(LogEventType.EventError, ErrorCodes.ERROR_GETDATASETLASTID, EventType.EventDatabase, sMyEvent);
            }

            return LastId;
        }

        /// <summary>
        /// Pages through tableName by primaryKey, batchSize rows per request, and returns all pages
        /// merged into one DataSet serialized as XML in dataSet. Returns true if at least one
        /// page's status parsed as success; errorMessage carries ParseResults' message from the
        /// latest page. An exception is logged with the current request and ends paging, returning
        /// the flag reached so far, with dataSet holding the last raw page.
        /// </summary>
        public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize, string query, out string dataSet, out string errorMessage)
        {
            DataSet ds = null;
            // lastId is the loop state: 0 means no boundary has been set yet, a positive value is
            // the key of the last row seen, and any value at or below 0 after a page ends the
            // loop.
            long lastId = 0;
            int actualBatchSize = 0;
            bool abort = false;
            // Upper bound used in every page's key filter, fetched once before paging starts.
            long nextId = -1;
            string result;
            string request = string.Empty;
            bool b_retVal = false;
            ILicenseInfo licInfo;
            object objValue;

            dataSet = string.Empty;
            errorMessage = string.Empty;

            try
            {
                // This is the size actually sent to the server; it becomes -1 only on a key cast
                // failure, which also aborts the loop.
                actualBatchSize = batchSize;

                nextId = GetBatchedDataSetLastId(webServiceUrl, tableName, primaryKey);

                do
                {
                    // The filter is rebuilt from the caller's query on each pass, so key clauses
                    // from earlier pages never pile up.
                    request = query;

                    // An empty query gets the Keys.QLM_DATASETREQUEST_WHERE prefix before the key
                    // clause; a non-empty query is used as given, so it must accept a key clause
                    // appended after it.
                    if (string.IsNullOrEmpty(request))
                    {
                        request += Keys.QLM_DATASETREQUEST_WHERE;
                    }

                    // lastId is 0 here only on the first pass: after a later page it is either
                    // positive or the loop has already ended.
                    if (lastId == 0) //first batch
                    {
                        request += string.Format(Keys.QLM_DATASETREQUEST_WHERE_SYNTAX, primaryKey, nextId);
                    }
                    else //other batches...AND KeyValue between 1 and 9999
                    {
                        // Later pages filter keys between the previous page's last key and nextId.
                        request += string.Format(Keys.QLM_DATASETREQUEST_WHERE_BETWEEN_SYNTAX, primaryKey, lastId, nextId);
                        // Cleared straight away so that a failed or empty page leaves lastId at 0
                        // and the loop condition stops paging.
                        lastId = 0;
                    }

                    abort = false;

                    // A fresh LicenseInfo per page keeps one page's parsed fields out of the next.
                    licInfo = new LicenseInfo();

                    // Each page's raw XML overwrites dataSet; the merged result only replaces it
                    // after the loop.
                    GetCompressedDataSetEx(webServiceUrl, tableName, request, actualBatchSize, ref dataSet, out result);

                    if (ParseResults(result, ref licInfo, ref errorMessage))
                    {
                        // Set by any page whose status parses as success, even a page that returns
                        // no rows.
                        b_retVal = true;

                        DataSet tempDataSet = QlmXmlUtils.LoadDataSetFromXml(dataSet);

                        if (tempDataSet is not null && tempDataSet.Tables.Count > 0)
                        {
                            DataTable tempDataTable = tempDataSet.Tables[0];

                            if (tempDataTable is not null && tempDataTable.Rows.Count > 0)
                            {
                                // The row count drives both the backward scan for the last key and
                                // the final-page test below.
                                int nextIdRow = tempDataSet.Tables[0].Rows.Count;

                                //Grab the last row's key value so we can try to grab the next batch...
                                for (int i = nextIdRow - 1; i >= 0; i--)
                                {
                                    // Cells read through the indexer come back as DBNull.Value
                                    // rather than null when empty, which passes the null test, so
                                    // the scan stops at the last row and a DBNull key takes the
                                    // catch path.
                                    objValue = tempDataSet.Tables[0].Rows[i][primaryKey];

                                    if (objValue is not null)
                                    {
                                        try
                                        {
                                            // The runtime type name is compared with
                                            // Keys.QLM_DATASETREQUEST_Int32 to choose how to
                                            // unbox: a boxed int must be unboxed as int and then
                                            // widened, because unboxing it directly as long throws
                                            // InvalidCastException.
                                            if (objValue.GetType().Name == Keys.QLM_DATASETREQUEST_Int32)
                                            {
                                                lastId = (int)objValue;
                                            }
                                            else
                                            {
                                                lastId = (long)objValue;
                                            }
                                        }
                                        catch
                                        {
                                            // Any other key type, such as a string or decimal,
                                            // fails the unboxing; paging stops, but this page is
                                            // still merged below.
                                            actualBatchSize = -1;

                                            abort = true;
                                        }

                                        break;
                                    }
                                }

                                // Example: with batchSize 100, a page of 100 rows ending at key
                                // 250 leaves lastId at 250 and fetches the next page; a page of 40
                                // rows sets lastId to -1, and paging ends once that page is
                                // merged. The test uses batchSize, not actualBatchSize.
                                if (nextIdRow < batchSize) //if the actual returned batch size < requested batch size, then there are no more items, so just drop out.
                                {
                                    lastId = -1;
                                }

                                // The first non-empty page becomes the accumulator, and later
                                // pages are merged into it; DataSet.Merge matches existing rows by
                                // primary key only when the tables define one.
                                if (ds is null)
                                {
                                    ds = tempDataSet;
                                }
                                else
                                {
                                    ds.Merge(tempDataSet);
                                }
                            }
                        }
                    }
                }
                while (!(lastId <= 0 || abort)); //exit if no last id OR no dataset to merge[failed]

                // When no page had rows, ds stays null and dataSet keeps the last raw page XML.
                if (ds is not null)
                {
                    dataSet = Serialize(ds);
                }
            }
            catch (Exception e)
            {
                string sMyEvent = string.Format(Resources.Res_RetriveGetDataSetBatchedFail, request, e.Message);

                //send the event
                LogEvent(LogEventType.EventError, ErrorCodes.ERROR_GETDATASETBATCHED, EventType.EventDatabase, sMyEvent);
            }

            return b_retVal;
        }

        /// <summary>
        /// Writes the DataSet with XmlSerializer through a StreamWriter into a memory buffer and
        /// decodes the buffer bytes as UTF-8. Any exception from serialization yields an empty
        /// string instead of propagating.
        /// </summary>
        private static string Serialize(DataSet ds)
        {
            try
            {
                using var ms = new MemoryStream();

                using TextWriter tw = new StreamWriter(ms);

                XmlSerializer xs = new(typeof(DataSet));

                xs.Serialize(tw, ds);

                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Uploads a dataset file for the given table to the server as a byte array. Returns true
        /// once the server call returns, with the server's reply in response. A missing file throws
        /// before any network call. A WebException becomes an error string in response and a false
        /// return, while other exceptions propagate to the caller.
        /// </summary>
        private bool LoadDataSetFromFileHelper(string webServiceUrl, string dataSetFile, string table, out string response)
        {
            bool retVal = false;

            response = string.Empty;

            if (!File.Exists(dataSetFile))
            {
                throw new Exception(string.Format(Resources.Res_FileNotFound, dataSetFile));
            }

            byte[] array = null;
            string extension = Path.GetExtension(dataSetFile).ToLower();

            // Files with either listed extension are sent byte for byte; any other file is read as
            // UTF-8 text and re-encoded through ToUtf8.
            if (extension == Keys.KEY_DOT_MMDS || extension == Keys.KEY_DOT_SDDS)
            {
                //Already encoded...
                array = File.ReadAllBytes(dataSetFile);
            }
            else //Not encoded - need to encode it before sending it...
            {
                using StreamReader streamReader = new StreamReader(dataSetFile, Encoding.UTF8);

                string contents = streamReader.ReadToEnd();

                array = ToUtf8(contents);
            }

            try
            {
                // The table name is sent encrypted with the admin encryption key, not as plain
                // text.
                string epk = wsUtils.Encrypt(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                // On the SOAP path the async call is waited on synchronously with
                // GetAwaiter().GetResult(), which rethrows the original exception rather than an
                // AggregateException, so a WebException still reaches the catch below.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UpdateDataSet(GetWebServiceUrl(webServiceUrl), epk, array);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qs = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
    
                    Task<QlmAspService.UpdateDataSetResponse> t_update = qs.UpdateDataSetAsync(QlmWebServiceUtils.soapExtension, epk, array);
    
                    response = t_update.GetAwaiter().GetResult().result;
                }

                retVal = true;
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            return retVal;
        }

        /// <summary>
        /// Requests the email field of the customer table and returns it as a DataSet keyed on
        /// customer ID. The nag dialog and the URL check run outside the try, so their exceptions
        /// reach the caller. A WebException is swallowed and leaves the result text empty, so the
        /// method then returns whatever LoadDataSetFromXml makes of an empty string.
        /// </summary>
        public DataSet GetCustomerEmails(string webServiceUrl)
        {
            string sResponse = string.Empty;
            string sResult = string.Empty;

            DisplayNagDialog();

            CheckWebServiceUrl(webServiceUrl);

            //Get the requested dataset
            DataSet dataSet = null;
            try
            {
                //Start...
                string table = Keys.TABLE_CUSTOMER;
                string epk = wsUtils.Encrypt(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
                string fieldToGet = Keys.KEY_CEMAIL;

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core path fills sResult through the ref argument; the SOAP path
                    // reads it from the response's dataSet member.
                    this.GetCustomerEmails(GetWebServiceUrl(webServiceUrl), epk, fieldToGet, ref sResult);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qs = GetQlmService(webServiceUrl, GUID, enableSoapExtension);

                    //Get all return info...
                    QlmAspService.GetCustomersEmailsRequest request = new QlmAspService.GetCustomersEmailsRequest(QlmWebServiceUtils.soapExtension, epk, fieldToGet);
    
                    Task<QlmAspService.GetCustomersEmailsResponse> t_response = qs.GetCustomersEmailsAsync(request);
    
                    // Task.Result wraps a failure in an AggregateException, which the WebException
                    // catch below does not match, so that failure propagates.
                    sResult = t_response.Result.dataSet;
                    sResponse = t_response.Result.result;

                }
            }
            catch (WebException)
            {
            }

            //Load into the empty dataSet...
            dataSet = QlmXmlUtils.LoadDataSetFromXml(sResult);

            if (dataSet is not null)
            {
                try
                {
                    //Add primary key...
                    DataColumn[] parentColumnsMapping = new DataColumn[1];

                    // Making customer ID the primary key enables Rows.Find and key-matched merges.
                    // If this throws, for example because the reply has no table, a warning is
                    // logged and the dataset is returned without a key.
                    DataColumn rM = dataSet.Tables[0].Columns[Keys.KEY_CUSTOMER_CUSTOMERID];

                    parentColumnsMapping[0] = rM;

                    dataSet.Tables[0].PrimaryKey = parentColumnsMapping;
                }
                catch (Exception e)
                {
                    LogEvent(LogEventType.EventWarning, ErrorCodes.WARNING_ADDINGKEY, EventType.EventLibrary, string.Format(Resources.Res_AdddingKeyFail, e.Message));
                }
            }

            //Send back the dataset...
            return dataSet;
        }

        /// <summary>
        /// Returns a dataset for the Customers table. 
        /// </summary>
        /// <param name="fieldName">Filter. E.g. CFIRST</param>
        /// <param name="fieldOperator">Filter condition. E.g. =, &lt;=, &gt;=, etc.</param>
        /// <param name="fieldValue">Filter value. E.g. "John"</param>
        /// <param name="response">An id used for debugging. Empty indicates success.</param>
        /// <returns>Dataset containing the customers affected by the query.</returns>
        public DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue, out string response)
        {
            response = string.Empty;

            string sResult = string.Empty;

            DisplayNagDialog();

            CheckWebServiceUrl(webServiceUrl);

            DataSet dataSet = null;

            //Get the requested dataset
            try
            {
                //Start...
                string epk = wsUtils.Encrypt(fieldName, wsUtils.AdminEncryptionKey, encryptionEncoding);

                // Only fieldName is encrypted; fieldOperator and fieldValue are sent as given.
                // Both paths set response to the server's status text, and sResult receives the
                // dataset XML.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetCustomersInfo(this, GetWebServiceUrl(webServiceUrl), epk, fieldOperator, fieldValue, ref sResult);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qs = GetQlmService(webServiceUrl, GUID, enableSoapExtension);

                    //Get all return info...
                    QlmAspService.GetCustomersInfoRequest request = new QlmAspService.GetCustomersInfoRequest(QlmWebServiceUtils.soapExtension, epk, fieldOperator, fieldValue, sResult);
    
                    Task<QlmAspService.GetCustomersInfoResponse> t_response = qs.GetCustomersInfoAsync(request);
    
                    // GetAwaiter().GetResult() unwraps a task failure, so a WebException reaches
                    // the catch below; reading Result again for the dataSet does not block,
                    // because the task has already completed.
                    response = t_response.GetAwaiter().GetResult().result;
                    sResult = t_response.Result.dataSet;
                }
            }
            catch (WebException e)
            {
                // response then holds the error text and sResult stays empty, so the load below
                // works on an empty string.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            //Load into the empty dataSet...
            dataSet = QlmXmlUtils.LoadDataSetFromXml(sResult);

            if (dataSet is not null)
            {
                try
                {
                    //Add primary key...
                    DataColumn[] parentColumnsMapping = new DataColumn[1];

                    DataColumn rM = dataSet.Tables[0].Columns[Keys.KEY_CUSTOMER_CUSTOMERID];

                    parentColumnsMapping[0] = rM;

                    // A failure here is logged as a warning rather than reported through response,
                    // which keeps the server's status text.
                    dataSet.Tables[0].PrimaryKey = parentColumnsMapping;
                }
                catch (Exception e)
                {
                    LogEvent(LogEventType.EventWarning, ErrorCodes.WARNING_ADDINGKEY, EventType.EventLibrary, string.Format(Resources.Res_AdddingKeyFail, e.Message));
                }
            }

            //Send back the dataset...
            return dataSet;
        }

        /// <summary>
        /// Returns the customers that match the given search criteria.
        /// </summary>
        /// <param name="fieldName">The database table field to search. E.g. CFIRST</param>
        /// <param name="fieldOperator">The search operator. E.g. =</param>
        /// <param name="fieldValue">The value to search for. E.g. Admin</param>
        /// <returns></returns>
        public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue)
        {
            // Stays null when the query yields no DataSet, no table or no rows, so callers get
            // null rather than an empty array.
            IQlmCustomerInfo[] listArray = null;

            DataSet ds = null;

            string response = string.Empty;

            // The status text from GetCustomersInfo is not used here; failures show up only as a
            // null result or null entries.
            ds = GetCustomersInfo(webServiceUrl, fieldName, fieldOperator, fieldValue, out response);

            if (ds is not null && ds.Tables.Count > 0)
            {
                int rows = ds.Tables[0].Rows.Count;

                if (rows > 0)
                {
                    // One slot per row. A row whose conversion throws before it is stored leaves
                    // its slot null, because index advances outside the try.
                    listArray = new QlmCustomerInfo[rows];

                    int index = 0;

                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        try
                        {
                            bool receiveRenewalNotifications = false;

                            try
                            {
                                // Convert.ToBoolean accepts only "True" or "False" in any letter
                                // case; DBNull turns into an empty string, which throws, so a
                                // missing or unreadable flag stays false.
                                receiveRenewalNotifications = Convert.ToBoolean(row[Keys.KEY_RECEIVERENEWALNOTIFICATION].ToString());
                            }
                            catch
                            {
                            }

                            bool receivePurchaseNotifications = false;

                            try
                            {
                                receivePurchaseNotifications = Convert.ToBoolean(row[Keys.KEY_RECEIVEPURCHASENOTIFICATION].ToString());
                            }
                            catch
                            {
                            }

                            string organizationName = string.Empty;

                            try
                            {
                                if (!row.IsNull(QlmDataSets.Customer.ORGANIZATIONNAME))
                                {
                                    organizationName = row[QlmDataSets.Customer.ORGANIZATIONNAME].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string organizationNotes = string.Empty;

                            try
                            {
                                if (!row.IsNull(QlmDataSets.Customer.ORGANIZATIONNOTES))
                                {
                                    organizationNotes = row[QlmDataSets.Customer.ORGANIZATIONNOTES].ToString();
                                }
                            }
                            catch
                            {
                            }

                            // -1 survives only when the column is DBNull or absent; a present but
                            // non-numeric value makes int.TryParse write 0.
                            int affiliateId = -1;

                            try
                            {
                                if (!row.IsNull(QlmDataSets.Customer.AFFILIATEID))
                                {
                                    int.TryParse(row[QlmDataSets.Customer.AFFILIATEID].ToString(), out affiliateId);
                                }
                            }
                            catch
                            {
                            }

                            string gdpR_ViewAccessUrlString = string.Empty;

                            try
                            {
                                if (!row.IsNull(QlmDataSets.Customer.GDPR_VIEWACCESSURLSTRING))
                                {
                                    gdpR_ViewAccessUrlString = row[QlmDataSets.Customer.GDPR_VIEWACCESSURLSTRING].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string gdpR_PrivacyConsentUrlString = string.Empty;

                            try
                            {
                                if (!row.IsNull(QlmDataSets.Customer.GDPR_PRIVACYCONSENTURLSTRING))
                                {
                                    gdpR_PrivacyConsentUrlString = row[QlmDataSets.Customer.GDPR_PRIVACYCONSENTURLSTRING].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string gdpR_PrivacyConsentInitialValuesString = string.Empty;

                            try
                            {
                                if (!row.IsNull(QlmDataSets.Customer.GDPR_PRIVACYCONSENTINITIALVALUESSTRING))
                                {
                                    gdpR_PrivacyConsentInitialValuesString = row[QlmDataSets.Customer.GDPR_PRIVACYCONSENTINITIALVALUESSTRING].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string additionalInfoString = string.Empty;

                            try
                            {
                                if (!row.IsNull(QlmDataSets.Customer.ADDITIONALINFO))
                                {
                                    additionalInfoString = row[QlmDataSets.Customer.ADDITIONALINFO].ToString();
                                }
                            }
                            catch
                            {
                            }

                            // These required columns are read without null checks: a missing
                            // column throws and drops the whole row, while DBNull values become
                            // empty strings through ToString.
                            QlmCustomerInfo customer = new QlmCustomerInfo(
                                                            row[Keys.KEY_CUSTOMER_CUSTOMERID].ToString(),
                                                            row[Keys.KEY_CUSTOMER_KEY].ToString(),
                                                            row[Keys.KEY_CFIRST].ToString(),
                                                            row[Keys.KEY_CLAST].ToString(),
                                                            row[Keys.KEY_CEMAIL].ToString(),
                                                            row[Keys.KEY_COMPANY].ToString(),
                                                            row[Keys.KEY_CADDRESS1].ToString(),
                                                            row[Keys.KEY_CADDRESS2].ToString(),
                                                            row[Keys.KEY_CCITY].ToString(),
                                                            row[Keys.KEY_CSTATE].ToString(),
                                                            row[Keys.KEY_CZIP].ToString(),
                                                            row[Keys.KEY_CCOUNTRY].ToString(),
                                                            row[Keys.KEY_CPHONE].ToString(),
                                                            row[Keys.KEY_CFAX].ToString(),
                                                            row[Keys.KEY_CWEBSITE].ToString(),
                                                            row[Keys.KEY_CCCEMAIL].ToString(),
                                                            receiveRenewalNotifications,
                                                            receivePurchaseNotifications,
                                                            affiliateId,
                                                            gdpR_ViewAccessUrlString,
                                                            gdpR_PrivacyConsentUrlString,
                                                            gdpR_PrivacyConsentInitialValuesString,
                                                            additionalInfoString
                                                        );

                            // The customer is stored before its organization and date fields are
                            // set, so a later failure in this row leaves a partly filled object
                            // rather than a null slot.
                            listArray[index] = customer;

                            listArray[index].OrganizationInfo.OrganizationNotes = organizationNotes;

                            listArray[index].OrganizationInfo.OrganizationName = organizationName;

                            if (!row.IsNull(QlmDataSets.Customer.CREATIONDATE))
                            {
                                // This is a direct cast, so a non-DateTime value throws into the
                                // row's catch and skips the date fields after it.
                                listArray[index].CreationDate = (DateTime)row[QlmDataSets.Customer.CREATIONDATE];
                            }

                            if (!row.IsNull(QlmDataSets.Customer.MODIFIEDDATE))
                            {
                                listArray[index].ModifiedDate = (DateTime)row[QlmDataSets.Customer.MODIFIEDDATE];
                            }

                            if (!row.IsNull(QlmDataSets.Customer.GDPR_PRIVACYCONSENTLASTUPDATE))
                            {
                                listArray[index].PrivacyConsentLastUpdate = (DateTime)row[QlmDataSets.Customer.GDPR_PRIVACYCONSENTLASTUPDATE];
                            }
                        }
                        catch
                        {
                        }

                        // Advanced for every row, including failed ones, so each slot stays at the
                        // same position as its row.
                        index++;
                    }
                }
            }

            return listArray;
        }

        #endregion
    }
}
