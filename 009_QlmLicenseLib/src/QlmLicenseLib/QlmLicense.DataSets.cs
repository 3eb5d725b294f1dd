namespace QlmLicenseLib
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Net;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using QlmAspService;
	using QlmLicenseLib.QlmWebService;

	/// <summary>
	/// This class is the primary means through which software publishers can communicate with the QLM server.
	/// Software publishers can retrieve server information, upload the product XML files for vendors and products,
	/// as well as retrieve details about activated systems and license keys.
	/// </summary>
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Update a QLM user account
		/// </summary>
		/// <param name="webServiceUrl">Web Service URL</param>
		/// <param name="userAccountName">Name of the admin account being updated</param>
		/// <param name="ua">User account being updated</param>
		/// <param name="message">(out) message associated with the operation result</param>
		/// <returns>bool</returns>
		public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
		{
			message = string.Empty;
			var response = string.Empty;

			DisplayNagDialog();

			// Account updates require the Enterprise API level. The upload and query calls in this
			// class only check the Professional level.
			CheckEnterpriseApi(webServiceUrl);

			try
			{
				// The account name goes out protected with the admin key on both server kinds. The
				// ua object itself is sent unprotected.
				var enUserAccountName = wsUtils.ProtectArgument(userAccountName, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UpdateUserAccount(this, GetWebServiceUrl(webServiceUrl), enUserAccountName, ua);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					response = proxy.UpdateUserAccountAsync(QlmWebServiceUtils.soapExtension, enUserAccountName, ua).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			var newKey = string.Empty;
			ILicenseInfo qliNewLci = new LicenseInfo();
			// ParseResults decides success from the server response. A WebException response built
			// above fails here, so transport errors return false with message filled.
			if(ParseResults(response, ref qliNewLci, ref message))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Delete a QLM user account
		/// </summary>
		/// <param name="webServiceUrl">Web Service URL</param>
		/// <param name="userAccountName">Name of the admin account being deleted</param>
		/// <param name="message">(out) message associated with the operation result</param>
		/// <returns>bool</returns>
		public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
		{
			message = string.Empty;
			var response = string.Empty;

			DisplayNagDialog();

			// Requires the Enterprise API level, the same as UpdateUserAccount.
			CheckEnterpriseApi(webServiceUrl);

			try
			{
				var enUserAccountName = wsUtils.ProtectArgument(userAccountName, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DeleteUserAccount(this, GetWebServiceUrl(webServiceUrl), enUserAccountName);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					response = proxy.DeleteUserAccountAsync(QlmWebServiceUtils.soapExtension, enUserAccountName).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			var newKey = string.Empty;
			ILicenseInfo qliNewLci = new LicenseInfo();
			// Success is decided by ParseResults. A caught WebException yields an error response
			// and therefore false.
			if (ParseResults(response, ref qliNewLci, ref message))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Upload product information
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="vendorsXml">XML string conforming to the LicenseActivation.xsd file</param>
		/// <param name="lastVendorUpdate">Operations only occur on vendor records modified since this date/time</param>
		/// <param name="response">Additional response information from the server</param>
		/// <returns>true if the server reports success, false otherwise</returns>
		public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate, out string response)
		{
			response = string.Empty;
			
			DisplayNagDialog();

			CheckProfessionalApi(webServiceUrl);

			try
			{
				// The whole XML payload is protected with the admin key before upload.
				var encryptedXml = wsUtils.ProtectArgument(vendorsXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UploadVendors(this, GetWebServiceUrl(webServiceUrl), encryptedXml, lastVendorUpdate);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					response = proxy.UploadVendorsAsync(QlmWebServiceUtils.soapExtension, encryptedXml, lastVendorUpdate).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			var newKey = string.Empty;
			ILicenseInfo qliCurrLci = new LicenseInfo();
			// The parse message goes into a local, so the raw server text stays in the response
			// out parameter.
			if (ParseResults(response, ref qliCurrLci, ref newKey))
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Upload eCommerce provider information
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="providersXml">XML string conforming to the LicenseActivation.xsd file</param>
		/// <param name="response">Additional response information from the server</param>
		/// <returns>true if the server reports success, false otherwise</returns>
		public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckProfessionalApi(webServiceUrl);

			try
			{
				var encryptedXml = wsUtils.ProtectArgument(providersXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UploadECommerceProviders(this, GetWebServiceUrl(webServiceUrl), encryptedXml);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					response = proxy.UploadECommerceProvidersAsync(QlmWebServiceUtils.soapExtension, encryptedXml).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			var newKey = string.Empty;
			ILicenseInfo qliCurrLci = new LicenseInfo();
			// The parse message goes into a local, so the raw server text stays in the response
			// out parameter.
			if (ParseResults(response, ref qliCurrLci, ref newKey))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Provides the caller with dataset information pertaining to features of a product, most notably which
		/// customers have which feature
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="features">Comma-delimited list of features to be used in the filter</param>
		/// <param name="licenseInfoFilter">Contains properties with non-NULL values that will be used to filter the list of License Key dataset</param>
		/// <param name="featureOperator">How the features should be evaluated against one another, like "and" or "or"</param>
		/// <param name="dataSet">(ref) dataset</param>
		/// <param name="response">Additional response information from the server</param>
		public void GetDataSetFromFeatures(string webServiceUrl, string features, LicenseInfo licenseInfoFilter, string featureOperator, ref string dataSet, out string response)
		{
			response = string.Empty;
			
			DisplayNagDialog();

			// Requires the Enterprise API level.
			CheckEnterpriseApi(webServiceUrl);

			try
			{
				// Only the features list is protected. filterXml and featureOperator are sent as
				// plain text.
				var enFeatures = wsUtils.ProtectArgument(features, wsUtils.AdminEncryptionKey, encryptionEncoding);
				var requestResponse = string.Empty;
				var filterXml = string.Empty;
				// A null filter sends an empty filter XML string.
				if (licenseInfoFilter != null)
				{
					filterXml = licenseInfoFilter.SerializeToXml();
				}
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetDataSetFromFeatures(this, GetWebServiceUrl(webServiceUrl), enFeatures, filterXml, featureOperator, ref dataSet);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetDataSetFromFeaturesRequest(QlmWebServiceUtils.soapExtension, enFeatures, filterXml, featureOperator, dataSet);
					var requestResult = proxy.GetDataSetFromFeaturesAsync(request).Result;
					response = requestResult.result;
					dataSet = requestResult.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Retrieve a dataset from the server based on a filter
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="filter">SQL filter</param>
		/// <param name="dataSet">(ref) DataSet</param>
		/// <param name="response">Additional response information from the server</param>
		public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
		{
			response = string.Empty;
			// Clearing dataSet first discards the caller's ref value. Both server paths then start
			// from an empty string.
			dataSet = string.Empty;

			DisplayNagDialog();

			CheckProfessionalApi(webServiceUrl);

			try
			{
				// Prefixes " where " unless the trimmed filter already starts with it,
				// case-insensitively. For example "  Active=1" becomes " where Active=1". A filter
				// starting with "order" would also get the prefix here, unlike the compressed
				// variants. Null or empty passes through unchanged.
				if (!string.IsNullOrEmpty(filter))
				{
					filter = filter.TrimStart();
					if (filter.ToLower().StartsWith("where") == false)
					{
						filter = " where " + filter;
					}
				}

				// The table is fixed to LicenseKeys. Like every argument name sent to the server,
				// it goes out protected with the admin key.
				var enTable = wsUtils.ProtectArgument("LicenseKeys", wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetDataSet(this, GetWebServiceUrl(webServiceUrl), enTable, filter, ref dataSet);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetDataSetRequest(QlmWebServiceUtils.soapExtension, enTable, filter, dataSet);
					var requestResponse = proxy.GetDataSetAsync(request).Result;
					response = requestResponse.result;
					dataSet = requestResponse.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}


		/// <summary>
		/// Retrieve a dataset from the server based on a filter.
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="table">Name of table to be queried</param>
		/// <param name="filter">SQL filter</param>
		/// <param name="dataSet">(ref) dataset</param>
		/// <param name="response">Additional response information from the server</param>
		public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
		{
			response = string.Empty;
			// Clearing dataSet first discards the caller's ref value before the request.
			dataSet = string.Empty;

			DisplayNagDialog();

			CheckProfessionalApi(webServiceUrl);

			try
			{
				// Same normalization as GetDataSet: leading whitespace is trimmed and " where " is
				// added when missing.
				if (!string.IsNullOrEmpty(filter))
				{
					filter = filter.TrimStart();
					if (filter.ToLower().StartsWith("where") == false)
					{
						filter = " where " + filter;
					}
				}

				var enTable = wsUtils.ProtectArgument(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetDataSet(this, GetWebServiceUrl(webServiceUrl), enTable, filter, ref dataSet);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetDataSetRequest(QlmWebServiceUtils.soapExtension, enTable, filter, dataSet);
					var requestResponse = proxy.GetDataSetAsync(request).Result;
					response = requestResponse.result;
					dataSet = requestResponse.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}


		/// <summary>
		/// Retrieve a dataset from the server based on a filter. This call has more options and overrides
		/// the number of rows of a table being returned.
		/// </summary>
		/// <param name="webServiceUrl">Web Service URL</param>
		/// <param name="table">Name of the table to be queried</param>
		/// <param name="filter">SQL filter</param>
		/// <param name="maxRecords">Max number of records to be returned</param>
		/// <param name="distinctFieldValue">When maxRecords > 0, field used to determine unique records i.e. table.id</param>
		/// <param name="uniqueIDField">When maxRecords > 0 and distinctFieldValue is not empty, this field is used to count the number of records in the current batch of records to determine when to reset the distinctFieldValue</param>
		/// <param name="dataSet">DataSet</param>
		/// <param name="response">Additional response information from the server</param>
		public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, string distinctFieldValue,
									 string uniqueIDField, ref string dataSet, out string response)
		{

			response = string.Empty;
			// Clearing dataSet first discards the caller's ref value before the request.
			dataSet = string.Empty;

			DisplayNagDialog();

			// Requires the Enterprise API level, unlike GetDataSet and GetDataSetEx, which check
			// only the Professional level.
			CheckEnterpriseApi(webServiceUrl);

			try
			{
				// Same normalization as GetDataSet: leading whitespace is trimmed and " where " is
				// added when missing.
				if (!string.IsNullOrEmpty(filter))
				{
					filter = filter.TrimStart();
					if (filter.ToLower().StartsWith("where") == false)
					{
						filter = " where " + filter;
					}
				}

				var enTable = wsUtils.ProtectArgument(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetDataSetEx2(this, GetWebServiceUrl(webServiceUrl), enTable, filter, maxRecords, distinctFieldValue, uniqueIDField, ref dataSet);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetDataSetEx2Request(QlmWebServiceUtils.soapExtension, enTable, filter, maxRecords, distinctFieldValue, uniqueIDField, dataSet);
					var requestResponse = proxy.GetDataSetEx2Async(request).Result;
					response = requestResponse.result;
					dataSet = requestResponse.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}



		/// <summary>
		/// Retrieve a compressed dataset from the server based on a filter
		/// </summary>
		/// <param name="webServiceUrl">Web Service URL</param>
		/// <param name="table">Name of the table to be queried</param>
		/// <param name="filter">SQL filter</param>
		/// <param name="dataSet">(ref) dataSet</param>
		/// <param name="response">Additional response information from the server</param>
		public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
		{
			response = string.Empty;
			// maxRecords of -1 is passed through to the server unchanged. It is the value this
			// overload uses to request no explicit limit.
			this.GetCompressedDataSetEx(webServiceUrl, table, filter, -1, ref dataSet, out response);
		}


		/// <summary>
		/// Retrieve a compressed dataset from the server based on a filter, allowing for maxRecord results to be returned.
		/// </summary>
		/// <param name="webServiceUrl">Web Service URL</param>
		/// <param name="table">Name of the table to be queried</param>
		/// <param name="filter">SQL filter</param>
		/// <param name="maxRecords">Max number of records to be returned</param>
		/// <param name="dataSet">(ref) dataSet</param>
		/// <param name="response">Additional response information from the server</param>
		public void GetCompressedDataSetEx(string webServiceUrl, string table, string filter, int maxRecords, ref string dataSet, out string response)
		{
			response = string.Empty;
			dataSet = string.Empty;

			byte[] compressedDataset;
			this.GetCompressedDataSetEx2(webServiceUrl, table, filter, maxRecords, out compressedDataset, out response);
			// compressedDataSet stays null when the call fails or the server returns nothing. In
			// that case dataSet remains empty instead of being unzipped.
			if (compressedDataset != null)
			{
				dataSet = UnzipByteArrayToString(compressedDataset);
			}
		}


		/// <summary>
		/// Retrieve a compressed dataset from the server based on a filter, allowing for maxRecord results to be returned.
		/// </summary>
		/// <param name="webServiceUrl">Web Service URL</param>
		/// <param name="table">Name of the table to be queried</param>
		/// <param name="filter">SQL filter</param>
		/// <param name="maxRecords">Max number of records to be returned</param>
		/// <param name="compressedDataSet">(ref) dataSet</param>
		/// <param name="response">Additional response information from the server</param>
		public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
		{
			response = string.Empty;
			
			DisplayNagDialog();

			CheckProfessionalApi(webServiceUrl);

			// Assigned before the try so that the out parameter is always set, even when a
			// WebException is caught.
			compressedDataSet = null;
			try
			{
				// Filters starting with "where" or "order" (any case, leading spaces ignored) pass
				// through unchanged, so an ORDER BY-only clause is allowed. Anything else is
				// prefixed, e.g. "id > 5" becomes " where id > 5".
				if (!string.IsNullOrEmpty(filter) &&
					!(filter.ToLower().TrimStart().StartsWith("where")
					  || filter.ToLower().TrimStart().StartsWith("order")))
				{
					filter = " where " + filter;
				}

				var enTable = wsUtils.ProtectArgument(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetCompressedDataSetEx(this, GetWebServiceUrl(webServiceUrl), enTable, filter, maxRecords, out compressedDataSet);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetCompressedDataSetExRequest(QlmWebServiceUtils.soapExtension, enTable, filter, maxRecords, compressedDataSet);
					try
					{
						var requestResponse = proxy.GetCompressedDataSetExAsync(request).Result;
						response = requestResponse.result;
						compressedDataSet = requestResponse.compressedDataSet;
					}
					catch (AggregateException aex)
					{
						// -2146233088 (COR_E_EXCEPTION) is read as the SOAP server not knowing
						// GetCompressedDataSetEx. The retry uses the older call, which takes no
						// maxRecords, so the row limit is dropped. Other AggregateExceptions are
						// swallowed and leave compressedDataSet null and response empty.
						if (System.Runtime.InteropServices.Marshal.GetHRForException(aex) == -2146233088)
						{
							// the other side is an older version of the web service
							var request2 = new GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, enTable, filter, compressedDataSet);
							var requestResponse2 = proxy.GetCompressedDataSetAsync(request2).Result;
							response = requestResponse2.result;
							compressedDataSet = requestResponse2.compressedDataSet;
						}
					}
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Retrieve a compressed dataset from the server based on a filter, allowing for maxRecord results to be returned.
		/// </summary>
		/// <param name="webServiceUrl">Web Service URL</param>
		/// <param name="table">Name of the table to be queried</param>
		/// <param name="filter">SQL filter</param>
		/// <param name="maxRecords">Max number of records to be returned</param>
		/// <param name="compressedDataSet">(ref) dataSet</param>
		/// <param name="response">Additional response information from the server</param>
		public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
		{
			response = string.Empty;
			
			DisplayNagDialog();

			CheckProfessionalApi(webServiceUrl);

			// Assigned before the try so that the out parameter is always set, even when a
			// WebException is caught.
			compressedDataSet = null;
			try
			{
				if (!string.IsNullOrEmpty(filter) &&
					!(filter.ToLower().TrimStart().StartsWith("where")
					  || filter.ToLower().TrimStart().StartsWith("order")))
				{
					filter = " where " + filter;
				}

				var enTable = wsUtils.ProtectArgument(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetTableDataForBackup(this, GetWebServiceUrl(webServiceUrl), enTable, filter, maxRecords, out compressedDataSet);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetTableDataForBackupRequest(QlmWebServiceUtils.soapExtension, enTable, filter, maxRecords, compressedDataSet);
					try
					{
						var requestResponse = proxy.GetTableDataForBackupAsync(request).Result;
						response = requestResponse.result;
						compressedDataSet = requestResponse.compressedDataSet;
					}
					catch (AggregateException aex)
					{
						// Same fallback as GetCompressedDataSetEx2. An older server gets
						// GetCompressedDataSet, which ignores maxRecords and is not a
						// backup-specific call.
						if (System.Runtime.InteropServices.Marshal.GetHRForException(aex) == -2146233088)
						{
							// the other side is an older version of the web service
							var request2 = new GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, enTable, filter, compressedDataSet);
							var requestResponse2 = proxy.GetCompressedDataSetAsync(request2).Result;
							response = requestResponse2.result;
							compressedDataSet = requestResponse2.compressedDataSet;
						}
					}
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Cancel a maintenance plan
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="activationKey">The customer's activation key</param>
		/// <param name="response">Additional response information from the server</param>
		/// <returns>true</returns>
		public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckProfessionalApi(webServiceUrl);

			try
			{
				var encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.CancelMaintenancePlanByKey(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					// The SOAP result is discarded and response stays empty on this path. Only the
					// .NET Core path fills response.
					var error = proxy.CancelMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey).Result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			// Always true, even after a WebException. Failures show only through response.
			return true;
		}


		/// <summary>
		/// Enable/disable generic SLS robot triggering
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="fieldName">Field on the LicenseKey to be updated</param>
		/// <param name="fieldValue">Value on the license key that identifies the customer</param>
		/// <param name="enable">True to enable, false to disable</param>
		/// <param name="response">Additional response information from the server</param>
		/// <returns>true if the server reports success, false otherwise</returns>
		public bool EnableGeneric(string webServiceUrl, string fieldName, string fieldValue, bool enable, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckProfessionalApi(webServiceUrl);

			try
			{
				var enFieldValue = wsUtils.ProtectArgument(fieldValue, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					// fieldName is sent in clear text and only fieldValue is protected, on both
					// server paths.
					response = QlmLicenseWebServiceExtensions.EnableGenericFeature(this, GetWebServiceUrl(webServiceUrl), fieldName, enFieldValue, enable);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					response = proxy.EnableGenericAsync(QlmWebServiceUtils.soapExtension, fieldName, enFieldValue, enable).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			// Success depends only on parsing the response. The parsed license info and message
			// are discarded.
			ILicenseInfo qliLici = new LicenseInfo();
			var message = string.Empty;
			return ParseResults(response, ref qliLici, ref message);
		}


		/// <summary>
		/// Retrieve activation log for a given activation key
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="activationKey">The customer's activation key</param>
		/// <param name="dataSet">(ref) dataSet</param>
		/// <param name="response">Additional response information from the server</param>
		public void GetActivationLog(string webServiceUrl, string activationKey, ref string dataSet, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckProfessionalApi(webServiceUrl);

			try
			{
				// The activation log uses the communication key rather than the admin key that the
				// other admin calls use. The server must decrypt with the matching key.
				var enActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetActivationLog(this, GetWebServiceUrl(webServiceUrl), enActivationKey, ref dataSet);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetActivationLogRequest(QlmWebServiceUtils.soapExtension, enActivationKey, dataSet);
					var requestResult = proxy.GetActivationLogAsync(request).Result;
					response = requestResult.result;
					dataSet = requestResult.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Retrieve the array of activated systems for the activation key
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="activationKey">The customer's activation key</param>
		/// <param name="message">(out) message associated with the operation result</param>
		/// <returns>ILicenseInfo[]</returns>
		public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
		{
			var response = string.Empty;
			var dataSet = string.Empty;
			message = string.Empty;
			List<ILicenseInfo> qlis = null;

			DisplayNagDialog();

			CheckProfessionalApi(webServiceUrl);

			try
			{
				// Protected with the communication key, the same way as GetActivationLog.
				var enActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetActivatedSystems(this, GetWebServiceUrl(webServiceUrl), enActivationKey, ref dataSet);
				}
				else
				{
					var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetActivatedSystemsRequest(QlmWebServiceUtils.soapExtension, enActivationKey, dataSet);
					var requestResponse = proxy.GetActivatedSystemsAsync(request).Result;
					response = requestResponse.result;
					dataSet = requestResponse.dataSet;
				}
				ILicenseInfo currLci = new LicenseInfo();
				// The dataset is parsed only when the server result parses as success and data was
				// returned. Otherwise the method returns null, not an empty array.
				if (ParseResults(response, ref currLci, ref message) && !string.IsNullOrEmpty(dataSet))
				{
					var errorMessage = string.Empty;
					qlis = LicenseInfo.LoadLicenseInfoListFromDataset(dataSet, out errorMessage);
				}
			}
			catch (WebException ex)
			{
				// The error response is built but not returned. Callers only see null, and message
				// keeps whatever ParseResults set.
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			if (qlis != null)
			{
				return qlis.ToArray();
			}

			return null;
		}

		/// <summary>
		/// Retrieve general server information
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="qlmVersion">(out) Version of the database schema</param>
		/// <param name="productVersion">(out) Version of the product</param>
		/// <param name="productLastUpdate">(out) Local date/time of last product update</param>
		/// <param name="affiliatesLastUpdate">(out) Local date/time of last affiliate update</param>
		/// <returns>true if the server reports success, false otherwise</returns>
		public bool GetServerInfo(string webServiceUrl,
					 out string qlmVersion,
					 out string productVersion,
					 out DateTime productLastUpdate,
					 out DateTime affiliatesLastUpdate)
		{
			var serverLicenseKey = string.Empty;
			var portalLicenseKey = string.Empty;
			var webServiceVersion = string.Empty;
			var portalLicenseKeys = string.Empty;

			DateTime dateLastCustomersUpdate, dateLastOrganizationsUpdate, dateLastEmailTemplatesUpdate;
			// Only the four basic outputs reach the caller. The remaining GetServerInfoEx2 outputs
			// are dropped.
			return GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys, out dateLastCustomersUpdate, out dateLastOrganizationsUpdate, out dateLastEmailTemplatesUpdate);
		}

		/// <summary>
		/// Variant built on GetServerInfoEx, which reports only the four basic fields. Any
		/// exception, including one from the API checks, yields false.
		/// </summary>
		private bool TryGetServerInfo(string webServiceUrl,
					 out string qlmVersion,
					 out string productVersion,
					 out DateTime productLastUpdate,
					 out DateTime affiliatesLastUpdate)
		{
			var result = false;
			qlmVersion = string.Empty;
			productVersion = string.Empty;
			productLastUpdate = DateTime.MinValue;
			affiliatesLastUpdate = DateTime.MinValue;

			try
			{
				DisplayNagDialog();

				CheckProfessionalApi(webServiceUrl);

				try
				{
					if (UseNetCoreServer(webServiceUrl))
					{
						// The .NET Core helper fills the ref arguments directly. Success is
						// assumed once it returns.
						QlmLicenseWebServiceExtensions.GetServerInfoEx(this, GetWebServiceUrl(webServiceUrl), ref qlmVersion, ref productVersion, ref productLastUpdate, ref affiliatesLastUpdate);
						result = true;
					}
					else
					{
						var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
						var getServerInfoRequest = new GetServerInfoExRequest(QlmWebServiceUtils.soapExtension, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate);
						var qlmResponse = proxy.GetServerInfoExAsync(getServerInfoRequest).Result;
						qlmVersion = qlmResponse.dbVersion;
						productVersion = qlmResponse.productVersion;
						productLastUpdate = qlmResponse.dateLastProductUpdate;
						affiliatesLastUpdate = qlmResponse.dateLastAffiliatesUpdate;
						result = true;
					}
				}
				catch (WebException)
				{
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Retrieve general server information
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="qlmVersion">(out) Version of the database schema</param>
		/// <param name="productVersion">(out) Version of the product</param>
		/// <param name="productLastUpdate">(out) Local date/time of last product update</param>
		/// <param name="affiliatesLastUpdate">(out) Local date/time of last affiliate update</param>
		/// <param name="serverLicenseKey">(out) contains the public key that can be used by a client to encrypt API calls.</param>
		/// <param name="portalLicenseKey">(out) if the api key of the web portal is passed in, this construction is always the only
		/// way to retrieve a portal license key.</param>
		/// <param name="webServiceVersion">(out) current version of the public web service</param>
		/// <param name="portalLicenseKeys">(out) comma-delimited list of all portal license keys</param>
		/// <returns>true if the server reports success, false otherwise</returns>
		public bool GetServerInfoEx(string webServiceUrl,
					  out string qlmVersion,
					  out string productVersion,
					  out DateTime productLastUpdate,
					  out DateTime affiliatesLastUpdate,
					  out string serverLicenseKey,
					  out string portalLicenseKey,
					  out string webServiceVersion,
					  out string portalLicenseKeys)
		{

			// These three dates are discarded after the call. They exist only to satisfy
			// GetServerInfoEx2's signature.
			DateTime dateLastCustomersUpdate = DateTime.MinValue;
			DateTime dateLastOrganizationsUpdate = DateTime.MinValue;
			DateTime dateLastEmailTemplatesUpdate = DateTime.MinValue;

			portalLicenseKeys = string.Empty;
			qlmVersion = string.Empty;
			productVersion = string.Empty;
			productLastUpdate = DateTime.MinValue;
			affiliatesLastUpdate = DateTime.MinValue;
			serverLicenseKey = string.Empty;
			webServiceVersion = string.Empty;
			portalLicenseKeys = string.Empty;
			portalLicenseKey = string.Empty;

			// GetServerInfoEx2 assigns every out value itself, so the defaults above are
			// overwritten.
			return GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate,
				out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys, out dateLastCustomersUpdate, out dateLastOrganizationsUpdate, out dateLastEmailTemplatesUpdate);
		}


		/// <summary>
		/// Retrieve general server information
		/// </summary>
		/// <param name="webServiceUrl">The Web Service URL</param>
		/// <param name="qlmVersion">(out) Version of the database schema</param>
		/// <param name="productVersion">(out) Version of the product</param>
		/// <param name="productLastUpdate">(out) Local date/time of last product update</param>
		/// <param name="affiliatesLastUpdate">(out) Local date/time of last affiliate update</param>
		/// <param name="serverLicenseKey">(out) contains the public key that can be used by a client to encrypt API calls.</param>
		/// <param name="portalLicenseKey">(out) if the api key of the web portal is passed in, this construction is always the only
		/// way to retrieve a portal license key.</param>
		/// <param name="webServiceVersion">(out) current version of the public web service</param>
		/// <param name="portalLicenseKeys">(out) comma-delimited list of all portal license keys</param>
		/// <param name="dateLastCustomersUpdate">(out) date/time of the last time the Customers dataset was modified</param>
		/// <param name="dateLastOrganizationsUpdate">(out) date/time of the last time the Organizations dataset was modified</param>
		/// <param name="dateLastEmailTemplatesUpdate">(out) date/time of the last time the EmailTemplates dataset was modified</param>
		/// <returns>true if the server reports success, false otherwise</returns>
		public bool GetServerInfoEx2(string webServiceUrl,
				  out string qlmVersion,
				  out string productVersion,
				  out DateTime productLastUpdate,
				  out DateTime affiliatesLastUpdate,
				  out string serverLicenseKey,
				  out string portalLicenseKey,
				  out string webServiceVersion,
				  out string portalLicenseKeys,
				  out DateTime dateLastCustomersUpdate,
				  out DateTime dateLastOrganizationsUpdate,
				  out DateTime dateLastEmailTemplatesUpdate)
		{
			// All outputs are preset so that a swallowed exception still leaves defined values:
			// empty strings and DateTime.MinValue.
			var result = false;
			qlmVersion = string.Empty;
			productVersion = string.Empty;
			productLastUpdate = DateTime.MinValue;
			affiliatesLastUpdate = DateTime.MinValue;
			serverLicenseKey = string.Empty;
			portalLicenseKey = string.Empty;
			portalLicenseKeys = string.Empty;
			webServiceVersion = string.Empty;
			dateLastCustomersUpdate = DateTime.MinValue;
			dateLastOrganizationsUpdate = DateTime.MinValue;
			dateLastEmailTemplatesUpdate = DateTime.MinValue;


			// The outer catch-all also swallows failures from DisplayNagDialog and
			// CheckProfessionalApi, so an unsupported edition returns false instead of throwing.
			try
			{
				DisplayNagDialog();

				CheckProfessionalApi(webServiceUrl);

				try
				{
					var tr = new QLM.Internal.LicenseCheck();
					// The activation key of the running library is sent, protected with the admin
					// key. It is used only by the SOAP Ex3, Ex2 and Ex5 calls.
					var enActkey = wsUtils.ProtectArgument(tr.ActivationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

					if (UseNetCoreServer(webServiceUrl))
					{
						// On the .NET Core server every field comes from GetServerInfoEx5. A null
						// result leaves all outputs at their defaults and the method returns
						// false.
						var serverInfo = GetServerInfoEx5(GetWebServiceUrl(webServiceUrl));
						if (serverInfo != null)
						{
							qlmVersion = serverInfo.DbVersion;
							productVersion = serverInfo.ProductVersion;
							productLastUpdate = serverInfo.LastProductUpdate;
							affiliatesLastUpdate = serverInfo.LastAffiliatesUpdate;
							serverLicenseKey = serverInfo.LicenseKey;
							portalLicenseKey = serverInfo.PortalLicenseKey;
							webServiceVersion = serverInfo.WebServiceVersion;
							portalLicenseKeys = serverInfo.PortalLicenseKeys;
							dateLastCustomersUpdate = serverInfo.LastCustomersUpdate;
							dateLastOrganizationsUpdate = serverInfo.LastOrganizationsUpdate;
							dateLastEmailTemplatesUpdate = serverInfo.LastEmailTemplatesUpdate;
							result = true;
						}
					}
					else
					{
						var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
						try
						{
							// The three dataset-update dates are not part of the Ex3 response, so
							// on the SOAP path they stay at MinValue.
							var getServerInfoRequest = new GetServerInfoEx3Request(QlmWebServiceUtils.soapExtension, enActkey, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion, portalLicenseKeys);
							var qlmResponse = proxy.GetServerInfoEx3Async(getServerInfoRequest).Result;
							qlmVersion = qlmResponse.dbVersion;
							productVersion = qlmResponse.productVersion;
							productLastUpdate = qlmResponse.dateLastProductUpdate;
							affiliatesLastUpdate = qlmResponse.dateLastAffiliatesUpdate;
							serverLicenseKey = qlmResponse.serverLicenseKey;
							portalLicenseKey = qlmResponse.portalLicenseKey;
							portalLicenseKeys = qlmResponse.portalLicenseKeys;
							webServiceVersion = qlmResponse.webServiceVersion;
						}
						catch (AggregateException aex)
						{
							// GetHRForException returning -2146233088 (the generic COR_E_EXCEPTION
							// HRESULT) is taken to mean the SOAP server lacks GetServerInfoEx3.
							// The call is retried with the Ex2 contract, which returns no
							// portalLicenseKeys. Any other AggregateException is swallowed here
							// and result still becomes true.
							if (System.Runtime.InteropServices.Marshal.GetHRForException(aex) == -2146233088)
							{
								// the other side is an older version of Web Service
								var getServerInfoRequest = new GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, enActkey, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);
								var qlmResponse = proxy.GetServerInfoEx2Async(getServerInfoRequest).Result;
								qlmVersion = qlmResponse.dbVersion;
								productVersion = qlmResponse.productVersion;
								productLastUpdate = qlmResponse.dateLastProductUpdate;
								affiliatesLastUpdate = qlmResponse.dateLastAffiliatesUpdate;
								serverLicenseKey = qlmResponse.serverLicenseKey;
								portalLicenseKey = qlmResponse.portalLicenseKey;
								webServiceVersion = qlmResponse.webServiceVersion;
							}
						}
						// Set even when the AggregateException did not match the fallback HRESULT.
						// A SOAP call that failed that way therefore reports success with default
						// outputs.
						result = true;
					}
				}
				catch (WebException)
				{
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Returns null when every path fails or the server returns no XML. Any exception is
		/// swallowed.
		/// </summary>
		public DbInfo GetServerInfoEx5(string webServiceUrl)
		{
			DbInfo dbInfo = null;
			string serverInfoXml = string.Empty;

			try
			{
				DisplayNagDialog();

				CheckProfessionalApi(webServiceUrl);

				try
				{
					var tr = new QLM.Internal.LicenseCheck();
					var enActkey = wsUtils.ProtectArgument(tr.ActivationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

					if (UseNetCoreServer(webServiceUrl))
					{
						// The .NET Core helper fills serverInfoXml by ref. It is parsed below,
						// after the try block.
						QlmLicenseWebServiceExtensions.GetServerInfoEx5(this, GetWebServiceUrl(webServiceUrl), enActkey, ref serverInfoXml);
					}
					else
					{
						var proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
						try
						{
							var getServerInfoRequest = new GetServerInfoEx5Request(QlmWebServiceUtils.soapExtension, enActkey, serverInfoXml);
							serverInfoXml = proxy.GetServerInfoEx5Async(getServerInfoRequest).Result.serverInfoXml;
						}
						catch (AggregateException aex)
						{
							if (System.Runtime.InteropServices.Marshal.GetHRForException(aex) == -2146233088)
							{
								dbInfo = new DbInfo();
								// Fallback for a SOAP server without GetServerInfoEx5. The fields
								// are filled through GetServerInfoEx2 as out arguments, so DbInfo
								// must expose them as fields, not properties. The bool result is
								// ignored, so a failed call still returns a DbInfo holding its
								// MinValue and empty defaults.
								GetServerInfoEx2(webServiceUrl,
									out dbInfo.DbVersion,
									out dbInfo.ProductVersion,
									out dbInfo.LastProductUpdate,
									out dbInfo.LastAffiliatesUpdate,
									out dbInfo.LicenseKey,
									out dbInfo.PortalLicenseKey,
									out dbInfo.WebServiceVersion,
									out dbInfo.PortalLicenseKeys,
									out dbInfo.LastCustomersUpdate,
									out dbInfo.LastOrganizationsUpdate,
									out dbInfo.LastEmailTemplatesUpdate);
							}
						}
					}
				}
				catch (WebException)
				{
				}
				// Only a non-empty XML payload replaces dbInfo. On the fallback path serverInfoXml
				// stays empty, so the object filled by GetServerInfoEx2 is kept.
				if (!string.IsNullOrEmpty(serverInfoXml))
				{
					dbInfo = new DbInfo();
					dbInfo.InitFromXml(serverInfoXml);
				}
			}
			catch
			{
			}
			return dbInfo;
		}
	}
}
