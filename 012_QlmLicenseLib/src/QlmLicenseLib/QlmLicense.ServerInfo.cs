/*
 * Fetches server version and update information from a license web service and uploads data set
 * files to it, all as methods of the partial license class. Every public call runs
 * ServiceInitializer.Initialize and then ServiceUrlConfigurator.Configure before any request.
 * ConnectionChecker.CheckConnection then picks the route: when it returns true, the call goes to
 * the endpoint from EndpointResolver. Otherwise a QlmService client from ServiceClientFactory
 * sends typed requests. Results come back through out parameters, a returned DbInfo or an error
 * string, and most network failures are swallowed so callers see false, empty values or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Web;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using QLM.Internal;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib.Properties;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true only when one of the two routes completes. Any exception leaves the outputs
        /// at empty strings and DateTime.MinValue, because the inner catch takes WebException and
        /// the outer catch takes everything else.
        /// </summary>
        private bool TryGetServerInfo(string webServiceUrl,
            out string databaseVersion,
            out string productVersion,
            out DateTime productLastUpdate,
            out DateTime affiliatesLastUpdate)
        {
            // Outputs are set before the try, so every out parameter is assigned even when an
            // exception skips the rest.
            bool result = false;
            databaseVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;

            try
            {
                // Initialization and URL configuration run first, so that the connection check and
                // client creation below see the configured service.
                ServiceInitializer.Initialize(this);
                ServiceUrlConfigurator.Configure(this, webServiceUrl);

                try
                {
                    // A true result uses the resolved endpoint and fills the outputs by reference.
                    // A false result builds a service client and sends a typed request instead.
                    if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                    {
                        ServerInfoMapper.GetServerInfo(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), ref databaseVersion, ref productVersion, ref productLastUpdate, ref affiliatesLastUpdate);
                        result = true;
                    }
                    else
                    {
                        QlmWebService.QlmService webService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                        // The request carries the still-default output values, empty strings and
                        // MinValue, alongside the shared soap extension value.
                        QlmAspService.GetServerInfoExRequest request = ServerInfoRequestBuilder.Create(QlmWebServiceUtils.soapExtension, databaseVersion, productVersion, productLastUpdate, affiliatesLastUpdate);

                        // The raw reply from ServerInfoRequestSender is turned into a
                        // GetServerInfoExResponse before its four fields are copied out.
                        QlmAspService.GetServerInfoExResponse response = ServerInfoResponseConverter.Convert(ServerInfoRequestSender.Send(webService, request));

                        databaseVersion = response.dbVersion;
                        productVersion = response.productVersion;
                        productLastUpdate = response.dateLastProductUpdate;
                        affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
                        result = true;
                    }
                }
                catch (System.Net.WebException) { }
            }
            catch { }

            // Reaching this line after an exception gives false, with whatever outputs had already
            // been assigned.
            return result;
        }

        /// <summary>
        /// Narrower form of GetServerInfoEx2 that keeps the first eight outputs and drops the
        /// customer, organization and email template dates. Its return value is that of
        /// GetServerInfoEx2.
        /// </summary>
        public bool GetServerInfoEx(
            string webServiceUrl,
            out string qlmVersion,
            out string productVersion,
            out DateTime productLastUpdate,
            out DateTime affiliatesLastUpdate,
            out string serverLicenseKey,
            out string portalLicenseKey,
            out string webServiceVersion,
            out string portalLicenseKeys)
        {
            bool result = false;
            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            webServiceVersion = string.Empty;
            portalLicenseKeys = string.Empty;
            // These locals only receive the three extra dates from GetServerInfoEx2 and are then
            // discarded.
            DateTime dateLastCustomersUpdate = DateTime.MinValue;
            DateTime dateLastOrganizationsUpdate = DateTime.MinValue;
            DateTime dateLastEmailTemplatesUpdate = DateTime.MinValue;

            result = GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion,
                out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys,
                out dateLastCustomersUpdate, out dateLastOrganizationsUpdate, out dateLastEmailTemplatesUpdate);

            return result;
        }

        /// <summary>
        /// Returns up to eleven server values. On the useRest path with a non-null DbInfo, all
        /// eleven come from that object. On the service client path, the three customer,
        /// organization and email template dates stay at MinValue. If the older fallback is used,
        /// portalLicenseKeys also stays empty.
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
            out DateTime dateLastEmailTemplatesUpdate)
        {
            bool result = false;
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
                ServiceInitializer.Initialize(this);
                ServiceUrlConfigurator.Configure(this, webServiceUrl);

                try
                {
                    // The LicenseCheck object is serialized and then encrypted with the admin key
                    // from wsUtils and encryptionEncoding. The resulting local soapExtension is
                    // sent alongside the separate QlmWebServiceUtils.soapExtension.
                    LicenseCheck licenseCheck = LicenseBindingProvider.Create();

                    string soapExtension = InstanceHolder381.Encrypt(wsUtils, LicenseCheckSerializer.Serialize(licenseCheck), AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                    bool useRest = ConnectionChecker.CheckConnection(this, webServiceUrl);
                    if (useRest)
                    {
                        DbInfo info = DbInfoLoader.Load(this, EndpointResolver.GetServiceUrl(this, webServiceUrl));
                        // A null DbInfo leaves result false and every output at its default, even
                        // though no exception was raised.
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
                            result = true;
                        }
                    }
                    else
                    {
                        // Credentials from ProxyConfigProvider and the enableSoapExtension flag
                        // are passed into the client factory, so both affect this request path.
                        QlmWebService.QlmService webService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                        QlmAspService.GetServerInfoEx2Response response;
                        try // try calling new version of the web service
                        {
                            // The Ex3 request is tried first. Its argument values are still the
                            // defaults assigned above, because nothing has been read yet.
                            QlmAspService.GetServerInfoEx3Request request = ServerInfoEx3RequestBuilder.Create(QlmWebServiceUtils.soapExtension, soapExtension, qlmVersion, productVersion,
                                productLastUpdate, affiliatesLastUpdate, serverLicenseKey,
                                portalLicenseKey, webServiceVersion, portalLicenseKeys);

                            // ResponseExtractor performs the call, and ServerInfoResponseMapper
                            // shapes the reply into a GetServerInfoEx3Response whose eight fields
                            // are copied out.
                            QlmAspService.GetServerInfoEx3Response response3 = ServerInfoResponseMapper.Map(ResponseExtractor.Extract(webService, request));

                            serverLicenseKey = response3.serverLicenseKey;
                            affiliatesLastUpdate = response3.dateLastAffiliatesUpdate;
                            portalLicenseKey = response3.portalLicenseKey;
                            productLastUpdate = response3.dateLastProductUpdate;
                            webServiceVersion = response3.webServiceVersion;
                            qlmVersion = response3.dbVersion;
                            productVersion = response3.productVersion;
                            portalLicenseKeys = response3.portalLicenseKeys;
                        }
                        catch (AggregateException ex)
                        {
                            // Only an AggregateException whose extracted HResult equals
                            // -2146233088 triggers the Ex2 request. For any other HResult the
                            // outputs keep their defaults.
                            int hResult = ExceptionHelper.GetHResult(ex);
                            if (hResult == -2146233088) // an old version of the web service?
                            {
                                // The Ex2 request has no portalLicenseKeys argument, and its
                                // response supplies seven of the outputs.
                                QlmAspService.GetServerInfoEx2Request request = ServerInfoEx2RequestBuilder.Create(QlmWebServiceUtils.soapExtension, soapExtension, qlmVersion, productVersion,
                                    productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);
                                response = LicenseInfoMapper.Map(LicenseRequestBuilder.Send(webService, request));

                                qlmVersion = response.dbVersion;
                                productVersion = response.productVersion;
                                productLastUpdate = response.dateLastProductUpdate;
                                affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
                                serverLicenseKey = response.serverLicenseKey;
                                portalLicenseKey = response.portalLicenseKey;
                                webServiceVersion = response.webServiceVersion;
                            }
                        }

                        // Reached after the Ex3 call, after the fallback, or after an
                        // AggregateException with a different HResult, so this path reports true
                        // in all three cases.
                        result = true;
                    }
                }
                catch (System.Net.WebException) { }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch { }
#pragma warning restore CA1031 // Do not catch general exception types

            // A WebException or any other exception ends here with false.
            return result;
        }

        /// <summary>
        /// Returns a DbInfo built from server info XML, or from GetServerInfoEx2 on the fallback
        /// path, or null when neither produced data. Exceptions are swallowed, so null is the
        /// result when the XML is never obtained.
        /// </summary>
        public DbInfo GetServerInfoEx5(string webServiceUrl)
        {
            // serverInfoXml starts empty, and the check near the end only builds a DbInfo when a
            // route has filled it.
            DbInfo info = null;
            string serverInfoXml = string.Empty;

            try
            {
                ServiceInitializer.Initialize(this);
                ServiceUrlConfigurator.Configure(this, webServiceUrl);

                try
                {
                    LicenseCheck licenseCheck = LicenseBindingProvider.Create();

                    // Same encrypted LicenseCheck payload as in GetServerInfoEx2, sent with the
                    // request on both routes.
                    string soapExtension = InstanceHolder381.Encrypt(wsUtils, LicenseCheckSerializer.Serialize(licenseCheck), AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                    if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                    {
                        // DbInfoXmlWriter stores the server's XML into serverInfoXml by reference,
                        // and it is parsed after the try.
                        DbInfoXmlWriter.Write(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), soapExtension, ref serverInfoXml);
                    }
                    else
                    {
                        QlmWebService.QlmService webService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                        QlmAspService.GetServerInfoEx5Response response;
                        try // try calling new version of the web service
                        {
                            // The request passes the still-empty serverInfoXml together with both
                            // soap extension values.
                            QlmAspService.GetServerInfoEx5Request request = ServerInfoEx5RequestBuilder.Create(QlmWebServiceUtils.soapExtension, soapExtension, serverInfoXml);

                            response = ServerInfoEx5ResponseParser.Parse(ServerInfoEx5Invoker.Invoke(webService, request));
                            serverInfoXml = response.serverInfoXml;
                        }
                        catch (AggregateException ex)
                        {
                            int hResult = ExceptionHelper.GetHResult(ex);
                            if (hResult == -2146233088) // an old version of the web service?
                            {
                                // On this fallback a DbInfo is filled field by field through out
                                // arguments to GetServerInfoEx2, which repeats initialization,
                                // configuration and the connection check. Its bool result is
                                // ignored, so a failed call still returns a DbInfo holding default
                                // values.
                                info = DbInfoFactory.Create();
                                GetServerInfoEx2(webServiceUrl, out info.DbVersion, out info.ProductVersion,
                                    out info.LastProductUpdate, out info.LastAffiliatesUpdate, out info.LicenseKey, out info.PortalLicenseKey,
                                    out info.WebServiceVersion, out info.PortalLicenseKeys, out info.LastCustomersUpdate, out info.LastOrganizationsUpdate,
                                    out info.LastEmailTemplatesUpdate);
                            }
                        }
                    }
                }
                catch (System.Net.WebException) { }

                // On the fallback path serverInfoXml stays empty, so the DbInfo filled from
                // GetServerInfoEx2 is kept. When XML is present, a fresh DbInfo replaces any
                // earlier one.
                if (!string.IsNullOrWhiteSpace(serverInfoXml))
                {
                    info = DbInfoFactory.Create();
                    DbInfoXmlLoader.Load(info, serverInfoXml);
                }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch { }
#pragma warning restore CA1031 // Do not catch general exception types

            // An exception thrown inside DbInfoXmlLoader.Load leaves info as the newly created,
            // partly loaded object, because the outer catch does not reset it.
            return info;
        }

        /// <summary>
        /// Uploads a data set file into the named table and returns true when the server accepts
        /// it. Missing or empty files throw ArgumentException before the try. Only WebException and
        /// AggregateException are caught below, so any other exception reaches the caller.
        /// </summary>
        public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            if (!File.Exists(dataSetFile))
                throw new ArgumentException(string.Format(StringTable.Resolve(75865), dataSetFile));

            FileInfo fi = new FileInfo(dataSetFile);
            if (fi.Length == 0)
                throw new ArgumentException(string.Format(StringTable.Resolve(75959), dataSetFile));

            // These flags choose one of three paths. A small csv file is sent as raw bytes in one
            // call. A csv file over maxSize is split into batches. Any other file is converted and
            // sent as a single batch.
            bool useZipFile = false, tooLarge = false;
            byte[] zipBytes = null;
            int maxSize = 1048576 /* 1 mb */;

            try
            {
                // The extension is normalized and compared with two resolved strings, and either
                // match counts as csv.
                string extension = StringNormalizer.Normalize(Path.GetExtension(dataSetFile));
                bool csv = extension == StringTable.Resolve(75927) || extension == StringTable.Resolve(75915);
                if (csv)
                {
                    // A csv file of exactly 1048576 bytes still takes the single-upload path,
                    // because the test is strictly greater than maxSize.
                    if (new FileInfo(dataSetFile).Length > maxSize)
                        tooLarge = true;
                    else
                    {
                        useZipFile = true;
                        // The file's bytes are sent unchanged in a single call with overwrite
                        // false.
                        zipBytes = System.IO.File.ReadAllBytes(dataSetFile);
                    }
                }

                if (useZipFile)
                {
                    // The table name is encrypted with the admin key and encoding, and sent in
                    // place of the plain name.
                    string _SoapExtension = InstanceHolder381.Encrypt(wsUtils, table, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
                    string sResult;
                    if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                    {
                        sResult = DataSetExporter.Export(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), _SoapExtension, zipBytes, false);
                    }
                    else
                    {
                        QlmWebService.QlmService webService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                        sResult = DataSetResponseMapper.Map(DataSetRequestBuilder.Send(webService, QlmWebServiceUtils.soapExtension, _SoapExtension, zipBytes, false)).result;
                    }
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string serverResult = string.Empty;
                    // LicenseResponseParser decides success from the server's reply. On failure
                    // its serverResult text is appended to errorMessage rather than replacing it.
                    if (LicenseResponseParser.Parse(this, sResult, ref licenseInfo, ref serverResult))
                    {
                        result = true;
                    }
                    else
                    {
                        errorMessage += serverResult;
                        result = false;
                    }
                }
                else
                {
                    List<string> dataFiles = null;
                    bool deleteTempDataFiles = false;

                    if (tooLarge)
                    {
                        // The source is copied into a temp file first, so the importer works on
                        // the copy. The finally block removes that copy even if the import throws.
                        string tempFile = TempFileCreator.Create(dataSetFile, StringTable.Resolve(75918));
                        if (csv)
                        {
                            FileCopier.Copy(this, dataSetFile, tempFile);
                        }
                        try
                        {
                            // DataSetImporter splits the temp file into batch files of batchSize
                            // and may add text to errorMessage. It can also return an empty list.
                            dataFiles = DataSetImporter.Import(tempFile, StringTable.Resolve(76028), batchSize, ref errorMessage);
                        }
                        finally
                        {
                            if (csv)
                            {
                                try { File.Delete(tempFile); } catch { }
                            }
                        }
                        // Set after the import, so the batch files it created are removed once
                        // uploaded or in the finally block below.
                        deleteTempDataFiles = true;
                    }
                    else
                    {
                        // A non-csv file is uploaded as the only batch, and the original file is
                        // never deleted because deleteTempDataFiles stays false.
                        dataFiles = new List<string>();
                        dataFiles.Add(dataSetFile);
                    }

                    // No batches counts as success, and nothing is sent.
                    if (dataFiles.Count == 0)
                    {
                        result = true;
                    }
                    else
                    {
                        // The first batch goes with overwrite false and every later batch with
                        // true. For three accepted batches the flags sent are false, true, true.
                        bool overwrite = false;
                        try
                        {
                        foreach (string dataFile in dataFiles)
                        {
                            System.Xml.XmlDocument doc = new XmlDocument();
                            // Setting XmlResolver to null stops LoadXml from resolving external
                            // entities or DTD references in the file content.
                            doc.XmlResolver = null;
                            // Each file is read, converted by SqlConverter into XML and parsed, so
                            // a batch that does not convert to well-formed XML throws out of the
                            // loop.
                            string content = InstanceHolder378.Read(dataFile);
                            string xml = SqlConverter.Convert(this, content);
                            doc.LoadXml(xml);

                            // The encrypted table name is computed again for every batch, using
                            // the same key and encoding each time.
                            string encryptedTable = InstanceHolder381.Encrypt(wsUtils, table, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
                            // The document's InnerXml is turned into bytes, and those bytes are
                            // what the server receives for this batch.
                            byte[] zipBytes2 = ByteArrayReader.GetBytes(this, doc.InnerXml);
                            string sResult = string.Empty;
                            if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                            {
                                sResult = DataSetExporter.Export(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedTable, zipBytes2, overwrite);
                            }
                            else
                            {
                                QlmWebService.QlmService webService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                                sResult = DataSetResponseMapper.Map(DataSetRequestBuilder.Send(webService, QlmWebServiceUtils.soapExtension, encryptedTable, zipBytes2, overwrite)).result;
                            }
                            ILicenseInfo licenseInfo = new LicenseInfo();
                            string serverResult = string.Empty;
                            if (LicenseResponseParser.Parse(this, sResult, ref licenseInfo, ref serverResult))
                            {
                                // Setting overwrite only after a batch is accepted means a later
                                // batch is never sent with overwrite true unless an earlier one
                                // succeeded.
                                overwrite = true;
                                result = true;
                            }
                            else
                            {
                                errorMessage += serverResult;

                                result = false;
                                // Stops at the first rejected batch, so earlier batches stay
                                // uploaded.
                                break;
                            }

                            // An accepted batch file is deleted straight away. Only files left
                            // after a break or an exception remain for the finally block.
                            if (deleteTempDataFiles)
                            {
                                try { File.Delete(dataFile); } catch { }
                            }
                        }
                        }
                        finally
                        {
                            // Every listed file is deleted again here. Files already removed just
                            // raise exceptions that the empty catch ignores.
                            if (deleteTempDataFiles)
                            {
                                foreach (string remainingFile in dataFiles)
                                {
                                    try { File.Delete(remainingFile); } catch { }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // Network failures end the upload; the message holds context plus the formatted
                // exception, and result is false.
                errorMessage += ErrorContextProvider.GetErrorContext() + ExceptionFormatter.Format(ex);
                result = false;
            }
            catch (AggregateException ex)
            {
                int hResult = ExceptionHelper.GetHResult(ex);
                // For this HResult the whole file is sent again through DataSetUploader, and its
                // reply is parsed the same way. Any other HResult returns false without adding to
                // errorMessage.
                if (hResult == -2146233088)
                {
                    string sResult = null;
                    // DataSetUploader fills sResult by reference, and a null sResult is passed to
                    // the parser as it stands.
                    DataSetUploader.Upload(this, webServiceUrl, dataSetFile, table, ref sResult);

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string serverResult = string.Empty;
                    if (LicenseResponseParser.Parse(this, sResult, ref licenseInfo, ref serverResult))
                    {
                        result = true;
                    }
                    else
                    {
                        errorMessage += serverResult;
                        result = false;
                    }
                }
            }

            return result;
        }
    }
}
