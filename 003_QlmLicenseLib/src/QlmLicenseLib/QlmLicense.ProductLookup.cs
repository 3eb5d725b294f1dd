/*
 * Queries a license web service for vendor, product, user-account and activation-key data. Each
 * method resets session state on this instance and configures the service URL before anything
 * else, because both of its branches read that state. It then either calls a local handler, when
 * ServiceAvailabilityChecker reports direct access, or builds a SOAP client from
 * ServiceClientFactory and BindingFactory and calls it through a request factory, an invoker and a
 * response reader. Returned strings, often encrypted JSON, are parsed afterward into out
 * parameters, a product info object or a license info object from which one value is extracted. A
 * WebException becomes response text in some methods and is caught silently in others, which
 * leaves the defaults in place.
 */
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense
        : IQlmLicense
          , IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// lastVendorUpdate and dataSet are ref, so the caller supplies the current values and gets
        /// back the updated ones. The encrypted data set is collected in eRequestString, and
        /// dataSet is written only by the decryption step after the try/catch, which runs even when
        /// a WebException was caught.
        /// </summary>
        public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate, ref string dataSet, out string response)
        {
            // Starts empty and receives the encrypted data set from either branch: by ref from the
            // local downloader, or from eDataSet in the remote response.
            string eRequestString = string.Empty;

            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // The payload is a resource string fetched by numeric id and encrypted with the
                // default passphrase from EncryptionKeyProvider2. The decryption at the end of the
                // method uses the same passphrase source.
                string eUploadString = ValueEncryptor.EncryptString(wsUtils, ResourceStringLookup.GetString(64794), EncryptionKeyProvider2.GetDefaultPassPhrase(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsDirectAccess(this, webServiceUrl))
                {
                    // The local downloader can advance lastVendorUpdate and fill eRequestString by
                    // ref, so no copying back is needed on this branch.
                    response = LocalVendorDownloader.Download(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), eUploadString, ref lastVendorUpdate, ref eRequestString);
                }
                else
                {
                    QlmWebService.QlmService eQlmService = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);
                    // eRequestString is still empty at this point, so the remote request carries
                    // an empty data-set field along with the caller's lastVendorUpdate.
                    QlmAspService.DownloadVendorsRequest eRequest = DownloadVendorsRequestFactory.Create(QlmWebServiceUtils.soapExtension, eUploadString, lastVendorUpdate, eRequestString);
                    QlmAspService.DownloadVendorsResponse eResult = DownloadVendorsResponseReader.Read(DownloadVendorsInvoker.Invoke(eQlmService, eRequest));
                    response = eResult.result;
                    eRequestString = eResult.eDataSet;
                    // The server's timestamp replaces the caller's value. It is written only if
                    // the call above returned without throwing.
                    lastVendorUpdate = eResult.lastVendorUpdate;
                }
            }
            catch (System.Net.WebException e)
            {
                // The caught exception is turned into readable text in response. lastVendorUpdate
                // and eRequestString keep whatever values they had before the failure.
                response = WebExceptionHandler.ParseWCFWebException(this, ErrorContextProvider.GetError(), e, webServiceUrl);
            }

            string rError = String.Empty;

            // Decrypts eRequestString into the caller's dataSet. rError receives any error text
            // from the decryption.
            PayloadDecryptor.DecryptEDataSetString(wsUtils, eRequestString, EncryptionKeyProvider2.GetDefaultPassPhrase(wsUtils), encryptionEncoding, ref dataSet, ref rError);
        }

        /// <summary>
        /// All three out values start at -1 and stay -1 when the lookup fails or a WebException is
        /// caught. The catch swallows that exception, so the caller gets no error text and must
        /// test for -1.
        /// </summary>
        public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID, out int productID, out int major, out int minor)
        {
            string jsonResult = string.Empty;
            string jsonError = null;

            productID = -1;
            major = -1;
            minor = -1;

            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // A resource string, not vendorProductID, is encrypted here. The local branch
                // receives only this value, while the remote request carries vendorProductID
                // unencrypted.
                string jsonRequest = ValueEncryptor.EncryptString(wsUtils, ResourceStringLookup.GetString(64155), EncryptionKeyProvider2.GetDefaultPassPhrase(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsDirectAccess(this, webServiceUrl))
                {
                    jsonResult = LocalProductLookup.GetProductByVendorProductID(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), jsonRequest);
                    // On the local branch the JSON reply is parsed into the three ref values.
                    // jsonError collects any parse error.
                    ProductLookupResultParser.Parse(jsonResult, ref productID, ref major, ref minor, ref jsonError);
                }
                else
                {
                    QlmWebService.QlmService QlmService = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);

                    QlmAspService.GetProductByVendorProductIDRequest request = ProductLookupRequestFactory.Create(QlmWebServiceUtils.soapExtension, vendorProductID);

                    QlmAspService.GetProductByVendorProductIDResponse response = ProductLookupResponseReader.Read(ProductLookupInvoker.Invoke(QlmService, request));
                    // On the remote branch the SOAP response fields are copied directly, with no
                    // JSON parsing.
                    productID = response.productID;
                    major = response.major;
                    minor = response.minor;
                    jsonResult = response.result;
                }
            }
            catch (System.Net.WebException)
            {
            }

        }



        /// <summary>
        /// Returns null when the reply cannot be parsed. If a WebException is caught, jsonResult
        /// stays empty and that empty string is still handed to the parser.
        /// </summary>
        public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
        {
            string jsonResult = string.Empty;
            string jsonError;
            IQlmProductInfo productInfo;

            bool ret = false;

            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // productName is encrypted with the assembly-setting key from
                // EncryptionKeyProvider, not the default passphrase used by the vendor and
                // user-account downloads.
                string request = ValueEncryptor.EncryptString(wsUtils, productName, EncryptionKeyProvider.GetAssemblySetting(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsDirectAccess(this, webServiceUrl))
                {
                    jsonResult = LocalProductInfoProvider.GetProductInfo(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), request, productID, major, minor);
                }
                else
                {
                    QlmWebService.QlmService QlmService = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);

                    jsonResult = ProductInfoResponseReader.Read(ProductInfoInvoker.Invoke(QlmService, QlmWebServiceUtils.soapExtension, request, productID, major, minor)).result;
                }
            }
            catch (System.Net.WebException)
            {
            }

            jsonError = string.Empty;

            // The object is prefilled with the caller's name, ID and version before the parser
            // receives it by ref. The parser can then fill in the remaining fields or replace the
            // object.
            productInfo = ProductInfoFactory.Create(productName, productID, major, minor);

            // ret reports whether parsing succeeded. It is checked just below.
            ret = ProductInfoParser.Parse(this, jsonResult, ref productInfo, ref jsonError);

            if (ret == false)
                productInfo = null;

            return productInfo;
        }

        /// <summary>
        /// Encryption happens before the try block, so an exception from it reaches the caller
        /// instead of being turned into response text. On the remote branch dataSet is returned as
        /// received in eDataSet, without the decryption that DownloadVendors applies.
        /// </summary>
        public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
        {
            string requestType;

            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            // The request type is a resource string fetched by numeric id.
            requestType = ResourceStringLookup.GetString(64094);

            // eRequest is passed only to the local downloader.
            string eRequest = ValueEncryptor.EncryptString(wsUtils, requestType, EncryptionKeyProvider2.GetDefaultPassPhrase(wsUtils), encryptionEncoding);

            try
            {
                if (ServiceAvailabilityChecker.IsDirectAccess(this, webServiceUrl))
                {
                    response = LocalUserAccountDownloader.Download(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), eRequest, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService QlmService = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);

                    // The remote request is built from the caller's current dataSet rather than
                    // from eRequest.
                    QlmAspService.DownloadUserAccountsRequest request = DownloadUserAccountsRequestFactory.Create(QlmWebServiceUtils.soapExtension, dataSet);

                    QlmAspService.DownloadUserAccountsResponse response1 = DownloadUserAccountsResponseReader.Read(DownloadUserAccountsInvoker.Invoke(QlmService, request));
                    response = response1.result;
                    dataSet = response1.eDataSet;
                }
            }
            catch (System.Net.WebException e)
            {
                // On failure, dataSet keeps whatever value it held before the call.
                response = WebExceptionHandler.ParseWCFWebException(this, ErrorContextProvider.GetError(), e, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// user is sent unencrypted on both branches. The raw reply stays in response, and the
        /// return value is the vendor ID extracted from it, or an empty string when it cannot be
        /// parsed.
        /// </summary>
        public string GetVendorID(string webServiceUrl, string user, out string response)
        {
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                if (ServiceAvailabilityChecker.IsDirectAccess(this, webServiceUrl))
                {
                    response = LocalVendorIdProvider.GetVendorID(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), user);
                }
                else
                {
                    QlmWebService.QlmService QlmService = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);

                    response = VendorIdResponseReader.Read(VendorIdInvoker.Invoke(QlmService, QlmWebServiceUtils.soapExtension, user)).result;
                }
            }
            catch (System.Net.WebException e)
            {
                // After this conversion, response holds error text rather than encrypted JSON. The
                // parse below then runs on that text.
                response = WebExceptionHandler.ParseWCFWebException(this, ErrorContextProvider.GetError(), e, webServiceUrl);
            }

            ILicenseInfo result = LicenseInfoFactory.Create();
            string error = string.Empty;
            // Parsing fills result by ref. On failure the method returns an empty string while
            // response still holds the raw reply for the caller to inspect.
            if (!LicenseInfoParser.ParseEncryptedJson(this, response, ref result, ref error))
            {
                return string.Empty;
            }
            return VendorIdExtractor.GetVendorID(result);
        }

        /// <summary>
        /// The order ID is encrypted with the assembly-setting key and sent to the service. The
        /// reply is treated as encrypted license JSON, and the activation key is extracted from it.
        /// An empty string is returned when parsing fails, and response always carries the raw
        /// reply or error text.
        /// </summary>
        public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
        {
            ILicenseInfo oLicenseInfo;

            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                string request = ValueEncryptor.EncryptString(wsUtils, orderID, EncryptionKeyProvider.GetAssemblySetting(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsDirectAccess(this, webServiceUrl))
                {
                    response = LocalOrderActivationProvider.GetActivationKey(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), request);
                }
                else
                {
                    QlmWebService.QlmService QlmService = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);

                    // This response type exposes its text as response rather than result, unlike
                    // the vendor and product calls.
                    response = OrderActivationResponseReader.Read(OrderActivationInvoker.Invoke(QlmService, QlmWebServiceUtils.soapExtension, request)).response;
                }
            }
            catch (System.Net.WebException e)
            {
                response = WebExceptionHandler.ParseWCFWebException(this, ErrorContextProvider.GetError(), e, webServiceUrl);
            }

            // A fresh license info object is created for each call, so no values from an earlier
            // lookup carry into this result.
            oLicenseInfo = LicenseInfoFactory.Create();

            string jsonError = string.Empty;
            // ret is false both for a malformed reply and for error text produced by the catch
            // above, so the method returns an empty string in either case.
            bool ret = LicenseInfoParser.ParseEncryptedJson(this, response, ref oLicenseInfo, ref jsonError);

            if (!ret)
            {
                return string.Empty;
            }

            return ActivationKeyExtractor.GetActivationKey(oLicenseInfo);
        }

        /// <summary>
        /// Same sequence as the order-ID lookup, with userData as the encrypted input and a
        /// user-data local provider and service operation.
        /// </summary>
        public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
        {
            ILicenseInfo oLicenseInfo;

            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                string request = ValueEncryptor.EncryptString(wsUtils, userData, EncryptionKeyProvider.GetAssemblySetting(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsDirectAccess(this, webServiceUrl))
                {
                    response = LocalUserDataActivationProvider.GetActivationKey(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), request);
                }
                else
                {
                    QlmWebService.QlmService QlmService = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);

                    response = UserDataActivationResponseReader.Read(UserDataActivationInvoker.Invoke(QlmService, QlmWebServiceUtils.soapExtension, request)).response;
                }
            }
            catch (System.Net.WebException e)
            {
                response = WebExceptionHandler.ParseWCFWebException(this, ErrorContextProvider.GetError(), e, webServiceUrl);
            }

            oLicenseInfo = LicenseInfoFactory.Create();

            string jsonError = string.Empty;
            // A failed parse returns an empty string. The caller can read the raw reply from
            // response to find out why.
            bool ret = LicenseInfoParser.ParseEncryptedJson(this, response, ref oLicenseInfo, ref jsonError);
            if (ret == false)
            {
                return string.Empty;
            }

            return ActivationKeyExtractor.GetActivationKey(oLicenseInfo);
        }

        /// <summary>
        /// Same sequence as the order-ID lookup, with legacyKey as the encrypted input and a
        /// legacy-key local provider and service operation.
        /// </summary>
        public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
        {
            ILicenseInfo oLicenseInfo;

            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                string request = ValueEncryptor.EncryptString(wsUtils, legacyKey, EncryptionKeyProvider.GetAssemblySetting(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsDirectAccess(this, webServiceUrl))
                {
                    response = LocalLegacyKeyActivationProvider.GetActivationKey(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), request);
                }
                else
                {
                    QlmWebService.QlmService QlmService = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);

                    response = LegacyKeyActivationResponseReader.Read(LegacyKeyActivationInvoker.Invoke(QlmService, QlmWebServiceUtils.soapExtension, request)).response;
                }
            }
            catch (System.Net.WebException e)
            {
                response = WebExceptionHandler.ParseWCFWebException(this, ErrorContextProvider.GetError(), e, webServiceUrl);
            }

            oLicenseInfo = LicenseInfoFactory.Create();

            string jsonError = string.Empty;
            // The activation key is extracted only after a successful parse. Otherwise the method
            // returns an empty string and response keeps the raw text.
            bool ret = LicenseInfoParser.ParseEncryptedJson(this, response, ref oLicenseInfo, ref jsonError);
            if (ret == false)
            {
                return string.Empty;
            }

            return ActivationKeyExtractor.GetActivationKey(oLicenseInfo);
        }


        #endregion
    }
}
