/*
 * Queries a license server for version and update information and uploads data set files to it.
 * Each public method logs the command, validates the URL, then takes one of two routes: if
 * CheckStringIfWebServiceUrl accepts the URL, helper calls go to the formatted URL; otherwise a
 * SOAP QlmService proxy is built from the proxy configuration and the soap extension flag. When
 * the newer SOAP call throws an AggregateException whose HResult is COR_E_EXCEPTION, the code
 * falls back to an older call. Most failures are caught and surface only as a false or null
 * return, so callers must check the result.
 */
using QLM.Internal;
using QlmLicenseLib.QlmAspService;
using QlmLicenseLib.QlmWebService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

#pragma warning disable 1591
namespace QlmLicenseLib
{
    #region QlmLicense class
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Private methods

        #region TryGetServerInfo

        /// <summary>
        /// Reads the database version, product version and two last-update dates from the server,
        /// returning true only when one of the two routes completes. Every exception, including one
        /// from CommandLog or CheckWebServiceUrl, is caught and turned into false with the outputs
        /// left at their defaults.
        /// </summary>
        private bool TryGetServerInfo(string webServiceUrl,
                                      out string qlmVersion,
                                      out string productVersion,
                                      out DateTime productLastUpdate,
                                      out DateTime affiliatesLastUpdate)
        {
            // Outputs get defaults up front because an out parameter must be assigned on every
            // path, including the ones that end in a swallowed exception.
            bool m_Success = false;
            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;

            try
            {
                CommandLog();

                CheckWebServiceUrl(webServiceUrl);

                try
                {
                    bool m_Webservice = CheckStringIfWebServiceUrl(webServiceUrl);
                    if (m_Webservice)
                    {
                        // The helper route fills the outputs by ref directly from the formatted
                        // URL.
                        CallGetServerInfo(FormatWebServiceUrl(webServiceUrl),
                                          ref qlmVersion,
                                          ref productVersion,
                                          ref productLastUpdate,
                                          ref affiliatesLastUpdate);
                        m_Success = true;
                    }
                    else
                    {
                        QlmService webService = CreateWebService(webServiceUrl, GetProxyConfig(), enableSoapExtension);

                        // The request is built from the current output values, which at this point
                        // are still the empty and MinValue defaults.
                        GetServerInfoExRequest m_Request = QlmWebServiceUtils.CreateGetServerInfoExRequest(QlmWebServiceUtils.soapExtension, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate);
                        // The raw service reply is unwrapped into a typed response before its
                        // fields are copied to the outputs.
                        GetServerInfoExResponse m_Response = QlmWebServiceUtils.GetLicenseResponseGetServerInfoEx(webService.GetServerInfoEx(m_Request));
                        qlmVersion = m_Response.dbVersion;
                        productVersion = m_Response.productVersion;
                        productLastUpdate = m_Response.dateLastProductUpdate;
                        affiliatesLastUpdate = m_Response.dateLastAffiliatesUpdate;
                        m_Success = true;
                    }
                }
                catch (WebException)
                {
                }
            }
            catch
            {
            }

            return m_Success;
        }
        #endregion

        #endregion

        #region Public methods

        #region Web service related specific

        #region GetServerInfoEx

        /// <summary>
        /// Returns eight of the server values and delegates the whole call, including its success
        /// result, to GetServerInfoExInternal.
        /// </summary>
        public bool GetServerInfoEx(string webServiceUrl,
                                    out string qlmVersion,
                                    out string productVersion,
                                    out DateTime productLastUpdate,
                                    out DateTime affiliatesLastUpdate,
                                    out string serverLicenseKey,
                                    out string portalLicenseKey,
                                    out string webServiceVersion,
                                    out string portalLicenseKeys)
        {
            // These three dates are required as ref arguments by GetServerInfoExInternal but are
            // not part of this signature, so they are filled and then discarded.
            DateTime dateLastCustomersUpdate = DateTime.MinValue;
            DateTime dateLastOrganizationsUpdate = DateTime.MinValue;
            DateTime dateLastEmailTemplatesUpdate = DateTime.MinValue;
            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            webServiceVersion = string.Empty;
            portalLicenseKeys = string.Empty;

            return GetServerInfoExInternal(webServiceUrl,
                                ref qlmVersion,
                                ref productVersion,
                                ref productLastUpdate,
                                ref affiliatesLastUpdate,
                                ref serverLicenseKey,
                                ref portalLicenseKey,
                                ref webServiceVersion,
                                ref portalLicenseKeys,
                                ref dateLastCustomersUpdate,
                                ref dateLastOrganizationsUpdate,
                                ref dateLastEmailTemplatesUpdate);
        }
        #endregion


