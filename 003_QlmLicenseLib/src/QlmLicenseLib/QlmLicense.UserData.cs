/*
 * Sends license-related requests about orders, user data, activation-log user data and product
 * properties to a web service and turns each reply into a return value. Every public method resets
 * session state and applies the service URL, encrypts its payload with a public key from wsUtils,
 * then calls either the endpoint used when ServiceAvailabilityChecker reports the new web service
 * or a SOAP client built for that single call. A WebException is turned into the response text, so
 * callers see network failures as strings rather than exceptions. Getters read a value out of the
 * first row of the first table of a returned dataset XML string, while setters report success
 * through LicenseInfoParser.LicenseHasStatus.
 */
using System;
using System.Data;
using System.Net;
using QlmAspService;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Returns the rows of the first table in the order dataset, or null when the status check
		/// fails, the dataset is null, it has no tables, or table 0 has no rows; response holds the
		/// raw server result or the handled error text.
		/// </summary>
		public DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
		{
			response = string.Empty;
			DataRowCollection result = null;
			// These two calls sit outside the try, so any exception they raise reaches the caller
			// instead of becoming response text.
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			// Receives the dataset XML from either transport path and stays empty if the call
			// throws before assigning it.
			string empty = string.Empty;
			try
			{
				// The plain text sent is the order ID placed between two resource strings, and
				// only that combined text is encrypted.
				string text = ExceptionMessageBuilder.Concat(ResourceStringLookup.GetString(59338), orderID, ResourceStringLookup.GetString(59386));
				string parms = ValueEncryptor.EncryptString(wsUtils, text, EncryptionKeyProvider2.GetPublicKey(wsUtils), encryptionEncoding);
				if (ServiceAvailabilityChecker.IsNewWebService(this, webServiceUrl))
				{
					response = OrderResponseFormatter.GetOrder(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), parms, ref empty);
				}
				else
				{
					// The legacy path creates a new client on every call, using the configured
					// binding and the enableSoapExtension flag.
					QlmWebService.QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);
					GetOrderRequest request = OrderRequestFactory.Create(parms, empty);
					GetOrderResponse orderResponse = OrderServiceInvoker.Invoke(OrderCallBuilder.Build(service, request));
					response = orderResponse.result;
					empty = orderResponse.dataSet;
				}
			}
			catch (WebException ex)
			{
				// Only WebException is caught here; the handler's message replaces response so the
				// status check below runs against it.
				response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			ILicenseInfo infoValid = LicenseInfoFactory.Create();
			string errorMessage = string.Empty;
			// Rows are returned only when this check passes; errorMessage is local and discarded,
			// so callers must read response to learn why null came back.
			if (LicenseInfoParser.LicenseHasStatus(this, response, ref infoValid, ref errorMessage))
			{
				DataSet dataSet = DataSetConverter.GetDataSetFromXmlString(empty);
				// The conditions short-circuit in order (dataset, table count, row count of table
				// 0), so table 0 is only touched once it is known to exist.
				if (dataSet != null && RowCounter.GetCount(DataSetTableAccessor.GetTables(dataSet)) > 0 && RowCounter.GetCount(ComparableKeyFactory.GetRows(CellSelector.GetTable(DataSetTableAccessor.GetTables(dataSet), 0))) > 0)
				{
					result = ComparableKeyFactory.GetRows(CellSelector.GetTable(DataSetTableAccessor.GetTables(dataSet), 0));
				}
			}
			return result;
		}

		/// <summary>
		/// Returns one column of the first row of the first returned table as text, or an empty
		/// string; unlike GetOrder there is no status check on response.
		/// </summary>
		public string GetUserData(string webServiceUrl, string activationKey, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string result = string.Empty;
			// The key has a resource-defined substring removed and is then normalized, so
			// differently written forms of one key yield the same request payload.
			activationKey = StringReplacer.Replace(activationKey, ResourceStringLookup.GetString(59147), "");
			activationKey = TextEncoder.Normalize(activationKey);
			string empty = string.Empty;
			try
			{
				// The cleaned key is placed into a resource format string, and that formatted
				// text, not the bare key, is encrypted.
				string text = StringFormatter2.Format(ResourceStringLookup.GetString(59165), activationKey);
				string parms = ValueEncryptor.EncryptString(wsUtils, text, EncryptionKeyProvider.GetPublicKey(wsUtils), encryptionEncoding);
				if (ServiceAvailabilityChecker.IsNewWebService(this, webServiceUrl))
				{
					response = UserDataResponseFormatter.GetUserData(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), parms, ref empty);
				}
				else
				{
					QlmWebService.QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);
					// This request carries the shared soapExtension value in addition to the
					// encrypted parameters.
					GetUserDataRequest request = UserDataRequestFactory.Create(QlmWebServiceUtils.soapExtension, parms, empty);
					GetUserDataResponse userDataResponse = UserDataServiceInvoker.Invoke(UserDataCallBuilder.Build(service, request));
					response = userDataResponse.result;
					empty = userDataResponse.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			// The dataset is parsed whether or not the call succeeded; only its shape decides
			// whether a value is read.
			DataSet dataSetFromXMLString = DataSetConverter.GetDataSetFromXmlString(empty);
			if (dataSetFromXMLString != null && RowCounter.GetCount(DataSetTableAccessor.GetTables(dataSetFromXMLString)) > 0 && RowCounter.GetCount(ComparableKeyFactory.GetRows(CellSelector.GetTable(DataSetTableAccessor.GetTables(dataSetFromXMLString), 0))) > 0)
			{
				DataRow dataRow = ColumnValueReader.GetRow(ComparableKeyFactory.GetRows(CellSelector.GetTable(DataSetTableAccessor.GetTables(dataSetFromXMLString), 0)), 0);
				if (dataRow != null)
				{
					try
					{
						// Any exception while reading or converting the column is swallowed,
						// leaving result as an empty string.
						result = StringBuilderText.ToText(RowValueReader.GetValue(dataRow, ResourceStringLookup.GetString(59175)));
					}
					catch
					{
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true only when LicenseHasStatus accepts the server reply, and that parser fills
		/// errorMessage; userData is passed alongside the encrypted key rather than encrypted with
		/// it.
		/// </summary>
		public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
		{
			errorMessage = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string empty = string.Empty;
			try
			{
				// Unlike the getters, the activation key is encrypted as given, with no substring
				// removal or normalization.
				string value = ValueEncryptor.EncryptString(wsUtils, activationKey, EncryptionKeyProvider.GetPublicKey(wsUtils), encryptionEncoding);
				if (ServiceAvailabilityChecker.IsNewWebService(this, webServiceUrl))
				{
					empty = SetUserDataHandler.SetUserData(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), value, userData);
				}
				else
				{
					QlmWebService.QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);
					empty = SetUserDataServiceInvoker.Invoke(SetUserDataRequestFactory2.Create(service, QlmWebServiceUtils.soapExtension, value, userData)).response;
				}
			}
			catch (WebException ex)
			{
				// The handled error text goes through the same status check, so a network failure
				// yields false with errorMessage set by the parser.
				empty = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			ILicenseInfo infoValid = LicenseInfoFactory.Create();
			if (LicenseInfoParser.LicenseHasStatus(this, empty, ref infoValid, ref errorMessage))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Works like SetUserData, additionally passing computerID unencrypted so the user data
		/// targets an activation-log entry.
		/// </summary>
		public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage)
		{
			errorMessage = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string empty = string.Empty;
			try
			{
				string value = ValueEncryptor.EncryptString(wsUtils, activationKey, EncryptionKeyProvider.GetPublicKey(wsUtils), encryptionEncoding);
				if (ServiceAvailabilityChecker.IsNewWebService(this, webServiceUrl))
				{
					empty = SetActivationLogHandler.SetUserDataInActivationLog(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), value, computerID, userData);
				}
				else
				{
					QlmWebService.QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);
					empty = SetActivationLogServiceInvoker.Invoke(SetActivationLogRequestFactory2.Create(service, QlmWebServiceUtils.soapExtension, value, computerID, userData)).response;
				}
			}
			catch (WebException ex)
			{
				empty = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			ILicenseInfo infoValid = LicenseInfoFactory.Create();
			if (LicenseInfoParser.LicenseHasStatus(this, empty, ref infoValid, ref errorMessage))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns one column from the first row of the first table of the activation-log dataset,
		/// or an empty string; like GetUserData it skips the status check.
		/// </summary>
		public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string result = string.Empty;
			string empty = string.Empty;
			// A different resource substring is removed here than in GetUserData before
			// normalizing.
			activationKey = StringReplacer.Replace(activationKey, ResourceStringLookup.GetString(58445), "");
			activationKey = TextEncoder.Normalize(activationKey);
			try
			{
				// Both the cleaned key and computerID go into one formatted string, and that whole
				// string is encrypted as a single parameter.
				string text = MessageFormatter.Format(ResourceStringLookup.GetString(58447), activationKey, computerID);
				string s = ValueEncryptor.EncryptString(wsUtils, text, EncryptionKeyProvider.GetPublicKey(wsUtils), encryptionEncoding);
				if (ServiceAvailabilityChecker.IsNewWebService(this, webServiceUrl))
				{
					response = ActivationLogUserDataHandler.GetUserDataFromActivationLog(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), s, ref empty);
				}
				else
				{
					QlmWebService.QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);
					GetUserDataFromActivationLogRequest request = ActivationLogRequestFactory.Create(s, empty);
					GetUserDataFromActivationLogResponse activationLogResponse = ActivationLogServiceInvoker.Invoke(ActivationLogCallBuilder.Build(service, request));
					response = activationLogResponse.result;
					empty = activationLogResponse.dataSet;
				}
			}
			catch (WebException ex)
			{
				response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			DataSet dataSetFromXMLString = DataSetConverter.GetDataSetFromXmlString(empty);
			if (dataSetFromXMLString != null && RowCounter.GetCount(DataSetTableAccessor.GetTables(dataSetFromXMLString)) > 0 && RowCounter.GetCount(ComparableKeyFactory.GetRows(CellSelector.GetTable(DataSetTableAccessor.GetTables(dataSetFromXMLString), 0))) > 0)
			{
				DataRow dataRow = ColumnValueReader.GetRow(ComparableKeyFactory.GetRows(CellSelector.GetTable(DataSetTableAccessor.GetTables(dataSetFromXMLString), 0)), 0);
				if (dataRow != null)
				{
					try
					{
						// Reads a column whose name comes from a resource string; a failure here
						// is swallowed and result stays empty.
						result = StringBuilderText.ToText(RowValueReader.GetValue(dataRow, ResourceStringLookup.GetString(58492)));
					}
					catch
					{
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the properties string straight from the service, with no dataset parsing and no
		/// status check; response carries the server reply or handled error text.
		/// </summary>
		public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string result = string.Empty;
			activationKey = StringReplacer.Replace(activationKey, ResourceStringLookup.GetString(58820), "");
			activationKey = TextEncoder.Normalize(activationKey);
			try
			{
				string parms = ValueEncryptor.EncryptString(wsUtils, activationKey, EncryptionKeyProvider.GetPublicKey(wsUtils), encryptionEncoding);
				if (ServiceAvailabilityChecker.IsNewWebService(this, webServiceUrl))
				{
					// The new-service path writes the properties into result through the ref
					// argument and returns the response text.
					response = ProductPropertiesHandler.GetProductProperties(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), parms, ref result);
				}
				else
				{
					QlmWebService.QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);
					GetProductPropertiesRequest request = ProductPropertiesRequestFactory.Create(QlmWebServiceUtils.soapExtension, parms);
					GetProductPropertiesResponse parms2 = ProductPropertiesServiceInvoker.Invoke(ProductPropertiesCallBuilder.Build(service, request));
					response = parms2.response;
					result = parms2.productProperties;
				}
			}
			catch (WebException ex)
			{
				response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// Returns true only when LicenseHasStatus accepts the reply; customProperties is sent as
		/// given next to the encrypted activation key.
		/// </summary>
		public bool SetProductProperties(string webServiceUrl, string activationKey, string customProperties, out string errorMessage)
		{
			errorMessage = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string response = string.Empty;
			try
			{
				// The encryption key comes from ProductPropertiesEndpointResolver, given the URL,
				// two resource strings and the key from EncryptionKeyProvider2; being inside the
				// try, a WebException raised here is handled like one from the call itself.
				string text = ProductPropertiesEndpointResolver.GetPublicKey(this, webServiceUrl, ResourceStringLookup.GetString(58786), ResourceStringLookup.GetString(58810), EncryptionKeyProvider2.GetPublicKey(wsUtils));
				string parms = ValueEncryptor.EncryptString(wsUtils, activationKey, text, encryptionEncoding);
				if (ServiceAvailabilityChecker.IsNewWebService(this, webServiceUrl))
				{
					response = SetProductPropertiesHandler.SetProductProperties(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), parms, customProperties);
				}
				else
				{
					QlmWebService.QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.CreateBinding(this), enableSoapExtension);
					response = SetProductPropertiesServiceInvoker.Invoke(SetProductPropertiesCallBuilder.Build(service, QlmWebServiceUtils.soapExtension, parms, customProperties)).response;
				}
			}
			catch (WebException ex)
			{
				response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			ILicenseInfo infoValid = LicenseInfoFactory.Create();
			// A false result leaves the parser's explanation in errorMessage for the caller.
			if (LicenseInfoParser.LicenseHasStatus(this, response, ref infoValid, ref errorMessage))
			{
				return true;
			}
			return false;
		}
	}
}
