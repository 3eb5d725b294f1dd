/*
 * Looks up licensing data on a remote license server. Each public method first shows the nag
 * dialog and validates the URL. Most methods then encode their key argument with either the admin
 * or the communication encryption key. The request then goes through one of two transports: an
 * extension-method call when UseNetCoreServer picks the .NET Core server, or a generated SOAP
 * client whose async call is blocked on with Result. Most methods pass the reply string to
 * ParseResults or ParseProductResults, which fill a LicenseInfo or QlmProductInfo by ref, and
 * return one field of it. The methods share the instance fields wsUtils, encryptionEncoding, GUID
 * and enableSoapExtension, and keep no state between calls.
 */
using System;
using System.ComponentModel;
using System.Net;

namespace QlmLicenseLib
{
    /// <summary>
    /// QlmLicense 
    /// </summary>
    public partial class QlmLicense : QlmLicenseLib.IQlmLicense, IDisposable
    {
        //*********************************************************************
        //
        // GetProductByVendorProductID Method
        //
        // PURPOSE: Retrieve an existing Internet enabled product from the 
        // License database
        //
        //*********************************************************************
        public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID,
            out int productID, out int major, out int minor)
        {
            string response = string.Empty;
            // DisplayNagDialog and ValidateOnWebService run before the try block, so anything they
            // throw reaches the caller instead of being handled by the WebException catch.
            DisplayNagDialog();

            ValidateOnWebService(webServiceUrl);

            try
            {
                // The vendor product ID is encoded with the admin key, whereas GetProductInfo
                // encodes its product name with the communication key.
                string encryptedVendorProductID = wsUtils.EncodeRequestData(vendorProductID, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetProductByVendorProductID(GetWebServiceUrl(webServiceUrl), encryptedVendorProductID);
                    // The parser yields a fourth value that is discarded with out _, and the
                    // method returns straight away so the failure defaults below are skipped.
                    QlmLicenseWebServiceExtensions.ParseGetProductByVendorProductIDResponse(response, out productID, out major, out minor, out _);
                    return;
                }
                else
                {
                    // A new SOAP client is created for every call, built from the URL, GUID and
                    // enableSoapExtension.
                    QlmWebService.QlmService qlmService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetProductByVendorProductIDRequest request = new(QlmWebServiceUtils.soapExtension, encryptedVendorProductID);
                    // Result blocks the calling thread until the SOAP call completes, which makes
                    // this public method synchronous.
                    QlmAspService.GetProductByVendorProductIDResponse retVal = qlmService.GetProductByVendorProductIDAsync(request)
                        .Result;
                    // The three values are copied from the typed SOAP response, so no string
                    // parsing is needed on this branch.
                    productID = retVal.productID;
                    major = retVal.major;
                    minor = retVal.minor;
                    return;
                }
            }

            catch (WebException)
            {
            }

            // This point is reached only after a WebException, because both branches return on
            // success. The out parameters must still be assigned, and -1 in all three tells the
            // caller that the lookup failed.
            productID = -1;
            major = -1;
            minor = -1;
        }

        /// <summary>
        /// Retrieve the information of the specified product from the QLM server.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="productName"></param>
        /// <param name="productID"></param>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <returns></returns>
        public IQlmProductInfo? GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
        {
            string response = String.Empty;
            string info = string.Empty;
            DisplayNagDialog();

            ValidateOnWebService(webServiceUrl);

            try
            {
                // The product name is encrypted, but productID, major and minor are sent as plain
                // integers on both transports.
                string encryptedProductName = wsUtils.EncodeRequestData(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetProductInfo(this, GetWebServiceUrl(webServiceUrl), encryptedProductName, productID, major, minor);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.GetProductInfoAsync(QlmWebServiceUtils.soapExtension,
                        encryptedProductName, productID, major, minor).Result.result;
                }
            }
            catch (WebException)
            {
            }

            // The result object is prefilled with the caller's own arguments, and
            // ParseProductResults may overwrite its fields by ref. If parsing reports failure,
            // null is returned instead of this partly filled object.
            IQlmProductInfo productInfo = new QlmProductInfo(productName, productID, major, minor);
            if (ParseProductResults(response, ref productInfo, ref info))
                return productInfo;
            else
                return null;
        }