        #region GetServerInfoEx2

        /// <summary>
        /// Fetches the full set of server values. The helper route reads everything from one
        /// DbInfo, while the SOAP route tries GetServerInfoEx3 and then GetServerInfoEx2. On the
        /// SOAP route the customer, organization and email template dates are never assigned and
        /// stay MinValue.
        /// </summary>
        public bool GetServerInfoEx2(string webServiceUrl,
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
                                     out DateTime dateLastEmailTemplatesUpdate)
        {
            bool m_Success = false;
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
                CommandLog();

                CheckWebServiceUrl(webServiceUrl);

                try
                {
                    // The search string is derived from a fresh LicenseCheck instance and
                    // encrypted with the shared secret key and encryptionEncoding before being put
                    // into the request.
                    LicenseCheck l_LicenseCheck = LicenseCheck.CreateInstance();
                    string m_SearchString = wsUtils.EncryptString(QlmUtils.GetSearchString(l_LicenseCheck), wsUtils.CreateSecretKey(), encryptionEncoding);

                    bool m_Webservice = CheckStringIfWebServiceUrl(webServiceUrl);
                    if (m_Webservice)
                    {
                        // A null DbInfo leaves m_Success false and every output at its default.
                        DbInfo m_DbInfo = GetDbInfo(FormatWebServiceUrl(webServiceUrl));

                        if (m_DbInfo != null)
                        {
                            qlmVersion = m_DbInfo.DbVersion;
                            productVersion = m_DbInfo.ProductVersion;
                            productLastUpdate = m_DbInfo.LastProductUpdate;
                            affiliatesLastUpdate = m_DbInfo.LastAffiliatesUpdate;
                            serverLicenseKey = m_DbInfo.LicenseKey;
                            portalLicenseKey = m_DbInfo.PortalLicenseKey;
                            webServiceVersion = m_DbInfo.WebServiceVersion;
                            portalLicenseKeys = m_DbInfo.PortalLicenseKeys;
                            dateLastCustomersUpdate = m_DbInfo.LastCustomersUpdate;
                            dateLastOrganizationsUpdate = m_DbInfo.LastOrganizationsUpdate;
                            dateLastEmailTemplatesUpdate = m_DbInfo.LastEmailTemplatesUpdate;
                            m_Success = true;
                        }

                    }
                    else
                    {
                        QlmService webService = CreateWebService(webServiceUrl, GetProxyConfig(), enableSoapExtension);

                        try
                        {
                            // GetServerInfoEx3 is tried first because it is the only SOAP call
                            // here that also returns portalLicenseKeys.
                            GetServerInfoEx3Request m_Request = QlmWebServiceUtils.CreateGetServerInfoEx3Request(QlmWebServiceUtils.soapExtension, m_SearchString, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion, portalLicenseKeys);
                            GetServerInfoEx3Response m_Response = QlmWebServiceUtils.GetLicenseResponseGetServerInfoEx3(webService.GetServerInfoEx3(m_Request));
                            qlmVersion = m_Response.dbVersion;
                            productVersion = m_Response.productVersion;
                            productLastUpdate = m_Response.dateLastProductUpdate;
                            affiliatesLastUpdate = m_Response.dateLastAffiliatesUpdate;
                            serverLicenseKey = m_Response.serverLicenseKey;
                            portalLicenseKey = m_Response.portalLicenseKey;
                            portalLicenseKeys = m_Response.portalLicenseKeys;
                            webServiceVersion = m_Response.webServiceVersion;
                        }
                        catch (AggregateException m_AggregateException)
                        {
                            int m_HResult = m_AggregateException.HResult;

                            // COR_E_EXCEPTION is compared against the HResult of the
                            // AggregateException; only that code triggers the fallback, and any
                            // other code is absorbed with the outputs left as they were.
                            const int COR_E_EXCEPTION = unchecked((int)0x80131500);

                            if (m_HResult == COR_E_EXCEPTION)
                            {
                                // The Ex2 request carries no portalLicenseKeys field, so after
                                // this fallback that output remains an empty string.
                                GetServerInfoEx2Request m_Request = QlmWebServiceUtils.CreateGetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, m_SearchString, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);
                                GetServerInfoEx2Response m_Response = QlmWebServiceUtils.GetLicenseResponseGetServerInfoEx2(webService.GetServerInfoEx2(m_Request));
                                qlmVersion = m_Response.dbVersion;
                                productVersion = m_Response.productVersion;
                                productLastUpdate = m_Response.dateLastProductUpdate;
                                affiliatesLastUpdate = m_Response.dateLastAffiliatesUpdate;
                                serverLicenseKey = m_Response.serverLicenseKey;
                                portalLicenseKey = m_Response.portalLicenseKey;
                                webServiceVersion = m_Response.webServiceVersion;
                            }
                        }

                        // Set once the SOAP branch leaves its inner try/catch without an exception
                        // propagating out of it.
                        m_Success = true;
                    }
                }
                catch (WebException)
                {
                }
            }
            catch
            {
            }

            return m_Success;
        }
        #endregion

        #region GetServerInfoEx5
        /// <summary>
        /// Returns server information as a DbInfo, or null when nothing could be obtained. Both
        /// routes first try to get an XML description; a non-empty XML string is then deserialized
        /// into a new DbInfo. When the SOAP route hits the COR_E_EXCEPTION fallback, DbInfo is
        /// instead filled field by field through GetServerInfoExInternal.
        /// </summary>
        public DbInfo GetServerInfoEx5(string webServiceUrl)
        {
            // An empty string marks "no XML received" and is what the later IsNullOrEmpty check
            // tests.
            string m_ServerInfoXml = string.Empty;
            DbInfo m_DbInfo = null;

            try
            {
                CommandLog();

                CheckWebServiceUrl(webServiceUrl);

                try
                {
                    LicenseCheck l_LicenseCheck = LicenseCheck.CreateInstance();
                    string m_SearchString = wsUtils.EncryptString(QlmUtils.GetSearchString(l_LicenseCheck), wsUtils.CreateSecretKey(), encryptionEncoding);

                    bool m_Webservice = CheckStringIfWebServiceUrl(webServiceUrl);
                    if (m_Webservice)
                    {
                        // The helper writes the server's XML into m_ServerInfoXml by ref.
                        CallGetServerInfoEx5(FormatWebServiceUrl(webServiceUrl), m_SearchString, ref m_ServerInfoXml);
                    }
                    else
                    {
                        QlmService webService = CreateWebService(webServiceUrl, GetProxyConfig(), enableSoapExtension);

                        try
                        {
                            // The request carries the still-empty XML string alongside the
                            // encrypted search string.
                            GetServerInfoEx5Request m_Request = QlmWebServiceUtils.CreateGetServerInfoEx5Request(QlmWebServiceUtils.soapExtension, m_SearchString, m_ServerInfoXml);
                            GetServerInfoEx5Response m_Response = QlmWebServiceUtils.GetLicenseResponseGetServerInfoEx5(webService.GetServerInfoEx5(m_Request));
                            m_ServerInfoXml = m_Response.serverInfoXml;
                        }
                        catch (AggregateException m_AggregateException)
                        {
                            int m_HResult = m_AggregateException.HResult;

                            const int COR_E_EXCEPTION = unchecked((int)0x80131500);

                            if (m_HResult == COR_E_EXCEPTION)
                            {
                                m_DbInfo = CreateDbInfo();
                                // DbInfo members are passed with ref, which C# allows only for
                                // fields and not for properties. The boolean result is ignored
                                // here, so a failed internal call still returns a DbInfo holding
                                // whatever values it left in place.
                                GetServerInfoExInternal(webServiceUrl, ref m_DbInfo.DbVersion, ref m_DbInfo.ProductVersion, ref m_DbInfo.LastProductUpdate, ref m_DbInfo.LastAffiliatesUpdate, ref m_DbInfo.LicenseKey, ref m_DbInfo.PortalLicenseKey, ref m_DbInfo.WebServiceVersion,
                                ref m_DbInfo.PortalLicenseKeys, ref m_DbInfo.LastCustomersUpdate, ref m_DbInfo.LastOrganizationsUpdate, ref m_DbInfo.LastEmailTemplatesUpdate);
                            }
                        }
                    }
                }
                catch (WebException)
                {
                }

                // XML takes precedence: when it is present, a new DbInfo replaces any object built
                // by the fallback.
                if (string.IsNullOrEmpty(m_ServerInfoXml) == false)
                {
                    m_DbInfo = CreateDbInfo();
                    DeserializeDbInfo(m_DbInfo, m_ServerInfoXml);
                }
            }
            catch
            {
            }

            return m_DbInfo;
        }

        #endregion

        #region UpdateDataSet

        /// <summary>
        /// Uploads a data set file to the named table and returns true when the server reply parses
        /// as a success. A missing or empty file throws SSException before the try block, so that
        /// exception reaches the caller. XML and .qlu files up to 1 MB are sent whole. Larger ones
        /// are zipped, split into .tdg batch files and sent in sequence. Other extensions are sent
        /// as one batch through the batch loop.
        /// </summary>
        public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
        {
            string csv = null;
            bool m_Success = false;
            errorMessage = string.Empty;

            if (!JFile.Exists(dataSetFile))
                throw new SSException(string.Format("The file {0} doesn't exist", dataSetFile));

            FileInfo m_FileInfo = new(dataSetFile);
            if (m_FileInfo.Length == 0)
                throw new SSException(string.Format("The file {0} is empty", dataSetFile));

            bool m_SendWholeFile = false;
            bool m_UseSessionInfoFile = false;
            string m_Result = string.Empty;
            byte[] m_FileData = null;
            // Threshold in bytes: a 500,000-byte .xml file is sent whole, while a 2,000,000-byte
            // one exceeds 1,048,576 and takes the batch route.
            const int UPLOAD_BATCH_SIZE = 1048576; //1 MegaByte

            try
            {
                // The extension is lowercased, so ".XML" and ".Qlu" match as well.
                string m_Extension = Path.GetExtension(dataSetFile).ToLower();
                bool m_PossibleXml = m_Extension.Equals(".xml") || m_Extension.Equals(".qlu");

                if (m_PossibleXml)
                {
                    FileInfo fileInfo = new(dataSetFile);
                    // m_UseSessionInfoFile is set only for .xml or .qlu files, which means inside
                    // the later session branch the zip and delete checks always pass.
                    if (fileInfo.Length > UPLOAD_BATCH_SIZE)
                        m_UseSessionInfoFile = true;
                    else
                    {
                        m_SendWholeFile = true;
                        m_FileData = File.ReadAllBytes(dataSetFile);
                    }
                }

                if (m_SendWholeFile)
                {
                    // The table name is encrypted with the same secret key and encoding as the
                    // search strings before it is sent.
                    string tableName = wsUtils.EncryptString(table, wsUtils.CreateSecretKey(), encryptionEncoding);
                    bool m_Webservice = CheckStringIfWebServiceUrl(webServiceUrl);
                    if (m_Webservice)
                        m_Result = CallUpdateDataSet(FormatWebServiceUrl(webServiceUrl), tableName, m_FileData, false);
                    else
                    {
                        QlmService webService = CreateWebService(webServiceUrl, GetProxyConfig(), enableSoapExtension);
                        m_Result = QlmWebServiceUtils.GetLicenseResponseUpdateDataSet(webService.UpdateDataSet(QlmWebServiceUtils.soapExtension, tableName, m_FileData, false)).result;
                    }
                    ILicenseInfo l_LicenseInfo = LicenseInfo.CreateInstance();
                    string csvMessage = string.Empty;
                    // The server's result string is parsed to decide success; on failure the
                    // parser's message is appended to errorMessage.
                    bool m_Extracted = ExtractOfflineAccessInformation(m_Result, ref l_LicenseInfo, ref csvMessage);
                    if (m_Extracted)
                        m_Success = true;
                    else
                    {
                        errorMessage += csvMessage;
                        m_Success = false;
                    }
                }
                else
                {
                    List<string> filesInBatch = null;
                    bool m_DeleteBatchFiles = false;

                    if (m_UseSessionInfoFile)
                    {
                        // The zip is written to a fixed name in the temp folder, so concurrent
                        // uploads from one user would share this path.
                        string fileToSend = Path.Combine(Path.GetTempPath(), "TEMP_DATASET.tdg");

                        bool m_ZipBeforeSending = m_Extension.Equals(".xml") || m_Extension.Equals(".qlu");
                        if (m_ZipBeforeSending)
                            CreateZipFile(dataSetFile, fileToSend);

                        // errorMessage is an out argument here and is overwritten; it is still
                        // empty at this point. batchSize controls how the zip is split into .tdg
                        // files.
                        filesInBatch = GetBatchSequenceFromFile(fileToSend, ".tdg", batchSize, out errorMessage);

                        bool m_DeleteZipFile = m_Extension.Equals(".xml") || m_Extension.Equals(".qlu");
                        if (m_DeleteZipFile)
                        {
                            try
                            {
                                // The zip is deleted once the batch files exist; any deletion
                                // failure is ignored.
                                File.Delete(fileToSend);
                            }
                            catch
                            {
                            }
                        }
                        // Batch files are temporary only on this route. The user's own file, added
                        // in the else branch, is never deleted.
                        m_DeleteBatchFiles = true;
                    }
                    else
                    {
                        filesInBatch = new List<string>();
                        filesInBatch.Add(dataSetFile);
                    }

                    // An empty batch list returns true without sending anything.
                    if (filesInBatch.Count == 0)
                        return true;

                    // The first batch goes with append false and every later one with true, so
                    // three batches send false, true, true.
                    bool m_AppendData = false;

                    foreach (string tepFile in filesInBatch)
                    {
                        XmlDocument sqlDataXmlDoc = new XmlDocument();
                        // A null XmlResolver stops XmlDocument from resolving external resources
                        // such as DTDs while loading.
                        sqlDataXmlDoc.XmlResolver = null;

                        string m_BatchData = File.ReadAllText(tepFile);
                        // Malformed batch XML makes LoadXml throw XmlException, which neither
                        // catch below handles, so it reaches the caller.
                        string sqlDataXml = GetXmlFromBatchData(m_BatchData);
                        sqlDataXmlDoc.LoadXml(sqlDataXml);

                        string tableName = wsUtils.EncryptString(table, wsUtils.CreateSecretKey(), encryptionEncoding);
                        // The XML is reserialized from the parsed document and compressed before
                        // upload.
                        byte[] m_CompressedSqlDataXml = CompressXml(sqlDataXmlDoc.OuterXml);
                        string m_BatchResult = string.Empty;

                        bool m_Webservice = CheckStringIfWebServiceUrl(webServiceUrl);
                        if (m_Webservice)
                        {
                            m_BatchResult = CallUpdateDataSet(FormatWebServiceUrl(webServiceUrl), tableName, m_CompressedSqlDataXml, m_AppendData);
                        }
                        else
                        {
                            QlmService webService = CreateWebService(webServiceUrl, GetProxyConfig(), enableSoapExtension);
                            m_BatchResult = QlmWebServiceUtils.GetLicenseResponseUpdateDataSet(webService.UpdateDataSet(QlmWebServiceUtils.soapExtension, tableName, m_CompressedSqlDataXml, m_AppendData)).result;
                        }
                        ILicenseInfo l_LicenseInfo = LicenseInfo.CreateInstance();
                        string csvMessage = string.Empty;
                        bool m_BatchSuccess = ExtractOfflineAccessInformation(m_BatchResult, ref l_LicenseInfo, ref csvMessage);
                        if (m_BatchSuccess)
                        {
                            m_AppendData = true;
                            m_Success = true;
                        }
                        else
                        {
                            errorMessage += csvMessage;
                            // A failed batch stops the loop at once, and later batches are not
                            // sent.
                            return false;
                        }

                        if (m_DeleteBatchFiles)
                        {
                            try
                            {
                                // Each batch file is deleted only after its upload succeeded;
                                // deletion errors are ignored.
                                File.Delete(tepFile);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch (WebException exLicense)
            {
                // A WebException leaves m_Success at whatever earlier batches set and appends a
                // prefix plus the exception message.
                errorMessage += QlmUtils.GetErrorMessageForWebException() + exLicense.Message;
            }
            catch (AggregateException m_AggregateException)
            {
                int m_HResult = m_AggregateException.HResult;

                const int COR_E_EXCEPTION = unchecked((int)0x80131500);

                // On COR_E_EXCEPTION, the whole file is resent through the four-argument
                // UpdateDataSet overload, which ignores batchSize and returns its reply in csv for
                // the same success parsing.
                if (m_HResult == COR_E_EXCEPTION)
                {
                    UpdateDataSet(webServiceUrl, dataSetFile, table, out csv);
                    ILicenseInfo l_LicenseInfo = LicenseInfo.CreateInstance();
                    string strError = string.Empty;
                    bool m_ExtractOfflineInformation = ExtractOfflineAccessInformation(csv, ref l_LicenseInfo, ref strError);
                    if (m_ExtractOfflineInformation)
                        m_Success = true;
                    else
                    {
                        errorMessage += strError;
                        m_Success = false;
                    }
                }
            }

            // True only after a whole-file upload, at least one batch, or the fallback was parsed
            // as successful.
            return m_Success;
        }
        #endregion

        #endregion

        #endregion
    }
    #endregion
}
