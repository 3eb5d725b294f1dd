/*
 * Fetches vendor lists, product data, user accounts, vendor IDs and activation keys from the
 * licensing web service for QlmLicense. Every public method first calls
 * ServiceInitializer.Initialize and ServiceUrlConfigurator.Configure with this instance and the
 * URL. Most methods then encrypt their input with InstanceHolder381.Encrypt.
 * ConnectionChecker.CheckConnection then picks the transport: when it returns true, an Http*
 * helper is called on the endpoint from EndpointResolver; otherwise a QlmService SOAP client is
 * built with the proxy credentials and its call is awaited by blocking on Result. WebException is
 * turned into a response message by ErrorReporter in six methods and swallowed in two, and most
 * methods then parse the raw response to produce their result.
 */
using System;
using System.Net;
using QlmAspService;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Downloads reseller (vendor) list from the web service.
        /// </summary>
        /// <param name="webServiceUrl">Specifies web service url.</param>
        /// <param name="lastVendorUpdate">Last time DownloadVendors was called.</param>
        /// <param name="dataSet">Specifies dataset information of the response message in XML/JSON format.</param>
        /// <param name="response">Specifies response message in XML/JSON format.</param>
        /// <remarks>
        /// This function also updates the lastVendorUpdate parameter when vendor download
        /// is successful.
        /// </remarks>
        public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate,
                                    ref string dataSet, out string response)
        {
            // Assigned first because it is an out parameter; it stays empty if neither branch nor
            // the catch sets it.
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            // encDataSet starts empty and is the value the SOAP request sends. Either branch may
            // fill it, and it is decoded after the try block in every case, so a call that throws
            // early leaves it empty for the decode step.
            string encDataSet = string.Empty;
            try
            {
                // The encrypted value comes from a resolved message constant, not from a caller
                // argument. The vendor ID from wsUtils is Encrypt's second argument here, where
                // the product and order methods below pass InstanceHolder380.GetEncoding(wsUtils).
                string encEmail = InstanceHolder381.Encrypt(wsUtils, MessageKeys.Resolve(65810), wsUtils.GetVendorID(), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    // The HTTP helper receives lastVendorUpdate and encDataSet by reference, so
                    // any updates it makes reach this method and the caller directly.
                    response = HttpDownloadVendors(EndpointResolver.GetServiceUrl(this, webServiceUrl), encEmail, ref lastVendorUpdate, ref encDataSet);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The SOAP request carries the caller's current lastVendorUpdate and the
                    // encDataSet, which is still empty at this point, along with the encrypted
                    // value.
                    DownloadVendorsRequest request = new DownloadVendorsRequest(QlmWebServiceUtils.soapExtension, encEmail, lastVendorUpdate, encDataSet);

                    // Result blocks the calling thread until the SOAP call finishes.
                    DownloadVendorsResponse resp = service.DownloadVendorsAsync(request).Result;
                    response = resp.result;
                    encDataSet = resp.eDataSet;
                    // On this path the server's timestamp replaces the caller's value through the
                    // ref parameter, which carries it back to whoever called DownloadVendors.
                    lastVendorUpdate = resp.lastVendorUpdate;
                }
            }
            catch (WebException ex)
            {
                // After a WebException, response holds the text produced by ErrorReporter and
                // encDataSet keeps whatever it held. Execution still continues to the decode step
                // below.
                response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
            }
            string responseSignature = string.Empty;
            // ReadDataSet decrypts encDataSet with the vendor ID into the caller's dataSet, and
            // the signature it outputs is discarded. Because this line runs after success and
            // failure alike, dataSet is overwritten whenever ReadDataSet returns.
            wsUtils.ReadDataSet(encDataSet, wsUtils.GetVendorID(), encryptionEncoding, out dataSet, out responseSignature);
        }

        /// <summary>
        /// Gets vendor product ID, major version, and minor version by matching vendor product ID from the vendor's catalog.
        /// </summary>
        /// <param name="webServiceUrl">Specifies web service URL.</param>
        /// <param name="vendorProductID">Specifies vendor product ID.</param>
        /// <param name="productID">Output parameter. Specifies product ID.</param>
        /// <param name="major">Output parameter. Specifies major version.</param>
        /// <param name="minor">Output parameter. Specifies minor version.</param>
        public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID,
                                                out int productID, out int major, out int minor)
        {
            string response = string.Empty;
            string productData = null;
            // -1 marks the product ID and version numbers that no branch assigned, for example
            // after a WebException that the empty catch below absorbs. productData and response
            // are local and are never returned to the caller.
            productID = -1;
            major = -1;
            minor = -1;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // The payload is built the same way as in DownloadVendors, from a resolved message
                // constant encrypted with the vendor ID.
                string regData = InstanceHolder381.Encrypt(wsUtils, MessageKeys.Resolve(65684), wsUtils.GetVendorID(), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = HttpGetProductByVendorProductID(EndpointResolver.GetServiceUrl(this, webServiceUrl), regData);
                    // On the HTTP path the three outputs are parsed out of the raw response text,
                    // and the productData that the parse also yields is dropped.
                    ReadProductByVendorProductID(response, out productID, out major, out minor, out productData);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    GetProductByVendorProductIDRequest request = new GetProductByVendorProductIDRequest(QlmWebServiceUtils.soapExtension, vendorProductID);

                    // On the SOAP path the numbers are copied straight from the typed response
                    // fields, with no parsing step.
                    GetProductByVendorProductIDResponse resp = service.GetProductByVendorProductIDAsync(request).Result;
                    productID = resp.productID;
                    major = resp.major;
                    minor = resp.minor;
                    response = resp.result;
                }
            }
            catch (WebException)
            {
            }
        }

        /// <summary>
        /// Gets product information from the web service.
        /// </summary>
        /// <param name="webServiceUrl">Specifies web service url.</param>
        /// <param name="productName">Specifies unencrypted product name.</param>
        /// <param name="productID">Specifies product ID.</param>
        /// <param name="major">Specifies product major version.</param>
        /// <param name="minor">Specifies product minor version.</param>
        /// <returns>Returns product information.</returns>
        public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName,
                                              int productID, int major, int minor)
        {
            string response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                // Here the caller's productName is encrypted, with
                // InstanceHolder380.GetEncoding(wsUtils) as Encrypt's second argument.
                string encProductName = InstanceHolder381.Encrypt(wsUtils, productName, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    // The product ID and the version numbers are sent unencrypted alongside the
                    // encrypted name.
                    response = HttpGetProductInfo(EndpointResolver.GetServiceUrl(this, webServiceUrl),
                                                  encProductName, productID, major, minor);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = service.GetProductInfoAsync(QlmWebServiceUtils.soapExtension, encProductName,
                                                           productID, major, minor).Result.result;
                }
            }
            catch (WebException)
            {
            }
            string error = string.Empty;
            // The ProductInfo is pre-filled with the request's own name, ID and version and passed
            // by ref, so ReadProductInfo can complete or replace it from the response. Whenever
            // ReadProductInfo reports failure the method returns null, and the error text is not
            // passed on to the caller.
            IQlmProductInfo out_productInfo = new ProductInfo(productName, productID, major, minor);
            bool success = ReadProductInfo(response, ref out_productInfo, out error);
            return success ? out_productInfo : null;
        }

        /// <summary>
        /// Downloads user accounts from the web service.
        /// </summary>
        /// <param name="webServiceUrl">Specifies web service url.</param>
        /// <param name="dataSet">Specifies dataset information of the response message in XML/JSON format.</param>
        /// <param name="response">Specifies response message in XML/JSON format.</param>
        public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            string userName = MessageKeys.Resolve(66441);
            // Unlike the other methods, this encryption happens outside the try block, so the
            // catch below never handles an exception raised here. The encrypted value is used only
            // on the HTTP path.
            string regData = InstanceHolder381.Encrypt(wsUtils, userName, wsUtils.GetVendorID(), encryptionEncoding);

            try
            {
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    // The HTTP helper gets dataSet by ref and can update the caller's value
                    // directly.
                    response = HttpDownloadUserAccounts(EndpointResolver.GetServiceUrl(this, webServiceUrl), regData, ref dataSet);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The SOAP request sends the caller's current dataSet, and the eDataSet from
                    // the reply then replaces it. No ReadDataSet step follows, so dataSet holds
                    // the data exactly as the service returned it.
                    DownloadUserAccountsRequest request = new DownloadUserAccountsRequest(QlmWebServiceUtils.soapExtension, dataSet);

                    DownloadUserAccountsResponse resp = service.DownloadUserAccountsAsync(request).Result;
                    response = resp.result;
                    dataSet = resp.eDataSet;
                }
            }
            catch (WebException ex)
            {
                // After a failure, dataSet is left as it stood when the exception was thrown, and
                // response carries the error text.
                response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Gets vendor ID by user's account.
        /// </summary>
        /// <param name="webServiceUrl">Specifies web service url.</param>
        /// <param name="user">Specifies user's email address or C/PO or other unencrypted user data.</param>
        /// <param name="response">Returns response message in XML/JSON format.</param>
        /// <returns>Specifies vendor ID.</returns>
        public string GetVendorID(string webServiceUrl, string user, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    // The user value goes out exactly as given, with no encryption, on both the
                    // HTTP and the SOAP path.
                    response = HttpGetVendorID(EndpointResolver.GetServiceUrl(this, webServiceUrl), user);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = service.GetVendorIDAsync(QlmWebServiceUtils.soapExtension, user).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
            }

            // The reply is parsed as license data, and the vendor ID is read from its Customer
            // field.
            ILicenseInfo out_licenseInfo = new LicenseInfo();
            string error = string.Empty;
            bool success = ReadLicenseInfo(response, ref out_licenseInfo, out error);
            // Any reply that ReadLicenseInfo rejects yields an empty string, while response still
            // holds the raw text so the caller can inspect it.
            return success ? out_licenseInfo.Customer : string.Empty;
        }

        /// <summary>
        /// Gets activation key from order ID.
        /// </summary>
        /// <param name="webServiceUrl">Specifies web service url.</param>
        /// <param name="orderID">Specifies order ID.</param>
        /// <param name="response">Output parameter. Returns response message.</param>
        /// <returns>Returns activation key.</returns>
        public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // The order ID is encrypted with the same arguments that GetProductInfo uses for
                // productName.
                string encOrderID = InstanceHolder381.Encrypt(wsUtils, orderID, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = HttpGetActivationKeyFromOrderID(EndpointResolver.GetServiceUrl(this, webServiceUrl), encOrderID);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The SOAP replies for activation-key lookups expose their text in a field
                    // named response, not result.
                    response = service.getActivationKeyFromOrderIDAsync(QlmWebServiceUtils.soapExtension, encOrderID).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
            }

            // The activation key is taken from the parsed license data. Parse failures give an
            // empty string, and the error detail from ReadLicenseInfo is discarded.
            ILicenseInfo out_licenseInfo = new LicenseInfo();
            string error = string.Empty;
            bool good = ReadLicenseInfo(response, ref out_licenseInfo, out error);
            return good ? out_licenseInfo.ActivationKey : string.Empty;
        }

        /// <summary>
        /// Gets an activation key from userData.
        /// </summary>
        /// <param name="webServiceUrl">Specifies web service url.</param>
        /// <param name="userData">Specifies serial number or purchase order number.</param>
        /// <param name="response">Output parameter. Returns response message.</param>
        /// <returns>Returns activation key.</returns>
        public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // This method follows the same flow as GetActivationKeyFromOrderID; only the
                // encrypted input and the service operation differ.
                string encUserData = InstanceHolder381.Encrypt(wsUtils, userData, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = HttpGetActivationKeyFromUserData(EndpointResolver.GetServiceUrl(this, webServiceUrl), encUserData);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // As with the order-ID lookup, the key text arrives in the reply's response
                    // field.
                    response = service.getActivationKeyFromUserDataAsync(QlmWebServiceUtils.soapExtension, encUserData).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
            }

            // The reply is parsed the same way as in the order-ID lookup, so an empty return value
            // means ReadLicenseInfo rejected the reply.
            ILicenseInfo out_licenseInfo = new LicenseInfo();
            string error = string.Empty;
            bool good = ReadLicenseInfo(response, ref out_licenseInfo, out error);
            return good ? out_licenseInfo.ActivationKey : string.Empty;
        }

        /// <summary>
        /// Gets an activation key from a legacy key.
        /// </summary>
        /// <param name="webServiceUrl">Specifies web service url.</param>
        /// <param name="legacyKey">Specifies legacy key.</param>
        /// <param name="response">Output parameter. Returns response message.</param>
        /// <returns>Returns activation key.</returns>
        public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // The legacy key is encrypted with the same arguments as the order ID and the user
                // data before either transport is chosen.
                string encLegacyKey = InstanceHolder381.Encrypt(wsUtils, legacyKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = HttpGetActivationKeyFromLegacyKey(EndpointResolver.GetServiceUrl(this, webServiceUrl), encLegacyKey);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // Both transports send only the encrypted legacy key.
                    response = service.getActivationKeyFromLegacyKeyAsync(QlmWebServiceUtils.soapExtension, encLegacyKey).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
            }

            // A key is returned only when ReadLicenseInfo succeeds. Otherwise the caller gets an
            // empty string and can read response to see what the service or ErrorReporter
            // produced.
            ILicenseInfo out_licenseInfo = new LicenseInfo();
            string error = string.Empty;
            bool good = ReadLicenseInfo(response, ref out_licenseInfo, out error);
            return good ? out_licenseInfo.ActivationKey : string.Empty;
        }
    }
}