        /// <summary>
        /// DownloadUserAccounts
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="dataSet"></param>
        /// <param name="response"></param>
        public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
        {
            // response is an out parameter, so it is assigned first to satisfy the compiler on
            // every path, including the catch.
            response = string.Empty;
 
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            // On the .NET Core path, the request carries the method name from resources, encrypted
            // with the admin key.
            string methodName = Resources.Method_DownloadUserAccounts;

            try
            {
 
                string encryptedMethod = wsUtils.EncodeRequestData(methodName, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if(UseNetCoreServer(webServiceUrl))
                {
                    response = this.DownloadUserAccounts(GetWebServiceUrl(webServiceUrl), encryptedMethod, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The SOAP request is built from the caller's dataSet, and encryptedMethod is
                    // not part of it.
                    QlmAspService.DownloadUserAccountsRequest request = new(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.DownloadUserAccountsResponse x = qlmService.DownloadUserAccountsAsync(request)
                        .Result;
                    response = x.result;
                    // dataSet is replaced with the returned eDataSet and reaches the caller
                    // through ref. After a WebException it keeps the value the caller passed in.
                    dataSet = x.eDataSet;
                }
            }
            catch (WebException webException)
            {
                // A transport failure becomes an error response string instead of an exception, so
                // callers must inspect response to detect it.
                response = ConstructErrorResponse(Resources.LocalizedString28, webException, webServiceUrl);
            }
        }

        /// <summary>
        /// GetVendorID
        /// </summary>
        /// <param Name="webServiceUrl"></param>
        public string GetVendorID(string webServiceUrl, string user, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The user value is sent as given, without EncodeRequestData, unlike the other
                    // lookups in this class.
                    response = this.GetVendorID(GetWebServiceUrl(webServiceUrl), user);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.GetVendorIDAsync(QlmWebServiceUtils.soapExtension, user).Result.result;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webException, webServiceUrl);
            }

            // ParseResults fills licenseInfo by ref. VendorID is returned only when parsing
            // succeeds, otherwise an empty string. The parser's nag message is collected but never
            // passed back to the caller.
            ILicenseInfo licenseInfo = new LicenseInfo();
            string nagMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref nagMessage))
            {
                return licenseInfo.VendorID;
            }

