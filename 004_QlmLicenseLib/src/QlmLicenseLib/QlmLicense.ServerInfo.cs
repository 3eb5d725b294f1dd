/*
 * Queries a license server for activated systems and server details, and uploads a table file to
 * it. The query methods first run DisplayNagDialog and SetupWsUtils, then choose a transport with
 * UseNetCoreServer: either the QlmLicenseWebServiceExtensions helpers, or a QlmService proxy from
 * CreateQlmService whose async calls are blocked on with .Result. Arguments such as the activation
 * key or table name are encrypted through wsUtils before they are sent. When a QlmService call
 * faults with one particular HRESULT, the code retries with an older operation: GetServerInfoEx3
 * falls back to Ex2, GetServerInfoEx5 to GetServerInfoEx2, and UpdateDataSetEx to
 * UpdateDataSetLegacy. The server-info methods turn failures into false or null, while
 * GetActivatedSystems and UpdateDataSet catch only some exception types.
 */
using Microsoft.AspNetCore.Http;
using QLM.Internal;
using QlmAspService;
using QlmLicenseLib.QlmWebService;
using QLMPortal.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// QlmLicense the client library to connect to a Bratelor's License Server.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns information about activated systems.
        /// </summary>
        /// <param name="webServiceUrl">The url to the web service.</param>
        /// <param name="activationKey">The activation key obtained from Bratelor.</param>
        /// <param name="message">out return message describing the result.</param>
        /// <returns>array of ILicenseInfo interfaces</returns>
        public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
        {
            // Returns null in three cases: the server result does not parse as success, the
            // returned dataset string is empty, or a WebException is thrown. Exceptions of any
            // other type propagate to the caller. Only ParseResults writes to message.
            string dataSet = string.Empty;
            List<ILicenseInfo> list = null;
            string result = string.Empty;
            message = string.Empty;
            try
            {
                DisplayNagDialog();
                SetupWsUtils(webServiceUrl);
                // The key is encrypted with the communication key, whereas the server-info methods
                // below use the admin key. Both transports receive this same encrypted value.
                string encryptedArgument = wsUtils.EncryptValue(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The helper returns the raw result string and fills dataSet through the ref
                    // argument. Both branches therefore end with result and dataSet set in the
                    // same way.
                    result = QlmLicenseWebServiceExtensions.GetActivatedSystems(this, GetWebServiceUrl(webServiceUrl), encryptedArgument, ref dataSet);
                }
                else
                {
                    QlmService ws = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);

                    // dataSet is still empty when it is sent. The filled value is read back from
                    // the response.
                    GetActivatedSystemsRequest request = new GetActivatedSystemsRequest(QlmWebServiceUtils.soapExtension, encryptedArgument, dataSet);
                    // .Result blocks until the call finishes, and a fault arrives wrapped in an
                    // AggregateException. This method does not catch that type.
                    GetActivatedSystemsResponse resp = ws.GetActivatedSystemsAsync(request).Result;
                    result = resp.result;
                    dataSet = resp.dataSet;
                }

                // info is only a target for ParseResults. The systems themselves are loaded from
                // the dataset string, and only when the result parses as success.
                ILicenseInfo info = new LicenseInfo();
                if (QlmLicense.ParseResults(result, ref info, ref message) && string.IsNullOrEmpty(dataSet) == false)
                {
                    list = LicenseInfo.LoadLicenseInfoListFromDataset(dataSet, out _);
                }
            }
            catch (System.Net.WebException e)
            {
                // The error response goes into result, but list stays null, so the method returns
                // null.
                result = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            if (list == null)
            {
                return null;
            }
            return list.ToArray();
        }

        /// <summary>
        /// Optained informaion about the serverr.
        /// </summary>
        /// <param name="webServiceUrl">The url to the web service.</param>
        /// <param name="qlmVersion">The version of the license server.</param>
        /// <param name="productVersion">The version of every product in the license server.</param>
        /// <param name="productLastUpdate">The date time when a product was last modified or added.</param>
        /// <param name="affiliatesLastUpdate">The date time when an affiliate was last modified or added.</param>
        /// <returns></returns>
        public bool GetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            // Delegates to GetServerInfoEx2 and discards the license key, web service version and
            // extra date outputs. It therefore shares that method's fallbacks and its false return
            // on failure.
            return GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out string _, out string _,
                out string _, out string _, out DateTime _, out DateTime _, out DateTime _);
        }

        /// <summary>
        /// Returns true only when the chosen transport completes without throwing. A WebException
        /// or any other exception leaves the reset defaults, empty strings and DateTime.MinValue,
        /// and the result is false. No argument is encrypted for this call.
        /// </summary>
        private bool GetServerInfoExLegacy(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            bool result = false;

            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;

            try
            {
                DisplayNagDialog();
                SetupWsUtils(webServiceUrl);

                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // The helper writes the four values back through the ref arguments. Unlike
                        // the other branch, nothing is read from a response object.
                        QlmLicenseWebServiceExtensions.GetServerInfoEx(this, GetWebServiceUrl(webServiceUrl), ref qlmVersion, ref productVersion,
                            ref productLastUpdate, ref affiliatesLastUpdate);
                    }
                    else
                    {
                        QlmService ws = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);

                        // The request is built from the just-reset outputs, so it sends empty
                        // strings and DateTime.MinValue. The real values come from the response.
                        GetServerInfoExRequest request = new GetServerInfoExRequest(QlmWebServiceUtils.soapExtension,
                             qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate);
                        GetServerInfoExResponse response = ws.GetServerInfoExAsync(request).Result;

                        qlmVersion = response.dbVersion;
                        productVersion = response.productVersion;
                        productLastUpdate = response.dateLastProductUpdate;
                        affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
                    }

                    // This line is reached only if neither branch threw, so true does not depend
                    // on the content of the returned values.
                    result = true;
                }
                catch (System.Net.WebException)
                {
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Optained informaion about the serverr.
        /// </summary>
        /// <param name="webServiceUrl">The url to the web service.</param>
        /// <param name="qlmVersion">The version of the license server.</param>
        /// <param name="productVersion">The version of every product in the license server.</param>
        /// <param name="productLastUpdate">The date time when a product was last modified or added.</param>
        /// <param name="affiliatesLastUpdate">The date time when an affiliate was last modified or added.</param>
        /// <param name="serverLicenseKey">The license key for the server.</param>
        /// <param name="portalLicenseKey">The license key for the portal.</param>
        /// <param name="webServiceVersion">The version of the license server web service.</param>
        /// <param name="portalLicenseKeys">The list of license keys for the portal web service.</param>
        /// <returns></returns>
        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate,
                                out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
        {
            // Forwards to GetServerInfoEx2 and discards only the customer, organization and
            // email-template dates.
            return GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey,
                out portalLicenseKey, out webServiceVersion, out portalLicenseKeys, out DateTime _, out DateTime _, out DateTime _);
        }

        /// <summary>
        /// Optained informaion about the serverr.
        /// </summary>
        /// <param name="webServiceUrl">The url to the web service.</param>
        /// <param name="qlmVersion">The version of the license server.</param>
        /// <param name="productVersion">The version of every product in the license server.</param>
        /// <param name="productLastUpdate">The date time when a product was last modified or added.</param>
        /// <param name="affiliatesLastUpdate">The date time when an affiliate was last modified or added.</param>
        /// <param name="serverLicenseKey">The license key for the server.</param>
        /// <param name="portalLicenseKey">The license key for the portal.</param>
        /// <param name="webServiceVersion">The version of the license server web service.</param>
        /// <param name="portalLicenseKeys">The list of license keys for the portal web service.</param>
        /// <param name="dateLastCustomersUpdate"></param>
        /// <param name="dateLastOrganizationsUpdate"></param>
        /// <param name="dateLastEmailTemplatesUpdate"></param>
        /// <returns></returns>
        public bool GetServerInfoEx2(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate,
                 out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys, out DateTime dateLastCustomersUpdate,
                 out DateTime dateLastOrganizationsUpdate, out DateTime dateLastEmailTemplatesUpdate)
        {
            // The outputs are reset first so that every early return or swallowed exception leaves
            // empty strings and DateTime.MinValue behind. The method returns false when
            // GetServerInfoEx5 yields null on the .NET Core path, on a WebException, or when any
            // other exception reaches the outer catch; otherwise it returns true.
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
                DisplayNagDialog();
                SetupWsUtils(webServiceUrl);

                try
                {
                    // The key to encrypt is the ActivationKey of a newly created LicenseCheck, not
                    // a value from the caller. The encrypted value is sent only on the QlmService
                    // path, because GetServerInfoEx5 encrypts its own.
                    LicenseCheck licenseobj = new LicenseCheck();
                    string encryptedArgument = wsUtils.EncryptValue(licenseobj.ActivationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // On this path all eleven outputs are copied from GetServerInfoEx5, which
                        // is given the already resolved URL. A null DbInfo means the query failed,
                        // so the method returns false with the outputs still reset.
                        DbInfo dbinfo = GetServerInfoEx5(GetWebServiceUrl(webServiceUrl));
                        if (dbinfo == null)
                        {
                            return false;
                        }

                        qlmVersion = dbinfo.DbVersion;
                        productVersion = dbinfo.ProductVersion;
                        productLastUpdate = dbinfo.LastProductUpdate;
                        affiliatesLastUpdate = dbinfo.LastAffiliatesUpdate;
                        serverLicenseKey = dbinfo.LicenseKey;
                        portalLicenseKey = dbinfo.PortalLicenseKey;
                        webServiceVersion = dbinfo.WebServiceVersion;
                        portalLicenseKeys = dbinfo.PortalLicenseKeys;
                        dateLastCustomersUpdate = dbinfo.LastCustomersUpdate;
                        dateLastOrganizationsUpdate = dbinfo.LastOrganizationsUpdate;
                        dateLastEmailTemplatesUpdate = dbinfo.LastEmailTemplatesUpdate;
                    }
                    else
                    {
                        QlmService ws = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);
                        try
                        {
                            // The newest operation is tried first, and its request carries the
                            // reset output values. This operation has no customer, organization or
                            // email-template dates, so those stay at DateTime.MinValue on this
                            // path.
                            GetServerInfoEx3Request request = new GetServerInfoEx3Request(QlmWebServiceUtils.soapExtension, encryptedArgument, qlmVersion, productVersion,
                                productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion, portalLicenseKeys);

                            GetServerInfoEx3Response response = ws.GetServerInfoEx3Async(request).Result;

                            qlmVersion = response.dbVersion;
                            productVersion = response.productVersion;
                            productLastUpdate = response.dateLastProductUpdate;
                            affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
                            serverLicenseKey = response.serverLicenseKey;
                            portalLicenseKey = response.portalLicenseKey;
                            webServiceVersion = response.webServiceVersion;
                            portalLicenseKeys = response.portalLicenseKeys;
                        }
                        catch (AggregateException ex)
                        {
                            // The retry with the older GetServerInfoEx2 operation happens only
                            // when the wrapped exception's HRESULT equals this value.
                            if (Marshal.GetHRForException(ex) == -2146233088)
                            {
                                GetServerInfoEx2Request request = new GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, encryptedArgument, qlmVersion, productVersion,
                               productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);

                                // The older operation returns no portalLicenseKeys, so that output
                                // stays empty after a fallback. A fault here escapes the inner
                                // handler, reaches the outer catch and makes the method return
                                // false.
                                GetServerInfoEx2Response response = ws.GetServerInfoEx2Async(request).Result;

                                qlmVersion = response.dbVersion;
                                productVersion = response.productVersion;
                                productLastUpdate = response.dateLastProductUpdate;
                                affiliatesLastUpdate = response.dateLastAffiliatesUpdate;
                                serverLicenseKey = response.serverLicenseKey;
                                portalLicenseKey = response.portalLicenseKey;
                                webServiceVersion = response.webServiceVersion;
                            }
                        }
                    }

                    result = true;
                }
                catch (System.Net.WebException)
                {
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Optained informaion about the serverr.
        /// </summary>
        /// <param name="webServiceUrl">The url to the web service.</param>
        /// <returns></returns>
        public DbInfo GetServerInfoEx5(string webServiceUrl)
        {
            // Returns one of three things. It returns a DbInfo parsed from the server's XML when
            // any non-empty XML arrives. It returns a DbInfo filled by GetServerInfoEx2 when the
            // QlmService call faults with the fallback HRESULT. Otherwise it returns null. Every
            // exception is swallowed.
            DbInfo dbinfo = null;

            string serverInfoXml = string.Empty;

            try
            {
                DisplayNagDialog();
                SetupWsUtils(webServiceUrl);

                try
                {
                    LicenseCheck licenseobj = new LicenseCheck();
                    string encryptedArgument = wsUtils.EncryptValue(licenseobj.ActivationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // The helper writes the XML into serverInfoXml by reference, and parsing
                        // happens once below for both transports.
                        QlmLicenseWebServiceExtensions.GetServerInfoEx5(this, GetWebServiceUrl(webServiceUrl),
                            encryptedArgument, ref serverInfoXml);
                    }
                    else
                    {
                        QlmService ws = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);
                        try
                        {
                            GetServerInfoEx5Request request = new GetServerInfoEx5Request(QlmWebServiceUtils.soapExtension, encryptedArgument, serverInfoXml);

                            GetServerInfoEx5Response resp = ws.GetServerInfoEx5Async(request).Result;
                            serverInfoXml = resp.serverInfoXml;
                        }
                        catch (AggregateException ex)
                        {
                            // On the fallback HRESULT, GetServerInfoEx2 fills each DbInfo field
                            // directly through out arguments. serverInfoXml stays empty, so the
                            // XML step below does not replace this object. GetServerInfoEx2
                            // catches its own failures, so a failed fallback still returns a
                            // DbInfo with empty strings and DateTime.MinValue dates.
                            if (Marshal.GetHRForException(ex) == -2146233088)
                            {
                                //No web service support if using an older server (v7.1 or older)
                                dbinfo = new DbInfo();
                                GetServerInfoEx2(webServiceUrl, out dbinfo.DbVersion, out dbinfo.ProductVersion, out dbinfo.LastProductUpdate, out dbinfo.LastAffiliatesUpdate,
                                    out dbinfo.LicenseKey, out dbinfo.PortalLicenseKey, out dbinfo.WebServiceVersion, out dbinfo.PortalLicenseKeys, out dbinfo.LastCustomersUpdate,
                                        out dbinfo.LastOrganizationsUpdate, out dbinfo.LastEmailTemplatesUpdate);
                            }
                        }
                    }
                }
                catch (System.Net.WebException)
                {
                }

                // Any non-empty XML from either transport produces a fresh DbInfo through
                // InitFromXml.
                if (string.IsNullOrEmpty(serverInfoXml) == false)
                {
                    dbinfo = new DbInfo();
                    dbinfo.InitFromXml(serverInfoXml);
                }
            }
            catch
            {
            }

            return dbinfo;
        }

        /// <summary>
        /// Updates the Dataset
        /// </summary>
        /// <param name="webServiceUrl">The webServiceUrl for the license server</param>
        /// <param name="dataSetFile">The dataset file.</param>
        /// <param name="table">The table name.</param>
        /// <param name="batchSize">The batch size</param>
        /// <param name="errorMessage">The error message</param>
        /// <returns>bool, true for success otherwise false.</returns>
        public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
        {
            // A missing or zero-length file throws before any server call. Otherwise the file is
            // sent either whole in one call or as a series of XML items. The first server result
            // that does not parse as success makes the method append its text to errorMessage and
            // return false; it returns true when every call succeeds.
            bool fileTooLarge = false;
            byte[] buffer = null;
            errorMessage = string.Empty;

            if (File.Exists(dataSetFile) == false)
            {
                throw new Exception(string.Format(QlmResource.ExFileNotFound, dataSetFile));
            }

            FileInfo fi = new FileInfo(dataSetFile);
            if (fi.Length == 0)
            {
                throw new Exception(string.Format(QlmResource.ExEmptyFile, dataSetFile));
            }

            bool dataSetFileRead = false;

            try
            {
                // A whole-file upload applies only to zip table files no larger than this limit.
                // For example, a 500,000-byte zip table is read and sent in one call, while a
                // 3,000,000-byte one is unzipped and split.
                int FILE_SIZE_LIMIT = 1048576; //1MB

                // The extension is lower-cased so the comparison with the constants ignores the
                // file name's case.
                var extLower = Path.GetExtension(dataSetFile).ToLower();
                if (extLower == QlmLicenseLib.Constants.ZipTableExtension ||
                    extLower == QlmLicenseLib.Constants.ZipTableExtension2)
                {
                    FileInfo fileInfo = new FileInfo(dataSetFile);
                    // fileTooLarge can become true only inside this zip-extension branch.
                    if (fileInfo.Length > FILE_SIZE_LIMIT)
                    {
                        fileTooLarge = true;
                    }

                    if (fileTooLarge == false)
                    {
                        dataSetFileRead = true;
                        buffer = File.ReadAllBytes(dataSetFile);
                    }
                }

                if (dataSetFileRead)
                {
                    // This single-call path sends the raw file bytes. It passes false as the final
                    // flag, the same value the batch loop uses for its first call.
                    var encryptedTable = wsUtils.EncryptValue(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    string xmlresult = string.Empty;
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        xmlresult = QlmLicenseWebServiceExtensions.UpdateDataSetEx(this, GetWebServiceUrl(webServiceUrl), encryptedTable, buffer, false);
                    }
                    else
                    {
                        QlmService ws = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);

                        xmlresult = ws.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension, encryptedTable, buffer, false).Result.result;
                    }

                    ILicenseInfo info = new LicenseInfo();
                    string loginfo = string.Empty;
                    // A result that does not parse as success ends the upload, with the
                    // ParseResults text appended to errorMessage.
                    if (ParseResults(xmlresult, ref info, ref loginfo) == false)
                    {
                        errorMessage += loginfo;
                        return false;
                    }
                    return true;
                }

                else
                {
                    // Reached for oversized zip tables and for any file without a zip table
                    // extension, whatever its size. Only the oversized case is unzipped and split;
                    // any other file is sent as a single item.
                    XmlDocument doc = new XmlDocument();
                    List<string> filePaths = null;
                    bool deleteFiles = false;
                    if (fileTooLarge)
                    {
                        // The unzipped XML goes to a path in the same folder with the source
                        // file's name and the XML file extension.
                        var combinedFilePath = System.IO.Path.ChangeExtension(dataSetFile, QlmLicenseLib.Constants.XmlFileExtension);

                        if (extLower == Constants.ZipTableExtension ||
                          extLower == Constants.ZipTableExtension2)
                        {
                            UnzipToXml(dataSetFile, combinedFilePath);
                        }

                        // SplitXmlFile turns the combined XML into batch files according to
                        // batchSize and returns their paths. It receives errorMessage by
                        // reference.
                        filePaths = IsXmlArgument.SplitXmlFile(combinedFilePath, Constants.BatchFilePrefix, batchSize, ref errorMessage);

                        if (extLower == Constants.ZipTableExtension ||
                           extLower == Constants.ZipTableExtension2)
                        {
                            try
                            {
                                // The combined XML is no longer needed once it is split, and a
                                // failed delete is ignored so it does not stop the upload.
                                File.Delete(combinedFilePath);
                            }
                            catch { }
                        }

                        // Marks the batch files as temporary so each one is deleted after its own
                        // upload. The caller's file in the else branch is never deleted.
                        deleteFiles = true;
                    }
                    else
                    {
                        filePaths = new List<string>();
                        filePaths.Add(dataSetFile);
                    }

                    // An empty split result counts as success, and no server call is made.
                    if (filePaths.Count == 0)
                    {
                        return true;
                    }

                    // The flag is false for the first call and true for every later one. With
                    // three batches, the flags sent are false, true, true.
                    bool MakeArgumentBig = false;

                    foreach (var path in filePaths)
                    {
                        string xmlData;

                        // A new XmlDocument is created for each item, and XmlResolver is null, so
                        // loading does not resolve external resources.
                        doc = new XmlDocument();
                        doc.XmlResolver = null;

                        string xml_data = File.ReadAllText(path);
                        // Each item's text goes through Decompress before parsing. The parsed
                        // document's InnerXml, not the file text, is what gets converted to bytes
                        // and sent.
                        xmlData = Decompress(xml_data);

                        doc.LoadXml(xmlData);

                        byte[] byteArray = StreamToByteArray(doc.InnerXml);

                        string xmlresult = string.Empty;
                        // The table name is encrypted again with the admin key for every item.
                        var encryptedTable = wsUtils.EncryptValue(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

                        if (UseNetCoreServer(webServiceUrl))
                        {
                            xmlresult = QlmLicenseWebServiceExtensions.UpdateDataSetEx(this, GetWebServiceUrl(webServiceUrl), encryptedTable, byteArray, MakeArgumentBig);
                        }
                        else
                        {
                            QlmService ws = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);

                            xmlresult = ws.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension, encryptedTable, byteArray, MakeArgumentBig).Result.result;
                        }

                        ILicenseInfo info = new LicenseInfo();
                        string loginfo = string.Empty;
                        if (ParseResults(xmlresult, ref info, ref loginfo) == false)
                        {
                            errorMessage += loginfo;
                            return false;
                        }

                        // Set only after a success, because a failure has already returned above.
                        MakeArgumentBig = true;

                        if (deleteFiles)
                        {
                            try
                            {
                                // Runs only after this batch's upload succeeded. Delete errors are
                                // ignored.
                                File.Delete(path);
                            }
                            catch { }
                        }
                    }

                    return true;
                }
            }
            catch (System.Net.WebException e)
            {
                // The resource text and the exception message are appended, and the method then
                // falls through to return false.
                errorMessage += Resources.Res_ExceptionContactingLicenseServer + e.Message;
            }
            catch (AggregateException ex)
            {
                //No web service support if using an older server (v7.1 or older)
                if (Marshal.GetHRForException(ex) == -2146233088)
                {
                    // On the fallback HRESULT, the original file path is passed to
                    // UpdateDataSetLegacy, and its XML result is parsed like the newer calls.
                    // Other AggregateException values fall through to return false. Exception
                    // types other than these two propagate to the caller.
                    string xmlResult = string.Empty;
                    UpdateDataSetLegacy(webServiceUrl, dataSetFile, table, out xmlResult);
                    ILicenseInfo info = new LicenseInfo();
                    string loginfo = string.Empty;
                    if (ParseResults(xmlResult, ref info, ref loginfo) == false)
                    {
                        errorMessage += loginfo;

                        return false;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
