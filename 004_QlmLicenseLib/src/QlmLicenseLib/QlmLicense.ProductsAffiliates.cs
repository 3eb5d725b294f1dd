/*
 * Wraps the license server's ping, URL test, operation check, product, affiliate, user-group and
 * computer-property calls. Each call goes through QlmLicenseWebServiceExtensions when
 * UseNetCoreServer selects it for the URL. Otherwise it uses a SOAP client from CreateQlmService
 * and blocks on its task with Result. All methods but TestUrl call DisplayNagDialog first, and all
 * but Ping and TestUrl then call SetAdminKey, before wsUtils encrypts arguments with
 * encryptionEncoding. A WebException becomes readable text from ConstructErrorResponse instead of
 * being thrown. Each reply is then either checked by ParseResults for a true or false outcome, or
 * carries an encrypted data set that wsUtils decrypts into the caller's ref string.
 */
using System;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Public Methods

        #region Ping

        /// <summary>
        /// Returns true only when the reply passes ParseResults. serverDate then takes the server
        /// clock from the parsed info; on failure response is replaced by the parse error text.
        /// Both out values are reset first, so every early return leaves them defined.
        /// </summary>
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            string errorMessage = string.Empty;
            bool pingSuccess = false;

            response = string.Empty;
            serverDate = DateTime.MinValue;

            DisplayNagDialog();

            // Unless EnableFastPing is set, a failed InternetAvailable check returns false at once
            // with its message already in response, and the server is never contacted.
            if (!EnableFastPing)
            {
                if (!InternetAvailable(out response))
                    return false;
            }

            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.Ping(this, GetWebServiceUrl(webServiceUrl));
                }
                else
                {
                    var net = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                    response = net.PingAsync(QlmWebServiceUtils.soapExtension).Result.results;
                }
            }
            catch (WebException webEx)
            {
                // A WebException does not return here. Its constructed message still goes through
                // ParseResults below, which decides the result and replaces response with the
                // parse error when it fails.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl, true);
            }
            catch (Exception ex)
            {
                // Any other exception returns false with the raw message and skips parsing, so
                // serverDate stays at DateTime.MinValue.
                response = ex.Message;
                return false;
            }
            
            ILicenseInfo info = new LicenseInfo();
            if (ParseResults(response, ref info, ref errorMessage))
                pingSuccess = true;

            // serverDate is copied even when parsing fails, so in that case it holds whatever the
            // fresh LicenseInfo carries.
            serverDate = info.ServerDate;
            
            if (!pingSuccess)
                response = errorMessage;

            return pingSuccess;
        }

        #endregion

        #region TestUrl

        /// <summary>
        /// Only checks reachability: any non-empty reply counts as connected. Unlike Ping, the
        /// reply is not parsed and there is no nag dialog or internet check first.
        /// </summary>
        public bool TestUrl(string webServiceUrl, out string response)
        {
            bool connected = false;

            response = string.Empty;

            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.TestUrl(this, GetWebServiceUrl(webServiceUrl));
                }
                else
                {
                    var net = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                    response = net.TestUrlAsync().Result;
                }

                if (!string.IsNullOrEmpty(response))
                    connected = true;
            }
            catch (WebException webEx)
            {
                // connected stays false here, and response carries the constructed error text back
                // to the caller.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            catch (Exception ex)
            {
                response = ex.Message;
                return false;
            }

            return connected;
        }
        #endregion

        #region IsOperationEnabled

        /// <summary>
        /// Reports whether the server enables the named operation, and the answer is simply whether
        /// ParseResults accepts the reply. The name is encrypted with the communication key rather
        /// than the admin key that the other admin calls use.
        /// </summary>
        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            string errorMessage = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();

            SetAdminKey(webServiceUrl);

            try
            {
                // Encryption sits inside the try, but only WebException is caught, so any other
                // failure here or in the request propagates to the caller.
                string ebase64Operation = wsUtils.EncryptToString(operation, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsOperationEnabled(this, GetWebServiceUrl(webServiceUrl), ebase64Operation);
                }
                else
                {
                    var net = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                    response = net.IsOperationEnabledAsync(QlmWebServiceUtils.soapExtension, ebase64Operation).Result.response;
                }
            }
            catch (WebException webEx)
            {
                // The constructed error text then goes through ParseResults like a normal reply,
                // and that parse decides the result.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
                return true;

            return false;
        }

        #endregion

        #region DownloadProducts
        /// <summary>
        /// Fetches the product catalogue as an encrypted data set and decrypts it into dataSet.
        /// serverDate returns the server's last product update time, and response holds the
        /// server's result text, which this method does not parse.
        /// </summary>
        public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, ref string dataSet, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            SetAdminKey(webServiceUrl);

            string edataSet = string.Empty;

            // The incoming serverDate is overwritten before the request, so the request always
            // carries DateTime.MinValue and the caller's value is never sent.
            serverDate = DateTime.MinValue;

            try
            {
                // The operation name itself is encrypted with the admin key and sent as the
                // request's operation argument.
                string operation = wsUtils.EncryptToString(QlmOperations.DownloadProducts, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadProducts(this, GetWebServiceUrl(webServiceUrl), operation, ref serverDate, ref edataSet);
                }
                else
                {
                    var net = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);
                    
                    var request = new QlmAspService.DownloadProductsRequest(QlmWebServiceUtils.soapExtension,
                                               operation,
                                               serverDate,
                                               edataSet);

                    // Result blocks until the SOAP call completes. The reply carries the result
                    // text, the last product update time and the encrypted data set as separate
                    // fields.
                    var responses = net.DownloadProductsAsync(request).Result;
                    response = responses.result;
                    serverDate = responses.lastProductUpdate;
                    edataSet = responses.eDataSet;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            try
            {
                // Decryption runs even after a WebException, when edataSet is still the empty
                // string set above. The second output of DecryptFromString is discarded.
                var unused = string.Empty;
                wsUtils.DecryptFromString(edataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref unused);
                //sometimes eDataSet is not encrypted data, we just return the original as dataset in this case.
                if (string.IsNullOrEmpty(dataSet))
                    dataSet = edataSet;
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
        }
        #endregion

        #region UploadProducts (Overloaded Versions)
        /// <summary>
        /// Uploads with overwrite passed as true.
        /// </summary>
        public bool UploadProducts(string webServiceUrl, string productsXml,
                                   DateTime updatedUtcDate, out string response)
        {
            return UploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
        }

        /// <summary>
        /// Sends the products XML with this library's encrypted assembly version and
        /// updatedUtcDate, and returns whether ParseResults accepts the server's reply.
        /// </summary>
        public bool UploadProducts(string webServiceUrl, string productsXml,
                                   DateTime updatedUtcDate, bool overwrite, out string response)
        {
            string errorMessage = string.Empty;
            response = string.Empty;

            DisplayNagDialog();

            SetAdminKey(webServiceUrl);

            try
            {
                var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                var eversion = wsUtils.EncryptToString(version,
                                             wsUtils.AdminEncryptionKey, encryptionEncoding);
                
                // The .NET Core path calls the Ex2 operation directly, with no retry on the older
                // call.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UploadProductsEx2(this, GetWebServiceUrl(webServiceUrl),
                                                eversion, productsXml, updatedUtcDate, overwrite);
                }
                else
                {
                    var net = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                    try
                    {
                        response = net.UploadProductsEx2Async(QlmWebServiceUtils.soapExtension,
                            eversion, productsXml, updatedUtcDate, overwrite).Result.result;
                    }
                    catch (AggregateException ex) //probably version
                    {
                        // Task.Result wraps failures in AggregateException. When its HRESULT
                        // equals this value, the upload is repeated through UploadProductsExAsync,
                        // which is sent without the overwrite flag.
                        if (Marshal.GetHRForException(ex) == -2146233088) //0x80131500 Exception
                        { //Version mismatch
                            response = net.UploadProductsExAsync(QlmWebServiceUtils.soapExtension,
                                eversion, productsXml, updatedUtcDate).Result.result;
                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
                return true;

            return false;
        }
        #endregion

        #region UpdateProductLatestVersionInformation

        /// <summary>
        /// Sends a product's latest version details: the XML is encrypted with the admin key, while
        /// productID, majorVersion and minorVersion go in clear. A parse failure's message comes
        /// back through errorMessage.
        /// </summary>
        public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();

            SetAdminKey(webServiceUrl);

            string response = string.Empty;

            try
            {
                // eversion here holds the encrypted XML, not an assembly version as in
                // UploadProducts.
                var eversion = wsUtils.EncryptToString(xmlVersionInformation, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateProductLatestVersionInformation(this, GetWebServiceUrl(webServiceUrl), eversion, productID, majorVersion, minorVersion);
                }
                else
                {
                    var net = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                    response = net.UpdateProductLatestVersionInformationAsync(QlmWebServiceUtils.soapExtension, eversion, productID, majorVersion, minorVersion).Result.result;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
                return true;

            return false;
        }

        #endregion

        #region DownloadAffiliates

        /// <summary>
        /// Works like DownloadProducts but for affiliates, with two differences.
        /// lastAffiliateUpdate is sent as given, so the caller's timestamp reaches the server
        /// before the reply's value replaces it. dataSet receives the decrypted set with no
        /// fallback to the raw text.
        /// </summary>
        public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            SetAdminKey(webServiceUrl);

            var edataSet = string.Empty;

            try
            {
                var operation = wsUtils.EncryptToString(QlmOperations.DownloadAffiliates,
                                             wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadAffiliates(this, GetWebServiceUrl(webServiceUrl),
                        operation, ref lastAffiliateUpdate, ref edataSet);
                }
                else
                {
                    var net = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                    var request = new QlmAspService.DownloadAffiliatesRequest(QlmWebServiceUtils.soapExtension,
                                                           operation,
                                                           lastAffiliateUpdate,
                                                           edataSet);
                    var responses = net.DownloadAffiliatesAsync(request).Result;
                    response = responses.result;
                    edataSet = responses.eDataSet;
                    lastAffiliateUpdate = responses.lastAffiliateUpdate;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            // Decryption runs whatever happened above, including after a WebException when
            // edataSet is still empty. The second output is discarded.
            var ignore = string.Empty;
            wsUtils.DecryptFromString(edataSet, wsUtils.AdminEncryptionKey, encryptionEncoding,
                                       ref dataSet, ref ignore);
        }
        #endregion

        #region GetUserGroup

        /// <summary>
        /// Looks up one user group by its name, sent encrypted with the admin key, and decrypts the
        /// returned data set into dataSet. response is left unparsed for the caller to inspect.
        /// </summary>
        public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            SetAdminKey(webServiceUrl);

            var edataSet = string.Empty;

            try
            {
                var eUserGroup = wsUtils.EncryptToString(userGroup,
                                              wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetUserGroup(this, GetWebServiceUrl(webServiceUrl), eUserGroup, ref edataSet);
                }
                else
                {
                    var net = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                    // The request starts with an empty data set, and the reply's eDataSet replaces
                    // it.
                    var request = new QlmAspService.GetUserGroupRequest(QlmWebServiceUtils.soapExtension,
                                               eUserGroup,
                                               edataSet);
                    var responses = net.GetUserGroupAsync(request).Result;
                    response = responses.result;
                    edataSet = responses.eDataSet;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            // Runs after a WebException too, in which case edataSet is still the empty initial
            // value.
            var ignore = string.Empty;
            wsUtils.DecryptFromString(edataSet, wsUtils.AdminEncryptionKey, encryptionEncoding,
                                       ref dataSet, ref ignore);
        }
        #endregion

        #region DownloadComputerProperties

        /// <summary>
        /// Fetches the stored computer properties for one activation key, sent encrypted with the
        /// admin key, and decrypts the returned data set into dataSet. response is not parsed.
        /// </summary>
        public void DownloadComputerProperties(string webServiceUrl, string activationKey,
                                                ref string dataSet, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            SetAdminKey(webServiceUrl);

            string edataSet = string.Empty;

            try
            {
                var eActivationKey = wsUtils.EncryptToString(activationKey,
                                                              wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadComputerProperties(this, GetWebServiceUrl(webServiceUrl), eActivationKey, ref edataSet);
                }
                else
                {
                    var net = CreateQlmService(webServiceUrl, GUID, enableSoapExtension);

                    var request = new QlmAspService.DownloadComputerPropertiesRequest(QlmWebServiceUtils.soapExtension,
                                                           eActivationKey,
                                                           edataSet);

                    try
                    {
                        var responses = net.DownloadComputerPropertiesAsync(request).Result;
                        response = responses.result;
                        edataSet = responses.eDataSet;
                    }
                    catch (AggregateException ex)
                    {
                        // Only an AggregateException with this HRESULT becomes a message through
                        // GetExceptionMessage, leaving edataSet empty. Any other is rethrown with
                        // throw, which keeps its stack, and since the outer handler catches only
                        // WebException it reaches the caller.
                        if (Marshal.GetHRForException(ex) == -2146233088)  // 0x80131500
                            response = GetExceptionMessage(string.Empty, ex);
                        else
                            throw;
                    }
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            var ignore = string.Empty;
            // Also runs after the handled error paths, decrypting whatever edataSet holds; that is
            // the empty initial value when no reply arrived.
            wsUtils.DecryptFromString(edataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref ignore);
        }

        #endregion
        #endregion
    }
}
