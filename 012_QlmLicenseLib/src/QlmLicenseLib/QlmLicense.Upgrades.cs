/*
 * Adds the server-side maintenance operations to the QlmLicense partial class: replacing a license
 * key, changing the logging level, updating an order's status, upgrading a license, cancelling
 * maintenance plans by filter, and fetching license details. Each operation first runs
 * ServiceInitializer and ServiceUrlConfigurator for the given URL. It then chooses a transport
 * through ConnectionChecker.CheckConnection: either a direct updater call to the URL from
 * EndpointResolver, or a SOAP client built by ServiceClientFactory with proxy credentials. Keys
 * and filters pass through InstanceHolder381.Encrypt, which uses the shared wsUtils and
 * encryptionEncoding fields. A WebException is turned into response text, so the closing parse
 * step still receives a string.
 */
using System;
using System.Net;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Returns the bool from LicenseResponseParser.IsValidResult applied to the server reply;
		/// response carries the raw reply or the error text built from a WebException.
		/// </summary>
		public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
		{
			// These two calls sit outside the try, so any exception they throw reaches the caller
			// instead of becoming response text; only a WebException inside the try is caught.
			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			response = string.Empty;
			try
			{
				// The new key is not sent as given: it is formatted into a parameter of an
				// IsXmlArgument, and the text read back after Close becomes newKeyData, which both
				// transports send.
				IsXmlArgument argument = ServiceConnectionFactory.Create();
				ConnectionHeaderSetter.SetHeader(argument, MessageKeys.Resolve(89564));
				ConnectionParameterSetter.SetParameter(argument, MessageKeys.Resolve(89146), StringFormatter.Format(MessageKeys.Resolve(89140), newKey));
				ConnectionCloser.Close(argument);
				string newKeyData = ConnectionResponseReader.ReadResponse(argument);
				// The current key is passed through Encrypt with the admin key from
				// AdminKeyReader; the new key data is sent unencrypted alongside it.
				string encryptedKey = InstanceHolder381.Encrypt(wsUtils, currentKey, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
				if (ConnectionChecker.CheckConnection(this, webServiceUrl))
				{
					// The details value filled by the updater is not used after the call.
					string details = string.Empty;
					response = LicenseKeyUpdater.Update(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, newKeyData, false, string.Empty, ref details);
				}
				else
				{
					QlmWebService.QlmService soapClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					response = LicenseKeyResponseReader.Read(LicenseKeyRequestBuilder.Send(soapClient, QlmWebServiceUtils.soapExtension, encryptedKey, newKeyData, MessageKeys.Resolve(89134), string.Empty)).response;
				}
			}
			catch (WebException ex)
			{
				response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
			}
			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			string text = string.Empty;
			// The parser's message goes into a local that is thrown away, so response keeps the
			// server's text and only the bool reports the outcome.
			bool result = LicenseResponseParser.IsValidResult(this, response, ref licenseInfo, ref text);
			return result;
		}
		
		/// <summary>
		/// Has no out parameter, so a caller learns only whether IsValidResult accepted the reply,
		/// never the reply text itself.
		/// </summary>
		public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
		{
			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string text = string.Empty;
			try
			{
				InstanceHolder381.Encrypt(wsUtils, productName, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
				if (ConnectionChecker.CheckConnection(this, webServiceUrl))
				{
					text = LoggingLevelUpdater.Update(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), loggingLevel);
				}
				else
				{
					QlmWebService.QlmService soapClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					// The SOAP reply for this call exposes its text as result rather than
					// response.
					text = LoggingLevelResponseReader.Read(LoggingLevelRequestBuilder.Send(soapClient, QlmWebServiceUtils.soapExtension, loggingLevel)).result;
				}
			}
			catch (WebException ex)
			{
				text = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
			}
			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			string text4 = string.Empty;
			// The error or success text produced by the parser is discarded here.
			bool result = LicenseResponseParser.IsValidResult(this, text, ref licenseInfo, ref text4);
			return result;
		}
		
		/// <summary>
		/// Same transport pattern as the other updates, with the order ID as the only encrypted
		/// argument and orderStatus sent as a plain int.
		/// </summary>
		public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
		{
			response = string.Empty;
			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				// The order ID is encrypted with the admin key before either transport sees it.
				string text = InstanceHolder381.Encrypt(wsUtils, orderID, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
				if (ConnectionChecker.CheckConnection(this, webServiceUrl))
				{
					response = OrderStatusUpdater.Update(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), text, orderStatus);
				}
				else
				{
					QlmWebService.QlmService soapClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					response = OrderStatusResponseReader.Read(OrderStatusRequestBuilder.Send(soapClient, QlmWebServiceUtils.soapExtension, text, orderStatus)).response;
				}
			}
			catch (WebException ex)
			{
				response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
			}
			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			string text2 = string.Empty;
			bool result = LicenseResponseParser.IsValidResult(this, response, ref licenseInfo, ref text2);
			return result;
		}
		
		/// <summary>
		/// Unlike the update methods, every exception is caught: the outer try turns any non-web
		/// failure, including one from initialization, into a formatted message and a false result.
		/// </summary>
		public bool UpgradeLicense(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
		{
			response = string.Empty;
			bool result = false;
			newActivationKey = string.Empty;
			try
			{
				ServiceInitializer.Initialize(this);
				ServiceUrlConfigurator.Configure(this, webServiceUrl);
				try
				{
					// Only the activation key is encrypted; product, version, feature, expiry and
					// comment values are sent as given.
					string text = InstanceHolder381.Encrypt(wsUtils, activationKey, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
					if (ConnectionChecker.CheckConnection(this, webServiceUrl))
					{
						response = UpgradeLicenseUpdater.Update(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), text, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment);
					}
					else
					{
						QlmWebService.QlmService soapClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
						response = UpgradeLicenseResponseReader.Read(UpgradeLicenseRequestBuilder.Send(soapClient, QlmWebServiceUtils.soapExtension, text, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment)).response;
					}
				}
				catch (WebException ex2)
				{
					response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex2, webServiceUrl);
				}
				ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
				// response is passed as the parser's ref message argument, so after this call it
				// may hold the parser's text rather than the server's raw reply.
				if (LicenseResponseParser.IsValidResult(this, response, ref licenseInfo, ref response))
				{
					// The new key is read from the parsed license info only when the reply is
					// valid; otherwise it stays empty and the method returns false.
					newActivationKey = SelfHolder522.GetActivationKey(licenseInfo);
					result = true;
				}
			}
			catch (Exception ex3)
			{
				// The message includes the original activation key and the exception text; result
				// is still false here because it is set true only after a successful parse.
				response = MessageFormatter2.Format(MessageKeys.Resolve(89326), activationKey, ExceptionFormatter.GetMessage(ex3));
			}
			return result;
		}
		
		/// <summary>
		/// Variant of UpgradeLicense that takes features as a string and converts them to an int
		/// array before sending.
		/// </summary>
		public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, string features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
		{
			response = string.Empty;
			bool result = false;
			newActivationKey = string.Empty;
			try
			{
				ServiceInitializer.Initialize(this);
				ServiceUrlConfigurator.Configure(this, webServiceUrl);
				try
				{
					// The conversion runs inside the inner try, but only a WebException is caught
					// there, so a conversion failure falls through to the outer catch and yields a
					// false result.
					int[] array = FeatureListConverter.ToIntArray(this, features);
					string text = InstanceHolder381.Encrypt(wsUtils, activationKey, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
					if (ConnectionChecker.CheckConnection(this, webServiceUrl))
					{
						response = UpgradeLicenseExUpdater.Update(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), text, productID, majorVersion, minorVersion, qlmVersion, array, dtExpiry, expiryDuration, comment);
					}
					else
					{
						// The SOAP path reuses the UpgradeLicense request builder with the
						// converted array; only the direct path uses a separate Ex updater.
						QlmWebService.QlmService soapClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
						response = UpgradeLicenseResponseReader.Read(UpgradeLicenseRequestBuilder.Send(soapClient, QlmWebServiceUtils.soapExtension, text, productID, majorVersion, minorVersion, qlmVersion, array, dtExpiry, expiryDuration, comment)).response;
					}
				}
				catch (WebException ex2)
				{
					response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex2, webServiceUrl);
				}
				ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
				if (LicenseResponseParser.IsValidResult(this, response, ref licenseInfo, ref response))
				{
					newActivationKey = SelfHolder522.GetActivationKey(licenseInfo);
					result = true;
				}
			}
			catch (Exception ex3)
			{
				response = MessageFormatter2.Format(MessageKeys.Resolve(90046), activationKey, ExceptionFormatter.GetMessage(ex3));
			}
			return result;
		}

		/// <summary>
		/// The filter string is encrypted with the admin key and sent whole; the bool comes from
		/// parsing the reply, and response keeps the raw reply or error text.
		/// </summary>
		public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
		{
			response = string.Empty;
			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				string text = InstanceHolder381.Encrypt(wsUtils, filter, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
				if (ConnectionChecker.CheckConnection(this, webServiceUrl))
				{
					response = CancelPlanUpdater.Update(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), text);
				}
				else
				{
					QlmWebService.QlmService soapClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					// This SOAP reply exposes its text as result, like the logging-level call.
					response = CancelPlanResponseReader.Read(CancelPlanRequestBuilder.Send(soapClient, QlmWebServiceUtils.soapExtension, text)).result;
				}
			}
			catch (WebException ex2)
			{
				response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex2, webServiceUrl);
			}
			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			string text2 = string.Empty;
			bool result = LicenseResponseParser.IsValidResult(this, response, ref licenseInfo, ref text2);
			return result;
		}

		/// <summary>
		/// Shorthand for the extended lookup: it passes an empty computer ID and
		/// ExtendedLicenseInformation.Basic to LicenseInfoLoader.Load and returns whatever that
		/// produces.
		/// </summary>
		public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
		{
			dataSet = string.Empty;
			response = string.Empty;
			ILicenseInfo result = LicenseInfoLoader.Load(this, webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, ref dataSet, ref response);
			return result;
		}

		/// <summary>
		/// Returns the object built by LicenseInfoBuilder from the key, reply and data set, except
		/// for an empty key, which returns null. Lookup failures are logged through EventLogger and
		/// usually still produce a built object rather than an exception.
		/// </summary>
		public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
		{
			response = string.Empty;
			dataSet = string.Empty;
			ILicenseInfo licenseInfo = null;
			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				string text = MessageKeys.Resolve(89671);
				string text2 = MessageKeys.Resolve(89777);
				// An empty key is reported through ErrorReporter with a connection error context
				// and no exception, and the method returns null before any request or builder
				// call.
				if (KeyFormatValidator.IsNullOrEmpty(activationKey))
				{
					response = ErrorReporter.HandleWebException(this, ConnectionErrorFactory.Create(), null, webServiceUrl);
					return null;
				}
				// The stripped key is what later requests and LicenseInfoBuilder receive, not the
				// caller's original string.
				activationKey = SelfHolder0252.Replace(activationKey, MessageKeys.Resolve(89783), "");
				// text, text2 and this formatted key string are used only by the
				// GetLicenseInfoRequest, either on the history path or as the fallback below.
				string text3 = StringFormatter.Format(MessageKeys.Resolve(89781), activationKey);
				if (ConnectionChecker.CheckConnection(this, webServiceUrl))
				{
					if (historyTable)
					{
						InstanceHolder381.Encrypt(wsUtils, text, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
					}
					else
					{
						// On the direct path this key is encrypted with the encoding from
						// InstanceHolder380 rather than the admin key, and LicenseDataSetLoader
						// fills dataSet through the ref argument.
						string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
						response = LicenseDataSetLoader.Load(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerID, exLicenseInfo, ref dataSet);
					}
				}
				else
				{
					QlmWebService.QlmService soapClient = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					if (historyTable)
					{
						InstanceHolder381.Encrypt(wsUtils, text, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
						// dataSet is still empty when passed into the request here; the reply's
						// data set then replaces it.
						QlmAspService.GetLicenseInfoRequest getLicenseInfoRequest = LicenseDataSetRequestBuilder.Build(QlmWebServiceUtils.soapExtension, text, text2, text3, historyTable, dataSet);
						QlmAspService.GetLicenseInfoResponse getLicenseInfoResponse = LicenseDataSetResponseReader.Read(LicenseDataSetResponseFactory.Send(soapClient, getLicenseInfoRequest));
						response = getLicenseInfoResponse.result;
						dataSet = getLicenseInfoResponse.dataSet;
					}
					else
					{
						// This inner try lets the SOAP path fall back to the GetLicenseInfoRequest
						// when the extended request fails in one particular way.
						try
						{
							string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
							QlmAspService.GetLicenseKeyInformationExRequest getLicenseKeyInformationRequest = LicenseKeyInfoRequestBuilder.Build(QlmWebServiceUtils.soapExtension, encryptedKey, computerID, (int)exLicenseInfo, dataSet);
							QlmAspService.GetLicenseKeyInformationExResponse getLicenseKeyInformationResponse = LicenseKeyInfoResponseReader.Read(LicenseKeyInfoResponseFactory.Send(soapClient, getLicenseKeyInformationRequest));
							response = getLicenseKeyInformationResponse.result;
							dataSet = getLicenseKeyInformationResponse.dataSet;
						}
						catch (AggregateException ex)
						{
							// Only an AggregateException whose HResult, as read by
							// ExceptionHelper, equals -2146233088 triggers the fallback; any other
							// AggregateException leaves response and dataSet unchanged.
							if (ExceptionHelper.GetHResult(ex) == -2146233088)
							{
								EventLogger.Log(2, 745, MessageKeys.Resolve(89773), MessageKeys.Resolve(89730));
								QlmAspService.GetLicenseInfoRequest getLicenseInfoRequest = LicenseDataSetRequestBuilder.Build(QlmWebServiceUtils.soapExtension, text, text2, text3, historyTable, dataSet);
								QlmAspService.GetLicenseInfoResponse getLicenseInfoResponse = LicenseDataSetResponseReader.Read(LicenseDataSetResponseFactory.Send(soapClient, getLicenseInfoRequest));
								response = getLicenseInfoResponse.result;
								dataSet = getLicenseInfoResponse.dataSet;
							}
						}
						catch (Exception ex2)
						{
							// Other failures of the extended request are logged as event 760 and
							// swallowed, so the method continues to the builder with whatever
							// response and dataSet hold.
							EventLogger.Log(1, 760, MessageKeys.Resolve(89773), StringFormatter.Format(MessageKeys.Resolve(88322), ExceptionFormatter.GetMessage(ex2)));
						}
					}
				}
			}
			catch (WebException ex3)
			{
				// A WebException gets both an error response and a log entry, event 750.
				response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex3, webServiceUrl);
				EventLogger.Log(1, 750, MessageKeys.Resolve(89773), StringFormatter.Format(MessageKeys.Resolve(88322), ExceptionFormatter.GetMessage(ex3)));
			}
			catch (Exception ex4)
			{
				EventLogger.Log(1, 755, MessageKeys.Resolve(89773), StringFormatter.Format(MessageKeys.Resolve(88322), ExceptionFormatter.GetMessage(ex4)));
				// Any other failure is logged as event 755, and ErrorResponseBuilder formats the
				// response, so the builder below still runs with that error text.
				response = ErrorResponseBuilder.FormatError(ErrorReportContext.GetErrorContext(), ex4, webServiceUrl);
			}
			// Runs after every path except the empty-key return, including the error paths, so the
			// builder must cope with error text and an empty data set.
			licenseInfo = LicenseInfoBuilder.Build(this, activationKey, response, dataSet, exLicenseInfo);
			return licenseInfo;
		}
	}
}
