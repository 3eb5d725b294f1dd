using System;
using System.Data;
using System.Net;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.ComponentModel;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
    {
		#region Functions

		/// <summary>
		/// Updates the activation log info.
		/// </summary>
		/// <param name="webServiceUrl">The Webservice URL.
		/// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
		/// <param name="activationKey">The activation key. </param>
		/// <param name="computerID">The computer ID.</param>
		/// <param name="computerKey">The computer key.</param>
		/// <param name="computerName">The computer name.</param>
		/// <param name="licenseData">The license data.</param>
		/// <returns>true for success, false otherwise</returns>
		/// <exception cref="WebException"/>
		public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID,
				string computerKey, string computerName, string licenseData, out string response)
        {
            response = string.Empty;

			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			string enterpriseInstanceInfo = string.Empty;

			try
			{
				if (!string.IsNullOrEmpty(computerKey))
				{
					// Each present value is appended as a bracketed Element whose Name is the
					// numeric LogEventType value. The order is computer key, then computer ID,
					// then computer name. The value is inserted as-is, without XML escaping.
					enterpriseInstanceInfo = String.Format(@"[<Element Name=""" + (int)LogEventType.ComputerKey + @""" Value=""{0}""/>]", computerKey);
				}
				if (!string.IsNullOrEmpty(computerID))
				{
					enterpriseInstanceInfo += String.Format(@"[<Element Name=""" + (int)LogEventType.ComputerID + @""" Value=""{0}""/>]", computerID);
				}
				if (!string.IsNullOrEmpty(computerName))
				{
					enterpriseInstanceInfo += String.Format(@"[<Element Name=""" + (int)LogEventType.ComputerName + @""" Value=""{0}""/>]", computerName);
				}
				// The web service is only contacted when at least one of computerKey, computerID
				// or computerName is non-empty. With all three empty, response stays empty and the
				// method returns false without any network call.
				if (!string.IsNullOrEmpty(enterpriseInstanceInfo))
				{
					var activationKeyEnc = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
						// The .NET Core path passes the raw computer fields rather than the
						// enterpriseInstanceInfo string built above. Only the legacy SOAP path
						// sends that string.
						response = this.UpdateActivationLogInfo(GetWebServiceUrl(webServiceUrl), activationKeyEnc, computerID,
							computerKey, computerName, licenseData);
					}
					else
                    {
						var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

						// The legacy SOAP call blocks on .Result. Failures other than
						// WebException, including AggregateException wrapping a faulted call,
						// propagate to the caller.
						response = webservice.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, activationKeyEnc, licenseData,
							"Text", enterpriseInstanceInfo).Result.response;
					}
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
			}

			// Results are parsed only when a request was attempted. This mirrors the guard above
			// so an empty response is never parsed.
			if (!string.IsNullOrEmpty(enterpriseInstanceInfo))
			{
				ILicenseInfo licenseInfo = new LicenseInfo();
				string errorMessage = string.Empty;

				if (ParseResults(response, ref licenseInfo, ref errorMessage))
				{
					return true;
				}
				return false;
			}

			return false;
		}

        public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            ValidateOnWebService(webServiceUrl);

            try
            {
                // The new key is sent as an XML fragment with a single License element carrying an
                // ActivationKey attribute. The current key, encoded with the admin key, identifies
                // which license to change.
                var args = new IsXmlArgument();
                args.AddFullElement("License");
                args.AddAttribute("ActivationKey", newKey);
                args.EndFullElement();

                var request = args.GetStringFragment();

                var currentKeyEnc = wsUtils.EncodeRequestData(currentKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The final false and String.Empty arguments and the discarded out value apply
                    // only to this update. Only the response string is kept.
                    response = this.UpdateLicenseInfoEx2(GetWebServiceUrl(webServiceUrl), currentKeyEnc, request, false, String.Empty, out _);
                }
                else
                {
                    var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    response = webservice.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, currentKeyEnc, request, "Xml", string.Empty).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
 
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
			{
                return true;
			}

            return false;
        }

        /// <summary>
        /// Updates the logging level.
        /// </summary>
        /// <param name="webServiceUrl">The WebService URL.
        /// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
        /// <param name="loggingLevel">The logging level.</param>
        /// <returns>true for success, false otherwise</returns>
        /// <exception cref="WebException"/>
		public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
		{
			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			string response = string.Empty;
			try
			{
                // The encoded product name is discarded. Neither branch sends it.
                _ = wsUtils.EncodeRequestData(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
					response = this.UpdateLoggingLevel(GetWebServiceUrl(webServiceUrl), loggingLevel);
				}
				else
                {
					var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

					// The legacy service returns its reply in the result field, not response.
					response = webservice.UpdateLoggingLevelAsync(QlmWebServiceUtils.soapExtension, loggingLevel).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			string errorMessage = string.Empty;

			if (ParseResults(response, ref licenseInfo, ref errorMessage))
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// Updates the order status.
        /// </summary>
        /// <param name="webServiceUrl">The Webservice URL.
        /// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
        /// <param name="orderID">ID for the order.</param>
        /// <param name="orderStatus">Status of the order.</param>
        /// <returns>true for success, false otherwise</returns>
        /// <exception cref="WebException"/>
		public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			try
			{
				// The order ID is encoded with the admin key, while orderStatus is sent unencoded.
				var orderIDEnc = wsUtils.EncodeRequestData(orderID, wsUtils.AdminEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.UpdateOrderStatus(GetWebServiceUrl(webServiceUrl), orderIDEnc, orderStatus);
				}
				else
				{
					var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

					response = webservice.UpdateOrderStatusAsync(QlmWebServiceUtils.soapExtension, orderIDEnc, orderStatus).Result.response;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			string errorMessage = string.Empty;

			if (ParseResults(response, ref licenseInfo, ref errorMessage))
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// Upgrades the license by extending the license expiry date by the expirydduration number of days. 
		/// This method is called by the 'dealer' to for example sell the user a 'Professional' version on top of 
		/// an 'Standard' version or sell the user extra features.
        /// </summary>
        /// <param name="webServiceUrl">The Webservice URL.
        /// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">The Major version number.</param>
        /// <param name="minorVersion">The Minor version number.</param>
        /// <param name="qlmVersion">The QLM version number.</param>
        /// <param name="features">The features array. -1 will not change the current license feature information, otherwise it will overwrite whatever is currently in the license (specify what is in the license if you do not want it to be overwritten). To completely remove all features from the license specify an empty array</param>
        /// <param name="dtExpiry">The expiry date.</param>
        /// <param name="expiryDuration">Duration in days to extend the license by</param>
        /// <param name="comment">The comment.</param>
        /// <param name="newActivationKey">The new activation key.</param>
        /// <returns>true for success, false otherwise</returns>
        /// <exception cref="WebException"/>
		public bool UpgradeLicense(string webServiceUrl,  string activationKey, int productID, int majorVersion,
			int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration,
			string comment, out string newActivationKey, out string response)
		{
			response = string.Empty;

			bool retVal = false;
			newActivationKey = string.Empty;

			// The outer catch turns any non-WebException failure, including ones from
			// DisplayNagDialog or ValidateOnWebService, into a localized error in response with a
			// false return. Other methods in this file let such exceptions escape.
			try
			{
				DisplayNagDialog();

				ValidateOnWebService(webServiceUrl);

				try
				{
					var activationKeyEnc = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

					if (UseNetCoreServer(webServiceUrl))
					{
						// The features array goes straight to the server. Per the contract above,
						// -1 keeps the current features and an empty array clears them.
						response = this.UpgradeLicense(GetWebServiceUrl(webServiceUrl), activationKeyEnc, productID, majorVersion, minorVersion, qlmVersion,
							features, dtExpiry, expiryDuration, comment);
					}
					else
					{
						var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

						response = webservice.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, activationKeyEnc, productID, major_version: majorVersion, minor_version: minorVersion, qlm_version: qlmVersion,
							features: features, expiry_date: dtExpiry, expiry_duration:expiryDuration, comment: comment).Result.response;
					}
				}
				catch (WebException ex)
				{
					response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
				}

				ILicenseInfo licenseInfo = new LicenseInfo();
				string errorMessage = string.Empty;

				// The same response variable is passed as the error-message ref. Whatever
				// ParseResults writes there replaces the raw server response returned to the
				// caller.
				if (ParseResults(response, ref licenseInfo, ref response))
				{
					// The upgraded key is read from the parsed response. newActivationKey stays
					// empty whenever parsing fails.
					newActivationKey = licenseInfo.ActivationKey;
					retVal = true;
				}
			}
			catch (Exception ex)
			{
				response = string.Format(Resources.UT_ERROR_UPGRADE_ACTIVATION_KEY_N0, activationKey, ComUtils.GetLogString(ex));
			}

			return retVal;
		}

        /// <summary>
        /// Upgrades the license by extending the license expiry date by the expirydduration number of days. 
        /// This method is called by the 'dealer' to for example sell the user a 'Professional' version on top of an 'Standard' version or sell the user extra features.
        /// </summary>
        /// <param name="webServiceUrl">The Webservice URL.
        /// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">The Major version number.</param>
        /// <param name="minorVersion">The Minor version number.</param>
        /// <param name="qlmVersion">The QLM version number.</param>
        /// <param name="features">The features.  -1 will not change the current license feature information, otherwise it will overwrite whatever is currently in the license (specify what is in the license if you do not want it to be overwritten). To completely remove all features from the license specify an empty string.</param>
        /// <param name="dtExpiry">The expiry date.</param>
        /// <param name="expiryDuration">Expiry duration in days</param>
        /// <param name="comment">The comment.</param>
        /// <param name="newActivationKey">The new activation key.</param>
        /// <returns>true for success, false otherwise</returns>
        /// <exception cref="WebException"/>
		public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, int productID, int majorVersion,
			int minorVersion, string qlmVersion, string features, DateTime dtExpiry, int expiryDuration,
			string comment, out string newActivationKey, out string response)
		{
			response = string.Empty;

			bool retVal = false;
			newActivationKey = string.Empty;

			try
			{
				DisplayNagDialog();

					ValidateOnWebService(webServiceUrl);

				try
				{
					// The features string is turned into an array before either branch, so a
					// conversion failure lands in the outer catch rather than the WebException
					// handler.
					var fets = ConvertFeaturesToArray(features);
					var activationKeyEnc = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
						response = this.UpgradeLicenseEx(GetWebServiceUrl(webServiceUrl), activationKeyEnc, productID, majorVersion, minorVersion, qlmVersion,
							fets, dtExpiry, expiryDuration, comment);
					}
					else
                    {
						var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

						// The legacy path calls the same UpgradeLicenseEx endpoint as
						// UpgradeLicense, with the converted array.
						response = webservice.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, activationKeyEnc, productID, major_version: majorVersion, minor_version: minorVersion, qlm_version: qlmVersion,
							features: fets, expiry_date: dtExpiry, expiry_duration: expiryDuration, comment: comment).Result.response;
					}
				}
				catch (WebException ex)
				{
					response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
				}

				ILicenseInfo licenseInfo = new LicenseInfo();
				string errorMessage = string.Empty;

				// As in UpgradeLicense, response doubles as the error-message ref, so on failure
				// it can hold the parsed error text instead of the raw reply.
				if (ParseResults(response, ref licenseInfo, ref response))
				{
					newActivationKey = licenseInfo.ActivationKey;
					retVal = true;
				}
			}
			catch (Exception ex)
			{
				response = string.Format(Resources.UT_ERROR_UPGRADE_ACTIVATION_KEY_EX_N0, activationKey, ComUtils.GetLogString(ex));
			}

			return retVal;
		}

        /// <summary>
        /// Cancels maintenance plan by filter criteria.
        /// </summary>
        /// <param name="webServiceUrl">The Webservice URL.
        /// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
        /// <param name="filter">The filter.  For example: "where column= 'value'"</param>
        /// <returns>true for success, false otherwise</returns>
        /// <exception cref="WebException"/>
		public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);

			try
			{
				// The filter is sent encoded with the admin key. Its text is a where clause
				// interpreted by the server.
				var filterEnc = wsUtils.EncodeRequestData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.CancelMaintenancePlanByFilter(GetWebServiceUrl(webServiceUrl), filterEnc);
				}
				else
				{
					var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

					response = webservice.CancelMaintenancePlanByFilterAsync(QlmWebServiceUtils.soapExtension, filterEnc).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			string errorMessage = string.Empty;

			if (ParseResults(response, ref licenseInfo, ref errorMessage))
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// Gets the license info
        /// </summary>
        /// <param name="webServiceUrl">The Webservice URL.
        /// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="historyTable">Flag to view the history table for the license.</param>
        /// <param name="dataSet">The resulting data set transferred from the web server. This is the same as the DataSet parameter returned from LoadDataSetFromXml()</param>
        /// <param name="response">The response text from the web service.</param>
        /// <returns>A ILicenseInfo object for the license matching the key.</returns>
        /// <exception cref="WebException"/>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
			// This uses an empty computer ID and Basic extended info, so RemainingDeactivations is
			// never filled in from the response.
			return GetLicenseInfoEx(webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
		}

        /// <summary>
        /// Gets the license info
        /// </summary>
        /// <param name="webServiceUrl">The Webservice URL.
        /// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
        /// <param name="activationKey">The activation key.</param>
		/// <param name="computerID">The computer ID.</param>
		/// <param name="historyTable">Flag to view the history table for the license.</param>
        /// <param name="exLicenseInfo">Return extra information. A value of Basic will just return basic information about the license. RenewalDate will return the renewal date and MaintenanceKey will also return the extra fields in the result.</param>
        /// <param name="dataSet">The resulting data set transferred from the web server. This is the same as the DataSet parameter returned from LoadDataSetFromXml()</param>
        /// <param name="response">The response text from the web service.</param>
        /// <returns>A ILicenseInfo object for the license matching the key.</returns>
        /// <exception cref="WebException"/>
		public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable,
			ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
			response = string.Empty;
			dataSet = string.Empty;

			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			try
			{
				string filter = "ActivationKey";
				string behavior = "=";

				// A null or empty key returns null straight away with a localized error in
				// response, before any network call.
				if(string.IsNullOrEmpty(activationKey))
				{
					response = ConstructErrorResponse(Resources.LocalizedString81, null, webServiceUrl);
					return null;
				}
				else
				{
					// Dashes are stripped before encoding, so "AB-CD" and "ABCD" query the same
					// license.
					activationKey = activationKey.Replace("-", "");
				}
				
				string filterValue = String.Format(" '{0}' ", activationKey);

                if (UseNetCoreServer(webServiceUrl))
                {
					// On the .NET Core server path a history-table request only encodes the filter
					// and makes no call. response and dataSet stay empty, so
					// ConvertDataSetToLicenseInfo returns null.
					if (historyTable)
					{
						var filterEnc = wsUtils.EncodeRequestData(filter, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
					}
					else
                    {
						var activationKeyEnc = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

						response = this.GetLicenseKeyInformationEx(GetWebServiceUrl(webServiceUrl), activationKeyEnc, computerID, exLicenseInfo, ref dataSet);
                    }
				}
				else
				{
					var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

					if (historyTable)
                    {
						// The encoded filter is not passed on. The request below uses the
						// unencoded filter, behavior and filterValue.
						var filterEnc = wsUtils.EncodeRequestData(filter, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

						var ws_request = new QlmAspService.GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, filter, behavior, filterValue, historyTable, dataSet);
						var result = webservice.GetLicenseInfoAsync(ws_request).Result;

						response = result.result;
						dataSet = result.dataSet;
                    }
                    else
                    {
                        try
                        {
							var activationKeyEnc = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

							var ws_request = new QlmAspService.GetLicenseKeyInformationExRequest(QlmWebServiceUtils.soapExtension,
								activationKeyEnc, computerID, (int)exLicenseInfo, dataSet);
							var result = webservice.GetLicenseKeyInformationExAsync(ws_request).Result;

							response = result.result;
							dataSet = result.dataSet;
						}
                        catch (AggregateException aeex)
                        {
                            // Only an AggregateException whose HRESULT is this exact value
                            // triggers the fallback to GetLicenseInfo below. Any other
                            // AggregateException is swallowed here: response and dataSet stay as
                            // they were and no log entry is written.
                            if (Marshal.GetHRForException(aeex) == -2146233088)
                            {
								LogEvent(LogEventType.Info, ELogCode.Service_Error_UnknownMethodDefaulting,
									THIS_MODULE, "GetLicenseKeyInformation method not found on server. Trying GetLicenseInfo...");

								// The fallback sends the plain filter and filterValue, not the
								// encoded key. So the server gets the activation key with dashes
								// removed and wrapped in spaces and single quotes, e.g. "ABC-123"
								// becomes " 'ABC123' ".
								var ws_request = new QlmAspService.GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, filter, behavior, filterValue, historyTable, dataSet);
								var result = webservice.GetLicenseInfoAsync(ws_request).Result;

								response = result.result;
								dataSet = result.dataSet;
							}
                        }
                        catch (Exception ex)
                        {
                            LogEvent(LogEventType.Error, ELogCode.Service_Error_Method_Failed, THIS_MODULE,
                                String.Format("Exception in GetLicenseKeyInformation: {0},", ex.Message));
                        }
                    }
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
				LogEvent(LogEventType.Error, ELogCode.Service_Error_WebException, THIS_MODULE, 
					String.Format("Exception in GetLicenseKeyInformation: {0},", ex.Message));
			}
			catch (Exception ex)
			{
				LogEvent(LogEventType.Error, ELogCode.Service_Error,
					THIS_MODULE, String.Format("Exception in GetLicenseKeyInformation: {0},", ex.Message));

				// Non-web failures get a connection-style error response rather than the
				// WebException format above.
				response = ConstructConnectionErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
			}

			// The result is null whenever dataSet is empty or has no rows, even when response
			// holds a server error.
			return ConvertDataSetToLicenseInfo(activationKey, response, dataSet, exLicenseInfo);
        }

        /// <summary>
        /// Converts the DataSet (xmldataset) returned from a query to the QlmService server to a LicenseInfo object.
        /// </summary>
        /// <param name="response">The response string used incase none of the fields exists in the DataSet.</param>
        /// <param name="dataSet">The DataSet in xml string format.</param>
        /// <param name="exLicenseInfo">Additional license information to convert.</param>
        /// <returns>A LicenseInfo object containing all the information about the license in the dataset.</returns>
		private ILicenseInfo ConvertDataSetToLicenseInfo(string activationKey, string response, string dataSet,
			ExtendedLicenseInformation exLicenseInfo)
        {
            ILicenseInfo licInfo = null;
			// An empty dataSet means nothing was returned, so null is returned and nothing is
			// logged.
			if (string.IsNullOrEmpty(dataSet))
            {
                return null;
			}

			try
			{
				var ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
				if((ds != null) && (ds.Tables.Count > 0))
				{
					if(ds.Tables[0].Rows.Count > 0)
					{
						// Only the first row of the first table is used. Any further matching rows
						// are ignored.
						var row = ds.Tables[0].Rows[0];

						licInfo = new LicenseInfo();
						licInfo.Initialize(row);

						// Bit 1 of the extended info flags requests RemainingDeactivations. That
						// value comes from parsing the response text, not from the dataset row.
						if(HasAnyFlag(1, (int)exLicenseInfo))
						{
							ILicenseInfo extraInfo = new LicenseInfo();
							string errorMsg = string.Empty;

							if (ParseResults(response, ref extraInfo, ref errorMsg))
							{
								licInfo.RemainingDeactivations = extraInfo.RemainingDeactivations;
							}
						}
					}
					else
					{
						LogEvent(LogEventType.Warning, ELogCode.Service_Warning_None,
							THIS_MODULE, $"No license found for activation key: {activationKey}. Dataset: {dataSet}");
					}
				}
				else
				{
					LogEvent(LogEventType.Warning, ELogCode.Service_Warning_NoData,
						THIS_MODULE, $"No license found for activation key: {activationKey}. Dataset: {dataSet}");
				}
			}
			catch (Exception ex)
			{
				LogEvent(LogEventType.Error, ELogCode.Service_Error_DataConversion, THIS_MODULE,
					String.Format("Exception in ConvertDataSetToLicenseInfo: {0},", ex.Message));
			}

			return licInfo;
		}

        /// <summary>
        /// Gets the activation log license info based on the paramters computerID and which activation key was used to activation the license..
        /// </summary>
        /// <param name="webServiceUrl">The Webservice URL.
        /// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="dataSet">The resulting data set transferred from the web server. This is the same as the DataSet parameter returned from LoadDataSetFromXml()</param>
        /// <param name="response">The response.</param>
        /// <returns>ILicenseInfo.</returns>
        /// <exception cref="WebException"/>
        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID,
						out string dataSet, out string response)
		{
			response = string.Empty;
			dataSet = string.Empty;

			ILicenseInfo licInfo = null;

			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			try
			{
				if (string.IsNullOrEmpty(activationKey))
				{
					response = ConstructErrorResponse(Resources.LocalizedString74, null, webServiceUrl);
					return null;
				}
				else
				{
					activationKey = activationKey.Replace("-", "");
				}

				// Both the key and the computer ID are required. Each missing one gives its own
				// localized error and a null return.
				if (string.IsNullOrEmpty(computerID))
				{
					response = ConstructErrorResponse(Resources.LocalizedString75, null, webServiceUrl);
					return null;
				}

				var activationKeyEnc = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.GetActivationLogLicenseInfo(GetWebServiceUrl(webServiceUrl), activationKeyEnc, computerID, ref dataSet);
				}
				else
                {
					var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

					var ws_request = new QlmAspService.GetActivationLogLicenseInfoRequest(QlmWebServiceUtils.soapExtension, activationKeyEnc, computerID, dataSet);
					var result = webservice.GetActivationLogLicenseInfoAsync(ws_request).Result;

					response = result.result;
					dataSet = result.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
			}

			// This runs even after a WebException, while dataSet is still empty. It relies on
			// LoadDataSetFromXml accepting an empty string.
			var ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
			if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
			{
				var row = ds.Tables[0].Rows[0];

				licInfo = new LicenseInfo();
				licInfo.InitializeFromActivationLog(row);
			}

			return licInfo;
		}

		/// <summary>
		/// Gets the end date for the maintenance plan on the license. The maintenance record with the latest maintenance end date is used.
		/// </summary>
		/// <param name="webServiceUrl">The Webservice URL.
		/// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
		/// <param name="activationKey">The activation key.</param>
		/// <returns>A DateTime representing the end date of the maintenance plan.</returns>
		/// <exception cref="WebException"/>
		public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
		{
			// DateTime.MinValue is returned when the call fails, so callers should treat it as "no
			// date" rather than a real renewal date.
			DateTime revDate = DateTime.MinValue;

			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			string response = string.Empty;			
			try
			{
				string activationKeyEnc = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					// On this path the date is filled in through the ref argument. The response
					// text is not captured.
					this.GetMaintenancePlanRenewalDate(GetWebServiceUrl(webServiceUrl), activationKeyEnc, ref revDate);
				}
				else
				{
					var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

					var ws_request = new QlmAspService.GetMaintenancePlanRenewalDateRequest(QlmWebServiceUtils.soapExtension, activationKeyEnc);
					var result = webservice.GetMaintenancePlanRenewalDateAsync(ws_request).Result;

					response = result.response;
					revDate = result.maintenanceRenewalDate;
				}
			}
			catch (WebException ex)
			{
				// The constructed error is discarded, so a web failure is visible only as
				// DateTime.MinValue.
				ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
			}

			return revDate;
		}

		/// <summary>
		/// Gets the end date for the maintenance plan on the license. The maintenance record with the latest maintenance end date is used.
		/// </summary>
		/// <param name="webServiceUrl">The Webservice URL.
		/// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
		/// <param name="computerKey">The computer key.</param>
		/// <returns>A DateTime representing the end date of the maintenance plan.</returns>
		/// <exception cref="WebException"/>
		public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
		{
			DateTime revDate = DateTime.MinValue;

			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			try
			{
				string computerKeyEnc = wsUtils.EncodeRequestData(computerKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					this.GetMaintenancePlanRenewalDateByComputerKey(GetWebServiceUrl(webServiceUrl), computerKeyEnc, ref revDate);
				}
				else
				{
					var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

					var ws_request = new QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest(QlmWebServiceUtils.soapExtension, computerKeyEnc);
					var result = webservice.GetMaintenancePlanRenewalDateByComputerKeyAsync(ws_request).Result;

					revDate = result.maintenanceRenewalDate;
				}
			}
			catch (WebException ex)
			{
				ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
			}

			return revDate;
		}

        /// <summary>
        /// Sets the maintenance plan renewal date. This function is different from RenewSubscription in that it allows you to set the maintenance plan end date to any date in the past or the future (whereas RenewSubscription, only allows dates in the future).
        /// </summary>
        /// <param name="webServiceUrl">The Webservice URL.
        /// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="maintenancePlanRenewalDate">The maintenance plan renewal DateTime date.</param>
        /// <param name="errorMessage">The response/error XML returned from the webservice.</param>
        /// <returns>true for success, false otherwise.</returns>
        /// <exception cref="WebException"/>
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey,
						DateTime maintenancePlanRenewalDate, out string errorMessage)
		{
			errorMessage = string.Empty;

			DisplayNagDialog();

			ValidateOnWebService(webServiceUrl);

			string response = string.Empty;
			try
			{
				// Setting the date needs the admin encryption key, while reading it uses the
				// communication key.
				string activationKeyEnc = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.SetMaintenancePlanRenewalDate(GetWebServiceUrl(webServiceUrl), activationKeyEnc, maintenancePlanRenewalDate);
				}
				else
				{
					var webservice = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

					response = webservice.SetMaintenancePlanRenewalDateAsync(QlmWebServiceUtils.soapExtension,
						activationKeyEnc, maintenancePlanRenewalDate).Result.response;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			string errorMsg = string.Empty;

			// The error text goes straight into the out parameter. errorMsg is never used.
			if (ParseResults(response, ref licenseInfo, ref errorMessage))
			{
				return true;
			}

			return false;
		}
        
        /// <summary>
        /// Renews the subscription by extending the Maintenance Plan expiry date by the specified number of days
        /// </summary>
        /// <param name="webServiceUrl">The Webservice URL.
        /// To connect to the localhost QLM web service specify the url as 'http://127.0.0.1'.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="expiryDate">The expiry date.</param>
        /// <param name="errorMessage">The response/error XML returned from the webservice.</param>
        /// <returns>true for success, false otherwise.</returns>
        /// <exception cref="WebException"/>
		public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
		{
			// This uses -1 for the day count, false for the flag and an empty string, so only
			// expiryDate drives the renewal.
			return RenewSubscriptionEx(webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, out errorMessage);
		}
		#endregion
	}
}
