/*
 * Client-side calls to a license server: ping, URL test, operation check, product and version
 * upload, and download of product, affiliate and user-group datasets. Each method picks a
 * transport with UseNetCoreServer. It either calls an overload that takes the URL resolved by
 * GetWebServiceUrl, or builds a SOAP QlmService client from GUID and enableSoapExtension and
 * blocks on the task's Result. Request payloads are encrypted through wsUtils before sending.
 * Replies are either parsed by ParseResults into a LicenseInfo to give a boolean, or, for dataset
 * calls, decrypted with the admin key into the caller's ref dataSet.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Microsoft.Win32;
using QlmDataAccess;
using QlmLicenseLib.QlmWebService;
using QlmUtils;
using QlmAuthentication;
using QlmResources;
using QlmAspService;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
        /// <summary>
        /// Pings the QLM License Server.
        /// </summary>
        /// <param name="webServiceUrl">The url to the QLM License Server's web services.</param>
        /// <param name="response">QLM License Server response.</param>
        /// <param name="serverDate">The server date.</param>
        /// <returns>Whether the ping was successful or not.</returns>
        public bool Ping(string webServiceUrl, out string response, out System.DateTime serverDate)
        {
            // Receives the text produced by ParseResults, which replaces the raw server reply in
            // response before returning.
            string message = string.Empty;

            // Set before any early exit, so callers read MinValue whenever no server date could be
            // parsed.
            serverDate = DateTime.MinValue;

            response = string.Empty;

            DisplayNagDialog();

            /* check fast ping setting */
            if (this.EnableFastPing && IsNetworkAvailable(out response) == false)
            {
                // With fast ping enabled and no network, the server is never contacted; response
                // keeps whatever IsNetworkAvailable wrote into it.
                return false;
            }

            try
            {
                // Both branches leave the raw server reply in response so that the same parsing
                // step below handles either transport.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.Ping(this.GetWebServiceUrl(webServiceUrl));
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    response = service.PingAsync(QlmWebServiceUtils.soapExtension).Result.results;
                }
            }
            catch (System.Net.WebException e)
            {
                // Unlike the general catch below, this does not return: the constructed error text
                // still goes through ParseResults, so the outcome and final response come from
                // parsing it.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl, true);
            }
            catch (Exception e)
            {
                // Any other failure returns at once with the exception message, skipping parsing,
                // so serverDate stays MinValue.
                response = e.Message;
                return false;
            }

            ILicenseInfo license = new LicenseInfo();

            // Both branches copy the parsed ServerDate and message the same way; only the boolean
            // returned differs.
            if (QlmLicense.ParseResults(response, ref license, ref message))
            {
                serverDate = license.ServerDate;
                response = message;

                return true;
            }
            else
            {
                serverDate = license.ServerDate;
                response = message;

                return false;
            }
        }

        /// <summary>
        /// Success means only that the server returned a non-empty string; the reply is not parsed,
        /// and neither the nag dialog nor license validation runs here.
        /// </summary>
        public bool TestUrl(string webServiceUrl, out string response)
		{
            response = String.Empty;

			try
			{
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.TestUrl(this.GetWebServiceUrl(webServiceUrl));

                    return string.IsNullOrEmpty(response) == false;
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    response = service.TestUrlAsync().Result;

                    return string.IsNullOrEmpty(response) == false;
                }
            }
			catch (System.Net.WebException e)
			{
                // The error text is kept in response and execution falls through to the final
                // return false.
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
			catch (Exception e)
			{
                response = e.Message;
                return false;
            }

			return false;
        }

		/// <summary>
		/// Unlike the admin calls, the operation name is encrypted with the communication key, and
		/// true is returned only when ParseResults accepts the reply; its error message is
		/// discarded.
		/// </summary>
		public bool IsOperationEnabled(string webServiceUrl, string operation)
		{
            string errorMessage = string.Empty;

            string xmlResponse = string.Empty;

			DisplayNagDialog();

            // Runs before encryption and before any network call, so a failure here never reaches
            // the server.
            ValidateLicenseOrThrow(webServiceUrl);

            /* encrypt the operation with our communication key */
            string requestXml = null;
            try
            {
                requestXml = wsUtils.EncryptData(operation, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);

                if (this.UseNetCoreServer(webServiceUrl))
                {
                    xmlResponse = QlmLicenseWebServiceExtensions.IsOperationEnabled(this, this.GetWebServiceUrl(webServiceUrl), requestXml);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    xmlResponse = service.IsOperationEnabledAsync(QlmWebServiceUtils.soapExtension, requestXml).Result.response;
                }
            }
            catch (System.Net.WebException e)
            {
                // A failed contact becomes error text that ParseResults then judges, instead of an
                // exception reaching the caller.
                xmlResponse = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo license = new LicenseInfo();

            if (QlmLicense.ParseResults(xmlResponse, ref license, ref errorMessage))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends the products dataset schema constant, encrypted with the admin key, and receives
        /// an encrypted dataset plus a last-update date, which is decrypted into dataSet.
        /// </summary>
        public void DownloadProducts(string webServiceUrl, ref System.DateTime serverDate, ref string dataSet, out string response)
        {
            response = string.Empty;

			DisplayNagDialog();

            ValidateLicenseOrThrow(webServiceUrl);

			string eDataSet = string.Empty;

			// Overwrites the caller's incoming value, so both transports always send MinValue as
			// the last-update date.
			serverDate = DateTime.MinValue;

			/* Encrypt request string with admin encryption key */
			string requestXml = null;

            try
            {
                requestXml = wsUtils.EncryptData(ReflectionConstants.DATASET_PRODUCTS_SCHEMA, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (this.UseNetCoreServer(webServiceUrl))
                {
                    response = this.DownloadProducts(
                        this.GetWebServiceUrl(webServiceUrl), requestXml, ref serverDate, ref eDataSet);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    DownloadProductsRequest downLoadProductsRequest = new DownloadProductsRequest(
                        QlmWebServiceUtils.soapExtension,
                         requestXml,
                         serverDate,
                         eDataSet);

                    DownloadProductsResponse webServiceResponse = service.DownloadProductsAsync(downLoadProductsRequest).Result;

                    /* parse the response xml */
                    response = webServiceResponse.result;
                    // The date and the encrypted dataset come back in the SOAP response object and
                    // are copied out here.
                    serverDate = webServiceResponse.lastProductUpdate;
                    eDataSet = webServiceResponse.eDataSet;
                }
            }
            catch (System.Net.WebException e)
            {
                // After a contact failure eDataSet is still empty, yet the decryption step below
                // still runs.
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

			try
			{
				/* decrypt and validate xml */
				string tempResponse = string.Empty;

                // Decrypts into the caller's dataSet; the error text written to tempResponse is
                // not used.
                wsUtils.DecryptData(eDataSet, wsUtils.AdminEncryptionKey, this.encryptionEncoding, ref dataSet, ref tempResponse);

				// If decryption left dataSet null or empty, the caller receives eDataSet exactly
				// as the server returned it.
				if (string.IsNullOrEmpty(dataSet))
				{
					dataSet = eDataSet;
				}
			}
			catch (System.Net.WebException e)
			{
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
				return;
			}
		}

		/// <summary>
		/// Convenience overload that always asks the server to overwrite existing products.
		/// </summary>
		public bool UploadProducts(string webServiceUrl, string productsXml, System.DateTime updatedUtcDate, out string response)
		{
            return this.UploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
        }

		/// <summary>
		/// Only the assembly version is encrypted as the request payload; productsXml is passed on
		/// as given.
		/// </summary>
		public bool UploadProducts(string webServiceUrl, string productsXml, System.DateTime updatedUtcDate, bool overwrite, out string response)
		{
            string errorMessage = string.Empty;

            response = string.Empty;

			DisplayNagDialog();

            ValidateLicenseOrThrow(webServiceUrl);

			string requestXml = null;

			try
			{
                /* send the version of the assembly that we are using to make the call to the web services */
                string assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                requestXml = wsUtils.EncryptData(assemblyVersion, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (this.UseNetCoreServer(webServiceUrl))
				{
					response = this.UploadProductsEx2(this.GetWebServiceUrl(webServiceUrl), requestXml, productsXml, updatedUtcDate, overwrite);
				}
				else
				{
					QlmService service = CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

					try
					{
						// Tries the newer upload call first because it is the one that carries the
						// overwrite flag.
						response = service.UploadProductsEx2Async(QlmWebServiceUtils.soapExtension, requestXml, productsXml, updatedUtcDate, overwrite).Result.result;
					}
					catch (AggregateException e)
					{
						// A failure surfaced through Result arrives as AggregateException; only
						// when its HRESULT equals the value returned by ValueLookup.GetInt32(1144)
						// is the upload retried, and any other such exception leaves response
						// empty for parsing.
						if (Marshal.GetHRForException(e) == ValueLookup.GetInt32(1144))
						{
                            // The fallback call takes no overwrite argument, so that flag is not
                            // sent on this path.
                            response = service.UploadProductsExAsync(QlmWebServiceUtils.soapExtension, requestXml, productsXml, updatedUtcDate).Result.result;
                        }
					}
					
				}
			}
			catch (System.Net.WebException e)
			{
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo license = new LicenseInfo();

            // The outcome rests entirely on ParseResults; its error message is not handed back to
            // the caller.
            if (QlmLicense.ParseResults(response, ref license, ref errorMessage))
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Encrypts the version XML with the admin key, while productID and the major and minor
		/// numbers are sent unencrypted; errorMessage is filled by ParseResults.
		/// </summary>
		public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID, int majorVersion, int minorVersion, out string errorMessage)
		{
            string xmlResponse = string.Empty;

			errorMessage = string.Empty;

			DisplayNagDialog();

            ValidateLicenseOrThrow(webServiceUrl);

            /* encrypt the version information with the admin encryption key */
            string requestXml = null;
            try
            {
                requestXml = wsUtils.EncryptData(xmlVersionInformation, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (this.UseNetCoreServer(webServiceUrl))
                {
                    xmlResponse = this.UpdateProductLatestVersionInformation(this.GetWebServiceUrl(webServiceUrl), requestXml, productID, majorVersion, minorVersion);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    xmlResponse = service.UpdateProductLatestVersionInformationAsync(QlmWebServiceUtils.soapExtension, requestXml, productID, majorVersion, minorVersion).Result.result;
                }
            }
            catch (System.Net.WebException e)
            {
                xmlResponse = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo license = new LicenseInfo();

            if (QlmLicense.ParseResults(xmlResponse, ref license, ref errorMessage))
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Unlike DownloadProducts, the caller's lastAffiliateUpdate is sent as given and replaced
		/// by the server's value on the SOAP path.
		/// </summary>
		public void DownloadAffiliates(string webServiceUrl, ref System.DateTime lastAffiliateUpdate, ref string dataSet, out string response)
		{
            response = string.Empty;

			DisplayNagDialog();

            ValidateLicenseOrThrow(webServiceUrl);

			string eDataSet = string.Empty;

			/* encrypt request string with admin encryption key */
			string requestXml = null;

            try
            {
                requestXml = wsUtils.EncryptData(ReflectionConstants.DATASET_AFFILIATE_SCHEMA, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (this.UseNetCoreServer(webServiceUrl))
                {
                    response = this.DownloadAffiliates(this.GetWebServiceUrl(webServiceUrl), requestXml, ref lastAffiliateUpdate, ref eDataSet);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    DownloadAffiliatesRequest request = new DownloadAffiliatesRequest(
                        QlmWebServiceUtils.soapExtension,
                         requestXml,
                         lastAffiliateUpdate,
                         eDataSet);

                    DownloadAffiliatesResponse webServiceResponse = service.DownloadAffiliatesAsync(request).Result;

                    /* parse the response xml */
                    response = webServiceResponse.result;
                    eDataSet = webServiceResponse.eDataSet;
                    lastAffiliateUpdate = webServiceResponse.lastAffiliateUpdate;
                }
            }
            catch (System.Net.WebException e)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

			string outErrorMessage = string.Empty;

			// There is no fallback to the encrypted text here, and the decryption error is
			// discarded, so response holds only the server or contact-failure text.
			wsUtils.DecryptData(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref outErrorMessage);
		}

		/// <summary>
		/// The user group name is the encrypted request payload, and the matching dataset comes
		/// back encrypted with the admin key.
		/// </summary>
		public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
		{
            response = string.Empty;

			DisplayNagDialog();

            ValidateLicenseOrThrow(webServiceUrl);

			string eDataSet = string.Empty;

			/* encrypt request string */
			string requestXml = null;

            try
            {
                requestXml = wsUtils.EncryptData(userGroup, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetUserGroup(this.GetWebServiceUrl(webServiceUrl), requestXml, ref eDataSet);
                }
                else
                {
                    QlmService service = CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    GetUserGroupRequest request = new GetUserGroupRequest(QlmWebServiceUtils.soapExtension,
                         requestXml,
                         eDataSet);

                    GetUserGroupResponse webServiceResponse = service.GetUserGroupAsync(request).Result;

                    response = webServiceResponse.result;
                    eDataSet = webServiceResponse.eDataSet;
                }
            }
            catch (System.Net.WebException e)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            string outErrorMessage = string.Empty;
			// Same decryption as in DownloadAffiliates: dataSet is filled from eDataSet and the
			// error text goes unused.
			wsUtils.DecryptData(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref outErrorMessage);   
		}
	}
}
