/*
 * Wraps license-server calls that read and write per-key user data, per-computer activation-log
 * data and product properties, and that look up the latest product versions. Every method follows
 * the same path: GetComputerId and ValidateLicensingServiceUrl run first, the request is encrypted
 * where needed, and then one of two transports is picked by IsWebServiceFileUrl. One transport
 * goes through a wsUtils helper bound to the SOAP endpoint; the other builds a QlmService client
 * and blocks on its async call with .Result. A WebException becomes a response string through
 * HandleWebException. Setters and version lookups then pass that string to HandleServiceResponse,
 * while data getters read the first row of a returned DataSet.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Data;
using QlmLicenseLib;
using QlmAspService;
using System.Security.Cryptography.X509Certificates;

namespace QlmLicenseLib {
	public partial class QlmLicense : IQlmLicense, IDisposable {

		#region Licensing Interface

		/// <summary>
		/// Returns the user data associated with this license key.
		/// </summary>
		public string GetUserData(string webServiceUrl, string activationKey, out string response) {

			// Stays empty unless the returned DataSet has a row whose user-data column can be
			// read, so callers must check response to tell "no data" from a failure.
			string userData = string.Empty;
			response = string.Empty;

			// Both calls run before any request is built; an exception from either leaves this
			// method, since only WebException is caught below.
			GetComputerId();
			ValidateLicensingServiceUrl(webServiceUrl); ;

			activationKey = QlmLicenseInfo.FormatKey(activationKey);

			string dataSetXml = string.Empty;

			try {

				// The formatted key is wrapped by CreateGetUserDataRequest before encryption, so
				// the server receives a built request rather than the bare key.
				string encryptedRequest = wsUtils.EncryptRequest(QlmLicenseInfo.CreateGetUserDataRequest(activationKey), GetEncryptionKey(), encryptionEncoding);

				if (IsWebServiceFileUrl(webServiceUrl)) {
					response = wsUtils.GetUserData(wsUtils.GetSoapQlmServiceEndpoint(webServiceUrl), encryptedRequest, ref dataSetXml);

				} else {
					QlmWebService.QlmService ws = wsUtils.GetSoapRestQlmServiceEndpoint(webServiceUrl, GetWebProxy(), enableSoapExtension);
					// dataSetXml is still empty here; it is passed only to fill the request and is
					// replaced by the response's dataSet below.
					QlmAspService.GetUserDataRequest request = QlmWebServiceUtils.CreateGetUserDataRequest(QlmWebServiceUtils.soapExtension, encryptedRequest, dataSetXml);
					// .Result blocks the calling thread until the service answers.
					QlmAspService.GetUserDataResponse aspResponse = ws.GetUserDataAsync(request).Result;
					response = aspResponse.result;
					dataSetXml = aspResponse.dataSet;
				}

			} catch (WebException ex) {
				// Only WebException is handled; any other exception, including one wrapped by
				// .Result, leaves the method.
				response = HandleWebException(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
			}


			// After a failed call dataSetXml is still empty, so the outcome depends on how
			// DeserializeObject handles empty input.
			DataSet dataSet = QlmWebServiceUtils.DeserializeObject(dataSetXml);
			// Only the first row of the first table is read; any further rows are ignored.
			if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0) {
				DataRow row = dataSet.Tables[0].Rows[0];
				if (row != null) {

					try {
						// A missing column or failed conversion is swallowed by the empty catch,
						// leaving userData as an empty string.
						userData = Convert.ToString(row[QlmLicenseInfo.COLUMN_USER_DATA]);

					} catch {
					}

				}

			}


			return userData;
		}


		/// <summary>
		/// Sets the user data associated with this license key.
		/// </summary>
		public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage) {

			bool success = false;

			errorMessage = string.Empty;

			GetComputerId();
			ValidateLicensingServiceUrl(webServiceUrl); ;

			string response = string.Empty;

			try {

				// The key is encrypted exactly as passed in; unlike GetUserData it is not run
				// through FormatKey or wrapped in a request builder, and userData is sent as plain
				// text.
				string encryptedRequest = wsUtils.EncryptRequest(activationKey, GetEncryptionKey(), encryptionEncoding);

				if (IsWebServiceFileUrl(webServiceUrl)) {
					response = wsUtils.SetUserData(wsUtils.GetSoapQlmServiceEndpoint(webServiceUrl), encryptedRequest, userData);

				} else {
					QlmWebService.QlmService ws = wsUtils.GetSoapRestQlmServiceEndpoint(webServiceUrl, GetWebProxy(), enableSoapExtension);
					QlmAspService.SetUserDataResponse aspResponse = ws.SetUserDataAsync(QlmWebServiceUtils.soapExtension, encryptedRequest, userData).Result;
					response = aspResponse.response;
				}

			} catch (WebException ex) {
				response = HandleWebException(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
			}

			// A new instance is created only so HandleServiceResponse can parse into it; it is
			// discarded afterwards.
			ILicenseInfo licenseInfo = LicenseInfoBaseFactory.GetInstance();
			string warningMessage = string.Empty;
			// Success depends only on HandleServiceResponse, which also fills errorMessage; a
			// WebException response string goes through the same check.
			if (HandleServiceResponse(response, ref licenseInfo, ref errorMessage)) {
				success = true;
			}

			return success;
		}

		/// <summary>
		/// Sets the user data in the activation log entry of a specific computer.
		/// </summary>
		public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage) {

			bool success = false;

			errorMessage = string.Empty;

			GetComputerId();
			ValidateLicensingServiceUrl(webServiceUrl); ;

			string response = string.Empty;

			try {

				// Only the key is encrypted; computerID and userData are sent as plain text beside
				// it, and the key is not formatted first.
				string encryptedRequest = wsUtils.EncryptRequest(activationKey, GetEncryptionKey(), encryptionEncoding);

				if (IsWebServiceFileUrl(webServiceUrl)) {
					response = wsUtils.SetUserDataInActivationLog(wsUtils.GetSoapQlmServiceEndpoint(webServiceUrl), encryptedRequest, computerID, userData);

				} else {
					QlmWebService.QlmService ws = wsUtils.GetSoapRestQlmServiceEndpoint(webServiceUrl, GetWebProxy(), enableSoapExtension);
					QlmAspService.SetUserDataInActivationLogResponse aspResponse = ws.SetUserDataInActivationLogAsync(QlmWebServiceUtils.soapExtension, encryptedRequest, computerID, userData).Result;
					response = aspResponse.response;
				}

			} catch (WebException ex) {
				response = HandleWebException(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
			}

			ILicenseInfo licenseInfo = LicenseInfoBaseFactory.GetInstance();
			string warningMessage = string.Empty;
			if (HandleServiceResponse(response, ref licenseInfo, ref errorMessage)) {
				success = true;
			}

			return success;
		}

		/// <summary>
		/// Returns the user data stored in the activation log entry of a specific computer.
		/// </summary>
		public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response) {

			string userData = string.Empty;

			response = string.Empty;

			GetComputerId();
			ValidateLicensingServiceUrl(webServiceUrl); ;

			string dataSetXml = string.Empty;

			// Unlike the two setters, this getter formats the key before building the request.
			activationKey = QlmLicenseInfo.FormatKey(activationKey);

			try {

				// Key and computer ID are combined into one request, so both are encrypted
				// together.
				string encryptedRequest = wsUtils.EncryptRequest(QlmLicenseInfo.CreateGetUserDataFromActivationLogRequest(activationKey, computerID), GetEncryptionKey(), encryptionEncoding);

				if (IsWebServiceFileUrl(webServiceUrl)) {
					response = wsUtils.GetUserDataFromActivationLog(wsUtils.GetSoapQlmServiceEndpoint(webServiceUrl), encryptedRequest, ref dataSetXml);

				} else {
					QlmWebService.QlmService ws = wsUtils.GetSoapRestQlmServiceEndpoint(webServiceUrl, GetWebProxy(), enableSoapExtension);
					// No soapExtension argument is passed here, unlike the GetUserData request
					// builder.
					QlmAspService.GetUserDataFromActivationLogRequest request = QlmWebServiceUtils.CreateGetUserDataFromActivationLogRequest(encryptedRequest, dataSetXml);
					QlmAspService.GetUserDataFromActivationLogResponse aspResponse = ws.GetUserDataFromActivationLogAsync(request).Result;
					response = aspResponse.result;
					dataSetXml = aspResponse.dataSet;
				}
			} catch (WebException ex) {
				response = HandleWebException(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
			}


			// Same row-reading rules as GetUserData: first row of the first table, with a read
			// failure giving an empty string.
			DataSet dataSet = QlmWebServiceUtils.DeserializeObject(dataSetXml);
			if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0) {
				DataRow row = dataSet.Tables[0].Rows[0];
				if (row != null) {

					try {
						userData = Convert.ToString(row[QlmLicenseInfo.COLUMN_USER_DATA]);

					} catch {
					}

				}

			}


			return userData;
		}


		/// <summary>
		/// Returns the product properties associated with a specific activation key.
		/// </summary>
		public string GetProductProperties(string webServiceUrl, string activationKey, out string response) {

			// Receives the raw product-properties string from either transport; it is returned
			// without going through HandleServiceResponse, so callers judge success from response.
			string result = string.Empty;

			response = string.Empty;

			GetComputerId();
			ValidateLicensingServiceUrl(webServiceUrl); ;

			activationKey = QlmLicenseInfo.FormatKey(activationKey);

			result = string.Empty;

			try {

				// The formatted key alone is encrypted, with no request wrapper.
				string encryptedRequest = wsUtils.EncryptRequest(activationKey, GetEncryptionKey(), encryptionEncoding);

				if (IsWebServiceFileUrl(webServiceUrl)) {
					response = wsUtils.GetProductProperties(wsUtils.GetSoapQlmServiceEndpoint(webServiceUrl), encryptedRequest, ref result);

				} else {
					QlmWebService.QlmService ws = wsUtils.GetSoapRestQlmServiceEndpoint(webServiceUrl, GetWebProxy(), enableSoapExtension);
					QlmAspService.GetProductPropertiesRequest request = QlmWebServiceUtils.CreateGetProductPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedRequest);
					QlmAspService.GetProductPropertiesResponse aspResponse = ws.GetProductPropertiesAsync(request).Result;
					response = aspResponse.response;
					result = aspResponse.productProperties;
				}

			} catch (WebException ex) {
				response = HandleWebException(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
			}

			return result;
		}

		/// <summary>
		/// Sets the product properties associated with a specific activation key.
		/// </summary>
		public bool SetProductProperties(string webServiceUrl, string activationKey, string customProperties, out string errorMessage) {

			bool success = false;

			errorMessage = string.Empty;

			GetComputerId();
			ValidateLicensingServiceUrl(webServiceUrl); ;

			string response = string.Empty;

			try {

				// Unlike the other methods, the encryption key comes from
				// QlmSecurity.GetRSAPublicKey, which receives the certificate thumbprint, a
				// default public key and the EncryptionKeyProvider2 key, instead of
				// GetEncryptionKey().
				string encryptionKey = QlmSecurity.GetRSAPublicKey(this, webServiceUrl, QlmStringResources.QLM_RSA_CERTIFICATE_THUMBPRINT, QlmStringResources.DEFAULTPUBLICKEY, EncryptionKeyProvider2.GetEncryptionKey(wsUtils));
				// The key is encrypted as passed, without FormatKey; customProperties travels as
				// plain text.
				string encryptedRequest = wsUtils.EncryptRequest(activationKey, encryptionKey, encryptionEncoding);

				if (IsWebServiceFileUrl(webServiceUrl)) {
					response = wsUtils.SetProductProperties(wsUtils.GetSoapQlmServiceEndpoint(webServiceUrl), encryptedRequest, customProperties);

				} else {
					QlmWebService.QlmService ws = wsUtils.GetSoapRestQlmServiceEndpoint(webServiceUrl, GetWebProxy(), enableSoapExtension);
					QlmAspService.SetProductPropertiesResponse aspResponse = ws.SetProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedRequest, customProperties).Result;
					response = aspResponse.response;
				}

			} catch (WebException ex) {
				response = HandleWebException(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
			}

			// Parsing target for HandleServiceResponse only; its contents are not used after the
			// call.
			ILicenseInfo licenseInfo = LicenseInfoBaseFactory.GetInstance();
			string warningMessage = string.Empty;
			if (HandleServiceResponse(response, ref licenseInfo, ref errorMessage)) {
				success = true;
			}

			return success;
		}



		/// <summary>
		/// Upgrade the properties on this activation key or all keys matching a wildcard key to the latest settings
		/// set on the Quick License Manager server. 
		/// </summary>
		public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage) {

			bool success = false;

			errorMessage = string.Empty;

			GetComputerId();
			ValidateLicensingServiceUrl(webServiceUrl); ;

			string response = string.Empty;

			try {

				// The filter is the only value sent; it is encrypted with the
				// EncryptionKeyProvider2 key rather than GetEncryptionKey(), and the server
				// decides how a wildcard filter matches keys.
				string encryptedRequest = wsUtils.EncryptRequest(filter, EncryptionKeyProvider2.GetEncryptionKey(wsUtils), encryptionEncoding);

				if (IsWebServiceFileUrl(webServiceUrl)) {
					response = wsUtils.UpgradeProductProperties(wsUtils.GetSoapQlmServiceEndpoint(webServiceUrl), encryptedRequest);

				} else {
					QlmWebService.QlmService ws = wsUtils.GetSoapRestQlmServiceEndpoint(webServiceUrl, GetWebProxy(), enableSoapExtension);
					QlmAspService.UpgradeProductPropertiesResponse aspResponse = ws.UpgradeProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedRequest).Result;
					response = aspResponse.response;
				}

			} catch (WebException ex) {
				response = HandleWebException(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
			}

			// True only when HandleServiceResponse accepts the reply; errorMessage carries its
			// explanation otherwise.
			ILicenseInfo licenseInfo = LicenseInfoBaseFactory.GetInstance();
			string warningMessage = string.Empty;
			if (HandleServiceResponse(response, ref licenseInfo, ref errorMessage)) {
				success = true;
			}

			return success;
		}


		/// <summary>
		/// Returns the latest version of a specific product build
		/// </summary>
		public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion  , out string downloadUrl , out string notes , out string response) {
			string latestVersion = string.Empty;

			downloadUrl = string.Empty;
			notes = string.Empty;
			response = string.Empty;

			// This outer catch turns any exception, including failures from the two setup calls,
			// into response text, so the method returns an empty version instead of throwing.
			try {

				GetComputerId();
				ValidateLicensingServiceUrl(webServiceUrl); ;

				// -1 means "use this instance's value": for example (-1, 2, -1) sends ProductID, 2
				// and MinorVersion.
				if (productID == -1) {
					productID = ProductID;
				}

				if (majorVersion == -1) {
					majorVersion = MajorVersion;
				}

				if (minorVersion == -1) {
					minorVersion = MinorVersion;
				}


				try {
					if (IsWebServiceFileUrl(webServiceUrl)) {
						// This transport fills latestVersion, downloadUrl and notes through ref;
						// they stay as returned if HandleServiceResponse rejects the reply below.
						response = wsUtils.GetLatestVersion(wsUtils.GetSoapQlmServiceEndpoint(webServiceUrl), productID, majorVersion, minorVersion, ref latestVersion , ref downloadUrl , ref notes);

					} else {
						QlmWebService.QlmService ws = wsUtils.GetSoapRestQlmServiceEndpoint(webServiceUrl, GetWebProxy(), enableSoapExtension);
						QlmAspService.GetLatestVersionResponse aspResponse = ws.GetLatestVersionAsync(QlmWebServiceUtils.soapExtension , productID  , majorVersion , minorVersion).Result;
						// This transport copies only the result string; the version fields reach
						// the caller only through HandleServiceResponse below.
						response = aspResponse.result;
					}
				} catch (WebException ex) {
					response = HandleWebException(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
				}


				ILicenseInfo licenseInfo = LicenseInfoBaseFactory.GetInstance();
				string errorMessage = string.Empty;
				// On success the parsed values replace whatever either transport set, so both
				// paths return the same fields from the response text.
				if (HandleServiceResponse(response, ref licenseInfo, ref errorMessage)) {
					latestVersion = licenseInfo.LatestVersion;
					downloadUrl = licenseInfo.DownloadUrl;
					notes = licenseInfo.Notes;
				}

			} catch (Exception ex) {
				// The whole exception text, stack trace included, is returned in response.
				response = ex.ToString();
			}

			return latestVersion;
		}

		/// <summary>
		/// Works like GetLatestVersion but also sends the activation and computer keys, which are
		/// passed as given: neither encrypted nor formatted.
		/// </summary>
		public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response) {
			string latestVersion = string.Empty;

			downloadUrl = string.Empty;
			notes = string.Empty;
			response = string.Empty;

			try {

				GetComputerId();
				ValidateLicensingServiceUrl(webServiceUrl); ;

				// The same -1 defaults as GetLatestVersion apply to product ID, major and minor
				// version.
				if (productID == -1) {
					productID = ProductID;
				}

				if (majorVersion == -1) {
					majorVersion = MajorVersion;
				}

				if (minorVersion == -1) {
					minorVersion = MinorVersion;
				}


				try {
					if (IsWebServiceFileUrl(webServiceUrl)) {
						// The ref outputs here are overwritten below only if HandleServiceResponse
						// succeeds.
						response = wsUtils.GetLatestEligibleVersion(wsUtils.GetSoapQlmServiceEndpoint(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion , ref downloadUrl , ref notes);

					} else {
						QlmWebService.QlmService ws = wsUtils.GetSoapRestQlmServiceEndpoint(webServiceUrl, GetWebProxy(), enableSoapExtension);
						QlmAspService.GetLatestEligibleVersionResponse aspResponse = ws.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, productID, majorVersion, minorVersion).Result;
						response = aspResponse.result;
					}
				} catch (WebException ex) {
					response = HandleWebException(ServiceNameProvider.GetErrorContext(), ex, webServiceUrl);
				}

				ILicenseInfo licenseInfo = LicenseInfoBaseFactory.GetInstance();
				string errorMessage = string.Empty;
				// Fills the three outputs from the parsed reply; otherwise they keep their empty
				// or transport-supplied values.
				if (HandleServiceResponse(response, ref licenseInfo, ref errorMessage)) {
					latestVersion = licenseInfo.LatestVersion;
					downloadUrl = licenseInfo.DownloadUrl;
					notes = licenseInfo.Notes;
				}

			} catch (Exception ex) {
				// Any failure ends as exception text in response with an empty version returned,
				// matching GetLatestVersion.
				response = ex.ToString();
			}

			return latestVersion;
		}


		#endregion

	}
}
