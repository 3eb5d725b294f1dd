/*
 * Wraps license-server operations for vendors, products, user accounts, vendor IDs, activation
 * keys and saved queries, and every method follows the same pattern. Each calls UseWebServices and
 * SetWebServiceUrl before contacting the server, and most encrypt their input with
 * wsUtils.EncryptStringToXml using the shared wsUtils.EncryptionKey and encryptionEncoding. The
 * call then goes straight to QlmWebServiceUtils.soapExtension, or, when UseProxy is true for the
 * URL, through a GetWebProxy proxy whose async method is blocked on with Result. A WebException is
 * either turned into response text by ErrorWebMessage or ignored, and replies are then decoded by
 * wsUtils.DecryptStringFromXml, decryptResponse or DeserializeFromXmlSafe.
 */
namespace QlmLicenseLib
{
    /// <summary>
    /// This class encapsulates Quick License Manager functionality.
    /// <para>
    /// This class can be used independently without a dependency required on other QLM components.
    /// </para>
    /// </summary>

    using System;
    using System.ComponentModel;
    using System.Net;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.Security.Permissions;
    using Microsoft.Win32;
    using System.ServiceProcess;
    using System.Xml.Serialization;
    using QlmLicenseLib.QlmWebService;
    using QlmCrypt;

    /// <summary>	
    /// <para>
    /// This class provides Quick License Manager web access to assist you in your owner application.
    /// </para>
    /// </summary>	     
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Downloads the vendors changed since the last vendor update.
        /// </summary>
        public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate, ref string dataSet, out string response)
        {
            // Out parameters must be assigned on every path, so response starts empty and is
            // overwritten by the server reply or the error text.
            response = string.Empty;

            UseWebServices();
            SetWebServiceUrl(webServiceUrl);

            // Holds the encrypted vendor data returned by the server; it stays empty if the call
            // throws, and is decrypted into dataSet after the try block either way.
            string eDataSet = string.Empty;

            try
            {
                // The payload is an encrypted empty string, so the only selection input sent with
                // the request is lastVendorUpdate.
                string tempDataSet = wsUtils.EncryptStringToXml(string.Empty, wsUtils.EncryptionKey, encryptionEncoding);

                if (!UseProxy(webServiceUrl))
                {
                    // lastVendorUpdate is passed by ref, so the value the server hands back
                    // replaces the caller's timestamp for the next incremental download.
                    response = QlmWebServiceUtils.soapExtension.DownloadVendors(tempDataSet, ref lastVendorUpdate, out eDataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsp = GetWebProxy(webServiceUrl);
                    // The proxy request cannot use ref or out, so the timestamp and data set
                    // travel as request fields and are copied back from the response below.
                    QlmAspService.DownloadVendorsRequest downloadVendorsRequest = new QlmAspService.DownloadVendorsRequest(
                        QlmWebServiceUtils.soapExtension, tempDataSet, lastVendorUpdate, eDataSet);
                    QlmAspService.DownloadVendorsResponse downloadVendorsResponse =
                        wsp.DownloadVendorsAsync(downloadVendorsRequest).Result;
                    lastVendorUpdate = downloadVendorsResponse.lastVendorUpdate;
                    eDataSet = downloadVendorsResponse.eDataSet;
                    response = downloadVendorsResponse.result;
                }
            }
            catch (WebException ex)
            {
                // The error text replaces the reply and is tagged with the server SOAP fault code.
                response = ErrorWebMessage(SoapFaultCode.Server.ToString(), ex, webServiceUrl);
            }

            string vendorError = string.Empty;
            // The decryption error is discarded; callers see only dataSet and response.
            wsUtils.DecryptStringFromXml(eDataSet, wsUtils.EncryptionKey, encryptionEncoding, out dataSet, out vendorError);
        }

        /// <summary>
        /// Gets the product ID and version of the product with the specified vendor product ID.
        /// </summary>
        public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID, out int productID, out int major, out int minor)
        {
            string response = string.Empty;
            // The -1 values remain in the outputs when the call throws a WebException before any
            // of them is assigned.
            productID = -1;
            major = minor = -1;

            UseWebServices();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // The vendor product ID is encrypted for the direct call.
                string tempDataSet = wsUtils.EncryptStringToXml(vendorProductID, wsUtils.EncryptionKey, encryptionEncoding);

                if (!UseProxy(webServiceUrl))
                {
                    string error;
                    response = QlmWebServiceUtils.soapExtension.GetProductByVendorProductID(tempDataSet);
                    // The direct call returns one response string, which GetProductVersionParts
                    // splits into product ID, major and minor; its error output is not passed on.
                    QlmWebServiceUtils.GetProductVersionParts(response, out productID, out major, out minor, out error);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsp = GetWebProxy(webServiceUrl);
                    QlmAspService.GetProductByVendorProductIDRequest getProductByVendorProductIDRequest =
                        new QlmAspService.GetProductByVendorProductIDRequest(QlmWebServiceUtils.soapExtension, vendorProductID);
                    QlmAspService.GetProductByVendorProductIDResponse getProductByVendorProductIDResponse = wsp.GetProductByVendorProductIDAsync(getProductByVendorProductIDRequest).Result;
                    response = getProductByVendorProductIDResponse.result;
                    productID = getProductByVendorProductIDResponse.productID;
                    major = getProductByVendorProductIDResponse.major;
                    minor = getProductByVendorProductIDResponse.minor;
                }
            }
            catch (WebException)
            {
            }
        }

        /// <summary>
        /// Gets the information of the product with the specified name and version.
        /// </summary>
        /// <returns>The product information, or null if it could not be read.</returns>
        public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
        {
            UseWebServices();

            string response = string.Empty;

            SetWebServiceUrl(webServiceUrl);

            try
            {
                // Only the product name is encrypted; the product ID and version numbers are sent
                // as plain parameters.
                string tempDataSet = wsUtils.EncryptStringToXml(productName, wsUtils.EncryptionKey, encryptionEncoding);

                if (!UseProxy(webServiceUrl))
                {
                    response = QlmWebServiceUtils.soapExtension.GetProductInfo(tempDataSet, productID, major, minor);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsp = GetWebProxy(webServiceUrl);
                    QlmAspService.GetProductInfoResponse getProductInfoResponse =
                        wsp.GetProductInfoAsync(QlmWebServiceUtils.soapExtension, tempDataSet, productID, major, minor).Result;
                    response = getProductInfoResponse.result;
                }
            }
            catch (WebException)
            {
            }

            ILicenseInfo licenseInfo = factory.CreateLicenseInfo();
            string error = string.Empty;
            // productInfo is pre-filled with the requested name, ID and version, then
            // DeserializeFromXmlSafe fills it from the reply XML through ref; a failed read
            // returns null instead of a partly filled object.
            IQlmProductInfo productInfo = factory.CreateProductInfo(productName, productID, major, minor);
            if (!DeserializeFromXmlSafe(response, ref productInfo, out error))
            {
                return null;
            }

            return productInfo;
        }

        /// <summary>
        /// Downloads the user accounts.
        /// </summary>
        public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
        {
            response = string.Empty;

            UseWebServices();

            // The fixed string "1.0" is what gets encrypted as the payload for the direct call.
            string temp = "1.0";

            SetWebServiceUrl(webServiceUrl);

            string tempDataSet = wsUtils.EncryptStringToXml(temp, wsUtils.EncryptionKey, encryptionEncoding);

            try
            {
                if (!UseProxy(webServiceUrl))
                {
                    // dataSet is passed by ref and replaced by the server's data; unlike
                    // DownloadVendors, it is not decrypted here, so the caller receives it as the
                    // server sent it.
                    response = QlmWebServiceUtils.soapExtension.DownloadUserAccounts(tempDataSet, ref dataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsp = GetWebProxy(webServiceUrl);
                    // The proxy request carries the caller's dataSet, and the response's eDataSet
                    // replaces it below.
                    QlmAspService.DownloadUserAccountsRequest downloadUserAccountsRequest =
                        new QlmAspService.DownloadUserAccountsRequest(QlmWebServiceUtils.soapExtension, dataSet);
                    QlmAspService.DownloadUserAccountsResponse downloadUserAccountsResponse =
                        wsp.DownloadUserAccountsAsync(downloadUserAccountsRequest).Result;

                    dataSet = downloadUserAccountsResponse.eDataSet;
                    response = downloadUserAccountsResponse.result;
                }
            }
            catch (WebException ex)
            {
                response = ErrorWebMessage(SoapFaultCode.Server.ToString(), ex, webServiceUrl);
                // On a web error dataSet keeps whatever value it had when the call failed, and
                // only response reports the failure.
                return;
            }
        }

        /// <summary>
        /// Gets the vendor ID of the specified user.
        /// </summary>
        /// <returns>The vendor ID, or an empty string if it could not be read.</returns>
        public string GetVendorID(string webServiceUrl, string user, out string response)
        {
            response = string.Empty;
            // Returned unchanged when the reply cannot be decrypted.
            string vendorID = string.Empty;

            UseWebServices();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                if (!UseProxy(webServiceUrl))
                {
                    // The user name is sent as given, without encryption.
                    response = QlmWebServiceUtils.soapExtension.GetVendorID(user);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsp = GetWebProxy(webServiceUrl);
                    QlmAspService.GetVendorIDResponse getVendorIDResponse = wsp.GetVendorIDAsync(QlmWebServiceUtils.soapExtension, user).Result;

                    response = getVendorIDResponse.result;
                }
            }
            catch (WebException ex)
            {
                response = ErrorWebMessage(SoapFaultCode.Server.ToString(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = factory.CreateLicenseInfo();
            string error = string.Empty;
            // Whatever response holds, whether the server reply or the ErrorWebMessage text, goes
            // through decryptResponse; the vendor ID is read only when that returns true.
            if (decryptResponse(response, out licenseInfo, out error))
            {
                vendorID = licenseInfo.VendorID;
            }

            return vendorID;
        }

        /// <summary>
        /// Gets the activation key that was issued for the specified order.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="orderID">The order identifier.</param>
        /// <param name="response">The response of the web service.</param>
        /// <returns>The activation key, or an empty string if it could not be read.</returns>
        public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
        {
            response = string.Empty;
            string activationKey = string.Empty;

            UseWebServices();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // The order ID is encrypted before it is sent.
                string tempDataSet = wsUtils.EncryptStringToXml(orderID, wsUtils.EncryptionKey, encryptionEncoding);

                if (!UseProxy(webServiceUrl))
                {
                    response = QlmWebServiceUtils.soapExtension.GetActivationKeyFromOrderID(tempDataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsp = GetWebProxy(webServiceUrl);
                    QlmAspService.GetActivationKeyFromOrderIDResponse getActivationKeyResponse =
                        wsp.GetActivationKeyFromOrderIDAsync(QlmWebServiceUtils.soapExtension, tempDataSet).Result;
                    // This response type exposes the reply in a field named response rather than
                    // result.
                    response = getActivationKeyResponse.response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorWebMessage(SoapFaultCode.Server.ToString(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = factory.CreateLicenseInfo();
            string error = string.Empty;
            // The activation key is taken from the decoded license info only when decryptResponse
            // succeeds; otherwise the empty default is returned.
            bool ret = decryptResponse(response, out licenseInfo, out error);
            if (ret)
            {
                activationKey = licenseInfo.ActivationKey;
            }

            return activationKey;
        }

        /// <summary>
        /// Uploads the queries.
        /// </summary>
        /// <returns>True if the server accepted the queries.</returns>
        public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
        {
            response = string.Empty;

            UseWebServices();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // The whole queries XML is encrypted as a single payload.
                string tempDataSet = wsUtils.EncryptStringToXml(queriesXml, wsUtils.EncryptionKey, encryptionEncoding);

                if (!UseProxy(webServiceUrl))
                {
                    response = QlmWebServiceUtils.soapExtension.UploadQueries(tempDataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsp = GetWebProxy(webServiceUrl);
                    QlmAspService.UploadQueriesResponse uploadQueriesResponse =
                        wsp.UploadQueriesAsync(QlmWebServiceUtils.soapExtension, tempDataSet).Result;

                    response = uploadQueriesResponse.result;
                }
            }
            catch (WebException ex)
            {
                response = ErrorWebMessage(SoapFaultCode.Server.ToString(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = factory.CreateLicenseInfo();
            string tempError = string.Empty;
            // The result is exactly whether decryptResponse succeeds on the reply; the decoded
            // license info itself is discarded.
            return decryptResponse(response, out licenseInfo, out tempError);
        }

        /// <summary>
        /// Downloads the queries and returns them in the SOAP response.
        /// </summary>
        public void DownloadQueries(string webServiceUrl, ref System.DateTime lastQueriesUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            // Unlike DownloadVendors, dataSet is cleared on entry, so the caller's incoming value
            // is never handed back.
            dataSet = string.Empty;

            UseWebServices();
            SetWebServiceUrl(webServiceUrl);

            string eDataSet = string.Empty;

            try
            {
                // Encrypt input
                string tempDataSet = wsUtils.EncryptStringToXml(string.Empty, wsUtils.EncryptionKey, encryptionEncoding);

                if (!UseProxy(webServiceUrl))
                {
                    // Call the function directly
                    response = QlmWebServiceUtils.soapExtension.DownloadQueriesEx(tempDataSet, ref lastQueriesUpdate, out eDataSet);
                }
                else
                {
                    // Call function via web proxy
                    QlmLicenseLib.QlmWebService.QlmService wsp = GetWebProxy(webServiceUrl);

                    // The inner try isolates the DownloadQueriesEx proxy call so a failure there
                    // can fall back to the plain DownloadQueries operation.
                    try
                    {
                        QlmAspService.DownloadQueriesExRequest downloadQueriesExRequest =
                            new QlmAspService.DownloadQueriesExRequest(QlmWebServiceUtils.soapExtension, tempDataSet, lastQueriesUpdate, eDataSet);
                        QlmAspService.DownloadQueriesExResponse downloadQueriesExResponse =
                            wsp.DownloadQueriesExAsync(downloadQueriesExRequest).Result;
                        lastQueriesUpdate = downloadQueriesExResponse.lastQueriesUpdate;
                        eDataSet = downloadQueriesExResponse.eDataSet;
                        response = downloadQueriesExResponse.result;
                    }
                    catch (AggregateException aggregateException)
                    {
                        // The fallback runs only for an AggregateException with this exact
                        // HResult. The DownloadQueries request has no timestamp, so
                        // lastQueriesUpdate keeps its incoming value. Any other AggregateException
                        // is swallowed here, leaving eDataSet and response empty.
                        if (aggregateException.HResult == -2146233088)
                        {
                            QlmAspService.DownloadQueriesRequest downloadQueriesRequest =
                                new QlmAspService.DownloadQueriesRequest(QlmWebServiceUtils.soapExtension, tempDataSet, eDataSet);
                            QlmAspService.DownloadQueriesResponse downloadQueriesResponse =
                                wsp.DownloadQueriesAsync(downloadQueriesRequest).Result;

                            eDataSet = downloadQueriesResponse.eDataSet;
                            response = downloadQueriesResponse.result;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = ErrorWebMessage(SoapFaultCode.Server.ToString(), ex, webServiceUrl);
            }

            // Decrypt output
            string tempError = string.Empty;
            // The decryption error is discarded; if nothing came back, eDataSet is still empty
            // when it is decrypted into dataSet.
            wsUtils.DecryptStringFromXml(eDataSet, wsUtils.EncryptionKey, encryptionEncoding, out dataSet, out tempError);
        }
    }
}
