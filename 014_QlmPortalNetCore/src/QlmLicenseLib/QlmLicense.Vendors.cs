/*
 * Wraps the license server's vendor and admin calls (uploading and downloading queries, vendors
 * and user accounts, product lookups, vendor IDs and activation keys) behind one set of
 * synchronous methods. Most methods follow the same sequence: reset outputs, call
 * DisplayNagDialog, call ValidateLicenseOrThrow, encrypt the payload with a wsUtils key and
 * encryptionEncoding, then let UseNetCoreServer choose the transport. That transport is either a
 * same-named overload on this class given GetWebServiceUrl's result, or a SOAP client from
 * CreateServiceClient built from GUID and enableSoapExtension, whose async call is blocked on with
 * .Result. A WebException is usually turned into response text by ConstructErrorResponse. The
 * reply is then parsed by ParseResults or ParseProductResults, or decrypted into dataSet with the
 * admin key.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using QlmAspService;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    #region Public Declarations ...

    /// <summary>
    /// Returns only the bool from ParseResults; the LicenseInfo and error message it fills are
    /// discarded. After a WebException, the text from ConstructErrorResponse is what gets parsed.
    /// </summary>
    public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
    {
        // An out parameter must be assigned before any normal return, so it starts empty here.
        response = string.Empty;

        DisplayNagDialog();

        // Runs before any encryption or request, so an exception from it means nothing was sent to
        // the server.
        ValidateLicenseOrThrow(webServiceUrl);

        try
        {
            // Queries go out encrypted with the admin key, unlike the activation-key lookups,
            // which use the communication key.
            var encString = wsUtils.EncryptData(queriesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);

		    if (UseNetCoreServer(webServiceUrl))
            {
                response = this.UploadQueries(GetWebServiceUrl(webServiceUrl), encString);
            }
            else
            {
                var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                // Blocking on .Result wraps any task failure in an AggregateException.
                response = service.UploadQueriesAsync(QlmWebServiceUtils.soapExtension, encString).Result.result;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
        }

        ILicenseInfo licenseInfo = new LicenseInfo();
        string errorMsg = string.Empty;

        return ParseResults(response, ref licenseInfo, ref errorMsg);
    }

    /// <summary>
    /// lastQueriesUpdate is sent and then overwritten from the reply. dataSet is cleared and then
    /// refilled by decrypting the encrypted data set the server returns.
    /// </summary>
    public void DownloadQueries(string webServiceUrl, ref DateTime lastQueriesUpdate, ref string dataSet,
        out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        ValidateLicenseOrThrow(webServiceUrl);

        // Cleared before the request, so the caller never keeps stale data when the call fails and
        // eDataSet stays empty.
        dataSet = string.Empty;

        var eDataSet = string.Empty;

        try
        {
            // A fixed literal is encrypted as the request body; only the update timestamp and data
            // set change between calls.
            var encQueriesXml = wsUtils.EncryptData("<>", wsUtils.AdminEncryptionKey, encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                response = this.DownloadQueries(GetWebServiceUrl(webServiceUrl), encQueriesXml, ref lastQueriesUpdate, ref eDataSet);
            }
            else
            {
	            var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

	            try
	            {
		            // The Ex request carries lastQueriesUpdate so the reply can return a newer
		            // timestamp.
		            var request = new DownloadQueriesExRequest(QlmWebServiceUtils.soapExtension, encQueriesXml, lastQueriesUpdate, eDataSet);

                    var aRet = service.DownloadQueriesExAsync(request).Result;

                    eDataSet = aRet.eDataSet;
                    response = aRet.result;
                    lastQueriesUpdate = aRet.lastQueriesUpdate;
                }
                catch (AggregateException agEx)
                {
			        // Only this one HRESULT switches to the older DownloadQueries call. Any other
			        // AggregateException is passed on to the caller.
			        if (Marshal.GetHRForException(agEx) == ValueLookup.GetInt32(1144))
                    {
                        // QlmService.DownloadQueriesExAsync() uses an enhanced version of the QlmService.wsdl.  Older webservices do not support DownloadQueriesExAsync()
                        //   thus the exception. In this case we should attempt using the older protocol.
                        var request = new DownloadQueriesRequest(QlmWebServiceUtils.soapExtension, encQueriesXml, eDataSet);

                        // The legacy reply has no timestamp, so on this path lastQueriesUpdate
                        // keeps the caller's value.
                        var aRet = service.DownloadQueriesAsync(request).Result;

                        response = aRet.result;

                        eDataSet = aRet.eDataSet;
                    }
                    else
                    {
                        // The outer handler only catches WebException, so this rethrow leaves the
                        // method and dataSet stays empty.
                        throw;
                    }
                }
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
        }

        var decryptError = string.Empty;
        // The decrypt error is discarded; dataSet receives whatever DecryptData writes for
        // eDataSet.
        wsUtils.DecryptData(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref decryptError);
    }

    /// <summary>
    /// Same flow as DownloadQueries, but with no legacy fallback, and dataSet is not cleared first;
    /// it is only written by the final DecryptData call.
    /// </summary>
    public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate, ref string dataSet, out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        ValidateLicenseOrThrow(webServiceUrl);

        var eDataSet = string.Empty;

        try
        {
            var encVendorsXml = wsUtils.EncryptData("<>", wsUtils.AdminEncryptionKey, encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                response = this.DownloadVendors(GetWebServiceUrl(webServiceUrl), encVendorsXml, ref lastVendorUpdate, ref eDataSet);
            }
            else
            {
	            var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

	            var request = new DownloadVendorsRequest(QlmWebServiceUtils.soapExtension, encVendorsXml, lastVendorUpdate, eDataSet);

	            // A failed task surfaces as an AggregateException, which the WebException handler
	            // below does not catch.
	            var aRet = service.DownloadVendorsAsync(request).Result;

	            eDataSet = aRet.eDataSet;
	            response = aRet.result;
	            lastVendorUpdate = aRet.lastVendorUpdate;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
        }

        var decryptError = string.Empty;
        wsUtils.DecryptData(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref decryptError);
    }

    /// <summary>
    /// All three out values start at -1 so a caller can spot a lookup that produced nothing. aError
    /// is collected here but never returned.
    /// </summary>
    public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID, out int productID,
        out int major, out int minor)
    {
        var aError = string.Empty;

        productID = -1;
        major = -1;
        minor = -1;

        DisplayNagDialog();

        ValidateLicenseOrThrow(webServiceUrl);

        try
        {
            var encVendorProductID = wsUtils.EncryptData(vendorProductID, wsUtils.AdminEncryptionKey, encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                string response = this.GetProductByVendorProductID(GetWebServiceUrl(webServiceUrl), encVendorProductID);

			    // Splits the text reply into productID, major, minor and an error string,
			    // replacing the -1 defaults.
			    QlmLicenseWebServiceExtensions.ParseGetProductByVendorProductIDResponse(response, out productID, out major, out minor, out aError);
			}
            else
            {
	            var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

	            var request = new GetProductByVendorProductIDRequest(QlmWebServiceUtils.soapExtension, vendorProductID);

	            var aRet = service.GetProductByVendorProductIDAsync(request).Result;

	            // On the SOAP path the values come straight from the typed reply, so no text
	            // parsing is needed.
	            major = aRet.major;
	            minor = aRet.minor;
	            productID = aRet.productID;
	            aError = aRet.result;
            }
        }
        catch (WebException)
        {
        }
    }

    /// <summary>
    /// Returns a product object seeded with the arguments and completed by ParseProductResults, or
    /// null when that parse reports failure. The product name is encrypted with the communication
    /// key.
    /// </summary>
    public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
    {
        var aResultData = string.Empty;

        DisplayNagDialog();

        ValidateLicenseOrThrow(webServiceUrl);

        try
        {
            var encProductName = wsUtils.EncryptData(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                // The NetCore route goes through the static extension class, passing this instance
                // explicitly.
                aResultData = QlmLicenseWebServiceExtensions.GetProductInfo(this, GetWebServiceUrl(webServiceUrl), encProductName, productID, major, minor);
            }
            else
            {
                var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                aResultData = service.GetProductInfoAsync(QlmWebServiceUtils.soapExtension, encProductName, productID, major, minor).Result.result;
            }
        }
        catch (WebException)
        {
        }

        LicenseInfo licenseInfo = new();
        string aError = string.Empty;
        // Passed by ref so the parser can fill in, or replace, the object that was seeded from the
        // request values.
        IQlmProductInfo aProduct = new QlmProductInfo(productName, productID, major, minor);

        if (ParseProductResults(aResultData, ref aProduct, ref aError))
        {
            return aProduct;
        }

        return null;
    }

    /// <summary>
    /// Unlike the two download methods above, the reply is not decrypted here: dataSet receives the
    /// server's eDataSet as it arrives.
    /// </summary>
    public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        ValidateLicenseOrThrow(webServiceUrl);

        // Fixed XML body, encrypted with the admin key outside the try, so an exception from
        // EncryptData reaches the caller rather than becoming a response string.
        var stemp = "<Users max_users=\"0\"/>";

        var encStemp = wsUtils.EncryptData(stemp, wsUtils.AdminEncryptionKey, encryptionEncoding);

        try
        {
            if (UseNetCoreServer(webServiceUrl))
            {
                response = this.DownloadUserAccounts(GetWebServiceUrl(webServiceUrl), encStemp, ref dataSet);
            }
            else
            {
	            var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

	            var request = new DownloadUserAccountsRequest(QlmWebServiceUtils.soapExtension, dataSet);

	            var aRet = service.DownloadUserAccountsAsync(request).Result;

	            response = aRet.result;
	            dataSet = aRet.eDataSet;
            }
        }

        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
        }
    }

    /// <summary>
    /// The user value goes out without encryption. The method returns VendorID from the parsed
    /// reply, or an empty string when ParseResults reports failure.
    /// </summary>
    public string GetVendorID(string webServiceUrl, string user, out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        ValidateLicenseOrThrow(webServiceUrl);

        try
        {
            if (UseNetCoreServer(webServiceUrl))
            {
                response = this.GetVendorID(GetWebServiceUrl(webServiceUrl), user);
            }
            else
            {
	            var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

	            response = service.GetVendorIDAsync(QlmWebServiceUtils.soapExtension, user).Result.result;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
        }

        ILicenseInfo licenseInfo = new LicenseInfo();
        string errorMsg = string.Empty;

        if (ParseResults(response, ref licenseInfo, ref errorMsg))
        {
            return licenseInfo.VendorID;
        }

        return string.Empty;
    }

    /// <summary>
    /// Activation key from order ID
    /// </summary>
    /// <param name="webServiceUrl">QLM webservice URL</param>
    /// <param name="response">Webservice response info</param>
    /// <param name="orderID">Order ID</param>
    /// <returns>Activation key</returns>
    public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        ValidateLicenseOrThrow(webServiceUrl);

        try
        {
            // The order ID is encrypted with the communication key before either transport sends
            // it.
            var encOrderID = wsUtils.EncryptData(orderID, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                response = this.GetActivationKeyFromOrder(GetWebServiceUrl(webServiceUrl), encOrderID);
            }
            else
            {
                var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                // The SOAP reply exposes its text as response rather than result, unlike the other
                // calls in this class.
                response = service.GetActivationKeyFromOrderAsync(QlmWebServiceUtils.soapExtension, encOrderID).Result.response;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
        }

        ILicenseInfo licenseInfo = new LicenseInfo();
        string errorMsg = string.Empty;

        if (ParseResults(response, ref licenseInfo, ref errorMsg))
        {
            // ActivationKey is read only after ParseResults succeeds; any failure, including a
            // WebException, ends in an empty string.
            return licenseInfo.ActivationKey;
        }

        return string.Empty;
    }

        /// <summary>
        /// Same flow as GetActivationKeyFromOrderID, except the user data is the encrypted value
        /// looked up.
        /// </summary>
        public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        ValidateLicenseOrThrow(webServiceUrl);

        try
        {
            var encUserData = wsUtils.EncryptData(userData, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                response = this.GetActivationKeyFromUserData(GetWebServiceUrl(webServiceUrl), encUserData);
            }
            else
            {
                var service = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                response = service.GetActivationKeyFromUserDataAsync(QlmWebServiceUtils.soapExtension, encUserData).Result.response;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
        }

        ILicenseInfo licenseInfo = new LicenseInfo();
        string errorMsg = string.Empty;

        if (ParseResults(response, ref licenseInfo, ref errorMsg))
        {
            // An empty string is returned whenever parsing fails, so callers cannot tell a server
            // error from a missing key without reading response.
            return licenseInfo.ActivationKey;
        }

        return string.Empty;
    }

    #endregion
}
