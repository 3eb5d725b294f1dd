/*
 * Organization and query operations share one pattern: check state, prepare the web service for
 * the URL, and encrypt the request payload with the key taken from wsUtils. They then call either
 * a local-connection method or a remote QlmService over SOAP, blocking until the async call
 * finishes. Download and get methods pass the returned encrypted data set text through
 * DataSetDecoder into the caller's dataSet. Update and upload methods turn the returned text into
 * a bool and a message through HolderNode180.ParseResult. A WebException becomes a formatted
 * message instead of being thrown, and SanitizeXmlText separately filters characters for XML text.
 */
using System;
using System.Text;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		internal static string SanitizeXmlText(string text)
		{
			StringBuilder stringBuilder = new StringBuilder();
			try
			{
				if (text == null || text == string.Empty)
				{
					return string.Empty;
				}
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					if (c != '&' && (c == '\t' || c == '\n' || c == '\r' || (c >= ' ' && c <= '\ud7ff') || (c >= '\ue000' && c <= '\ufffd')))
					{
						stringBuilder.Append(c);
					}
				}
			}
			catch
			{
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Delegates entirely to LicenseTextDecoder.Decode.
		/// </summary>
		private string DecodeLicenseText(string text)
		{
			return LicenseTextDecoder.Decode(text);
		}

		/// <summary>
		/// Sends an encrypted fixed string-table entry as the request key together with lastUpdate;
		/// the remote path overwrites lastUpdate from the response, and the local path receives it
		/// by ref. CheckState and InitializeWebService run before the try block, so anything they
		/// throw reaches the caller. Inside the try, both catch blocks turn any failure into text
		/// in response.
		/// </summary>
		public void DownloadOrganizations(string webServiceUrl, ref DateTime lastUpdate, ref string dataSet, out string response)
		{
			response = string.Empty;
			HolderNode148.CheckState(this);
			HolderNode149.InitializeWebService(this, webServiceUrl);
			// Holds the encrypted data set; it stays empty if the call fails and is still handed
			// to the decoder at the end.
			string text = string.Empty;
			try
			{
				string encryptedKey = PayloadEncryptor.Encrypt(wsUtils, StringTable.Get(117612), HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
				if (HolderNode150.IsLocalConnection(this, webServiceUrl))
				{
					response = DownloadOrganizationsLocal(HolderNode151.GetLocalConnection(this, webServiceUrl), encryptedKey, ref lastUpdate, ref text);
				}
				else
				{
					QlmWebService.QlmService qlmService = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetProxySettings(this), enableSoapExtension);
					QlmAspService.DownloadOrganizationsRequest request = new QlmAspService.DownloadOrganizationsRequest(QlmWebServiceUtils.soapExtension, encryptedKey, lastUpdate, text);
					// .Result blocks the calling thread until the SOAP call completes.
					QlmAspService.DownloadOrganizationsResponse downloadOrganizationsResponse = qlmService.DownloadOrganizationsAsync(request).Result;
					lastUpdate = downloadOrganizationsResponse.lastUpdate;
					text = downloadOrganizationsResponse.eDataSet;
					response = downloadOrganizationsResponse.result;
				}
			}
			catch (System.Net.WebException ex2)
			{
				response = HolderNode182.FormatWebException(this, HolderNode181.GetInstance(), ex2, webServiceUrl);
			}
			catch (Exception ex)
			{
				response = ErrorMessageFactory.Create(HolderNode181.GetInstance(), ex, webServiceUrl);
			}
			string text2 = string.Empty;
			// Decodes with the same key and encoding used to encrypt the request and writes the
			// result into the caller's dataSet; text2 receives a second output that is discarded.
			DataSetDecoder.Decode(wsUtils, text, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding, ref dataSet, ref text2);
		}

		/// <summary>
		/// Same flow as DownloadOrganizations, but the encrypted filter is the key and there is no
		/// timestamp. The remote request also sends the caller's incoming dataSet, which the local
		/// path does not use. Only WebException is caught here, so any other exception reaches the
		/// caller and skips the decode step.
		/// </summary>
		public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
		{
			response = string.Empty;
			HolderNode148.CheckState(this);
			HolderNode149.InitializeWebService(this, webServiceUrl);
			string text = string.Empty;
			try
			{
				string encryptedKey = PayloadEncryptor.Encrypt(wsUtils, filter, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
				if (HolderNode150.IsLocalConnection(this, webServiceUrl))
				{
					response = GetOrganizationsLocal(HolderNode151.GetLocalConnection(this, webServiceUrl), encryptedKey, ref text);
				}
				else
				{
					QlmWebService.QlmService qlmService = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetProxySettings(this), enableSoapExtension);
					QlmAspService.GetOrganizationsRequest getOrganizationsRequest = new QlmAspService.GetOrganizationsRequest(QlmWebServiceUtils.soapExtension, encryptedKey, dataSet);
					QlmAspService.GetOrganizationsResponse getOrganizationsResponse = qlmService.GetOrganizationsAsync(getOrganizationsRequest).Result;
					response = getOrganizationsResponse.result;
					text = getOrganizationsResponse.eDataSet;
				}
			}
			catch (System.Net.WebException ex)
			{
				response = HolderNode182.FormatWebException(this, HolderNode181.GetInstance(), ex, webServiceUrl);
			}
			string text2 = string.Empty;
			DataSetDecoder.Decode(wsUtils, text, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding, ref dataSet, ref text2);
		}

		/// <summary>
		/// Encrypts organization, sends it, and returns the bool ParseResult derives from the
		/// returned text, with its message in output. The result stays false when a WebException
		/// occurs, and output then holds the formatted error.
		/// </summary>
		public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
		{
			bool result = false;
			string text = string.Empty;
			output = string.Empty;
			HolderNode148.CheckState(this);
			HolderNode149.InitializeWebService(this, webServiceUrl);
			try
			{
				string encryptedKey = PayloadEncryptor.Encrypt(wsUtils, organization, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
				if (HolderNode150.IsLocalConnection(this, webServiceUrl))
				{
					text = UpdateCustomersOrganizationByDomainLocal(HolderNode151.GetLocalConnection(this, webServiceUrl), encryptedKey);
				}
				else
				{
					QlmWebService.QlmService qlmService = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetProxySettings(this), enableSoapExtension);
					// GetAwaiter().GetResult() rethrows the task's own exception instead of
					// wrapping it in an AggregateException, unlike the .Result calls elsewhere in
					// this class.
					text = qlmService.UpdateCustomersOrganizationByDomainAsync(QlmWebServiceUtils.soapExtension, encryptedKey).GetAwaiter().GetResult().result;
				}
				// Created only to fill ParseResult's ref parameter; it is not read afterwards.
				ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
				result = HolderNode180.ParseResult(this, text, ref licenseInfo, ref output);
			}
			catch (System.Net.WebException ex)
			{
				output = HolderNode182.FormatWebException(this, HolderNode181.GetInstance(), ex, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// Same flow as UpdateCustomersOrganizationByDomain; organization is encrypted, while
		/// customerEmail is sent as given.
		/// </summary>
		public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
		{
			bool result = false;
			string text = string.Empty;
			output = string.Empty;
			HolderNode148.CheckState(this);
			HolderNode149.InitializeWebService(this, webServiceUrl);
			try
			{
				string encryptedKey = PayloadEncryptor.Encrypt(wsUtils, organization, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
				if (HolderNode150.IsLocalConnection(this, webServiceUrl))
				{
					text = UpdateCustomerOrganizationLocal(HolderNode151.GetLocalConnection(this, webServiceUrl), encryptedKey, customerEmail);
				}
				else
				{
					QlmWebService.QlmService qlmService = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetProxySettings(this), enableSoapExtension);
					text = qlmService.UpdateCustomerOrganizationAsync(QlmWebServiceUtils.soapExtension, encryptedKey, customerEmail).Result.result;
				}
				ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
				result = HolderNode180.ParseResult(this, text, ref licenseInfo, ref output);
			}
			catch (System.Net.WebException ex)
			{
				output = HolderNode182.FormatWebException(this, HolderNode181.GetInstance(), ex, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// Same flow as the other update methods; the two contact IDs travel as plain integers next
		/// to the encrypted organization.
		/// </summary>
		public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID, out string output)
		{
			bool result = false;
			string text = string.Empty;
			output = string.Empty;
			HolderNode148.CheckState(this);
			HolderNode149.InitializeWebService(this, webServiceUrl);
			try
			{
				string encryptedKey = PayloadEncryptor.Encrypt(wsUtils, organization, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
				if (HolderNode150.IsLocalConnection(this, webServiceUrl))
				{
					text = UpdateOrganizationContactsLocal(HolderNode151.GetLocalConnection(this, webServiceUrl), encryptedKey, primaryContactID, secondaryContactID);
				}
				else
				{
					QlmWebService.QlmService qlmService = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetProxySettings(this), enableSoapExtension);
					text = qlmService.UpdateOrganizationContactsAsync(QlmWebServiceUtils.soapExtension, encryptedKey, primaryContactID, secondaryContactID).Result.result;
				}
				ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
				result = HolderNode180.ParseResult(this, text, ref licenseInfo, ref output);
			}
			catch (System.Net.WebException ex)
			{
				output = HolderNode182.FormatWebException(this, HolderNode181.GetInstance(), ex, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// The return value comes from parsing response after the try block. A formatted
		/// WebException message is therefore parsed too, and it decides the result; the parsed
		/// message goes into a local that is discarded.
		/// </summary>
		public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
		{
			response = string.Empty;
			HolderNode148.CheckState(this);
			HolderNode149.InitializeWebService(this, webServiceUrl);
			try
			{
				string encryptedKey = PayloadEncryptor.Encrypt(wsUtils, queriesXml, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
				if (HolderNode150.IsLocalConnection(this, webServiceUrl))
				{
					response = UploadQueriesLocal(HolderNode151.GetLocalConnection(this, webServiceUrl), encryptedKey);
				}
				else
				{
					QlmWebService.QlmService qlmService = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetProxySettings(this), enableSoapExtension);
					response = qlmService.UploadQueriesAsync(QlmWebServiceUtils.soapExtension, encryptedKey).Result.result;
				}
			}
			catch (System.Net.WebException ex)
			{
				response = HolderNode182.FormatWebException(this, HolderNode181.GetInstance(), ex, webServiceUrl);
			}
			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			string text = string.Empty;
			return HolderNode180.ParseResult(this, response, ref licenseInfo, ref text);
		}

		/// <summary>
		/// Clears dataSet first, so after a failure the caller gets whatever decoding empty text
		/// yields instead of its previous value. The remote path first tries the extended call that
		/// carries lastQueriesUpdate.
		/// </summary>
		public void DownloadQueries(string webServiceUrl, ref DateTime lastQueriesUpdate, ref string dataSet, out string response)
		{
			response = string.Empty;
			HolderNode148.CheckState(this);
			HolderNode149.InitializeWebService(this, webServiceUrl);
			dataSet = string.Empty;
			string text = string.Empty;
			try
			{
				string encryptedKey = PayloadEncryptor.Encrypt(wsUtils, StringTable.Get(117354), HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);
				if (HolderNode150.IsLocalConnection(this, webServiceUrl))
				{
					response = DownloadQueriesLocal(HolderNode151.GetLocalConnection(this, webServiceUrl), encryptedKey, ref lastQueriesUpdate, ref text);
				}
				else
				{
					QlmWebService.QlmService qlmService = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetProxySettings(this), enableSoapExtension);
					try
					{
						QlmAspService.DownloadQueriesExRequest request = new QlmAspService.DownloadQueriesExRequest(QlmWebServiceUtils.soapExtension, encryptedKey, lastQueriesUpdate, text);
						QlmAspService.DownloadQueriesExResponse downloadQueriesExResponse = qlmService.DownloadQueriesExAsync(request).Result;
						response = downloadQueriesExResponse.result;
						text = downloadQueriesExResponse.eDataSet;
						lastQueriesUpdate = downloadQueriesExResponse.lastQueriesUpdate;
					}
					catch (AggregateException ex2)
					{
						// Falls back only when the aggregate's HResult equals this exact value.
						// The fallback is the older DownloadQueries call without a timestamp, so
						// lastQueriesUpdate keeps its incoming value. Any other AggregateException
						// is swallowed, leaving response and text empty.
						if (ex2.HResult == -2146233088)
						{
							QlmAspService.DownloadQueriesRequest downloadQueriesRequest = new QlmAspService.DownloadQueriesRequest(QlmWebServiceUtils.soapExtension, encryptedKey, text);
							QlmAspService.DownloadQueriesResponse downloadQueriesResponse = qlmService.DownloadQueriesAsync(downloadQueriesRequest).Result;
							response = downloadQueriesResponse.result;
							text = downloadQueriesResponse.eDataSet;
						}
					}
				}
			}
			catch (System.Net.WebException ex)
			{
				response = HolderNode182.FormatWebException(this, HolderNode181.GetInstance(), ex, webServiceUrl);
			}
			string text2 = string.Empty;
			// Decodes the same way as the other download methods, with the second output
			// discarded.
			DataSetDecoder.Decode(wsUtils, text, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding, ref dataSet, ref text2);
		}
	}
}
