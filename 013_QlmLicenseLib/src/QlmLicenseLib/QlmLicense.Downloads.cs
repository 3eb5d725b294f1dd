using QlmLicenseLib.QlmWebService;
using System;
using System.Net;
using System.Reflection;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Uploads the product informations to QLM server. 
        /// The server will then open the given product package and import all information into the database.
        /// </summary>
        /// <param name="webServiceUrl">The fully qualified address of the QLM web service. For example http://localhost:2235/qlmservice.asmx</param>
        /// <param name="productsXml">Encrypted XML products information.</param>
        /// <param name="updatedUtcDate">UTC date time of the file.</param>
        /// <param name="overwrite">If true the products information from the file overwrite the products information on the server independent of the update date. 
        /// If false the data on the server is only overwritten if the update date is newer than the update date on the server. </param>
        /// <param name="response">The response returned by the server.</param>
        /// <returns>True on success, otherwise False.</returns>
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, bool overwrite, out string response)
        {
            response = string.Empty;
            HolderNode148.acgx(this);
            HolderNode149.acgz(this, webServiceUrl);
            try
            {
                // The executing assembly's version is formatted and then encrypted. It is sent as
                // the first argument to the upload, not the products XML, which is passed through
                // as given.
                string text = ObjectFormatter.vns(AssemblyVersionReader.vqu(AssemblyInfoReader.vqq(Assembly.GetExecutingAssembly())));
                string text2 = PayloadEncryptor.abbh(this.wsUtils, text, HolderNode183.acjp(this.wsUtils), this.encryptionEncoding);
                // Two transport paths follow. When this check passes, the call goes through the
                // invoker with the value from HolderNode151. Otherwise a QlmService proxy is built
                // and the SOAP request is sent.
                if (HolderNode150.achb(this, webServiceUrl))
                {
                    response = ProductUploadInvoker.agmh(this, HolderNode151.achd(this, webServiceUrl), text2, productsXml, updatedUtcDate, overwrite);
                }
                else
                {
                    // The proxy is built for each call using this instance's settings and the SOAP
                    // extension flag. It is not cached between calls.
                    QlmService service = HolderNode154.achj(this, webServiceUrl, HolderNode153.achh(this), this.enableSoapExtension);
                    try
                    {
                        response = ProductUploadResponseReader.agml(ProductUploadRequestBuilder.agmj(service, QlmWebServiceUtils.soapExtension, text2, productsXml, updatedUtcDate, overwrite)).result;
                    }
                    catch (AggregateException ex)
                    {
                        int num2 = ExceptionCodeReader.wdm(ex);
                        // Only this one error code gets a retry through the product-update
                        // request, which has no overwrite flag. Any other code leaves response
                        // empty, and the AggregateException goes no further.
                        if (num2 == -2146233088)
                        {
                            response = ProductUpdateResponseReader.agmp(ProductUpdateRequestBuilder.agmn(service, QlmWebServiceUtils.soapExtension, text2, productsXml, updatedUtcDate)).result;
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                // A WebException from either path is turned into a response string here, so the
                // result check below still runs and the method returns false instead of throwing.
                response = HolderNode182.acjn(this, HolderNode181.acjl(), webException, webServiceUrl);
            }
            ILicenseInfo ilicenseInfo = LicenseInfoFactory.aatp();
            string text3 = string.Empty;
            // Success comes only from the parsed response. The license info and message filled in
            // here are discarded, so callers see only the raw response and the bool.
            return HolderNode180.acjj(this, response, ref ilicenseInfo, ref text3);
        }

        /// <summary>
        /// Instructs the QLM server to check for product updates.
        /// Should be called at regular interval.If there is an update available and it is
        /// newer than the update set for the user then a new latest version pop up window is displayed.
        /// </summary>
        /// <param name="webServiceUrl">The fully qualified address of the QLM web service. For example http://localhost:2235/qlmservice.asmx</param>
        /// <param name="xmlVersionInformation">Encrypted XML Product version.</param>
        /// <param name="productID">The ProductID of the product to update</param>
        /// <param name="majorVersion">The major version of the product.</param>
        /// <param name="minorVersion">The minor version of the product.</param>
        /// <param name="errorMessage">Empty on success, Otherwise the error message.</param>
        /// <returns>True on success, otherwise False(check errorMessage field for error).</returns>
        public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string response = string.Empty;
            errorMessage = string.Empty;
            HolderNode148.acgx(this);
            HolderNode149.acgz(this, webServiceUrl);
            try
            {
                // The caller's version XML is encrypted again with the service key before it is
                // sent, even though it is documented as already encrypted.
                string text = PayloadEncryptor.abbh(this.wsUtils, xmlVersionInformation, HolderNode183.acjp(this.wsUtils), this.encryptionEncoding);
                if (HolderNode150.achb(this, webServiceUrl))
                {
                    response = VersionInfoInvoker.agmr(this, HolderNode151.achd(this, webServiceUrl), text, productID, majorVersion, minorVersion);
                }
                else
                {
                    QlmService service = HolderNode154.achj(this, webServiceUrl, HolderNode153.achh(this), this.enableSoapExtension);
                    QlmAspService.UpdateProductLatestVersionInformationResponse versionResponse = VersionInfoResponseReader.agmv(VersionInfoRequestBuilder.agmt(service, QlmWebServiceUtils.soapExtension, text, productID, majorVersion, minorVersion));
                    response = versionResponse.result;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.acjn(this, HolderNode181.acjl(), ex, webServiceUrl);
            }
            ILicenseInfo ilicenseInfo = LicenseInfoFactory.aatp();
            // errorMessage is passed by ref, so the parser that decides the return value also
            // writes the caller's error text.
            return HolderNode180.acjj(this, response, ref ilicenseInfo, ref errorMessage);
        }

        /// <summary>
        /// Retrieve all affiliates from the SQL database using DataBase.GetAffiliates. 
        /// This function is available on the client side API, so you can retrieve this information via your own application. 
        /// The client will never be able to insert or alter data. 
        /// This function can be used synchronously (calling and getting back the whole dataset) or asynchronously by calling it regularly to get the latest updates.
        /// </summary>
        /// <param name="webServiceUrl">"http://localhost:2235/qlmservice.asmx"</param>
        /// <param name="lastAffiliateUpdate">  OUT: The last updated UTC date of the data set.</param>
        /// <param name="dataSet"> OUT: The result set in CSV format. This data set contains the updates since the last update date that was passed as parameter. 
        /// If no update date is passed, all products will be returned. </param>
        /// <param name="response">OUT: Response from the server eg. Success or error.</param>
        public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            HolderNode148.acgx(this);
            HolderNode149.acgz(this, webServiceUrl);
            string text = string.Empty;
            try
            {
                // A fixed table string is encrypted as the request payload. Only
                // lastAffiliateUpdate carries the caller's filter.
                string encrypted = PayloadEncryptor.abbh(this.wsUtils, StringTable.uza(115569), HolderNode183.acjp(this.wsUtils), this.encryptionEncoding);
                if (HolderNode150.achb(this, webServiceUrl))
                {
                    // lastAffiliateUpdate is passed by ref on both paths. After a successful call
                    // it holds the server's update date, so the next call asks only for newer
                    // rows.
                    response = AffiliatesDownloadInvoker.agmx(this, HolderNode151.achd(this, webServiceUrl), encrypted, ref lastAffiliateUpdate, ref text);
                }
                else
                {
                    QlmService service = HolderNode154.achj(this, webServiceUrl, HolderNode153.achh(this), this.enableSoapExtension);
                    QlmAspService.DownloadAffiliatesRequest request = AffiliatesRequestBuilder.agmz(QlmWebServiceUtils.soapExtension, encrypted, lastAffiliateUpdate, text);
                    QlmAspService.DownloadAffiliatesResponse downloadAffiliatesResponse = AffiliatesResponseReader.agnd(AffiliatesCallBuilder.agnb(service, request));
                    response = downloadAffiliatesResponse.result;
                    text = downloadAffiliatesResponse.eDataSet;
                    // The date is overwritten only when the SOAP call returns. If a WebException
                    // occurs, the caller's value is kept.
                    lastAffiliateUpdate = downloadAffiliatesResponse.lastAffiliateUpdate;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.acjn(this, HolderNode181.acjl(), ex, webServiceUrl);
            }
            string text2 = string.Empty;
            // Decoding always runs, even after an error. If no data came back, text is still the
            // empty string it started as, so dataSet is decoded from empty input.
            DataSetDecoder.agmd(this.wsUtils, text, HolderNode183.acjp(this.wsUtils), this.encryptionEncoding, ref dataSet, ref text2);
        }

        /// <summary>
        /// Retrieve all user accounts from the SQL database corresponding to the given user group using DataBase.GetUserGroup. 
        /// This function is available on the client side API, so you can retrieve this information via your own application. 
        /// The client will never be able to insert or alter data. 
        /// This function can be used synchronously (calling and getting back the whole dataset).
        /// </summary>
        /// <param name="webServiceUrl">"http://localhost:2235/qlmservice.asmx"</param>
        /// <param name="userGroup">The user group to download the user accounts for. Pass an empty string to get all users in all groups</param>
        /// <param name="dataSet"> OUT: The result set in CSV format</param>
        /// <param name="response">OUT: Response from the server eg. Success or error.</param>
        public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
        {
            response = string.Empty;
            HolderNode148.acgx(this);
            HolderNode149.acgz(this, webServiceUrl);
            string text = string.Empty;
            try
            {
                // userGroup is encrypted as given. An empty string is the documented way to ask
                // for all users in all groups.
                string str = PayloadEncryptor.abbh(this.wsUtils, userGroup, HolderNode183.acjp(this.wsUtils), this.encryptionEncoding);
                if (HolderNode150.achb(this, webServiceUrl))
                {
                    response = UserGroupInvoker.agnf(this, HolderNode151.achd(this, webServiceUrl), str, ref text);
                }
                else
                {
                    QlmService service = HolderNode154.achj(this, webServiceUrl, HolderNode153.achh(this), this.enableSoapExtension);
                    // The request carries the current text, which is always empty at this point.
                    // The data set comes back through the response.
                    QlmAspService.GetUserGroupRequest request = UserGroupRequestBuilder.agnh(QlmWebServiceUtils.soapExtension, str, text);
                    QlmAspService.GetUserGroupResponse getUserGroupResponse = UserGroupResponseReader.agnl(UserGroupCallBuilder.agnj(service, request));
                    response = getUserGroupResponse.result;
                    text = getUserGroupResponse.eDataSet;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.acjn(this, HolderNode181.acjl(), ex, webServiceUrl);
            }
            string text2 = string.Empty;
            DataSetDecoder.agmd(this.wsUtils, text, HolderNode183.acjp(this.wsUtils), this.encryptionEncoding, ref dataSet, ref text2);
        }

        /// <summary>
        /// Fetches all computer properties associated with the specified serial
        /// </summary>
        /// <param name="webServiceUrl">The fully qualified address of the QLM web service. For example http://localhost:2235/qlmservice.asmx </param>
        /// <param name="activationKey">Activation key associated with the computer properties to fetch</param>
        /// <param name="dataSet">OUT: The result set in CSV format </param>
        /// <param name="response">OUT: Response from the server eg. Success or error. </param>
        public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            response = string.Empty;
            HolderNode148.acgx(this);
            HolderNode149.acgz(this, webServiceUrl);
            string text = string.Empty;
            try
            {
                // The activation key is encrypted before either path uses it. The plain key is
                // never sent.
                string activationKey2 = PayloadEncryptor.abbh(this.wsUtils, activationKey, HolderNode183.acjp(this.wsUtils), this.encryptionEncoding);
                if (HolderNode150.achb(this, webServiceUrl))
                {
                    response = ComputerPropertiesInvoker.agnn(this, HolderNode151.achd(this, webServiceUrl), activationKey2, ref text);
                }
                else
                {
                    QlmService service = HolderNode154.achj(this, webServiceUrl, HolderNode153.achh(this), this.enableSoapExtension);
                    QlmAspService.DownloadComputerPropertiesRequest parameters = ComputerPropertiesRequestBuilder.agnp(QlmWebServiceUtils.soapExtension, activationKey2, text);
                    try
                    {
                        QlmAspService.DownloadComputerPropertiesResponse downloadComputerPropertiesResponse = ComputerPropertiesResponseReader.agnt(ComputerPropertiesCallBuilder.agnr(service, parameters));
                        response = downloadComputerPropertiesResponse.result;
                        text = downloadComputerPropertiesResponse.eDataSet;
                    }
                    catch (AggregateException ex)
                    {
                        int num2 = ExceptionCodeReader.wdm(ex);
                        // Any code other than this one is rethrown unchanged. The outer handler
                        // catches only WebException, so the rethrow reaches the caller.
                        if (num2 != -2146233088)
                        {
                            throw;
                        }
                        // For the accepted code, the formatted exception text becomes the
                        // response. The text buffer stays empty, so the decode below gets an empty
                        // data set.
                        response = AggregateExceptionFormatter.aghr("", ex);
                    }
                }
            }
            catch (WebException e)
            {
                response = HolderNode182.acjn(this, HolderNode181.acjl(), e, webServiceUrl);
            }
            string text2 = string.Empty;
            DataSetDecoder.agmd(this.wsUtils, text, HolderNode183.acjp(this.wsUtils), this.encryptionEncoding, ref dataSet, ref text2);
        }

        private string CleanupLicenseFile(string fileName, bool createFolder)
        {
            // A name with no folder part is resolved against the folder of the executing assembly,
            // and path is rebuilt from it.
            string path = EnvironmentPath.vnw(fileName);
            string folder = PathResolver2.vig(path);
            if (StringChecks.vho(folder))
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                folder = PathResolver2.vig(AssemblyLocationReader.vli(assembly));
                path = PathCombiner.vim(folder, path);
            }
            if (createFolder)
            {
                if (!DirectoryChecker.vpq(folder))
                {
                    try
                    {
                        // A failure to create the folder is logged, not thrown. The path is still
                        // returned, so the later write reports the error.
                        DirectoryCreator.vpu(folder);
                    }
                    catch (Exception ex)
                    {
                        string message = MessageFormatter4.vxo(StringTable.uza(115636), folder, ExceptionFormatter.viw(ex));
                        Logger3.aatx(1, 730, StringTable.uza(115651), message);
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Downloads license file from the QLM Server, replacing the existing local license file in the process. 
        /// Note that in order for this to succeed, there network connection must be available to the server. This is typically used when only a key is available. 
        /// </summary>
        /// <param name="webServiceUrl">The fully qualified address of the QLM web service. For example http://localhost:2235/qlmservice.asmx</param>
        /// <param name="ak">Activation Key(Serial)</param>
        /// <param name="computerID">Computer Id for a given activation key</param>
        /// <param name="errorMessage">The error message is setup if function fails.</param>
        /// <returns>true if successful; otherwise false</returns>
        public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            string text = null;
            bool limitedClientSideAgents = false;
            bool flag = false;
            // Nothing is stored unless the download succeeds. If it fails, result stays false and
            // errorMessage stays empty.
            if (LicenseFileDownloadInvoker.agnv(this, webServiceUrl, ak, "", computerID, ref text))
            {
                // These two values are read before anything is stored, but neither is used later
                // in this method.
                EStoreKeysTo storeKeysTo = LicenseStoreKeyProvider.agnx(this);
                QlmEncryptionAlgorigthm encryptionAlgorithm = LicenseStoreSettingsProvider.agnz(this);
                try
                {
                    // When no license file path is configured, the downloaded license goes through
                    // the activation invoker to the store instead of to a file.
                    if (StringChecks.vho(LicenseFilePathProvider.afkb(this)))
                    {
                        result = LicenseActivationInvoker.agob(this, text, StringTable.uza(115263), 0, ref limitedClientSideAgents, ref flag, ref errorMessage);
                    }
                    else
                    {
                        // The true argument asks the locator to create the folder, if needed,
                        // before the write.
                        string fileName = LicenseFileLocator.afkf(this, LicenseFilePathProvider.afkb(this), true);
                        try
                        {
                            // Writing replaces any existing license file. Success is set only
                            // after the write completes.
                            FileWriter.vku(fileName, text, EncodingSelector.xgf(false));
                            result = true;
                        }
                        catch (Exception ex)
                        {
                            // Only write failures are reported. Any exception thrown elsewhere in
                            // the outer try is swallowed, and the method returns false with an
                            // empty message.
                            errorMessage = MessageFormatter4.vxo(StringTable.uza(115362), fileName, ExceptionFormatter.viw(ex));
                        }
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            string text = null;
            // The license payload comes back as the return value. The server response arrives
            // through text, and only that response is checked before storing.
            string data = ProductPropertiesDownloader.afgh(this, webServiceUrl, ak, ref text);
            ILicenseInfo info = LicenseInfoFactory.aatp();
            string str = string.Empty;
            // If the response check fails, nothing is stored and the parsed error is left in str,
            // not in errorMessage.
            if (HolderNode180.acjj(this, text, ref info, ref str))
            {
                bool limitedClientSideAgents = false;
                bool flag = false;
                try
                {
                    // Same choice as for license files: with no session path configured, the data
                    // goes to the store, otherwise to a file at that path.
                    if (StringChecks.vho(LicenseStoreSessionProvider.agod(this)))
                    {
                        result = LicenseActivationInvoker.agob(this, data, StringTable.uza(116196), 0, ref limitedClientSideAgents, ref flag, ref errorMessage);
                    }
                    else
                    {
                        string fileName = LicenseFileLocator.afkf(this, LicenseStoreSessionProvider.agod(this), true);
                        try
                        {
                            FileWriter.vku(fileName, data, EncodingSelector.xgf(false));
                            result = true;
                        }
                        catch (Exception ex)
                        {
                            errorMessage = MessageFormatter4.vxo(StringTable.uza(116827), fileName, ExceptionFormatter.viw(ex));
                        }
                    }
                }
                catch
                {
                }
            }
            return result;
        }
    }
}
