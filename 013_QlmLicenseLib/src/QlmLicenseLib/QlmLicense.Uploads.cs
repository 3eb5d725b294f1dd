using System.Net;
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Xml.Serialization;
using QlmAspService;
using QlmLicenseLib.QlmWebService;
using QlmServerUtils;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using Microsoft.Win32;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Downloads e-Commerce providers from the server
		/// </summary>
		/// <param name="webServiceUrl">The URL for the license server web service</param>
		/// <param name="dataSet">A data set object to store the e-Commerce providers</param>
		/// <param name="response">Out. Contains the response</param>
		public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
		{
			QlmService ws;
			DownloadECommerceProvidersRequest options;
			DownloadECommerceProvidersResponse serverResponse;
			string eProviders = string.Empty;

			response = string.Empty;
			// This runs before anything reads wsUtils or the encryption settings used below.
			EnsureInitialized();
			// The URL is checked before any request is built, so a rejected URL leaves the method
			// before encryption or network work.
			CheckWebServiceUrl(webServiceUrl);

			try {

				// The request body is the encrypted string from entry 128388 of the string table,
				// not caller data; the same password and encoding are later used to decode the
				// reply.
				var encryptedOptions = PayloadEncryptor.SafeCryptLogRequest(wsUtils, StringTable.Get(128388), wsUtils.encryptionPassword, encryptionEncoding);

				bool useNativeRestApi = UseNativeRestApi(webServiceUrl);

				if (!useNativeRestApi) {
					// eProviders is still empty here. It goes out as the request's provider field
					// and is then replaced by the server's XML.
					options = new DownloadECommerceProvidersRequest(QlmWebServiceUtils.soapExtension, encryptedOptions, eProviders);
					ws = SetWebService(webServiceUrl);
					serverResponse = ws.DownloadECommerceProvidersAsync(options).Result;
					eProviders = serverResponse.eProvidersXml;
					response = serverResponse.result;
				}

				else {
					// The REST path fills eProviders through ref instead of a response object, so
					// both branches leave it in the same place.
					response = DownloadECommerceProvidersRest(GetEndpointUri(webServiceUrl), encryptedOptions, ref eProviders);
				}
			}

			catch (WebException wx) {
				// On a web error response holds the error text and eProviders stays empty, yet the
				// decoding step below still runs.
				response = GetResponseProcessWebError(wx, webServiceUrl);
			}

			string signature = string.Empty;
			// This runs whether or not the call succeeded. The decoded result reaches the caller
			// only through dataSet; the signature is extracted and then dropped.
			DataSetDecoder.DecompressExtractAndVerify(wsUtils, eProviders, wsUtils.encryptionPassword, encryptionEncoding, ref dataSet, ref signature);
		}



		/// <summary>
		/// Uploads the affiliates to the server
		/// </summary>
		/// <param name="webServiceUrl">The URL for the license server web service</param>
		/// <param name="affiliatesXml">XML describing the affiliates</param>
		/// <param name="lastAffiliateUpdate">The date and time when the last affiliate update occurred</param>
		/// <param name="output">A description of the outcome of the call</param>
		/// <returns>Your call succeeded or failed</returns>
		public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate, out string output)
		{
			QlmService ws;
			string response = string.Empty;

			output = string.Empty;
			EnsureInitialized();
			CheckWebServiceUrl(webServiceUrl);

			try {

				var encryptedOptions = PayloadEncryptor.SafeCryptLogRequest(wsUtils, affiliatesXml, wsUtils.encryptionPassword, encryptionEncoding);

				bool useNativeRestApi = UseNativeRestApi(webServiceUrl);

				if (!useNativeRestApi) {
					ws = SetWebService(webServiceUrl);
					// The SOAP and REST branches get the same encrypted payload and timestamp;
					// only the transport differs.
					response = ws.UploadAffiliatesAsync(QlmWebServiceUtils.soapExtension, encryptedOptions, lastAffiliateUpdate).Result.result;
				}

				else {
					response = UploadAffiliatesRest(GetEndpointUri(webServiceUrl), encryptedOptions, lastAffiliateUpdate);
				}
			}

			catch (WebException wx) {
				response = GetResponseProcessWebError(wx, webServiceUrl);
			}

			// This is a fresh license info object used only to satisfy ProcessResponse's ref
			// parameter; it is dropped, so only success and output reach the caller.
			var l = LicenseInfoFactory.CreateLicenseInfo();
			var success = ProcessResponse(response, ref l, out output);
			return success;
		}


		/// <summary>
		/// Uploads the computer properties to the server
		/// </summary>
		/// <param name="webServiceUrl">The URL for the license server web service</param>
		/// <param name="propertiesXml">XML describing the computer properties</param>
		/// <param name="message">Out. Outcome of the call</param>
		/// <returns>Your call succeeded or failed</returns>
		public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
		{
			string response = string.Empty;

			message = string.Empty;
			EnsureInitialized();
			CheckWebServiceUrl(webServiceUrl);

			try {

				// The XML is encrypted before the transport is picked, so both paths send
				// identical ciphertext.
				var encryptedOptions = PayloadEncryptor.SafeCryptLogRequest(wsUtils, propertiesXml, wsUtils.encryptionPassword, encryptionEncoding);

				bool useNativeRestApi = UseNativeRestApi(webServiceUrl);

				if (!useNativeRestApi) {
					var ws = SetWebService(webServiceUrl);

					try {
						response = ws.UploadComputerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedOptions).Result.result;
					}

					catch (AggregateException exception) {

						// Calling .Result on the SOAP task surfaces failures as an
						// AggregateException, so the HRESULT is read from that wrapper rather than
						// from a WebException.
						int errorCode = ExceptionCodeReader.SecurityExceptionHResult(exception);

						var x = errorCode == -2146233088;// HRESULT 0x80131500
						// A matching code becomes error nodes in the response text, so
						// ProcessResponse below reports the failure through the return value and
						// message instead of throwing.
						if (x) {
							response = AggregateExceptionFormatter.AddErrorNodes(string.Empty, exception);
						}

						else {
							// Any other AggregateException leaves the method; the WebException
							// handler below does not catch it.
							throw;
						}
					}

				}

				else {
					response = UploadComputerPropertiesRest(GetEndpointUri(webServiceUrl), encryptedOptions);
				}
			}

			catch (WebException wx) {
				response = GetResponseProcessWebError(wx, webServiceUrl);
			}

			var l = LicenseInfoFactory.CreateLicenseInfo();
			var success = ProcessResponse(response, ref l, out message);
			return success;
		}


		/// <summary>
		/// Uploads organizations to the server
		/// </summary>
		/// <param name="webServiceUrl">The URL for the license server web service</param>
		/// <param name="orgXml">XML describing the organizations</param>
		/// <param name="lastUpdate">The date and time when the last organization update occurred</param>
		/// <param name="output">A description of the outcome of the call</param>
		/// <returns>Your call succeeded or failed</returns>
		public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
		{
			QlmService ws;
			string response = string.Empty;

			output = string.Empty;
			EnsureInitialized();
			CheckWebServiceUrl(webServiceUrl);

			try {

				// lastUpdate is sent as is; only the organization XML goes through the encryptor.
				var encryptedOptions = PayloadEncryptor.SafeCryptLogRequest(wsUtils, orgXml, wsUtils.encryptionPassword, encryptionEncoding);

				bool useNativeRestApi = UseNativeRestApi(webServiceUrl);

				if (!useNativeRestApi) {
					ws = SetWebService(webServiceUrl);
					response = ws.UploadOrganizationsAsync(QlmWebServiceUtils.soapExtension, encryptedOptions, lastUpdate).Result.result;
				}

				else {
					response = UploadOrganizationsRest(GetEndpointUri(webServiceUrl), encryptedOptions, lastUpdate);
				}
			}

			catch (WebException wx) {
				response = GetResponseProcessWebError(wx, webServiceUrl);
			}

			var l = LicenseInfoFactory.CreateLicenseInfo();
			var success = ProcessResponse(response, ref l, out output);
			return success;
		}


		/// <summary>
		/// Uploads user accounts to the server
		/// </summary>
		/// <param name="webServiceUrl">The URL for the license server web service</param>
		/// <param name="userAccountsXml">XML describing the user accounts</param>
		/// <param name="response">Out. Contains the outcome of the call</param>
		/// <returns>Your call succeeded or failed</returns>
		public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
		{
			QlmService ws;

			string message = string.Empty;

			response = string.Empty;
			EnsureInitialized();
			CheckWebServiceUrl(webServiceUrl);

			try {

				// Every branch, including the web error handler, writes the raw server text into
				// response.
				var encryptedOptions = PayloadEncryptor.SafeCryptLogRequest(wsUtils, userAccountsXml, wsUtils.encryptionPassword, encryptionEncoding);

				bool useNativeRestApi = UseNativeRestApi(webServiceUrl);

				if (!useNativeRestApi) {
					ws = SetWebService(webServiceUrl);
					response = ws.UploadUserAccountsAsync(QlmWebServiceUtils.soapExtension, encryptedOptions).Result.result;
				}

				else {
					response = UploadUserAccountsRest(GetEndpointUri(webServiceUrl), encryptedOptions);
				}
			}

			catch (WebException wx) {
				response = GetResponseProcessWebError(wx, webServiceUrl);
			}

			var l = LicenseInfoFactory.CreateLicenseInfo();
			// The caller gets the raw response, not the message ProcessResponse produces; that
			// message is discarded.
			var success = ProcessResponse(response, ref l, out message);
			return success;
		}


		/// <summary>
		/// Unlocks an existing user account
		/// </summary>
		/// <param name="webServiceUrl">The URL for the license server web service</param>
		/// <param name="userAccount">The user account to unlock</param>
		/// <param name="message">Out. The outcome of the call</param>
		/// <returns>Your call succeeded or failed</returns>
		public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
		{
			QlmService ws;
			string response = string.Empty;

			message = string.Empty;
			EnsureInitialized();
			CheckWebServiceUrl(webServiceUrl);

			try {

				// Only the account name is encrypted; the REST and SOAP calls receive the same
				// ciphertext.
				var encryptedAccount = PayloadEncryptor.SafeCryptLogRequest(wsUtils, userAccount, wsUtils.encryptionPassword, encryptionEncoding);

				bool useNativeRestApi = UseNativeRestApi(webServiceUrl);

				if (!useNativeRestApi) {
					ws = SetWebService(webServiceUrl);
					response = ws.UnlockUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedAccount).Result.result;
				}

				else {
					response = UnlockUserAccountRest(GetEndpointUri(webServiceUrl), encryptedAccount);
				}
			}

			catch (WebException wx) {
				response = GetResponseProcessWebError(wx, webServiceUrl);
			}

			var l = LicenseInfoFactory.CreateLicenseInfo();
			var success = ProcessResponse(response, ref l, out message);
			return success;
		}


		/// <summary>
		/// Creates a new user account
		/// </summary>
		/// <param name="webServiceUrl">The URL for the license server web service</param>
		/// <param name="userAccountName">The user account name to create</param>
		/// <param name="ua">The new user account to apply</param>
		/// <param name="message">Out. The outcome of the call</param>
		/// <returns>Your call succeeded or failed</returns>
		public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmUserAccount ua, out string message)
		{
			QlmService ws;
			string response = string.Empty;

			message = string.Empty;
			EnsureInitialized();
			// This method validates the URL with ValidateAuthenticationUrl, not CheckWebServiceUrl
			// as the upload methods do.
			ValidateAuthenticationUrl(webServiceUrl);

			try {

				// Only userAccountName is encrypted. ua goes to the server without passing through
				// the encryptor.
				var encryptedAccount = PayloadEncryptor.SafeCryptLogRequest(wsUtils, userAccountName, wsUtils.encryptionPassword, encryptionEncoding);

				bool useNativeRestApi = UseNativeRestApi(webServiceUrl);

				if (!useNativeRestApi) {
					ws = SetWebService(webServiceUrl);
					// A server-side refusal arrives as response text, and ProcessResponse turns it
					// into a false return with a message.
					response = ws.CreateUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedAccount, ua).Result.result;
				}

				else {
					response = CreateUserAccountRest(GetEndpointUri(webServiceUrl), encryptedAccount, ua);
				}
			}

			catch (WebException wx) {
				response = GetResponseProcessWebError(wx, webServiceUrl);
			}

			var l = LicenseInfoFactory.CreateLicenseInfo();
			var success = ProcessResponse(response, ref l, out message);
			return success;
		}


		/// <summary>
		/// Updates an existing user account
		/// </summary>
		/// <param name="webServiceUrl">The URL for the license server web service</param>
		/// <param name="userAccountName">The user account name</param>
		/// <param name="ua">A class that contains the updated user account information</param>
		/// <param name="message">Out. The outcome of the call</param>
		/// <returns>Your call succeeded or failed</returns>
		public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmUserAccount ua, out string message)
		{
			QlmService ws;
			string response = string.Empty;

			message = string.Empty;
			EnsureInitialized();
			// As in CreateUserAccount, the URL goes through ValidateAuthenticationUrl before any
			// request is built.
			ValidateAuthenticationUrl(webServiceUrl);

			try {

				// Only the name is encrypted; the updated fields in ua are passed as they are.
				var encryptedAccount = PayloadEncryptor.SafeCryptLogRequest(wsUtils, userAccountName, wsUtils.encryptionPassword, encryptionEncoding);

				bool useNativeRestApi = UseNativeRestApi(webServiceUrl);

				if (!useNativeRestApi) {
					ws = SetWebService(webServiceUrl);
					response = ws.UpdateUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedAccount, ua).Result.result;
				}

				else {
					response = UpdateUserAccountRest(GetEndpointUri(webServiceUrl), encryptedAccount, ua);
				}
			}

			catch (WebException wx) {
				response = GetResponseProcessWebError(wx, webServiceUrl);
			}

			var l = LicenseInfoFactory.CreateLicenseInfo();
			// The result comes only from parsing the response text, so a web error caught above
			// also ends here as a parsed failure message.
			var success = ProcessResponse(response, ref l, out message);
			return success;
		}
	}
}
