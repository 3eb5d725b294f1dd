using System;
using System.Net;
using QlmLicenseLib.Properties;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Data;
using System.Linq;

namespace QlmLicenseLib
{
	#region QlmLicense

	/// <summary>
	/// Object used to activate/deactivate licenses and provides various utilities.
	/// </summary>
	public partial class QlmLicense : IQlmLicense, IDisposable
	{

		#region Public Utility Methods



		/// <summary>
		/// Gets all records from table that matches the filter.
		/// </summary>
		/// <param name="webServiceUrl">Web service url</param>
		/// <param name="table">Name of the table of the dataset to filter</param>
		/// <param name="filter">Filter</param> 
		/// <param name="dataSet">DataSet.</param>
		/// <param name="response">Response from web service if any.</param>
		/// <seealso cref="QlmLicense.GetCompressedDataSetEx"/>
		public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
		{
			response = string.Empty;
			// -1 means no maximum, so this overload asks for every record matching the filter.
			GetCompressedDataSetEx(webServiceUrl, table, filter, -1, ref dataSet, out response);
		}

		/// <summary>
		/// Gets maxRecords from the table that matches the filter in a compressed format.
		/// </summary>
		/// <param name="webServiceUrl">Web service url</param>
		/// <param name="table">Name of the table of the dataset to filter</param>
		/// <param name="filter">Filter</param> 
		/// <param name="maxRecords">Maximum number of records to retrieve. Pass -1 to indicate no maximum</param>
		/// <param name="dataSet">DataSet.</param>
		/// <param name="response">Response from web service if any.</param>
		/// <seealso cref="QlmLicense.GetCompressedDataSet"/>
		public void GetCompressedDataSetEx(string webServiceUrl, string table, string filter, int maxRecords, ref string dataSet, out string response)
		{
			byte[] cd = null;
			response = string.Empty;
			// dataSet is cleared before the call, so whatever the caller passed in by ref is
			// discarded even on failure.
			dataSet = string.Empty;

			GetCompressedDataSetEx2(webServiceUrl, table, filter, maxRecords, out cd, out response);

			// Null bytes mean a failed call or no data; dataSet then stays empty and response
			// explains why.
			if ( cd != null )
			{
				dataSet = QlmWebServiceUtils.convertCompressedDataSetToString(cd);
			}
		}

		/// <summary>
		/// Gets maxRecords in table that that match filter in a compressed format.
		/// </summary>
		/// <param name="webServiceUrl">Web service url.</param>
		/// <param name="table">Table of the datset which will be filtered.</param>
		/// <param name="filter">Filter applied to the table.</param>
		/// <param name="maxRecords">Maximum number of records retrieved.</param>
		/// <param name="compressedDataSet">Compressed DataSet.</param>
		/// <param name="response">Response from web service.</param>
		/// <seealso cref="QlmLicense.GetCompressedDataSetEx"/>
		public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
		{
			response = string.Empty;
			// The session is reset and the url configured before any request, so state from an
			// earlier call does not carry into this one.
			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);
			compressedDataSet = null;

