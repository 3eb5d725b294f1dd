/*
 * Talks to a QLM license web service to read server information and to move table data sets up and
 * down. Most calls first pick a transport. When UseNetCoreServer accepts the URL, they call helper
 * overloads with the URL from GetWebServiceUrl. Otherwise they build a SOAP client with
 * CreateWebServiceClient and block on the async call's Result. When a blocked SOAP call fails with
 * an AggregateException carrying one specific HResult, the code retries through an older request
 * shape. Server replies are judged by ParseResults, and table names and the activation key are
 * encoded with the admin key before they are sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// For Interop use only in VBA, VB6, JScript, and other languages that do not support output args.
        /// </summary>
        public bool GetServerInfoEx2(
            string webServiceUrl,
            out string qlmVersion,
            out string productVersion,
            out DateTime productLastUpdate,
            out DateTime affiliatesLastUpdate,
            out string serverLicenseKey,
            out string portalLicenseKey,
            out string webServiceVersion,
            out string portalLicenseKeys,
            out DateTime dateLastCustomersUpdate,
            out DateTime dateLastOrganizationsUpdate,
            out DateTime dateLastEmailTemplatesUpdate
            )
        {
            // Every out value is set to empty or MinValue up front, so callers see these defaults
            // on any failure path; the SOAP requests below also send these defaults as their input
            // fields.
            bool success = false;
            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            webServiceVersion = string.Empty;
            portalLicenseKeys = string.Empty;
            dateLastCustomersUpdate = DateTime.MinValue;
            dateLastOrganizationsUpdate = DateTime.MinValue;
            dateLastEmailTemplatesUpdate = DateTime.MinValue;
            try
            {
                // DisplayNagDialog and ValidateOnWebService run before any request; an exception
                // from either is swallowed by the outer catch and the method returns false.
                DisplayNagDialog();
                ValidateOnWebService(webServiceUrl);
                try
                {
                    QLM.Internal.LicenseCheck licensing_check = new QLM.Internal.LicenseCheck();
                    // Encrypt the activation key so it cannot be snooped
                    string activationKey = wsUtils.EncodeRequestData(licensing_check.ActivationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    // On the .NET Core path the values are copied from the DbInfo returned by
                    // GetServerInfoEx5, which returns null on failure; null leaves the defaults
                    // and returns false. Only this path fills the customer, organization and email
                    // template dates.
                    if (this.UseNetCoreServer(webServiceUrl))
                    {
                        var r = this.GetServerInfoEx5(this.GetWebServiceUrl(webServiceUrl));
                        if (r != null)
                        {
                            qlmVersion = r.DbVersion;
                            productVersion = r.ProductVersion;
                            productLastUpdate = r.LastProductUpdate;
                            affiliatesLastUpdate = r.LastAffiliatesUpdate;
                            serverLicenseKey = r.LicenseKey;
                            portalLicenseKey = r.PortalLicenseKey;
                            webServiceVersion = r.WebServiceVersion;
                            portalLicenseKeys = r.PortalLicenseKeys;
                            dateLastCustomersUpdate = r.LastCustomersUpdate;
                            dateLastOrganizationsUpdate = r.LastOrganizationsUpdate;
                            dateLastEmailTemplatesUpdate = r.LastEmailTemplatesUpdate;
                            success = true;
                        }
                        return success;
                    }
                    QlmWebService.QlmService qlm_serv = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        //first try new request format, supports additional attributes.
                        QlmAspService.GetServerInfoEx3Request request = new QlmAspService.GetServerInfoEx3Request()
                            {
                                activationKey = activationKey,
                                dbVersion = qlmVersion,
                                productVersion = productVersion,
                                dateLastProductUpdate = productLastUpdate,
                                dateLastAffiliatesUpdate = affiliatesLastUpdate,
                                serverLicenseKey = serverLicenseKey,
                                portalLicenseKey = portalLicenseKey,
                                webServiceVersion = webServiceVersion,
                                soapExtension = QlmWebServiceUtils.soapExtension,
                                portalLicenseKeys = portalLicenseKeys
                            };
                        // Result blocks until the call ends and wraps any failure in an
                        // AggregateException, which the catch below inspects.
                        var r = qlm_serv.GetServerInfoEx3Async(request).Result;
                        qlmVersion = r.dbVersion;
                        productVersion = r.productVersion;
                        productLastUpdate = r.dateLastProductUpdate;
                        affiliatesLastUpdate = r.dateLastAffiliatesUpdate;
                        serverLicenseKey = r.serverLicenseKey;
                        portalLicenseKey = r.portalLicenseKey;
                        webServiceVersion = r.webServiceVersion;
                        portalLicenseKeys = r.portalLicenseKeys;
                    }
                    catch (AggregateException e)
                    {
                        // Only an AggregateException with this HResult triggers the retry with the
                        // Ex2 request; the Ex2 reply has no portalLicenseKeys, so that value stays
                        // empty.
                        if (e.HResult == unchecked((int)0x80131500))
                        {
                            //fallback for old servers that don't support new API.
                            QlmAspService.GetServerInfoEx2Request oldRequest = new QlmAspService.GetServerInfoEx2Request()
                                {
                                    activationKey = activationKey,
                                    dbVersion = qlmVersion,
                                    productVersion = productVersion,
                                    dateLastProductUpdate = productLastUpdate,
                                    dateLastAffiliatesUpdate = affiliatesLastUpdate,
                                    serverLicenseKey = serverLicenseKey,
                                    portalLicenseKey = portalLicenseKey,
                                    webServiceVersion = webServiceVersion,
                                    soapExtension = QlmWebServiceUtils.soapExtension,
                                };
                            // Same blocking call with the older request; a failure here escapes
                            // this catch and is swallowed by the outer one, so the method returns
                            // false.
                            var r = qlm_serv.GetServerInfoEx2Async(oldRequest).Result;
                            qlmVersion = r.dbVersion;
                            productVersion = r.productVersion;
                            productLastUpdate = r.dateLastProductUpdate;
                            affiliatesLastUpdate = r.dateLastAffiliatesUpdate;
                            serverLicenseKey = r.serverLicenseKey;
                            portalLicenseKey = r.portalLicenseKey;
                            webServiceVersion = r.webServiceVersion;
                        }
                    }
                    success = true;
                }
                catch (WebException)
                {
                }
            }
            catch
            {
                
            }
            return success;
        }


        /// <summary>
        /// Gets web service information.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        public DbInfo GetServerInfoEx5(string webServiceUrl)
        {
            // info stays null unless server XML is parsed or the legacy fallback fills it, so
            // callers must check for null.
            DbInfo info = null;
            string serverInfoXml = string.Empty;
            try
            {
                DisplayNagDialog();
                ValidateOnWebService(webServiceUrl);
                try
                {
                    QLM.Internal.LicenseCheck licensing_check = new QLM.Internal.LicenseCheck();
                    // Encrypt the activation key so it cannot be snooped
                    string activationKey = wsUtils.EncodeRequestData(licensing_check.ActivationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    // The three-argument overload fills serverInfoXml by reference with the
                    // encoded activation key.
                    if (this.UseNetCoreServer(webServiceUrl))
                    {
                        this.GetServerInfoEx5(this.GetWebServiceUrl(webServiceUrl), activationKey, ref serverInfoXml);
                    }
                    else
                    {
                        QlmWebService.QlmService qlm_serv = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        try
                        {
                            QlmAspService.GetServerInfoEx5Request request = new QlmAspService.GetServerInfoEx5Request()
                                {
                                    activationKey = activationKey,
                                    serverInfoXml = serverInfoXml,
                                    soapExtension = QlmWebServiceUtils.soapExtension
                                };
                            // The reply XML replaces the empty input and is parsed after the
                            // transport branch.
                            var r = qlm_serv.GetServerInfoEx5Async(request).Result;
                            serverInfoXml = r.serverInfoXml;
                        }
                        catch (AggregateException e)
                        {
                            // The fallback writes GetServerInfoEx2's out values straight into the
                            // new DbInfo's fields; serverInfoXml stays empty here, so the check
                            // below does not replace this object.
                            if (e.HResult == unchecked((int)0x80131500))
                            {
                                //fallback for old servers that don't support new API.
                                info = new DbInfo();
                                GetServerInfoEx2(webServiceUrl, out info.DbVersion, out info.ProductVersion, out info.LastProductUpdate,
                                    out info.LastAffiliatesUpdate, out info.LicenseKey, out info.PortalLicenseKey, out info.WebServiceVersion, out info.PortalLicenseKeys,
                                    out info.LastCustomersUpdate, out info.LastOrganizationsUpdate, out info.LastEmailTemplatesUpdate);
                            }
                        }
                    }
                }
                catch (WebException)
                {
                }

                // Non-empty XML from either transport is parsed into a new DbInfo.
                if (!String.IsNullOrEmpty(serverInfoXml))
                {
                    info = new DbInfo();
                    info.InitFromXml(serverInfoXml);
                }
            }
            catch
            {
            }

            return info;
        }

        /// <summary>
        /// Uploads a data set file into table and reports server errors through errorMessage. Small
        /// .qrl/.qrs files go out as raw bytes in one request. Larger ones are decompressed to XML,
        /// split using batchSize and sent piece by piece. Any other file is sent as one reparsed,
        /// compressed XML piece. Returns true when every request parsed as success, or when the
        /// split produced nothing. Only WebException and AggregateException are handled; other
        /// errors, such as an XML load failure, propagate to the caller.
        /// </summary>
        public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            // Missing and zero-length files both throw FileNotFoundException, before the try, so
            // no handler below catches them.
            if (!File.Exists(dataSetFile))
            {
                throw new FileNotFoundException(string.Format(Resources.ERROR_FILE_NOT_FOUND, dataSetFile));
            }
            if (new System.IO.FileInfo(dataSetFile).Length == 0L)
            {
                throw new FileNotFoundException(string.Format(Resources.ERROR_FILE_NOT_FOUND, dataSetFile));
            }
            bool fileUploaded = false;
            bool fileTooLarge = false;
            byte[] dataSetBytes = null;
            try
            {
                // 1 MiB (1,048,576 bytes) is the limit for a single request. For example, a
                // 2,000,000-byte .qrs file goes down the split path. The extension test is
                // case-insensitive because of ToLower.
                const long MaxFileSize = 1024 * 1024;
                var extension = Path.GetExtension(dataSetFile).ToLower();
                if ((extension == ".qrl") || (extension == ".qrs"))
                {
                    if (new System.IO.FileInfo(dataSetFile).Length > MaxFileSize)
                    {
                        fileTooLarge = true;
                    }
                    else
                    {
                        // no upload necessary for small files as we can send the bytes with the QLM web service request directly.
                        fileUploaded = true;
                        dataSetBytes = File.ReadAllBytes(dataSetFile);
                    }
                }

                // fileUploaded means dataSetBytes already holds the file, which goes out in one
                // request with the flag false.
                if (fileUploaded)
                {
                    string ret;
                    var tableEncrypted = wsUtils.EncodeRequestData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (this.UseNetCoreServer(webServiceUrl))
                    {
                        ret = this.UpdateDataSetEx(this.GetWebServiceUrl(webServiceUrl), tableEncrypted, dataSetBytes, false);
                    }
                    else
                    {
                        QlmWebService.QlmService qlm_serv = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        ret = qlm_serv.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension,
                                                            tableEncrypted,
                                                            dataSetBytes,
                                                            false).Result.result;
                    }

                    ILicenseInfo lic = new LicenseInfo();
                    string ret_err_msg = string.Empty;
                    // ParseResults decides success from the server reply; its error text is
                    // appended to errorMessage, not written over it.
                    if (ParseResults(ret, ref lic, ref ret_err_msg))
                    {
                        result = true;
                    }
                    else
                    {
                        errorMessage = errorMessage + ret_err_msg;
                        result = false;
                    }
                }
                else
                {
                    List<string> subFiles = null;
                    var newUploadProtocolSuccess = false;
                    // Only an oversized .qrl/.qrs file sets fileTooLarge, so the extension checks
                    // inside this block always hold. The file is decompressed next to the original
                    // with an .xml extension, then split.
                    if (fileTooLarge)
                    {
                        var newFile = Path.ChangeExtension(dataSetFile, ".xml");
                        if ((extension == ".qrl") || (extension == ".qrs"))
                        {
                            DecompressFile(dataSetFile, newFile);
                        }
                        // SplitXmlFile uses batchSize and the qlm_tmp_subfolder name and can add
                        // text to errorMessage.
                        subFiles = IsXmlArgument.SplitXmlFile(newFile, "qlm_tmp_subfolder", batchSize, ref errorMessage);
                        if ((extension == ".qrl") || (extension == ".qrs"))
                        {
                            try
                            {
                                // The intermediate XML is removed once it has been split; a failed
                                // delete is ignored.
                                File.Delete(newFile);
                            }
                            catch
                            {
                            }
                        }

                        // This flag makes the loop delete each split piece after the server
                        // accepts it; the original file in the else branch is never deleted.
                        newUploadProtocolSuccess = true;
                    }
                    else
                    {
                        // Any extension other than .qrl/.qrs, whatever its size, is sent as a
                        // single piece read as text.
                        subFiles = new List<string>();
                        subFiles.Add(dataSetFile);
                    }
                    // An empty split result counts as success with nothing sent.
                    if (subFiles.Count == 0)
                    {
                        // nothing to update.
                        return true;
                    }

                    // Sent as false with the first piece and as true with every piece after the
                    // first accepted one.
                    var uploadDataSetForDeletion = false;
                    foreach (var subFile in subFiles)
                    {
                        XmlDocument doc = new XmlDocument();
                        // A null XmlResolver stops LoadXml from resolving external entities or
                        // DTDs.
                        doc.XmlResolver = null;

                        var xml = File.ReadAllText(subFile);
                        var envelope = SanitizeXmlArgument(xml);
                        doc.LoadXml(envelope);

                        var tableEncrypted = wsUtils.EncodeRequestData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
                        // The payload is compressed from the reparsed document's OuterXml after
                        // SanitizeXmlArgument, not from the raw file text.
                        var subFileBytes = CompressStringToBytes(doc.OuterXml);
                        string ret = string.Empty;
                        if (this.UseNetCoreServer(webServiceUrl))
                        {
                            ret = this.UpdateDataSetEx(this.GetWebServiceUrl(webServiceUrl), tableEncrypted, subFileBytes, uploadDataSetForDeletion);
                        }
                        else
                        {
                            QlmWebService.QlmService qlm_serv = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                            ret = qlm_serv.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension, tableEncrypted, subFileBytes, uploadDataSetForDeletion).Result.result;
                        }
                        ILicenseInfo lic = new LicenseInfo();
                        var ret_err_msg = string.Empty;
                        // The first rejected piece stops the loop and returns false; earlier
                        // pieces were already sent, and unsent split files remain on disk.
                        if (!ParseResults(ret, ref lic, ref ret_err_msg))
                        {
                            errorMessage = errorMessage + ret_err_msg;
                            return false;
                        }
                        uploadDataSetForDeletion = true;
                        result = true;

                        // Split pieces are temporary and are removed once sent; a failed delete is
                        // ignored.
                        if (newUploadProtocolSuccess)
                        {
                            try
                            {
                                File.Delete(subFile);
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
            catch (WebException err)
            {
                // A network failure appends the localized message and the full exception text to
                // errorMessage.
                errorMessage = errorMessage + Resources.LocalizedString28 + err.ToString();
            }
            catch (AggregateException e)
            {
                // When the AggregateException carries this HResult, the whole original file is
                // resent through SendDataSetFile and its reply is parsed. Exceptions thrown by
                // that call inside this handler leave the method.
                if (e.HResult == unchecked((int)0x80131500))
                {
                    //compatibility path for old web service api.
                    string response;
                    SendDataSetFile(webServiceUrl, dataSetFile, table, out response);
                    ILicenseInfo respInfo = new LicenseInfo();
                    string respMsg = string.Empty;
                    if (ParseResults(response, ref respInfo, ref respMsg))
                    {
                        result = true;
                    }
                    else
                    {
                        errorMessage = errorMessage + respMsg;
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the value of the key column in the first record returned for the table.
        /// </summary>
        /// <remarks>This function returns -1 if no value could be read</remarks>
        private long GetFirstKeyValue(string webServiceUrl, string table, string key)
        {
            // -1 is both the failure result and an argument to the query format.
            long recordCount = -1;
            string query = string.Empty;
            try
            {
                // The query text comes from a resource format, given the key column name and -1.
                query = string.Format(Resources.SELECT_COUNT_PRIMARY_KEY_FROM_FMT, key, recordCount);
                string ret, xmlDataSet;
                xmlDataSet = string.Empty;
                ILicenseInfo lic;
                lic = new LicenseInfo();
                var ret_err_msg = string.Empty;
                // Asks for one record; the reply status goes to ret and the data XML to
                // xmlDataSet.
                GetCompressedDataSetEx(webServiceUrl, table, query, 1, ref xmlDataSet, out ret);
                if (ParseResults(ret, ref lic, ref ret_err_msg))
                {
                    var dataSet = QlmXmlUtils.LoadDataSetFromXml(xmlDataSet);
                    if ((dataSet != null) && (dataSet.Tables.Count > 0))
                    {
                        var t = dataSet.Tables[0];
                        if ((t != null) && (t.Rows.Count > 0))
                        {
                            // Converts the key column of the first row to long; for example, a
                            // value of 250 returns 250. No tables or no rows leave -1.
                            recordCount = Convert.ToInt64(dataSet.Tables[0].Rows[0][key]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a conversion error, is logged and -1 is returned.
                string message = string.Format(
                    "Failed to query table Count(PrimaryKey) with {0}{1}", query, ex.ToString());
                LogEvent(1, 610, "DB Exception32", message);
            }

            return recordCount;
        }

        /// <summary>
        /// Gets a data set batched.
        /// </summary>
        /// <param name="batchSize">The number of records to return at one time</param>
        /// <param name="query">Something to be added before the default query.  The query provided to this function must not terminate with a ';'.</param>
        /// <param name="dataSet">The data set</param>
        /// <param name="errorMessage">The error message</param>
        /// <returns>Returns true if successful.</returns>
        public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize, string query, out string dataSet, out string errorMessage)
        {
            string batchQuery;
            string ret;
            DataSet table_dataset;
            // recordCount is the paging cursor. It holds the last primary key of the previous
            // batch, or 0 before the first batch and after each reset. It becomes -1 once a short
            // batch ends the loop.
            long recordCount = 0;
            bool failure = false;
            bool success = false;
            int originalBatchSize = batchSize;
            dataSet = string.Empty;
            errorMessage = string.Empty;

            table_dataset = null;
            // record_count comes from GetFirstKeyValue and goes into every page query; it is -1
            // when that lookup fails.
            long record_count = GetFirstKeyValue(webServiceUrl, tableName, primaryKey);
            batchQuery = string.Empty;

            try
            {
                do
                {
                    // Each pass rebuilds the query from the caller's text; the ORDER BY suffix is
                    // added only when that text is non-empty.
                    batchQuery = query;
                    if (!string.IsNullOrEmpty(batchQuery))
                    {
                        batchQuery += Resources.ORDER_BY_PRIMARY_KEY;
                    }
                    // With no cursor, the first-page format is used. Otherwise the cursor format
                    // gets the last key, and the cursor goes back to 0, so a pass that reads no
                    // new key ends the loop.
                    if (recordCount == 0)
                    {
                        batchQuery += string.Format(Resources.PRIMARY_KEY_OFFSET_LIMIT_FMT,
                            primaryKey, record_count);
                    }
                    else
                    {
                        batchQuery += string.Format(Resources.PRIMARY_KEY_OFFSET_FIRST_LIMIT_FMT,
                            primaryKey, recordCount, record_count);
                        recordCount = 0;
                    }
                    failure = false;

                    ILicenseInfo lic;
                    lic = new LicenseInfo();

                    // dataSet is reused as the buffer for each batch's raw XML; if no batch has
                    // rows, it is returned as the last call left it.
                    GetCompressedDataSetEx(webServiceUrl, tableName, batchQuery, batchSize, ref dataSet, out ret);
                    // errorMessage is overwritten by each pass's parse, so it reflects the last
                    // request only.
                    success = ParseResults(ret, ref lic, ref errorMessage);
                    if (success)
                    {
                        var dataSetTemp = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                        if (dataSetTemp != null)
                        {
                            if (dataSetTemp.Tables.Count > 0)
                            {
                                var t = dataSetTemp.Tables[0];
                                if (t != null)
                                {
                                    if (t.Rows.Count > 0)
                                    {
                                        int rows = dataSetTemp.Tables[0].Rows.Count;

                                        // batchSize -1 marks the fallback mode, in which keys are
                                        // not read and no cursor is set.
                                        if (batchSize != -1)
                                        {
                                            // get last Primary Key
                                            var offset = rows - 1;
                                            // The last row holds the highest key, because the
                                            // query orders by primary key when the caller's text
                                            // is non-empty.
                                            object primaryKeyValue = dataSetTemp.Tables[0].Rows[offset][primaryKey];
                                            if (primaryKeyValue != null)
                                            {
                                                try
                                                {
                                                    // NOTE: right now only int and long primary keys are supported (i.e. PreventReplay)
                                                    if (primaryKeyValue.GetType().FullName.Equals("System.Int32"))
                                                    {
                                                        // A boxed Int32 must be unboxed as int before
                                                        // widening; unboxing it straight to long would
                                                        // throw.
                                                        recordCount = (long)(int)primaryKeyValue;
                                                    }
                                                    else
                                                    {
                                                        // Any other boxed type, such as DBNull or a string,
                                                        // throws InvalidCastException here.
                                                        recordCount = (long)primaryKeyValue;
                                                    }
                                                }
                                                catch
                                                {
                                                    // After an unreadable key, the batch is discarded
                                                    // unmerged and fetched again with batchSize -1.
                                                    // continue in a do-while jumps to the condition,
                                                    // where failure keeps the loop running, and the
                                                    // cursor is already 0.
                                                    batchSize = -1;
                                                    failure = true;
                                                    continue;
                                                }
                                            }
                                        }

                                        // A batch shorter than the original size is the last. For
                                        // example, with size 100 and pages of 100 and 40 rows, the
                                        // first sets the cursor to its last key. The second sets
                                        // it to -1, and the loop stops with 140 rows merged.
                                        if (rows < originalBatchSize)
                                        {
                                            // this is the last one.
                                            recordCount = -1;
                                        }


                                        // The first non-empty batch becomes the result, and later
                                        // batches are merged into it.
                                        if (table_dataset == null)
                                        {
                                            table_dataset = dataSetTemp;
                                        }
                                        else
                                        {
                                            // merge
                                            table_dataset.Merge(dataSetTemp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                while ((recordCount > 0) || (failure));

                if (table_dataset != null)
                {
                    // The merged rows replace the last raw batch XML as XmlSerializer output of
                    // the DataSet.
                    dataSet = SerializeDataSet(table_dataset);
                }
            }
            catch (Exception e)
            {
                // The exception is logged, and dataSet keeps whatever it held at that moment.
                LogEvent(1, 615, Resources.ERROR_ADD_RECORD_TO_QLM, e.ToString());
            }
            // success is true only when the last batch requested parsed, even if an exception
            // was logged.
            return success;
        }

        /// <summary>
        /// Serializes the DataSet with XmlSerializer into memory and decodes the bytes as UTF-8,
        /// which matches StreamWriter's default encoding; any exception yields an empty string.
        /// </summary>
        private static string SerializeDataSet(DataSet ds)
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (TextWriter xmlWriter = new StreamWriter(memoryStream))
                    {
                        var xs = new System.Xml.Serialization.XmlSerializer(typeof(System.Data.DataSet));
                        xs.Serialize(xmlWriter, ds);
                        return Encoding.UTF8.GetString(memoryStream.ToArray());
                    }
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Sends a whole file through the older UpdateDataSet call, without batching or the piece
        /// flag. The server reply goes out through response; on WebException a constructed error
        /// reply does instead, and other exceptions propagate.
        /// </summary>
        private bool SendDataSetFile(string webServiceUrl, string dataSetFile, string table, out string response)
        {
            bool result = false;
            response = string.Empty;
            // Unlike UpdateDataSet, this method does not reject a zero-length file.
            if (!File.Exists(dataSetFile))
            {
                throw new FileNotFoundException(string.Format(Resources.ERROR_FILE_NOT_FOUND, dataSetFile));
            }

            byte[] dataSetBytes = null;

            string extension = Path.GetExtension(dataSetFile).ToLower();
            // .qrl/.qrs bytes go out unchanged; other files get a namespace from AppendNamespace
            // and are compressed.
            if ((extension == ".qrl") || (extension == ".qrs"))
            {
                dataSetBytes = File.ReadAllBytes(dataSetFile);

            }
            else
            {
                string xml = QlmXmlUtils.AppendNamespace(dataSetFile, Encoding.UTF8);
                dataSetBytes = CompressStringToBytes(xml);
            }
            try
            {
                var tableEncrypted = wsUtils.EncodeRequestData(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (this.UseNetCoreServer(webServiceUrl))
                {
                    response = this.UpdateDataSet(this.GetWebServiceUrl(webServiceUrl), tableEncrypted, dataSetBytes);
                }
                else
                {
                    QlmWebService.QlmService qlm_serv = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlm_serv.UpdateDataSetAsync(QlmWebServiceUtils.soapExtension,
                        tableEncrypted,
                        dataSetBytes).Result.result;
                }
            }
            catch (WebException err)
            {
                // ConstructErrorResponse builds the reply text from the localized message, the
                // exception and the URL.
                response = ConstructErrorResponse(Resources.LocalizedString28, err, webServiceUrl);                
            }

            return result;
        }
    }
}
