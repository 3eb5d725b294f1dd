using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using QlmLicenseLib.QlmWebService;
using System.IO;
using System.Net;
using System.Data;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Resources;

#if NETCOREAPP
using Resources = QlmLicenseLib.Resources;
#endif

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Updates a single table in the License Server via an xml or csv file.
        /// </summary>
        /// <param name="webServiceUrl">Specify the License Server URL or leave empty to use the com.qlm.licserver.url key in the .exe/.config file of the calling process, web or app server.</param>
        /// <param name="dataSetFile">Fully qualified path to an XML or csv file containing data</param>
        /// <param name="table">Name of the License Server data table to be updated</param>
        /// <param name="batchSize">Size, in KB, of batches for updating the table. A value of zero or less will send as much data as possible and may result in an error if the data set exceeds the maximum allowable size on the server. The default value is 512 for ASP portals and 1024 for appservers.</param>
        /// <param name="errorMessage">A message returned by the License Server describing any errors that occurred in updating the table</param>
        /// <returns>True if all rows in the data set were successfully processed.</returns>
        public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            if (!File.Exists(dataSetFile))
            {
                throw new Exception(string.Format(Resources.Res_FileDoesNotExist, dataSetFile));
            }
            FileInfo fi = new FileInfo(dataSetFile);
            if (fi.Length == 0)
            {
                throw new Exception(string.Format(Resources.Res_FileIsEmpty, dataSetFile));
            }
            bool useArguments = false;
            byte[] data = null;
            string response = string.Empty;
            bool useBatches = false;
            try
            {
                string compArg = Path.GetExtension(dataSetFile).ToLower();
                bool isXmlFile = (compArg == ".xml" || compArg == ".config");

                // Use a different method to call the service if file size exceeds the max string size
                if (isXmlFile)
                {
                    FileInfo fileInfo = new FileInfo(dataSetFile);
                    if (fileInfo.Length > (int)0x17ffff)
                    {
                        useBatches = true;
                    }
                    else
                    {
                        useArguments = true;
                        data = File.ReadAllBytes(dataSetFile);
                    }
                }

                if (useArguments)
                {
                    string qEncArg = wsUtils.EncryptData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // Invoke the method synchronously
                        response = QlmLicenseWebServiceExtensions.UpdateDataSetEx(this, GetWebServiceUrl(webServiceUrl), qEncArg, data, false);
                    }
                    else
                    {
                        // Invoke the method asynchronously
                        QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        response = ws.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension, qEncArg, data, false).Result.result;
                    }

                    ILicenseInfo licInfo = new LicenseInfo();
                    string message = string.Empty;
                    if (ParseResults(response, ref licInfo, ref message))
                    {
                        result = true;
                    }
                    else
                    {
                        errorMessage += message;
                        result = false;
                    }
                }
                else
                {
                    List<string> files = null;
                    bool deleteFiles = false;
                    if (useBatches)
                    {
                        string tempFile = Path.ChangeExtension(dataSetFile, ".tmp");
                        if (isXmlFile)
                        {
                            DecompressFile(dataSetFile, tempFile);
                        }
                        files = IsXmlArgument.SplitXmlFile(tempFile, "Table", batchSize, ref errorMessage);
                        if (isXmlFile)
                        {
                            try
                            {
                                File.Delete(tempFile);
                            }
                            catch
                            {
                            }
                        }
                        deleteFiles = true;
                    }
                    else
                    {
                        files = new List<string>();
                        files.Add(dataSetFile);
                    }

                    if (files.Count == 0)
                    {
                        return true;
                    }

                    bool append = false;
                    foreach (string file in files)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        string text = File.ReadAllText(file);
                        string sanitized = SanitizeXml(text);
                        doc.LoadXml(sanitized);
                        string qEncArg = wsUtils.EncryptData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
                        byte[] batchData = CompressStringToBytes(doc.InnerXml);
                        string batchResponse = string.Empty;

                        if (UseNetCoreServer(webServiceUrl))
                        {
                            // Invoke the method synchronously
                            batchResponse = QlmLicenseWebServiceExtensions.UpdateDataSetEx(this, GetWebServiceUrl(webServiceUrl), qEncArg, batchData, append);
                        }
                        else
                        {
                            // Invoke the method asynchronously
                            QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                            batchResponse = ws.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension, qEncArg, batchData, append).Result.result;
                        }

                        ILicenseInfo licInfo = new LicenseInfo();
                        string message = string.Empty;
                        if (ParseResults(batchResponse, ref licInfo, ref message))
                        {
                            append = true;
                            result = true;
                        }
                        else
                        {
                            errorMessage += message;
                            return false;
                        }

                        if (deleteFiles)
                        {
                            try
                            {
                                File.Delete(file);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                errorMessage += Resources.Res_ExceptionContactingLicenseServer + ex.Message;
            }
            catch (AggregateException ex)
            {
                if (Marshal.GetHRForException(ex) == (int)ResultDataMgr.SecurityTransportMethodMismatch)
                {
                    string payload;
                    this.UploadDataSetFile(webServiceUrl, dataSetFile, table, out payload);
                    ILicenseInfo licInfo = new LicenseInfo();
                    string message = string.Empty;
                    if (ParseResults(payload, ref licInfo, ref message))
                    {
                        result = true;
                    }
                    else
                    {
                        errorMessage += message;
                        result = false;
                    }
                }
            }
            return result;
        }

        private long GetLastBatchKey(string webServiceUrl, string table, string key)
        {
            string compArg = string.Empty;
            long qlmServerMax = -1;
            try
            {
                compArg = string.Format("<{0} max=\"{1}\"/>", key, qlmServerMax);
                string xml = string.Empty;
                string response = string.Empty;
                GetCompressedDataSetEx(webServiceUrl, table, compArg, 1, ref xml, out response);
                ILicenseInfo info = new LicenseInfo();
                String message = string.Empty;
                if (ParseResults(response, ref info, ref message))
                {
                    // Load the data into a dataset

                    DataSet ds = QlmXmlUtils.LoadDataSetFromXml(xml);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        DataTable dt = ds.Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            qlmServerMax = Convert.ToInt64(ds.Tables[0].Rows[0][key]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = string.Format("Failed to obtain a dataset of type '{0}' from QLM Server. Message: '{1}'", compArg, ex.Message);
                LogEvent(EventLogEntryType.Error, 112, "GetDataSetRowCount", message);
            }
            return qlmServerMax;
        }

        /// <summary>
        /// Gets a collection of data 1 batch at a time
        /// </summary>
        public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize, string query, out string dataSet, out string errorMessage)
        {
            bool result = false;
            DataSet ds = null;
            dataSet = string.Empty;
            errorMessage = string.Empty;

            long startKeyVal = 0;                                               // Start at 0
            long qlmServerMax = this.GetLastBatchKey(webServiceUrl, tableName, primaryKey);  // Get the max primary key
            int batchCount = batchSize;
            bool allDone = false;
            string filter = string.Empty;

            try
            {
                do
                {
                    // compose a qeury string

                    filter = query;                     // Start with provided query
                    if (!string.IsNullOrEmpty(filter))
                    {
                        filter += " AND";
                    }
                    if (startKeyVal == 0)
                    {
                        filter += string.Format(" {0}>={1}", primaryKey, qlmServerMax);
                    }
                    else
                    {
                        filter += string.Format(" {0}>{1} AND {0}>={2}", primaryKey, startKeyVal, qlmServerMax);
                        startKeyVal = 0;
                    }

                    allDone = false;

                    // get the data

                    string response = string.Empty;
                    this.GetCompressedDataSetEx(webServiceUrl, tableName, filter, batchCount, ref dataSet, out response);

                    // parse results, if success continue, if failure break immediately to avoid errors with calls to methods on the server with unexpected behavior
                    // potentially in some unforeseen condition

                    ILicenseInfo info = new LicenseInfo();
                    if (ParseResults(response, ref info, ref errorMessage))
                    {
                        result = true;

                        // Load the data into a dataset

                        DataSet dsNew = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                        if (dsNew != null && dsNew.Tables.Count > 0)
                        {
                            DataTable dt = dsNew.Tables[0];
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                int rowCount = dsNew.Tables[0].Rows.Count;
                                object obj;
                                for (int i = rowCount - 1; i < rowCount; i++)
                                {
                                    if (batchCount != -1)
                                    {
                                        obj = dsNew.Tables[0].Rows[i][primaryKey];
                                        if (obj != null)
                                        {
                                            try
                                            {
                                                if (obj.GetType().Name == "Int32")
                                                {
                                                    startKeyVal = (int)obj;
                                                }
                                                else
                                                {
                                                    startKeyVal = (long)obj;
                                                }
                                            }
                                            catch
                                            {
                                                batchCount = -1;
                                                allDone = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (rowCount < batchSize)
                                    {
                                        // Did not complete a full batch, must be done
                                        startKeyVal = -1;
                                    }

                                    if (ds == null)
                                    {
                                        ds = dsNew;
                                    }
                                    else
                                    {
                                        ds.Merge(dsNew);
                                    }
                                }
                            }
                        }
                    }
                } while (startKeyVal > 0 || allDone);
                if (ds != null)
                {
                    dataSet = SerializeDataSet(ds);
                }
            }
            catch (Exception ex)
            {
                LogEvent(EventLogEntryType.Error, 88, "GetDataSetBatched", ex.Message);
            }
            return result;
        }

        private static String SerializeDataSet(DataSet ds)
        {
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (TextWriter streamWriter = new StreamWriter(memoryStream))
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(DataSet));
                        xmlSerializer.Serialize(streamWriter, ds);
                        return System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
                    }
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        private bool UploadDataSetFile(string webServiceUrl, string dataSetFile, string table, out string response)
        {
            bool result = false;
            response = string.Empty;
            if (!File.Exists(dataSetFile))
            {
                throw new Exception(string.Format(Resources.Res_FileDoesNotExist, dataSetFile));
            }
            
            byte[] data = null;
            string compArg = Path.GetExtension(dataSetFile).ToLower();
            if (compArg == ".xml" || compArg == ".config")
            {
                data = File.ReadAllBytes(dataSetFile);
            }
            else
            {
                string text = new System.IO.StreamReader(dataSetFile,System.Text.Encoding.UTF8).ReadToEnd();
                data = this.CompressStringToBytes(text);
            }

            try
            {
                string qEncArg = wsUtils.EncryptData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                // Call the service
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Invoke the method synchronously
                    response = QlmLicenseWebServiceExtensions.UpdateDataSet(this, GetWebServiceUrl(webServiceUrl), qEncArg, data);
                }
                else
                {
                    // Invoke the method asynchronously
                    QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.UpdateDataSetAsync(QlmWebServiceUtils.soapExtension, qEncArg, data).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Get the table Customer and related data
        /// </summary>
        public DataSet GetCustomerEmails(string webServiceUrl)
        {
            string xml = string.Empty;

            DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string table = "Customer";
                string qEncArg = wsUtils.EncryptData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
                string filter = "ALL";

                // Call the service
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Invoke the method synchronously
                    QlmLicenseWebServiceExtensions.GetCustomerEmails(this, GetWebServiceUrl(webServiceUrl), qEncArg, filter, ref xml);
                }
                else
                {
                    // Invoke the method asynchronously
                    QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    var msg = new QlmAspService.GetCustomersEmailsRequest(QlmWebServiceUtils.soapExtension, qEncArg, filter);
                    var response = ws.GetCustomersEmailsAsync(msg).Result;
                    xml = response.dataSet;
                }
            }
            catch (WebException)
            {
            }
            
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(xml);

            // Set the primary key column
            if (ds != null)
            {
                try
                {
                    DataColumn[] keyColumns = new DataColumn[1];

                    DataColumn idColumn = ds.Tables[0].Columns["ID"];
                    keyColumns[0] = idColumn;
                    
                    ds.Tables[0].PrimaryKey = keyColumns;

                }
                catch (Exception ex)
                {
                    LogEvent(EventLogEntryType.Error, 24, "GetCustomerEmails", string.Format("Failed to set the Customer Primary Key Column: {0}", ex.Message));
                }
            }

            return ds;
        }

        /// <summary>
        /// Get the Customers table
        /// </summary>
        /// <param name="fieldName">The field name to search</param>
        /// <param name="fieldOperator">One of <>,>,<,=,<> <=>= </param>
        /// <param name="fieldValue">Field Value</param>
        /// <param name="response">The response from the service call.</param>
        public DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue, out string response)
        {
            string xml = string.Empty;
            response = string.Empty;
            
            this.DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string qEncArg = wsUtils.EncryptData(fieldName, wsUtils.AdminEncryptionKey, encryptionEncoding);

                // Call the service
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Invoke the method synchronously
                    response = QlmLicenseWebServiceExtensions.GetCustomersInfo(this, GetWebServiceUrl(webServiceUrl), qEncArg, fieldOperator, fieldValue, ref xml);
                }
                else
                {
                    // Invoke the method asynchronously
                    QlmService ws = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    var args = new QlmAspService.GetCustomersInfoRequest(QlmWebServiceUtils.soapExtension, qEncArg, fieldOperator, fieldValue, xml);
                    var mess = ws.GetCustomersInfoAsync(args).Result;
                    response = mess.result;
                    xml = mess.dataSet;
                }
            }
            catch (WebException ex)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(xml);
            // Set the primary key column
            if (ds != null)
            {
                try
                {
                    DataColumn[] keyColumns = new DataColumn[1];
                    DataColumn userIDColumn = ds.Tables[0].Columns["UserID"];
                    keyColumns[0] = userIDColumn;
                    ds.Tables[0].PrimaryKey = keyColumns;
                }
                catch (Exception ex)
                {
                    LogEvent(EventLogEntryType.Error, 24, "GetCustomerEmails", string.Format("Failed to set the Customer Primary Key Column: {0}", ex.Message));
                }
            }
            return ds;
        }
    }
}
