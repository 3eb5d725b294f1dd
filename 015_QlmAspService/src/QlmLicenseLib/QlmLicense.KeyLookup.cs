/*
 * Wraps a set of license-server calls (product info, user accounts, vendor ID, activation-key
 * lookups, admin-encryption query, e-commerce providers and uploads of affiliates, computer
 * properties and organizations) as methods of QlmLicense. Each method calls Init and
 * SetWebServiceUrl, encrypts its main argument with GetEncryptionKey and encryptionEncoding, and
 * then uses UseSoapExtension to pick one of two proxies. One is the plain service from
 * GetAspService; the other is the QlmService from GetQlmService, which is given credentials and
 * the soapExtension token. A WebException is turned into a response string by
 * ErrorResponseBuilder, and ProcessStatusCode then turns that string into the result or an output
 * message.
 */
using System;
using System.Net;
using System.Reflection;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Gets the information about a product.
        /// </summary>
        /// <param name="webServiceUrl">The web service url.</param>
        /// <param name="productName">The name of the product.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="major">The major version of the product.</param>
        /// <param name="minor">The minor version of the product.</param>
        /// <returns>The information about the product.</returns>
        public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
        {
            string errorMessage = string.Empty;
            IQlmProductInfo productInfo = null;
            string result = string.Empty;
            // Every method in this class part runs Init and then SetWebServiceUrl before it
            // obtains any proxy or encryption key, so the calls below act on the given URL.
            Init();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // Only the product name is encrypted; productID, major and minor are sent as plain
                // values on both transports.
                string eprod = QlmWebServiceUtils.EncryptText(productName, GetEncryptionKey(), encryptionEncoding);
                // A false result from UseSoapExtension selects the plain service proxy. A true
                // result selects the QlmService proxy, which takes credentials from
                // ProxyFactoryHelper and the soapExtension token as its first argument and returns
                // its text in the result field.
                if (!UseSoapExtension(webServiceUrl))
                    result = GetAspService(webServiceUrl).GetECommerceProductInfo(eprod, productID, major, minor);
                else
                    result =
                        GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension)
                            .GetECommerceProductInfo(QlmWebServiceUtils.soapExtension, eprod, productID, major, 
                                minor).result;
            }
            catch (WebException)
            {
            }

            // The product info is seeded with the requested name, ID and version before
            // ProcessStatusCode reads the server text into it. When ProcessStatusCode returns
            // false, the caller gets null instead, so a null check is needed.
            productInfo = new QlmProductInfo(productName, productID, major, minor);
            if (!ProcessStatusCode(result, ref productInfo, ref errorMessage))
                return null;

            return productInfo;
        }

        /// <summary>
        /// Downloads user account information.
        /// </summary>
        /// <param name="webServiceUrl">The web service url.</param>
        /// <param name="dataSet">Stores the user account information.</param>
        /// <param name="response">Has value if an error occured.</param>
        public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
        {
            string spName = string.Empty;
            response = string.Empty;
            Init();
            SetWebServiceUrl(webServiceUrl);
            // The value that is encrypted and sent as eProductID is the stored-procedure name from
            // QlmSPs, not a product identifier.
            spName = QlmSPs.sp_DownloadUserAccounts;
            string eProductID = QlmWebServiceUtils.EncryptText(spName, GetEncryptionKey(), encryptionEncoding);

            try
            {
                if (!UseSoapExtension(webServiceUrl))
                    response = GetAspService(webServiceUrl).DownloadUserAccounts(eProductID, out dataSet);
                else
                {
                    QlmWebService.QlmService qlmService = GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    // On the SOAP path, the caller's current dataSet goes into the request and is
                    // then replaced by the eDataSet returned in the response.
                    QlmAspService.DownloadUserAccountsRequest request = QlmWebServiceUtils.SoapExtensionData(QlmWebServiceUtils.soapExtension,
                        dataSet);
                    QlmAspService.DownloadUserAccountsResponse responseType = (QlmAspService.DownloadUserAccountsResponse)qlmService.DownloadUserAccounts(request);
                    response = responseType.result;
                    dataSet = responseType.eDataSet;
                }
            }
            catch (WebException e)
            {
                // This catch sets only response, with the error text built for this URL; dataSet
                // is not reassigned here.
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }
        }
        /// <summary>
        /// Gets the vendor id.
        /// </summary>
        /// <param name="webServiceUrl">The web service url.</param>
        /// <param name="user">The name of the user.</param>
        /// <param name="response">Has value if an error occured.</param>
        /// <returns>Returns the vendor ID.</returns>
        public string GetVendorID(string webServiceUrl, string user, out string response)
        {
            Init();
            SetWebServiceUrl(webServiceUrl);
            response = string.Empty;

            try
            {
                // The user name is passed as given, without the encryption that the other lookups
                // in this class part apply to their arguments.
                if (!UseSoapExtension(webServiceUrl))
                    response = GetAspService(webServiceUrl).GetVendorID(user);
                else
                    response =
                        GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension).GetVendorID(QlmWebServiceUtils.soapExtension, user).result;
            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            // ProcessStatusCode fills itemInfo from the response text. When it returns true, the
            // VendorID property is returned; otherwise the result is an empty string, and the raw
            // text stays in response for the caller.
            ILicenseInfo itemInfo = LicenseInfoFactory.CreateLicenseInfo();
            string message = string.Empty;
            if (ProcessStatusCode(response, ref itemInfo, ref message))
                return itemInfo.GetProperty(LicenseProperty.VendorID);

            return string.Empty;
        }

        /// <summary>
        /// Gets the activation key from order id.
        /// </summary>
        /// <param name="webServiceUrl">The web service url.</param>
        /// <param name="orderID">The order ID.</param>
        /// <param name="response">Has value if an error occured.</param>
        /// <returns>Returns the activation key.</returns>
        public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
        {
            Init();
            SetWebServiceUrl(webServiceUrl);
            response = string.Empty;

            try
            {
                // The order ID is encrypted before sending. The SOAP reply carries its text in a
                // field named response rather than result.
                string eOid = QlmWebServiceUtils.EncryptText(orderID, GetEncryptionKey(), encryptionEncoding);
                if (!UseSoapExtension(webServiceUrl))
                    response = GetAspService(webServiceUrl).GetActivationKeyFromOrderID(eOid);
                else
                    response =
                        GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension)
                        .GetActivationKeyFromOrderID(QlmWebServiceUtils.soapExtension, eOid).response;
            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo itemInfo = LicenseInfoFactory.CreateLicenseInfo();
            string message = string.Empty;
            // Success yields the ActivationKey parsed from the reply, and failure yields an empty
            // string. In both cases the unparsed text stays in response, which includes error text
            // built from a WebException.
            if (ProcessStatusCode(response, ref itemInfo, ref message))
                return itemInfo.ActivationKey;

            return string.Empty;
        }

        /// <summary>
        /// Looks up an activation key from free-form user data: it encrypts the data, calls the
        /// chosen transport and returns the parsed ActivationKey, or an empty string when the
        /// status check fails.
        /// </summary>
        public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
        {
            Init();
            SetWebServiceUrl(webServiceUrl);
            response = string.Empty;

            try
            {
                string euserData = QlmWebServiceUtils.EncryptText(userData, GetEncryptionKey(), encryptionEncoding);
                if (!UseSoapExtension(webServiceUrl))
                    response =
                        GetAspService(webServiceUrl).GetActivationKeyFromUserData(euserData);
                else
                    response =
                        GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension)
                            .GetActivationKeyFromUserData(QlmWebServiceUtils.soapExtension, euserData).response;
            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo itemInfo = LicenseInfoFactory.CreateLicenseInfo();
            string message = string.Empty;
            // The parsing message is discarded, so callers see failure details only through
            // response.
            if (ProcessStatusCode(response, ref itemInfo, ref message))
                return itemInfo.ActivationKey;

            return string.Empty;
        }
        /// <summary>
        /// Gets the activation key from legacy key.
        /// </summary>
        /// <param name="webServiceUrl">The web service url.</param>
        /// <param name="legacyKey">The legacy key.</param>
        /// <param name="response">Contains value if an error occured.</param>
        /// <returns>The activation key.</returns>
        public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
        {
            Init();
            SetWebServiceUrl(webServiceUrl);
            response = string.Empty;

            try
            {
                // Despite its name, euserData holds the encrypted legacy key, which is sent in
                // place of user data.
                string euserData = QlmWebServiceUtils.EncryptText(legacyKey, GetEncryptionKey(), encryptionEncoding);
                if (!UseSoapExtension(webServiceUrl))
                    response =
                        GetAspService(webServiceUrl).GetActivationKeyFromLegacyKey(euserData);
                else
                    response =
                        GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension)
                            .GetActivationKeyFromLegacyKey(QlmWebServiceUtils.soapExtension, euserData).response;
            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo itemInfo = LicenseInfoFactory.CreateLicenseInfo();
            string message = string.Empty;
            // This is the same success test as the other key lookups: a true ProcessStatusCode
            // gives the activation key, and anything else gives an empty string.
            if (ProcessStatusCode(response, ref itemInfo, ref message))
                return itemInfo.ActivationKey;

            return string.Empty;
        }
        /// <summary>
        /// Determines whether a web service method uses admin encryption certificate.
        /// </summary>
        /// <returns>True if the web service method uses admin encryption certificate or the answer could not be determined; otherwise false.</returns>
        public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
        {
            QlmWebService.QlmService qlmService = null;
            response = string.Empty;
            Init();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // The method name is encrypted, so the server can match it against its own list of
                // methods.
                string emethodName = QlmWebServiceUtils.EncryptText(methodName, GetEncryptionKey(), encryptionEncoding);
                if (!UseSoapExtension(webServiceUrl))
                    response = GetAspService(webServiceUrl).UsesAdminEncryption(emethodName);
                else
                {
                    qlmService = GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    // On this path, the SOAP reply field is named results, unlike the result field
                    // of most other calls here.
                    response =
                        qlmService.UsesAdminEncryption(QlmWebServiceUtils.soapExtension, emethodName).results;
                }
            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo itemInfo = LicenseInfoFactory.CreateLicenseInfo();
            string message = string.Empty;
            // When ProcessStatusCode fails, including after a WebException, the method returns
            // true. Otherwise the Results property is parsed with bool.Parse, so a reply of
            // "False" yields false and "True" yields true. Any other text makes bool.Parse throw
            // FormatException.
            return !ProcessStatusCode(response, ref itemInfo, ref message) || bool.Parse(itemInfo.GetProperty(LicenseProperty.Results));
        }
        /// <summary>
        /// Downloads the e-commerce providers.
        /// </summary>
        /// <param name="webServiceUrl">The web service url.</param>
        /// <param name="dataSet">Contains the e-commerce providers.</param>
        /// <param name="response">The messages of the operation execution.</param>
        public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
        {
            response = string.Empty;
            Init();
            SetWebServiceUrl(webServiceUrl);

            // This starts empty and stays empty if the call throws, so the extraction below always
            // gets a string.
            string encryptedDataSet = string.Empty;
            try
            {
                // The name of the executing assembly, encrypted, is the value this request sends.
                string encyrptedAssembly = QlmWebServiceUtils.EncryptText(Assembly.GetExecutingAssembly().GetName().Name, GetEncryptionKey(), encryptionEncoding);
                if (!UseSoapExtension(webServiceUrl))
                    response = GetAspService(webServiceUrl).DownloadECommerceProviders(encyrptedAssembly, out encryptedDataSet);
                else
                {
                    QlmWebService.QlmService qlmService = GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension);
                    // The SOAP request carries the encrypted assembly name and the still-empty
                    // encryptedDataSet. The eProvidersXml returned in the reply then replaces
                    // encryptedDataSet.
                    QlmAspService.DownloadECommerceProvidersRequest request = QlmWebServiceUtils.SoapExtensionData(QlmWebServiceUtils.soapExtension,
                        encyrptedAssembly, encryptedDataSet);
                    QlmAspService.DownloadECommerceProvidersResponse responseType =
                        (QlmAspService.DownloadECommerceProvidersResponse)qlmService.DownloadECommerceProviders(request);
                    response = responseType.result;
                    encryptedDataSet = responseType.eProvidersXml;
                }
            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            string errMessage = string.Empty;
            // Extraction runs even after a WebException, on an empty encryptedDataSet. It decrypts
            // into the caller's dataSet with the same key and encoding that encrypted the request.
            // errMessage is not passed back to the caller, and response is left as the server or
            // error text.
            QlmUtility.ExtractProvidersXml(wsUtils, encryptedDataSet, GetEncryptionKey(), encryptionEncoding, ref dataSet, ref errMessage);
        }
        /// <summary>
        /// Uploads the affiliates.
        /// </summary>
        /// <param name="webServiceUrl">The web service url.</param>
        /// <param name="affiliatesXml">The affiliates xml.</param>
        /// <param name="lastAffiliateUpdate">The last affiliate update date.</param>
        /// <param name="output">Has value when an error occured.</param>
        /// <returns>True if uploading is successful; otherwise false.</returns>
        public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate, out string output)
        {
            output = string.Empty;
            Init();
            SetWebServiceUrl(webServiceUrl);

            string response = string.Empty;
            try
            {
                // The affiliates XML is encrypted, while lastAffiliateUpdate is sent as a plain
                // DateTime on both transports.
                string encryptedAffXml = QlmWebServiceUtils.EncryptText(affiliatesXml, GetEncryptionKey(), encryptionEncoding);
                if (!UseSoapExtension(webServiceUrl))
                    response = GetAspService(webServiceUrl).UploadAffiliates(encryptedAffXml, lastAffiliateUpdate);
                else
                    response =
                        GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension).UploadAffiliates(
                            QlmWebServiceUtils.soapExtension, encryptedAffXml, lastAffiliateUpdate).result;
            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo itemInfo = LicenseInfoFactory.CreateLicenseInfo();
            // ProcessStatusCode writes its message straight into output, so on failure output
            // holds the explanation and the method returns false.
            if (ProcessStatusCode(response, ref itemInfo, ref output))
                return true;

            return false;
        }
        /// <summary>
        /// Uploads the computer properties.
        /// </summary>
        /// <param name="webServiceUrl">The web service url.</param>
        /// <param name="propertiesXml">The properties xml.</param>
        /// <param name="message">Output message.</param>
        /// <returns>True if the properties was uploaded successfully.</returns>
        public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
        {
            // This marker is handed to QlmUtility.BuildResponse when the SOAP call fails with the
            // matching AggregateException.
            const string emptyResponse = "@Empty";
            message = string.Empty;
            Init();
            SetWebServiceUrl(webServiceUrl);

            string response = string.Empty;
            try
            {
                string encryptedPropertiesXml = QlmWebServiceUtils.EncryptText(propertiesXml, GetEncryptionKey(),
                    encryptionEncoding);
                if (!UseSoapExtension(webServiceUrl))
                    response = GetAspService(webServiceUrl).UploadComputerProperties(encryptedPropertiesXml);
                else
                {
                    QlmWebService.QlmService qlmService = GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this),
                        enableSoapExtension);

                    // The inner try wraps only the SOAP call, because only this path is handled
                    // for AggregateException; the plain service call does not pass through it.
                    try
                    {
                        response =
                            qlmService.UploadComputerProperties(
                                QlmWebServiceUtils.soapExtension, encryptedPropertiesXml).result;
                    }
                    catch (AggregateException ex)
                    {
                        // Only an AggregateException whose HResult equals this exact value is
                        // turned into a response string. Any other value is rethrown.
                        if (ex.HResult == -2146233088)
                        {
                            response = QlmUtility.BuildResponse(emptyResponse, ex);
                        }
                        else
                        {
                            // The rethrown AggregateException is not a WebException, so the outer
                            // catch does not handle it and it leaves the method with its original
                            // stack trace.
                            throw;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo itemInfo = LicenseInfoFactory.CreateLicenseInfo();
            // A response built from the marker, or from a WebException, still goes through
            // ProcessStatusCode, which decides the boolean and fills message.
            if (ProcessStatusCode(response, ref itemInfo, ref message))
                return true;

            return false;
        }
        /// <summary>
        /// Uploads the organizations.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="orgXml">The organizations XML.</param>
        /// <param name="lastUpdate">The last update.</param>
        /// <param name="output">The output.</param>
        /// <returns>True is upload was successful</returns>
        public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
        {
            output = string.Empty;
            Init();
            SetWebServiceUrl(webServiceUrl);

            string response = string.Empty;
            try
            {
                // The organizations XML is encrypted, while lastUpdate is sent unencrypted
                // alongside it.
                string encyrptedOrgXml = QlmWebServiceUtils.EncryptText(orgXml, GetEncryptionKey(), encryptionEncoding);
                if (!UseSoapExtension(webServiceUrl))
                    response = GetAspService(webServiceUrl).UploadOrganizations(encyrptedOrgXml, lastUpdate);
                else
                    response =
                        GetQlmService(webServiceUrl, ProxyFactoryHelper.GetCredentials(this), enableSoapExtension)
                        .UploadOrganizations(QlmWebServiceUtils.soapExtension, encyrptedOrgXml, lastUpdate).result;
            }
            catch (WebException e)
            {
                response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo itemInfo = LicenseInfoFactory.CreateLicenseInfo();
            // As in the other uploads, output receives the message from ProcessStatusCode, and
            // true is returned only when the server's status text passes that check.
            if (ProcessStatusCode(response, ref itemInfo, ref output))
                return true;
            return false;
        }
    }
}
