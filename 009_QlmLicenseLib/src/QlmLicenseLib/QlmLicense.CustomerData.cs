/*
 * Moves tabular data between the client and the license server's database: a bulk upload of a
 * dataset file, a paged download of a whole table, and lookups and updates of customer, order,
 * user-data and product-property records. Each server call made directly here picks a transport
 * with UseNetCoreServer: either a static QlmLicenseWebServiceExtensions method, or a QlmService
 * client from CreateService whose async call is blocked on with .Result. Table names, field names,
 * activation keys or where clauses are passed through wsUtils.ProtectArgument before sending.
 * Replies come back as a result string, which ParseResults checks, plus dataset XML text, which
 * QlmXmlUtils.LoadDataSetFromXml turns into a DataSet. GetDataSetBatched depends on
 * GetMaxPrimaryKey and SerializeDataSet, and UpdateDataSet falls back to UpdateDataSetFromFile.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Data;
using System.Xml.Serialization;
using QlmLicenseLib.QlmWebService;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    /// <summary>
    /// Main QlmLicense class - provides access to most of the QLM functions
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Update the database with the full path to the dataset file
        /// This gives us a little extra flexibility in the methods we take to
        /// commit updates to the database.
        /// The calling application must remove the file when finished.
        /// </summary>
        /// <param name="webServiceUrl">Url of the web service operation</param>
        /// <param name="dataSetFile">Full path to the dataset file</param>
        /// <param name="table">name of the table to update</param>
        /// <param name="batchSize">batch size</param>
        /// <param name="errorMessage">The error message returned from the operation</param>        
        /// <returns>true if successful, false otherwise</returns>
        public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
        {
            // retVal stays false unless a ParseResults call succeeds. errorMessage is appended to
            // with +=, so text from SplitXmlFile and from several failures can end up joined in
            // one string.
            bool retVal = false;
            errorMessage = string.Empty;

            // The missing-file and empty-file checks run before the try block. These exceptions
            // therefore reach the caller directly instead of becoming errorMessage text.
            if (!File.Exists(dataSetFile))
            {
                throw new Exception(string.Format("The file {0} does not exist.", dataSetFile));
            }

            FileInfo fileInfo = new FileInfo(dataSetFile);
            if (fileInfo.Length == 0)
            {
                throw new Exception(string.Format("The file {0} is empty.", dataSetFile));
            }

            bool sendDataSetAsBytes = false;
            bool sendCompressedXmlData = false;
            string linqDataSet = string.Empty;
            byte[] theDataAsBytes = null;
            // Size threshold for archives: 1024 * 1024 = 1,048,576 bytes. A .gz or .zip file
            // larger than this is unpacked and split into pieces. One at or below this size is
            // sent whole as raw bytes.
            int maxFileSizeToCompress = 1024 * 1024;  // 1 Mb

            // Based upon the file extension, we know if we need to convert it to a
            // byte array and send that byte array compressed, or if we need to split it up
            // into manageable pieces.
            try
            {
                // The comparison uses the lower-cased extension, so ".ZIP" and ".Gz" also match.
                // Any other extension leaves both flags false, and the file is then sent as a
                // single XML piece by the else branch below.
                string ext = Path.GetExtension(dataSetFile).ToLower();
                if (ext == ".gz" || ext == ".zip")
                {
                    FileInfo fi = new FileInfo(dataSetFile);
                    // Example: a 3,000,000-byte .zip sets sendCompressedXmlData and is not read
                    // here. A 500,000-byte .gz is read fully into theDataAsBytes.
                    if (fi.Length > maxFileSizeToCompress)
                    {
                        sendCompressedXmlData = true;

                    }
                    else
                    {
                        sendDataSetAsBytes = true;
                        theDataAsBytes = File.ReadAllBytes(dataSetFile);
                    }
                }

                // One-shot path for small archives. The archive bytes are sent unchanged with the
                // final flag false, and the single reply is parsed once.
                if (sendDataSetAsBytes)
                {
                    // The table name is protected with the admin key. The loop below repeats this
                    // for every piece it sends.
                    string encryptedTable = wsUtils.ProtectArgument(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    // UseNetCoreServer chooses the transport. The extension method takes the
                    // address from GetWebServiceUrl, while the QlmService client is built from the
                    // raw URL, GUID and enableSoapExtension.
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        linqDataSet = QlmLicenseWebServiceExtensions.UpdateDataSetEx(this, GetWebServiceUrl(webServiceUrl), encryptedTable, theDataAsBytes, false);
                    }
                    else
                    {
                        QlmService dataAccessInterface = CreateService(webServiceUrl, GUID, enableSoapExtension);
                        // .Result blocks until the async call finishes. A fault therefore arrives
                        // wrapped in an AggregateException, which the catch near the end of the
                        // method inspects.
                        linqDataSet = dataAccessInterface.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension, encryptedTable, theDataAsBytes, false).Result.result;
                    }
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string parsedErrorMessage = string.Empty;
                    // ParseResults decides success from the server's result string. licenseInfo is
                    // a fresh object supplied only to satisfy the ref parameter and is not read
                    // afterwards.
                    if (ParseResults(linqDataSet, ref licenseInfo, ref parsedErrorMessage))
                    {
                        retVal = true;
                    }
                    else
                    {
                        errorMessage += parsedErrorMessage;
                        retVal = false;
                    }
                }
                else
                {
                    // bNeedToDelete is set only for split pieces, which this method created
                    // itself. The caller's own file goes through the else branch, where it stays
                    // false, so that file is never deleted here.
                    List<String> dataSetFileList = null;
                    bool bNeedToDelete = false;
                    if (sendCompressedXmlData)
                    {
                        // Break up the datafile into something more managable
                        string xmlDataFile = Path.ChangeExtension(dataSetFile, ".xml");
                        if (ext == ".gz" || ext == ".zip")
                        {
                            SaveFileFromZipFile(dataSetFile, xmlDataFile);
                        }

                        // SplitXmlFile breaks the unpacked XML on "Table" elements using batchSize
                        // and returns the paths of the pieces. Any error text it produces is
                        // written into errorMessage through the ref parameter.
                        dataSetFileList = IsXmlArgument.SplitXmlFile(xmlDataFile, "Table", batchSize, ref errorMessage);
                        
                        if (ext == ".gz" || ext == ".zip")
                        {
                            // Delete the large ondisk xml file
                            try
                            {
                                // Once the pieces exist, the large unpacked XML is no longer read.
                                // Any failure to delete it is ignored, so it cannot abort the
                                // upload.
                                File.Delete(xmlDataFile);
                            }
                            catch
                            {
                            }
                        }
                        bNeedToDelete = true;
                    }
                    else
                    {
                        dataSetFileList = new List<string>();
                        dataSetFileList.Add(dataSetFile);
                    }
                   
                    // An empty list is treated as success. The method returns true at once, even
                    // if SplitXmlFile has already put text into errorMessage.
                    if (dataSetFileList.Count == 0)
                    {
                        return true;
                    }

                    // firstRun is sent as false for the first piece and becomes true only after a
                    // piece succeeds. Three pieces are therefore sent with false, true, true.
                    // Because any failure returns immediately, true is never sent before a false
                    // call has succeeded.
                    bool firstRun = false;
                    foreach(var thisDataSetFile in dataSetFileList)
                    {
                        XmlDocument ds = new XmlDocument();
                        // With XmlResolver set to null, LoadXml does not resolve external DTDs or
                        // entities referenced by the piece.
                        ds.XmlResolver = null;
                        // Open the file up using the standard IO methods.
                        string newXmlData = File.ReadAllText(thisDataSetFile);
                        // Each piece is read as text and passed through SanitizeXmlArgument before
                        // parsing. The bytes sent come from ds.InnerXml, so the server receives
                        // the re-serialized document rather than the raw file text.
                        string remappedData = SanitizeXmlArgument(newXmlData);
                        ds.LoadXml(remappedData);

                        string encryptedTable = wsUtils.ProtectArgument(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                        byte[] theBytes = StringToBytes(ds.InnerXml);

                        string dataSetResults = string.Empty;
                        if (UseNetCoreServer(webServiceUrl))
                        {
                            dataSetResults = QlmLicenseWebServiceExtensions.UpdateDataSetEx(this, GetWebServiceUrl(webServiceUrl), encryptedTable, theBytes, firstRun);
                        }
                        else
                        {
                            dataSetResults = CreateService(webServiceUrl, GUID, enableSoapExtension).UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension, encryptedTable, theBytes, firstRun).Result.result;
                        }

                        ILicenseInfo licenseInfo = new LicenseInfo();
                        string parsedErrorMessage = string.Empty;
                        // On success firstRun turns true. On failure the parsed message is
                        // appended and the method returns false at once, so later pieces are not
                        // sent.
                        if (ParseResults(dataSetResults, ref licenseInfo, ref parsedErrorMessage))
                        {
                            firstRun = true;
                            retVal = true;
                        }
                        else
                        {
                            errorMessage += parsedErrorMessage;
                            return false;
                        }                        
                        // Remove the temporary file if required
                        if(bNeedToDelete)
                        {
                            try
                            {
                                // A temporary piece is deleted only after the server has accepted
                                // it. Deletion errors are ignored so they do not stop the
                                // remaining pieces.
                                File.Delete(thisDataSetFile);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch (WebException e)
            {
                // The text of a WebException is appended after the resource prefix, and retVal
                // keeps whatever value it had reached.
                errorMessage += Resources.ResExceptionContactingLicenseServer + e.Message;
            }
            catch (AggregateException ae)
            {
                // Only the specific HRESULT compared here triggers the fallback. Any other
                // AggregateException is absorbed, and the method returns the current retVal
                // without adding to errorMessage.
                int nHr = Marshal.GetHRForException(ae);
                if (nHr == -2146233088)
                {
                    // Fall back to the older update operation
                    string dataSetResults = string.Empty;
                    // The fallback resends the whole original file in one call through
                    // UpdateDataSetFromFile. Its out string holds the server reply, which is
                    // parsed next; its bool return value is not used.
                    UpdateDataSetFromFile(webServiceUrl, dataSetFile, table, out dataSetResults);
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string parsedErrorMessage = string.Empty;
                    if (ParseResults(dataSetResults, ref licenseInfo, ref parsedErrorMessage))
                    {
                        retVal = true;
                    }
                    else
                    {
                        errorMessage += parsedErrorMessage;
                        retVal = false;
                    }
                }
            }
            // True only if the last server reply that was parsed, or every piece in split mode,
            // was accepted.
            return retVal;
        }

        /// <summary>
        /// Get the largest value of the primary key in the specified table.
        /// </summary>
        /// <param name="webServiceUrl">Url of the web service operation</param>
        /// <param name="tableName">table name</param>
        /// <param name="primaryKey">primary key of the table</param>
        /// <returns>the largest primary key value, -1 if none was found</returns>
        private long GetMaxPrimaryKey(string webServiceUrl, String tableName, String primaryKey)
        {
            // -1 serves both as the "nothing found" result and as the lower bound placed in the
            // filter built below.
            long retVal = -1;
            string filter = string.Empty;
            try
            {                
                // With primaryKey "CustomerID", the filter is " CustomerID > -1  Order By
                // CustomerID DESC". Together with the row limit of 1 passed next, the single row
                // returned is the one with the largest key.
                filter = String.Format(" {0} > {1}  Order By {0} DESC", primaryKey, retVal.ToString());

                string dataSet = string.Empty;
                string errorMessage = string.Empty;
                // GetCompressedDataSetEx fills dataSet through ref and puts the server's result
                // string into the out variable named errorMessage. That variable is what
                // ParseResults checks next.
                GetCompressedDataSetEx(webServiceUrl, tableName, filter, 1, ref dataSet, out errorMessage);
                ILicenseInfo licenseInfo = new LicenseInfo();
                string parsedErrorMessage = string.Empty;
                if (ParseResults(errorMessage, ref licenseInfo, ref parsedErrorMessage))
                {
                    DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            DataTable dt = ds.Tables[0];
                            if (dt != null)
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    // Convert.ToInt64 accepts either int or long column values. A
                                    // DBNull value throws, and the catch below turns that into the
                                    // -1 result.
                                    retVal = System.Convert.ToInt64(ds.Tables[0].Rows[0][primaryKey]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether from the network, parsing or conversion, is logged together
                // with the filter, and the method still returns -1.
                string exceptionInfo = string.Format("Exception getting last id from the server. Filter: {0}. Exception: {1}", filter, ex.Message);
                LogEvent(1, 610, THIS_MODULE, exceptionInfo);
            }
            return retVal;
        }

        /// <summary>
        /// Get a batch of records from the specified table.  You can specific a query
        /// to limit results.  It uses a primary key to determine where to start, so the query
        /// you specify must work with that independently.
        /// </summary>
        /// <param name="webServiceUrl">Url of the web service operation</param>
        /// <param name="tableName">table name</param>
        /// <param name="primaryKey">primary key of the table</param>
        /// <param name="batchSize">batch size</param>
        /// <param name="query">query</param>
        /// <param name="dataSet">The data set returned from the operation</param>
        /// <param name="errorMessage">the error message</param>
        /// <returns>true if successful, false otherwise</returns>
        public bool GetDataSetBatched(string webServiceUrl, String tableName, string primaryKey, int batchSize, string query, out string dataSet, out string errorMessage)
        {
            // retVal becomes true after any request whose reply parses as a success. A later
            // failed request does not set it back to false.
            bool retVal = false;
            errorMessage = string.Empty;            
            dataSet = string.Empty;
            DataSet returnedDataSet = null;
            // lastID drives the paging. 0 means start from the lowest key, a positive value is the
            // last key of the previous batch, and -1 marks a short, final batch.
            long lastID = 0;
            // The upper key bound is fetched once, before paging starts. Rows whose keys exceed it
            // when the loop runs are outside every query below.
            long largestID = GetMaxPrimaryKey(webServiceUrl, tableName, primaryKey);
            // upperLimit is the row cap for each request. It is changed to -1, meaning no cap,
            // only when a key value cannot be read as an integer.
            int upperLimit = batchSize;

            bool timeout = false;
            string mySQLQuery = string.Empty;
            try
            {
                do
                {
                    // The query is rebuilt on every pass from the caller's condition. Example:
                    // query "Status = 1", key "ID", largest 250, lastID 100 gives "Status = 1 and
                    // ID > 100 And ID <= 250 Order By ID".
                    mySQLQuery = query;
                    if (!string.IsNullOrEmpty(mySQLQuery))
                    {
                        mySQLQuery += " and ";
                    }
                    if (lastID == 0)
                    {
                        mySQLQuery += String.Format(" {0} <= {1} Order By {0}", primaryKey, largestID.ToString());
                    }
                    else
                    {
                        mySQLQuery += String.Format(" {0} > {1} And {0} <= {2} Order By {0}", primaryKey, lastID, largestID);
                        // lastID is reset to 0 right after use. A pass that returns no rows, or
                        // whose reply fails to parse, therefore leaves it at 0, which ends the
                        // loop.
                        lastID = 0;
                    }
                    // timeout is cleared on every pass. Only the catch further down sets it, to
                    // force one more pass.
                    timeout = false;
                    string dataSetResults = string.Empty;
                    // The caller's dataSet out parameter doubles as the buffer for each batch's
                    // XML. If no batch is ever merged, whatever text the last request left there
                    // is what the caller receives.
                    GetCompressedDataSetEx(webServiceUrl, tableName, mySQLQuery, upperLimit, ref dataSet, out dataSetResults);
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    // ParseResults writes straight into the caller's errorMessage, so after the
                    // loop it reflects the last request made.
                    if (ParseResults(dataSetResults, ref licenseInfo, ref errorMessage))
                    {
                        retVal = true;
                        DataSet newDataSet = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                        if (newDataSet != null)
                        {
                            if (newDataSet.Tables.Count > 0)
                            {
                                DataTable dt = newDataSet.Tables[0];
                                if (dt != null)
                                {
                                    if (dt.Rows.Count > 0)
                                    {
                                        int rowCount = newDataSet.Tables[0].Rows.Count;
                                        // The paging key is read only while a row cap is in force.
                                        // Under the -1 cap, lastID is not updated from the rows.
                                        if (upperLimit != -1)
                                        {
                                            int lastRow = rowCount - 1;
                                            object idAsObject = newDataSet.Tables[0].Rows[lastRow][primaryKey];
                                            if (idAsObject != null)
                                            {
                                                try
                                                {
                                                    // A boxed Int32 is unboxed as int, and anything else
                                                    // is unboxed as long. Any other type, such as
                                                    // decimal or DBNull, throws and lands in the catch.
                                                    if (idAsObject.GetType().Name == "Int32")
                                                    {
                                                        lastID = (int)idAsObject;
                                                    }
                                                    else
                                                    {
                                                        lastID = (long)idAsObject;
                                                    }
                                                }
                                                catch
                                                {
                                                    // The key could not be read, so get everything in one request.
                                                    upperLimit = -1;
                                                    // continue inside a do-while jumps to the while
                                                    // test, where timeout being true forces another
                                                    // pass. lastID is 0 at this point, so that pass
                                                    // queries again from the lowest key with no row cap
                                                    // and merges its rows into those already collected.
                                                    timeout = true;
                                                    continue;
                                                }
                                            }
                                        }
                                        // A batch shorter than batchSize is the last one. Example:
                                        // batchSize 100, keys 1 to 250. The passes end on keys
                                        // 100, 200 and 250; the third pass returns 50 rows, so
                                        // lastID becomes -1 and the loop stops.
                                        if (rowCount < batchSize)
                                        {
                                            lastID = -1;
                                        }
                                        // The first non-empty batch becomes the result. Later
                                        // batches are added to it with DataSet.Merge.
                                        if(returnedDataSet == null)
                                        {
                                            returnedDataSet = newDataSet;
                                        }
                                        else
                                        {
                                            returnedDataSet.Merge(newDataSet);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                while (lastID > 0 | timeout);

                if (returnedDataSet != null)
                {
                    // The merged DataSet is serialized back to XML text, replacing the last
                    // batch's text in the out parameter. If nothing was merged, that text is left
                    // as it was.
                    dataSet = SerializeDataSet(returnedDataSet);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends paging. It is logged, and the method returns whatever retVal
                // had reached, with dataSet holding its current text.
                LogEvent(1, 615, THIS_MODULE, ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Convert a DataSet to an XML String for transport.
        /// </summary>
        /// <param name="xmlDS">The DataSet</param>
        /// <returns>DataSet String</returns>
        private static string SerializeDataSet(System.Data.DataSet xmlDS)
        {
            // The DataSet is serialized with XmlSerializer into a StreamWriter over a memory
            // stream, and the bytes are decoded as UTF-8, which matches the StreamWriter's default
            // encoding. Any exception gives an empty string, the same value an empty result would
            // give.
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (TextWriter writer = new StreamWriter(stream))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(DataSet));
                        serializer.Serialize(writer, xmlDS);
                        return Encoding.UTF8.GetString(stream.ToArray());
                    }
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Update the database with the full path to the dataset file
        /// This gives us a little extra flexibility in the methods we take to
        /// commit updates to the database.
        /// The calling application must remove the file when finished.
        /// </summary>
        /// <param name="webServiceUrl">Url of the web service operation</param>
        /// <param name="dataSetFile">Full path to the dataset file</param>
        /// <param name="table">name of the table to update</param>
        /// <param name="errorMessage">The error message returned from the operation</param>        
        /// <returns>true if successful, false otherwise</returns>
        private bool UpdateDataSetFromFile(string webServiceUrl, string dataSetFile, string table, out string errorMessage)
        {
            // This method does not report success through its return value. The server's reply
            // string goes into errorMessage, and callers such as UpdateDataSet run ParseResults on
            // it.
            bool retVal = false;
            errorMessage = string.Empty;

            // The existence check runs before the try, so its exception goes straight to the
            // caller. Unlike UpdateDataSet, an empty file is not rejected.
            if (!File.Exists(dataSetFile))
            {
                throw new Exception(String.Format("The file {0} does not exist.", dataSetFile));
            }

            byte[] theDataAsBytes = null;

            string ext = Path.GetExtension(dataSetFile).ToLower();
            // Archives are sent as raw bytes whatever their size, with no splitting or unpacking.
            if(ext == ".gz" || ext == ".zip")
            {
                theDataAsBytes = File.ReadAllBytes(dataSetFile);
            } 
            else
            {
                // Load the file in the dataset and transform it into an XML string.
                string xmlFileContents = File.ReadAllText(dataSetFile, Encoding.UTF8); 

                // Other files are read as UTF-8 text and converted with StringToBytes. There is no
                // SanitizeXmlArgument or XML parsing here, unlike the split path in UpdateDataSet.
                theDataAsBytes = StringToBytes(xmlFileContents);
            }


            try
            {
                // As in UpdateDataSet, only the table name is protected with the admin key; the
                // data bytes are sent as they are.
                string encryptedTable = wsUtils.ProtectArgument(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // This is the single-call update operation, which takes no first-run flag.
                    errorMessage = QlmLicenseWebServiceExtensions.UpdateDataSet(this, GetWebServiceUrl(webServiceUrl), encryptedTable, theDataAsBytes);
                }
                else
                {
                    QlmService dataAccessInterface = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    errorMessage = dataAccessInterface.UpdateDataSetAsync(QlmWebServiceUtils.soapExtension, encryptedTable, theDataAsBytes).Result.result;
                }

            }
            catch (WebException e)
            {
                // A WebException is turned into a ConstructErrorResponse string in errorMessage.
                // Other exceptions, including an AggregateException from .Result, propagate to the
                // caller; from the fallback in UpdateDataSet, that means out of UpdateDataSet
                // itself.
                errorMessage = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
            return retVal;
        }

        /// <summary>
        /// Get a list of all the customer emails - uses the primary email field.
        /// This is used by the plugins that allow you to inform your customers of new versions/revisions.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the web service</param>        
        /// <returns>Customer email list</returns>
        public DataSet GetCustomerEmails(string webServiceUrl)
        {
            // Both checks run before the try block, so anything they throw reaches the caller
            // directly.
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            string retDataSet = string.Empty;
            DataSet retVal = null;

            try
            {
                string table = "Customers";
                // The fixed table name "Customers" is protected with the admin key.
                string encryptedTable = wsUtils.ProtectArgument(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
                string response = string.Empty;

                // The clause is sent as it is: it keeps rows whose Email is not empty and sorts
                // them by Email.
                string order = " Where Email <> '' ORDER BY Email ";

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The extension call fills retDataSet by ref, and its return value is not
                    // kept. On either path, the result string is not checked with ParseResults.
                    QlmLicenseWebServiceExtensions.GetCustomerEmails(this, GetWebServiceUrl(webServiceUrl), encryptedTable, order, ref retDataSet);
                }
                else
                {
                    QlmService dataAccessInterface = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetCustomersEmailsRequest request = new QlmAspService.GetCustomersEmailsRequest(QlmWebServiceUtils.soapExtension, encryptedTable, order);
                    QlmAspService.GetCustomersEmailsResponse result = dataAccessInterface.GetCustomersEmailsAsync(request).Result;
                    retDataSet = result.dataSet;
                    response = result.result;
                }
            }
            catch (WebException e)
            {
                LogEvent(1, 585, THIS_MODULE, string.Format("GetCustomerEmails - Error: {0}", e.Message));
            }

            // Parsing runs even after a logged WebException, when retDataSet may still be empty.
            // The outcome then depends on what LoadDataSetFromXml returns for that text.
            retVal = QlmXmlUtils.LoadDataSetFromXml(retDataSet);

            if (retVal != null)
            {
                try
                {
                    // Set the CustomerID as the primary key.
                    DataColumn[] pk = new DataColumn[1];
                    // CustomerID becomes the primary key of the first table, which lets callers
                    // use Rows.Find. If setting the key throws, for example on duplicate
                    // CustomerID values, the error is logged and the DataSet is returned without a
                    // key.
                    DataColumn column = retVal.Tables[0].Columns["CustomerID"];
                    pk[0] = column;
                    retVal.Tables[0].PrimaryKey = pk;
                }
                catch (Exception e)
                {
                    LogEvent(1, 585, THIS_MODULE, string.Format("GetCustomerEmails - Error: {0}", e.Message));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns a list of all the customers in your database - You can limit the results by specifying a field
        /// and a value (you can use = or like, as an example)
        /// </summary>
        /// <param name="webServiceUrl">The URL to the web service</param>
        /// <param name="fieldName">Name of the column</param>
        /// <param name="fieldOperator">Operator to use, as an example = or like</param>
        /// <param name="fieldValue">What you are looking for - the value to compare the column to.</param>
        /// <param name="response">Response from the operation</param>
        /// <returns>Table in a dataset format</returns>
        public DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            string retDataSet = string.Empty;
            DataSet retVal = null;

            try
            {
                // Only the field name is protected. fieldOperator and fieldValue are sent exactly
                // as the caller gives them.
                string encryptedFieldName = wsUtils.ProtectArgument(fieldName, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // response carries the server's result string back to the caller without being
                    // parsed here.
                    response = QlmLicenseWebServiceExtensions.GetCustomersInfo(this, GetWebServiceUrl(webServiceUrl), encryptedFieldName, fieldOperator, fieldValue, ref retDataSet);
                }
                else
                {
                    QlmService dataAccessInterface = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    // retDataSet is still empty when it is placed in the request. The dataset is
                    // taken from the response instead.
                    QlmAspService.GetCustomersInfoRequest request = new QlmAspService.GetCustomersInfoRequest(QlmWebServiceUtils.soapExtension, encryptedFieldName, fieldOperator, fieldValue, retDataSet);
                    QlmAspService.GetCustomersInfoResponse result = dataAccessInterface.GetCustomersInfoAsync(request).Result;
                    response = result.result;
                    retDataSet = result.dataSet;
                }
            }
            catch (WebException e)
            {
                // On a network error, response receives a ConstructErrorResponse string, and
                // parsing below runs on the empty retDataSet.
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // The post-processing is the same as in GetCustomerEmails: load the XML, then try to
            // set CustomerID as the primary key.
            retVal = QlmXmlUtils.LoadDataSetFromXml(retDataSet);

            if (retVal != null)
            {
                try
                {
                    // Set the CustomerID as the primary key.
                    DataColumn[] pk = new DataColumn[1];
                    DataColumn column = retVal.Tables[0].Columns["CustomerID"];
                    pk[0] = column;
                    retVal.Tables[0].PrimaryKey = pk;
                }
                catch (Exception e)
                {
                    // A key failure is only logged, so the DataSet is still returned.
                    LogEvent(1, 585, THIS_MODULE, string.Format("GetCustomersInfo - Error: {0}", e.Message));

                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns a list of all the customers in your database - You can limit the results by specifying a field
        /// and a value (you can use = or like, as an example)
        /// </summary>
        /// <param name="webServiceUrl">The URL to the web service</param>
        /// <param name="fieldName">Name of the column</param>
        /// <param name="fieldOperator">Operator to use, as an example = or like</param>
        /// <param name="fieldValue">What you are looking for - the value to compare the column to.</param>
        /// <returns>Customer information list</returns>
        public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue)
        {
            // The response string from GetCustomersInfo is discarded here. Failures show up only
            // as a null result or as null entries in the array.
            string response = string.Empty;
            IQlmCustomerInfo[] retVal = null;
            // Get the list of customers
            DataSet customerInfo = GetCustomersInfo(webServiceUrl, fieldName, fieldOperator, fieldValue, out response);
            if (customerInfo != null)
            {
                if (customerInfo.Tables.Count > 0)
                {
                    int customerCount = customerInfo.Tables[0].Rows.Count;
                    // If there is no DataSet, no table or no rows, the method returns null rather
                    // than an empty array.
                    if (customerCount > 0)
                    {
                        // The array is sized to the row count. A slot stays null when its row
                        // cannot be converted.
                        retVal = new QlmCustomerInfo[customerCount];

                        // ii advances for every row, including rows that failed, so retVal[n]
                        // always corresponds to row n.
                        int ii = 0;
                        foreach (DataRow customer in customerInfo.Tables[0].Rows)
                        {
                            try
                            {
                                // Each optional column is read in its own try, so an absent or
                                // malformed column just keeps its default. Example: "True" gives
                                // true, while "1" makes Convert.ToBoolean throw and leaves false.
                                bool includeInMailList = false;
                                try
                                {
                                    includeInMailList = System.Convert.ToBoolean(customer["IncludeInMailList"].ToString());
                                }
                                catch
                                {
                                    // Either the column does not exist or the data value is corrupted.
                                }

                                bool privacyConsent = false;
                                try
                                {
                                    privacyConsent = System.Convert.ToBoolean(customer["PrivacyConsent"].ToString());
                                }
                                catch
                                {
                                    // Either the column does not exist or the data value is corrupted.
                                }

                                string organizationName = string.Empty;
                                try
                                {
                                    if (!customer.IsNull("OrganizationName"))
                                    {
                                        organizationName = customer["OrganizationName"].ToString();
                                    }
                                }
                                catch
                                {
                                }

                                string organizationNotes = string.Empty;
                                try
                                {
                                    if (!customer.IsNull("OrganizationNotes"))
                                    {
                                        organizationNotes = customer["OrganizationNotes"].ToString();
                                    }
                                }
                                catch
                                {
                                }

                                // The default of -1 survives only when the column is null or
                                // missing. A present but unparsable value is replaced with 0 by
                                // TryParse, so "abc" gives 0 and "42" gives 42.
                                int organizationID = -1;
                                try
                                {
                                    if (!customer.IsNull("OrganizationID"))
                                    {
                                        int.TryParse(customer["OrganizationID"].ToString(), out organizationID);
                                    }
                                }
                                catch
                                {
                                }

                                string loginName = string.Empty;
                                try
                                {
                                    if (!customer.IsNull("LoginName"))
                                    {
                                        loginName = customer["LoginName"].ToString();
                                    }
                                }
                                catch
                                {
                                }

                                string userData1 = string.Empty;
                                try
                                {
                                    if (!customer.IsNull("UserData1"))
                                    {
                                        userData1 = customer["UserData1"].ToString();
                                    }
                                }
                                catch
                                {
                                }

                                string externalID = string.Empty;
                                try
                                {
                                    if (!customer.IsNull("ExternalID"))
                                    {
                                        externalID = customer["ExternalID"].ToString();
                                    }
                                }
                                catch
                                {
                                }

                                string emailDistributionList = string.Empty;
                                try
                                {
                                    if (!customer.IsNull("EmailDistributionList"))
                                    {
                                        emailDistributionList = customer["EmailDistributionList"].ToString();
                                    }
                                }
                                catch
                                {
                                }

                                // The required columns are read without individual guards. If any
                                // one is missing, the outer catch absorbs the exception and this
                                // row's slot stays null.
                                QlmCustomerInfo currentCustomer = new QlmCustomerInfo(
                                        customer["FullName"].ToString(),
                                        customer["Email"].ToString(),
                                        customer["Phone"].ToString(),
                                        customer["Fax"].ToString(),
                                        customer["Mobile"].ToString(),
                                        customer["Company"].ToString(),
                                        customer["Address1"].ToString(),
                                        customer["Address2"].ToString(),
                                        customer["State"].ToString(),
                                        customer["Country"].ToString(),
                                        customer["IPAddress"].ToString(),
                                        customer["Zip"].ToString(),
                                        customer["City"].ToString(),
                                        customer["Notes"].ToString(),
                                        customer["CreatedByAffiliate"].ToString(),
                                        customer["CustomerID"].ToString(),
                                    includeInMailList, privacyConsent,
                                    organizationID,
                                    loginName, userData1, externalID, emailDistributionList);


                                retVal[ii] = currentCustomer;
                                // Organization notes and name are set on OrganizationInfo after
                                // construction, not passed to the constructor.
                                retVal[ii].OrganizationInfo.OrganizationNotes = organizationNotes;
                                retVal[ii].OrganizationInfo.OrganizationName = organizationName;
                                // Date columns are cast directly. A non-DateTime value throws into
                                // the outer catch after the object is already stored, leaving any
                                // later dates unset on that entry.
                                if (!customer.IsNull("CreationDate"))
                                {
                                    retVal[ii].CreationDate = (System.DateTime)customer["CreationDate"];
                                }
                                if (!customer.IsNull("ModifiedDate"))
                                {
                                    retVal[ii].ModifiedDate = (System.DateTime)customer["ModifiedDate"];
                                }
                                if (!customer.IsNull("PrivacyConsentLastUpdate"))
                                {
                                    retVal[ii].PrivacyConsentLastUpdate = (System.DateTime)customer["PrivacyConsentLastUpdate"];
                                }
                            }
                            catch
                            {
                            }
                            ii++;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get all the user customer information.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the web service</param>
        /// <param name="activationKey">used to find the record to be returned</param>
        /// <returns>Customer information from the web service</returns>
        public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
        {
            string response = string.Empty;

            IQlmCustomerInfo retVal = null;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            DataSet ds = null;
            string dataSet = string.Empty;

            // Dashes are removed before use, so "AB12-CD34" becomes "AB12CD34". A null key throws
            // here, outside the try.
            activationKey = activationKey.Replace("-", "");

            try
            {
                // Two request shapes are prepared. One is the bare key, for the activation-key
                // request. The other is a column name, "=" and a quoted value, for the field-based
                // request used by the extension path and by the fallback.
                string encAlinqKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                string encWhere = wsUtils.ProtectArgument("ActivationKey", wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                string linqSign = "=";
                // Single quotes in the key are doubled inside the quoted value, so "AB'C" becomes
                // "'AB''C'". This value is sent as it is; only the column name is protected.
                string linqValue = "'" + activationKey.Replace("'", "''") + "'";

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The extension call fills dataSet by ref, and its return value is not kept.
                    QlmLicenseWebServiceExtensions.GetCustomerInfo(this, GetWebServiceUrl(webServiceUrl), encWhere, linqSign, linqValue, ref dataSet);
                }
                else
                {
                    QlmService dataAccessInterface = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetCustomerInfoFromActivationKeyRequest request = new QlmAspService.GetCustomerInfoFromActivationKeyRequest(QlmWebServiceUtils.soapExtension, encAlinqKey, dataSet);
                    try
                    {
                        QlmAspService.GetCustomerInfoFromActivationKeyResponse result = dataAccessInterface.GetCustomerInfoFromActivationKeyAsync(request).Result;
                        response = result.result;
                        dataSet = result.dataSet;
                    }
                    catch (AggregateException ae)
                    {
                        // On a schema mismatch, fall back to the older request.
                        if (Marshal.GetHRForException(ae) == -2146233088)
                        {
                            try
                            {
                                QlmAspService.GetCustomerInfoRequest request2 = new QlmAspService.GetCustomerInfoRequest(QlmWebServiceUtils.soapExtension, encWhere, linqSign, linqValue, dataSet);

                                QlmAspService.GetCustomerInfoResponse result = dataAccessInterface.GetCustomerInfoAsync(request2).Result;
                                response = result.result;
                                dataSet = result.dataSet;
                            }
                            catch (Exception ex)
                            {
                                // A failure in the fallback request also leaves dataSet empty, so
                                // the method returns null.
                                BuildErrorXml(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
                            }
                        }
                    }
                }

            }
            catch (WebException e)
            {
                ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // Only the first row is used. The result is null when there is no DataSet, no table or
            // no row.
            ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRow customer = ds.Tables[0].Rows[0];

                // The optional columns get the same defaults and the same parsing rules as in
                // GetCustomersInfoEx.
                bool includeInMailList = false;
                try
                {
                    includeInMailList = System.Convert.ToBoolean(customer["IncludeInMailList"].ToString());
                }
                catch
                {
                    // Either the column does not exist or the data value is corrupted.
                }

                bool privacyConsent = false;
                try
                {
                    privacyConsent = System.Convert.ToBoolean(customer["PrivacyConsent"].ToString());
                }
                catch
                {
                    // Either the column does not exist or the data value is corrupted.
                }

                string organizationName = string.Empty;
                try
                {
                    if (!customer.IsNull("OrganizationName"))
                    {
                        organizationName = customer["OrganizationName"].ToString();
                    }
                }
                catch
                {
                }

                string organizationNotes = string.Empty;
                try
                {
                    if (!customer.IsNull("OrganizationNotes"))
                    {
                        organizationNotes = customer["OrganizationNotes"].ToString();
                    }
                }
                catch
                {
                }

                int organizationID = -1;
                try
                {
                    if (!customer.IsNull("OrganizationID"))
                    {
                        int.TryParse(customer["OrganizationID"].ToString(), out organizationID);
                    }
                }
                catch
                {
                }

                string loginName = string.Empty;
                try
                {
                    if (!customer.IsNull("LoginName"))
                    {
                        loginName = customer["LoginName"].ToString();
                    }
                }
                catch
                {
                }

                string userData1 = string.Empty;
                try
                {
                    if (!customer.IsNull("UserData1"))
                    {
                        userData1 = customer["UserData1"].ToString();
                    }
                }
                catch
                {
                }

                string externalID = string.Empty;
                try
                {
                    if (!customer.IsNull("ExternalID"))
                    {
                        externalID = customer["ExternalID"].ToString();
                    }
                }
                catch
                {
                }

                string emailDistributionList = string.Empty;
                try
                {
                    if (!customer.IsNull("EmailDistributionList"))
                    {
                        emailDistributionList = customer["EmailDistributionList"].ToString();
                    }
                }
                catch
                {
                }
                // Unlike GetCustomersInfoEx, these required reads are not inside a try. A missing
                // required column throws to the caller.
                retVal = new QlmCustomerInfo(
                            customer["FullName"].ToString(),
                            customer["Email"].ToString(),
                            customer["Phone"].ToString(),
                            customer["Fax"].ToString(),
                            customer["Mobile"].ToString(),
                            customer["Company"].ToString(),
                            customer["Address1"].ToString(),
                            customer["Address2"].ToString(),
                            customer["State"].ToString(),
                            customer["Country"].ToString(),
                            customer["IPAddress"].ToString(),
                            customer["Zip"].ToString(),
                            customer["City"].ToString(),
                            customer["Notes"].ToString(),
                            customer["CreatedByAffiliate"].ToString(),
                            customer["CustomerID"].ToString(),
                            includeInMailList, privacyConsent,
                            organizationID,
                            loginName, userData1, externalID, emailDistributionList);

                retVal.OrganizationInfo.OrganizationNotes = organizationNotes;
                retVal.OrganizationInfo.OrganizationName = organizationName;
                // Each date is set in its own try, so a bad value in one column does not stop the
                // others from being set.
                try
                {
                    if (!customer.IsNull("CreationDate"))
                    {
                        retVal.CreationDate = (System.DateTime)customer["CreationDate"];
                    }
                }
                catch
                {

                }
                try
                {
                    if (!customer.IsNull("ModifiedDate"))
                    {
                        retVal.ModifiedDate = (System.DateTime)customer["ModifiedDate"];
                    }
                }
                catch
                {

                }
                try
                {
                    if (!customer.IsNull("PrivacyConsentLastUpdate"))
                    {
                        retVal.PrivacyConsentLastUpdate = (System.DateTime)customer["PrivacyConsentLastUpdate"];
                    }
                }
                catch
                {

                }
            }
            return retVal;
        }

        /// <summary>
        /// Get all the order information.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the web service</param>
        /// <param name="orderID">Order number</param>
        /// <param name="response">Return from the operation</param>
        /// <returns>Order details </returns>
        public System.Data.DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
        {
            response = string.Empty;
            System.Data.DataRowCollection retVal = null;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            string dataSet = string.Empty;
            try
            {
                // The order number is quoted, with single quotes doubled, and null is treated as
                // empty. For example, 1001 gives " where OrderID = '1001'". The whole clause is
                // then protected with the admin key.
                string where = " where OrderID = '" + (orderID ?? string.Empty).Replace("'", "''") + "'";

                string encWhere = wsUtils.ProtectArgument(where, wsUtils.AdminEncryptionKey, encryptionEncoding);
                
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetOrder(this, GetWebServiceUrl(webServiceUrl), encWhere, ref dataSet);
                }
                else
                {
                    QlmService dataAccessInterface = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    // This request is built without the soapExtension argument that most other
                    // requests in this file pass.
                    QlmAspService.GetOrderRequest request = new QlmAspService.GetOrderRequest(encWhere, dataSet);
                    QlmAspService.GetOrderResponse result = dataAccessInterface.GetOrderAsync(request).Result;
                    response = result.result;
                    dataSet = result.dataSet;
                }

            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorInfo = string.Empty;
            // Rows are returned only if ParseResults accepts the response. Otherwise the result is
            // null, even if dataset text arrived.
            if (ParseResults(response, ref licenseInfo, ref errorInfo))
            {
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The returned collection belongs to ds.Tables[0], so the table and its rows
                    // stay usable through it after the method returns.
                    retVal = ds.Tables[0].Rows;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get the users custom data
        /// </summary>
        /// <param name="webServiceUrl">The URL to the web service</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="response">The return from the operation</param>
        /// <returns>Users custom data</returns>
        public string GetUserData(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            string retVal = string.Empty;

            // Dashes are removed, then surrounding whitespace is trimmed: " AB-CD " becomes " ABCD
            // " and then "ABCD". A null key throws before the try.
            activationKey = activationKey.Replace("-", "");
            activationKey = activationKey.Trim();

            string dataSet = string.Empty;
            try
            {

                // With the key "ABCD", the clause is "where ActivationKey='ABCD'". It is protected
                // with the communication key, not the admin key.
                string where = String.Format("where ActivationKey='{0}'", activationKey.Replace("'", "''"));

                string encWhere = wsUtils.ProtectArgument(where, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetUserData(this, GetWebServiceUrl(webServiceUrl), encWhere, ref dataSet);
                }
                else
                {
                    QlmService dataAccessInterface = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetUserDataRequest request = new QlmAspService.GetUserDataRequest(QlmWebServiceUtils.soapExtension, encWhere, dataSet);
                    QlmAspService.GetUserDataResponse result = dataAccessInterface.GetUserDataAsync(request).Result;
                    response = result.result;
                    dataSet = result.dataSet;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // The response is returned to the caller without being parsed. Any dataset that
            // arrived is read regardless.
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRow customer = ds.Tables[0].Rows[0];
                if (customer != null)
                {
                    try
                    {
                        // A DBNull value gives an empty string through ToString. A missing column
                        // is caught and also leaves the empty default.
                        retVal = customer["UserData1"].ToString();
                    }
                    catch
                    {
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Update the customer users custom data
        /// </summary>
        /// <param name="webServiceUrl">The URL to the web service</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="userData">user custom data</param>
        /// <param name="errorMessage">The return from the operation</param>
        /// <returns>Success or failure</returns>
        public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            string response = string.Empty;
            try
            {
            
                // The key is protected exactly as passed, with no dash removal or trimming, unlike
                // the getters in this file. userData is sent as it is.
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SetUserData(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, userData);
                }
                else
                {
                    response = CreateService(webServiceUrl, GUID, enableSoapExtension).SetUserDataAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, userData).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();

            // On failure ParseResults fills errorMessage. A WebException reply built by
            // ConstructErrorResponse is parsed the same way, so the bool reflects it too.
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// Update the user data
        /// </summary>
        /// <param name="webServiceUrl">The URL to the web service</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer id.</param>
        /// <param name="userData">user custom data</param>
        /// <param name="errorMessage">The return from the operation</param>
        /// <returns>Success or failure</returns>
        public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            string response = string.Empty;
            try
            {
                // Only the activation key is protected; computerID and userData are sent as given.
                // As in SetUserData, dashes are not removed.
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SetUserDataInActivationLog(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, userData);
                }
                else
                {
                    response = CreateService(webServiceUrl, GUID, enableSoapExtension).SetUserDataInActivationLogAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, userData).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            // Success or failure is decided the same way as in SetUserData.
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// Get the users custom data from the activation log
        /// </summary>
        /// <param name="webServiceUrl">The URL to the web service</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer id.</param>
        /// <param name="response">The return from the operation</param>
        /// <returns>Users custom data</returns>
        public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;
            
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            string retVal = string.Empty;

            activationKey = activationKey.Replace("-", "");
            activationKey = activationKey.Trim();

            string dataSet = string.Empty;

            try
            {
                // Both values are quoted with single quotes doubled, and a null computerID becomes
                // empty. Key "ABCD" and computer "PC'1" give "where ActivationKey='ABCD' and
                // computerID='PC''1'".
                string where = String.Format("where ActivationKey='{0}' and computerID='{1}'", activationKey.Replace("'", "''"), (computerID ?? string.Empty).Replace("'", "''"));

                string encWhere = wsUtils.ProtectArgument(where, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetUserDataFromActivationLog(this, GetWebServiceUrl(webServiceUrl), encWhere, ref dataSet);
                }
                else
                {
                    QlmService dataAccessInterface = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    // As in GetOrder, this request is built without the soapExtension argument.
                    QlmAspService.GetUserDataFromActivationLogRequest request = new QlmAspService.GetUserDataFromActivationLogRequest(encWhere, dataSet);
                    QlmAspService.GetUserDataFromActivationLogResponse result = dataAccessInterface.GetUserDataFromActivationLogAsync(request).Result;
                    response = result.result;
                    dataSet = result.dataSet;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // As in GetUserData, the response is not parsed. UserData1 from the first row is
            // returned, or an empty string if there is none.
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRow customer = ds.Tables[0].Rows[0];
                if (customer != null)
                {
                    try
                    {
                        retVal = customer["UserData1"].ToString();
                    }
                    catch
                    {
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get a list of name/value product properties based upon activation key for a single user
        /// </summary>
        /// <param name="webServiceUrl">url of the web services</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="response">the return from the operation</param>
        /// <returns>name value product properties list</returns>
        public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            string dataSet = string.Empty;

            activationKey = activationKey.Replace("-", "");
            activationKey = activationKey.Trim();

            try
            {
                // Here the key is protected on its own with the communication key, rather than
                // inside a where clause.
                string encAlinqKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetProductProperties(this, GetWebServiceUrl(webServiceUrl), encAlinqKey, ref dataSet);
                }
                else
                {
                    QlmService dataAccessInterface = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetProductPropertiesRequest request = new QlmAspService.GetProductPropertiesRequest(QlmWebServiceUtils.soapExtension, encAlinqKey);
                    QlmAspService.GetProductPropertiesResponse result = dataAccessInterface.GetProductPropertiesAsync(request).Result;
                    response = result.response;
                    // The property list arrives in the productProperties field of the response,
                    // not in a dataset field.
                    dataSet = result.productProperties;
                }


            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // The raw text is returned without loading it as a DataSet or running ParseResults.
            // The caller must check response; after a WebException the returned text is empty.
            return dataSet;
        }
    }
}
