using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// QlmLicenseLib.QlmLicense is a low level library for interacting with the QLM License
    /// Server through the QLM WebService. 
    /// 
    /// The QLM WebService is a default web service for communicating with the QLM
    /// license server. Users can also create their own implementation of the QLM WebService
    /// using the QlmServerUtils.dll.
    /// 
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>   
        /// DownloadQueries calls the web service 'DownloadQueries' and serializes the xml query file from the server.
        /// It will call the QLM WebService passing the admin level encrypted username and password.	
        /// </summary>
        /// <param name="webServiceUrl">The Url of the QLM WebService.  Example: http://myserver.com/qlmwebservice/qlmwebservice.asmx</param>
        /// <param name="lastQueriesUpdate">The last time the queries were updated.  The web service call will only return a serialized
        /// query dataset with data greater than the lastQueriesUpdate.  The lastQueriesUpdate can be determined from the license server
        /// to see the most recent query update. Returns the lastQueriesUpdate from the server.</param>
        /// <param name="dataSet">The dataset received from the web service.</param>
        /// <param name="response">The response from the service.  If there was an error, the description of the error will
        /// be included in the response.  Otherwise the response is an empty string and success.</param>
        /// <returns>void</returns>
        public void DownloadQueries(string webServiceUrl, ref DateTime lastQueriesUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;

            // Every public entry point shows the nag dialog and checks the URL signature before
            // doing any network or encryption work, and always in that order.
            DisplayNagDialog();
            CheckWebServiceUrlSignature(webServiceUrl);
            // dataSet is cleared before the call, so a caller never gets back stale data from an
            // earlier download when the server returns nothing.
            dataSet = string.Empty;

            // This starts empty and is sent as the encrypted data set argument. It is overwritten
            // only by a successful response.
            string encryptedInput = string.Empty;
            try
            {
                // The fixed client user name is encrypted with the admin key. Queries, vendors and
                // user accounts are admin-level calls, while lookup calls use the communication
                // key.
                string encryptedUser = wsUtils.EncryptString(QlmServerUtils.Constants.CLIENT_USER, wsUtils.AdminEncryptionKey, encryptionEncoding);
                // Each public call picks between the .NET Core REST extensions and the older ASMX
                // SOAP client, based on the URL. Both branches must set the same outputs.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadQueries(this, GetWebServiceUrl(webServiceUrl), encryptedUser, ref lastQueriesUpdate, ref encryptedInput);
                }
                else
                {
                    QlmWebService.QlmService svc = GetQlmServiceSoapClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        QlmAspService.DownloadQueriesExRequest soapReqEx = new QlmAspService.DownloadQueriesExRequest(QlmWebServiceUtils.soapExtension,
                            encryptedUser, lastQueriesUpdate, encryptedInput);
                        // The extended request is tried first so that the server can filter by
                        // lastQueriesUpdate and send back its own update time.
                        QlmAspService.DownloadQueriesExResponse soapResEx = svc.DownloadQueriesExAsync(soapReqEx).Result;
                        encryptedInput = soapResEx.eDataSet;
                        response = soapResEx.result;
                        lastQueriesUpdate = soapResEx.lastQueriesUpdate;
                    }
                    catch (AggregateException ex)
                    {
                        // The HResult is taken from the AggregateException itself, because the
                        // synchronous .Result on the async SOAP call wraps failures in an
                        // AggregateException.
                        int iOriginalHResult = Marshal.GetHRForException(ex);
                        // When the extended call fails with this particular HResult, the client
                        // retries with the older DownloadQueries request, which takes no
                        // lastQueriesUpdate and returns none, so lastQueriesUpdate keeps the
                        // caller's value. Any other HResult is swallowed here, and dataSet is left
                        // empty.
                        if (iOriginalHResult == -2146233088)
                        {
                            QlmAspService.DownloadQueriesRequest soapReq = new QlmAspService.DownloadQueriesRequest(QlmWebServiceUtils.soapExtension, encryptedUser, encryptedInput);
                            QlmAspService.DownloadQueriesResponse soapRes = svc.DownloadQueriesAsync(soapReq).Result;
                            response = soapRes.result;
                            encryptedInput = soapRes.eDataSet;
                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                // Only WebException becomes an error string in response. Other exceptions from the
                // call propagate to the caller.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            string plainText = string.Empty;
            // Decryption runs even after a failed call. In that case encryptedInput is still
            // empty, and whatever DecryptString writes for empty input becomes the dataSet.
            wsUtils.DecryptString(encryptedInput, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref plainText);
        }

        /// <summary>
        /// DownloadVendors calls the web service 'DownloadVendors' and serializes the serializes the vendor dataset of  
        /// vendors from the QLM license server.
        /// It will call the QLM WebService passing the admin level encrypted username and password.	
        /// </summary>
        /// <param name="webServiceUrl">The Url of the QLM WebService.  Example: http://myserver.com/qlmwebservice/qlmwebservice.asmx</param>
        /// <param name="lastVendorUpdate">The last time the vendors were updated on the caller's side.  The web service call will only return a serialized
        /// vendors dataset with data greater than the lastVendorUpdate.  The lastVendorUpdate can be determined from the license server
        /// to see the most recent vendor update.  Returns the lastVendorUpdate from the server.</param>
        /// <param name="dataSet">The dataset received from the web service.</param>
        /// <param name="response">The response from the service.  If there was an error, the description of the error will
        /// be included in the response.  Otherwise the response is an empty string and success.</param>
        /// <returns>void</returns>
        public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckWebServiceUrlSignature(webServiceUrl);

            string encryptedInput = string.Empty;
            try
            {
                string encryptedUser = wsUtils.EncryptString(QlmServerUtils.Constants.CLIENT_USER,
                    wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The REST path updates lastVendorUpdate and encryptedInput through ref and
                    // returns the response text. The SOAP branch sets the same three values from
                    // the response object.
                    response = QlmLicenseWebServiceExtensions.DownloadVendors(this, GetWebServiceUrl(webServiceUrl), encryptedUser, ref lastVendorUpdate, ref encryptedInput);
                }
                else
                {
                    QlmWebService.QlmService svc = GetQlmServiceSoapClient(webServiceUrl, GUID, enableSoapExtension);                
                    QlmAspService.DownloadVendorsRequest soapReq = new QlmAspService.DownloadVendorsRequest(QlmWebServiceUtils.soapExtension, encryptedUser,
                         lastVendorUpdate, encryptedInput);      
                    QlmAspService.DownloadVendorsResponse soapRes = svc.DownloadVendorsAsync(soapReq).Result;
                    response = soapRes.result;
                    encryptedInput = soapRes.eDataSet;
                    lastVendorUpdate = soapRes.lastVendorUpdate;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            string plainText = string.Empty;
            // Unlike DownloadQueries, dataSet is not cleared up front, so the caller's value is
            // passed to DecryptString as the starting point.
            wsUtils.DecryptString(encryptedInput, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref plainText);
        }

        /// <summary>
        /// GetProductByVendorProductID calls the web service GetProductByVendorProductID and returns the productID, major
        /// and minor versions from the license server.
        /// </summary>
        /// <param name="webServiceUrl">The Url of the QLM WebService.  Example: http://myserver.com/qlmwebservice/qlmwebservice.asmx</param>
        /// <param name="vendorProductID">The vendor defined product ID.</param>
        /// <param name="productID">The product ID returned from the web service call.</param>
        /// <param name="major">The major version of the product associated with the vendorProductID.</param>
        /// <param name="minor">The minor version of the product associated with the vendorProductID.</param>
        /// <returns>void</returns>
        public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID, out int productID, out int major, out int minor)
        {
            string encryptedOutput = string.Empty;

            DisplayNagDialog();
            CheckWebServiceUrlSignature(webServiceUrl);

            try
            {
                // The vendor product ID is encrypted with the admin key, not the communication key
                // used by GetProductInfo and the activation key lookups.
                string encryptedVendorProductID = wsUtils.EncryptString(vendorProductID, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The parser splits the REST response into productID, major, minor and
                    // encryptedOutput, matching the SOAP fields read in the other branch.
                    QlmLicenseWebServiceExtensions.ParseGetProductByVendorProductIDResponse(QlmLicenseWebServiceExtensions.GetProductByVendorProductID(this, GetWebServiceUrl(webServiceUrl), encryptedVendorProductID), out productID, out major, out minor, out encryptedOutput);
                }
                else
                {
                    QlmWebService.QlmService svc = GetQlmServiceSoapClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetProductByVendorProductIDRequest soapReq = new QlmAspService.GetProductByVendorProductIDRequest(QlmWebServiceUtils.soapExtension, encryptedVendorProductID);
                    QlmAspService.GetProductByVendorProductIDResponse soapResponse = svc.GetProductByVendorProductIDAsync(soapReq).Result;
                    productID = soapResponse.productID;
                    major = soapResponse.major;
                    minor = soapResponse.minor;
                    encryptedOutput = soapResponse.result;
                }
            }
            catch (WebException)
            {
                // On a network failure, every numeric output is -1, so callers can tell "not found
                // or unreachable" apart from a real ID such as 0.
                encryptedOutput = string.Empty;
                productID = -1;
                major = -1;
                minor = -1;
            }       
        }

        /// <summary>
        /// GetProductInfo, which is similar to GetActivationKeyFromUser Data, takes the product name and returns an XML serialized
        /// string containing all the product information.
        /// </summary>
        /// <param name="webServiceUrl">the url of the web service.</param>
        /// <param name="productName">the name of the vendor product.</param>
        /// <param name="productID"> the vendor product ID for the vendor product you are interested in.</param>
        /// <param name="major">the major version of the product you are interested in.</param>
        /// <param name="minor">the minor version of the product you are interested in.</param>
        /// <returns></returns>
        public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
        {
            IQlmProductInfo productInfo = null;

            string encryptedProductInfo = string.Empty;
            string response;

            DisplayNagDialog();
            CheckWebServiceUrlSignature(webServiceUrl);

            try
            {
                // The product name is the only input that is encrypted. productID, major and minor
                // go to the server in clear.
                string encryptedProductName = wsUtils.EncryptString(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    encryptedProductInfo = QlmLicenseWebServiceExtensions.GetProductInfo(this, GetWebServiceUrl(webServiceUrl), encryptedProductName, productID, major, minor);
                }
                else
                {
                    QlmWebService.QlmService svc = GetQlmServiceSoapClient(webServiceUrl, GUID, enableSoapExtension);
                    encryptedProductInfo = svc.GetProductInfoAsync(QlmWebServiceUtils.soapExtension, encryptedProductName, productID, major, minor).Result.result;            
                }

            }
            catch (WebException)
            {
            }

            response = string.Empty;
            // productInfo is seeded with the caller's arguments, and ParseProductResults fills in
            // the rest. If parsing fails, null is returned rather than this partial object.
            productInfo = new QlmProductInfo(productName, productID, major, minor);
            if (ParseProductResults(encryptedProductInfo, ref productInfo, ref response))
            {
                return productInfo;
            }

            return null;
        }

        /// <summary>
        /// DownloadUserAccounts downloads all the user accounts and license groups.
        /// </summary>
        /// <param name="webServiceUrl">the url of the web service.</param>
        /// <param name="dataSet">a reference to a user dataset.</param>
        /// <param name="response">outputted response from the license server, if an error occurred it will be included in the response.</param>
        public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckWebServiceUrlSignature(webServiceUrl);

            // The admin user and password string is encrypted with the admin key. Only the REST
            // branch sends encryptedInputs. The SOAP branch sends the caller's dataSet.
            string plainText = wsUtils.RetrieveAdminUserAndPasswordString();
            string encryptedInputs = wsUtils.EncryptString(plainText, wsUtils.AdminEncryptionKey, encryptionEncoding);
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadUserAccounts(this, GetWebServiceUrl(webServiceUrl), encryptedInputs, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService svc = GetQlmServiceSoapClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.DownloadUserAccountsRequest soapReq = new QlmAspService.DownloadUserAccountsRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.DownloadUserAccountsResponse soapRes = svc.DownloadUserAccountsAsync(soapReq).Result;
                    response = soapRes.result;
                    // dataSet receives the server's eDataSet as returned, with no DecryptString
                    // step here, unlike DownloadQueries and DownloadVendors.
                    dataSet = soapRes.eDataSet;
                }          
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

        }

        /// <summary>
        /// GetVendorID gets the vendor id as a string from the QLM License Server.
        /// </summary>
        /// <param name="webServiceUrl">The Url of the QLM WebService.  Example: http://myserver.com/qlmwebservice/qlmwebservice.asmx</param>
        /// <param name="user">Can be any username.</param>
        /// <param name="response">The response from the service.  If there was an error, the description of the error will
        /// be included in the response.  Otherwise the response is an empty string and success.</param>
        /// <returns>The vendor id, or an empty string if it could not be retrieved.</returns>
        public string GetVendorID(string webServiceUrl, string user, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckWebServiceUrlSignature(webServiceUrl);

            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The user name is sent as given, without encryption.
                    response = QlmLicenseWebServiceExtensions.GetVendorID(this, GetWebServiceUrl(webServiceUrl), user);
                }
                else
                {
                    QlmWebService.QlmService svc = GetQlmServiceSoapClient(webServiceUrl, GUID, enableSoapExtension);
                    response = svc.GetVendorIDAsync(QlmWebServiceUtils.soapExtension, user).Result.result;
                }
               
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            // The raw response, or the error text built on WebException, goes through
            // ParseResults. Only a successful parse yields a vendor ID. Otherwise the result is an
            // empty string, and response still holds the text for diagnosis.
            ILicenseInfo licenseInfo = new LicenseInfo();
            string encryptedKey = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref encryptedKey))
            {
                return licenseInfo.VendorID;
            }
            return string.Empty;
        }

        /// <summary>
        ///  GetActivationKeyFromOrderID returns the activation key for this order id.  Technically terminology incorrect.
        ///  This is really the order number from the QLM Pro Store or other e-commerce system.
        /// </summary>
        /// <param name="webServiceUrl">the url of the web service.</param>
        /// <param name="orderID">the orderID number from the ecommerce system, like the order number from the QLM Pro Store.</param>
        /// <param name="response">outputted response from the license server, if an error occurred it will be included in the response.</param>
        /// <returns></returns>
        public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckWebServiceUrlSignature(webServiceUrl);

            try
            {
                // The order number is encrypted with the communication key, the same one used for
                // the user data and legacy key lookups.
                string encryptedOrderID = wsUtils.EncryptString(orderID, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetActivationKeyFromOrder(this, GetWebServiceUrl(webServiceUrl), encryptedOrderID);
                }
                else
                {
                    QlmWebService.QlmService svc = GetQlmServiceSoapClient(webServiceUrl, GUID, enableSoapExtension);
                    response = svc.GetActivationKeyFromOrderAsync(QlmWebServiceUtils.soapExtension, encryptedOrderID).Result.response;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            // Get the activation key out of the info.
            string encryptedKey = string.Empty;
            // The activation key is returned only when ParseResults succeeds. Errors and
            // unparsable replies give an empty string, with details left in response.
            if (ParseResults(response, ref licenseInfo, ref encryptedKey))
            {
                return licenseInfo.ActivationKey;
            }
            return string.Empty;
        }

        
        /// <summary>
        /// GetActivationKeyFromUserData returns the activation key for this user data.
        /// </summary>
        /// <param name="webServiceUrl">the url of the web service.</param>
        /// <param name="userData">the userData such as orderNumber, email, or vendorproductid, etc.</param>
        /// <param name="response">outputted response from the license server, if an error occurred it will be included in the response.</param>
        /// <returns></returns>
        public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckWebServiceUrlSignature(webServiceUrl);

            try
            {
                string encryptedUserData = wsUtils.EncryptString(userData, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetActivationKeyFromUserData(this, GetWebServiceUrl(webServiceUrl), encryptedUserData);
                }
                else
                {
                    QlmWebService.QlmService svc = GetQlmServiceSoapClient(webServiceUrl, GUID, enableSoapExtension);
                    response = svc.GetActivationKeyFromUserDataAsync(QlmWebServiceUtils.soapExtension, encryptedUserData).Result.response;
                }
               
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            // Get the activation key out of the info.
            string encryptedKey = string.Empty;
            // This matches GetActivationKeyFromOrderID. An empty string means no key, and response
            // carries the server or network message.
            if (ParseResults(response, ref licenseInfo, ref encryptedKey))
            {
                return licenseInfo.ActivationKey;
            }
            return string.Empty;
        }


        /// <summary>
        /// GetActivationKeyFromLegacyKey retrieves an activation key from a legacy registration key given by the vendor in
        /// prior versions of their application.
        /// </summary>
        /// <param name="webServiceUrl">the url of the web service.</param>
        /// <param name="legacyKey">the legacy registration key generated by the vendor for older versions of their software.</param>
        /// <param name="response">outputted response from the license server, if an error occurred it will be included in the response.</param>
        /// <returns></returns>
        public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckWebServiceUrlSignature(webServiceUrl);

            try
            {
                string encryptedLegacyKey = wsUtils.EncryptString(legacyKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetActivationKeyFromLegacyKey(this, GetWebServiceUrl(webServiceUrl), encryptedLegacyKey);
                }
                else
                {
                    QlmWebService.QlmService svc = GetQlmServiceSoapClient(webServiceUrl, GUID, enableSoapExtension);
                    response = svc.GetActivationKeyFromLegacyKeyAsync(QlmWebServiceUtils.soapExtension, encryptedLegacyKey).Result.response;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            // Get the activation key out of the info.
            string encryptedKey = string.Empty;
            // This matches the other activation key lookups. An empty string means failure, and
            // response explains why.
            if (ParseResults(response, ref licenseInfo, ref encryptedKey))
            {
                return licenseInfo.ActivationKey;
            }
            return string.Empty;

        }

        /// <summary>
        /// UsesAdminEncryption determines at runtime if a web service function uses admin level encryption.  This function can
        /// be used in pre-qlm-2.1 web services that don't support elements of the admin secret key.
        /// </summary>
        /// <param name="webServiceUrl">the url of the web service.</param>
        /// <param name="methodName">the name of the function in the webservice you want to know if it uses admin level encryption.</param>
        /// <param name="response">outputted response from the license server, if an error occurred it will be included in the response.</param>
        /// <returns></returns>
        public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            CheckWebServiceUrlSignature(webServiceUrl);

            try
            {
                string encryptedMethodName = wsUtils.EncryptString(methodName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UsesAdminEncryption(this, GetWebServiceUrl(webServiceUrl), encryptedMethodName);
                }
                else
                {
                    QlmWebService.QlmService svc = GetQlmServiceSoapClient(webServiceUrl, GUID, enableSoapExtension);
                    // This SOAP response exposes its text as "results", not "result" or "response"
                    // as in the other calls.
                    response = svc.UsesAdminEncryptionAsync(QlmWebServiceUtils.soapExtension, encryptedMethodName).Result.results;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();

            string encryptedResult = string.Empty;
            // The default is true, so a failed call or an unparsable reply is treated as "uses
            // admin encryption". Only a parsed reply can return false.
            bool ret = true;
            if (ParseResults(response, ref licenseInfo, ref encryptedResult))
            {
                ret = licenseInfo.UsesAdminEncryption;
            }

            return ret;
        }
    }
}
