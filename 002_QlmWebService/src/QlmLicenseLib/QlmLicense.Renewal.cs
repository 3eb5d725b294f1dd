using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceModel;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// This method will call the QlmWebService RESTful API to renew a subscription order linked to an
		/// activation key
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="activationKey">Activation Key associated with license</param>
		/// <param name="expiryDate">new subscription expiry date</param>
		/// <param name="quantity">quantity on subscription. Number of time a license maybe be activated </param>
		/// <param name="floating">True if this is a floating license</param>
		/// <param name="productProperties">Critical product properties</param>
		/// <param name="errorMessage">if any is appropriate, will store the error from the server into this parameter
		/// else will contain errors from invoking this method</param>
		/// <returns>returns true if no error</returns>
		public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, DateTime expiryDate, int quantity,
			bool floating, string productProperties, out string errorMessage)
		{
			errorMessage = string.Empty;
			// The nag dialog and the URL validation run before any request and outside the try
			// block, so any exception they raise reaches the caller directly.
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);

			string responses = string.Empty;
			try
			{
				// Renewal requests encode the activation key with the admin key, while the
				// illegal-computer and dashboard-license lookups use the communication key.
				var key = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))//calling a ASP.NET CORE service
				{
					responses = this.RenewSubscriptionEx2(GetWebServiceUrl(webServiceUrl), key, expiryDate, quantity, floating,
						productProperties, Version);
				}
				else
				{
					// Only the SOAP client is passed GUID and enableSoapExtension; the REST path
					// gets the normalized URL instead.
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					try
					{
						responses = service.RenewSubscriptionEx2Async(QlmWebServiceUtils.soapExtension, key, expiryDate, quantity, floating,
							productProperties, Version).Result.response;
					}
					catch (AggregateException e)
					{
						// Only an AggregateException with this HResult leads to a retry through
						// the older RenewSubscriptionEx operation, which drops the Version
						// argument; any other AggregateException is swallowed, so responses stays
						// empty and the result depends on how ParseResults treats an empty string.
						if (e.ToHResult() == -2146233088)
						{
							responses = service.RenewSubscriptionExAsync(QlmWebServiceUtils.soapExtension, key, expiryDate, quantity, floating,
								productProperties).Result.response;
						}
					}
				}
			}
			catch (WebException e)
			{
				//something weird happened trying to contact the web service
				responses = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
			}

			ILicenseInfo licensing = new LicenseInfo();

            // The ternary returns ParseResults unchanged: false when parsing fails or the server
            // reports an error, and in that case errorMessage holds the text.
            return !ParseResults(responses, ref licensing, ref errorMessage) ? false : true;
		}

		/// <summary>
		/// This method will call the QlmWebService RESTful API to renew a maintenance plan order linked to an
		/// activation key
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="activationKey">Activation Key associated with license</param>
		/// <param name="renewalDate">the plan renewal date</param>
		/// <param name="errorMessage">if any is appropriate, will store the error from the server into this parameter
		/// else will contain errors from invoking this method</param>
		/// <returns>returns true if no error</returns>
		public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey,
			DateTime renewalDate, out string errorMessage)
		{
			// errorMessage is set before anything else so that it has a defined value on every
			// return path.
			errorMessage = string.Empty;
			bool bRet = false;

			string responses = string.Empty;
			try
			{
#pragma warning disable SYSLIB0014 // Type or member is obsolete
				// The URL is normalized once, before the server check, and the same normalized
				// value is used by both branches; the other methods normalize it only for the REST
				// branch.
				webServiceUrl = GetWebServiceUrl(webServiceUrl);
#pragma warning restore SYSLIB0014 // Type or member is obsolete

				var key = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))//calling a ASP.NET CORE service
				{
					responses = this.RenewMaintenancePlanEx(webServiceUrl, key, renewalDate);
				}
				else
				{
					var service = CreateWebService(webServiceUrl, guid);
					responses = service.RenewMaintenancePlanExAsync(QlmWebServiceUtils.soapExtension, key, renewalDate).Result.response;
				}

				// Passed as null, so the parsed license data is not kept; only the success flag
				// and the message matter here.
				ILicenseInfo licensing = null;
				bRet = ParseResults(responses, ref licensing, ref errorMessage);
			}
			catch (WebException e)
			{
				//something weird happened trying to contact the web service
#pragma warning disable SYSLIB0014 // Type or member is obsolete
				errorMessage = ConstructErrorResponse(StringTable.GetResourceString(97648), e, webServiceUrl);
#pragma warning restore SYSLIB0014 // Type or member is obsolete
			}
			catch (Exception e)
			{
#pragma warning disable SYSLIB0014 // Type or member is obsolete
				// Any non-WebException failure, including an AggregateException from reading
				// Result on the SOAP task, ends here, so this method never throws for transport
				// errors and returns false.
				errorMessage = ConstructConnectionErrorResponse(StringTable.GetResourceString(97648), e, webServiceUrl);
#pragma warning restore SYSLIB0014 // Type or member is obsolete
			}

			return bRet;
		}

		/// <summary>
		/// This method will look up the illegal computer list (if enabled on the server) by checking for a matching product GUID
		/// for computerID , computerKey, or computerName
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="activationKey">Activation Key associated with license</param>
		/// <param name="computerKey">A key that uniquly identifies this computer</param>
		/// <param name="computerID">A key that uniquly identifies this computer</param>
		/// <param name="computerName">Name of the computer this applications runs on</param>
		/// <param name="qlmVersion">version of the client QLM DLL used.</param>
		/// <returns>True is this computer is on the illegal list.</returns>
		public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey,
			string computerID, string computerName, string qlmVersion, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);

			try
			{
				var key = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				// The detected type is discarded here, because this overload sends no computer
				// type; any effect comes only from the call itself.
				GetComputerType();
				if (UseNetCoreServer(webServiceUrl))//calling a ASP.NET CORE service
				{
					response = this.IsIllegalComputer(GetWebServiceUrl(webServiceUrl), key, computerKey, computerID,
						computerName, qlmVersion);
				}
				else
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = service.IsIllegalComputerAsync(QlmWebServiceUtils.soapExtension, key, computerKey,
						computerID, computerName, qlmVersion).Result.results;
				}
			}
			catch (WebException e)
			{
				//something weird happened trying to contact the web service
#pragma warning disable SYSLIB0014 // Type or member is obsolete
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
#pragma warning restore SYSLIB0014 // Type or member is obsolete
			}

			ILicenseInfo licensing = new LicenseInfo();
			string rets = string.Empty;

			// The check fails closed: if the response cannot be parsed, or the server reports an
			// error status, the computer is treated as illegal, and it is reported as legal only
			// when parsing succeeds with a non-error status.
			return !ParseResults(response, ref licensing, ref rets) ? true : licensing.Status == ReturnStatus.Error ? true : false;
		}

		/// <summary>
		/// This method will look up the illegal computer list (if enabled on the server) by checking for a matching product GUID
		/// for computerID , computerKey, or computerName
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="activationKey">Activation Key associated with license</param>
		/// <param name="computerKey">A key that uniquly identifies this computer</param>
		/// <param name="computerID">A key that uniquly identifies this computer</param>
		/// <param name="computerName">Name of the computer this applications runs on</param>
		/// <param name="qlmVersion">version of the client QLM DLL used.</param>
		/// <param name="autoActivate">When true, this sets the activation Annotation on the Order indicating the client should
		/// activate a floating slot for the client when addition slots are available on the server</param>
		/// <returns>True is this computer is on the illegal list.</returns>
		public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey,
			string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);

			try
			{
				var key = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))//calling a ASP.NET CORE service
				{
					response = this.IsIllegalComputerEx(GetWebServiceUrl(webServiceUrl), key, computerKey,
						computerID, computerName, qlmVersion, autoActivate);
				}
				else
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = service.IsIllegalComputerExAsync(QlmWebServiceUtils.soapExtension, key, computerKey,
						computerID, computerName, qlmVersion, autoActivate).Result.results;
				}
			}
			catch (WebException e)
			{
				//something weird happened trying to contact the web service
#pragma warning disable SYSLIB0014 // Type or member is obsolete
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
#pragma warning restore SYSLIB0014 // Type or member is obsolete
			}

			ILicenseInfo licensing = new LicenseInfo();
			string rets = string.Empty;

			// Same fail-closed rule as IsIllegalComputer: a parse failure or an error status
			// returns true, so a caller cannot tell a listed computer from a failed lookup by the
			// return value alone.
			return !ParseResults(response, ref licensing, ref rets) ? true : licensing.Status == ReturnStatus.Error ? true : false;
		}

		/// <summary>
		/// This method will look up the illegal computer list (if enabled on the server) by checking for a matching product GUID and
		/// for computerID , computerKey, or computerName
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="activationKey">Activation Key associated with license</param>
		/// <param name="computerKey">A key that uniquely identifies this computer</param>
		/// <param name="computerID">A key that uniquely identifies this computer</param>
		/// <param name="computerName">Name of the computer this applications runs on</param>
		/// <param name="qlmVersion">version of the client QLM DLL used.</param>
		/// <param name="autoActivate">When true, this sets the activation Annotation on the Order indicating the client should
		/// activate a floating slot for the client when addition slots are available on the server</param>
		/// <param name="computerType">Specify the type of computer this is</param>
		/// <returns>True is this computer is on the illegal list. Returns true is the web service returns an error.</returns>
		public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey,
			string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);

			try
			{
				string key = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))//calling a ASP.NET CORE service
				{
					response = this.IsIllegalComputerEx2(GetWebServiceUrl(webServiceUrl), key, computerKey,
						computerID, computerName, qlmVersion, autoActivate, computerType);
				}
				else
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = service.IsIllegalComputerEx2Async(QlmWebServiceUtils.soapExtension, key, computerKey,
						computerID, computerName, qlmVersion, autoActivate, (int)computerType).Result.results;
				}
			}
			catch (WebException e)
			{
				//something weird happened trying to contact the web service
#pragma warning disable SYSLIB0014 // Type or member is obsolete
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
#pragma warning restore SYSLIB0014 // Type or member is obsolete
			}

			ILicenseInfo licensing = new LicenseInfo();
			string rets = string.Empty;

            // A parse failure or an error status returns true, as the documented return value
            // says.
            return !ParseResults(response, ref licensing, ref rets) ? true : licensing.Status == ReturnStatus.Error ? true : false;
		}

		/// <summary>
		/// This method will look up the illegal computer list (if enabled on the server) by checking for a matching product GUID
		/// for computerID , computerKey, or computerName
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="activationKey">Activation Key associated with license</param>
		/// <param name="computerKey">A key that uniquely identifies this computer</param>
		/// <param name="computerID">A key that uniquely identifies this computer</param>
		/// <param name="computerName">Name of the computer this applications runs on</param>
		/// <param name="qlmVersion">client DLL version</param>
		/// <param name="autoActivate">automatic activation setting</param>
		/// <param name="computerType">Specify the type of computer this is</param>
		/// <param name="_applicationVersion">Specifying the application version this is</param>
		/// <param name="response">response from Web service</param>
		/// <returns>True is this computer is on the illegal list. Returns true is the web service returns an error.</returns>
		public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey,
			string computerID, string computerName, string qlmVersion, bool autoActivate,
			EComputerType computerType, string _applicationVersion, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);

			try
			{
				string key = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				
				// An empty or null _applicationVersion falls back to the instance's
				// applicationVersion field.
				string avariant = StringChecks.IsNullOrEmpty(_applicationVersion) ? applicationVersion : _applicationVersion;

				// Only the default clientComputer value is replaced by the detected type; any
				// other computerType passed in is sent unchanged.
				if (computerType == EComputerType.clientComputer)
				{
					computerType = GetComputerType();
				}

				if (UseNetCoreServer(webServiceUrl))//calling a ASP.NET CORE service
				{
					response = this.IsIllegalComputerEx3(GetWebServiceUrl(webServiceUrl), key, computerKey,
						computerID, computerName, qlmVersion, autoActivate, (int)computerType, avariant);
				}
				else
				{
					var service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = service.IsIllegalComputerEx3Async(QlmWebServiceUtils.soapExtension, key, computerKey,
						computerID, computerName, qlmVersion, autoActivate, (int)computerType, avariant).Result.results;
				}
			}
			catch (WebException e)
			{
				//something weird happened trying to contact the web service
#pragma warning disable SYSLIB0014 // Type or member is obsolete
				response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
#pragma warning restore SYSLIB0014 // Type or member is obsolete
			}

			ILicenseInfo licensing = new LicenseInfo();
			string rets = string.Empty;

			// A parse failure or an error status returns true, so connection problems are reported
			// the same way as a computer on the illegal list.
			return !ParseResults(response, ref licensing, ref rets) ? true : licensing.Status == ReturnStatus.Error ? true : false;
		}

		/// <summary>
		/// Gets dashboard information from the server.
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="recentOrders">Number of recent orors to return</param>
		/// <param name="upcomingRenewals">Number of upcoming renewals to return.</param>
		/// <returns>returns the dashboard infromation otherwise throws an exception.</returns>
		public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
		{
			return GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
		}

		/// <summary>
		/// Gets dashboard information from the server.
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="recentOrders">Number of recent orors to return</param>
		/// <param name="upcomingRenewals">Number of upcoming renewals to return.</param>
		/// <param name="filter">A list of affiliate IDs to filter this information aginst.For more than one
		/// affiliate ID the format is id~id~id~id</param>
		/// <returns>returns the dashboard infromation otherwise throws an exception.</returns>
		public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
		{
			return GetDashboardInfoEx2(webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
		}

		/// <summary>
		/// Gets dashboard information from the server.
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="recentOrders">Number of recent orors to return</param>
		/// <param name="upcomingRenewals">Number of upcoming renewals to return.</param>
		/// <param name="filter">A list of affiliate IDs to filter this information aginst.For more than one
		/// affiliate ID the format is id~id~id~id</param>
		/// <param name="affiliateID">A specific affiliate ID to look for. Empty strings returns all.</param>
		/// <returns>returns the dashboard infromation otherwise throws an exception.</returns>
		public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl, int recentOrders, int upcomingRenewals,
			string filter, string affiliateID)
		{
			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			string resultString = string.Empty;

			try
			{
				// Here the filter, not an activation key, is what gets encoded, using the admin
				// key; affiliateID is sent as plain text.
				string key = wsUtils.EncodeRequestData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))//calling a ASP.NET CORE service
				{
					resultString = this.GetDashboardInfoEx(GetWebServiceUrl(webServiceUrl), key, recentOrders, upcomingRenewals, affiliateID);
				}
				else
				{
					QlmWebService.QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
					try
					{
						resultString = service.GetDashboardInfoExAsync(QlmWebServiceUtils.soapExtension, key, recentOrders,
							upcomingRenewals, affiliateID).Result.result;


						// A successful SOAP call can still return a marker string in its result,
						// and that marker makes the code retry through the older GetDashboardInfo
						// operation. The retry re-encodes an empty filter with the communication
						// key instead of the admin key, so the filter and affiliateID are not
						// applied on that path.
						if (resultString.Contains(StringTable.GetResourceString(97583)))
						{
							//we are up against an old installation try the old way
							try
							{
								// Errors from the fallback are swallowed, and resultString then
								// keeps the marker text from the first call.
								key = wsUtils.EncodeRequestData(string.Empty, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
								resultString = service.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, key, recentOrders, upcomingRenewals).Result.result;
							}
							catch { }
						}
					}
					catch (AggregateException e)
					{
						// On this path key still holds the filter encoded with the admin key,
						// unlike the marker-triggered fallback above, which sends an empty value
						// encoded with the communication key.
						if (e.ToHResult() == -2146233088)
						{
							//we are up against an old installation try the old way
							resultString = service.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, key,
								recentOrders, upcomingRenewals).Result.result;
						}
					}
					catch (FaultException<QlmAspService.GetDashboardInfoExRequest>)
					{//just in case
						// Errors from this retry are swallowed, so resultString stays empty and
						// DashboardInfo parses an empty string.
						try
						{
							resultString = service.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, key,
								recentOrders, upcomingRenewals).Result.result;
						}
						catch { }
					}
				}
			}
			catch (WebException e)
			{
				//something weird happened trying to contact the web service
#pragma warning disable SYSLIB0014 // Type or member is obsolete
				resultString = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
#pragma warning restore SYSLIB0014 // Type or member is obsolete
			}

			DashboardInfo di = new DashboardInfo();
			string message = string.Empty;
			((IDashboardInfo)di).ParseResults(resultString, ref message);

            return di;
		}

		/// <summary>
		/// This method will call retreive all the necessary dashboard information releated to themes. This method MUST be called
		/// from the PDB which houses the themes. Do not call this method from the PSB.
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="activationKey">Activation Key associated with license</param>
		/// <param name="computerKey">A key that uniquly identifies this computer</param>
		/// <param name="computerID">A key that uniquly identifies this computer</param>
		public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl,
			string activationKey, string computerKey, string computerID)
		{
			DashboardLicenseInfo dli = new DashboardLicenseInfo();

			DisplayNagDialog();
			ValidateOnWebService(webServiceUrl);
			string license = string.Empty;

			try
			{
				var key = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))//calling a ASP.NET CORE service
				{
					license = this.GetDashboardLicenseInfo(
						GetWebServiceUrl(webServiceUrl), key, computerKey, computerID);
				}
				else
				{
					license = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension).GetDashboardLicenseInfoAsync(
						QlmWebServiceUtils.soapExtension, key, computerKey, computerID).Result.result;
				}
			}
			catch (WebException e)
			{
				//something weird happened trying to contact the web service
#pragma warning disable SYSLIB0014 // Type or member is obsolete
				license = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
#pragma warning restore SYSLIB0014 // Type or member is obsolete
				// InternetConnection is cleared on every failure, yet ParseLicenseInfo still runs
				// below: with the error response after a WebException, or with an empty string
				// after any other exception.
				dli.InternetConnection = false;
			}
			catch (Exception)
			{
				dli.InternetConnection = false;
			}
			string message = string.Empty;
			// DashboardLicenseInfo parses the license string whatever the outcome, so callers
			// should check InternetConnection before trusting the parsed fields.
			dli.ParseLicenseInfo(license, ref message);

            return dli;
		}

		/// <summary>
		/// This method will call the QlmWebService RESTful API to log an event entry.
		/// </summary>
		/// <param name="webServiceUrl">url to the QLM Web service</param>
		/// <param name="source">A custom value used to identify the source of the event.</param>
		/// <param name="eventID">A custom value used to identify the event.</param>
		/// <param name="type">Specifies the type of event being recorded.</param>
		/// <param name="category">Text used to categorize an event. For example: System, Application</param>
		/// <param name="details">Any additional detailed information that makes this event entry clear.</param>
		/// <returns>True if the event was logged.False otherwise.</returns>
		public bool LogEvent(string webServiceUrl, 
			string source, int eventID, QlmEventType type, string category, string details)
		{
			try
			{
				string product = wsUtils.EncodeRequestData(source, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))//calling a ASP.NET CORE service
				{
					this.RemoteLogEvent(
						GetWebServiceUrl(webServiceUrl), product, eventID, (int)type, category, details);
				}
				else
				{
					CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension).RemoteLogEventAsync(
						QlmWebServiceUtils.soapExtension, product, eventID, (QlmAspService.QlmEventType)type, category, details).Wait();
				}
			}
			catch (WebException)
			{
				//something weird happened trying to contact the web service
			}

			// The result is always true, whatever the transport outcome; WebException is
			// swallowed, but any other exception, including an AggregateException from Wait on the
			// SOAP path, propagates to the caller.
			return true;//remote logging is async so what happens on the server us up to the server
		}
		/// <summary>
		/// Parses the xml result of a webservice invocation.
		/// </summary>
		/// <param name="results">results returned from webservice</param>
		/// <returns>Licensing if successful, otherwise null.</returns>
		/// <param name="message">message if an error occurred</param>
		public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
		{
			// licenseInfo is passed by value here, so if ParseResults replaces the instance
			// through its ref parameter, the caller does not see the new object.
			return ParseResults(results, ref licenseInfo, ref message);
		}

		/// <summary>
		/// Parses the xml result of a webservice invocation.
		/// </summary>
		/// <param name="results">results returned from webservice</param>
		/// <param name="message">message if an error occurred</param>
		/// <returns>ILicenseInfo instance</returns>
		public ILicenseInfo ParseResultsEx2(string results, ref string message)
		{
			ILicenseInfo licensing = new LicenseInfo();
            // The success flag is dropped, so callers see a failed parse only through message and
            // the state of the returned object.
            _ = ParseResults(results, ref licensing, ref message);

            return licensing;
		}
	}
}
