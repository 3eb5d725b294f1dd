/*
 * Uploads, downloads and serializes license-server data sets through either a REST endpoint or a
 * SOAP service, chosen per call by IsRest on the URL. UpdateDataSet sends small binary files in
 * one request and splits large ones into temporary chunk files that are converted to BSON and
 * posted in order. GetDataSetBatched pages through a remote table by primary key and merges the
 * batches into one DataSet. Every response is checked with QlmHelper.TryGetLicenseInfoFromResult,
 * which supplies the success flag and any error text. The members share the instance's wsUtils,
 * encryptionEncoding and enableSoapExtension settings to build the password token and the SOAP
 * client.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Uploads a data set file and returns true only when every request's result parses as
        /// success. A missing or zero-length file throws before any network work, and exceptions
        /// other than WebException and AggregateException inside the body also propagate.
        /// </summary>
        public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
        {
            bool rv = false;
            errorMessage = string.Empty;
            if (!File.Exists(dataSetFile)) throw new Exception(string.Format("Input datset file \"{0}\" doesn't exist", dataSetFile));

            FileInfo fi = new FileInfo(dataSetFile);
            if (fi.Length == 0) throw new Exception(string.Format("Input datset file \"{0}\" is empty", dataSetFile));

            // Despite their names, xml marks a .bin/.bson file small enough to send whole, and bin
            // marks one that must be split; a file with any other extension leaves both false and
            // takes the chunk path as a single chunk.
            bool xml = false; //read dataset file in one go
            bool bin = false; //split dataset file in batches
            string dataSetJson = string.Empty;
            byte[] dataSetBson = null;
            // The value is in bytes, so the threshold is 1,048,576: a 512 KB .bson file is sent in
            // one request, while a 3 MB one is split into batches.
            int xmlMaxKb = 1024 * 1024 * 1; //1MB

            try
            {
                string ext = Path.GetExtension(dataSetFile).ToLower();
                if (ext.Equals(".bin") || ext.Equals(".bson"))
                {
                    if (new FileInfo(dataSetFile).Length > xmlMaxKb)
                    {
                        bin = true;
                    }
                    else
                    {
                        xml = true;
                        dataSetBson = File.ReadAllBytes(dataSetFile);
                    }
                }
                if (xml)
                {
                    // The token is derived from the table name and the web-service encryption key,
                    // so each request carries the table it targets.
                    string psswdToken = QlmLicense.GetPassword(wsUtils, table, wsUtils.EncryptionKey, encryptionEncoding);
                    if (IsRest(webServiceUrl))
                    {
                        dataSetJson = UpdateDataSetRest(GetRestServiceUrl(webServiceUrl), psswdToken, dataSetBson, false);
                    }
                    else
                    {
                        QlmService service = CreateService(webServiceUrl, GetQlmSoapToken(), enableSoapExtension);
                        // Blocking on Result wraps any failure in an AggregateException, which the
                        // handler below deals with.
                        dataSetJson = service.UpdateDataSetAsync(QlmWebServiceUtils.soapExtension, psswdToken, dataSetBson, false).Result.result;
                    }
                    ILicenseInfo licenseInfo = LicensingFactory.CreateLicenseInfo();
                    string errorMessageCopy = string.Empty;
                    if (QlmHelper.TryGetLicenseInfoFromResult(this, dataSetJson, out licenseInfo, out errorMessageCopy))
                    {
                        rv = true;
                    }
                    else
                    {
                        errorMessage = errorMessage + errorMessageCopy;
                        rv = false;
                    }
                }
                else
                {
                    List<string> tmpFiles = null;
                    bool splitted = false;
                    if (bin)
                    {
                        // The name returned here is a path to a temporary file that is deleted
                        // once the chunks have been exported.
                        string splitTableName = QlmHelper.GetTableNameFromDataSetFile(dataSetFile, TempPurpose);
                        if (ext.Equals(".bin") || ext.Equals(".bson"))
                        {
                            QlmLicense.TableNameWorkAroundFix(this, dataSetFile, splitTableName);
                        }

                        // Exports the table into one or more chunk files of at most batchSize rows
                        // each, and may write errorMessage even when chunks are produced.
                        tmpFiles = DataSetToJson.ExportDataSetFileAsJsonXml(splitTableName, StringTable.Lookup(168538), batchSize, out errorMessage);
                        if (ext.Equals(".bin") || ext.Equals(".bson"))
                        {
                            try
                            {
                                // Deletion failures are ignored so that a locked temporary file
                                // cannot abort the upload.
                                File.Delete(splitTableName);
                            }
                            catch { }
                        }
                        splitted = true;
                    }
                    else
                    {
                        tmpFiles = new List<string>();
                        tmpFiles.Add(dataSetFile);
                    }

                    if (tmpFiles.Count == 0)
                    {
                        // An export that produced no chunks counts as success with nothing sent.
                        return true;
                    }
                    else
                    {
                        // False on the first request and true on every later one, so that only the
                        // first chunk is sent without the append flag.
                        bool appendChunk = false;
                        foreach (var chunk in tmpFiles)
                        {
                            XmlDocument xdoc = new XmlDocument();
                            // Clearing the resolver stops LoadXml from fetching external DTDs or
                            // entities named in the chunk.
                            xdoc.XmlResolver = null;
                            string chunkText = File.ReadAllText(chunk);
                            // Chunk text passes through PrepareDataSetXml before parsing, and the
                            // serialized XmlDocument is what gets converted to BSON.
                            string chunkXml = PrepareDataSetXml(chunkText);
                            xdoc.LoadXml(chunkXml);

                            string psswdToken = QlmLicense.GetPassword(wsUtils, table, wsUtils.EncryptionKey, encryptionEncoding);
                            dataSetBson = ConvertToBson(xdoc.OuterXml);

                            if (IsRest(webServiceUrl))
                            {
                                dataSetJson = UpdateDataSetRest(GetRestServiceUrl(webServiceUrl), psswdToken, dataSetBson, appendChunk);
                            }
                            else
                            {
                                QlmService service = CreateService(webServiceUrl, GetQlmSoapToken(), enableSoapExtension);
                                dataSetJson = service.UpdateDataSetAsync(QlmWebServiceUtils.soapExtension, psswdToken, dataSetBson, appendChunk).Result.result;
                            }
                            ILicenseInfo licenseInfo = LicensingFactory.CreateLicenseInfo();
                            string errorMessageCopy = string.Empty;
                            if (QlmHelper.TryGetLicenseInfoFromResult(this, dataSetJson, out licenseInfo, out errorMessageCopy))
                            {
                                appendChunk = true;
                                rv = true;
                            }
                            else
                            {
                                errorMessage = errorMessage + errorMessageCopy;
                                // The first failing chunk stops the loop, so later chunks are
                                // never sent.
                                return false;
                            }
                            // Only chunk files created by the split are deleted; the caller's own
                            // file, used directly as the single chunk, is left in place.
                            if (splitted)
                            {
                                try
                                {
                                    File.Delete(chunk);
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
            catch (WebException wex)
            {
                errorMessage = errorMessage + GetWebServiceErrorHeader() + Exceptions.ListAllExceptions(wex);
            }
            catch (AggregateException aex)
            {
                int hr = aex.HResult;
                // Only an aggregate with exactly this HResult triggers the retry; any other
                // AggregateException leaves rv false with no message added.
                if (hr == -2146233088)
                {
                    // Retries the whole file through the SOAP helper and judges that response the
                    // same way as the main path.
                    QlmHelper.UpdateDataSetWithSoap(this, webServiceUrl, dataSetFile, table, out dataSetJson);
                    ILicenseInfo lic = LicensingFactory.CreateLicenseInfo();
                    string errorMessageCopy = string.Empty;
                    if (QlmHelper.TryGetLicenseInfoFromResult(this, dataSetJson, out lic, out errorMessageCopy))
                    {
                        rv = true;
                    }
                    else
                    {
                        errorMessage = errorMessage + errorMessageCopy;
                        rv = false;
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// Asks the service for one row matching a JSON query whose key "0" maps to the primary-key
        /// column name, and returns that column of the first row as Int64. Returns -1 when the
        /// response is not a success or has no rows; any exception is logged and also yields -1.
        /// </summary>
        private long ReadLongFromDataSet(string url, string tableName, string primaryKey)
        {
            long rv = -1;
            string query = string.Empty;
            try
            {
                query = string.Format("{{\"0\":\"{0}\"}}", primaryKey, rv);
                string dataSetJson = string.Empty;
                string response;
                GetDataSetJson(url, tableName, query, 1, out dataSetJson, out response);
                ILicenseInfo licenseInfo = LicensingFactory.CreateLicenseInfo();
                string errorMessageCopy = string.Empty;
                if (QlmHelper.TryGetLicenseInfoFromResult(this, response, out licenseInfo, out errorMessageCopy))
                {
                    DataSet dataSet = JsonConvert.DeserializeObject<DataSet>(dataSetJson);
                    if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0)
                    {
                        // Convert.ToInt64 accepts any numeric column type, unlike the unboxing
                        // casts used in GetDataSetBatched.
                        rv = System.Convert.ToInt64(dataSet.Tables[0].Rows[0][primaryKey]);
                    }
                }
            }
            catch (Exception e)
            {
                string logMessage = string.Format(StringTable.Lookup(166203), query, Exceptions.ListAllExceptions(e));
                QlmExceptions.Log(1, 610, "GetMaxIdFromDataSet", logMessage);
            }
            return rv;
        }

        /// <summary>
        /// Fetches a table in pages keyed on primaryKey and returns the merged rows as JSON in
        /// dataSet. rv becomes true once any page's response parses as success. errorMessage
        /// reflects only the last response checked.
        /// </summary>
        public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize, string query, out string dataSet, out string errorMessage)
        {
            bool rv = false;
            DataSet combinedDataSet = null;
            long minId = 0;
            // The starting key comes from QlmHelper.GetFirstOneId and is the fixed lower bound in
            // every WHERE clause the loop builds.
            long maxId = QlmHelper.GetFirstOneId(this, webServiceUrl, tableName, primaryKey);
            int exactNumberOfRowsToReturn = batchSize;
            dataSet = string.Empty;
            errorMessage = string.Empty;
            bool hasException = false;
            string queryLocal = string.Empty;
            try
            {
                do
                {
                    queryLocal = query;
                    // A caller's query gets a joining fragment from the string table appended
                    // before the generated WHERE clause.
                    if (!String.IsNullOrEmpty(queryLocal)) queryLocal = queryLocal + StringTable.Lookup(165893);
                    if (minId == 0)
                    {
                        queryLocal += string.Format(" WHERE ({0} >= {1})", primaryKey, maxId);
                    }
                    else
                    {
                        // Later pages bound the key by the previous page's last key; with
                        // batchSize 100 and a last key of 420, the clause becomes WHERE (pk <= 420
                        // AND pk >= start). minId is then reset, so a page that yields no new key
                        // ends the loop.
                        queryLocal += string.Format(" WHERE ({0} <= {1} AND {2} >= {3})", primaryKey, minId, primaryKey, maxId);
                        minId = 0;
                    }
                    hasException = false;

                    string response = string.Empty;
                    GetDataSetJson(webServiceUrl, tableName, queryLocal, exactNumberOfRowsToReturn, out dataSet, out response);
                    ILicenseInfo licenseInfo = LicensingFactory.CreateLicenseInfo();
                    if (QlmHelper.TryGetLicenseInfoFromResult(this, response, out licenseInfo, out errorMessage))
                    {
                        rv = true;
                        DataSet json = JsonConvert.DeserializeObject<DataSet>(dataSet);
                        if (json != null && json.Tables.Count > 0 && json.Tables[0] != null && json.Tables[0].Rows.Count > 0)
                        {
                            int tableRowsCount = json.Tables[0].Rows.Count;
                            // A row count of -1 is set only after a failed key cast, and then no
                            // paging key is read from the page.
                            if (exactNumberOfRowsToReturn != -1)
                            {
                                DataRow row = json.Tables[0].Rows[tableRowsCount - 1];
                                object oid = row[primaryKey];
                                if (oid != null)
                                {
                                    try
                                    {
                                        // An Int64 key is unboxed as long and any other type as
                                        // int; a key of a third type throws, and the catch falls
                                        // back to one request with the row limit removed.
                                        if (!string.Equals(oid.GetType().FullName, typeof(long).FullName))
                                        {
                                            minId = (int)oid;
                                        }
                                        else
                                        {
                                            minId = (long)oid;
                                        }
                                    }
                                    catch
                                    {
                                        exactNumberOfRowsToReturn = -1;
                                        hasException = true;
                                        // In a do-while, continue jumps to the condition, and
                                        // hasException being true forces one more pass with the
                                        // limit of -1.
                                        continue;
                                    }
                                }
                            }
                            // A short page means the data is exhausted; -1 fails the minId > 0
                            // test and ends the loop.
                            if (tableRowsCount < batchSize)
                            {
                                minId = -1;
                            }
                            if (combinedDataSet == null)
                            {
                                combinedDataSet = json;
                            }
                            else
                            {
                                // The first non-empty page becomes the accumulator, and each later
                                // page is merged into it.
                                QlmHelper.MergeDataSet(combinedDataSet, json);
                            }
                        }
                    }
                } while (minId > 0 | hasException);
                // When no page had rows, dataSet keeps the raw text of the last response rather
                // than being re-serialized.
                if (combinedDataSet != null) dataSet = combinedDataSet.ToJson();
            }
            catch (Exception e)
            {
                // Failures are logged instead of thrown, so callers see only rv and the outputs
                // set so far.
                QlmExceptions.Log(1, 615, "GetDataSetBatched", Exceptions.ListAllExceptions(e));
            }
            return rv;
        }

        /// <summary>
        /// Serializes a DataSet with XmlSerializer into memory and decodes the bytes as ASCII. Any
        /// exception yields an empty string.
        /// </summary>
        private static string SerializeDataSet(DataSet dataSet)
        {
            try
            {
                using (var memStream = new MemoryStream())
                {
                    using (TextWriter writer = new StreamWriter(memStream))
                    {
                        var serializer = new XmlSerializer(typeof(DataSet));
                        serializer.Serialize(writer, dataSet);
                        return Encoding.ASCII.GetString(memStream.ToArray());
                    }
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Sends a whole data set file to the service's submit operation, placing the service
        /// reply, or a formatted web error, in response.
        /// </summary>
        private bool SubmitDataSetFile(string url, string dataSetFile, string table, out string response)
        {
            bool rv = false;
            response = string.Empty;
            if (!File.Exists(dataSetFile)) throw new Exception(string.Format(StringTable.Lookup(164537), dataSetFile));

            byte[] dataSetBson = null;
            string ext = Path.GetExtension(dataSetFile).ToLower();
            // Files whose extension matches either string-table entry are sent as raw bytes; any
            // other file is read as ASCII text and converted to BSON first.
            if (ext.Equals(StringTable.Lookup(165225)) || ext.Equals(StringTable.Lookup(165237)))
            {
                dataSetBson = File.ReadAllBytes(dataSetFile);
            }
            else
            {
                using (StreamReader reader = new StreamReader(dataSetFile, Encoding.ASCII))
                {
                    string dataSetText = reader.ReadToEnd();
                    dataSetBson = ConvertToBson(dataSetText);
                }
            }

            try
            {
                string psswdToken = QlmLicense.GetPassword(wsUtils, table, wsUtils.EncryptionKey, encryptionEncoding);
                if (IsRest(url))
                {
                    response = SubmitDataSetRest(GetRestServiceUrl(url), psswdToken, dataSetBson);
                }
                else
                {
                    QlmService service = CreateService(url, GetQlmSoapToken(), enableSoapExtension);
                    response = service.SubmitDataSetAsync(QlmWebServiceUtils.soapExtension, psswdToken, dataSetBson).Result.result;
                }
            }
            catch (WebException wex)
            {
                // A web failure is turned into response text with the URL included, so it does not
                // propagate to the caller.
                response = BuildWebExceptionMessage(GetWebServiceErrorHeader(), wex, url);
            }
            return rv;
        }
    }
}
