/*
 * Reads server information from a license web service and moves database table data to and from
 * it. For each call the code picks between a direct post through QlmDbImpl and a SOAP client from
 * ServiceClientFactory, using the same webServiceUrl check. Replies are judged by
 * LicenseValidator2.TryParseResponse. When an AggregateException carries one specific HResult, the
 * code falls back to an older request form. Uploads of small .db or .db3 files go in one request;
 * larger ones are split into XML batch files that are sent in order. Downloads are paged by
 * primary key, merged with DataSetCopier and turned back into XML text.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Data;
    using System.Xml;
    using System.Xml.Serialization;
    using System.IO;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        //-------------------------------------------------------------------------------------

        public bool GetServerInfoEx2(string webServiceUrl, out string qlmVersion, out string productVersion,
                                     out DateTime productLastUpdate, out DateTime affiliatesLastUpdate,
                                     out string serverLicenseKey, out string portalLicenseKey,
                                     out string webServiceVersion, out string portalLicenseKeys, 
                                     out System.DateTime dateLastCustomersUpdate,
                                     out System.DateTime dateLastOrganizationsUpdate,
                                     out System.DateTime dateLastEmailTemplatesUpdate)
        {
            // The result is false unless one of the two transports finishes below.
            bool ret = false;

            // Every out value is set here first, so an early return, a fallback or a swallowed
            // exception still leaves defined values: empty strings and DateTime.MinValue.
            qlmVersion = String.Empty;
            productVersion = String.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = String.Empty;
            portalLicenseKey = String.Empty;
            webServiceVersion = String.Empty;
            portalLicenseKeys = String.Empty;
            dateLastCustomersUpdate = DateTime.MinValue;
            dateLastOrganizationsUpdate = DateTime.MinValue;
            dateLastEmailTemplatesUpdate = DateTime.MinValue;

        
            try
            {
                // Both setup steps run before the payload is built and before either transport is
                // chosen, and they run again on every call.
                SessionHelper.EnsureLicenseLoaded(this);

                ServiceAuthenticator.ResetConnection(this, webServiceUrl);

                try
                {
                    // The license check value is turned into a string and encrypted with the key
                    // from wsUtils and this instance's encryptionEncoding. The ciphertext goes
                    // into both SOAP request forms below.
                    QLM.Internal.LicenseCheck lic1 = QlmLicenseLib.OBF.StringLiteralObfuscator.LICMGR();
                    string encryptedString = LicenseKeyEncryptor.EncryptXml(wsUtils, lic1.ToString(), EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);

                    // On the direct-post path the method returns here without any SOAP call. It
                    // reports true only when GetDbInfoEx5 returns an object, and then all eleven
                    // out values are copied from it.
                    if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                    {
                        DbInfo info = GetDbInfoEx5(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl));
                        if (info != null)
                        {
                            qlmVersion = info.DbVersion;
                            productVersion = info.ProductVersion;
                            productLastUpdate = info.LastProductUpdate;
                            affiliatesLastUpdate = info.LastAffiliatesUpdate;
                            serverLicenseKey = info.LicenseKey;
                            portalLicenseKey = info.PortalLicenseKey;
                            webServiceVersion = info.WebServiceVersion;
                            portalLicenseKeys = info.PortalLicenseKeys;
                            dateLastCustomersUpdate = info.LastCustomersUpdate;
                            dateLastOrganizationsUpdate = info.LastOrganizationsUpdate;
                            dateLastEmailTemplatesUpdate = info.LastEmailTemplatesUpdate;

                            ret = true;
                        }

                        return ret;
                    }
                
                    // Otherwise a SOAP client is built with the instance's credentials and its
                    // soap-extension setting.
                    QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);

                    try
                    {
                        // The Ex3 request takes the current default out values as arguments, and
                        // its response replaces eight of them. Neither SOAP form returns the
                        // customers, organizations or email-template dates, so on this path those
                        // three stay at DateTime.MinValue.
                        QlmAspService.GetServerInfoEx3Request request3 =
                        new QlmAspService.GetServerInfoEx3Request(QlmWebServiceUtils.soapExtension, 
                                                                    encryptedString,
                                                                    qlmVersion, 
                                                                    productVersion, productLastUpdate,
                                                                    affiliatesLastUpdate, serverLicenseKey,
                                                                    portalLicenseKey, webServiceVersion, portalLicenseKeys);

                        QlmAspService.GetServerInfoEx3Response response = service.GetProductInfoEx3Request(request3);
                            qlmVersion = response.dbVersion;
                            productVersion = response.productVersion;
                            productLastUpdate = response.dateLastProductUpdate;
                            affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
                            serverLicenseKey = response.serverLicenseKey;
                            portalLicenseKey = response.portalLicenseKey;
                            webServiceVersion = response.webServiceVersion;
                            portalLicenseKeys = response.portalLicenseKeys;
                        
                    }
                    catch (AggregateException ae)
                    {
                        // Only an AggregateException with exactly this HResult leads to a retry
                        // with the older Ex2 request. Ex2 returns no portalLicenseKeys, so that
                        // value stays an empty string.
                        if (ae.HResult == unchecked((int)0x80131500))
                        {
                            QlmAspService.GetServerInfoEx2Request request = new QlmAspService.GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, encryptedString, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);
                            QlmAspService.GetServerInfoEx2Response response = service.GetProductInfoEx2Request(request);
                            qlmVersion = response.dbVersion;
                            productVersion = response.productVersion;
                            productLastUpdate = response.dateLastProductUpdate;
                            affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
                            serverLicenseKey = response.serverLicenseKey;
                            portalLicenseKey = response.portalLicenseKey;
                            webServiceVersion = response.webServiceVersion;
                        }
                    }

                    // Reached after an Ex3 success, after the Ex2 fallback, and also after an
                    // AggregateException with another HResult, because the catch above absorbs it.
                    // A WebException skips this line and leaves false. The outer bare catch turns
                    // any other failure into false.
                    ret = true;
                }
                catch (System.Net.WebException) { }
            }
            catch { }

            return ret;
        }

        //-------------------------------------------------------------------------------------

        public DbInfo GetServerInfoEx5(string webServiceUrl)
        {
            // dbInfo stays null unless XML arrives or the fallback fills it. The empty result
            // string is also passed as the XML argument to both transports.
            DbInfo dbInfo = null;
            string result = string.Empty;

            try
            {
                SessionHelper.EnsureLicenseLoaded(this);

                ServiceAuthenticator.ResetConnection(this, webServiceUrl);

                try
                {
                QLM.Internal.LicenseCheck lic1 = QlmLicenseLib.OBF.StringLiteralObfuscator.LICMGR();
                string encryptedString = LicenseKeyEncryptor.EncryptXml(wsUtils, lic1.ToString(), EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);

                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    // The direct post returns the server information as XML text. It is parsed
                    // after the transport block.
                    result = QlmDbImpl.GetServerInfoEx5(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), encryptedString, result);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);

                    try
                    {
                        // The request carries the same encrypted license check string built just
                        // above.
                        QlmAspService.GetServerInfoEx5Request request = new QlmAspService.GetServerInfoEx5Request(QlmWebServiceUtils.soapExtension, encryptedString, result);

                        QlmAspService.GetServerInfoEx5Response response = service.GetProductInfoEx5Request(request);

                        result = response.serverInfoXml;
                    }
                    catch (AggregateException ae)
                    {
                        // In the fallback, DbInfo is filled field by field through
                        // GetServerInfoEx2, which repeats the license and connection steps and
                        // makes its own SOAP call. result stays empty, so the block at 174 does
                        // not replace this object.
                        if (ae.HResult == unchecked((int)0x80131500))
                        {
                            dbInfo = new DbInfo();

                            GetServerInfoEx2(webServiceUrl, out dbInfo.DbVersion, out dbInfo.ProductVersion, out dbInfo.LastProductUpdate, out dbInfo.LastAffiliatesUpdate,
                                         out dbInfo.LicenseKey, out dbInfo.PortalLicenseKey, out dbInfo.WebServiceVersion, out dbInfo.PortalLicenseKeys,
                                         out dbInfo.LastCustomersUpdate, out dbInfo.LastOrganizationsUpdate, out dbInfo.LastEmailTemplatesUpdate);
                        }
                    }
                    
                    
                }
                
                }
                catch (System.Net.WebException) { }

                // Non-empty XML from either transport is parsed into a new DbInfo. With no XML and
                // no fallback, or after an exception caught by the outer catch, the method returns
                // null.
                if (string.IsNullOrEmpty(result) == false)
                {
                    dbInfo = new DbInfo();
                    dbInfo.FromXml(result);
                }
            }
            catch { }

           

            return dbInfo;
        }

        //-------------------------------------------------------------------------------------

        public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
        {
            bool ret = false;
            XmlDocument dataset;

            errorMessage = String.Empty;

            //Check the dataset file for errors before continuing.
            if (File.Exists(dataSetFile) == false)
            {
                // Both file checks run outside the try, so their ApplicationException goes to the
                // caller instead of into errorMessage.
                throw new ApplicationException(
                    String.Format("The dataset file: '{0}' does not exist.",
                                  dataSetFile));
            }

            if (new FileInfo(dataSetFile).Length == 0)
            {
                throw new ApplicationException(
                    String.Format(
                        "The dataset file: '{0}' is zero in size.",
                        dataSetFile));
            }


            // Only .db and .db3 files set one of these two flags. Any other extension leaves both
            // false, and the file is then sent as a single XML batch by the loop in the else
            // branch.
            bool sendWhole = false;
            Boolean datasetTooBig = false;
            string result = String.Empty;
            byte[] bytes = null;

            // A .db file of 1,048,576 bytes or less is sent whole. A file with one more byte goes
            // down the split path.
            const int MAX_DATASET_SIZE = 1048576;

            try
            {
                // The extension is lowercased, so ".DB" also matches.
                string ext = Path.GetExtension(dataSetFile).ToLower();

                if (ext == ".db" || ext == ".db3")
                {
                    if (new FileInfo(dataSetFile).Length > MAX_DATASET_SIZE)
                    {
                        //The dataset is too big. It is sent in smaller chunks to
                        //avoid the max request length problem of the web service.
                        datasetTooBig = true;
                    }
                    else
                    {
                        sendWhole = true;
                        bytes = System.IO.File.ReadAllBytes(dataSetFile);
                    }
                }


                if (sendWhole)
                {
                    // The table name is encrypted with the same key and encoding as the license
                    // payloads. A whole-file upload always passes false as the last request
                    // argument.
                    string table2 = LicenseKeyEncryptor.EncryptXml(wsUtils, table, EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);
                    if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                    {
                    result = QlmDbImpl.UpdateDataSet(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), table2, bytes, false);
                    }
                    else
                    {
                        result = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension).UpdateDataSetRequest(new QlmAspService.UpdateDataSetRequest(QlmWebServiceUtils.soapExtension, table2, bytes, false)).result;

                    }
                    ILicenseInfo info = LicenseInfoFactory.CreateLicenseInfo();
                    string result2 = String.Empty;
                    // TryParseResponse decides success. On failure its message is appended to
                    // errorMessage.
                    if (LicenseValidator2.TryParseResponse(this, result, out info, out result2))
                    {
                        ret = true;
                    }
                    else
                    {
                        errorMessage = errorMessage + result2;
                        ret = false;
                    }
                }
                else
                {
                    dataset = new XmlDocument();
                    List<string> tempFiles = null;

                    bool tempDataSet = false;

                    if (datasetTooBig)
                    {
                        // For a too-large file, the .db content goes into an intermediate file
                        // beside the original with a changed extension. CreateTempXmlDataSet then
                        // splits that file by batchSize into a list of files and may write
                        // errorMessage.
                        string tempDataSetFile = Path.ChangeExtension(dataSetFile, StringDecoder.GetMessage(466339));
                        if (ext == ".db" || ext == ".db3")
                        {
                            QlmHelper.CreateTempDataSet(this, dataSetFile, tempDataSetFile);
                        }

                        tempFiles = QlmHelper.CreateTempXmlDataSet(tempDataSetFile, "datasetdata", batchSize, out errorMessage);

                        // The intermediate file is deleted once it has been split. A failed delete
                        // is ignored.
                        if (ext == ".db" || ext == ".db3")
                        {
                            try
                            {
                                File.Delete(tempDataSetFile);
                            }
                            catch { }
                        }

                        tempDataSet = true;
                    }
                    else
                    {
                        tempFiles = new List<string>();
                        tempFiles.Add(dataSetFile);
                    }

                    // An empty list ends the method with true and sends nothing, whatever
                    // CreateTempXmlDataSet put in errorMessage.
                    if (tempFiles.Count == 0)     //No errors so far
                    {
                        return true;
                    }

                    // tempFileSuccess is false for the first batch and becomes true after the
                    // first accepted one, so every later request carries true. For three batch
                    // files the flags sent are false, true, true.
                    bool tempFileSuccess = false;
                    foreach (var tempFile in tempFiles)
                    {
                        dataset = new XmlDocument();
                        // With a null XmlResolver, LoadXml does not fetch external resources such
                        // as DTD references.
                        dataset.XmlResolver = null;

                        string text = File.ReadAllText(tempFile);
                        //Ensure the <datasetdata> tag is present
                        string xml = FixUpgradeDataSet(text);
                        dataset.LoadXml(xml);

                        string table2 = LicenseKeyEncryptor.EncryptXml(wsUtils, table, EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);

                        // The request body is the re-serialized document, not the raw file text,
                        // so any changes made by FixUpgradeDataSet are sent.
                        bytes = ASCIIEncoding.ASCII.GetBytes(dataset.OuterXml);

                        string response = String.Empty;
                        if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                        {
                            response = QlmDbImpl.UpdateDataSet(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), table2, bytes, tempFileSuccess);

                        }
                        else
                        {
                            response = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension).UpdateDataSetRequest(new QlmAspService.UpdateDataSetRequest(QlmWebServiceUtils.soapExtension, table2, bytes, tempFileSuccess)).result;

                        }
                        ILicenseInfo info = LicenseInfoFactory.CreateLicenseInfo();
                        string result2 = String.Empty;
                        if (LicenseValidator2.TryParseResponse(this, response, out info, out result2))
                        {
                            tempFileSuccess = true;
                            ret = true;
                        }
                        else
                        {
                            errorMessage = errorMessage + result2;
                            // The first rejected batch ends the upload with false. Batches already
                            // accepted stay sent, and the remaining files are not processed.
                            return false;
                        }

                        // Only split-out batch files are deleted. In the single-file case the
                        // caller's own file is left in place.
                        if (tempDataSet)
                        {
                            //delete temp file.
                            try { File.Delete(tempFile); } catch { }
                        }

                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // The error context and the full exception text are appended. ret keeps the value
                // it had when the exception was thrown.
                errorMessage = errorMessage + ServiceNameProvider.GetErrorContext() + ex.ToString();
            }
            catch (AggregateException ae)
            {
                // With this HResult the whole original file is re-sent through UploadDataSetFile,
                // and its response string is parsed like the others. Other AggregateExceptions
                // leave ret and errorMessage unchanged. Exception types not caught here propagate
                // to the caller.
                if (ae.HResult == unchecked((int)0x80131500))
                {
                    string uploadResult;
                    UploadDataSetFile(webServiceUrl, dataSetFile, table, out uploadResult);

                    ILicenseInfo info = LicenseInfoFactory.CreateLicenseInfo();
                    string result2 = String.Empty;
                    if (LicenseValidator2.TryParseResponse(this, uploadResult, out info, out result2))
                    {
                        ret = true;
                    }
                    else
                    {
                        errorMessage = errorMessage + result2;
                        ret = false;
                    }
                }
            }

            return ret;
        }

        //-------------------------------------------------------------------------------------

        private long QueryRowCount(string webServiceUrl, string table, string column)
        {
            // -1 is returned when the query throws, the reply is rejected, or no row comes back.
            // The same -1 is also formatted into the query template together with the column name.
            long idExists = -1;
            string query = string.Empty;
            try
            {
                query = String.Format(StringDecoder.GetMessage(465174), column, idExists);

                string dataSet = String.Empty;
                string result;

                // The query asks for a batch of one row, and only the first row's value in the
                // given column is read and converted to long.
                GetDataSet(webServiceUrl, table, query, 1, out dataSet, out result);

                ILicenseInfo info = LicenseInfoFactory.CreateLicenseInfo();
                string errorMessage = String.Empty;

                if (LicenseValidator2.TryParseResponse(this, result, out info, out errorMessage))
                {
                    System.Data.DataSet ds = DataSetUtils.FromXml2(dataSet);

                    if (ds != null && ds.Tables.Count > 0 &&
                        ds.Tables[0] != null &&
                        ds.Tables[0].Rows.Count > 0)
                    {
                        idExists = Convert.ToInt64(ds.Tables[0].Rows[0][column]);
                    }
                }
            }
            catch (Exception e)
            {
                string message = String.Format("Query=[{0}]; {1}", query, e.ToString());
                // Failures are logged to disk with the query text and are not rethrown.
                QlmLogger.LogToDisk(1, 610, "GetLastRecordId()", message);
            }

            return idExists;
        }

        //-------------------------------------------------------------------------------------

        public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize, string query, out string dataSet, out string errorMessage)
        {
            bool ret = false;
            errorMessage = String.Empty;
            dataSet = String.Empty;
            System.Data.DataSet allDataset = null;
            long lastId = 0;
            // Every query below limits the primary key to this upper bound. If the lookup fails,
            // the bound is -1.
            long lastId2 = QueryRowCount(webServiceUrl, tableName, primaryKey);
            int currentBatchSize = batchSize;
            // retryUnbatched forces one more pass after a key-conversion failure, even though
            // lastId is then not positive.
            bool retryUnbatched = false;

            string q = String.Empty;

            try
            {
                do
                {
                    // The query is rebuilt from the caller's text on each pass. Non-empty text
                    // gets a decoded connector appended before the key condition.
                    q = query;
                    if (String.IsNullOrEmpty(q) == false)
                    {
                        q += StringDecoder.GetMessage(465376);
                    }

                    // lastId 0 marks the first pass, or the unbatched retry, which uses the
                    // decoded template with the key and the bound. Later passes select keys above
                    // the previous batch's last key, and lastId is reset to 0 so the loop stops
                    // unless this batch sets a new one.
                    if (lastId == 0)
                    {
                        q += String.Format(StringDecoder.GetMessage(465396), primaryKey, lastId2);
                    }
                    else
                    {
                        q += String.Format(" WHERE {0}>{1} AND {0}<={2}", primaryKey, lastId, lastId2);
                        lastId = 0;
                    }

                    retryUnbatched = false;

                    string result;
                    // currentBatchSize is the caller's batchSize until a key-conversion failure
                    // sets it to -1.
                    GetDataSet(webServiceUrl, tableName, q, currentBatchSize, out dataSet, out result);

                    ILicenseInfo info = LicenseInfoFactory.CreateLicenseInfo();

                    // errorMessage is overwritten on each pass. A rejected or empty batch leaves
                    // lastId at 0 or below, which ends the loop.
                    if (LicenseValidator2.TryParseResponse(this, result, out info, out errorMessage))
                    {
                        ret = true;

                        var ds = DataSetUtils.FromXml2(dataSet);

                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                        {
                            int rowCount = ds.Tables[0].Rows.Count;

                            // In unbatched mode no key is tracked, so the loop ends after this
                            // pass.
                            if (currentBatchSize != -1)
                            {
                                int lastRow = rowCount - 1;

                                //Get new lastId from last row
                                object obj = ds.Tables[0].Rows[lastRow][primaryKey];

                                if (obj != null)
                                {
                                    try
                                    {
                                        // The type is compared by name. Decimal keys and all other
                                        // types are converted to long. Any conversion failure
                                        // lands in the catch block below.
                                        if (obj.GetType().ToString() == "System.Decimal")
                                        {
                                            lastId = Convert.ToInt64(obj);
                                        }
                                        else
                                        {
                                            lastId = Convert.ToInt64(obj);
                                        }
                                    }
                                    catch
                                    {
                                        // A continue in a do-while jumps to the loop condition.
                                        // retryUnbatched then forces one pass with batch size -1
                                        // and the lastId-0 query form, and this batch's rows are
                                        // not merged.
                                        currentBatchSize = -1;
                                        retryUnbatched = true;
                                        continue;
                                    }
                                }
                            }

                            // A batch shorter than batchSize means no rows are left, and -1 stops
                            // the loop. Example with batchSize 100 and bound 250, keys 1 to 250:
                            // the passes return keys 1–100 (lastId 100), 101–200 (lastId 200),
                            // then 201–250. That last batch has 50 rows, fewer than 100, so lastId
                            // becomes -1 after the merge.
                            if (rowCount < batchSize)
                            {
                                lastId = -1;
                            }

                            // The first non-empty batch becomes the accumulator, and later batches
                            // are copied into it.
                            if (allDataset == null)
                            {
                                allDataset = ds;
                            }
                            else
                            {
                                DataSetCopier.CopyDataSet(allDataset, ds);
                            }
                        }
                    }
                }
                while (lastId > 0 || retryUnbatched);

                //All done. Convert dataset to string for return value
                if (allDataset != null)
                {
                    // If no batch had rows, dataSet keeps the raw string from the last GetDataSet
                    // call. ret is true once any reply parsed as a success, and exceptions are
                    // logged without changing it.
                    dataSet = DataSetToXml(allDataset);
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogToDisk(1, 615, "GetDataSetBatched()", e.ToString());
            }

            return ret;
        }

        //-------------------------------------------------------------------------------------

        private static string DataSetToXml(DataSet ds)
        {
            // XmlSerializer writes through a StreamWriter into memory, and the bytes are decoded
            // as UTF-8, which is StreamWriter's default encoding. Any exception gives an empty
            // string.
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (TextWriter tw = new StreamWriter(ms))
                    {
                        Type t = typeof(DataSet);
                        XmlSerializer xs = new XmlSerializer(t);
                        xs.Serialize(tw, ds);
                        var decodedString = new UTF8Encoding().GetString(ms.ToArray());
                        return decodedString;
                    }
                }
            }
            catch (Exception)
            {
            }

            return String.Empty;
        }

        //-------------------------------------------------------------------------------------

        private bool UploadDataSetFile(string webServiceUrl, string dataSetFile, string table, out string response)
        {
            // The outcome is carried in response, which UpdateDataSet parses with
            // TryParseResponse, and the bool stays false.
            bool ret = false;
            response = String.Empty;

            // This throw is not caught here. When called from UpdateDataSet's catch block, it
            // propagates to that method's caller.
            if (File.Exists(dataSetFile) == false)
            {
                throw new ApplicationException(
                    String.Format("The dataset file: '{0}' does not exist.",
                                  dataSetFile));
            }

            byte[] bytes = null;

            string ext = Path.GetExtension(dataSetFile).ToLower();

            // .db and .db3 files are sent as raw bytes. Other files are read as UTF-8 text and
            // re-encoded as ASCII.
            if (ext == ".db" || ext == ".db3")
            {
                bytes = System.IO.File.ReadAllBytes(dataSetFile);
            }
            else
            {
                string xmlString = File.ReadAllText(dataSetFile, new UTF8Encoding());
                bytes = ASCIIEncoding.ASCII.GetBytes(xmlString);
            }

            try
            {
                string tableEncrypted = LicenseKeyEncryptor.EncryptXml(wsUtils, table, EncryptionKeyProvider2.GetEncryptionKey(wsUtils),
                                                   encryptionEncoding);

                if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
                {
                    // Both transports use the batched update request and take the whole file in a
                    // single call.
                    response = QlmDbImpl.UpdateDataSetBatched(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), tableEncrypted, bytes);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    response = service.UpdateDataSetBatchedRequest(new QlmAspService.UpdateDataSetBatchedRequest(QlmWebServiceUtils.soapExtension, tableEncrypted, bytes)).result;
                }
            }
            catch (System.Net.WebException ex)
            {
                // A WebException is turned into a response string by ErrorResponseBuilder, so the
                // caller still receives a string to parse. Other exceptions propagate.
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
            }

            return ret;
        }

        //-------------------------------------------------------------------------------------
    }

}
