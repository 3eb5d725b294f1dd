/*
 * Wraps the license server's organization, customer-organization, contact and saved-query calls,
 * and adds a small XML text filter. Each public call resets the service session, checks the URL
 * and encrypts its payload with the wsUtils key and encoding. It then takes one of two routes,
 * chosen by wsUtils.IsUsingGetAnalyticsInstallsSchema9: a helper on the schema-9 service, or a
 * SOAP request built by soapExtension. A WebException becomes an error string in the response or
 * output parameter. Download calls decrypt the returned data set into dataSet after the try block,
 * while update calls turn the server's result into a bool through
 * UpdateCustomerOrganizationHandleResult.
 */
using System;
using System.Text;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		internal static string SanitizeXmlText(string a)
		{
			char c = '\0';

			bool b = default;

			StringBuilder stringBuilder = new StringBuilder();

			try
			{
				if (a == null || a.Equals(string.Empty))
				{
					return string.Empty;
				}

				for (int i = 0; i < a.Length; i++)
				{
					c = a[i];

					b = c == '&';

					if (b)
					{
						continue;
					}

					// A valid high/low pair is copied whole and its low half is skipped; a lone
					// surrogate fails every range test below and is dropped.
					if (char.IsSurrogatePair(a, i))
					{
						stringBuilder.Append(c).Append(a[i + 1]);

						i++;

						continue;
					}

					if (c == '\t' || c == '\n' || c == '\r' || (c >= ' ' && c <= '\ud7ff') || (c >= '\ue000' && c <= '\ufffd') || (c >= 0x10000 && c <= 0x10FFFF))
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
		/// Delegates entirely to LicenseTextDecoder.Decode and returns its result unchanged.
		/// </summary>
		private string DecodeLicenseValue(string a)
		{
			string result = default;

			result = LicenseTextDecoder.Decode(a);

			return result;
		}

		/// <summary>
		/// lastUpdate goes to the server and, on success, is replaced by the server's value. The
		/// encrypted data set collects in text and is decoded into dataSet at the end. Unlike the
		/// other calls here, this one also turns non-web exceptions into a response string.
		/// </summary>
		public void DownloadOrganizations(string webServiceUrl, ref System.DateTime lastUpdate, ref string dataSet, out string response)
		{
			string text = default;

			QlmWebService.QlmService qlmService = default(QlmWebService.QlmService);

			QlmAspService.DownloadOrganizationsRequest downloadOrganizationsRequest = default(QlmAspService.DownloadOrganizationsRequest);

			QlmAspService.DownloadOrganizationsResponse r2 = default(QlmAspService.DownloadOrganizationsResponse);

			response = string.Empty;

			ServiceSessionReset.Reset(this);

			this.CheckWebServiceUrl(webServiceUrl);

			text = string.Empty;

			try
			{
				string input = wsUtils.Encrypt(QlmString.DownloadOrganizationsString, wsUtils.EncryptionKey, encryptionEncoding);

				// The schema-9 helper receives lastUpdate and text by ref and updates them itself;
				// the SOAP branch below copies them back from the response fields.
				if (wsUtils.IsUsingGetAnalyticsInstallsSchema9)
				{
					response = this.DownloadOrganizationsHelper(QlmWebServiceUtils.getQlmService(webServiceUrl), input, ref lastUpdate, ref text);
				}
				else
				{
					qlmService = this.CreateWebService(webServiceUrl, wsUtils.TicketOperation, this.enableSoapExtension);

					downloadOrganizationsRequest = QlmWebServiceUtils.soapExtension.CreateDownloadOrganizationsRequest(input, lastUpdate, text);

					r2 = qlmService.DownloadOrganizations(downloadOrganizationsRequest);

					text = r2.eDataSet;

					lastUpdate = r2.lastUpdate;

					response = r2.result;
				}
			}
			catch (System.Net.WebException ex)
			{
				response = ErrorWebs(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}
			catch (System.Exception ex2)
			{
				response = QlmLicense.ErrorExcep(ErrorContextProvider.GetErrorContext(), ex2, webServiceUrl);
			}

			// Runs even when the call failed, in which case text is still empty and the current
			// dataSet is passed on to the decoder.
			string value = string.Empty;

			wsUtils.DecryptAndDecompress(text, wsUtils.EncryptionKey, encryptionEncoding, ref dataSet, ref value);
		}

		/// <summary>
		/// The filter is the only encrypted payload. Only WebException is caught, so any other
		/// failure propagates to the caller.
		/// </summary>
		public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
		{
			string text = default;

			QlmWebService.QlmService qlmService = default(QlmWebService.QlmService);

			QlmAspService.GetOrganizationsRequest getOrganizationsRequest = default(QlmAspService.GetOrganizationsRequest);

			QlmAspService.GetOrganizationsResponse r2 = default(QlmAspService.GetOrganizationsResponse);

			response = string.Empty;

			ServiceSessionReset.Reset(this);

			this.CheckWebServiceUrl(webServiceUrl);

			text = string.Empty;

			try
			{
				string input = wsUtils.Encrypt(filter, wsUtils.EncryptionKey, encryptionEncoding);

				if (wsUtils.IsUsingGetAnalyticsInstallsSchema9)
				{
					response = this.GetOrganizationsHelper(QlmWebServiceUtils.getQlmService(webServiceUrl), input, ref text);
				}
				else
				{
					qlmService = this.CreateWebService(webServiceUrl, wsUtils.TicketOperation, this.enableSoapExtension);

					// The SOAP request also carries the caller's current dataSet; the schema-9
					// helper above is not given it.
					getOrganizationsRequest = QlmWebServiceUtils.soapExtension.CreateGetOrganizationsRequest(input, dataSet);

					r2 = qlmService.GetOrganizations(getOrganizationsRequest);

					text = r2.eDataSet;

					response = r2.result;
				}
			}
			catch (System.Net.WebException ex)
			{
				response = ErrorWebs(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			string value = string.Empty;

			wsUtils.DecryptAndDecompress(text, wsUtils.EncryptionKey, encryptionEncoding, ref dataSet, ref value);
		}

		/// <summary>
		/// Returns true only if UpdateCustomerOrganizationHandleResult accepts the server's result
		/// string. Any web error leaves the flag false and puts the error text in output.
		/// </summary>
		public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
		{
			bool flag = false;

			string text = string.Empty;

			QlmWebService.QlmService qlmService = default(QlmWebService.QlmService);

			output = string.Empty;

			ServiceSessionReset.Reset(this);

			this.CheckWebServiceUrl(webServiceUrl);

			text = string.Empty;

			try
			{
				string requestXml = wsUtils.Encrypt(organization, wsUtils.EncryptionKey, encryptionEncoding);

				if (wsUtils.IsUsingGetAnalyticsInstallsSchema9)
				{
					text = this.UpdateCustomerOrganizationHelper(QlmWebServiceUtils.getQlmService(webServiceUrl), requestXml);
				}
				else
				{
					qlmService = this.CreateWebService(webServiceUrl, wsUtils.TicketOperation, this.enableSoapExtension);

					text = qlmService.UpdateCustomerOrganization(QlmWebServiceUtils.soapExtension.CreateUpdateCustomerOrganizationRequest(requestXml)).result;
				}

				// A fresh license object is passed to the result handler so the caller's own
				// license state is not the one modified.
				ILicenseInfo licenseInfo = default(ILicenseInfo);

				licenseInfo = NewLicense();

				flag = UpdateCustomerOrganizationHandleResult(text, ref licenseInfo, ref output);
			}
			catch (System.Net.WebException ex)
			{
				output = ErrorWebs(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			return flag;
		}

		/// <summary>
		/// Same flow as UpdateCustomersOrganizationByDomain, but it names the customer by email and
		/// uses the Ex request on the SOAP route.
		/// </summary>
		public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
		{
			bool flag = false;

			string text = string.Empty;

			QlmWebService.QlmService qlmService = default(QlmWebService.QlmService);

			output = string.Empty;

			ServiceSessionReset.Reset(this);

			this.CheckWebServiceUrl(webServiceUrl);

			text = string.Empty;

			try
			{
				string requestXml = wsUtils.Encrypt(organization, wsUtils.EncryptionKey, encryptionEncoding);

				if (wsUtils.IsUsingGetAnalyticsInstallsSchema9)
				{
					text = this.UpdateCustomerOrganizationHelper(QlmWebServiceUtils.getQlmService(webServiceUrl), requestXml, customerEmail);
				}
				else
				{
					qlmService = this.CreateWebService(webServiceUrl, wsUtils.TicketOperation, this.enableSoapExtension);

					text = qlmService.UpdateCustomerOrganizationEx(QlmWebServiceUtils.soapExtension.CreateUpdateCustomerOrganizationExRequest(requestXml, customerEmail)).result;
				}

				ILicenseInfo licenseInfo = default(ILicenseInfo);

				licenseInfo = NewLicense();

				flag = UpdateCustomerOrganizationHandleResult(text, ref licenseInfo, ref output);
			}
			catch (System.Net.WebException ex)
			{
				output = ErrorWebs(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			return flag;
		}

		/// <summary>
		/// Only the organization text is encrypted; both contact IDs are sent as plain integers on
		/// either route.
		/// </summary>
		public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID, out string output)
		{
			bool flag = false;

			string text = string.Empty;

			QlmWebService.QlmService qlmService = default(QlmWebService.QlmService);

			output = string.Empty;

			ServiceSessionReset.Reset(this);

			this.CheckWebServiceUrl(webServiceUrl);

			text = string.Empty;

			try
			{
				string requestXml = wsUtils.Encrypt(organization, wsUtils.EncryptionKey, encryptionEncoding);

				if (wsUtils.IsUsingGetAnalyticsInstallsSchema9)
				{
					text = this.UpdateOrganizationContactsHelper(QlmWebServiceUtils.getQlmService(webServiceUrl), requestXml, primaryContactID, secondaryContactID);
				}
				else
				{
					qlmService = this.CreateWebService(webServiceUrl, wsUtils.TicketOperation, this.enableSoapExtension);

					text = qlmService.UpdateOrganizationContacts(QlmWebServiceUtils.soapExtension.CreateUpdateOrganizationContactsRequest(requestXml, primaryContactID, secondaryContactID)).result;
				}

				ILicenseInfo licenseInfo = default(ILicenseInfo);

				licenseInfo = NewLicense();

				flag = UpdateCustomerOrganizationHandleResult(text, ref licenseInfo, ref output);
			}
			catch (System.Net.WebException ex)
			{
				output = ErrorWebs(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			return flag;
		}

		/// <summary>
		/// The result is parsed even after a WebException. In that case response holds the error
		/// text and the handler decides the outcome. The handler's message is discarded, so callers
		/// only see response.
		/// </summary>
		public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
		{
			response = string.Empty;

			ServiceSessionReset.Reset(this);

			this.CheckWebServiceUrl(webServiceUrl);

			try
			{
				string text = wsUtils.Encrypt(queriesXml, wsUtils.EncryptionKey, encryptionEncoding);

				if (wsUtils.IsUsingGetAnalyticsInstallsSchema9)
				{
					response = this.UploadQueriesHelper(QlmWebServiceUtils.getQlmService(webServiceUrl), text);
				}
				else
				{
					QlmWebService.QlmService qlmService = this.CreateWebService(webServiceUrl, wsUtils.TicketOperation, this.enableSoapExtension);

					response = qlmService.UploadQueries(QlmWebServiceUtils.soapExtension.CreateUploadQueriesRequest(text)).result;
				}
			}
			catch (System.Net.WebException ex)
			{
				response = ErrorWebs(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			ILicenseInfo licenseInfo = NewLicense();

			string message = string.Empty;

			if (UpdateCustomerOrganizationHandleResult(response, ref licenseInfo, ref message))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Unlike the organization downloads, dataSet is cleared before the call. So on failure the
		/// decoder works from an empty data set rather than the caller's.
		/// </summary>
		public void DownloadQueries(string webServiceUrl, ref System.DateTime lastQueriesUpdate, ref string dataSet, out string response)
		{
			string text = default;

			response = string.Empty;

			ServiceSessionReset.Reset(this);

			this.CheckWebServiceUrl(webServiceUrl);

			dataSet = string.Empty;

			text = string.Empty;

			try
			{
				string input = wsUtils.Encrypt(QlmString.DownloadQueriesString, wsUtils.EncryptionKey, encryptionEncoding);

				if (wsUtils.IsUsingGetAnalyticsInstallsSchema9)
				{
					response = this.DownloadQueriesHelper(QlmWebServiceUtils.getQlmService(webServiceUrl), input, ref lastQueriesUpdate, ref text);
				}
				else
				{
					QlmWebService.QlmService qlmService = this.CreateWebService(webServiceUrl, wsUtils.TicketOperation, this.enableSoapExtension);

					try
					{
						// Tries the Ex operation first, which also returns a new
						// lastQueriesUpdate.
						QlmAspService.DownloadQueriesExRequest downloadQueriesExRequest = QlmWebServiceUtils.soapExtension.CreateDownloadQueriesExRequest(input, lastQueriesUpdate, text);

						QlmAspService.DownloadQueriesExResponse y = qlmService.DownloadQueriesEx(downloadQueriesExRequest);

						response = y.result;

						text = y.eDataSet;

						lastQueriesUpdate = y.lastQueriesUpdate;
					}
					catch (AggregateException aggregateException)
					{
						// For this one HResult it retries with the plain DownloadQueries
						// operation, which returns no timestamp, so lastQueriesUpdate stays
						// unchanged. Any other AggregateException is swallowed, leaving response
						// and text empty.
						if (aggregateException.HResult == -2146233088)
						{
							QlmAspService.DownloadQueriesRequest downloadQueriesRequest = QlmWebServiceUtils.soapExtension.CreateDownloadQueriesRequest(input, text);

							QlmAspService.DownloadQueriesResponse downloadQueriesResponse = qlmService.DownloadQueries(downloadQueriesRequest);

							response = downloadQueriesResponse.result;

							text = downloadQueriesResponse.eDataSet;
						}
					}
				}
			}
			catch (System.Net.WebException ex)
			{
				response = ErrorWebs(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			// As in the other downloads, this runs whether or not the request succeeded.
			string value = string.Empty;

			wsUtils.DecryptAndDecompress(text, wsUtils.EncryptionKey, encryptionEncoding, ref dataSet, ref value);
		}
	}
}
