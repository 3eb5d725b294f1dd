/*
 * Sends user-account, vendor, e-commerce provider and dataset requests to a license web service,
 * and hands back the server's reply. Every public method follows the same path. InitWSUtils
 * prepares wsUtils and ValidateSetWebServiceUrl checks the URL. The main payload is then encrypted
 * with QlmString.EncryptForWebEx, using wsUtils's phrase and the shared encryptionEncoding. Next,
 * UsesDirectPost chooses either a direct post through wsUtils to ResolveEndpoint(url) or a SOAP
 * call from CreateService, whose task is awaited with .Result. A caught WebException becomes the
 * response text through GetWebExceptionResponse. The account and upload methods return
 * ValidateEncryptionResponse's verdict on that text, while the dataset methods only fill response
 * and dataSet.
 */
using System;
using System.Net;
using System.Linq.Expressions;
using System.Windows;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using static System.Net.Mime.MediaTypeNames;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
	#region Public classes
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region Support user/roles accounts and vendors

		/// <summary>
		/// The XML is encrypted as one payload, and response receives the server's raw reply or the
		/// formatted error text. The method returns true only when ValidateEncryptionResponse
		/// accepts that reply; its error message and license data are discarded here.
		/// </summary>
		public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
		{
			// Must run before wsUtils is used for the encryption phrase and the direct post below.
			InitWSUtils();
			ValidateSetWebServiceUrl(webServiceUrl);

			// Gives the out parameter a defined value before any network call that can throw.
			response = string.Empty;
			try
			{
				string userAccountsEncrypted = QlmString.EncryptForWebEx(wsUtils, userAccountsXml, wsUtils.GetEncryptionPhrase(), encryptionEncoding);

				if (UsesDirectPost(webServiceUrl))
				{
					response = wsUtils.UploadUserAccounts(ResolveEndpoint(webServiceUrl), userAccountsEncrypted);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
					// .Result blocks the calling thread until the SOAP call finishes; the result
					// field carries the server's reply string.
					response = qlmService.UploadUserAccountsAsync(QlmWebServiceUtils.soapExtension, userAccountsEncrypted).Result.result;
				}
			}
			catch (WebException ex)
			{
				// The error text replaces the reply and still goes through
				// ValidateEncryptionResponse below, which decides the return value.
				response = GetWebExceptionResponse(GetErrorContext(), ex, webServiceUrl);
			}

			string encryptionErrorMessage = string.Empty;
			// A fresh LicenseInfo serves only as the ref target the validation call needs; nothing
			// it is given is read afterwards.
			ILicenseInfo licenseInfo = new LicenseInfo();
			if (ValidateEncryptionResponse(response, ref licenseInfo, ref encryptionErrorMessage))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Same flow as UploadUserAccounts, except that message is passed by ref into
		/// ValidateEncryptionResponse, so the caller receives whatever text it sets instead of the
		/// raw reply.
		/// </summary>
		public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
		{
			InitWSUtils();

			// Set first so message is assigned even if URL validation throws.
			message = string.Empty;
			ValidateSetWebServiceUrl(webServiceUrl);

			string response = string.Empty;
			try
			{
				string userAccountEncrypted = QlmString.EncryptForWebEx(wsUtils, userAccount, wsUtils.GetEncryptionPhrase(), encryptionEncoding);

				if (UsesDirectPost(webServiceUrl))
					response = wsUtils.UnlockUserAccount(ResolveEndpoint(webServiceUrl), userAccountEncrypted);
				else
				{
					QlmWebService.QlmService qlmService = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
					response = qlmService.UnlockUserAccountAsync(QlmWebServiceUtils.soapExtension, userAccountEncrypted).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = GetWebExceptionResponse(GetErrorContext(), ex, webServiceUrl);
			}
			ILicenseInfo LicenseInfo = new LicenseInfo();
			if (ValidateEncryptionResponse(response, ref LicenseInfo, ref message))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only the account name is encrypted. The ua object goes to either transport as given, and
		/// the result comes from ValidateEncryptionResponse, with its message returned through
		/// message.
		/// </summary>
		public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
		{
			InitWSUtils();

			message = string.Empty;
			ValidateSetWebServiceUrl(webServiceUrl);
			string response = string.Empty;
			try
			{
				string userAccountEncrypted = QlmString.EncryptForWebEx(wsUtils, userAccountName, wsUtils.GetEncryptionPhrase(), encryptionEncoding);

				if (UsesDirectPost(webServiceUrl))
					response = wsUtils.CreateUserAccount(ResolveEndpoint(webServiceUrl), userAccountEncrypted, ua);
				else
				{
					QlmWebService.QlmService qlmService = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
					// The name travels encrypted and the account object travels through the
					// request unchanged, so both must be ready before this call.
					response = qlmService.CreateUserAccountAsync(QlmWebServiceUtils.soapExtension, userAccountEncrypted, ua).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = GetWebExceptionResponse(GetErrorContext(), ex, webServiceUrl);
			}
			ILicenseInfo LicenseInfo = new LicenseInfo();
			if (ValidateEncryptionResponse(response, ref LicenseInfo, ref message))
			{
				return true;
			}


			return false;
		}

		/// <summary>
		/// Mirrors CreateUserAccount step for step but calls the update operation. The encrypted
		/// name selects the account and ua carries the new values.
		/// </summary>
		public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
		{
			InitWSUtils();

			message = string.Empty;
			ValidateSetWebServiceUrl(webServiceUrl);
			string response = string.Empty;
			try
			{
				string userAccountEncrypted = QlmString.EncryptForWebEx(wsUtils, userAccountName, wsUtils.GetEncryptionPhrase(), encryptionEncoding);

				if (UsesDirectPost(webServiceUrl))
					response = wsUtils.UpdateUserAccount(ResolveEndpoint(webServiceUrl), userAccountEncrypted, ua);
				else
				{
					QlmWebService.QlmService qlmService = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
					response = qlmService.UpdateUserAccountAsync(QlmWebServiceUtils.soapExtension, userAccountEncrypted, ua).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = GetWebExceptionResponse(GetErrorContext(), ex, webServiceUrl);
			}
			ILicenseInfo LicenseInfo = new LicenseInfo();
			if (ValidateEncryptionResponse(response, ref LicenseInfo, ref message))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Encrypts the account name, calls the delete operation and reports success and message
		/// through ValidateEncryptionResponse, as UnlockUserAccount does.
		/// </summary>
		public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
		{
			InitWSUtils();

			message = string.Empty;
			ValidateSetWebServiceUrl(webServiceUrl);
			string response = string.Empty;
			try
			{
				string userAccountEncrypted = QlmString.EncryptForWebEx(wsUtils, userAccountName, wsUtils.GetEncryptionPhrase(), encryptionEncoding);

				if (UsesDirectPost(webServiceUrl))
					response = wsUtils.DeleteUserAccount(ResolveEndpoint(webServiceUrl), userAccountEncrypted);
				else
				{
					QlmWebService.QlmService qlmService = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
					response = qlmService.DeleteUserAccountAsync(QlmWebServiceUtils.soapExtension, userAccountEncrypted).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = GetWebExceptionResponse(GetErrorContext(), ex, webServiceUrl);
			}
			ILicenseInfo LicenseInfo = new LicenseInfo();
			if (ValidateEncryptionResponse(response, ref LicenseInfo, ref message))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The vendor XML is encrypted, while lastVendorUpdate is sent alongside it unencrypted on
		/// both transports. Success is judged by ValidateEncryptionResponse, and its message is
		/// dropped.
		/// </summary>
		public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate, out string response)
		{
			InitWSUtils();
			ValidateSetWebServiceUrl(webServiceUrl);

			response = string.Empty;
			try
			{
				string vendorsXmlEncrypted = QlmString.EncryptForWebEx(wsUtils, vendorsXml, wsUtils.GetEncryptionPhrase(), encryptionEncoding);

				if (UsesDirectPost(webServiceUrl))
					response = wsUtils.UploadVendors(ResolveEndpoint(webServiceUrl), vendorsXmlEncrypted, lastVendorUpdate);
				else
				{
					QlmWebService.QlmService qlmService = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
					// The timestamp is passed as a separate argument, not inside the encrypted
					// payload.
					response = qlmService.UploadVendorsAsync(QlmWebServiceUtils.soapExtension, vendorsXmlEncrypted, lastVendorUpdate).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = GetWebExceptionResponse(GetErrorContext(), ex, webServiceUrl);
			}

			string encryptionErrorMessage = string.Empty;
			ILicenseInfo licenseInfo = new LicenseInfo();
			if (ValidateEncryptionResponse(response, ref licenseInfo, ref encryptionErrorMessage))
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Encrypts the providers XML and uploads it, returning the validation verdict, with the
		/// raw reply in response.
		/// </summary>
		public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
		{
			InitWSUtils();
			ValidateSetWebServiceUrl(webServiceUrl);

			response = string.Empty;
			try
			{
				string providersXmlEncrypted = QlmString.EncryptForWebEx(wsUtils, providersXml, wsUtils.GetEncryptionPhrase(), encryptionEncoding);

				if (UsesDirectPost(webServiceUrl))
					response = wsUtils.UploadECommerceProviders(ResolveEndpoint(webServiceUrl), providersXmlEncrypted);
				else
				{
					QlmWebService.QlmService qlmService = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);
					response = qlmService.UploadECommerceProvidersAsync(QlmWebServiceUtils.soapExtension, providersXmlEncrypted).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = GetWebExceptionResponse(GetErrorContext(), ex, webServiceUrl);
			}

			string encryptionErrorMessage = string.Empty;
			ILicenseInfo licenseInfo = new LicenseInfo();
			if (ValidateEncryptionResponse(response, ref licenseInfo, ref encryptionErrorMessage))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Unlike the methods above, this one has no success flag and skips
		/// ValidateEncryptionResponse, so the caller must inspect response. The features text is
		/// encrypted, the optional LicenseInfo filter is serialized in plain form, and
		/// featureOperator is passed as given.
		/// </summary>
		public void GetDataSetFromFeatures(string webServiceUrl, string features, LicenseInfo licenseInfoFilter, string featureOperator, ref string dataSet, out string response)
        {
			InitWSUtils();
			string serializedLicenseInfo;
			response = string.Empty;
			ValidateSetWebServiceUrl(webServiceUrl);
			try
			{
				string filtered = QlmString.EncryptForWebEx(wsUtils, features, wsUtils.GetEncryptionPhrase(), encryptionEncoding);

				// A null filter becomes an empty string, so the request always carries a string
				// for this argument.
				if (licenseInfoFilter != null)
					serializedLicenseInfo = licenseInfoFilter.Serialize();
				else
					serializedLicenseInfo = string.Empty;

				if (UsesDirectPost(webServiceUrl))
                {
					// dataSet is passed by ref, so whatever wsUtils assigns reaches the caller
					// directly.
					response = wsUtils.GetDataSetFromFeatures(ResolveEndpoint(webServiceUrl), filtered, serializedLicenseInfo, featureOperator, ref dataSet);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);

					QlmAspService.GetDataSetFromFeaturesRequest request = new QlmAspService.GetDataSetFromFeaturesRequest(QlmWebServiceUtils.soapExtension,
						filtered, serializedLicenseInfo, featureOperator, dataSet);
					QlmAspService.GetDataSetFromFeaturesResponse ret = qlmService.GetDataSetFromFeaturesAsync(request).Result;
					response = ret.result;
					// On the SOAP path the returned dataSet overwrites the one sent in the
					// request.
					dataSet = ret.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = GetWebExceptionResponse(GetErrorContext(), ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Queries the table whose encrypted name comes from the fixed text "Features"; the caller
		/// only supplies the filter. The incoming dataSet value is cleared before the request, so
		/// the ref argument serves purely as output.
		/// </summary>
		public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
		{
			InitWSUtils();
			// Clears the caller's value, so an exception that escapes the catch below still leaves
			// dataSet empty.
			dataSet = string.Empty;
			ValidateSetWebServiceUrl(webServiceUrl);

			response = string.Empty;
			try
			{
				// A null or empty filter is sent unchanged; otherwise it is trimmed and checked
				// for the closing QlmLicenses tag.
				if (string.IsNullOrEmpty(filter) == false)
				{
					filter = QlmString.Trim(filter);
					if (!QlmString.EndsWith(filter, "</QlmLicenses>"))
					{
						// When the tag is missing, QlmString.Concat combines it with the filter
						// before sending.
						filter = QlmString.Concat("</QlmLicenses>", filter);
					}
				}

				// Only the table name is encrypted; the filter is sent as plain text.
				string table = QlmString.EncryptForWebEx(wsUtils, "Features", wsUtils.GetEncryptionPhrase(), encryptionEncoding);
				
				response = string.Empty;
				if (UsesDirectPost(webServiceUrl))
				{
					response = wsUtils.GetDataSet(ResolveEndpoint(webServiceUrl), table, filter, ref dataSet);
				}
				else
                {
					QlmWebService.QlmService qlmService = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);

					QlmAspService.GetDataSetRequest request = new QlmAspService.GetDataSetRequest(QlmWebServiceUtils.soapExtension, table, filter, dataSet);
					QlmAspService.GetDataSetResponse ret = qlmService.GetDataSetAsync(request).Result;
					response = ret.result;
					// The server's dataset replaces the cleared value on the SOAP path, matching
					// the ref update done by wsUtils on the direct path.
					dataSet = ret.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = GetWebExceptionResponse(GetErrorContext(), ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Get the dataset from a table name
		/// </summary>
		/// <param name="webServiceUrl">Web services url</param>
		/// <param name="table">Table name</param>
		/// <param name="filter">Additional filtering to select the data</param>
		/// <param name="dataSet">Data set returned by the server</param>
		/// <param name="response">Error message, if there is any, during processing</param>
		public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
		{
			InitWSUtils();
			// As in GetDataSet, the caller's dataSet is discarded before the request.
			dataSet = string.Empty;
			ValidateSetWebServiceUrl(webServiceUrl);

			response = string.Empty;
			try
			{
				// The filter gets the same trim-and-tag treatment as in GetDataSet.
				if (string.IsNullOrEmpty(filter) == false)
				{
					filter = QlmString.Trim(filter);
					if (!QlmString.EndsWith(filter, "</QlmLicenses>"))
					{
						filter = QlmString.Concat("</QlmLicenses>", filter);
					}
				}

				// Here the caller's table name is encrypted instead of the fixed "Features", so
				// this method can read any table the service exposes.
				string encodedTable = QlmString.EncryptForWebEx(wsUtils, table, wsUtils.GetEncryptionPhrase(), encryptionEncoding);
				
				response = string.Empty;
				if (UsesDirectPost(webServiceUrl))
				{
					response = wsUtils.GetDataSet(ResolveEndpoint(webServiceUrl), encodedTable, filter, ref dataSet);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateService(webServiceUrl, GetCredentials(), enableSoapExtension);

					QlmAspService.GetDataSetRequest request = new QlmAspService.GetDataSetRequest(QlmWebServiceUtils.soapExtension, encodedTable, filter, dataSet);
					QlmAspService.GetDataSetResponse ret = qlmService.GetDataSetAsync(request).Result;
					response = ret.result;
					// The returned dataset replaces the cleared value, while response holds the
					// server's result text or error.
					dataSet = ret.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = GetWebExceptionResponse(GetErrorContext(), ex, webServiceUrl);
			}
		}

		#endregion
	}
	#endregion
}
