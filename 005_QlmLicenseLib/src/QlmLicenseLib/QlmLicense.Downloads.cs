/*
 * Talks to a remote license web service to upload products and version information, download
 * affiliate, user group and computer property data sets, and save a downloaded license file or
 * product properties locally. Each web call first runs VerifyValid and VerifyWebServiceUrl and
 * encrypts its outgoing value with ActivationKeyEncryptor, using the wsUtils key and
 * encryptionEncoding. It then either calls a ...ViaEndpoint helper, when UseServiceEndpoint says
 * so, or calls a SOAP provider from GetQlmService and blocks on the async result. A WebException
 * on either path becomes a help message that stands in for the reply. Upload calls judge success
 * with CheckReplyCode, and download calls decrypt the returned data set into the caller's ref
 * dataSet through WebServiceCaller.ParseResponse.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Uploads the products to the web service.
        /// </summary>
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, bool overwrite, out string response)
        {
            // Declared outside the try but only assigned inside the AggregateException handler.
            bool bHResultInvalidCrossThreadAccess;

            VerifyValid();
            VerifyWebServiceUrl(webServiceUrl);
            // Starts empty so that, if the SOAP call fails without a retry, CheckReplyCode below
            // receives an empty string rather than an unassigned value.
            response = string.Empty;

            try
            {
                // The session code comes from this library's own assembly name, not from caller
                // input: the name is turned into text and then encrypted with the same key and
                // encoding used by every call in this file.
                var assemblyInfo = StringConverter.ConvertToString(AssemblyNameConverter.Convert(Assembly.GetExecutingAssembly().GetName()));
                var sessionCode = ActivationKeyEncryptor.Encrypt(wsUtils, assemblyInfo, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                // Both branches produce the same kind of reply string, so the code after the try
                // treats them alike.
                if (UseServiceEndpoint(webServiceUrl))
                {
                    response = UploadProductsViaEndpoint(ResolveServiceEndpoint(webServiceUrl), sessionCode, productsXml,
                        updatedUtcDate, overwrite);
                }
                else
                {
                    var provider = GetQlmService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);

                    try
                    {
                        // .Result blocks until the SOAP call finishes, and a failure in that task
                        // arrives wrapped in an AggregateException, so the outer WebException
                        // handler does not catch it.
                        response =
                            provider.UploadProductsAsync(QlmWebServiceUtils.soapExtension, sessionCode, productsXml,
                                updatedUtcDate, overwrite).Result.result;
                    }
                    catch (AggregateException ex1)
                    {
                        // Only an exception that carries this one HResult value leads to a retry.
                        bHResultInvalidCrossThreadAccess =
                            ExceptionHResultReader.GetExceptionContainsHResult(ex1) == -2146233088;

                        if (bHResultInvalidCrossThreadAccess)
                        {
                            // The retry uses the overload without the overwrite flag. Any other
                            // AggregateException is caught here too and leaves response empty.
                            response = provider.UploadProductsAsync(QlmWebServiceUtils.soapExtension, sessionCode,
                                productsXml, updatedUtcDate).Result.result;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // The help text replaces the server reply, so a network failure still reaches
                // CheckReplyCode below instead of escaping the method.
                response = ServerNotAvailableHelp(ErrorContextProvider.GetAssemblyLocation(), ex, webServiceUrl);
            }

            // The new license info and errorMessage only fill CheckReplyCode's ref parameters and
            // are then dropped, so callers learn the outcome from the bool and the raw response
            // alone.
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;

            bool bResult = CheckReplyCode(response, ref licenseInfo, ref errorMessage);
            return bResult;
        }

        /// <summary>
        /// Uploads the latest version information of a product to the web service.
        /// </summary>
        public bool UpdateProductLatestVersionInformation(string webServiceUrl,
                                                          string xmlVersionInformation,
                                                          int productID,
                                                          int majorVersion,
                                                          int minorVersion,
                                                          out string errorMessage)
        {
            string response = string.Empty;
            VerifyValid();
            VerifyWebServiceUrl(webServiceUrl);
            errorMessage = string.Empty;

            try
            {
                // Only the version XML is encrypted; the product ID and version numbers are sent
                // as plain integers.
                var encryptedVersionInformation = ActivationKeyEncryptor.Encrypt(wsUtils, xmlVersionInformation,
                    KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                if (UseServiceEndpoint(webServiceUrl))
                {
                    response = UpdateProductLatestVersionInformationViaEndpoint(ResolveServiceEndpoint(webServiceUrl),
                        encryptedVersionInformation, productID, majorVersion, minorVersion);
                }
                else
                {
                    var provider = GetQlmService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    UpdateProductLatestVersionInformationResponse responseClass;

                    // No AggregateException handler surrounds this call, so a failed task
                    // propagates out of the method.
                    responseClass = provider.UpdateProductLatestVersionInformationAsync(QlmWebServiceUtils.soapExtension,
                        encryptedVersionInformation,
                        productID, majorVersion, minorVersion).Result;
                    response = responseClass.result;
                }
            }
            catch (WebException ex)
            {
                response = ServerNotAvailableHelp(ErrorContextProvider.GetAssemblyLocation(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

            // Unlike UploadProducts, errorMessage is passed through, so the caller receives
            // whatever CheckReplyCode writes into it.
            return CheckReplyCode(response, ref licenseInfo, ref errorMessage);
        }

        /// <summary>
        /// lastAffiliateUpdate is sent to the service and, on the SOAP path, overwritten with the
        /// date in the reply; the endpoint helper receives it by ref. The raw reply goes to
        /// response and is not checked here.
        /// </summary>
        public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet,
                                       out string response)
        {
            VerifyValid();
            VerifyWebServiceUrl(webServiceUrl);
            response = string.Empty;
            // Holds the still-encrypted data set from the service; dataSet is written only after
            // decryption at the end.
            var emailsDataSet = string.Empty;

            try
            {
                // The request token is a fixed resource string encrypted with the shared key, not
                // caller data.
                var replyCode = ActivationKeyEncryptor.Encrypt(wsUtils, StringResourceLookup.GetString(85100),
                    KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                if (UseServiceEndpoint(webServiceUrl))
                {
                    response = DownloadAffiliatesViaEndpoint(ResolveServiceEndpoint(webServiceUrl), replyCode,
                        ref lastAffiliateUpdate, ref emailsDataSet);
                }
                else
                {
                    var provider = GetQlmService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    var getAdminUsernameRequest = new DownloadAffiliatesRequest(QlmWebServiceUtils.soapExtension,
                        replyCode, lastAffiliateUpdate
                        , emailsDataSet);
                    var result = provider.DownloadAffiliatesAsync(getAdminUsernameRequest).Result;
                    response = result.result;
                    emailsDataSet = result.eDataSet;
                    lastAffiliateUpdate = result.lastAffiliateUpdate;
                }
            }
            catch (WebException ex)
            {
                // On a network failure emailsDataSet stays empty, and it is still handed to
                // ParseResponse below.
                response = ServerNotAvailableHelp(ErrorContextProvider.GetAssemblyLocation(), ex, webServiceUrl);
            }

            // ParseResponse decrypts the returned data set into dataSet; its second ref output is
            // not used by this method.
            var escalationKey = string.Empty;
            WebServiceCaller.ParseResponse(wsUtils, emailsDataSet, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding,
                ref dataSet, ref escalationKey);
        }

        /// <summary>
        /// Sends the encrypted group name and decrypts the returned data set into dataSet; response
        /// holds the raw reply and is not checked here, so callers must inspect it themselves.
        /// </summary>
        public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
        {
            VerifyValid();
            VerifyWebServiceUrl(webServiceUrl);
            response = string.Empty;
            // Carries the encrypted data set from the reply, not a key, and goes into
            // ParseResponse at the end.
            var escalationKey = string.Empty;

            try
            {
                var replyCode = ActivationKeyEncryptor.Encrypt(wsUtils, userGroup, KeyEncodingProvider.GetKey(wsUtils),
                    encryptionEncoding);
                if (UseServiceEndpoint(webServiceUrl))
                {
                    // The endpoint helper fills escalationKey by ref, just as the SOAP branch does
                    // from result.eDataSet.
                    response = GetUserGroupViaEndpoint(ResolveServiceEndpoint(webServiceUrl), replyCode, ref escalationKey);
                }
                else
                {
                    var provider = GetQlmService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);

                    var getAdminUsernameRequest = new GetUserGroupRequest(QlmWebServiceUtils.soapExtension, replyCode,
                        escalationKey);
                    var result = provider.GetUserGroupAsync(getAdminUsernameRequest).Result;
                    response = result.result;
                    escalationKey = result.eDataSet;
                }
            }
            catch (WebException ex)
            {
                response = ServerNotAvailableHelp(ErrorContextProvider.GetAssemblyLocation(), ex, webServiceUrl);
            }

            // The second ref output of ParseResponse is received but not used.
            var drepKey = string.Empty;
            WebServiceCaller.ParseResponse(wsUtils, escalationKey, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding,
                ref dataSet, ref drepKey);
        }

        public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            VerifyValid();
            VerifyWebServiceUrl(webServiceUrl);
            response = string.Empty;
            // Receives the encrypted data set from either branch; if the call fails it stays
            // empty, and it is still passed to ParseResponse.
            string escalationKey = string.Empty;

            try
            {
                // The activation key itself is the encrypted request value sent to the service.
                var replyCode = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, KeyEncodingProvider.GetKey(wsUtils),
                    encryptionEncoding);
                if (UseServiceEndpoint(webServiceUrl))
                {

                    response = DownloadComputerPropertiesViaEndpoint(ResolveServiceEndpoint(webServiceUrl), replyCode, ref escalationKey);
                }
                else
                {
                    var provider = GetQlmService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    var downloadComputerPropertiesRequest = new DownloadComputerPropertiesRequest(QlmWebServiceUtils.soapExtension, replyCode,
                    escalationKey);

                    DownloadComputerPropertiesResponse getDownloadComputerPropertiesResult;
                    try
                    {
                        getDownloadComputerPropertiesResult = provider.DownloadComputerPropertiesAsync(downloadComputerPropertiesRequest).Result;
                        response = getDownloadComputerPropertiesResult.result;
                        escalationKey = getDownloadComputerPropertiesResult.eDataSet;
                    }
                    catch (AggregateException ex)
                    {
                        // Only an AggregateException with this HResult is turned into an error
                        // message in response. Any other is rethrown with its stack kept, and
                        // because it is not a WebException the outer handler lets it through.
                        bool bInvalidThreadAccess = ExceptionHResultReader.GetExceptionContainsHResult(ex) == -2146233088;

                        if (bInvalidThreadAccess)
                        {
                            // escalationKey stays empty in this case, so ParseResponse below has
                            // no data set to decrypt.
                            response = global::ErrorMessageBuilder.Build("", ex);
                        }
                        else
                            throw;
                    }
                }
            }
            catch (WebException ex)
            {
                response = ServerNotAvailableHelp(ErrorContextProvider.GetAssemblyLocation(), ex, webServiceUrl);
            }

            var drepKey = string.Empty;
            WebServiceCaller.ParseResponse(wsUtils, escalationKey, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding,
                ref dataSet, ref drepKey);
        }

        /// <summary>
        /// Normalizes the path, and a path with no directory part is placed next to the executing
        /// assembly; for example a bare license.xml becomes license.xml inside the assembly's
        /// folder. The returned path can name a folder that does not exist, because a failure to
        /// create it is only logged.
        /// </summary>
        private string ResolveLicenseFilePath(string filePath, bool createDirectory)
        {
            string errorMessage;
            var licenseFilePath = PathNormalizer.Normalize(filePath);
            var dirPath = Path.GetDirectoryName(licenseFilePath);

            if (string.IsNullOrEmpty(dirPath))
            {
                var assembly = Assembly.GetExecutingAssembly();
                dirPath = Path.GetDirectoryName(assembly.Location);
                licenseFilePath = Path.Combine(dirPath, licenseFilePath);
            }

            // A failed directory creation is logged but not thrown, so the caller's later file
            // write is what finally fails.
            if (createDirectory)
            {
                if (!Directory.Exists(dirPath))
                {
                    try
                    {
                        Directory.CreateDirectory(dirPath);
                    }
                    catch (Exception ex)
                    {
                        // The message is built from a resource format string, the directory and
                        // the exception text, and is only sent to the diagnostic log.
                        errorMessage = MessageFormatterEx.Format(StringResourceLookup.GetString(84998), dirPath,
                            ExceptionMessageFormatter.GetMessage(ex));
                        DiagnosticLogger.LogEvent(1, 730, StringResourceLookup.GetString(85038), errorMessage);
                    }
                }
            }

            return licenseFilePath;
        }

        /// <summary>
        /// Downloads the license file from the web service using the activation key.
        /// </summary>
        public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
        {
            // result stays false unless the download succeeds and the text is saved.
            bool bResult;
            var result = false;
            var licenseFile = string.Empty;
            bool storageCreated = false;
            bool storageUpdated = false;

            errorMessage = string.Empty;

            // DownloadLicenseFile fills licenseFile by ref and reports success; when it returns
            // false nothing is written and errorMessage stays empty.
            var downloaded = DownloadLicenseFile(webServiceUrl, ak, "", computerID, ref licenseFile);

            if (downloaded)
            {
                // Any exception escaping the storage or file branch is swallowed here, leaving
                // result false.
                try
                {
                    // With no LicenseFilePath set, the license goes to PersistToStorage under an
                    // entry named by a resource string; otherwise it is written as a file.
                    if (string.IsNullOrEmpty(LicenseFilePath))
                    {
                        result = PersistToStorage(licenseFile, StringResourceLookup.GetString(85052), 0,
                            ref storageCreated, ref storageUpdated, ref errorMessage);
                    }
                    else
                    {
                        var licenseFilePath = ResolveLicenseFilePath(LicenseFilePath, true);
                        try
                        {
                            // UTF8Encoding(false) writes no byte order mark, and WriteAllText
                            // replaces any existing file.
                            File.WriteAllText(licenseFilePath, licenseFile, new UTF8Encoding(false));
                            result = true;
                        }
                        catch (Exception ex)
                        {
                            // A failed write leaves result false and reports the path and the
                            // exception text through errorMessage.
                            errorMessage = MessageFormatterEx.Format(StringResourceLookup.GetString(85953), licenseFilePath,
                                ExceptionMessageFormatter.GetMessage(ex));
                        }
                    }
                }
                catch
                {
                }
            }

            bResult = result;

            return bResult;
        }

        /// <summary>
        /// Downloads the product properties from the web service using the activation key.
        /// </summary>
        public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
        {
            bool bResult;
            var result = false;
            var response = string.Empty;
            var replyMessage = string.Empty;
            bool storageCreated = false;
            bool storageUpdated = false;

            errorMessage = string.Empty;

            // Success is judged from the reply through CheckReplyCode, not from the returned
            // properties text, so a rejected reply skips saving.
            var productProperties = DownloadProductProperties(webServiceUrl, ak, ref response);
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

            // replyMessage receives CheckReplyCode's message but is never copied to errorMessage,
            // so a rejected reply returns false with errorMessage empty.
            var replyResult = CheckReplyCode(response, ref licenseInfo, ref replyMessage);

            if (replyResult)
            {
                try
                {
                    // With no ProductPropertiesFilePath set, the properties go to PersistToStorage
                    // under their own resource-named entry; otherwise they are written to a file.
                    if (string.IsNullOrEmpty(ProductPropertiesFilePath))
                    {
                        result = PersistToStorage(productProperties, StringResourceLookup.GetString(86005), 0,
                            ref storageCreated, ref storageUpdated, ref errorMessage);
                    }
                    else
                    {
                        // The same path resolution as the license file applies: a bare file name
                        // lands next to the executing assembly, and the folder is created when
                        // missing.
                        var propertiesFilePath = ResolveLicenseFilePath(ProductPropertiesFilePath, true);
                        try
                        {
                            // Written as UTF-8 without a byte order mark, replacing any existing
                            // file.
                            File.WriteAllText(propertiesFilePath, productProperties, new UTF8Encoding(false));
                            result = true;
                        }
                        catch (Exception ex)
                        {
                            errorMessage = MessageFormatterEx.Format(StringResourceLookup.GetString(86014), propertiesFilePath,
                                ExceptionMessageFormatter.GetMessage(ex));
                        }
                    }
                }
                catch
                {
                }
            }

            bResult = result;

            return bResult;
        }
    }
}
