/*
 * Queries and updates a licensing web service for activation-log records, maintenance-plan renewal
 * dates and subscription renewals. Most public methods initialize service state, configure the URL
 * and encrypt the key. ConnectionChecker.CheckConnection then chooses between a REST call through
 * ServiceCommunicator and a SOAP client whose task is awaited by blocking on Result. A caught
 * WebException is turned into response text by WebExceptionHandler. Reads encrypt with the value
 * from InstanceHolder380.GetEncoding, while writes encrypt with AdminKeyReader.GetAdminKey.
 * Results come either from the first row of the first table in a returned DataSet XML, or from
 * LicenseResponseParser as a bool plus error message.
 */
using QlmLicenseLib.QlmWebService;
using System;
using System.Data;
using System.Net;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Returns null when the activation key or computer ID is empty, and response then carries
		/// the handler's message. Otherwise it returns an ILicenseInfo filled from the first data
		/// row, or null when the returned DataSet has no table or no rows.
		/// </summary>
		public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID, out string dataSet, out string response)
		{
			ILicenseInfo licenseInfo = null;
			dataSet = string.Empty;
			response = string.Empty;
			// Initialization and URL setup run before the try, so a WebException thrown by either
			// one is not caught here.
			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				if (StringHelper.IsNullOrEmpty(activationKey))
				{
					// A null exception is passed because this is a validation failure, not a
					// network one; the handler only formats the context.
					response = WebExceptionHandler.HandleWebException(this, MissingActivationKeyContext.GetErrorContext(), null, webServiceUrl);
					return null;
				}
				if (StringHelper.IsNullOrEmpty(computerID))
				{
					response = WebExceptionHandler.HandleWebException(this, MissingComputerIdContext.GetErrorContext(), null, webServiceUrl);
					return null;
				}
				// The key is rewritten here, before encryption, so both the REST and SOAP branches
				// send the encrypted form of the same adjusted text.
				activationKey = SelfHolder0252.Replace(activationKey, StringTable.Resolve(89073), "");
				string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
				if (ConnectionChecker.CheckConnection(this, webServiceUrl))
				{
					// The REST path fills dataSet through ref. The SOAP path below instead sends
					// dataSet, still empty at this point, and reads it back from the response.
					response = ServiceCommunicator.GetActivationLogLicenseInfoUsingRest(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerID, ref dataSet);
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					QlmAspService.GetActivationLogLicenseInfoRequest request = new QlmAspService.GetActivationLogLicenseInfoRequest(QlmWebServiceUtils.soapExtension, encryptedKey, computerID, dataSet);
					// Result blocks until the call finishes, and a failure arrives wrapped in
					// AggregateException rather than WebException.
					QlmAspService.GetActivationLogLicenseInfoResponse getActivationLogLicenseInfoResponse = qlmService.GetActivationLogLicenseInfoAsync(request).Result;
					response = getActivationLogLicenseInfoResponse.result;
					dataSet = getActivationLogLicenseInfoResponse.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}
			// Parsing runs on every path that reaches here, including after a caught WebException
			// that leaves dataSet empty.
			DataSet dataSet2 = DataSetDeserializer.ParseDataSet(dataSet);
			if (dataSet2 != null && CollectionCounter.GetCount(DataSetHelper.GetTables(dataSet2)) > 0)
			{
				int rowCount = CollectionCounter.GetCount(RowCollectionAccessor.GetRows(TableAccessor.GetTableAt(DataSetHelper.GetTables(dataSet2), 0)));
				if (rowCount > 0)
				{
					// Only row 0 is read and any further rows are ignored.
					DataRow dataRow = DataRowFactory.GetRow(RowCollectionAccessor.GetRows(TableAccessor.GetTableAt(DataSetHelper.GetTables(dataSet2), 0)), 0);
					licenseInfo = LicenseInfoFactory.Create();
					ActivationLogRowReader.Read(licenseInfo, dataRow);
				}
			}
			return licenseInfo;
		}

		/// <summary>
		/// Returns DateTime.MinValue unless a service call supplies a date, so callers can compare
		/// against MinValue to detect no result or a network failure.
		/// </summary>
		public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
		{
			DateTime result = DateTime.MinValue;
			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string response = string.Empty;
			try
			{
				string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
				if (ConnectionChecker.CheckConnection(this, webServiceUrl))
				{
					// The REST helper writes the date into result through ref and returns nothing
					// that is kept.
					ServiceCommunicator.GetMaintenancePlanRenewalDateUsingRest(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, ref result);
				}
				else
				{
					QlmService port = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					QlmAspService.GetMaintenancePlanRenewalDateRequest request = new QlmAspService.GetMaintenancePlanRenewalDateRequest(QlmWebServiceUtils.soapExtension, encryptedKey);
					QlmAspService.GetMaintenancePlanRenewalDateResponse maintenancePlanRenewalDateAsync = port.GetMaintenancePlanRenewalDateAsync(request).Result;
					result = maintenancePlanRenewalDateAsync.maintenanceRenewalDate;
					response = maintenancePlanRenewalDateAsync.response;
				}
			}
			catch (WebException ex)
			{
				response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// Same flow as GetMaintenancePlanRenewalDate, but a computer key is encrypted and sent in
		/// place of an activation key.
		/// </summary>
		public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
		{
			DateTime result = DateTime.MinValue;
			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string response = string.Empty;
			try
			{
				string encryptedKey = InstanceHolder381.Encrypt(wsUtils, computerKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
				if (ConnectionChecker.CheckConnection(this, webServiceUrl))
				{
					ServiceCommunicator.GetMaintenancePlanRenewalDateByComputerKeyUsingRest(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, ref result);
				}
				else
				{
					QlmService port = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest request = new QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest(QlmWebServiceUtils.soapExtension, encryptedKey);
					QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyResponse maintenancePlanRenewalDateByComputerKeyAsync = port.GetMaintenancePlanRenewalDateByComputerKeyAsync(request).Result;
					result = maintenancePlanRenewalDateByComputerKeyAsync.maintenanceRenewalDate;
					response = maintenancePlanRenewalDateByComputerKeyAsync.response;
				}
			}
			catch (WebException ex)
			{
				response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// Returns the parser's verdict on the server reply. After a WebException, the handler's
		/// message is what gets parsed, and errorMessage receives whatever the parser extracts.
		/// </summary>
		public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey, DateTime maintenancePlanRenewalDate, out string errorMessage)
		{
			errorMessage = string.Empty;
			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string text = string.Empty;
			try
			{
				// Write operations encrypt with the admin key from AdminKeyReader rather than with
				// the GetEncoding value used by the read methods.
				string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, AdminKeyReader.GetAdminKey(wsUtils), encryptionEncoding);
				if (ConnectionChecker.CheckConnection(this, webServiceUrl))
				{
					text = ServiceCommunicator.SetMaintenancePlanRenewalDateUsingRest(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, maintenancePlanRenewalDate);
				}
				else
				{
					QlmService port = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					text = port.SetMaintenancePlanRenewalDateAsync(QlmWebServiceUtils.soapExtension, encryptedKey, maintenancePlanRenewalDate).Result.response;
				}
			}
			catch (WebException ex)
			{
				text = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}
			ILicenseInfo key = LicenseInfoFactory.Create();
			// The fresh ILicenseInfo only gives the parser somewhere to write; its contents are
			// discarded.
			return LicenseResponseParser.ParseResponse(this, text, ref key, ref errorMessage);
		}

		/// <summary>
		/// Forwards to the seven-argument RenewSubscription overload with quantity -1, floating
		/// false and empty product properties.
		/// </summary>
		public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
		{
			return RenewSubscription(webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, out errorMessage);
		}

		/// <summary>
		/// Sends the expiry date, quantity, floating flag, product properties and the product
		/// version, then returns the parsed success flag and error message.
		/// </summary>
		public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, out string errorMessage)
		{
			errorMessage = string.Empty;
			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string text = string.Empty;
			try
			{
				string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, AdminKeyReader.GetAdminKey(wsUtils), encryptionEncoding);
				if (ConnectionChecker.CheckConnection(this, webServiceUrl))
				{
					text = ServiceCommunicator.RenewSubscriptionUsingRest(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, expiryDate, quantity, floating, productProperties, ProductVersionProvider.GetProductVersion(this));
				}
				else
				{
					QlmService port = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					try
					{
						// This first attempt includes the product version from
						// ProductVersionProvider.
						text = port.RenewSubscriptionAsync(QlmWebServiceUtils.soapExtension, encryptedKey, expiryDate, quantity, floating, productProperties, ProductVersionProvider.GetProductVersion(this)).Result.response;
					}
					catch (AggregateException ex)
					{
						// Only an AggregateException with exactly this HResult triggers the retry.
						// For any other HResult, text stays empty and is passed to the parser as
						// is.
						if (ExceptionHelper.GetHResult(ex) == -2146233088)
						{
							// The retry uses the overload without the product version argument,
							// and its own failure is not caught here.
							text = port.RenewSubscriptionAsync(QlmWebServiceUtils.soapExtension, encryptedKey, expiryDate, quantity, floating, productProperties).Result.response;
						}
					}
				}
			}
			catch (WebException ex2)
			{
				text = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex2, webServiceUrl);
			}
			ILicenseInfo key = LicenseInfoFactory.Create();
			return LicenseResponseParser.ParseResponse(this, text, ref key, ref errorMessage);
		}

		/// <summary>
		/// Unlike the methods above, this skips ServiceInitializer and ServiceUrlConfigurator and
		/// builds its SOAP port with ServiceCommunicator.CreatePort using guid. It catches every
		/// exception and returns false whenever one occurs.
		/// </summary>
		public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey, DateTime renewalDate, out string errorMessage)
		{
			errorMessage = string.Empty;
			bool result = false;
			string content = string.Empty;
			try
			{
				// The resolved URL replaces the argument, so the connection check, both calls and
				// the error messages all use the resolved form.
				webServiceUrl = EndpointResolver.GetServiceUrl(this, webServiceUrl);
				string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, AdminKeyReader.GetAdminKey(wsUtils), encryptionEncoding);
				content = (ConnectionChecker.CheckConnection(this, webServiceUrl) ? ServiceCommunicator.RenewMaintenancePlanUsingRest(this, webServiceUrl, encryptedKey, renewalDate) : ServiceCommunicator.CreatePort(this, webServiceUrl, guid).RenewMaintenancePlanEx(QlmWebServiceUtils.soapExtension, encryptedKey, renewalDate).Result.response);
				// A null holder is passed, unlike the other parse calls, because only the bool and
				// errorMessage are used here.
				ILicenseInfo key = null;
				result = LicenseResponseParser.ParseResponse(this, content, ref key, ref errorMessage);
			}
			catch (WebException ex)
			{
				errorMessage = WebExceptionHandler.HandleWebException(this, StringTable.Resolve(87345), ex, webServiceUrl);
			}
			catch (Exception ex2)
			{
				// Non-web failures, including AggregateException from Result, are formatted with
				// the same resolved context string as web failures.
				errorMessage = ErrorResponseBuilder.FormatError(StringTable.Resolve(87345), ex2, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// Builds an ILicenseInfo from the first row of the first table in dataSetXml, and returns
		/// null for empty XML, no tables or no rows. Because any exception is logged and swallowed,
		/// an object created before a later step throws is returned partly filled.
		/// </summary>
		private ILicenseInfo LoadLicenseInfo(string key, string response, string dataSetXml, ExtendedLicenseInformation extendedInfo)
		{
			ILicenseInfo licenseInfo = null;
			if (StringHelper.IsNullOrEmpty(dataSetXml))
			{
				return null;
			}
			try
			{
				DataSet dataSet = DataSetDeserializer.ParseDataSet(dataSetXml);
				if (dataSet != null && CollectionCounter.GetCount(DataSetHelper.GetTables(dataSet)) > 0)
				{
					int rowCount = CollectionCounter.GetCount(RowCollectionAccessor.GetRows(TableAccessor.GetTableAt(DataSetHelper.GetTables(dataSet), 0)));
					if (rowCount > 0)
					{
						DataRow dataRow = DataRowFactory.GetRow(RowCollectionAccessor.GetRows(TableAccessor.GetTableAt(DataSetHelper.GetTables(dataSet), 0)), 0);
						licenseInfo = LicenseInfoFactory.Create();
						LicenseRowReader.Read(licenseInfo, dataRow);
						// When the value 1 tests true against extendedInfo, the raw response is
						// parsed as well. Its details are copied over the row data only if that
						// parse succeeds, so a failed parse leaves the row-based values untouched.
						if (FlagTester.HasFlag(1, (int)extendedInfo))
						{
							ILicenseInfo parsedInfo = LicenseInfoFactory.Create();
							string parseMessage = string.Empty;
							if (LicenseResponseParser.ParseResponse(this, response, ref parsedInfo, ref parseMessage))
							{
								LicenseDetailsWriter.ApplyDetails(licenseInfo, LicenseDetailsReader.GetDetails(parsedInfo));
							}
						}
					}
					else
					{
						// Event code 775 marks a table with no rows, while 770 below marks a
						// missing DataSet or one with no tables. Both log the key and the raw XML.
						EventLogger.Log(4, 775, StringTable.Resolve(88221), SelfHolder350.Concat(StringTable.Resolve(88207), key, StringTable.Resolve(88289), dataSetXml));
					}
				}
				else
				{
					EventLogger.Log(4, 770, StringTable.Resolve(88221), SelfHolder350.Concat(StringTable.Resolve(88207), key, StringTable.Resolve(88289), dataSetXml));
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged with code 765 and severity 1 instead of being rethrown.
				EventLogger.Log(1, 765, StringTable.Resolve(88221), MessageFormatter.Format(StringTable.Resolve(88285), ExceptionFormatter.GetMessage(ex)));
			}
			return licenseInfo;
		}
	}
}