			try
			{
				// A filter that passes generateFilter gets GenerateFilterPrefix prepended before
				// sending; the table name is encrypted but the filter travels as given.
				if (QlmLicenseLib.QlmLicense.generateFilter(filter))
				{
					filter = String.Concat(QlmLicenseLib.QlmLicense.GenerateFilterPrefix, filter);
				}

				string t = wsUtils.encryptValue(table, wsUtils.getEncryptionKey(), encryptionEncoding);
				string cd = string.Empty;
				bool useHttps = UseHttps(webServiceUrl);
				// HTTPS goes through the service client and ExecuteWebService; plain HTTP goes
				// through the web service proxy and blocks on .Result, which wraps server faults
				// in AggregateException instead of WebException.
				if (useHttps)
				{
					// compressedDataSet is still null here, so the request always sends a null
					// data set; the result comes back only in the response.
					QlmAspService.GetCompressedDataSetExRequest request = new QlmAspService.GetCompressedDataSetExRequest(QlmWebServiceUtils.soapExtension, t, filter, maxRecords, compressedDataSet);
					var client = GetServiceClient(webServiceUrl);
					QlmAspService.GetCompressedDataSetExResponse resp = ExecuteWebService(client, s => s.GetCompressedDataSetExAsync(request));
					// A WebException caught below leaves compressedDataSet null and puts the
					// reason in response, so callers must check response before using the bytes.
					compressedDataSet = resp.compressedDataSet;
					response = resp.result;
				}
				else
				{
					QlmLicenseLib.QlmWebService.QlmService service = GetWebService(webServiceUrl);

					QlmAspService.GetCompressedDataSetExRequest wsRequest = new QlmAspService.GetCompressedDataSetExRequest(QlmWebServiceUtils.soapExtension, t, filter, maxRecords, compressedDataSet);
					try
					{
						QlmAspService.GetCompressedDataSetExResponse wsResponse = service.GetCompressedDataSetExAsync(wsRequest).Result;
						response = wsResponse.result;
						compressedDataSet = wsResponse.compressedDataSet;
					}
					catch (AggregateException ae)
					{
						int hr = Marshal.GetHRForException(ae);
						// 0x80131500 is the HRESULT the runtime assigns to a plain Exception; only
						// that code falls back to the older call, and any other AggregateException
						// is swallowed, leaving the response empty and the data set null.
						if (hr == unchecked((int)0x80131500))
						{
							// The fallback request carries no maxRecords, so the server side may
							// return every matching record rather than the requested maximum.
							QlmAspService.GetCompressedDataSetRequest cwsRequest = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, t, filter, compressedDataSet);
							QlmAspService.GetCompressedDataSetResponse cwsResponse = service.GetCompressedDataSetAsync(cwsRequest).Result;
							compressedDataSet = cwsResponse.compressedDataSet;
							response = cwsResponse.result;
						}
					}
				}
			}
			catch (WebException we) 
			{
				// A WebException is thrown if the web service url is wrong or the web service is 
				// unreachable. We return the reason as the response.

				response = wsUtils.getWebExcetionReason(this, QlmWebServiceUtils.soapExtension, we, webServiceUrl);
			}
		}


		/// <summary>
		/// Gets maxRecords in table that that match filter in a compressed format.
		/// </summary>
		/// <param name="webServiceUrl">Web service url.</param>
		/// <param name="table">Table where the table backup data shall be retrieved.</param>
		/// <param name="filter">Filter to be applied.</param>
		/// <param name="maxRecords">Maximum number of records transmitted.</param>
		/// <param name="compressedDataSet">Compressed DataSet including table backup.</param>
		/// <param name="response">Response from web service.</param>
		/// <seealso cref="QlmLicense.GetCompressedDataSetEx"/>
		public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
		{
			response = string.Empty;
			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);
			compressedDataSet = null;

			try
			{
				// Same prefixing rule as in GetCompressedDataSetEx2; keep both in step so the
				// server reads filters the same way.
				if (QlmLicenseLib.QlmLicense.generateFilter(filter))
				{
					filter = String.Concat(QlmLicenseLib.QlmLicense.GenerateFilterPrefix, filter);
				}

				string t = wsUtils.encryptValue(table, wsUtils.getEncryptionKey(), encryptionEncoding);
				string cd = string.Empty;
				bool useHttps = UseHttps(webServiceUrl);
				if (useHttps)
				{
					QlmAspService.GetTableDataForBackupRequest request = new QlmAspService.GetTableDataForBackupRequest(QlmWebServiceUtils.soapExtension, t, filter, maxRecords, compressedDataSet);
					var client = GetServiceClient(webServiceUrl);
					QlmAspService.GetTableDataForBackupResponse resp = ExecuteWebService(client, s => s.GetTableDataForBackupAsync(request));
					compressedDataSet = resp.compressedDataSet;
					response = resp.result;
				}
				else
				{
					QlmLicenseLib.QlmWebService.QlmService service = GetWebService(webServiceUrl);

					QlmAspService.GetTableDataForBackupRequest wsRequest = new QlmAspService.GetTableDataForBackupRequest(QlmWebServiceUtils.soapExtension, t, filter, maxRecords, compressedDataSet);
					try
					{
						QlmAspService.GetTableDataForBackupResponse wsResponse = service.GetTableDataForBackupAsync(wsRequest).Result;
						compressedDataSet = wsResponse.compressedDataSet;
						response = wsResponse.result;
					}
					catch (AggregateException ae)
					{
						int hr = Marshal.GetHRForException(ae);
						// Same fallback as in GetCompressedDataSetEx2, but it calls
						// GetCompressedDataSet rather than a backup operation, so the bytes come
						// from the generic data set call and maxRecords is dropped.
						if (hr == unchecked((int)0x80131500))
						{
							QlmAspService.GetCompressedDataSetRequest cwsRequest = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, t, filter, compressedDataSet);
							QlmAspService.GetCompressedDataSetResponse cresponse = service.GetCompressedDataSetAsync(cwsRequest).Result;
							response = cresponse.result;
							compressedDataSet = cresponse.compressedDataSet;
						}
					}
				}
			}
			catch (WebException we)
			{
				// A WebException is thrown if the web service url is wrong or the web service is 
				// unreachable. We return the reason as the response.

				response = wsUtils.getWebExcetionReason(this, QlmWebServiceUtils.soapExtension, we, webServiceUrl);
			}
		}



		/// <summary>
		/// Cancels permanently a maintenance plan linked to an activation key.
		/// </summary>
		/// <param name="webServiceUrl">The web service that executes the request.</param>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="response">The response to the request.</param>
		/// <returns>True once the request has been handled; the response holds the outcome.</returns>
		public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
		{
			response = string.Empty;
			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);

			try
			{
				string a = wsUtils.encryptValue(activationKey, wsUtils.getEncryptionKey(), encryptionEncoding);

				if ( UseHttps(webServiceUrl) )
				{
					QlmAspService.CancelMaintenancePlanRequest request = new QlmAspService.CancelMaintenancePlanRequest(QlmWebServiceUtils.soapExtension, a);
					var client = GetServiceClient(webServiceUrl);
					QlmAspService.CancelMaintenancePlanResponse resp = ExecuteWebService(client, s => s.CancelMaintenancePlanAsync(request));
					response = resp.result;
				}
				else
				{
					QlmLicenseLib.QlmWebService.QlmService service = GetWebService(webServiceUrl);
					QlmAspService.CancelMaintenancePlanResponse wsResult = service.CancelMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, a).Result;
					response = wsResult.result;
				}
			}
			catch (WebException we)
			{
				// A WebException is thrown if the web service url is wrong or the web service is 
				// unreachable. We return the reason as the response.
				response = wsUtils.getWebExcetionReason(this, QlmWebServiceUtils.soapExtension, we, webServiceUrl);
			}
			// Always true, even after a WebException; the outcome is only in response.
			return true;
		}


		/// <summary>
		/// Encrypts fieldValue but sends fieldName as given, then returns whatever handleResponse
		/// makes of the server reply, including a connection error text from the catch.
		/// </summary>
		public bool EnableGeneric(string webServiceUrl, string fieldName, string fieldValue, bool enable, out string response)
		{
			response = string.Empty;
			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);

			try
			{
				// Only the value is encrypted, so fieldName must be a name the server accepts in
				// clear form.
				string data = wsUtils.encryptValue(fieldValue, wsUtils.getEncryptionKey(), encryptionEncoding);

				if ( UseHttps(webServiceUrl) )
				{
					QlmAspService.EnableGenericRequest request = new QlmAspService.EnableGenericRequest(QlmWebServiceUtils.soapExtension, fieldName, data, enable);
					var client = GetServiceClient(webServiceUrl);
					response = ExecuteWebService(client, s => s.EnableGenericAsync(request)).result;
				}
				else
				{
					QlmLicenseLib.QlmWebService.QlmService service = GetWebService(webServiceUrl);
					response = service.EnableGenericAsync(QlmWebServiceUtils.soapExtension, fieldName, data, enable).Result.result;
				}
			}
			catch (WebException we)
			{
				// A WebException is thrown if the web service url is wrong or the web service is 
				// unreachable. We return the reason as the response.
				response = wsUtils.getWebExcetionReason(this, QlmWebServiceUtils.soapExtension, we, webServiceUrl);
			}

			// The parsed license is thrown away; it exists only because handleResponse needs a ref
			// target to judge success.
			ILicenseInfo license = LicenseInfoFactory.CreateLicenseInfo();
			string message = string.Empty;

			return LicenseInfoParser.handleResponse(this, response, ref license, 
				out message);
		}

		/// <summary>
		/// Gets activation log string from database.
		/// </summary>
		/// <param name="webServiceUrl">Web service url.</param>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="dataSet">Activation log data set.</param>
		/// <param name="response">Response from web service.</param>
		public void GetActivationLog(string webServiceUrl, string activationKey, ref string dataSet, out string response)
		{
			response = string.Empty;
			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);

			try
			{
				string a = wsUtils.encryptValue(activationKey, wsUtils.getEncryptionKey(), encryptionEncoding);

				if ( UseHttps(webServiceUrl) )
				{
					// dataSet is passed in as the request value and then overwritten by the server
					// reply, so the ref argument is both input and output.
					QlmAspService.GetActivationLogRequest request = new QlmAspService.GetActivationLogRequest(QlmWebServiceUtils.soapExtension, a, dataSet);
					var client = GetServiceClient(webServiceUrl);
					QlmAspService.GetActivationLogResponse resp = ExecuteWebService(client, s => s.GetActivationLogAsync(request));
					response = resp.result;
					// On a WebException dataSet keeps the caller's value, since only response is
					// set in the catch.
					dataSet = resp.dataSet;
				}
				else
				{
					QlmLicenseLib.QlmWebService.QlmService service = GetWebService(webServiceUrl);
					QlmAspService.GetActivationLogRequest wsRequest = new QlmAspService.GetActivationLogRequest(QlmWebServiceUtils.soapExtension, a, dataSet);
					QlmAspService.GetActivationLogResponse wsResponse = service.GetActivationLogAsync(wsRequest).Result;
					response = wsResponse.result;
					dataSet = wsResponse.dataSet;
				}
			}
			catch (WebException we)
			{
				// A WebException is thrown if the web service url is wrong or the web service is 
				// unreachable. We return the reason as the response.
				response = wsUtils.getWebExcetionReason(this, QlmWebServiceUtils.soapExtension, we, webServiceUrl);
			}
		}


		/// <summary>
		/// Gets all systems activated by the activation key.
		/// </summary>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="message">The server response.</param>
		/// <returns>All systems activated by the activation key</returns>
		public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
		{
			// Returns null on a failed parse, an empty or unparsable data set, or a connection
			// error; message holds the reason in each case, and an empty array is never returned
			// by these paths.
			message = string.Empty;
			string dataSet = string.Empty;
			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);

			try
			{
				string a = wsUtils.encryptValue(activationKey, wsUtils.getEncryptionKey(), encryptionEncoding);

				string response = string.Empty;
				if ( UseHttps(webServiceUrl) )
				{
					QlmAspService.GetActivatedSystemsRequest request = new QlmAspService.GetActivatedSystemsRequest(QlmWebServiceUtils.soapExtension, a, dataSet);
					var client = GetServiceClient(webServiceUrl);
					QlmAspService.GetActivatedSystemsResponse resp = ExecuteWebService(client, s => s.GetActivatedSystemsAsync(request));
					response = resp.result;
					dataSet = resp.dataSet;
				}
				else
				{
					QlmLicenseLib.QlmWebService.QlmService service = GetWebService(webServiceUrl);
					QlmAspService.GetActivatedSystemsRequest wsRequest = new QlmAspService.GetActivatedSystemsRequest(QlmWebServiceUtils.soapExtension, a, dataSet);
					QlmAspService.GetActivatedSystemsResponse wsResponse = service.GetActivatedSystemsAsync(wsRequest).Result;
					response = wsResponse.result;
					dataSet = wsResponse.dataSet;
				}

				ILicenseInfo license = LicenseInfoFactory.CreateLicenseInfo();
				// The data set is read only when handleResponse reports success, so a rejected key
				// yields null even if the server sent rows.
				if ( LicenseInfoParser.handleResponse(this, response, ref license, 
					out message) == true)
				{
					if ( !string.IsNullOrEmpty(dataSet) )
					{
						// CreateLicenseRowCollection may return null for data it cannot read; that
						// case falls through to the null return.
						var dt = ClientFilters.CreateLicenseRowCollection(dataSet);
						if ( dt != null )
						{
							return ClientFilters.CreateLicenseInfoCollection(dt).ToArray();
						}
					}
				}
			}
			catch (WebException we)
			{
				// A WebException is thrown if the web service url is wrong or the web service is 
				// unreachable. We return the reason in the message.
				message = wsUtils.getWebExcetionReason(this, QlmWebServiceUtils.soapExtension, we, webServiceUrl);
			}

			return null;
		}
		#endregion

	}
	#endregion
}
