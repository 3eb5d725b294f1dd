/*
 * Fetches server information from the license service and uploads data set files to it. Each call
 * logs through WriteToLog and WriteValues, then uses UseDirect to pick a transport: a direct URL
 * from GetDirectUrl, or a SOAP client from qlmWebServiceOrAspService whose async call is blocked
 * on with .Result. The server-info methods swallow failures and report them through a false return
 * or null. GetServerInfoEx2 and GetServerInfoEx5 call each other on different transport paths, so
 * their fallbacks do not loop. UpdateDataSet sends a small compressed file whole, or streams a
 * larger one as chunks uploaded in order, and stops at the first chunk the server rejects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using QLM.Internal;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region GetServerInfoEx

        /// <summary>
        /// Fills four outputs from the older GetServerInfoEx call or its direct counterpart. It
        /// returns true only when that call comes back without throwing. Every output is preset
        /// first because C# requires out parameters to be assigned before the request constructor
        /// reads them, so the request carries empty strings and DateTime.MinValue. Any exception
        /// leaves these presets in place and yields false.
        /// </summary>
        private bool TryGetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            bool success = false;

            qlmVersion              = String.Empty;
            productVersion          = String.Empty;
            productLastUpdate       = DateTime.MinValue;
            affiliatesLastUpdate    = DateTime.MinValue;

            try
            {
                WriteToLog();
                WriteValues(webServiceUrl);

                try
                {
                    bool useDirect = UseDirect(webServiceUrl);

                    if (useDirect == true)
                    {
                        GetServerInfoDirect(GetDirectUrl(webServiceUrl), out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate);
                        success = true;
                    }
                    else
                    {
                        QlmWebService.QlmService qlmService = qlmWebServiceOrAspService(webServiceUrl, GetProxyData(), enableSoapExtension);

                        QlmAspService.GetServerInfoExRequest request = new QlmAspService.GetServerInfoExRequest(QlmWebServiceUtils.soapExtension, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate);
                        // .Result blocks until the call completes and wraps any failure in
                        // AggregateException. Such failures skip the inner WebException catch and
                        // land in the outer catch-all, and false is returned either way.
                        QlmAspService.GetServerInfoExResponse response = qlmService.GetServerInfoExAsync(request).Result;

                        qlmVersion = response.dbVersion;
                        productVersion = response.productVersion;
                        productLastUpdate = response.dateLastProductUpdate;
                        affiliatesLastUpdate = response.dateLastAffiliatesUpdate;

                        success = true;
                    }
                }
                catch (WebException)
                {
                    // Thrown when we cannot connect to the remote service.
                }
            }
            // Trap Transport connection error. We don't want to crash the client application.
            catch
            {
            }

            return success;
        }

        /// <summary>
        /// Narrower view of GetServerInfoEx2. It forwards that method's success flag and eight of
        /// its outputs. The customers, organizations and email template dates go into local
        /// variables that are then discarded.
        /// </summary>
        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
        {
            productLastUpdate       = DateTime.MinValue;
            affiliatesLastUpdate    = DateTime.MinValue;

            qlmVersion              = String.Empty;
            productVersion          = String.Empty;
            serverLicenseKey        = String.Empty;
            portalLicenseKey        = String.Empty;
            webServiceVersion       = String.Empty;
            portalLicenseKeys       = String.Empty;

            DateTime dateLastCustomersUpdate        = DateTime.MinValue;
            DateTime dateLastOrganizationsUpdate    = DateTime.MinValue;
            DateTime dateLastEmailTemplatesUpdate   = DateTime.MinValue;

            bool getServerInfo2 = GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate,
                                                   out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey,
                                                   out webServiceVersion, out portalLicenseKeys, out dateLastCustomersUpdate,
                                                   out dateLastOrganizationsUpdate, out dateLastEmailTemplatesUpdate);
            return getServerInfo2;
        }


        /// <summary>
        /// Returns eleven server values. On the SOAP path it asks GetServerInfoEx3 and, on a
        /// timeout, the older GetServerInfoEx2 call, which has no portalLicenseKeys; the three
        /// extra dates are never set on this path and stay DateTime.MinValue. On the direct path it
        /// delegates to GetServerInfoEx5. Because GetServerInfoEx5 comes back here only from its
        /// SOAP path, the two methods never call each other in a cycle.
        /// </summary>
        public bool GetServerInfoEx2(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys, out DateTime dateLastCustomersUpdate, out DateTime dateLastOrganizationsUpdate, out DateTime dateLastEmailTemplatesUpdate)
        {
            bool success = false;

            qlmVersion              = String.Empty;
            productVersion          = String.Empty;
            productLastUpdate       = DateTime.MinValue;
            affiliatesLastUpdate    = DateTime.MinValue;
            serverLicenseKey        = String.Empty;
            portalLicenseKey        = String.Empty;
            webServiceVersion       = String.Empty;
            portalLicenseKeys       = String.Empty;
            dateLastCustomersUpdate = DateTime.MinValue;
            dateLastOrganizationsUpdate = DateTime.MinValue;
            dateLastEmailTemplatesUpdate = DateTime.MinValue;

            try
            {
                WriteToLog();
                WriteValues(webServiceUrl);

                try
                {
                    LicenseCheck m_License = new LicenseCheck();

                    // The API key of a new LicenseCheck is encrypted with wsUtils.EncryptionKey
                    // and encryptionEncoding. The result is sent as licenseData with both the Ex3
                    // request and the Ex2 fallback request.
                    string licenseData = wsUtils.EncryptString(m_License.APIKey, wsUtils.EncryptionKey, encryptionEncoding);

                    bool useDirect = UseDirect(webServiceUrl);

                    if (useDirect == false)
                    {
                        QlmWebService.QlmService qlmService = qlmWebServiceOrAspService(webServiceUrl, GetProxyData(), enableSoapExtension);

                        try
                        {
                            // The value arguments are still the empty presets from above; only the
                            // response supplies real data.
                            QlmAspService.GetServerInfoEx3Request request = new QlmAspService.GetServerInfoEx3Request(QlmWebServiceUtils.soapExtension, licenseData, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion, portalLicenseKeys);

                            QlmAspService.GetServerInfoEx3Response response = qlmService.GetServerInfoEx3Async(request).Result;
                            qlmVersion = response.dbVersion;
                            productVersion = response.productVersion;
                            productLastUpdate = response.dateLastProductUpdate;
                            affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
                            serverLicenseKey = response.serverLicenseKey;
                            portalLicenseKey = response.portalLicenseKey;
                            portalLicenseKeys = response.portalLicenseKeys;
                            webServiceVersion = response.webServiceVersion;
                        }
                        catch (System.AggregateException exception)
                        {
                            // The exception's HRESULT is compared with a fixed value that the code
                            // treats as a timeout. Any other AggregateException is caught here
                            // without copying anything, and the method still returns true below
                            // with the preset values.
                            int hr = System.Runtime.InteropServices.Marshal.GetHRForException(exception);
                            bool isTimeoutException = (hr == -2146233088);
                            if (isTimeoutException == true)
                            {
                                // Timeout exception. Fall back to the older server info call.
                                QlmAspService.GetServerInfoEx2Request request2 = new QlmAspService.GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, licenseData, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);

                                // This older response has no portalLicenseKeys, so that output
                                // keeps its empty preset when the fallback is used.
                                QlmAspService.GetServerInfoEx2Response response2 = qlmService.GetServerInfoEx2Async(request2).Result;
                                qlmVersion = response2.dbVersion;
                                productVersion = response2.productVersion;
                                productLastUpdate = response2.dateLastProductUpdate;
                                affiliatesLastUpdate = response2.dateLastAffiliatesUpdate;
                                serverLicenseKey = response2.serverLicenseKey;
                                portalLicenseKey = response2.portalLicenseKey;
                                webServiceVersion = response2.webServiceVersion;
                            }
                        }

                        // Going to assume success in this scenario.
                        success = true;
                    }
                    else
                    {
                        // A null DbInfo means GetServerInfoEx5 got no XML or hit an exception. In
                        // that case success stays false and every output keeps its preset.
                        DbInfo response = GetServerInfoEx5(GetDirectUrl(webServiceUrl));
                        if (response != null)
                        {
                            success = true;

                            qlmVersion = response.DbVersion;
                            productVersion = response.ProductVersion;
                            productLastUpdate = response.LastProductUpdate;
                            affiliatesLastUpdate = response.LastAffiliatesUpdate;
                            serverLicenseKey = response.LicenseKey;
                            portalLicenseKey = response.PortalLicenseKey;
                            webServiceVersion = response.WebServiceVersion;
                            portalLicenseKeys = response.PortalLicenseKeys;
                            dateLastCustomersUpdate = response.LastCustomersUpdate;
                            dateLastOrganizationsUpdate = response.LastOrganizationsUpdate;
                            dateLastEmailTemplatesUpdate = response.LastEmailTemplatesUpdate;
                        }
                    }
                }
                catch (WebException)
                {
                    // Thrown when we attempt to retrieve product info from the remote service, but
                    // cannot connect to it.  In this scenario, we're just going to load an empty
                    // dataset for product.  If the user tries to edit or create a new product, then
                    // re-query the server.
                }
            }
            // Trap Transport connection error. We don't want to crash the client application, rather
            // we'd like to continue without product info being returned.
            catch
            {
            }

            return success;
        }

        /// <summary>
        /// Returns a DbInfo built from the server-info XML, or null when no XML arrives or an
        /// exception is swallowed before one is created. The SOAP path sends encrypted licenseData
        /// and reads serverInfoXml; the direct path gets the XML from GetServerInfoEx5Direct. On a
        /// SOAP timeout it instead builds a DbInfo field by field through GetServerInfoEx2, passing
        /// the DbInfo fields as out arguments.
        /// </summary>
        public DbInfo GetServerInfoEx5(string webServiceUrl)
        {
            DbInfo retVal = null;

            // Starts empty and is sent as the request's input. It stays empty after the timeout
            // fallback, so the LoadXml block below is skipped and the fallback's DbInfo is
            // returned unchanged.
            string xmlProductInfo = String.Empty;
            try
            {
                WriteToLog();
                WriteValues(webServiceUrl);

                try
                {
                    LicenseCheck m_License = new LicenseCheck();

                    string licenseData = wsUtils.EncryptString(m_License.APIKey, wsUtils.EncryptionKey, encryptionEncoding);

                    bool useDirect = UseDirect(webServiceUrl);

                    if (useDirect == false)
                    {
                        QlmWebService.QlmService qlmService = qlmWebServiceOrAspService(webServiceUrl, GetProxyData(), enableSoapExtension);

                        try
                        {
                            QlmAspService.GetServerInfoEx5Request request = new QlmAspService.GetServerInfoEx5Request(QlmWebServiceUtils.soapExtension, licenseData, xmlProductInfo);
                            QlmAspService.GetServerInfoEx5Response response = qlmService.GetServerInfoEx5Async(request).Result;
                            xmlProductInfo = response.serverInfoXml;
                        }
                        catch (System.AggregateException exception)
                        {
                            // A non-timeout AggregateException leaves retVal null and
                            // xmlProductInfo empty, so the method returns null.
                            int hr = System.Runtime.InteropServices.Marshal.GetHRForException(exception);
                            bool isTimeoutException = (hr == -2146233088);
                            if (isTimeoutException == true)
                            {
                                // Timeout exception. Fall back to the older server info call.
                                retVal = new DbInfo();
                                // The bool result is not checked. If GetServerInfoEx2 fails, the
                                // caller gets this DbInfo filled with empty strings and
                                // DateTime.MinValue dates, not null.
                                GetServerInfoEx2(webServiceUrl, out retVal.DbVersion, out retVal.ProductVersion, out retVal.LastProductUpdate,
                                                 out retVal.LastAffiliatesUpdate, out retVal.LicenseKey, out retVal.PortalLicenseKey,
                                                 out retVal.WebServiceVersion, out retVal.PortalLicenseKeys, out retVal.LastCustomersUpdate,
                                                 out retVal.LastOrganizationsUpdate, out retVal.LastEmailTemplatesUpdate);
                            }
                        }
                    }
                    else
                    {
                        GetServerInfoEx5Direct(GetDirectUrl(webServiceUrl), licenseData, out xmlProductInfo);
                    }
                }
                catch (WebException)
                {
                    // Thrown when we attempt to retrieve product info from the remote service, but
                    // cannot connect to it.  In this scenario, we're just going to load an empty
                    // dataset for product.  If the user tries to edit or create a new product, then
                    // re-query the server.
                }

                // retVal is assigned before LoadXml runs. If LoadXml throws, the outer catch
                // swallows the exception and the partly loaded DbInfo is still returned.
                if (!String.IsNullOrEmpty(xmlProductInfo))
                {
                    retVal = new DbInfo();
                    retVal.LoadXml(xmlProductInfo);
                }
            }
            // Trap Transport connection error. We don't want to crash the client application, rather
            // we'd like to continue without product info being returned.
            catch
            {
            }

            return retVal;
        }

        #endregion


        #region UpdateDataSet

        /// <summary>
        /// Uploads a data set file into the named table. It returns true when every reply the
        /// server sends parses as success in ParseResults. A missing or zero-length file throws
        /// before the try block, so that exception reaches the caller. Only WebException and
        /// AggregateException are caught; file, decryption and XML errors propagate. errorMessage
        /// collects ParseResults messages and web error text.
        /// </summary>
        public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            if (!File.Exists(dataSetFile))
            {
                throw new Exception(String.Format(VALIDATION_INCOMINGFILENOTFOUND, dataSetFile));
            }

            FileInfo fileInfo = new FileInfo(dataSetFile);
            if (fileInfo.Length == 0)
            {
                throw new Exception(String.Format(VALIDATION_INCOMINGFILEEMPTY, dataSetFile));
            }

            bool useFileUpload = false;
            bool streamFile = false;
            // Holds the raw server reply for each upload; ParseResults turns it into success or an
            // error message.
            string uploadTransactionID = string.Empty;
            byte[] fileBuffer = null;
            int compareTo = 1048576; // 1048576 = 1MB

            try
            {
                // A compressed file larger than 1MB is streamed in chunks; a smaller one is uploaded whole.
                string extension = System.IO.Path.GetExtension(dataSetFile).ToLower();
                // Contains on the lowercased extension matches ".gz", ".GZ" and ".bgz", and also
                // longer extensions such as ".gzip". Any other file sets neither upload flag.
                bool isGZipFile = extension.Contains(".bgz") || extension.Contains(".gz");
                if (isGZipFile == true)
                {
                    FileInfo file = new FileInfo(dataSetFile);
                    long fileLength = file.Length;
                    // For example, a 2,000,000-byte .gz file exceeds 1,048,576 bytes and is
                    // streamed, while a 500,000-byte one is read whole into fileBuffer.
                    if (fileLength > compareTo)
                    {
                        streamFile = true;
                    }
                    else
                    {
                        useFileUpload = true;
                        // Read all of the file data into a byte array so we can send to the ASP Service.
                        fileBuffer = File.ReadAllBytes(dataSetFile);
                    }
                }

                // A whole-file upload is a single request sent with appendData false.
                if (useFileUpload == true)
                {
                    string tableData = wsUtils.EncryptString(table, wsUtils.EncryptionKey, encryptionEncoding);

                    bool useDirect = UseDirect(webServiceUrl);
                    if (useDirect == true)
                    {
                        uploadTransactionID = UpdateDataSetDirect(GetDirectUrl(webServiceUrl), tableData, fileBuffer, false);
                    }
                    else
                    {
                        QlmWebService.QlmService qlmService = qlmWebServiceOrAspService(webServiceUrl, GetProxyData(), enableSoapExtension);
                        uploadTransactionID = qlmService.UpdateDataSetAsync(QlmWebServiceUtils.soapExtension, tableData, fileBuffer, false).Result.result;
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string extendedErrorMessage = String.Empty;
                    // The licenseInfo output is not used here; only the success flag and the
                    // extended message matter.
                    bool success = ParseResults(uploadTransactionID, out licenseInfo, out extendedErrorMessage);
                    if (success == true)
                    {
                        retVal = true;
                    }
                    else
                    {
                        errorMessage += extendedErrorMessage;
                        retVal = false;
                    }
                }
                else
                {
                    List<string> resultList = null;
                    bool deleteChunks = false;
                    // streamFile is set only for compressed files, so the inner isGZipFile checks
                    // always pass. The file goes through Gzip into a temporary path, and
                    // StreamGzipFile splits it by batchSize and returns the chunk file paths. The
                    // temporary file is then deleted, with errors ignored. Its out argument
                    // replaces whatever errorMessage held.
                    if (streamFile == true)
                    {
                        // First, compress the file.
                        string gZipFile = GetTemporaryFilePath(dataSetFile, Constants.GZIP_TEMP_EXTENSION);

                        if (isGZipFile == true)
                        {
                            Gzip(dataSetFile, gZipFile);
                        }

                        // Second, stream the compressed file to the server.
                        resultList = StreamGzipFile(gZipFile, Constants.MIME_BINARY, batchSize, out errorMessage);

                        if (isGZipFile == true)
                        {
                            try
                            {
                                // Cleanup.
                                File.Delete(gZipFile);
                            }
                            catch
                            {
                            }
                        }

                        // Chunk files are temporary and are deleted after each successful upload.
                        // In the single-file case the caller's own file is the entry, so it must
                        // not be deleted.
                        deleteChunks = true;
                    }
                    else
                    {
                        // A file that is not compressed is treated as one ready-made chunk. It
                        // must already be in the encrypted XML format that the loop below decrypts
                        // and decodes.
                        resultList = new List<string>();
                        resultList.Add(dataSetFile);
                    }

                    // No chunks means nothing to send, and true is returned even if StreamGzipFile
                    // left text in errorMessage.
                    if (resultList.Count == 0)
                    {
                        return true;
                    }

                    // The first upload goes out with appendData false, and each one after a
                    // success with true. For three chunks that gives false, true, true.
                    bool appendData = false;
                    foreach (string filePath in resultList)
                    {
                        // Read in the encoded text file, and convert it back to bytes.
                        XmlDocument xmlDocument = new XmlDocument();
                        // With a null XmlResolver, LoadXml does not fetch external entities or
                        // DTDs referenced by the chunk text.
                        xmlDocument.XmlResolver = null;
                        string fileText = File.ReadAllText(filePath);
                        // DecryptChunk turns the stored chunk text into XML, and DecodeChunk turns
                        // that document's inner text back into the bytes that are uploaded.
                        string xmlText = DecryptChunk(fileText);
                        xmlDocument.LoadXml(xmlText);

                        string tableData = wsUtils.EncryptString(table, wsUtils.EncryptionKey, encryptionEncoding);

                        byte[] byteFile = DecodeChunk(xmlDocument.InnerText);

                        bool useDirect = UseDirect(webServiceUrl);
                        if (useDirect == true)
                        {
                            uploadTransactionID = UpdateDataSetDirect(GetDirectUrl(webServiceUrl), tableData, byteFile, appendData);
                        }
                        else
                        {
                            QlmWebService.QlmService qlmService = qlmWebServiceOrAspService(webServiceUrl, GetProxyData(), enableSoapExtension);
                            uploadTransactionID = qlmService.UpdateDataSetAsync(QlmWebServiceUtils.soapExtension, tableData, byteFile, appendData).Result.result;
                        }

                        ILicenseInfo licenseInfo = new LicenseInfo();
                        string extendedErrorMessage = String.Empty;
                        bool success = ParseResults(uploadTransactionID, out licenseInfo, out extendedErrorMessage);
                        if (success == true)
                        {
                            appendData = true;
                            retVal = true;
                        }
                        else
                        {
                            errorMessage += extendedErrorMessage;
                            // Chunks uploaded before this one stay on the server. This chunk and
                            // every later chunk file stay on disk, because deletion happens only
                            // after a successful upload.
                            return false; // once an insert fails, stop inserting.
                        }

                        if (deleteChunks == true)
                        {
                            // On successful upload, now we can delete the chunk file from the local computer.
                            try
                            {
                                File.Delete(filePath);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            // Thrown when the local file cannot be found or communication to the server fails miserable.
            catch (WebException ex)
            {
                // The prefix and the exception message are appended as plain text, so braces
                // inside the exception message are kept as they are.
                errorMessage += GetWebExceptionPrefix() + ex.Message;
            }
            // Trap Transport connection error.
            catch (AggregateException exception)
            {
                // On a timeout, CheckPageStatusFromDataSet is asked for a transaction reply for
                // this file and table, and that reply is parsed like a normal upload result. Any
                // other AggregateException leaves retVal and errorMessage as they were.
                int hr = System.Runtime.InteropServices.Marshal.GetHRForException(exception);
                bool isTimeoutException = (hr == -2146233088);
                if (isTimeoutException == true)
                {
                    CheckPageStatusFromDataSet(webServiceUrl, dataSetFile, table, out uploadTransactionID);

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string extendedErrorMessage = String.Empty;
                    bool success = ParseResults(uploadTransactionID, out licenseInfo, out extendedErrorMessage);
                    if (success == true)
                    {
                        retVal = true;
                    }
                    else
                    {
                        errorMessage += extendedErrorMessage;
                        retVal = false;
                    }
                }
            }

            return retVal;
        }

        #endregion
    }
}
