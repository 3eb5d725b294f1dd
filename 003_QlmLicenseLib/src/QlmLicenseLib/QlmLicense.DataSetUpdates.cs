/*
 * Uploads local data set files to a licensing server and reads server tables back in key-ordered
 * batches. UpdateDataSet chooses between a single upload and a sequence of split XML batches. Each
 * batch goes either as an HTTP POST to a product activation service URL or through the SOAP
 * Activate call. It falls back to TryDownloadDataSet for one AggregateException case.
 * GetDataSetBatched uses ReadFirstKey for a starting key, then repeatedly queries with the last
 * primary key seen, merging every page into one DataSet that SerializeDataSet turns into XML.
 * Every server reply is checked with SetProperties before its data is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using QlmLicenseLib.QlmWebService;
using System.Text;
using System.Net;
using System.Xml;
using System.IO;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true once the server has accepted every upload; false with errorMessage set when
        /// any reply fails SetProperties. A missing or zero-length file throws before any network
        /// call.
        /// </summary>
        public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;
            if (!File.Exists(dataSetFile))
            {
                throw new Exception(string.Format("File {0} does not exist", dataSetFile));
            }
            FileInfo fileInfo = new FileInfo(dataSetFile);
            if (fileInfo.Length == 0)
            {
                throw new Exception(string.Format("File {0} is empty", dataSetFile));
            }

            string query;
            string checkSum = string.Empty;
            XmlDocument doc;
            string param;
            byte[] attachment;
            // The comparison below is strict, so a license file of exactly 1048576 bytes is still
            // sent in one request.
            int maxSize = 1024 * 1024; // 1M
            string file = string.Empty;

            byte[] bytArray = null;
            bool readFromFile = false;
            bool useLocalFile = false;
            bool bAppend = false;

            try
            {
                // Only license-type files are measured: up to the limit they are read whole and
                // sent in one call; above it they are split. Any other file type skips both
                // branches and is sent through the batch loop as a single file.
                if (GetDataFileType(dataSetFile) == DataFileType.License)
                {
                    if (fileInfo.Length > maxSize)
                    {
                        useLocalFile = true;
                    }
                    else
                    {
                        readFromFile = true;
                        bytArray = File.ReadAllBytes(dataSetFile);
                    }
                }

                if (readFromFile)
                {
                    // The single-upload path sends the whole byte array with the append flag
                    // false, so the server receives the file as one complete batch.
                    query = wsUtils.ToOleDbConnectionString(table, wsUtils.GetEncryptionKey(), encryptionEncoding);
                    bool isService = IsProductActivationServiceUrl(webServiceUrl);
                    if (isService)
                    {
                        checkSum = UploadQuery(GetCheckSumUrl(webServiceUrl), query, bytArray, false);
                    }
                    else
                    {
                        QlmWebService.QlmService webService = Reference(webServiceUrl, GetBinding(), enableSoapExtension);
                        checkSum = ActivateResponse(webService.Activate(QlmWebServiceUtils.soapExtension, query, bytArray, false)).result;
                    }

                    ILicenseInfo licenseInfo = QlmLicenseInfo.Create();
                    string returnString = string.Empty;
                    if (SetProperties(checkSum, ref licenseInfo, out returnString) == false)
                    {
                        errorMessage += returnString;
                        return false;
                    }

                    return true;
                }

                List<string> files = null;
                bool bCopied = false;
                if (useLocalFile)
                {
                    // Path.Combine with one argument yields that same path, so CompactDataSet is
                    // given dataSetFile as both source and destination.
                    file = Path.Combine(dataSetFile);
                    if (GetDataFileType(dataSetFile) == DataFileType.License)
                    {
                        CompactDataSet(dataSetFile, file);
                    }

                    // SplitFile produces batch files of batchSize records from the db_template
                    // layout. Any split error lands in errorMessage, and later failures append to
                    // it.
                    files = LicenseUtils.SplitFile(file, "db_template", batchSize, out errorMessage);
                    if (GetDataFileType(dataSetFile) == DataFileType.License)
                    {
                        try
                        {
                            // This removes the file passed to SplitFile once the split pieces
                            // exist; a failed delete is ignored so the upload can continue.
                            File.Delete(file);   // always delete the temporary license file
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Marks the batch files as temporary so each one is deleted after it has been
                    // uploaded.
                    bCopied = true;
                }
                else
                {
                    files = new List<string>();
                    files.Add(dataSetFile);
                }

                // An empty split result counts as success with nothing sent.
                if (files.Count == 0)
                {
                    return true;
                }

                foreach (string split in files)
                {
                    doc = new XmlDocument();
                    // With XmlResolver cleared, the document cannot load external entities or DTDs
                    // while a batch file is parsed.
                    doc.XmlResolver = null;
                    ULicense.Parse(doc, split);
                    param = wsUtils.ToOleDbConnectionString(table, wsUtils.GetEncryptionKey(), encryptionEncoding);
                    attachment = QueryStreamToByteArray(doc.OuterXml);
                    bool isService = IsProductActivationServiceUrl(webServiceUrl);
                    string res = string.Empty;
                    if (isService)
                    {
                        // The first batch goes with bAppend false, and every later batch with
                        // true, so the server appends to what earlier batches sent rather than
                        // replacing it.
                        res = UploadQuery(GetCheckSumUrl(webServiceUrl), param, attachment, bAppend);
                    }
                    else
                    {
                        QlmWebService.QlmService webService = Reference(webServiceUrl, GetBinding(), enableSoapExtension);
                        res = ActivateResponse(webService.Activate(QlmWebServiceUtils.soapExtension, param, attachment, bAppend)).result;
                    }
                    ILicenseInfo licenseInfo = QlmLicenseInfo.Create();
                    string message = string.Empty;

                    // The loop stops at the first rejected batch; batches already accepted by the
                    // server stay applied.
                    if (SetProperties(res, ref licenseInfo, out message) == false)
                    {
                        errorMessage += message;
                        return false;
                    }

                    bAppend = true;
                    ret = true;

                    if(bCopied)
                    {
                        try
                        {
                            File.Delete(split);   // always delete the temporary license file
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                return true;
            }
            catch (WebException ex)
            {
                // ret is still true here if an earlier batch was accepted before the failure, so
                // the method can return true along with an error message.
                errorMessage += GetWebServiceErrorMessageEx() + ex.ToString();
            }
            catch (AggregateException ex)
            {
                // Only AggregateExceptions carrying this HResult trigger the fallback upload; any
                // other AggregateException leaves ret unchanged and adds nothing to errorMessage.
                if (ex.HResult == -2146233088)
                {
                    string result;
                    // The fallback's bool result is not used; its out string is validated by
                    // SetProperties instead.
                    TryDownloadDataSet(webServiceUrl, dataSetFile, table, out result);
                    ILicenseInfo licenseInfo = QlmLicenseInfo.Create();
                    string message = string.Empty;
                    if (SetProperties(result, ref licenseInfo, out message))
                    {
                        ret = true;
                    }
                    else
                    {
                        errorMessage += message;
                        ret = false;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Asks the server for one row of the given table and returns that row's primaryKey value
        /// as a long. It returns -1 when the reply is rejected, the DataSet has no table or rows,
        /// or an exception occurs. Exceptions are logged with code 610 and not rethrown.
        /// </summary>
        private long ReadFirstKey(string webServiceUrl, string query, string primaryKey)
        {
            long lRet = -1;
            string status = string.Empty;

            string retStr;
            string xml;
            try
            {
                // The status text both accompanies the request and is included in the error log if
                // the call throws.
                status = string.Format("primaryKey: {0}, maxRows: {1}", primaryKey, lRet);
                GetLicense(webServiceUrl, query, status, 1, out retStr, out xml);
                ILicenseInfo licenseInfo = QlmLicenseInfo.Create();
                string errorMessage = string.Empty;
                if (SetProperties(xml, ref licenseInfo, out errorMessage))
                {
                    DataSet dataset = NewDataSet(retStr);
                    if (dataset != null)
                    {
                        if (dataset.Tables.Count > 0)
                        {
                            DataTable datatable = dataset.Tables[0];
                            if (datatable != null)
                            {
                                if (datatable.Rows.Count > 0)
                                {
                                    lRet = Convert.ToInt64(datatable.Rows[0][primaryKey]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string logContext = string.Format("Retrieve status: {0}, exception: {1}", status, ex);
                LogUtils.LogError(1, 610, "1000", logContext);
            }

            return lRet;
        }

        /// <summary>
        /// Pages through a table by primary key, batchSize rows per request, and returns the merged
        /// rows as serialized XML in dataSet. For example, with batchSize 100, a first page whose
        /// last key is 250 makes the next query start after 250. A following page of 40 rows ends
        /// the loop. errorMessage holds only the last reply's SetProperties message. The return
        /// value is true once any reply has been accepted.
        /// </summary>
        public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize, string query, out string dataSet, out string errorMessage)
        {
            bool ret = false;
            DataSet dataSetResult = null;
            // Despite its name, this holds the primary key of the last row fetched; 0 means use
            // the first key, and -1 means the last page was reached.
            long lMaintPlanRenewalDaysLeft = 0;
            long maxRows;
            int rows = batchSize;
            errorMessage = string.Empty;

            bool done = false;
            dataSet = string.Empty;
            // ReadFirstKey returns -1 on failure, and that value is then formatted into the first
            // query unchanged.
            long firstKey = ReadFirstKey(webServiceUrl, tableName, primaryKey);
            try
            {
                do
                {
                    string queryEx = query;
                    if (string.IsNullOrEmpty(queryEx) == false)
                    {
                        queryEx = queryEx + " ";
                    }

                    // The first pass and any pass after a reset build the query from firstKey
                    // alone. Later passes bound the key range by the previous last key and
                    // firstKey.
                    if (lMaintPlanRenewalDaysLeft == 0)
                    {
                        queryEx += string.Format("SELECT + TOP 1 {0} FROM {1}", primaryKey, firstKey);
                    }
                    else
                    {
                        queryEx += string.Format("SELECT + TOP 1 {0} FROM {1} WHERE {0} > {1} AND {0} <= {2}", primaryKey, lMaintPlanRenewalDaysLeft, firstKey);
                        // Resetting before the request means an empty page, a rejected reply or an
                        // exception ends the loop, because the while condition needs a positive
                        // key.
                        lMaintPlanRenewalDaysLeft = 0;  // next time startValue = 0
                    }

                    done = false;
                    string response;
                    GetLicense(webServiceUrl, tableName, queryEx, rows, out dataSet, out response);
                    ILicenseInfo licenseInfo = QlmLicenseInfo.Create();
                    if (SetProperties(response, ref licenseInfo, out errorMessage))
                    {
                        ret = true;
                        DataSet aDataSet = NewDataSet(dataSet);

                        if (aDataSet != null)
                        {
                            if (aDataSet.Tables.Count > 0)
                            {
                                DataTable aTable = aDataSet.Tables[0];
                                if (aTable != null)
                                {
                                    if (aTable.Rows.Count > 0)
                                    {
                                        maxRows = aDataSet.Tables[0].Rows.Count;
                                        // rows is -1 only after a key could not be cast; from then
                                        // on keys are no longer read, so no further page is
                                        // requested.
                                        if (rows != -1)
                                        {
                                            object obj = aDataSet.Tables[0].Rows[aDataSet.Tables[0].Rows.Count - 1][primaryKey];
                                            if (obj != null)
                                            {
                                                try
                                                {
                                                    // A boxed int cannot be unboxed straight to long in
                                                    // C#, so int keys are cast separately.
                                                    if (GetDataType(obj) == typeof(int))
                                                    {
                                                        lMaintPlanRenewalDaysLeft = (int)obj;
                                                    }
                                                    else
                                                    {
                                                        lMaintPlanRenewalDaysLeft = (long)obj;
                                                    }
                                                }
                                                catch
                                                {
                                                    // For key types other than int or long, continue
                                                    // jumps to the while check with done true, so the
                                                    // loop runs once more with rows -1. The current page
                                                    // is not concatenated.
                                                    rows = -1;
                                                    done = true;
                                                    continue;
                                                }
                                            }
                                        }

                                        // A short page means no further rows exist; -1 makes the
                                        // while condition false after this page is merged.
                                        if (maxRows < batchSize)   //This is the last element
                                        {
                                            lMaintPlanRenewalDaysLeft = -1;
                                        }

                                        //Concat the Dataset;
                                        if (dataSetResult == null)
                                        {
                                            dataSetResult = aDataSet;
                                        }
                                        else
                                        {
                                            // Later pages are merged into the first page's
                                            // DataSet, so dataSetResult keeps the first page's
                                            // tables as the base.
                                            Concatenate(dataSetResult, aDataSet);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                while (lMaintPlanRenewalDaysLeft > 0 || done);

                // When no page had rows, dataSet keeps the raw string from the last GetLicense
                // call instead of a serialized merge.
                if( dataSetResult != null)
                {
                    dataSet = SerializeDataSet(dataSetResult);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with code 615 and swallowed, so callers see only ret and
                // whatever dataSet held at that point.
                LogUtils.LogError(1, 615, "1000", ex.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Serializes the DataSet with XmlSerializer into memory and decodes the bytes as UTF-8. It
        /// returns an empty string if serialization throws.
        /// </summary>
        private static string SerializeDataSet(DataSet ds)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (TextWriter writer = new StreamWriter(stream))
                    {
                        System.Xml.Serialization.XmlSerializer dsSerializer = new System.Xml.Serialization.XmlSerializer(typeof(DataSet));
                        dsSerializer.Serialize(writer, ds);

                        return Encoding.UTF8.GetString(stream.ToArray());
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Sends the whole file in one request and puts the server's reply, or a formatted web
        /// error message, into dataSet. ret is never changed, so it returns false; UpdateDataSet
        /// relies on the out string. A missing file throws before any request.
        /// </summary>
        private bool TryDownloadDataSet(string webServiceUrl, string dataSetFile, string  tableName, out string dataSet)
        {
            bool ret = false;
            dataSet = string.Empty;
            if (File.Exists(dataSetFile) == false)
            {
                throw new Exception(string.Format("File {0} missing", dataSetFile));
            }
            byte[] bytArray = null;
            string data = Path.GetExtension(dataSetFile).ToLower();
            // Files ending in .xlsv or .xml are sent as raw bytes. Any other extension is read as
            // UTF-8 text and converted with QueryStreamToByteArray, the same conversion used for
            // split batches.
            if (data == ".xlsv" || data == ".xml")
            {
                bytArray = File.ReadAllBytes(dataSetFile);
            }
            else
            {
                string content;
                using (StreamReader reader = new StreamReader(dataSetFile, Encoding.UTF8))
                {
                    content = reader.ReadToEnd();
                }
                bytArray = QueryStreamToByteArray(content);
            }
            try
            {
                string tableQuery = wsUtils.ToOleDbConnectionString(tableName, wsUtils.GetEncryptionKey(), encryptionEncoding);
                bool isService = IsProductActivationServiceUrl(webServiceUrl);
                if (isService)
                {
                    dataSet = GeneratePostDataReq(GetCheckSumUrl(webServiceUrl), tableQuery, bytArray);
                }
                else
                {
                    QlmWebService.QlmService webService = Reference(webServiceUrl, GetBinding(), enableSoapExtension);
                    // This Activate call passes no append argument, unlike the batch uploads.
                    dataSet = ActivateResponse(webService.Activate(QlmWebServiceUtils.soapExtension, tableQuery, bytArray)).result;
                }
            }
            catch (WebException ex)
            {
                // A WebException is not rethrown; its message goes into dataSet, which the caller
                // then passes to SetProperties.
                dataSet = WebExceptionMsg(GetWebServiceErrorMessageEx(), ex, webServiceUrl);
            }

            return ret;
        }        
    }
}
