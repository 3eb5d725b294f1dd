/*
 * Runs vendor, product, user-account and activation-key requests against a license web service,
 * one public method per request. Each method calls HolderNode148.EnsureReady and then
 * HolderNode149.ApplyServiceUrl, and asks HolderNode150 whether this URL uses an HTTP transport or
 * a SOAP client. It then sends the argument, usually encrypted with wsUtils and
 * encryptionEncoding, and maps the reply onto out, ref or return values. Most methods catch
 * WebException and put a formatted message into response, and other exceptions pass to the caller.
 * The key-returning methods then decrypt that response into an ILicenseInfo and fall back to an
 * empty string or a fixed value when decryption fails.
 */
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Sends an encrypted string-table value and receives a result message, a new vendor
        /// timestamp and an encrypted data set. The encrypted set is decrypted into the caller's
        /// dataSet only after the transport step. lastVendorUpdate is passed by ref both ways: the
        /// HTTP requester gets it by ref, and the SOAP path copies the timestamp from the reply.
        /// </summary>
        public void DownloadVendors(string webServiceUrl, ref System.DateTime lastVendorUpdate, ref string dataSet, out string response)
        {
            QlmWebService.QlmService qws;
            QlmAspService.DownloadVendorsRequest requestValue;
            QlmAspService.DownloadVendorsResponse retVal;
            String encUser;
            // Starts empty and is filled only by the transport step. After a WebException it is
            // still empty when it reaches DecryptData.
            string eDataSet = string.Empty;

            // Assigned before any call so the out parameter has a value even if an exception
            // escapes the try below.
            response = String.Empty;

            // Both setup calls sit outside the try, so a WebException they raise is not converted
            // into a response message.
            HolderNode148.EnsureReady(this);
            HolderNode149.ApplyServiceUrl(this, webServiceUrl);

            try
            {
                // The encryption mode comes from HolderNode183.GetEncryptionMode here. The
                // product, order, user-data, legacy-key and method-name requests use
                // EncryptionKeyProvider.GetPublicEncryptionMode instead.
                encUser = PayloadEncryptor.EncryptText(wsUtils, StringTable.Get(127092), HolderNode183.GetEncryptionMode(wsUtils), encryptionEncoding);

                // The transport is chosen again on every call from the URL, so one instance can
                // use either path.
                if (HolderNode150.UseHttpTransport(this, webServiceUrl))
                {
                    response = VendorUpdateRequester.Request(this, HolderNode151.GetHttpTransport(this, webServiceUrl), encUser, ref lastVendorUpdate, ref eDataSet);
                }
                else
                {
                    qws = HolderNode154.GetSoapClient(this, webServiceUrl, HolderNode153.GetSoapBinding(this), enableSoapExtension);
                    requestValue = DownloadVendorsRequestBuilder.Build(QlmWebServiceUtils.soapExtension, encUser, lastVendorUpdate, eDataSet);
                    retVal = SoapResponseUnwrapper.Unwrap(SoapCallInvoker.Invoke(qws, requestValue));
                    // The SOAP path overwrites the caller's timestamp with the server's value. On
                    // a WebException the timestamp keeps what the caller passed.
                    lastVendorUpdate = retVal.lastVendorUpdate;
                    response = retVal.result;
                    eDataSet = retVal.eDataSet;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = HolderNode182.FormatWebException(this, HolderNode181.GetWebExceptionMessage(), wex, webServiceUrl);
            }

            String tmpResponse = string.Empty;
            // Runs after the try, whether or not the call succeeded. The message written to
            // tmpResponse is discarded, and response keeps the transport's text.
            DataSetDecoder.DecryptData(wsUtils, eDataSet, HolderNode183.GetEncryptionMode(wsUtils), encryptionEncoding, ref dataSet, ref tmpResponse);
        }

        /// <summary>
        /// Looks up a product's internal id and version. Returns nothing and reports no error: all
        /// three outs stay -1 unless a lookup succeeds.
        /// </summary>
        public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID, out int productID, out int major, out int minor)
        {
            QlmWebService.QlmService qws;
            QlmAspService.GetProductByVendorProductIDRequest requestValue;
            QlmAspService.GetProductByVendorProductIDResponse retVal;
            string eRequest;
            string result;
            string dataString = null;

            result = String.Empty;
            // -1 marks "not found". The HTTP requester or the SOAP invoker throws before any out
            // is reassigned, so a WebException leaves all three at -1.
            productID = -1;
            minor = -1;
            major = -1;

            HolderNode148.EnsureReady(this);
            HolderNode149.ApplyServiceUrl(this, webServiceUrl);

            try
            {
                eRequest = PayloadEncryptor.EncryptText(wsUtils, StringTable.Get(127968), HolderNode183.GetEncryptionMode(wsUtils), encryptionEncoding);

                if (HolderNode150.UseHttpTransport(this, webServiceUrl))
                {
                    result = VendorIdRequester.Request(this, HolderNode151.GetHttpTransport(this, webServiceUrl), eRequest);
                    // The HTTP reply is plain text that ProductLookupResultReader parses into the
                    // out values. The SOAP reply already carries typed fields.
                    ProductLookupResultReader.Read(result, ref productID, ref major, ref minor, ref dataString);
                }
                else
                {
                    qws = HolderNode154.GetSoapClient(this, webServiceUrl, HolderNode153.GetSoapBinding(this), enableSoapExtension);
                    requestValue = ProductLookupRequestBuilder.Build(QlmWebServiceUtils.soapExtension, vendorProductID);
                    retVal = ProductInfoResponseUnwrapper.Unwrap(ProductInfoInvoker.Invoke(qws, requestValue));

                    productID = retVal.productID;
                    major = retVal.major;
                    minor = retVal.minor;
                    result = retVal.result;
                }
            }
            catch (System.Net.WebException)
            {
                // Returning here drops the exception and any partial result, so the caller sees
                // only the -1 values.
                return;
            }
        }

        /// <summary>
        /// Fetches details for one product version and returns them as IQlmProductInfo, or null
        /// when the reply cannot be read.
        /// </summary>
        public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
        {
            QlmWebService.QlmService qws;
            String eProductName;
            string response;
            String tmpResponse;
            IQlmProductInfo qlmProductInfo;

            response = string.Empty;

            HolderNode148.EnsureReady(this);
            HolderNode149.ApplyServiceUrl(this, webServiceUrl);

            try
            {
                // The product name is encrypted with the public mode. The numeric identifiers are
                // sent as they are.
                eProductName = PayloadEncryptor.EncryptText(wsUtils, productName, EncryptionKeyProvider.GetPublicEncryptionMode(wsUtils), encryptionEncoding);

                if (HolderNode150.UseHttpTransport(this, webServiceUrl))
                {
                    response = ProductInfoFetcher.Fetch(this, HolderNode151.GetHttpTransport(this, webServiceUrl), eProductName, productID, major, minor);
                }
                else
                {
                    qws = HolderNode154.GetSoapClient(this, webServiceUrl, HolderNode153.GetSoapBinding(this), enableSoapExtension);
                    response = ProductInfoUnwrapper.Unwrap(ProductInfoSoapInvoker.Invoke(qws, QlmWebServiceUtils.soapExtension, eProductName, productID, major, minor)).result;
                }
            }
            catch (System.Net.WebException)
            {
            }

            ILicenseInfo licInfo = LicenseInfoFactory.Create();

            tmpResponse = string.Empty;
            // Seeded with the caller's identifiers. TryRead receives it by ref, so it can update
            // this object or replace it with data from the reply.
            qlmProductInfo = ProductInfoLookup.Create(productName, productID, major, minor);

            // Returns the object only when TryRead reports success. Otherwise the method returns
            // null, even if the object was partly filled.
            if (ProductInfoRequester.TryRead(this, response, ref qlmProductInfo, ref tmpResponse))
            {
                return qlmProductInfo;
            }

            return null;
        }

        /// <summary>
        /// Downloads account data into the caller's dataSet and writes the status text to response.
        /// </summary>
        public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
        {
            QlmWebService.QlmService qws;
            string eUser;
            response = string.Empty;

            HolderNode148.EnsureReady(this);
            HolderNode149.ApplyServiceUrl(this, webServiceUrl);

            eUser = StringTable.Get(128336);

            // Encryption happens before the try, so any exception it raises reaches the caller
            // instead of being formatted into response.
            String encUser = PayloadEncryptor.EncryptText(wsUtils, eUser, HolderNode183.GetEncryptionMode(wsUtils), encryptionEncoding);

            try
            {
                if (HolderNode150.UseHttpTransport(this, webServiceUrl))
                {
                    response = UserAccountsRequester.Request(this, HolderNode151.GetHttpTransport(this, webServiceUrl), encUser, ref dataSet);
                }
                else
                {
                    qws = HolderNode154.GetSoapClient(this, webServiceUrl, HolderNode153.GetSoapBinding(this), enableSoapExtension);
                    // The SOAP request is built from the incoming dataSet. The HTTP requester gets
                    // the encrypted user value and the dataSet by ref.
                    var requestValue = UserAccountsRequestBuilder.Build(QlmWebServiceUtils.soapExtension, dataSet);
                    var retVal = UserAccountsUnwrapper.Unwrap(UserAccountsInvoker.Invoke(qws, requestValue));

                    response = retVal.result;
                    // The returned eDataSet replaces the caller's value as received. This method
                    // has no decrypt step, unlike the vendor download.
                    dataSet = retVal.eDataSet;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = HolderNode182.FormatWebException(this, HolderNode181.GetWebExceptionMessage(), wex, webServiceUrl);
            }
        }

        /// <summary>
        /// Sends the user string without encrypting it. Returns the key taken from the decrypted
        /// reply, or an empty string when the reply does not decrypt.
        /// </summary>
        public string GetVendorID(string webServiceUrl, string user, out string response)
        {
            QlmWebService.QlmService qws;
            response = string.Empty;

            HolderNode148.EnsureReady(this);
            HolderNode149.ApplyServiceUrl(this, webServiceUrl);

            try
            {
                if (HolderNode150.UseHttpTransport(this, webServiceUrl))
                {
                    response = VendorIdLookup.Request(this, HolderNode151.GetHttpTransport(this, webServiceUrl), user);
                }
                else
                {
                    qws = HolderNode154.GetSoapClient(this, webServiceUrl, HolderNode153.GetSoapBinding(this), enableSoapExtension);
                    response = VendorIdUnwrapper.Unwrap(VendorIdInvoker.Invoke(qws, QlmWebServiceUtils.soapExtension, user)).result;
                }
            }
            catch (System.Net.WebException wex)
            {
                // The formatted error message becomes response and still goes through
                // DecryptResponse below. A non-empty return therefore depends on that decrypt
                // succeeding.
                response = HolderNode182.FormatWebException(this, HolderNode181.GetWebExceptionMessage(), wex, webServiceUrl);
            }

            ILicenseInfo licInfo = LicenseInfoFactory.Create();
            string dataString = string.Empty;

            // DecryptResponse fills licInfo by ref. Only a true result lets LicenseKeyExtractor
            // read it.
            if (HolderNode180.DecryptResponse(this, response, ref licInfo, ref dataString))
            {
                return LicenseKeyExtractor.GetKey(licInfo);
            }

            return string.Empty;
        }

        /// <summary>
        /// Trades an order id for an activation key. The raw server reply, or a formatted
        /// WebException message, goes back through response. The return is the normalized key, or
        /// an empty string when the reply does not decrypt.
        /// </summary>
        public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
        {
            response = string.Empty;

            HolderNode148.EnsureReady(this);
            HolderNode149.ApplyServiceUrl(this, webServiceUrl);

            try
            {
                string eOrderID = PayloadEncryptor.EncryptText(wsUtils, orderID, EncryptionKeyProvider.GetPublicEncryptionMode(wsUtils), encryptionEncoding);

                if (HolderNode150.UseHttpTransport(this, webServiceUrl))
                {
                    response = OrderKeyRequester.Request(this, HolderNode151.GetHttpTransport(this, webServiceUrl), eOrderID);
                }
                else
                {
                    var qws = HolderNode154.GetSoapClient(this, webServiceUrl, HolderNode153.GetSoapBinding(this), enableSoapExtension);
                    // This SOAP reply exposes its text as response, not result as in the vendor
                    // and product calls.
                    response = OrderKeyUnwrapper.Unwrap(OrderKeyInvoker.Invoke(qws, QlmWebServiceUtils.soapExtension, eOrderID)).response;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = HolderNode182.FormatWebException(this, HolderNode181.GetWebExceptionMessage(), wex, webServiceUrl);
            }

            ILicenseInfo licInfo = LicenseInfoFactory.Create();
            string dataString = string.Empty;
            bool retVal = HolderNode180.DecryptResponse(this, response, ref licInfo, ref dataString);

            if (retVal)
            {
                // ActivationKeyNormalizer reads the key from the decrypted licInfo. The same step
                // ends the user-data and legacy-key lookups.
                return ActivationKeyNormalizer.GetActivationKey(licInfo);
            }

            return string.Empty;
        }

        /// <summary>
        /// Works the same way as the order-id lookup, but sends the caller's user data, encrypted
        /// with the public mode.
        /// </summary>
        public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
        {
            response = string.Empty;

            HolderNode148.EnsureReady(this);
            HolderNode149.ApplyServiceUrl(this, webServiceUrl);

            try
            {
                string euserData = PayloadEncryptor.EncryptText(wsUtils, userData, EncryptionKeyProvider.GetPublicEncryptionMode(wsUtils), encryptionEncoding);

                if (HolderNode150.UseHttpTransport(this, webServiceUrl))
                {
                    response = UserDataKeyRequester.Request(this, HolderNode151.GetHttpTransport(this, webServiceUrl), euserData);
                }
                else
                {
                    var qws = HolderNode154.GetSoapClient(this, webServiceUrl, HolderNode153.GetSoapBinding(this), enableSoapExtension);
                    response = UserDataKeyUnwrapper.Unwrap(UserDataKeyInvoker.Invoke(qws, QlmWebServiceUtils.soapExtension, euserData)).response;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = HolderNode182.FormatWebException(this, HolderNode181.GetWebExceptionMessage(), wex, webServiceUrl);
            }

            ILicenseInfo licInfo = LicenseInfoFactory.Create();
            string dataString = string.Empty;
            // The same decrypt-then-normalize step as the order-id method, so a failed decrypt
            // returns an empty string while response still holds the raw text.
            bool retVal = HolderNode180.DecryptResponse(this, response, ref licInfo, ref dataString);

            if (retVal)
            {
                return ActivationKeyNormalizer.GetActivationKey(licInfo);
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts a legacy key into an activation key through the same encrypt, send, decrypt and
        /// normalize sequence.
        /// </summary>
        public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
        {
            response = string.Empty;

            HolderNode148.EnsureReady(this);
            HolderNode149.ApplyServiceUrl(this, webServiceUrl);

            try
            {
                string eLegacyKey = PayloadEncryptor.EncryptText(wsUtils, legacyKey, EncryptionKeyProvider.GetPublicEncryptionMode(wsUtils), encryptionEncoding);

                if (HolderNode150.UseHttpTransport(this, webServiceUrl))
                {
                    response = LegacyKeyRequester.Request(this, HolderNode151.GetHttpTransport(this, webServiceUrl), eLegacyKey);
                }
                else
                {
                    var qws = HolderNode154.GetSoapClient(this, webServiceUrl, HolderNode153.GetSoapBinding(this), enableSoapExtension);
                    // LegacyKeyUnwrapper's result also exposes its text as response.
                    response = LegacyKeyUnwrapper.Unwrap(LegacyKeyInvoker.Invoke(qws, QlmWebServiceUtils.soapExtension, eLegacyKey)).response;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = HolderNode182.FormatWebException(this, HolderNode181.GetWebExceptionMessage(), wex, webServiceUrl);
            }

            ILicenseInfo licInfo = LicenseInfoFactory.Create();
            string dataString = string.Empty;
            bool retVal = HolderNode180.DecryptResponse(this, response, ref licInfo, ref dataString);

            if (retVal)
            {
                return ActivationKeyNormalizer.GetActivationKey(licInfo);
            }

            return string.Empty;
        }

        /// <summary>
        /// Asks the server whether the named method uses admin encryption. The method name is sent
        /// encrypted with the public mode.
        /// </summary>
        public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
        {
            response = string.Empty;

            HolderNode148.EnsureReady(this);
            HolderNode149.ApplyServiceUrl(this, webServiceUrl);

            try
            {
                string emethodName = PayloadEncryptor.EncryptText(wsUtils, methodName, EncryptionKeyProvider.GetPublicEncryptionMode(wsUtils), encryptionEncoding);

                if (HolderNode150.UseHttpTransport(this, webServiceUrl))
                {
                    response = AdminEncryptionRequester.Request(this, HolderNode151.GetHttpTransport(this, webServiceUrl), emethodName);
                }
                else
                {
                    var qws = HolderNode154.GetSoapClient(this, webServiceUrl, HolderNode153.GetSoapBinding(this), enableSoapExtension);
                    // This SOAP reply's text field is named results.
                    response = AdminEncryptionUnwrapper.Unwrap(AdminEncryptionInvoker.Invoke(qws, QlmWebServiceUtils.soapExtension, emethodName)).results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = HolderNode182.FormatWebException(this, HolderNode181.GetWebExceptionMessage(), ex, webServiceUrl);
            }

            ILicenseInfo licInfo = LicenseInfoFactory.Create();
            string dataString = string.Empty;
            // A WebException message also reaches this decrypt, so a network failure falls through
            // to the true branch below.
            bool retVal = HolderNode180.DecryptResponse(this, response, ref licInfo, ref dataString);

            if (retVal)
            {
                // The answer is read from the decrypted licInfo through LicenseInfoValidator.
                return LicenseInfoValidator.UsesAdminEncryption(licInfo);
            }
            else
            {
                // Any reply that fails to decrypt, including an empty one or an error message, is
                // reported as using admin encryption.
                return true;
            }
        }
    }
}