            return string.Empty;
        }

        /// <summary>
        /// GetActivationKeyFromOrderID
        /// </summary>
        public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                // The order ID is encoded with the communication key. The .NET Core helper it is
                // sent to is named GetActivationKeyFromOrder.
                string orderIDEncoded = wsUtils.EncodeRequestData(orderID, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetActivationKeyFromOrder(GetWebServiceUrl(webServiceUrl), orderIDEncoded);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // On the SOAP transport, this reply is read from the response property rather
                    // than result.
                    response = qlmService.GetActivationKeyFromOrderAsync(QlmWebServiceUtils.soapExtension, orderIDEncoded).Result.response;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string nagMessage = string.Empty;
            // An error response built in the catch is expected to fail parsing, so a transport
            // failure returns an empty key, and the details remain in response.
            if (ParseResults(response, ref licenseInfo, ref nagMessage))
            {
                return licenseInfo.ActivationKey;
            }

            return string.Empty;
        }

        /// <summary>
        /// GetActivationKeyFromUserData
        /// </summary>
        public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                // The encoding, dispatch and parsing steps are the same as in
                // GetActivationKeyFromOrderID, applied to the caller's user data string.
                string userDataEncoded = wsUtils.EncodeRequestData(userData, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetActivationKeyFromUserData(GetWebServiceUrl(webServiceUrl), userDataEncoded);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.GetActivationKeyFromUserDataAsync(QlmWebServiceUtils.soapExtension, userDataEncoded).Result.response;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string nagMessage = string.Empty;
            // Only ActivationKey is taken from the parsed info; any other fields ParseResults sets
            // are discarded.
            if (ParseResults(response, ref licenseInfo, ref nagMessage))
            {
                return licenseInfo.ActivationKey;
            }

            return string.Empty;
        }

        /// <summary>
        /// GetActivationKeyFromLegacyKey
        /// </summary>
        public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                // The legacy key is encoded with the communication key before it goes to either
                // transport.
                string legacyKeyEncoded = wsUtils.EncodeRequestData(legacyKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetActivationKeyFromLegacyKey(GetWebServiceUrl(webServiceUrl), legacyKeyEncoded);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.GetActivationKeyFromLegacyKeyAsync(QlmWebServiceUtils.soapExtension,
                        legacyKeyEncoded).Result.response;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string nagMessage = string.Empty;
            // A successful parse yields the activation key matching the legacy key, and a failure
            // yields an empty string.
            if (ParseResults(response, ref licenseInfo, ref nagMessage))
            {
                return licenseInfo.ActivationKey;
            }

            return string.Empty;
        }

        /// <summary>
        /// Check to see if this version of QLM uses the admin key to encrypt communication.
        /// </summary>
        public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                // The method name is encoded with the communication key, the same key used for the
                // other non-admin lookups above.
                string encryptedMethodName = wsUtils.EncodeRequestData(methodName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UsesAdminEncryption(GetWebServiceUrl(webServiceUrl), encryptedMethodName);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.UsesAdminEncryptionAsync(QlmWebServiceUtils.soapExtension, encryptedMethodName).Result.results;
                }
            }
            catch (WebException webException)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, webException, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string nagMessage = string.Empty;
            // A failed parse returns true, including when a WebException was turned into an error
            // response, so callers treat an unreachable or unparsable server as using admin
            // encryption.
            if (!ParseResults(response, ref licenseInfo, ref nagMessage))
            {
                return true;
            }

            // The flag is returned only when the server's reply parses successfully.
            return licenseInfo.UsesAdminEncryption;
        }

        /// <summary>
        /// Download the list of ECommerce providers.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="dataSet"></param>
        /// <param name="response"></param>
        public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            // info receives the encrypted providers XML from either transport, and dataSet is
            // written only by decrypting it at the end.
            string info = string.Empty;

            try
            {
                string methodname = Resources.Method_DownloadECommerceProviders;
                string encryptedMethod = wsUtils.EncodeRequestData(methodname, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // info is passed by ref and receives the encrypted providers XML returned by
                    // the .NET Core call.
                    response = this.DownloadECommerceProviders(GetWebServiceUrl(webServiceUrl), encryptedMethod, ref info);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The SOAP request includes info, which is still empty at this point. The
                    // filled value comes back in eProvidersXml.
                    QlmAspService.DownloadECommerceProvidersRequest request = new(QlmWebServiceUtils.soapExtension, encryptedMethod, info);
                    QlmAspService.DownloadECommerceProvidersResponse x = qlmService.DownloadECommerceProvidersAsync(request).Result;
                    response = x.result;
                    info = x.eProvidersXml;
                }
            }
            catch (WebException webException)
            {
                // After a transport failure, info is still empty when the decryption step below
                // runs.
                response = ConstructErrorResponse(Resources.LocalizedString28, webException, webServiceUrl);
            }

            string errorMessage = string.Empty;
            // info is decrypted with the admin key into the caller's dataSet. The outcome and
            // errorMessage are not passed back, so response is the caller's only signal that
            // something went wrong.
            wsUtils.TryDecryptResponse(info, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMessage);
        }

        /// <summary>
        /// Upload an (affiliate list) Xml (&lt;affiliatesXML&gt).
        /// </summary>
        /// <myParam name="webServiceUrl"></myParam>
        /// <myParam name="affiliatesXML"></myParam>
        /// <myParam name="lastAffiliateUpdate"></myParam>
        /// <myParam name="output"></myParam>
        /// <returns></returns>
        public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate, out string output)
        {
            // Here info holds the raw server reply that is parsed at the end, not decrypted data
            // as in DownloadECommerceProviders.
            string info = string.Empty;
            output = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                // The whole affiliates XML is encoded as one string with the admin key.
                // lastAffiliateUpdate is sent alongside it as a DateTime, without encoding.
                string infoEncoded = wsUtils.EncodeRequestData(affiliatesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    info = this.UploadAffiliates(GetWebServiceUrl(webServiceUrl), infoEncoded, lastAffiliateUpdate);
                }
                else
                {
                    QlmWebService.QlmService qlmService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    info = qlmService.UploadAffiliatesAsync(QlmWebServiceUtils.soapExtension, infoEncoded, lastAffiliateUpdate).Result.result;
                }
            }
            catch (WebException webException)
            {
                // A transport failure is turned into an error response so that the parsing below
                // still runs and returns false.
                info = ConstructErrorResponse(Resources.LocalizedString28, webException, webServiceUrl);
            }
            
            ILicenseInfo licenseInfo = new LicenseInfo();
            // output is passed as ParseResults' message argument, so any message the parser
            // produces reaches the caller whether the upload succeeded or not.
            if (ParseResults(info, ref licenseInfo, ref output))
            {
                return true;
            }

            return false;
        }
    }
}
